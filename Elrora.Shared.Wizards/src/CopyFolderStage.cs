using System;
using System.IO;

namespace Elrora.Shared.Wizards
{
	/// <summary>
	/// Copies a folder to another folder. This stage handles emptying the 
	/// destination folder properly.
	/// </summary>
	public class CopyFolderStage : CopyFileStage
	{
		#region Fields
		private string _source;
		private string _destination;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the CopyFolderStage class, with a
		/// name of "Copy Folder".
		/// </summary>
		public CopyFolderStage(string source, string destination)
			: base("Copy Folder")
		{
			Source = source;
			Destination = destination;
		}

		/// <summary>
		/// Initializes a new instance of the CopyFolderStage class with the
		/// given settings.
		/// </summary>
		/// <param name="name">The name of the stage.</param>
		/// <param name="source">The source directory to copy from.</param>
		/// <param name="destination">The destination in which to copy files to.</param>
		/// <param name="overwriteExisting">Prompt for overwriting existing files?</param>
		/// <param name="overwriteNewer">Prompt for overwriting files that are newer?</param>
		public CopyFolderStage(string name, string source, string destination, 
			bool overwriteExisting, bool overwriteNewer)
			: base(name, overwriteExisting, overwriteNewer)
		{
			Source = source;
			Destination = destination;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the directory to copy the files from.
		/// </summary>
		public string Source
		{
			get
			{
				return _source;
			}
			set
			{
				if ((value == null) || (value == ""))
				{
					throw new ArgumentNullException("Source",
						"Source may not be null or empty.");
				}

				_source = System.IO.Path.GetFullPath(value);
			}
		}

		/// <summary>
		/// Gets or sets the destination in which to copy files to.
		/// </summary>
		public string Destination
		{
			get
			{
				return _destination;
			}
			set
			{
				if ((value == null) || (value == ""))
				{
					throw new ArgumentNullException("Destination",
						"Destination may not be null or empty.");
				}

				_destination = Path.GetFullPath(value);
			}
		}
		#endregion

		/// <summary>
		/// Builds one CopyFileTask per file when the stage is set up, so the folder is listed at
		/// that time and files added later are not copied.
		/// </summary>
		protected override bool Init()
		{
			AddFolder(Source, Destination);
			
			return true;
		}

		/// <summary>
		/// Recurses into subfolders before adding the files of this folder, mirroring the tree
		/// under destination. Throws if the source folder is missing.
		/// </summary>
		protected void AddFolder(string source, string destination)
		{
			if(Directory.Exists(source) == false)
			{
				throw new System.IO.DirectoryNotFoundException(
					String.Format("'{0}' does not exist.", source));
			}
			foreach(string folder in Directory.GetDirectories(source))
			{
				AddFolder(source + @"\" + Path.GetFileName(folder),
					destination + @"\" + Path.GetFileName(folder));
			}
			foreach(string file in Directory.GetFiles(source))
			{
				// Tasks are keyed by the source file's full path, so each file is added once even
				// when folders nest.
				Tasks.Add(file, new CopyFileTask(file, destination + @"\" + Path.GetFileName(file)));
			}
		}
	}
}
