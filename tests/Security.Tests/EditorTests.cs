/*
 * Drives the licence file editors and their dialogs through Windows Forms against the shared
 * DomApplication. EditorHarness.Load registers the LICENSE document type, option pages, command
 * menus and the Saving and Opening handlers once, and then resets the settings on every call. Each
 * test then builds a document shown in an editor on a visible form. Private handlers and controls
 * are reached by reflection through Click, Invoke and Field, and Pump runs the message loop before
 * each check. EditorTests.Dispose closes the licence documents a test leaves open. The two classes
 * at the end serve as a custom limit and a custom code algorithm from this test assembly.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZaltaVex.AppDom.v3;
using ZaltaVex.Licensing.v3;
using ZaltaVex.Licensing.EldeVan.v3;

namespace Security.Tests
{
	/// <summary>
	/// What LicenseComponent.Initialize creates after the product's own licence check (which refuses
	/// here): the options, the LICENSE document type, the commands the editors look up, the Opening
	/// and Saving handlers; and a folder of keys for signing.
	/// </summary>
	static class EditorHarness
	{
		/// <summary>
		/// Created by the first Load and kept for the process, so the registrations and handlers
		/// below are made once and all bound to this one instance.
		/// </summary>
		public static LicenseComponent Component;
		/// <summary>
		/// Made on the first Load and then reused; the key files that tests create here are found
		/// by the licences through KeyName, for example Masks.lsk for KeyName "Masks".
		/// </summary>
		public static string KeyFolder;

		/// <summary>
		/// Every test calls this first. The settings lines run on each call, while everything after
		/// the Component check runs only while Component is still null.
		/// </summary>
		public static void Load()
		{
			// other test classes set their own key folder: this one is set again for each test
			Settings.PersistChanges = false;
			if (KeyFolder == null)
				KeyFolder = ProgramTests.NewFolder();
			Settings.EldeVan.KeyFolder = KeyFolder;
			// When no writable settings source exists, one XML file in a fresh folder is added at
			// user isolation, so later writes have a target; the Any check keeps repeat calls from
			// adding a second one.
			if (!Elrora.Shared.SettingsManager.Application.Sources.Cast<Elrora.Shared.SettingsBase>().Any(x => !x.IsReadOnly))
				Elrora.Shared.SettingsManager.Application.Sources.Add(new Elrora.Shared.XmlSettings { Source = Path.Combine(ProgramTests.NewFolder(), "editor.settings"), Isolation = Elrora.Shared.SettingIsolation.User });
			if (Component != null)
				return;
			// An existing instance is used when there is one, else a new one is made.
			Component = LicenseComponent.Instance ?? new LicenseComponent();
			// Skipped when LICENSE is already registered, so the option pages and the type are
			// never added twice.
			if (DomApplication.DocumentTypes["LICENSE"] == null)
			{
				// The parent page has no editor of its own; the options test expects the three
				// sub-pages in exactly this order.
				OptionSet options = new OptionSet("Licensing", null);
				options.SubOptions.Add(new OptionSet("Editor", new LicenseOptionEditor()));
				options.SubOptions.Add(new OptionSet("Custom Limits", new CustomLimitOptionEditor()));
				options.SubOptions.Add(new OptionSet("Custom Algorithms", new CustomAlgorithmOptionEditor()));
				DomApplication.OptionSets.Add(options);
				// The document type covers both .lic and .ldat files.
				DocumentType dt = new DocumentType("LICENSE", "License File", "License", ".lic", ".ldat");
				// Documents of this type are created as LicenseDocument, which the tests cast to
				// after Open.
				dt.DocumentRuntimeType = typeof(LicenseDocument);
				dt.Editors.Add(typeof(LicenseDocumentEditor));
				dt.Editors.Add(typeof(AdvancedLicenseDocumentEditor));
				DomApplication.DocumentTypes.Add(dt);
			}
			// Unlike the document type, the commands are not skipped when present: finding them
			// while Component is still null stops the load with an exception instead of adding
			// them twice.
			if (DomApplication.Commands["LicensePackContext"] != null)
				throw new InvalidOperationException("The licence commands are registered already.");
			CommandMenu pack = new CommandMenu("LicensePackContext", "License");
			DomApplication.Commands.Add(pack);
			// Each command uses its id as its text too.
			foreach (string id in new string[] { "LicenseResources", "LicenseGenerateSerials", "LicenseGenerateExtension", "LicenseGenerateActivation", "LicenseCheckDeactivationConfirmation", "LicenseCompareMachineHashes" })
				pack.Commands.Add(new Command(id, id));
			CommandMenu limits = new CommandMenu("LicenseLimitsContext", "Limits");
			DomApplication.Commands.Add(limits);
			limits.Commands.Add(new CommandMenu("LicenseAddLimit", "Add Limit"));
			CommandGallery gallery = new CommandGallery("LimitsGallery", "Limits");
			limits.Commands.Add(gallery);
			// Runs only after LicenseAddLimit and LimitsGallery exist; the gallery test later
			// expects both to hold one entry for each limit type.
			Component.InitializeLimits();
			foreach (string id in new string[] { "LicenseLimitsAddNew", "LicenseLimitsCustomLimit", "LicenseLimitMoveLeft", "LicenseLimitMoveRight", "LicenseRemoveLimit" })
				limits.Commands.Add(new Command(id, id));
			// Binds the component's private handlers by name; Delegate.CreateDelegate throws
			// ArgumentException here if no matching method exists.
			DomApplication.Saving += (FileEventHandler)Delegate.CreateDelegate(typeof(FileEventHandler), Component, "DomApplication_Saving");
			DomApplication.Opening += (FileEventHandler)Delegate.CreateDelegate(typeof(FileEventHandler), Component, "DomApplication_Opening");
		}

		/// <summary>Runs one of the component's command handlers on the document, as its command's click does.</summary>
		public static void Click(string handler, Document doc) { Invoke(Component, handler, null, new TargetElementEventArgs(null, doc)); }

		/// <summary>Calls a form's or component's own (private) handler.</summary>
		public static void Invoke(object o, string method, params object[] args)
		{
			// GetMethod with these flags finds instance methods of the runtime type, including
			// private ones. A missing name yields null and a NullReferenceException, and errors
			// inside the handler arrive wrapped in TargetInvocationException. With no args the
			// usual (sender, EventArgs) pair is passed.
			o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args.Length == 0 ? new object[] { null, EventArgs.Empty } : args);
		}

		/// <summary>A new licence file shown in an editor of the given type hosted on a visible form.</summary>
		public static LicenseDocument NewDocument(LicenseDocumentEditor editor, out Form host)
		{
			// The new file starts with one Trial licence that has a TrialLimit, and it is selected
			// and not dirty, as the first test checks.
			LicenseDocument doc = new LicenseDocument(DomApplication.DocumentTypes["LICENSE"]);
			Assert.True(doc.InitializeDefaults());
			// Added to Documents before the editor is attached, so Dispose finds it and closes it.
			DomApplication.Documents.Add(doc);
			doc.Editors.Add(editor);
			doc.ActiveEditor = editor;
			host = new Form();
			host.Size = new System.Drawing.Size(900, 650);
			// The editor is put into the form and the form is shown before LoadFromDocument, so
			// its controls exist when the data is loaded.
			editor.HostControl = host;
			editor.AddToHost();
			host.Show();
			Assert.True(editor.LoadFromDocument(true));
			Pump();
			return doc;
		}

		/// <summary>
		/// Calls DoEvents repeatedly for 300 ms of wall-clock time, so queued messages, timers and
		/// deferred updates run before the test reads the controls.
		/// </summary>
		public static void Pump()
		{
			DateTime end = DateTime.Now.AddMilliseconds(300);
			while (DateTime.Now < end)
				Application.DoEvents();
		}

		public static T Field<T>(object o, string name)
		{
			// Walks up the base types because GetField with NonPublic does not return private
			// fields declared in a base class.
			for (Type t = o.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
				if (f != null)
					return (T)f.GetValue(o);
			}
			// A wrong field name fails with the runtime type's name; a wrong T fails later at the
			// cast with InvalidCastException.
			throw new MissingFieldException(o.GetType().Name, name);
		}
	}

	/// <summary>
	/// Putting these tests in the AppDom collection keeps xunit from running them in parallel with
	/// the other tests that share DomApplication's static state.
	/// </summary>
	[Collection("AppDom")]
	public class EditorTests : IDisposable
	{
		/// <summary>
		/// xunit disposes the test class after each test, so this runs once per test.
		/// </summary>
		public void Dispose()
		{
			Settings.PersistChanges = true;
			// ToArray copies the list first, so closing documents does not change the collection
			// being enumerated.
			foreach (Document d in DomApplication.Documents.Cast<Document>().Where(d => d is LicenseDocument).ToArray())
			{
				// Cleared before Close because most tests leave the document modified.
				d.IsDirty = false;
				d.Close();
			}
		}

		[Fact]
		public void NewFileAddDefaultEmptyDuplicateAndMasks()
		{
			EditorHarness.Load();
			Form host;
			LicenseDocument doc = EditorHarness.NewDocument(new LicenseDocumentEditor(), out host);
			using (host)
			{
				Assert.Single(doc.LicenseFile.Licenses);
				Assert.False(doc.IsDirty);
				SecureLicense first = doc.LicenseFile.Licenses[0];
				Assert.Equal("Trial", first.Type);
				Assert.NotNull(first.Limits[typeof(TrialLimit)]);
				Assert.Same(first, doc.SelectedLicense);

				// Adding a licence makes the file dirty and gives the new licence its own id.
				EditorHarness.Click("addLicense_Click", doc);
				Assert.Equal(2, doc.LicenseFile.Licenses.Count);
				Assert.True(doc.IsDirty);
				Assert.NotEqual(first.LicenseId, doc.LicenseFile.Licenses[1].LicenseId);

				EditorHarness.Click("AddEmptyLicenseClick", doc);
				Assert.Equal(3, doc.LicenseFile.Licenses.Count);
				Assert.Empty(doc.LicenseFile.Licenses[2].Limits);

				// The duplicate is made from the selected licence, so the first one is selected
				// again. Its prefix AB carries into the copy's id, which then starts "AB-".
				doc.SelectedLicense = first;
				first.SerialNumberInfo.Prefix = "AB";
				EditorHarness.Click("AddDuplicateLicenseClick", doc);
				SecureLicense copy = doc.LicenseFile.Licenses[3];
				Assert.Equal("Trial", copy.Type);
				Assert.NotEqual(first.LicenseId, copy.LicenseId);
				Assert.StartsWith("AB-", copy.LicenseId);
				Assert.NotNull(copy.Limits[typeof(TrialLimit)]);

				// masks come from a serial number made with the licence's keys
				KeyManager.CreateNewKeys(Path.Combine(EditorHarness.KeyFolder, "Masks.lsk"), 1024, false);
				// KeyName is the key file's name without its extension.
				first.KeyName = "Masks";
				RegistrationLimit reg = new RegistrationLimit();
				first.Limits.Add(reg);
				// Fills the mask of the RegistrationLimit on the selected licence; the mask starts
				// with the licence's prefix.
				EditorHarness.Click("GenerateMasks", doc);
				Assert.NotNull(reg.SerialNumberMask);
				Assert.StartsWith("AB-C", reg.SerialNumberMask);
				Assert.DoesNotContain('-', reg.SerialNumberMask.Substring(3).Replace("-", ""));
				// Cleared so the next assertion shows that GenerateAllMasks fills it again.
				reg.SerialNumberMask = null;
				EditorHarness.Click("GenerateAllMasks", doc);
				Assert.NotNull(reg.SerialNumberMask);
			}
		}

		[Fact]
		public void SaveSignsAndReopensEqual()
		{
			EditorHarness.Load();
			KeyManager.CreateNewKeys(Path.Combine(EditorHarness.KeyFolder, "Save.lsk"), 1024, false);
			Form host;
			LicenseDocument doc = EditorHarness.NewDocument(new LicenseDocumentEditor(), out host);
			using (host)
			{
				doc.LicenseFile.Licenses[0].KeyName = "Save";
				doc.LicenseFile.Licenses[0].Type = "Professional";
				string path = Path.Combine(ProgramTests.NewFolder(), "Product.lic");
				// The save also clears the dirty flag and creates the file.
				Assert.True(DomApplication.Save(doc, path));
				Assert.False(doc.IsDirty);
				Assert.True(File.Exists(path));
				// only the load that the save itself raises is skipped: data set later is loaded
				LicenseFile live = doc.LicenseFile;
				// Assigning Data parses the bytes into a new LicenseFile. A True signature check
				// on it shows the saved licence was signed with the Save key.
				doc.Data = File.ReadAllBytes(path);
				Assert.NotSame(live, doc.LicenseFile);
				Assert.Equal(Elrora.Shared.TriBoolValue.True, KeyManager.CheckSignature(doc.LicenseFile.Licenses[0]).Value);
				// Serialised with the default LicenseSaveType so it can be compared with the
				// reopened file below.
				string saved = doc.LicenseFile.ToXmlString(default(LicenseSaveType));

				Assert.True(doc.Close());
				Assert.True(DomApplication.Open(path));
				// Open adds the reopened document at the end of Documents.
				LicenseDocument again = DomApplication.Documents[DomApplication.Documents.Count - 1] as LicenseDocument;
				Assert.NotSame(doc, again);
				// The reopened document's LicenseFile is built from its data before it is
				// compared.
				again.UpdateLiveFromData();
				Assert.Equal(saved, again.LicenseFile.ToXmlString(default(LicenseSaveType)));
				Assert.Equal("Professional", again.LicenseFile.Licenses[0].Type);
				Assert.Equal(Elrora.Shared.TriBoolValue.True, KeyManager.CheckSignature(again.LicenseFile.Licenses[0]).Value);
				Assert.True(again.Close());
			}
		}

		[Fact]
		public void EasyEditorShowsTheFileAndEditsMarkItDirty()
		{
			EditorHarness.Load();
			Form host;
			LicenseDocumentEditor editor = new LicenseDocumentEditor();
			LicenseDocument doc = EditorHarness.NewDocument(editor, out host);
			using (host)
			{
				// The plain editor's control is a SimpleLicenseEditorControl; its private controls
				// are read through Field.
				SimpleLicenseEditorControl control = (SimpleLicenseEditorControl)editor.EditorControl;
				ListBox list = EditorHarness.Field<ListBox>(control, "_licenseList");
				TextBox type = EditorHarness.Field<TextBox>(control, "_typeText");
				Assert.Single(list.Items);
				Assert.Equal("Trial", type.Text);
				Assert.NotEmpty(EditorHarness.Field<ListBox>(control, "_limitsList").Items);
				// The time limit editor is nested in the control, and it shows the default Trial
				// licence's 30 days.
				NumericUpDown days = EditorHarness.Field<NumericUpDown>(EditorHarness.Field<TimeLimitEditorControl>(control, "_timeEditor"), "_daysText");
				Assert.Equal("30", days.Text);

				Assert.False(doc.IsDirty);
				// Typing into the box writes the licence's Type at once and marks the document
				// dirty, with no validation step.
				type.Text = "Standard";
				Assert.Equal("Standard", doc.LicenseFile.Licenses[0].Type);
				Assert.True(doc.IsDirty);
				EditorHarness.Field<CheckBox>(control, "_unlockBySerialOption").Checked = false;
				Assert.False(doc.LicenseFile.Licenses[0].CanUnlockBySerial);

				EditorHarness.Click("addLicense_Click", doc);
				// Pumped before counting, so any queued refresh of the list has run.
				EditorHarness.Pump();
				Assert.Equal(2, list.Items.Count);

				// the Advanced editor asks the product's own licence for its edition, and is refused
				AdvancedLicenseDocumentEditor advanced = new AdvancedLicenseDocumentEditor();
				doc.Editors.Add(advanced);
				Assert.ThrowsAny<System.ComponentModel.LicenseException>(() => new AdvancedLicenseEditorControl(advanced));
			}
		}

		[Fact]
		public void NewFileAsksForTheEditorStyleAndAnOpenedFileTakesTheDefault()
		{
			EditorHarness.Load();
			// Both settings are saved here and restored in finally.
			bool pick = Settings.EldeVan.PickEditorType, advanced = Settings.EldeVan.AdvancedEditorIsDefault;
			int asked = 0;
			string notice = null;
			// the user picks Advanced and no longer wants to be asked
			Timer answer = new Timer { Interval = 100 };
			// A Windows Forms timer ticks on the UI thread, so it can answer the dialog only while
			// a message loop is running.
			answer.Tick += delegate
			{
				LicenseEditorFirstTimeForm f = Application.OpenForms.OfType<LicenseEditorFirstTimeForm>().FirstOrDefault();
				// Ticks before the dialog appears do nothing, so asked counts each time the dialog
				// was shown.
				if (f == null || !f.Visible)
					return;
				asked++;
				notice = EditorHarness.Field<Control>(f, "_diffNotice").Text;
				f.UseAdvanced = true;
				// Unticking this option is what turns PickEditorType off after the choice.
				EditorHarness.Field<CheckBox>(f, "_letMeChooseOption").Checked = false;
				EditorHarness.Field<Button>(f, "_select").PerformClick();
			};
			answer.Start();
			try
			{
				Settings.EldeVan.PickEditorType = true;
				Settings.EldeVan.AdvancedEditorIsDefault = false;
				// as the Manager gives a shown document its editor
				Assert.IsType<AdvancedLicenseDocumentEditor>(DomApplication.NewEditor(new LicenseDocument(DomApplication.DocumentTypes["LICENSE"])));
				Assert.Equal(1, asked);
				Assert.NotEmpty(notice);
				Assert.False(Settings.EldeVan.PickEditorType);
				Assert.True(Settings.EldeVan.AdvancedEditorIsDefault);

				Settings.EldeVan.PickEditorType = true;
				Settings.EldeVan.AdvancedEditorIsDefault = false;
				LicenseDocument opened = new LicenseDocument(DomApplication.DocumentTypes["LICENSE"]);
				// A document with a Path counts as opened: it takes the default editor without
				// asking, so asked stays at 1.
				opened.Path = Path.Combine(ProgramTests.NewFolder(), "Opened.lic");
				Assert.IsType<LicenseDocumentEditor>(DomApplication.NewEditor(opened));
				Assert.Equal(1, asked);
			}
			finally
			{
				// The timer is disposed before the settings are restored, so it can no longer
				// answer a dialog.
				answer.Dispose();
				Settings.EldeVan.PickEditorType = pick;
				Settings.EldeVan.AdvancedEditorIsDefault = advanced;
			}
		}

		[Fact]
		public void AddLimitFormPicksALimitAndItsRowStaysActiveThroughAReset()
		{
			EditorHarness.Load();
			// as the Manager loads the component: added to the components, then refused by its Initialize
			if (DomApplication.Components[typeof(LicenseComponent)] == null)
			{
				// Added only when it is missing, so repeated runs do not register it twice.
				DomApplication.Components.Add(EditorHarness.Component);
				DomSettings.Dom.Components.Delete(typeof(LicenseComponent).FullName);
			}
			using (AddLimitForm form = new AddLimitForm())
			{
				form.Show();
				EditorHarness.Pump();
				Grid list = EditorHarness.Field<Grid>(form, "_limitList");
				Elrora.Shared.CollectionMapper limits = EditorHarness.Field<Elrora.Shared.CollectionMapper>(form, "_limitCollection");
				// as the Advanced editor's licence list does, the activation clears the list's errors, which resets the list
				int activations = 0, whileMapping = 0;
				bool mapping = false;
				// Counts activations and those made during mapping. ClearErrors is called only for
				// the first four, so a reset that kept activating rows would stop after five
				// instead of looping.
				list.AfterRowActivate += delegate { whileMapping += mapping ? 1 : 0; if (++activations < 5) limits.ClearErrors(); };
				// Activating row 2 gives exactly one activation, even though the handler's
				// ClearErrors resets the list.
				list.ActiveRow = list.Rows[2];
				EditorHarness.Pump();
				Assert.Equal(1, activations);

				// as the Advanced editor maps a file's licences while it holds its change events back: the row is activated once they are bound
				System.Collections.ArrayList again = new System.Collections.ArrayList();
				// The templates are reversed so the mapped rows differ from the first mapping;
				// each row is {name, description, template}.
				foreach (LimitTemplate t in EditorHarness.Component.GetLimitTemplates().Reverse())
					again.Add(new object[] { t.Name, t.Description, t });
				mapping = true;
				limits.MapCollection(again);
				mapping = false;
				EditorHarness.Pump();
				// No activation during MapCollection and exactly one after it: the row is
				// activated only once the rows are bound.
				Assert.Equal(0, whileMapping);
				Assert.Equal(2, activations);
				// The template in the active row's third column holds the same Limit object that
				// the form reports as selected.
				Assert.Same(((LimitTemplate)((object[])limits.GetRealObject(list.ActiveRow.ListObject))[2]).Limit, form.SelectedLimit);
				EditorHarness.Invoke(form, "_ok_Click");
				Assert.Equal(DialogResult.OK, form.DialogResult);
			}
		}

		[Fact]
		public void LimitsGalleryEditorsEditsAndCustomLimits()
		{
			EditorHarness.Load();
			CommandGallery gallery = (CommandGallery)DomApplication.Commands["LimitsGallery"];
			CommandMenu addMenu = (CommandMenu)DomApplication.Commands["LicenseAddLimit"];
			Form host;
			LicenseDocumentEditor de = new LicenseDocumentEditor();
			LicenseDocument doc = EditorHarness.NewDocument(de, out host);
			using (host)
			{
				int types = 0, edited = 0;
				System.Collections.Generic.List<string> failed = new System.Collections.Generic.List<string>();
				// Every concrete Limit type in the runtime's assembly must appear in both the
				// gallery and the Add Limit menu.
				foreach (Type t in typeof(Limit).Assembly.GetTypes())
				{
					if (t.IsAbstract || !typeof(Limit).IsAssignableFrom(t))
						continue;
					types++;
					Assert.Contains(gallery.Commands.Cast<Command>(), c => ((LimitTemplate)c.Tag).Limit.GetType() == t);
					Assert.Contains(addMenu.Commands.Cast<Command>(), c => ((LimitTemplate)c.Tag).Limit.GetType() == t);

					// the editor its LimitEditor attribute names, as the Advanced editor opens it
					LimitEditorAttribute att = (LimitEditorAttribute)Attribute.GetCustomAttribute(t, typeof(LimitEditorAttribute));
					Type editorType = att == null ? typeof(DefaultLimitEditor) : Elrora.Shared.TypeHelper.FindType(att.Type, true, "ZaltaVex.Licensing.EldeVan.v3");
					Assert.True(typeof(LimitEditor).IsAssignableFrom(editorType), t.Name);
					// The limit is added to the selected licence, which is why the document is
					// dirty at the end.
					Limit limit = doc.CreateDefaultLimit((Limit)Activator.CreateInstance(t));
					doc.SelectedLicense.Limits.Add(limit);
					using (LimitEditor editor = (LimitEditor)Activator.CreateInstance(editorType, de))
					{
						// Failures are collected so that one run reports every failing type;
						// continue leaves the using block, so the editor is still disposed.
						try { editor.Limit = limit; } catch (Exception ex) { failed.Add(t.Name + ": " + (ex.InnerException ?? ex)); continue; }
						host.Controls.Add(editor);
						EditorHarness.Pump();
						// The first enabled check box with normal appearance is toggled; toggling
						// it must raise the limit's Changed event.
						CheckBox check = ManagerDriver.Find<CheckBox>(editor, c => c.Appearance == Appearance.Normal && c.Enabled);
						if (check != null)
						{
							int changes = 0;
							limit.Changed += delegate { changes++; };
							check.Checked = !check.Checked;
							Assert.True(changes > 0, t.Name + " " + check.Text);
							edited++;
						}
						host.Controls.Remove(editor);
					}
				}
				Assert.True(failed.Count == 0, string.Join("; ", failed));
				// One non-custom gallery entry per limit type found.
				Assert.Equal(types, gallery.Commands.Cast<Command>().Count(c => ((LimitTemplate)c.Tag).CustomLimit == null));
				// More than half of the editors must have had a check box to toggle; for example,
				// 20 types need at least 11.
				Assert.True(edited > types / 2, edited + " of " + types);
				Assert.True(doc.IsDirty);

				// a custom limit registers and joins the gallery under its assembly's name
				// a custom limit is picked from its assembly in PickTypeForm, as RegisterCustomLimit(null) asks for it
				Type picked = null;
				using (PickTypeForm pick = new PickTypeForm())
				{
					pick.BaseTypes = new string[] { typeof(Limit).FullName };
					pick.PickAssembly = typeof(EditorTestLimit).Assembly;
					pick.Show();
					EditorHarness.Pump();
					Infragistics.Win.UltraWinGrid.UltraGrid classes = EditorHarness.Field<Infragistics.Win.UltraWinGrid.UltraGrid>(pick, "_classList");
					// Rows are activated one at a time until the picker reports EditorTestLimit,
					// with a pump after each so the selection can update.
					for (int i = 0; i < classes.Rows.Count && pick.SelectedType != typeof(EditorTestLimit); i++)
					{
						classes.ActiveRow = classes.Rows[i];
						EditorHarness.Pump();
					}
					Assert.Same(typeof(EditorTestLimit), pick.SelectedType);
					EditorHarness.Invoke(pick, "_ok_Click");
					Assert.Equal(DialogResult.OK, pick.DialogResult);
					picked = pick.SelectedType;
				}
				// the registration is kept in the settings (a test file when no writable source was there)
				Settings.PersistChanges = true;
				LimitTemplate custom = EditorHarness.Component.RegisterCustomLimit(picked);
				Assert.NotNull(custom);
				// Read again by id after the registration, and the gallery must now hold a custom
				// entry grouped under "Security.Tests". The message lists every command and its
				// group.
				gallery = (CommandGallery)DomApplication.Commands["LimitsGallery"];
				Assert.True(gallery.Commands.Cast<Command>().Any(c => c is CommandGalleryItem && ((CommandGalleryItem)c).Group == "Security.Tests" && ((LimitTemplate)c.Tag).CustomLimit != null),
					string.Join(";", gallery.Commands.Cast<Command>().Select(c => c.CommandId + "/" + ((c as CommandGalleryItem) == null ? "" : ((CommandGalleryItem)c).Group))) + " settings " + Settings.EldeVan.CustomLimits.Count);
				// The registration is removed, persistence is switched off and the component's
				// limits-changed handler is called directly, so later tests start without the
				// custom limit.
				Settings.EldeVan.CustomLimits.Delete(custom.CustomLimit.Key);
				Settings.PersistChanges = false;
				EditorHarness.Invoke(EditorHarness.Component, "OnLimitsChanged", EventArgs.Empty);
			}
		}

		[Fact]
		public void FilePropertiesFlagsCharacterSetValuesXmlAndOptions()
		{
			EditorHarness.Load();
			Form host;
			LicenseDocument doc = EditorHarness.NewDocument(new LicenseDocumentEditor(), out host);
			using (host)
			{
				SecureLicense lic = doc.LicenseFile.Licenses[0];
				using (LicenseFilePropertiesForm f = new LicenseFilePropertiesForm(doc.LicenseFile))
				{
					f.Show();
					EditorHarness.Pump();
					// The toggle turns the flag on, so a new file starts with it off.
					EditorHarness.Field<CheckBox>(f, "_autoIncrement").Checked = !doc.LicenseFile.AutoIncrementReleaseVersion;
					EditorHarness.Pump();
					Assert.True(doc.LicenseFile.AutoIncrementReleaseVersion);
					NumericUpDown release = EditorHarness.Field<NumericUpDown>(f, "_releaseVersion");
					Assert.Equal(1m, release.Value);
					release.Value = 4;
					// ValidateChildren pushes the edited release version from the control into the
					// file.
					f.ValidateChildren();
					Assert.Equal(4, doc.LicenseFile.ReleaseVersion);
				}
				using (FlagsEditorForm f = new FlagsEditorForm(lic))
				{
					f.Show();
					EditorHarness.Pump();
					Elrora.Shared.CollectionMapper flags = EditorHarness.Field<Elrora.Shared.CollectionMapper>(f, "_flagMapper");
					Assert.Equal(8, flags.Count);
					((object[])flags.GetRealObject(flags[1]))[1] = "Pro";
					EditorHarness.Invoke(f, "_ok_Click");
					Assert.Equal(new string[] { "F0", "Pro" }, lic.SerialNumberInfo.FlagNames.Cast<string>().Take(2).ToArray());
				}
				using (CharacterSetEditorForm f = new CharacterSetEditorForm(lic.SerialNumberInfo))
				{
					f.Show();
					EditorHarness.Pump();
					// a set with a character twice is refused, and the dialog stays
					string before = lic.SerialNumberInfo.CharacterSet;
					EditorHarness.Field<TextBox>(f, "_characterSet").Text = "AAB";
					EditorHarness.Invoke(f, "_ok_Click");
					// Both values are compared in one array, so a failure shows the character set
					// and the dialog result together.
					Assert.Equal(new object[] { before, DialogResult.None }, new object[] { lic.SerialNumberInfo.CharacterSet, f.DialogResult });
					// Restores the default set, which the next OK then stores.
					EditorHarness.Invoke(f, "_default_Click");
					EditorHarness.Invoke(f, "_ok_Click");
					Assert.Equal("U9VWT2FG3Q7RS0AC1DEYMNX6P8HJ4KL5", lic.SerialNumberInfo.CharacterSet);
				}

				// a values grid shows the licence's values and follows changes to them
				lic.Values["Edition"] = "Pro";
				ValuesCollectionEditor values = new ValuesCollectionEditor();
				host.Controls.Add(values);
				// Assigned after the grid is on the host. Adding Seats later raises the row count
				// to 2 without assigning it again.
				values.Dictionary = lic.Values;
				EditorHarness.Pump();
				Assert.Equal(1, values.Rows.Count);
				lic.Values["Seats"] = "5";
				EditorHarness.Pump();
				Assert.Equal(2, values.Rows.Count);

				// XML preview writes the file as XML and opens it with the system's opener
				string bin = ProgramTests.NewFolder(), seen = Path.Combine(bin, "seen.txt");
				// Writes a script under the opener's name that records its first argument in
				// seen.txt. It is made executable and put first on PATH with ':', which is the
				// Unix separator.
				File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$1\" > " + seen + "\n");
				System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
				string path = Environment.GetEnvironmentVariable("PATH");
				Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
				// The command works on the active document; this and PATH are both restored in
				// finally.
				DomApplication.ActiveDocument = doc;
				try { EditorHarness.Click("LicenseFileAsXmlClick", doc); }
				finally { Environment.SetEnvironmentVariable("PATH", path); DomApplication.ActiveDocument = null; }
				// The opener runs as a separate process, so the test waits for seen.txt for up to
				// 50 × 100 ms = 5 s.
				for (int i = 0; i < 50 && !File.Exists(seen); i++)
					System.Threading.Thread.Sleep(100);
				// The opener is passed a file URI, and LocalPath turns it back into the path of
				// the written XML.
				string xml = File.ReadAllText(new Uri(File.ReadAllText(seen).Trim()).LocalPath);
				Assert.Contains("Edition", xml);
				Assert.Contains("<", xml);

			}
		}

		[Fact]
		public void OptionsPagesEditorCustomLimitsAndCustomAlgorithms()
		{
			EditorHarness.Load();
			OptionSet licensing = DomApplication.OptionSets["Licensing"];
			Assert.Equal(new string[] { "Editor", "Custom Limits", "Custom Algorithms" }, licensing.SubOptions.Cast<OptionSet>().Select(o => o.Name).ToArray());
			System.Collections.Generic.List<string> errors = new System.Collections.Generic.List<string>();
			// Collects the validation messages; the test expects none.
			ErrorReporter report = delegate(Control c, Control l, string m) { errors.Add(m); };

			LicenseOptionEditor editor = (LicenseOptionEditor)licensing.SubOptions["Editor"].Editor;
			bool pick = Settings.EldeVan.PickEditorType;
			editor.LoadOptions();
			Assert.Equal(EditorHarness.KeyFolder, EditorHarness.Field<Infragistics.Win.UltraWinEditors.UltraTextEditor>(editor, "_keyFolderText").Text);
			EditorHarness.Field<CheckBox>(editor, "_pickEditorOption").Checked = !pick;
			// Index 1 selects the Advanced editor as the default, as the assertion on
			// AdvancedEditorIsDefault shows.
			EditorHarness.Field<ComboBox>(editor, "_defaultEditorSelect").SelectedIndex = 1;
			editor.ValidateOptions(report);
			editor.SaveOptions();
			Assert.Empty(errors);
			Assert.Equal(!pick, Settings.EldeVan.PickEditorType);
			Assert.True(Settings.EldeVan.AdvancedEditorIsDefault);
			Settings.EldeVan.PickEditorType = pick;
			Settings.EldeVan.AdvancedEditorIsDefault = false;

			// entries as the pages' Add buttons write them, after their pickers
			Settings.PersistChanges = true;
			try
			{
				// Added directly to the settings, as the page's Add button would do after its
				// picker.
				Settings.EldeVan.CustomAlgorithm ca = Settings.EldeVan.CustomAlgorithms.Add("Custom1");
				ca.Algorithm = CodeAlgorithm.Custom1;
				ca.Assembly = typeof(EditorTestAlgorithm).Assembly.Location;
				ca.Type = typeof(EditorTestAlgorithm).FullName;
				OptionEditor algorithms = licensing.SubOptions["Custom Algorithms"].Editor;
				algorithms.LoadOptions();
				Assert.Equal(1, EditorHarness.Field<Elrora.Shared.CollectionMapper>(algorithms, "_customAlgorithmCollection").Count);
				// SaveOptions creates the algorithm type from the registered assembly path, which
				// raises the Made count.
				int made = EditorTestAlgorithm.Made;
				algorithms.SaveOptions();
				Assert.True(EditorTestAlgorithm.Made > made);
				Assert.NotNull(Settings.EldeVan.CustomAlgorithms["Custom1"]);

				LimitTemplate custom = EditorHarness.Component.RegisterCustomLimit(typeof(EditorTestLimit));
				// the same limit again is refused: its assembly is registered by its path
				Elrora.Shared.IMessageBoxHelper helper = Elrora.Shared.MessageBoxEx.Helper;
				// An automatic answer is set for the refusal's message box, so it does not wait
				// for a user; the original helper is put back afterwards.
				Elrora.Shared.MessageBoxEx.Helper = new AutoAnswerHelper();
				Assert.Null(EditorHarness.Component.RegisterCustomLimit(typeof(EditorTestLimit)));
				Elrora.Shared.MessageBoxEx.Helper = helper;
				OptionEditor limits = licensing.SubOptions["Custom Limits"].Editor;
				limits.LoadOptions();
				Assert.Equal(1, EditorHarness.Field<Elrora.Shared.CollectionMapper>(limits, "_customLimitCollection").Count);
				Settings.EldeVan.CustomLimits.Delete(custom.CustomLimit.Key);
			}
			finally
			{
				Settings.EldeVan.CustomAlgorithms.Delete("Custom1");
				// Clears the code support loaded from the removed algorithm entry, along with
				// deleting the settings entry and refreshing the limits.
				ZaltaVex.Licensing.Management.v3.LicenseKey.ClearCodeSupport();
				Settings.PersistChanges = false;
				EditorHarness.Invoke(EditorHarness.Component, "OnLimitsChanged", EventArgs.Empty);
			}
		}
	}

	/// <summary>A limit from outside the runtime, registered as a custom limit.</summary>
	public class EditorTestLimit : Limit
	{
		/// <summary>
		/// The custom limit's name.
		/// </summary>
		public override string Name { get { return "Editor Test"; } }
	}

	/// <summary>A custom code algorithm, registered through the Custom Algorithms page.</summary>
	public class EditorTestAlgorithm : ZaltaVex.Licensing.Management.v3.ILicenseCodeSupport
	{
		/// <summary>
		/// Counts constructions, so a test can check that saving the options created an instance.
		/// </summary>
		public static int Made;
		public EditorTestAlgorithm() { Made++; }
		/// <summary>
		/// The character set is ignored and the code is plain Base64, so {1, 2, 3} encodes to
		/// "AQID", and DecodeCode turns "AQID" back into the same bytes.
		/// </summary>
		public string EncodeCode(byte[] data, string characterSet) { return Convert.ToBase64String(data); }
		public byte[] DecodeCode(string code, string characterSet) { return Convert.FromBase64String(code); }
	}
}
