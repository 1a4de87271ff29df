/*
 * Concrete ChartControl subclass that adds no members of its own.
 */
using System.Windows.Forms;
using System.Drawing.Design;

namespace Elrora.Shared
{
	public class SurfaceChart : Elrora.Shared.ChartControl
	{
	}
}
