using System;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Internal.Shared
{
	/// <summary>
	/// Values are single bits so options can be combined; test with HasFlag or a mask.
	/// </summary>
	[Flags]
	internal enum MessageBoxExOptions
	{
		None = 0x0000,
		AllowRememberChoice = 0x0001,
		CopyButton = 0x0002,
		PrintButton = 0x0004,
		EmailButton = 0x0008,
		HelpButton = 0x0010,
		/// <summary>
		/// Do not allow the box to be added to the history of boxes.
		/// </summary>
		DontUseHistory = 0x0020,
		/// <summary>
		/// Copy, Print, Email.
		/// </summary>
		SupportButtons = CopyButton | PrintButton | EmailButton,
		/// <summary>
		/// Skips bits 0x0040 and 0x0080, so SupportButtons and new options must not reuse them by
		/// accident.
		/// </summary>
		ScrollableMessage = 0x0100, 
		Default = None
	}

}
