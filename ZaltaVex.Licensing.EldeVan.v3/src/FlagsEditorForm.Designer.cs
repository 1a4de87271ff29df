namespace ZaltaVex.Licensing.EldeVan.v3
{
	partial class FlagsEditorForm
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
			Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("_flagMapper", -1);
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Flag");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Name");
			Elrora.Shared.CollectionMapper.MappedProperty mappedProperty1 = new Elrora.Shared.CollectionMapper.MappedProperty();
			Elrora.Shared.CollectionMapper.MappedProperty mappedProperty2 = new Elrora.Shared.CollectionMapper.MappedProperty();
			this._cancel = new Elrora.Shared.SkinnedButton();
			this._ok = new Elrora.Shared.SkinnedButton();
			this.skinnedPanel1 = new Elrora.Shared.SkinnedPanel();
			this._flagList = new ZaltaVex.AppDom.v3.Grid();
			this._flagMapper = new Elrora.Shared.CollectionMapper();
			this.shadowLabel1 = new Elrora.Shared.ShadowLabel();
			this._default = new Elrora.Shared.SkinnedButton();
			this.Footer.SuspendLayout();
			this.Body.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.InfoTip)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).BeginInit();
			this.skinnedPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._flagList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._flagMapper)).BeginInit();
			this.SuspendLayout();
			// 
			// Footer
			// 
			this.Footer.Controls.Add(this._ok);
			this.Footer.Controls.Add(this._cancel);
			this.Footer.Location = new System.Drawing.Point(0, 272);
			this.Footer.Size = new System.Drawing.Size(439, 37);
			this.Footer.Controls.SetChildIndex(this._cancel, 0);
			this.Footer.Controls.SetChildIndex(this._ok, 0);
			// 
			// Body
			// 
			this.Body.Controls.Add(this._default);
			this.Body.Controls.Add(this.shadowLabel1);
			this.Body.Controls.Add(this.skinnedPanel1);
			this.Body.RenderGlass = true;
			this.Body.Size = new System.Drawing.Size(439, 270);
			// 
			// _cancel
			// 
			this._cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancel.Location = new System.Drawing.Point(332, 6);
			this._cancel.Name = "_cancel";
			this._cancel.Size = new System.Drawing.Size(100, 25);
			this._cancel.TabIndex = 0;
			this._cancel.Text = "&Cancel";
			this._cancel.UseVisualStyleBackColor = true;
			// 
			// _ok
			// 
			this._ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._ok.Location = new System.Drawing.Point(226, 6);
			this._ok.Name = "_ok";
			this._ok.Size = new System.Drawing.Size(100, 25);
			this._ok.TabIndex = 0;
			this._ok.Text = "O&K";
			this._ok.UseVisualStyleBackColor = true;
			this._ok.Click += new System.EventHandler(this._ok_Click);
			// 
			// skinnedPanel1
			// 
			this.skinnedPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.skinnedPanel1.BackColor = System.Drawing.Color.Transparent;
			this.skinnedPanel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.skinnedPanel1.Controls.Add(this._flagList);
			this.skinnedPanel1.Location = new System.Drawing.Point(142, 9);
			this.skinnedPanel1.Name = "skinnedPanel1";
			this.skinnedPanel1.Size = new System.Drawing.Size(292, 257);
			this.skinnedPanel1.TabIndex = 0;
			// 
			// _flagList
			// 
			this._flagList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this._flagList.DataSource = this._flagMapper;
			ultraGridColumn1.Header.VisiblePosition = 0;
			ultraGridColumn2.Header.VisiblePosition = 1;
			ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1,
            ultraGridColumn2});
			this._flagList.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
			this._flagList.Location = new System.Drawing.Point(17, 19);
			this._flagList.Name = "_flagList";
			this._flagList.Size = new System.Drawing.Size(256, 214);
			this._flagList.TabIndex = 0;
			this._flagList.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._flagList_InitializeLayout);
			// 
			// _flagMapper
			// 
			this._flagMapper.Name = "_flagMapper";
			mappedProperty1.Name = "Flag";
			mappedProperty1.VirtualType = "System.Int32";
			mappedProperty2.Name = "Name";
			mappedProperty2.VirtualType = "System.String";
			this._flagMapper.Properties.AddRange(new Elrora.Shared.CollectionMapper.MappedProperty[] {
            mappedProperty1,
            mappedProperty2});
			// 
			// shadowLabel1
			// 
			this.shadowLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)));
			this.shadowLabel1.BackColor = System.Drawing.Color.Transparent;
			this.shadowLabel1.Cursor = System.Windows.Forms.Cursors.Default;
			this.shadowLabel1.Location = new System.Drawing.Point(13, 9);
			this.shadowLabel1.Name = "shadowLabel1";
			this.shadowLabel1.Size = new System.Drawing.Size(122, 253);
			this.shadowLabel1.TabIndex = 1;
			this.shadowLabel1.Text = "Serial numbers can have up to 8 true/false values embedded in them. You can name " +
    "these flags for easy use within code.";
			this.shadowLabel1.Url = null;
			// 
			// _default
			// 
			this._default.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._default.Location = new System.Drawing.Point(36, 231);
			this._default.Name = "_default";
			this._default.Size = new System.Drawing.Size(100, 25);
			this._default.TabIndex = 0;
			this._default.Text = "&Default";
			this._default.UseVisualStyleBackColor = true;
			this._default.Click += new System.EventHandler(this._default_Click);
			// 
			// FlagsEditorForm
			// 
			this.AcceptButton = this._ok;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.CancelButton = this._cancel;
			this.ClientSize = new System.Drawing.Size(439, 309);
			this.Name = "FlagsEditorForm";
			this.Text = "Serial Number Flags Editor";
			this.Footer.ResumeLayout(false);
			this.Body.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.InfoTip)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).EndInit();
			this.skinnedPanel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._flagList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._flagMapper)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private Elrora.Shared.SkinnedButton _ok;
		private ZaltaVex.AppDom.v3.Grid _flagList;
		private ZaltaVex.Licensing.v3.SecureLicense _license;
		private Elrora.Shared.CollectionMapper _flagMapper;
		private Elrora.Shared.SkinnedPanel skinnedPanel1;
		private Elrora.Shared.ShadowLabel shadowLabel1;
		private Elrora.Shared.SkinnedButton _default;
		private Elrora.Shared.SkinnedButton _cancel;

	}
}
