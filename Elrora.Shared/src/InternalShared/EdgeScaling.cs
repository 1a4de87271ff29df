/*
 * Names two choices, Stretch and Tile, for how an edge is scaled.
 */
namespace Elrora.Shared
{
	public enum EdgeScaling
	{
		Stretch,
		Tile
	}
}
