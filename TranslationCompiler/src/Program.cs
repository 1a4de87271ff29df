/*
 * Reads an XML translation project, loads the target assembly it names, and builds one satellite
 * resource assembly per Translation element with AssemblyBuilder. Each satellite copies the
 * target's identity, appends ".resources" to its name, sets the culture from the element's code,
 * and optionally signs it with a strong name key. Resource values come from the project's Source
 * data entries, replaced by the translation's value for the same name when one exists. Each
 * satellite is saved in the temp folder and then copied into a culture-named folder beside the
 * target.
 */
using System;
using System.Xml;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Resources;
using System.Security.Cryptography;
using Elrora.Shared;

namespace TranslationCompiler
{
    class Program
    {
        private const string
            Copyright = "ZaltaVex Translation Compiler v1.0.\r\nCopyright (C) 2002-2007 Northwind Labs. All rights reserved.";

        // Properties...
        private string _translation;
        private string _strongNameKeys;

        // Arguments...
        [Argument(HelpText="Suppresses the copyright notice at startup.")]
        public bool NoLogo;

        /// <summary>
        /// The project's document element must carry a target attribute, and Source and Translation
        /// elements are read from it.
        /// </summary>
        [Argument(ArgumentOptions.Required | ArgumentOptions.ValueRequired, Default = true, Name = "translation", HelpText = "Path to the translation project to compile.")]
        public string Translation
        {
            get { return _translation; }
            set { _translation = value; }
        }

        [Argument(ShortName="?", HelpText="Shows this help text.")]
        public bool Help;

        [Argument(ArgumentOptions.ValueRequired, ShortName = "snk", ValueName = "keys", HelpText = "Specifies the location of the strong name keys (.snk) to use when signing the translation assemblies.")]
        public string StrongNameKeys
        {
            get { return _strongNameKeys; }
            set { _strongNameKeys = value; }
        }

        static int Main()
        {
            Program program = new Program();
            return program.Go();
        }

        public int Go()
        {
            try
            {
                // The logo is printed even when parsing fails, unless NoLogo was set.
                bool parsed = CommandLine.Parse(this);
                if (!NoLogo)
                    Console.WriteLine(Copyright);

                if (parsed)
                {
                    XmlDocument document = new XmlDocument();
                    document.Load(_translation);

                    XmlNodeList translations = document.SelectNodes("//Translation");
                    // ReportError does not stop execution; the errors it records are checked
                    // together through HasErrors below.
                    if (translations == null || translations.Count == 0)
                        CommandLine.ReportError("Project does not contain any translations.");

                    string name = null;
                    if (document.DocumentElement.Attributes["target"] == null)
                        CommandLine.ReportError("Project does not have a target.");
                    else
                        name = document.DocumentElement.Attributes["target"].Value;

                    if (!CommandLine.HasErrors)
                    {
                        // A project without a Source element or path attribute throws here, and
                        // the catch block reports the exception. Only the file name is kept, so
                        // "Strings.resx" with code "fr-FR" yields resource name "Strings.fr-FR".
                        string source = document.SelectSingleNode("//Source").Attributes["path"].Value;

                        string baseName = Path.GetFileNameWithoutExtension(name);
                        string temporaryFolder = Path.GetTempPath();
                        // The output folder is resolved now, before the current directory changes
                        // below, so a relative target stays relative to the caller's directory.
                        string baseFolder = Path.GetDirectoryName(Path.GetFullPath(name));
                        string sourceName = Path.GetFileNameWithoutExtension(source);

                        Assembly assembly = TypeHelper.LoadAssemblyFrom(name);
                        System.Version version = assembly.GetName().Version;
                        // When present, this attribute's version replaces the assembly version, so
                        // each satellite carries the version it names.
                        SatelliteContractVersionAttribute svattr = Attribute.GetCustomAttribute(assembly, typeof(SatelliteContractVersionAttribute))
                            as SatelliteContractVersionAttribute;
                        if (svattr != null)
                            version = new System.Version(svattr.Version);

                        if (_strongNameKeys == null && document.DocumentElement.Attributes["snk"] != null)
                            _strongNameKeys = document.DocumentElement.Attributes["snk"].Value;
                        // The key file path is made absolute before the current directory moves to
                        // the temp folder.
                        if (_strongNameKeys != null && !_strongNameKeys.StartsWith("container://"))
                            _strongNameKeys = Path.GetFullPath(_strongNameKeys);

                        Environment.CurrentDirectory = temporaryFolder;

                        foreach (XmlNode trans in translations)
                        {
                            string code = trans.Attributes["code"].Value;

                            Console.WriteLine("Compiling {0} culture...", code);

                            string resourceName = string.Format("{0}.{1}", sourceName, code);
                            AssemblyName an = new AssemblyName(assembly.FullName);
                            an.Version = version;
                            // For example, a target named "MyApp" gives satellites named
                            // "MyApp.resources".
                            an.Name += ".resources";
                            an.CultureInfo = System.Globalization.CultureInfo.GetCultureInfo(code);

                            if (_strongNameKeys != null)
                            {
                                an.Flags |= AssemblyNameFlags.PublicKey;
                                if (_strongNameKeys.StartsWith("container://"))
                                    an.KeyPair = new StrongNameKeyPair(_strongNameKeys.Substring(12));
                                else
                                {
                                    using (FileStream keyStream = File.Open(_strongNameKeys, FileMode.Open, FileAccess.Read))
                                        an.KeyPair = new StrongNameKeyPair(keyStream);
                                }
                            }


                            AssemblyBuilder ab = AppDomain.CurrentDomain.DefineDynamicAssembly(an, AssemblyBuilderAccess.RunAndSave, temporaryFolder);
                            // The module file name comes from the assembly name, while the Save
                            // call below uses the target's file name without extension.
                            ModuleBuilder mb = ab.DefineDynamicModule(an.Name + ".dll", an.Name + ".dll");
                            IResourceWriter resourceWriter = mb.DefineResource(resourceName + ".resources", null);


                            foreach (XmlNode item in document.DocumentElement.SelectNodes("Source/root/data"))
                            {
                                // Looks up the translated value for the same entry name; when the
                                // lookup finds nothing, the source value is written instead.
                                XmlNode node = trans.SelectSingleNode(string.Format("root/data[@name='{0}']/value", item.Attributes["name"].Value));
                                if (node == null)
                                    resourceWriter.AddResource(item.Attributes["name"].Value, item["value"].InnerText);
                                else
                                    resourceWriter.AddResource(item.Attributes["name"].Value, node.InnerText);
                            }

                            // Writes into temporaryFolder, the directory given to
                            // DefineDynamicAssembly.
                            ab.Save(baseName + ".resources.dll");

                            string outputPath = Path.Combine(baseFolder, code);
                            if (!Directory.Exists(outputPath))
                                Directory.CreateDirectory(outputPath);
                            string outputName = Path.Combine(outputPath, baseName + ".resources.dll");
                            // Overwriting is allowed, so an existing satellite from an earlier run
                            // is replaced.
                            File.Copy(
                                Path.Combine(temporaryFolder, baseName + ".resources.dll"),
                                outputName,
                                true);
                        }
                        // Success is returned only after every culture has been compiled.
                        return 0;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a missing attribute or an invalid culture code, becomes a
                // reported error.
                CommandLine.ReportError(ex.Message);
            }
            // Reached when parsing fails, when errors were reported, or after an exception.
            return CommandLine.ShowErrorOrUsage(this, Help);
        }

    }
}
