/*
 * Asks for the path of a Web.config, either typed or chosen through the file dialog, and on commit
 * rejects empty text or a path that names no existing file. On success it writes both the full
 * path and the raw text into the wizard's shared data. FoldersStep later reads CONFIGFILE from
 * there to resolve the key folder. The link only opens an external page, and the text box is the
 * only state the step keeps.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Elrora.Shared.Wizards;
using Microsoft.Win32;
using static ZaltaVex.Licensing.EldeVan.v3.Settings;
using System.IO;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	/// <summary>
	/// Wizard step that selects the Web.config of the ASP.NET site that will host the license
	/// server.
	/// </summary>
	public class SelectApplicationStep : StandardStep
	{
		#region Fields (10) 

		/// <summary>
		/// The filter lists only files named exactly Web.config, so the dialog cannot pick any
		/// other config file.
		/// </summary>
		private System.Windows.Forms.OpenFileDialog _projectOFD;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.LinkLabel _gettingStartedLink;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label note;
		private System.Windows.Forms.TextBox _file;
        private Elrora.Shared.SkinnedButton _browse;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private Elrora.Shared.BufferedPictureBox _noticeIcon;

		#endregion Fields 

		#region Constructors (1) 

		public SelectApplicationStep()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		#endregion Constructors 

		#region Methods (5) 

		private void _browse_Click(object sender, System.EventArgs e)
		{
			// Cancelling the dialog leaves the text box as it was; OK replaces any typed text with
			// the chosen file name.
			if (this._projectOFD.ShowDialog(this) == DialogResult.OK)
				this._file.Text = this._projectOFD.FileName;			
		}

		private void _gettingStartedLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			ZaltaVex.Licensing.v3.SharedToolbox.OpenUrl("http://www.asp.net/getstarted/", true);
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
            Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo1 = new Elrora.Shared.PowerTip.PowerTipInfo();
            Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo2 = new Elrora.Shared.PowerTip.PowerTipInfo();
            this._browse = new Elrora.Shared.SkinnedButton();
            this._gettingStartedLink = new System.Windows.Forms.LinkLabel();
            this.note = new System.Windows.Forms.Label();
            this._file = new System.Windows.Forms.TextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this._projectOFD = new System.Windows.Forms.OpenFileDialog();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this._noticeIcon = new Elrora.Shared.BufferedPictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._noticeIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // _browse
            // 
            this._browse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._browse.Location = new System.Drawing.Point(413, 6);
            this._browse.Name = "_browse";
            powerTipInfo1.Control = this._browse;
            powerTipInfo1.Tip = "Browse for the Web.config file located on this machine or on a network share.";
            this.InfoTip.SetPowerTip(this._browse, powerTipInfo1);
            this._browse.Size = new System.Drawing.Size(100, 25);
            this._browse.TabIndex = 0;
            this._browse.Text = "&Browse...";
            this._browse.UseVisualStyleBackColor = false;
            this._browse.Click += new System.EventHandler(this._browse_Click);
            // 
            // _gettingStartedLink
            // 
            this._gettingStartedLink.AutoSize = true;
            this._gettingStartedLink.Location = new System.Drawing.Point(41, 49);
            this._gettingStartedLink.Name = "_gettingStartedLink";
            powerTipInfo2.Control = this._gettingStartedLink;
            powerTipInfo2.Tip = "Go to the official ASP.NET home page.";
            this.InfoTip.SetPowerTip(this._gettingStartedLink, powerTipInfo2);
            this._gettingStartedLink.Size = new System.Drawing.Size(161, 15);
            this._gettingStartedLink.TabIndex = 2;
            this._gettingStartedLink.TabStop = true;
            this._gettingStartedLink.Text = "Getting Started with ASP.NET";
            this._gettingStartedLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._gettingStartedLink_LinkClicked);
            // 
            // note
            // 
            this.note.Dock = System.Windows.Forms.DockStyle.Top;
            this.note.Location = new System.Drawing.Point(0, 0);
            this.note.Name = "note";
            this.note.Size = new System.Drawing.Size(513, 72);
            this.note.TabIndex = 0;
            this.note.Text = "Select the location of the Web.config file of the ASP.NET website that will host" +
                " the license server.";
            // 
            // _file
            // 
            this._file.Dock = System.Windows.Forms.DockStyle.Top;
            this._file.Location = new System.Drawing.Point(0, 72);
            this._file.Name = "_file";
            this._file.Size = new System.Drawing.Size(513, 23);
            this._file.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this._browse);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 95);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(513, 44);
            this.panel1.TabIndex = 1;
            // 
            // _projectOFD
            // 
            this._projectOFD.DefaultExt = "csproj";
            this._projectOFD.Filter = "Web.config Files (Web.config)|Web.config";
            this._projectOFD.Title = "Select Project";
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this._gettingStartedLink);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this._noticeIcon);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 139);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new System.Windows.Forms.Padding(16);
            this.panel2.Size = new System.Drawing.Size(513, 113);
            this.panel2.TabIndex = 5;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.Location = new System.Drawing.Point(41, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(415, 15);
            this.label1.TabIndex = 1;
            this.label1.Text = "ZaltaVex™ License Servers require a previously configured ASP.NET Website. ";
            // 
            // _noticeIcon
            // 
            this._noticeIcon.BackgroundImageLayout = ImageLayout.None;
            this._noticeIcon.Image = ZaltaVex.AppDom.v3.Icons.GetIconAt(ZaltaVex.AppDom.v3.CommonIconIndex.Info16);
            this._noticeIcon.Location = new System.Drawing.Point(19, 19);
            this._noticeIcon.Name = "_noticeIcon";
            this._noticeIcon.OffsetBackgroundImage = false;
            this._noticeIcon.Size = new System.Drawing.Size(16, 16);
            this._noticeIcon.TabIndex = 0;
            this._noticeIcon.TabStop = false;
            // 
            // SelectApplicationStep
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this._file);
            this.Controls.Add(this.note);
            this.Name = "SelectApplicationStep";
            this.SubTitle = "Select the location of your application or config file";
            this.Title = "Select Application";
            ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._noticeIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Checks for an empty path first and then a missing file, each with its own message, and
		/// cancels the step in both cases.
		/// </summary>
		protected override void OnCommitStep(System.ComponentModel.CancelEventArgs e)
		{
			// The base commit runs before validation, so it runs even when this step then cancels.
			base.OnCommitStep (e);
			
			if (this._file.Text.Length == 0)
			{
				this.ShowError(this._file, "Please select the Web.config file of the ASP.NET server that will host the license server.");
				e.Cancel = true;
				return;
			}

			// A relative path is checked against the process's current directory, and a directory
			// path fails here because File.Exists is true only for files.
			if (!File.Exists(this._file.Text))
			{
				this.ShowError(this._file, string.Format("{0} does not exist.", this._file.Text));
				e.Cancel = true;
				return;
			}

			// CONFIGFILE holds the absolute path, and FoldersStep resolves relative key folders
			// from its directory; FILE keeps the text exactly as entered.
			this.WizardData.SharedData["CONFIGFILE"] = Path.GetFullPath(this._file.Text);
			this.WizardData.SharedData["FILE"] = this._file.Text;
		}

		#endregion Methods 
	}
}
