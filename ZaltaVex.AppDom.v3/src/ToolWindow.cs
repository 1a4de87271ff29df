/*
 * Models a dockable tool window as a DOM element that holds an id, a display name, an icon, a
 * hosted control, a docking style and docking flags, and whose visibility follows the active
 * document. Most property setters call OnChanged with the property name, and several skip the call
 * when the value is unchanged. Commands added to a window are also registered in the
 * application-wide command list. ToolWindowCollection keys windows by id, rejects duplicate ids
 * when adding, and resolves ids through a lazily built index cache that each change notification
 * clears.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;

using Elrora.Shared;


namespace ZaltaVex.AppDom.v3
{
	#region DockingStyle

	public enum WindowDockingStyle
	{
		None,
		Left,
		Right,
		Top,
		Bottom,
		Document,
		Window
	}
	#endregion
	
	public class ToolWindow : Element
	{
		public ToolWindow() : this(null, null, CommonIconIndex.None)
		{}

		string _windowId;
		string _name;
		ImageOrIndex _icon;
		DocumentCollection _documents;
		DocumentTypeCollection _documentTypes = new DocumentTypeCollection();
		Control _control;
		/// <summary>
		/// New windows dock to the right unless told otherwise.
		/// </summary>
		WindowDockingStyle _dockStyle = WindowDockingStyle.Right;
		Rectangle _initialBounds = Rectangle.Empty;
		bool _isPinned;
		bool _allowDocking = true;
		bool _allowFloating = true;
		bool _allowResize = true;
        CommandCollection _commands;

		public ToolWindow(string windowId, string name, CommonIconIndex icon) {
			_windowId = windowId;
			_name = name;
			_icon = icon;

			_documents = new DocumentCollection(this);
			_documentTypes = new DocumentTypeCollection();
			_commands = new CommandCollection(this);
			_commands.Added += new CollectionEventHandler(_commands_Added);
			// Visible by default; UpdateFromDocumentStatus may hide the window once it is added to
			// a collection.
			IsVisible = true;
		}

		public ToolWindow(string windowId, string name) : this(windowId, name, CommonIconIndex.None)
		{}

		public ToolWindow(string windowId) : this(windowId, null, CommonIconIndex.None)
		{}

		public string ToolWindowId {
			get {
				return _windowId;
			}
			set {
				// Write-once: the id can be assigned only while it is still null, for example
				// after the parameterless constructor.
				if (_windowId != null) {
					throw new AppDomException("E_PropertyIsReadOnly", "ToolWindowId");
				}
				_windowId = value;
			}
		}


		public string Name {
			get {
				// Falls back to the id when no display name was given, so new
				// ToolWindow("props").Name returns "props".
				if (_name != null)
					return _name;
				return _windowId;
			}
			set {
				_name = value;
				OnChanged("Name");
			}
		}

		public ImageOrIndex Icon {
			get {
				return _icon;
			}
			set {
				_icon = value;
				OnChanged("Icon");
			}
		}

		public DocumentCollection Documents {
			get {
				return _documents;
			}
		}

		public DocumentTypeCollection DocumentTypes {
			get {
				return _documentTypes;
			}
		}

		public WindowDockingStyle DockStyle {
			get {
				return _dockStyle;
			}
			set {
				if (_dockStyle != value) {
					_dockStyle = value;
					OnChanged("DockStyle");
				}
			}
		}

		public Control Control {
			get {
				return _control;
			}
			set {
				if (_control != value) {
					_control = value;
					OnChanged("Control");
					// Records the first control's location and size as the initial bounds, unless
					// bounds were set before; later control swaps leave them unchanged.
					if (_control != null && _initialBounds == Rectangle.Empty)
						_initialBounds = new Rectangle(_control.Location, _control.Size);
				}
			}
		}

		public Rectangle InitialBounds {
			get {
				return _initialBounds;
			}
			set {
				_initialBounds = value;
			}
		}


		public bool IsPinned {
			get {
				return _isPinned;
			}
			set {
				if (_isPinned != value) {
					_isPinned = value;
					OnChanged("IsPinned");
				}
			}
		}

		public bool AllowDocking {
			get {
				return _allowDocking;
			}
			set {
				if (_allowDocking != value) {
					_allowDocking = value;
					OnChanged("AllowDocking");
				}
			}
		}
		
		public bool AllowFloating {
			get {
				return _allowFloating;
			}
			set {
				if (_allowFloating != value) {
					_allowFloating = value;
					OnChanged("AllowFloating");
				}
			}
		}

		public bool AllowResize {
			get {
				return _allowResize;
			}
			set {
				if (_allowResize != value) {
					_allowResize = value;
					OnChanged("AllowResize");
				}
			}
		}


        public CommandCollection Commands {
            get {
                return _commands;
            }
            set {
                _commands = value;
            }
        }

        public override string ToString()
        {
            return string.Format("[{0}] - {1}", this.ToolWindowId, this.GetType().Name);
        }

		protected internal override void OnAddedToCollection(ElementEventArgs e) {
			base.OnAddedToCollection (e);
			// Syncs visibility with the currently active document as soon as the window joins a
			// collection.
			UpdateFromDocumentStatus(Document.Active);
		}

		/// <summary>
		/// Leaves visibility alone when no document types are registered. Otherwise the window
		/// shows only while a matching document is selected. A document matches if its type is
		/// registered, or if it is in Documents. Example: types {Xml}, active Text document not in
		/// Documents, so the window is hidden.
		/// </summary>
		internal void UpdateFromDocumentStatus(Document doc) {
			if (_documentTypes.Count > 0) {
				if (doc != null && _documentTypes.Contains(doc.DocumentType))
					IsVisible = doc.IsSelected;
				else if (_documents.Count > 0) {
					if (doc != null && _documents.Contains(doc))
						IsVisible = doc.IsSelected;
					else {
						IsVisible = false;
					}
				}
				else
					IsVisible = false;
			}
		}

        /// <summary>
        /// Mirrors each command added here into DomApplication.Commands, skipping it if it is
        /// already there.
        /// </summary>
        private void _commands_Added(object sender, CollectionEventArgs e)
        {
            Command c = e.Element as Command;
            if (!DomApplication.Commands.Contains(c))
                DomApplication.Commands.Add(c);
        }

	}

	public class ToolWindowCollection : ElementCollection {

		public ToolWindowCollection(object parent) : base(parent) {}

		protected ToolWindowCollection(WithEventsCollection source) : base(source) {}

		public ToolWindow this[int index] {
			get {
				return List[index] as ToolWindow;
			}
			set {
				List[index] = value;
			}
		}

		/// <summary>
		/// Returns null for an unknown id instead of throwing.
		/// </summary>
		public ToolWindow this[string windowId] {
			get {
				int index = IndexOfId(windowId);
				if (index == -1) {
					return null;
				}
				return this[index];
			}
		}

		public event EventHandler RemovedOrphaned;
		protected virtual void OnRemovedOrphaned(EventArgs e) {
			if (RemovedOrphaned != null) {
				RemovedOrphaned(this, e);
			}

		}


		/// <summary>
		/// Maps ToolWindowId to list index; null means it must be rebuilt before the next lookup.
		/// </summary>
		Hashtable _keyCache;

		protected override void OnChanged(CollectionEventArgs e) {
			// Clears the cache on each change notification, since inserts and removals shift
			// indexes.
			_keyCache = null;
			base.OnChanged(e);
		}

		protected override void OnAdding(CollectionEventArgs e) {
			ToolWindow window = e.Element as ToolWindow;
			// Raises E_ToolWindowAlreadyExists when the id is already present, which keeps ids
			// unique and the cache unambiguous.
			if (IndexOfId(window.ToolWindowId) != -1) {
				throw new AppDomException("E_ToolWindowAlreadyExists", window.ToolWindowId);
			}
			base.OnAdding (e);
		}

		public int Add(ToolWindow command) {
			return List.Add(command);
		}

		public void AddRange(ToolWindow[] commands) {
			foreach (ToolWindow window in commands) {
				Add(window);
			}
		}

		public void AddRange(ToolWindowCollection commands) {
			foreach (ToolWindow window in commands) {
				Add(window);
			}
		}
		public void Insert(int index, ToolWindow command) {
			List.Insert(index, command);
		}
		public void Remove(ToolWindow command) {
			List.Remove(command);
		}
		public void CopyTo(ToolWindow[] array, int index) {
			List.CopyTo(array, index);
		}
		public int IndexOf(ToolWindow command) {
			return List.IndexOf(command);
		}
		/// <summary>
		/// Returns -1 when the id is absent, and the cached list index when it is found.
		/// </summary>
		public int IndexOfId(string windowId) {
			InitKeyCache();
			object key = _keyCache[windowId];
			if (key == null) {
				return -1;
			}
			return (int)key;
		}
		/// <summary>
		/// Rebuilds the map in a single pass over the list. It is built only on demand, so repeated
		/// lookups between changes cost one hash probe each.
		/// </summary>
		void InitKeyCache() {
			if (_keyCache == null) {
				int count = Count;
				_keyCache = new Hashtable(count);
				for (int i = 0; i < count; i++) {
					ToolWindow item = this[i];
					_keyCache[item.ToolWindowId] = i;
				}
			}
		}
		public bool Contains(ToolWindow command) {
			return List.Contains(command);
		}
	}

}
