/*
 * Copies Source over Destination, and when either prompt flag is set and the destination exists,
 * asks the user first through CopyFilePrompt. Answers are remembered on an enclosing
 * FileCopyStage, separately for newer and for merely existing destinations, so YesToAll or NoToAll
 * stops later prompts in that stage.
 */
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;
using System.IO;
using Microsoft.Win32;

namespace Elrora.Shared.Wizards
{
	public class FileCopyTask : Task
	{
		public FileCopyTask(string source, string destination) : this(source, destination, false, false)
		{
		}

		public FileCopyTask(string source, string destination, bool promptNewer, bool promptExisting)
		{
			_source = source;
			_destination = destination;
			_promptExisting = promptExisting;
			_promptNewer = promptNewer;
		}

		#region -	Fields	-
		private string _source;
		private string _destination;
		private bool _promptExisting;
		private bool _promptNewer;
		#endregion

		#region -	Properties	-
		public string Source
		{
			get
			{
				return _source;
			}
			set
			{
				_source = value;
			}
		}

		public string Destination
		{
			get
			{
				return _destination;
			}
			set
			{
				_destination = value;
			}
		}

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

		#region -	Methods	-
		#region -	Protected Methods	-
		protected override bool Execute()
		{
			if (PromptNewer || PromptExisting)
			{
				if (File.Exists(Destination))
				{
					FilePromptResult promptResult = FilePromptResult.Nothing;
					// A destination counts as newer only when PromptNewer is set; with only
					// PromptExisting, a newer destination is handled as merely existing, and with
					// only PromptNewer an older one still prompts.
					bool newer = PromptNewer && File.GetLastWriteTime(Destination) > File.GetLastWriteTime(Source);
					bool prompt = true;

					if (Stage is FileCopyStage)
					{
						if (newer && ((FileCopyStage) Stage).OverwriteNewer == FilePromptResult.YesToAll)
							prompt = false;
						// NoToAll skips the copy but returns true, so the task still counts as
						// successful.
						if (newer && ((FileCopyStage) Stage).OverwriteNewer == FilePromptResult.NoToAll)
							return true;
						if (!newer && ((FileCopyStage) Stage).OverwriteExisting == FilePromptResult.YesToAll)
							prompt = false;
						if (!newer && ((FileCopyStage) Stage).OverwriteExisting == FilePromptResult.NoToAll)
							return true;
					}

					if (prompt)
					{
						promptResult = CopyFilePrompt.Prompt(Source, Destination, newer, true);

						// Every non-Nothing answer is stored, but only YesToAll and NoToAll change
						// later behaviour in the checks above.
						if (promptResult != FilePromptResult.Nothing && Stage is FileCopyStage)
						{
							if (newer)
								((FileCopyStage) Stage).OverwriteNewer = promptResult;
							else
								((FileCopyStage) Stage).OverwriteExisting = promptResult;
						}

						// Cancel fails the task, while No and NoToAll skip the copy and still
						// succeed.
						if (promptResult == FilePromptResult.Cancel)
							return false;
						if (promptResult == FilePromptResult.No || promptResult == FilePromptResult.NoToAll)
							return true;
					}
				}
			}
			// Reached when no prompt applies or the user agreed, and passing true overwrites any
			// existing file.
			File.Copy(Source, Destination, true);
			return true;
		}
		#endregion

		#region -	Public Methods	-
		public override string GetTaskDescription(bool presentTense)
		{
			return string.Format("{0} file '{1}'", presentTense? "Copying": "Copy", Path.GetFileName(Destination));
		}
		#endregion
		#endregion

	}
}
