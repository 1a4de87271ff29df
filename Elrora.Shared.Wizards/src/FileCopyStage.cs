
/*
 * Holds the stage-wide answers that FileCopyTask reads and records when a copy would overwrite an
 * existing or a newer file; both start as Nothing, which means ask again.
 */
namespace Elrora.Shared.Wizards
{
	public class FileCopyStage : Stage
	{

		private FilePromptResult _overwriteExisting = FilePromptResult.Nothing;
		private FilePromptResult _overwriteNewer = FilePromptResult.Nothing;

		public FileCopyStage() : base("Copy files")
		{
		}

		public FileCopyStage(string name) : base(name)
		{
		}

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
	}
}
