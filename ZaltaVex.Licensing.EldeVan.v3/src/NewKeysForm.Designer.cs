namespace ZaltaVex.Licensing.EldeVan.v3
{
	partial class NewKeysForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo1 = new Elrora.Shared.PowerTip.PowerTipInfo();
			Elrora.Shared.PowerTip.PowerTipInfo powerTipInfo2 = new Elrora.Shared.PowerTip.PowerTipInfo();
			this._name = new System.Windows.Forms.TextBox();
			this._keySize = new System.Windows.Forms.ComboBox();
			this._keysGroup = new Elrora.Shared.SkinnedPanel();
			this._keySizeLabel = new Elrora.Shared.ShadowLabel();
			this._nameLabel = new Elrora.Shared.ShadowLabel();
			this._ok = new Elrora.Shared.SkinnedButton();
			this._cancel = new Elrora.Shared.SkinnedButton();
			this.Footer.SuspendLayout();
			this.Body.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.InfoTip)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).BeginInit();
			this._keysGroup.SuspendLayout();
			this.SuspendLayout();
			// 
			// Footer
			// 
			this.Footer.Controls.Add(this._cancel);
			this.Footer.Controls.Add(this._ok);
			this.Footer.Location = new System.Drawing.Point(0, 214);
			this.Footer.Size = new System.Drawing.Size(377, 37);
			this.Footer.TabIndex = 1;
			// 
			// Body
			// 
			this.Body.Controls.Add(this._keysGroup);
			this.Body.Location = new System.Drawing.Point(0, 53);
			this.Body.Size = new System.Drawing.Size(377, 160);
			this.Body.TabIndex = 0;
			// 
			// _name
			// 
			this._name.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this._name.Location = new System.Drawing.Point(24, 54);
			this._name.Name = "_name";
			powerTipInfo1.Control = this._name;
			powerTipInfo1.Tip = "Friendly name of the keys. This is the name you will be presented with when selecting keys to sign licenses. The value has no meaning to the validationg process.";
			this.InfoTip.SetPowerTip(this._name, powerTipInfo1);
			this._name.Size = new System.Drawing.Size(313, 23);
			this._name.TabIndex = 1;
			// 
			// _keySize
			// 
			this._keySize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._keySize.FormattingEnabled = true;
			this._keySize.Location = new System.Drawing.Point(77, 85);
			this._keySize.Name = "_keySize";
			powerTipInfo2.Control = this._keySize;
			powerTipInfo2.Tip = "Size of the keys in bits. Larger keys are more secure but take longer to validate.";
			this.InfoTip.SetPowerTip(this._keySize, powerTipInfo2);
			this._keySize.Size = new System.Drawing.Size(77, 23);
			this._keySize.TabIndex = 2;
			// 
			// _keysGroup
			// 
			this._keysGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this._keysGroup.BackColor = System.Drawing.Color.Transparent;
			this._keysGroup.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this._keysGroup.Controls.Add(this._keySize);
			this._keysGroup.Controls.Add(this._name);
			this._keysGroup.Controls.Add(this._keySizeLabel);
			this._keysGroup.Controls.Add(this._nameLabel);
			this._keysGroup.Location = new System.Drawing.Point(12, 6);
			this._keysGroup.Name = "_keysGroup";
			this._keysGroup.Size = new System.Drawing.Size(359, 147);
			this._keysGroup.TabIndex = 4;
			this._keysGroup.Text = "Key Properties";
			// 
			// _keySizeLabel
			// 
			this._keySizeLabel.AutoSize = true;
			this._keySizeLabel.Cursor = System.Windows.Forms.Cursors.Default;
			this._keySizeLabel.Location = new System.Drawing.Point(25, 88);
			this._keySizeLabel.Name = "_keySizeLabel";
			this._keySizeLabel.Size = new System.Drawing.Size(46, 16);
			this._keySizeLabel.TabIndex = 0;
			this._keySizeLabel.Text = "Key Size";
			this._keySizeLabel.Url = null;
			// 
			// _nameLabel
			// 
			this._nameLabel.AutoSize = true;
			this._nameLabel.Cursor = System.Windows.Forms.Cursors.Default;
			this._nameLabel.Location = new System.Drawing.Point(25, 35);
			this._nameLabel.Name = "_nameLabel";
			this._nameLabel.Size = new System.Drawing.Size(79, 16);
			this._nameLabel.TabIndex = 0;
			this._nameLabel.Text = "Product Name";
			this._nameLabel.Url = null;
			// 
			// _ok
			// 
			this._ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._ok.Location = new System.Drawing.Point(160, 7);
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
			this._cancel.Location = new System.Drawing.Point(266, 7);
			this._cancel.Name = "_cancel";
			this._cancel.Size = new System.Drawing.Size(100, 25);
			this._cancel.TabIndex = 1;
			this._cancel.Text = "&Cancel";
			this._cancel.UseVisualStyleBackColor = true;
			// 
			// NewKeysForm
			// 
			this.AcceptButton = this._ok;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.CancelButton = this._cancel;
			this.ClientSize = new System.Drawing.Size(377, 251);
			this.Name = "NewKeysForm";
			this.SubTitle = "Create new keys for signing licenses";
			this.Text = "Create Keys";
			this.Title = "Create Keys";
			this.Footer.ResumeLayout(false);
			this.Body.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.InfoTip)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).EndInit();
			this._keysGroup.ResumeLayout(false);
			this._keysGroup.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private Elrora.Shared.SkinnedPanel _keysGroup;
		private Elrora.Shared.SkinnedButton _cancel;
		private Elrora.Shared.SkinnedButton _ok;
		private System.Windows.Forms.ComboBox _keySize;
		private System.Windows.Forms.TextBox _name;
		private Elrora.Shared.ShadowLabel _keySizeLabel;
		private Elrora.Shared.ShadowLabel _nameLabel;

	}
}
