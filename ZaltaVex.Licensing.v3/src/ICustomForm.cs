namespace ZaltaVex.Licensing.v3
{
	/// <summary>
	/// Marks a form of the licensed application's own that a limit's CustomForm may name, to be
	/// shown to the user in place of the limit's SuperForm page.
	/// </summary>
	public interface ICustomForm
	{
	}
}
