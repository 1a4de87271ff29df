/*
 * Edits three EldeVan settings: whether to pick an editor for each new license, which editor is
 * the default, and the folder that holds license signing keys. LoadOptions copies the settings
 * into the controls, and SaveOptions copies them back. A blank key folder falls back to the
 * management configuration's default. When the folder changes, SaveOptions offers to copy existing
 * .lsk files to it, and ValidateOptions checks that the folder can be written to.
 */
using System;
using Elrora.Shared;
using Elrora.Shared.Wizards;
using ZaltaVex.AppDom.v3;

namespace ZaltaVex.Licensing.EldeVan.v3
{
    public partial class LicenseOptionEditor : OptionEditor
    {
        public LicenseOptionEditor()
        {
            InitializeComponent();

            this.ContextHelpAddress = "ms-help://ZaltaVex/DLXL/3/html/Reference/UI/Options%20Form.html";
            this._keyFolderText.ButtonsLeft[0].Appearance.Image = Icons.GetIconAt(CommonIconIndex.Folder);
        }

        public override void LoadOptions()
        {
            _pickEditorOption.Checked = Settings.EldeVan.PickEditorType;
            // The combo items are Easy at index 0 and Advanced at index 1, so the flag maps
            // straight to the index.
            this._defaultEditorSelect.SelectedIndex = Settings.EldeVan.AdvancedEditorIsDefault ? 1 : 0;
            this._keyFolderText.Text = Settings.EldeVan.KeyFolder;
        }

        public override void SaveOptions()
        {
            Settings.EldeVan.PickEditorType = this._pickEditorOption.Checked;
            Settings.EldeVan.AdvancedEditorIsDefault = this._defaultEditorSelect.SelectedIndex == 1;
            string str = this._keyFolderText.Text;

            // A blank or whitespace-only entry is replaced by the default folder, which is also
            // written back into the text box so the final assignment stores it.
            if (str == null || str.Trim().Length == 0)
            {
                str = ZaltaVex.Licensing.Management.v3.Configuration.KeyFolder;
                this._keyFolderText.Text = str;
            }
            else
            {
              str = System.IO.Path.GetFullPath(str);

            }

            // Both paths are compared as full paths and case-insensitively, so a relative entry
            // that resolves to the current folder does not count as a change.
            if (string.Compare(str, System.IO.Path.GetFullPath(Settings.EldeVan.KeyFolder), true) != 0)
            {
                if (MessageBoxEx.Show(this, "Would you like to copy the existing keys to the new location?", "Copy Existing?", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                {
                    // Files are read from the folder still stored in settings, since that setting
                    // is only overwritten at the end. Each failed copy, such as one onto an
                    // existing file name, is shown, and the loop goes on to the next file.
                    foreach (string file in System.IO.Directory.GetFiles(Settings.EldeVan.KeyFolder, "*.lsk"))
                    {
                        try
                        {
                          System.IO.File.Copy(file, System.IO.Path.Combine(str, System.IO.Path.GetFileName(file)));
                        }
                        catch (Exception ex)
                        {
                            MessageBoxEx.ShowException(ex);
                        }
                    }
                }
            }

            // This stores the text box text, not the full path computed into str.
            Settings.EldeVan.KeyFolder = this._keyFolderText.Text;
        }

        public override void ValidateOptions(ErrorReporter reporter)
        {
            try
            {
                string folder = this._keyFolderText.Text;

                if (folder == null || folder.Trim().Length == 0)
                {
                    folder = ZaltaVex.Licensing.Management.v3.Configuration.KeyFolder;
                }
                folder = System.IO.Path.GetFullPath(folder);
                if (!System.IO.Directory.Exists(folder))
                    System.IO.Directory.CreateDirectory(folder);

                // Creating and deleting a scratch file proves the folder is writable. Any
                // exception here, including one from GetFullPath or CreateDirectory, is reported
                // against the text box and its label.
                string scratchPath = System.IO.Path.Combine(folder, "folderck.tmp");

                using (System.IO.Stream check = System.IO.File.Create(scratchPath))
                {
                    check.Close();
                }

                System.IO.File.Delete(scratchPath);
            }
            catch
            {
                reporter(this._keyFolderText, this._keyFolderLabel, "The name folder could not be created or keys could not be created in the exiting folder.");
            }

           
        }

        private void _keyFolderText_EditorButtonClick(object sender, Infragistics.Win.UltraWinEditors.EditorButtonEventArgs e)
        {
            string folder = BrowseForFolderPrompt.Prompt(FolderBrowserFolder.Desktop, "Select the folder where ZaltaVex should look for license signing keys.");
            // A null result leaves the current text unchanged.
            if (folder != null)
                this._keyFolderText.Text = folder;
        }
    }
}
