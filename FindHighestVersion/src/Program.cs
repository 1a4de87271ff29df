/*
 * Finds the highest CLR runtime version among the DLLs in one folder and returns it as the process
 * exit code. Command-line parsing fills Folder and Help through their attributed properties before
 * the scan. If parsing fails, help is requested or an error is reported, usage or the error is
 * printed and -1 is returned.
 */
using System;
using System.Reflection;
using System.IO;

namespace FindHighestVersion
{
    class Program
    {
        string _folder;
        bool _help;

        static int Main(string[] args)
        {
            Program program = new Program();
            return program.Go(args);
        }

        public int Go(string[] args)
        {
            if (Elrora.Shared.CommandLine.Parse(this, args))
            {
                // Result packs Major above the low byte and Minor in it, so 4.0 gives (4 << 8) | 0
                // = 1024; 0 means no DLL yielded a version.
                try
                {
                    // Find the highest version in the folder.
                    Version version  = null;

                    // Only the folder's top level is searched.
                    foreach (string file in Directory.GetFiles(_folder, "*.dll"))
                    {
                        // A runtime string like "v4.0.30319" loses its first character and parses
                        // as 4.0.30319.
                        try
                        {
                            // Load the asssembly.
                            Assembly a = Assembly.LoadFrom(file);

                            // Get the runtime version.
                            Version v = new Version(a.ImageRuntimeVersion.Substring(1));

                            // See if this is the max version.
                            if (version == null || v > version)
                                version = v;
                        }
                        catch
                        {
                        }
                    }

                    // Return the first two numbers.
                    return version == null ? 0 : (version.Major << 8) | version.Minor;
                }
                catch (Exception ex)
                {
                    Elrora.Shared.CommandLine.ReportError(ex.Message);
                }
            }

            // Lines are wrapped at 80 columns.
            Elrora.Shared.CommandLine.ShowErrorOrUsage(this, _help, 80,
                Elrora.Shared.UsageFormat.SingleLineExpanded);
            return -1;
        }

        [Elrora.Shared.ArgumentAttribute(Elrora.Shared.ArgumentOptions.Folder | Elrora.Shared.ArgumentOptions.Default,
                Name = "folder", ValueName = "path", Default = true,
                HelpText = "Folder to search.")]
        public string Folder
        {
            get { return _folder; }
            set { _folder = value; }
        }

        [Elrora.Shared.ArgumentAttribute(ShortName = "?", Name = "help", HelpText = "Show this help.")]
        public bool Help
        {
            get { return _help; }
            set { _help = value; }
        }
    }
}
