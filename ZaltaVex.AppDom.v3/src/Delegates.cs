/*
 * Declares the delegate signatures for the DOM's events and callbacks, and one interface. Most
 * handlers follow the (sender, args) pattern, each paired with its own event-args type.
 * ErrorReporter and IErrorAndTips target Windows Forms controls for showing errors and tips.
 */
namespace ZaltaVex.AppDom.v3
{
	public delegate void CancelElementHandler(object sender, CancelElementEventArgs e);

	public delegate void ControlElementEventHandler(object sender, ControlElementEventArgs e);

	public delegate void ControlEventHandler(object sender, ControlEventArgs e);

	public delegate void DialogEventHandler(object sender, DialogEventArgs e);

	public delegate void DocumentEventHandler(object sender, DocumentEventArgs e);

	public delegate void ElementEventHandler(object sender, ElementEventArgs e);

	/// <summary>
	/// Receives the control in error, a separate label control, and the message text.
	/// </summary>
	public delegate void ErrorReporter(System.Windows.Forms.Control control, System.Windows.Forms.Control label, string message);

	public delegate void FileEventHandler(object sender, FileEventArgs e);

	public delegate void HelpEventHandler(object sender, HelpEventArgs e);

	public interface IErrorAndTips
	{
		void ShowError(System.Windows.Forms.Control control, object error);
		void HideErrorNotice();
		void SetTip(System.Windows.Forms.Control control, string tip);
	}

	/// <summary>
	/// Takes no arguments and returns an untyped object, so callers must cast the rendered result.
	/// </summary>
	public delegate object PageRenderer();

	public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);

	public delegate void PropertyChangeEventHandler(object sender, PropertyChangeEventArgs e);

	public delegate void StringEventHandler(object sender, StringEventArgs e);

	public delegate void SuccessEventHandler(object sender, SuccessEventArgs e);

	public delegate void TargetElementEventHandler(object sender, TargetElementEventArgs e);
}
