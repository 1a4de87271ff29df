using System.Windows.Forms;

namespace ZaltaVex.AppDom.v3
{
	/// <summary>
	/// Represents a <see cref="Command"/> that contains a ctonrol.  Commands of this type are added to <see cref="CommandBar"/>s to host controls.
	/// </summary>
	public class CommandControl : Command
	{
		/// <summary>
		/// The hosted control belongs to the caller; the command neither creates nor disposes it,
		/// and it may be null until assigned.
		/// </summary>
		Control _control;

		/// <summary>
		/// Initializes a new instance of the <see cref="CommandControl"/> class.
		/// </summary>
		public CommandControl() : this (null, null, null) {}
		/// <summary>
		/// Initializes a new instance of the <see cref="CommandControl"/> class.
		/// </summary>
		/// <param name="commandId">The command Id.</param>
		/// <param name="name">The name that will appear in the UI.</param>
		/// <param name="control">The control hosted by the command.</param>
		public CommandControl(string commandId, string name, Control control) : 
			base (commandId, name, Shortcut.None, CommonIconIndex.None)
		{
			_control = control;
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="CommandControl"/> class.
		/// </summary>
		/// <param name="commandId">The command Id.</param>
		/// <param name="name">The name that will appear in the UI.</param>
		public CommandControl(string commandId, string name) : 
			this (commandId, name, null){}
		/// <summary>
		/// Initializes a new instance of the <see cref="CommandControl"/> class.
		/// </summary>
		/// <param name="commandId">The command Id.</param>
		public CommandControl(string commandId) : 
			this (commandId, null){}

		/// <summary>
		/// Gets or sets the control for the command 
		/// </summary>
		public Control Control
		{
			get {return _control;}
			set {_control = value;}
		}
	}
}
