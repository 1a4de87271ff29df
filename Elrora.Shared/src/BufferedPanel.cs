using System.Windows.Forms;

namespace Elrora.Shared
{
	/// <summary>
	/// Panel that paints through a double buffer, so its background and children do not flicker.
	/// </summary>
	public class BufferedPanel : Panel
	{
		public BufferedPanel()
		{
			SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
		}
	}
}
