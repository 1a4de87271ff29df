/*
 * Runs the built tools. Run starts an exe under mono, captures both of its output streams and
 * returns the exit code. FindHighestVersion skips the process and calls the tool's Go method
 * directly by reflection. NewFolder gives each test its own empty temp folder. The tests check
 * exit codes, files produced in the folder, and the messages the tools print.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Xunit;

namespace Security.Tests
{
	/// <summary>Runs the command-line programs as the README does.</summary>
	public class ProgramTests
	{
		/// <summary>
		/// The exes and Elrora.Shared.dll are looked up in the test's own base directory.
		/// </summary>
		internal static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;

		internal static int Run(string exe, string args, out string output, string folder = null)
		{
			// The exe path is quoted so that a Bin containing spaces stays one argument; args is
			// passed on unchanged.
			ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, exe) + "\" " + args);
			// When a folder is given, relative paths in args are resolved against it by the
			// started tool.
			info.WorkingDirectory = folder;
			info.UseShellExecute = false;
			// Redirecting the streams requires UseShellExecute to be false.
			info.RedirectStandardOutput = info.RedirectStandardError = true;
			using (Process p = Process.Start(info))
			{
				// Standard output is read to its end before standard error, so output holds all of
				// stdout followed by all of stderr, not interleaved.
				output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
				p.WaitForExit();
				return p.ExitCode;
			}
		}

		internal static string NewFolder()
		{
			// Format "N" gives 32 hex digits with no hyphens, so each call makes a new folder
			// name.
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			return folder;
		}

		static int FindHighestVersion(params string[] args)
		{
			Type type = Assembly.LoadFrom(Path.Combine(Bin, "FindHighestVersion.exe")).GetType("FindHighestVersion.Program");
			// The true argument lets a non-public constructor be used. args is wrapped in an
			// object array so it arrives as the single string[] parameter of Go, and the return
			// value is unboxed to int.
			return (int)type.GetMethod("Go").Invoke(Activator.CreateInstance(type, true), new object[] { args });
		}

		[Fact]
		public void FindHighestVersionReadsTheFolder()
		{
			string folder = NewFolder();
			// An empty folder passed with the /folder switch gives 0.
			Assert.Equal(0, FindHighestVersion("/folder", folder));
			File.Copy(Path.Combine(Bin, "Elrora.Shared.dll"), Path.Combine(folder, "a.dll"));
			File.WriteAllText(Path.Combine(folder, "b.dll"), "not an assembly");
			// The text file b.dll sits beside a real assembly, and the call still returns a result
			// from a.dll rather than failing.
			Assert.Equal(1024, FindHighestVersion(folder));
			// A folder that does not exist gives -1.
			Assert.Equal(-1, FindHighestVersion(Path.Combine(folder, "missing")));
		}

		[Fact]
		public void TranslationCompilerBuildsSatellites()
		{
			string folder = NewFolder();
			string target = Path.Combine(folder, "Elrora.Shared.dll");
			File.Copy(Path.Combine(Bin, "Elrora.Shared.dll"), target);
			string project = Path.Combine(folder, "p.xml");
			// The source defines Hello and Bye, but the de translation covers only Hello.
			string text = "<Project target='" + target + "'><Source path='Strings.resx'><root>" +
				"<data name='Hello'><value>Hello</value></data><data name='Bye'><value>Bye</value></data></root></Source>" +
				"<Translation code='de'><root><data name='Hello'><value>Hallo</value></data></root></Translation></Project>";
			File.WriteAllText(project, text);
			string output;
			Assert.Equal(0, Run("TranslationCompiler.exe", "/nologo \"" + project + "\"", out output));
			Assert.DoesNotContain("Copyright", output);

			// The satellite is written to a culture subfolder and named after the target with
			// .resources.dll.
			Assembly satellite = Assembly.LoadFile(Path.Combine(folder, "de", "Elrora.Shared.resources.dll"));
			Assert.Equal("de", satellite.GetName().CultureInfo.Name);
			using (var reader = new System.Resources.ResourceReader(satellite.GetManifestResourceStream("Strings.de.resources")))
			{
				var values = new System.Collections.Generic.Dictionary<string, string>();
				foreach (System.Collections.DictionaryEntry e in reader)
					values[(string)e.Key] = (string)e.Value;
				Assert.Equal("Hallo", values["Hello"]);
				// Bye has no German value, so the satellite carries the source text for it.
				Assert.Equal("Bye", values["Bye"]);
			}

			// a relative target and keys are found from the folder the compiler was started in
			File.WriteAllBytes(Path.Combine(folder, "keys.snk"), new System.Security.Cryptography.RSACryptoServiceProvider(1024).ExportCspBlob(true));
			File.WriteAllText(project, text.Replace(target, "Elrora.Shared.dll").Replace("'de'", "'fr'"));
			// Started in the folder, the compiler resolves the relative target and keys.snk there.
			// Signing with that key gives the fr satellite a public key token.
			Assert.Equal(0, Run("TranslationCompiler.exe", "/nologo /snk:keys.snk p.xml", out output, folder));
			Assert.NotEmpty(AssemblyName.GetAssemblyName(Path.Combine(folder, "fr", "Elrora.Shared.resources.dll")).GetPublicKeyToken());

			File.WriteAllText(project, "<Project><Source path='s.resx'/></Project>");
			// A project with neither translations nor a target fails, and both problems are
			// reported in the one run.
			Assert.NotEqual(0, Run("TranslationCompiler.exe", "\"" + project + "\"", out output));
			Assert.Contains("does not contain any translations", output);
			Assert.Contains("does not have a target", output);
		}
	}
}
