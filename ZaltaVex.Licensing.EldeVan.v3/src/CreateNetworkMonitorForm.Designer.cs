namespace ZaltaVex.Licensing.EldeVan.v3 {
	partial class CreateNetworkMonitorForm {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            Infragistics.Win.UltraWinEditors.EditorButton editorButton1 = new Infragistics.Win.UltraWinEditors.EditorButton();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinEditors.EditorButton editorButton2 = new Infragistics.Win.UltraWinEditors.EditorButton();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateNetworkMonitorForm));
            this._keysGroup = new Elrora.Shared.SkinnedPanel();
            this._outFolderText = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._serverAddressText = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._projectLanguage = new System.Windows.Forms.ComboBox();
            this.shadowLabel9 = new Elrora.Shared.ShadowLabel();
            this._serverAddressLabel = new Elrora.Shared.ShadowLabel();
            this._outFolderLabel = new Elrora.Shared.ShadowLabel();
            this._ok = new Elrora.Shared.SkinnedButton();
            this._cancel = new Elrora.Shared.SkinnedButton();
            this._summaryNotice = new Elrora.Shared.ShadowLabel();
            this.skinnedPanel1 = new Elrora.Shared.SkinnedPanel();
            this._websiteText = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._websiteLabel = new Elrora.Shared.ShadowLabel();
            this._phoneText = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._phoneLabel = new Elrora.Shared.ShadowLabel();
            this._emailText = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._emailLabel = new Elrora.Shared.ShadowLabel();
            this._companyNameText = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._companyNameLabel = new Elrora.Shared.ShadowLabel();
            this._productNameText = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._productNameLabel = new Elrora.Shared.ShadowLabel();
            this.Footer.SuspendLayout();
            this.Body.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).BeginInit();
            this._keysGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._outFolderText)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._serverAddressText)).BeginInit();
            this.skinnedPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._websiteText)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._phoneText)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._emailText)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._companyNameText)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._productNameText)).BeginInit();
            this.SuspendLayout();
            // 
            // Footer
            // 
            this.Footer.Controls.Add(this._cancel);
            this.Footer.Controls.Add(this._ok);
            this.Footer.Location = new System.Drawing.Point(0, 422);
            this.Footer.Size = new System.Drawing.Size(696, 37);
            this.Footer.TabIndex = 0;
            this.Footer.Controls.SetChildIndex(this._ok, 0);
            this.Footer.Controls.SetChildIndex(this._cancel, 0);
            // 
            // Body
            // 
            this.Body.Controls.Add(this._summaryNotice);
            this.Body.Controls.Add(this.skinnedPanel1);
            this.Body.Controls.Add(this._keysGroup);
            this.Body.Location = new System.Drawing.Point(0, 53);
            this.Body.Size = new System.Drawing.Size(696, 368);
            this.Body.TabIndex = 1;
            // 
            // _keysGroup
            // 
            this._keysGroup.BackColor = System.Drawing.Color.Transparent;
            this._keysGroup.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this._keysGroup.Controls.Add(this._outFolderText);
            this._keysGroup.Controls.Add(this._serverAddressText);
            this._keysGroup.Controls.Add(this._projectLanguage);
            this._keysGroup.Controls.Add(this.shadowLabel9);
            this._keysGroup.Controls.Add(this._serverAddressLabel);
            this._keysGroup.Controls.Add(this._outFolderLabel);
            this._keysGroup.Location = new System.Drawing.Point(235, 6);
            this._keysGroup.Name = "_keysGroup";
            this._keysGroup.Size = new System.Drawing.Size(444, 196);
            this._keysGroup.TabIndex = 0;
            this._keysGroup.Text = "Project Properties";
            // 
            // _outFolderText
            // 
            appearance3.ImageHAlign = Infragistics.Win.HAlign.Center;
            appearance3.ImageVAlign = Infragistics.Win.VAlign.Middle;
            editorButton1.Appearance = appearance3;
            editorButton1.Width = 24;
            this._outFolderText.ButtonsLeft.Add(editorButton1);
            this._outFolderText.Location = new System.Drawing.Point(24, 54);
            this._outFolderText.Name = "_outFolderText";
            this._outFolderText.Size = new System.Drawing.Size(398, 25);
            this._outFolderText.TabIndex = 1;
            this._outFolderText.EditorButtonClick += new Infragistics.Win.UltraWinEditors.EditorButtonEventHandler(this._outFolderText_EditorButtonClick);
            // 
            // _serverAddressText
            // 
            appearance4.ImageHAlign = Infragistics.Win.HAlign.Center;
            appearance4.ImageVAlign = Infragistics.Win.VAlign.Middle;
            editorButton2.Appearance = appearance4;
            editorButton2.Width = 24;
            this._serverAddressText.ButtonsLeft.Add(editorButton2);
            this._serverAddressText.Location = new System.Drawing.Point(24, 141);
            this._serverAddressText.Name = "_serverAddressText";
            this._serverAddressText.Size = new System.Drawing.Size(398, 25);
            this._serverAddressText.TabIndex = 5;
            this._serverAddressText.EditorButtonClick += new Infragistics.Win.UltraWinEditors.EditorButtonEventHandler(this._serverAddressText_EditorButtonClick);
            // 
            // _projectLanguage
            // 
            this._projectLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._projectLanguage.FormattingEnabled = true;
            this._projectLanguage.Items.AddRange(new object[] {
            "C#",
            "Visual Basic .NET"});
            this._projectLanguage.Location = new System.Drawing.Point(127, 85);
            this._projectLanguage.Name = "_projectLanguage";
            this._projectLanguage.Size = new System.Drawing.Size(121, 23);
            this._projectLanguage.TabIndex = 3;
            // 
            // shadowLabel9
            // 
            this.shadowLabel9.AutoSize = true;
            this.shadowLabel9.Cursor = System.Windows.Forms.Cursors.Default;
            this.shadowLabel9.Location = new System.Drawing.Point(25, 87);
            this.shadowLabel9.Name = "shadowLabel9";
            this.shadowLabel9.Size = new System.Drawing.Size(94, 16);
            this.shadowLabel9.TabIndex = 2;
            this.shadowLabel9.Text = "Project Language";
            this.shadowLabel9.Url = null;
            // 
            // _serverAddressLabel
            // 
            this._serverAddressLabel.AutoSize = true;
            this._serverAddressLabel.Cursor = System.Windows.Forms.Cursors.Default;
            this._serverAddressLabel.Location = new System.Drawing.Point(25, 122);
            this._serverAddressLabel.Name = "_serverAddressLabel";
            this._serverAddressLabel.Size = new System.Drawing.Size(132, 16);
            this._serverAddressLabel.TabIndex = 4;
            this._serverAddressLabel.Text = "License server addresses";
            this._serverAddressLabel.Url = null;
            // 
            // _outFolderLabel
            // 
            this._outFolderLabel.AutoSize = true;
            this._outFolderLabel.Cursor = System.Windows.Forms.Cursors.Default;
            this._outFolderLabel.Location = new System.Drawing.Point(25, 35);
            this._outFolderLabel.Name = "_outFolderLabel";
            this._outFolderLabel.Size = new System.Drawing.Size(77, 16);
            this._outFolderLabel.TabIndex = 0;
            this._outFolderLabel.Text = "Output Folder";
            this._outFolderLabel.Url = null;
            // 
            // _ok
            // 
            this._ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._ok.Location = new System.Drawing.Point(479, 7);
            this._ok.Name = "_ok";
            this._ok.Size = new System.Drawing.Size(100, 25);
            this._ok.TabIndex = 0;
            this._ok.Text = "O&K";
            this._ok.UseVisualStyleBackColor = true;
            this._ok.Click += new System.EventHandler(this._ok_Click);
            // 
            // _cancel
            // 
            this._cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._cancel.CausesValidation = false;
            this._cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancel.Location = new System.Drawing.Point(585, 7);
            this._cancel.Name = "_cancel";
            this._cancel.Size = new System.Drawing.Size(100, 25);
            this._cancel.TabIndex = 1;
            this._cancel.Text = "&Cancel";
            this._cancel.UseVisualStyleBackColor = true;
            // 
            // _summaryNotice
            // 
            this._summaryNotice.BackColor = System.Drawing.Color.Transparent;
            this._summaryNotice.Cursor = System.Windows.Forms.Cursors.Default;
            this._summaryNotice.Location = new System.Drawing.Point(21, 19);
            this._summaryNotice.Name = "_summaryNotice";
            this._summaryNotice.Size = new System.Drawing.Size(193, 119);
            this._summaryNotice.TabIndex = 5;
            this._summaryNotice.Text = resources.GetString("_summaryNotice.Text");
            this._summaryNotice.Url = null;
            // 
            // skinnedPanel1
            // 
            this.skinnedPanel1.BackColor = System.Drawing.Color.Transparent;
            this.skinnedPanel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.skinnedPanel1.Controls.Add(this._websiteText);
            this.skinnedPanel1.Controls.Add(this._websiteLabel);
            this.skinnedPanel1.Controls.Add(this._phoneText);
            this.skinnedPanel1.Controls.Add(this._phoneLabel);
            this.skinnedPanel1.Controls.Add(this._emailText);
            this.skinnedPanel1.Controls.Add(this._emailLabel);
            this.skinnedPanel1.Controls.Add(this._companyNameText);
            this.skinnedPanel1.Controls.Add(this._companyNameLabel);
            this.skinnedPanel1.Controls.Add(this._productNameText);
            this.skinnedPanel1.Controls.Add(this._productNameLabel);
            this.skinnedPanel1.Location = new System.Drawing.Point(12, 208);
            this.skinnedPanel1.Name = "skinnedPanel1";
            this.skinnedPanel1.Size = new System.Drawing.Size(667, 145);
            this.skinnedPanel1.TabIndex = 1;
            this.skinnedPanel1.Text = "Support Info";
            // 
            // _websiteText
            // 
            this._websiteText.Location = new System.Drawing.Point(398, 97);
            this._websiteText.Name = "_websiteText";
            this._websiteText.Size = new System.Drawing.Size(247, 25);
            this._websiteText.TabIndex = 9;
            // 
            // _websiteLabel
            // 
            this._websiteLabel.AutoSize = true;
            this._websiteLabel.Cursor = System.Windows.Forms.Cursors.Default;
            this._websiteLabel.Location = new System.Drawing.Point(301, 101);
            this._websiteLabel.Name = "_websiteLabel";
            this._websiteLabel.Size = new System.Drawing.Size(91, 16);
            this._websiteLabel.TabIndex = 8;
            this._websiteLabel.Text = "Support Website";
            this._websiteLabel.Url = null;
            // 
            // _phoneText
            // 
            this._phoneText.Location = new System.Drawing.Point(398, 66);
            this._phoneText.Name = "_phoneText";
            this._phoneText.Size = new System.Drawing.Size(247, 25);
            this._phoneText.TabIndex = 7;
            // 
            // _phoneLabel
            // 
            this._phoneLabel.AutoSize = true;
            this._phoneLabel.Cursor = System.Windows.Forms.Cursors.Default;
            this._phoneLabel.Location = new System.Drawing.Point(301, 70);
            this._phoneLabel.Name = "_phoneLabel";
            this._phoneLabel.Size = new System.Drawing.Size(82, 16);
            this._phoneLabel.TabIndex = 6;
            this._phoneLabel.Text = "Support Phone";
            this._phoneLabel.Url = null;
            // 
            // _emailText
            // 
            this._emailText.Location = new System.Drawing.Point(398, 35);
            this._emailText.Name = "_emailText";
            this._emailText.Size = new System.Drawing.Size(247, 25);
            this._emailText.TabIndex = 5;
            // 
            // _emailLabel
            // 
            this._emailLabel.AutoSize = true;
            this._emailLabel.Cursor = System.Windows.Forms.Cursors.Default;
            this._emailLabel.Location = new System.Drawing.Point(301, 39);
            this._emailLabel.Name = "_emailLabel";
            this._emailLabel.Size = new System.Drawing.Size(77, 16);
            this._emailLabel.TabIndex = 4;
            this._emailLabel.Text = "Support Email";
            this._emailLabel.Url = null;
            // 
            // _companyNameText
            // 
            this._companyNameText.Location = new System.Drawing.Point(121, 66);
            this._companyNameText.Name = "_companyNameText";
            this._companyNameText.Size = new System.Drawing.Size(157, 25);
            this._companyNameText.TabIndex = 3;
            // 
            // _companyNameLabel
            // 
            this._companyNameLabel.AutoSize = true;
            this._companyNameLabel.Cursor = System.Windows.Forms.Cursors.Default;
            this._companyNameLabel.Location = new System.Drawing.Point(25, 69);
            this._companyNameLabel.Name = "_companyNameLabel";
            this._companyNameLabel.Size = new System.Drawing.Size(88, 16);
            this._companyNameLabel.TabIndex = 2;
            this._companyNameLabel.Text = "Company Name";
            this._companyNameLabel.Url = null;
            // 
            // _productNameText
            // 
            this._productNameText.Location = new System.Drawing.Point(121, 35);
            this._productNameText.Name = "_productNameText";
            this._productNameText.Size = new System.Drawing.Size(157, 25);
            this._productNameText.TabIndex = 1;
            // 
            // _productNameLabel
            // 
            this._productNameLabel.AutoSize = true;
            this._productNameLabel.Cursor = System.Windows.Forms.Cursors.Default;
            this._productNameLabel.Location = new System.Drawing.Point(25, 38);
            this._productNameLabel.Name = "_productNameLabel";
            this._productNameLabel.Size = new System.Drawing.Size(79, 16);
            this._productNameLabel.TabIndex = 0;
            this._productNameLabel.Text = "Product Name";
            this._productNameLabel.Url = null;
            // 
            // CreateNetworkMonitorForm
            // 
            this.AcceptButton = this._ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.CancelButton = this._cancel;
            this.ClientSize = new System.Drawing.Size(696, 459);
            this.Name = "CreateNetworkMonitorForm";
            this.SubTitle = "Create a new Network License Monitor project";
            this.Text = "Create Network License Monitor";
            this.Title = "Create Network License Monitor";
            this.Footer.ResumeLayout(false);
            this.Body.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).EndInit();
            this._keysGroup.ResumeLayout(false);
            this._keysGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._outFolderText)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._serverAddressText)).EndInit();
            this.skinnedPanel1.ResumeLayout(false);
            this.skinnedPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._websiteText)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._phoneText)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._emailText)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._companyNameText)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._productNameText)).EndInit();
            this.ResumeLayout(false);

		}

		#endregion
        private Elrora.Shared.SkinnedPanel _keysGroup;
        private Elrora.Shared.SkinnedButton _cancel;
        private Elrora.Shared.SkinnedButton _ok;
        private Elrora.Shared.ShadowLabel _outFolderLabel;
        private Elrora.Shared.ShadowLabel _summaryNotice;
        private Elrora.Shared.SkinnedPanel skinnedPanel1;
        private Elrora.Shared.ShadowLabel _productNameLabel;
        private Elrora.Shared.ShadowLabel _serverAddressLabel;
        private System.Windows.Forms.ComboBox _projectLanguage;
        private Elrora.Shared.ShadowLabel shadowLabel9;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _websiteText;
        private Elrora.Shared.ShadowLabel _websiteLabel;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _phoneText;
        private Elrora.Shared.ShadowLabel _phoneLabel;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _emailText;
        private Elrora.Shared.ShadowLabel _emailLabel;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _companyNameText;
        private Elrora.Shared.ShadowLabel _companyNameLabel;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _productNameText;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _outFolderText;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _serverAddressText;
	}
}
