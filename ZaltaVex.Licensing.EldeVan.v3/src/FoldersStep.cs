/*
 * Lets the user choose a folder for license signing keys and, when the step is committed,
 * schedules wizard work to prepare that folder. The browse button fills the text box with a full
 * path. OnCommitStep resolves the text against the directory of the CONFIGFILE entry in shared
 * wizard data. It then adds a "configurekeysfolder" stage that may create the folder, and may add
 * a separate stage that copies keys in from the configured KeyFolder setting. An empty text box
 * skips all of this.
 */
namespace ZaltaVex.Licensing.EldeVan.v3
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.IO;
	using System.Globalization;
	using Elrora.Shared;
	using Elrora.Shared.Wizards;

	public class FoldersStep : StandardStep
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.GroupBox _keysGroup;
		private System.Windows.Forms.TextBox _keysFolder;
		private System.Windows.Forms.CheckBox _keysCreate;
		private System.Windows.Forms.CheckBox _keysCopy;
		private System.Windows.Forms.Label label1;
		private Elrora.Shared.SkinnedButton _keysBrowse;
		
		public FoldersStep()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._keysGroup = new System.Windows.Forms.GroupBox();
			this._keysCreate = new System.Windows.Forms.CheckBox();
			this._keysBrowse = new Elrora.Shared.SkinnedButton();
			this._keysFolder = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this._keysCopy = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.InfoTip)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).BeginInit();
			this._keysGroup.SuspendLayout();
			this.SuspendLayout();
			// 
			// _keysGroup
			// 
			this._keysGroup.Controls.Add(this._keysCreate);
			this._keysGroup.Controls.Add(this._keysBrowse);
			this._keysGroup.Controls.Add(this._keysFolder);
			this._keysGroup.Controls.Add(this.label1);
			this._keysGroup.Controls.Add(this._keysCopy);
			this._keysGroup.Dock = System.Windows.Forms.DockStyle.Top;
			this._keysGroup.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._keysGroup.Location = new System.Drawing.Point(0, 0);
			this._keysGroup.Name = "_keysGroup";
			this._keysGroup.Size = new System.Drawing.Size(513, 120);
			this._keysGroup.TabIndex = 0;
			this._keysGroup.TabStop = false;
			this._keysGroup.Text = "Keys";
			// 
			// _keysCreate
			// 
			this._keysCreate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._keysCreate.AutoSize = true;
			this._keysCreate.Checked = true;
		    this._keysCreate.CheckState = CheckState.Checked;
		    this._keysCreate.FlatStyle = FlatStyle.System;
			this._keysCreate.Location = new System.Drawing.Point(64, 56);
			this._keysCreate.Name = "_keysCreate";
			this._keysCreate.Size = new System.Drawing.Size(208, 20);
			this._keysCreate.TabIndex = 3;
			this._keysCreate.Text = "Create the folder if it doesn\'t exist";
			// 
			// _keysBrowse
			// 
			this._keysBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._keysBrowse.Location = new System.Drawing.Point(469, 32);
			this._keysBrowse.Name = "_keysBrowse";
			this._keysBrowse.Size = new System.Drawing.Size(24, 23);
			this._keysBrowse.TabIndex = 2;
			this._keysBrowse.Text = "...";
			this._keysBrowse.UseVisualStyleBackColor = false;
			this._keysBrowse.Click += new System.EventHandler(this._keysBrowse_Click);
			// 
			// _keysFolder
			// 
			this._keysFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._keysFolder.Location = new System.Drawing.Point(64, 32);
			this._keysFolder.Name = "_keysFolder";
			this._keysFolder.Size = new System.Drawing.Size(399, 23);
			this._keysFolder.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 32);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 23);
			this.label1.TabIndex = 1;
			this.label1.Text = "Folder:";
			// 
			// _keysCopy
			// 
			this._keysCopy.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._keysCopy.AutoSize = true;
			this._keysCopy.Checked = true;
			this._keysCopy.CheckState = System.Windows.Forms.CheckState.Checked;
			this._keysCopy.FlatStyle = FlatStyle.System;
			this._keysCopy.Location = new System.Drawing.Point(64, 80);
			this._keysCopy.Name = "_keysCopy";
			this._keysCopy.Size = new System.Drawing.Size(343, 20);
			this._keysCopy.TabIndex = 3;
			this._keysCopy.Text = "Copy existing keys from the Key Manager to the new folder";
			// 
			// FoldersStep
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.Controls.Add(this._keysGroup);
			this.Name = "FoldersStep";
			this.SubTitle = "Select the folders where the application should look for keys and templates.";
			this.Title = "Folder Options";
			((System.ComponentModel.ISupportInitialize)(this.InfoTip)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).EndInit();
			this._keysGroup.ResumeLayout(false);
			this._keysGroup.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion

		private void _keysBrowse_Click(object sender, System.EventArgs e)
		{
			// A null or empty result leaves the current text as it is; any other path is made
			// absolute before display.
			string folder = BrowseForFolderPrompt.Prompt(this, FolderBrowserFolder.MyComputer, "Where should the application look for license signing keys?");

			if (folder != null && folder.Length > 0)
				this._keysFolder.Text = System.IO.Path.GetFullPath(folder);
		}

		protected override void OnCommitStep(System.ComponentModel.CancelEventArgs e)
		{
			base.OnCommitStep (e);
 
			// Only a non-empty folder causes any stages to be added or KEYFOLDER to be written.
			if (this._keysFolder.Text != null && this._keysFolder.Text.Length > 0)
			{
				Stage s = new Stage("Configure Keys Folder");
				this.Group.Stages.Add("configurekeysfolder", s);

				string config = this.WizardData.SharedData["CONFIGFILE"] as string;
                // Path.Combine returns an absolute text unchanged, so browsed paths pass through,
                // while typed relative text is anchored at the config file's directory; e.g.
                // config "C:\App\app.config" with "Keys" gives "C:\App\Keys".
                string keysfolder = Path.Combine(Path.GetDirectoryName(config), this._keysFolder.Text);

				if (this._keysCreate.Checked)
				{
					s.Tasks.Add("createfolder", new CreateFolderTask(keysfolder));
				}
				
				if (this._keysCopy.Checked)
				{
					bool copyKeys = true;
					// Copying needs the target to exist. If it is missing and creation is off, the
					// user is asked; answering "Yes" adds a create task and allows the copy
					// stage.
					if (!Directory.Exists(keysfolder) && !this._keysCreate.Checked)
					{
						if (MessageBoxEx.Show(this, string.Format(CultureInfo.InvariantCulture, "{0} does not exist. It must be created to copy existing keys. Would you like to create it?", this._keysFolder.Text), "Error", MessageBoxButtons.YesNo, MessageBoxIcon.Error) != DialogResult.Yes)
							copyKeys = false;
						else
							s.Tasks.Add("createfolder", new CreateFolderTask(keysfolder));
					}
					// The copy stage is added to the group after the configure stage, so any
					// create task sits in an earlier stage than the copy.
					if (copyKeys)
						this.Group.Stages.Add("keysfolder", new CopyFolderStage("Copy Keys", ZaltaVex.Licensing.EldeVan.v3.Settings.EldeVan.KeyFolder, keysfolder, true, false));
				}

				// The raw text, not the resolved keysfolder, is shared, so a relative entry stays
				// relative for later readers.
				this.WizardData.SharedData["KEYFOLDER"] = this._keysFolder.Text;
			}
		}
		
	}
}
