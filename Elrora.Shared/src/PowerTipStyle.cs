namespace Elrora.Shared
{
	/// <summary>
	/// Look of a PowerTip window: Classic is a plain square box, the others have rounded corners.
	/// </summary>
	public enum PowerTipStyle
	{
		Classic,
		Toast,
		BalloonLoose,
		ColorTable_CustomApplication
	}
}
