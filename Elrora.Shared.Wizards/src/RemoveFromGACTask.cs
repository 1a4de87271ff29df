using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Elrora.Shared.Wizards
{
    /// <summary>
    /// Represents a task that removes an assembly from the Global Assembly Cache
    /// </summary>
    public class RemoveFromGACTask : Task
    {				
        /// <summary>
        /// Initializes a new task that removes the specified assembly from the Global Assembly Cache
        /// </summary>
        /// <param name="assembly">The assembly name of the assembly to remove</param>
        public RemoveFromGACTask(string assembly)
        {
            this.Assembly = assembly;
        }

        string _assembly;
        
        /// <summary>
        /// Gets or sets the name of the assembly that is to be removed from the Global Assembly Cache
        /// </summary>        
        public string Assembly
        {
            get
            {
                return _assembly;
            }
            set
            {
                // Only null is rejected; an empty name still reaches gacutil.
                if (value == null)
                {
                    throw new ArgumentNullException("Assembly", "Assembly name may not be null or empty.");
                }            
                _assembly = value;
            }
        }

        /// <summary>
        /// Gets a description of the task
        /// </summary>
        /// <param name="presentTense">A value indicating if the text to return should be in present or past tense</param>
        /// <returns>The description of the state of this task</returns>
        public override string GetTaskDescription(bool presentTense)
        {
            return string.Format("{0} {1} from the Global Assembly Cache", (presentTense ? "Removing" : "Remove"), this.Assembly);        
        }

        /// <summary>
        /// Removes the assembly from the Global Assembly Cache
        /// </summary>
        /// <returns>True if successful, false if failed</returns>
        protected override bool Commit()
        {
            // Embedded quotes are escaped so the name stays a single quoted argument to gacutil.
            // Removal is by assembly name, not by file path.
            ProcessStartInfo startInfo = new ProcessStartInfo(string.Format("\"{0}gacutil.exe\"",RuntimeEnvironment.GetRuntimeDirectory()), string.Format("/nologo /u \"{0}\"",this.Assembly.Replace("\"", "\\\"")));
            startInfo.RedirectStandardOutput = true;
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;
            Process startedProcess = Process.Start(startInfo);            
            // Output is drained before waiting so gacutil cannot block on a full pipe.
            startedProcess.StandardOutput.ReadToEnd();
            startedProcess.WaitForExit();
            if (startedProcess.ExitCode != 0)
            {
                MessageBoxEx.Show(string.Format("Could not remove '{0}' from the GAC", this.Assembly), null);
            }
            return startedProcess.ExitCode == 0;
        }

        /// <summary>
        /// Represents an empty task
        /// </summary>
        protected override bool Execute()
        {
            // Removal has nothing to check in advance, so Execute always succeeds and all the work
            // happens in Commit.
            return true;
        }
    }
}
