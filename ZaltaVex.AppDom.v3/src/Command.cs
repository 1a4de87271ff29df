/*
 * Defines Command subclasses for options, labels, text boxes and galleries. Most setters raise
 * OnChanged with the property name, and only when the stored value actually changes. A gallery
 * holds two command collections. The main collection rejects anything that is not a
 * CommandGalleryItem, gives each item the gallery's category if it has none, and then registers
 * the item in DomApplication.Commands. The gallery's size properties fall back in a chain when
 * left empty.
 */
using System;
using System.Windows.Forms;
using System.Security.Permissions;

namespace ZaltaVex.AppDom.v3
{
	public class CommandOption : Command
	{

		public CommandOption()
		{
		}

		/// <summary>
		/// The icon enum value is cast to ImageOrIndex so it can be passed to the base constructor.
		/// </summary>
		public CommandOption(string commandId, string name, Shortcut shortcut, CommonIconIndex icon)
			: base(commandId, name, shortcut, (ImageOrIndex)icon)
		{
		}

		public CommandOption(string commandId, string name)
			: base(commandId, name)
		{
		}

		public CommandOption(string commandId)
			: base(commandId)
		{
		}
	}

	public class CommandLabel : Command
	{

		#region Construction
		public CommandLabel()
		{
		}

		public CommandLabel(string commandId, string name, Shortcut shortcut, CommonIconIndex icon)
			: base(commandId, name, shortcut, (ImageOrIndex)icon)
		{
		}

		public CommandLabel(string commandId, string name)
			: base(commandId, name)
		{
		}

		public CommandLabel(string commandId)
			: base(commandId)
		{
		}
		#endregion

		#region Properties

		private string _text;
		public string Text
		{
			get { return _text; }
			// The comparison comes before the assignment, so assigning the same text again raises
			// no change notification.
			set { if (_text != value) { _text = value; OnChanged("Text"); } }
		}

		private int _width;
		public int Width
		{
			get { return _width; }
			set { if (_width != value) { _width = value; OnChanged("Width"); } }
		}
		#endregion
	}

	public class CommandTextBox : Command
	{

		#region Events

		public event TargetElementEventHandler TextCommitted;
		/// <summary>
		/// Does nothing when no handler is attached. Because it is public and virtual, callers can
		/// raise the event and subclasses can override it.
		/// </summary>
		public virtual void OnTextCommitted(TargetElementEventArgs e)
		{
			if (TextCommitted != null) TextCommitted(this, e);
		}

		#endregion

		#region Construction

		public CommandTextBox()
		{
		}

		public CommandTextBox(string commandId, string name, Shortcut shortcut, CommonIconIndex icon)
			: base(commandId, name, shortcut, (ImageOrIndex)icon)
		{
		}

		public CommandTextBox(string commandId, string name)
			: base(commandId, name)
		{
		}

		public CommandTextBox(string commandId)
			: base(commandId)
		{
		}
		#endregion

		#region Properties

		private string _text;
		public string Text
		{
			get { return _text; }
			set { if (_text != value) { _text = value; OnChanged("Text"); } }
		}

		private int _width;
		public int Width
		{
			get { return _width; }
			// Unlike Text, Width is stored without calling OnChanged, so listeners get no
			// notification when it changes.
			set { _width = value; }
		}
		#endregion
	}

	public class CommandGallery : Command
	{

		#region Construction

		/// <summary>
		/// Chains to the two-argument constructor so the collections and their handlers exist even
		/// when the id and name are null.
		/// </summary>
		public CommandGallery()
			: this(null, null)
		{
		}

		public CommandGallery(string commandId, string name)
			: base(commandId, name, Shortcut.None, (ImageOrIndex)default(CommonIconIndex))
		{
			// Only the main collection gets Adding and Added handlers. ContextCommands accepts
			// elements without a type check or application registration.
			_commands = new CommandCollection(this);
			_commands.Adding += new Elrora.Shared.CollectionEventHandler(_commands_Adding);
			_commands.Added += new Elrora.Shared.CollectionEventHandler(_commands_Added);
			_contextCommands = new CommandCollection(this);
		}

		public CommandGallery(string commandId)
			: this(commandId, null)
		{
		}
		#endregion

		#region Commands

		private CommandCollection _commands;
		public CommandCollection Commands
		{
			get { return _commands; }
		}
		private CommandCollection _contextCommands;
		public CommandCollection ContextCommands
		{
			get { return _contextCommands; }
		}
		#endregion

		#region Properties

		private bool _showPreview = true;
		public bool ShowPreview
		{
			get { return _showPreview; }
			set { if (_showPreview != value) { _showPreview = value; OnChanged("ShowPreview"); } }
		}

		private bool _showTextInPreview = true;
		public bool ShowTextInPreview
		{
			get { return _showTextInPreview; }
			set { if (_showTextInPreview != value) { _showTextInPreview = value; OnChanged("ShowTextInPreview"); } }
		}

		private bool _showTextInList = true;
		public bool ShowTextInList
		{
			get { return _showTextInList; }
			set { if (_showTextInList != value) { _showTextInList = value; OnChanged("ShowTextInList"); } }
		}

		/// <summary>
		/// Used by ItemSize whenever no explicit size has been set.
		/// </summary>
		private static readonly System.Drawing.Size _defaultItemSize = new System.Drawing.Size(48, 48);

		private System.Drawing.Size _previewItemSize;
		public System.Drawing.Size PreviewItemSize
		{
			// An empty preview size falls back to ItemSize, which in turn falls back to 48x48. For
			// example, with ItemSize set to 32x32 and PreviewItemSize unset, the preview is 32x32.
			get { return _previewItemSize == System.Drawing.Size.Empty ? ItemSize : _previewItemSize; }
			set { if (_previewItemSize != value) { _previewItemSize = value; OnChanged("PreviewItemSize"); } }
		}
		private System.Drawing.Size _itemSize;

		public System.Drawing.Size ItemSize
		{
			get { return _itemSize == System.Drawing.Size.Empty ? _defaultItemSize : _itemSize; }
			set { if (_itemSize != value) { _itemSize = value; OnChanged("ItemSize"); } }
		}

		private bool _canSelect;
		public bool CanSelect
		{
			get { return _canSelect; }
			set { if (_canSelect != value) { _canSelect = value; OnChanged("CanSelect"); } }
		}
		#endregion

		private System.Drawing.ContentAlignment _textAlign = System.Drawing.ContentAlignment.MiddleRight;
		public System.Drawing.ContentAlignment TextAlign
		{
			get { return _textAlign; }
			set { if (_textAlign != value) { _textAlign = value; OnChanged("TextAlign"); } }
		}

		#region Collection Handlers
		/// <summary>
		/// Runs before an element joins Commands. Throwing here keeps anything other than a
		/// CommandGalleryItem out of the collection.
		/// </summary>
		private void _commands_Adding(object sender, Elrora.Shared.CollectionEventArgs e)
		{
			if (!(e.Element is CommandGalleryItem))
				throw new AppDomException("E_OnlyItemsOfCanBeAdded", "CommandGalleryItem", "CommandGallery");

			Command c = e.Element as Command;
			// The category is copied only when the item has none, so an explicitly assigned
			// category is kept.
			if (c.CommandCategory == null)
				c.CommandCategory = this.CommandCategory;
		}

		private void _commands_Added(object sender, Elrora.Shared.CollectionEventArgs e)
		{
			Command c = e.Element as Command;
			// The Contains check keeps an item from appearing twice in the application-wide list
			// when it is added to more than one gallery.
			if (!DomApplication.Commands.Contains(c))
				DomApplication.Commands.Add(c);
		}
		#endregion
	}
}
