using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Xunit;

namespace Security.Tests
{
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
