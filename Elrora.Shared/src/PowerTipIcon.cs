namespace Elrora.Shared
{
	/// <summary>
	/// Standard icon drawn beside a PowerTip's title or footer.
	/// </summary>
	public enum PowerTipIcon
	{
		None,
		Help,
		Warning,
		Error,
		Danger
	}
}
