using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using ZaltaVex.AppDom.v3;

namespace Security.Tests
{
	/// <summary>
	/// An add-on component a Manager test registers: once the Manager has started it runs the job named
	/// by MANAGER_JOB on the UI thread through the program's own commands, answers the dialogs that open
	/// (writing down what they show) and writes the lines to MANAGER_RESULT; then it ends the process.
	/// It also offers a local update file, as a component with downloadable updates does.
	/// </summary>
	public class ManagerDriver : ApplicationComponent, Elrora.Shared.ISupportDownloadableUpdates
	{
		// Built in for the job that has only the refused licence editor as an add-on, so that no add-on of its own counts as licensed.
		public ManagerDriver() : base(Environment.GetEnvironmentVariable("MANAGER_JOB") == "NoLicences") {}
		public Uri UpdateManifestUrl { get { string u = Environment.GetEnvironmentVariable("MANAGER_UPDATE"); return u == null ? null : new Uri(u); } }

		static StreamWriter _out;
		public static Thread LazyThread;
		public static string Arg { get { return Environment.GetEnvironmentVariable("MANAGER_ARG"); } }
		public static void Say(string line) { _out.WriteLine(line); _out.Flush(); }
		/// <summary>Answers for the dialogs that open: form type name to action; others are noted and cancelled.</summary>
		public static readonly System.Collections.Generic.Dictionary<string, Action<Form>> Answers = new System.Collections.Generic.Dictionary<string, Action<Form>>();
		static readonly System.Collections.Generic.List<Form> _seen = new System.Collections.Generic.List<Form>();

		public override void Initialize()
		{
			string job = Environment.GetEnvironmentVariable("MANAGER_JOB");
			if (job == null)
				return;
			_out = new StreamWriter(Environment.GetEnvironmentVariable("MANAGER_RESULT"), true);
			if (job == "NoLicences")
			{
				// The start stops after the message: the boxes are answered as a click would, outside a timer's tick.
				Answers["MessageBoxEx"] = f => ThreadPool.QueueUserWorkItem(x => f.BeginInvoke((MethodInvoker)delegate { f.DialogResult = DialogResult.OK; }));
				DomApplication.Quitting += delegate { Say("END"); };
			}
			// Dialogs may open before the Manager has started (a file from the command line opens first).
			System.Windows.Forms.Timer watch = new System.Windows.Forms.Timer();
			watch.Interval = 300;
			watch.Tick += delegate { Answer(); };
			watch.Start();
		}

		/// <summary>The Manager has started and is idle: the job runs next, outside the lazy initialization of the components.</summary>
		public override void LazyInitialize()
		{
			string job = Environment.GetEnvironmentVariable("MANAGER_JOB");
			if (job == null)
				return;
			LazyThread = Thread.CurrentThread;
			ZaltaVex.Manager.MainForm.TheForm.BeginInvoke((MethodInvoker)delegate
			{
				try { typeof(ManagerJobs).GetMethod(job).Invoke(null, null); }
				catch (TargetInvocationException e) { Say("ERROR " + e.InnerException); }
				Say("END");
				// Exit ends the Manager as a user's does: the process must end of itself.
				if (job != "Exit")
					Environment.Exit(0);
			});
		}

		static void Answer()
		{
			foreach (Form f in Application.OpenForms)
			{
				if (!f.Visible || _seen.Contains(f) || f == ZaltaVex.Manager.MainForm.TheForm || f.GetType().Name == "DocumentForm" || f.GetType().Name == "SplashForm")
					continue;
				_seen.Add(f);
				Say("FORM " + f.GetType().Name + " (" + f.Text + "): " + Texts(f));
				Action<Form> a;
				if (!Answers.TryGetValue(f.GetType().Name, out a) && !Answers.TryGetValue("*", out a))
					a = x => x.DialogResult = DialogResult.Cancel;
				// Answered from a timer of its own, so that an answer may open further dialogs.
				Later(delegate
				{
					try { a(f); }
					catch (Exception e) { Say("ERROR answering " + e); f.DialogResult = DialogResult.Cancel; }
				});
				return;
			}
		}

		/// <summary>Runs the action once, shortly, from a timer of its own.</summary>
		public static void Later(Action action)
		{
			System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
			t.Interval = 200;
			t.Tick += delegate { t.Stop(); t.Dispose(); action(); };
			t.Start();
		}

		public static string Texts(Control c)
		{
			StringBuilder sb = new StringBuilder();
			foreach (Control child in c.Controls)
			{
				if (child.Visible && !string.IsNullOrEmpty(child.Text))
					sb.Append('[').Append(child.Text.Replace("\n", " ").Replace("\r", "")).Append(']');
				sb.Append(Texts(child));
			}
			return sb.ToString();
		}

		public static T Find<T>(Control c, Predicate<T> match) where T : Control
		{
			foreach (Control child in c.Controls)
			{
				T t = child as T;
				if (t != null && match(t))
					return t;
				t = Find(child, match);
				if (t != null)
					return t;
			}
			return null;
		}

		public static object Field(object o, string name)
		{
			return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(o);
		}

		/// <summary>Fills in a Mono file dialog: notes its file types, types the path and presses Open/Save.</summary>
		public static void FileDialog(Form f, string path)
		{
			ComboBox types = Find<ComboBox>(f, c => c.DropDownStyle == ComboBoxStyle.DropDownList && c.GetType() == typeof(ComboBox));
			StringBuilder sb = new StringBuilder();
			foreach (object item in types.Items)
				sb.Append(item).Append(';');
			Say("FILETYPES " + sb);
			Find<ComboBox>(f, c => c.DropDownStyle == ComboBoxStyle.DropDown && c.GetType() == typeof(ComboBox)).Text = path;
			Find<Button>(f, b => b.Text.Replace("&", "") == "Open" || b.Text.Replace("&", "") == "Save").PerformClick();
		}

		/// <summary>Runs a command as the ribbon does when it is clicked.</summary>
		public static void Click(string commandId)
		{
			Say("CLICK " + commandId);
			DomApplication.Commands[commandId].OnClick(new TargetElementEventArgs(DomApplication.Commands[commandId], null));
			Application.DoEvents();
		}
	}

	/// <summary>The jobs ManagerDriver runs inside the Manager, one a test.</summary>
	public static class ManagerJobs
	{
		static void Say(string s) { ManagerDriver.Say(s); }

		/// <summary>Notes the main window, then waits for the files named on the command lines to open.</summary>
		public static void Start()
		{
			ZaltaVex.Manager.MainForm form = ZaltaVex.Manager.MainForm.TheForm;
			Say("MAIN " + form.Visible + " " + form.Text);
			Say("STATUSBAR " + ((Control)ManagerDriver.Field(form, "_status")).Visible);
			Say("AUTOHIDE " + ((Control)ManagerDriver.Field(form, "_MainFormAutoHideControl")).Visible);
			// the splash closes on an idle pass after the start, by a call to its own thread
			for (DateTime until = DateTime.Now.AddSeconds(10); DateTime.Now < until && ZaltaVex.Manager.SplashForm.TheForm != null; Thread.Sleep(100))
				Application.DoEvents();
			foreach (Form f in Application.OpenForms)
				Say("OPENFORM " + f.GetType().Name + " " + f.Visible + " " + f.Text);
			// the splash's thread ends with it, and the idle work (the components' lazy start) is not its
			Thread splash = (Thread)ManagerDriver.Field(typeof(ZaltaVex.Manager.Program).GetField("_splash", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null), "_thread");
			for (DateTime until = DateTime.Now.AddSeconds(10); DateTime.Now < until && splash.IsAlive; Thread.Sleep(100))
				Application.DoEvents();
			Say("SPLASHTHREAD " + splash.IsAlive + " " + (splash == ManagerDriver.LazyThread));
			File.WriteAllText(ManagerDriver.Arg, "ready");
			DateTime end = DateTime.Now.AddSeconds(40);
			while (DateTime.Now < end && DomApplication.Documents.Count < 3)
			{
				Application.DoEvents();
				Thread.Sleep(100);
			}
			foreach (Document d in DomApplication.Documents)
				Say("DOC " + d.DocumentType.TypeId + " " + d.Name + " " + d.Path);
		}
	

		/// <summary>About: version, machine id, loaded assemblies, Copy Details.</summary>
		public static void About()
		{
			ManagerDriver.Answers["AboutForm"] = delegate(Form f)
			{
				foreach (ListViewItem item in ((ListView)ManagerDriver.Field(f, "_assemblyList")).Items)
					Say("ASSEMBLY " + item.Text + " " + (item.SubItems.Count > 1 ? item.SubItems[1].Text : ""));
				((Button)ManagerDriver.Field(f, "_copy")).PerformClick();
				string copied = Clipboard.GetText();
				Say("COPIED " + copied.Length + " " + copied.Replace("\r", "").Replace("\n", " | "));
				f.DialogResult = DialogResult.OK;
			};
			Say("PROFILE " + ZaltaVex.Licensing.v3.MachineProfile.Profile.Hash);
			ManagerDriver.Click("HelpAbout");
		}

		/// <summary>F1 and the Help menu with no help viewer installed.</summary>
		public static void Help()
		{
			ManagerDriver.Answers["MessageBoxEx"] = f => f.DialogResult = DialogResult.OK;
			Message msg = new Message();
			Say("F1 " + typeof(Form).GetMethod("ProcessCmdKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ZaltaVex.Manager.MainForm.TheForm, new object[] { msg, Keys.F1 }));
			Application.DoEvents();
			ManagerDriver.Click("HelpContents");
			ManagerDriver.Click("HelpIndex");
		}

		static Control Page(Form options, string name)
		{
			Infragistics.Win.UltraWinTree.UltraTree tree = (Infragistics.Win.UltraWinTree.UltraTree)ManagerDriver.Field(options, "_optionsList");
			foreach (Infragistics.Win.UltraWinTree.UltraTreeNode node in tree.Nodes[0].Nodes)
				if (node.Text == name)
					node.Selected = true;
			Application.DoEvents();
			Control page = ((Control)ManagerDriver.Field(options, "_optionsGroup")).Controls[0];
			Say("PAGE " + name + " " + page.GetType().Name + ": " + ManagerDriver.Texts(page));
			return page;
		}

		/// <summary>Options: General, Startup and Components (Add through PickTypeForm, Remove), then OK.</summary>
		public static void Options()
		{
			ZaltaVex.Manager.Settings.Manager.RecentFiles.Mrus = new string[] { "a.translation", "b.translation" };
			ManagerDriver.Answers["DialogForm"] = f => ManagerDriver.FileDialog(f, typeof(ManagerDriver).Assembly.Location);
			ManagerDriver.Answers["PickTypeForm"] = delegate(Form f)
			{
				((Button)ManagerDriver.Field(f, "_browseAssembly")).PerformClick();
				foreach (ListViewItem item in ((ListView)ManagerDriver.Field(f, "_typeList")).Items)
				{
					Say("PICKTYPE " + item.Name);
					item.Checked = item.Name == typeof(TestAppDomComponent).FullName;
				}
				((Button)ManagerDriver.Field(f, "_ok")).PerformClick();
			};
			ManagerDriver.Answers["OptionsForm"] = delegate(Form f)
			{
				Control general = Page(f, "General");
				((TextBox)ManagerDriver.Field(general, "_historyCount")).Text = "3";
				((CheckBox)ManagerDriver.Field(general, "_saveWindowPosition")).Checked = false;
				ComboBox scheme = (ComboBox)ManagerDriver.Field(general, "_colorSchemeSelect");
				Say("SCHEMES " + scheme.Items.Count + " " + scheme.SelectedItem);
				scheme.SelectedItem = Infragistics.Win.Office2007ColorScheme.Black;
				((Button)ManagerDriver.Field(general, "_clearHistory")).PerformClick();
				Say("MRUS " + ZaltaVex.Manager.Settings.Manager.RecentFiles.Mrus.Length);
				((Button)ManagerDriver.Field(general, "_resetMessageBoxHistory")).PerformClick();
				Control startup = Page(f, "Startup");
				((CheckBox)ManagerDriver.Field(startup, "_checkForUpdates")).Checked = true;
				((CheckBox)ManagerDriver.Field(startup, "_showSplashScreen")).Checked = false;
				Control components = Page(f, "Components");
				ListView list = (ListView)ManagerDriver.Field(components, "_components");
				((Button)ManagerDriver.Field(components, "_add")).PerformClick();
				foreach (ListViewItem item in list.Items)
					Say("COMPONENT " + item.Text + " " + item.Checked);
				Say("LOADED " + (DomApplication.Components.GetByType(typeof(TestAppDomComponent).FullName) != null));
				foreach (ListViewItem item in list.Items)
					item.Selected = ((DomSettings.Dom.Component)item.Tag).Type == typeof(TestAppDomComponent).FullName;
				((Button)ManagerDriver.Field(components, "_remove")).PerformClick();
				Say("AFTERREMOVE " + list.Items.Count + " " + (DomApplication.Components.GetByType(typeof(TestAppDomComponent).FullName) != null));
				((Button)ManagerDriver.Field(f, "_ok")).PerformClick();
			};
			ManagerDriver.Click("ToolsOptions");
			Say("SETTINGS " + ZaltaVex.Manager.Settings.Manager.RecentFiles.MaxCount + " " + ZaltaVex.Manager.Settings.Manager.SavePosition + " " + ZaltaVex.Manager.Settings.Manager.ColorScheme
				+ " " + ZaltaVex.Manager.Settings.Manager.CheckForUpdates + " " + ZaltaVex.Manager.Settings.Manager.ShowSplashScreen);
		}


		/// <summary>Help, Generate Support Request Package: the report is saved and its place is shown.</summary>
		public static void SupportPackage()
		{
			ManagerDriver.Answers["MessageBoxEx"] = f => f.DialogResult = DialogResult.OK;
			// a modal box before it: Mono calls the message loop ended once such a box has closed
			Elrora.Shared.MessageBoxEx.Show("Before", "ZaltaVex");
			ManagerDriver.Click("HelpGenerateSystemReport");
		}

		/// <summary>Help, Check for Updates against the local update file the driver offers.</summary>
		public static void Updates()
		{
			ManagerDriver.Answers["UpdateForm"] = delegate(Form f)
			{
				ControlsTests.Pump(() => ((Control)ManagerDriver.Field(f, "_statusLabel")).Text != "Checking for updates..." || ((Control)ManagerDriver.Field(f, "_updateFoundGroup")).Visible);
				Say("UPDATEFORM " + ManagerDriver.Texts(f));
				f.DialogResult = DialogResult.Cancel;
			};
			ManagerDriver.Click("HelpCheckForUpdates");
		}

		/// <summary>An exception no handler catches, thrown on the UI thread, reaches the crash report path.</summary>
		public static void Crash()
		{
			ManagerDriver.Answers["MessageBoxEx"] = f => f.DialogResult = DialogResult.OK;
			// A handler that throws while the window paints: the message loop hands it on as a thread exception.
			bool thrown = false;
			ZaltaVex.Manager.MainForm.TheForm.Paint += delegate { if (!thrown) { thrown = true; throw new InvalidOperationException("ManagerDriver crash"); } };
			ZaltaVex.Manager.MainForm.TheForm.Invalidate();
			ControlsTests.Pump(() => thrown);
			Say("THROWN " + thrown);
		}

		/// <summary>The translation editor: new project from a .resx, add a culture, edit, save, Build, Export.</summary>
		public static void Translation()
		{
			string dir = ManagerDriver.Arg;
			ManagerDriver.Answers["DialogForm"] = f => ManagerDriver.FileDialog(f, _path);
			ManagerDriver.Answers["MessageBoxEx"] = delegate(Form f)
			{
				ListBox cultures = ManagerDriver.Find<ListBox>(f, l => true);
				if (cultures != null)
				{
					for (int i = 0; i < cultures.Items.Count; i++)
						if (cultures.Items[i].ToString().EndsWith("[de]"))
							cultures.SelectedIndex = i;
					Say("CULTURELIST " + cultures.Items.Count + " " + cultures.SelectedItem);
				}
				f.DialogResult = DialogResult.OK;
			};
			_path = Path.Combine(dir, "Strings.resx");
			ManagerDriver.Click("FileNewTranslation");
			ManagerDriver.Click("TranslateNewCulture");
			TranslationDocument doc = (TranslationDocument)Document.Active;
			Say("INVARIANT " + (doc.AddCulture("", null) == null));
			Say("CULTURES " + doc.GetCultures().Length + " " + doc.GetCultures()[0].Attributes["code"].Value);
			Control editor = (Control)doc.ActiveEditor.EditorControl;
			Infragistics.Win.UltraWinTree.UltraTree tree = (Infragistics.Win.UltraWinTree.UltraTree)ManagerDriver.Field(editor, "_resourcesTree");
			tree.Nodes[0].Nodes[0].Selected = true;
			Application.DoEvents();
			ZaltaVex.AppDom.v3.Grid list = (ZaltaVex.AppDom.v3.Grid)ManagerDriver.Field(editor, "_resourceList");
			foreach (Infragistics.Win.UltraWinGrid.UltraGridRow row in list.Rows)
				Say("ROW " + row.Cells[0].Value + " = " + row.Cells[1].Value);
			list.Rows[0].Cells[1].Value = "Hallo";
			Say("EDITED " + doc.IsDirty);
			_path = Path.Combine(dir, "German.translation");
			ManagerDriver.Click("FileSaveAs");
			Say("SAVED " + File.ReadAllText(_path).Contains("Hallo"));
			_path = Path.Combine(dir, "Elrora.Shared.dll");
			ManagerDriver.Click("TranslateBuild");
			_path = Path.Combine(dir, "Export.resx");
			ManagerDriver.Click("TranslateExport");
			doc.AddCulture("fr", null);
			Say("CULTUREROWS " + ((ZaltaVex.AppDom.v3.Grid)ManagerDriver.Field(editor, "_cultureList")).Rows.Count);
			_path = Path.Combine(dir, "Renamed.translation");
			ManagerDriver.Click("FileSaveAs");
			Say("RENAMED " + ZaltaVex.Manager.MainForm.TheForm.Text);
		}

		static string _path;

		/// <summary>File New (type picked), Save As, the dirty-close question, Close, Open, the recent-files list.</summary>
		public static void Files()
		{
			string dir = ManagerDriver.Arg, saved = Path.Combine(dir, "Saved.translation");
			ManagerDriver.Answers["DialogForm"] = f => ManagerDriver.FileDialog(f, _path);
			ManagerDriver.Answers["NewDocumentForm"] = delegate(Form f)
			{
				ZaltaVex.AppDom.v3.Grid grid = ManagerDriver.Find<ZaltaVex.AppDom.v3.Grid>(f, g => true);
				Elrora.Shared.CollectionMapper types = (Elrora.Shared.CollectionMapper)ManagerDriver.Field(f, "_newDocumentCollection");
				foreach (Infragistics.Win.UltraWinGrid.UltraGridRow row in grid.Rows)
				{
					DocumentType t = (DocumentType)types.GetRealObject(row.ListObject);
					Say("NEWTYPE " + t.TypeId);
					if (t.TypeId == "TRANSLATION")
						row.Activate();
				}
				((Button)ManagerDriver.Field(f, "_new")).PerformClick();
			};
			_path = Path.Combine(dir, "Strings.resx");
			ManagerDriver.Click("FileNewDocument");
			Say("ACTIVE " + Document.Active.DocumentType.TypeId + " " + Document.Active.Name + " " + Document.Active.IsDirty);
			_path = saved;
			ManagerDriver.Click("FileSaveAs");
			Say("SAVED " + File.Exists(saved) + " " + Document.Active.Path + " " + Document.Active.IsDirty);
			Document.Active.IsDirty = true;
			ManagerDriver.Answers["MessageBoxEx"] = f => f.DialogResult = DialogResult.Cancel;
			ManagerDriver.Click("FileClose");
			Say("AFTERCANCEL " + DomApplication.Documents.Count);
			ManagerDriver.Answers["MessageBoxEx"] = f => f.DialogResult = DialogResult.No;
			ManagerDriver.Click("FileClose");
			Say("AFTERNO " + DomApplication.Documents.Count);
			ManagerDriver.Click("FileOpen");
			Say("OPENED " + Document.Active.Path);
			ManagerDriver.Click("FileCloseAll");
			Application.DoEvents();
			// the recent files are items of the application menu itself
			ToolStripMenuItem app = (ToolStripMenuItem)ManagerDriver.Find<MenuStrip>(ZaltaVex.Manager.MainForm.TheForm, m => true).Items[0];
			foreach (ToolStripItem item in app.DropDownItems)
				Say("MENU " + item.Text);
			foreach (ToolStripItem item in app.DropDownItems)
				if (item.Text == saved)
					item.PerformClick();
			Say("REOPENED " + DomApplication.Documents.Count + " " + Document.Active.Path);
		}

		/// <summary>
		/// Points at an item of the application menu for longer than the tip's delay, then at the tip; then presses
		/// the next item before its delay is up. Notes the tools that have tips of their own.
		/// </summary>
		public static void Hover()
		{
			ToolStripMenuItem app = (ToolStripMenuItem)ManagerDriver.Find<MenuStrip>(ZaltaVex.Manager.MainForm.TheForm, m => true).Items[0];
			ZaltaVex.Manager.ToolbarMapper mapper = (ZaltaVex.Manager.ToolbarMapper)ManagerDriver.Field(ZaltaVex.Manager.MainForm.TheForm, "_mapper");
			MethodInfo enter = typeof(ToolStripItem).GetMethod("OnMouseEnter", BindingFlags.NonPublic | BindingFlags.Instance);
			app.ShowDropDown();
			enter.Invoke(app.DropDownItems[1], new object[] { EventArgs.Empty });
			for (int i = 0; i < 20; i++) { Application.DoEvents(); Thread.Sleep(100); }
			Say("TIP " + mapper.IsTipVisible);
			foreach (Form f in Application.OpenForms)
				if (f.GetType().Name == "TipWindow")
				{
					typeof(Control).GetMethod("OnMouseEnter", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, new object[] { EventArgs.Empty });
					break;
				}
			Say("REACHED " + mapper.IsTipVisible);
			enter.Invoke(app.DropDownItems[2], new object[] { EventArgs.Empty });
			typeof(ToolStripItem).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(app.DropDownItems[2], new object[] { new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
			for (int i = 0; i < 20; i++) { Application.DoEvents(); Thread.Sleep(100); }
			Say("PRESSED " + mapper.IsTipVisible);
			foreach (ToolStrip strip in new[] { ManagerDriver.Find<ToolStrip>(ZaltaVex.Manager.MainForm.TheForm, t => !(t is MenuStrip)), app.DropDown })
				foreach (ToolStripItem item in strip.Items)
					if (item.AutoToolTip || !string.IsNullOrEmpty(item.ToolTipText))
						Say("OWNTIP " + item.Text);
		}

		/// <summary>Opens the first file of the command line again, once the later ones are in front.</summary>
		public static void Reopen()
		{
			DomApplication.Open(ManagerDriver.Arg);
			for (int i = 0; i < 10; i++) { Application.DoEvents(); Thread.Sleep(100); }
			TabControl tabs = (TabControl)ManagerDriver.Field(ManagerDriver.Field(ZaltaVex.Manager.MainForm.TheForm, "_mdiTabs"), "_tabs");
			Form form = ZaltaVex.Manager.MainForm.TheForm.ActiveMdiChild;
			Say("ACTIVE " + Document.Active.Name + " " + tabs.SelectedTab.Text + " " + form.Text + " " + form.WindowState);
		}

		/// <summary>Closes the documents other than translations (the Getting Started page), so that a translation is active.</summary>
		static void CloseOthers()
		{
			for (int i = DomApplication.Documents.Count - 1; i >= 0; i--)
				if (DomApplication.Documents[i].DocumentType.TypeId != "TRANSLATION")
					DomApplication.Documents[i].Close();
			Application.DoEvents();
		}

		/// <summary>Exit with the Getting Started page open, as its shortcut runs it: no DoEvents after it takes the quit message.</summary>
		public static void Exit()
		{
			Command exit = DomApplication.Commands["FileExit"];
			exit.OnClick(new TargetElementEventArgs(exit, null));
		}

		/// <summary>The Translate tab while a translation document is the only one, and once it has closed.</summary>
		public static void CloseLast()
		{
			Infragistics.Win.UltraWinToolbars.Ribbon ribbon = ((Infragistics.Win.UltraWinToolbars.UltraToolbarsManager)ManagerDriver.Field(ZaltaVex.Manager.MainForm.TheForm, "_mergedToolbars")).Ribbon;
			Infragistics.Win.UltraWinToolbars.ContextualTabGroup translate = ribbon.ContextualTabGroups[ribbon.ContextualTabGroups.IndexOf("TRANSLATION")];
			CloseOthers();
			Say("OPEN " + Document.Active.Name + " " + translate.Visible);
			ManagerDriver.Click("FileClose");
			Say("CLOSED " + DomApplication.Documents.Count + " " + translate.Visible);
		}

		/// <summary>F5 pressed in the translation editor, handed to the message filters as the message loop does.</summary>
		public static void Shortcut()
		{
			CloseOthers();
			Message m = Message.Create(((Control)Document.Active.ActiveEditor.EditorControl).Handle, 0x100, (IntPtr)Keys.F5, IntPtr.Zero);
			Say("F5 " + Application.FilterMessage(ref m));
		}
	}

	/// <summary>
	/// Runs ZaltaVex.Manager.exe as the README does (under Mono, with a home folder of its own so
	/// that its settings and registry stay apart), and reads its embedded resources.
	/// </summary>
	public class ManagerTests
	{
		static int RunManager(string home, string args, out string output, bool display = true)
		{
			ProcessStartInfo info = ManagerInfo(home, args);
			// With no display the error box cannot show (and so cannot wait for a click); the error report is saved all the same.
			if (!display)
				info.EnvironmentVariables.Remove("DISPLAY");
			using (Process p = Process.Start(info))
			{
				Func<string> stdout = ReadToEnd(p.StandardOutput), stderr = ReadToEnd(p.StandardError);
				if (!p.WaitForExit(60000))
				{
					p.Kill();
					throw new TimeoutException("ZaltaVex.Manager did not exit");
				}
				output = stdout() + stderr();
				return p.ExitCode;
			}
		}

		/// <summary>Reads a child's output to its end on a thread of its own: a pool thread waiting for the child would be missed by the pool's other work.</summary>
		static Func<string> ReadToEnd(StreamReader reader)
		{
			string text = null;
			Thread t = new Thread(() => text = reader.ReadToEnd());
			t.IsBackground = true;
			t.Start();
			return () => { t.Join(); return text; };
		}

		/// <summary>True when some file under the folder mentions the text (settings files and the Mono registry).</summary>
		static bool Mentions(string folder, string text)
		{
			foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
				if (File.ReadAllText(file).IndexOf(text, StringComparison.Ordinal) >= 0)
					return true;
			return false;
		}

		static ProcessStartInfo ManagerInfo(string home, string args)
		{
			ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(ProgramTests.Bin, "ZaltaVex.Manager.exe") + "\" " + args);
			info.UseShellExecute = false;
			info.RedirectStandardOutput = info.RedirectStandardError = true;
			info.EnvironmentVariables["HOME"] = home;
			info.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine(home, "data");
			info.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(home, "config");
			info.EnvironmentVariables["MONO_IOMAP"] = "all";
			// The single-instance port follows the user name: one of its own per home keeps test runs apart.
			info.EnvironmentVariables["USER"] = "t" + Path.GetFileName(home);
			return info;
		}

		/// <summary>
		/// Starts the Manager with ManagerDriver registered as an add-on (and its settings pointing the
		/// catalogue at the embedded file), lets the driver run the job, and returns what it wrote.
		/// </summary>
		static string Drive(string home, string job, string args = "", string arg = null, string update = null, Action whileRunning = null, string components = "")
		{
			string folder = Path.Combine(home, "data", "VENDOR INC", "ZaltaVex", "3.0");
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, "ZaltaVex.Manager.settings"),
				"<Settings><Manager componentsUrl=\"asmres://ZaltaVex/Resources/Components.xml\" checkForUpdates=\"False\" showGettingStarted=\"True\" "
				// Mono's X11 layer is not safe with two UI threads: only the jobs that need the splash thread have it.
				+ "showSplashScreen=\"" + (job == "Start" || job == "Options" || job == "NoLicences") + "\" />"
				+ "<Dom><Component type=\"" + typeof(ManagerDriver).FullName + "\" path=\"" + typeof(ManagerDriver).Assembly.Location + "\" load=\"True\" />" + components + "</Dom></Settings>");
			string result = Path.Combine(home, "result.txt");
			ProcessStartInfo info = ManagerInfo(home, args);
			info.EnvironmentVariables["MANAGER_JOB"] = job;
			info.EnvironmentVariables["MANAGER_RESULT"] = result;
			if (arg != null)
				info.EnvironmentVariables["MANAGER_ARG"] = arg;
			if (update != null)
				info.EnvironmentVariables["MANAGER_UPDATE"] = update;
			using (Process p = Process.Start(info))
			{
				Func<string> output = ReadToEnd(p.StandardOutput), error = ReadToEnd(p.StandardError);
				if (whileRunning != null)
					whileRunning();
				bool exited = p.WaitForExit(60000);
				if (!exited)
					p.Kill();
				string text = (File.Exists(result) ? File.ReadAllText(result) : "") + (exited ? "" : "KILLED");
				Assert.True(text.Contains("END"), text + output() + error());
				return text;
			}
		}

		static string WriteTranslation(string folder, string name)
		{
			string resx = Path.Combine(folder, "Strings.resx");
			string root = "<root><collection id=\"c\" name=\"Strings\"><group id=\"g\" name=\"Messages\" class=\"Messages\" /></collection>"
				+ "<data name=\"Hello\" group=\"g\"><value>Hello</value></data></root>";
			File.WriteAllText(resx, "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + root);
			string path = Path.Combine(folder, name + ".translation");
			File.WriteAllText(path, "<?xml version=\"1.0\" encoding=\"UTF-8\"?><TranslationProject version=\"1.0\"><Source path=\"" + resx + "\">" + root + "</Source></TranslationProject>");
			return path;
		}

		[Fact]
		public void StartsOnceAndOpensTheFilesOfEachStart()
		{
			string home = ProgramTests.NewFolder();
			string first = WriteTranslation(home, "First"), second = WriteTranslation(home, "Second");
			string ready = Path.Combine(home, "ready");
			string secondOutput = null;
			int secondExit = -1;
			string result = Drive(home, "Start", "\"" + first + "\"", ready, null, delegate
			{
				for (int i = 0; i < 400 && !File.Exists(ready); i++)
					Thread.Sleep(100);
				secondExit = RunManager(home, "\"" + second + "\"", out secondOutput);
			});
			Assert.Equal(0, secondExit);
			Assert.Contains("MAIN True Getting Started - ZaltaVex Software Protection System", result);
			Assert.Contains("AUTOHIDE False", result);
			Assert.DoesNotContain("OPENFORM SplashForm True", result);
			Assert.Contains("SPLASHTHREAD False False", result);
			Assert.Contains("DOC BROWSER", result);
			Assert.Contains("DOC TRANSLATION First.translation " + first, result);
			Assert.Contains("DOC TRANSLATION Second.translation " + second, result);
		}

		[Fact]
		public void FileCommandsWorkOnTranslationDocuments()
		{
			string home = ProgramTests.NewFolder();
			WriteTranslation(home, "Unused");
			string saved = Path.Combine(home, "Saved.translation");
			string result = Drive(home, "Files", "", home);
			Assert.Contains("NEWTYPE TRANSLATION", result);
			Assert.Contains("ACTIVE TRANSLATION", result);
			Assert.Contains("SAVED True " + saved + " False", result);
			Assert.Contains("FORM MessageBoxEx (Save Changes): [The document \"Saved.translation\" has unsaved changes. Do you want to save them?]", result);
			Assert.Contains("AFTERCANCEL 2", result);
			Assert.Contains("AFTERNO 1", result);
			Assert.Contains("*.translation", result.Substring(result.IndexOf("CLICK FileOpen")));
			Assert.Contains("OPENED " + saved, result);
			Assert.Contains("MENU " + saved, result);
			Assert.DoesNotContain("[[", result);
			Assert.Contains("REOPENED 1 " + saved, result);
			Assert.DoesNotContain("ERROR", result);
		}

		[Fact]
		public void AboutShowsTheMachineIdAndCopiesTheDetails()
		{
			string result = Drive(ProgramTests.NewFolder(), "About");
			string id = result.Substring(8, result.IndexOf('\n') - 8);
			Assert.Contains("[Copy Details][Machine ID: " + id + "]", result);
			Assert.Contains("ASSEMBLY ZaltaVex.Manager 3.0.0.0", result);
			Assert.Contains("ASSEMBLY ZaltaVex.Licensing.v3", result);
			Assert.Contains("Machine ID: " + id + " | ", result.Substring(result.IndexOf("COPIED")));
			Assert.DoesNotContain("ERROR", result);
		}

		[Fact]
		public void HelpWithNoViewerShowsTheFallbackOnce()
		{
			string result = Drive(ProgramTests.NewFolder(), "Help");
			Assert.Contains("FORM MessageBoxEx (Help Not Installed): [HTML Help 2.0 is not installed.", result);
			Assert.Contains("[Browse Help Online][Download .NET SDK]", result);
			Assert.Contains("F1 True", result);
			Assert.Equal(1, result.Split(new string[] { "Help Not Installed" }, StringSplitOptions.None).Length - 1);
			Assert.DoesNotContain("ERROR", result);
		}

		[Fact]
		public void OptionsEditTheSettingsAndTheComponents()
		{
			string home = ProgramTests.NewFolder();
			string result = Drive(home, "Options");
			Assert.Contains("PAGE General GeneralOptionEditor", result);
			Assert.Contains("MRUS 0", result);
			Assert.Contains("PAGE Startup StartupOptionEditor: [Startup Options][Show &splash screen at startup]", result);
			Assert.Contains("FILETYPES Assembly Files (*.dll;*.exe);", result);
			Assert.Contains("PICKTYPE " + typeof(TestAppDomComponent).FullName, result);
			Assert.Contains("COMPONENT TestAppDomComponent True", result);
			Assert.Contains("LOADED True", result);
			Assert.Contains("AFTERREMOVE 3 False", result);
			Assert.Contains("SETTINGS 3 False Black True False", result);
			Assert.False(Mentions(Path.Combine(home, "data"), typeof(TestAppDomComponent).FullName));
			Assert.DoesNotContain("ERROR", result);
		}

		[Fact]
		public void SupportPackageIsASecurePackage()
		{
			string home = ProgramTests.NewFolder();
			string result = Drive(home, "SupportPackage");
			string[] reports = Directory.GetFiles(Path.Combine(home, "data", "Elrora", "ErrorReports"));
			Assert.Single(reports);
			Assert.Contains("FORM MessageBoxEx (ZaltaVex): [A system report was saved to " + reports[0] + ".]", result);
			Elrora.Shared.SecurePackage package = new Elrora.Shared.SecurePackage();
			package.Load(reports[0], "Elrora.Shared.ErrorReport");
			Assert.Contains("SystemReport", System.Text.Encoding.UTF8.GetString(package.Files[0].Data));
		}

		[Fact]
		public void ChecksForUpdatesInALocalFile()
		{
			string home = ProgramTests.NewFolder();
			string update = Path.Combine(home, "update.xml");
			File.WriteAllText(update, "<Update><Title>ZaltaVex 9</Title><Description>A newer build.</Description><Version>9.0.0.0</Version>"
				+ "<DownloadUrl>setup.exe</DownloadUrl><FileName>setup.exe</FileName></Update>");
			string result = Drive(home, "Updates", update: new Uri(update).AbsoluteUri);
			Assert.Contains("UPDATEFORM", result);
			Assert.Contains("ZaltaVex 9", result.Substring(result.IndexOf("UPDATEFORM")));
			Assert.DoesNotContain("ERROR", result);
		}

		[Fact]
		public void AnUnhandledExceptionIsReported()
		{
			string home = ProgramTests.NewFolder();
			string result = Drive(home, "Crash");
			string[] reports = Directory.GetFiles(Path.Combine(home, "data", "Elrora", "ErrorReports"));
			Assert.Single(reports);
			Assert.Contains("THROWN True", result);
			Assert.Contains("FORM MessageBoxEx (Error): [ManagerDriver crash  An error report was saved to " + reports[0], result);
			Elrora.Shared.SecurePackage package = new Elrora.Shared.SecurePackage();
			package.Load(reports[0], "Elrora.Shared.ErrorReport");
			Assert.Contains("ManagerDriver crash", System.Text.Encoding.UTF8.GetString(package.Files[0].Data));
		}

		[Fact]
		public void TheTranslationEditorAddsACultureBuildsAndExports()
		{
			string home = ProgramTests.NewFolder();
			WriteTranslation(home, "Unused");
			File.Copy(Path.Combine(ProgramTests.Bin, "Elrora.Shared.dll"), Path.Combine(home, "Elrora.Shared.dll"));
			string result = Drive(home, "Translation", "", home);
			Assert.Matches("CULTURELIST [1-9][0-9]+ German \\[de\\]", result);
			Assert.Contains("INVARIANT True", result);
			Assert.Contains("CULTURES 1 de", result);
			Assert.Contains("ROW Hello = Hello", result);
			Assert.Contains("EDITED True", result);
			Assert.Contains("SAVED True", result);
			Assert.Contains("Translation output complete.", result);
			Assert.True(File.Exists(Path.Combine(home, "de", "Elrora.Shared.resources.dll")), result);
			Assert.Contains("Hallo", File.ReadAllText(Path.Combine(home, "Export.de.resx")));
			Assert.Contains("CULTUREROWS 2", result);
			Assert.Contains("RENAMED Renamed.translation - ", result);
			Assert.DoesNotContain("ERROR", result);
		}

		[Fact]
		public void WithOnlyTheRefusedLicenceEditorTheManagerSaysNoComponentIsLicensedAndExits()
		{
			string home = ProgramTests.NewFolder();
			string editor = Path.Combine(ProgramTests.Bin, "ZaltaVex.Licensing.EldeVan.v3.dll");
			string result = Drive(home, "NoLicences", components: "<Component type=\"" + typeof(ZaltaVex.Licensing.EldeVan.v3.LicenseComponent).FullName + "\" path=\"" + editor + "\" load=\"True\" />");
			Assert.Contains("FORM MessageBoxEx (No Licenses): [No licensed components could be found.", result);
			Assert.DoesNotContain("KILLED", result);
		}

		[Fact]
		public void InstallRegistersTheComponentsAndUninstallRemovesThem()
		{
			string home = ProgramTests.NewFolder();
			// This test assembly holds an add-on component (TestAppDomComponent, beside the AppDom tests).
			string assembly = typeof(TestAppDomComponent).Assembly.Location;
			string output;

			Assert.Equal(0, RunManager(home, "/install \"" + assembly + "\"", out output));
			Assert.True(Mentions(home, typeof(TestAppDomComponent).FullName), output);

			Assert.Equal(0, RunManager(home, "/uninstall \"" + assembly + "\"", out output));
			Assert.False(Mentions(home, typeof(TestAppDomComponent).FullName), output);
		}

		[Fact]
		public void InstallOfAMissingFileExitsOne()
		{
			string home = ProgramTests.NewFolder();
			string output;
			Assert.Equal(1, RunManager(home, "/install \"" + Path.Combine(home, "missing.dll") + "\"", out output, false));
			Assert.NotEmpty(Directory.GetFiles(home, "ErrorReport-*.report", SearchOption.AllDirectories));
		}

		[Fact]
		public void TheResourcesTheCodeLoadsAreEmbedded()
		{
			Assembly manager = Assembly.LoadFrom(Path.Combine(ProgramTests.Bin, "ZaltaVex.Manager.exe"));
			string[] names = manager.GetManifestResourceNames();
			foreach (string name in new string[] {
				"ZaltaVex_Manager.resources", "ZaltaVex.Manager.Settings.schema",
				"ZaltaVex.Manager.Properties.Resources.resources", "ZaltaVex.Manager.MainForm.resources",
				"ZaltaVex.Manager.Resources.Graphics.Splash.png", "ZaltaVex.Manager.Resources.Graphics.About.png",
				"ZaltaVex.Manager.Resources.Html.GettingStarted.html", "ZaltaVex.Manager.Resources.Components.xml" })
				Assert.Contains(name, names);

			string html = Elrora.Shared.ResourceUtility.GetEmbeddedText("Resources.Html.GettingStarted.html", manager.GetType("ZaltaVex.Manager.Program"));
			Assert.Contains("{RECENTDOCUMENTS}", html);
			Assert.Contains("{INSTALLEDLIST}", html);

			Assert.Equal("Dynamic Assembly", new Elrora.Shared.StaticResources("ZaltaVex_Manager", manager).GetString("M_DynamicAssembly", true));
		}

		[Fact]
		public void TheComponentCatalogueReadsFromALocalFile()
		{
			Assembly manager = Assembly.LoadFrom(Path.Combine(ProgramTests.Bin, "ZaltaVex.Manager.exe"));
			string file;
			using (Stream s = Elrora.Shared.Toolbox.GetResource("asmres://ZaltaVex/Resources/Components.xml", out file, TimeSpan.FromDays(1)))
			{
				Assert.NotNull(s);
				Assert.Contains("<Components>", new StreamReader(s).ReadToEnd());
			}
		}

		[Fact]
		public void TipsOverMenusKeepTheManagerRunningAndTakeNoClicks()
		{
			string result = Drive(ProgramTests.NewFolder(), "Hover");
			Assert.Contains("TIP True", result);
			// a tip never takes a click: it closes when the pointer reaches it or the tool is pressed, and the strips show none of their own
			Assert.Contains("REACHED False", result);
			Assert.Contains("PRESSED False", result);
			Assert.DoesNotContain("OWNTIP", result);
			Assert.DoesNotContain("ERROR", result);
		}

		[Fact]
		public void ExitWithADocumentOpenEndsTheManagerAndReportsNoError()
		{
			string home = ProgramTests.NewFolder();
			string result = Drive(home, "Exit");
			Assert.DoesNotContain("KILLED", result);
			Assert.Empty(Directory.GetFiles(home, "ErrorReport-*.report", SearchOption.AllDirectories));
		}

		[Fact]
		public void OpeningAnOpenFileActivatesItsTab()
		{
			string home = ProgramTests.NewFolder();
			string first = WriteTranslation(home, "First"), second = WriteTranslation(home, "Second");
			string result = Drive(home, "Reopen", "\"" + first + "\" \"" + second + "\"", first);
			Assert.Contains("ACTIVE First.translation First.translation First.translation Maximized", result);
		}

		[Fact]
		public void TheTranslateTabHidesOnceTheLastDocumentCloses()
		{
			string home = ProgramTests.NewFolder();
			string result = Drive(home, "CloseLast", "\"" + WriteTranslation(home, "Only") + "\"");
			Assert.Contains("OPEN Only.translation True", result);
			Assert.Contains("CLOSED 0 False", result);
		}

		[Fact]
		public void ARibbonToolsShortcutRunsFromTheEditor()
		{
			string home = ProgramTests.NewFolder();
			string result = Drive(home, "Shortcut", "\"" + WriteTranslation(home, "Keys") + "\"");
			Assert.Contains("F5 True", result);
			Assert.Contains("[Please add at least one culture.]", result);
		}
	}
}
