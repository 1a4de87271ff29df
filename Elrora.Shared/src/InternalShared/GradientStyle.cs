namespace Elrora.Shared
{
	/// <summary>
	/// Shape of the colour gradient used when drawing; the shown code gives no meaning beyond the
	/// names.
	/// </summary>
	public enum GradientStyle
	{
		Linear,
		Reflected,		
		Radial,
		/// <summary>Top to bottom.</summary>
		Vertical,
		/// <summary>From the top right corner to the bottom left.</summary>
		BackwardDiagonal
	}
}
