// Stand-in for the Infragistics control library (Infragistics.Win.UltraWinDock), written from this project's calls.
// UltraDockManager docks each pane's control in a WinForms panel at a side of the host form (with a splitter
// and a caption carrying close and pin buttons), or floats it in a tool window.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinDock
{
    public enum DockedLocation { DockedLeft, DockedRight, DockedTop, DockedBottom, Floating }
    public enum PaneDoubleClickAction { Default, None, Dock, Float, ToggleDockState }
    public enum CaptionStyle { Default, Standard, VisualStudio, Office2003, VisualStudio2005 }
    public enum DragWindowStyle { Default, Standard, Layered, LayeredWindowWithIndicators, Office }
    public enum WindowStyle { Default, Windows, FloatingToolWindow, VisualStudio2005, Office2003 }
    public enum PaneButton { Close, Pin, Maximize, Menu }

    /// <summary>A control that takes part in docking; a higher PriorityLevel keeps it outside the docked windows.</summary>
    public interface IDockingArea
    {
        int PriorityLevel { get; }
    }

    public static class DockingAreaManager
    {
        public const int PRIORITY_LEVEL_DOCKED_WINDOW = 100;
    }

    public class PaneSettings
    {
        /// <summary>
        /// Of the three appearances, this stub reads only the image of CaptionAppearance;
        /// TabAppearance and ActiveCaptionAppearance are stored without effect, whereas the library
        /// applies them to pane tabs and to the caption of the active pane.
        /// </summary>
        Appearance _tab, _caption, _active;
        public Appearance TabAppearance { get { return _tab ?? (_tab = new Appearance()); } set { _tab = value; } }
        public Appearance CaptionAppearance { get { return _caption ?? (_caption = new Appearance()); } set { _caption = value; } }
        public Appearance ActiveCaptionAppearance { get { return _active ?? (_active = new Appearance()); } set { _active = value; } }
        /// <summary>
        /// Of these flags, the stub reads only AllowFloating, when a caption is double-clicked; the
        /// others are stored without effect, whereas the library uses them to limit where a user
        /// may dock, tab or resize the pane.
        /// </summary>
        public DefaultableBoolean AllowFloating { get; set; }
        public DefaultableBoolean AllowResize { get; set; }
        public DefaultableBoolean AllowDockAsTab { get; set; }
        public DefaultableBoolean AllowDockBottom { get; set; }
        public DefaultableBoolean AllowDockLeft { get; set; }
        public DefaultableBoolean AllowDockRight { get; set; }
        public DefaultableBoolean AllowDockTop { get; set; }
        public PaneDoubleClickAction DoubleClickAction { get; set; }
    }

    public abstract class DockablePaneBase
    {
        readonly PaneSettings _settings = new PaneSettings();
        protected DockablePaneBase(string key) { Key = key; }
        public string Key { get; set; }
        public string Text { get; set; }
        public object Tag { get; set; }
        public PaneSettings Settings { get { return _settings; } }
        public UltraDockManager Manager { get; internal set; }
    }

    /// <summary>A pane that shows one control.</summary>
    public class DockableControlPane : DockablePaneBase
    {
        readonly Control _control;
        Panel _holder;
        Label _caption;
        Button _close, _pin;
        Form _float;
        bool _closed, _pinned = true, _active;

        public DockableControlPane(string key, string text, Control control) : base(key)
        {
            Text = text;
            _control = control;
        }

        public Control Control { get { return _control; } }
        /// <summary>
        /// Stored only: nothing flies out in this stub, so the size is never used, unlike the
        /// library, which sizes an unpinned pane's fly-out with it.
        /// </summary>
        public Size FlyoutSize { get; set; }
        public Rectangle OriginalControlBounds { get; set; }
        public DockAreaPane DockAreaPane { get; internal set; }
        public bool Closed { get { return _closed; } }
        public bool IsActive { get { return _active; } }
        public bool IsFloating { get { return _float != null; } }
        /// <summary>
        /// Unpinning here only switches the caption button between "-" and "+", and the pane stays
        /// docked and visible; the library instead collapses an unpinned pane into a tab at the
        /// edge of the host and slides it out when needed.
        /// </summary>
        public bool Pinned { get { return _pinned; } set { _pinned = value; UpdateCaption(); } }

        /// <summary>The caption and the control, in one panel.</summary>
        internal Panel Holder
        {
            get
            {
                if (_holder != null) return _holder;
                _holder = new Panel();
                _holder.Dock = DockStyle.Fill;
                Panel bar = new Panel();
                bar.Dock = DockStyle.Top;
                bar.Height = 20;
                bar.BackColor = SystemColors.ActiveCaption;
                _caption = new Label();
                _caption.Dock = DockStyle.Fill;
                _caption.ForeColor = SystemColors.ActiveCaptionText;
                _caption.TextAlign = ContentAlignment.MiddleLeft;
                _caption.DoubleClick += delegate { if (Settings.DoubleClickAction != PaneDoubleClickAction.None && Settings.AllowFloating != DefaultableBoolean.False) ToggleDockState(); };
                _close = CaptionButton("x", PaneButton.Close);
                _pin = CaptionButton("", PaneButton.Pin);
                bar.Controls.Add(_caption);
                bar.Controls.Add(_pin);
                bar.Controls.Add(_close);
                if (_control != null)
                {
                    _control.Dock = DockStyle.Fill;
                    _control.Enter += delegate { SetActive(true); };
                    _control.Leave += delegate { SetActive(false); };
                    _holder.Controls.Add(_control);
                }
                _holder.Controls.Add(bar);
                UpdateCaption();
                return _holder;
            }
        }

        Button CaptionButton(string text, PaneButton which)
        {
            Button b = new Button();
            b.Text = text;
            b.Width = 20;
            b.Dock = DockStyle.Right;
            b.FlatStyle = FlatStyle.Flat;
            b.FlatAppearance.BorderSize = 0;
            b.TabStop = false;
            b.Click += delegate
            {
                if (which == PaneButton.Close) Close();
                else if (_pinned) Unpin(); else Pin();
                if (Manager != null) Manager.OnAfterPaneButtonClick(new PaneButtonEventArgs(this, which));
            };
            return b;
        }

        void UpdateCaption()
        {
            if (_caption == null) return;
            _caption.Text = Text;
            _pin.Text = _pinned ? "-" : "+";
            Image img = Settings.CaptionAppearance.ImageResolved;
            if (img != null) { _caption.Image = img; _caption.ImageAlign = ContentAlignment.MiddleLeft; _caption.Text = "     " + Text; }
        }

        void SetActive(bool active)
        {
            if (_active == active) return;
            _active = active;
            if (Manager != null)
            {
                if (active) Manager.OnPaneActivate(new ControlPaneEventArgs(this));
                else Manager.OnPaneDeactivate(new ControlPaneEventArgs(this));
            }
        }

        void ShowHolder(bool visible)
        {
            if (_float != null) { _float.Visible = visible; return; }
            if (DockAreaPane != null) DockAreaPane.UpdateVisible();
        }

        public void Show() { _closed = false; UpdateCaption(); ShowHolder(true); }

        public void Close()
        {
            if (_closed) return;
            _closed = true;
            ShowHolder(false);
            if (_active) SetActive(false);
        }

        public void Pin() { Pinned = true; }
        public void Unpin() { Pinned = false; }
        public void Activate() { _closed = false; ShowHolder(true); if (_control != null) _control.Focus(); }

        /// <summary>Floats the pane in a tool window at <paramref name="bounds"/>, or docks it back.</summary>
        public void Float(bool floating, Rectangle bounds)
        {
            if (floating == IsFloating) return;
            Panel holder = Holder;
            if (floating)
            {
                _float = new Form();
                _float.FormBorderStyle = FormBorderStyle.SizableToolWindow;
                _float.ShowInTaskbar = false;
                _float.StartPosition = FormStartPosition.Manual;
                _float.Text = Text;
                if (bounds.Width > 0 && bounds.Height > 0) _float.Bounds = bounds;
                if (Manager != null && Manager.HostControl != null) _float.Owner = Manager.HostControl.FindForm();
                holder.Parent = _float;
                _float.FormClosing += delegate(object s, FormClosingEventArgs e)
                {
                    if (e.CloseReason != CloseReason.UserClosing) return;
                    e.Cancel = true;
                    Close();
                };
                if (DockAreaPane != null) DockAreaPane.UpdateVisible();
                if (!_closed) _float.Show();
            }
            else
            {
                Form f = _float;
                _float = null;
                if (DockAreaPane != null) holder.Parent = DockAreaPane.Panel;
                f.Dispose();
                if (DockAreaPane != null) DockAreaPane.UpdateVisible();
            }
            if (Manager != null) Manager.OnAfterToggleDockState(new PaneEventArgs(this));
        }

        public void ToggleDockState() { Float(!IsFloating, OriginalControlBounds); }
    }

    public class DockablePanesCollection : IEnumerable
    {
        readonly DockAreaPane _area;
        readonly List<DockableControlPane> _list = new List<DockableControlPane>();
        internal DockablePanesCollection(DockAreaPane area) { _area = area; }
        public int Count { get { return _list.Count; } }
        public DockableControlPane this[int index] { get { return _list[index]; } }
        public DockableControlPane this[string key] { get { foreach (DockableControlPane p in _list) if (p.Key == key) return p; return null; } }
        public void Add(DockableControlPane pane) { _list.Add(pane); pane.DockAreaPane = _area; _area.PaneAdded(pane); }
        public IEnumerator GetEnumerator() { return _list.GetEnumerator(); }
    }

    /// <summary>A side area of the host that holds docked panes.</summary>
    public class DockAreaPane : DockablePaneBase
    {
        readonly DockedLocation _location;
        readonly DockablePanesCollection _panes;
        internal readonly Panel Panel = new Panel();
        internal readonly Splitter Splitter = new Splitter();

        public DockAreaPane(DockedLocation location) : this(location, Guid.NewGuid().ToString()) { }
        public DockAreaPane(DockedLocation location, string key) : base(key)
        {
            _location = location;
            _panes = new DockablePanesCollection(this);
            DockStyle d = location == DockedLocation.DockedRight ? DockStyle.Right : location == DockedLocation.DockedTop ? DockStyle.Top : location == DockedLocation.DockedBottom ? DockStyle.Bottom : DockStyle.Left;
            Panel.Dock = d;
            Splitter.Dock = d;
        }

        public DockedLocation DockedLocation { get { return _location; } }
        public DockablePanesCollection Panes { get { return _panes; } }
        public Size Size { get { return Panel.Size; } set { Panel.Size = value; } }

        internal void PaneAdded(DockableControlPane pane)
        {
            pane.Manager = Manager;
            Panel.Controls.Add(pane.Holder);
            UpdateVisible();
        }

        internal void UpdateVisible()
        {
            bool any = false;
            foreach (DockableControlPane p in _panes)
            {
                bool shown = !p.Closed && !p.IsFloating;
                p.Holder.Visible = shown;
                any |= shown;
            }
            Panel.Visible = Splitter.Visible = any;
        }
    }

    public class DockAreasCollection : IEnumerable
    {
        readonly UltraDockManager _manager;
        readonly List<DockAreaPane> _list = new List<DockAreaPane>();
        internal DockAreasCollection(UltraDockManager manager) { _manager = manager; }
        public int Count { get { return _list.Count; } }
        public DockAreaPane this[int index] { get { return _list[index]; } }

        public void Add(DockAreaPane area)
        {
            _list.Add(area);
            area.Manager = _manager;
            foreach (DockableControlPane p in area.Panes) p.Manager = _manager;
            _manager.Place(area);
        }

        /// <summary>Removes the area with this key, or the area that holds the pane with this key.</summary>
        public void Remove(string key)
        {
            foreach (DockAreaPane a in _list)
                if (a.Key == key || a.Panes[key] != null)
                {
                    _list.Remove(a);
                    foreach (DockableControlPane p in a.Panes) if (p.IsFloating) p.Float(false, Rectangle.Empty);
                    if (a.Panel.Parent != null) a.Panel.Parent.Controls.Remove(a.Panel);
                    if (a.Splitter.Parent != null) a.Splitter.Parent.Controls.Remove(a.Splitter);
                    return;
                }
        }

        public IEnumerator GetEnumerator() { return _list.GetEnumerator(); }
    }

    public class UltraDockManager : Component, ISupportInitialize
    {
        readonly DockAreasCollection _areas;
        readonly PaneSettings _defaults = new PaneSettings();

        public event PaneEventHandler AfterToggleDockState;
        public event ControlPaneEventHandler PaneActivate;
        public event ControlPaneEventHandler PaneDeactivate;
        public event PaneButtonEventHandler AfterPaneButtonClick;

        public UltraDockManager() { _areas = new DockAreasCollection(this); }
        public UltraDockManager(IContainer container) : this() { if (container != null) container.Add(this); }

        public Control HostControl { get; set; }
        public DockAreasCollection DockAreas { get { return _areas; } }
        public PaneSettings DefaultPaneSettings { get { return _defaults; } }
        /// <summary>
        /// These animation, timing and style properties are only stored: the stub always docks
        /// plain panels with the same simple caption and never animates or auto-hides, whereas the
        /// library changes its look and behaviour by them.
        /// </summary>
        public bool AnimationEnabled { get; set; }
        public int AutoHideDelay { get; set; }
        public UIElementBorderStyle BorderStyleSplitterBars { get; set; }
        public UIElementButtonStyle CaptionButtonStyle { get; set; }
        public CaptionStyle CaptionStyle { get; set; }
        public double DragWindowOpacity { get; set; }
        public DragWindowStyle DragWindowStyle { get; set; }
        public Infragistics.Win.UltraWinTabs.TabStyle UnpinnedTabStyle { get; set; }
        public WindowStyle WindowStyle { get; set; }

        public void BeginInit() { }
        public void EndInit() { }

        public DockablePaneBase PaneFromKey(string key)
        {
            foreach (DockAreaPane a in _areas)
            {
                if (a.Key == key) return a;
                DockableControlPane p = a.Panes[key];
                if (p != null) return p;
            }
            return null;
        }

        /// <summary>Docks the area's panel inside the host's other docked controls, outside its fill control.</summary>
        internal void Place(DockAreaPane area)
        {
            if (HostControl == null) return;
            Control.ControlCollection cs = HostControl.Controls;
            cs.Add(area.Splitter);
            cs.Add(area.Panel);
            int idx = 0;
            for (int i = 0; i < cs.Count; i++)
            {
                Control c = cs[i];
                if (c == area.Panel || c == area.Splitter) continue;
                if (c.Dock == DockStyle.Fill || c is MdiClient) idx = i + 1;
            }
            cs.SetChildIndex(area.Panel, Math.Min(idx, cs.Count - 1));
            cs.SetChildIndex(area.Splitter, Math.Min(idx, cs.Count - 1));
            area.UpdateVisible();
        }

        internal void OnAfterToggleDockState(PaneEventArgs e) { if (AfterToggleDockState != null) AfterToggleDockState(this, e); }
        internal void OnPaneActivate(ControlPaneEventArgs e) { if (PaneActivate != null) PaneActivate(this, e); }
        internal void OnPaneDeactivate(ControlPaneEventArgs e) { if (PaneDeactivate != null) PaneDeactivate(this, e); }
        internal void OnAfterPaneButtonClick(PaneButtonEventArgs e) { if (AfterPaneButtonClick != null) AfterPaneButtonClick(this, e); }
    }

    /// <summary>The strip where unpinned panes show their tabs; panes stay docked in the stand-in, so it stays empty.</summary>
    public class UnpinnedTabArea : Control
    {
        public UltraDockManager Owner { get; set; }
    }

    /// <summary>The fly-out holder of unpinned panes; unused by the stand-in.</summary>
    public class AutoHideControl : Control
    {
        public AutoHideControl() { Visible = false; } // the flyout area: nothing flies out here, so it stays hidden
        public UltraDockManager Owner { get; set; }
    }

    public class PaneEventArgs : EventArgs
    {
        readonly DockablePaneBase _pane;
        public PaneEventArgs(DockablePaneBase pane) { _pane = pane; }
        public DockablePaneBase Pane { get { return _pane; } }
    }

    public class ControlPaneEventArgs : EventArgs
    {
        readonly DockableControlPane _pane;
        public ControlPaneEventArgs(DockableControlPane pane) { _pane = pane; }
        public DockableControlPane Pane { get { return _pane; } }
    }

    public class PaneButtonEventArgs : EventArgs
    {
        readonly DockableControlPane _pane;
        readonly PaneButton _button;
        public PaneButtonEventArgs(DockableControlPane pane, PaneButton button) { _pane = pane; _button = button; }
        public DockableControlPane Pane { get { return _pane; } }
        public PaneButton Button { get { return _button; } }
    }

    public delegate void PaneEventHandler(object sender, PaneEventArgs e);
    public delegate void ControlPaneEventHandler(object sender, ControlPaneEventArgs e);
    public delegate void PaneButtonEventHandler(object sender, PaneButtonEventArgs e);
}
