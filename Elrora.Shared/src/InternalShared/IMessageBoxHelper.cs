using System.Windows.Forms;

namespace Elrora.Shared
{
	/// <summary>
	/// Defines a contract for providing help and event hooks to a message box.
	/// </summary>
	public interface IMessageBoxHelper
	{
		/// <summary>
		/// Called when the Help button is pressed and a help resouce should be shown.
		/// </summary>
		/// <param name="messageBoxEx">
		/// The message box that has been constructed to show the help file.
		/// </param>
		void HelpRequested(MessageBoxEx messageBoxEx);

		/// <summary>
		/// Allows the message box to determine whether it should show the Help button.
		/// </summary>
		/// <returns>
		/// True if the helper has an appropriate file or help level to show; false otherwise.
		/// </returns>
		bool CanProvideHelpForMessageBox(MessageBoxEx messageBoxEx);

		/// <summary>
		/// Allows the helper to attach events to controls in the message box.
		/// </summary>
		void AttachMessageBoxEvents(Control[] controls);
	}
}
