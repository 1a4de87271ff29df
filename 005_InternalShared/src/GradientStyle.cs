namespace Internal.Shared
{
	/// <summary>
	/// Shape of the colour gradient used when drawing; the shown code gives no meaning beyond the
	/// names.
	/// </summary>
	internal enum GradientStyle
	{
		Linear,
		Reflected,		
		Radial
	}
}
