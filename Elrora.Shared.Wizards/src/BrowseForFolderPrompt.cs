using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Elrora.Shared.Wizards
{
	/// <summary>
	/// Asks the user for a folder, starting from one of the shell folders.
	/// </summary>
	public class BrowseForFolderPrompt : Component
	{
		private string _description = "";
		private string _folder = "";
		private FolderBrowserFolder _rootFolder = FolderBrowserFolder.Desktop;

		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}

		/// <summary>The folder selected; it also preselects the folder shown.</summary>
		public string Folder
		{
			get { return _folder; }
			set { _folder = value; }
		}

		public FolderBrowserFolder RootFolder
		{
			get { return _rootFolder; }
			set { _rootFolder = value; }
		}

		public DialogResult ShowDialog(IWin32Window owner)
		{
			using (FolderBrowserDialog dialog = new FolderBrowserDialog())
			{
				// The values are shell folder ids; those the framework does not name start at the
				// desktop.
				if (Enum.IsDefined(typeof(Environment.SpecialFolder), (int)RootFolder))
					dialog.RootFolder = (Environment.SpecialFolder)(int)RootFolder;
				dialog.Description = Description;
				dialog.SelectedPath = Folder;
				DialogResult result = dialog.ShowDialog(owner);
				if (result == DialogResult.OK)
					Folder = dialog.SelectedPath;
				return result;
			}
		}

		/// <summary>Returns the folder chosen, or null when the user cancels.</summary>
		public static string Prompt(IWin32Window owner, FolderBrowserFolder rootFolder, string description)
		{
			using (BrowseForFolderPrompt prompt = new BrowseForFolderPrompt())
			{
				prompt.RootFolder = rootFolder;
				prompt.Description = description;
				return prompt.ShowDialog(owner) == DialogResult.OK ? prompt.Folder : null;
			}
		}

		public static string Prompt(FolderBrowserFolder rootFolder, string description)
		{
			return Prompt(null, rootFolder, description);
		}
	}
}
