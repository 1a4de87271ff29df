/*
 * Holds a translation project as an XmlDocument in the document's live data. Its
 * TranslationProject root carries optional target and snk attributes, a Source element wrapping an
 * imported .resx, and one Translation element per culture. InitializeDefaults builds a new project
 * after asking for a source .resx, and UpdateDataFromLive and UpdateLiveFromData convert between
 * that XML and the raw Data bytes. The culture methods add and remove Translation elements, mark
 * the document dirty and make the active editor reload. Build saves the project when needed, runs
 * TranslationCompiler.exe from the application folder on the saved path, and reports its stderr if
 * it fails.
 */
using System;
using System.Xml;
using System.IO;
using System.Diagnostics;
using System.Globalization;
using System.Collections;
using Elrora.Shared;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace ZaltaVex.AppDom.v3
{
	/// <summary>Summary description for TranslationDocument.</summary>
	public class TranslationDocument : Document
	{
        /// <summary>
        /// Cached on first read of SourceNode and cleared when live data is reloaded, but it can
        /// still point into a replaced Project.
        /// </summary>
        XmlNode _sourceNode;

		/// <summary>Creates a new instance of the class.</summary>
		public TranslationDocument(DocumentType type) : base(type) {}

		public XmlDocument Project
		{
			// A typed view of LiveData; it yields null when LiveData is not an XmlDocument.
			get {return LiveData as XmlDocument;}
			set {LiveData = value;}
		}

        public XmlNode SourceNode
        {
            get
            {
                if(_sourceNode == null && Project != null)
                    _sourceNode = Project.SelectSingleNode("//Source");
                return _sourceNode;
            }
        }

        public string TargetAssembly
        {
            get
            {
                // Returns null both when there is no project and when the root has no target
                // attribute.
                if(Project != null && Project.DocumentElement.Attributes["target"] != null)
                    return Project.DocumentElement.Attributes["target"].Value;
                return null;
            }
            set
            {
                if(Project == null)
                    throw new ArgumentNullException("Project");

                // Blank input counts as clearing, so "  " removes the attribute rather than
                // storing whitespace.
                if(value != null && value.Trim().Length == 0)
                    value = null;

                // Cases: the attribute exists and value is null, so it is removed; the attribute
                // exists and value is set, so it is overwritten; the attribute is missing and
                // value is set, so it is appended; the attribute is missing and value is null, so
                // nothing changes. IsDirty is set in every case.
                if(Project.DocumentElement.Attributes["target"] != null)
                {
                    if(value == null)
                        Project.DocumentElement.Attributes.Remove(Project.DocumentElement.Attributes["target"]);
                    else
                        Project.DocumentElement.Attributes["target"].Value = value;
                }
                else if(value != null)
                {
                    XmlAttribute attrib = Project.CreateAttribute("target");
                    attrib.Value = value;
                    Project.DocumentElement.Attributes.Append(attrib);
                }
                IsDirty = true;
            }
        }

        /// <summary>
        /// Follows the same rules as TargetAssembly, applied to the snk attribute on the root.
        /// </summary>
        public string StrongNameKeys
        {
            get
            {
                if(Project != null && Project.DocumentElement.Attributes["snk"] != null)
                    return Project.DocumentElement.Attributes["snk"].Value;
                return null;
            }
            set
            {
                if(Project == null)
                    throw new ArgumentNullException("Project");

                if(value != null && value.Trim().Length == 0)
                    value = null;

                if(Project.DocumentElement.Attributes["snk"] != null)
                {
                    if(value == null)
                        Project.DocumentElement.Attributes.Remove(Project.DocumentElement.Attributes["snk"]);
                    else
                        Project.DocumentElement.Attributes["snk"].Value = value;
                }
                else if(value != null)
                {
                    XmlAttribute attrib = Project.CreateAttribute("snk");
                    attrib.Value = value;
                    Project.DocumentElement.Attributes.Append(attrib);
                }
                IsDirty = true;
            }
        }

        public override bool InitializeDefaults()
        {
            // Returns false either when the base setup fails or when the user cancels the dialog.
            if(!base.InitializeDefaults())
                return false;

            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "UTF-8", null));
            XmlNode node = doc.CreateElement("TranslationProject");
            XmlAttribute attrib;
            doc.AppendChild(node);

            attrib = doc.CreateAttribute("version");
            attrib.Value = "1.0"; 
            node.Attributes.Append(attrib);


            using(OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Title = "Select Resources";
                dlg.Filter = "Resource Files (*.resx)|*.resx";
                if(dlg.ShowDialog() == DialogResult.OK)
                {
                    XmlDocument resourceDoc = new XmlDocument();
                    // A file that is not well-formed XML throws here, and the exception goes to
                    // the caller.
                    resourceDoc.Load(dlg.FileName);

                    XmlNode source = doc.CreateElement("Source");
                    attrib = doc.CreateAttribute("path");
                    // The full path of the chosen .resx is kept on the Source element.
                    attrib.Value = dlg.FileName;
                    source.Attributes.Append(attrib);

                    // ImportNode makes a deep copy owned by the project document. Without the
                    // import, appending a node that belongs to another XmlDocument would fail.
                    source.AppendChild(doc.ImportNode(resourceDoc.DocumentElement, true));
                    node.AppendChild(source);
                }
                else
                    return false;
            }

            // Assigned only after every step succeeds, so a cancel leaves any earlier live data
            // untouched.
            Project = doc;
            return true;
        }

        public override void UpdateDataFromLive()
        {
            using(MemoryStream stream = new MemoryStream())
            {
                // Writes with XmlDocument's default Save settings.
                // TranslationEditor.SaveToDocument writes tab-indented UTF-8 without a BOM
                // instead.
                Project.Save(stream);
                Data = stream.ToArray();
            }
        }

        public override void UpdateLiveFromData()
        {
            // No bytes yet means a new document, so the defaults are built, which shows the source
            // file dialog.
            if(Data == null)
            {
                InitializeDefaults();
                return;
            }
            
            // Cleared so that SourceNode is looked up again in the reloaded XML.
            _sourceNode = null;
            using(MemoryStream stream = new MemoryStream(Data))
            {
                // An existing XmlDocument is reloaded in place, so code holding the Project object
                // keeps a valid reference.
                if(Project == null)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(stream);
                    Project = doc;
                }
                else
                    Project.Load(stream);
            }
        }

        public XmlNode[] GetCultures()
        {
            // Returns null rather than an empty array both when there is no project and when no
            // Translation element exists.
            if(Project == null)
                return null;

            ArrayList al = new ArrayList();
            foreach(XmlNode node in Project.SelectNodes("//Translation"))
                al.Add(node);
            if(al.Count == 0)
                return null;
            return al.ToArray(typeof(XmlNode)) as XmlNode[];
        }

        public XmlNode GetCulture(string culture)
        {
            if(culture == null)
                throw new ArgumentNullException("culture");

            if(Project != null)
                return Project.SelectSingleNode(string.Format("//Translation[@code='{0}']", culture));

            return null;
        }

        public XmlNode AddCulture(string culture, string copyFrom)
        {
            try
            {
                // Example: "fr-FR" gives code "fr-FR" and name set to that culture's DisplayName.
                // An unrecognized name throws, and the catch below reports it.
                CultureInfo ci = CultureInfo.GetCultureInfo(culture);
                if(ci.Name.Length == 0)
                    throw new CultureNotFoundException("culture", "The invariant culture cannot be translated.");
                XmlNode node = GetCulture(ci.Name);
                // An existing culture is returned as it is, without marking the document dirty or
                // reloading the editor.
                if(node != null)
                    return node;

                node = Project.CreateElement("Translation");
                
                XmlAttribute attrib = Project.CreateAttribute("code");
                attrib.Value = ci.Name;
                node.Attributes.Append(attrib);

                attrib = Project.CreateAttribute("name");
                attrib.Value = ci.DisplayName;
                node.Attributes.Append(attrib);

                // Null or "[Default]" means a blank start. An unknown copyFrom culture also falls
                // through to the blank template, because InnerXml stays empty.
                if(copyFrom != null && copyFrom != "[Default]")
                {
                    XmlNode copyNode = GetCulture(copyFrom);
                    if(copyNode != null)
                        node.InnerXml = copyNode.InnerXml;
                }

                if(node.InnerXml.Length == 0)
                {
                    // The blank template is a resx root holding only the standard resheader
                    // entries, so a new culture starts with no strings.
                    node.InnerXml = "\r\n<root>\r\n\t<resheader name=\"resmimetype\">\r\n\t\t<value>text/microsoft-resx</value>\r\n\t</resheader>\r\n\t<resheader name=\"version\">\r\n\t\t<value>1.3</value>\r\n\t</resheader>\r\n\t<resheader name=\"reader\">\r\n\t\t<value>System.Resources.ResXResourceReader, System.Windows.Forms</value>\r\n\t</resheader>\r\n\t<resheader name=\"writer\">\r\n\t\t<value>System.Resources.ResXResourceWriter, System.Windows.Forms</value>\r\n\t</resheader>\r\n</root>";
                }
                // Merges adjacent text nodes produced by the InnerXml assignment.
                node.Normalize();

                Project.DocumentElement.AppendChild(node);

                IsDirty = true;

                if(ActiveEditor != null)
                    ActiveEditor.LoadFromDocument(true);

                return node;
            }
            catch(Exception ex)
            {
                // Any failure, such as an unknown culture name, is shown in a message box and
                // turned into a null result.
                MessageBoxEx.ShowException(ex);
                return null;
            }
        }

        public void RemoveCulture(string culture)
        {
            try
            {
                // A null culture throws inside GetCulture and is reported by the catch; an
                // unmatched code is a silent no-op.
                XmlNode node = GetCulture(culture);
                if(node == null)
                    return;

                Project.DocumentElement.RemoveChild(node);
                IsDirty = true;
            
                if(ActiveEditor != null)
                    ActiveEditor.LoadFromDocument(true);
            }
            catch(Exception ex)
            {
                MessageBoxEx.ShowException(ex);
            }
        }

        public void Build()
        {
            // Steps run in order: at least one culture, a target assembly, a saved file, then the
            // compiler run. Each failed step stops with a message.
            XmlNode[] nodes = GetCultures();
            if(nodes == null || nodes.Length == 0)
            {
                MessageBoxEx.Show("Please add at least one culture.", null, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
             
            if(TargetAssembly == null)
                SelectTarget();
            
            // Important: This check is separate so that if the user does not select a file the warning is shown.
            if(TargetAssembly == null)
            {
                MessageBoxEx.Show("You must select the target assembly.", null, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }

            // The compiler reads the file on disk, so unsaved or never-saved projects are saved
            // first; a declined or failed save stops the build.
            if(IsDirty || Path == null)
                if(!Save())
                    return;

            ProcessStartInfo info = new ProcessStartInfo(
                System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TranslationCompiler.exe"), "\"" + Path + "\""
                );
            info.CreateNoWindow = true;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            info.UseShellExecute = false;

            Process proc = Process.Start(info);
            // Stdout is read and discarded so the child cannot block on a full pipe. Stderr is
            // collected asynchronously at the same time.
            System.Text.StringBuilder errorText = new System.Text.StringBuilder();
            proc.ErrorDataReceived += delegate(object sender, DataReceivedEventArgs e)
            {
                if(e.Data != null)
                    errorText.AppendLine(e.Data);
            };
            proc.BeginErrorReadLine();
            proc.StandardOutput.ReadToEnd();
            proc.WaitForExit();
            string error = errorText.ToString();
            // A nonzero exit shows the collected stderr. Exit code 0 counts as success whatever
            // stderr contains.
            if(proc.ExitCode != 0)
            {
                MessageBoxEx.Show(error, null, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return;
            }
            MessageBoxEx.Show("Translation output complete.", null, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public void SelectTarget()
        {
            // Cancelling leaves the current target unchanged. Choosing a file goes through the
            // TargetAssembly setter, which marks the document dirty.
            using(OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Title = "Select Target Assembly";
                dlg.Filter = "Assembly Files (*.dll;*.exe)|*.dll;*.exe";
                if(dlg.ShowDialog() == DialogResult.OK)
                    TargetAssembly = dlg.FileName;
            }
        }
	}
}
