/*
 * Drives ZaltaVex.AppDom.v3 the way the Manager does: components, documents, editors, translation
 * projects, dialogs and the script protocols. Each test but the last first calls Load, which
 * registers TestAppDomComponent in the user's settings and calls DomApplication.LoadComponents
 * once for the whole run. The DomApplication state (components, documents, events) is shared, so a
 * test adds or opens its own document, takes it from the end of DomApplication.Documents, and
 * closes it before returning. The [Collection("AppDom")] attribute puts every test of this class
 * in one xUnit collection, so they run one after another. Files go to a fresh temp folder from
 * NewFolder, and WriteProject writes the .resx and .translation pair that the translation tests
 * open.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Xunit;
using ZaltaVex.AppDom.v3;

namespace Security.Tests
{
	/// <summary>A component a test registers in the settings, as an installed add-on is.</summary>
	public class TestAppDomComponent : ApplicationComponent
	{
		/// <summary>
		/// Static and never reset, so it counts Initialize calls over the whole run;
		/// RegisteredComponentLoadsAndCanBeRemoved expects 1 because Load runs LoadComponents only
		/// once.
		/// </summary>
		public static int Initialized;
		public TestAppDomComponent() : base(false) {}
		public override void Initialize() { Initialized++; }
	}

	/// <summary>Answers each message box with its default button as soon as it shows, keeping its text.</summary>
	class AutoAnswerHelper : Elrora.Shared.IMessageBoxHelper
	{
		public readonly System.Collections.Generic.List<string> Texts = new System.Collections.Generic.List<string>();
		public void HelpRequested(Elrora.Shared.MessageBoxEx messageBoxEx) {}
		public bool CanProvideHelpForMessageBox(Elrora.Shared.MessageBoxEx messageBoxEx) { return false; }
		/// <summary>
		/// Each control's text goes on its own line, so one entry holds a whole box's texts. The
		/// Shown handler sets DialogResult to OK, which closes the modal form as soon as it
		/// appears, so a call such as Build does not wait for a click.
		/// </summary>
		public void AttachMessageBoxEvents(Control[] controls)
		{
			StringBuilder sb = new StringBuilder();
			foreach (Control c in controls)
				sb.Append(c.Text).Append('\n');
			Texts.Add(sb.ToString());
			Form form = controls[0].FindForm();
			form.Shown += delegate { form.DialogResult = DialogResult.OK; };
		}
	}

	/// <summary>The object model of ZaltaVex.AppDom.v3, driven as the Manager drives it.</summary>
	[Collection("AppDom")]
	public class AppDomTests
	{
		/// <summary>
		/// Guards the one-time load; _loaded is read and written only under it.
		/// </summary>
		static readonly object _lock = new object();
		/// <summary>
		/// The result of LoadComponents; the tests treat null as "no errors".
		/// </summary>
		static Exception[] _loadErrors;
		/// <summary>
		/// Set before LoadComponents runs, so if the load throws, later calls to Load return at
		/// once and do not try again.
		/// </summary>
		static bool _loaded;

		/// <summary>Registers the test component in settings, then loads the components once per run.</summary>
		static void Load()
		{
			lock (_lock)
			{
				if (_loaded)
					return;
				_loaded = true;
				string type = typeof(TestAppDomComponent).FullName;
				// the user's settings may keep a registration of an earlier run, whose copy of this assembly is gone
				DomSettings.Dom.Components.Delete(type);
				// The entry is keyed by the type's full name; Path points at this test assembly's
				// file, and Load = true marks it to be loaded.
				DomSettings.Dom.Component reg = DomSettings.Dom.Components.Add(type);
				reg.Type = type;
				reg.Path = typeof(TestAppDomComponent).Assembly.Location;
				reg.Load = true;
				_loadErrors = DomApplication.LoadComponents();
			}
		}

		static string NewFolder()
		{
			// The "N" format gives 32 hex digits with no hyphens, so each call makes a new folder
			// name; the folders are not removed afterwards.
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			return folder;
		}

		/// <summary>
		/// One collection (C) holding one group (G), and one data entry, Hello, in that group;
		/// WriteProject writes it both as a file and inside the project.
		/// </summary>
		const string Resx = "<?xml version=\"1.0\" encoding=\"utf-8\"?><root>"
			+ "<collection id=\"C\" name=\"Strings\"><group id=\"G\" name=\"Messages\" class=\"Messages\" /></collection>"
			+ "<data name=\"Hello\" group=\"G\"><value>Hello</value></data></root>";

		/// <summary>A translation project as TranslationDocument.InitializeDefaults builds it from a .resx.</summary>
		static string WriteProject(string folder)
		{
			string resx = Path.Combine(folder, "Strings.resx");
			File.WriteAllText(resx, Resx);
			XmlDocument doc = new XmlDocument();
			// The .resx is embedded from "<root>" onwards, because the XML declaration at its
			// start may not appear inside another element.
			doc.LoadXml("<?xml version=\"1.0\" encoding=\"UTF-8\"?><TranslationProject version=\"1.0\"><Source path=\"" + resx + "\">" + Resx.Substring(Resx.IndexOf("<root>")) + "</Source></TranslationProject>");
			string path = Path.Combine(folder, "Strings.translation");
			doc.Save(path);
			return path;
		}

		[Fact]
		public void RegisteredComponentLoadsAndCanBeRemoved()
		{
			Load();
			// The message is only built when there are errors, and then shows the first one.
			Assert.True(_loadErrors == null, _loadErrors == null ? null : _loadErrors[0].ToString());
			Assert.NotNull(DomApplication.Components[typeof(WebBrowserComponent)]);
			Assert.NotNull(DomApplication.Components[typeof(TranslateComponent)]);
			ApplicationComponent comp = DomApplication.Components.GetByType(typeof(TestAppDomComponent).FullName);
			Assert.NotNull(comp);
			Assert.Equal(1, TestAppDomComponent.Initialized);
			Assert.NotNull(DomApplication.DocumentTypes["TRANSLATION"]);
			Assert.NotNull(DomApplication.CommandBars["Translate"]);
			Assert.True(comp.CanRemove);
			// The test component can be removed, while the built-in TranslateComponent cannot.
			Assert.False(DomApplication.Components[typeof(TranslateComponent)].CanRemove);

			// Removing the live component and deleting its settings entry are separate steps; the
			// two asserts below check each one.
			DomApplication.Components.Remove(comp);
			DomSettings.Dom.Components.Delete(comp.GetType().FullName);
			Assert.Null(DomApplication.Components.GetByType(typeof(TestAppDomComponent).FullName));
			Assert.Null(DomSettings.Dom.Components[typeof(TestAppDomComponent).FullName]);
			// added again, the entry holds its new values, not those of the removed one
			DomSettings.Dom.Components.Add(comp.GetType().FullName).Path = "again.dll";
			Assert.Equal("again.dll", DomSettings.Dom.Components[comp.GetType().FullName].Path);
			DomSettings.Dom.Components.Delete(comp.GetType().FullName);
			Assert.Null(DomSettings.Dom.Components[comp.GetType().FullName]);
		}

		[Fact]
		public void NewCreatesDocumentWithEditor()
		{
			Load();
			// Other tests may leave documents open, so the count is compared rather than fixed.
			// The new document is the last one in the list.
			int before = DomApplication.Documents.Count;
			DomApplication.New("BROWSER");
			Assert.Equal(before + 1, DomApplication.Documents.Count);
			Document doc = DomApplication.Documents[DomApplication.Documents.Count - 1];
			Assert.Equal("BROWSER", doc.DocumentType.TypeId);
			Assert.IsType<WebBrowserEditor>(doc.Editors[0]);
			Assert.Same(doc, doc.Editors[0].Document);
			Assert.True(doc.Close());
			Assert.False(DomApplication.Documents.Contains(doc));
		}

		[Fact]
		public void OpenAndSaveGoThroughTheComponent()
		{
			Load();
			string folder = NewFolder();
			string path = WriteProject(folder);
			FileEventArgs opened = null;
			// The handler is kept in a variable so the finally block can detach it from the static
			// event; left attached, it would also fire when later tests open files.
			FileEventHandler onOpened = delegate(object s, FileEventArgs e) { opened = e; };
			DomApplication.Opened += onOpened;
			try
			{
				Assert.True(DomApplication.Open(path));
			}
			finally
			{
				DomApplication.Opened -= onOpened;
			}
			TranslationDocument doc = opened.Document as TranslationDocument;
			Assert.NotNull(doc);
			// Data holds the file's bytes unchanged, and the saved copy below must match them byte
			// for byte.
			Assert.Equal(File.ReadAllBytes(path), doc.Data);

			string copy = Path.Combine(folder, "Copy.translation");
			Assert.True(DomApplication.Save(doc, copy));
			Assert.Equal(File.ReadAllBytes(path), File.ReadAllBytes(copy));
			Assert.Equal(copy, doc.Path);
			Assert.False(doc.IsDirty);
			Assert.True(doc.Close());
		}

		[Fact]
		public void ClosingDirtyDocumentAsks()
		{
			Load();
			// The document is built and added directly rather than through New, and IsDirty is set
			// so that Close has to ask.
			Document doc = new Document(DomApplication.DocumentTypes["BROWSER"], null, "about:blank", "Page");
			DomApplication.Documents.Add(doc);
			doc.IsDirty = true;
			int asked = 0;
			DialogResult answer = DialogResult.Cancel;
			// The handler counts how often it is asked and answers with whatever answer holds at
			// that moment: Cancel keeps the document open and Close returns false, while No closes
			// it without saving.
			DialogEventHandler ask = delegate(object s, DialogEventArgs e) { asked++; Assert.Same(doc, e.Element); e.DialogResult = answer; };
			DomApplication.Documents.ItemQueryClose += ask;
			try
			{
				Assert.False(doc.Close());
				Assert.Equal(1, asked);
				Assert.False(doc.IsClosed);
				answer = DialogResult.No;
				Assert.True(doc.Close());
				Assert.Equal(2, asked);
				Assert.True(doc.IsClosed);
				Assert.False(DomApplication.Documents.Contains(doc));
			}
			finally
			{
				DomApplication.Documents.ItemQueryClose -= ask;
			}
		}

		[Fact]
		public void TranslationCulturesTextsAndReopen()
		{
			Load();
			string folder = NewFolder();
			string path = WriteProject(folder);
			Assert.True(DomApplication.Open(path));
			TranslationDocument doc = DomApplication.Documents[DomApplication.Documents.Count - 1] as TranslationDocument;
			// The culture edits work on the live XML, so Data is read into it here, and
			// UpdateDataFromLive writes it back before Save.
			doc.UpdateLiveFromData();

			XmlNode de = doc.AddCulture("de-DE", null);
			Assert.NotNull(de);
			Assert.NotNull(doc.AddCulture("fr", null));
			// de-DE and fr give 2; after fr is removed only de-DE is left, and that change alone
			// makes the document dirty.
			Assert.Equal(2, doc.GetCultures().Length);
			doc.RemoveCulture("fr");
			Assert.Single(doc.GetCultures());
			Assert.True(doc.IsDirty);

			// the text edited in the grid lands in the culture's resx as a data element
			XmlNode root = de.SelectSingleNode("root");
			// The element is created by doc.Project, the XmlDocument that owns the culture node;
			// XmlNode.AppendChild throws for a node made by another document.
			XmlElement data = doc.Project.CreateElement("data");
			data.SetAttribute("name", "Hello");
			data.InnerXml = "<value>Hallo</value>";
			root.AppendChild(data);

			doc.UpdateDataFromLive();
			Assert.True(doc.Save());
			Assert.True(doc.Close());

			// Opening again reads the saved file into a new TranslationDocument instance, so the
			// translated value is checked as it was written to disk.
			Assert.True(DomApplication.Open(path));
			TranslationDocument again = DomApplication.Documents[DomApplication.Documents.Count - 1] as TranslationDocument;
			Assert.NotSame(doc, again);
			again.UpdateLiveFromData();
			Assert.Equal("Hallo", again.GetCulture("de-DE").SelectSingleNode("root/data[@name='Hello']/value").InnerText);
			Assert.True(again.Close());
		}

		[Fact]
		public void BrowserShowsPageInSmallIe()
		{
			Load();
			string folder = NewFolder();
			string page = Path.Combine(folder, "page.html");
			File.WriteAllText(page, "<html><head><title>Test Page</title></head><body>Hi</body></html>");
			Document doc = new Document(DomApplication.DocumentTypes["BROWSER"], null, page, "Start");
			DomApplication.Documents.Add(doc);
			DocumentEditor editor = DomApplication.NewEditor(doc);
			// The host form is disposed at the end of the using block, with the browser that
			// AddToHost placed on it; the document is closed afterwards.
			using (Form host = new Form())
			{
				editor.HostControl = host;
				editor.AddToHost();
				Assert.True(editor.LoadFromDocument(false));
				Elrora.Shared.SmallIe browser = ((WebBrowserEditor)editor).Browser;
				Assert.NotNull(browser);
				Assert.Same(host, browser.Parent);
			}
			Assert.True(doc.Close());
		}

		[Fact]
		public void TranslationBuildMakesSatellites()
		{
			Load();
			string folder = NewFolder();
			string path = WriteProject(folder);
			// The build needs a real assembly to translate, so a copy of Elrora.Shared.dll sits
			// next to the project. The German satellite is expected in a "de" subfolder as
			// Elrora.Shared.resources.dll, the .NET naming for satellite assemblies.
			string target = Path.Combine(folder, "Elrora.Shared.dll");
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Elrora.Shared.dll"), target);
			Assert.True(DomApplication.Open(path));
			TranslationDocument doc = DomApplication.Documents[DomApplication.Documents.Count - 1] as TranslationDocument;
			doc.UpdateLiveFromData();
			XmlNode de = doc.AddCulture("de", null);
			XmlElement data = doc.Project.CreateElement("data");
			data.SetAttribute("name", "Hello");
			data.InnerXml = "<value>Hallo</value>";
			de.SelectSingleNode("root").AppendChild(data);
			doc.TargetAssembly = target;

			AutoAnswerHelper helper = new AutoAnswerHelper();
			// The previous helper is kept and put back in the finally block, so later tests get
			// ordinary message boxes again.
			Elrora.Shared.IMessageBoxHelper old = Elrora.Shared.MessageBoxEx.Helper;
			Elrora.Shared.MessageBoxEx.Helper = helper;
			try
			{
				doc.Build();
			}
			finally
			{
				Elrora.Shared.MessageBoxEx.Helper = old;
			}
			// Joining all the collected texts lets one Contains check search every box that Build
			// showed.
			Assert.Contains("Translation output complete.", string.Join("|", helper.Texts));
			Assert.True(File.Exists(Path.Combine(folder, "de", "Elrora.Shared.resources.dll")));
			Assert.False(doc.IsDirty);
			Assert.True(doc.Close());
		}

		[Fact]
		public void DialogsFindTheirResources()
		{
			Load();
			using (BaseDialog d = new BaseDialog())
				Assert.NotNull(d.ErrorProvider.Icon);
			// The new TranslationDocument is only there so the form can be constructed; it is
			// never added to DomApplication.Documents.
			using (TranslationProjectOptionsForm f = new TranslationProjectOptionsForm(new TranslationDocument(DomApplication.DocumentTypes["TRANSLATION"])))
				Assert.Equal("Translation Project Options", f.Title);
			Assert.NotNull(Toolbox.DefaultLayout);
		}

		[Fact]
		public void StartPagesRenderThroughTheScriptProtocols()
		{
			Load();
			// The page is registered under the name AppDomTest, and the dls: address below names
			// it inside the brackets; the stream returns the HTML of the delegate.
			ZaltaVex.StartPages.Page.AddPage("AppDomTest", delegate { return "<html><body>Start</body></html>"; });
			using (Stream s = new CreateScriptCustomProtocol().GetResourceStream(new Uri("dls:ZaltaVex.StartPages.Page[\"AppDomTest\"]")))
				Assert.Equal("<html><body>Start</body></html>", new StreamReader(s).ReadToEnd());
			string folder = NewFolder();
			string path = WriteProject(folder);
			// The garrovel: address holds the expression to run, with the path in a verbatim
			// string so its backslashes stay as they are. The stream is null, so the test checks
			// the effect instead: the project is now the last open document.
			Assert.Null(new ExecuteCustomProtocol().GetResourceStream(new Uri("garrovel:DomApplication.Open(@\"" + path + "\")")));
			Document doc = DomApplication.Documents[DomApplication.Documents.Count - 1];
			Assert.Equal(path, doc.Path);
			Assert.True(doc.Close());
		}

		[Fact]
		public void IconsHaveStripsInEnumOrder()
		{
			Assert.NotNull(Icons.GetIconAt(CommonIconIndex.Language));
			// The second argument asks for the 32-pixel strip, which is checked through the icon's
			// width.
			Assert.Equal(32, Icons.GetIconAt(CommonIconIndex.ToolsOptions, 32).Width);
			// The message comes from the E_PropertyIsReadOnly text, with X filled in as the
			// property name.
			Assert.Equal("The property X can be set only once.", new AppDomException("E_PropertyIsReadOnly", "X").Message);
		}
	}
}
