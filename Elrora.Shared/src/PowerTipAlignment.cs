namespace Elrora.Shared
{
	/// <summary>
	/// How the location given to PowerTip.ShowTip is read: as a screen point, or as a point in
	/// the given control.
	/// </summary>
	public enum PowerTipAlignment
	{
		ScreenTopLeft,
		DependentRightTop
	}
}
