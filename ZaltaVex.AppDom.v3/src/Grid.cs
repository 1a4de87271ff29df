using System;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace ZaltaVex.AppDom.v3
{
	/// <summary>
	/// An <see cref="UltraGrid"/> with the AppDom defaults. In list mode rows are picked whole and
	/// not edited; with AutoDelete a delete button column removes rows; NewPrompt is the text of
	/// the row that adds new items.
	/// </summary>
	public class Grid : UltraGrid
	{
		bool _listMode;
		bool _autoDelete;
		bool _autoReinitializeRow;
		bool _f2ToEdit;
		string _newPrompt;

		public Grid()
		{
			// Applied first, so the settings the designer code makes afterwards win.
			Toolbox.ApplyDefaultSettings(this);
			ClickCellButton += new CellEventHandler(Grid_ClickCellButton);
		}

		public bool ListMode
		{
			get {return _listMode;}
			set {_listMode = value;}
		}

		public bool AutoDelete
		{
			get {return _autoDelete;}
			set {_autoDelete = value;}
		}

		/// <summary>
		/// True to initialize a row again after each of its cells changes.
		/// </summary>
		public bool AutoReinitializeRow
		{
			get {return _autoReinitializeRow;}
			set {_autoReinitializeRow = value;}
		}

		/// <summary>
		/// True to start editing the active cell with F2.
		/// </summary>
		public bool F2ToEdit
		{
			get {return _f2ToEdit;}
			set {_f2ToEdit = value;}
		}

		protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
		{
			if (_f2ToEdit && keyData == System.Windows.Forms.Keys.F2 && ActiveCell != null && PerformAction(UltraGridAction.EnterEditMode))
				return true;
			return base.ProcessCmdKey(ref msg, keyData);
		}

		public string NewPrompt
		{
			get {return _newPrompt;}
			set {_newPrompt = value;}
		}

		/// <summary>
		/// The selected row, or the active row when none is selected.
		/// </summary>
		public UltraGridRow SelectedRow
		{
			get
			{
				foreach (UltraGridRow row in Selected.Rows)
					return row;
				return ActiveRow;
			}
		}

		/// <summary>
		/// Activates the cell and shows the error beside it.
		/// </summary>
		public void ShowCellError(UltraGridCell cell, string message)
		{
			if (cell == null)
				return;
			cell.Activate();
			if (_errorTip == null)
				_errorTip = new System.Windows.Forms.ToolTip();
			_errorTip.Show(message, this, 0, 0, 5000);
		}

		System.Windows.Forms.ToolTip _errorTip;

		protected override void Dispose(bool disposing)
		{
			if (disposing && _errorTip != null)
				_errorTip.Dispose();
			base.Dispose(disposing);
		}

		protected override void OnInitializeLayout(InitializeLayoutEventArgs e)
		{
			if (_listMode)
			{
				e.Layout.Override.AllowAddNew = AllowAddNew.No;
				e.Layout.Override.AllowDelete = DefaultableBoolean.False;
				e.Layout.Override.AllowUpdate = DefaultableBoolean.False;
				e.Layout.Override.CellClickAction = CellClickAction.RowSelect;
				e.Layout.Override.SelectTypeRow = SelectType.Single;
			}
			else if (_newPrompt != null)
				e.Layout.Override.AllowAddNew = AllowAddNew.TemplateOnBottom;
			if (_autoDelete && !_listMode)
				Toolbox.AddDeleteColumn(e.Layout, true);
			base.OnInitializeLayout(e);
		}

		void Grid_ClickCellButton(object sender, CellEventArgs e)
		{
			if (_autoDelete && e.Cell.Column.Key == "Delete")
				e.Cell.Row.Delete();
		}
	}
}
