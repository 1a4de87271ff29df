using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Elrora.Shared
{
	/// <summary>
	/// Edits a <see cref="Type"/> property at design time, such as
	/// <see cref="ObjectMapper.ObjectSource"/>, by asking for the type's name.
	/// </summary>
	public class ObjectSourceEditor : UITypeEditor
	{
		/// <inheritdoc/>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		/// <inheritdoc/>
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			Type current = value as Type;
			using (Form form = new Form())
			using (TextBox text = new TextBox())
			using (Button ok = new Button())
			using (Button cancel = new Button())
			{
				form.Text = "Type";
				form.FormBorderStyle = FormBorderStyle.FixedDialog;
				form.StartPosition = FormStartPosition.CenterParent;
				form.MinimizeBox = false;
				form.MaximizeBox = false;
				form.ShowInTaskbar = false;
				form.ClientSize = new Size(420, 72);

				text.SetBounds(8, 8, 404, 20);
				text.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
				text.Text = current == null ? "" : current.AssemblyQualifiedName;

				ok.Text = "OK";
				ok.DialogResult = DialogResult.OK;
				ok.SetBounds(256, 40, 75, 23);
				cancel.Text = "Cancel";
				cancel.DialogResult = DialogResult.Cancel;
				cancel.SetBounds(337, 40, 75, 23);

				form.Controls.AddRange(new Control[] { text, ok, cancel });
				form.AcceptButton = ok;
				form.CancelButton = cancel;

				IWindowsFormsEditorService service = provider == null ? null : provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
				DialogResult result = service != null ? service.ShowDialog(form) : form.ShowDialog();
				if (result != DialogResult.OK)
					return value;
				if (text.Text.Trim().Length == 0)
					return null;

				Type type = TypeHelper.FindType(text.Text, false);
				if (type == null)
				{
					MessageBox.Show(string.Format("The type '{0}' could not be found.", text.Text), "Type", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return value;
				}
				return type;
			}
		}
	}
}
