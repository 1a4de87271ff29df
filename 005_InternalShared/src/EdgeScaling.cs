namespace Internal.Shared
{
	/// <summary>
	/// Chooses whether an edge is stretched to fit or repeated as tiles when drawing.
	/// </summary>
	internal enum EdgeScaling
	{
		Stretch,
		Tile
	}
}
