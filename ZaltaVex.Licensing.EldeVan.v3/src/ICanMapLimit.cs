using Elrora.Shared;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	/// <summary>
	/// Summary description for ICanMapLimit.
	/// </summary>
	public interface ICanMapLimit
	{
		/// <summary>
		/// The <see cref="!:ObjectMapping"/> class to use when mapping.
		/// </summary>
		ObjectMapper Mapper { get; }
	}
}
