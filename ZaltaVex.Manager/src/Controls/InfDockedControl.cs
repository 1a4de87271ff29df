/*
 * Panel that reports to UltraWinDock a docking-area priority one level above docked windows.
 */
using System.Windows.Forms;
using Infragistics.Win.UltraWinDock;


namespace ZaltaVex.Manager.Controls
{
	public class InfDockedControl : Panel, IDockingArea
	{
		public InfDockedControl()
		{
		
		}

		int IDockingArea.PriorityLevel
		{
			get
			{
				return DockingAreaManager.PRIORITY_LEVEL_DOCKED_WINDOW + 1;
			}
		}
	}
}
