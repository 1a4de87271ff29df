using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Elrora.Shared
{
	/// <summary>
	/// Label that draws a soft shadow one pixel below and right of its text. When a Url is set it
	/// shows the hand cursor of a link; the owner handles Click.
	/// </summary>
	public class ShadowLabel : Label
	{
		private string _url;
		private string[] _themeColor;
		private bool _useMediumFont;

		[Category("Behavior")]
		[DefaultValue(null)]
		[Description("Address the label links to; null for a plain label.")]
		public string Url
		{
			get { return _url; }
			set
			{
				_url = value;
				if (_url != null)
					this.Cursor = Cursors.Hand;
				this.Invalidate();
			}
		}

		[Category("Appearance")]
		[DefaultValue(null)]
		[Description("Names of the theme colors the text is drawn in, the first one the theme has winning; the themed form that hosts the label applies them.")]
		public string[] ThemeColor
		{
			get { return _themeColor; }
			set { _themeColor = value; }
		}

		[Category("Appearance")]
		[DefaultValue(false)]
		[Description("True to draw the text in a medium (12 point) size of the label's font.")]
		public bool UseMediumFont
		{
			get { return _useMediumFont; }
			set
			{
				if (value)
					this.Font = new Font(this.Font.FontFamily, 12F, this.Font.Style, GraphicsUnit.Point);
				else if (_useMediumFont)
					this.ResetFont();
				_useMediumFont = value;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (this.Text.Length > 0 && this.Enabled)
			{
				RectangleF rect = this.ClientRectangle;
				rect.Offset(1, 1);
				using (StringFormat format = new StringFormat())
				using (SolidBrush shadow = new SolidBrush(Color.FromArgb(64, 0, 0, 0)))
				{
					int align = (int)this.TextAlign;
					// ContentAlignment uses one bit per cell: 0x111 left, 0x222 centre, 0x444 right
					// columns, and rows of 0x007 top, 0x070 middle, 0x700 bottom.
					format.Alignment = (align & 0x222) != 0 ? StringAlignment.Center : (align & 0x444) != 0 ? StringAlignment.Far : StringAlignment.Near;
					format.LineAlignment = (align & 0x070) != 0 ? StringAlignment.Center : (align & 0x700) != 0 ? StringAlignment.Far : StringAlignment.Near;
					format.HotkeyPrefix = this.UseMnemonic ? System.Drawing.Text.HotkeyPrefix.Show : System.Drawing.Text.HotkeyPrefix.None;
					e.Graphics.DrawString(this.Text, this.Font, shadow, rect, format);
				}
			}
			base.OnPaint(e);
		}
	}
}
