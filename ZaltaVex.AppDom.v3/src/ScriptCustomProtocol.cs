/*
 * Two URI scheme handlers take the text after the scheme as C# and run it through ScriptRunner.
 * The "garrovel" handler runs a statement, hands any exception to ExceptionManager and returns no
 * stream. The "dls" handler evaluates an expression and returns its value as a stream.
 * ScriptRunner wraps the code in a generated static class, compiles it in memory against the
 * loaded assemblies that have a file location, and caches the resulting method in a static table
 * keyed by the kind of code and its text.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Text;
using Elrora.Shared;
using Microsoft.CSharp;

namespace ZaltaVex.AppDom.v3
{
	/// <summary>
	/// Handles "garrovel:" links: the rest of the address is a C# statement, such as
	/// <c>DomApplication.Open(@"C:\file.lic")</c>, run against the object model. The page stays.
	/// </summary>
	public class ExecuteCustomProtocol : ICustomProtocol
	{
		public virtual bool Navigate {get {return false;}}

		public virtual string Scheme {get {return "garrovel";}}

		public bool CanProcessUri(Uri uri)
		{
			// The compare ignores case, so "Garrovel:" also matches.
			return string.Compare(uri.Scheme, Scheme, true) == 0;
		}

		public virtual Stream GetResourceStream(Uri uri)
		{
			try
			{
				// Errors are reported here and not propagated, and null means there is no content
				// to show.
				ScriptRunner.Run(ScriptRunner.GetCode(uri), false);
			}
			catch (Exception ex)
			{
				ExceptionManager.Process(ex);
			}
			return null;
		}
	}

	/// <summary>
	/// Handles "dls:" addresses: the rest of the address is a C# expression, such as
	/// <c>ZaltaVex.StartPages.Page["GettingStarted"]</c>, whose value is shown: text as the page,
	/// an image as PNG.
	/// </summary>
	public class CreateScriptCustomProtocol : ICustomProtocol
	{
		public virtual bool Navigate {get {return true;}}

		public virtual string Scheme {get {return "dls";}}

		public bool CanProcessUri(Uri uri)
		{
			return string.Compare(uri.Scheme, Scheme, true) == 0;
		}

		public virtual Stream GetResourceStream(Uri uri)
		{
			// Unlike the statement handler, compile and run errors propagate to the caller.
			object value = ScriptRunner.Run(ScriptRunner.GetCode(uri), true);
			if (value == null)
				return null;
			// A Stream result is returned as is. An image is written as PNG, and any other value
			// as the UTF-8 bytes of its ToString.
			if (value is Stream)
				return (Stream)value;
			MemoryStream stream = new MemoryStream();
			if (value is Image)
				((Image)value).Save(stream, ImageFormat.Png);
			else
			{
				byte[] data = Encoding.UTF8.GetBytes(value.ToString());
				stream.Write(data, 0, data.Length);
			}
			// Rewound so the reader starts at the first byte.
			stream.Position = 0;
			return stream;
		}
	}

	/// <summary>
	/// Compiles script text once, importing the namespaces the loaded components ask for, and
	/// runs it.
	/// </summary>
	internal static class ScriptRunner
	{
		static Hashtable _compiledScripts = new Hashtable();

		public static string GetCode(Uri uri)
		{
			string address = uri.OriginalString;
			// Takes everything after the first colon, unescaped: "dls:1%2B2" gives "1+2".
			return Uri.UnescapeDataString(address.Substring(address.IndexOf(':') + 1));
		}

		public static object Run(string code, bool isExpression)
		{
			// The prefix keeps an expression and a statement with the same text apart: "=x" and
			// ";x".
			string key = (isExpression ? "=" : ";") + code;
			MethodInfo method = _compiledScripts[key] as MethodInfo;
			if (method == null)
			{
				method = Compile(code, isExpression);
				// Compile throws on an error before this line, so only compiled methods are
				// cached.
				_compiledScripts[key] = method;
			}
			try
			{
				return method.Invoke(null, null);
			}
			catch (TargetInvocationException ex)
			{
				// Rethrows the script's own exception instead of the reflection wrapper.
				throw ex.InnerException;
			}
		}

		static MethodInfo Compile(string code, bool isExpression)
		{
			ArrayList imports = new ArrayList(new string[] {"System", "System.IO", "ZaltaVex", "ZaltaVex.AppDom.v3", "Elrora.Shared"});
			foreach (ApplicationComponent comp in DomApplication.Components)
			{
				foreach (string ns in comp.GetDefaultScriptImports())
				{
					if (ns != null && !imports.Contains(ns))
						imports.Add(ns);
				}
			}

			StringBuilder source = new StringBuilder();
			foreach (string ns in imports)
				source.AppendFormat("using {0};\n", ns);
			source.Append("public static class DomScript {\n");
			if (isExpression)
				source.AppendFormat("public static object Run() {{ return {0}; }}\n", code);
			else
				source.AppendFormat("public static object Run() {{ {0}; return null; }}\n", code);
			source.Append("}\n");

			CompilerParameters parameters = new CompilerParameters();
			parameters.GenerateInMemory = true;
			parameters.GenerateExecutable = false;
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (asm is System.Reflection.Emit.AssemblyBuilder)
					continue;
				try
				{
					if (asm.Location.Length > 0 && !parameters.ReferencedAssemblies.Contains(asm.Location))
						parameters.ReferencedAssemblies.Add(asm.Location);
				}
				catch (NotSupportedException)
				{
					// Dynamic assemblies have no location.
				}
			}

			using (CSharpCodeProvider provider = new CSharpCodeProvider())
			{
				CompilerResults results = provider.CompileAssemblyFromSource(parameters, source.ToString());
				foreach (CompilerError error in results.Errors)
				{
					// The first error that is not a warning stops the run with the script text and
					// that error's message.
					if (!error.IsWarning)
						throw new AppDomException("E_ScriptError", code, error.ErrorText);
				}
				return results.CompiledAssembly.GetType("DomScript").GetMethod("Run");
			}
		}
	}
}
