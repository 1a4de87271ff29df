namespace ZaltaVex.Licensing.EldeVan.v3
{
	/// <summary>
	/// The actions that can be performed on an edition limit
	/// </summary>
	public enum EditionAction
	{
		/// <summary>
		/// Add a limit to an edition
		/// </summary>
		AddLimit,
		/// <summary>
		/// Remove a limit from an edition
		/// </summary>
		RemoveLimit,
		/// <summary>
		/// Modify an edition limit
		/// </summary>
		ModifyLimit
	}
}
