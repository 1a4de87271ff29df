using System.Xml.Schema;
using System.Xml.Serialization;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	/// <summary>
	/// Instruction on how to handle collections when mapping edition limits.
	/// </summary>
	public enum CollectionInstruction
	{
		/// <summary>
		/// No action should be taken. 
		/// </summary>
		NoAction,
		/// <summary>
		/// The items in the master collection should be added to the comparison collection.
		/// </summary>
		Add,
		/// <summary>
		/// The items in the master collection should be removed from the comparison collection.
		/// </summary>
		Remove,
		/// <summary>
		/// The comparison collection should be cleared and then add the items from the master collection.
		/// </summary>
		Clear,
		/// <summary>
		/// The entire contents of the collection should be replaced by the new collection. The XML for the collection
		/// will become the new XML replaced the XML from the master collection.
		/// </summary>
		Set
			
	}
}
