/*
 * Starts the manager as a single instance and wires global exception handling and assembly
 * resolution. It then either installs or uninstalls add-in components from an assembly given on
 * the command line, or launches the main window. Main hooks the handlers and passes a new Program
 * to ApplicationInstance.Run. Options parsed in the Run override are kept in _options and read
 * later by OpenCommandLineDocuments. On the UI path the Idle handler creates MainForm on the first
 * idle pass; once the DOM has finished starting, it unhooks itself, closes the splash and
 * activates the form.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

using Elrora.Shared;
using ZaltaVex.AppDom.v3;

namespace ZaltaVex.Manager
{
    public class Program : ApplicationInstance
    {
        /*
         * Much of the code below is a workaround for a bug within the framework which will cause the application
         * to hang if multiple assemblies fail to resolve and a user clicks OK on one messagebox before the other
         * is open. We then store the assembly that was loaded and return that for any other loads occuring in parallel.
         * 
         * This is not the ideal approach as it prevents the user from loading a different file for each assembly. 
         * For the time being however this seems to be the only approach.
         */
        public override bool SingleInstance { get { return true; } }
        public override string ApplicationName { get { return "ZaltaVex"; } }

        #region Main

        /// <summary>
        /// Windows Forms needs the main thread in a single-threaded apartment for modal dialogs
        /// such as the OpenFileDialog shown while resolving assemblies.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            // This must be called before any window is created. In CatchException mode, UI-thread
            // exceptions go to the ThreadException handler and the message loop keeps running.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            // These handlers are attached before ApplicationInstance.Run, so failures during
            // startup are routed to ProcessException. That includes failures raised while parsing
            // options or loading add-ins.
            Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            // AssemblyResolve fires whenever the runtime cannot bind an assembly; the handler
            // below answers null until the DOM has finished starting.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            ExceptionManager.NeedAdditionalInfo += new AdditionalInfoEventHandler(ExceptionManager_NeedAdditionalInfo);

            // The process exits with 1 when ApplicationInstance.Run returns false and with 0
            // otherwise. The Run override returns false for a failed add-in install or uninstall
            // and for any exception it catches.
            if (!ApplicationInstance.Run(args, new Program()))
                return 1;

            return 0;
        }
        /// <summary>
        /// Install and uninstall requests are served and returned from directly, without any UI.
        /// Otherwise, when newInstance is false, the message loop runs until the main form closes;
        /// when it is true, only the documents named in args are opened. Any exception goes to
        /// ProcessException and yields false.
        /// </summary>
        public override bool Run(string[] args, bool newInstance)
        {
            try
            {
                // Reset to false for the normal UI run; only the install/uninstall branch below
                // switches it to true.
                ZaltaVex.AppDom.v3.DomApplication.IsSilentProcess = false;

                MessageBoxEx.DefaultSupportEmailAddress = "support@vendor.example";
                MessageBoxEx.HistoryRegistryPath = SettingsManager.Application.GetSourcePath(typeof(RegistrySettings), SettingsManager.IsolationUserFirst).Substring(5) + "\\MessageBoxHistory";
                MessageBoxEx.AutoProcessExceptions = true;

                _options = new StartupOptions();
                // If parsing fails, the add-in branch is skipped and startup continues with
                // whatever options were set.
                if (CommandLine.Parse(_options, args))
                {
                    // Install takes precedence: when both are given, the assembly named by Install
                    // is loaded and only the install loop runs.
                    if (_options.Install != null || _options.Uninstall != null)
                    {
                        ZaltaVex.AppDom.v3.DomApplication.IsSilentProcess = true;

                        Type[] arTypes = null;
                        Assembly assm = null;
                        string sAssm = _options.Install != null ? _options.Install : _options.Uninstall;
                        try
                        {
                            assm = Assembly.LoadFrom(sAssm);
                            arTypes = assm.GetTypes();
                        }
                        catch (ReflectionTypeLoadException e)
                        {
                            // Types that failed to load appear as null in e.Types.
                            // IsAssignableFrom returns false for null, so the loops below skip
                            // those entries and still process the component types that did load.
                            arTypes = e.Types;
                        }
                        catch (Exception e)
                        {
                            MessageBoxEx.ShowException(e);
                            return false;
                        }

                        // fail gathers errors from every component, so one bad type does not stop
                        // the others; the branch returns false if any failed.
                        bool fail = false;
                        if (_options.Install != null)
                        {
                            foreach (Type typeType in arTypes)
                            {
                                try
                                {
                                    // Each type assignable to ApplicationComponent is created
                                    // through its parameterless constructor and added to the DOM's
                                    // component list. A constructor that throws is shown and marks
                                    // the run as failed.
                                    if (typeof(ApplicationComponent).IsAssignableFrom(typeType))
                                    {
                                        ApplicationComponent component = Activator.CreateInstance(typeType) as ApplicationComponent;

                                        ZaltaVex.AppDom.v3.DomApplication.Components.Add(component);
                                    }
                                }
                                catch (Exception e)
                                {
                                    MessageBoxEx.ShowException(e);
                                    fail = true;
                                }
                            }
                        }
                        else if (_options.Uninstall != null)
                        {
                            foreach (Type typeType in arTypes)
                            {
                                try
                                {
                                    if (typeof(ApplicationComponent).IsAssignableFrom(typeType))
                                    {
                                        // The following allows the assembly can clean up any settings or whatever before removing the registration.
                                        // The registration will prevent it from being loaded, so it must be removed as the last step.
                                        try
                                        {
                                            // Errors from creating the component or from its
                                            // Uninitialize and Removed calls are swallowed, so the
                                            // registration below is still deleted by full type
                                            // name.
                                            ApplicationComponent component = Activator.CreateInstance(typeType) as ApplicationComponent;
                                            component.Uninitialize();
                                            component.Removed();
                                        }
                                        catch { }

                                        ZaltaVex.AppDom.v3.DomSettings.Dom.Components.Delete(typeType.FullName);
                                    }
                                }
                                catch (Exception e)
                                {
                                    MessageBoxEx.ShowException(e);
                                    fail = true;
                                }
                            }
                        }

                        return !fail;
                    }
                }

                // This is our first startup so load the UI
                if (!newInstance)
                {
                    // Returning true from the filter removes a message from dispatch, so repeated
                    // mouse moves to the same position and window never reach the controls.
                    Application.AddMessageFilter(new MouseFilter());
                    // The splash runs its own message loop on a separate thread; Application_Idle
                    // closes it once startup has finished.
                    if (Settings.Manager.ShowSplashScreen)
                        _splash = SplashForm.ShowOnNewThread(ResourceUtility.GetEmbeddedImage("Resources.Graphics.Splash.png", typeof(Program)) as Bitmap, true);

                    _context = new ApplicationContext();

                    // The delegate is kept so Application_Idle can remove this same instance
                    // later.
                    _idleHandler = new EventHandler(Application_Idle);
                    Application.Idle += _idleHandler;

                    // Command-line documents are opened when the DOM raises Started rather than
                    // before the message loop begins.
                    ZaltaVex.AppDom.v3.DomApplication.Started += new EventHandler(DomApplication_Started);

                    // Blocks until the context ends; MainForm is assigned later by
                    // Application_Idle, and closing it ends this call.
                    Application.Run(_context);
                }
                // Otherwise, open the documents specified on the command line
                else
                {
                    // The options parsed above from this call's args decide which documents open;
                    // no UI is created in this branch.
                    OpenCommandLineDocuments();
                }
            }
            catch (Exception e)
            {
                // Startup failures take the same route as unhandled ones, so a licence error still
                // exits the application.
                ProcessException(e);
                return false;
            }

            return true;
        }
        private void DomApplication_Started(object sender, EventArgs e)
        {
            OpenCommandLineDocuments();
        }
        /// <summary>
        /// Tries every document even after one fails. For example, with three documents where the
        /// second fails, the third is still opened and the method returns false. Exceptions are
        /// shown per document instead of ending the loop, and the method returns true when no
        /// documents were given.
        /// </summary>
        public bool OpenCommandLineDocuments()
        {
            if (_options.Document != null)
            {
                bool fail = false;
                foreach (string sDoc in _options.Document)
                {
                    try 
                    {
                        fail |= !ZaltaVex.AppDom.v3.DomApplication.Open(sDoc);
                    }
                    catch (Exception e)
                    {
                        MessageBoxEx.ShowException(e);
                        fail = true;
                    }
                }

                return !fail;
            }

            return true;
        }
        /// <summary>
        /// Each parse gets a fresh StartupOptions, so values from an earlier command line do not
        /// carry into the next; a failed parse cancels the event.
        /// </summary>
        protected override void OnParseCommandLine(StartupEventArgs e)
        {
            base.OnParseCommandLine(e);

            if (!e.Cancel)
            {
                _options = new StartupOptions();
                e.Cancel = !CommandLine.Parse(_options, e.Arguments);
            }
        }
        public StartupOptions Options { get { return _options; } }

        private class MouseFilter : IMessageFilter
        {
            private Message lastMove;
            bool IMessageFilter.PreFilterMessage(ref Message m)
            {
                if (m.Msg == 0x0200) // WM_MOUSEMOVE
                {
                    if (lastMove.LParam == m.LParam && lastMove.HWnd == m.HWnd)
                        return true;

                    // Only mouse moves are remembered, so each move is compared with the previous
                    // mouse move, whatever other messages arrived in between.
                    lastMove = m;
                }

                return false;
            }
        }

        #endregion

        #region ExceptionManager Support


        /// <summary>
        /// Adds the application version, one package file per open document and the last sorted log
        /// file to an exception report. Each stage has its own catch that records the error text as
        /// additional info, so a failure in one stage does not stop the others.
        /// </summary>
        private static void ExceptionManager_NeedAdditionalInfo(object sender, AdditionalInfoEventArgs e)
        {
            e.AdditionalInfo.Add("ZaltaVex Version", TypeHelper.GetAssemblyVersion(typeof(MainForm).Assembly).ToString());

            try
            {
                foreach (Document doc in ZaltaVex.AppDom.v3.DomApplication.Documents)
                {
                    SecurePackageFile spf = new SecurePackageFile();
                    spf.Path = doc.Path;
                    spf.Properties["Name"] = doc.Name;
                    spf.Properties["Type"] = doc.DocumentType.TypeId;
                    spf.Properties["Active"] = doc == ZaltaVex.AppDom.v3.DomApplication.ActiveDocument ? "True" : "False";
                    try
                    {
                        // If reading a document's data throws, the package holds the error text in
                        // UTF-8 instead and carries ErrorSaving set to True.
                        spf.Data = doc.Data;
                    }
                    catch(Exception saveError)
                    {
                        spf.Properties["ErrorSaving"] = "True";
                        spf.Data = Encoding.UTF8.GetBytes(saveError.ToString());
                    }

                    e.Files.Add(spf);
                }
            }
            catch(Exception err)
            {
                e.AdditionalInfo["Error Capturing Documents"] = err.ToString();
            }

            {{
                try
                {
                    // A missing folder makes GetFiles throw, which is recorded as Error Getting
                    // History rather than aborting the report.
                    string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "VENDOR INC");
                    string[] logs = Directory.GetFiles(folder, "*Log*.xml");
                    if (logs.Length > 0)
                    {
                        // After sorting, the last path is attached together with exceptions.xslt
                        // from the same folder.
                        Array.Sort(logs);
                        e.Files.Add(logs[logs.Length - 1]);
                        e.Files.Add(Path.Combine(Path.GetDirectoryName(logs[logs.Length - 1]), "exceptions.xslt"));
                    }
                }
                catch(Exception err)
                {
                    e.AdditionalInfo["Error Getting History"] = err.ToString();
                }
            }}
        }

        /// <summary>
        /// Unwraps one level of TargetInvocationException so the report shows the exception raised
        /// inside the invoked method. A LicenseException is reported with priority and then ends
        /// the application through Application.Exit.
        /// </summary>
        private static void ProcessException(Exception ex)
        {
            bool priority = false;
            if (ex is TargetInvocationException && ex.InnerException != null)
                ex = ex.InnerException;

            if (ex is System.ComponentModel.LicenseException)
                priority = true;

            ExceptionManager.Process(ex, priority);

            if (ex is System.ComponentModel.LicenseException)
                Application.Exit();
        }

        private static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            ProcessException(e.Exception);
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            ProcessException(e.ExceptionObject as Exception);
        }
        #endregion


        #region AssemblyResolve
        /// <summary>
        /// Caches each resolve outcome by requested full name, compared without regard to case, so
        /// repeated or parallel requests for one name get the same answer.
        /// </summary>
        static Dictionary<string, Assembly> _manualAssemblies = new Dictionary<string, Assembly>(StringComparer.InvariantCultureIgnoreCase);
        /// <summary>
        /// For a name not yet cached, the handler tries three sources in turn. First it looks for a
        /// loaded assembly whose full name matches. Next, when the request carries neither version
        /// nor public key token, it looks for a loaded assembly with the same simple name. Last, it
        /// shows a dialog asking the user for a file.
        /// </summary>
        private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // Framework and XmlSerializers requests are never prompted for; returning null lets
            // the load fail as it would without this handler.
            if (args.Name.StartsWith("System") || args.Name.IndexOf("XmlSerializers") > -1)
                return null;

            // Before the DOM has finished starting, every request returns null, so no dialog
            // appears during startup and nothing is cached.
            if (!ZaltaVex.AppDom.v3.DomApplication.HasFinishedStarting)
                return null;                

            Assembly result = null;

            if (!_manualAssemblies.ContainsKey(args.Name))
            {
                ParsedAssemblyName pn = new ParsedAssemblyName(args.Name);

                // This allows someone to override the default controls.
                foreach (Assembly assm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (String.Compare(assm.FullName, args.Name, true) == 0)
                    {
                        _manualAssemblies[args.Name] = assm;
                        return assm;
                    }
                }

                if (pn.PublicKeyToken == null && pn.Version == null)
                {
                    // Otherwise, check for those without a version or token and see if there's any that match.
                    // DL uses this assembly in some compopnents and this will allow an entire application to use
                    // the newest assembly as opposed to the one distributed with the assembly
                    foreach (Assembly assm in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        // The first loaded assembly with that simple name wins, compared
                        // case-insensitively, whatever its version; a request for Foo matches a
                        // loaded Foo of any version.
                        if (String.Compare(assm.GetName().Name, pn.Name, true) == 0)
                        {
                            _manualAssemblies[args.Name] = assm;
                            return assm;
                        }
                    }
                }

                MessageBoxEx mb = new MessageBoxEx("M_MissingAssembly", "The following assembly could not be found. You can specify the path to the assembly to have ZaltaVex load it manually.", null, MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxExOptions.DoNotSaveResponse);
                Panel pnl = new Panel();

                SkinnedButton btn = new SkinnedButton();
                btn.Image = Icons.GetIconAt(CommonIconIndex.Folder);
                pnl.Height = btn.Height;
                btn.Width = 24;
                btn.Dock = DockStyle.Right;
                pnl.Controls.Add(btn);

                TextBox txt = new TextBox();
                // With the button 24 wide, the text box fills the panel width less 32, and the
                // right anchor keeps that gap when the panel is resized.
                txt.Width = pnl.Width - (btn.Width + 8);
                txt.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                pnl.Controls.Add(txt);
                txt.Text = args.Name;

                mb.AddCustomControl(pnl);
                btn.Click += btn_Click;
                // The text box travels in Tag so the shared static click handler can find the box
                // that belongs to this dialog.
                btn.Tag = txt;
                if (mb.ShowDialogEx() == DialogResult.OK)
                {
                    try
                    {
                        // A load failure is reported with priority and leaves result null, which
                        // falls through to the marker below.
                        result = Assembly.LoadFrom(txt.Text);
                    }
                    catch(Exception e)
                    {
                        ExceptionManager.Process(e, true);
                    }
                }

                // No assembly is stored as the core library assembly, a marker meaning "not
                // found". Caching it means a cancelled or failed prompt is never shown again for
                // that name.
                if (result == null)
                    result = typeof(Object).Assembly;

                _manualAssemblies[args.Name] = result;
            }
            else
            {
                result = _manualAssemblies[args.Name];
            }

            // Turns the marker back into null so the runtime sees the assembly as not found.
            if (result == typeof(Object).Assembly)
                return null;

            return result;

        }
        /// <summary>
        /// Prefills the file dialog with the simple name parsed from the text box and ignores text
        /// that does not parse. Choosing a file copies its path into the box and sets the hosting
        /// form's DialogResult to OK. That closes the modal message box as if OK were pressed, so
        /// the load runs at once.
        /// </summary>
        private static void btn_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                TextBox txtFile = (TextBox)((Button)sender).Tag;
                if (txtFile.Text.Length > 0)
                {
                    try
                    {
                        ofd.FileName = new ParsedAssemblyName(txtFile.Text).Name;
                    }
                    catch { }
                }
                ofd.Filter = "Assembly Files (*.dll;*.exe)|*.dll;*.exe|All Files (*.*)|*.*";
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    txtFile.Text = ofd.FileName;
                    txtFile.FindForm().DialogResult = DialogResult.OK;
                }
            }
        }
        #endregion

        #region Idle
        private static EventHandler _idleHandler;
        /// <summary>
        /// False until the first main-thread idle pass creates MainForm; every later pass checks
        /// whether startup has finished.
        /// </summary>
        private static bool _started = false;
        private static ApplicationContext _context;
        /// <summary>
        /// Stays null when the splash setting is off.
        /// </summary>
        private static SplashForm _splash;
        // Mono raises Idle on every thread that runs a message loop, the splash's too: the idle
        // work is the main thread's.
        private static readonly System.Threading.Thread _mainThread = System.Threading.Thread.CurrentThread;
        /// <summary>
        /// Set in Run and again in OnParseCommandLine; OpenCommandLineDocuments reads Document from
        /// it.
        /// </summary>
        private StartupOptions _options;

        /// <summary>
        /// Creating MainForm on the first idle pass means the message loop is already running when
        /// the form is built. The handler stays hooked afterwards and polls HasFinishedStarting on
        /// each idle pass until it is true.
        /// </summary>
        private static void Application_Idle(object sender, EventArgs e)
        {
            if (System.Threading.Thread.CurrentThread != _mainThread)
                return;

            if (!_started)
            {
                _started = true;
                _context.MainForm = new MainForm();
                _context.MainForm.Show();
            }
            else
            {
                if (ZaltaVex.AppDom.v3.DomApplication.HasFinishedStarting)
                {
                    Application.Idle -= _idleHandler;
                    if (_splash != null)
                        _splash.Invoke((MethodInvoker)_splash.CloseSplash);

                    MainForm.TheForm.Activate();
                }
            }
        }
        #endregion
    }
}
