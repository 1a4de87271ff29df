using System;

namespace ZaltaVex.Licensing.EldeVan.v3
{
	/// <summary>
	/// Flags to control how one or more properties are displayed.
	/// </summary>
	[Flags]
	public enum PropertyFlags
	{
        /// <summary>
        /// No flags have been set.
        /// </summary>
        NotSet = 0,
		/// <summary>
		/// Normal editing mode.
		/// </summary>
		Important = 1 << 0,
		/// <summary>
		/// Show in Advanced mode.
		/// </summary>
		Advanced = 1 << 1,
		/// <summary>
		/// Property is resource reference.
		/// </summary>
		Resource = 1 << 2,
		/// <summary>
		/// Property is a resource or URL.
		/// </summary>
		ResourceOrUrl = Resource | Url,
		/// <summary>
		/// Property is a URL.
		/// </summary>
		Url = 1 << 3,
		/// <summary>
		/// Property is a collection but should be display as a single string address with semicolons.
		/// </summary>
		SingleAddress = 1 << 4,
		/// <summary>
		/// Property should be display with an Image Picker.
		/// </summary>
		Image = 1 << 5,
		/// <summary>
		/// When in PropertyGrid view, Value and PropertyLabel should not be displayed, only Value
		/// shall be shown along the full width.
		/// </summary>
		FullWidth = 1 << 6,
		/// <summary>
		/// Has no summary; the name suggests display in upper case, but nothing shown here reads
		/// it.
		/// </summary>
		UpperCase = 1 << 7,
		/// <summary>
		/// Indent the property when host is PropertyGrid.
		/// </summary>
		Indent = 1 << 8,

		/// <summary>
		/// Sits far above the other bits, leaving bits 9 to 15 unused; combining it with display
		/// flags does not overlap any of them.
		/// </summary>
		NoAutoMap = 1 << 16
	}
}
