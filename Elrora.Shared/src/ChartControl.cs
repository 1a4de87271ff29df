using System.Windows.Forms;
using System.Drawing.Design;

namespace Elrora.Shared
{
	/// <summary>
	/// Abstract base for chart controls; it only provides the designer container and its disposal.
	/// </summary>
	public abstract class ChartControl : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;


		public ChartControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

		}

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
			// Designer components are released only on explicit disposal, not during finalization.
			if( disposing )
			{
				if(components != null)
				{
                    components.Dispose();
				}
            }
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
