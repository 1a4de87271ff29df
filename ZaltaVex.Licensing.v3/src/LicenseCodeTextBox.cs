using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZaltaVex.Licensing.v3
{
	/// <summary>
	/// A text box for license codes: typed letters are upper-cased when the character set has no
	/// lower case, characters outside the set (other than dashes and spaces) are refused, and an
	/// empty box shows Prompt.
	/// </summary>
	public class LicenseCodeTextBox : TextBox
	{
		string _characterSet;
		string _mask;
		string _prompt;

		[DefaultValue(null)]
		public string CharacterSet { get { return _characterSet; } set { _characterSet = value; } }

		/// <summary>A layout such as "#####-#####"; '#' stands for a code character.</summary>
		[DefaultValue(null)]
		public string Mask { get { return _mask; } set { _mask = value; } }

		[DefaultValue(null)]
		public string Prompt { get { return _prompt; } set { _prompt = value; Invalidate(); } }

		string Set { get { return _characterSet == null || _characterSet.Length == 0 ? SharedToolbox.DefaultCharacterSet : _characterSet; } }

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			if (!char.IsControl(e.KeyChar))
			{
				char c = e.KeyChar;
				if (Set.IndexOf(c) == -1 && Set.IndexOf(char.ToUpperInvariant(c)) != -1 && Set.ToLowerInvariant() != Set)
					c = char.ToUpperInvariant(c);
				if (Set.IndexOf(c) == -1 && c != '-' && c != ' ')
				{
					e.Handled = true;
					return;
				}
				if (c != e.KeyChar)
				{
					e.Handled = true;
					SelectedText = c.ToString();
					return;
				}
			}
			base.OnKeyPress(e);
		}

		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);
			// WM_PAINT: draw the prompt over an empty, unfocused box
			if (m.Msg == 0xF && TextLength == 0 && !Focused && _prompt != null)
				using (System.Drawing.Graphics g = CreateGraphics())
					TextRenderer.DrawText(g, _prompt, Font, ClientRectangle, System.Drawing.SystemColors.GrayText, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
		}
	}
}
