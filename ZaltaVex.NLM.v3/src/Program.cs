using System;
using System.Windows.Forms;

namespace ZaltaVex.NLM.v3
{
    /// <summary>
    /// Starts the monitor in the tray. The main form is created hidden and starts monitoring; the
    /// tray icon opens it, and its Exit ends the message loop.
    /// </summary>
    class Program
    {
        public static readonly Program Instance = new Program();

        /// <summary>The window title and tray tip.</summary>
        public string Name { get { return "ZaltaVex Network License Monitor"; } }

        /// <summary>Who runs the monitor; the monitor names it in the log when it starts.</summary>
        public string Sponsor { get { return "VENDOR INC"; } }

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            using (MainForm form = new MainForm())
            {
                // The handle is created now, while the form is hidden, so that the monitor's
                // thread can Invoke onto the UI thread before the form is first shown.
                IntPtr handle = form.Handle;
                Application.Run();
            }
        }
    }
}
