using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Elrora.Shared.Wizards
{
    /// <summary>
    /// Represents a task that will install an assembly to the Global Assembly Cache
    /// </summary>
    public class InstallToGACTask : Task
    {				
        /// <summary>
        /// Initializes a new task to install the specified assembly into the Global Assembly Cache
        /// </summary>
        /// <param name="assembly">The absolute path to the assembly</param>
        /// <param name="installAs">The name to install the assembly as.</param>
        public InstallToGACTask(string assembly, string installAs)
        {
            this.Assembly = assembly;
            this.InstallAs = installAs;
        }

        /// <summary>
        /// Initializes a new task to install the specified assembly into the Global Assembly Cache
        /// </summary>
        /// <param name="assembly">The absolute path to the assembly</param>
        public InstallToGACTask(string assembly)
        {
            this.Assembly = assembly;
        }

        string _assembly;
        string _installAs;
        
        /// <summary>
        /// Gets or sets the absolute path to the assembly being installed into the Global Assembly Cache
        /// </summary>
        public string Assembly
        {
            get
            {
                return _assembly;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Assembly", "Path to assembly may not be null or empty.");
                }
                // The path is made absolute when it is set, so a relative path resolves against
                // the working directory at that moment, not when the task later runs. An empty
                // string is not rejected here; GetFullPath decides what happens to it.
                _assembly = Path.GetFullPath(value);
            }
        }

        /// <summary>
        /// Gets or sets the name of the assembly in the Global Assembly Cache.
        /// </summary>
        /// <remarks>
        /// <para>If this is set tot an empty string or to null, then the file name (without extension)
        /// (as determined by <see cref="Path.GetFileNameWithoutExtension"/> is used instead.
        /// </para>
        /// </remarks>
        public string InstallAs
        {
            get
            {
                return _installAs;
            }
            set
            {
                _installAs = value;
            }
        }

        /// <summary>
        /// Gets the name the assembly is installed as.
        /// </summary>
        /// <returns>The name of the assembly in the Global Assembly Cache</returns>
        protected string GetAssemblyName()
        {
            // Null and empty both fall back to the file name; for example, a path ending in
            // Foo.Bar.dll gives "Foo.Bar".
            if (InstallAs == null || InstallAs == "")
            {
                return Path.GetFileNameWithoutExtension(Assembly);
            }
            return InstallAs;
        }

        /// <summary>
        /// Returns a description of what this task is doing
        /// </summary>
        /// <param name="presentTense">If true, the description should return the task in its present tense.
        /// If false, the task should return the tense in its past tense.</param>
        /// <returns>The description of the task</returns>
        public override string GetTaskDescription(bool presentTense)
        {
            // Present tense gives "Installing X into the Global Assembly Cache" and past tense
            // gives "Install X into ..."; X is the effective name from GetAssemblyName.
            return string.Format("{0} {1} into the Global Assembly Cache", (presentTense ? "Installing" : "Install"), this.GetAssemblyName());        
        }

        /// <summary>
        /// Verifies that the assembly exists.
        /// </summary>
        /// <returns>True if the assembly exists, otherwise false</returns>
        protected override bool Execute()
        {
            // Execute only checks that the file is there; the cache is not touched until Commit.
            if (!File.Exists(Assembly))
            {
                MessageBoxEx.Show(string.Format("The assembly '{0}' does not exist.", Path.GetFileName(Assembly)), "Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Installs the assembly into the GAC
        /// </summary>
        /// <returns>True if successful, false if failed</returns>
        protected override bool Commit()
        {
            string tempFile;
            
            tempFile = Assembly;
            // The file is checked again because it may have been removed between Execute and
            // Commit.
            if (!File.Exists(Assembly))
            {
                MessageBoxEx.Show(string.Format("The assembly '{0}' does not exist.", Path.GetFileName(Assembly)), "Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                return false;
            }
            
            // gacutil installs under the file's own name, so a different name is applied by
            // copying the file under that name. The temporary folder value is joined with no
            // separator, so it must already end in one.
            if (InstallAs != null && InstallAs != "")
            {
                //copy file
                tempFile = string.Format("{0}{1}", this.WizardData.TemporaryFolder, this.InstallAs);
                // Overwrite is allowed so that a copy left behind by an earlier run does not stop
                // this one.
                File.Copy(this.Assembly, tempFile, true);
            }

            // The gacutil that is started is the one in the running runtime's directory, so the
            // assembly goes into that runtime's cache.
            ProcessStartInfo startInfo = new ProcessStartInfo(string.Format("\"{0}gacutil.exe\"", RuntimeEnvironment.GetRuntimeDirectory()), string.Format("/nologo /i \"{0}\"", tempFile));
            // Redirecting output needs UseShellExecute set to false, and the window is hidden so
            // no console appears during the wizard.
            startInfo.RedirectStandardOutput = true;
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;
            
            Process startedProcess = Process.Start(startInfo);            
            // The output is read to the end before waiting. If gacutil filled the pipe buffer
            // while nobody was reading, it would block and WaitForExit would never return.
            startedProcess.StandardOutput.ReadToEnd();

            startedProcess.WaitForExit();

            
            //delete the temp file if it is different
            if (InstallAs != null && InstallAs != "")
            {
                // The copy is deleted before the exit code is checked, so it is removed whether
                // the install succeeded or failed. An exception thrown earlier would skip this and
                // leave the copy behind.
                File.Delete(tempFile);
            }
            
            if (startedProcess.ExitCode != 0)
            {
                MessageBoxEx.Show(string.Format("Could not install '{0}' into GAC", this.GetAssemblyName()), null);
            }
            return startedProcess.ExitCode == 0;
        }
    }
}
