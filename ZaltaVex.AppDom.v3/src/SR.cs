using System.Resources;
using System.Windows.Forms;

using Elrora.Shared;

internal class SR
{
	private SR()
	{
	}

	/// <summary>
	/// Static facade over one shared string table for the ZaltaVex.AppDom.v3 resources; the private
	/// constructor blocks instances.
	/// </summary>
	private static StaticResources _sr = new StaticResources("ZaltaVex.AppDom.v3");

	public static string GetString(string name, params object[] args)
	{
		return _sr.GetString(name, true, args);
	}

	public static void LocalizeObject(object root, bool includeChildren, params object[] args)
	{
		_sr.LocalizeObject(root, true, includeChildren, args);
	}

	public static void LocalizeControl(Control root, bool includeChildren, params object[] args)
	{
		_sr.LocalizeControl(root, true, includeChildren, args);
	}

}
