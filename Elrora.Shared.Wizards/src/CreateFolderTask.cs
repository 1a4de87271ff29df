using System;
using System.IO;

namespace Elrora.Shared.Wizards
{
	/// <summary>
	/// A task for creating a folder if it does not exist.
	/// </summary>
	public class CreateFolderTask : Task
	{
		#region Fields
		private string _folder;
		private bool _created;
		#endregion

		/// <summary>
		/// Initializes a new instance of the CreateFolderTask class.
		/// </summary>
		/// <param name="folder">The folder to create if it does not exist.</param>
		public CreateFolderTask(string folder)
		{
			Folder = folder;
		}

		#region Properties
		/// <summary>
		/// Gets or sets the folder to create.
		/// </summary>
		public string Folder
		{
			get
			{
				return _folder;
			}
			set
			{
				// A null or empty value is not checked here; GetFullPath rejects it by throwing.
				_folder = Path.GetFullPath(value);
			}
		}

		/// <summary>
		/// Gets if the folder was created. This is set in Execute().
		/// </summary>
		public bool Created
		{
			get
			{
				return _created;
			}
			set
			{
				_created = value;
			}
		}
		#endregion

		protected override bool Execute()
		{
			if(Directory.Exists(Folder) == false)
			{
				Directory.CreateDirectory(Folder);
				// Set only when this task made the folder, so RollBack never removes a folder that
				// was already there.
				Created = true;
			}
			return true;
		}

		protected override bool RollBack()
		{
			if(Created)
			{
				// Recursive delete also removes anything placed in the folder after it was
				// created, including files from other tasks.
				Directory.Delete(Folder, true);
			}
			return true;
		}

		/// <summary>
		/// Gets a description of the task on what will occur.
		/// </summary>
		/// <param name="presentTense">If true, the description will be descriptive
		/// of what is happening as it is occuring. Otherwise, it will be a
		/// description of what has happened.</param>
		/// <returns>A martial event or history event.</returns>
		public override string GetTaskDescription(bool presentTense)
		{
			return String.Format("{0} folder '{1}'",
				presentTense?"Creating":"Create", Folder);
		}
	}
}
