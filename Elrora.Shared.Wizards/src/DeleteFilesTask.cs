using System.Collections.Specialized;
using System.IO;

namespace Elrora.Shared.Wizards
{
	/// <summary>
	/// Represents the task of deleting a file.
	/// </summary>
	public class DeleteFilesTask : Task
	{
		#region -	Fields	-
		private string _displayName;
		/// <summary>
		/// Paths from the constructor are stored as given, but AddFile and RemoveFile use full
		/// paths. RemoveFile therefore matches only entries stored in full-path form.
		/// </summary>
		StringCollection _files = new StringCollection();
		#endregion

		#region -	Constructors and Destructors	-
		/// <summary>
		/// Initializes a new instance of the <see cref="DeleteFilesTask"/> class.
		/// </summary>
		/// <param name="displayName">The display name.</param>
		/// <param name="files">The files.</param>
		public DeleteFilesTask(string displayName, params string[] files)
		{
			DisplayName = displayName;
			foreach (string file in files)
				Files.Add(file);
		}
		#endregion

		#region -	Properties	-
		/// <summary>
		/// Gets the files.
		/// </summary>
		/// <value>The files.</value>
		protected StringCollection Files
		{
			get
			{
				return _files;
			}
		}

		/// <summary>
		/// Gets or sets the display name that will be displayed in the task summary.
		/// </summary>
		/// <value>
		/// The display name shown for this task in the tasks list.
		/// </value>
		public string DisplayName
		{
			get
			{
				return _displayName;
			}
			set
			{
				if (value == null || value == "")
					throw new System.ArgumentNullException("DisplayName", "DisplayName may not be null or empty.");
				_displayName = value;
			}
		}
		#endregion

		#region -	Events	-
		#endregion

		#region -	Methods	-

		public void AddFile(string file)
		{
			Files.Add(Path.GetFullPath(file));
		}

		public void RemoveFile(string file)
		{
			Files.Remove(Path.GetFullPath(file));
		}

		#region -	Public Methods	-
		public override string GetTaskDescription(bool presentTense)
		{
			return string.Format("{0} '{1}'", presentTense? "Deleting": "Delete", DisplayName);
		}
		#endregion

		#region -	Protected Methods	-
		/// <summary>
		/// Executes the task.
		/// </summary>
		/// <returns>
		/// <c>true</c> if successful, <c>false</c> otherwise.
		/// </returns>
		protected override bool Execute()
		{
			// Files are renamed to name + ".bak" instead of deleted, so RollBack can move them
			// back and Commit deletes the backups. A missing file or an existing .bak makes Move
			// throw, which stops the loop partway.
			foreach (string file in Files)
				System.IO.File.Move(file, file + ".bak");
			return true;
		}

		/// <summary>
		/// Undoes Execute by moving each backup back to its name. It expects every .bak from
		/// Execute to still exist.
		/// </summary>
		protected override bool RollBack()
		{
			foreach (string file in Files)
				System.IO.File.Move(file + ".bak", file);
			return true;
		}

		/// <summary>
		/// Deleting the backups makes the delete final, so RollBack can no longer restore these
		/// files.
		/// </summary>
		protected override bool Commit()
		{
			foreach (string file in Files)
				System.IO.File.Delete(file + ".bak");
			return true;
		}
		#endregion
		#endregion
	}
}
