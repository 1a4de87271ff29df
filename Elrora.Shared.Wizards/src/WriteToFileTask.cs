/*
 * Writes a string to a file as one task, creating a missing folder and backing up an existing file
 * first. Execute records whether the file and folder already existed, and RollBack uses those two
 * flags to restore the backup or delete the new file and folder. Failures while writing are shown
 * in a message box and reported as false instead of thrown.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;


namespace Elrora.Shared.Wizards
{
    /// <summary>
    /// A task that writes data to a file.
    /// </summary>
    public class WriteToFileTask : Task
    {
        public WriteToFileTask(string filename, string data, bool append)
            : base()
        {
            // Set through the property so the empty check and full-path resolution apply.
            this.Filename = filename;
            // The text is turned into bytes once here with Encoding.Default; a null string makes
            // GetBytes throw.
            this.Data = Encoding.Default.GetBytes(data);
            this.Append = append;
        }


        private byte[] _data;
        public byte[] Data
        {
            get { return _data; }
            set { _data = value; }
        }


        private string _filename;
        public string Filename
        {
            get { return _filename; }
            set
            {
                // Null and empty both throw ArgumentNullException; other values are resolved
                // against the current directory when set, so "out.txt" under C:\work becomes
                // C:\work\out.txt.
                if (value == null || value == "")
                    throw new ArgumentNullException("Filename");
                else
                    _filename = Path.GetFullPath(value);
            }
        }


        private bool _append = true;
        public bool Append
        {
            get { return _append; }
            set { _append = value; }
        }


        /// <summary>
        /// Recorded by Execute and read by RollBack to decide what to undo.
        /// </summary>
        private bool _fileExisted = false;
        private bool _folderExisted = false;


        protected override bool Execute()
        {
            try
            {
                // Checked before anything is created, so the flags describe the state before this
                // task ran.
                _fileExisted = File.Exists(this.Filename);
                _folderExisted = Directory.Exists(Path.GetDirectoryName(this.Filename));

                // create the directory if it doesn't exist
                if (!_folderExisted)
                    Directory.CreateDirectory(Path.GetDirectoryName(this.Filename));

                // backup the specified filename if it exists
                if (_fileExisted)
                    BackupFile(this.Filename, false);

                // write the data to the file
                FileStream f = new FileStream(this.Filename, Append ? FileMode.Append : FileMode.Create, FileAccess.Write, FileShare.None);
                // With Append the bytes go after the existing content; otherwise FileMode.Create
                // truncates the file first.
                f.Write(this.Data, 0, this.Data.Length);
                f.Close();

                return true;
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show(
                    this.WorkStep,
                    string.Format(CultureInfo.InvariantCulture, "Could not write to {0}: {1}", this.Filename, ex.Message),
                    "Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                // Any failure is shown to the user and returned as false.
                return false;
            }
        }


        protected override bool RollBack()
        {
            // Nothing is undone when the task did not complete.
            if (!this.IsComplete)
                return true;

            // restore the file if it existed
            if (_fileExisted)
                RestoreFile(this.Filename);
            else
                File.Delete(this.Filename);

            // remove the folder if it did not exist
            if (!_folderExisted)
                Directory.Delete(Path.GetDirectoryName(this.Filename), true);

            return true;
        }


        public override string GetTaskDescription(bool presentTense)
        {
            // With presentTense the text reads "Writing to file '...'", otherwise "Write to file
            // '...'".
            return string.Format("{0} to file '{1}'", presentTense ? "Writing" : "Write", this.Filename);
        }
    }
}
