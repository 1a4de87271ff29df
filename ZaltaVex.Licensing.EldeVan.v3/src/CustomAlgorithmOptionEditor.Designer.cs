namespace ZaltaVex.Licensing.EldeVan.v3
{
	partial class CustomAlgorithmOptionEditor
	{
		private System.ComponentModel.IContainer components;
		private ZaltaVex.AppDom.v3.Grid _customLimitList;
		private Elrora.Shared.SkinnedButton _add;
		private Elrora.Shared.CollectionMapper _customAlgorithmCollection;
		private Elrora.Shared.SkinnedButton _remove;

		#region Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("_customLimitCollection", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Algorithm");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Type");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Assembly");
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Elrora.Shared.CollectionMapper.MappedProperty mappedProperty1 = new Elrora.Shared.CollectionMapper.MappedProperty();
            Elrora.Shared.CollectionMapper.MappedProperty mappedProperty2 = new Elrora.Shared.CollectionMapper.MappedProperty();
            Elrora.Shared.CollectionMapper.MappedProperty mappedProperty3 = new Elrora.Shared.CollectionMapper.MappedProperty();
            this._customLimitList = new ZaltaVex.AppDom.v3.Grid();
            this._customAlgorithmCollection = new Elrora.Shared.CollectionMapper();
            this._add = new Elrora.Shared.SkinnedButton();
            this._remove = new Elrora.Shared.SkinnedButton();
            ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._customLimitList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._customAlgorithmCollection)).BeginInit();
            this.SuspendLayout();
            // 
            // _customLimitList
            // 
            this._customLimitList.DataSource = this._customAlgorithmCollection;
            ultraGridColumn1.Header.VisiblePosition = 0;
            ultraGridColumn1.Width = 174;
            ultraGridColumn2.Header.VisiblePosition = 1;
            ultraGridColumn2.Width = 277;
            ultraGridColumn3.Header.VisiblePosition = 2;
            ultraGridColumn3.Width = 542;
            ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1,
            ultraGridColumn2,
            ultraGridColumn3});
            this._customLimitList.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            this._customLimitList.DisplayLayout.Override.ActiveCellAppearance = appearance1;
            appearance2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
            appearance2.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
            appearance2.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
            this._customLimitList.DisplayLayout.Override.ActiveRowAppearance = appearance2;
            appearance3.BackColor = System.Drawing.SystemColors.Window;
            this._customLimitList.DisplayLayout.Override.SelectedCellAppearance = appearance3;
            appearance4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(10)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
            appearance4.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
            appearance4.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
            this._customLimitList.DisplayLayout.Override.SelectedRowAppearance = appearance4;
            this._customLimitList.F2ToEdit = true;
            this._customLimitList.Location = new System.Drawing.Point(0, 0);
            this._customLimitList.Name = "_customLimitList";
            this._customLimitList.Size = new System.Drawing.Size(438, 269);
            this._customLimitList.TabIndex = 0;
            this._customLimitList.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._customLimitList_InitializeLayout);
            // 
            // _customAlgorithmCollection
            // 
            this._customAlgorithmCollection.AllowNew = false;
            this._customAlgorithmCollection.AllowRemove = false;
            this._customAlgorithmCollection.CollectionType = typeof(Settings.EldeVan.CustomAlgorithm);
            this._customAlgorithmCollection.Name = "_customLimitCollection";
            mappedProperty1.SourceProperty = "Algorithm";
            mappedProperty2.SourceProperty = "Type";
            mappedProperty3.SourceProperty = "Assembly";
            this._customAlgorithmCollection.Properties.AddRange(new Elrora.Shared.CollectionMapper.MappedProperty[] {
            mappedProperty1,
            mappedProperty2,
            mappedProperty3});
            this._customAlgorithmCollection.WrapperType = typeof(Elrora.Shared.GenericDataChangeWrapper);
            // 
            // _add
            // 
            this._add.Location = new System.Drawing.Point(0, 275);
            this._add.Name = "_add";
            this._add.Size = new System.Drawing.Size(80, 25);
            this._add.TabIndex = 1;
            this._add.Text = "Add...";
            this._add.UseVisualStyleBackColor = true;
            this._add.Click += new System.EventHandler(this._add_Click);
            // 
            // _remove
            // 
            this._remove.Location = new System.Drawing.Point(86, 275);
            this._remove.Name = "_remove";
            this._remove.Size = new System.Drawing.Size(80, 25);
            this._remove.TabIndex = 1;
            this._remove.Text = "Remove";
            this._remove.UseVisualStyleBackColor = true;
            this._remove.Click += new System.EventHandler(this._remove_Click);
            // 
            // CustomAlgorithmOptionEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.Controls.Add(this._remove);
            this.Controls.Add(this._add);
            this.Controls.Add(this._customLimitList);
            this.Name = "CustomAlgorithmOptionEditor";
            ((System.ComponentModel.ISupportInitialize)(this.InfoTip)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._customLimitList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._customAlgorithmCollection)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
	}
}
