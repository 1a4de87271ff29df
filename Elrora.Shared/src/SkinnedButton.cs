using System.ComponentModel;
using System.Windows.Forms;

namespace Elrora.Shared
{
	/// <summary>
	/// Button that draws its text and image as a normal button does, and can be told not to draw
	/// the focus rectangle.
	/// </summary>
	public class SkinnedButton : Button
	{
		private bool _shouldDrawFocus = true;

		[Category("Appearance")]
		[DefaultValue(true)]
		[Description("Whether the focus rectangle is drawn when the button has the focus.")]
		public bool ShouldDrawFocus
		{
			get { return _shouldDrawFocus; }
			set
			{
				_shouldDrawFocus = value;
				this.Invalidate();
			}
		}

		protected override bool ShowFocusCues
		{
			get { return _shouldDrawFocus && base.ShowFocusCues; }
		}
	}
}
