// Stand-in for the Infragistics control library (Infragistics.Win), written from this project's calls.
// Plain data types shared by the other stand-in controls; the controls are built on WinForms.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Shared
{
    internal sealed class SharedNamespace { }
}

namespace Infragistics.Win
{
    public enum DefaultableBoolean { Default, True, False }
    public enum HAlign { Default, Left, Center, Right }
    public enum VAlign { Default, Top, Middle, Bottom }
    public enum GradientStyle { Default, None, Vertical, Horizontal, BackwardDiagonal, ForwardDiagonal, Elliptical, Rectangular, Circular, VerticalBump, HorizontalBump }
    public enum GradientAlignment { Default, Element, Client, Form, Container }
    public enum Alpha { Default, UseAlphaLevel, Opaque, Transparent }
    public enum UIElementBorderStyle { Default, None, Solid, Dashed, Dotted, Inset, InsetSoft, Raised, RaisedSoft, Rounded1, Rounded4, TwoColor, WindowsVista }
    public enum UIElementButtonStyle { Default, Borderless, Button, Button3D, ButtonSoft, Flat, Popup, PopupBorderless, PopupSoft, WindowsXPCommandButton, Office2007RibbonButton }
    public enum HeaderStyle { Default, Standard, XPThemed, WindowsXPCommand, WindowsVista }
    public enum Office2007ColorScheme { Blue, Black, Silver }

    /// <summary>The global Office 2007 colour scheme; the WinForms stand-ins only remember it.</summary>
    public static class Office2007ColorTable
    {
        public static Office2007ColorScheme ColorScheme { get; set; }
    }

    public struct DefaultableInteger
    {
        // Only constructed by the project's code; nothing reads a value back.
        public DefaultableInteger(int value) { }
    }

    public class FontData
    {
        public DefaultableBoolean Bold { get; set; }
        public DefaultableBoolean Italic { get; set; }
        public DefaultableBoolean Underline { get; set; }
        public float SizeInPoints { get; set; }
        public string Name { get; set; }

        /// <summary>A font derived from <paramref name="baseFont"/> with these settings applied.</summary>
        public Font Apply(Font baseFont)
        {
            if (baseFont == null || (Bold == DefaultableBoolean.Default && Italic == DefaultableBoolean.Default && Underline == DefaultableBoolean.Default && SizeInPoints <= 0 && Name == null))
                return baseFont;
            FontStyle style = baseFont.Style;
            if (Bold == DefaultableBoolean.True) style |= FontStyle.Bold; else if (Bold == DefaultableBoolean.False) style &= ~FontStyle.Bold;
            if (Italic == DefaultableBoolean.True) style |= FontStyle.Italic; else if (Italic == DefaultableBoolean.False) style &= ~FontStyle.Italic;
            if (Underline == DefaultableBoolean.True) style |= FontStyle.Underline; else if (Underline == DefaultableBoolean.False) style &= ~FontStyle.Underline;
            return new Font(Name ?? baseFont.FontFamily.Name, SizeInPoints > 0 ? SizeInPoints : baseFont.SizeInPoints, style);
        }
    }

    /// <summary>Colours, image and alignment of a part of a control.</summary>
    public class Appearance
    {
        FontData _fontData;
        public Appearance() { }
        public Appearance(string key) { Key = key; }
        public string Key { get; set; }
        public Color BackColor { get; set; }
        public Color BackColor2 { get; set; }
        public GradientStyle BackGradientStyle { get; set; }
        public GradientAlignment BackGradientAlignment { get; set; }
        public Color ForeColor { get; set; }
        public Color BorderColor { get; set; }
        public Alpha BorderAlpha { get; set; }
        public Alpha ForegroundAlpha { get; set; }
        public object Image { get; set; }
        public HAlign ImageHAlign { get; set; }
        public VAlign ImageVAlign { get; set; }
        public HAlign TextHAlign { get; set; }
        public VAlign TextVAlign { get; set; }
        public string TextHAlignAsString { get { return TextHAlign.ToString(); } set { TextHAlign = (HAlign)Enum.Parse(typeof(HAlign), value, true); } }
        public string TextVAlignAsString { get { return TextVAlign.ToString(); } set { TextVAlign = (VAlign)Enum.Parse(typeof(VAlign), value, true); } }
        public FontData FontData { get { return _fontData ?? (_fontData = new FontData()); } }

        /// <summary>The image as a <see cref="System.Drawing.Image"/>, whether an Image or an Icon was set.</summary>
        public Image ImageResolved
        {
            get
            {
                if (Image is Image) return (Image)Image;
                if (Image is Icon) return ((Icon)Image).ToBitmap();
                return null;
            }
        }

        /// <summary>Copies the set colours and font onto a WinForms control.</summary>
        public void ApplyTo(Control c)
        {
            if (c == null) return;
            if (!BackColor.IsEmpty && BackColor.A == 255) c.BackColor = BackColor;
            if (!ForeColor.IsEmpty) c.ForeColor = ForeColor;
            if (_fontData != null) c.Font = _fontData.Apply(c.Font);
        }
    }

    /// <summary>What a drop-down cell picks from.</summary>
    public interface IValueList
    {
        int ItemCount { get; }
        object GetValue(int index);
        string GetText(int index);
    }

    /// <summary>A list of values with display texts, used by drop-down cells.</summary>
    public class ValueList : IValueList
    {
        readonly ValueListItemsCollection _items = new ValueListItemsCollection();
        public ValueListItemsCollection ValueListItems { get { return _items; } }
        public int ItemCount { get { return _items.Count; } }
        public object GetValue(int index) { return _items[index].DataValue; }
        public string GetText(int index) { return _items[index].DisplayText; }
    }

    public class ValueListItem
    {
        Appearance _appearance;
        public ValueListItem() { }
        public ValueListItem(object dataValue) : this(dataValue, dataValue == null ? null : dataValue.ToString()) { }
        public ValueListItem(object dataValue, string displayText) { DataValue = dataValue; DisplayText = displayText; }
        public object DataValue { get; set; }
        public string DisplayText { get; set; }
        public object Tag { get; set; }
        public Appearance Appearance { get { return _appearance ?? (_appearance = new Appearance()); } set { _appearance = value; } }
        public override string ToString() { return DisplayText; }
    }

    public class ValueListItemsCollection : CollectionBase
    {
        public ValueListItem this[int index] { get { return (ValueListItem)List[index]; } }
        public ValueListItem Add(object dataValue) { return Add(new ValueListItem(dataValue)); }
        public ValueListItem Add(object dataValue, string displayText) { return Add(new ValueListItem(dataValue, displayText)); }
        public ValueListItem Add(ValueListItem item) { List.Add(item); return item; }
        public void AddRange(ValueListItem[] items) { foreach (ValueListItem i in items) List.Add(i); }
        public bool Contains(object dataValue)
        {
            foreach (ValueListItem i in List) if (Equals(i.DataValue, dataValue)) return true;
            return false;
        }
    }

    /// <summary>A visible part of a control. The stand-ins have one element per control.</summary>
    public class UIElement
    {
        readonly Control _control;
        readonly UIElement _parent;
        readonly Rectangle? _rect;
        public UIElement(Control control, UIElement parent) { _control = control; _parent = parent; }
        public UIElement(Control control, UIElement parent, Rectangle rect) : this(control, parent) { _rect = rect; }
        public UIElement Parent { get { return _parent; } }
        public Control Control { get { return _control; } }
        public Rectangle Rect { get { return _rect ?? (_control == null ? Rectangle.Empty : _control.ClientRectangle); } }
        /// <summary>
        /// Infragistics clips this rectangle to the element's parents; this stub gives the whole
        /// element rectangle.
        /// </summary>
        public Rectangle ClipRect { get { return Rect; } }

        /// <summary>The element at a client point; the stand-in has no finer parts than the control itself.</summary>
        public virtual UIElement ElementFromPoint(Point point)
        {
            return Rect.Contains(point) ? this : null;
        }

        /// <summary>The object this element shows (a grid row, a tool), if any.</summary>
        internal object Context;

        /// <summary>The object of type <paramref name="type"/> shown by this element or its parents.</summary>
        public virtual object GetContext(Type type)
        {
            for (UIElement e = this; e != null; e = e.Parent)
                if (e.Context != null && type.IsInstanceOfType(e.Context)) return e.Context;
            return null;
        }
    }

    public class UIElementEventArgs : EventArgs
    {
        readonly UIElement _element;
        public UIElementEventArgs(UIElement element) { _element = element; }
        public UIElement Element { get { return _element; } }
    }

    public delegate void UIElementEventHandler(object sender, UIElementEventArgs e);
}

namespace Infragistics.Win.ImageAndTextUIElement
{
    /// <summary>The text part of an image-and-text element.</summary>
    public class ImageAndTextDependentTextUIElement : UIElement
    {
        public ImageAndTextDependentTextUIElement(Control control, UIElement parent) : base(control, parent) { }
    }

    /// <summary>The image part of an image-and-text element.</summary>
    public class ImageAndTextDependentImageUIElement : UIElement
    {
        public ImageAndTextDependentImageUIElement(Control control, UIElement parent) : base(control, parent) { }
    }
}

namespace Infragistics.Win.UltraWinProgressBar
{
    public enum ProgressBarStyle { Default, Segmented, Continuous, Marquee }
}

namespace Infragistics.Win.UltraWinTabs
{
    public enum TabStyle { Default, Flat, PropertyPage, StateButtons, Office2003, VisualStudio2005, Office2007Ribbon }
}
