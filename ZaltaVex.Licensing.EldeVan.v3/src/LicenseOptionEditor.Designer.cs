namespace ZaltaVex.Licensing.EldeVan.v3
{
    partial class LicenseOptionEditor
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo1 = new Elrora.Shared.PowerTip.PowerTipInfo();
            Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo2 = new Elrora.Shared.PowerTip.PowerTipInfo();
            Infragistics.Win.UltraWinEditors.EditorButton editorButton1 = new Infragistics.Win.UltraWinEditors.EditorButton("Edit");
            Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo3 = new Elrora.Shared.PowerTip.PowerTipInfo();
            this._defaultEditorSelect = new System.Windows.Forms.ComboBox();
            this._pickEditorOption = new System.Windows.Forms.CheckBox();
            this._keyFolderText = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this._defaultEditorLabel = new System.Windows.Forms.Label();
            this._keysGroup = new System.Windows.Forms.GroupBox();
            this._keyFolderLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._keyFolderText)).BeginInit();
            this.groupBox3.SuspendLayout();
            this._keysGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // _defaultEditorSelect
            // 
            this._defaultEditorSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._defaultEditorSelect.FormattingEnabled = true;
            this._defaultEditorSelect.Items.AddRange(new object[] {
            "Easy",
            "Advanced"});
            this._defaultEditorSelect.Location = new System.Drawing.Point(112, 61);
            this._defaultEditorSelect.Name = "_defaultEditorSelect";
            powerTipInfo1.Control = this._defaultEditorSelect;
            powerTipInfo1.Tip = "The editor style to use by default. Either \"Easy\" or \"Advanced\".";
            this.InfoTip.SetPowerTip(this._defaultEditorSelect, powerTipInfo1);
            this._defaultEditorSelect.Size = new System.Drawing.Size(95, 23);
            this._defaultEditorSelect.TabIndex = 3;
            // 
            // _pickEditorOption
            // 
            this._pickEditorOption.AutoSize = true;
            this._pickEditorOption.Location = new System.Drawing.Point(19, 25);
            this._pickEditorOption.Name = "_pickEditorOption";
            powerTipInfo2.Control = this._pickEditorOption;
            powerTipInfo2.Tip = "When checked, you will be prompted to select the editor each time a new license is created. Existing license will use the editor they were created with.";
            this.InfoTip.SetPowerTip(this._pickEditorOption, powerTipInfo2);
            this._pickEditorOption.Size = new System.Drawing.Size(357, 19);
            this._pickEditorOption.TabIndex = 1;
            this._pickEditorOption.Text = "Pick the license editor to use each time a new license is created";
            this._pickEditorOption.UseVisualStyleBackColor = true;
            // 
            // _keyFolderText
            // 
            this._keyFolderText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            editorButton1.Key = "Edit";
            editorButton1.Text = "";
            editorButton1.Width = 24;
            this._keyFolderText.ButtonsLeft.Add(editorButton1);
            this._keyFolderText.Location = new System.Drawing.Point(112, 28);
            this._keyFolderText.Name = "_keyFolderText";
            powerTipInfo3.Control = this._keyFolderText;
            powerTipInfo3.Tip = "Location where license signing keys are stored.";
            this.InfoTip.SetPowerTip(this._keyFolderText, powerTipInfo3);
            this._keyFolderText.Size = new System.Drawing.Size(304, 25);
            this._keyFolderText.TabIndex = 5;
            this._keyFolderText.EditorButtonClick += new Infragistics.Win.UltraWinEditors.EditorButtonEventHandler(this._keyFolderText_EditorButtonClick);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this._defaultEditorSelect);
            this.groupBox3.Controls.Add(this._defaultEditorLabel);
            this.groupBox3.Controls.Add(this._pickEditorOption);
            this.groupBox3.ForeColor = System.Drawing.Color.White;
            this.groupBox3.Location = new System.Drawing.Point(3, 3);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(432, 122);
            this.groupBox3.TabIndex = 1;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Editor";
            // 
            // _defaultEditorLabel
            // 
            this._defaultEditorLabel.AutoSize = true;
            this._defaultEditorLabel.Location = new System.Drawing.Point(16, 64);
            this._defaultEditorLabel.Name = "_defaultEditorLabel";
            this._defaultEditorLabel.Size = new System.Drawing.Size(79, 15);
            this._defaultEditorLabel.TabIndex = 2;
            this._defaultEditorLabel.Text = "Default Editor";
            // 
            // _keysGroup
            // 
            this._keysGroup.Controls.Add(this._keyFolderText);
            this._keysGroup.Controls.Add(this._keyFolderLabel);
            this._keysGroup.ForeColor = System.Drawing.Color.White;
            this._keysGroup.Location = new System.Drawing.Point(3, 131);
            this._keysGroup.Name = "_keysGroup";
            this._keysGroup.Size = new System.Drawing.Size(432, 77);
            this._keysGroup.TabIndex = 1;
            this._keysGroup.TabStop = false;
            this._keysGroup.Text = "Keys";
            // 
            // _keyFolderLabel
            // 
            this._keyFolderLabel.AutoSize = true;
            this._keyFolderLabel.Location = new System.Drawing.Point(16, 31);
            this._keyFolderLabel.Name = "_keyFolderLabel";
            this._keyFolderLabel.Size = new System.Drawing.Size(40, 15);
            this._keyFolderLabel.TabIndex = 2;
            this._keyFolderLabel.Text = "&Folder";
            // 
            // LicenseOptionEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.Controls.Add(this._keysGroup);
            this.Controls.Add(this.groupBox3);
            this.Name = "LicenseOptionEditor";
            ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._keyFolderText)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this._keysGroup.ResumeLayout(false);
            this._keysGroup.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.CheckBox _pickEditorOption;
        private System.Windows.Forms.ComboBox _defaultEditorSelect;
        private System.Windows.Forms.Label _defaultEditorLabel;
        private System.Windows.Forms.GroupBox _keysGroup;
        private System.Windows.Forms.Label _keyFolderLabel;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _keyFolderText;
    }
}
