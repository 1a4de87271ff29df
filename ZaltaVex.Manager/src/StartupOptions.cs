/*
 * Holds the command-line switches that CommandLine.Parse fills from the Argument attributes on
 * each property.
 */
namespace ZaltaVex.Manager
{
    public class StartupOptions
    {
        private const string GROUP_COMMON = "Common";
        private const string GROUP_MISC = "Miscellaneous";

        private string _install;
        private string _uninstall;
        private string[] _document;

        /// <summary>
        /// When Install or Uninstall is set, Program.Run handles the add-in and returns without
        /// opening any Document entries; Install wins if both are given.
        /// </summary>
        [Elrora.Shared.ArgumentAttribute(Elrora.Shared.ArgumentOptions.NeedsValue, ValueName = "AddIn", HelpText = "Installs an addin.", Group = GROUP_MISC)]
        public string Install { get { return _install; } set { _install = value; } }

        [Elrora.Shared.ArgumentAttribute(Elrora.Shared.ArgumentOptions.NeedsValue, ValueName = "AddIn", HelpText = "Uninstalls an addin.", Group = GROUP_MISC)]
        public string Uninstall { get { return _uninstall; } set { _uninstall = value; } }

        /// <summary>
        /// OpenCommandLineDocuments treats null as no documents and otherwise opens each entry in
        /// order.
        /// </summary>
        [Elrora.Shared.ArgumentAttribute(Elrora.Shared.ArgumentOptions.MultipleValues, ValueName="file", Default=true, Group=GROUP_COMMON, HelpText="Document to load in ZaltaVex Manager.")]
        public string[] Document { get { return _document; } set { _document = value; } }
    }
}
