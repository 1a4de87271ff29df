using System.ComponentModel;
using System.Windows.Forms;
using Elrora.Shared;

namespace ZaltaVex.Manager
{
	public partial class OptionErrorControl : System.Windows.Forms.UserControl
	{
		public OptionErrorControl(string message)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Read-only multiline box with scrollbars, so long messages stay readable.
			_message.Text = message;
		}
	}
}
