namespace Elrora.Shared.Wizards
{
	/// <summary>
	/// A step shown in the standard wizard style, with the title and sub title in the header.
	/// </summary>
	public class StandardStep : WizardStep
	{
	}
}
