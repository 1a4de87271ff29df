// Stand-in for the Infragistics control library (Infragistics.Win.UltraWinEditors), written from this project's calls.
// UltraTextEditor is a WinForms TextBox with real buttons beside it that raise EditorButtonClick;
// UltraColorPicker is a text box with a button that opens the WinForms colour dialog.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinEditors
{
    public class EditorButton
    {
        Appearance _appearance;
        internal UltraTextEditor Owner;
        internal readonly EditorButtonControl Control;

        public EditorButton() : this(null) { }
        public EditorButton(string key)
        {
            Key = key;
            Control = new EditorButtonControl(this);
            Width = 24;
        }

        public string Key { get; set; }
        public string Text { get { return Control.Text; } set { Control.Text = value; } }
        public object Tag { get; set; }
        public int Width { get { return Control.Width; } set { Control.Width = value; } }
        public bool Enabled { get { return Control.Enabled; } set { Control.Enabled = value; } }
        public bool Visible { get { return Control.Visible; } set { Control.Visible = value; } }
        public Appearance Appearance { get { return _appearance ?? (_appearance = new Appearance()); } set { _appearance = value; Control.Invalidate(); } }

        /// <summary>The WinForms button; it shows the appearance's image whenever it paints.</summary>
        internal class EditorButtonControl : Button
        {
            readonly EditorButton _owner;
            object _shown;
            public EditorButtonControl(EditorButton owner) { _owner = owner; TabStop = false; Dock = DockStyle.Left; FlatStyle = FlatStyle.System; }

            protected override void OnPaint(PaintEventArgs e)
            {
                object src = _owner._appearance == null ? null : _owner._appearance.Image;
                if (src != _shown)
                {
                    _shown = src;
                    FlatStyle = src == null ? FlatStyle.System : FlatStyle.Standard;
                    Image = _owner._appearance.ImageResolved;
                }
                base.OnPaint(e);
            }

            protected override void OnClick(EventArgs e)
            {
                base.OnClick(e);
                if (_owner.Owner != null) _owner.Owner.RaiseButtonClick(_owner);
            }
        }
    }

    public class EditorButtonsCollection : IEnumerable
    {
        readonly UltraTextEditor _owner;
        readonly bool _left;
        readonly List<EditorButton> _list = new List<EditorButton>();
        internal EditorButtonsCollection(UltraTextEditor owner, bool left) { _owner = owner; _left = left; }
        public int Count { get { return _list.Count; } }
        public EditorButton this[int index] { get { return _list[index]; } }
        public EditorButton this[string key] { get { foreach (EditorButton b in _list) if (b.Key == key) return b; return null; } }

        public void Add(EditorButton button)
        {
            _list.Add(button);
            button.Owner = _owner;
            _owner.PlaceButton(button, _left);
        }

        public IEnumerator GetEnumerator() { return _list.GetEnumerator(); }
    }

    public class EditorButtonEventArgs : EventArgs
    {
        readonly EditorButton _button;
        readonly object _context;
        public EditorButtonEventArgs(EditorButton button, object context) { _button = button; _context = context; }
        public EditorButton Button { get { return _button; } }
        public object Context { get { return _context; } }
    }

    public delegate void EditorButtonEventHandler(object sender, EditorButtonEventArgs e);

    /// <summary>A text box with optional buttons at its left and right.</summary>
    public class UltraTextEditor : UserControl, ISupportInitialize
    {
        readonly TextBox _text = new TextBox();
        readonly EditorButtonsCollection _left, _right;

        public event EditorButtonEventHandler EditorButtonClick;
        public event EventHandler ValueChanged;

        public UltraTextEditor()
        {
            _left = new EditorButtonsCollection(this, true);
            _right = new EditorButtonsCollection(this, false);
            _text.Dock = DockStyle.Fill;
            _text.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            _text.TextChanged += delegate(object s, EventArgs e) { base.Text = _text.Text; OnTextChanged(e); if (ValueChanged != null) ValueChanged(this, e); };
            Controls.Add(_text);
            Height = _text.PreferredHeight;
        }

        [Browsable(true)]
        public override string Text { get { return _text.Text; } set { _text.Text = value; } }
        public bool Multiline { get { return _text.Multiline; } set { _text.Multiline = value; } }
        public CharacterCasing CharacterCasing { get { return _text.CharacterCasing; } set { _text.CharacterCasing = value; } }
        /// <summary>
        /// Only stored: the inner TextBox is always editable, whereas in the library a false value
        /// leaves the editor out of edit mode until it takes focus.
        /// </summary>
        public bool AlwaysInEditMode { get; set; }
        public bool AcceptsReturn { get { return _text.AcceptsReturn; } set { _text.AcceptsReturn = value; } }
        public bool AcceptsTab { get { return _text.AcceptsTab; } set { _text.AcceptsTab = value; } }
        public ScrollBars Scrollbars { get { return _text.ScrollBars; } set { _text.ScrollBars = value; } }
        public bool WordWrap { get { return _text.WordWrap; } set { _text.WordWrap = value; } }
        public EditorButtonsCollection ButtonsLeft { get { return _left; } }
        public EditorButtonsCollection ButtonsRight { get { return _right; } }
        /// <summary>
        /// Only stored and hides the base property, so the control never resizes itself to its text
        /// in this stub.
        /// </summary>
        public bool AutoSize { get; set; }

        public void BeginInit() { }
        public void EndInit() { }

        internal void PlaceButton(EditorButton b, bool left)
        {
            b.Control.Dock = left ? DockStyle.Left : DockStyle.Right;
            Controls.Add(b.Control);
            _text.BringToFront();
        }

        internal void RaiseButtonClick(EditorButton b)
        {
            if (EditorButtonClick != null) EditorButtonClick(this, new EditorButtonEventArgs(b, null));
        }

        protected override void OnEnabledChanged(EventArgs e) { base.OnEnabledChanged(e); _text.Enabled = Enabled; }
        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); _text.Focus(); }
    }

    /// <summary>A colour box: shows the colour and opens the colour dialog from its button.</summary>
    public class UltraColorPicker : UserControl, ISupportInitialize
    {
        /// <summary>
        /// This picker shows only a colour swatch, and its button opens the standard WinForms
        /// ColorDialog, whereas the library's picker drops down its own colour palette and shows
        /// the colour as text beside the swatch.
        /// </summary>
        readonly Panel _swatch = new Panel();
        readonly Button _button = new Button();
        Color _color = Color.Black;

        public event EventHandler ColorChanged;
        public event EventHandler ValueChanged;

        public UltraColorPicker()
        {
            _swatch.Dock = DockStyle.Fill;
            _swatch.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            _button.Dock = DockStyle.Right;
            _button.Width = 24;
            _button.Text = "...";
            _button.Click += delegate
            {
                using (ColorDialog d = new ColorDialog())
                {
                    d.Color = _color;
                    if (d.ShowDialog(this) == DialogResult.OK) Color = d.Color;
                }
            };
            Controls.Add(_swatch);
            Controls.Add(_button);
            _swatch.BackColor = _color;
            Height = 21;
        }

        public Color Color
        {
            get { return _color; }
            set
            {
                if (_color == value) return;
                _color = value;
                _swatch.BackColor = value.A == 255 ? value : Color.FromArgb(255, value);
                if (ColorChanged != null) ColorChanged(this, EventArgs.Empty);
                if (ValueChanged != null) ValueChanged(this, EventArgs.Empty);
            }
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}
