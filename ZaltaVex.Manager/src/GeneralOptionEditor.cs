/*
 * Shows and edits the general settings in Settings.Manager: whether the window position is saved,
 * how many recent files are kept, and the color scheme. LoadOptions copies each setting into its
 * control, ValidateOptions checks the history count text, and SaveOptions writes the controls
 * back. The two buttons take effect as soon as they are clicked: one empties the recent file list
 * and the other clears the saved message box responses.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using Infragistics.Win;
using ZaltaVex.AppDom.v3;

namespace ZaltaVex.Manager
{
	public class GeneralOptionEditor : ZaltaVex.AppDom.v3.OptionEditor
	{
		private System.ComponentModel.IContainer components;
		private Label label1;
		private GroupBox groupBox1;
		private TextBox _historyCount;
		private Elrora.Shared.SkinnedButton _clearHistory;
		private GroupBox groupBox3;
		private CheckBox _saveWindowPosition;
		private ComboBox _colorSchemeSelect;
		private Label _colorSchemeLabel;
		private Elrora.Shared.SkinnedButton _resetMessageBoxHistory;

		public GeneralOptionEditor()
		{
			InitializeComponent();
		}

		public override void LoadOptions()
		{
			_saveWindowPosition.Checked = Settings.Manager.SavePosition;
			_historyCount.Text = Settings.Manager.RecentFiles.MaxCount.ToString();
			_colorSchemeSelect.Items.Clear();
			// Every value of Office2007ColorScheme is offered, and the current setting is then
			// selected.
			foreach (Infragistics.Win.Office2007ColorScheme scheme in Enum.GetValues(typeof(Infragistics.Win.Office2007ColorScheme)))
			{
				_colorSchemeSelect.Items.Add(scheme);
			}
			_colorSchemeSelect.SelectedItem = Settings.Manager.ColorScheme;
		}

		public override void SaveOptions()
		{
			Settings.Manager.SavePosition = _saveWindowPosition.Checked;
			// The text is parsed as an int; with "12" typed, the recent file list keeps up to 12
			// entries.
			Settings.Manager.RecentFiles.MaxCount = Int32.Parse(_historyCount.Text);
			Settings.Manager.ColorScheme = (Infragistics.Win.Office2007ColorScheme)_colorSchemeSelect.SelectedItem;
		}

		public override void ValidateOptions(ErrorReporter reporter)
		{
			int intValue;
			// Text that is not an int, such as "ten", is reported against the history box with the
			// invalid value message.
			if (!Int32.TryParse(_historyCount.Text, out intValue))
				reporter.Invoke(_historyCount, null, SR.GetString("M_InvalidValue", _historyCount.Text, "history count"));
		}

		private void _clearHistory_Click(object sender, EventArgs e)
		{
			// Replaces the list with an empty array at once, whether or not the options are saved.
			Settings.Manager.RecentFiles.Mrus = new string[0];
		}

		private void _resetMessageBoxHistory_Click(object sender, EventArgs e)
		{
			Elrora.Shared.MessageBoxEx.ClearHistory();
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
			Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo1 = new Elrora.Shared.PowerTip.PowerTipInfo();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this._historyCount = new System.Windows.Forms.TextBox();
			this._clearHistory = new Elrora.Shared.SkinnedButton();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this._colorSchemeSelect = new System.Windows.Forms.ComboBox();
			this._colorSchemeLabel = new System.Windows.Forms.Label();
			this._saveWindowPosition = new System.Windows.Forms.CheckBox();
			this._resetMessageBoxHistory = new Elrora.Shared.SkinnedButton();
			((System.ComponentModel.ISupportInitialize)(this.InfoTip)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(60, 29);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(222, 15);
			this.label1.TabIndex = 0;
			this.label1.Text = "Number of documents to keep in &history";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this._historyCount);
			this.groupBox1.Controls.Add(this._clearHistory);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.ForeColor = System.Drawing.Color.White;
			this.groupBox1.Location = new System.Drawing.Point(3, 3);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(432, 89);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Recent Files";
			// 
			// _historyCount
			// 
			this._historyCount.Location = new System.Drawing.Point(19, 26);
			this._historyCount.MaxLength = 3;
			this._historyCount.Name = "_historyCount";
			this._historyCount.Size = new System.Drawing.Size(35, 23);
			this._historyCount.TabIndex = 1;
			// 
			// _clearHistory
			// 
			this._clearHistory.Location = new System.Drawing.Point(288, 25);
			this._clearHistory.Name = "_clearHistory";
			this._clearHistory.Size = new System.Drawing.Size(74, 23);
			this._clearHistory.TabIndex = 4;
			this._clearHistory.Text = "&Clear ";
			this._clearHistory.UseVisualStyleBackColor = true;
			this._clearHistory.Click += new System.EventHandler(this._clearHistory_Click);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this._colorSchemeSelect);
			this.groupBox3.Controls.Add(this._colorSchemeLabel);
			this.groupBox3.Controls.Add(this._saveWindowPosition);
			this.groupBox3.ForeColor = System.Drawing.Color.White;
			this.groupBox3.Location = new System.Drawing.Point(3, 98);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(432, 122);
			this.groupBox3.TabIndex = 1;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Environment";
			// 
			// _colorSchemeSelect
			// 
			this._colorSchemeSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._colorSchemeSelect.FormattingEnabled = true;
			this._colorSchemeSelect.Location = new System.Drawing.Point(112, 61);
			this._colorSchemeSelect.Name = "_colorSchemeSelect";
			this._colorSchemeSelect.Size = new System.Drawing.Size(164, 23);
			this._colorSchemeSelect.TabIndex = 3;
			// 
			// _colorSchemeLabel
			// 
			this._colorSchemeLabel.AutoSize = true;
			this._colorSchemeLabel.Location = new System.Drawing.Point(16, 64);
			this._colorSchemeLabel.Name = "_colorSchemeLabel";
			this._colorSchemeLabel.Size = new System.Drawing.Size(81, 15);
			this._colorSchemeLabel.TabIndex = 2;
			this._colorSchemeLabel.Text = "Colo&r Scheme";
			// 
			// _saveWindowPosition
			// 
			this._saveWindowPosition.AutoSize = true;
			this._saveWindowPosition.Location = new System.Drawing.Point(19, 25);
			this._saveWindowPosition.Name = "_saveWindowPosition";
			this._saveWindowPosition.Size = new System.Drawing.Size(268, 19);
			this._saveWindowPosition.TabIndex = 1;
			this._saveWindowPosition.Text = "Save main window &position between sessions.";
			this._saveWindowPosition.UseVisualStyleBackColor = true;
			// 
			// _resetMessageBoxHistory
			// 
			this._resetMessageBoxHistory.Location = new System.Drawing.Point(3, 226);
			this._resetMessageBoxHistory.Name = "_resetMessageBoxHistory";
			powerTipInfo1.Control = this._resetMessageBoxHistory;
			powerTipInfo1.Hint = null;
			powerTipInfo1.Tip = "Clears all saved message box responses.";
			this.InfoTip.SetPowerTip(this._resetMessageBoxHistory, powerTipInfo1);
			this._resetMessageBoxHistory.Size = new System.Drawing.Size(174, 25);
			this._resetMessageBoxHistory.TabIndex = 4;
			this._resetMessageBoxHistory.Text = "&Reset Message Box History";
			this._resetMessageBoxHistory.UseVisualStyleBackColor = true;
			this._resetMessageBoxHistory.Click += new System.EventHandler(this._resetMessageBoxHistory_Click);
			// 
			// GeneralOptionEditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this._resetMessageBoxHistory);
			this.Controls.Add(this.groupBox1);
			this.Name = "GeneralOptionEditor";
			((System.ComponentModel.ISupportInitialize)(this.InfoTip)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
