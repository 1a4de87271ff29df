using System;
using System.Drawing;
using System.Windows.Forms;
using ZaltaVex.AppDom.v3;
using Elrora.Shared;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinStatusBar;

namespace ZaltaVex.Manager
{
	public partial class NewDocumentForm : ZaltaVex.AppDom.v3.BaseDialog
	{
		private System.ComponentModel.IContainer components;
		private SkinnedButton _cancel;
		private SkinnedButton _new;
		private Grid _newDocumentList;
		private CollectionMapper _newDocumentCollection;

		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
				components.Dispose();
			base.Dispose(disposing);
		}
		
		private void InitializeComponent()
		{
			Infragistics.Win.UltraWinGrid.UltraGridBand _newDocumentCollection_DisplayLayout_Band0 = new Infragistics.Win.UltraWinGrid.UltraGridBand("_newDocumentCollection", -1);
			Infragistics.Win.UltraWinGrid.UltraGridColumn _newDocumentCollection_DisplayLayout_Band0_Column0 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("NewFileName");
			Infragistics.Win.UltraWinGrid.UltraGridColumn _newDocumentCollection_DisplayLayout_Band0_Column1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Description");
			Infragistics.Win.Appearance _newDocumentList_DisplayLayout_Override_SelectedCellAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance _newDocumentList_DisplayLayout_Override_SelectedRowAppearance = new Infragistics.Win.Appearance();
			Elrora.Shared.CollectionMapper.MappedProperty _newDocumentCollection_Property4 = new Elrora.Shared.CollectionMapper.MappedProperty();
			Elrora.Shared.CollectionMapper.MappedProperty _newDocumentCollection_Property5 = new Elrora.Shared.CollectionMapper.MappedProperty();
			this._cancel = new Elrora.Shared.SkinnedButton();
			this._new = new Elrora.Shared.SkinnedButton();
			this._newDocumentList = new ZaltaVex.AppDom.v3.Grid();
			this._newDocumentCollection = new Elrora.Shared.CollectionMapper();
			this.Footer.SuspendLayout();
			this.Body.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.InfoTip)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._newDocumentList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._newDocumentCollection)).BeginInit();
			this.SuspendLayout();
			// 
			// Footer
			// 
			this.Footer.Controls.Add(this._new);
			this.Footer.Controls.Add(this._cancel);
			this.Footer.Location = new System.Drawing.Point(0, 311);
			this.Footer.Size = new System.Drawing.Size(533, 37);
			// 
			// Body
			// 
			this.Body.Controls.Add(this._newDocumentList);
			this.Body.Location = new System.Drawing.Point(0, 53);
			this.Body.Size = new System.Drawing.Size(533, 257);
			// 
			// _cancel
			// 
			this._cancel.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this._cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancel.Location = new System.Drawing.Point(446, 6);
			this._cancel.Name = "_cancel";
			this._cancel.Size = new System.Drawing.Size(80, 25);
			this._cancel.TabIndex = 2;
			this._cancel.Text = "&Cancel";
			this._cancel.UseVisualStyleBackColor = true;
			// 
			// _new
			// 
			this._new.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this._new.Location = new System.Drawing.Point(360, 6);
			this._new.Name = "_new";
			this._new.Size = new System.Drawing.Size(80, 25);
			this._new.TabIndex = 2;
			this._new.Text = "&New";
			this._new.UseVisualStyleBackColor = true;
			this._new.Click += new System.EventHandler(this._new_Click);
			// 
			// _newDocumentList
			// 
			this._newDocumentList.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this._newDocumentList.DataSource = this._newDocumentCollection;
			_newDocumentCollection_DisplayLayout_Band0_Column0.Header.VisiblePosition = 0;
			_newDocumentCollection_DisplayLayout_Band0_Column1.Header.VisiblePosition = 1;
			_newDocumentCollection_DisplayLayout_Band0_Column1.Width = 692;
			_newDocumentCollection_DisplayLayout_Band0.Columns.AddRange(new Infragistics.Win.UltraWinGrid.UltraGridColumn[] {_newDocumentCollection_DisplayLayout_Band0_Column0, _newDocumentCollection_DisplayLayout_Band0_Column1});
			this._newDocumentList.DisplayLayout.BandsSerializer.Add(_newDocumentCollection_DisplayLayout_Band0);
			_newDocumentList_DisplayLayout_Override_SelectedCellAppearance.BackColor = System.Drawing.SystemColors.Window;
			this._newDocumentList.DisplayLayout.Override.SelectedCellAppearance = _newDocumentList_DisplayLayout_Override_SelectedCellAppearance;
			_newDocumentList_DisplayLayout_Override_SelectedRowAppearance.BackColor = System.Drawing.Color.FromArgb(((System.Int32)(((System.Byte)(10)))), ((System.Int32)(((System.Byte)(170)))), ((System.Int32)(((System.Byte)(170)))), ((System.Int32)(((System.Byte)(170)))));
			_newDocumentList_DisplayLayout_Override_SelectedRowAppearance.BackColor2 = System.Drawing.Color.FromArgb(((System.Int32)(((System.Byte)(48)))), ((System.Int32)(((System.Byte)(170)))), ((System.Int32)(((System.Byte)(170)))), ((System.Int32)(((System.Byte)(170)))));
			_newDocumentList_DisplayLayout_Override_SelectedRowAppearance.BorderColor = System.Drawing.Color.FromArgb(((System.Int32)(((System.Byte)(80)))), ((System.Int32)(((System.Byte)(170)))), ((System.Int32)(((System.Byte)(170)))), ((System.Int32)(((System.Byte)(170)))));
			this._newDocumentList.DisplayLayout.Override.SelectedRowAppearance = _newDocumentList_DisplayLayout_Override_SelectedRowAppearance;
			this._newDocumentList.ListMode = true;
			this._newDocumentList.Location = new System.Drawing.Point(3, 6);
			this._newDocumentList.Name = "_newDocumentList";
			this._newDocumentList.Size = new System.Drawing.Size(527, 248);
			this._newDocumentList.TabIndex = 0;
			this._newDocumentList.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this._newDocumentList_InitializeRow);
			this._newDocumentList.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._newDocumentList_InitializeLayout);
			this._newDocumentList.DoubleClickCell += new Infragistics.Win.UltraWinGrid.DoubleClickCellEventHandler(this._newDocumentList_DoubleClickCell);
			// 
			// _newDocumentCollection
			// 
			this._newDocumentCollection.CollectionType = typeof(ZaltaVex.AppDom.v3.DocumentType);
			this._newDocumentCollection.Name = "_newDocumentCollection";
			_newDocumentCollection_Property4.SourceProperty = "NewFileName";
			_newDocumentCollection_Property5.SourceProperty = "Description";
			this._newDocumentCollection.Properties.AddRange(new Elrora.Shared.CollectionMapper.MappedProperty[] {_newDocumentCollection_Property4, _newDocumentCollection_Property5});
			this._newDocumentCollection.WrapperType = typeof(Elrora.Shared.GenericDataChangeWrapper);
			// 
			// NewDocumentForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.CancelButton = this._cancel;
			this.ClientSize = new System.Drawing.Size(533, 348);
			this.MinimumSize = new System.Drawing.Size(300, 224);
			this.Name = "NewDocumentForm";
			this.SubTitle = "Select the new file type to create from the list";
			this.Text = "New";
			this.Title = "New File";
			this.Footer.ResumeLayout(false);
			this.Body.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.InfoTip)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorTips)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._newDocumentList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._newDocumentCollection)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
