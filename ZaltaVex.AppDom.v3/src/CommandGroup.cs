using System;
using System.ComponentModel;
using System.Windows.Forms;
using Elrora.Shared;

namespace ZaltaVex.AppDom.v3
{
	/// <summary>
	/// Represents a <see cref="Command"/> that contains other <see cref="Command"/>s.  Commands of this type are added to <see cref="CommandBar"/>s to group other commands.
	/// </summary>
	public class CommandGroup : Command
	{
		CommandCollection _commands;
		Control _control;

		/// <summary>
		/// Initializes a new instance of the <see cref="CommandGroup"/> class.
		/// </summary>
		public CommandGroup() : this (null, null, Shortcut.None, CommonIconIndex.None) {}
		/// <summary>
		/// Initializes a new instance of the <see cref="CommandGroup"/> class.
		/// </summary>
		/// <param name="commandId">The command Id.</param>
		/// <param name="name">The name that will appear in the UI.</param>
		/// <param name="shortcut">The shortcut <see cref="System.Windows.Forms.Keys"/>.</param>
		/// <param name="icon">The icon that will be displayed for the command.</param>
		public CommandGroup(string commandId, string name, Shortcut shortcut, CommonIconIndex icon) : 
			base (commandId, name, shortcut, icon)
		{
			// Each group owns its own child list, parented to the group, so it follows removals
			// from the global list.
			_commands = new CommandCollection(this);
			_commands.Adding += new CollectionEventHandler(_commands_Adding);
			_commands.Added += new CollectionEventHandler(_commands_Added);
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="CommandGroup"/> class.
		/// </summary>
		/// <param name="commandId">The command Id.</param>
		/// <param name="name">The name that will appear in the UI.</param>
		public CommandGroup(string commandId, string name) : 
			this (commandId, name, Shortcut.None, CommonIconIndex.None){}
		/// <summary>
		/// Initializes a new instance of the <see cref="CommandGroup"/> class.
		/// </summary>
		/// <param name="commandId">The command Id.</param>
		public CommandGroup(string commandId) : 
			this (commandId, null){}

		/// <summary>
		/// Gets the <see cref="Command"/> collection that makes up the command group.
		/// </summary>
		public new CommandCollection Commands
		{
			get {return _commands;}
		}
		/// <summary>
		/// Gets or sets the custom control for the command group 
		/// </summary>
		public Control Control
		{
			get {return _control;}
			set 
			{
				// Reassigning the same control raises no change notification.
				if (_control != value)
				{
					_control = value;
					OnChanged ("Control");
				}
			}
		}

		void _commands_Added(object sender, CollectionEventArgs e)
		{
			Command c = e.Element as Command;
			// Children of a group are registered globally as well, just as commands on a bar are.
			if (!DomApplication.Commands.Contains (c))
				DomApplication.Commands.Add (c);
		}

		void _commands_Adding(object sender, CollectionEventArgs e)
		{
            if (e.Element is CommandGroup)
            {
                // This checks the parent the incoming group already has. A group whose Parent is
                // already a CommandGroup is refused, which prevents nesting groups two levels
                // deep.
                if ((e.Element as Element).Parent is CommandGroup)
                    throw new AppDomException("E_ConnotAddCommandGroup");
            }
		}
	}

	/// <summary>
	/// Represents a <see cref="Command"/> that contains other <see cref="Command"/>s.  Commands of this type are added to <see cref="CommandBar"/>s to group other commands.
	/// </summary>
	public class CommandMenu : Command
	{
		public event ControlEventHandler AttachingContextMenu;
		protected virtual void OnAttachingContextMenu (ControlEventArgs e)
		{
			if (AttachingContextMenu != null)
				AttachingContextMenu (this, e);
		}

		public event ControlElementEventHandler BeforeShow;
		protected virtual void OnBeforeShow (ControlElementEventArgs e)
		{
			if (BeforeShow != null)
				BeforeShow (this, e);
		}

		/// <summary>
		/// Public only so hosting code can raise BeforeShow just before the menu control is
		/// displayed; it is hidden from IntelliSense.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void InvokeBeforeShow (Control control) 
		{
			OnBeforeShow (new ControlElementEventArgs(this, control));
		}

		CommandCollection _commands;
		bool _canClick;

		/// <summary>
		/// Initializes a new instance of the <see cref="CommandMenu"/> class.
		/// </summary>
		public CommandMenu() : this (null, null, Shortcut.None, CommonIconIndex.None) {}
		/// <summary>
		/// Initializes a new instance of the <see cref="CommandMenu"/> class.
		/// </summary>
		/// <param name="commandId">The command Id.</param>
		/// <param name="name">The name that will appear in the UI.</param>
		/// <param name="shortcut">The shortcut <see cref="System.Windows.Forms.Keys"/>.</param>
		/// <param name="icon">The icon that will be displayed for the command.</param>
		public CommandMenu(string commandId, string name, Shortcut shortcut, ImageOrIndex icon) : 
			base (commandId, name, shortcut, icon)
		{
			_commands = new CommandCollection (this);
			_commands.Adding += new CollectionEventHandler(_commands_Adding);
			_commands.Added += new CollectionEventHandler(_commands_Added);
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="CommandMenu"/> class.
		/// </summary>
		/// <param name="commandId">The command Id.</param>
		/// <param name="name">The name that will appear in the UI.</param>
		public CommandMenu(string commandId, string name) : 
			this (commandId, name, Shortcut.None, CommonIconIndex.None){}
		/// <summary>
		/// Initializes a new instance of the <see cref="CommandMenu"/> class.
		/// </summary>
		/// <param name="commandId">The command Id.</param>
		public CommandMenu(string commandId) : 
			this (commandId, null, Shortcut.None, CommonIconIndex.None){}

		/// <summary>
		/// Gets the <see cref="Command"/> collection that makes up the command group.
		/// </summary>
		public new CommandCollection Commands
		{
			get {return _commands;}
		}

		public bool CanClick
		{
			get {return _canClick;}
			set 
			{
				if (_canClick != value)
				{
					_canClick = value;
					OnChanged ("CanClick");
				}
			}
		}

		public void AttachContextMenu (Control targetControl)
		{
			ControlEventArgs e = new ControlEventArgs(this, targetControl);
			OnAttachingContextMenu (e);
		}

		void _commands_Adding(object sender, CollectionEventArgs e)
		{
            Command cmd = e.Element as Command;

			// Menus cannot contain groups at all. A non-Command element would fail on the next
			// line.
			if (cmd is CommandGroup)
				throw new AppDomException("E_ConnotAddCommandGroup");

            // Children without a category inherit the menu's category, but only if it was unset at
            // the moment they were added.
            if (cmd.CommandCategory == null)
                cmd.CommandCategory = CommandCategory;
        }

		void _commands_Added(object sender, CollectionEventArgs e)
		{
			Command c = e.Element as Command;
			if (!DomApplication.Commands.Contains (c))
				DomApplication.Commands.Add (c);
		}
	}

	/// <summary>
	/// Provides data for the AppDom element related events.
	/// </summary>
	public class ControlElementEventArgs : ElementEventArgs
	{
		Control _control;

		/// <summary>
		/// Initializes a new instance of the <see cref="ControlElementEventArgs"/> class.
		/// </summary>
		/// <param name="element">The <see cref="Element"/> that relates to this event.</param>
		/// <param name="control">The <see cref="Control"/> that relates to this event.</param>
		public ControlElementEventArgs (Element element, Control control) : base (element)
		{
			_control = control;
		}

		/// <summary>
		/// Gets or sets the <see cref="Control"/> that relates to this event.
		/// </summary>
		public Control Control
		{
			get {return _control;}
			set {_control = value;}
		}
	}
}
