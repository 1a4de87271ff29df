using System;

namespace Elrora.Shared.Wizards
{
	/// <summary>
	/// A step shown in the splash wizard style: a picture band on the left and a large title, as
	/// for welcome and finish pages.
	/// </summary>
	public class SplashStep : WizardStep
	{
		protected internal override void OnShowStep(EventArgs e)
		{
			base.OnShowStep(e);
			Wizard.WizardStyle = WizardStyle.Splash;
		}
	}
}
