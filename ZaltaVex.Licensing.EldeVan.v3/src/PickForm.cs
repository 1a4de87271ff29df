/*
 * Shows a borderless, manually positioned popup form that hides itself once focus leaves both the
 * form and its children. Each added child's LostFocus, and the form's own, route to one handler
 * that checks ContainsFocus, so moving focus between its controls keeps it open. Showing the form
 * focuses its first child.
 */
using System;
using System.Windows.Forms;
using ZaltaVex.Licensing.v3;
using ZaltaVex.AppDom.v3;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	class PickForm : Form
	{
		public PickForm()
		{
			StartPosition = FormStartPosition.Manual;
			ShowInTaskbar = false;
			FormBorderStyle = FormBorderStyle.None;
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				// The drop-shadow class style is added only on Windows 7 and Windows 8.
				if (OSRecord.ThisMachine.Product == OSProduct.Windows_7
					|| OSRecord.ThisMachine.Product == OSProduct.Windows_8)
				{
					cp.ClassStyle |= 0x20000; //CS_DROPSHADOW
				}

				cp.ExStyle |= 8;

				return cp;
			}
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);

			Control_LostFocus(null, EventArgs.Empty);
		}
		protected override void OnActivated(EventArgs e)
		{
			base.OnActivated(e);

			Focus();
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);

			if (Controls.Count > 0)
				Controls[0].Focus();
		}

		protected override void OnControlAdded(System.Windows.Forms.ControlEventArgs e)
		{
			base.OnControlAdded(e);

			// Only direct children are hooked, since this fires for controls added to the form
			// itself.
			e.Control.LostFocus += new EventHandler(Control_LostFocus);
		}

		void Control_LostFocus(object sender, EventArgs e)
		{
			if (!ContainsFocus)
				Hide();
		}
	}
}
