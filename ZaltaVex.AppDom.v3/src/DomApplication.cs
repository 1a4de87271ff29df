using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Elrora.Shared;

namespace ZaltaVex.AppDom.v3
{
	/// <summary>
	/// The application object model: the components, documents, document types, commands, command
	/// bars, tool windows and option sets, and the file, help and lifetime operations the host and
	/// the components share. The host (the Manager) shows what this model holds and answers its
	/// queries through the events.
	/// </summary>
	public static class DomApplication
	{
		static readonly CommandCollection _commands = new CommandCollection(null);
		static readonly CommandBarCollection _commandBars = new CommandBarCollection(null);
		static readonly ToolWindowCollection _toolWindows = new ToolWindowCollection(null);
		static readonly DocumentCollection _documents = new DocumentCollection(null);
		static readonly DocumentTypeCollection _documentTypes = new DocumentTypeCollection();
		static readonly ComponentCollection _components = new ComponentCollection();
		static readonly OptionSetCollection _optionSets = new OptionSetCollection();
		static Document _activeDocument;
		static bool _isSilentProcess;
		static bool _hasFinishedStarting;
		static bool _isQuitting;

		static DomApplication()
		{
			// Attached before any host handler, so the host sees the active document and the
			// document list already updated.
			_documents.ItemSelectedChanged += new ElementEventHandler(Documents_ItemSelectedChanged);
			_documents.ItemClosed += new ElementEventHandler(Documents_ItemClosed);
		}

		#region Events

		public static event EventHandler Started;
		/// <summary>Asks the host to create a new document; Value is the type id, or null to choose.</summary>
		public static event StringEventHandler CreateNewDocument;
		public static event FileEventHandler QueryOpenFilePath;
		public static event FileEventHandler QuerySaveFilePath;
		/// <summary>Asks the components to read the file into the document; the one that does sets Success.</summary>
		public static event FileEventHandler Opening;
		public static event FileEventHandler Opened;
		/// <summary>Asks the components to write the document to the file; the one that does sets Success.</summary>
		public static event FileEventHandler Saving;
		public static event FileEventHandler Saved;
		public static event EventHandler Quitting;
		/// <summary>Asks the host to show the options; Value is the set to show, Success reports OK.</summary>
		public static event StringEventHandler EditingOptions;
		public static event EventHandler OptionsChanged;
		public static event HelpEventHandler HelpRequested;
		public static event HelpEventHandler ResolvingHelp;

		#endregion

		#region Collections and State

		public static ComponentCollection Components {get {return _components;}}
		public static DocumentCollection Documents {get {return _documents;}}
		public static DocumentTypeCollection DocumentTypes {get {return _documentTypes;}}
		public static CommandCollection Commands {get {return _commands;}}
		public static CommandBarCollection CommandBars {get {return _commandBars;}}
		public static ToolWindowCollection ToolWindows {get {return _toolWindows;}}
		public static OptionSetCollection OptionSets {get {return _optionSets;}}

		public static Document ActiveDocument
		{
			get {return _activeDocument;}
			set {_activeDocument = value;}
		}

		/// <summary>
		/// True when the process runs without a user interface, such as a command-line install.
		/// </summary>
		public static bool IsSilentProcess
		{
			get {return _isSilentProcess;}
			set {_isSilentProcess = value;}
		}

		public static bool HasFinishedStarting {get {return _hasFinishedStarting;}}

		public static bool IsQuitting {get {return _isQuitting;}}

		#endregion

		#region Startup

		/// <summary>
		/// Creates and initializes the built-in components, then every registered component whose
		/// Load is set. Returns the errors met, or null when there were none.
		/// </summary>
		public static Exception[] LoadComponents()
		{
			ArrayList errors = new ArrayList();

			LoadComponent(new WebBrowserComponent(true), errors);
			LoadComponent(new TranslateComponent(true), errors);

			ArrayList registered = new ArrayList();
			foreach (DomSettings.Dom.Component reg in DomSettings.Dom.Components)
				registered.Add(reg);

			foreach (DomSettings.Dom.Component reg in registered)
			{
				if (!reg.Load || reg.Type == null || _components.GetByType(reg.Type) != null)
					continue;
				try
				{
					LoadComponent(Activator.CreateInstance(FindComponentType(reg)) as ApplicationComponent, errors);
				}
				catch (TargetInvocationException ex)
				{
					errors.Add(ex.InnerException);
				}
				catch (Exception ex)
				{
					errors.Add(ex);
				}
			}

			return errors.Count == 0 ? null : (Exception[])errors.ToArray(typeof(Exception));
		}

		static Type FindComponentType(DomSettings.Dom.Component reg)
		{
			if (reg.Path != null && reg.Path.Length > 0)
			{
				string path = Path.IsPathRooted(reg.Path) ? reg.Path : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, reg.Path);
				return Assembly.LoadFrom(path).GetType(reg.Type, true);
			}
			Type t = TypeHelper.FindType(reg.Type, false);
			if (t != null)
				return t;
			throw new AppDomException("E_ComponentTypeNotFound", reg.Type);
		}

		static void LoadComponent(ApplicationComponent component, ArrayList errors)
		{
			try
			{
				_components.Add(component);
				component.Initialize();
			}
			catch (Exception ex)
			{
				errors.Add(ex);
			}
		}

		/// <summary>
		/// Called by the host once its UI shows the model: brings the command states up to date.
		/// </summary>
		public static void NotifyUILoaded()
		{
			UpdateCommandStatus(_activeDocument);
		}

		/// <summary>
		/// Called by the host when startup is complete; raises Started.
		/// </summary>
		public static void NotifyStarted()
		{
			_hasFinishedStarting = true;
			if (Started != null)
				Started(null, EventArgs.Empty);
		}

		/// <summary>
		/// Called by the host when it is idle after startup: runs each component's
		/// LazyInitialize; errors are processed without stopping the others.
		/// </summary>
		public static void LazyInit()
		{
			foreach (ApplicationComponent comp in _components)
			{
				try
				{
					comp.LazyInitialize();
				}
				catch (Exception ex)
				{
					ExceptionManager.Process(ex);
				}
			}
		}

		#endregion

		#region Documents

		/// <summary>
		/// Creates a new document of the type with the id, or of a type the user picks when the id
		/// is null. The host does this through CreateNewDocument; without a host the document is
		/// created here with its editor.
		/// </summary>
		public static void New(string typeId)
		{
			if (CreateNewDocument != null)
			{
				CreateNewDocument(null, new StringEventArgs(typeId));
				return;
			}

			DocumentType dt = typeId == null ? (_documentTypes.Count == 1 ? _documentTypes[0] : null) : _documentTypes[typeId];
			if (dt == null)
				return;
			Document doc = Activator.CreateInstance(dt.DocumentRuntimeType, new object[] {dt}) as Document;
			if (!doc.InitializeDefaults())
				return;
			_documents.Add(doc);
			NewEditor(doc);
			doc.Show();
		}

		/// <summary>
		/// Creates the document's editor and adds it to the document; null when the type has no
		/// single editor.
		/// </summary>
		public static DocumentEditor NewEditor(Document doc)
		{
			DocumentEditor editor = doc.CreateEditor();
			if (editor != null)
				doc.Editors.Add(editor);
			return editor;
		}

		public static DocumentEditor CreateEditorInstance(Type editorType)
		{
			return Activator.CreateInstance(editorType) as DocumentEditor;
		}

		/// <summary>
		/// Opens a file as a document of the type registered for its extension. With no path the
		/// host is asked for one. A file already open is shown again.
		/// </summary>
		/// <returns>True if the document was opened.</returns>
		public static bool Open(string path)
		{
			if (path == null)
			{
				FileEventArgs query = new FileEventArgs(null, null);
				if (QueryOpenFilePath != null)
					QueryOpenFilePath(null, query);
				if (!query.Success || query.Path == null)
					return false;
				path = query.Path;
			}

			foreach (Document open in _documents)
			{
				if (open.Path != null && string.Compare(open.Path, path, true) == 0)
				{
					open.Show();
					return true;
				}
			}

			DocumentType dt = DocumentType.FindByExtension(Path.GetExtension(path));
			if (dt == null)
				throw new AppDomException("E_UnknownDocumentType", path);
			if (!File.Exists(path))
				return false;

			Document doc = Activator.CreateInstance(dt.DocumentRuntimeType, new object[] {dt}) as Document;
			FileEventArgs e = new FileEventArgs(doc, path);
			if (Opening != null)
				Opening(null, e);
			if (!e.Success)
				return false;

			doc.Path = e.Path;
			doc.IsDirty = false;
			_documents.Add(doc);
			if (Opened != null)
				Opened(null, e);
			doc.Show();
			return true;
		}

		/// <summary>
		/// Saves the document, the active one when null, to the path, its own path when null. A
		/// document without a path is saved through SaveAs.
		/// </summary>
		/// <returns>True if the document was saved.</returns>
		public static bool Save(Document doc, string path)
		{
			if (doc == null)
				doc = _activeDocument;
			if (doc == null)
				return false;
			if (path == null)
				path = doc.Path;
			if (path == null)
				return SaveAs(doc);

			DocumentEditor editor = doc.ActiveEditor;
			if (editor == null && doc.Editors.Count > 0)
				editor = doc.Editors[0];
			if (editor != null)
			{
				if (!editor.SaveToDocument(false))
					return false;
			}
			else if (doc.LiveData != null)
				doc.UpdateDataFromLive();

			FileEventArgs e = new FileEventArgs(doc, path);
			if (Saving != null)
				Saving(null, e);
			if (!e.Success)
				return false;

			doc.Path = e.Path;
			doc.IsDirty = false;
			if (Saved != null)
				Saved(null, e);
			return true;
		}

		/// <summary>
		/// Asks the host for a path, then saves the document, the active one when null, there.
		/// </summary>
		public static bool SaveAs(Document doc)
		{
			if (doc == null)
				doc = _activeDocument;
			if (doc == null)
				return false;

			FileEventArgs query = new FileEventArgs(doc, doc.Path != null ? doc.Path : doc.Name);
			if (QuerySaveFilePath != null)
				QuerySaveFilePath(null, query);
			if (!query.Success || query.Path == null)
				return false;
			return Save(doc, query.Path);
		}

		/// <summary>
		/// Closes every document; dirty ones ask first.
		/// </summary>
		/// <returns>False when a document stayed open.</returns>
		public static bool CloseAll()
		{
			Document[] docs = new Document[_documents.Count];
			((ICollection)_documents).CopyTo(docs, 0);
			foreach (Document doc in docs)
			{
				if (!doc.Close())
					return false;
			}
			return true;
		}

		static void Documents_ItemSelectedChanged(object sender, ElementEventArgs e)
		{
			Document doc = e.Element as Document;
			if (doc != null && doc.IsSelected)
				_activeDocument = doc;
		}

		static void Documents_ItemClosed(object sender, ElementEventArgs e)
		{
			Document doc = e.Element as Document;
			if (doc == null)
				return;
			if (_activeDocument == doc)
			{
				// Deselected while still in the collection, so that its selection handlers see no active document.
				_activeDocument = null;
				doc.IsSelected = false;
				UpdateCommandStatus(null);
			}
			_documents.Remove(doc);
		}

		#endregion

		#region Lifetime

		/// <summary>
		/// Closes all documents, uninitializes the components and raises Quitting.
		/// </summary>
		/// <returns>False when a document stayed open and quitting was cancelled.</returns>
		public static bool Quit()
		{
			if (_isQuitting)
				return true;
			_isQuitting = true;
			if (!CloseAll())
			{
				_isQuitting = false;
				return false;
			}
			foreach (ApplicationComponent comp in _components)
			{
				try
				{
					comp.Uninitialize();
				}
				catch (Exception ex)
				{
					ExceptionManager.Process(ex);
				}
			}
			if (Quitting != null)
				Quitting(null, EventArgs.Empty);
			return true;
		}

		/// <summary>
		/// Asks the host to show the options; raises OptionsChanged when they were accepted.
		/// </summary>
		public static bool EditOptions()
		{
			StringEventArgs e = new StringEventArgs(null);
			if (EditingOptions != null)
				EditingOptions(null, e);
			if (e.Success && OptionsChanged != null)
				OptionsChanged(null, EventArgs.Empty);
			return e.Success;
		}

		/// <summary>
		/// Reports a licence failure to the user. Returns true when it was reported, so the
		/// caller can carry on without the licence; a silent process reports nothing.
		/// </summary>
		public static bool ProcessLicenseException(LicenseException ex)
		{
			if (_isSilentProcess)
				return false;
			MessageBoxEx.Show(ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return true;
		}

		#endregion

		#region Help

		/// <summary>
		/// Asks the host to show the help topic; "[[TOC]]", "[[INDEX]]" and "[[FIND]]" name the
		/// contents, the index and the search.
		/// </summary>
		public static void ShowHelp(string address, Element context)
		{
			if (HelpRequested != null)
				HelpRequested(null, new HelpEventArgs(address, context));
		}

		/// <summary>
		/// Turns a help address into the address the help viewer shows; the address itself when
		/// no resolver changes it.
		/// </summary>
		public static string ResolveHelp(string address, Element context)
		{
			HelpEventArgs e = new HelpEventArgs(address, context);
			if (ResolvingHelp != null)
				ResolvingHelp(null, e);
			return e.ResolvedAddress != null ? e.ResolvedAddress : address;
		}

		#endregion

		#region Commands and Events

		/// <summary>
		/// Shows, hides, enables and disables the command bars, tool windows and commands for the
		/// document.
		/// </summary>
		public static void UpdateCommandStatus(Document doc)
		{
			foreach (CommandBar bar in _commandBars)
				bar.UpdateFromDocumentStatus(doc);
			foreach (ToolWindow tw in _toolWindows)
				tw.UpdateFromDocumentStatus(doc);
			foreach (Command cmd in _commands)
				cmd.UpdateFromDocumentStatus(doc);
		}

		/// <summary>
		/// Calls each handler of the event in turn; a handler's exception is thrown as it is.
		/// </summary>
		public static void Dispatch(Delegate handler, object sender, EventArgs e)
		{
			if (handler == null)
				return;
			foreach (Delegate d in handler.GetInvocationList())
			{
				try
				{
					d.DynamicInvoke(sender, e);
				}
				catch (TargetInvocationException ex)
				{
					ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
				}
			}
		}

		/// <summary>
		/// Makes a handler that runs the method once, the given delay after the last CallOnce.
		/// Dispose it when it is no longer needed.
		/// </summary>
		public static IDisposable CreateCallOnceHandler(MethodInvoker method, int delay)
		{
			return new CallOnceHandler(method, delay);
		}

		/// <summary>
		/// Starts, or restarts, the delay of a handler made by CreateCallOnceHandler.
		/// </summary>
		public static void CallOnce(IDisposable handler)
		{
			CallOnceHandler h = handler as CallOnceHandler;
			if (h != null)
				h.Call();
		}

		class CallOnceHandler : IDisposable
		{
			MethodInvoker _method;
			Timer _timer;

			public CallOnceHandler(MethodInvoker method, int delay)
			{
				_method = method;
				_timer = new Timer();
				_timer.Interval = delay;
				_timer.Tick += new EventHandler(Timer_Tick);
			}

			public void Call()
			{
				if (_timer == null)
					return;
				_timer.Stop();
				_timer.Start();
			}

			void Timer_Tick(object sender, EventArgs e)
			{
				_timer.Stop();
				_method();
			}

			public void Dispose()
			{
				if (_timer != null)
				{
					_timer.Dispose();
					_timer = null;
				}
			}
		}

		#endregion
	}
}
