namespace Elrora.Shared.Wizards
{
	/// <summary>
	/// A WizardStage for copying files. This lets you add files that may 
	/// already exist in your destination.
	/// </summary>
	public class CopyFileStage : Stage
	{
		#region Fields
		/// <summary>
		/// Nothing means no answer is remembered yet, so each overwrite of an existing file is
		/// decided per file until a prompt stores a result here.
		/// </summary>
		private FilePromptResult _overwriteExisting = FilePromptResult.Nothing;
		private FilePromptResult _overwriteNewer = FilePromptResult.Nothing;
		#endregion

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the CopyFileStage class with a name
		/// of "Copy files".
		/// </summary>
		public CopyFileStage()
			: base("Copy files")
		{
		}

		/// <summary>
		/// Initializes a new instance of the CopyFileStage class with the given name.
		/// </summary>
		/// <param name="name"></param>
		public CopyFileStage(string name)
			: base(name)
		{
		}

		/// <summary>
		/// Initializes a new instance of the CopyFileStage class with the given
		/// name, and prompt values.
		/// </summary>
		/// <param name="name">The name of this action.</param>
		/// <param name="overwriteExisting">Prompt for overwriting existing files?</param>
		/// <param name="overwriteNewer">Prompt for overwriting files that are newer?</param>
		public CopyFileStage(string name, bool overwriteExisting, bool overwriteNewer)
			: base(name)
		{
			// A true flag stores Yes, which is not a to-all answer, so the task still prompts;
			// false stores YesToAll, so existing or newer files are overwritten without asking.
			this.OverwriteExisting = overwriteExisting ? FilePromptResult.Yes : FilePromptResult.YesToAll;
			this.OverwriteNewer = overwriteNewer ? FilePromptResult.Yes : FilePromptResult.YesToAll;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets if you should prompt on overwrite of existing files.
		/// </summary>
		public FilePromptResult OverwriteExisting
		{
			get
			{
				return _overwriteExisting;
			}
			set
			{
				_overwriteExisting = value;
			}
		}

		/// <summary>
		/// Gets or sets if you should prompt on overwrite of newer files.
		/// </summary>
		public FilePromptResult OverwriteNewer
		{
			get
			{
				return _overwriteNewer;
			}
			set
			{
				_overwriteNewer = value;
			}
		}
		#endregion
	}
}
