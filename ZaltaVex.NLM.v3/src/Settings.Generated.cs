using System;

namespace ZaltaVex.NLM.v3
{
    /// <summary>
    /// A strongly-typed settings class that wraps a Settings Source.
    /// </summary>
    /// <remarks>
    /// This file is machine generated. Do not edit by hand.
    /// If changes are required, edit the Xml Schema file
    /// and compile the file using the command: "settings /create:Helix"
    /// </remarks>
    public class Settings
    {
        #region Static Constructor

        /// <summary>
        /// Initializes the static instance of the Settings class.
        /// </summary>
        static Settings()
        {
            Elrora.Shared.SettingsManager.Application.Merge(typeof(Settings).Assembly);
            Elrora.Shared.SettingsManager.Application.SourceChanged += new EventHandler(HandleSourceChanged);
        }
        private static void HandleSourceChanged(object sender, EventArgs e)
        {
        }
        private static void _Touch()
        {
        }

        #endregion Static Constructor


        public static bool ThrowOnError = true;
        public static bool PersistChanges = true;

        #region Nested Settings Groups

        /// <summary>
        /// A strongly-typed object that groups Settings properties recognized by this application.
        /// </summary>
        public class NLM
        {
        #region Static Constructor

            /// <summary>
            /// Initializes the static instance of the Settings.NLM nested class.
            /// </summary>
            static NLM()
            {
                Settings._Touch();
                Elrora.Shared.SettingsManager.Application.SourceChanged += new EventHandler(HandleSourceChanged);
            }
            private static void HandleSourceChanged(object sender, EventArgs e)
            {
                _logFile = null;
            }
            private static string _logFile = null;

            #endregion Static Constructor

            #region Setting "LogFile"

            /// <summary>
            /// Gets or sets the strongly-typed value for the Settings "LogFile" setting.
            /// </summary>
            public static string LogFile
            {
                get
                {
                    if (_logFile == null)
                        _logFile = (string)Elrora.Shared.SettingsManager.Application.GetSetting(@"NLM\@logFile", null);
                    return _logFile;
                }
                set
                {
                    lock (typeof(Settings))
                    {
                        _logFile = value;
                        if (Settings.PersistChanges)
                            Elrora.Shared.SettingsManager.Application.SetSetting(@"NLM\@logFile", null, value, Settings.ThrowOnError);
                    }
                }
            }

            #endregion Setting "LogFile"
        }
        #endregion Nested Settings Groups
    }
}
