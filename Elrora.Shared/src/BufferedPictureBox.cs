using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Elrora.Shared
{
	/// <summary>
	/// Double-buffered picture box. With OffsetBackgroundImage on, the background image is drawn
	/// shifted by the box's own location, so an image shared with the parent lines up with it.
	/// </summary>
	public class BufferedPictureBox : PictureBox
	{
		private bool _offsetBackgroundImage = true;

		public BufferedPictureBox()
		{
			SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
		}

		[Category("Appearance")]
		[DefaultValue(true)]
		[Description("Whether the background image is shifted by the control's location.")]
		public bool OffsetBackgroundImage
		{
			get { return _offsetBackgroundImage; }
			set
			{
				_offsetBackgroundImage = value;
				this.Invalidate();
			}
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			if (!_offsetBackgroundImage || this.BackgroundImage == null)
			{
				base.OnPaintBackground(e);
				return;
			}
			using (SolidBrush brush = new SolidBrush(this.BackColor))
			{
				if (this.BackColor.A > 0)
					e.Graphics.FillRectangle(brush, this.ClientRectangle);
			}
			e.Graphics.DrawImage(this.BackgroundImage, -this.Left, -this.Top, this.BackgroundImage.Width, this.BackgroundImage.Height);
		}
	}
}
