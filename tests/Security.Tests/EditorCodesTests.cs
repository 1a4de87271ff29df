/*
 * Drives the licence editor's forms for serials, keys, signatures, activation, extension,
 * deactivation and machine comparison. It shows each form, sets its private controls and calls its
 * private click handlers by reflection. Dialogs that the handlers open modally are answered
 * through Answering: a timer on the UI thread finds each new modal form, applies the next queued
 * answer and logs what it saw in _shown. Each test instance gets its own folder and key folder in
 * the constructor. Results are checked against LicenseKey, KeyManager and MachineProfile directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ZaltaVex.Licensing.EldeVan.v3;
using ZaltaVex.Licensing.Management.v3;
using ZaltaVex.Licensing.v3;
using Xunit;
using Grid = ZaltaVex.AppDom.v3.Grid;
using Mapper = Elrora.Shared.CollectionMapper;
using Node = Infragistics.Win.UltraWinTree.UltraTreeNode;
using Row = Infragistics.Win.UltraWinGrid.UltraGridRow;
using Tree = Infragistics.Win.UltraWinTree.UltraTree;
using TriBoolValue = Elrora.Shared.TriBoolValue;
using System.Diagnostics;

namespace Security.Tests
{
	/// <summary>The licence editor's code, key and signature forms, driven behind the product's own licence check.</summary>
	public class EditorCodesTests
	{
		/// <summary>
		/// xUnit makes a new instance for each test, so each test gets its own folder.
		/// </summary>
		readonly string _folder = ProgramTests.NewFolder();
		/// <summary>
		/// Answers for modal forms, used in the order the forms appear.
		/// </summary>
		readonly Queue<Action<Form>> _answers = new Queue<Action<Form>>();
		/// <summary>
		/// Type, caption and texts of each modal form handled, kept for the whole test and printed
		/// when an answer is left over.
		/// </summary>
		readonly List<string> _shown = new List<string>();
		/// <summary>
		/// Forms already answered, so a dialog still open on a later tick is not answered twice.
		/// </summary>
		readonly List<Form> _seen = new List<Form>();

		public EditorCodesTests()
		{
			// The test host declares no settings source, as the editor's host application does; the key folder and the seeds the serial form remembers go to a file here.
			if (!Elrora.Shared.SettingsManager.Application.Sources.Cast<Elrora.Shared.SettingsBase>().Any(x => !x.IsReadOnly))
				Elrora.Shared.SettingsManager.Application.Sources.Add(new Elrora.Shared.XmlSettings { Source = Path.Combine(ProgramTests.NewFolder(), "editor.settings"), Isolation = Elrora.Shared.SettingIsolation.User });
			// the key folder is not stored, so that a later test still finds the default
			bool persist = Settings.PersistChanges;
			// PersistChanges is restored right after, leaving later settings writes as they were.
			Settings.PersistChanges = false;
			Settings.EldeVan.KeyFolder = Directory.CreateDirectory(Path.Combine(_folder, "keys")).FullName;
			Settings.PersistChanges = persist;
		}

		static object Field(object o, string name) { return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o); }
		static T F<T>(object o, string name) { return (T)Field(o, name); }

		static object Call(object o, string name, params object[] args)
		{
			// With no arguments the handler gets (o, EventArgs.Empty) as an event would pass;
			// GetMethod throws if the name is overloaded.
			return o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).Invoke(o, args.Length == 0 ? new object[] { o, EventArgs.Empty } : args);
		}

		/// <summary>
		/// Depth-first list of every descendant control.
		/// </summary>
		static IEnumerable<Control> All(Control c) { return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x))); }
		/// <summary>
		/// Visible non-empty texts in brackets, e.g. "[OK][Cancel]", used to match what a dialog
		/// shows.
		/// </summary>
		static string Texts(Control c) { return string.Concat(All(c).Where(x => x.Visible && !string.IsNullOrEmpty(x.Text)).Select(x => "[" + x.Text + "]")); }
		static T Find<T>(Control c, Func<T, bool> match) where T : Control { return All(c).OfType<T>().First(match); }

		/// <summary>Runs a job while the queued answers handle the modal windows it opens, in order; unexpected ones are cancelled.</summary>
		void Answering(Action job, params Action<Form>[] answers)
		{
			foreach (Action<Form> a in answers)
				_answers.Enqueue(a);
			// A WinForms Timer ticks on this thread, and the modal loops the job opens still
			// dispatch its ticks, so answers reach dialogs while job() is blocked.
			Timer t = new Timer { Interval = 100 };
			t.Tick += delegate
			{
				foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
				{
					// Only visible modal forms not yet handled are answered.
					if (!f.Visible || !f.Modal || _seen.Contains(f))
						continue;
					_seen.Add(f);
					_shown.Add(f.GetType().Name + ": " + f.Text + " " + Texts(f));
					// With the queue empty the form is cancelled; an answer that throws is logged
					// and its form cancelled, so job() still returns.
					try { (_answers.Count > 0 ? _answers.Dequeue() : (x => x.DialogResult = DialogResult.Cancel))(f); }
					catch (Exception e) { _shown.Add("ERROR " + e.Message); f.DialogResult = DialogResult.Cancel; }
				}
			};
			t.Start();
			try { job(); }
			finally { t.Stop(); t.Dispose(); }
			// Every queued answer must have been used; the message lists what was shown.
			Assert.True(_answers.Count == 0, "unanswered; shown: " + string.Join(" | ", _shown));
		}

		/// <summary>Fills in a Mono file dialog with a path and presses Open/Save.</summary>
		static void FileDialog(Form f, string path)
		{
			// The path box is the editable drop-down ComboBox of exactly that type, which excludes
			// subclasses.
			Find<ComboBox>(f, c => c.DropDownStyle == ComboBoxStyle.DropDown && c.GetType() == typeof(ComboBox)).Text = path;
			// Mnemonic ampersands are removed before the button text is matched.
			Find<Button>(f, b => b.Text.Replace("&", "") == "Open" || b.Text.Replace("&", "") == "Save").PerformClick();
		}

		/// <summary>Types a value and leaves the field, as the user does, so its mapper takes it.</summary>
		static void Commit(NumericUpDown box, decimal value)
		{
			box.Value = value;
			// OnValidating is protected, and raising it is what makes the bound mapper read the
			// new value.
			typeof(Control).GetMethod("OnValidating", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { new System.ComponentModel.CancelEventArgs() });
		}

		static Action<Form> Result(DialogResult r) { return f => f.DialogResult = r; }

		static LicenseKey NewKey(string name)
		{
			LicenseKey key = LicenseKey.CreateKey(1024, null);
			// Saved with its private key into the editor's key folder under the name a license's
			// KeyName refers to.
			key.Save(Path.Combine(Settings.EldeVan.KeyFolder, name + ".lsk"), true);
			return key;
		}

		static SecureLicense NewLicense(string keyName)
		{
			SecureLicense license = LicensingTests.MakeFile().Licenses[0];
			// A fresh id keeps licenses from different tests apart.
			license.LicenseId = Guid.NewGuid().ToString("N");
			license.CanUnlockBySerial = true;
			license.KeyName = keyName;
			return license;
		}

		[Fact]
		public void SerialsFromSeedWithFlagsAndInitialValuesCheckWithTheRuntime()
		{
			LicenseKey key = NewKey("Serials");
			SecureLicense license = NewLicense("Serials");
			using (GenerateSerialForm form = new GenerateSerialForm(license))
			{
				form.Show();
				Assert.Contains("Serials", Texts(form));
				NumericUpDown seed = F<NumericUpDown>(form, "_serialSeedText"), count = F<NumericUpDown>(form, "_serialCountText");
				// A seed outside the licence's range: the spinner holds it to MaxSeed and a batch past it is refused.
				seed.Value = 995; count.Value = 3;
				Assert.Equal(995, seed.Value);
				// A batch of three from 995 reaches 1005, past the range, so OK ends disabled.
				Call(form, "_ok_Click");
				Assert.False(F<Control>(form, "_ok").Enabled);
				seed.Value = 20; count.Value = 3;
				// Flags Gold and Bronze (rows 0 and 2).
				Mapper flags = F<Mapper>(form, "_flagsCollection");
				((object[])flags.GetRealObject(flags[0]))[0] = true;
				((object[])flags.GetRealObject(flags[2]))[0] = true;
				// Initial value for the use limit, picked from the limit tree in the pop-up picker.
				Call(form, "_selectLimit1_Click", Field(form, "_selectLimit1"), EventArgs.Empty);
				// The click pops up a PickForm holding the limit tree, and selecting a node closes
				// it.
				Tree tree = F<Tree>(form, "_selectLimitTree");
				Assert.Equal("PickForm", tree.FindForm().GetType().Name);
				Node useNode = tree.Nodes[0].Nodes.Cast<Node>().First(n => n.Tag is UseLimit);
				useNode.Selected = true;
				Assert.False(tree.FindForm().Visible);
				UseLimitEditorControl uses = F<UseLimitEditorControl>(form, "_initialUse1");
				Assert.True(uses.Visible);
				Commit(F<NumericUpDown>(uses, "_useText"), 45);
				string output = null;
				// The results dialog's text is read before OK closes it.
				Answering(() => Call(form, "_ok_Click"), f => { output = F<TextBox>(f, "_resultsText").Text; f.DialogResult = DialogResult.OK; });
				Assert.Equal(DialogResult.OK, form.DialogResult);
				Assert.Contains("Flags: Gold, Bronze", output);
				Assert.Contains("3 Serials, from 20 to 30", output);
				// Each serial is the second tab-separated field of its line.
				string[] serials = output.Split('\n').Where(l => l.Contains("\t")).Select(l => l.Split('\t')[1].Trim()).ToArray();
				Assert.Equal(3, serials.Length);
				int s; byte[] data;
				for (int i = 0; i < 3; i++)
				{
					Assert.True(key.CheckSerialNumber(serials[i], "ZV", out s, out data, license.SerialNumberInfo.CharacterSet, license.SerialNumberInfo.Algorithm), serials[i]);
					Assert.Equal(20 + 5 * i, s);
					// Gold and Bronze, rows 0 and 2, set bits 1 and 4: Flag1 | Flag3.
					Assert.Equal(SerialNumberFlags.Flag1 | SerialNumberFlags.Flag3, (SerialNumberFlags)data[0]);
					// Byte 1 is the chosen use limit's ordinal, and bytes 2 to 5 hold the 45 typed
					// in.
					Assert.Equal(((Limit)useNode.Tag).GetOrdinal(), data[1]);
					Assert.Equal(45, BitConverter.ToInt32(data, 2));
				}
			}
			// The next batch starts past the last one.
			using (GenerateSerialForm again = new GenerateSerialForm(license))
				Assert.Equal(35, F<NumericUpDown>(again, "_serialSeedText").Value);
		}

		/// <summary>Picks a radio button of a message box by its text and presses OK.</summary>
		static Action<Form> Choose(string radio) { return f => { Find<RadioButton>(f, r => r.Text.StartsWith(radio)).Checked = true; f.DialogResult = DialogResult.OK; }; }
		/// <summary>
		/// Fills the password box, found by its hidden-character setting, and confirms.
		/// </summary>
		static Action<Form> Password(string password) { return f => { Find<TextBox>(f, t => t.UseSystemPasswordChar).Text = password; f.DialogResult = DialogResult.OK; }; }
		/// <summary>
		/// Names of the keys KeyManager knows, sorted so the order does not depend on the folder
		/// listing.
		/// </summary>
		static string[] KeyNames() { return KeyManager.GetKnownKeys().Select(k => Path.GetFileNameWithoutExtension(k.Location)).OrderBy(n => n).ToArray(); }

		[Fact]
		public void KeyManagerMakesImportsExportsBacksUpRestoresAndDeletesKeys()
		{
			string outside = Path.Combine(_folder, "Imported.lsk");
			// A key outside the key folder, brought in through Browse below.
			LicenseKey.CreateKey(1024, null).Save(outside, true);
			using (KeyManagerForm form = new KeyManagerForm())
			{
				form.Show();
				Grid list = F<Grid>(form, "_keysList");
				// New keys through NewKeysForm, declining the backup prompt.
				Answering(() => Call(form, "_newKeys_Click"),
					f => { F<TextBox>(f, "_name").Text = "Alpha"; f.BeginInvoke((Action)(() => Call(f, "_ok_Click"))); },
					Result(DialogResult.No));
				// Browse brings the outside key into the key folder under its file name.
				Answering(() => Call(form, "_browse_Click"), f => FileDialog(f, outside));
				Assert.Equal(new[] { "Alpha", "Imported" }, KeyNames());
				Assert.Equal(2, list.Rows.Count);
				LicenseKey alpha = new LicenseKey(Path.Combine(Settings.EldeVan.KeyFolder, "Alpha.lsk"));
				Assert.True(alpha.HasPrivateKey);
				// Export works on the active row.
				list.ActiveRow = list.Rows.Cast<Row>().First(r => r.Cells["Product"].Text == "Alpha");
				string cs = Path.Combine(_folder, "ZaltaVexKeys.cs"), vb = Path.Combine(_folder, "ZaltaVexKeys.vb"), lsk = Path.Combine(_folder, "Server.lsk");
				Answering(() => Call(form, "_export_Click"), Choose("C#"), f => FileDialog(f, cs));
				Answering(() => Call(form, "_export_Click"), Choose("Visual Basic"), f => FileDialog(f, vb));
				Answering(() => Call(form, "_export_Click"), Choose("Public"), f => FileDialog(f, lsk));
				// The C# export is exactly the key class text the key itself generates for C#.
				Assert.Equal(alpha.MakeZaltaVexKeys(false), File.ReadAllText(cs));
				Assert.Contains("Public Const PublicKey As String", File.ReadAllText(vb));
				Assert.True(new LicenseKey(lsk).HasPrivateKey);
				// Backup of all keys with a password, delete one, restore it with the password.
				string backup = Path.Combine(_folder, "All.clsk");
				Answering(() => Call(form, "_backupAll_Click"), f => FileDialog(f, backup), Password("secret"));
				Assert.Equal((byte)'C', File.ReadAllBytes(backup)[0]);
				// Cancel at the password prompt writes no backup.
				string cancelled = Path.Combine(_folder, "Cancelled.clsk");
				Answering(() => Call(form, "_backupAll_Click"), f => FileDialog(f, cancelled), Result(DialogResult.Cancel));
				Assert.False(File.Exists(cancelled));
				Row row = list.Rows.Cast<Row>().First(r => r.Cells["Product"].Text == "Alpha");
				// The first column's cell button deletes the row's key after a Yes.
				Answering(() => Call(form, "_keysList_ClickCellButton", list, new Infragistics.Win.UltraWinGrid.CellEventArgs(row.Cells[0])), Result(DialogResult.Yes));
				Assert.Equal(new[] { "Imported" }, KeyNames());
				Assert.Equal(1, list.Rows.Count);
				Answering(() => Call(form, "_restoreKeys_Click"), f => FileDialog(f, backup), Password("secret"));
				Assert.Equal(new[] { "Alpha", "Imported" }, KeyNames());
				// The restored Alpha generates the same key class as before, so its keys survived
				// backup and restore.
				Assert.Equal(alpha.MakeZaltaVexKeys(false), new LicenseKey(Path.Combine(Settings.EldeVan.KeyFolder, "Alpha.lsk")).MakeZaltaVexKeys(false));
			}
		}

		[Fact]
		public void SignWithPickedKeysThenCheckGoodInvalidAndKeysNotFound()
		{
			NewKey("Other");
			LicenseKey signer = NewKey("Signer");
			SecureLicense license = NewLicense(null);
			// Pick Keys / Sign License: KeyManager.SignLicense asks PickKeysForm for the keys.
			bool signed = false;
			// SignLicense asks for keys because the license names none; the answer selects only
			// Signer and presses OK.
			Answering(() => signed = KeyManager.SignLicense(license, true, true), f =>
			{
				Assert.IsType<PickKeysForm>(f);
				Grid list = F<Grid>(f, "_keysList");
				Assert.Equal(2, list.Rows.Count);
				// A click on the row: it alone is selected.
				foreach (Row r in list.Rows)
					r.Selected = r.Cells["Product"].Text == "Signer";
				Call(f, "_ok_Click");
			});
			Assert.True(signed);
			// Signing records the signing key's name on the license.
			Assert.Equal("Signer", license.KeyName);
			Assert.Equal(VerifySignatureResult.Success, signer.ValidateSignature(license));
			// Check Signature as the command does: good, then NOT valid after an edit.
			VerifySignatureResult result;
			Assert.Equal(TriBoolValue.True, KeyManager.CheckSignature(license, out result).Value);
			license.Username = "Mallory";
			Assert.Equal(TriBoolValue.False, KeyManager.CheckSignature(license, out result).Value);
			Assert.Equal(VerifySignatureResult.Invalid, result);
			// Signing again uses the licence's own keys without asking; then, encrypted, the keys of that
			// name are replaced by others: the keys that signed it are not found.
			Assert.True(KeyManager.SignLicense(license, true, true));
			signer.EncryptLicense(license);
			Assert.Equal(TriBoolValue.True, KeyManager.CheckSignature(license, out result).Value);
			// NewKey saves over Signer.lsk with new keys, so the keys that signed the encrypted
			// license are no longer found.
			NewKey("Signer");
			Assert.Equal(TriBoolValue.False, KeyManager.CheckSignature(license, out result).Value);
			Assert.Equal(VerifySignatureResult.KeysNotFound, result);
		}

		[Fact]
		public void SignAllWithTheseKeysNamesTheKeysOnEveryLicense()
		{
			NewKey("All");
			LicenseFile file = LicensingTests.MakeFile();
			file.Licenses[0].KeyName = "All";
			// Only license 0 names a key; signing the file puts that name on every license and
			// each one checks True.
			Assert.True(KeyManager.SignLicenseFile(file, false, false));
			foreach (SecureLicense license in file.Licenses)
				Assert.Equal(new object[] { "All", TriBoolValue.True }, new object[] { license.KeyName, KeyManager.CheckSignature(license).Value });
		}

		[Fact]
		public void ActivationCodeFromSerialAndHashAndRefusalOfTheServerShown()
		{
			LicenseKey key = NewKey("Act");
			SecureLicense license = NewLicense("Act");
			ActivationLimit act = (ActivationLimit)license.Limits[typeof(ActivationLimit)];
			// Listening on port 0 gets a free port from the system, released at once for the
			// server process below.
			System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			probe.Start();
			int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			act.Servers[0] = "http://127.0.0.1:" + port + "/activate";
			SerialNumberInfo info = license.SerialNumberInfo;
			// Serial from seed 40 in the license's own prefix, character set and algorithm.
			string serial = key.MakeSerialNumber(info.Prefix, 40, 0, -1, 0, -1, 0, null, info.CharacterSet, info.Algorithm);
			string hash = MachineProfile.Profile.Hash;
			using (GenerateActivationForm form = new GenerateActivationForm(license))
			{
				form.Show();
				CheckBox connect = F<CheckBox>(form, "_connectToServer");
				TextBox result = F<TextBox>(form, "_resultText");
				Assert.True(connect.Checked);
				F<Control>(form, "_serialNumberText").Text = serial;
				F<Control>(form, "_machineCodeText").Text = hash;
				// With Connect unchecked the form makes the code locally.
				connect.Checked = false;
				Call(form, "_ok_Click");
				DateTime expires = F<DateTimePicker>(form, "_codeExpiresSelect").Value;
				// The same inputs with 7 and the expiry shown in the picker give the form's code.
				Assert.Equal(key.MakeActivationCode(info.Prefix, serial, hash, 7, expires, info.CharacterSet, act.CodeAlgorithm), result.Text);
				// Connect to server: the stand-in refuses and the form shows it, making no code.
				result.Text = "";
				connect.Checked = true;
				// The server program runs under mono with the port and 30 as arguments, and its
				// standard output is read here.
				using (Process stub = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(ProgramTests.Bin, "LicenseServerStub.exe") + "\" " + port + " 30") { UseShellExecute = false, RedirectStandardOutput = true }))
					try
					{
						// It prints Listening once ready, so the click does not race its start.
						Assert.Equal("Listening", stub.StandardOutput.ReadLine());
						string shown = null;
						// Two modal forms follow the click: the first is confirmed with OK, and
						// the second's text is kept for the check.
						Answering(() => Call(form, "_ok_Click"), Result(DialogResult.OK), f => { shown = Texts(f); f.DialogResult = DialogResult.OK; });
						Assert.Contains("refuses every request", shown);
						Assert.Equal("", result.Text);
						// The server's next line names the POST it refused, sent to the address
						// set on the limit.
						Assert.Equal("Refused POST " + act.Servers[0], stub.StandardOutput.ReadLine());
					}
					finally { if (!stub.HasExited) stub.Kill(); }
			}
		}

		[Fact]
		public void ExtensionCodeAddsTheAmountTheClientLimitCodeCarries()
		{
			LicenseKey key = NewKey("Ext");
			SecureLicense license = NewLicense("Ext");
			SerialNumberInfo info = license.SerialNumberInfo;
			UseLimit uses = (UseLimit)license.Limits[typeof(UseLimit)];
			// The limit must allow extension by code, and its ExtensionAmount of 10 is what the
			// amount box starts at.
			uses.CanExtend = uses.CanExtendByCode = true;
			uses.ExtensionAmount = 10;
			string serial = key.MakeSerialNumber(info.Prefix, 40, 0, -1, 0, -1, 0, null, info.CharacterSet, info.Algorithm);
			// The code the client shows for its limit: 5 uses, written as the form reads it back.
			string clientCode = SharedToolbox.ByteToString(new byte[] { 0x85, 0x55, 0x55, 0x55 }, info.CharacterSet);
			using (GenerateExtensionForm form = new GenerateExtensionForm(license))
			{
				form.Show();
				Call(form, "_selectLimit1_Click", Field(form, "_selectLimit1"), EventArgs.Empty);
				Tree tree = F<Tree>(form, "_selectLimitTree");
				tree.Nodes[0].Nodes.Cast<Node>().First(n => n.Tag == uses).Selected = true;
				NumericUpDown initial = F<NumericUpDown>(form, "_initialValue1");
				Assert.True(initial.Visible);
				// The box shows the limit's extension amount; Mono's NumericUpDown takes shown text as its value
				// only once the user edits it, so the amount is typed in again as the user would.
				Assert.Equal("10", initial.Text);
				Commit(initial, 10);
				Assert.False(F<CheckBox>(form, "_connectToServer").Enabled);
				F<Control>(form, "_serialNumberText").Text = serial;
				F<TextBox>(form, "_limitCodeText").Text = clientCode;
				Call(form, "_ok_Click");
				Assert.Empty(_shown);
				DateTime expires = F<DateTimePicker>(form, "_codeExpiresSelect").Value;
				TextBox result = F<TextBox>(form, "_resultText");
				// In the default mode the 10 is added to the client's 5, giving 15.
				Assert.Equal(key.MakeLicenseExtension(info.Prefix, uses.LimitId, serial, 15, expires, info.CharacterSet, uses.CodeAlgorithm), result.Text);
				F<RadioButton>(form, "_absoluteOption").Checked = true;
				Call(form, "_ok_Click");
				// Absolute mode uses the 10 as it is.
				Assert.Equal(key.MakeLicenseExtension(info.Prefix, uses.LimitId, serial, 10, expires, info.CharacterSet, uses.CodeAlgorithm), result.Text);
			}
		}

		[Fact]
		public void DeactivationConfirmationChecksForItsSerialAndNotChanged()
		{
			LicenseKey key = NewKey("Deact");
			SecureLicense license = NewLicense("Deact");
			SerialNumberInfo info = license.SerialNumberInfo;
			license.SerialNumber = key.MakeSerialNumber(info.Prefix, 45, 0, -1, 0, -1, 0, null, info.CharacterSet, info.Algorithm);
			string code = key.MakeDeactivationConfirmationCode(license.SerialNumber, info.Prefix, info.CharacterSet, 1, DateTime.Today);
			char last = code[code.Length - 1];
			// The last character is replaced by a different one from the license's set: set[1] if
			// it was set[0], otherwise set[0].
			string changed = code.Substring(0, code.Length - 1) + (last == info.CharacterSet[0] ? info.CharacterSet[1] : info.CharacterSet[0]);
			using (CheckDeactivationConfirmationForm form = new CheckDeactivationConfirmationForm(license))
			{
				form.Show();
				F<DateTimePicker>(form, "_deactivationDate").Value = DateTime.Today;
				string shown = null;
				foreach (string c in new[] { code, changed })
				{
					F<Control>(form, "_confirmationCodeText").Text = c;
					Answering(() => Call(form, "_ok_Click"), f => { shown = f.Text + ": " + Texts(f); f.DialogResult = DialogResult.OK; });
					// The unchanged code is valid and the edited one INVALID, as the result
					// dialog's title and text show.
					Assert.Contains(c == code ? "Valid: [The confirmation code is valid.]" : "Invalid: [The confirmation code is INVALID.]", shown);
				}
			}
		}

		[Fact]
		public void CompareThisMachinesHashWithAProfilesOverEditedHardware()
		{
			string mine = MachineProfile.Profile.Hash;
			// Another machine: this one's hardware but for its name, which every machine has.
			string profile = new MachineProfile(new[] { MachineProfileEntryType.Cpu, MachineProfileEntryType.Memory, MachineProfileEntryType.HardDisk, MachineProfileEntryType.NetworkAdapter, MachineProfileEntryType.MachineId }.Select(t => new MachineProfileEntry(t, 1, 1))).Hash;
			using (CompareMachineHashesForm form = new CompareMachineHashesForm(null))
			{
				form.Show();
				// Select Hardware, by hand: the machine name weighs 4.
				Answering(() => Call(form, "_selectHardware_Click"), Result(DialogResult.Retry), f =>
				{
					Assert.IsType<HardwareListEditorForm>(f);
					Mapper entries = F<Mapper>(f, "_hardwareCollection");
					foreach (Row row in F<Grid>(f, "_hardwareList").Rows)
						if (((MachineProfileEntry)entries.GetRealObject(row.ListObject)).Type == MachineProfileEntryType.MachineName)
							row.Cells["Weight"].Value = 4;
					Call(f, "_ok_Click");
				});
				F<Control>(form, "_machineOneText").Text = mine;
				Mapper results = F<Mapper>(form, "_hardwareCollection");
				foreach (string other in new[] { mine, profile })
				{
					F<Control>(form, "_machineTwoText").Text = other;
					Call(form, "_compare_Click");
					// Each result row's values are joined by "=" and the rows by ";".
					string rows = string.Join(";", Enumerable.Range(0, results.Count).Select(i => string.Join("=", (object[])results.GetRealObject(results[i]))));
					// The same hash differs by 0; the other lacks only the name, so the rating is
					// that entry's weight, 4, and activation is required.
					Assert.Equal(other == mine ? "0" : "4", F<Control>(form, "_differenceRating").Text);
					Assert.Equal(other == mine ? "No" : "Yes", F<Control>(form, "_requiresActivation").Text);
					// The machine type follows the first hash only.
					Assert.Equal(MachineProfile.IsLaptopHash(mine) ? "Laptop" : "Desktop", F<Control>(form, "_machineType").Text);
					Assert.Equal(other == mine ? "Identical=" : "MachineName=No Match", rows);
				}
			}
			// No error box opened during the comparisons.
			Assert.Empty(_shown.Where(x => x.StartsWith("MessageBoxEx: Error")));
		}
	}
}
