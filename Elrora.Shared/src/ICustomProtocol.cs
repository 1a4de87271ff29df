using System;
using System.IO;

namespace Elrora.Shared
{
	/// <summary>
	/// A link scheme that SmallIe handles itself instead of the browser, registered with
	/// SmallIe.RegisterCustomProtocol.
	/// </summary>
	public interface ICustomProtocol
	{
		/// <summary>
		/// True when the stream from GetResourceStream is shown as the page; false when the
		/// protocol only acts and the current page stays.
		/// </summary>
		bool Navigate { get; }

		/// <summary>The scheme the protocol serves, such as "garrovel-help".</summary>
		string Scheme { get; }

		bool CanProcessUri(Uri uri);

		/// <summary>The page for the address, or null for none.</summary>
		Stream GetResourceStream(Uri uri);
	}
}
