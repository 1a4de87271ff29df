using System;

namespace Elrora.Shared
{
	/// <summary>
	/// Implemented by components that can be updated: UpdateManifestUrl is the address of the
	/// update information UpdateManager reads, or null when there is none.
	/// </summary>
	public interface ISupportDownloadableUpdates
	{
		Uri UpdateManifestUrl { get; }
	}
}
