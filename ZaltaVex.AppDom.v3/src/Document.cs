/*
 * Represents an editable document that holds raw bytes in Data, an object form in LiveData, a
 * path, a name and a collection of editors. The constructor subscribes to the editor collection's
 * events, so editor selection, closing and additions update the document's own selection, its
 * active editor and the application's active document. Property setters raise OnChanged, and its
 * override pushes Data, LiveData and IsDirty changes out to every editor unless an update is in
 * progress. Closing a dirty document asks QueryClose subscribers whether to save, discard or
 * cancel.
 */
using System;
using Elrora.Shared;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZaltaVex.AppDom.v3
{
	public class Document: Element
	{
		/// <summary>
		/// Handlers are wired before any editor can be added, so every editor added later is bound
		/// back to this document through _editors_Added.
		/// </summary>
		public Document(DocumentType type)
		{
			_editors = new DocumentEditorCollection(this);
			_documentType = type;
			_editors.ItemClosed += _editors_ItemClosed;
			_editors.ItemClosing += _editors_ItemClosing;
			_editors.ItemSelectedChanged += _editors_ItemSelectedChanged;
			_editors.Added += _editors_Added;
			_editors.Changing += _editors_Changing;
		}

		/// <summary>
		/// Chains to the type constructor first so the editor collection exists and is wired; the
		/// fields are assigned directly, so no change notifications fire during construction.
		/// </summary>
		public Document(DocumentType type, Byte[] data, string path, string name):this(type)
		{
			_data = data;
			_path = path;
			_name = name;
		}

		#region Events 

		public event DialogEventHandler QueryClose;

		/// <summary>
		/// Raised from OnClosing only for a dirty document; handlers choose the outcome by setting
		/// DialogResult on the arguments.
		/// </summary>
		protected internal virtual void OnQueryClose(DialogEventArgs e)
		{
			if (QueryClose != null)
				QueryClose(this, e);
		}

		public event PropertyChangeEventHandler LiveDataChanged;
		
		protected virtual void OnLiveDataChanged(PropertyChangeEventArgs e)
		{
			if ( LiveDataChanged != null )
				LiveDataChanged(this, e);
		}
		public event PropertyChangeEventHandler LiveDataChanging;
		
		protected virtual void OnLiveDataChanging(PropertyChangeEventArgs e)
		{
			if ( LiveDataChanging != null )
				LiveDataChanging(this, e);
		}

		public event StringEventHandler StatusChanged;

		public virtual void OnStatusChanged(StringEventArgs e)
		{
			if ( StatusChanged != null )
				StatusChanged(this,e);
		}

		public event ProgressEventHandler ProgressChanged;

		public virtual void OnProgressChanged(ProgressEventArgs e)
		{
			if ( this.ProgressChanged != null )
				ProgressChanged(this, e);
		}

		#endregion

		#region Protected Members

		byte[] _data;
		object _liveData;
		string _path;
		string _name;
		bool _isReadOnly;
		DocumentEditorCollection _editors;
		DocumentType _documentType;
		DocumentEditor _activeEditor;

		#endregion

		#region Properties

		/// <summary>
		/// Returns the application's active document, which _editors_ItemSelectedChanged sets when
		/// this document is selected.
		/// </summary>
		public static Document Active 
		{ 
			get { return DomApplication.ActiveDocument; } 
		}

		public byte[] Data 
		{
			get { return _data; }
			set 
			{
				_data = value;
				OnChanged("Data");
			}
		}

		public object LiveData 
		{
			get { return _liveData; } 
			set 
			{ 
				// Uses reference inequality, so assigning the same instance again raises nothing;
				// the Changing and Changed events share one arguments object.
				if ( _liveData != value)
				{
					PropertyChangeEventArgs changeArgs = new PropertyChangeEventArgs(this, "LiveData");
					// Changing fires before the field is replaced, so handlers can still read the
					// old value through LiveData.
					OnLiveDataChanging(changeArgs);
					_liveData = value; 
					OnLiveDataChanged(changeArgs);
					OnChanged("LiveData");
				}
			}
		}

		public string Path 
		{
			get { return _path; } 
			set 
			{ 
				if ( _path != value )
				{
					_path = value;
					OnChanged("Path");
				}
			} 
		}

		public string Name 
		{
			get 
			{ 
				// With no explicit name, the file name part of the path is returned; for example,
				// a path ending in \work\a.translation gives "a.translation". For this reason a
				// Path change also reports a Name change.
				if ( _name == null && _path != null )
					return System.IO.Path.GetFileName(_path);

				return _name; 
			} 
			set 
			{ 
				if ( _name != value )
				{
					_name = value;
					OnChanged("Name");
				}
			} 
		}

		public bool IsReadOnly 
		{
			get { return _isReadOnly; } 
			set 
			{ 
				_isReadOnly = value;
				OnChanged("IsReadOnly");
			} 
		}

		public DocumentEditorCollection Editors
		{
			get { return _editors; }
		}

		public DocumentType DocumentType
		{
			get { return _documentType; } 
			set { _documentType = value; }
		}

		public DocumentEditor ActiveEditor
		{
			get
			{
				// The active editor is resolved lazily. The first selected editor is cached
				// directly. Failing that, the first visible editor goes through the setter, which
				// also selects it and the document. The result is null when neither exists.
				if ( _activeEditor == null )
				{
					//Check for selected editor
					foreach( DocumentEditor editor in _editors )
					{
						if ( editor.IsSelected )
						{
							_activeEditor = editor;
							break;
						}
					}

					//Find any visible editor
					if ( _activeEditor == null )
					{
						foreach( DocumentEditor editor in _editors )
						{
							if ( editor.IsVisible )
							{
								this.ActiveEditor = editor;
								break;
							}
						}
					}
				}
				return _activeEditor;
			}
			set 
			{
				// Only editors in this document's collection may become active; null is allowed
				// and clears the active editor.
				if ( value != null && !_editors.Contains(value) )
					throw new AppDomException("E_NotEditorOnDocument");
					
				if ( _activeEditor != value )
				{
					_activeEditor = value;
					if ( value != null && !value.IsSelected )
						value.IsSelected = true;

					OnChanged("ActiveEditor");
					// The document's selection follows whether it has an active editor, so
					// clearing the active editor deselects the document.
					this.IsSelected = value != null;
				}
			}
		}

		#endregion

		#region Member Functions

		public virtual bool InitializeDefaults()
		{
			// The name comes from the document type and replaces any name given to the
			// constructor.
			this.Name = this.DocumentType.MakeNewName();
			return true;
		}

		public virtual DocumentEditor CreateEditor()
		{
			// An editor is created only when the type registers exactly one editor type; with none
			// or several, null is returned.
			if ( this.DocumentType.Editors.Count == 1 )
				return DomApplication.CreateEditorInstance(this.DocumentType.Editors[0]);
			else
				return null;
		}

		/// <summary>
		/// Saves the document to the specified path
		/// </summary>
		/// <param name="path">The path to save the document to</param>
		public bool Save(string path)
		{
			return DomApplication.Save(this, path);
		}

		/// <summary>
		/// Saves the document to it's current path
		/// </summary>
		public bool Save()
		{
			return Save(null);
		}

		/// <summary>
		/// Opens a dialog for choosing a path then saves the document there
		/// </summary>
		public bool SaveAs()
		{
			return DomApplication.SaveAs(this);
		}

		/// <summary>
		/// When implemented by a derived Document type, updates the Document's Data
		/// property to match the contents of it's LiveData.
		/// </summary>
		public virtual void UpdateDataFromLive()
		{
		}

		/// <summary>
		/// When implemented by a derived Document type, updates the Document's 
		/// LiveData property to match the contents of it's Data.
		/// </summary>
		public virtual void UpdateLiveFromData()
		{
		}

		#endregion

		#region Overrides

		protected override void OnClosing(CancelElementEventArgs e)
		{
			// Base handlers run first and may cancel; the user is asked only when the close is
			// still going ahead and the document is dirty.
			base.OnClosing (e);

			if ( !e.Cancel && this.IsDirty )
			{
				DialogEventArgs saveArgs = new DialogEventArgs(this);
				this.OnQueryClose(saveArgs);

				// Cancel or Abort keeps the document open. Yes or OK saves it, and the document
				// stays open if the save fails. Any other result, such as No, closes it without
				// saving.
				switch (saveArgs.DialogResult )
				{
					case DialogResult.Cancel:
					case DialogResult.Abort:
						e.Cancel = true;
						break;
					case DialogResult.Yes:
					case DialogResult.OK:
						if ( !this.Save(null) )
							e.Cancel = true;
						break;
				}
			}
		}

		protected override void OnClosed(ElementEventArgs e)
		{
			base.OnClosed (e);
		}

		protected override void OnChanged(PropertyChangeEventArgs e)
		{
			base.OnChanged (e);

			// While the document is updating, the base notification still runs but editors are not
			// refreshed.
			if ( this.IsUpdating)
				return;

			switch (e.Property)
			{
				// A Data change reloads each editor with LoadFromDocument(false); a LiveData
				// change reloads each with LoadFromDocument(true).
				case "Data" :
					foreach( DocumentEditor editor in this.Editors )
						editor.LoadFromDocument(false);
					break;
				case "LiveData":
					foreach( DocumentEditor editor in this.Editors )
						editor.LoadFromDocument(true);
					break;
				case "IsDirty":
					foreach( DocumentEditor editor in this.Editors )
						editor.IsDirty = this.IsDirty;
					break;
				case "Path" :
					// Name is derived from Path while no explicit name is set, so Name listeners
					// are told as well.
					if ( _name == null )
						this.OnChanged("Name");
					break;
			}
		}

		protected override void OnShown(ElementEventArgs e)
		{
			// The document is registered with the application once; the Contains check stops
			// repeated shows from adding duplicates.
			if ( !DomApplication.Documents.Contains(this) )
				DomApplication.Documents.Add(this);

			// Reading ActiveEditor runs its lazy lookup, which may select an editor and the
			// document before base.OnShown runs.
			_activeEditor = this.ActiveEditor;
			
			if ( this.DocumentType.PrimaryCommandBar != null )
				this.DocumentType.PrimaryCommandBar.Show();
			
			base.OnShown (e);
		}

		#endregion

		#region Private Members

		/// <summary>
		/// Keeps document and editor selection in step. Selecting an editor makes it active and
		/// selects the document. Deselecting an editor deselects the document only when no other
		/// editor is still selected.
		/// </summary>
		void _editors_ItemSelectedChanged(object sender, ElementEventArgs e)
		{
			// This check runs before the editor is handled, so ActiveDocument reflects the
			// document's selection state on entry.
			if ( this.IsSelected )
				DomApplication.ActiveDocument = this;

			if ( e.Element.IsSelected )
			{
				this.ActiveEditor = e.Element as DocumentEditor;
				if ( !this.IsSelected )
					this.IsSelected = true;
			}
			else if ( this.IsSelected )
			{
				//Check for selected editor
				bool deselect = true;
				foreach( DocumentEditor editor in this.Editors )
				{
					if ( editor.IsSelected )
					{
						deselect = false;
						break;
					}
				}

				//Only de-select it if no other editors are selected
				if ( deselect )
					this.IsSelected = false;
			}

			//Update command status
			if ( this.IsSelected || Document.Active == null )
				DomApplication.UpdateCommandStatus(this);
		}

		void _editors_ItemClosing(object sender, CancelElementEventArgs e)
		{
			// Closing the last editor closes the whole document; if the document refuses, for
			// example when the save prompt is cancelled, the editor's close is cancelled too.
			if ( _editors.Count == 1 ) // Closing last editor
				e.Cancel = !this.Close();

			if ( !e.Cancel )
			{
				// A closing active editor is cleared through the setter, which also deselects the
				// document.
				if ( _activeEditor == e.Element as DocumentEditor )
					this.ActiveEditor = null;
			}

		}

		void _editors_ItemClosed(object sender, ElementEventArgs e)
		{
			// Closed editors leave the collection here; the active editor is cleared if it still
			// points at the closed one.
			_editors.Remove(e.Element as DocumentEditor);

			if ( _activeEditor == e.Element as DocumentEditor )
					this.ActiveEditor = null;
		}

		void _editors_Added(object sender, Elrora.Shared.CollectionEventArgs e)
		{
			DocumentEditor editor = e.Element as DocumentEditor;
			// Each added editor gets its Document back-reference set to this document.
			editor.Document = this;
		}

		void _editors_Changing(object sender, Elrora.Shared.CollectionEventArgs e)
		{
			if ( e.Action == System.ComponentModel.CollectionChangeAction.Add )
			{
				DocumentEditor editor = e.Element as DocumentEditor;

				// Before a different editor is added, the current active editor is asked to
				// SaveToDocument(true).
				if ( this.ActiveEditor != null && this.ActiveEditor != editor )
					this.ActiveEditor.SaveToDocument(true);
				
			}
		}

		#endregion
	}
}
