using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Elrora.Shared
{
	/// <summary>
	/// Gradient panel with a sheen of StyledColor rising from its bottom edge and an overlay image
	/// stretched over the whole panel.
	/// </summary>
	public class StyledGradientPanel : GradientPanel
	{
		private Color _styledColor = Color.Empty;
		private Image _overlayImage;
		private bool _showOverlay = true;

		[Category("Appearance")]
		[Description("Colour of the sheen along the bottom edge; Empty for none.")]
		public Color StyledColor
		{
			get { return _styledColor; }
			set { _styledColor = value; Invalidate(); }
		}

		[Category("Appearance")]
		[DefaultValue(null)]
		public Image OverlayImage
		{
			get { return _overlayImage; }
			set { _overlayImage = value; Invalidate(); }
		}

		[Category("Appearance")]
		[DefaultValue(true)]
		public bool ShowOverlay
		{
			get { return _showOverlay; }
			set { _showOverlay = value; Invalidate(); }
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);
			Rectangle rect = this.ClientRectangle;
			// LinearGradientBrush throws on an empty rectangle.
			if (rect.Width <= 0 || rect.Height <= 0)
				return;
			if (_styledColor != Color.Empty && _styledColor.A > 0)
			{
				// The sheen covers the bottom third plus one pixel. At height 90 it starts at y 59
				// and is 31 high.
				Rectangle sheen = new Rectangle(0, rect.Height - rect.Height / 3 - 1, rect.Width, rect.Height / 3 + 1);
				// The brush extends one pixel past each edge so its wrap-around falls outside the
				// fill. Alpha runs from 0 at the top to 96 at the bottom.
				using (LinearGradientBrush brush = new LinearGradientBrush(new Rectangle(sheen.X, sheen.Y - 1, sheen.Width, sheen.Height + 2),
					Color.FromArgb(0, _styledColor), Color.FromArgb(96, _styledColor), LinearGradientMode.Vertical))
					e.Graphics.FillRectangle(brush, sheen);
			}
			if (_showOverlay && _overlayImage != null)
				e.Graphics.DrawImage(_overlayImage, rect);
		}
	}
}
