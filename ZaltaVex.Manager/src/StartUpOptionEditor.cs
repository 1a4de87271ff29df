/*
 * Shows three startup settings from Settings.Manager as checkboxes: the splash screen, the Getting
 * Started page and the update check. LoadOptions copies each boolean into its checkbox and
 * SaveOptions copies the three back, so each control maps to one setting in both directions.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ZaltaVex.AppDom.v3;

namespace ZaltaVex.Manager
{
	public class StartupOptionEditor : ZaltaVex.AppDom.v3.OptionEditor
	{
		private System.ComponentModel.IContainer components;
		private CheckBox _showSplashScreen;
		private CheckBox _checkForUpdates;
		private GroupBox _startupGroup;
		private CheckBox _showGettingStartedOption;

		public StartupOptionEditor()
		{
			InitializeComponent();
		}

		public override void LoadOptions()
		{
			_showSplashScreen.Checked = Settings.Manager.ShowSplashScreen;
			_checkForUpdates.Checked = Settings.Manager.CheckForUpdates;
			_showGettingStartedOption.Checked = Settings.Manager.ShowGettingStarted;
		}

		public override void SaveOptions()
		{
			Settings.Manager.ShowSplashScreen = _showSplashScreen.Checked;
			Settings.Manager.CheckForUpdates = _checkForUpdates.Checked;
			Settings.Manager.ShowGettingStarted = _showGettingStartedOption.Checked;
		}

		/// <summary>
		/// Nothing is checked here, since each control holds a boolean setting and cannot hold an
		/// invalid value.
		/// </summary>
		public override void ValidateOptions(ErrorReporter reporter)
		{
		}

		private void _showSplashScreen_CheckedChanged(object sender, EventArgs e)
		{

		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._showSplashScreen = new System.Windows.Forms.CheckBox();
			this._checkForUpdates = new System.Windows.Forms.CheckBox();
			this._startupGroup = new System.Windows.Forms.GroupBox();
			this._showGettingStartedOption = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.InfoTip)).BeginInit();
			this._startupGroup.SuspendLayout();
			this.SuspendLayout();
			// 
			// _showSplashScreen
			// 
			this._showSplashScreen.AutoSize = true;
			this._showSplashScreen.Location = new System.Drawing.Point(19, 26);
			this._showSplashScreen.Name = "_showSplashScreen";
			this._showSplashScreen.Size = new System.Drawing.Size(181, 19);
			this._showSplashScreen.TabIndex = 0;
			this._showSplashScreen.Text = "Show &splash screen at startup";
			this._showSplashScreen.UseVisualStyleBackColor = true;
			this._showSplashScreen.CheckedChanged += new System.EventHandler(this._showSplashScreen_CheckedChanged);
			// 
			// _checkForUpdates
			// 
			this._checkForUpdates.AutoSize = true;
			this._checkForUpdates.Location = new System.Drawing.Point(19, 76);
			this._checkForUpdates.Name = "_checkForUpdates";
			this._checkForUpdates.Size = new System.Drawing.Size(238, 19);
			this._checkForUpdates.TabIndex = 2;
			this._checkForUpdates.Text = "Check for &updates when ZaltaVex starts";
			this._checkForUpdates.UseVisualStyleBackColor = true;
			// 
			// _startupGroup
			// 
			this._startupGroup.Controls.Add(this._showSplashScreen);
			this._startupGroup.Controls.Add(this._showGettingStartedOption);
			this._startupGroup.Controls.Add(this._checkForUpdates);
			this._startupGroup.ForeColor = System.Drawing.Color.White;
			this._startupGroup.Location = new System.Drawing.Point(3, 3);
			this._startupGroup.Name = "_startupGroup";
			this._startupGroup.Size = new System.Drawing.Size(432, 113);
			this._startupGroup.TabIndex = 0;
			this._startupGroup.TabStop = false;
			this._startupGroup.Text = "Startup Options";
			// 
			// _showGettingStartedOption
			// 
			this._showGettingStartedOption.AutoSize = true;
			this._showGettingStartedOption.Location = new System.Drawing.Point(19, 51);
			this._showGettingStartedOption.Name = "_showGettingStartedOption";
			this._showGettingStartedOption.Size = new System.Drawing.Size(239, 19);
			this._showGettingStartedOption.TabIndex = 2;
			this._showGettingStartedOption.Text = "Show the Getting Started page at startup";
			this._showGettingStartedOption.UseVisualStyleBackColor = true;
			// 
			// StartupOptionEditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.Controls.Add(this._startupGroup);
			this.Name = "StartupOptionEditor";
			((System.ComponentModel.ISupportInitialize)(this.InfoTip)).EndInit();
			this._startupGroup.ResumeLayout(false);
			this._startupGroup.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
