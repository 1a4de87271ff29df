/*
 * Lists every document type with ShowInOpenFileSave set in a grid, and when New is clicked or a
 * cell is double-clicked, stores the chosen type in DocumentType and closes with OK. Grid rows
 * hold wrapper objects from the collection mapper, so each handler calls GetRealObject to get back
 * the underlying DocumentType.
 */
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
		public NewDocumentForm()
		{
			//
			// Required for Windows Form Designer support
			//
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.Font = SystemFonts.MessageBoxFont;
			InitializeComponent();

			_newDocumentCollection.BeginUpdate();
			foreach(DocumentType type in DomApplication.DocumentTypes)
			{
				if(type.ShowInOpenFileSave)
					_newDocumentCollection.Add(type);
			}
			_newDocumentCollection.EndUpdate();
		}
		
		#region " Properties "
		private DocumentType _documentType;
		public DocumentType DocumentType
		{
			get{return _documentType;}
			set{_documentType = value;}
		}
		#endregion
	
		#region " Events "
	
		private void _new_Click(object sender, System.EventArgs e)
		{
			// With no selected row, the error is shown against the grid and the dialog stays open,
			// so DocumentType keeps its previous value.
			if(_newDocumentList.SelectedRow == null)
			{
				ShowError(_newDocumentList, "Please select the document type to create.");
				return;
			}

			// Setting DialogResult on a modal form closes it, so the caller reads DocumentType
			// only after an OK result.
			_documentType = _newDocumentCollection.GetRealObject(_newDocumentList.SelectedRow.ListObject) as DocumentType;
			DialogResult = DialogResult.OK;
		}

		private void _newDocumentList_DoubleClickCell(object sender, Infragistics.Win.UltraWinGrid.DoubleClickCellEventArgs e)
		{
			// A double-click goes through the same path as the New button, including the
			// no-selection check.
			this._new_Click(this._new, e);
		}

		private void _newDocumentList_InitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
		{
			e.Layout.Bands[0].Columns[0].Header.Caption = "Document Type";
			e.Layout.AutoFitStyle = AutoFitStyle.ExtendLastColumn;
			// The returned column is made read-only and given a default image, while InitializeRow
			// sets a per-type image on cell 0 of each row.
			UltraGridColumn col = ZaltaVex.AppDom.v3.Toolbox.AddDeleteColumn(e.Layout, true, "Icon", 0);
			col.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.Default;
			col.CellActivation = Activation.NoEdit;
			col.CellAppearance.Image = Icons.GetIconAt(CommonIconIndex.Combine);
		}

		private void _newDocumentList_InitializeRow(object sender, Infragistics.Win.UltraWinGrid.InitializeRowEventArgs e)
		{
			DocumentType type = this._newDocumentCollection.GetRealObject(e.Row.ListObject) as DocumentType;
			e.Row.Cells[0].Appearance.Image = type.Icon.Value;
		}
		#endregion
	}
}
