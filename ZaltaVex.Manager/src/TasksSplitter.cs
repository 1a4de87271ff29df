/*
 * Splitter that reports to UltraWinDock a docking-area priority one level above docked windows.
 */
using System.Windows.Forms;
using Infragistics.Win.UltraWinDock;

namespace ZaltaVex.Manager
{
	public class TasksSplitter : Splitter, IDockingArea
	{
		int IDockingArea.PriorityLevel
		{
			get
			{
				return DockingAreaManager.PRIORITY_LEVEL_DOCKED_WINDOW + 1;
			}
		}

		public TasksSplitter()
		{

		}
	}
}
