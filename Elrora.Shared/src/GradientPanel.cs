/*
 * Paints a panel background in three layers, each over the last: a gradient between BackColor and
 * BackColor2 fills the whole client area, then the optional image goes near the top-right corner,
 * then an optional translucent white band covers the top. Every property setter stores its value
 * and calls Invalidate, so the next paint picks it up, and all drawing happens in
 * OnPaintBackground.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Elrora.Shared
{
	/// <summary>
	/// Panel filled with a gradient from BackColor to BackColor2, with an optional image and an
	/// optional glass highlight over its upper part.
	/// </summary>
	/// <remarks>
	/// GradientScale (percent of the panel size) and GradientOffset place the rectangle the
	/// gradient spans. Linear and Reflected use GradientAngle; Vertical and BackwardDiagonal use
	/// their own direction; Radial fades from BackColor2 at the centre to BackColor at the edge.
	/// </remarks>
	public class GradientPanel : BufferedPanel
	{
		private Color _backColor2 = Color.White;
		private float _gradientAngle;
		private GradientStyle _gradientStyle = GradientStyle.Linear;
		private Point _gradientScale = new Point(100, 100);
		private Point _gradientOffset = Point.Empty;
		private Point _imageOffset = Point.Empty;
		private Image _image;
		private float _glassAlpha = 0.5F;
		private float _glassCoverage = 0.5F;
		private bool _renderGlass;

		public GradientPanel()
		{
			// UserPaint makes the control paint itself instead of leaving painting to the
			// operating system.
			SetStyle(ControlStyles.UserPaint, true);
		}

		[Category("Appearance")]
		[Description("The second colour of the gradient.")]
		public Color BackColor2
		{
			get { return _backColor2; }
			set { _backColor2 = value; Invalidate(); }
		}

		[Category("Appearance")]
		[DefaultValue(0F)]
		[Description("Angle in degrees of a Linear or Reflected gradient.")]
		public float GradientAngle
		{
			get { return _gradientAngle; }
			set { _gradientAngle = value; Invalidate(); }
		}

		[Category("Appearance")]
		[DefaultValue(GradientStyle.Linear)]
		public GradientStyle GradientStyle
		{
			get { return _gradientStyle; }
			set { _gradientStyle = value; Invalidate(); }
		}

		[Category("Appearance")]
		[Description("Width and height of the gradient area, in percent of the panel size.")]
		public Point GradientScale
		{
			get { return _gradientScale; }
			set { _gradientScale = value; Invalidate(); }
		}

		[Category("Appearance")]
		[Description("Offset of the gradient area from the top-left corner.")]
		public Point GradientOffset
		{
			get { return _gradientOffset; }
			set { _gradientOffset = value; Invalidate(); }
		}

		[Category("Appearance")]
		[DefaultValue(null)]
		[Description("Image drawn in the top-right corner, moved by ImageOffset.")]
		public Image Image
		{
			get { return _image; }
			set { _image = value; Invalidate(); }
		}

		[Category("Appearance")]
		public Point ImageOffset
		{
			get { return _imageOffset; }
			set { _imageOffset = value; Invalidate(); }
		}

		[Category("Appearance")]
		[DefaultValue(false)]
		[Description("Whether a glass highlight is drawn over the upper part of the panel.")]
		public bool RenderGlass
		{
			get { return _renderGlass; }
			set { _renderGlass = value; Invalidate(); }
		}

		[Category("Appearance")]
		[DefaultValue(0.5F)]
		[Description("Opacity of the glass highlight, from 0 to 1.")]
		public float GlassAlpha
		{
			get { return _glassAlpha; }
			set { _glassAlpha = value; Invalidate(); }
		}

		[Category("Appearance")]
		[DefaultValue(0.5F)]
		[Description("Part of the panel height the glass highlight covers, from 0 to 1.")]
		public float GlassCoverage
		{
			get { return _glassCoverage; }
			set { _glassCoverage = value; Invalidate(); }
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			Rectangle rect = this.ClientRectangle;
			// An empty client area has nothing to show, so painting stops here.
			if (rect.Width <= 0 || rect.Height <= 0)
				return;
			Graphics g = e.Graphics;

			// Scale is an integer percent, truncated: a 200×80 panel with GradientScale (50,100)
			// gives a 100×80 area placed at GradientOffset. Max(1,...) keeps the area at least one
			// pixel wide and tall, so a scale of 0 still gives the brushes a non-empty rectangle.
			Rectangle area = new Rectangle(_gradientOffset.X, _gradientOffset.Y,
				System.Math.Max(1, rect.Width * _gradientScale.X / 100), System.Math.Max(1, rect.Height * _gradientScale.Y / 100));
			if (_gradientStyle == GradientStyle.Radial)
			{
				// The ellipse leaves the rectangle's corners uncovered, so they are first filled
				// with BackColor, the same colour the ellipse fades to at its edge.
				using (SolidBrush back = new SolidBrush(this.BackColor))
					g.FillRectangle(back, rect);
				using (GraphicsPath path = new GraphicsPath())
				{
					path.AddEllipse(area);
					using (PathGradientBrush brush = new PathGradientBrush(path))
					{
						brush.CenterColor = _backColor2;
						// A single surround colour applies to every point on the ellipse's edge.
						brush.SurroundColors = new Color[] { this.BackColor };
						g.FillPath(brush, path);
					}
				}
			}
			else
			{
				// Linear and Reflected both reach the angle-based brush in the last branch.
				LinearGradientBrush brush;
				if (_gradientStyle == GradientStyle.Vertical)
					brush = new LinearGradientBrush(area, this.BackColor, _backColor2, LinearGradientMode.Vertical);
				else if (_gradientStyle == GradientStyle.BackwardDiagonal)
					brush = new LinearGradientBrush(area, this.BackColor, _backColor2, LinearGradientMode.BackwardDiagonal);
				else
					brush = new LinearGradientBrush(area, this.BackColor, _backColor2, _gradientAngle);
				using (brush)
				{
					// The triangular blend puts BackColor2 at the middle of the area and BackColor
					// at both ends, so the gradient mirrors.
					if (_gradientStyle == GradientStyle.Reflected)
						brush.SetBlendTriangularShape(0.5F);
					// TileFlipXY repeats the gradient mirrored beyond the area, so a scaled or
					// offset area still covers the full rectangle filled next without a hard edge.
					brush.WrapMode = WrapMode.TileFlipXY;
					g.FillRectangle(brush, rect);
				}
			}

			if (_image != null)
				g.DrawImage(_image, rect.Width - _image.Width + _imageOffset.X, _imageOffset.Y, _image.Width, _image.Height);

			if (_renderGlass && _glassCoverage > 0)
			{
				// GlassAlpha is clamped to 0..1 and scaled to a byte, so 0.5 gives 127.
				int alpha = (int)(System.Math.Min(1F, System.Math.Max(0F, _glassAlpha)) * 255);
				// Coverage above 1 is capped at the full height, and the band is at least one
				// pixel tall: coverage 0.5 on an 80-high panel gives 40.
				Rectangle glass = new Rectangle(0, 0, rect.Width, System.Math.Max(1, (int)(rect.Height * System.Math.Min(1F, _glassCoverage))));
				// The band fades from top to bottom, from the full alpha to a third of it, so 127
				// becomes 42.
				using (LinearGradientBrush brush = new LinearGradientBrush(new Rectangle(0, 0, glass.Width, glass.Height + 1),
					Color.FromArgb(alpha, Color.White), Color.FromArgb(alpha / 3, Color.White), LinearGradientMode.Vertical))
					g.FillRectangle(brush, glass);
			}
		}
	}
}
