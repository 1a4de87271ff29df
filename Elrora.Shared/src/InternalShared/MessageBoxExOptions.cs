using System;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Elrora.Shared
{
	/// <summary>
	/// Values are single bits so options can be combined; test with HasFlag or a mask.
	/// </summary>
	[Flags]
	public enum MessageBoxExOptions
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
		/// <summary>
		/// Puts the remember check box in a group of its own, below the custom controls; it is
		/// shown as with <see cref="AllowRememberChoice"/>.
		/// </summary>
		GroupCheckBox = 0x0200 | AllowRememberChoice,
		/// <summary>Shows the details of the exception at once, not only behind the Details button.</summary>
		MoreDetails = 0x0400,
		/// <summary>Adds the messages of the inner exceptions to the message.</summary>
		ShowInnerMessages = 0x0800,
		/// <summary>Shows the text as given: it is not looked up under the message id in the application's string tables.</summary>
		NoAppLocalize = 0x1000,
		/// <summary>The box is built around the controls and buttons added to it; the standard buttons are replaced by added ones in any case.</summary>
		UseCustomControl = 0x2000,
		/// <summary>Offers "Don't show this again"; the same as <see cref="AllowRememberChoice"/>.</summary>
		AllowDontShowAgain = AllowRememberChoice,
		/// <summary>Offers "Don't show this again"; the same as <see cref="AllowRememberChoice"/>.</summary>
		DontShowAgain = AllowRememberChoice,
		/// <summary>Offers "Don't ask me again"; the same as <see cref="AllowRememberChoice"/>.</summary>
		DoNotAskAgain = AllowRememberChoice,
		/// <summary>Offers "Don't ask me again"; the same as <see cref="AllowRememberChoice"/>.</summary>
		ShowDontAskAgain = AllowRememberChoice,
		/// <summary>Returns a remembered answer instead of showing the box, and offers to remember; the same as <see cref="AllowRememberChoice"/>.</summary>
		UseHistoricChoice = AllowRememberChoice,
		/// <summary>The answer among the buttons given may be remembered; the same as <see cref="AllowRememberChoice"/>.</summary>
		CustomChoices = AllowRememberChoice,
		/// <summary>Never remembers the answer nor uses a remembered one; the same as <see cref="DontUseHistory"/>.</summary>
		DoNotSaveResponse = DontUseHistory,
		/// <summary>Always shows the box, even when an answer was remembered; the same as <see cref="DontUseHistory"/>.</summary>
		ShowAlways = DontUseHistory,
		Default = None
	}

}
