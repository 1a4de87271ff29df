/*
 * Forwards string lookup and object or control localization to one shared StaticResources instance
 * built from a fixed resource name, always passing true as the extra argument.
 */
using System.Windows.Forms;

internal class SR
{
	/// <summary>
	/// Private so that callers use only the static members.
	/// </summary>
	private SR ()
	{
	}

	public static string GetString (string name, params object [] args)
	{
		return _sr.GetString(name, true, args);
	}
	
	public static void LocalizeObject (object root, bool includeChildren, params object [] args)
	{
		_sr.LocalizeObject(root, true, includeChildren, args);
	}

	public static void LocalizeControl (Control root, bool includeChildren, params object [] args)
	{
		_sr.LocalizeControl(root, true, includeChildren, args);
	}

	private static Elrora.Shared.StaticResources _sr = new Elrora.Shared.StaticResources("Elrora.Licensing.ZaltaVex.v3");
}
