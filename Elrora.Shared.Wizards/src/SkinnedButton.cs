namespace Elrora.Shared.Wizards
{
	/// <summary>
	/// The button the wizard pages and prompts use; it is the Elrora.Shared skinned button.
	/// </summary>
	public class SkinnedButton : Elrora.Shared.SkinnedButton
	{
	}
}
