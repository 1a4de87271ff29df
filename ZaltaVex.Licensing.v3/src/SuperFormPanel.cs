using System.Windows.Forms;

namespace ZaltaVex.Licensing.v3
{
	/// <summary>
	/// The base of the pages a SuperForm shows. A limit's CustomForm may name a class deriving
	/// from it (or one implementing ICustomForm) to be shown in place of the limit's own page.
	/// </summary>
	public abstract class SuperFormPanel : UserControl
	{
	}
}
