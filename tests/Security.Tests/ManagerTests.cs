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
		public ManagerDriver() : base(false) {}
		public Uri UpdateManifestUrl { get { string u = Environment.GetEnvironmentVariable("MANAGER_UPDATE"); return u == null ? null : new Uri(u); } }

		static StreamWriter _out;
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
			// Dialogs may open before the Manager has started (a file from the command line opens first).
			System.Windows.Forms.Timer watch = new System.Windows.Forms.Timer();
			watch.Interval = 300;
			watch.Tick += delegate { Answer(); };
			watch.Start();
			DomApplication.Started += delegate
			{
				System.Windows.Forms.Timer start = new System.Windows.Forms.Timer();
				start.Interval = 1500;
				start.Tick += delegate
				{
					start.Stop();
					try { typeof(ManagerJobs).GetMethod(job).Invoke(null, null); }
					catch (TargetInvocationException e) { Say("ERROR " + e.InnerException); }
					Say("END");
					Environment.Exit(0);
				};
				start.Start();
			};
		}

		static void Answer()
		{
			foreach (Form f in Application.OpenForms)
			{
				if (!f.Visible || _seen.Contains(f) || f == ZaltaVex.Manager.MainForm.TheForm || f.GetType().Name == "DocumentForm" || f.GetType().Name == "SplashForm")
					continue;
				_seen.Add(f);
				Say("FORM " + f.GetType().Name + ": " + Texts(f));
				Action<Form> a;
				try
				{
					if (Answers.TryGetValue(f.GetType().Name, out a) || Answers.TryGetValue("*", out a))
						a(f);
					else
						f.DialogResult = DialogResult.Cancel;
				}
				catch (Exception e) { Say("ERROR answering " + e); f.DialogResult = DialogResult.Cancel; }
				return;
			}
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
			foreach (Form f in Application.OpenForms)
				Say("OPENFORM " + f.GetType().Name + " " + f.Visible + " " + f.Text);
			File.WriteAllText(ManagerDriver.Arg, "ready");
			DateTime end = DateTime.Now.AddSeconds(60);
			while (DateTime.Now < end && DomApplication.Documents.Count < 3)
			{
				Application.DoEvents();
				Thread.Sleep(100);
			}
			foreach (Document d in DomApplication.Documents)
				Say("DOC " + d.DocumentType.TypeId + " " + d.Name + " " + d.Path);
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
			ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(ProgramTests.Bin, "ZaltaVex.Manager.exe") + "\" " + args);
			info.UseShellExecute = false;
			info.RedirectStandardOutput = info.RedirectStandardError = true;
			info.EnvironmentVariables["HOME"] = home;
			info.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine(home, "data");
			info.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(home, "config");
			info.EnvironmentVariables["MONO_IOMAP"] = "all";
			// With no display the error box cannot show (and so cannot wait for a click); the error report is saved all the same.
			if (!display)
				info.EnvironmentVariables.Remove("DISPLAY");
			using (Process p = Process.Start(info))
			{
				output = p.StandardOutput.ReadToEndAsync().Result + p.StandardError.ReadToEnd();
				if (!p.WaitForExit(120000))
				{
					p.Kill();
					throw new TimeoutException("ZaltaVex.Manager did not exit: " + output);
				}
				return p.ExitCode;
			}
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
			return info;
		}

		/// <summary>
		/// Starts the Manager with ManagerDriver registered as an add-on (and its settings pointing the
		/// catalogue at the embedded file), lets the driver run the job, and returns what it wrote.
		/// </summary>
		static string Drive(string home, string job, string args = "", string arg = null, string update = null, Action whileRunning = null)
		{
			string folder = Path.Combine(home, "data", "VENDOR INC", "ZaltaVex", "3.0");
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, "ZaltaVex.Manager.settings"),
				"<Settings><Manager componentsUrl=\"asmres://ZaltaVex/Resources/Components.xml\" checkForUpdates=\"False\" showGettingStarted=\"True\" />"
				+ "<Dom><Component type=\"" + typeof(ManagerDriver).FullName + "\" path=\"" + typeof(ManagerDriver).Assembly.Location + "\" load=\"True\" /></Dom></Settings>");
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
				var output = p.StandardOutput.ReadToEndAsync();
				var error = p.StandardError.ReadToEndAsync();
				if (whileRunning != null)
					whileRunning();
				if (!p.WaitForExit(180000))
					p.Kill();
				string text = File.Exists(result) ? File.ReadAllText(result) : "";
				Assert.True(text.Contains("END"), text + output.Result + error.Result);
				return text;
			}
		}

		static string WriteTranslation(string folder, string name)
		{
			string resx = Path.Combine(folder, "Strings.resx");
			string root = "<root><data name=\"Hello\"><value>Hello</value></data></root>";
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
				for (int i = 0; i < 1200 && !File.Exists(ready); i++)
					Thread.Sleep(100);
				secondExit = RunManager(home, "\"" + second + "\"", out secondOutput);
			});
			Assert.Equal(0, secondExit);
			Assert.Contains("MAIN True Getting Started - ZaltaVex Software Protection System", result);
			Assert.Contains("AUTOHIDE False", result);
			Assert.DoesNotContain("OPENFORM SplashForm True", result);
			Assert.Contains("DOC BROWSER", result);
			Assert.Contains("DOC TRANSLATION First.translation " + first, result);
			Assert.Contains("DOC TRANSLATION Second.translation " + second, result);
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
	}
}
