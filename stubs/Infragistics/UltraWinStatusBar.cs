// Stand-in for the Infragistics control library (Infragistics.Win.UltraWinStatusBar), written from this project's calls.
// UltraStatusBar is a WinForms StatusStrip; each panel is a status label or a progress bar.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using ProgressBarStyle = Infragistics.Win.UltraWinProgressBar.ProgressBarStyle;

namespace Infragistics.Win.UltraWinStatusBar
{
    public enum PanelSizingMode { Default, Fixed, Automatic, Adjustable, Spring }
    public enum PanelStyle { Default, Text, AutoStatusText, Button, StateButton, ControlContainer, Date, Time, KeyState, Link, MDIList, Marquee, ProgressBar, CursorPosition }
    public enum ViewStyle { Default, Standard, Office2003, VisualStudio2005, Office2007 }

    public class ProgressBarInfo
    {
        readonly UltraStatusPanel _panel;
        int _min, _max = 100, _value;
        ProgressBarStyle _style;
        Appearance _fill;
        internal ProgressBarInfo(UltraStatusPanel panel) { _panel = panel; }
        public int Minimum { get { return _min; } set { _min = value; _panel.Update(); } }
        public int Maximum { get { return _max; } set { _max = value; _panel.Update(); } }
        public int Value { get { return _value; } set { _value = value; _panel.Update(); } }
        public ProgressBarStyle Style { get { return _style; } set { _style = value; _panel.Update(); } }
        public Appearance FillAppearance { get { return _fill ?? (_fill = new Appearance()); } set { _fill = value; } }
    }

    public class UltraStatusPanel
    {
        readonly ProgressBarInfo _progress;
        ToolStripItem _item;
        PanelStyle _style;
        PanelSizingMode _sizing;
        string _text;
        bool _visible = true;
        int _width;

        public UltraStatusPanel() { _progress = new ProgressBarInfo(this); }
        public string Key { get; set; }
        public object Tag { get; set; }
        public ProgressBarInfo ProgressBarInfo { get { return _progress; } }
        /// <summary>
        /// Changing the style after the panel is added leaves its old item on the strip in this
        /// stub. An Infragistics panel takes on the new style.
        /// </summary>
        public PanelStyle Style { get { return _style; } set { _style = value; _item = null; } }
        public PanelSizingMode SizingMode { get { return _sizing; } set { _sizing = value; Update(); } }
        public string Text { get { return _text; } set { _text = value; Update(); } }
        public bool Visible { get { return _visible; } set { _visible = value; Update(); } }
        public int Width { get { return _width; } set { _width = value; Update(); } }

        /// <summary>The tool strip item that shows the panel.</summary>
        internal ToolStripItem Item
        {
            get
            {
                if (_item == null)
                {
                    if (_style == PanelStyle.ProgressBar) _item = new ToolStripProgressBar();
                    else { ToolStripStatusLabel l = new ToolStripStatusLabel(); l.TextAlign = System.Drawing.ContentAlignment.MiddleLeft; _item = l; }
                    Update();
                }
                return _item;
            }
        }

        internal void Update()
        {
            if (_item == null) return;
            _item.Visible = _visible;
            if (_width > 0) _item.Width = _width;
            ToolStripStatusLabel label = _item as ToolStripStatusLabel;
            if (label != null) { label.Text = _text; label.Spring = _sizing == PanelSizingMode.Spring; }
            ToolStripProgressBar bar = _item as ToolStripProgressBar;
            if (bar != null)
            {
                bar.Style = _progress.Style == ProgressBarStyle.Marquee ? System.Windows.Forms.ProgressBarStyle.Marquee : System.Windows.Forms.ProgressBarStyle.Continuous;
                bar.Minimum = Math.Min(_progress.Minimum, _progress.Maximum);
                bar.Maximum = Math.Max(_progress.Minimum, _progress.Maximum);
                bar.Value = Math.Max(bar.Minimum, Math.Min(bar.Maximum, _progress.Value));
            }
        }
    }

    public class StatusPanelsCollection : IEnumerable
    {
        readonly UltraStatusBar _bar;
        readonly List<UltraStatusPanel> _list = new List<UltraStatusPanel>();
        internal StatusPanelsCollection(UltraStatusBar bar) { _bar = bar; }
        public int Count { get { return _list.Count; } }
        public UltraStatusPanel this[int index] { get { return _list[index]; } }
        /// <summary>
        /// A key that is not in the collection gives null in this stub, unlike Infragistics, whose
        /// keyed indexer throws.
        /// </summary>
        public UltraStatusPanel this[string key] { get { foreach (UltraStatusPanel p in _list) if (p.Key == key) return p; return null; } }
        public UltraStatusPanel Add(string key) { UltraStatusPanel p = new UltraStatusPanel(); p.Key = key; Add(p); return p; }
        public void Add(UltraStatusPanel panel) { _list.Add(panel); _bar.Items.Add(panel.Item); }
        public void AddRange(UltraStatusPanel[] panels) { foreach (UltraStatusPanel p in panels) Add(p); }
        public IEnumerator GetEnumerator() { return _list.GetEnumerator(); }
    }

    public class UltraStatusBar : StatusStrip
    {
        readonly StatusPanelsCollection _panels;
        public UltraStatusBar() { _panels = new StatusPanelsCollection(this); SizingGrip = false; }
        public StatusPanelsCollection Panels { get { return _panels; } }
        public UIElementBorderStyle BorderStyle { get; set; }
        public ViewStyle ViewStyle { get; set; }
    }
}
