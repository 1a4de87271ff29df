using System;

namespace ZaltaVex.Manager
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
        /// <remarks>
        /// </remarks>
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
        public class Manager
        {
        #region Static Constructor

            /// <summary>
            /// Initializes the static instance of the Settings.Manager nested class.
            /// </summary>
            /// <remarks>
            /// </remarks>
            static Manager()
            {
                Settings._Touch();
                Elrora.Shared.SettingsManager.Application.SourceChanged += new EventHandler(HandleSourceChanged);
            }
            private static void HandleSourceChanged(object sender, EventArgs e)
            {
                _showSplashScreen = -1;
                _showGettingStarted = -1;
                _checkForUpdates = -1;
                _savePosition = -1;
                _colorScheme = null;
            }
            private static int _showSplashScreen = -1;
            private static int _showGettingStarted = -1;
            private static int _checkForUpdates = -1;
            private static int _savePosition = -1;
            private static object _colorScheme = null;

            #endregion Static Constructor


            #region Nested Settings Groups

            /// <summary>
            /// A strongly-typed object that groups Settings properties recognized by this application.
            /// </summary>
            public class RecentFiles
            {
            #region Static Constructor

                /// <summary>
                /// Initializes the static instance of the Settings.Manager.RecentFiles nested class.
                /// </summary>
                /// <remarks>
                /// </remarks>
                static RecentFiles()
                {
                    Settings._Touch();
                    Elrora.Shared.SettingsManager.Application.SourceChanged += new EventHandler(HandleSourceChanged);
                }
                private static void HandleSourceChanged(object sender, EventArgs e)
                {
                    _mru = null;
                    _maxCount = null;
                    _windowCount = null;
                }
                private static string[] _mru = null;
                private static object _maxCount = null;
                private static object _windowCount = null;

                #endregion Static Constructor

                #region Setting "Mrus"

                /// <summary>
                /// Gets or sets the strongly-typed value for the Settings "Mrus" setting.
                /// </summary>
                public static string[] Mrus
                {
                    get
                    {
                        if (_mru == null)
                            _mru = (string[])Elrora.Shared.SettingsManager.Application.GetSetting(@"Manager\RecentFiles\@mru", null);
                        return _mru;
                    }
                    set
                    {
                        lock (typeof(Settings))
                        {
                            _mru = value;
                            if (Settings.PersistChanges)
                                Elrora.Shared.SettingsManager.Application.SetSetting(@"Manager\RecentFiles\@mru", null, value, Settings.ThrowOnError);
                        }
                    }
                }

                #endregion Setting "Mrus"

                #region Setting "MaxCount"

                /// <summary>
                /// Gets or sets the strongly-typed value for the Settings "MaxCount" setting.
                /// </summary>
                public static int MaxCount
                {
                    get
                    {
                        if (_maxCount == null)
                            _maxCount = Elrora.Shared.SettingsManager.Application.GetSetting(@"Manager\RecentFiles\@maxCount", null);
                        return ((int)_maxCount);
                    }
                    set
                    {
                        lock (typeof(Settings))
                        {
                            _maxCount = value;
                            if (Settings.PersistChanges)
                                Elrora.Shared.SettingsManager.Application.SetSetting(@"Manager\RecentFiles\@maxCount", null, value, Settings.ThrowOnError);
                        }
                    }
                }

                #endregion Setting "MaxCount"

                #region Setting "WindowCount"

                /// <summary>
                /// Gets or sets the strongly-typed value for the Settings "WindowCount" setting.
                /// </summary>
                public static int WindowCount
                {
                    get
                    {
                        if (_windowCount == null)
                            _windowCount = Elrora.Shared.SettingsManager.Application.GetSetting(@"Manager\RecentFiles\@windowCount", null);
                        return ((int)_windowCount);
                    }
                    set
                    {
                        lock (typeof(Settings))
                        {
                            _windowCount = value;
                            if (Settings.PersistChanges)
                                Elrora.Shared.SettingsManager.Application.SetSetting(@"Manager\RecentFiles\@windowCount", null, value, Settings.ThrowOnError);
                        }
                    }
                }

                #endregion Setting "WindowCount"
            }
            #endregion Nested Settings Groups

            #region Nested Settings Groups

            /// <summary>
            /// A strongly-typed object that groups Settings properties recognized by this application.
            /// </summary>
            public class State
            {
            #region Static Constructor

                /// <summary>
                /// Initializes the static instance of the Settings.Manager.State nested class.
                /// </summary>
                /// <remarks>
                /// </remarks>
                static State()
                {
                    Settings._Touch();
                    Elrora.Shared.SettingsManager.Application.SourceChanged += new EventHandler(HandleSourceChanged);
                }
                private static void HandleSourceChanged(object sender, EventArgs e)
                {
                    _optionSet = null;
                    _reset = -1;
                    _bounds = null;
                    _windowState = null;
                    _ribbonMinimized = -1;
                }
                private static string _optionSet = null;
                private static int _reset = -1;
                private static object _bounds = null;
                private static object _windowState = null;
                private static int _ribbonMinimized = -1;

                #endregion Static Constructor

                #region Setting "OptionSet"

                /// <summary>
                /// Gets or sets the strongly-typed value for the Settings "OptionSet" setting.
                /// </summary>
                public static string OptionSet
                {
                    get
                    {
                        if (_optionSet == null)
                            _optionSet = (string)Elrora.Shared.SettingsManager.Application.GetSetting(@"Manager\State\@optionSet", null);
                        return _optionSet;
                    }
                    set
                    {
                        lock (typeof(Settings))
                        {
                            _optionSet = value;
                            if (Settings.PersistChanges)
                                Elrora.Shared.SettingsManager.Application.SetSetting(@"Manager\State\@optionSet", null, value, Settings.ThrowOnError);
                        }
                    }
                }

                #endregion Setting "OptionSet"

                #region Setting "Reset"

                /// <summary>
                /// Gets or sets the strongly-typed value for the Settings "Reset" setting.
                /// </summary>
                public static bool Reset
                {
                    get
                    {
                        if (_reset == -1)
                            _reset = Elrora.Shared.SettingsManager.Application.GetBooleanAsInt(@"Manager\State\@reset", null);
                        return _reset == 1;
                    }
                    set
                    {
                        lock (typeof(Settings)) { _reset = Elrora.Shared.SettingsManager.Application.SetBooleanAsInt(@"Manager\State\@reset", null, value, Settings.ThrowOnError, Settings.PersistChanges); }
                    }
                }

                #endregion Setting "Reset"

                #region Setting "Bounds"

                /// <summary>
                /// Gets or sets the strongly-typed value for the Settings "Bounds" setting.
                /// </summary>
                public static System.Drawing.Rectangle Bounds
                {
                    get
                    {
                        if (_bounds == null)
                            _bounds = Elrora.Shared.SettingsManager.Application.GetSetting(@"Manager\State\@bounds", null);
                        return ((System.Drawing.Rectangle)_bounds);
                    }
                    set
                    {
                        lock (typeof(Settings))
                        {
                            _bounds = value;
                            if (Settings.PersistChanges)
                                Elrora.Shared.SettingsManager.Application.SetSetting(@"Manager\State\@bounds", null, value, Settings.ThrowOnError);
                        }
                    }
                }

                #endregion Setting "Bounds"

                #region Setting "WindowState"

                /// <summary>
                /// Gets or sets the strongly-typed value for the Settings "WindowState" setting.
                /// </summary>
                public static System.Windows.Forms.FormWindowState WindowState
                {
                    get
                    {
                        if (_windowState == null)
                            _windowState = Elrora.Shared.SettingsManager.Application.GetSetting(@"Manager\State\@windowState", null);
                        return ((System.Windows.Forms.FormWindowState)_windowState);
                    }
                    set
                    {
                        lock (typeof(Settings))
                        {
                            _windowState = value;
                            if (Settings.PersistChanges)
                                Elrora.Shared.SettingsManager.Application.SetSetting(@"Manager\State\@windowState", null, value, Settings.ThrowOnError);
                        }
                    }
                }

                #endregion Setting "WindowState"

                #region Setting "RibbonMinimized"

                /// <summary>
                /// Gets or sets the strongly-typed value for the Settings "RibbonMinimized" setting.
                /// </summary>
                public static bool RibbonMinimized
                {
                    get
                    {
                        if (_ribbonMinimized == -1)
                            _ribbonMinimized = Elrora.Shared.SettingsManager.Application.GetBooleanAsInt(@"Manager\State\@ribbonMinimized", null);
                        return _ribbonMinimized == 1;
                    }
                    set
                    {
                        lock (typeof(Settings)) { _ribbonMinimized = Elrora.Shared.SettingsManager.Application.SetBooleanAsInt(@"Manager\State\@ribbonMinimized", null, value, Settings.ThrowOnError, Settings.PersistChanges); }
                    }
                }

                #endregion Setting "RibbonMinimized"
            }
            #endregion Nested Settings Groups

            #region Setting "ShowSplashScreen"

            /// <summary>
            /// Gets or sets the strongly-typed value for the Settings "ShowSplashScreen" setting.
            /// </summary>
            /// <value>
            /// <para>
            /// This setting is currently "True".
            /// </para>
            /// </value>
            public static bool ShowSplashScreen
            {
                get
                {
                    if (_showSplashScreen == -1)
                        _showSplashScreen = Elrora.Shared.SettingsManager.Application.GetBooleanAsInt(@"Manager\@showSplashScreen", null);
                    return _showSplashScreen == 1;
                }
                set
                {
                    lock (typeof(Settings)) { _showSplashScreen = Elrora.Shared.SettingsManager.Application.SetBooleanAsInt(@"Manager\@showSplashScreen", null, value, Settings.ThrowOnError, Settings.PersistChanges); }
                }
            }

            #endregion Setting "ShowSplashScreen"

            #region Setting "ShowGettingStarted"

            /// <summary>
            /// Gets or sets the strongly-typed value for the Settings "ShowGettingStarted" setting.
            /// </summary>
            /// <value>
            /// <para>
            /// This setting is currently "False".
            /// </para>
            /// </value>
            public static bool ShowGettingStarted
            {
                get
                {
                    if (_showGettingStarted == -1)
                        _showGettingStarted = Elrora.Shared.SettingsManager.Application.GetBooleanAsInt(@"Manager\@showGettingStarted", null);
                    return _showGettingStarted == 1;
                }
                set
                {
                    lock (typeof(Settings)) { _showGettingStarted = Elrora.Shared.SettingsManager.Application.SetBooleanAsInt(@"Manager\@showGettingStarted", null, value, Settings.ThrowOnError, Settings.PersistChanges); }
                }
            }

            #endregion Setting "ShowGettingStarted"

            #region Setting "CheckForUpdates"

            /// <summary>
            /// Gets or sets the strongly-typed value for the Settings "CheckForUpdates" setting.
            /// </summary>
            /// <value>
            /// <para>
            /// This setting is currently "True".
            /// </para>
            /// </value>
            public static bool CheckForUpdates
            {
                get
                {
                    if (_checkForUpdates == -1)
                        _checkForUpdates = Elrora.Shared.SettingsManager.Application.GetBooleanAsInt(@"Manager\@checkForUpdates", null);
                    return _checkForUpdates == 1;
                }
                set
                {
                    lock (typeof(Settings)) { _checkForUpdates = Elrora.Shared.SettingsManager.Application.SetBooleanAsInt(@"Manager\@checkForUpdates", null, value, Settings.ThrowOnError, Settings.PersistChanges); }
                }
            }

            #endregion Setting "CheckForUpdates"

            #region Setting "SavePosition"

            /// <summary>
            /// Gets or sets the strongly-typed value for the Settings "SavePosition" setting.
            /// </summary>
            /// <value>
            /// <para>
            /// This setting is currently "False".
            /// </para>
            /// </value>
            public static bool SavePosition
            {
                get
                {
                    if (_savePosition == -1)
                        _savePosition = Elrora.Shared.SettingsManager.Application.GetBooleanAsInt(@"Manager\@savePosition", null);
                    return _savePosition == 1;
                }
                set
                {
                    lock (typeof(Settings)) { _savePosition = Elrora.Shared.SettingsManager.Application.SetBooleanAsInt(@"Manager\@savePosition", null, value, Settings.ThrowOnError, Settings.PersistChanges); }
                }
            }

            #endregion Setting "SavePosition"

            #region Setting "ColorScheme"

            /// <summary>
            /// Gets or sets the strongly-typed value for the Settings "ColorScheme" setting.
            /// </summary>
            /// <value>
            /// <para>
            /// This setting is currently "Blue".
            /// </para>
            /// </value>
            public static Infragistics.Win.Office2007ColorScheme ColorScheme
            {
                get
                {
                    if (_colorScheme == null)
                        _colorScheme = Elrora.Shared.SettingsManager.Application.GetSetting(@"Manager\@colorScheme", null);
                    return ((Infragistics.Win.Office2007ColorScheme)_colorScheme);
                }
                set
                {
                    lock (typeof(Settings))
                    {
                        _colorScheme = value;
                        if (Settings.PersistChanges)
                            Elrora.Shared.SettingsManager.Application.SetSetting(@"Manager\@colorScheme", null, value, Settings.ThrowOnError);
                    }
                }
            }

            #endregion Setting "ColorScheme"
        }
        #endregion Nested Settings Groups
    }
}
