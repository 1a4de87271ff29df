/*
 * Registers a BROWSER document type for .url files, reusing a registration with that id if one
 * exists, and attaches WebBrowserEditor as its editor. The component handles the application's
 * Opening and Saving events for BROWSER documents by setting Success without reading or writing
 * anything. The editor hosts a SmallIe control, navigates it to the document's path on load, and
 * passes the control's title, status and progress changes to the document.
 */
using System.ComponentModel;
using Elrora.Shared;
using System.Web;
using System.Windows.Forms;

namespace ZaltaVex.AppDom.v3
{
	/// <summary>Summary description for WebBrowserComponent.</summary>
    public class WebBrowserComponent : ApplicationComponent
    {
        public WebBrowserComponent(bool builtIn) : base(builtIn){}

        /// <summary>Overrides <see cref="ZaltaVex.AppDom.v3.ApplicationComponent.Name"/>.</summary>
        public override string Name {get {return "Web Browser";}}

        /// <summary>Overrides <see cref="ZaltaVex.AppDom.v3.ApplicationComponent.Description"/>.</summary>
        public override string Description {get {return "Provides basic web browsing capabilities.";}}

        /// <summary>Overrides <see cref="ZaltaVex.AppDom.v3.ApplicationComponent.Initialize"/>.</summary>
        public override void Initialize()
        {
			// Looks up the type by id and creates it only when it is missing, with
			// ShowInOpenFileSave turned off.
			DocumentType docType = DomApplication.DocumentTypes["BROWSER"];
            if(docType == null)
            {
                docType = new DocumentType("BROWSER", "Web Browser", "Web Browser", new string[] {".url"});
                docType.Description = "Browse local or remote resources.";
                docType.ShowInOpenFileSave = false;
                DomApplication.DocumentTypes.Add(docType);
            }
            // This and the two event subscriptions run on every Initialize call, whether the type
            // was found or created.
            docType.Editors.Add(typeof(WebBrowserEditor));            
            DomApplication.Saving += new FileEventHandler(DomApplication_Saving);
            DomApplication.Opening += new FileEventHandler(DomApplication_Opening);
        }

        void DomApplication_Opening (object sender, FileEventArgs e)
        {
			// Only BROWSER documents are touched; other documents keep whatever Success value
			// other handlers set.
			if(e.Document.DocumentType.TypeId == "BROWSER")
				e.Success = true;
        }

        void DomApplication_Saving (object sender, FileEventArgs e)
        {
			if(e.Document.DocumentType.TypeId == "BROWSER")
				e.Success = true;
        }
    }

	/// <summary>Summary description for WebBrowserEditor.</summary>
	public class WebBrowserEditor : DocumentEditor
	{
		public WebBrowserEditor() : base() {}
		
		public override string Name {get {return "Web Browser";}}

		Elrora.Shared.SmallIe _browser;
		public Elrora.Shared.SmallIe Browser {get {return _browser;}}

		public override void AddToHost()
		{
			// Events are hooked before the control is added to the host. HostControl must already
			// be assigned.
			_browser = new SmallIe();
			_browser.Dock = DockStyle.Fill;
			_browser.TitleChanged +=new SmallIe.TextChangedHandler(_browser_TitleChanged);
			_browser.StatusTextChanged += new SmallIe.TextChangedHandler(_browser_StatusTextChanged);
			_browser.ProgressChanged +=new SmallIe.ProgressChangedHandler(_browser_ProgressChanged);
            HostControl.Controls.Add(_browser);
		}

		public override bool LoadFromDocument(bool liveOk)
		{
			// Returns false until AddToHost has created the browser and a document has been
			// resolved.
			if(_browser == null || Document == null)
				return false;
			
			_browser.Navigate(Document.Path);
			// The page is never editable here, so loading always clears the dirty flag.
			this.IsDirty = false;
			return true;
		}

		public override bool SaveToDocument(bool liveOk)
		{
			// Nothing is held locally, so a save always reports success.
			return true;
		}

		void _browser_ProgressChanged (object sender, int progress, int max)
		{
			// The browser reports only a current value and a maximum, so the lower bound is fixed
			// at 0.
			Document.OnProgressChanged(new ProgressEventArgs(progress, 0, max));			
		}

		void _browser_StatusTextChanged (object sender, string text)
		{			
			Document.OnStatusChanged(new StringEventArgs(text));
		}

		void _browser_TitleChanged (object sender, string text)
		{
			// The page title becomes the document's name each time it changes.
			this.Document.Name = text;		
		}
	}	
}
