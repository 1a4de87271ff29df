/*
 * Base class for editors that show a Document inside a host control. Subclasses supply a name,
 * build their UI into HostControl in AddToHost, and move data in and out through LoadFromDocument
 * and SaveToDocument. The owning Document is either found lazily by walking up the Parent links or
 * assigned explicitly; explicit assignment also makes the editor close when that document closes.
 * When the editor becomes dirty, the document is marked dirty too. When a dirty editor loses
 * selection while other editors share its document, it pushes its changes into the document and
 * the active editor reloads them.
 */
using System.Windows.Forms;

namespace ZaltaVex.AppDom.v3
{
	public abstract class DocumentEditor : Element
	{
		public abstract string Name {get;}
		public abstract void AddToHost();
		/// <summary>
		/// Callers here pass true when the document's live object already holds current data;
		/// TranslationEditor rebuilds that object from Data first when given false.
		/// </summary>
		public abstract bool LoadFromDocument(bool liveOk);

		public DocumentEditor()
		{
			
		}

		/// <summary>
		/// The host control is disposed only on an explicit dispose, and the field is cleared so
		/// that later HostControl reads return null rather than a disposed control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && _control != null)
			{
				_control.Dispose();
				_control = null;
			}
			base.Dispose (disposing);
		}

		Control _control;
		/// <summary>
		/// Must be assigned before AddToHost, because both editors here add their UI to its
		/// Controls collection.
		/// </summary>
		public Control HostControl 
		{
			get {return _control;}
			set {_control = value;}
		}

        Document _document;
        public Document Document
        {
            get 
            {
                // Starts at the immediate parent and caches the first Document found up the chain.
                // If no ancestor is a Document, it returns null and tries again on the next read.
                if(_document == null && Parent != null)
                {
                    Element el = Parent as Element;
                    while(el != null)
                    {
                        if(el is Document)
                        {
                            _document = el as Document;
                            break;
                        }
                        el = el.Parent as Element;
                    }
                }
                return _document;
            }
            set
            {
                // Throws once any document is cached, including one found by the getter's walk, so
                // explicit assignment must come before the first read.
                if(_document != null)
                    throw new AppDomException("E_PropertyIsReadOnly", "Document");
                _document = value;
                // Ties the editor's lifetime to the document: _document_Closed closes this editor
                // when the document closes.
                _document.Closed +=new ElementEventHandler(_document_Closed);
            }
        }

		bool _isReadOnly;
		/// <summary>Gets/sets a value indicating whether the current document is read only.</summary>
		public bool IsReadOnly
		{
			get {return _isReadOnly;}
			set {_isReadOnly = value;}
		}

		bool _isSaving;
		public bool IsSaving
		{
			get {return _isSaving;}
			set {_isSaving = value;}
		}
		
        BaseEditorControl _editorControl;
        public BaseEditorControl EditorControl
        {
            get {return _editorControl;}
            set {if(_editorControl != value) {_editorControl = value; OnChanged("EditorControl");}}
        }

        public static Control ActiveHostControl { get { return Document.Active != null && Document.Active.ActiveEditor != null ? Document.Active.ActiveEditor.HostControl : null; } }

		/// <summary>
		/// A counter rather than a flag, so Begin/End pairs can nest; IsHostClosing stays true
		/// until every BeginHostClosing has had its EndHostClosing.
		/// </summary>
		int _isHostClosing = 0;
		public bool IsHostClosing {get {return _isHostClosing > 0;}}
		public void BeginHostClosing() {System.Threading.Interlocked.Increment(ref _isHostClosing);}
		public void EndHostClosing() {System.Threading.Interlocked.Decrement(ref _isHostClosing);}
        
        protected override void OnChanged(PropertyChangeEventArgs e)
        {
            base.OnChanged (e);
            // Only a change to dirty is passed up, and clearing the editor's flag leaves the
            // document dirty. It reads the cached field, so nothing propagates until the document
            // has been resolved or assigned.
            if(e.Property == "IsDirty" && _document != null && IsDirty)
                _document.IsDirty = true;
        }

        protected override void OnSelectedChanged(ElementEventArgs e)
        {
            base.OnSelectedChanged (e);
			// Example: with two editors on one document, leaving a dirty editor saves it with
			// liveOk true inside an update bracket, and then the newly active editor reloads with
			// liveOk true.
			if(!IsSelected && Document.Editors.Count > 1 && IsDirty)
			{
				Document.BeginUpdate();
				this.SaveToDocument(true);
				Document.EndUpdate();
				Document.ActiveEditor.LoadFromDocument(true);
			}
        }

        protected override void OnShown(ElementEventArgs e)
        {
            base.OnShown (e);
        }

        private void _document_Closed(object sender, ElementEventArgs e)
        {
            // Skips the call when this editor is already closing or closed, so a close it started
            // itself does not re-enter Close.
            if(!IsClosed && !IsClosing)
                Close();
        }

		/// <summary>
		/// The default reports that nothing was saved.
		/// </summary>
		public virtual bool SaveToDocument(bool liveOk) {return false;}

		public virtual bool ShowContextHelp()
		{
			// Returns false when no editor control has been attached yet.
			return EditorControl != null && EditorControl.ShowContextHelp();			
		}
	}
}
