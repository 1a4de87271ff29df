namespace Elrora.Shared
{
	/// <summary>
	/// Drop shadow settings object. Its only caller (the Manager's about box) creates one and uses
	/// none of it, so it has no members.
	/// </summary>
	public class DropShadow
	{
	}
}
