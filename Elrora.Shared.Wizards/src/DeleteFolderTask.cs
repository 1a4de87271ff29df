using System;
using System.Security.Permissions;
using System.IO;

namespace Elrora.Shared.Wizards
{
	public class DeleteFolderTask : Task
	{
		private string _folder;
		private bool _recursive = true;

		public DeleteFolderTask(string folder, bool recursive)
		{
			Folder = folder;
			Recursive = recursive;
		}


		/// <value>
		/// The path to the folder to delete.
		/// </value>
		public string Folder
		{
			get
			{
				return _folder;
			}
			set
			{
				if (value == null || value == "")
					throw new System.ArgumentNullException("Folder");
				// Stored as a full path, so a relative value resolves against the current
				// directory at the time it is set.
				_folder = Path.GetFullPath(value);
			}
		}

		/// <value>
		/// A boolean value indicating whether or not the delete is recursive. 
		/// If <c>false</c> the folder delete will fail if there are files in the folder.
		/// </value>
		public bool Recursive
		{
			get
			{
				return _recursive;
			}
			set
			{
				_recursive = value;
			}
		}

		protected override bool Execute()
		{
			// A missing folder counts as success with nothing backed up. If Recursive is false,
			// only an empty folder is removed; otherwise the folder stays and the task still
			// returns true.
			if (Directory.Exists(Folder))
				if (Recursive || (Directory.GetFiles(Folder).Length == 0 && Directory.GetDirectories(Folder).Length == 0))
					BackupFolder(Folder, true);

			return true;
		}

		protected override bool Commit()
		{
			CleanBackupFolder(Folder);

			return true;
		}

		protected override bool RollBack()
		{
			RestoreFolder(Folder, false);

			return true;
		}

		public override string GetTaskDescription(bool presentTense)
		{
			return string.Format("{0} folder '{1}'", presentTense? "Deleting": "Delete", Folder);
		}
	}
}
