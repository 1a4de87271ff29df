/*
 * Runs the main MDI window of a document-based application: document editors appear as tabbed MDI
 * child forms, tool windows as dock panes, and commands in a ribbon. OnLoad calls StartApplication
 * once, which subscribes to the DomApplication document, tool window, file, option and help
 * events, builds the default commands, loads components and checks that a licensed one exists
 * before binding commands to the toolbars. Document and editor events keep the child forms,
 * contextual ribbon tabs, title and status bar matched to the active document. Tool window events
 * and dock pane events update each other through the Tag each side holds of the other. The class
 * also renders the Getting Started HTML page, keeps the recent-files list in settings, and sends
 * help requests to a late-bound COM help viewer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Net;
using System.Xml;
using Microsoft.Win32;
using Elrora.Shared;
using ZaltaVex.AppDom.v3;

using Infragistics.Win.UltraWinTabbedMdi;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinStatusBar;

namespace ZaltaVex.Manager
{
  /// <summary>
  /// One instance is expected; the constructor publishes it through the static TheForm, which other
  /// code uses as the dialog owner.
  /// </summary>
  public class MainForm : System.Windows.Forms.Form
  {
    /// <summary>
    /// Application_Idle clears this on the first idle of the UI thread and returns, so lazy
    /// initialization waits for the second idle.
    /// </summary>
    private bool _firstTimeActivation = true;
    // Mono raises Idle on every thread that runs a message loop, the splash's too.
    private readonly System.Threading.Thread _thread = System.Threading.Thread.CurrentThread;
    #region UI Events
    private Infragistics.Win.UltraWinDock.AutoHideControl _MainFormAutoHideControl;
    private Infragistics.Win.UltraWinDock.UltraDockManager _dockManager;
    private Infragistics.Win.UltraWinDock.UnpinnedTabArea _MainFormUnpinnedTabAreaTop;
    private Infragistics.Win.UltraWinDock.UnpinnedTabArea _MainFormUnpinnedTabAreaBottom;
    private Infragistics.Win.UltraWinDock.UnpinnedTabArea _MainFormUnpinnedTabAreaLeft;
    private Infragistics.Win.UltraWinDock.UnpinnedTabArea _MainFormUnpinnedTabAreaRight;
    /// <summary>
    /// Shows the MDI child DocumentForms as tabs; the handlers below still work through the
    /// MdiChildren array.
    /// </summary>
    private Infragistics.Win.UltraWinTabbedMdi.UltraTabbedMdiManager _mdiTabs;
    private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _MainForm_Toolbars_Dock_Area_Left;
    /// <summary>
    /// Holds the ribbon whose contextual tab groups are keyed by document type id; ToolbarMapper
    /// binds the DomApplication commands to it.
    /// </summary>
    private Infragistics.Win.UltraWinToolbars.UltraToolbarsManager _mergedToolbars;
    private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _MainForm_Toolbars_Dock_Area_Right;
    private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _MainForm_Toolbars_Dock_Area_Top;
    private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _MainForm_Toolbars_Dock_Area_Bottom;
    /// <summary>
    /// Carries the two panels that the handlers look up by the keys "Status" and "Progress"; the
    /// progress panel starts hidden.
    /// </summary>
    private Infragistics.Win.UltraWinStatusBar.UltraStatusBar _status;
    /// <summary>
    /// Fill-docked panel that is shown when the last document closes and hidden whenever a visible
    /// document is shown.
    /// </summary>
    private Elrora.Shared.StyledGradientPanel _selectTaskPrompt;

    /// <summary>
    /// UpdateTitle appends this to the active document name, or uses it alone when no document is
    /// active.
    /// </summary>
    private const string DPSTitle = "ZaltaVex Software Protection System Evaluation";

    /// <summary>
    /// Publishes the static instance, builds the designer controls, then applies the saved color
    /// scheme, which DomApplication_OptionsChanged applies again when options change.
    /// </summary>
    public MainForm()
    {
      SplashForm.SetLoadStatus("Starting...");
      
      // Set before any control is built, so TheForm already returns this form while construction
      // runs.
      _mainForm = this;

      // Set before InitializeComponent so the designer's pixel sizes are scaled for the screen
      // dpi.
      AutoScaleMode = AutoScaleMode.Dpi;
      InitializeComponent();

      Infragistics.Win.Office2007ColorTable.ColorScheme = Settings.Manager.ColorScheme;
    }
    /// <summary>
    /// Captured in OnControlAdded once IsMdiContainer adds the MDI client; its Size is the initial
    /// size passed to every new DocumentForm.
    /// </summary>
    private MdiClient _mdiClient;
    /// <summary>
    /// Returns the most recently constructed MainForm, or null before the constructor has run.
    /// </summary>
    public static MainForm TheForm { get { return _mainForm; } }
    
    private static MainForm _mainForm;

    /// <summary>
    /// Takes the parameters the base form builds and ORs one extra extended window style bit into
    /// them before the window handle is created.
    /// </summary>
    protected override CreateParams CreateParams
    {
      get 
      {
        CreateParams cp = base.CreateParams;
        cp.ExStyle |= 0x10;
        return cp;
      }
    }
    
    /// <summary>
    /// Called at startup, whenever the selected document changes, and whenever an MDI child's text
    /// changes; e.g. active document "Demo" gives "Demo - " followed by the evaluation title.
    /// </summary>
    private void UpdateTitle()
    {
      if ( DomApplication.ActiveDocument != null )
        Text = DomApplication.ActiveDocument.Name + " - " + DPSTitle;
      else
        Text = DPSTitle;
    }
    #endregion


    #region Start Page Code
    /// <summary>
    /// Renders the Getting Started page by filling the {RECENTDOCUMENTS}, {INSTALLED} and
    /// {INSTALLEDLIST} placeholders of the embedded template. Links use the garrovel:, dls: and
    /// garrovel-help: protocols registered in StartApplication. It is registered as the "GettingStarted"
    /// PageRenderer.
    /// </summary>
    public object BuildGettingStarted()
    {
      // The template is an embedded resource found through Program's assembly; each placeholder is
      // replaced in place in a StringBuilder, and any placeholder the template lacks is left
      // alone.
      string html = ResourceUtility.GetEmbeddedText("Resources.Html.GettingStarted.html", typeof( Program ));

      StringBuilder sb = new StringBuilder( html );


      #region Build Recent Documents
      // One div per recent file: an icon from a dls: script and a garrovel: link that opens the
      // path when clicked.
      StringBuilder sbMru = new StringBuilder();

      if ( Settings.Manager.RecentFiles.Mrus != null )
      {
        // FilterMrus drops duplicates and paths that no longer exist, so only files still on disk
        // are listed; the filtered result is not written back to settings here.
        foreach ( string mru in FilterMrus( Settings.Manager.RecentFiles.Mrus ) )
        {
          DocumentType dt = DocumentType.FindByExtension( Path.GetExtension( mru ) );
          string icon;

          // A file with an unrecognised extension gets the default new-file icon; a known one gets
          // the icon of its document type by TypeId.
          if ( dt == null )
            icon = "dls:Icons.GetIconAt(CommonIconIndex.FileNewDefault )";
          else
            icon = string.Format( "dls:DomApplication.DocumentTypes[\"{0}\"].Icon.Value", dt.TypeId );

          // The path has its quotes doubled before HTML encoding because it sits inside a verbatim
          // @"..." literal in the script; e.g. a"b.x becomes a""b.x. The link text is the file
          // name without extension and the tooltip is the full path.
          sbMru.AppendFormat( "<div><img src='{0}' align=\"middle\"> <a href='garrovel:DomApplication.Open(@\"{1}\")' title='{3}'>{2}</a></div>\r\n", icon, WebUtility.HtmlEncode( mru.Replace( "\"", "\"\"" ) ), WebUtility.HtmlEncode( Path.GetFileNameWithoutExtension( mru ) ), WebUtility.HtmlEncode( mru ) );
        }
      }
      sb.Replace( "{RECENTDOCUMENTS}", sbMru.ToString() );
      #endregion

      #region Build Installed Components
      StringBuilder installed = new StringBuilder();

      // The phase loop is outside the component loop, so every component's phase 0 row comes
      // before any phase 1 row; e.g. A has only phase 2 and B only phase 0, so B's row is written
      // first. A null result adds nothing.
      for ( int phase = 0; phase < 10; phase++ )
      {
        foreach ( ApplicationComponent ac in DomApplication.Components )
        {
          string help = ac.MakeGettingStartedHtml("INSTALLED", phase );
          if ( help != null )
          {
            installed.AppendFormat( "<!-- COMPONENT: {0} PHASE: {1} -->\r\n\r\n", ac.Name, phase );
            installed.AppendLine( "<tr><td colspan=\"2\"><div class=\"hr\"></div></td></tr>" );
            installed.AppendLine( "<tr>" );
            installed.AppendLine( help );
            installed.AppendLine( "</tr>" );
          }
        }
      }

      sb.Replace( "{INSTALLED}", installed.ToString() );
      #endregion

      #region Build Download List
      StringBuilder list = new StringBuilder();

      string realTempFile;

      // The address, the setting Manager\@componentsUrl, holds locations separated by '|' (by default a
      // web URL and an asmres: resource), and
      // is passed with a one-day TimeSpan. A null stream skips parsing, leaving the list empty so
      // the "could not be loaded" row is shown.
      using ( Stream s = Elrora.Shared.Toolbox.GetResource( (string)SettingsManager.Application.GetSetting( @"Manager\@componentsUrl", null ), out realTempFile, TimeSpan.FromDays( 1 ) ) )
      if ( s != null )
      using ( XmlTextReader reader = new XmlTextReader( s ) )
      {
        // Ignoring DTDs lets a list with a doctype declaration load without the DTD being
        // processed.
        reader.DtdProcessing = DtdProcessing.Ignore;
        // MoveToContent skips the XML declaration and whitespace; unless the root element is named
        // Components, nothing is parsed and the list stays empty.
        reader.MoveToContent();
        if ( reader.Name == "Components" )
        {
          // The depth of the root element; the loop below stops when the reader comes back to this
          // depth, i.e. on the closing Components tag.
          int startDepth = reader.Depth;
          reader.Read();

          
          
          // A default value so the fields can be assigned before any Component element appears;
          // its Name is null, so no row is written for it.
          KnownComponent component = new KnownComponent();

          // Matched child elements are read with ReadElementContentAsString, which moves past
          // their end tag, so their cases continue without reaching the Read at the bottom; end
          // tags and other nodes fall through to that Read.
          while ( !reader.EOF )
          {

            // IsStartElement first moves to content, so whitespace and comments between elements
            // are skipped before the name is checked.
            if ( reader.IsStartElement() )
            {
              switch ( reader.Name )
              {
                // Each Component starts a fresh struct whose RuntimeType is its type attribute,
                // which may be null; Read steps into its children.
                case "Component":
                  component = new KnownComponent( reader.GetAttribute( "type" ) );
                  reader.Read();
                  continue;

                case "Name":
                  component.Name = reader.ReadElementContentAsString();
                  break;
                case "Description":
                  component.Description = reader.ReadElementContentAsString();
                  break;

                // The purchase address replaces the default only when it parses as an absolute
                // http or https URI; anything else keeps the default.
                case "PurchaseUrl":
                  {
                    string purchaseUrl = reader.ReadElementContentAsString();
                    Uri purchaseUri;
                    if ( Uri.TryCreate( purchaseUrl, UriKind.Absolute, out purchaseUri )
                      && ( purchaseUri.Scheme == Uri.UriSchemeHttp || purchaseUri.Scheme == Uri.UriSchemeHttps ) )
                      component.PurchaseUrl = purchaseUrl;
                  }
                  break;

                case "InstallKey":
                  component.InstallKey = reader.ReadElementContentAsString();
                  break;

                case "Icon":
                  {
                    string iconValue = reader.ReadElementContentAsString();
                    Uri iconUri;
                    // An absolute icon address is kept only for http, https or file. Relative
                    // values are kept as they are.
                    if ( !Uri.TryCreate( iconValue, UriKind.Absolute, out iconUri )
                      || iconUri.Scheme == Uri.UriSchemeHttp || iconUri.Scheme == Uri.UriSchemeHttps || iconUri.Scheme == Uri.UriSchemeFile )
                      component.Icon = iconValue;
                  }
                  break;
              }
              continue;
            }


            // Reached on the end tag of a Component; a Component without a Name element produces
            // no row.
            if ( reader.Name == "Component" && component.Name != null )
            {
              // A component with a runtime type is matched against the loaded components by full
              // type name, ignoring case; a match replaces the feed's name, description and icon
              // with the loaded component's own and marks it installed.
              if ( component.RuntimeType != null )
              {
                foreach ( ApplicationComponent ac in DomApplication.Components )
                {
                  if ( string.Compare( component.RuntimeType, ac.GetType().FullName, true ) == 0 )
                  {
                    component.Name = ac.ShortName;
                    component.Description = ac.Description;
                    component.Installed = true;

                    if ( ac.Icon != null ) 
                      component.Icon = string.Format( "dls:DomApplication.Components[ typeof({0}) ].SmallIcon", ac.GetType().FullName );
                    break;
                  }
                }
              }
              else if ( component.InstallKey != null )
              {
                // Without a runtime type, the InstallKey is opened read-only under
                // HKEY_CLASSES_ROOT; the key existing is enough to count as installed.
                using ( RegistryKey installKey = Registry.ClassesRoot.OpenSubKey( component.InstallKey, false ) )
                {
                  if ( installKey != null )
                  {
                    component.Installed = true;
                    // A launch link is made only when the key has a shell\open\command subkey
                    // whose default value is a string.
                    using ( RegistryKey commandKey = installKey.OpenSubKey( @"shell\open\command", false ) )
                    {
                      if ( commandKey != null )
                      {
                        // Passing null to GetValue reads the key's default (unnamed) value.
                        string val = commandKey.GetValue( null ) as string;
                        if ( val != null )
                        {
                          val = val.Replace( "\"", "\"\"" );
                          // Quotes are doubled because the value is placed inside a verbatim
                          // @"..." literal in the garrovel: script.
                          component.LaunchCommand = string.Format( "garrovel:ZaltaVex.StartPages.LaunchApp( @\"{0}\" )", component.InstallKey.Replace( "\"", "\"\"" ) );
                        }
                      }
                    }
                  }
                }
              }

              


              // Each row has three cells: icon and name link, description, and either "Installed"
              // or a Buy Now link.
              list.Append( "<tr><td valign=\"top\">" );

              if ( component.Icon != null )
                list.AppendFormat( "<img src=\"{0}\" width=\"16\" height=\"16\" align=\"absmiddle\" /> ", WebUtility.HtmlEncode( component.Icon ) );

              // Installed components link to LaunchCommand, or to an "#" anchor of their name when
              // there is none, e.g. "#Foo"; others link to PurchaseUrl in a new window.
              if ( component.Installed )
                list.AppendFormat( "<a href=\"{0}\" onmouseover=\"return false;\">{1}</a></td>", WebUtility.HtmlEncode( component.LaunchCommand == null ? "#" + component.Name : component.LaunchCommand ), WebUtility.HtmlEncode( component.Name ) );
              else
                list.AppendFormat( "<a href=\"{0}\" target=\"_blank\">{1}</a></td>", WebUtility.HtmlEncode( component.PurchaseUrl ), WebUtility.HtmlEncode( component.Name ) );
            
              list.AppendFormat( "<td>{0}</td>", WebUtility.HtmlEncode( component.Description ) );

              if ( component.Installed )
                list.AppendFormat( "<td>{0}</td>", "Installed" );
              else
                list.AppendFormat( "<td><a href=\"{0}\" target=\"_blank\">{1}</td>", WebUtility.HtmlEncode( component.PurchaseUrl ), "Buy Now" );
              list.AppendLine( "</tr>" );
            }


            // Moves past the current node; after an end tag this lands on the next sibling or on
            // the closing Components tag.
            reader.Read();

            // Back at the root's depth means the closing Components tag has been reached, which
            // ends the loop.
            if (reader.Depth == startDepth)
              break;

          }
        }
      }


        // An empty list covers a missing stream, a wrong root element and a feed with no named
        // components; all of them show a four-column "could not be loaded" row.
        if ( list.Length == 0 )
          sb.Replace( "{INSTALLEDLIST}", "<tr><td colspan=\"4\"><i>Components could not be loaded</i></td></tr>" );
        else
          sb.Replace( "{INSTALLEDLIST}", list.ToString() );
      #endregion

      return sb.ToString();
    }

    /// <summary>
    /// One value is filled per Component element as its children are read; it is a struct, so the
    /// switch assigns directly to the local copy in the loop.
    /// </summary>
    private struct KnownComponent
    {
      public KnownComponent( string type )
      {
        Name = null;
        Description = null;
        // Used whenever the feed gives no PurchaseUrl, or gives one that is not absolute http or
        // https.
        PurchaseUrl = "http://www.examplesoft-products.example";
        InstallKey = null;
        RuntimeType = type;
        Installed = false;
        LaunchCommand = null;
        Icon = null;
      }
      public string Name;
      public string Description;
      public string PurchaseUrl;
      public string InstallKey;
      public string RuntimeType;
      public bool Installed;
      public string LaunchCommand;
      public string Icon;
    }

    #endregion

    #region Document Events
    /// <summary>
    /// Created once on the first collection change and kept, so the same instances are added when a
    /// document arrives and removed when it leaves.
    /// </summary>
    ProgressEventHandler _progressHandler;
    StringEventHandler _statusChangedHandler;

    /// <summary>
    /// Subscribes a newly added document's status, progress and editor-collection events, and each
    /// current editor's Changed; removal undoes the same subscriptions.
    /// </summary>
    private void Documents_Changed( object sender, CollectionEventArgs e )
    {
      if ( _progressHandler == null )
      {
        _progressHandler = new ProgressEventHandler( Document_ProgressChanged );
        _statusChangedHandler = new StringEventHandler( Document_StatusChanged );
      }

      Document doc = e.Element as Document;
      if ( e.Action == CollectionChangeAction.Add )
      {
        doc.StatusChanged += _statusChangedHandler;
        doc.ProgressChanged += _progressHandler;

        // A new delegate is built each time; removal still works because delegates to the same
        // method on the same target compare equal.
        doc.Editors.Changed += new CollectionEventHandler( Editors_Changed );
        foreach ( DocumentEditor editor in doc.Editors )
        {
          editor.Changed += new PropertyChangeEventHandler( editor_Changed );
        }
      }
      else if ( e.Action == CollectionChangeAction.Remove )
      {
        doc.StatusChanged -= _statusChangedHandler;
        doc.ProgressChanged -= _progressHandler;
        doc.Editors.Changed -= new CollectionEventHandler( Editors_Changed );
        foreach ( DocumentEditor editor in doc.Editors )
        {
          editor.Changed -= new PropertyChangeEventHandler( editor_Changed );
        }
      }


    }

    /// <summary>
    /// Only the selected document drives the progress panel; progress from background documents is
    /// ignored.
    /// </summary>
    private void Document_ProgressChanged( object sender, ProgressEventArgs e )
    {
      Document doc = sender as Document;

      if ( doc.IsSelected )
      {
        Infragistics.Win.UltraWinStatusBar.UltraStatusPanel progress = _status.Panels[ "Progress" ];

        // A value of zero or less hides the panel and leaves the bar's bounds unchanged.
        if ( e.Value <= 0 )
        {
          progress.Visible = false;
          return;
        }

        // Value is set to Minimum before Maximum moves, so it stays inside the range while bounds
        // change; e.g. old 0..100 at 80, new 0..50 at 20: 80 goes to 0, Maximum to 50, then Value
        // to 20.
        progress.ProgressBarInfo.Minimum = e.Minimum;
        progress.ProgressBarInfo.Value = e.Minimum;
        progress.ProgressBarInfo.Maximum = e.Maximum;
        progress.ProgressBarInfo.Value = e.Value;

        if ( e.Minimum == 0 && e.Maximum == 0 && e.Value == 0 )
          progress.Visible = false;
        else
          progress.Visible = true;
      }
    }

    /// <summary>
    /// Status text is shown only for the selected document, the same rule as for progress.
    /// </summary>
    private void Document_StatusChanged( object sender, StringEventArgs e )
    {
      Document doc = sender as Document;

      if ( doc.IsSelected )
      {
        _status.Panels[ "Status" ].Text = e.Value;
      }
    }
    /// <summary>
    /// Only IsVisible is handled: hiding an editor closes every form hosting it; showing it creates
    /// a form only when none already hosts it.
    /// </summary>
    private void editor_Changed( object sender, PropertyChangeEventArgs e )
    {
      DocumentEditor editor = e.Element as DocumentEditor;

      switch ( e.Property )
      {
        case "IsVisible":
          if ( !editor.IsVisible )
          {
            // Every MDI child is cast to DocumentForm, so this assumes no other kind of MDI child
            // exists.
            foreach ( Form form in MdiChildren )
            {
              DocumentForm df = (DocumentForm)form;
              if ( df.Editor == editor )
              {
                df.Close();
              }
            }
          }
          else
          {
            foreach ( Form form in MdiChildren )
            {
              DocumentForm df = (DocumentForm)form;
              if ( df.Editor == editor )
              {
                return;
              }
            }


            DocumentForm newForm = new DocumentForm( editor.Document, editor, _mdiClient.Size );
            newForm.MdiParent = this;
            newForm.Show();
          }

          break;
      }
    }

    /// <summary>
    /// An added editor is subscribed and, if already visible, given a form; a removed editor is
    /// unsubscribed and the first form hosting it is closed.
    /// </summary>
    private void Editors_Changed( object sender, CollectionEventArgs e )
    {
      DocumentEditor editor = e.Element as DocumentEditor;
      if ( e.Action == CollectionChangeAction.Add )
      {
        editor.Changed += new PropertyChangeEventHandler( editor_Changed );
        if ( editor.IsVisible )
        {
          DocumentForm newForm = new DocumentForm( editor.Document, editor, _mdiClient.Size );
          newForm.MdiParent = this;
          newForm.Show();
        }
      }
      else if ( e.Action == CollectionChangeAction.Remove )
      {
        editor.Changed -= new PropertyChangeEventHandler( editor_Changed );
        foreach ( Form form in MdiChildren )
        {
          DocumentForm df = (DocumentForm)form;
          if ( df.Editor == editor )
          {
            df.Close();
            return;
          }
        }

      }
    }
    /// <summary>
    /// The Yes/No/Cancel answer to the save question is handed back in e.DialogResult; this handler
    /// itself neither saves nor closes.
    /// </summary>
    private void Documents_ItemQueryClose( object sender, DialogEventArgs e )
    {
      Document doc = e.Element as Document;

      e.DialogResult = MessageBoxEx.Show( this, SR.GetString( "M_DocumentDirty", doc.Name ), SR.GetString( "M_SaveCaption" ), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Asterisk );
    }

    /// <summary>
    /// Clears status text and hides progress left by the previously selected document, shows only
    /// the contextual tab groups keyed by the new document's type id, and brings its form forward.
    /// </summary>
    private void Documents_ItemSelectedChanged( object sender, ElementEventArgs e )
    {
      _status.Panels[ "Status" ].Text = null;
      _status.Panels[ "Progress" ].Visible = false;


      Document doc = DomApplication.ActiveDocument;

      if ( doc != null )
      {
        foreach ( ContextualTabGroup tabGroup in _mergedToolbars.Ribbon.ContextualTabGroups )
        {
          tabGroup.Visible = doc.DocumentType.TypeId == tabGroup.Key;
        }

        DocumentEditor editor = doc.ActiveEditor;

        foreach ( Form form in MdiChildren )
        {
          DocumentForm d = (DocumentForm)form;

          if ( d.Document == doc )
          {
            // With no active editor, the first form of the document is shown; otherwise only the
            // form hosting the active editor.
            if ( editor == null || d.Editor == editor )
            {
              d.Show();
              break;
            }
          }
        }
      }
      else
      {
        foreach ( ContextualTabGroup tabGroup in _mergedToolbars.Ribbon.ContextualTabGroups )
          tabGroup.Visible = false;
      }

      UpdateTitle();
    }

    /// <summary>
    /// The closed element can be a Document, whose forms are all closed, or a DocumentEditor, whose
    /// first hosting form is closed.
    /// </summary>
    private void Documents_ItemClosed( object sender, ElementEventArgs e )
    {
      _status.Panels[ "Status" ].Text = null;
      _status.Panels[ "Progress" ].Visible = false;

      Document doc = e.Element as Document;

      if ( doc != null )
      {
        // MdiChildren is read again on every pass; after a close the remaining forms shift down by
        // one, so i is stepped back to check the same index again.
        for ( int i = 0; i < MdiChildren.Length; i++ )
        {
          DocumentForm form = MdiChildren[ i ] as DocumentForm;

          if ( form != null && form.Document == doc )
          {
            form.Close();
            i--;
          }
        }
      }
      else
      {
        DocumentEditor ed = e.Element as DocumentEditor;

        if ( ed != null )
        {
          for ( int i = 0; i < MdiChildren.Length; i++ )
          {
            DocumentForm form = MdiChildren[ i ] as DocumentForm;

            if ( form != null && form.Editor == ed )
            {
              form.Close();
              break;
            }
          }
        }
      }

      // The prompt appears only when the application is not quitting and no documents remain.
      if ( !DomApplication.IsQuitting )
      {
        if ( DomApplication.Documents.Count > 0 )
          return;

        _selectTaskPrompt.Visible = true;
      }
    }

    /// <summary>
    /// Reuses the form already showing the document; otherwise makes sure the document has an
    /// editor, creates a form for its first editor, and selects the document's contextual ribbon
    /// tab.
    /// </summary>
    private void Documents_ItemShown( object sender, ElementEventArgs e )
    {
      Document doc = e.Element as Document;

      if ( doc != null && doc.IsVisible )
      {
        DocumentForm form = null;

        foreach ( Form f in this.MdiChildren )
        {
          DocumentForm form2 = f as DocumentForm;

          if ( form2 != null && form2.Document == doc )
          {
            form = form2;
            break;
          }
        }

        if ( form == null )
        {
          // NewEditor is asked for an editor when there is none; if the document still has none,
          // it is removed from the collection and nothing is shown.
          if ( doc.Editors.Count == 0 )
            DomApplication.NewEditor( doc );

          if ( doc.Editors.Count == 0 )
          {
            DomApplication.Documents.Remove( doc );
            return;
          }

          form = new DocumentForm( doc, doc.Editors[ 0 ], _mdiClient.Size );
          // If the document was closed while the form was being built, that form is closed and not
          // parented.
          if ( form.Document.IsClosed )
          {
            form.Close();
            return;
          }

          form.MdiParent = this;
          form.Show();

          form.TextChanged += new EventHandler( form_TextChanged );





          // The group whose key equals the type id is shown and its first tab selected; all others
          // are hidden. If several groups matched, the last one's tab stays selected.
          foreach ( ContextualTabGroup tabGroup in _mergedToolbars.Ribbon.ContextualTabGroups )
          {
            tabGroup.Visible = doc.DocumentType.TypeId == tabGroup.Key;

            if ( tabGroup.Visible )
              this._mergedToolbars.Ribbon.SelectedTab = tabGroup.Tabs[ 0 ];
          }
        }

        _selectTaskPrompt.Visible = false;

        form.BringToFront();
      }

    }

    private void form_TextChanged( object sender, EventArgs e )
    {
      UpdateTitle();
    }


    /// <summary>
    /// e.Value is a document type id or null: null uses the only registered type directly, or asks
    /// the user when there are several. Cancelling the dialog leaves dt null and ends here.
    /// </summary>
    private void DomApplication_NewDocument( object sender, StringEventArgs e )
    {
      DocumentType dt = null;

      if ( e.Value == null )
      {
        if ( DomApplication.DocumentTypes.Count == 1 )
          dt = DomApplication.DocumentTypes[ 0 ];
        else
        {
          using ( NewDocumentForm frm = new NewDocumentForm() )
          {
            if ( frm.ShowDialog( this ) == DialogResult.OK )
              dt = frm.DocumentType;
          }
        }
      }
      else
        dt = DomApplication.DocumentTypes[ e.Value ];

      if ( dt == null )
        return;

      // The type's DocumentRuntimeType is created by reflection with the DocumentType as its
      // single constructor argument.
      Document doc = Activator.CreateInstance( dt.DocumentRuntimeType, new object[] { dt } ) as Document;
      // InitializeDefaults returning false drops the new document before it is added to the
      // collection.
      if ( !doc.InitializeDefaults() )
        return;

      DomApplication.Documents.Add( doc );


      doc.Show();
    }
    #endregion


    /// <summary>
    /// Tries help for the toolbar tip being shown, otherwise the active editor's context help, and
    /// falls back to the table of contents; it always returns true.
    /// </summary>
    internal bool ShowHelp()
    {
      if ( _mapper.IsTipVisible )
      {
        if ( _mapper.ShowHelpForCurrentTip() )
          return true;
      }
      else
      {
        if ( Document.Active != null && Document.Active.ActiveEditor != null && Document.Active.ActiveEditor.ShowContextHelp() )
          return true;
      }

      DomApplication.ShowHelp( "[[TOC]]", null );
      return true;
    }

    /// <summary>
    /// F1 shows help here and sets _handledHelp, so the next OnHelpRequested is swallowed once.
    /// </summary>
    protected override bool ProcessCmdKey( ref Message msg, Keys keyData )
    {
      if ( keyData == Keys.F1 )
      {
        _handledHelp = true;
        return ShowHelp();
      }

      return base.ProcessCmdKey( ref msg, keyData );
    }
    /// <summary>
    /// A set flag is cleared and the request ignored; otherwise help is shown and the base handler
    /// runs only if ShowHelp reports not handled.
    /// </summary>
    protected override void OnHelpRequested( System.Windows.Forms.HelpEventArgs hevent )
    {
      if ( _handledHelp )
      {
        _handledHelp = false;
        return;
      }
      hevent.Handled = ShowHelp();

      if ( !hevent.Handled )
        base.OnHelpRequested( hevent );
    }

    /// <summary>
    /// The MDI client is added as a control when IsMdiContainer is set in InitializeComponent; that
    /// instance is kept for sizing new forms.
    /// </summary>
    protected override void OnControlAdded( System.Windows.Forms.ControlEventArgs e )
    {
      base.OnControlAdded( e );

      if ( e.Control is MdiClient )
        _mdiClient = e.Control as MdiClient;
    }
    /// <summary>
    /// _started keeps OnLoad from running StartApplication twice; _lazyInit keeps LazyInit to a
    /// single call.
    /// </summary>
    bool _started, _handledHelp;
    bool _lazyInit;
    /// <summary>
    /// Built in StartApplication after components load; ShowHelp asks it whether a tooltip is
    /// showing.
    /// </summary>
    ToolbarMapper _mapper;

    /// <summary>
    /// Restores the saved bounds and ribbon state only when bounds were saved, Reset is off and
    /// SavePosition is on; WindowState is restored under the same test at the end of
    /// StartApplication.
    /// </summary>
    protected override void OnLoad( EventArgs e )
    {
      base.OnLoad( e );

      if ( !_started )
      {
        _started = true;

        if ( Settings.Manager.State.Bounds != Rectangle.Empty && !Settings.Manager.State.Reset && Settings.Manager.SavePosition )
        {
          // Manual start position is needed, or the default positioning would override the Bounds
          // restored on the next line.
          this.StartPosition = FormStartPosition.Manual;
          this.Bounds = Settings.Manager.State.Bounds;

          _mergedToolbars.Ribbon.IsMinimized = Settings.Manager.State.RibbonMinimized;
        }

        // Lets queued messages such as painting run before the long StartApplication call.
        Application.DoEvents();
        StartApplication();
      }
    }

    /// <summary>
    /// All event handlers are attached before LoadComponents, so documents and tool windows added
    /// while components load already reach them; the default commands exist before loading;
    /// ToolbarMapper is built only after NotifyUILoaded.
    /// </summary>
    private void StartApplication()
    {
      this.SuspendLayout();


      UpdateTitle();

      SplashForm.SetLoadStatus("Attaching Events...");

      DomApplication.CreateNewDocument += new StringEventHandler( DomApplication_NewDocument );

      DomApplication.Documents.ItemShown += new ElementEventHandler( Documents_ItemShown );
      DomApplication.Documents.ItemClosed += new ElementEventHandler( Documents_ItemClosed );

      DomApplication.Documents.ItemSelectedChanged += new ElementEventHandler( Documents_ItemSelectedChanged );

      DomApplication.Documents.ItemQueryClose += new DialogEventHandler( Documents_ItemQueryClose );

      DomApplication.Documents.Changed += new CollectionEventHandler( Documents_Changed );

      DomApplication.ToolWindows.Changed += new CollectionEventHandler( ToolWindows_Changed );
      DomApplication.ToolWindows.ItemVisibleChanged += new ElementEventHandler( ToolWindows_ItemVisibleChanged );
      DomApplication.ToolWindows.ItemShown += new ElementEventHandler( ToolWindows_ItemShown );
      DomApplication.ToolWindows.ItemClosed += new ElementEventHandler( ToolWindows_ItemClosed );
      DomApplication.ToolWindows.ItemChanged += new PropertyChangeEventHandler( ToolWindows_ItemChanged );

      DomApplication.QuerySaveFilePath += new FileEventHandler( DomApplication_QuerySaveFilePath );
      DomApplication.QueryOpenFilePath += new FileEventHandler( DomApplication_QueryOpenFilePath );

      DomApplication.Saved += new FileEventHandler( DomApplication_Saved );
      DomApplication.Opened += new FileEventHandler( DomApplication_Opened );

      _dockManager.AfterToggleDockState += new PaneEventHandler( _dockManager_AfterToggleDockState );
      _dockManager.PaneActivate += new ControlPaneEventHandler( _dockManager_PaneActivate );
      _dockManager.PaneDeactivate += new ControlPaneEventHandler( _dockManager_PaneDeactivate );
      _dockManager.AfterPaneButtonClick += new PaneButtonEventHandler( _dockManager_AfterPaneButtonClick );

      DomApplication.Quitting += new EventHandler( DomApplication_Quitting );

      // A "Manager" option tree with General, Startup and Components pages;
      // DomApplication_EditingOptions looks sets up by name in DomApplication.OptionSets.
      OptionSet osManager = new OptionSet( "Manager", null );

      osManager.SubOptions.Add( new OptionSet( "General", new GeneralOptionEditor() ) );
      osManager.SubOptions.Add( new OptionSet( "Startup", new StartupOptionEditor() ) );
      osManager.SubOptions.Add( new OptionSet( "Components", new ComponentOptionEditor() ) );

      DomApplication.OptionSets.Add( osManager );

      DomApplication.EditingOptions += new StringEventHandler( DomApplication_EditingOptions );

      DomApplication.OptionsChanged += new EventHandler( DomApplication_OptionsChanged );

      DomApplication.HelpRequested += new ZaltaVex.AppDom.v3.HelpEventHandler( DomApplication_HelpRequested );
      DomApplication.ResolvingHelp += new ZaltaVex.AppDom.v3.HelpEventHandler( DomApplication_ResolvingHelp );

      SplashForm.SetLoadStatus("Initializing Environment...");
      // Toolbar changes are batched from here until EndUpdate, after the mapper has attached its
      // events and removed orphaned tools.
      _mergedToolbars.BeginUpdate();

      // These three schemes are the ones used by the links and image sources that
      // BuildGettingStarted writes.
      SmallIe.RegisterCustomProtocol( "garrovel", new ExecuteCustomProtocol() );
      SmallIe.RegisterCustomProtocol( "dls", new CreateScriptCustomProtocol() );
      SmallIe.RegisterCustomProtocol( "garrovel-help", new HelpCustomProtocol() );

      string selectTaskHtml = ResourceUtility.GetEmbeddedText("Resources.Html.SelectTask.html", typeof( Program ));

      BuildDefaultCommands();

      SplashForm.SetLoadStatus("Loading Components...");

      // LoadComponents returns null or an array of errors; license errors are passed over
      // silently, any other is shown to the user and sent to ExceptionManager.
      Exception[] errors = DomApplication.LoadComponents();

      if ( errors != null )
      {
        foreach ( Exception err in errors )
        {
          if ( !( err is System.ComponentModel.LicenseException ) )
          {
            MessageBoxEx.ShowException( this, SR.GetString("M_ErrorLoadingComponent"), err, "M_ErrorLoadingComponent" );
            Elrora.Shared.ExceptionManager.Process( err, true );
          }
        }
      }

      // gotLicenses is true when any non-built-in component is licensed; allBuiltIn is true while
      // every component seen is built in. E.g. [built-in, unlicensed add-on] gives false and
      // false, so the app exits; only built-in components, or none, give allBuiltIn true and
      // startup goes on.
      bool gotLicenses = false;
      bool allBuiltIn = true;

      foreach ( ApplicationComponent ac in DomApplication.Components )
      {
        allBuiltIn &= ac.BuiltIn;
        if ( ac.IsLicensed && !ac.BuiltIn )
        {
          gotLicenses = true;
          break;
        }
      }

      if ( !gotLicenses && !allBuiltIn )
      {
        MessageBoxEx messageBox = new MessageBoxEx( "M_NOLICENSES",
          "No licensed components could be found. Please visit our website to download or purchase licensed software.",
          "No Licenses",
          MessageBoxButtons.OK,
          MessageBoxIcon.Error,
          MessageBoxDefaultButton.Button1,
          0,
          null );

        LinkLabel urlLink = new LinkLabel();
        urlLink.Text = "http://www.examplesoft.example";
        urlLink.LinkArea = new LinkArea( 0, urlLink.Text.Length );
        urlLink.LinkClicked += new LinkLabelLinkClickedEventHandler( label_LinkClicked );

        messageBox.AddCustomControl( urlLink ); 

        // The splash goes first: it stays on top of the message, and it refuses every close but
        // its own, which would cancel the exit.
        if ( SplashForm.TheForm != null )
          SplashForm.TheForm.Invoke( (MethodInvoker)SplashForm.TheForm.CloseSplash );
        
        // After the dialog the application exits and the rest of startup, including the mapper and
        // the idle handler, is skipped.
        messageBox.ShowDialog( this );
        Application.Exit();
        return;

      }

      DomApplication.NotifyUILoaded();

      // The mapper binds DomApplication.Commands and CommandBars to the ribbon;
      // RemoveOrphanedTools runs after its events are attached.
      _mapper = new ToolbarMapper( _mergedToolbars, this, DomApplication.Commands, DomApplication.CommandBars );
      _mapper.AttachEvents();
      _mapper.RemoveOrphanedTools();

      _mergedToolbars.EndUpdate();

      SplashForm.SetLoadStatus("Cleaning Up...");
      DomApplication.NotifyStarted();

      // Same condition as in OnLoad: the saved WindowState is applied only after the toolbars have
      // finished updating.
      if ( Settings.Manager.State.Bounds != Rectangle.Empty && !Settings.Manager.State.Reset && Settings.Manager.SavePosition )
      {
        this.WindowState = Settings.Manager.State.WindowState;
      }

      this.ResumeLayout();
      this.Activate();

      // Attached last; Application_Idle runs LazyInit on the second idle of this thread and then
      // unsubscribes.
      Application.Idle += new EventHandler( Application_Idle );

      SplashForm.SetLoadStatus("Finished.");

      UpdateManager.ShowUrl +=new UrlEventHandler(UpdateManager_ShowUrl);

      // At startup the check runs in silent mode; the Check for Updates command runs it
      // interactively.
      if (Settings.Manager.CheckForUpdates)
        CheckForUpdates(true);

      // The renderer is registered before the page may be shown, so the Getting Started page is
      // built by BuildGettingStarted.
      StartPages.Page.AddPage("GettingStarted", new PageRenderer(BuildGettingStarted) );

      if (Settings.Manager.ShowGettingStarted)
        StartPages.ShowGettingStarted();
    }

    void label_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
    {
      Elrora.Shared.Toolbox.OpenUrl( "http://www.examplesoft.example", true );
    }
   
    /// <summary>
    /// Only non-built-in components implementing ISupportDownloadableUpdates with a manifest URL
    /// are checked, each against the version of its own assembly; interactive mode reports when no
    /// component qualified.
    /// </summary>
    public void CheckForUpdates(bool silent)
    {
      bool foundSupporting = false;
      foreach ( ApplicationComponent ac in DomApplication.Components )
      {
        if ( ac.BuiltIn )
          continue;

        ISupportDownloadableUpdates sdu = ac as ISupportDownloadableUpdates;
        if ( sdu != null && sdu.UpdateManifestUrl != null )
        {
          foundSupporting = true;

          if ( silent )
            UpdateManager.CheckForUpdatesSilent( sdu.UpdateManifestUrl.ToString(), TypeHelper.GetAssemblyVersion( sdu.GetType().Assembly ).ToString(), true, false );
          else
            UpdateManager.CheckForUpdates( sdu.UpdateManifestUrl.ToString(), TypeHelper.GetAssemblyVersion( sdu.GetType().Assembly ).ToString() );
        }
      }

      if ( !foundSupporting && !silent )
        MessageBoxEx.Show( this, "No installed componetns support automatic updating.", null, MessageBoxButtons.OK, MessageBoxIcon.Information );
    }
    void UpdateManager_ShowUrl( object sender, UrlEventArgs e )
    {
      Elrora.Shared.Toolbox.OpenUrl( e.Url, true );
    }
    /// <summary>
    /// The handler may be raised on another thread's idle; those are ignored. The first idle on
    /// this thread is skipped, the second runs LazyInit once and removes the handler.
    /// </summary>
    void Application_Idle( object sender, EventArgs e )
    {
      if ( System.Threading.Thread.CurrentThread != _thread )
        return;

      if ( _firstTimeActivation )
      {
        _firstTimeActivation = false;
        return;
      }
      if ( !_lazyInit )
      {
        _lazyInit = true;
        DomApplication.LazyInit();
        Application.Idle -= new EventHandler( Application_Idle );
      }
    }


    /// <summary>
    /// When DomApplication is not already quitting, closing the window asks it to quit, and a
    /// refused quit cancels the close; while it is quitting, the close goes ahead without asking.
    /// </summary>
    protected override void OnClosing( CancelEventArgs e )
    {
      if ( !DomApplication.IsQuitting )
        e.Cancel = !DomApplication.Quit();

      if ( !e.Cancel )
        base.OnClosing( e );
    }

    /// <summary>
    /// Saves the window state unless minimized, then reads Bounds after switching to Normal, so the
    /// saved rectangle is the restore size; e.g. a maximized window saves Maximized plus its normal
    /// bounds and reopens maximized from them.
    /// </summary>
    private void DomApplication_Quitting( object sender, EventArgs e )
    {
      if ( !Settings.Manager.State.Reset && Settings.Manager.SavePosition )
      {
        if ( WindowState != FormWindowState.Minimized )
          Settings.Manager.State.WindowState = WindowState;

        this.SuspendLayout();
        WindowState = FormWindowState.Normal;
        Settings.Manager.State.Bounds = Bounds;

        Settings.Manager.State.RibbonMinimized = _mergedToolbars.Ribbon.IsMinimized;

        this.ResumeLayout();
      }

      Close();
    }

    /// <summary>
    /// Rebuilds the recent-files list from settings through FilterMrus, shows the placeholder when
    /// the saved list is null or empty, and reapplies the color scheme.
    /// </summary>
    private void DomApplication_OptionsChanged( object sender, EventArgs e )
    {
      string[] mrus = Settings.Manager.RecentFiles.Mrus;
      DomApplication.Commands[ "FileRecentFilesNoFiles" ].IsVisible = ( mrus == null || mrus.Length == 0 );

      CommandList recentFilesList = DomApplication.Commands[ "FileRecentFilesList" ] as CommandList;
      recentFilesList.Values.Clear();
      if ( mrus != null )
      {
        mrus = FilterMrus( mrus );
        recentFilesList.Values.AddRange( mrus );
      }

      Infragistics.Win.Office2007ColorTable.ColorScheme = Settings.Manager.ColorScheme;
    }
    /// <summary>
    /// Keeps the first occurrence of each path that exists on disk, in order, using case-sensitive
    /// string equality; e.g. [a, b, a, missing] gives [a, b]. When nothing is dropped, the same
    /// array instance is returned.
    /// </summary>
    private static string[] FilterMrus( string[] mrus )
    {
      List<String> newMru = new List<string>();
      bool changed = false;

      foreach ( string mru in mrus )
      {
        if ( !newMru.Contains( mru ) && File.Exists( mru ) )
          newMru.Add( mru );
        else
          changed = true;
      }

      if ( changed )
        mrus = newMru.ToArray();

      return mrus;
    }
    /// <summary>
    /// e.Value names the option set to open; null falls back to the last set stored in settings. On
    /// OK the selected set's name is stored for next time, and exceptions are passed to
    /// ExceptionManager.
    /// </summary>
    private void DomApplication_EditingOptions( object sender, StringEventArgs e )
    {
      try
      {
        using ( OptionsForm f = new OptionsForm() )
        {

          if ( e.Value == null )
            e.Value = Settings.Manager.State.OptionSet;

          if ( e.Value != null )
          {
            OptionSet os = DomApplication.OptionSets[ e.Value ];
            if ( os != null )
              f.SelectedSet = os;
          }


          e.Success = ( f.ShowDialog( TheForm ) == DialogResult.OK );
          if ( e.Success && f.SelectedSet != null )
            Settings.Manager.State.OptionSet = f.SelectedSet.Name;
        }
      }
      catch ( Exception ex )
      {
        ExceptionManager.Process( ex );
      }
    }

    /// <summary>
    /// Creates five "#" command bars and a Home ribbon tab, then fills them. One Command can sit in
    /// several bars, as Save and Open do in Start and QuickLaunch. Other methods look commands up
    /// by their ids: FileRecentFilesList, FileRecentFilesNoFiles, WindowToolWindows and HelpAbout.
    /// </summary>
    private void BuildDefaultCommands()
    {
      CommandBar cbQuickLaunch = new CommandBar( "#QuickLaunch" );
      DomApplication.CommandBars.Add( cbQuickLaunch );

      CommandBar cbStart = new CommandBar( "#Start" );
      DomApplication.CommandBars.Add( cbStart );

      CommandBar cbIconBarFooter = new CommandBar( "#StartFooter" );
      DomApplication.CommandBars.Add( cbIconBarFooter );

      CommandBar cbStartDocuments = new CommandBar( "#StartDocuments" );
      DomApplication.CommandBars.Add( cbStartDocuments );

      CommandBar cbTabbedTools = new CommandBar( "#TabbedTools" );
      DomApplication.CommandBars.Add( cbTabbedTools );

      Command cmd = null;



      CommandMenu cmFileNew = new CommandMenu( "FileNew", "&New", Shortcut.None, CommonIconIndex.FileNewDefault ); 
      cmFileNew.ToolTip = "Create a new document from the list of available document types.";
      cmFileNew.CommandCategory = "File";

      cbStart.Commands.Add( cmFileNew );

      cmd = new Command( "FileNewDocument", "&File...", Shortcut.CtrlN, CommonIconIndex.FileNewDefault );
      cmd.ToolTip = "Create a new ZaltaVex document.";
      cmd.CommandCategory = "File";
      cmd.Click += new TargetElementEventHandler( new_Click );

      cmFileNew.Commands.Add( cmd );



      // Its values are the recent file paths; mruList_Click opens the chosen one, and AddMruPath
      // and DomApplication_OptionsChanged rewrite the values.
      CommandList recentFilesList = new CommandList( "FileRecentFilesList", "[[RecentFiles]]");
      recentFilesList.Click += new TargetElementEventHandler( mruList_Click );
      cbStartDocuments.Commands.Add( recentFilesList );

      cmd = new Command( "FileRecentFilesNoFiles", "[No Recent Files]" );
      cmd.CommandCategory = "File";
      cmd.IsEnabled = false;
      cbStartDocuments.Commands.Add( cmd );


      if ( Settings.Manager.RecentFiles.Mrus != null )
      {
        string[] newValues = FilterMrus( Settings.Manager.RecentFiles.Mrus );
        recentFilesList.Values.AddRange( newValues );
      }
      // The disabled placeholder is visible only while the recent list has no values.
      cmd.IsVisible = ( recentFilesList.Values.Count == 0 );




      cmd = new Command( "FileOpen", "&Open", Shortcut.CtrlO, CommonIconIndex.FileOpenDefault );
      cmd.CommandCategory = "File";
      cmd.Click += new TargetElementEventHandler( open_Click );
      cmd.ToolTip = "Open an existing ZaltaVex document.";
      cbStart.Commands.Add( cmd );



      cmd = new Command("FileSave", "&Save", Shortcut.CtrlS, CommonIconIndex.FileSaveDefault );
      cmd.ToolTip = "Save the currently active document.";
      cmd.CommandCategory = "File";
      cmd.Click += new ZaltaVex.AppDom.v3.TargetElementEventHandler(save_Click);
      cbStart.Commands.Add(cmd);
      cbQuickLaunch.Commands.Add(cmd);

      // Open is fetched from the Start bar's collection, so it must already have been added there.
      cbQuickLaunch.Commands.Add( cbStart.Commands[ "FileOpen" ] );


      cmd = new Command( "FileSaveAs", "Save &As", Shortcut.None, CommonIconIndex.FileSaveAsDefault );
      cmd.ToolTip = "Save the currently active document to a new location.";
      cmd.CommandCategory = "File";
      cmd.Click += new TargetElementEventHandler( saveAs_Click );
      cbStart.Commands.Add( cmd );



      cmd = new Command( "FileClose", "&Close", Shortcut.CtrlF4, CommonIconIndex.FileCloseDefault );
      cmd.ToolTip = "Close the currently active document.";
      cmd.CommandCategory = "File";
      cmd.BeginAGroup = true;
      cmd.Click += new TargetElementEventHandler( close_Click );
      cbStart.Commands.Add( cmd );

      cmd = new Command( "FileCloseAll", "&Close All", Shortcut.CtrlShiftF4, CommonIconIndex.FileCloseAllDefault );
      cmd.ToolTip = "Close all open documents.";
      cmd.CommandCategory = "File";
      cmd.Click += new TargetElementEventHandler( closeAll_Click );
      cbStart.Commands.Add( cmd );

      cmd = new Command( "HelpAbout", "&About ZaltaVex" );
      cmd.SortOrder = 1000;
      cmd.BeginAGroup = true;
      cmd.Click += new TargetElementEventHandler( helpAbout_Click );
      cbStart.Commands.Add( cmd );


      cmd = new Command( "FileExit", "E&xit ZaltaVex", Shortcut.AltF4 );
      cmd.ToolTip = "Close all documents and exit ZaltaVex.";
      cmd.CommandCategory = "File";
      cmd.SortOrder = 1000; 
      cmd.BeginAGroup = true;
      cbIconBarFooter.Commands.Add( cmd );
      cmd.Click += new TargetElementEventHandler( exit_Click );

      cmd = new Command( "ToolsOptions", "ZaltaVex &Options...", Shortcut.None, CommonIconIndex.ToolsOptions );
      cmd.ToolTip = "Option the ZaltaVex Options form to configure the behavior of the ZaltaVex Manager.";
      cbIconBarFooter.Commands.Add( cmd );
      cmd.Click += new TargetElementEventHandler( options_Click );





      CommandBar cbHome = new CommandBar( "Home" );
      cbHome.Name = "Home";
      cbHome.IsTab = true;
      DomApplication.CommandBars.Add( cbHome );

      CommandGroup gettingStartedGroup = new CommandGroup( "GettingStartedGroup", "Start" );
      cbHome.Commands.Add( gettingStartedGroup );


      // CanClick lets the menu button itself open the Getting Started page, the same action as its
      // single submenu item.
      CommandMenu cmGettingStarted = new CommandMenu( "GettingStartedStartPage", "Getting Started", Shortcut.None, CommonIconIndex.InfoDefault );
      cmGettingStarted.ToolTip = "Open the getting started page. Use the menu to select the start page of the component you would like to use.";
      cmGettingStarted.ShowLarge = true;
      cmGettingStarted.CanClick = true;
      cmGettingStarted.Click += new TargetElementEventHandler( GettingStartedClick );

      gettingStartedGroup.Commands.Add( cmGettingStarted );


      Command cmGettingStartedHome = new Command( "GettingStartedWithZaltaVex", "Getting Started With ZaltaVex", Shortcut.None, CommonIconIndex.BookLightDefault );
      cmGettingStartedHome.ToolTip = "Opens the ZaltaVex Getting Started page.";
      cmGettingStartedHome.Click += new TargetElementEventHandler( GettingStartedClick );
      cmGettingStarted.Commands.Add( cmGettingStartedHome );

      CommandGroup helpGroup = new CommandGroup( "HelpGroup", "Help" );
      helpGroup.SortOrder = 100;
      cbHome.Commands.Add( helpGroup );


      CommandMenu cmHelp = new CommandMenu( "Help", "&Help", Shortcut.None, CommonIconIndex.QuestionDefault );
      cmHelp.ToolTip = "Open the help for the ZaltaVex Software Protection System.";
      cmHelp.ShowLarge = true;
      cmHelp.CanClick = true;
      helpGroup.Commands.Add( cmHelp );
      cmHelp.Click += new TargetElementEventHandler( helpContents_Click );





      cmd = new Command( "HelpContents", "&Contents", Shortcut.None, CommonIconIndex.BookLightDefault );
      cmd.ToolTip = "Show help contents.";
      cmHelp.Commands.Add( cmd );
      cmd.Click += new TargetElementEventHandler( helpContents_Click );

      cmd = new Command( "HelpSearch", "&Search", Shortcut.None, CommonIconIndex.SearchDefault );
      cmd.ToolTip = "Search the help.";
      cmHelp.Commands.Add( cmd );
      cmd.Click += new TargetElementEventHandler( helpSearch_Click );


      cmd = new Command( "HelpIndex", "&Index" );
      cmd.ToolTip = "Show the help index.";
      cmHelp.Commands.Add( cmd );
      cmd.Click += new TargetElementEventHandler( helpIndex_Click );

      // Relies on HelpAbout being found through DomApplication.Commands once it has been added to
      // the Start bar earlier in this method.
      cmHelp.Commands.Add( DomApplication.Commands[ "HelpAbout" ] );





      cmd = new Command( "HelpContext", "&Help", Shortcut.None, CommonIconIndex.QuestionDefault );
      cbTabbedTools.Commands.Add( cmd );

      cmd.Click += new TargetElementEventHandler( _helpContext_Click );

      // The menu that ToolWindows_Changed adds one option to for each tool window.
      cbTabbedTools.Commands.Add( new CommandMenu( "WindowToolWindows", "Tool &Windows", Shortcut.None, CommonIconIndex.WindowsSwitch ) );



      cmd = new Command( "OnlineKnowledgeBase", "Knowledge Base", Shortcut.None, CommonIconIndex.InfoDefault );
      cmd.Click += new TargetElementEventHandler( OnlineKnowledgeBaseClick );
      cmd.ToolTip = "Visit the ZaltaVex Knowledge Base";
      cmHelp.Commands.Add( cmd );



      cmd = new Command( "HelpContact", "&Contact Support", Shortcut.None, CommonIconIndex.MailactionDefault );
      cmd.Click += new TargetElementEventHandler( HelpContactClick );
      cmd.ToolTip = "Submit a support request online.";
      cmd.BeginAGroup = true;
      cmHelp.Commands.Add( cmd );


      cmd = new Command( "HelpCheckForUpdates", "Check for &Updates", Shortcut.None, CommonIconIndex.RefreshDefault );
      cmd.ToolTip = "Check for updates to ZaltaVex and installed components.";
      cmd.Click += new TargetElementEventHandler( checkForUpdates_Click );
      cmHelp.Commands.Add( cmd );

      cmd = new Command( "HelpGenerateSystemReport", "Generate Support Request Package", Shortcut.None, CommonIconIndex.HelpDefault );
      cmd.ToolTip = "Generates a report that can be used by Examplesoft customer service to diagnose issues related to ZaltaVex.";
      cmd.Click += new TargetElementEventHandler( GenerateSystemReportClick );
      cmHelp.Commands.Add( cmd );
    }

    void GenerateSystemReportClick( object sender, TargetElementEventArgs e )
    {
      Elrora.Shared.ExceptionManager.GenerateSystemReport();
    }

    void _helpContext_Click( object sender, TargetElementEventArgs e )
    {
      ShowHelp();
    }
    void OnlineSamplesClick( object sender, TargetElementEventArgs e )
    {
      Elrora.Shared.Toolbox.OpenUrl( "http://goto.examplesoft.example/samples.aspx", true );
    }

    void OnlineKnowledgeBaseClick( object sender, TargetElementEventArgs e )
    {
      Elrora.Shared.Toolbox.OpenUrl( "http://goto.examplesoft.example/kb.aspx", true );
    }

    void OnlineMessageBoardsClick( object sender, TargetElementEventArgs e )
    {
      Elrora.Shared.Toolbox.OpenUrl( "http://goto.examplesoft.example/zaltavexmb.aspx", true );
    }


    void HelpContactClick( object sender, TargetElementEventArgs e )
    {
      Elrora.Shared.Toolbox.OpenUrl( "http://goto.examplesoft.example/support.aspx", true );
    }

    void GettingStartedClick( object sender, TargetElementEventArgs e )
    {
      StartPages.ShowGettingStarted();
    }

    /// <summary>
    /// The bracketed tokens are the ones DomApplication_HelpRequested and
    /// DomApplication_ResolvingHelp recognise.
    /// </summary>
    void helpIndex_Click( object sender, TargetElementEventArgs e )
    {
      DomApplication.ShowHelp( "[[INDEX]]", null );
    }

    void helpContents_Click( object sender, TargetElementEventArgs e )
    {
      DomApplication.ShowHelp( "[[TOC]]", null );
    }

    void helpSearch_Click( object sender, TargetElementEventArgs e )
    {
      DomApplication.ShowHelp( "[[FIND]]", null );
    }

    void showWelcome_Click( object sender, TargetElementEventArgs e )
    {
    }
    void checkForUpdates_Click( object sender, TargetElementEventArgs e )
    {
      CheckForUpdates(false);
    } 

    private void closeAll_Click( object sender, TargetElementEventArgs e )
    {
      DomApplication.CloseAll();
    }


    private void open_Click( object sender, TargetElementEventArgs e )
    {
      DomApplication.Open( null );
    }

    private void close_Click( object sender, TargetElementEventArgs e )
    {
      if ( Document.Active != null )
        Document.Active.Close();
    }

    private void saveAs_Click( object sender, TargetElementEventArgs e )
    {
      DomApplication.SaveAs( null );
    }

    void saveAll_Click( object sender, TargetElementEventArgs e )
    {
      foreach ( Document doc in DomApplication.Documents )
      {
        if ( doc.IsDirty )
          doc.Save();
      }
    }

    /// <summary>
    /// When the chosen file fails to open, its entry is removed, the placeholder is shown if the
    /// list is now empty, and the remaining entries are filtered and saved.
    /// </summary>
    private void mruList_Click( object sender, TargetElementEventArgs e )
    {
      CommandList cmdList = e.Element as CommandList;

      string file = cmdList.SelectedValue;

      if ( !DomApplication.Open( file ) )
      {
        cmdList.Values.Remove( file );

        if ( cmdList.Values.Count == 0 )
          DomApplication.Commands[ "FileRecentFilesNoFiles" ].IsVisible = true;

        string[] values = new string[ cmdList.Values.Count ];
        cmdList.Values.CopyTo( values, 0 );
        Settings.Manager.RecentFiles.Mrus = FilterMrus( values );
      }

    }
    
    private void save_Click( object sender, TargetElementEventArgs e )
    {
      DomApplication.Save( null, null );
    }

    private void helpAbout_Click( object sender, TargetElementEventArgs e )
    {
      using ( AboutForm frm = new AboutForm() )
      {
        frm.ShowDialog();
      }
    }

    private void options_Click( object sender, TargetElementEventArgs e )
    {
      DomApplication.EditOptions();
    }

    private void exit_Click( object sender, TargetElementEventArgs e )
    {
      DomApplication.Quit();
    }
    private void new_Click( object sender, TargetElementEventArgs e )
    {
      DomApplication.New( null );
    }


    /// <summary>
    /// The filter begins with the combined supported-files entry, then one entry per type with
    /// ShowInOpenFileSave, then All Files, joined by '|'. On OK the path comes back in e.Path with
    /// Success true; cancel sets Success false.
    /// </summary>
    private void DomApplication_QueryOpenFilePath( object sender, FileEventArgs e )
    {
      using ( OpenFileDialog frm = new OpenFileDialog() )
      {
        frm.FileName = e.Path;

        StringBuilder filter = new StringBuilder();
        filter.Append( DocumentType.MakeSupportedFiles( null, DomApplication.DocumentTypes, false ) );
        foreach ( DocumentType dt in DomApplication.DocumentTypes )
        {
          if ( dt.ShowInOpenFileSave )
          {
            if ( filter.Length > 0 )
              filter.Append( '|' );
            filter.Append( dt.MakeFilter() );
          }
        }

        if ( filter.Length > 0 )
          filter.Append( '|' );

        filter.Append( "All Files (*.*)|*.*" );

        frm.Filter = filter.ToString();
        if ( frm.ShowDialog( TheForm ) == DialogResult.OK )
        {
          e.Success = true;
          e.Path = frm.FileName;
        }
        else
          e.Success = false;
      }
    }

    /// <summary>
    /// The filter is the document type's own filter followed by All Files, or only All Files when
    /// the document or its type is null.
    /// </summary>
    private void DomApplication_QuerySaveFilePath( object sender, FileEventArgs e )
    {


      using ( SaveFileDialog frm = new SaveFileDialog() )
      {
        if ( e.Document == null || e.Document.DocumentType == null )
          frm.Filter = "All Files (*.*)|*.*";
        else
          frm.Filter = e.Document.DocumentType.MakeFilter() + "|All Files (*.*)|*.*";

        frm.FileName = e.Path;
        if ( frm.ShowDialog( TheForm ) == DialogResult.OK )
        {
          e.Path = frm.FileName;
          e.Success = true;
        }
        else
          e.Success = false;
      }
    }


    /// <summary>
    /// Documents whose type id is "BROWSER" are kept out of the recent-files list; other opened
    /// paths go to the front.
    /// </summary>
    private void DomApplication_Opened( object sender, FileEventArgs e )
    {
      if ( e.Document.DocumentType.TypeId == "BROWSER" )
        return;



      AddMruPath( e.Path );


    }

    private void DomApplication_Saved( object sender, FileEventArgs e )
    {
      if ( e.Document.DocumentType.TypeId == "BROWSER" )
        return;


      AddMruPath( e.Path );
    }
    /// <summary>
    /// Moves the path to the front, trims from the end to MaxCount, saves, and updates the
    /// placeholder. E.g. [a, b, c] with MaxCount 3: opening b gives [b, a, c]; opening d gives [d,
    /// b, a, c], trimmed to [d, b, a].
    /// </summary>
    private void AddMruPath( string path )
    { 
      CommandList cmdList = DomApplication.Commands[ "FileRecentFilesList" ] as CommandList;

      if ( cmdList.Values.Contains( path ) )
        cmdList.Values.Remove( path );

      cmdList.Values.Insert( 0, path );
      while ( cmdList.Values.Count > 0 && cmdList.Values.Count > Settings.Manager.RecentFiles.MaxCount )
        cmdList.Values.RemoveAt( cmdList.Values.Count - 1 );

      string[] values = new string[ cmdList.Values.Count ];
      cmdList.Values.CopyTo( values, 0 );
      Settings.Manager.RecentFiles.Mrus = values;

      DomApplication.Commands[ "FileRecentFilesNoFiles" ].IsVisible = ( cmdList.Values.Count == 0 );
    }

    /// <summary>
    /// Null until the first lookup; typeof(object) marks a failed lookup, so later requests return
    /// at once without showing the warning again. _dexplore holds the viewer object created once.
    /// </summary>
    Type _dexploreType;
    object _dexplore;
    /// <summary>
    /// [[TOC]] opens the contents and then shows the collection's default topic; the current
    /// directory is saved and restored around the viewer calls.
    /// </summary>
    private void DomApplication_HelpRequested( object sender, ZaltaVex.AppDom.v3.HelpEventArgs e )
    {
      if ( e.HelpAddress != null )
      {
        string oldPath = Environment.CurrentDirectory;
        try
        {
          switch ( e.HelpAddress )
          {
            case "[[FIND]]":
            case "[[INDEX]]":
              ShowHelp( e.HelpAddress );
              break;
            case "[[TOC]]":
              ShowHelp( e.HelpAddress );
              ShowHelp( "ms-help://ZaltaVex/DLXS/3/html/Default.html" );
              break;
            default:
              ShowHelp( e.HelpAddress );
              break;

          }
        }
        finally
        {
          Environment.CurrentDirectory = oldPath;
        }
      }
    }

    /// <summary>
    /// Creates the COM help viewer on first use and calls its methods late-bound by name through
    /// InvokeMember; any exception from those calls is swallowed.
    /// </summary>
    private void ShowHelp( string address )
    {
      if ( _dexplore == null )
      {
        if ( _dexploreType == typeof( object ) )
          return;

        // ProgIDs are tried from most to least specific: 9.0, then 8.0, then the unversioned one.
        // Mono has no COM: there the lookup throws instead of returning null.
        try {
        _dexploreType = Type.GetTypeFromProgID( "DExplore.AppObj.9.0", false );
        if ( _dexploreType == null )
          _dexploreType = Type.GetTypeFromProgID( "DExplore.AppObj.8.0", false );
        if ( _dexploreType == null )
          _dexploreType = Type.GetTypeFromProgID( "DExplore.AppObj", false );
        } catch ( NotImplementedException ) { }

        // On failure the warning offers two links, each storing its address in LinkData for
        // HelpWarningLinkClicked, followed by a note label and a spacer panel.
        if ( _dexploreType == null )
        {
          _dexploreType = typeof( object );

          MessageBoxEx warning = new MessageBoxEx("HelpNotInstalled", "HTML Help 2.0 is not installed. You must have the .NET 1.1 or 2.0 SDK installed to use the integrated help. If you do not want to install the SDK you may browse a copy of the help online.", "Help Not Installed", MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, (MessageBoxExOptions)15, null );


          LinkLabel browseOnline = new LinkLabel();
          browseOnline.Text = "Browse Help Online";
          browseOnline.Links.Add( 0, browseOnline.Text.Length, "http://goto.examplesoft.example/documentation.aspx" );
          warning.AddCustomControl( browseOnline );
          browseOnline.LinkClicked += new LinkLabelLinkClickedEventHandler( HelpWarningLinkClicked );

          browseOnline = new LinkLabel();
          browseOnline.Text = "Download .NET SDK";
          browseOnline.Links.Add( 0, browseOnline.Text.Length, "http://www.microsoft.com/downloads/results.aspx?productID=&freetext=.net%20framework" );
          warning.AddCustomControl( browseOnline );
          browseOnline.LinkClicked += new LinkLabelLinkClickedEventHandler( HelpWarningLinkClicked );

          Label l = new Label();
          l.Text = "NOTE: You must re-install ZaltaVex after installing the SDK to register the integrated help.";
          l.ForeColor = SystemColors.GrayText;
          l.Height = 50;
          l.TextAlign = ContentAlignment.BottomLeft;
          warning.AddCustomControl( l );

          Panel p = new Panel();
          p.Height = 8;
          warning.AddCustomControl( p );

          warning.ShowDialogEx( this );
          return;
        }


        // SetCollection runs once at creation, so every later call works inside that help
        // collection.
        _dexplore = Activator.CreateInstance( _dexploreType );
        _dexploreType.InvokeMember( "SetCollection", BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.Instance, null, _dexplore, new object[] { "ms-help://ZaltaVex", null } );
      }



      try
      {
        switch ( address )
        {
          case "[[FIND]]":
            _dexploreType.InvokeMember( "Search", BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.Instance, null, _dexplore, null );
            break;

          case "[[INDEX]]":
            _dexploreType.InvokeMember( "Index", BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.Instance, null, _dexplore, null );
            break;

          case "[[TOC]]":
            _dexploreType.InvokeMember( "Contents", BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.Instance, null, _dexplore, null );
            break;
          // Any other address is treated as a topic URL: it is displayed and the contents tree is
          // synced to it.
          default:
            _dexploreType.InvokeMember( "DisplayTopicFromURL", BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.Instance, null, _dexplore, new object[] { address } );
            _dexploreType.InvokeMember( "SyncContents", BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.Instance, null, _dexplore, new object[] { address } );
            break;
        }
      }
      catch ( Exception )
      {
      }
    }
    void HelpWarningLinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
    {
      Elrora.Shared.Toolbox.OpenUrl( e.Link.LinkData as string, true );
    }

    /// <summary>
    /// Works only when a Help folder exists under the application root; the three tokens resolve to
    /// the collection namespace, other addresses pass through unchanged, and the current directory
    /// is restored in finally.
    /// </summary>
    private void DomApplication_ResolvingHelp( object sender, ZaltaVex.AppDom.v3.HelpEventArgs e )
    {
      if ( e.HelpAddress != null )
      {
        string oldPath = Environment.CurrentDirectory;
        try
        {
          string helpFolder = Path.Combine( SettingsManager.Application.RootFolder, "Help" );

          if ( !Directory.Exists( helpFolder ) )
            return;

          Environment.CurrentDirectory = helpFolder;

          switch ( e.HelpAddress )
          {
            case "[[FIND]]":
            case "[[INDEX]]":
            case "[[TOC]]":
              e.ResolvedAddress = "ms-help://ZaltaVex";
              break;
            default:
              e.ResolvedAddress = e.HelpAddress;
              break;

          }
        }
        finally
        {
          Environment.CurrentDirectory = oldPath;
        }
      }
    }

    private void ToolWindows_ItemChanged( object sender, PropertyChangeEventArgs e )
    {
    }

    private void ToolWindows_ItemClosed( object sender, ElementEventArgs e )
    {
    }

    private void ToolWindows_ItemShown( object sender, ElementEventArgs e )
    {
    }

    /// <summary>
    /// The pane is found through the tool window's Tag, or by its id through the dock manager and
    /// then cached there. Visible shows it and unpins it if not pinned; hidden closes it unless it
    /// is already closed.
    /// </summary>
    private void ToolWindows_ItemVisibleChanged( object sender, ElementEventArgs e )
    {
      ToolWindow tw = e.Element as ToolWindow;

      DockableControlPane pane = tw.Tag as DockableControlPane;
      if ( pane == null )
      {
        pane = _dockManager.PaneFromKey( tw.ToolWindowId ) as DockableControlPane;
        tw.Tag = pane;
      }

      if ( tw.IsVisible )
      {
        pane.Show();
        if ( !tw.IsPinned )
        {
          pane.Unpin();
        }
      }
      else
      {
        if ( !pane.Closed )
          pane.Close();
      }

      Application.DoEvents();
    }
    /// <summary>
    /// On add, wraps the tool window in a host control and a pane keyed by its id, in its own dock
    /// area on the translated side, cross-links the two through Tag, and adds a checkable
    /// "WindowToolWindow" + id option to the Tool Windows menu. BeginUpdate/EndUpdate make
    /// UpdateToolWindowStatus ignore pane events raised during setup.
    /// </summary>
    private void ToolWindows_Changed( object sender, CollectionEventArgs e )
    {
      ToolWindow tw = e.Element as ToolWindow;
      switch ( e.Action )
      {
        case CollectionChangeAction.Remove:
          // Removal goes by the same ToolWindowId key the pane was created with.
          _dockManager.DockAreas.Remove( tw.ToolWindowId );
          break;

        case CollectionChangeAction.Add:
          tw.BeginUpdate();
          ToolWindowHost host = new ToolWindowHost( tw );

          DockableControlPane pane = new DockableControlPane( tw.ToolWindowId, tw.Name, host );
          pane.FlyoutSize = tw.InitialBounds.Size;
          pane.OriginalControlBounds = tw.InitialBounds;
          pane.Pinned = tw.IsPinned;
          pane.Text = tw.Name;
          DockAreaPane areaPane = new DockAreaPane( TranslateDockStyle( tw ) );
          areaPane.Panes.Add( pane );
          areaPane.Size = host.Size;



          pane.Tag = tw;
          tw.Tag = pane;

          if ( tw.Icon != null )
          {
            pane.Settings.TabAppearance.Image = tw.Icon.Value;
            pane.Settings.CaptionAppearance.Image = tw.Icon.Value;
          }

          pane.Settings.AllowFloating = tw.AllowFloating ? DefaultableBoolean.True : DefaultableBoolean.False;
          pane.Settings.AllowResize = tw.AllowResize ? DefaultableBoolean.True : DefaultableBoolean.False;
          // Docking as a tab is never allowed; the other docking sides, floating, resizing and
          // double-click docking follow the tool window's flags.
          pane.Settings.AllowDockAsTab = DefaultableBoolean.False;
          pane.Settings.AllowDockBottom = tw.AllowDocking ? DefaultableBoolean.True : DefaultableBoolean.False;
          pane.Settings.AllowDockLeft = tw.AllowDocking ? DefaultableBoolean.True : DefaultableBoolean.False;
          pane.Settings.AllowDockRight = tw.AllowDocking ? DefaultableBoolean.True : DefaultableBoolean.False;
          pane.Settings.AllowDockTop = tw.AllowDocking ? DefaultableBoolean.True : DefaultableBoolean.False;
          pane.Settings.DoubleClickAction = tw.AllowDocking ? PaneDoubleClickAction.Dock : PaneDoubleClickAction.None;
          _dockManager.DockAreas.Add( areaPane );


          // Window-style tool windows are pinned and floated at their initial bounds, or closed if
          // not visible.
          if ( tw.DockStyle == WindowDockingStyle.Window )
          {
            tw.IsPinned = true;
            pane.Pin();

            if ( tw.IsVisible )
              pane.Float( true, tw.InitialBounds );
            else
              pane.Close();
          }
          else if ( !tw.IsVisible )
            pane.Close();

          CommandOption coToolWindow = new CommandOption("WindowToolWindow" + tw.ToolWindowId, tw.Name);
          coToolWindow.Icon = tw.Icon;
          coToolWindow.IsSelected = tw.IsVisible;
          coToolWindow.SelectedChanged += new ElementEventHandler( ToolWindowToggle );
          ((CommandMenu)DomApplication.Commands["WindowToolWindows"]).Commands.Add(coToolWindow);

          tw.EndUpdate();
          break;
      }


    }

    /// <summary>
    /// Window and any other style fall back to docked left; Window panes are floated right after
    /// being added.
    /// </summary>
    private static DockedLocation TranslateDockStyle( ToolWindow tw )
    {
      DockedLocation dl;
      switch ( tw.DockStyle )
      {
        case WindowDockingStyle.Left:
          dl = DockedLocation.DockedLeft;
          break;
        case WindowDockingStyle.Right:
          dl = DockedLocation.DockedRight;
          break;
        case WindowDockingStyle.Top:
          dl = DockedLocation.DockedTop;
          break;
        case WindowDockingStyle.Bottom:
          dl = DockedLocation.DockedBottom;
          break;
        default:
          dl = DockedLocation.DockedLeft;
          break;
      }
      return dl;
    }


    /// <summary>
    /// The tool window is taken from the pane's Tag or found by the pane key and cached; its status
    /// is then read from the pane held in the tool window's Tag.
    /// </summary>
    private void _dockManager_AfterPaneButtonClick( object sender, PaneButtonEventArgs e )
    {
      ToolWindow tw = e.Pane.Tag as ToolWindow;

      if ( tw == null )
      {
        tw = DomApplication.ToolWindows[ e.Pane.Key ];
        e.Pane.Tag = tw;
      }

      UpdateToolWindowStatus( tw, tw.Tag as DockableControlPane );
    }

    private void _dockManager_PaneDeactivate( object sender, ControlPaneEventArgs e )
    {
      ToolWindow tw = e.Pane.Tag as ToolWindow;

      if ( tw == null )
      {
        tw = DomApplication.ToolWindows[ e.Pane.Key ];
        e.Pane.Tag = tw;
      }

      UpdateToolWindowStatus( tw, e.Pane );
    }

    private void _dockManager_PaneActivate( object sender, ControlPaneEventArgs e )
    {
      ToolWindow tw = e.Pane.Tag as ToolWindow;

      if ( tw == null )
      {
        tw = DomApplication.ToolWindows[ e.Pane.Key ];
        e.Pane.Tag = tw;
      }

      UpdateToolWindowStatus( tw, e.Pane );
    }

    /// <summary>
    /// Copies pane state into the tool window: active to IsSelected, not closed to IsVisible,
    /// pinned to IsPinned, then visibility to the menu option. Only values that differ are written;
    /// e.g. closing a pane gives Closed true and IsVisible true, so IsVisible becomes false and the
    /// option is unchecked.
    /// </summary>
    private static void UpdateToolWindowStatus( ToolWindow tw, DockableControlPane pane )
    {
      if ( tw == null )
        return;

      // Skipped while the tool window is in BeginUpdate, such as during pane creation in
      // ToolWindows_Changed.
      if ( tw.IsUpdating )
        return;

      if ( tw.IsSelected != pane.IsActive )
        tw.IsSelected = pane.IsActive;

      if ( tw.IsVisible == pane.Closed )
        tw.IsVisible = !pane.Closed;

      if ( tw.IsPinned != pane.Pinned )
        tw.IsPinned = pane.Pinned;


      string commandId = "WindowToolWindow" + tw.ToolWindowId;
      CommandOption co = DomApplication.Commands[ commandId ] as CommandOption;
      if ( co.IsSelected != tw.IsVisible )
        co.IsSelected = tw.IsVisible;

    }


    /// <summary>
    /// Only dockable control panes are passed on; a null tool window is ignored by
    /// UpdateToolWindowStatus.
    /// </summary>
    private void _dockManager_AfterToggleDockState( object sender, PaneEventArgs e )
    {
      ToolWindow tw = e.Pane.Tag as ToolWindow;

      if ( e.Pane is DockableControlPane )
        UpdateToolWindowStatus( tw, e.Pane as DockableControlPane );
    }

    /// <summary>
    /// Maps the menu option back to its tool window by rebuilding the "WindowToolWindow" + id
    /// command id; setting IsVisible is what ToolWindows_ItemVisibleChanged reacts to.
    /// </summary>
    private void ToolWindowToggle( object sender, ElementEventArgs e )
    {
      CommandOption co = e.Element as CommandOption;

      foreach ( ToolWindow tw in DomApplication.ToolWindows )
      {
        string commandId = "WindowToolWindow" + tw.ToolWindowId;

        if ( commandId == co.CommandId )
        {
          tw.IsVisible = co.IsSelected;
          break;
        }
      }
    }

    /// <summary>
    /// Result of the last DragEnter; DragDrop does nothing for drags it rejected.
    /// </summary>
    bool _allowDrop;

    /// <summary>
    /// A drag is accepted if at least one file has an extension with a registered document type;
    /// e.g. a text file plus one known file is accepted as a whole.
    /// </summary>
    private void MainForm_DragEnter( object sender, DragEventArgs e )
    {
      if ( e.Data.GetDataPresent( DataFormats.FileDrop ) )
      {
        string[] files = e.Data.GetData( DataFormats.FileDrop ) as string[];

        foreach ( string file in files )
        {
          string ext = Path.GetExtension( file );

          DocumentType dt = DocumentType.FindByExtension( ext );
          if ( dt != null )
          {
            e.Effect = DragDropEffects.All;
            _allowDrop = true;

            return;
          }
        }
      }
      _allowDrop = false;
      e.Effect = DragDropEffects.None;
    }

    private void MainForm_DragDrop( object sender, DragEventArgs e )
    {
      if ( _allowDrop && e.Data.GetDataPresent( DataFormats.FileDrop ) )
      {
        // Every dropped file is passed to Open, including ones with unknown extensions.
        string[] files = e.Data.GetData( DataFormats.FileDrop, true ) as string[];

        bool needWarning = false;
        foreach ( string file in files )
        {
          // Every file is attempted; one or more failures give a single exclamation beep after the
          // loop.
          needWarning |= !DomApplication.Open( file );
        }

        if ( needWarning )
          MessageBoxEx.Beep( SoundEvent.Exclamation );
      }
    }


    /// <summary>
    /// For the two messages marked Close, every child editor gets BeginHostClosing before the base
    /// handles the message and EndHostClosing after it. Its AutoValidate is set so focus may move
    /// even when validation fails during the close.
    /// </summary>
    protected override void WndProc( ref Message m )
    {
      if ( m.Msg == 0x10
        || 
        m.Msg == 0xF060 ) // Close
      {
        foreach ( Form form in MdiChildren )
        {
          DocumentForm editForm = (DocumentForm)form;
          if ( editForm != null )
          {
            editForm.Editor.BeginHostClosing();
            editForm.AutoValidate = AutoValidate.EnableAllowFocusChange;
          }

        }
      }

      base.WndProc( ref m );



      if ( m.Msg == 0x10
        || 
        m.Msg == 0xF060 ) // Close
      {
        foreach ( Form form in MdiChildren )
        {
          DocumentForm editForm = (DocumentForm)form;
          if ( editForm != null )
          {
            editForm.Editor.EndHostClosing();
            editForm.AutoValidate = AutoValidate.EnableAllowFocusChange;
          }

        }
      }

    }
    #region Windows Interface Support

    #region Code for Design Support
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if ( disposing && ( components != null ) )
      {
        components.Dispose();
      }

      // The help viewer object is released whatever the disposing flag is: through IDisposable
      // when it implements it, otherwise through ReleaseComObject.
      if ( _dexplore != null )
      {
        if ( _dexplore is IDisposable )
        {
          ((IDisposable)_dexplore).Dispose();
          _dexplore = null;
        }
        else
        {
          Marshal.ReleaseComObject( _dexplore );
          _dexplore = null;
        }
      }


      base.Dispose( disposing );
    }



    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      Infragistics.Win.Appearance appearance = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
      Infragistics.Win.UltraWinStatusBar.UltraStatusPanel status = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
      Infragistics.Win.UltraWinStatusBar.UltraStatusPanel ultraStatusPanel1 = new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel();
      Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( MainForm ) );
      this._dockManager = new Infragistics.Win.UltraWinDock.UltraDockManager( this.components );
      this._MainFormUnpinnedTabAreaLeft = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
      this._MainFormUnpinnedTabAreaRight = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
      this._MainFormUnpinnedTabAreaTop = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
      this._MainFormUnpinnedTabAreaBottom = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
      this._MainFormAutoHideControl = new Infragistics.Win.UltraWinDock.AutoHideControl();
      this._mdiTabs = new Infragistics.Win.UltraWinTabbedMdi.UltraTabbedMdiManager( this.components );
      this._status = new Infragistics.Win.UltraWinStatusBar.UltraStatusBar();
      this._selectTaskPrompt = new Elrora.Shared.StyledGradientPanel();
      this._MainForm_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
      this._mergedToolbars = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager( this.components );
      this._MainForm_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
      this._MainForm_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
      this._MainForm_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
      ( (System.ComponentModel.ISupportInitialize)( this._dockManager ) ).BeginInit();
      ( (System.ComponentModel.ISupportInitialize)( this._mdiTabs ) ).BeginInit();
      ( (System.ComponentModel.ISupportInitialize)( this._mergedToolbars ) ).BeginInit();
      this.SuspendLayout();
      // 
      // _dockManager
      // 
      this._dockManager.AnimationEnabled = false;
      this._dockManager.AutoHideDelay = 100;
      this._dockManager.BorderStyleSplitterBars = Infragistics.Win.UIElementBorderStyle.RaisedSoft;
      this._dockManager.CaptionButtonStyle = Infragistics.Win.UIElementButtonStyle.ButtonSoft;
      this._dockManager.CaptionStyle = Infragistics.Win.UltraWinDock.CaptionStyle.VisualStudio;
      appearance.BackColor = System.Drawing.SystemColors.ActiveCaption;
      appearance.BackColor2 = System.Drawing.SystemColors.GradientActiveCaption;
      appearance.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
      appearance.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
      this._dockManager.DefaultPaneSettings.ActiveCaptionAppearance = appearance;
      appearance2.BackColor = System.Drawing.SystemColors.ActiveCaption;
      appearance2.BackColor2 = System.Drawing.SystemColors.GradientActiveCaption;
      appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
      appearance2.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
      this._dockManager.DefaultPaneSettings.CaptionAppearance = appearance2;
      this._dockManager.DragWindowOpacity = 0.25D;
      this._dockManager.DragWindowStyle = Infragistics.Win.UltraWinDock.DragWindowStyle.Office;
      this._dockManager.HostControl = this;
      this._dockManager.UnpinnedTabStyle = Infragistics.Win.UltraWinTabs.TabStyle.Office2003;
      this._dockManager.WindowStyle = Infragistics.Win.UltraWinDock.WindowStyle.FloatingToolWindow;
      // 
      // _MainFormUnpinnedTabAreaLeft
      // 
      this._MainFormUnpinnedTabAreaLeft.Dock = System.Windows.Forms.DockStyle.Left;
      this._MainFormUnpinnedTabAreaLeft.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
      this._MainFormUnpinnedTabAreaLeft.Location = new System.Drawing.Point( 4, 51 );
      this._MainFormUnpinnedTabAreaLeft.Name = "_MainFormUnpinnedTabAreaLeft";
      this._MainFormUnpinnedTabAreaLeft.Owner = this._dockManager;
      this._MainFormUnpinnedTabAreaLeft.Size = new System.Drawing.Size( 0, 694 );
      this._MainFormUnpinnedTabAreaLeft.TabIndex = 57;
      // 
      // _MainFormUnpinnedTabAreaRight
      // 
      this._MainFormUnpinnedTabAreaRight.Dock = System.Windows.Forms.DockStyle.Right;
      this._MainFormUnpinnedTabAreaRight.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
      this._MainFormUnpinnedTabAreaRight.Location = new System.Drawing.Point( 1020, 51 );
      this._MainFormUnpinnedTabAreaRight.Name = "_MainFormUnpinnedTabAreaRight";
      this._MainFormUnpinnedTabAreaRight.Owner = this._dockManager;
      this._MainFormUnpinnedTabAreaRight.Size = new System.Drawing.Size( 0, 694 );
      this._MainFormUnpinnedTabAreaRight.TabIndex = 58;
      // 
      // _MainFormUnpinnedTabAreaTop
      // 
      this._MainFormUnpinnedTabAreaTop.Dock = System.Windows.Forms.DockStyle.Top;
      this._MainFormUnpinnedTabAreaTop.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
      this._MainFormUnpinnedTabAreaTop.Location = new System.Drawing.Point( 4, 51 );
      this._MainFormUnpinnedTabAreaTop.Name = "_MainFormUnpinnedTabAreaTop";
      this._MainFormUnpinnedTabAreaTop.Owner = this._dockManager;
      this._MainFormUnpinnedTabAreaTop.Size = new System.Drawing.Size( 1016, 0 );
      this._MainFormUnpinnedTabAreaTop.TabIndex = 59;
      // 
      // _MainFormUnpinnedTabAreaBottom
      // 
      this._MainFormUnpinnedTabAreaBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
      this._MainFormUnpinnedTabAreaBottom.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
      this._MainFormUnpinnedTabAreaBottom.Location = new System.Drawing.Point( 4, 745 );
      this._MainFormUnpinnedTabAreaBottom.Name = "_MainFormUnpinnedTabAreaBottom";
      this._MainFormUnpinnedTabAreaBottom.Owner = this._dockManager;
      this._MainFormUnpinnedTabAreaBottom.Size = new System.Drawing.Size( 1016, 0 );
      this._MainFormUnpinnedTabAreaBottom.TabIndex = 60;
      // 
      // _MainFormAutoHideControl
      // 
      this._MainFormAutoHideControl.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
      this._MainFormAutoHideControl.Location = new System.Drawing.Point( 565, 0 );
      this._MainFormAutoHideControl.Name = "_MainFormAutoHideControl";
      this._MainFormAutoHideControl.Owner = this._dockManager;
      this._MainFormAutoHideControl.Size = new System.Drawing.Size( 206, 547 );
      this._MainFormAutoHideControl.TabIndex = 61;
      // 
      // _mdiTabs
      // 
      appearance3.BackColor = System.Drawing.Color.Black;
      appearance3.BackColor2 = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 48 ) ) ) ), ( (int)( ( (byte)( 77 ) ) ) ), ( (int)( ( (byte)( 129 ) ) ) ) );
      appearance3.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
      appearance3.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
      appearance3.ForeColor = System.Drawing.SystemColors.ControlText;
      this._mdiTabs.Appearance = appearance3;
      this._mdiTabs.BorderStyle = Infragistics.Win.UltraWinTabbedMdi.MdiClientBorderStyle.FlatSolid;
      this._mdiTabs.MdiParent = this;
      appearance8.ForeColor = System.Drawing.Color.White;
      this._mdiTabs.TabGroupSettings.CloseButtonAppearance = appearance8;
      this._mdiTabs.TabGroupSettings.SpaceBeforeTabs = new Infragistics.Win.DefaultableInteger( 6 );
      this._mdiTabs.TabGroupSettings.TabAreaMargins.Top = 8;
      appearance9.ForeColor = System.Drawing.Color.White;
      this._mdiTabs.TabGroupSettings.TabListButtonAppearance = appearance9;
      appearance10.BackColor = System.Drawing.SystemColors.Window;
      appearance10.BackGradientStyle = Infragistics.Win.GradientStyle.None;
      appearance10.ForeColor = System.Drawing.SystemColors.WindowText;
      this._mdiTabs.TabSettings.SelectedTabAppearance = appearance10;
      appearance17.BackColor = System.Drawing.SystemColors.Control;
      appearance17.BackColor2 = System.Drawing.SystemColors.ControlDark;
      appearance17.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
      appearance17.ForeColor = System.Drawing.SystemColors.ControlText;
      this._mdiTabs.TabSettings.TabAppearance = appearance17;
      this._mdiTabs.ViewStyle = Infragistics.Win.UltraWinTabbedMdi.ViewStyle.Office2003;
      // 
      // _status
      // 
      this._status.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
      this._status.Location = new System.Drawing.Point( 0, 745 );
      this._status.Name = "_status";
      status.Key = "Status";
      status.SizingMode = Infragistics.Win.UltraWinStatusBar.PanelSizingMode.Spring;
      ultraStatusPanel1.Key = "Progress";
      appearance18.BackColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 23 ) ) ) ), ( (int)( ( (byte)( 165 ) ) ) ), ( (int)( ( (byte)( 255 ) ) ) ) );
      appearance18.BackColor2 = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 48 ) ) ) ), ( (int)( ( (byte)( 77 ) ) ) ), ( (int)( ( (byte)( 129 ) ) ) ) );
      appearance18.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
      ultraStatusPanel1.ProgressBarInfo.FillAppearance = appearance18;
      ultraStatusPanel1.ProgressBarInfo.Style = Infragistics.Win.UltraWinProgressBar.ProgressBarStyle.Marquee;
      ultraStatusPanel1.Style = Infragistics.Win.UltraWinStatusBar.PanelStyle.ProgressBar;
      ultraStatusPanel1.Visible = false;
      this._status.Panels.AddRange( new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel[] {
            status,
            ultraStatusPanel1} );
      this._status.Size = new System.Drawing.Size( 1024, 23 );
      this._status.TabIndex = 102;
      this._status.ViewStyle = Infragistics.Win.UltraWinStatusBar.ViewStyle.VisualStudio2005;
      this._status.Visible = true;
      // 
      // _selectTaskPrompt
      // 
      this._selectTaskPrompt.BackColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 78 ) ) ) ), ( (int)( ( (byte)( 90 ) ) ) ), ( (int)( ( (byte)( 116 ) ) ) ) );
      this._selectTaskPrompt.BackColor2 = System.Drawing.Color.Black;
      this._selectTaskPrompt.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
      this._selectTaskPrompt.Dock = System.Windows.Forms.DockStyle.Fill;
      this._selectTaskPrompt.GlassAlpha = 0.3F;
      this._selectTaskPrompt.GlassCoverage = 0.2F;
      this._selectTaskPrompt.GradientAngle = 90F;
      this._selectTaskPrompt.GradientScale = new System.Drawing.Point( 100, 170 );
      this._selectTaskPrompt.GradientStyle = Elrora.Shared.GradientStyle.BackwardDiagonal;
      this._selectTaskPrompt.ImageOffset = new System.Drawing.Point( 0, 0 );
      this._selectTaskPrompt.Location = new System.Drawing.Point( 4, 51 );
      this._selectTaskPrompt.Name = "_selectTaskPrompt";
      this._selectTaskPrompt.ShowOverlay = false;
      this._selectTaskPrompt.Size = new System.Drawing.Size( 1016, 694 );
      this._selectTaskPrompt.StyledColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 90 ) ) ) ), ( (int)( ( (byte)( 182 ) ) ) ), ( (int)( ( (byte)( 209 ) ) ) ) );
      this._selectTaskPrompt.TabIndex = 89;
      this._selectTaskPrompt.Visible = false;
      // 
      // _MainForm_Toolbars_Dock_Area_Left
      // 
      this._MainForm_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
      this._MainForm_Toolbars_Dock_Area_Left.BackColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 191 ) ) ) ), ( (int)( ( (byte)( 219 ) ) ) ), ( (int)( ( (byte)( 255 ) ) ) ) );
      this._MainForm_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
      this._MainForm_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
      this._MainForm_Toolbars_Dock_Area_Left.InitialResizeAreaExtent = 4;
      this._MainForm_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point( 0, 51 );
      this._MainForm_Toolbars_Dock_Area_Left.Name = "_MainForm_Toolbars_Dock_Area_Left";
      this._MainForm_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size( 4, 694 );
      this._MainForm_Toolbars_Dock_Area_Left.ToolbarsManager = this._mergedToolbars;
      // 
      // _mergedToolbars
      // 
      this._mergedToolbars.DesignerFlags = 1;
      this._mergedToolbars.DockWithinContainer = this;
      this._mergedToolbars.DockWithinContainerBaseType = typeof( System.Windows.Forms.Form );
      this._mergedToolbars.FormDisplayStyle = Infragistics.Win.UltraWinToolbars.FormDisplayStyle.RoundedFixedSingle;
      this._mergedToolbars.Office2007UICompatibility = false;
      this._mergedToolbars.Ribbon.ApplicationMenu.FooterToolbar.Settings.PaddingBottom = 4;
      this._mergedToolbars.Ribbon.ApplicationMenu.FooterToolbar.Settings.PaddingLeft = 4;
      this._mergedToolbars.Ribbon.ApplicationMenu.FooterToolbar.Settings.PaddingRight = 4;
      this._mergedToolbars.Ribbon.ApplicationMenu.FooterToolbar.Settings.PaddingTop = 4;
      this._mergedToolbars.Ribbon.ApplicationMenu.FooterToolbar.Settings.ToolDisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndTextVertical;
      this._mergedToolbars.Ribbon.ApplicationMenu.ToolAreaLeft.Settings.LabelDisplayStyle = Infragistics.Win.UltraWinToolbars.LabelMenuDisplayStyle.Always;
      this._mergedToolbars.Ribbon.ApplicationMenuButtonImage = global::ZaltaVex.Manager.Properties.Resources.StartIconPlain;
      appearance19.TextHAlignAsString = "Center";
      this._mergedToolbars.Ribbon.CaptionAreaAppearance = appearance19;
      this._mergedToolbars.Ribbon.GroupSettings.ShowToolTips = Infragistics.Win.DefaultableBoolean.False;
      this._mergedToolbars.Ribbon.Visible = true;
      this._mergedToolbars.RuntimeCustomizationOptions = Infragistics.Win.UltraWinToolbars.RuntimeCustomizationOptions.None;
      this._mergedToolbars.ShowFullMenusDelay = 500;
      this._mergedToolbars.ShowQuickCustomizeButton = false;
      this._mergedToolbars.ShowToolTips = false;
      this._mergedToolbars.ToolbarSettings.AllowCustomize = Infragistics.Win.DefaultableBoolean.False;
      this._mergedToolbars.ToolbarSettings.GrabHandleStyle = Infragistics.Win.UltraWinToolbars.GrabHandleStyle.None;
      this._mergedToolbars.ToolTipDisplayStyle = Infragistics.Win.UltraWinToolbars.ToolTipDisplayStyle.StandardBalloon;
      // 
      // _MainForm_Toolbars_Dock_Area_Right
      // 
      this._MainForm_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
      this._MainForm_Toolbars_Dock_Area_Right.BackColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 191 ) ) ) ), ( (int)( ( (byte)( 219 ) ) ) ), ( (int)( ( (byte)( 255 ) ) ) ) );
      this._MainForm_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
      this._MainForm_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
      this._MainForm_Toolbars_Dock_Area_Right.InitialResizeAreaExtent = 4;
      this._MainForm_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point( 1020, 51 );
      this._MainForm_Toolbars_Dock_Area_Right.Name = "_MainForm_Toolbars_Dock_Area_Right";
      this._MainForm_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size( 4, 694 );
      this._MainForm_Toolbars_Dock_Area_Right.ToolbarsManager = this._mergedToolbars;
      // 
      // _MainForm_Toolbars_Dock_Area_Top
      // 
      this._MainForm_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
      this._MainForm_Toolbars_Dock_Area_Top.BackColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 191 ) ) ) ), ( (int)( ( (byte)( 219 ) ) ) ), ( (int)( ( (byte)( 255 ) ) ) ) );
      this._MainForm_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
      this._MainForm_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
      this._MainForm_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point( 0, 0 );
      this._MainForm_Toolbars_Dock_Area_Top.Name = "_MainForm_Toolbars_Dock_Area_Top";
      this._MainForm_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size( 1024, 51 );
      this._MainForm_Toolbars_Dock_Area_Top.ToolbarsManager = this._mergedToolbars;
      // 
      // _MainForm_Toolbars_Dock_Area_Bottom
      // 
      this._MainForm_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
      this._MainForm_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 191 ) ) ) ), ( (int)( ( (byte)( 219 ) ) ) ), ( (int)( ( (byte)( 255 ) ) ) ) );
      this._MainForm_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
      this._MainForm_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
      this._MainForm_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point( 0, 745 );
      this._MainForm_Toolbars_Dock_Area_Bottom.Name = "_MainForm_Toolbars_Dock_Area_Bottom";
      this._MainForm_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size( 1024, 0 );
      this._MainForm_Toolbars_Dock_Area_Bottom.ToolbarsManager = this._mergedToolbars;
      // 
      // MainForm
      // 
      this.AllowDrop = true;
      this.ClientSize = new System.Drawing.Size( 1024, 768 );
      this.Controls.Add( this._MainFormAutoHideControl );
      this.Controls.Add( this._selectTaskPrompt );
      this.Controls.Add( this._MainFormUnpinnedTabAreaTop );
      this.Controls.Add( this._MainFormUnpinnedTabAreaBottom );
      this.Controls.Add( this._MainFormUnpinnedTabAreaLeft );
      this.Controls.Add( this._MainFormUnpinnedTabAreaRight );
      this.Controls.Add( this._MainForm_Toolbars_Dock_Area_Left );
      this.Controls.Add( this._MainForm_Toolbars_Dock_Area_Right );
      this.Controls.Add( this._MainForm_Toolbars_Dock_Area_Top );
      this.Controls.Add( this._MainForm_Toolbars_Dock_Area_Bottom );
      this.Controls.Add( this._status );
      this.Icon = ( (System.Drawing.Icon)( resources.GetObject( "$this.Icon" ) ) );
      this.IsMdiContainer = true;
      this.KeyPreview = true;
      this.MinimumSize = new System.Drawing.Size( 600, 400 );
      this.Name = "MainForm";
      this.Text = "MainForm";
      this.DragDrop += new System.Windows.Forms.DragEventHandler( this.MainForm_DragDrop );
      this.DragEnter += new System.Windows.Forms.DragEventHandler( this.MainForm_DragEnter );
      ( (System.ComponentModel.ISupportInitialize)( this._dockManager ) ).EndInit();
      ( (System.ComponentModel.ISupportInitialize)( this._mdiTabs ) ).EndInit();
      ( (System.ComponentModel.ISupportInitialize)( this._mergedToolbars ) ).EndInit();
      this.ResumeLayout( false );

    }

    #endregion
    #endregion
    #endregion
  }
}
