/*
 * A dialog that leads the user through looking for an update, showing what was found, downloading
 * it and then installing or saving it. StartChecks subscribes to UpdateManager.FoundUpdate and
 * starts the lookup, and the handler fills the form through ShowUpdateInfo. StartDownload
 * subscribes to DownloadComplete and passes ShowDownloadProgress as the progress callback. _state
 * records the current stage and decides what Cancel does. Handlers that can run off the UI thread
 * marshal themselves back with Invoke.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;

namespace Elrora.Shared
{
	public partial class UpdateForm : Form
	{
		/// <summary>
		/// Stages kept in _state. _cancel_Click closes the form in every stage except
		/// STATE_DOWNLOADING, where it only disables the Cancel button.
		/// </summary>
		private const int STATE_IDLE = 0;
		private const int STATE_LOOKING = 1;
		private const int STATE_FOUND = 2;
		private const int STATE_DOWNLOADING = 3;
		private const int STATE_DOWNLOADED = 4;

		private PictureBox _updateLogo;
		private SkinnedButton _cancel;
		private Panel _progressingGroup;
		private ProgressBar _progressing;
		private Label _statusLabel;
		private Panel _updateFoundGroup;
		private SkinnedButton _save;
		private SkinnedButton _downloadInstall;
		private Panel _updateFoundPanel;
		private ToolTip _tooltip;
		private Panel _updateDataPanel;
		private Label _updateDescription;
		private Label _updateTitle;
		private PictureBox _downloadImage;
		private Label _dateLabel;
		private Label _sizeLabel;
		private Label _versionLabel;
		private Label _currentVersionLabel;
		private Label label5;
		private Label label4;
		private Label label2;
		private Panel _downloadPanel;
		private Label _downloadStatus;
		private Label _downloadingLabel;
		private ProgressBar _downloadProgress;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// ShowUpdateInfo sets this to LOOKING or FOUND, StartDownload sets DOWNLOADING, and
		/// UpdateManager_DownloadComplete sets DOWNLOADED.
		/// </summary>
		private int _state = STATE_IDLE;
		
		public UpdateForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Setup the icon and image
			// An image needs its stream for as long as it lives, so the stream is not disposed.
			this._updateLogo.Image = Image.FromStream(new MemoryStream(Images.update_png));
			using(MemoryStream stream = new MemoryStream(Images.autoupdate32_ico))
				this.Icon = new Icon(stream);
			// A null update puts the form in the looking state: the found group is hidden and the
			// height shrinks to the progress group's bottom plus 12, which is 12+85+12 = 109.
			ShowUpdateInfo(null);
		}

		/// <summary>
		/// The url keys every UpdateManager lookup. The version string is shown in the lower-right
		/// label.
		/// </summary>
		public UpdateForm(string url, string version)
			: this()
		{
			this._updateUrl = url;
			this.UpdateVersion = version;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				// These handlers are attached to events on UpdateManager. Removing them stops
				// later events from calling into a disposed form.
				if (this.FoundHandler != null)
				{
					UpdateManager.FoundUpdate -= this.FoundHandler;
					this.FoundHandler = null;
				}
				if (this.DownloadHandler != null)
				{
					UpdateManager.DownloadComplete -= this.DownloadHandler;
					this.DownloadHandler = null;
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._updateLogo = new System.Windows.Forms.PictureBox();
			this._cancel = new Elrora.Shared.SkinnedButton();
			this._progressingGroup = new System.Windows.Forms.Panel();
			this._progressing = new System.Windows.Forms.ProgressBar();
			this._statusLabel = new System.Windows.Forms.Label();
			this._updateFoundGroup = new System.Windows.Forms.Panel();
			this._updateFoundPanel = new System.Windows.Forms.Panel();
			this._updateDataPanel = new System.Windows.Forms.Panel();
			this._changeLog = new System.Windows.Forms.LinkLabel();
			this._save = new Elrora.Shared.SkinnedButton();
			this._dateLabel = new System.Windows.Forms.Label();
			this._downloadInstall = new Elrora.Shared.SkinnedButton();
			this._sizeLabel = new System.Windows.Forms.Label();
			this._versionLabel = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this._updateDescription = new System.Windows.Forms.Label();
			this._downloadPanel = new System.Windows.Forms.Panel();
			this._downloadStatus = new System.Windows.Forms.Label();
			this._downloadingLabel = new System.Windows.Forms.Label();
			this._downloadProgress = new System.Windows.Forms.ProgressBar();
			this._updateTitle = new System.Windows.Forms.Label();
			this._downloadImage = new System.Windows.Forms.PictureBox();
			this._tooltip = new System.Windows.Forms.ToolTip(this.components);
			this._currentVersionLabel = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this._updateLogo)).BeginInit();
			this._progressingGroup.SuspendLayout();
			this._updateFoundGroup.SuspendLayout();
			this._updateFoundPanel.SuspendLayout();
			this._updateDataPanel.SuspendLayout();
			this._downloadPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._downloadImage)).BeginInit();
			this.SuspendLayout();
			// 
			// _updateLogo
			// 
			this._updateLogo.BackColor = System.Drawing.Color.Transparent;
			this._updateLogo.Location = new System.Drawing.Point(395, 12);
			this._updateLogo.Name = "_updateLogo";
			this._updateLogo.Size = new System.Drawing.Size(73, 56);
			this._updateLogo.TabIndex = 0;
			this._updateLogo.TabStop = false;
			// 
			// _cancel
			// 
			this._cancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._cancel.Location = new System.Drawing.Point(395, 74);
			this._cancel.Name = "_cancel";
			this._cancel.Size = new System.Drawing.Size(75, 23);
			this._cancel.TabIndex = 1;
			this._cancel.Text = "&Cancel";
			this._cancel.UseVisualStyleBackColor = false;
			this._cancel.Click += new System.EventHandler(this._cancel_Click);
			// 
			// _progressingGroup
			// 
			this._progressingGroup.BackColor = System.Drawing.Color.Transparent;
			this._progressingGroup.Controls.Add(this._progressing);
			this._progressingGroup.Controls.Add(this._statusLabel);
			this._progressingGroup.Location = new System.Drawing.Point(12, 12);
			this._progressingGroup.Name = "_progressingGroup";
			this._progressingGroup.Size = new System.Drawing.Size(377, 85);
			this._progressingGroup.TabIndex = 2;
			this._progressingGroup.Text = "Progress";
			// 
			// _progressing
			// 
			this._progressing.Enabled = false;
			this._progressing.Location = new System.Drawing.Point(12, 42);
			this._progressing.Name = "_progressing";
			this._progressing.Size = new System.Drawing.Size(352, 23);
			this._progressing.TabIndex = 1;
			// 
			// _statusLabel
			// 
			this._statusLabel.AutoSize = true;
			this._statusLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._statusLabel.Location = new System.Drawing.Point(15, 26);
			this._statusLabel.Name = "_statusLabel";
			this._statusLabel.Size = new System.Drawing.Size(135, 13);
			this._statusLabel.TabIndex = 0;
			this._statusLabel.Text = "Checking for updates...";
			// 
			// _updateFoundGroup
			// 
			this._updateFoundGroup.BackColor = System.Drawing.Color.Transparent;
			this._updateFoundGroup.Controls.Add(this._updateFoundPanel);
			this._updateFoundGroup.Location = new System.Drawing.Point(12, 12);
			this._updateFoundGroup.Name = "_updateFoundGroup";
			this._updateFoundGroup.Size = new System.Drawing.Size(377, 170);
			this._updateFoundGroup.TabIndex = 3;
			this._updateFoundGroup.Text = "Update Found";
			// 
			// _updateFoundPanel
			// 
			this._updateFoundPanel.Controls.Add(this._updateDataPanel);
			this._updateFoundPanel.Controls.Add(this._downloadImage);
			this._updateFoundPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._updateFoundPanel.Location = new System.Drawing.Point(0, 0);
			this._updateFoundPanel.Name = "_updateFoundPanel";
			this._updateFoundPanel.Size = new System.Drawing.Size(377, 170);
			this._updateFoundPanel.TabIndex = 0;
			// 
			// _updateDataPanel
			// 
			this._updateDataPanel.Controls.Add(this._changeLog);
			this._updateDataPanel.Controls.Add(this._save);
			this._updateDataPanel.Controls.Add(this._dateLabel);
			this._updateDataPanel.Controls.Add(this._downloadInstall);
			this._updateDataPanel.Controls.Add(this._sizeLabel);
			this._updateDataPanel.Controls.Add(this._versionLabel);
			this._updateDataPanel.Controls.Add(this.label5);
			this._updateDataPanel.Controls.Add(this.label4);
			this._updateDataPanel.Controls.Add(this.label2);
			this._updateDataPanel.Controls.Add(this._updateDescription);
			this._updateDataPanel.Controls.Add(this._downloadPanel);
			this._updateDataPanel.Controls.Add(this._updateTitle);
			this._updateDataPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._updateDataPanel.Location = new System.Drawing.Point(100, 0);
			this._updateDataPanel.Name = "_updateDataPanel";
			this._updateDataPanel.Size = new System.Drawing.Size(277, 170);
			this._updateDataPanel.TabIndex = 1;
			// 
			// _changeLog
			// 
			this._changeLog.AutoSize = true;
			this._changeLog.Location = new System.Drawing.Point(196, 102);
			this._changeLog.Name = "_changeLog";
			this._changeLog.Size = new System.Drawing.Size(64, 13);
			this._changeLog.TabIndex = 5;
			this._changeLog.TabStop = true;
			this._changeLog.Text = "Change Log";
			this._changeLog.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._changeLog_LinkClicked);
			// 
			// _save
			// 
			this._save.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._save.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._save.Location = new System.Drawing.Point(191, 145);
			this._save.Name = "_save";
			this._save.Size = new System.Drawing.Size(75, 23);
			this._save.TabIndex = 1;
			this._save.Text = "&Save...";
			this._tooltip.SetToolTip(this._save, "Save the update for later install. You will be prompted for a locaiton to save th" +
					"e update.");
			this._save.UseVisualStyleBackColor = false;
			this._save.Visible = false;
			this._save.Click += new EventHandler(_save_Click);
			// 
			// _dateLabel
			// 
			this._dateLabel.AutoSize = true;
			this._dateLabel.Location = new System.Drawing.Point(68, 146);
			this._dateLabel.Name = "_dateLabel";
			this._dateLabel.Size = new System.Drawing.Size(0, 13);
			this._dateLabel.TabIndex = 3;
			// 
			// _downloadInstall
			// 
			this._downloadInstall.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._downloadInstall.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._downloadInstall.Location = new System.Drawing.Point(191, 119);
			this._downloadInstall.Name = "_downloadInstall";
			this._downloadInstall.Size = new System.Drawing.Size(75, 23);
			this._downloadInstall.TabIndex = 1;
			this._downloadInstall.UseVisualStyleBackColor = false;
			this._downloadInstall.Click += new System.EventHandler(this._downloadInstall_Click);
			// 
			// _sizeLabel
			// 
			this._sizeLabel.AutoSize = true;
			this._sizeLabel.Location = new System.Drawing.Point(68, 133);
			this._sizeLabel.Name = "_sizeLabel";
			this._sizeLabel.Size = new System.Drawing.Size(0, 13);
			this._sizeLabel.TabIndex = 3;
			// 
			// _versionLabel
			// 
			this._versionLabel.AutoSize = true;
			this._versionLabel.Location = new System.Drawing.Point(68, 120);
			this._versionLabel.Name = "_versionLabel";
			this._versionLabel.Size = new System.Drawing.Size(0, 13);
			this._versionLabel.TabIndex = 3;
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label5.Location = new System.Drawing.Point(7, 146);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(62, 13);
			this.label5.TabIndex = 2;
			this.label5.Text = "Released:";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label4.Location = new System.Drawing.Point(7, 133);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(33, 13);
			this.label4.TabIndex = 2;
			this.label4.Text = "Size:";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label2.Location = new System.Drawing.Point(7, 120);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(52, 13);
			this.label2.TabIndex = 2;
			this.label2.Text = "Version:";
			// 
			// _updateDescription
			// 
			this._updateDescription.Dock = System.Windows.Forms.DockStyle.Top;
			this._updateDescription.Location = new System.Drawing.Point(0, 123);
			this._updateDescription.Name = "_updateDescription";
			this._updateDescription.Size = new System.Drawing.Size(277, 90);
			this._updateDescription.TabIndex = 1;
			// 
			// _downloadPanel
			// 
			this._downloadPanel.Controls.Add(this._downloadStatus);
			this._downloadPanel.Controls.Add(this._downloadingLabel);
			this._downloadPanel.Controls.Add(this._downloadProgress);
			this._downloadPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this._downloadPanel.Location = new System.Drawing.Point(0, 13);
			this._downloadPanel.Name = "_downloadPanel";
			this._downloadPanel.Size = new System.Drawing.Size(277, 110);
			this._downloadPanel.TabIndex = 4;
			this._downloadPanel.Visible = false;
			// 
			// _downloadStatus
			// 
			this._downloadStatus.AutoSize = true;
			this._downloadStatus.Location = new System.Drawing.Point(7, 56);
			this._downloadStatus.Name = "_downloadStatus";
			this._downloadStatus.Size = new System.Drawing.Size(0, 13);
			this._downloadStatus.TabIndex = 2;
			// 
			// _downloadingLabel
			// 
			this._downloadingLabel.AutoSize = true;
			this._downloadingLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._downloadingLabel.Location = new System.Drawing.Point(3, 1);
			this._downloadingLabel.Name = "_downloadingLabel";
			this._downloadingLabel.Size = new System.Drawing.Size(88, 13);
			this._downloadingLabel.TabIndex = 1;
			this._downloadingLabel.Text = "Downloading...";
			// 
			// _downloadProgress
			// 
			this._downloadProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this._downloadProgress.Location = new System.Drawing.Point(7, 74);
			this._downloadProgress.Name = "_downloadProgress";
			this._downloadProgress.Size = new System.Drawing.Size(263, 23);
			this._downloadProgress.TabIndex = 0;
			// 
			// _updateTitle
			// 
			this._updateTitle.AutoSize = true;
			this._updateTitle.Dock = System.Windows.Forms.DockStyle.Top;
			this._updateTitle.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this._updateTitle.Location = new System.Drawing.Point(0, 0);
			this._updateTitle.Name = "_updateTitle";
			this._updateTitle.Size = new System.Drawing.Size(0, 13);
			this._updateTitle.TabIndex = 0;
			// 
			// _downloadImage
			// 
			this._downloadImage.Dock = System.Windows.Forms.DockStyle.Left;
			this._downloadImage.Location = new System.Drawing.Point(0, 0);
			this._downloadImage.Name = "_downloadImage";
			this._downloadImage.Size = new System.Drawing.Size(100, 170);
			this._downloadImage.TabIndex = 0;
			this._downloadImage.TabStop = false;
			// 
			// _currentVersionLabel
			// 
			this._currentVersionLabel.Enabled = false;
			this._currentVersionLabel.Location = new System.Drawing.Point(395, 169);
			this._currentVersionLabel.Name = "_currentVersionLabel";
			this._currentVersionLabel.Size = new System.Drawing.Size(75, 13);
			this._currentVersionLabel.TabIndex = 4;
			this._currentVersionLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// UpdateForm
			// 
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(480, 190);
			this.Controls.Add(this._currentVersionLabel);
			this.Controls.Add(this._updateFoundGroup);
			this.Controls.Add(this._updateLogo);
			this.Controls.Add(this._cancel);
			this.Controls.Add(this._progressingGroup);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UpdateForm";
			this.Text = "Software Updates";
			((System.ComponentModel.ISupportInitialize)(this._updateLogo)).EndInit();
			this._progressingGroup.ResumeLayout(false);
			this._progressingGroup.PerformLayout();
			this._updateFoundGroup.ResumeLayout(false);
			this._updateFoundPanel.ResumeLayout(false);
			this._updateDataPanel.ResumeLayout(false);
			this._updateDataPanel.PerformLayout();
			this._downloadPanel.ResumeLayout(false);
			this._downloadPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._downloadImage)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		public string UpdateUrl
		{
			get { return this._updateUrl; }
			set { _updateUrl = value; }
		}
		/// <summary>
		/// The version lives only in the label's text, so the text shown is exactly what
		/// CheckIsNewer is given.
		/// </summary>
		public string UpdateVersion
		{
			get { return this._currentVersionLabel.Text; }
			set { this._currentVersionLabel.Text = value; }
		}

		/// <summary>
		/// A null update resets the form to the looking view. An update fills the found view only
		/// when _state is not already FOUND, so repeated calls with an update do not refill it.
		/// After a cancelled download _state is DOWNLOADING, so the fields are filled again and
		/// Download and Cancel are re-enabled.
		/// </summary>
		public void ShowUpdateInfo(UpdateInfo update)
		{
			if (this.InvokeRequired)
			{
				// Invoke runs this call on the UI thread and blocks until it finishes.
				this.Invoke(new UpdateInfoDelegate(this.ShowUpdateInfo), new object[] { update });
				return;
			}
			this.SuspendLayout();
			this._updateDataPanel.SuspendLayout();
			// These undo the download view set up by StartDownload.
			this._downloadPanel.Visible = false;
			this._updateTitle.Visible = true;
			this._updateDescription.Visible = true;
			if (update != null)
			{
				if (this._state != STATE_FOUND)
				{
					this._state = STATE_FOUND;
					this._updateFoundGroup.Visible = true;
					this._updateFoundGroup.BringToFront();
					// The found group sits at y 12 with height 170, so its bottom is 182 and the
					// client height becomes 194.
					this.ClientSize = new Size(this.ClientSize.Width, this._updateFoundGroup.Bottom + 12);
					this._updateTitle.Text = update.Title == null ? "Update" : update.Title;
					this._updateDescription.Text = update.Description == null ? "New update available." : update.Description;
					// With no version the label reads "Newer than " followed by the current
					// version, for example "Newer than 1.2".
					if (update.Version == null)
						this._versionLabel.Text = "Newer than " + this.UpdateVersion;
					else
						this._versionLabel.Text = update.Version.ToString();
					this._sizeLabel.Text = update.Size == null ? "Unknown" : update.Size;
					this._dateLabel.Text = update.ReleaseDate == null ? "Unknown" : update.ReleaseDate;
					this._downloadInstall.Enabled = true;
					this._downloadInstall.Text = "&Download";
					this._cancel.Enabled = true;
					this._tooltip.SetToolTip(this._downloadInstall, "Download the update. Once downloaded you can choose to save or install the update.");
					this._changeLog.Visible = update.ChangeLog != null;
					this._save.Visible = false;
					if (update.ImageUrl != null)
					{
						this._downloadImage.Visible = true;
						// An image kept from an earlier showing is reused. The old picture is
						// disposed only when it is a different object, so the kept image itself
						// stays usable.
						if (update.DownloadedImage != null)
						{
							if (this._downloadImage.Image != update.DownloadedImage)
							{
								if (this._downloadImage.Image != null)
									this._downloadImage.Image.Dispose();
								this._downloadImage.Image = update.DownloadedImage;
							}
						}
						else
						{
							// try to download the image
							ImageDownloader downloader = new ImageDownloader(this._downloadImage, update.ImageUrl, update);
							// Go shows the downloading placeholder and fetches the image on its
							// own thread. Async then stores the result in update.DownloadedImage
							// for the next showing.
							downloader.Go();
						}
					}
					else
						this._downloadImage.Visible = false;
				}
			}
			else
			{
				this._state = STATE_LOOKING;
				this._updateFoundGroup.Visible = false;
				this.ClientSize = new Size(this.ClientSize.Width, this._progressingGroup.Bottom + 12);
			}
			this._updateDataPanel.ResumeLayout();
			this.ResumeLayout();
			// Pending messages are processed so the new layout paints before control returns to
			// the caller.
			Application.DoEvents();
		}
		/// <summary>
		/// Created on the first call to ShowProgressing that does not stop, and added to components
		/// so the form's Dispose frees it.
		/// </summary>
		private System.Windows.Forms.Timer _progressingTimer = null;
		public void ShowProgressing(string text, bool stop)
		{
			this._statusLabel.Text = text;
			if (stop)
			{
				if (this._progressingTimer != null)
					this._progressingTimer.Enabled = false;
				this._progressing.Value = this._progressing.Maximum;
			}
			else
			{
				if (this._progressingTimer == null)
				{
					this._progressingTimer = new System.Windows.Forms.Timer(this.components);
					this._progressingTimer.Interval = 200;
					this._progressingTimer.Tick += new EventHandler(_progressingTimer_Tick);
				}
				this._progressingTimer.Enabled = true;
			}
			Application.DoEvents();
		}

		/// <summary>
		/// Each 200 ms tick advances the bar one step and wraps it to the minimum on reaching the
		/// maximum. With a range of 0 to 100, one sweep takes 20 seconds.
		/// </summary>
		private void _progressingTimer_Tick(object sender, EventArgs e)
		{
			this._progressing.Increment(1);
			if (this._progressing.Value == this._progressing.Maximum)
				this._progressing.Value = this._progressing.Minimum;
			Application.DoEvents();
		}

		/// <summary>
		/// A max of -1 means the total size is unknown, and a value of -1 means the download is
		/// finished. The result is true once Cancel has been pressed during the download, because
		/// that press disables the button. When called off the UI thread, the result comes back
		/// through Invoke.
		/// </summary>
		private bool ShowDownloadProgress(int value, int max)
		{
			if (this.InvokeRequired)
				return (bool)this.Invoke(new ProgressDelegate(this.ShowDownloadProgress), new object[] { value, max });
			this._downloadingLabel.Text = "Downloading...";
			if (max == -1)
			{
				if (value == -1)
				{
					this._downloadProgress.Value = this._downloadProgress.Maximum;
					this._downloadStatus.Text = "Done.";
				}
				else
				{
					// With no total known, the bar just cycles while the text shows how much has
					// been downloaded so far.
					this._downloadProgress.Increment(1);
					if (this._downloadProgress.Value == this._downloadProgress.Maximum)
						this._downloadProgress.Value = this._downloadProgress.Minimum;
					this._downloadStatus.Text = "Downloaded: " + UpdateForm.FormatSize(value);
				}
			}
			else
			{
				if (value == -1 || value == max)
				{
					this._downloadProgress.Value = this._downloadProgress.Maximum;
					this._downloadStatus.Text = "Done.";
				}
				else
				{
					// Maximum is set before Value so the new value never exceeds the old range.
					// For example, 512000 of 2097152 reads "Downloaded: 500 KB of 2.00 MB".
					this._downloadProgress.Maximum = max;
					this._downloadProgress.Value = value;
					this._downloadStatus.Text = string.Format("Downloaded: {0} of {1}",
						UpdateForm.FormatSize(value), UpdateForm.FormatSize(max));
				}
			}
			return !this._cancel.Enabled;
		}
		/// <summary>
		/// Sizes above 1 MiB show in MB with two decimals, and anything else shows in whole KB
		/// rounded down. So 1536 gives "1 KB" and exactly 1048576 gives "1024 KB".
		/// </summary>
		private static string FormatSize(int value)
		{
			if (value > 1024 * 1024)
				return string.Format("{0:0.00} MB", (float) value / (1024 * 1024));
			else
				return string.Format("{0} KB", value / 1024);
		}

		/// <summary>
		/// The FoundHandler check subscribes only once. Errors are cleared so that the LastError
		/// read by the handler belongs to this lookup.
		/// </summary>
		public void StartChecks()
		{
			this.ShowProgressing("Checking for updates...", false);
			if (this.FoundHandler == null)
			{
				this.FoundHandler = new EventHandler(UpdateManager_FoundUpdate);
				UpdateManager.FoundUpdate += this.FoundHandler;
			}
			UpdateManager.ClearErrors();
			UpdateManager.LookForUpdate(this.UpdateUrl, true);
		}

		public void StartDownload()
		{
			this.SuspendLayout();
			this._updateDataPanel.SuspendLayout();
			// ShowUpdateInfo fills the fields first, and the following lines switch the found view
			// into the download view.
			UpdateInfo update = UpdateManager.GetUpdateInfo(this.UpdateUrl);
			this.ShowUpdateInfo(update);
			this._state = STATE_DOWNLOADING;
			this._downloadInstall.Enabled = false;
			this._downloadPanel.Visible = true;
			this._updateTitle.Visible = false;
			this._updateDescription.Visible = false;

			if (this.DownloadHandler == null)
			{
				this.DownloadHandler = new EventHandler(UpdateManager_DownloadComplete);
				UpdateManager.DownloadComplete += this.DownloadHandler;
			}
			this._updateDataPanel.ResumeLayout();
			this.ResumeLayout();
			UpdateManager.DownloadUpdate(update, new ProgressDelegate(this.ShowDownloadProgress));
		}

		/// <summary>
		/// While false, OnClosing cancels every close. This keeps the form open while
		/// Application.Exit asks the forms to close during an install.
		/// </summary>
		private bool _allowClose = true;
		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			if (this.InvokeRequired)
			{
				// The same CancelEventArgs object is passed along, so the Cancel value set on the
				// UI thread is seen by the caller.
				this.Invoke(new CancelEventHandler(this.OnClosingInvoke), new object[] { null, e });
				return;
			}
			e.Cancel = !this._allowClose;
		}
		private void OnClosingInvoke(object sender, CancelEventArgs e)
		{
			e.Cancel = !this._allowClose;
		}

		private void _cancel_Click(object sender, EventArgs e)
		{
			switch (this._state)
			{
				case STATE_IDLE:
				case STATE_LOOKING:
				case STATE_FOUND:
				case STATE_DOWNLOADED:
					this.DialogResult = DialogResult.Cancel;
					this.Close();
					break;
				case STATE_DOWNLOADING:
					this._cancel.Enabled = false;
					break;
			}
		}

		private void _downloadInstall_Click(object sender, EventArgs e)
		{
			// The button text selects the action: ShowUpdateInfo sets "&Download", and a finished
			// download sets "&Install".
			if (this._downloadInstall.Text == "&Download")
			{
				this.StartDownload();
			}
			else
			{
				DialogResult result = MessageBoxEx.Show(this, "Installing requires that the current application be closed. " +
					"Do you want to close and install? Select yes to close and install, or select no to save the update for later.", "Close Application?",
					MessageBoxButtons.YesNo, MessageBoxIcon.Question); 
					
				if (result == DialogResult.No)
					return;

				try
				{
					// close
					Thread.CurrentThread.IsBackground = false;
					// Making the thread foreground and refusing to close keep this form alive
					// while Application.Exit closes the rest, so the installer can still be
					// written and started.
					this._allowClose = false;
					Application.Exit();
					// install
					UpdateInfo update = UpdateManager.GetUpdateInfo(this.UpdateUrl);
					if (update == null || update.Download == null)
						return;
					// Only the file-name part of update.FileName is kept and placed in the temp
					// folder; for example, "setup.exe" becomes the temp path plus "setup.exe".
					string filename = Path.Combine(Path.GetTempPath(), Path.GetFileName(update.FileName));
					using (FileStream file = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.None))
					{
						file.Write(update.Download, 0, update.Download.Length);
					}

					Process.Start(filename);
					Thread.CurrentThread.IsBackground = true;
					this._allowClose = true;
					this.Close();
					Application.Exit();
					Environment.Exit(0);
				}
				catch (Exception ex)
				{
					// On failure the thread and the close flag are restored, so the form can be
					// closed normally again.
					Thread.CurrentThread.IsBackground = true;
					this._allowClose = true;
					MessageBoxEx.Show(this, ex.Message, "Install Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		private void UpdateManager_DownloadComplete(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new EventHandler(this.UpdateManager_DownloadComplete), new object[] { sender, e });
				return;
			}
			// Cancel is disabled only by a cancel during the download, so the form goes back to
			// the found view.
			if (!this._cancel.Enabled)
			{
				this.ShowUpdateInfo(UpdateManager.GetUpdateInfo(UpdateUrl));
				return;
			}
			this._state = STATE_DOWNLOADED;
			Exception ex = UpdateManager.LastError;
			if (ex != null)
			{
				this._downloadStatus.Text = ex.Message;
				UpdateManager.ClearErrors();
			}
			else
			{
				UpdateInfo update = UpdateManager.GetUpdateInfo(this.UpdateUrl);
				// A browse download ends the dialog with OK instead of offering Install and Save.
				if (update.BrowseDownload)
				{
					this.DialogResult = DialogResult.OK;
					this.Close();
				}
				else
				{
					this._downloadInstall.Text = "&Install";
					this._downloadInstall.Enabled = true;
					this._tooltip.SetToolTip(this._downloadInstall, "Install the downloaded update.");
					this._save.Visible = true;
					this._downloadingLabel.Text = "Update Downloaded";
					this._downloadStatus.Text = "Select Install or Save.";
				}
			}
			Application.DoEvents();
		}

		private void UpdateManager_FoundUpdate(object sender, EventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.Invoke(new EventHandler(this.UpdateManager_FoundUpdate), new object[] { sender, e });
				return;
			}
			this.BringToFront();
			Exception ex = UpdateManager.LastError;
			// Stopping the animation also sets the status text to null, which the error or "No new
			// updates." text then replaces.
			this.ShowProgressing(null, true);
			if (ex != null)
			{
				this._statusLabel.Text = ex.Message;
				this.ShowUpdateInfo(null);
				UpdateManager.ClearErrors();
				this._cancel.Text = "Close";
				return;
			}
			UpdateInfo update = UpdateManager.GetUpdateInfo(this.UpdateUrl);
			if (update != null && update.CheckIsNewer(this.UpdateVersion))
			{
				this.ShowUpdateInfo(update);
				Application.DoEvents();
			}
			else
			{
				this._statusLabel.Text = "No new updates.";
				this._cancel.Text = "Finished";
			}
		}

		private void _save_Click(object sender, EventArgs e)
		{
			UpdateInfo update = UpdateManager.GetUpdateInfo(this.UpdateUrl);
			// The downloaded bytes are held in memory, and nothing is written when there are none.
			if (update.Download != null)
			{
				using (SaveFileDialog save = new SaveFileDialog())
				{
					save.FileName = update.FileName;
					save.Title = "Save Update...";
					if (save.ShowDialog(this) == DialogResult.OK)
					{
						using (FileStream file = new FileStream(save.FileName, FileMode.Create, FileAccess.Write, FileShare.None))
						{
							file.Write(update.Download, 0, update.Download.Length);
						}
					}
				}
			}
		}

		#region Update Image
		private partial class ImageDownloader
		{
			private readonly PictureBox Pb;
			private readonly string Url;
			private readonly UpdateInfo Update;
			public ImageDownloader(PictureBox pb, string url, UpdateInfo update)
			{
				this.Pb = pb;
				this.Url = url;
				this.Update = update;
			}
			/// <summary>
			/// This runs on the UI thread, so the placeholder appears at once. The worker is a
			/// background thread at below-normal priority and does not keep the process alive.
			/// </summary>
			public void Go()
			{
				this.Pb.Image = Image.FromStream(new MemoryStream(Images.downloading_png));
				this.Pb.SizeMode = PictureBoxSizeMode.CenterImage;
				Thread t = new Thread(new ThreadStart(this.Async));
				t.Name = "Image Downloader";
				t.IsBackground = true;
				t.Priority = ThreadPriority.BelowNormal;
				t.Start();
			}
		}
		#endregion

		private LinkLabel _changeLog;

		private void _changeLog_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			UpdateInfo update = UpdateManager.GetUpdateInfo(this.UpdateUrl);
			if (update.ChangeLog != null)
			{
				UpdateManager.ShowUrlInHost(update.ChangeLog);
			}
		}

		/// <summary>
		/// Each handler is kept so the same delegate can be removed in Dispose; null means it is
		/// not subscribed.
		/// </summary>
		private EventHandler FoundHandler, DownloadHandler;
		private string _updateUrl = null;
	}
}
