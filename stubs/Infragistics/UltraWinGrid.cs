// Stand-in for the Infragistics control library (Infragistics.Win.UltraWinGrid), written from this project's calls.
// UltraGrid is a WinForms DataGridView bound to the data source: it shows and edits the rows and columns,
// and raises InitializeLayout, InitializeRow and the cell events the code subscribes to.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.IO;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>
    /// Imitates the grid's object model over a WinForms DataGridView. Setting DataSource or
    /// DataMember, or calling EndInit, rebinds the view; Sync then adds a band column for each
    /// bound view column and raises InitializeLayout only on the first sync after a rebind.
    /// ApplyLayout next turns the override and column settings into view properties, and
    /// InitializeRow fires for each row. Row objects are cached per DataGridViewRow and cells per
    /// column key, so their settings last until a rebind clears the map. View events become the
    /// grid's cell and row events, and the _syncing flag keeps them quiet while Sync runs.
    /// </summary>
    public enum AllowAddNew { Default, Yes, No, TemplateOnBottom, TemplateOnTop, FixedAddRowOnTop, FixedAddRowOnBottom }
    public enum Activation { AllowEdit, ActivateOnly, NoEdit, Disabled }
    public enum ColumnStyle { Default, Edit, EditButton, CheckBox, DropDown, DropDownList, DropDownValidate, Button, Image, Date, Color, Font }
    public enum AutoFitStyle { None, ResizeAllColumns, ExtendLastColumn }
    public enum UltraGridAction { TextDeselectAll, EnterEditMode, ActivateCell }
    public enum SelectType { Default, None, Single, Extended, SingleAutoDrag, ExtendedAutoDrag }
    public enum CellClickAction { Default, Edit, RowSelect, CellSelect, EditAndSelectText }
    public enum ScrollStyle { Default, Immediate, Deferred }
    public enum ScrollBounds { Default, ScrollToLastItem, ScrollToFill }
    public enum RowSizing { Default, Fixed, Free, Sychronized, AutoFixed, AutoFree }
    public enum AllowColMoving { Default, NotAllowed, WithinBand, WithinGroup }
    public enum SupportDataErrorInfo { Default, None, RowsOnly, CellsOnly, RowsAndCells }
    public enum RowUpdateCancelAction { CancelUpdate, RetainDataAndActivation }
    public enum UpdateMode { OnRowChange, OnCellChange, OnUpdate, OnRowChangeOrLostFocus, OnCellChangeOrLostFocus }
    [Flags] public enum PropertyCategories { None = 0, Bands = 1, Override = 2, Appearances = 4, Reset = 0x4000, All = 0x7fff }

    /// <summary>The grid: a DataGridView showing the data source's first band.</summary>
    public class UltraGrid : UserControl, ISupportInitialize
    {
        readonly DataGridView _view;
        readonly UltraGridLayout _layout;
        readonly RowsCollection _rows;
        readonly Selected _selected;
        object _dataSource;
        string _dataMember = "";
        bool _initializing, _bound, _syncing, _binding;
        object _lastActive;
        Point _dragStart;
        readonly Dictionary<DataGridViewRow, UltraGridRow> _rowMap = new Dictionary<DataGridViewRow, UltraGridRow>();

        public event InitializeLayoutEventHandler InitializeLayout;
        public event InitializeRowEventHandler InitializeRow;
        public event CellEventHandler ClickCellButton;
        public event CellEventHandler CellListSelect;
        public event CellEventHandler AfterCellUpdate;
        public event RowEventHandler AfterRowUpdate;
        public event DoubleClickCellEventHandler DoubleClickCell;
        public event AfterSelectChangeEventHandler AfterSelectChange;
        public event EventHandler AfterRowActivate;
        public event CancelEventHandler SelectionDrag;

        public UltraGrid()
        {
            _layout = new UltraGridLayout(this);
            _rows = new RowsCollection(this);
            _selected = new Selected(this);
            _view = new DataGridView();
            _view.Dock = DockStyle.Fill;
            _view.AutoGenerateColumns = true;
            _view.AllowUserToResizeRows = false;
            _view.RowHeadersWidth = 24;
            _view.BackgroundColor = SystemColors.Window;
            _view.BorderStyle = BorderStyle.None;
            _view.DataBindingComplete += delegate { if (!_syncing) Sync(); };
            _view.RowsAdded += View_RowsAdded;
            _view.CellContentClick += View_CellContentClick;
            _view.CellDoubleClick += View_CellDoubleClick;
            _view.CellValueChanged += View_CellValueChanged;
            _view.CurrentCellDirtyStateChanged += View_CurrentCellDirtyStateChanged;
            _view.RowValidated += View_RowValidated;
            // AfterSelectChange always reports typeof(UltraGridRow), even when cells were
            // selected, whereas the real grid passes the type of the items whose selection
            // changed.
            _view.SelectionChanged += delegate { if (!_syncing && AfterSelectChange != null) AfterSelectChange(this, new AfterSelectChangeEventArgs(typeof(UltraGridRow))); };
            _view.CurrentCellChanged += delegate { if (!_binding) RowActivated(); };
            _view.MouseDown += delegate(object s, MouseEventArgs e) { _dragStart = e.Button == MouseButtons.Left && _view.HitTest(e.X, e.Y).RowIndex >= 0 ? e.Location : Point.Empty; };
            _view.MouseMove += View_MouseMove;
            _view.DataError += delegate(object s, DataGridViewDataErrorEventArgs e) { e.ThrowException = false; };
            _view.UserDeletingRow += delegate(object s, DataGridViewRowCancelEventArgs e) { e.Cancel = _layout.Override.AllowDelete == DefaultableBoolean.False; };
            Controls.Add(_view);
        }

        /// <summary>The DataGridView that shows the rows.</summary>
        public DataGridView View { get { return _view; } }

        public UltraGridLayout DisplayLayout { get { return _layout; } }
        public RowsCollection Rows { get { return _rows; } }
        public Selected Selected { get { return _selected; } }
        /// <summary>
        /// UpdateMode is only stored and nothing reads it, so edits reach the data source by the
        /// DataGridView's own rules or through UpdateData, not at the moment the real grid's mode
        /// names.
        /// </summary>
        public UpdateMode UpdateMode { get; set; }

        [DefaultValue(null)]
        public object DataSource
        {
            get { return _dataSource; }
            set { _dataSource = value; Bind(); }
        }

        [DefaultValue("")]
        public string DataMember
        {
            get { return _dataMember; }
            set { _dataMember = value ?? ""; Bind(); }
        }

        public UltraGridRow ActiveRow
        {
            get { return _view.CurrentRow == null ? null : GetRow(_view.CurrentRow); }
            set
            {
                if (value == null) { _view.CurrentCell = null; return; }
                foreach (DataGridViewCell c in value.ViewRow.Cells)
                    if (c.Visible) { _view.CurrentCell = c; break; }
            }
        }

        public UltraGridCell ActiveCell
        {
            get { DataGridViewCell c = _view.CurrentCell; return c == null ? null : GetRow(c.OwningRow).Cells[c.OwningColumn.Name]; }
            set { _view.CurrentCell = value == null ? null : value.ViewCell; }
        }

        public void BeginInit() { _initializing = true; }
        public void EndInit() { _initializing = false; Bind(); }

        /// <summary>
        /// RowUpdateCancelAction and UseAppStyling are stored and never read here, unlike the real
        /// grid, where both change its behaviour.
        /// </summary>
        public RowUpdateCancelAction RowUpdateCancelAction { get; set; }
        public bool UseAppStyling { get; set; }

        /// <summary>AfterRowActivate follows the active item, not the row objects a reset makes anew.</summary>
        void RowActivated()
        {
            DataGridViewRow r = _view.CurrentRow;
            object item = r == null ? null : r.DataBoundItem ?? r;
            if (item == _lastActive) return;
            _lastActive = item;
            if (!_syncing && r != null && AfterRowActivate != null) AfterRowActivate(this, EventArgs.Empty);
        }

        /// <summary>A drag of selected rows raises SelectionDrag once the mouse moves past the drag size.</summary>
        void View_MouseMove(object sender, MouseEventArgs e)
        {
            if (_dragStart == Point.Empty || e.Button != MouseButtons.Left) return;
            Size d = SystemInformation.DragSize;
            if (Math.Abs(e.X - _dragStart.X) < d.Width && Math.Abs(e.Y - _dragStart.Y) < d.Height) return;
            _dragStart = Point.Empty;
            if (SelectionDrag != null) SelectionDrag(this, new CancelEventArgs());
        }

        protected virtual void OnInitializeLayout(InitializeLayoutEventArgs e)
        {
            if (InitializeLayout != null) InitializeLayout(this, e);
        }

        /// <summary>Commits pending edits of the current row to the data source.</summary>
        public void UpdateData()
        {
            _view.EndEdit();
            BindingManagerBase bm = Manager;
            if (bm != null) bm.EndCurrentEdit();
        }

        public bool PerformAction(UltraGridAction action)
        {
            switch (action)
            {
                case UltraGridAction.EnterEditMode: return _view.BeginEdit(true);
                // ActivateCell only reports whether a cell is current and moves nothing, unlike
                // the real action, which activates a cell.
                case UltraGridAction.ActivateCell: return _view.CurrentCell != null;
                case UltraGridAction.TextDeselectAll:
                    TextBox t = _view.EditingControl as TextBox;
                    if (t != null) t.SelectionLength = 0;
                    return t != null;
            }
            return false;
        }

        BindingManagerBase Manager
        {
            get { return _dataSource == null || BindingContext == null ? null : BindingContext[_dataSource, _dataMember]; }
        }

        void Bind()
        {
            if (_initializing) return;
            _bound = false;
            _rowMap.Clear();
            _view.DataMember = "";
            _view.DataSource = null;
            _view.Columns.Clear();
            if (_watched != null) _watched.ListChanged -= Watched_ListChanged;
            _watched = ListOf(_dataSource) as IBindingList;
            // Watched before the view binds, so this handler runs ahead of the view's currency manager.
            if (_watched != null) _watched.ListChanged += Watched_ListChanged;
            if (_dataSource != null)
            {
                _view.DataSource = _dataSource;
                _view.DataMember = _dataMember;
            }
            Sync();
        }

        IBindingList _watched;

        /// <summary>
        /// On a reset, Mono's DataGridView moves to the list position while its rows are still the old
        /// ones; on its new row that adds an item and throws. The new row is taken away until the view
        /// has bound again, when ApplyLayout puts it back.
        /// </summary>
        void Watched_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.Reset && _view.AllowUserToAddRows)
                _view.AllowUserToAddRows = false;
            // As in the real grid, a reset's row is activated once the rows are bound again, not while they are.
            if (e.ListChangedType == ListChangedType.Reset && !_binding && IsHandleCreated)
            {
                _binding = true;
                BeginInvoke(new MethodInvoker(delegate { _binding = false; RowActivated(); }));
            }
        }

        internal UltraGridRow GetRow(DataGridViewRow viewRow)
        {
            UltraGridRow row;
            if (!_rowMap.TryGetValue(viewRow, out row))
                _rowMap[viewRow] = row = new UltraGridRow(this, viewRow);
            return row;
        }

        internal UltraGridBand Band { get { return _layout.Bands[0]; } }

        /// <summary>Brings the band's columns in line with the data, raises InitializeLayout once per binding, applies the columns and initializes the rows.</summary>
        void Sync()
        {
            if (_syncing) return;
            _syncing = true;
            try
            {
                UltraGridBand band = Band;
                foreach (DataGridViewColumn vc in _view.Columns)
                    if (!string.IsNullOrEmpty(vc.DataPropertyName) && !band.Columns.Exists(vc.DataPropertyName))
                    {
                        UltraGridColumn added = band.Columns.Add(vc.DataPropertyName);
                        // As in the real grid, an enum column offers its values in a value list.
                        if (vc.ValueType != null && vc.ValueType.IsEnum)
                        {
                            Infragistics.Win.ValueList values = new Infragistics.Win.ValueList();
                            foreach (object v in Enum.GetValues(vc.ValueType)) values.ValueListItems.Add(v);
                            added.ValueList = values;
                        }
                    }
                if (!_bound)
                {
                    _bound = true;
                    OnInitializeLayout(new InitializeLayoutEventArgs(_layout));
                }
                ApplyLayout();
                foreach (DataGridViewRow r in _view.Rows)
                    if (!r.IsNewRow) RaiseInitializeRow(GetRow(r), false);
            }
            finally { _syncing = false; }
        }

        internal void ApplyLayout()
        {
            UltraGridOverride o = _layout.Override;
            bool allowNew = o.AllowAddNew != AllowAddNew.No && o.AllowAddNew != AllowAddNew.Default && o.AllowUpdate != DefaultableBoolean.False;
            IBindingList bl = ListOf(_dataSource) as IBindingList;
            _view.AllowUserToAddRows = allowNew && bl != null && bl.AllowNew;
            _view.AllowUserToDeleteRows = o.AllowDelete != DefaultableBoolean.False;
            _view.ReadOnly = o.AllowUpdate == DefaultableBoolean.False;
            _view.RowHeadersVisible = o.RowSelectors != DefaultableBoolean.False;
            _view.MultiSelect = o.SelectTypeRow != SelectType.Single && o.SelectTypeRow != SelectType.None;
            _view.SelectionMode = o.CellClickAction == CellClickAction.RowSelect ? DataGridViewSelectionMode.FullRowSelect : DataGridViewSelectionMode.RowHeaderSelect;
            _view.AllowUserToOrderColumns = o.AllowColMoving != AllowColMoving.NotAllowed;
            if (o.DefaultRowHeight > 0) _view.RowTemplate.Height = o.DefaultRowHeight;
            if (o.CellMultiLine == DefaultableBoolean.True) _view.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            if (_layout.Appearance.BackColor.A == 255) _view.BackgroundColor = _layout.Appearance.BackColor;
            if (o.SelectedRowAppearance.BackColor.A == 255) _view.DefaultCellStyle.SelectionBackColor = o.SelectedRowAppearance.BackColor;
            if (!o.SelectedRowAppearance.ForeColor.IsEmpty) _view.DefaultCellStyle.SelectionForeColor = o.SelectedRowAppearance.ForeColor;
            _view.AutoSizeColumnsMode = _layout.AutoFitStyle == AutoFitStyle.ResizeAllColumns ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;

            List<UltraGridColumn> ordered = new List<UltraGridColumn>();
            foreach (UltraGridColumn c in Band.Columns) ordered.Add(c);
            ordered.Sort(delegate(UltraGridColumn a, UltraGridColumn b)
            {
                int x = a.Header.VisiblePosition.CompareTo(b.Header.VisiblePosition);
                return x != 0 ? x : a.Index.CompareTo(b.Index);
            });
            int pos = 0;
            DataGridViewColumn last = null;
            foreach (UltraGridColumn c in ordered)
            {
                DataGridViewColumn vc = c.ApplyTo(_view);
                if (vc == null) continue;
                vc.DisplayIndex = Math.Min(pos++, _view.Columns.Count - 1);
                if (vc.Visible) last = vc;
            }
            if (_layout.AutoFitStyle == AutoFitStyle.ExtendLastColumn && last != null) last.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        }

        static object ListOf(object dataSource)
        {
            IListSource ls = dataSource as IListSource;
            return ls != null ? ls.GetList() : dataSource;
        }

        void RaiseInitializeRow(UltraGridRow row, bool reInitialize)
        {
            row.ApplyCells();
            if (InitializeRow != null) InitializeRow(this, new InitializeRowEventArgs(row, reInitialize));
        }

        void View_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            if (_syncing || !_bound) return;
            for (int i = e.RowIndex; i < e.RowIndex + e.RowCount && i < _view.Rows.Count; i++)
                if (!_view.Rows[i].IsNewRow) RaiseInitializeRow(GetRow(_view.Rows[i]), false);
        }

        UltraGridCell CellAt(int row, int col)
        {
            if (row < 0 || col < 0 || row >= _view.Rows.Count) return null;
            return GetRow(_view.Rows[row]).Cells[_view.Columns[col].Name];
        }

        void View_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            UltraGridCell cell = CellAt(e.RowIndex, e.ColumnIndex);
            if (cell != null && cell.ViewCell is DataGridViewButtonCell && ClickCellButton != null)
                ClickCellButton(this, new CellEventArgs(cell));
        }

        void View_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            UltraGridCell cell = CellAt(e.RowIndex, e.ColumnIndex);
            if (cell != null && DoubleClickCell != null) DoubleClickCell(this, new DoubleClickCellEventArgs(cell));
        }

        void View_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (!(_view.CurrentCell is DataGridViewComboBoxCell) && !(_view.CurrentCell is DataGridViewCheckBoxCell)) return;
            _view.CommitEdit(DataGridViewDataErrorContexts.Commit);
            if (_view.CurrentCell is DataGridViewComboBoxCell && CellListSelect != null)
                CellListSelect(this, new CellEventArgs(CellAt(_view.CurrentCell.RowIndex, _view.CurrentCell.ColumnIndex)));
        }

        void View_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (_syncing) return;
            UltraGridCell cell = CellAt(e.RowIndex, e.ColumnIndex);
            if (cell == null) return;
            cell.Row.Dirty = true;
            if (AfterCellUpdate != null) AfterCellUpdate(this, new CellEventArgs(cell));
            if (!cell.Row.ViewRow.IsNewRow) RaiseInitializeRow(cell.Row, true);
        }

        void View_RowValidated(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= _view.Rows.Count) return;
            UltraGridRow row = GetRow(_view.Rows[e.RowIndex]);
            if (!row.Dirty) return;
            row.Dirty = false;
            if (AfterRowUpdate != null) AfterRowUpdate(this, new RowEventArgs(row));
        }
    }

    public class UltraGridLayout
    {
        readonly UltraGrid _grid;
        readonly BandsCollection _bands;
        readonly BandsSerializer _serializer;
        readonly UltraGridOverride _override = new UltraGridOverride();
        Appearance _appearance = new Appearance();
        UIElement _element;

        public UltraGridLayout() : this(null) { }
        internal UltraGridLayout(UltraGrid grid)
        {
            _grid = grid;
            _bands = new BandsCollection(this);
            _serializer = new BandsSerializer(_bands);
        }

        public UltraGrid Grid { get { return _grid; } }
        public BandsCollection Bands { get { return _bands; } }
        public BandsSerializer BandsSerializer { get { return _serializer; } }
        public UltraGridOverride Override { get { return _override; } }
        public Appearance Appearance { get { return _appearance; } set { _appearance = value; } }
        public AutoFitStyle AutoFitStyle { get; set; }
        /// <summary>
        /// ScrollStyle, ScrollBounds and the scroll-region limits are kept but never applied to the
        /// view, unlike the real grid.
        /// </summary>
        public ScrollStyle ScrollStyle { get; set; }
        public ScrollBounds ScrollBounds { get; set; }
        public int MaxRowScrollRegions { get; set; }
        public int MaxColScrollRegions { get; set; }
        public UIElement UIElement { get { return _element ?? (_element = new GridUIElement(_grid)); } }

        /// <summary>The grid's element; a point over a row gives an element whose context is that row and its cell.</summary>
        class GridUIElement : UIElement
        {
            readonly UltraGrid _grid;
            public GridUIElement(UltraGrid grid) : base(grid == null ? null : grid.View, null) { _grid = grid; }
            public override UIElement ElementFromPoint(Point point)
            {
                if (_grid == null) return base.ElementFromPoint(point);
                DataGridView.HitTestInfo hit = _grid.View.HitTest(point.X, point.Y);
                if (hit.RowIndex < 0 || _grid.View.Rows[hit.RowIndex].IsNewRow) return this;
                UltraGridRow row = _grid.GetRow(_grid.View.Rows[hit.RowIndex]);
                UIElement rowElement = new UIElement(_grid.View, this, _grid.View.GetRowDisplayRectangle(hit.RowIndex, false));
                rowElement.Context = row;
                if (hit.ColumnIndex < 0) return rowElement;
                UIElement cellElement = new UIElement(_grid.View, rowElement, _grid.View.GetCellDisplayRectangle(hit.ColumnIndex, hit.RowIndex, false));
                cellElement.Context = row.Cells[_grid.View.Columns[hit.ColumnIndex].Name];
                return cellElement;
            }
        }

        /// <summary>Copies the override settings of another layout into this one.</summary>
        public void Load(UltraGridLayout layout, PropertyCategories categories)
        {
            // Only the Override category is copied; Bands and Appearances are ignored even when
            // they are requested, while the real Load copies each requested category.
            if ((categories & PropertyCategories.Override) != 0) _override.CopyFrom(layout.Override);
            if (_grid != null) _grid.ApplyLayout();
        }

        /// <summary>Reads a saved layout. The stand-in keeps its defaults and does not apply saved settings.</summary>
        public void LoadFromXml(Stream stream)
        {
            if (stream != null) new StreamReader(stream).ReadToEnd();
        }
    }

    public class UltraGridOverride
    {
        Appearance _a1, _a2, _a3, _a4, _a5, _a6, _a7, _a8, _a9, _a10, _a11;
        public AllowAddNew AllowAddNew { get; set; }
        public DefaultableBoolean AllowDelete { get; set; }
        public DefaultableBoolean AllowUpdate { get; set; }
        public AllowColMoving AllowColMoving { get; set; }
        public DefaultableBoolean RowSelectors { get; set; }
        /// <summary>
        /// RowSelectorStyle, RowSelectorWidth, RowSizing, MinRowHeight, SelectTypeCol,
        /// SelectTypeCell, SupportDataErrorInfo, TemplateAddRowPrompt and every appearance except
        /// SelectedRowAppearance are only stored. ApplyLayout never reads them, so they change
        /// nothing on screen as they would in the real grid.
        /// </summary>
        public HeaderStyle RowSelectorStyle { get; set; }
        public int RowSelectorWidth { get; set; }
        public RowSizing RowSizing { get; set; }
        public int DefaultRowHeight { get; set; }
        public int MinRowHeight { get; set; }
        public DefaultableBoolean CellMultiLine { get; set; }
        public CellClickAction CellClickAction { get; set; }
        public SelectType SelectTypeRow { get; set; }
        public SelectType SelectTypeCol { get; set; }
        public SelectType SelectTypeCell { get; set; }
        public SupportDataErrorInfo SupportDataErrorInfo { get; set; }
        public string TemplateAddRowPrompt { get; set; }
        public Appearance SelectedRowAppearance { get { return _a1 ?? (_a1 = new Appearance()); } set { _a1 = value; } }
        public Appearance SelectedCellAppearance { get { return _a2 ?? (_a2 = new Appearance()); } set { _a2 = value; } }
        public Appearance ActiveCellAppearance { get { return _a3 ?? (_a3 = new Appearance()); } set { _a3 = value; } }
        public Appearance ActiveRowAppearance { get { return _a4 ?? (_a4 = new Appearance()); } set { _a4 = value; } }
        public Appearance RowAppearance { get { return _a5 ?? (_a5 = new Appearance()); } set { _a5 = value; } }
        public Appearance CellAppearance { get { return _a6 ?? (_a6 = new Appearance()); } set { _a6 = value; } }
        public Appearance DataErrorCellAppearance { get { return _a7 ?? (_a7 = new Appearance()); } set { _a7 = value; } }
        public Appearance DataErrorRowAppearance { get { return _a8 ?? (_a8 = new Appearance()); } set { _a8 = value; } }
        public Appearance DataErrorRowSelectorAppearance { get { return _a9 ?? (_a9 = new Appearance()); } set { _a9 = value; } }
        public Appearance TemplateAddRowPromptAppearance { get { return _a10 ?? (_a10 = new Appearance()); } set { _a10 = value; } }
        public Appearance TemplateAddRowCellAppearance { get { return _a11 ?? (_a11 = new Appearance()); } set { _a11 = value; } }

        internal void CopyFrom(UltraGridOverride o)
        {
            foreach (System.Reflection.PropertyInfo p in typeof(UltraGridOverride).GetProperties())
                if (p.CanWrite) p.SetValue(this, p.GetValue(o, null), null);
        }
    }

    public class BandsCollection : IEnumerable
    {
        readonly UltraGridLayout _layout;
        readonly List<UltraGridBand> _list = new List<UltraGridBand>();
        internal BandsCollection(UltraGridLayout layout) { _layout = layout; }
        public int Count { get { return Math.Max(1, _list.Count); } }

        /// <summary>The band at <paramref name="index"/>; the first band is created on demand.</summary>
        public UltraGridBand this[int index]
        {
            get
            {
                if (_list.Count == 0 && index == 0) Add(new UltraGridBand("", -1));
                return _list[index];
            }
        }

        public UltraGridBand this[string key]
        {
            get { foreach (UltraGridBand b in _list) if (b.Key == key) return b; return null; }
        }

        internal void Add(UltraGridBand band) { band.Layout = _layout; _list.Add(band); }
        internal void Clear() { _list.Clear(); }
        public IEnumerator GetEnumerator() { if (_list.Count == 0) Add(new UltraGridBand("", -1)); return _list.GetEnumerator(); }
    }

    /// <summary>Where the designer puts the bands it declares.</summary>
    public class BandsSerializer
    {
        readonly BandsCollection _bands;
        internal BandsSerializer(BandsCollection bands) { _bands = bands; }
        public void Add(UltraGridBand band) { _bands.Add(band); }
    }

    public class UltraGridBand
    {
        readonly ColumnsCollection _columns;
        UltraGridOverride _override;
        /// <summary>
        /// parentIndex is ignored and no band has children. The grid reads only band 0, whereas the
        /// real grid shows child bands for related data.
        /// </summary>
        public UltraGridBand(string key, int parentIndex) { Key = key; _columns = new ColumnsCollection(this); }
        public string Key { get; private set; }
        public ColumnsCollection Columns { get { return _columns; } }
        /// <summary>
        /// ApplyLayout reads only the layout's override, never this one, so band-level override
        /// settings have no effect here, unlike the real grid, where they take precedence for that
        /// band.
        /// </summary>
        public UltraGridOverride Override { get { return _override ?? (_override = new UltraGridOverride()); } }
        public UltraGridLayout Layout { get; internal set; }
        internal UltraGrid Grid { get { return Layout == null ? null : Layout.Grid; } }
    }

    public class ColumnsCollection : IEnumerable
    {
        readonly UltraGridBand _band;
        readonly List<UltraGridColumn> _list = new List<UltraGridColumn>();
        internal ColumnsCollection(UltraGridBand band) { _band = band; }
        public int Count { get { return _list.Count; } }
        public UltraGridColumn this[int index] { get { return _list[index]; } }
        public UltraGridColumn this[string key]
        {
            get
            {
                foreach (UltraGridColumn c in _list) if (c.Key == key) return c;
                throw new ArgumentException("No column with key " + key);
            }
        }

        public bool Exists(string key) { foreach (UltraGridColumn c in _list) if (c.Key == key) return true; return false; }
        public UltraGridColumn Add(string key) { return Insert(_list.Count, key); }
        public UltraGridColumn Add(string key, string caption) { UltraGridColumn c = Add(key); c.Header.Caption = caption; return c; }

        /// <summary>Adds an unbound column at <paramref name="index"/>.</summary>
        public UltraGridColumn Insert(int index, string key)
        {
            UltraGridColumn c = new UltraGridColumn(key);
            c.Band = _band;
            c.Header.VisiblePosition = index;
            foreach (UltraGridColumn o in _list) if (o.Header.VisiblePosition >= index) o.Header.VisiblePosition++;
            _list.Insert(Math.Min(index, _list.Count), c);
            return c;
        }

        public void AddRange(object[] columns)
        {
            foreach (UltraGridColumn c in columns) { c.Band = _band; _list.Add(c); }
        }

        internal int IndexOf(UltraGridColumn c) { return _list.IndexOf(c); }
        public IEnumerator GetEnumerator() { return _list.GetEnumerator(); }
    }

    public class ColumnHeader
    {
        readonly UltraGridColumn _column;
        internal ColumnHeader(UltraGridColumn column) { _column = column; }
        public string Caption { get; set; }
        public int VisiblePosition { get; set; }
        public UltraGridColumn Column { get { return _column; } }
    }

    public class UltraGridColumn
    {
        readonly ColumnHeader _header;
        Appearance _cellAppearance, _buttonAppearance;
        public UltraGridColumn(string key) { Key = key; _header = new ColumnHeader(this); }
        public string Key { get; set; }
        public UltraGridBand Band { get; internal set; }
        public ColumnHeader Header { get { return _header; } }
        public int Index { get { return Band == null ? -1 : Band.Columns.IndexOf(this); } }
        public bool Hidden { get; set; }
        public int Width { get; set; }
        public int MinWidth { get; set; }
        public int MaxWidth { get; set; }
        public bool LockedWidth { get; set; }
        public ColumnStyle Style { get; set; }
        public Activation CellActivation { get; set; }
        public DefaultableBoolean CellMultiLine { get; set; }
        public string Format { get; set; }
        public IValueList ValueList { get; set; }
        public Appearance CellAppearance { get { return _cellAppearance ?? (_cellAppearance = new Appearance()); } set { _cellAppearance = value; } }
        /// <summary>
        /// CellButtonAppearance is never applied to the view column, so button cells keep the
        /// DataGridView's default look.
        /// </summary>
        public Appearance CellButtonAppearance { get { return _buttonAppearance ?? (_buttonAppearance = new Appearance()); } set { _buttonAppearance = value; } }

        /// <summary>Makes (or updates) the DataGridView column that shows this column; null when the band's data lacks it.</summary>
        internal DataGridViewColumn ApplyTo(DataGridView view)
        {
            DataGridViewColumn vc = view.Columns.Contains(Key) ? view.Columns[Key] : null;
            if (vc == null)
                foreach (DataGridViewColumn c in view.Columns)
                    if (c.DataPropertyName == Key) { vc = c; break; }
            bool bound = vc != null && !string.IsNullOrEmpty(vc.DataPropertyName);
            Type wanted = UltraGridCell.CellTypeFor(Style, ValueList, vc == null ? null : vc.CellTemplate);
            if (vc == null || vc.CellTemplate.GetType() != wanted)
            {
                DataGridViewColumn nc = new DataGridViewColumn((DataGridViewCell)Activator.CreateInstance(wanted));
                nc.Name = Key;
                if (vc != null)
                {
                    nc.DataPropertyName = vc.DataPropertyName;
                    nc.ValueType = vc.ValueType;
                    int at = vc.Index;
                    view.Columns.RemoveAt(at);
                    view.Columns.Insert(at, nc);
                }
                else view.Columns.Add(nc);
                vc = nc;
            }
            vc.Name = Key;
            vc.HeaderText = Header.Caption ?? Key;
            vc.Visible = !Hidden;
            vc.ReadOnly = CellActivation != Activation.AllowEdit || Style == ColumnStyle.Button || Style == ColumnStyle.EditButton;
            if (MinWidth > 0) vc.MinimumWidth = Math.Max(2, MinWidth);
            if (Width > 0) vc.Width = Width;
            if (MaxWidth > 0 && vc.Width > MaxWidth) vc.Width = MaxWidth;
            if (LockedWidth) vc.Resizable = DataGridViewTriState.False;
            if (Format != null) vc.DefaultCellStyle.Format = Format;
            if (CellMultiLine == DefaultableBoolean.True) vc.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            if (_cellAppearance != null)
            {
                if (_cellAppearance.BackColor.A == 255) vc.DefaultCellStyle.BackColor = _cellAppearance.BackColor;
                if (!_cellAppearance.ForeColor.IsEmpty) vc.DefaultCellStyle.ForeColor = _cellAppearance.ForeColor;
                if (_cellAppearance.FontData.Bold == DefaultableBoolean.True) vc.DefaultCellStyle.Font = new Font(view.Font, FontStyle.Bold);
            }
            UltraGridCell.Fill(vc.CellTemplate, ValueList);
            return vc;
        }
    }

    public class RowsCollection : IEnumerable
    {
        readonly UltraGrid _grid;
        internal RowsCollection(UltraGrid grid) { _grid = grid; }
        public int Count { get { int n = 0; foreach (DataGridViewRow r in _grid.View.Rows) if (!r.IsNewRow) n++; return n; } }
        public UltraGridRow this[int index] { get { return _grid.GetRow(_grid.View.Rows[index]); } }
        public IEnumerator GetEnumerator()
        {
            List<UltraGridRow> rows = new List<UltraGridRow>();
            foreach (DataGridViewRow r in _grid.View.Rows) if (!r.IsNewRow) rows.Add(_grid.GetRow(r));
            return rows.GetEnumerator();
        }
    }

    public class UltraGridRow
    {
        readonly UltraGrid _grid;
        readonly DataGridViewRow _row;
        readonly CellsCollection _cells;
        Appearance _selectorAppearance, _appearance;
        internal bool Dirty;

        internal UltraGridRow(UltraGrid grid, DataGridViewRow row) { _grid = grid; _row = row; _cells = new CellsCollection(this); }
        internal DataGridViewRow ViewRow { get { return _row; } }
        internal UltraGrid Grid { get { return _grid; } }
        public UltraGridBand Band { get { return _grid.Band; } }
        public CellsCollection Cells { get { return _cells; } }
        public object ListObject { get { return _row.IsNewRow ? null : _row.DataBoundItem; } }
        public int Index { get { return _row.Index; } }
        public bool Hidden { get { return !_row.Visible; } set { _row.Visible = !value; } }
        public bool Selected { get { return _row.Selected; } set { _row.Selected = value; } }
        public Appearance Appearance { get { return _appearance ?? (_appearance = new Appearance()); } set { _appearance = value; } }
        public Appearance RowSelectorAppearance { get { return _selectorAppearance ?? (_selectorAppearance = new Appearance()); } set { _selectorAppearance = value; } }

        /// <summary>Commits the row's edits to the data source.</summary>
        public bool Update() { _grid.UpdateData(); return true; }
        public bool Delete() { if (_row.IsNewRow) return false; _grid.View.Rows.Remove(_row); return true; }
        public void Activate() { _grid.ActiveRow = this; }
        public void Refresh() { _grid.View.InvalidateRow(_row.Index); }

        internal void ApplyCells()
        {
            foreach (UltraGridCell c in _cells.Created) c.Apply();
            if (_appearance != null && _appearance.BackColor.A == 255) _row.DefaultCellStyle.BackColor = _appearance.BackColor;
            // A row-selector image is not drawn; only the header tooltip is cleared, whereas the
            // real grid shows the image in the row selector.
            if (_selectorAppearance != null && _selectorAppearance.ImageResolved != null) _row.HeaderCell.ToolTipText = "";
        }
    }

    public class CellsCollection
    {
        readonly UltraGridRow _row;
        readonly Dictionary<string, UltraGridCell> _cells = new Dictionary<string, UltraGridCell>();
        internal CellsCollection(UltraGridRow row) { _row = row; }
        internal IEnumerable<UltraGridCell> Created { get { return new List<UltraGridCell>(_cells.Values); } }
        public int Count { get { return _row.Band.Columns.Count; } }
        public UltraGridCell this[string key]
        {
            get
            {
                UltraGridCell c;
                if (!_cells.TryGetValue(key, out c)) _cells[key] = c = new UltraGridCell(_row, _row.Band.Columns[key]);
                return c;
            }
        }
        public UltraGridCell this[int index] { get { return this[_row.Band.Columns[index].Key]; } }
        public UltraGridCell this[UltraGridColumn column] { get { return this[column.Key]; } }
    }

    public class UltraGridCell
    {
        readonly UltraGridRow _row;
        readonly UltraGridColumn _column;
        ColumnStyle _style;
        IValueList _valueList;
        bool _ownType;
        Activation _activation;
        Appearance _appearance, _buttonAppearance;

        internal UltraGridCell(UltraGridRow row, UltraGridColumn column) { _row = row; _column = column; _activation = column.CellActivation; }
        public UltraGridRow Row { get { return _row; } }
        public UltraGridColumn Column { get { return _column; } }
        public UltraGridBand Band { get { return _row.Band; } }

        internal DataGridViewCell ViewCell
        {
            get
            {
                DataGridView v = _row.Grid.View;
                return v.Columns.Contains(_column.Key) ? _row.ViewRow.Cells[v.Columns[_column.Key].Index] : null;
            }
        }

        public object Value
        {
            get { DataGridViewCell c = ViewCell; return c == null ? null : c.Value; }
            set { DataGridViewCell c = ViewCell; if (c != null) c.Value = value; }
        }

        public string Text { get { DataGridViewCell c = ViewCell; return c == null || c.FormattedValue == null ? "" : c.FormattedValue.ToString(); } }
        public bool Selected { get { DataGridViewCell c = ViewCell; return c != null && c.Selected; } set { DataGridViewCell c = ViewCell; if (c != null) c.Selected = value; } }
        public Activation Activation { get { return _activation; } set { _activation = value; Apply(); } }
        /// <summary>
        /// IgnoreRowColActivation is stored only, and Apply uses the cell's own activation
        /// regardless of it, unlike the real grid.
        /// </summary>
        public bool IgnoreRowColActivation { get; set; }
        public ColumnStyle Style { get { return _style; } set { _style = value; _ownType = true; Apply(); } }
        public void Activate() { _row.Grid.ActiveCell = this; }
        public IValueList ValueList { get { return _valueList ?? _column.ValueList; } set { _valueList = value; _ownType = true; Apply(); } }
        public Appearance Appearance { get { return _appearance ?? (_appearance = new Appearance()); } set { _appearance = value; Apply(); } }
        /// <summary>
        /// ButtonAppearance is never applied to the cell.
        /// </summary>
        public Appearance ButtonAppearance { get { return _buttonAppearance ?? (_buttonAppearance = new Appearance()); } set { _buttonAppearance = value; } }

        internal static Type CellTypeFor(ColumnStyle style, IValueList list, DataGridViewCell current)
        {
            switch (style)
            {
                case ColumnStyle.Button:
                case ColumnStyle.EditButton: return typeof(DataGridViewButtonCell);
                case ColumnStyle.CheckBox: return typeof(DataGridViewCheckBoxCell);
                case ColumnStyle.Edit: return typeof(DataGridViewTextBoxCell);
            }
            if (list != null) return typeof(DataGridViewComboBoxCell);
            if (current is DataGridViewCheckBoxCell || current is DataGridViewImageCell) return current.GetType();
            return typeof(DataGridViewTextBoxCell);
        }

        internal static void Fill(DataGridViewCell cell, IValueList list)
        {
            DataGridViewComboBoxCell combo = cell as DataGridViewComboBoxCell;
            if (combo == null || list == null) return;
            DataTable t = new DataTable();
            t.Columns.Add("Value", typeof(object));
            t.Columns.Add("Text", typeof(string));
            for (int i = 0; i < list.ItemCount; i++) t.Rows.Add(list.GetValue(i), list.GetText(i));
            combo.DataSource = t;
            combo.ValueMember = "Value";
            combo.DisplayMember = "Text";
        }

        /// <summary>Gives the DataGridView cell this cell's own style, list, activation and colours.</summary>
        internal void Apply()
        {
            DataGridViewCell c = ViewCell;
            if (c == null) return;
            if (_ownType)
            {
                Type wanted = CellTypeFor(_style == ColumnStyle.Default ? _column.Style : _style, ValueList, c.OwningColumn.CellTemplate);
                if (c.GetType() != wanted)
                {
                    object value = c.Value;
                    DataGridViewCell nc = (DataGridViewCell)Activator.CreateInstance(wanted);
                    Fill(nc, ValueList);
                    _row.ViewRow.Cells[c.ColumnIndex] = nc;
                    try { nc.Value = value; } catch (Exception) { }
                    c = nc;
                }
                else Fill(c, ValueList);
            }
            if (!c.OwningColumn.ReadOnly || _activation != Activation.AllowEdit)
                c.ReadOnly = _activation != Activation.AllowEdit;
            if (_appearance != null)
            {
                if (_appearance.BackColor.A == 255) c.Style.BackColor = _appearance.BackColor;
                if (!_appearance.ForeColor.IsEmpty) c.Style.ForeColor = _appearance.ForeColor;
            }
        }
    }

    public class Selected
    {
        readonly UltraGrid _grid;
        internal Selected(UltraGrid grid) { _grid = grid; }
        public SelectedRowsCollection Rows { get { return new SelectedRowsCollection(_grid); } }
    }

    public class SelectedRowsCollection : IEnumerable
    {
        readonly UltraGrid _grid;
        readonly List<UltraGridRow> _rows = new List<UltraGridRow>();
        internal SelectedRowsCollection(UltraGrid grid)
        {
            _grid = grid;
            foreach (DataGridViewRow r in grid.View.SelectedRows) if (!r.IsNewRow) _rows.Add(grid.GetRow(r));
            if (_rows.Count == 0)
                foreach (DataGridViewCell c in grid.View.SelectedCells)
                    if (!c.OwningRow.IsNewRow && !_rows.Contains(grid.GetRow(c.OwningRow))) _rows.Add(grid.GetRow(c.OwningRow));
            _rows.Sort(delegate(UltraGridRow a, UltraGridRow b) { return a.Index.CompareTo(b.Index); });
        }
        public int Count { get { return _rows.Count; } }
        public UltraGridRow this[int index] { get { return _rows[index]; } }
        public void Clear() { _grid.View.ClearSelection(); _rows.Clear(); }
        public void CopyTo(UltraGridRow[] array, int index) { _rows.CopyTo(array, index); }
        public IEnumerator GetEnumerator() { return _rows.GetEnumerator(); }
    }

    public class InitializeLayoutEventArgs : EventArgs
    {
        readonly UltraGridLayout _layout;
        public InitializeLayoutEventArgs(UltraGridLayout layout) { _layout = layout; }
        public UltraGridLayout Layout { get { return _layout; } }
    }

    public class InitializeRowEventArgs : EventArgs
    {
        readonly UltraGridRow _row;
        /// <summary>
        /// reInitialize is dropped and these args have no ReInitialize property, unlike the real
        /// ones, so handlers cannot tell a first initialization from a repeat.
        /// </summary>
        public InitializeRowEventArgs(UltraGridRow row, bool reInitialize) { _row = row; }
        public UltraGridRow Row { get { return _row; } }
    }

    public class CellEventArgs : EventArgs
    {
        readonly UltraGridCell _cell;
        public CellEventArgs(UltraGridCell cell) { _cell = cell; }
        public UltraGridCell Cell { get { return _cell; } }
    }

    public class DoubleClickCellEventArgs : CellEventArgs
    {
        public DoubleClickCellEventArgs(UltraGridCell cell) : base(cell) { }
    }

    public class RowEventArgs : EventArgs
    {
        readonly UltraGridRow _row;
        public RowEventArgs(UltraGridRow row) { _row = row; }
        public UltraGridRow Row { get { return _row; } }
    }

    public class AfterSelectChangeEventArgs : EventArgs
    {
        readonly Type _type;
        public AfterSelectChangeEventArgs(Type type) { _type = type; }
        public Type Type { get { return _type; } }
    }

    public delegate void InitializeLayoutEventHandler(object sender, InitializeLayoutEventArgs e);
    public delegate void InitializeRowEventHandler(object sender, InitializeRowEventArgs e);
    public delegate void CellEventHandler(object sender, CellEventArgs e);
    public delegate void DoubleClickCellEventHandler(object sender, DoubleClickCellEventArgs e);
    public delegate void RowEventHandler(object sender, RowEventArgs e);
    public delegate void AfterSelectChangeEventHandler(object sender, AfterSelectChangeEventArgs e);
}
