using System.Drawing;
using System.Windows.Forms;

namespace ZaltaVex.AppDom.v3
{
	/// <summary>
	/// Represents an action of the application that the UI shows as a tool, a menu item or a
	/// button. Commands are registered once in <see cref="DomApplication.Commands"/> and may be
	/// placed on several bars, groups and menus.
	/// </summary>
	public class Command : Element
	{
		string _commandId;
		string _name;
		Shortcut _shortcut;
		ImageOrIndex _icon;
		ImageOrIndex _icon24;
		ImageOrIndex _icon32;
		int _sortOrder;
		bool _showLarge;
		bool _beginAGroup;
		bool _spring;
		string _toolTip;
		Image _toolTipImage;
		string _f1HelpTopic;
		string _commandCategory;
		string _disableHelp;
		DocumentTypeCollection _documentTypes = new DocumentTypeCollection();
		TypeCollection _documentEditors = new TypeCollection();
		DocumentCollection _documents = new DocumentCollection(null);

		/// <summary>
		/// Occurs when the user clicks the command.
		/// </summary>
		public event TargetElementEventHandler Click;

		public Command() : this(null, null, Shortcut.None, CommonIconIndex.None) {}

		public Command(string commandId) : this(commandId, null, Shortcut.None, CommonIconIndex.None) {}

		public Command(string commandId, string name) : this(commandId, name, Shortcut.None, CommonIconIndex.None) {}

		public Command(string commandId, string name, Shortcut shortcut) : this(commandId, name, shortcut, CommonIconIndex.None) {}

		/// <param name="commandId">The command Id.</param>
		/// <param name="name">The name that will appear in the UI.</param>
		/// <param name="shortcut">The shortcut <see cref="System.Windows.Forms.Keys"/>.</param>
		/// <param name="icon">The icon that will be displayed for the command.</param>
		public Command(string commandId, string name, Shortcut shortcut, ImageOrIndex icon)
		{
			_commandId = commandId;
			_name = name;
			_shortcut = shortcut;
			_icon = icon;
			// A new command starts visible.
			IsVisible = true;
		}

		/// <summary>
		/// Raises the Click event; the UI calls this when the user clicks the command.
		/// </summary>
		public virtual void OnClick(TargetElementEventArgs e)
		{
			DomApplication.Dispatch(Click, this, e);
		}

		/// <summary>
		/// Gets or sets the Id of the command. The id can be set only once.
		/// </summary>
		public string CommandId
		{
			get {return _commandId;}
			set
			{
				if (_commandId != null)
					throw new AppDomException("E_PropertyIsReadOnly", "CommandId");
				_commandId = value;
			}
		}

		/// <summary>
		/// Gets or sets the name shown in the UI; the id is shown when no name is set.
		/// </summary>
		public string Name
		{
			get {return _name == null ? _commandId : _name;}
			set {if (_name != value) {_name = value; OnChanged("Name");}}
		}

		public Shortcut KeyboardShortcut
		{
			get {return _shortcut;}
			set {if (_shortcut != value) {_shortcut = value; OnChanged("KeyboardShortcut");}}
		}

		public ImageOrIndex Icon
		{
			get {return _icon;}
			set {_icon = value; OnChanged("Icon");}
		}

		public ImageOrIndex Icon24
		{
			get {return _icon24;}
			set {_icon24 = value; OnChanged("Icon24");}
		}

		public ImageOrIndex Icon32
		{
			get {return _icon32;}
			set {_icon32 = value; OnChanged("Icon32");}
		}

		/// <summary>
		/// The image of the largest icon set: Icon32, else Icon24, else Icon; null when none is set.
		/// </summary>
		public Image LargestIcon
		{
			get
			{
				ImageOrIndex icon = _icon32 != null && _icon32.IsSet ? _icon32 : (_icon24 != null && _icon24.IsSet ? _icon24 : _icon);
				return icon == null ? null : icon.ToImage();
			}
		}

		/// <summary>
		/// Commands are placed in ascending sort order.
		/// </summary>
		public int SortOrder
		{
			get {return _sortOrder;}
			set {if (_sortOrder != value) {_sortOrder = value; OnChanged("SortOrder");}}
		}

		public bool ShowLarge
		{
			get {return _showLarge;}
			set {if (_showLarge != value) {_showLarge = value; OnChanged("ShowLarge");}}
		}

		/// <summary>
		/// True to separate the command from the commands before it.
		/// </summary>
		public bool BeginAGroup
		{
			get {return _beginAGroup;}
			set {if (_beginAGroup != value) {_beginAGroup = value; OnChanged("BeginAGroup");}}
		}

		/// <summary>
		/// True to let the command's tool take up the free width of its bar.
		/// </summary>
		public bool Spring
		{
			get {return _spring;}
			set {if (_spring != value) {_spring = value; OnChanged("Spring");}}
		}

		public string ToolTip
		{
			get {return _toolTip;}
			set {if (_toolTip != value) {_toolTip = value; OnChanged("ToolTip");}}
		}

		public Image ToolTipImage
		{
			get {return _toolTipImage;}
			set {if (_toolTipImage != value) {_toolTipImage = value; OnChanged("ToolTipImage");}}
		}

		public string F1HelpTopic
		{
			get {return _f1HelpTopic;}
			set {_f1HelpTopic = value;}
		}

		/// <summary>
		/// The help topic of the command, or else of the nearest command or bar above it that has
		/// one; null when none has.
		/// </summary>
		public string ResolvedF1HelpTopic
		{
			get
			{
				object x = this;
				while (x != null)
				{
					string topic = x is Command ? ((Command)x).F1HelpTopic : (x is CommandBar ? ((CommandBar)x).F1HelpTopic : null);
					if (topic != null)
						return topic;
					x = x is Element ? ((Element)x).Parent : (x is ElementCollection ? ((ElementCollection)x).Parent : null);
				}
				return null;
			}
		}

		public string CommandCategory
		{
			get {return _commandCategory;}
			set {if (_commandCategory != value) {_commandCategory = value; OnChanged("CommandCategory");}}
		}

		/// <summary>
		/// Explains why the command is disabled.
		/// </summary>
		public string DisableHelp
		{
			get {return _disableHelp;}
			set {_disableHelp = value;}
		}

		/// <summary>
		/// The document types for which the command is enabled; empty for all.
		/// </summary>
		public DocumentTypeCollection DocumentTypes
		{
			get {return _documentTypes;}
		}

		/// <summary>
		/// The <see cref="DocumentEditor"/> types for which the command is enabled; empty for all.
		/// </summary>
		public TypeCollection DocumentEditors
		{
			get {return _documentEditors;}
		}

		/// <summary>
		/// The documents for which the command is enabled; empty for all.
		/// </summary>
		public DocumentCollection Documents
		{
			get {return _documents;}
		}

		/// <summary>
		/// A plain command contains no other commands; menus, groups and galleries do.
		/// </summary>
		public CommandCollection Commands
		{
			get {return null;}
		}

		/// <summary>
		/// Enables the command only while the active document matches its document types and
		/// editors; commands that name neither are left as they are.
		/// </summary>
		internal void UpdateFromDocumentStatus(Document doc)
		{
			if (_documentTypes.Count == 0 && _documentEditors.Count == 0 && _documents.Count == 0)
				return;

			bool v = doc != null;
			if (v && _documentTypes.Count > 0)
				v = _documentTypes.Contains(doc.DocumentType);
			if (v && _documents.Count > 0)
				v = _documents.Contains(doc);
			if (v && _documentEditors.Count > 0)
				v = doc.ActiveEditor != null && _documentEditors.Contains(doc.ActiveEditor.GetType());

			if (IsEnabled != v)
				IsEnabled = v;
		}

		public override string ToString()
		{
			return string.Format("[{0}] - {1}", CommandId, GetType().Name);
		}
	}
}
