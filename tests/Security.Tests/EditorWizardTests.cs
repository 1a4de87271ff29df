/*
 * Exercises the licence editor's forms and wizards in-process: each test creates a form, fills its
 * controls by name or through private fields read by reflection, and pumps Windows messages until
 * background work settles. Each instance works under the folder from ProgramTests.NewFolder, with
 * the key folder pointed there and MessageBoxEx routed through an AutoAnswerHelper. The Protect
 * Project tests build a project with MakeProject, walk ProjectWizard through StartProjectWizard,
 * and check either the rewritten project or its rollback. Other tests compile generated sources
 * with CSharpCodeProvider and save and reload a LicenseFile to check that themes and resources
 * survive.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Elrora.Shared.Wizards;
using ZaltaVex.AppDom.v3;
using ZaltaVex.Licensing.EldeVan.v3;
using ZaltaVex.Licensing.v3;
using Xunit;

namespace Security.Tests
{
	/// <summary>The licence editor's wizards, network monitor, themes, resources and templates, driven behind the product's own licence check.</summary>
	public class EditorWizardTests : IDisposable
	{
		/// <summary>
		/// Keys, projects, generated outputs and saved licence files from these tests all go under
		/// this folder.
		/// </summary>
		readonly string _folder = ProgramTests.NewFolder();
		/// <summary>
		/// The constructor installs this as MessageBoxEx.Helper, so boxes raised by the code under
		/// test go through it instead of the helper that was in place.
		/// </summary>
		readonly AutoAnswerHelper _answers = new AutoAnswerHelper();
		/// <summary>
		/// Field initialisers run before the constructor body, so this holds the helper in place
		/// before the swap, and Dispose can put it back.
		/// </summary>
		readonly Elrora.Shared.IMessageBoxHelper _oldHelper = Elrora.Shared.MessageBoxEx.Helper;

		public EditorWizardTests()
		{
			// This is set before KeyFolder, so the key folder change is made with persistence off.
			// Dispose sets it back to true, not to whatever value it had before.
			Settings.PersistChanges = false;
			// CreateDirectory returns the DirectoryInfo, so the folder exists before any wizard
			// writes keys into it, and KeyFolder gets its full path.
			Settings.EldeVan.KeyFolder = Directory.CreateDirectory(Path.Combine(_folder, "keys")).FullName;
			Elrora.Shared.MessageBoxEx.Helper = _answers;
		}

		public void Dispose()
		{
			Elrora.Shared.MessageBoxEx.Helper = _oldHelper;
			Settings.PersistChanges = true;
		}

		/// <summary>
		/// Runs the message loop in 20 ms steps until done returns true or 30 seconds pass. A
		/// timeout does not fail here, so callers assert on the state afterwards.
		/// </summary>
		static void Pump(Func<bool> done)
		{
			DateTime end = DateTime.Now.AddSeconds(30);
			while (!done() && DateTime.Now < end)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(20);
			}
		}

		/// <summary>
		/// Find with searchAllChildren true reaches nested controls. Single throws when no control
		/// or more than one control has the name, so a renamed or duplicated control fails the test
		/// at this call.
		/// </summary>
		static T Named<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true).Single();
		}

		/// <summary>
		/// Writes a minimal MSBuild C# project with a single Compile item and its Program.cs into
		/// an App subfolder. The wizard later writes the generated keys class beside it and adds
		/// that class to the project.
		/// </summary>
		string MakeProject()
		{
			string project = Path.Combine(_folder, "App", "App.csproj");
			Directory.CreateDirectory(Path.GetDirectoryName(project));
			File.WriteAllText(project, "<Project ToolsVersion=\"4.0\" xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\">\r\n"
				+ "  <PropertyGroup><AssemblyName>App</AssemblyName><OutputType>WinExe</OutputType></PropertyGroup>\r\n"
				+ "  <ItemGroup><Compile Include=\"Program.cs\" /></ItemGroup>\r\n</Project>\r\n");
			File.WriteAllText(Path.Combine(_folder, "App", "Program.cs"), "class Program { static void Main() {} }");
			return project;
		}

		/// <summary>Walks the Protect Project wizard to its Work step with new keys named <paramref name="keys"/>.</summary>
		ProjectWizard StartProjectWizard(string project, string keys, Action<WizardStep> afterSelectProject)
		{
			// Each MoveNext is followed by a check of the shown step's key, so a change in step
			// order fails at the step where it diverges. The order is Welcome, SelectKeys,
			// SelectProject, Confirm, then Work.
			ProjectWizard wizard = new ProjectWizard();
			wizard.Show();
			// DoEvents lets the shown form create its handles and display its first step before
			// Shown reads it.
			Application.DoEvents();
			Assert.Equal("Welcome", WizardTests.Shown(wizard).Key);
			wizard.MoveNext();
			Assert.Equal("SelectKeys", WizardTests.Shown(wizard).Key);
			Named<TextBox>(wizard, "_newKeysNameText").Text = keys;
			wizard.MoveNext();
			Assert.Equal("SelectProject", WizardTests.Shown(wizard).Key);
			((SelectProjectStep)wizard.Steps["SelectProject"]).ProjectPath = project;
			wizard.MoveNext();
			// The callback runs after SelectProject has been left and before Confirm is checked. A
			// test can use it to add stages to that step's group before the work starts; the
			// rollback test adds a failing task this way.
			if (afterSelectProject != null)
				afterSelectProject(wizard.Steps["SelectProject"]);
			Assert.Equal("Confirm", WizardTests.Shown(wizard).Key);
			wizard.MoveNext();
			// The Work step runs while messages are pumped. Pump returns once the shown step is no
			// longer Work, or after 30 s, so the caller sees the step reached: AddCode after
			// success, Incomplete after a failure.
			Pump(delegate { return WizardTests.Shown(wizard).Key != "Work"; });
			return wizard;
		}

		[Fact]
		public void ProjectWizardCreatesKeysAndAddsThemToTheProject()
		{
			string project = MakeProject();
			using (ProjectWizard wizard = StartProjectWizard(project, "Product", null))
			{
				// After successful work, the wizard shows the code to add, and that code refers to
				// the generated ZaltaVexKeys class.
				Assert.Equal("AddCode", WizardTests.Shown(wizard).Key);
				Assert.Contains("ZaltaVexKeys.PublicKey", Named<TextBox>(wizard, "_code").Text);
				wizard.MoveNext();
				Assert.Equal("Finish", WizardTests.Shown(wizard).Key);
				wizard.MoveNext();
				Assert.Equal(DialogResult.OK, wizard.DialogResult);
			}
			// The key file takes the name typed into the SelectKeys step plus .lsk, in the key
			// folder set by the constructor.
			Assert.True(File.Exists(Path.Combine(Settings.EldeVan.KeyFolder, "Product.lsk")));
			string keysCode = File.ReadAllText(Path.Combine(_folder, "App", "ZaltaVexKeys.cs"));
			Assert.Contains("PublicKey", keysCode);
			string written = File.ReadAllText(project);
			Assert.Contains("<Compile Include=\"ZaltaVexKeys.cs\" />", written);
			Assert.Contains("<Reference Include=\"ZaltaVex.Licensing.v3\">", written);
			// An absent HintPath makes Match give an empty string, and File.Exists on it is false.
			// Backslashes become '/' so the check also works where '/' is the path separator.
			string hint = System.Text.RegularExpressions.Regex.Match(written, "<HintPath>(.*)</HintPath>").Groups[1].Value;
			Assert.True(File.Exists(hint.Replace('\\', '/')), hint);
		}

		[Fact]
		public void ProjectWizardRollsBackAnOldVisualBasicProjectWhenTheWorkFails()
		{
			// The project is in the older VisualStudioProject XML format with a .vbproj extension,
			// so the wizard treats it as Visual Basic. The rollback must restore its exact text.
			string project = Path.Combine(_folder, "Old", "Old.vbproj");
			Directory.CreateDirectory(Path.GetDirectoryName(project));
			string original = "<VisualStudioProject><VisualBasic SchemaVersion=\"2.0\"><Build><Settings AssemblyName=\"Old\" /><References /></Build>"
				+ "<Files><Include><File RelPath=\"Module1.vb\" BuildAction=\"Compile\" /></Include></Files></VisualBasic></VisualStudioProject>";
			File.WriteAllText(project, original);
			// A task after AddToProjectTask that fails (a database command without a connection) makes the work roll back.
			using (ProjectWizard wizard = StartProjectWizard(project, "OldProduct", delegate(WizardStep step)
				{
					// The stage and the task are both keyed "fail"; the assertions below only need
					// the work to fail after the project has been changed.
					step.Group.Stages.Add("fail", "Fail").Tasks.Add("fail", new ExecuteDatabaseCommandTask("", null, "fails"));
				}))
			{
				// A failed work run leaves the wizard on Incomplete instead of AddCode.
				Assert.Equal("Incomplete", WizardTests.Shown(wizard).Key);
			}
			// Rollback restores the project text exactly and leaves no generated Visual Basic keys
			// file behind.
			Assert.Equal(original, File.ReadAllText(project));
			Assert.False(File.Exists(Path.Combine(_folder, "Old", "ZaltaVexKeys.vb")));
		}

		/// <summary>Compiles C# source with the given libraries and returns the errors, if any.</summary>
		static string Compile(string source, params string[] references)
		{
			// The provider and the compiler results are only used for their error list.
			using (Microsoft.CSharp.CSharpCodeProvider provider = new Microsoft.CSharp.CSharpCodeProvider())
			{
				// References can be framework assembly names or full paths; the network monitor
				// test passes a path from Assembly.Location.
				System.CodeDom.Compiler.CompilerParameters options = new System.CodeDom.Compiler.CompilerParameters(references);
				// The assembly is built in memory and never written to the test folder.
				options.GenerateInMemory = true;
				System.CodeDom.Compiler.CompilerResults results = provider.CompileAssemblyFromSource(options, source);
				// Warnings are dropped, so an empty string means the source compiled. Tests assert
				// equality with "" so that any errors appear in the failure message.
				return string.Join("\n", results.Errors.Cast<System.CodeDom.Compiler.CompilerError>().Where(e => !e.IsWarning).Select(e => e.ToString()));
			}
		}

		[Fact]
		public void ServerWizardStepsQueueTheKeysFolderAndTheWebServiceTemplateCompiles()
		{
			// The Bin folder is created, and web becomes its parent: a web application folder with
			// Web.config and Bin.
			string web = Directory.CreateDirectory(Path.Combine(_folder, "web", "Bin")).Parent.FullName;
			File.WriteAllText(Path.Combine(web, "Web.config"), "<configuration />");
			// A key file with known content lets the end of the test confirm that FoldersStep's
			// queued copy ran.
			File.WriteAllText(Path.Combine(Settings.EldeVan.KeyFolder, "Product.lsk"), "keys");
			using (Wizard wizard = new Wizard())
			{
				// Each step is added with its key and the key of the step after it; from Folders
				// on, the step before it is also given. Confirm leads to FINISHED.
				wizard.Steps.Add("SelectSetup", new SelectApplicationStep(), "Folders");
				wizard.Steps.Add("Folders", new FoldersStep(), "WebOptions", "SelectSetup");
				wizard.Steps.Add("WebOptions", new WebOptionsStep(), "Confirm", "Folders");
				wizard.Steps.Add("Confirm", new ConfirmStep(), "FINISHED");
				wizard.Show();
				Application.DoEvents();
				Named<TextBox>(wizard, "_file").Text = Path.Combine(web, "Web.config");
				wizard.MoveNext();
				// stored as "CONFIGFILE", read by the web options step's browse button as "ConfigFile"
				Assert.Equal(Path.Combine(web, "Web.config"), wizard.WizardData.SharedData["ConfigFile"]);
				// The keys folder is relative; the final check finds the key file under web\Keys,
				// so it resolves against the web folder.
				Named<TextBox>(wizard, "_keysFolder").Text = "Keys";
				wizard.MoveNext();
				Assert.Equal("WebOptions", WizardTests.Shown(wizard).Key);
				// The service path the step offers sits beside the chosen Web.config, named
				// LicenseServer.asmx.
				Assert.Equal(Path.Combine(web, "LicenseServer.asmx"), Named<Control>(wizard, "_licensePath").Text);
				// ASP.NET 2.0, C#, a connection string with no reachable data source, and table
				// creation switched off.
				Named<Control>(wizard, "_aspVersionSelect").Text = "2.0";
				Named<RadioButton>(wizard, "_licenseLanguageCS").Checked = true;
				Named<Control>(wizard, "_connectionString").Text = "Provider=SQLOLEDB;Data Source=(none)";
				Named<CheckBox>(wizard, "_licenseCreateTable").Checked = false;
				// The edition gate of the web options refuses: the product has no licence of its own.
				Assert.Throws<ZaltaVex.Licensing.Management.v3.SecureLicenseException>(() => wizard.MoveNext());
				// The refused MoveNext leaves the wizard on WebOptions, with its queued stages
				// still in place.
				Assert.Equal("WebOptions", WizardTests.Shown(wizard).Key);

				// Behind the gate: the queued folder work runs, and the template is written as the step fills it.
				string template = Elrora.Shared.ResourceUtility.GetEmbeddedText("Wizards.ServerWizard.LicenseServer.asmx.cs", typeof(ServerWizard));
				// the placeholders the step fills, and the commands and fields the editor and the runtime send
				foreach (string language in new[] { "cs", "vb" })
					foreach (string part in new[] { "{SERIALNUMBER}", "{KEYFOLDER}", "{CONNECTIONSTRING}", "{TABLEPREFIX}", "\"EXTEND\"", "\"DEACTIVATE\"", "\"MachineProfile\"" })
						Assert.Contains(part, Elrora.Shared.ResourceUtility.GetEmbeddedText("Wizards.ServerWizard.LicenseServer.asmx." + language, typeof(ServerWizard)));
				// The serial number is put in as a quoted C# string literal, because its
				// placeholder stands where an expression goes; the other three values are spliced
				// in as raw text.
				string service = template.Replace("{SERIALNUMBER}", "\"S-1\"").Replace("{KEYFOLDER}", "Keys").Replace("{CONNECTIONSTRING}", "Provider=SQLOLEDB").Replace("{TABLEPREFIX}", "ZV_");
				// The write is added as its own stage of the WebOptions group, so it runs together
				// with the folder work FoldersStep queued when the shared data executes.
				wizard.Steps["WebOptions"].Group.Stages.Add("configure", "Create License Server").Tasks.Add("createlicenseservice", new WriteToFileTask(Path.Combine(web, "LicenseServer.asmx"), service, false));
				using (WorkStep work = new WorkStep())
					Assert.True(wizard.WizardData.Execute(work));
			}
			// This is checked after the wizard is disposed: the key file was copied, content
			// unchanged, into web\Keys.
			Assert.Equal("keys", File.ReadAllText(Path.Combine(web, "Keys", "Product.lsk")));
			string written = File.ReadAllText(Path.Combine(web, "LicenseServer.asmx"));
			// The WebService directive on the first line is not C#, so Compile gets the text from
			// the first newline on. The references are the framework assemblies the service code
			// uses.
			Assert.StartsWith("<%@ WebService Language=\"C#\" Class=\"LicenseServer\" %>", written);
			Assert.Equal("", Compile(written.Substring(written.IndexOf('\n')), "System.dll", "System.Data.dll", "System.Xml.dll", "System.Web.dll", "System.Web.Services.dll"));
		}

		[Fact]
		public void NewKeysGoToTheDefaultKeyFolderOnFirstUse()
		{
			// a new user: no key folder set: the settings give the default
			Settings.EldeVan.KeyFolder = null;
			// The default key folder is outside the test folder, so a GUID in the name keeps the
			// file apart from other keys there.
			string name = "First" + Guid.NewGuid().ToString("N");
			using (NewKeysForm form = new NewKeysForm())
			{
				form.Show();
				Named<TextBox>(form, "_name").Text = name;
				Named<Button>(form, "_ok").PerformClick();
				Assert.Equal(DialogResult.OK, form.DialogResult);
			}
			// KeyFolder is read again after OK and gives the default folder the form wrote to.
			string file = Path.Combine(Settings.EldeVan.KeyFolder, name + ".lsk");
			Assert.True(File.Exists(file), file);
			// The default folder is not cleaned up with the test folder, so the file is removed
			// here.
			File.Delete(file);
		}

		[Fact]
		public void CreateNetworkMonitorWritesTheMonitorProjectInCSharpAndVisualBasic()
		{
			// The port set on the FloatingLimit must appear in the generated source.
			LicenseDocument document = new LicenseDocument(new DocumentType("LICENSE", "License File", "Licensing", ".lic"));
			FloatingLimit limit = new FloatingLimit();
			limit.Port = 8123;
			// The same inputs run through the form twice, first for C# and then for Visual Basic,
			// into separate output folders.
			foreach (bool vb in new[] { false, true })
			{
				string output = Path.Combine(_folder, vb ? "vb" : "cs");
				using (CreateNetworkMonitorForm form = new CreateNetworkMonitorForm(document, limit))
				{
					form.Show();
					form.OutputFolder = output;
					form.TheProductName = "Acme Writer";
					// The C# source made from these values must still compile below, and the
					// company name contains double quotes.
					form.TheCompanyName = "Acme \"Tools\"";
					form.Email = "sales@example.com";
					form.ServerAddressList = "http://127.0.0.1:8101/";
					form.ProjectIsVb = vb;
					Named<Button>(form, "_ok").PerformClick();
					Assert.Equal(DialogResult.OK, form.DialogResult);
				}
				string source = File.ReadAllText(Path.Combine(output, vb ? "Program.vb" : "Program.cs"));
				// The project name is the product name without its space, followed by
				// NetworkMonitor.
				Assert.Contains("AcmeWriterNetworkMonitor", source);
				Assert.Contains("8123", source);
				Assert.Contains("http://127.0.0.1:8101/", source);
				Assert.True(File.Exists(Path.Combine(output, vb ? "AcmeWriterNetworkMonitor.vbproj" : "AcmeWriterNetworkMonitor.csproj")));
				// Only the C# output is compiled, against System.dll and the assembly that defines
				// FloatingLimit.
				if (!vb)
					Assert.Equal("", Compile(source, "System.dll", typeof(FloatingLimit).Assembly.Location));
			}
		}

		/// <summary>
		/// GetField with NonPublic and Instance only finds fields declared on the runtime type
		/// itself. A missing or renamed field gives null, and GetValue then fails with
		/// NullReferenceException.
		/// </summary>
		static object Field(object o, string name)
		{
			return o.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(o);
		}

		[Fact]
		public void ThemeEditorChangesColoursAndImagesShowsThemAndSavesThemWithTheFile()
		{
			// The 40x20 image's width identifies it later in the preview and after reload.
			string logo = Path.Combine(_folder, "logo.png");
			using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(40, 20))
				bitmap.Save(logo, System.Drawing.Imaging.ImageFormat.Png);
			LicenseFile file = new LicenseFile();
			using (ThemeEditorForm form = new ThemeEditorForm(file))
			{
				form.Show();
				Application.DoEvents();
				((Infragistics.Win.UltraWinEditors.UltraColorPicker)Field(form, "_themeBaseColorSelect")).Color = System.Drawing.Color.DarkRed;
				Application.DoEvents();
				Assert.Equal(System.Drawing.Color.DarkRed, file.SuperFormTheme.Colors["Base"]);
				TabControl tabs = (TabControl)Field(form, "_themeTabs");
				// Selecting the summary page is followed by a check that the preview's background
				// follows the base colour.
				tabs.SelectedTab = (TabPage)Field(form, "_summaryPage");
				PictureBox preview = (PictureBox)Field(form, "_themePreviewPicture");
				Assert.Equal(System.Drawing.Color.DarkRed, preview.BackColor);

				// as the editor's image picker keeps a picked image: a resource of the file, by its licres address
				file.Resources.Add("AutoFooterLogo", File.ReadAllBytes(logo));
				file.SuperFormTheme.Images.AddExternalImage("FooterLogo", "licres://licensefile/AutoFooterLogo");
				// On the images page the preview shows the resolved image; the width of 40 shows
				// it is the logo.
				tabs.SelectedTab = (TabPage)Field(form, "_themeImagesPage");
				Application.DoEvents();
				Assert.NotNull(preview.Image);
				Assert.Equal(40, preview.Image.Width);

				// The preview form shows the theme on the runtime's SuperForm with a PreviewPanel.
				form.GetType().GetMethod("_themePreviewForm_Click", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
				SuperForm superForm = (SuperForm)Field(form, "_previewForm");
				// The preview uses the file's theme object itself, not a copy.
				Assert.Same(file.SuperFormTheme, superForm.Theme);
				Assert.NotEmpty(FindAll<PreviewPanel>(superForm));
				superForm.Close();
			}
			string path = Path.Combine(_folder, "theme.lic");
			file.Save(path, false, LicenseSaveType.Normal);
			LicenseFile loaded = new LicenseFile();
			loaded.Load(path);
			// Color equality also compares whether a colour is a named known colour, and a
			// reloaded colour need not be one, so ARGB values are compared.
			Assert.Equal(System.Drawing.Color.DarkRed.ToArgb(), loaded.SuperFormTheme.Colors["Base"].ToArgb());
			// The theme keeps the image's licres address, and on load it resolves that address
			// back to the 40-pixel bitmap in the file's resources.
			Assert.Equal("licres://licensefile/AutoFooterLogo", loaded.SuperFormTheme.Images.GetValueUrl("FooterLogo"));
			Assert.Equal(40, loaded.SuperFormTheme.Images["FooterLogo"].Width);
		}

		[Fact]
		public void ResourceListAndAddressEditorsListWhatTheyAreGiven()
		{
			SecureLicense license = new SecureLicense();
			// Adding the licence to a LicenseFile sets license.LicenseFile, which the address
			// editor is given.
			new LicenseFile().Licenses.Add(license);
			license.Resources.Add("Hello", System.Text.Encoding.UTF8.GetBytes("Hello"));
			license.Resources.Add("World", System.Text.Encoding.UTF8.GetBytes("World"));
			// The list is '|'-separated with allowed schemes http and https, and GetList must give
			// it back unchanged and in order.
			using (UriCollectionEditor editor = new UriCollectionEditor(license.LicenseFile, "http://127.0.0.1:8101/a|https://127.0.0.1:8443/b", new[] { "http", "https" }))
				Assert.Equal("http://127.0.0.1:8101/a|https://127.0.0.1:8443/b", editor.GetList());
			using (ResourceListEditorForm list = new ResourceListEditorForm(license.Resources, license))
			{
				list.Show();
				Application.DoEvents();
				// The list form holds one entry for each of the two resources given.
				Assert.Equal(2, ((System.Collections.IList)Field(list, "_resourcesCollection")).Count);
			}
		}

		/// <summary>
		/// Opens the resource editor on an existing resource, or on null for a new one, and selects
		/// the page named by a private field. It then lets fill set that page's controls, clicks OK
		/// and returns form.LicenseResource.
		/// </summary>
		LicenseResource EditResource(LicenseFile file, LicenseResource resource, string page, Action<ResourceEditorForm> fill)
		{
			using (ResourceEditorForm form = new ResourceEditorForm(file, resource))
			{
				form.Show();
				TabControl tabs = (TabControl)Field(form, "_tabs");
				tabs.SelectedTab = (TabPage)Field(form, page);
				fill(form);
				((Button)Field(form, "_ok")).PerformClick();
				Assert.Equal(DialogResult.OK, form.DialogResult);
				return form.LicenseResource;
			}
		}

		[Fact]
		public void ResourcesOfTextImagesFilesAndAddressesArePreviewedSavedAndReloaded()
		{
			string logo = Path.Combine(_folder, "logo.png");
			using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(40, 20))
				bitmap.Save(logo, System.Drawing.Imaging.ImageFormat.Png);
			string notes = Path.Combine(_folder, "notes.txt");
			File.WriteAllText(notes, "some notes");
			LicenseFile file = new LicenseFile();
			SecureLicense license = new SecureLicense();
			file.Licenses.Add(license);

			LicenseResource text = new LicenseResource();
			text.Name = "Hello";
			// The text resource keeps the name set on it; resources created from null take their
			// names from what they were made from.
			license.Resources.Add(EditResource(file, text, "_textPage", f => ((TextBox)Field(f, "_text")).Text = "Hello world"));
			license.Resources.Add(EditResource(file, null, "_imagePage", f => ((PictureBox)Field(f, "_imagePreview")).Load(logo)));
			file.Resources.Add(EditResource(file, null, "_filePage", delegate(ResourceEditorForm f)
			{
				((RadioButton)Field(f, "_localFileOption")).Checked = true;
				((Control)Field(f, "_localFileText")).Text = notes;
			}));
			file.Resources.Add(EditResource(file, null, "_filePage", delegate(ResourceEditorForm f)
			{
				((RadioButton)Field(f, "_remoteFileOption")).Checked = true;
				((Control)Field(f, "_remoteFileText")).Text = "http://127.0.0.1:9/terms.html";
			}));
			Assert.Equal(new[] { "Hello", "logo.png" }, license.Resources.Cast<LicenseResource>().Select(r => r.Name));
			Assert.Equal(new[] { "notes.txt", "terms.html" }, file.Resources.Cast<LicenseResource>().Select(r => r.Name));

			// licres: addresses resolve in the licence being previewed: an image shows as a picture, text in the browser.
			using (ResourcePreviewForm preview = new ResourcePreviewForm(license, "licres://license/logo.png"))
				Assert.Equal(40, ((PictureBox)Field(preview, "_imagePreview")).Image.Width);
			// A text resource is shown in the browser control, not the picture box.
			using (ResourcePreviewForm preview = new ResourcePreviewForm(license, "licres://license/Hello"))
			{
				preview.Show();
				Assert.True(((Control)Field(preview, "_previewBrowser")).Visible);
				// the loading page's script sends the view on to the resource
				Control page = ((Control)Field(preview, "_previewBrowser")).Controls[0].Controls[0];
				// The text is polled for up to 20 s because the browser loads the page
				// asynchronously.
				for (DateTime end = DateTime.Now.AddSeconds(20); page.Text != "Hello world" && DateTime.Now < end; System.Threading.Thread.Sleep(20))
					Application.DoEvents();
				Assert.Equal("Hello world", page.Text);
				// The text is drawn in the system window text colour.
				Assert.Equal(System.Drawing.SystemColors.WindowText, page.ForeColor);
			}

			string path = Path.Combine(_folder, "resources.lic");
			file.Save(path, false, LicenseSaveType.Normal);
			LicenseFile loaded = new LicenseFile();
			loaded.Load(path);
			Assert.Equal("Hello world", loaded.Licenses[0].Resources["Hello"].Text);
			// The test only checks that the reloaded image has data, matching the non-empty source
			// PNG.
			Assert.Equal(File.ReadAllBytes(logo).Length > 0, loaded.Licenses[0].Resources["logo.png"].Data.Length > 0);
			// The local file's bytes were stored in the licence file and decode as UTF-8 to the
			// original text.
			Assert.Equal("some notes", System.Text.Encoding.UTF8.GetString(loaded.Resources["notes.txt"].Data));
			// The remote file resource comes back with its address.
			Assert.Equal("http://127.0.0.1:9/terms.html", loaded.Resources["terms.html"].Address);
		}

		[Fact]
		public void HtmlLimitTemplateIsEditedWithItsVariablesAndTheEditionNoticeIsRefused()
		{
			SecureLicense license = new SecureLicense();
			license.SerialNumber = "S-100";
			license.Username = "Ann <Admin>";
			HtmlBrandedLimit limit = new HtmlBrandedLimit();
			// MakeTemplateVariables returns one value per TemplateVariables name, in the same
			// order, so each value is found through the index of its name.
			string[] values = limit.MakeTemplateVariables(SecureLicenseContext.CreateResolveContext(license), "http://127.0.0.1/", true);
			Assert.Equal(HtmlBrandedLimit.TemplateVariables.Length, values.Length);
			Assert.Equal("S-100", values[Array.IndexOf(HtmlBrandedLimit.TemplateVariables, "SerialNumber")]);
			// The username is HTML-encoded: the angle brackets come back as entities.
			Assert.Equal("Ann &lt;Admin&gt;", values[Array.IndexOf(HtmlBrandedLimit.TemplateVariables, "Username")]);

			// ResolveContext is static, so it is saved here and restored in finally to keep this
			// licence out of other tests.
			SecureLicenseContext old = SecureLicenseContext.ResolveContext;
			SecureLicenseContext.ResolveContext = SecureLicenseContext.CreateResolveContext(license);
			string preview = null;
			// A Forms timer ticks on this thread inside the modal template dialog's message loop,
			// and that is how the test reaches the dialog while Template_Click is blocked.
			Timer timer = new Timer();
			timer.Interval = 200;
			timer.Tick += delegate
			{
				TemplateEditor dialog = Application.OpenForms.OfType<TemplateEditor>().FirstOrDefault();
				// Until the dialog is open, each tick does nothing; once it is found, the timer
				// stops so the handler acts only once.
				if (dialog == null)
					return;
				timer.Stop();
				// The preview is read before the template is changed, so it shows the original
				// text with its variables filled in.
				dialog.UpdatePreview();
				preview = ((Control)Field(dialog, "_preview")).Text;
				dialog.Template = "<i>{Username}</i>";
				((Button)Field(dialog, "_ok")).PerformClick();
			};
			try
			{
				using (HtmlLimitEditor editor = new HtmlLimitEditor(null))
				{
					editor.Limit = limit;
					Infragistics.Win.UltraWinEditors.UltraTextEditor text = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
					text.Text = "<b>{SerialNumber}</b> for {Username}";
					timer.Start();
					// The handler gets the text editor as its sender, reads the template from it
					// and, after OK, writes the edited template back into it.
					editor.GetType().GetMethod("Template_Click", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(editor, new object[] { text, null });
					// The preview used the context set above: the serial number in bold and the
					// encoded username.
					Assert.Equal("<b>S-100</b> for Ann &lt;Admin&gt;", preview);
					Assert.Equal("<i>{Username}</i>", text.Text);
				}
			}
			finally
			{
				timer.Dispose();
				SecureLicenseContext.ResolveContext = old;
			}
			// The edition notice names the licence it upgrades, and the product has none: its check refuses.
			Assert.Throws<ZaltaVex.Licensing.Management.v3.SecureLicenseException>(() => new EditionNoticeForm("You are not currently licensed to create a license server."));
		}

		/// <summary>
		/// Searches depth-first and yields each matching control before its descendants. Evaluation
		/// is lazy, so the tree is walked only while the result is enumerated.
		/// </summary>
		static System.Collections.Generic.IEnumerable<T> FindAll<T>(Control parent) where T : Control
		{
			foreach (Control child in parent.Controls)
			{
				if (child is T)
					yield return (T)child;
				foreach (T t in FindAll<T>(child))
					yield return t;
			}
		}
	}
}
