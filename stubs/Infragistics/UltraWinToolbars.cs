// Stand-in for the Infragistics control library (Infragistics.Win.UltraWinToolbars), written from this project's calls.
// UltraToolbarsManager shows its tools with WinForms tool strips: the ribbon as a menu strip (application menu,
// quick-access tools and one button per tab) over a tool strip with the selected tab's groups, and each toolbar
// as a tool strip. Clicking a tool raises ToolClick; opening a menu raises BeforeToolDropdown.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolbars
{
    public enum DockedPosition { Top, Bottom, Left, Right, Floating }
    public enum FormDisplayStyle { Default, Standard, RoundedFixedSingle, RoundedSizable }
    [Flags] public enum RuntimeCustomizationOptions { None = 0, AllowAltClickToolDragging = 1, AllowCustomizeDialog = 2, All = 3 }
    public enum GrabHandleStyle { Default, None, Standard, Office2003 }
    public enum ToolTipDisplayStyle { Default, None, Standard, BalloonTip, StandardBalloon, Office2007 }
    public enum ToolDisplayStyle { Default, DefaultForToolType, ImageOnlyOnToolbars, TextOnlyAlways, TextOnlyInMenus, ImageAndText, ImageAndTextVertical }
    public enum LabelMenuDisplayStyle { Default, Always, Never }
    public enum RibbonToolSize { Default, ImageOnly, Normal, Large }
    public enum RibbonGroupLayoutAlignment { Default, Left, Right }
    public enum DropDownArrowStyle { Default, None, Standard, Segmented }
    public enum StateButtonMenuDisplayStyle { Default, DisplayToolImage, DisplayCheckmark }
    public enum ItemStyle { Default, None, NativeStatesAndHovering }
    public enum TextPlacement { Default, BelowImage, BottomCenter, TopCenter, MiddleLeft, MiddleRight, MiddleCenter }
    public enum ShowGalleryItemText { Default, Never, NeverButBlank, Popup, Preview, Always }

    #region UI elements handed to MouseEnterElement / MouseLeaveElement

    public class UltraToolbarsDockAreaUIElement : UIElement { public UltraToolbarsDockAreaUIElement(Control c) : base(c, null) { } }
    public class ApplicationMenuControlUIElement : UIElement { public ApplicationMenuControlUIElement(Control c) : base(c, null) { } }
    public class RibbonAreaUIElement : UIElement { public RibbonAreaUIElement(Control c) : base(c, null) { } }
    public class RibbonTabAreaUIElement : UIElement { public RibbonTabAreaUIElement(Control c, UIElement parent) : base(c, parent) { } }
    public class GalleryPreviewItemUIElement : UIElement { public GalleryPreviewItemUIElement(Control c, UIElement parent, Rectangle r) : base(c, parent, r) { } }

    /// <summary>The element of one tool placement; its public Tool property names the tool.</summary>
    public class ToolUIElement : UIElement
    {
        readonly ToolBase _tool;
        public ToolUIElement(Control c, UIElement parent, Rectangle r, ToolBase tool) : base(c, parent, r) { _tool = tool; }
        public ToolBase Tool { get { return _tool; } }
    }

    /// <summary>The element of one gallery item; its public Item property names the item.</summary>
    public class PopupGalleryItemUIElement : UIElement
    {
        readonly GalleryToolItem _item;
        readonly PopupGalleryTool _gallery;
        public PopupGalleryItemUIElement(Control c, UIElement parent, Rectangle r, GalleryToolItem item, PopupGalleryTool gallery) : base(c, parent, r) { _item = item; _gallery = gallery; }
        public GalleryToolItem Item { get { return _item; } }
        /// <summary>The gallery the item is in; the project's tip code reads it by reflection.</summary>
        internal PopupGalleryTool GalleryTool { get { return _gallery; } }
    }

    #endregion

    #region Settings and appearances

    public class AppearancesHolder
    {
        Appearance _a, _g, _m, _t;
        public Appearance Appearance { get { return _a ?? (_a = new Appearance()); } set { _a = value; } }
        public Appearance AppearanceOnRibbonGroup { get { return _g ?? (_g = new Appearance()); } set { _g = value; } }
        public Appearance AppearanceOnMenu { get { return _m ?? (_m = new Appearance()); } set { _m = value; } }
        public Appearance AppearanceOnToolbar { get { return _t ?? (_t = new Appearance()); } set { _t = value; } }
        internal Image Image { get { return _a == null ? null : _a.ImageResolved; } }
    }

    /// <summary>The properties shared by every placement of a tool.</summary>
    public class SharedProps
    {
        readonly ToolBase _tool;
        readonly AppearancesHolder _small = new AppearancesHolder(), _large = new AppearancesHolder();
        string _caption, _tip;
        bool _enabled = true, _visible = true;
        internal SharedProps(ToolBase tool) { _tool = tool; }
        public object Tag { get; set; }
        public string Caption { get { return _caption; } set { _caption = value; _tool.Refresh(); } }
        public string ToolTipText { get { return _tip; } set { _tip = value; _tool.Refresh(); } }
        public bool Enabled { get { return _enabled; } set { _enabled = value; _tool.Refresh(); } }
        public bool Visible { get { return _visible; } set { _visible = value; _tool.Refresh(); } }
        /// <summary>
        /// Spring, Category, MergeOrder, Priority and ShowInCustomizer are kept but never read in
        /// this stub, so setting them changes nothing shown. Infragistics acts on them.
        /// </summary>
        public bool Spring { get; set; }
        public int Width { get; set; }
        public string Category { get; set; }
        public Shortcut Shortcut { get; set; }
        public int MergeOrder { get; set; }
        public int Priority { get; set; }
        public bool ShowInCustomizer { get; set; }
        public ToolDisplayStyle DisplayStyle { get; set; }
        public AppearancesHolder AppearancesSmall { get { return _small; } }
        public AppearancesHolder AppearancesLarge { get { return _large; } }
    }

    /// <summary>The properties of one placement of a tool.</summary>
    public class InstanceProps
    {
        public bool IsFirstInGroup { get; set; }
        public RibbonToolSize PreferredSizeOnRibbon { get; set; }
    }

    /// <summary>
    /// These settings are stored but never read in this stub, so grab handles, padding, row filling
    /// and display styles keep the WinForms defaults. Infragistics applies them to the toolbars.
    /// </summary>
    public class ToolbarSettings
    {
        public DefaultableBoolean AllowCustomize { get; set; }
        public GrabHandleStyle GrabHandleStyle { get; set; }
        public DefaultableBoolean FillEntireRow { get; set; }
        public int PaddingBottom { get; set; }
        public int PaddingLeft { get; set; }
        public int PaddingRight { get; set; }
        public int PaddingTop { get; set; }
        public ToolDisplayStyle ToolDisplayStyle { get; set; }
        public LabelMenuDisplayStyle LabelDisplayStyle { get; set; }
    }

    public class RibbonGroupSettings
    {
        /// <summary>
        /// ShowToolTips is never read here; group tips follow only the manager's ShowToolTips. In
        /// Infragistics this setting turns the group tool tips on or off.
        /// </summary>
        public DefaultableBoolean ShowToolTips { get; set; }
    }

    #endregion

    #region Tools

    /// <summary>A tool. The manager's Tools hold the shared tools; toolbars, groups and menus hold placements of them.</summary>
    public abstract class ToolBase
    {
        readonly string _key;
        SharedProps _shared;
        InstanceProps _instance = new InstanceProps();
        ToolBase _root;
        internal UltraToolbarsManager Manager;
        internal readonly List<ToolStripItem> Items = new List<ToolStripItem>();

        protected ToolBase(string key) { _key = key; _root = this; _shared = new SharedProps(this); }

        public string Key { get { return _key; } }
        public SharedProps SharedProps { get { return _shared; } }
        public InstanceProps InstanceProps { get { return _instance; } }
        public object Tag { get { return _shared.Tag; } set { _shared.Tag = value; } }
        public RibbonGroup OwningRibbonGroup { get; internal set; }
        public bool OwnerIsRibbonGroup { get { return OwningRibbonGroup != null; } }
        public bool EnabledResolved { get { return _shared.Enabled; } }
        /// <summary>The screen bounds of the placement last pointed at.</summary>
        public Rectangle Bounds { get; internal set; }
        internal ToolBase Root { get { return _root; } }

        /// <summary>A new placement sharing this tool's shared properties and contents.</summary>
        internal ToolBase CreateInstance()
        {
            ToolBase t = (ToolBase)MemberwiseClone();
            t._instance = new InstanceProps();
            t._root = _root;
            t.OwningRibbonGroup = null;
            return t;
        }

        /// <summary>Brings the shown items in line with the shared properties.</summary>
        internal void Refresh()
        {
            foreach (ToolStripItem i in _root.Items) UpdateItem(i);
        }

        internal virtual void UpdateItem(ToolStripItem i)
        {
            i.Enabled = _shared.Enabled;
            i.Visible = _shared.Visible;
            if (!(i is ToolStripTextBox) && !(i is ToolStripControlHost)) i.Text = _shared.Caption;
            // The strips' own tips show only while the manager's ShowToolTips is on; its users may show their own.
            bool tips = Manager != null && Manager.ShowToolTips;
            i.ToolTipText = tips ? _shared.ToolTipText : null;
            if (!tips) i.AutoToolTip = false;
        }

        internal Image SmallImage { get { return _shared.AppearancesSmall.Image ?? _shared.AppearancesLarge.Image; } }

        /// <summary>A WinForms item for this placement; <paramref name="inMenu"/> picks the drop-down kind.</summary>
        internal virtual ToolStripItem CreateItem(bool inMenu, bool large)
        {
            ToolStripItem i = inMenu ? (ToolStripItem)new ToolStripMenuItem() : new ToolStripButton();
            i.Image = large ? (_shared.AppearancesLarge.Image ?? SmallImage) : SmallImage;
            if (large) { i.TextImageRelation = TextImageRelation.ImageAboveText; i.ImageScaling = ToolStripItemImageScaling.None; }
            else if (!inMenu && i.Image != null && _shared.DisplayStyle != ToolDisplayStyle.ImageAndText) i.DisplayStyle = ToolStripItemDisplayStyle.Image;
            ToolStripMenuItem mi = i as ToolStripMenuItem;
            if (mi != null && _shared.Shortcut != Shortcut.None)
            {
                try { mi.ShortcutKeys = (Keys)_shared.Shortcut; } catch (Exception) { }
            }
            i.Click += delegate { OnClick(null); };
            return i;
        }

        internal virtual void OnClick(ListToolItem item)
        {
            if (Manager != null) Manager.OnToolClick(new ToolClickEventArgs(this, item));
        }
    }

    public class ButtonTool : ToolBase { public ButtonTool(string key) : base(key) { } }

    public class LabelTool : ToolBase
    {
        public LabelTool(string key) : base(key) { }
        internal override ToolStripItem CreateItem(bool inMenu, bool large) { return new ToolStripLabel(SharedProps.Caption, SmallImage); }
    }

    public class StateButtonTool : ToolBase
    {
        bool _checked;
        public StateButtonTool(string key) : base(key) { }
        public StateButtonMenuDisplayStyle MenuDisplayStyle { get; set; }
        public bool Checked
        {
            get { return ((StateButtonTool)Root)._checked; }
            set { ((StateButtonTool)Root)._checked = value; Refresh(); }
        }

        internal override void UpdateItem(ToolStripItem i)
        {
            base.UpdateItem(i);
            if (i is ToolStripMenuItem) ((ToolStripMenuItem)i).Checked = Checked;
            else if (i is ToolStripButton) ((ToolStripButton)i).Checked = Checked;
        }

        internal override void OnClick(ListToolItem item)
        {
            Checked = !Checked;
            base.OnClick(item);
        }
    }

    public class ListToolItem
    {
        internal ListTool Owner;
        public ListToolItem(string key, string text) { Key = key; Text = text; }
        public string Key { get; private set; }
        public string Text { get; set; }
        public int Index { get { return Owner == null ? -1 : Owner.ListToolItems.IndexOf(this); } }
    }

    public class ListToolItemsCollection : IEnumerable
    {
        readonly ListTool _owner;
        readonly List<ListToolItem> _list = new List<ListToolItem>();
        internal ListToolItemsCollection(ListTool owner) { _owner = owner; }
        public int Count { get { return _list.Count; } }
        public ListToolItem this[int index] { get { return _list[index]; } }
        public ListToolItem this[string key] { get { foreach (ListToolItem i in _list) if (i.Key == key) return i; return null; } }
        public ListToolItem Add(string key, string text) { ListToolItem i = new ListToolItem(key, text); i.Owner = _owner; _list.Add(i); _owner.Changed(); return i; }
        public void Clear() { _list.Clear(); _owner.Changed(); }
        public int IndexOf(ListToolItem item) { return _list.IndexOf(item); }
        public IEnumerator GetEnumerator() { return _list.GetEnumerator(); }
    }

    /// <summary>A list of items shown inline in menus; picking one selects it and raises ToolClick.</summary>
    public class ListTool : ToolBase
    {
        readonly ListToolItemsCollection _items;
        int _selected = -1;
        bool _check;
        public ListTool(string key) : base(key) { _items = new ListToolItemsCollection(this); }
        public ListToolItemsCollection ListToolItems { get { return ((ListTool)Root)._items; } }
        public int SelectedItemIndex { get { return ((ListTool)Root)._selected; } set { ((ListTool)Root)._selected = value; Changed(); } }
        public ListToolItem SelectedItem { get { int i = SelectedItemIndex; return i < 0 || i >= ListToolItems.Count ? null : ListToolItems[i]; } }
        public bool DisplayCheckmark { get { return ((ListTool)Root)._check; } set { ((ListTool)Root)._check = value; Changed(); } }

        internal void Changed() { if (Manager != null) Manager.Invalidate(); }

        internal override ToolStripItem CreateItem(bool inMenu, bool large)
        {
            ToolStripDropDownItem holder = inMenu ? (ToolStripDropDownItem)new ToolStripMenuItem(SharedProps.Caption, SmallImage) : new ToolStripDropDownButton(SharedProps.Caption, SmallImage);
            foreach (ListToolItem li in ListToolItems)
            {
                ListToolItem item = li;
                ToolStripMenuItem mi = new ToolStripMenuItem(li.Text);
                mi.Checked = DisplayCheckmark && SelectedItem == li;
                mi.Click += delegate { SelectedItemIndex = item.Index; OnClick(item); };
                holder.DropDownItems.Add(mi);
            }
            return holder;
        }

        internal override void UpdateItem(ToolStripItem i) { base.UpdateItem(i); }
    }

    /// <summary>A drop-down menu of tools.</summary>
    public class PopupMenuTool : ToolBase
    {
        readonly ToolsCollection _tools;
        bool _open;
        public PopupMenuTool(string key) : base(key) { _tools = new ToolsCollection(null, null); }
        public ToolsCollection Tools { get { return ((PopupMenuTool)Root)._tools; } }
        public DropDownArrowStyle DropDownArrowStyle { get; set; }
        public bool IsOpen { get { return ((PopupMenuTool)Root)._open; } }

        internal override ToolStripItem CreateItem(bool inMenu, bool large)
        {
            ToolStripDropDownItem d;
            if (inMenu) d = new ToolStripMenuItem();
            else if (DropDownArrowStyle == DropDownArrowStyle.Segmented)
            {
                ToolStripSplitButton sb = new ToolStripSplitButton();
                sb.ButtonClick += delegate { OnClick(null); };
                d = sb;
            }
            else d = new ToolStripDropDownButton();
            d.Text = SharedProps.Caption;
            d.Image = large ? (SharedProps.AppearancesLarge.Image ?? SmallImage) : SmallImage;
            if (large) { d.TextImageRelation = TextImageRelation.ImageAboveText; d.ImageScaling = ToolStripItemImageScaling.None; }
            Fill(d, this);
            return d;
        }

        /// <summary>Fills the drop-down when it opens, raising BeforeToolDropdown first and AfterToolCloseup when it closes.</summary>
        internal static void Fill(ToolStripDropDownItem d, ToolBase tool)
        {
            d.DropDownItems.Add(new ToolStripSeparator());
            d.DropDownOpening += delegate
            {
                // A handler's Cancel is never read in this stub, so the drop-down opens anyway. In
                // Infragistics, cancelling BeforeToolDropdown stops the drop-down.
                if (tool.Manager != null) tool.Manager.OnBeforeToolDropdown(new BeforeToolDropdownEventArgs(tool, d.Owner));
                d.DropDownItems.Clear();
                PopupMenuTool pm = tool as PopupMenuTool;
                if (pm != null) { pm.SetOpen(true); tool.Manager.FillItems(d.DropDownItems, pm.Tools, true); }
                else ((PopupGalleryTool)tool).FillDropDown(d);
                if (d.DropDownItems.Count == 0) d.DropDownItems.Add(new ToolStripSeparator());
            };
            d.DropDownClosed += delegate
            {
                PopupMenuTool pm = tool as PopupMenuTool;
                if (pm != null) pm.SetOpen(false);
                if (tool.Manager != null) tool.Manager.OnAfterToolCloseup(new ToolDropdownEventArgs(tool));
            };
        }

        internal void SetOpen(bool open) { ((PopupMenuTool)Root)._open = open; }
    }

    /// <summary>Hosts a control among the tools.</summary>
    public class ControlContainerTool : ToolBase
    {
        Control _control;
        public ControlContainerTool(string key) : base(key) { }
        public Control Control { get { return ((ControlContainerTool)Root)._control; } set { ((ControlContainerTool)Root)._control = value; } }
        public bool CanSetWidth { get; set; }
        internal override ToolStripItem CreateItem(bool inMenu, bool large)
        {
            if (Control == null) return new ToolStripLabel();
            if (Control.Parent != null) Control.Parent.Controls.Remove(Control);
            ToolStripControlHost h = new ToolStripControlHost(Control);
            if (SharedProps.Width > 0) h.Width = SharedProps.Width;
            return h;
        }
    }

    /// <summary>A text box tool; each edit raises ToolValueChanged and keys raise ToolKeyDown.</summary>
    public class TextBoxTool : ToolBase
    {
        string _text = "";
        ToolStripTextBox _last;
        public event ToolEventHandler ToolValueChanged;
        public TextBoxTool(string key) : base(key) { }

        TextBoxTool R { get { return (TextBoxTool)Root; } }
        public string Text
        {
            get { return R._last != null && !R._last.IsDisposed ? R._last.Text : R._text; }
            set { R._text = value ?? ""; foreach (ToolStripItem i in R.Items) if (i.Text != R._text) i.Text = R._text; }
        }
        public int SelectionStart { get { return R._last == null ? 0 : R._last.SelectionStart; } set { if (R._last != null) R._last.SelectionStart = value; } }
        public int SelectionLength { get { return R._last == null ? 0 : R._last.SelectionLength; } set { if (R._last != null) R._last.SelectionLength = value; } }

        internal override ToolStripItem CreateItem(bool inMenu, bool large)
        {
            ToolStripTextBox t = new ToolStripTextBox();
            t.Text = R._text;
            t.AutoSize = false;
            t.Width = SharedProps.Width > 0 ? SharedProps.Width : 120;
            t.Enter += delegate { R._last = t; };
            t.TextChanged += delegate
            {
                R._last = t;
                if (R._text == t.Text) return;
                R._text = t.Text;
                if (R.ToolValueChanged != null) R.ToolValueChanged(this, new ToolEventArgs(this));
            };
            t.KeyDown += delegate(object s, KeyEventArgs e) { if (Manager != null) Manager.OnToolKeyDown(new ToolKeyEventArgs(this, e.KeyData)); };
            if (R._last == null) R._last = t;
            return t;
        }
    }

    /// <summary>The list of the host form's MDI children; picking one activates it.</summary>
    public class MdiWindowListTool : ToolBase
    {
        public MdiWindowListTool(string key) : base(key) { }
        internal override ToolStripItem CreateItem(bool inMenu, bool large)
        {
            ToolStripMenuItem m = new ToolStripMenuItem(SharedProps.Caption ?? "Windows");
            m.DropDownItems.Add(new ToolStripSeparator());
            m.DropDownOpening += delegate
            {
                m.DropDownItems.Clear();
                Form host = Manager == null || Manager.DockWithinContainer == null ? null : Manager.DockWithinContainer.FindForm();
                if (host != null)
                    foreach (Form f in host.MdiChildren)
                    {
                        Form child = f;
                        ToolStripMenuItem i = new ToolStripMenuItem(f.Text);
                        i.Checked = host.ActiveMdiChild == f;
                        i.Click += delegate { child.Activate(); };
                        m.DropDownItems.Add(i);
                    }
                if (m.DropDownItems.Count == 0) m.DropDownItems.Add(new ToolStripMenuItem("(none)") { Enabled = false });
            };
            return m;
        }
    }

    #endregion

    #region Gallery

    public class GalleryToolItemSettings
    {
        Appearance _appearance;
        public Appearance Appearance { get { return _appearance ?? (_appearance = new Appearance()); } set { _appearance = value; } }
        public TextPlacement TextPlacement { get; set; }
    }

    public class GalleryToolItem
    {
        readonly GalleryToolItemSettings _settings = new GalleryToolItemSettings();
        public GalleryToolItem(string key) { Key = key; }
        public string Key { get; private set; }
        public string Title { get; set; }
        public object Tag { get; set; }
        public GalleryToolItemSettings Settings { get { return _settings; } }
    }

    public class GalleryToolItemCollection : IEnumerable
    {
        readonly List<GalleryToolItem> _list = new List<GalleryToolItem>();
        public int Count { get { return _list.Count; } }
        public GalleryToolItem this[int index] { get { return _list[index]; } }
        public GalleryToolItem this[string key] { get { int i = IndexOf(key); return i < 0 ? null : _list[i]; } }
        public int IndexOf(string key) { for (int i = 0; i < _list.Count; i++) if (_list[i].Key == key) return i; return -1; }
        public GalleryToolItem Insert(int index, string key) { GalleryToolItem g = new GalleryToolItem(key); _list.Insert(index, g); return g; }
        public void RemoveAt(int index) { _list.RemoveAt(index); }
        public IEnumerator GetEnumerator() { return _list.GetEnumerator(); }
    }

    /// <summary>The keys of the items in one gallery group.</summary>
    public class GalleryToolItemGroupItems
    {
        readonly List<string> _keys = new List<string>();
        public int Count { get { return _keys.Count; } }
        public int IndexOf(string key) { return _keys.IndexOf(key); }
        public void Add(string key) { _keys.Add(key); }
        public void Remove(string key) { if (!_keys.Remove(key)) throw new ArgumentException("No item " + key); }
        internal List<string> Keys { get { return _keys; } }
    }

    public class GalleryToolItemGroup
    {
        readonly GalleryToolItemGroupItems _items = new GalleryToolItemGroupItems();
        public GalleryToolItemGroup(string key) { Key = key; }
        public string Key { get; private set; }
        public string Text { get; set; }
        public GalleryToolItemGroupItems Items { get { return _items; } }
    }

    public class GalleryToolItemGroupCollection : IEnumerable
    {
        readonly List<GalleryToolItemGroup> _list = new List<GalleryToolItemGroup>();
        public int Count { get { return _list.Count; } }
        public GalleryToolItemGroup this[int index] { get { return _list[index]; } }
        public int IndexOf(string key) { for (int i = 0; i < _list.Count; i++) if (_list[i].Key == key) return i; return -1; }
        public GalleryToolItemGroup Add(string key) { GalleryToolItemGroup g = new GalleryToolItemGroup(key); _list.Add(g); return g; }
        public void Remove(GalleryToolItemGroup group) { _list.Remove(group); }
        public IEnumerator GetEnumerator() { return _list.GetEnumerator(); }
    }

    public class GalleryItemPadding
    {
        public int Left { get; set; }
        public int Right { get; set; }
        public int Top { get; set; }
        public int Bottom { get; set; }
    }

    /// <summary>A drop-down of picture items (grouped when groups are set) followed by its own tools.</summary>
    public class PopupGalleryTool : ToolBase
    {
        readonly GalleryToolItemCollection _items = new GalleryToolItemCollection();
        readonly GalleryToolItemGroupCollection _groups = new GalleryToolItemGroupCollection();
        readonly ToolsCollection _tools = new ToolsCollection(null, null);
        readonly GalleryToolItemSettings _itemSettings = new GalleryToolItemSettings();
        readonly GalleryItemPadding _padding = new GalleryItemPadding();
        int _minColumns;

        public event GalleryToolItemEventHandler GalleryToolItemClick;

        public PopupGalleryTool(string key) : base(key) { ItemSizeInDropDown = new Size(64, 64); }
        PopupGalleryTool R { get { return (PopupGalleryTool)Root; } }
        public GalleryToolItemCollection Items { get { return R._items; } }
        public GalleryToolItemGroupCollection Groups { get { return R._groups; } }
        public ToolsCollection Tools { get { return R._tools; } }
        public GalleryToolItemSettings ItemSettings { get { return R._itemSettings; } }
        public GalleryItemPadding ItemPadding { get { return R._padding; } }
        /// <summary>
        /// From here through MaxDropDownColumns the settings are kept but not read when the
        /// drop-down is built, except that ItemSizeInDropDown and PreferredDropDownColumns give
        /// WidthResolved. The drop-down here is a plain menu with one item per gallery item, with
        /// no preview, columns or resizing.
        /// </summary>
        public bool ShowPreviewInRibbon { get; set; }
        public ItemStyle ItemStyle { get; set; }
        public bool UseLargeImagesInItems { get; set; }
        public bool AllowResizeDropDown { get; set; }
        public Size ItemSizeInPreview { get; set; }
        public Size ItemSizeInDropDown { get; set; }
        public ShowGalleryItemText ShowItemText { get; set; }
        public int MinDropDownColumns { get { return _minColumns; } set { _minColumns = value; } }
        public int MaxDropDownColumns { get; set; }
        public int PreferredDropDownColumns { get; set; }
        public int WidthResolved { get { return SharedProps.Width > 0 ? SharedProps.Width : ItemSizeInDropDown.Width * Math.Max(1, PreferredDropDownColumns); } }
        public void ResetMinDropDownColumns() { _minColumns = 0; }

        internal override ToolStripItem CreateItem(bool inMenu, bool large)
        {
            ToolStripDropDownItem d = inMenu ? (ToolStripDropDownItem)new ToolStripMenuItem() : new ToolStripDropDownButton();
            d.Text = SharedProps.Caption;
            d.Image = large ? (SharedProps.AppearancesLarge.Image ?? SmallImage) : SmallImage;
            if (large) { d.TextImageRelation = TextImageRelation.ImageAboveText; d.ImageScaling = ToolStripItemImageScaling.None; }
            PopupMenuTool.Fill(d, this);
            return d;
        }

        internal void FillDropDown(ToolStripDropDownItem d)
        {
            List<GalleryToolItem> done = new List<GalleryToolItem>();
            foreach (GalleryToolItemGroup g in Groups)
            {
                d.DropDownItems.Add(new ToolStripLabel(g.Text) { Font = new Font(d.Font, FontStyle.Bold) });
                foreach (string key in g.Items.Keys)
                {
                    GalleryToolItem item = Items[key];
                    if (item != null) { d.DropDownItems.Add(ItemFor(item, d)); done.Add(item); }
                }
            }
            foreach (GalleryToolItem item in Items)
                if (!done.Contains(item)) d.DropDownItems.Add(ItemFor(item, d));
            if (Tools.Count > 0)
            {
                d.DropDownItems.Add(new ToolStripSeparator());
                Manager.FillItems(d.DropDownItems, Tools, true);
            }
        }

        ToolStripItem ItemFor(GalleryToolItem item, ToolStripDropDownItem owner)
        {
            Appearance a = item.Settings.Appearance;
            ToolStripMenuItem mi = new ToolStripMenuItem(item.Title, a.ImageResolved);
            mi.Click += delegate { if (R.GalleryToolItemClick != null) R.GalleryToolItemClick(this, new GalleryToolItemEventArgs(item)); };
            mi.MouseEnter += delegate
            {
                Control host = UltraToolbarsManager.OnForm(mi.Owner);
                Manager.OnMouseEnterElement(new UIElementEventArgs(new PopupGalleryItemUIElement(host, null, host.RectangleToClient(mi.Owner.RectangleToScreen(mi.Bounds)), item, this)));
            };
            mi.MouseLeave += delegate { Manager.OnMouseLeaveElement(new UIElementEventArgs(new UIElement(mi.Owner, null))); };
            return mi;
        }
    }

    #endregion

    #region Collections

    /// <summary>Tools of a toolbar, group, menu or application menu area; the manager's Tools hold the shared tools.</summary>
    public class ToolsCollection : IEnumerable
    {
        readonly List<ToolBase> _list = new List<ToolBase>();
        internal UltraToolbarsManager Manager;
        internal readonly RibbonGroup Group;
        readonly bool _root;

        internal ToolsCollection(UltraToolbarsManager manager, RibbonGroup group) : this(manager, group, false) { }
        internal ToolsCollection(UltraToolbarsManager manager, RibbonGroup group, bool root) { Manager = manager; Group = group; _root = root; }

        public int Count { get { return _list.Count; } }
        public ToolBase this[int index] { get { return _list[index]; } }
        /// <summary>
        /// A key that is not in the collection gives null in this stub, unlike Infragistics, whose
        /// keyed indexer throws. InsertTool and other callers here rely on the null.
        /// </summary>
        public ToolBase this[string key] { get { int i = IndexOf(key); return i < 0 ? null : _list[i]; } }
        public int IndexOf(string key) { for (int i = 0; i < _list.Count; i++) if (_list[i].Key == key) return i; return -1; }

        /// <summary>Adds a shared tool to the manager.</summary>
        public void Add(ToolBase tool)
        {
            tool.Manager = Manager;
            if (tool is PopupMenuTool) ((PopupMenuTool)tool).Tools.Manager = Manager;
            if (tool is PopupGalleryTool) ((PopupGalleryTool)tool).Tools.Manager = Manager;
            _list.Add(tool);
            Changed();
        }

        /// <summary>Places the manager's shared tool <paramref name="key"/> at <paramref name="index"/>.</summary>
        public ToolBase InsertTool(int index, string key)
        {
            UltraToolbarsManager m = Manager ?? UltraToolbarsManager.Current;
            ToolBase shared = m == null ? null : m.Tools[key];
            if (shared == null) throw new ArgumentException("No tool with key " + key, "key");
            ToolBase t = shared.CreateInstance();
            t.OwningRibbonGroup = Group;
            _list.Insert(index, t);
            Changed();
            return t;
        }

        /// <summary>Removes the placement with the same key as <paramref name="tool"/>.</summary>
        public void Remove(ToolBase tool)
        {
            if (tool == null) return;
            int i = IndexOf(tool.Key);
            if (i >= 0) RemoveAt(i);
        }

        public void RemoveAt(int index)
        {
            ToolBase t = _list[index];
            _list.RemoveAt(index);
            if (_root)
            {
                foreach (ToolStripItem i in t.Items) i.Dispose();
                t.Items.Clear();
            }
            Changed();
        }

        void Changed() { UltraToolbarsManager m = Manager ?? UltraToolbarsManager.Current; if (m != null) m.Invalidate(); }
        public IEnumerator GetEnumerator() { return new List<ToolBase>(_list).GetEnumerator(); }
    }

    public class UltraToolbar
    {
        readonly ToolsCollection _tools;
        readonly ToolbarSettings _settings = new ToolbarSettings();
        readonly UltraToolbarsManager _manager;
        bool _visible = true;
        internal UltraToolbar(UltraToolbarsManager manager, string key) { _manager = manager; Key = key; _tools = new ToolsCollection(manager, null); }
        public string Key { get; private set; }
        public string Text { get; set; }
        public object Tag { get; set; }
        public bool Visible { get { return _visible; } set { _visible = value; _manager.Invalidate(); } }
        public bool IsMainMenuBar { get; set; }
        public int DockedRow { get; set; }
        public ToolbarSettings Settings { get { return _settings; } }
        public ToolsCollection Tools { get { return _tools; } }
    }

    public class UltraToolbarsCollection : IEnumerable
    {
        readonly UltraToolbarsManager _manager;
        readonly List<UltraToolbar> _list = new List<UltraToolbar>();
        internal UltraToolbarsCollection(UltraToolbarsManager manager) { _manager = manager; }
        public int Count { get { return _list.Count; } }
        public UltraToolbar this[int index] { get { return _list[index]; } }
        /// <summary>
        /// As elsewhere in this stub, a missing key gives null, where Infragistics throws.
        /// </summary>
        public UltraToolbar this[string key] { get { int i = IndexOf(key); return i < 0 ? null : _list[i]; } }
        public int IndexOf(string key) { for (int i = 0; i < _list.Count; i++) if (_list[i].Key == key) return i; return -1; }
        public UltraToolbar AddToolbar(string key) { UltraToolbar t = new UltraToolbar(_manager, key); _list.Add(t); _manager.Invalidate(); return t; }
        public void Remove(UltraToolbar toolbar) { _list.Remove(toolbar); _manager.Invalidate(); }
        public void RemoveAt(int index) { _list.RemoveAt(index); _manager.Invalidate(); }
        public IEnumerator GetEnumerator() { return new List<UltraToolbar>(_list).GetEnumerator(); }
    }

    #endregion

    #region Ribbon

    public class RibbonGroup
    {
        readonly ToolsCollection _tools;
        public RibbonGroup(string key, string caption) { Key = key; Caption = caption; Visible = true; _tools = new ToolsCollection(null, this); }
        public string Key { get; private set; }
        public string Caption { get; set; }
        public object Tag { get; set; }
        /// <summary>
        /// Setting Visible or Caption on a group does not rebuild the strips in this stub, unlike a
        /// tab's Visible. The change shows only at the next rebuild that something else causes.
        /// LayoutAlignment is never read.
        /// </summary>
        public bool Visible { get; set; }
        public RibbonGroupLayoutAlignment LayoutAlignment { get; set; }
        public ToolsCollection Tools { get { return _tools; } }
        public RibbonGroupCollection ParentCollection { get; internal set; }
        public RibbonTab Tab { get { return ParentCollection == null ? null : ParentCollection.Tab; } }
    }

    public class RibbonGroupCollection : IEnumerable
    {
        readonly RibbonTab _tab;
        readonly List<RibbonGroup> _list = new List<RibbonGroup>();
        internal RibbonGroupCollection(RibbonTab tab) { _tab = tab; }
        internal RibbonTab Tab { get { return _tab; } }
        public int Count { get { return _list.Count; } }
        public RibbonGroup this[int index] { get { return _list[index]; } }
        public RibbonGroup this[string key] { get { int i = IndexOf(key); return i < 0 ? null : _list[i]; } }
        public int IndexOf(string key) { for (int i = 0; i < _list.Count; i++) if (_list[i].Key == key) return i; return -1; }
        public void Insert(int index, RibbonGroup group)
        {
            group.ParentCollection = this;
            group.Tools.Manager = _tab.Manager;
            _list.Insert(index, group);
            Changed();
        }
        public RibbonGroup Add(string key) { RibbonGroup g = new RibbonGroup(key, key); Insert(_list.Count, g); return g; }
        public void Remove(RibbonGroup group) { if (_list.Remove(group)) group.ParentCollection = null; Changed(); }
        void Changed() { UltraToolbarsManager m = _tab.Manager ?? UltraToolbarsManager.Current; if (m != null) m.Invalidate(); }
        public IEnumerator GetEnumerator() { return new List<RibbonGroup>(_list).GetEnumerator(); }
    }

    public class RibbonTab
    {
        readonly RibbonGroupCollection _groups;
        bool _visible = true;
        internal UltraToolbarsManager Manager;
        public RibbonTab(string key, string caption) { Key = key; Caption = caption; _groups = new RibbonGroupCollection(this); }
        public string Key { get; private set; }
        public string Caption { get; set; }
        public object Tag { get; set; }
        public bool Visible { get { return _visible; } set { _visible = value; if (Manager != null) Manager.Invalidate(); } }
        public RibbonGroupCollection Groups { get { return _groups; } }
        public ContextualTabGroup ContextualTabGroup { get; internal set; }
        public UIElement UIElement { get { return new RibbonTabAreaUIElement(Manager == null ? null : Manager.GroupsStrip, null); } }
    }

    public class RibbonTabCollection : IEnumerable
    {
        readonly Ribbon _ribbon;
        readonly List<RibbonTab> _list = new List<RibbonTab>();
        internal RibbonTabCollection(Ribbon ribbon) { _ribbon = ribbon; }
        public int Count { get { return _list.Count; } }
        public RibbonTab this[int index] { get { return _list[index]; } }
        /// <summary>
        /// As elsewhere in this stub, a missing key gives null, where Infragistics throws.
        /// </summary>
        public RibbonTab this[string key] { get { foreach (RibbonTab t in _list) if (t.Key == key) return t; return null; } }
        public void Add(RibbonTab tab)
        {
            tab.Manager = _ribbon.Manager;
            foreach (RibbonGroup g in tab.Groups) g.Tools.Manager = _ribbon.Manager;
            _list.Add(tab);
            _ribbon.Manager.Invalidate();
        }
        public IEnumerator GetEnumerator() { return new List<RibbonTab>(_list).GetEnumerator(); }
    }

    /// <summary>The tabs of one contextual tab group, shared with the ribbon's tabs.</summary>
    public class ContextualTabGroupTabs : IEnumerable
    {
        readonly ContextualTabGroup _group;
        readonly List<RibbonTab> _list = new List<RibbonTab>();
        internal ContextualTabGroupTabs(ContextualTabGroup group) { _group = group; }
        public int Count { get { return _list.Count; } }
        public RibbonTab this[int index] { get { return _list[index]; } }
        public void Add(RibbonTab tab) { tab.ContextualTabGroup = _group; _list.Add(tab); }
        public IEnumerator GetEnumerator() { return _list.GetEnumerator(); }
    }

    public class ContextualTabGroup
    {
        readonly ContextualTabGroupTabs _tabs;
        readonly Appearance _caption = new Appearance();
        readonly UltraToolbarsManager _manager;
        bool _visible = true;
        internal ContextualTabGroup(UltraToolbarsManager manager, string key) { _manager = manager; Key = key; Caption = key; _tabs = new ContextualTabGroupTabs(this); }
        public string Key { get; private set; }
        public string Caption { get; set; }
        public Appearance CaptionAppearance { get { return _caption; } }
        public ContextualTabGroupTabs Tabs { get { return _tabs; } }
        public bool Visible { get { return _visible; } set { _visible = value; _manager.Invalidate(); } }
    }

    public class ContextualTabGroupCollection : IEnumerable
    {
        readonly UltraToolbarsManager _manager;
        readonly List<ContextualTabGroup> _list = new List<ContextualTabGroup>();
        internal ContextualTabGroupCollection(UltraToolbarsManager manager) { _manager = manager; }
        public int Count { get { return _list.Count; } }
        public ContextualTabGroup this[int index] { get { return _list[index]; } }
        public int IndexOf(string key) { for (int i = 0; i < _list.Count; i++) if (_list[i].Key == key) return i; return -1; }
        public ContextualTabGroup Add(string key) { ContextualTabGroup g = new ContextualTabGroup(_manager, key); _list.Add(g); _manager.Invalidate(); return g; }
        public IEnumerator GetEnumerator() { return new List<ContextualTabGroup>(_list).GetEnumerator(); }
    }

    /// <summary>A tool area of the ribbon (quick access, tab item, application menu parts).</summary>
    public class RibbonToolArea
    {
        readonly ToolsCollection _tools;
        readonly ToolbarSettings _settings = new ToolbarSettings();
        internal RibbonToolArea(UltraToolbarsManager manager) { _tools = new ToolsCollection(manager, null); }
        public ToolsCollection Tools { get { return _tools; } }
        public ToolbarSettings Settings { get { return _settings; } }
    }

    public class ApplicationMenu
    {
        readonly RibbonToolArea _left, _right, _footer;
        internal ApplicationMenu(UltraToolbarsManager m) { _left = new RibbonToolArea(m); _right = new RibbonToolArea(m); _footer = new RibbonToolArea(m); }
        public RibbonToolArea ToolAreaLeft { get { return _left; } }
        public RibbonToolArea ToolAreaRight { get { return _right; } }
        public RibbonToolArea FooterToolbar { get { return _footer; } }
    }

    public class Ribbon
    {
        readonly UltraToolbarsManager _manager;
        readonly RibbonTabCollection _tabs;
        readonly ContextualTabGroupCollection _contextual;
        readonly ApplicationMenu _appMenu;
        readonly RibbonToolArea _quick, _tabItems;
        readonly RibbonGroupSettings _groupSettings = new RibbonGroupSettings();
        RibbonTab _selected;
        bool _visible, _minimized;
        Appearance _captionArea;

        internal Ribbon(UltraToolbarsManager manager)
        {
            _manager = manager;
            _tabs = new RibbonTabCollection(this);
            _contextual = new ContextualTabGroupCollection(manager);
            _appMenu = new ApplicationMenu(manager);
            _quick = new RibbonToolArea(manager);
            _tabItems = new RibbonToolArea(manager);
        }

        internal UltraToolbarsManager Manager { get { return _manager; } }
        public RibbonTabCollection Tabs { get { return _tabs; } }
        public ContextualTabGroupCollection ContextualTabGroups { get { return _contextual; } }
        public ApplicationMenu ApplicationMenu { get { return _appMenu; } }
        public RibbonToolArea QuickAccessToolbar { get { return _quick; } }
        public RibbonToolArea TabItemToolbar { get { return _tabItems; } }
        public RibbonGroupSettings GroupSettings { get { return _groupSettings; } }
        public Image ApplicationMenuButtonImage { get; set; }
        public Appearance CaptionAreaAppearance { get { return _captionArea ?? (_captionArea = new Appearance()); } set { _captionArea = value; } }
        public bool Visible { get { return _visible; } set { _visible = value; _manager.Invalidate(); } }
        public bool IsMinimized { get { return _minimized; } set { _minimized = value; _manager.Invalidate(); } }
        public RibbonTab SelectedTab { get { return _selected; } set { _selected = value; _manager.Invalidate(); } }
    }

    #endregion

    /// <summary>Where the manager's strips are shown at one side of the form.</summary>
    public class UltraToolbarsDockArea : Control
    {
        UltraToolbarsManager _manager;
        DockedPosition _position;

        public UltraToolbarsManager ToolbarsManager
        {
            get { return _manager; }
            set { _manager = value; if (value != null) value.Register(this); }
        }

        public DockedPosition DockedPosition
        {
            get { return _position; }
            set
            {
                _position = value;
                Dock = value == DockedPosition.Bottom ? DockStyle.Bottom : value == DockedPosition.Left ? DockStyle.Left : value == DockedPosition.Right ? DockStyle.Right : DockStyle.Top;
            }
        }

        public int InitialResizeAreaExtent { get; set; }
    }

    public class UltraToolbarsManager : Component, ISupportInitialize, IMessageFilter
    {
        [ThreadStatic] internal static UltraToolbarsManager Current;
        readonly Ribbon _ribbon;
        readonly UltraToolbarsCollection _toolbars;
        readonly ToolsCollection _tools;
        readonly ToolbarSettings _toolbarSettings = new ToolbarSettings();
        UltraToolbarsDockArea _top;
        int _updating;
        bool _dirty, _posted;
        internal ToolStrip GroupsStrip;

        public event UIElementEventHandler MouseEnterElement;
        public event UIElementEventHandler MouseLeaveElement;
        public event ToolClickEventHandler ToolClick;
        public event BeforeToolDropdownEventHandler BeforeToolDropdown;
        public event ToolDropdownEventHandler AfterToolCloseup;
        public event ToolKeyEventHandler ToolKeyDown;

        public UltraToolbarsManager()
        {
            Current = this;
            _ribbon = new Ribbon(this);
            _toolbars = new UltraToolbarsCollection(this);
            _tools = new ToolsCollection(this, null, true);
            Application.AddMessageFilter(this);
        }

        public UltraToolbarsManager(IContainer container) : this() { if (container != null) container.Add(this); }

        public Ribbon Ribbon { get { return _ribbon; } }
        public UltraToolbarsCollection Toolbars { get { return _toolbars; } }
        public ToolsCollection Tools { get { return _tools; } }
        public ToolbarSettings ToolbarSettings { get { return _toolbarSettings; } }
        public int DesignerFlags { get; set; }
        public Control DockWithinContainer { get; set; }
        public Type DockWithinContainerBaseType { get; set; }
        /// <summary>
        /// Of the settings from here through ToolTipDisplayStyle, only ShowToolTips is read in this
        /// stub. The others are kept and have no effect, while Infragistics applies them to the
        /// form, the menus and runtime customizing.
        /// </summary>
        public FormDisplayStyle FormDisplayStyle { get; set; }
        public bool Office2007UICompatibility { get; set; }
        public RuntimeCustomizationOptions RuntimeCustomizationOptions { get; set; }
        public int ShowFullMenusDelay { get; set; }
        public bool ShowQuickCustomizeButton { get; set; }
        public bool ShowToolTips { get; set; }
        public ToolTipDisplayStyle ToolTipDisplayStyle { get; set; }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Application.RemoveMessageFilter(this);
            base.Dispose(disposing);
        }

        /// <summary>A key pressed anywhere in the form runs the enabled tool with that shortcut, as the real manager does.</summary>
        bool IMessageFilter.PreFilterMessage(ref Message m)
        {
            if (m.Msg != 0x100 && m.Msg != 0x104) return false; // WM_KEYDOWN, WM_SYSKEYDOWN
            Control c = Control.FromChildHandle(m.HWnd), host = (Control)_top ?? DockWithinContainer;
            if (c == null || host == null || c.TopLevelControl != host.TopLevelControl) return false;
            Keys keys = (Keys)(int)(long)m.WParam | Control.ModifierKeys;
            foreach (ToolBase t in _tools)
                if (t.SharedProps.Shortcut != Shortcut.None && (Keys)t.SharedProps.Shortcut == keys && t.EnabledResolved)
                {
                    t.OnClick(null);
                    return true;
                }
            return false;
        }

        public void BeginInit() { _updating++; }
        public void EndInit() { EndUpdate(); }
        public void BeginUpdate() { _updating++; }
        public void EndUpdate() { if (_updating > 0) _updating--; if (_updating == 0 && _dirty) Rebuild(); }

        /// <summary>Gives <paramref name="control"/> a context menu with the tools of the popup menu tool <paramref name="key"/>.</summary>
        public void SetContextMenuUltra(Control control, string key)
        {
            PopupMenuTool pm = _tools[key] as PopupMenuTool;
            if (control == null || pm == null) return;
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add(new ToolStripSeparator());
            menu.Opening += delegate
            {
                // Cancel set by a BeforeToolDropdown handler is never read here, so the context
                // menu still opens. Infragistics stops the drop-down when it is cancelled.
                OnBeforeToolDropdown(new BeforeToolDropdownEventArgs(pm, control));
                menu.Items.Clear();
                FillItems(menu.Items, pm.Tools, true);
            };
            menu.Closed += delegate { OnAfterToolCloseup(new ToolDropdownEventArgs(pm)); };
            control.ContextMenuStrip = menu;
        }

        internal void Register(UltraToolbarsDockArea area)
        {
            if (area.DockedPosition == DockedPosition.Top || _top == null) _top = area;
            Invalidate();
        }

        /// <summary>Rebuilds the strips now, or once the update ends, or on the next message when a strip is in use (unless the host is disposed by then).</summary>
        internal void Invalidate()
        {
            _dirty = true;
            if (_updating > 0 || _posted) return;
            Control host = _top != null ? (Control)_top : DockWithinContainer;
            if (host != null && host.IsHandleCreated)
            {
                _posted = true;
                host.BeginInvoke(new MethodInvoker(delegate { _posted = false; if (_updating == 0 && _dirty && !host.IsDisposed) Rebuild(); }));
            }
            else Rebuild();
        }

        void Rebuild()
        {
            _dirty = false;
            UltraToolbarsDockArea area = _top;
            if (area == null)
            {
                if (DockWithinContainer == null) return;
                area = new UltraToolbarsDockArea();
                area.DockedPosition = DockedPosition.Top;
                DockWithinContainer.Controls.Add(area);
                _top = area;
            }
            foreach (ToolBase t in _tools) t.Items.Clear();
            area.SuspendLayout();
            List<Control> old = new List<Control>();
            foreach (Control c in area.Controls) old.Add(c);
            area.Controls.Clear();
            foreach (Control c in old) c.Dispose();
            GroupsStrip = null;

            List<ToolStrip> strips = new List<ToolStrip>();
            if (_ribbon.Visible) BuildRibbon(strips);
            List<UltraToolbar> bars = new List<UltraToolbar>();
            foreach (UltraToolbar tb in _toolbars) if (tb.Visible) bars.Add(tb);
            bars.Sort(delegate(UltraToolbar a, UltraToolbar b) { return a.DockedRow.CompareTo(b.DockedRow); });
            foreach (UltraToolbar tb in bars)
            {
                ToolStrip s = tb.IsMainMenuBar ? new MenuStrip() : new ToolStrip();
                s.GripStyle = ToolStripGripStyle.Hidden;
                s.Text = tb.Text;
                FillItems(s.Items, tb.Tools, false);
                strips.Add(s);
            }
            int height = 0;
            for (int i = strips.Count - 1; i >= 0; i--)
            {
                strips[i].Dock = DockStyle.Top;
                Attach(strips[i]);
                area.Controls.Add(strips[i]);
            }
            foreach (ToolStrip s in strips) height += s.PreferredSize.Height;
            area.Height = height;
            area.ResumeLayout();
            Form f = area.FindForm();
            if (f != null && f.MainMenuStrip == null)
                foreach (ToolStrip s in strips) if (s is MenuStrip) { f.MainMenuStrip = (MenuStrip)s; break; }
        }

        void BuildRibbon(List<ToolStrip> strips)
        {
            MenuStrip top = new MenuStrip();
            ToolStripMenuItem app = new ToolStripMenuItem(_ribbon.ApplicationMenuButtonImage == null ? "File" : "", _ribbon.ApplicationMenuButtonImage);
            app.ImageScaling = ToolStripItemImageScaling.None;
            FillItems(app.DropDownItems, _ribbon.ApplicationMenu.ToolAreaLeft.Tools, true);
            AddSection(app.DropDownItems, _ribbon.ApplicationMenu.ToolAreaRight.Tools);
            AddSection(app.DropDownItems, _ribbon.ApplicationMenu.FooterToolbar.Tools);
            top.Items.Add(app);
            FillItems(top.Items, _ribbon.QuickAccessToolbar.Tools, false);

            RibbonTab selected = _ribbon.SelectedTab;
            List<RibbonTab> shown = new List<RibbonTab>();
            foreach (RibbonTab t in _ribbon.Tabs)
                if (t.Visible && (t.ContextualTabGroup == null || t.ContextualTabGroup.Visible)) shown.Add(t);
            if (selected == null || !shown.Contains(selected)) selected = shown.Count > 0 ? shown[0] : null;
            foreach (RibbonTab t in shown)
            {
                RibbonTab tab = t;
                ToolStripMenuItem b = new ToolStripMenuItem(t.Caption);
                b.Checked = t == selected;
                if (t.ContextualTabGroup != null) b.BackColor = t.ContextualTabGroup.CaptionAppearance.BackColor;
                b.Click += delegate
                {
                    if (_ribbon.SelectedTab == tab && !_ribbon.IsMinimized) _ribbon.IsMinimized = true;
                    else { _ribbon.IsMinimized = false; _ribbon.SelectedTab = tab; }
                };
                top.Items.Add(b);
            }
            FillItems(top.Items, _ribbon.TabItemToolbar.Tools, false);
            strips.Add(top);

            ToolStrip groups = new ToolStrip();
            groups.GripStyle = ToolStripGripStyle.Hidden;
            GroupsStrip = groups;
            if (selected != null)
                foreach (RibbonGroup g in selected.Groups)
                {
                    if (!g.Visible) continue;
                    if (groups.Items.Count > 0) groups.Items.Add(new ToolStripSeparator());
                    ToolStripLabel caption = new ToolStripLabel(g.Caption);
                    caption.ForeColor = SystemColors.GrayText;
                    groups.Items.Add(caption);
                    FillItems(groups.Items, g.Tools, false);
                }
            if (!_ribbon.IsMinimized && groups.Items.Count > 0) strips.Add(groups);
        }

        void AddSection(ToolStripItemCollection items, ToolsCollection tools)
        {
            if (tools.Count == 0) return;
            if (items.Count > 0) items.Add(new ToolStripSeparator());
            FillItems(items, tools, true);
        }

        /// <summary>Adds an item for each placement in <paramref name="tools"/>.</summary>
        internal void FillItems(ToolStripItemCollection items, ToolsCollection tools, bool inMenu)
        {
            foreach (ToolBase t in tools)
            {
                if (t.InstanceProps.IsFirstInGroup && items.Count > 0) items.Add(new ToolStripSeparator());
                t.Manager = this;
                ToolStripItem item = t.CreateItem(inMenu, t.InstanceProps.PreferredSizeOnRibbon == RibbonToolSize.Large && !inMenu);
                t.Root.Items.Add(item);
                t.UpdateItem(item);
                // A list tool shows its items in the menu itself; its caption is not for the user.
                if (inMenu && t is ListTool)
                {
                    ToolStripItem[] listItems = new ToolStripItem[((ToolStripDropDownItem)item).DropDownItems.Count];
                    ((ToolStripDropDownItem)item).DropDownItems.CopyTo(listItems, 0);
                    items.AddRange(listItems);
                    continue;
                }
                ToolBase tool = t;
                item.MouseEnter += delegate
                {
                    ToolStrip owner = item.Owner;
                    if (owner == null) return;
                    tool.Bounds = owner.RectangleToScreen(item.Bounds);
                    Control host = OnForm(owner);
                    OnMouseEnterElement(new UIElementEventArgs(new ToolUIElement(host, new UltraToolbarsDockAreaUIElement(host), host.RectangleToClient(tool.Bounds), tool)));
                };
                EventHandler leave = delegate { OnMouseLeaveElement(new UIElementEventArgs(new ToolUIElement(item.Owner, null, item.Bounds, tool))); };
                item.MouseLeave += leave;
                // A press leaves the tool too, as the real tools' dialogs take the mouse: a tip still
                // waiting to show does not show over the dialog the click opens.
                item.MouseDown += delegate { leave(item, EventArgs.Empty); };
                items.Add(item);
            }
        }

        /// <summary>The control on a form that the items of <paramref name="c"/> are reported in: a drop-down reports the strip or control it dropped from, as the real drop-downs belong to a form.</summary>
        internal static Control OnForm(Control c)
        {
            while (c is ToolStripDropDown)
                c = ((ToolStripDropDown)c).OwnerItem != null ? ((ToolStripDropDown)c).OwnerItem.Owner : c is ContextMenuStrip ? ((ContextMenuStrip)c).SourceControl : null;
            return c;
        }

        void Attach(ToolStrip s)
        {
            s.MouseLeave += delegate { OnMouseLeaveElement(new UIElementEventArgs(new UltraToolbarsDockAreaUIElement(s))); };
        }

        internal void OnMouseEnterElement(UIElementEventArgs e) { if (MouseEnterElement != null) MouseEnterElement(this, e); }
        internal void OnMouseLeaveElement(UIElementEventArgs e) { if (MouseLeaveElement != null) MouseLeaveElement(this, e); }
        internal void OnToolClick(ToolClickEventArgs e) { if (ToolClick != null) ToolClick(this, e); }
        internal void OnBeforeToolDropdown(BeforeToolDropdownEventArgs e) { if (BeforeToolDropdown != null) BeforeToolDropdown(this, e); }
        internal void OnAfterToolCloseup(ToolDropdownEventArgs e) { if (AfterToolCloseup != null) AfterToolCloseup(this, e); }
        internal void OnToolKeyDown(ToolKeyEventArgs e) { if (ToolKeyDown != null) ToolKeyDown(this, e); }
    }

    #region Event arguments

    public class ToolEventArgs : EventArgs
    {
        readonly ToolBase _tool;
        public ToolEventArgs(ToolBase tool) { _tool = tool; }
        public ToolBase Tool { get { return _tool; } }
    }

    public class ToolClickEventArgs : ToolEventArgs
    {
        readonly ListToolItem _item;
        public ToolClickEventArgs(ToolBase tool, ListToolItem listToolItem) : base(tool) { _item = listToolItem; }
        public ListToolItem ListToolItem { get { return _item; } }
    }

    public class ToolDropdownEventArgs : ToolEventArgs
    {
        public ToolDropdownEventArgs(ToolBase tool) : base(tool) { }
    }

    public class BeforeToolDropdownEventArgs : CancelEventArgs
    {
        readonly ToolBase _tool;
        readonly Control _source;
        public BeforeToolDropdownEventArgs(ToolBase tool, Control sourceControl) { _tool = tool; _source = sourceControl; }
        public ToolBase Tool { get { return _tool; } }
        public Control SourceControl { get { return _source; } }
    }

    public class ToolKeyEventArgs : ToolEventArgs
    {
        readonly Keys _keyData;
        public ToolKeyEventArgs(ToolBase tool, Keys keyData) : base(tool) { _keyData = keyData; }
        public Keys KeyCode { get { return _keyData & Keys.KeyCode; } }
        public Keys KeyData { get { return _keyData; } }
    }

    public class GalleryToolItemEventArgs : EventArgs
    {
        readonly GalleryToolItem _item;
        public GalleryToolItemEventArgs(GalleryToolItem item) { _item = item; }
        public GalleryToolItem Item { get { return _item; } }
    }

    public delegate void ToolClickEventHandler(object sender, ToolClickEventArgs e);
    public delegate void ToolEventHandler(object sender, ToolEventArgs e);
    public delegate void ToolDropdownEventHandler(object sender, ToolDropdownEventArgs e);
    public delegate void BeforeToolDropdownEventHandler(object sender, BeforeToolDropdownEventArgs e);
    public delegate void ToolKeyEventHandler(object sender, ToolKeyEventArgs e);
    public delegate void GalleryToolItemEventHandler(object sender, GalleryToolItemEventArgs e);

    #endregion
}
