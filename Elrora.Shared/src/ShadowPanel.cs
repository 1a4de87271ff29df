/*
 * Draws a blurred drop shadow in the padding band around a panel's content area. A small bitmap
 * holding a shadow-colored square is blurred once and cached in _shadow. Each background paint
 * stretches edge slices of that bitmap along the four sides and copies its corners unscaled,
 * clipped so nothing lands inside DisplayRectangle. Changes to the shadow colors or the padding
 * discard the cache so the next paint rebuilds it, while border settings only invalidate.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing.Drawing2D;

namespace Elrora.Shared
{
	public class ShadowPanel : System.Windows.Forms.Panel
	{
		#region Fields

		private Color _shadowBackColor;
		/// <summary>
		/// Cached blurred shadow image, owned and disposed by this panel; null until the first
		/// background paint and after any change that would alter it.
		/// </summary>
		private Bitmap _shadow;
		private Color _shadowColor = Color.Black;
		private Border3DStyle _contentBorder = Border3DStyle.Flat;
		private Color _contentBorderColor = Color.Black;

		#endregion Fields 

		/// <summary>
		/// ResizeRedraw repaints the whole control on resize; the cached shadow stays valid because
		/// its size depends only on Padding.
		/// </summary>
		public ShadowPanel()
		{
			SetStyle(
                ControlStyles.ResizeRedraw | 
				ControlStyles.AllPaintingInWmPaint | 
				ControlStyles.OptimizedDoubleBuffer
            ,true);
		}

		protected
		override void Dispose(bool disposing)
		{
			base.Dispose (disposing);
			if(disposing && _shadow != null)
			{
				_shadow.Dispose();
				_shadow = null;
			}
		}

        /// <summary>
        /// Ten pixels on every side, so by default the shadow band is 10 pixels wide.
        /// </summary>
        protected override Padding DefaultPadding
        {
            get
            {
                return new Padding(10);
            }
        }

		[Category("Appearance")]
        [Description("The color of the shadow.")]
		[NotifyParentProperty(true)]
		public Color ShadowColor
		{
			get
			{
				return(_shadowColor);
			}
			set
			{
				_shadowColor = value;
				InvalidateWithRelease();
			}
		}

		/// <summary>
		/// The designer finds ShouldSerializeX and ResetX methods by name, so only a non-default
		/// color is written to generated code.
		/// </summary>
		private bool ShouldSerializeShadowColor()
		{
			return(_shadowColor != Color.Black);
		}

		private void ResetShadowColor()
		{
			_shadowColor = Color.Black;
		}

		[Category("Appearance")]
        [Description("The color to paint below the shadow, defaults to the parent background color.")]
		[NotifyParentProperty(true)]
		public Color ShadowBackColor
		{
			get
			{
				// Empty means follow the parent's background; with no parent, Empty itself is
				// returned.
				if (_shadowBackColor == Color.Empty && Parent != null)
				{
					return(Parent.BackColor);
				}

				return(_shadowBackColor);
			}
			set
			{
				_shadowBackColor = value;
				InvalidateWithRelease();
			}
		}

		private bool ShouldSerializeShadowBackColor()
		{
			return(_shadowBackColor != Color.Empty);
		}

		private void ResetShadowBackColor()
		{
			_shadowBackColor = Color.Empty;
		}

		[Browsable(false)]
		public BorderStyle BorderStyle
		{
			// Always reports None and discards assignments, and is hidden from the property grid.
			get{return(BorderStyle.None);}
			set{}
		}
        
		[Category("Appearance")]
        [Description("The ContentBorder value.")]
		[NotifyParentProperty(true)]
		public Border3DStyle ContentBorder
		{
			get
			{
				return _contentBorder;
			}
			set
			{
				// Only invalidates, because the cached shadow does not depend on border settings.
				_contentBorder = value;
				this.Invalidate();
			}
		}

		private bool ShouldSerializeContentBorder()
		{
			return _contentBorder != Border3DStyle.Flat;
		}

		private void ResetContentBorder()
		{
			_contentBorder = Border3DStyle.Flat;
		}

		[Category("Appearance")]
		[NotifyParentProperty(true)]
		[Description("The color of the border around the content area.")]
        public Color ContentBorderColor
		{
			get
			{
				return _contentBorderColor;
			}
			set
			{
				_contentBorderColor = value;
				this.Invalidate();
			}
		}

		private bool ShouldSerializeContentBorderColor()
		{
			return _contentBorderColor != Color.Black;
		}

		private void ResetContentBorderColor()
		{
			_contentBorderColor = Color.Black;
		}

		protected
		override void OnPaddingChanged(EventArgs e)
		{
			base.OnPaddingChanged(e);

			// The shadow bitmap's dimensions come from Padding, so the cached one is stale.
			if (_shadow != null)
			{
				_shadow.Dispose();
				_shadow = null;
			}
		}

		private void InvalidateWithRelease()
		{
			if (_shadow != null)
			{
				_shadow.Dispose();
				_shadow = null;
			}

			this.Invalidate();
		}

		protected
		override void OnPaintBackground(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			base.OnPaintBackground (e);

			// Transparent leaves the padding band as the base class painted it.
			if (ShadowBackColor != Color.Transparent)
			{
				using (SolidBrush br = new SolidBrush(ShadowBackColor))
				{
					// left
					g.FillRectangle(br, 0, 0, Padding.Left, Height);
					// top
					g.FillRectangle(br, Padding.Left, 0, Width - Padding.Left - Padding.Right, Padding.Top);
					// right
					g.FillRectangle(br, Width - Padding.Right, 0, Padding.Right, Height);
					// bottom
					g.FillRectangle(br, Padding.Left, Height - Padding.Bottom, Width - Padding.Left - Padding.Right, Padding.Bottom);
                }
			}

			if (_shadow == null)
			{
				// With the default padding of 10 this is a 30x30 bitmap; the square filled below
				// is always 10x10 at (Padding.Left, Padding.Top), here from (10,10) to (20,20).
				using (Bitmap bmp = new Bitmap(Padding.Left + Padding.Right + 10, Padding.Top + Padding.Bottom + 10, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
				{
					// Create a crappy shadow
					bmp.MakeTransparent(Color.Black);

					using (Graphics shadowg = Graphics.FromImage(bmp))
					{
						using (SolidBrush br = new SolidBrush(ShadowColor))
						{
							int x = Padding.Left;
							int y = Padding.Top;
							int rightpadding = Padding.Right;
							int bottompadding = Padding.Bottom;
							shadowg.FillRectangle(br, x, y, bmp.Width - x - rightpadding, bmp.Height - y - bottompadding);
						}
                        
						// The Gaussian matrix size is twice the left padding, so a wider band gets
						// a wider matrix; the result is kept in _shadow and the temporary bitmap
						// is disposed.
						_shadow = ImageEffects.Convolution(
							bmp,
							ImageEffects.CreateGaussianMatrix(Padding.Left * 2)
							);
					}
				}
			}

			// Excluding the content area keeps the stretched shadow from drawing over it.
			g.SetClip(DisplayRectangle, CombineMode.Exclude);
            // Each side stretches a 10-pixel slice of the blurred image across that side's full
            // length; with padding 10 on a 200-wide panel the top source (10,0,10,10) fills
            // (10,0,180,10).
            g.DrawImage(_shadow, new Rectangle(Padding.Left,				0,					DisplayRectangle.Width, Padding.Top),			new Rectangle(Padding.Left,					0,					10,				 Padding.Top),      GraphicsUnit.Pixel);
			g.DrawImage(_shadow, new Rectangle(Padding.Left,				DisplayRectangle.Bottom,DisplayRectangle.Width, Padding.Bottom),		new Rectangle(Padding.Left,					_shadow.Height-Padding.Bottom,	10,				 Padding.Bottom),	GraphicsUnit.Pixel);
			g.DrawImage(_shadow, new Rectangle(0,							Padding.Top,		Padding.Left,   Height - Padding.Top - Padding.Bottom), new Rectangle(0,							Padding.Top,		Padding.Left,   10),				GraphicsUnit.Pixel);
			g.DrawImage(_shadow, new Rectangle(DisplayRectangle.Right,	Padding.Top,		Padding.Right,	Height - Padding.Top - Padding.Bottom),	new Rectangle(_shadow.Width - Padding.Right,	Padding.Top,		Padding.Right,	10),				GraphicsUnit.Pixel);
            
			// Corners are copied 1:1 from the matching Padding-sized corners of the bitmap.
			g.DrawImage(_shadow, 0,																							0,																new Rectangle(0,								0,									Padding.Left,	Padding.Top),		GraphicsUnit.Pixel);
			g.DrawImage(_shadow, DisplayRectangle.Right,																	0,																new Rectangle(_shadow.Width - Padding.Right,	0,									Padding.Right,	Padding.Top),		GraphicsUnit.Pixel);
			g.DrawImage(_shadow, 0,																							DisplayRectangle.Bottom,										new Rectangle(0,								_shadow.Height - Padding.Bottom,	Padding.Left,	Padding.Bottom),	GraphicsUnit.Pixel);
			g.DrawImage(_shadow, DisplayRectangle.Right,																	                DisplayRectangle.Bottom,									new Rectangle(_shadow.Width - Padding.Right,	_shadow.Height - Padding.Bottom,    Padding.Right,	Padding.Bottom),	GraphicsUnit.Pixel);
            
			// The clip must be cleared first, since the border sits one pixel outside
			// DisplayRectangle.
			g.ResetClip();

			using (Pen p = new Pen(_contentBorderColor))
			{
				// Width + 1 and height + 1 make DrawRectangle outline the pixels just outside the
				// content on all four sides.
				g.DrawRectangle(p, new Rectangle(DisplayRectangle.X - 1, DisplayRectangle.Y - 1, DisplayRectangle.Width + 1, DisplayRectangle.Height + 1));
			}
		}
	}
}
