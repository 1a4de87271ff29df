using System.Drawing.Design;
using System.Security;
using System.Windows.Forms;


namespace Elrora.Shared
{
	/// <summary>
	/// Identifies a a sound to be played with the Win32 PlaySound API.
	/// </summary>
	/// <remarks>
	/// These are all flags.
	/// </remarks>
	public enum SoundEvent : int
	{
		/// <summary>
		/// Zero is the default for an unassigned field, so NotSet differs from an explicit NoSound.
		/// </summary>
		NotSet = 0x00000,
		/// <summary>
		/// Each value is a distinct bit despite naming single sounds; combining them yields values
		/// with no name.
		/// </summary>
		NoSound = 0x00001,
		SystemAsterisk = 0x00002,
		SystemExclamation = 0x00004,
		SystemExit = 0x00008,
		SystemHand = 0x00010,
		SystemNotification = 0x00020,
		SystemQuestion = 0x00040,
		SystemStart = 0x00080,
		SystemDefault = 0x00100,
		/// <summary>The warning sound; the same as <see cref="SystemExclamation"/>.</summary>
		Exclamation = SystemExclamation
	}
}
