using System;
using System.IO;
using System.Windows.Forms;


namespace Elrora.Shared.Wizards
{
	/// <summary>
	/// Task for copying a file to a destination.
	/// </summary>
	public class CopyFileTask : Task
	{
		#region Fields
		private string _source;
		private string _destination;
		private bool _fileExisted = false;
		private bool _folderExisted = false;
		private bool _promptExisting = true;
		private bool _promptNewer = true;
		private bool _copyStarted = false;
		#endregion

		#region Constructors & Destructors
		/// <summary>
		/// Initializes a new instance of the CopyFileTask class.
		/// </summary>
		/// <param name="source">The source of the file.</param>
		/// <param name="destination">The destination where the file will be 
		/// copied to.</param>
		public CopyFileTask(string source, string destination)
			: this(source, destination, true, true)
		{
		}

		/// <summary>
		/// Initializes a new instance of the CopyFileTask class.
		/// </summary>
		/// <param name="source">The source of the file</param>
		/// <param name="destination">The destination where the file will be
		/// copied to.</param>
		/// <param name="promptNewer">If true, prompts when a file will be overwriting
		/// a newer file.</param>
		/// <param name="promptExisting">If true, prompts when the file will be 
		/// overwriting an existing file.</param>
		public CopyFileTask(string source, string destination, bool promptNewer, bool promptExisting)
		{
			this.Source = source;
			this.Destination = destination;
			this.PromptExisting = promptExisting;
			this.PromptNewer = promptNewer;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the source for the file being copied.
		/// </summary>
		public string Source
		{
			get
			{
				return _source;
			}
			set
			{
				if ((value == null) || (value == String.Empty))
				{
					throw new ArgumentNullException("Source", "Source can not be empty or null.");
				}
				if (File.Exists(value))
				{
					// The estimate is the file size in bytes; the cast to int overflows for files
					// of 2 GB or more.
					this.EstimatedTime = (int)new FileInfo(value).Length;
				}

				// Stored as a full path so the equality check in Execute compares like with like;
				// a relative path resolves against the current directory at the time it is set.
				_source = Path.GetFullPath(value);
			}
		}

		/// <summary>
		/// Gets or sets the destination for the file being copied.
		/// </summary>
		public string Destination
		{
			get
			{
				return _destination;
			}
			set
			{
				if ((value == null) || (value == String.Empty))
				{
					throw new ArgumentNullException("Destination", "Destination can not be empty or null.");
				}

				_destination = Path.GetFullPath(value);
			}
		}

		/// <summary>
		/// Gets or sets if you should prompt before overwriting a newer file.
		/// </summary>
		public bool PromptNewer
		{
			get
			{
				return _promptNewer;
			}
			set
			{
				_promptNewer = value;
			}
		}

		/// <summary>
		/// Gets or sets if you want to prompt before overwriting an existing
		/// file.
		/// </summary>
		public bool PromptExisting
		{
			get
			{
				return _promptExisting;
			}
			set
			{
				_promptExisting = value;
			}
		}
		#endregion		

		#region Overrides
		protected override bool Execute()
		{
			// Resolved first so that the existence checks and the copy below use the final file
			// path when Destination names a folder.
			this.Destination = GetDestinationFilename();
			this._copyStarted = false;

			if (File.Exists(Source) == false)
			{
				throw new FileNotFoundException("Source file was not found.", Source);
			}

			// Copying a file onto itself would fail or truncate it, so this counts as success with
			// nothing to do.
			if (Source == Destination)
			{
				return true; // This is the file your already using.
			}

			if(Group.Canceled)
			{
				return false;
			}
			// Also the progress weight, in bytes; the same int overflow applies as for Source.
			EstimatedTimeRemaining = (int)new FileInfo(Source).Length;

			if (this.PromptNewer || this.PromptExisting)
			{
				if (System.IO.File.Exists(this.Destination))
				{
					FilePromptResult result = FilePromptResult.Nothing;
					// Newer means the destination was written later than the source, not merely
					// that the two differ.
					bool shouldPromptNewer = this.PromptNewer && 
						File.GetLastWriteTime(this.Destination) > File.GetLastWriteTime(this.Source);
					// A newer file is also an existing one, so the newer question wins and only
					// one prompt is shown.
					bool shouldPromptExisting = shouldPromptNewer || this.PromptExisting;
					bool stageValid = this.Stage is CopyFileStage;

					// We check for to all results.
					if (this.Stage is CopyFileStage)
					{
						// Remembered to-all answers from the stage are checked before prompting;
						// the newer and existing answers are kept apart, so YesToAll for existing
						// files does not cover newer ones.
						if (shouldPromptNewer && 
							(((CopyFileStage)this.Stage).OverwriteNewer == FilePromptResult.YesToAll))
						{
							shouldPromptExisting = false;
						}
						if (shouldPromptNewer && 
							(((CopyFileStage)this.Stage).OverwriteNewer == FilePromptResult.NoToAll))
						{
							return true; // All done.
						}
						if (!shouldPromptNewer && 
							(((CopyFileStage)this.Stage).OverwriteExisting == FilePromptResult.YesToAll))
						{
							shouldPromptExisting = false;
						}
						if (!shouldPromptNewer && 
							(((CopyFileStage)this.Stage).OverwriteExisting == FilePromptResult.NoToAll))
						{
							return true; // All done.
						}
					}

					if (shouldPromptExisting)
					{
						result = CopyFilePrompt.Prompt(this.WorkStep, this.Source, this.Destination, 
							shouldPromptNewer, stageValid);

						// We got a new value
						if (result != FilePromptResult.Nothing && (this.Stage is CopyFileStage))
						{
							if (shouldPromptNewer)
							{
								((CopyFileStage)this.Stage).OverwriteNewer = result;
							}
							else
							{
								((CopyFileStage)this.Stage).OverwriteExisting = result;
							}
						}

						if (result == FilePromptResult.Cancel)
						{
							return false;
						}
						if ((result == FilePromptResult.No) || (result == FilePromptResult.NoToAll))
						{
							return true; // No copy necessary.
						}
					}
				}
			}

			// Captured right before the copy so RollBack knows whether to restore the old file or
			// delete the new one, and whether to remove the folder.
			this._fileExisted = File.Exists(Destination);
			this._folderExisted = Directory.Exists(Path.GetDirectoryName(Destination));
			BackupFile(Destination, true);
			this._copyStarted = true;

			Task.CopyFile(Source, Destination);
			return true;
		}

		protected override bool RollBack()
		{
			if (this._copyStarted == false)
			{
				return true; // Nothing was copied.
			}

			if (this._fileExisted)
			{
				RestoreFile(this.Destination);
			}
			else
			{
				File.Delete(this.Destination);
			}

			if (this._folderExisted == false)
			{
				Directory.Delete(Path.GetDirectoryName(this.Destination));
			}

			return true;
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// If Destination is a directory (when the desintation doesn't have the
		/// same filename, then appends the source file to Destination.
		/// </summary>
		/// <returns>The destination filename.</returns>
		protected string GetDestinationFilename()
		{
			if (Directory.Exists(Destination))
			{
				// Keeps the source file name when the destination is an existing folder, e.g.
				// C:\App plus Setup.ini gives C:\App\Setup.ini.
				return Destination + @"\" + Path.GetFileName(Source);
			}
			return Destination;
		}
		#endregion

		/// <summary>
		/// Gets a description of the task on what will occur.
		/// </summary>
		/// <param name="presentTense">If true, the description will be descriptive
		/// of what is happening as it is occuring. Otherwise, it will be a
		/// description of what has happened.</param>
		/// <returns>A martial event or history event.</returns>
		public override string GetTaskDescription(bool presentTense)
		{
			return String.Format("{0} file '{1}'",
				presentTense ? "Copying" : "Copy",
				Path.GetFileName(GetDestinationFilename()));
		}		
	}
}
