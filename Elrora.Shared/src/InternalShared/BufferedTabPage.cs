/*
 * Double-buffered tab page that paints its own background colour.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Elrora.Shared
{
	public class BufferedTabPage : TabPage
	{
		public BufferedTabPage()
		{
			SetStyle(ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, true);
			// With AllPaintingInWmPaint, background erasing is skipped and OnPaint does all
			// drawing.
			SetStyle(ControlStyles.ContainerControl | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
		}
		protected override void OnPaint(PaintEventArgs e)
		{
			using (SolidBrush g = new SolidBrush(BackColor))
				e.Graphics.FillRectangle(g, e.ClipRectangle);
		}
	}
}
