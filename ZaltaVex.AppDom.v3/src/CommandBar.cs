using System;
using System.Collections;
using System.Windows.Forms;
using Elrora.Shared;

namespace ZaltaVex.AppDom.v3
{
	/// <summary>
	/// Specifies the user-interface objects that are associated with a <see cref="Document"/> or <see cref="Document"/> type and functionality that can be performed in a group.
	/// </summary>
	public sealed class CommandBar : 
		Element
	{
		/// <summary>
		/// The bar itself does not attach to anything; subscribers do the attaching when AttachHost
		/// raises this event.
		/// </summary>
		public event ControlEventHandler AttachingHost;
		void OnAttachingHost (ControlEventArgs e)
		{
			if (AttachingHost != null)
				AttachingHost (this, e);
		}

		string _commandBarId;
		string _name;
		bool _isMainMenu, _isTab;

		DocumentCollection _documents;
		DocumentTypeCollection _documentTypes = new DocumentTypeCollection();
		TypeCollection _editors;
		bool _fillRow;
		/// <summary>
		/// The default starting row is 1, not 0, even though the property is documented as
		/// zero-based.
		/// </summary>
		int _startRow = 1;
		CommandCollection _commands;

		string _f1HelpTopic;

		/// <summary>
		/// Initializes a new instance of the <see cref="CommandBar"/> class.
		/// </summary>
		public CommandBar ()
		{
			_documents = new DocumentCollection (this);
			_documents.ItemSelectedChanged += new ElementEventHandler(_documents_ItemSelectedChanged);
			_commands = new CommandCollection(this);
			_commands.Adding += new CollectionEventHandler(_commands_Adding);
			_commands.Added += new CollectionEventHandler(_commands_Added);
			_editors = new TypeCollection ();
			// A new bar starts visible. UpdateFromDocumentStatus may hide it once the bar is added
			// to a collection.
			IsVisible = true;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CommandBar"/> class.
		/// </summary>
		public CommandBar (string commandBarId) : this()
		{
			_commandBarId = commandBarId;
		}
		/// <summary>
		/// Gets or sets the Id of the <see cref="CommandBar"/>.
		/// </summary>
		public string CommandBarId
		{
			get {return _commandBarId;}
			set 
			{
				// The id can be set only once. A bar created with a non-null id can never be
				// renamed, but one created with null may be given its id later.
				if (_commandBarId != null)
                    throw new AppDomException("E_PropertyIsReadOnly", "CommandBarId");
				_commandBarId = value;
			}
		}
		/// <summary>
		/// Gets or sets the Name of the <see cref="CommandBar"/>.
		/// </summary>
		public string Name
		{
			// When no display name is set, the id is shown instead.
			get {return _name == null ? _commandBarId : _name;}
			set 
			{
				_name = value;
				OnChanged ("Name");
			}
		}
		/// <summary>
		/// Gets or sets whether the command bar is the main menu.
		/// </summary>
		/// <value>true if the <see cref="CommandBar"/> is the document's main menu; otherwise, false.</value>
		public bool IsMainMenu
		{
			get {return _isMainMenu;}
			set 
			{
				if (_isMainMenu != value)
				{
					_isMainMenu = value;
					OnChanged ("IsMainMenu");
				}
			}
		}
		/// <summary>
		/// Gets or sets whether the command bar is a tab.
		/// </summary>
		/// <value>true if the <see cref="CommandBar"/> is a tab; otherwise, false.</value>
		public bool IsTab
		{
			get {return _isTab;}
			set 
			{
				if (_isTab != value)
				{
					_isTab = value;
					OnChanged ("IsTab");
				}
			}
		}
		/// <summary>
		/// Gets or sets whether the row must fill the entire width of the host container
		/// </summary>
		public bool FillRow
		{
			get {return _fillRow;}
			set 
			{
				if (_fillRow != value)
				{
					_fillRow = value;
					OnChanged ("FillRow");
				}
			}
		}
		/// <summary>
		/// Gets the collection of <see cref="Document"/>s that will show this <see cref="CommandBar"/> when they are active.
		/// </summary>
		public DocumentCollection Documents
		{
			get {return _documents;}
		}
		public DocumentTypeCollection DocumentTypes
		{
			get {return _documentTypes;}
		}
		/// <summary>
		/// Gets the collection of <see cref="IEditor"/> types that will show this <see cref="CommandBar"/> when they are active.
		/// </summary>
		public TypeCollection DocumentEditors
		{
			get {return _editors;}
		}
		/// <summary>
		/// Gets the collection of <see cref="Command"/>s that this <see cref="CommandBar"/> contains.
		/// </summary>
		public CommandCollection Commands
		{
			get {return _commands;}
		}
		/// <summary>
		/// Gets or sets the zero-based starting row in which to place this <see cref="CommandBar"/>.
		/// </summary>
		public int StartRow
		{
			get {return _startRow;}
			set 
			{
				if (_startRow != value)
				{
					_startRow = value;
					OnChanged ("StartRow");
				}
			}
		}
		/// <summary>
		/// This is a plain field with no change notification, unlike the other properties.
		/// </summary>
		public string F1HelpTopic
		{
			get {return _f1HelpTopic;}
			set {_f1HelpTopic = value;}
		}

		/// <summary>
		/// Used to attach a CommandBar only to a specific form
		/// </summary>
		/// <param name="targetControl">The form the commandbar will be attached to</param>
		public void AttachHost (Control targetControl)
		{
			ControlEventArgs e = new ControlEventArgs(this, targetControl);
			OnAttachingHost (e);
		}

		void _documents_ItemSelectedChanged(object sender, ElementEventArgs e)
		{
			Document d = e.Element as Document;
			// Visibility follows the selection state of whichever associated document changed, so
			// the last change wins.
			IsVisible = d.IsSelected;
		}

		void _commands_Adding(object sender, CollectionEventArgs e)
		{
			// A tab bar may hold only CommandGroups, and an ordinary bar may hold none.
			if (_isTab)
			{
				if (!(e.Element is CommandGroup))
					throw new AppDomException ("E_CanOnlyAddCommandGroup");
			}
			else
			{
				if ((e.Element is CommandGroup))
					throw new AppDomException ("E_ConnotAddCommandGroup");
			}
		}

		void _commands_Added(object sender, CollectionEventArgs e)
		{
			Command c = e.Element as Command;
			// Every command placed on a bar is also registered in the global command list, once,
			// so that removing it there can be seen here.
			if (!DomApplication.Commands.Contains (c))
				DomApplication.Commands.Add (c);
		}

		void Commands_Removed(object sender, CollectionEventArgs e)
		{
			Command c = e.Element as Command;
			// This keeps the bar in step with the global list, so a command removed globally
			// disappears from the bar too.
			if (c != null && _commands.Contains (c))
				_commands.Remove (c);
		}

		protected internal override void OnAddedToCollection(ElementEventArgs e)
		{
			base.OnAddedToCollection (e);
			// The bar subscribes only once it belongs to a collection; a bar added more than once
			// would subscribe more than once.
			DomApplication.Commands.Removed += new CollectionEventHandler(Commands_Removed);
			UpdateFromDocumentStatus (Document.Active);
		}

		internal void UpdateFromDocumentStatus(Document doc)
		{
			// Tabs are never updated here, so the IsTab branches further down are never reached.
			if (IsTab)
				return;

			bool v = IsTab ? IsEnabled : IsVisible;
			// Document types take priority. Without a matching type, explicit documents are
			// checked, and if there are none the bar is hidden. The editor filter can then only
			// hide the bar further.
			if (_documentTypes.Count > 0)
			{
				if (doc != null && _documentTypes.Contains (doc.DocumentType))
					v = doc.IsSelected;
				else if (_documents.Count > 0)
				{
					if (doc != null && _documents.Contains (doc))
						v = doc.IsSelected;
					else
						v = false;
				}
				else
					v = false;

				// When editors are listed, the active editor's type must also match. For example,
				// a matching document type with a different editor leaves v false.
				if (v && _editors.Count > 0)
				{
					if (doc != null && doc.ActiveEditor != null && _editors.Contains (doc.ActiveEditor.GetType ()))
						v = doc.IsSelected;
					else
						v = false;
				}
			}
			else if (_editors.Count > 0)
			{
				if (doc != null && doc.ActiveEditor != null && _editors.Contains (doc.ActiveEditor.GetType ()))
					v = doc.IsSelected;
				else
					v = false;
			}

            if (IsTab)
            {
                if (IsEnabled != v)
                    IsEnabled = v;
            }
            else
            {
                // The value is assigned only when it changes, which avoids extra change
                // notifications.
                if (IsVisible != v)
                    IsVisible = v;
            }
		}

		/// <summary>
		/// Returns a <see cref="String"/> that represents the current <see cref="Element"/>.
		/// </summary>
		/// <returns>A <see cref="String"/> that represents the current <see cref="Element"/>.</returns>
		public override string ToString()
		{
			return string.Format ("[{0}] - {1}", CommandBarId, GetType().Name);
		}
	}

	/// <summary>
	/// Represents a collection of <see cref="CommandBar"/>s.
	/// </summary>
	public class CommandBarCollection : ElementCollection
	{
		/// <summary>
		/// Unlike CommandCollection, this cache is cleared only in OnChanged and has no count
		/// check.
		/// </summary>
		Hashtable _keyCache;

		internal CommandBarCollection (object parent) : base (parent)
		{}

		protected CommandBarCollection(WithEventsCollection source) : base(source) {}

		/// <summary>
		/// Represents the element at the specified index.
		/// </summary>
		public new CommandBar this[int index] 
		{
			get {return List[index] as CommandBar;}
			set {List[index] = value;}
		}

		/// <summary>
		/// Represents the element with the specified key.
		/// </summary>
		public CommandBar this[string commandBarId] 
		{
			get 
			{
				int i = IndexOfId(commandBarId);
				if (i == -1)
					return null;
				return this[i];
			}
		}

		protected override void OnChanged(CollectionEventArgs e)
		{
			_keyCache = null;
			base.OnChanged (e);
		}

		protected override void OnAdding (CollectionEventArgs e)
		{
			CommandBar cb = e.Element as CommandBar;
			if (cb == null)
                throw new AppDomException("E_NotACommandBar");

			// At most one main-menu bar may exist per collection. Setting IsMainMenu after the bar
			// is added is not checked here.
			if (cb.IsMainMenu)
			{
				foreach (CommandBar cb2 in this)
				{
					if (cb2.IsMainMenu)
                        throw new AppDomException("E_MainMenuAlreadyExists");
				}			
			}
			base.OnAdding (e);
		}

		protected override void OnAdded(CollectionEventArgs e)
		{
			base.OnAdded (e);
		}

		/// <summary>
		/// Adds a <see cref="CommandBar"/> to the current <see cref="CommandBarCollection"/>.
		/// </summary>
		/// <param name="CommandBar">The <see cref="CommandBar"/> to be added the collection.</param>
		/// <returns>The index of the newly added item.</returns>
		public int Add (CommandBar commandBar)
		{
			return List.Add (commandBar);
		}
		/// <summary>
		/// Adds an array of <see cref="CommandBar"/>s to the current <see cref="CommandBarCollection"/>.
		/// </summary>
		/// <param name="CommandBars">The array of <see cref="CommandBar"/>s to be added the collection.</param>
		public void AddRange (CommandBar[] commandBars)
		{
			foreach (CommandBar c in commandBars)
				Add (c);
		}
		/// <summary>
		/// Adds a <see cref="CommandBarCollection"/> to the current <see cref="CommandBarCollection"/>.
		/// </summary>
		/// <param name="CommandBars">The <see cref="CommandBarCollection"/> to be added the collection.</param>
		public void AddRange (CommandBarCollection commandBars)
		{
			foreach (CommandBar c in commandBars)
				Add (c);
		}
		/// <summary>
		/// Adds a <see cref="CommandBar"/> to the current <see cref="CommandBarCollection"/>.
		/// </summary>
		/// <param name="CommandBar">The <see cref="CommandBar"/> to be added the collection.</param>
		/// <param name="index">The zero-based index where the <see cref="CommandBar"/> should be placed.</param>
		public void Insert (int index, CommandBar commandBar)
		{
			List.Insert (index, commandBar);
		}

		/// <summary>
		/// Removes a <see cref="CommandBar"/> from the current <see cref="CommandBarCollection"/>.
		/// </summary>
		/// <param name="CommandBar">The <see cref="CommandBar"/> to be removed the collection.</param>
		public void Remove (CommandBar commandBar)
		{
			List.Remove (commandBar);
		}

		/// <summary>
		/// Copies the <see cref="CommandBarCollection"/> to a one-dimensional <see cref="Array"/>, 
		/// starting at the specified index of the target array.
		/// </summary>
		/// <param name="array">The one-dimensional <see cref="Array"/> that is the destination.</param>
		/// <param name="index">The zero-based index in the destination <see cref="Array"/> at which copying begins.</param>
		public void CopyTo (CommandBar[] array, int index)
		{
			List.CopyTo (array, index);
		}
		/// <summary>
		/// Gets the index of a specified <see cref="CommandBar"/> in the <see cref="CommandBarCollection"/>.
		/// </summary>
		/// <param name="CommandBar">The <see cref="CommandBar"/> to identify.</param>
		/// <returns>The index of the value if found in the collection; otherwise, -1.</returns>
		public int IndexOf (CommandBar commandBar)
		{
			return List.IndexOf (commandBar);
		}
		/// <summary>
		/// Gets the index of the element with the specified key.
		/// </summary>
		/// <param name="commandBarId">The key of the item to identify.</param>
		/// <returns>The index of the first occurance of the item if found in the collection; otherwise, -1.</returns>
		public int IndexOfId (string commandBarId)
		{
			InitKeyCache ();
			object index = _keyCache[commandBarId];
			if (index == null)
				return -1;
			return (int) index;
		}
		void InitKeyCache()
		{
			if (_keyCache == null)
			{
				int count = Count;
				_keyCache = new Hashtable (count);
				for (int i = 0; i < count; i++)
				{
					CommandBar cb = this[i];
					// Bars without a CommandBarId are not indexed. A duplicate id keeps the
					// index of the last bar with it.
					if (cb.CommandBarId != null)
						_keyCache [cb.CommandBarId] = i;
				}
			}
		}

		/// <summary>
		/// Determines whether a specified <see cref="CommandBar"/> is in the <see cref="CommandBarCollection"/>.
		/// </summary>
		/// <param name="CommandBar">The <see cref="CommandBar"/> to locate in the <see cref="CommandBarCollection"/>.</param>
		/// <returns>true if the <see cref="CommandBar"/> is found in the <see cref="CommandBarCollection"/>; otherwise, false</returns>
		public bool Contains (CommandBar commandBar)
		{
			return List.Contains (commandBar);
		}
	}
}
