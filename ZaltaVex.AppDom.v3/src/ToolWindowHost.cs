using System.Drawing;
using System.Windows.Forms;

namespace ZaltaVex.AppDom.v3
{
	/// <summary>
	/// The control that a dock pane shows for a <see cref="ToolWindow"/>: it holds the tool
	/// window's control, filled, at the tool window's initial size.
	/// </summary>
	public class ToolWindowHost : UserControl
	{
		public ToolWindowHost(ToolWindow toolWindow)
		{
			if (toolWindow.InitialBounds != Rectangle.Empty)
				this.Size = toolWindow.InitialBounds.Size;
			if (toolWindow.Control != null)
			{
				toolWindow.Control.Dock = DockStyle.Fill;
				this.Controls.Add(toolWindow.Control);
			}
		}
	}
}
