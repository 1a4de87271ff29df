using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace Elrora.Shared
{
	/// <summary>
	/// Options that change how a command-line argument is parsed and shown.
	/// </summary>
	[Flags]
	public enum ArgumentOptions
	{
		None = 0,
		/// <summary>The argument must be given.</summary>
		Required = 1,
		/// <summary>The argument must be given a value.</summary>
		ValueRequired = 2,
		/// <summary>Same as ValueRequired.</summary>
		NeedsValue = ValueRequired,
		/// <summary>The argument may be given only once.</summary>
		Unique = 4,
		/// <summary>The argument is a command rather than an option.</summary>
		Command = 8,
		/// <summary>A value of the form @path is read from that file.</summary>
		Response = 16,
		/// <summary>The argument is not shown in the usage text.</summary>
		Hidden = 32,
		/// <summary>Each occurrence adds a value to the array.</summary>
		MultipleValues = 64,
		/// <summary>The value names a folder that must exist.</summary>
		Folder = 128,
		/// <summary>The argument takes the values given without a switch.</summary>
		Default = 256,
	}

	/// <summary>
	/// How ShowErrorOrUsage lays out the usage text.
	/// </summary>
	public enum UsageFormat
	{
		/// <summary>A usage line, then each group with its arguments and their help.</summary>
		Full,
		/// <summary>A usage line, then one entry per argument without groups.</summary>
		SingleLineExpanded,
	}

	/// <summary>
	/// Marks a property or public field as a command-line argument.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class ArgumentAttribute : Attribute
	{
		private ArgumentOptions _options;
		private string _name;
		private string _shortName;
		private string _valueName;
		private string _group;
		private string _helpText;
		private int _parameters;
		private int _requiredParameters = -1;
		private bool _default;

		public ArgumentAttribute()
		{
		}

		public ArgumentAttribute(ArgumentOptions options)
		{
			_options = options;
		}

		public ArgumentOptions Options { get { return _options; } }
		/// <summary>The switch name; the member name when not set.</summary>
		public string Name { get { return _name; } set { _name = value; } }
		/// <summary>A shorter switch name; null or "" for none.</summary>
		public string ShortName { get { return _shortName; } set { _shortName = value; } }
		/// <summary>The name of the value in the usage text.</summary>
		public string ValueName { get { return _valueName; } set { _valueName = value; } }
		public string Group { get { return _group; } set { _group = value; } }
		public string HelpText { get { return _helpText; } set { _helpText = value; } }
		/// <summary>The number of comma separated values an array argument takes.</summary>
		public int Parameters { get { return _parameters; } set { _parameters = value; } }
		/// <summary>How many of the Parameters must be given; all of them when not set.</summary>
		public int RequiredParameters { get { return _requiredParameters; } set { _requiredParameters = value; } }
		/// <summary>The argument takes the values given without a switch.</summary>
		public bool Default { get { return _default; } set { _default = value; } }
	}

	/// <summary>
	/// Fills an object's argument members from the command line, collects the errors found and
	/// shows them or the usage text.
	/// </summary>
	public static class CommandLine
	{
		private static readonly List<string> _errors = new List<string>();

		private class Argument
		{
			public ArgumentAttribute Attribute;
			public MemberInfo Member;
			public string Name;
			public string ShortName;
			public Type Type;
			public bool Seen;
			public ArrayList Values = new ArrayList();

			public bool Has(ArgumentOptions option) { return (Attribute.Options & option) == option; }
			public bool IsDefault { get { return Attribute.Default || Has(ArgumentOptions.Default); } }
			public bool IsBool { get { return Type == typeof(bool); } }
			public bool IsArray { get { return Type.IsArray; } }

			public bool Matches(string name)
			{
				return string.Equals(name, Name, StringComparison.OrdinalIgnoreCase) ||
					(!string.IsNullOrEmpty(ShortName) && string.Equals(name, ShortName, StringComparison.OrdinalIgnoreCase));
			}

			public string Syntax
			{
				get
				{
					string value = "<" + (Attribute.ValueName ?? "value") + ">";
					if (IsDefault)
						return Has(ArgumentOptions.MultipleValues) ? value + " ..." : value;
					if (IsBool)
						return "/" + Name;
					if (IsArray && Attribute.Parameters > 0 && Attribute.RequiredParameters == 0)
						return "/" + Name + "[:" + value + "]";
					return "/" + Name + ":" + value;
				}
			}
		}

		/// <summary>
		/// True when errors were reported since the last Parse or ClearErrors.
		/// </summary>
		public static bool HasErrors
		{
			get { return _errors.Count > 0; }
		}

		public static void ReportError(string message)
		{
			_errors.Add(message);
		}

		public static void ReportError(string message, string argumentName)
		{
			_errors.Add("/" + argumentName + ": " + message);
		}

		public static void ClearErrors()
		{
			_errors.Clear();
		}

		/// <summary>
		/// Parses the process's own command line into the target.
		/// </summary>
		public static bool Parse(object target)
		{
			string[] args = Environment.GetCommandLineArgs();
			string[] rest = new string[Math.Max(0, args.Length - 1)];
			Array.Copy(args, 1, rest, 0, rest.Length);
			return Parse(target, rest);
		}

		/// <summary>
		/// Parses the arguments into the target's members marked with ArgumentAttribute. Returns
		/// false when an error was found, the errors staying for ShowErrorOrUsage, or when the help
		/// switch (short name "?") was given, which also waives the required arguments.
		/// </summary>
		public static bool Parse(object target, string[] args)
		{
			ClearErrors();
			List<Argument> arguments = GetArguments(target);
			Argument defaultArgument = arguments.Find(delegate(Argument a) { return a.IsDefault; });
			bool help = false;

			for (int i = 0; i < args.Length; i++)
			{
				string arg = args[i];
				string value = null;
				Argument argument = FindSwitch(arguments, arg, out value);
				if (argument == null)
				{
					if ((arg.StartsWith("/") || arg.StartsWith("-")) && arg.IndexOf('/', 1) < 0 && !File.Exists(arg) && !Directory.Exists(arg))
						ReportError("Unknown argument '" + arg + "'.");
					else if (defaultArgument == null || (defaultArgument.Seen && !defaultArgument.Has(ArgumentOptions.MultipleValues)))
						ReportError("Unexpected argument '" + arg + "'.");
					else
						SetValue(defaultArgument, arg);
					continue;
				}

				if (argument.ShortName == "?")
					help = true;
				if (argument.IsBool)
				{
					if (value == null || value == "+")
						value = "true";
					else if (value == "-")
						value = "false";
				}
				else if (value == null)
				{
					bool optional = argument.IsArray && argument.Attribute.Parameters > 0 && argument.Attribute.RequiredParameters == 0;
					string attached;
					if (!optional && i + 1 < args.Length && FindSwitch(arguments, args[i + 1], out attached) == null)
						value = args[++i];
				}

				if (argument.Seen && argument.Has(ArgumentOptions.Unique))
				{
					ReportError("may be given only once.", argument.Name);
					continue;
				}
				if (value == null && !argument.IsArray)
				{
					ReportError("needs a value.", argument.Name);
					continue;
				}
				SetValue(argument, value);
			}

			foreach (Argument argument in arguments)
			{
				if (!argument.Seen)
				{
					if (argument.Has(ArgumentOptions.Required) && !help)
						ReportError("is required.", argument.Name);
					continue;
				}
				try
				{
					Store(target, argument);
				}
				catch (Exception ex)
				{
					ReportError(ex.Message, argument.Name);
				}
			}
			return !HasErrors && !help;
		}

		/// <summary>
		/// Writes the errors, or the usage text when asked for, and returns the exit code: 1 when
		/// there were errors, else 0.
		/// </summary>
		public static int ShowErrorOrUsage(object target, bool showUsage)
		{
			return ShowErrorOrUsage(target, showUsage, 80, UsageFormat.Full);
		}

		public static int ShowErrorOrUsage(object target, bool showUsage, int width, UsageFormat format)
		{
			int result = HasErrors ? 1 : 0;
			foreach (string error in _errors)
				Console.Error.WriteLine("error: " + error);
			if (showUsage)
				Console.WriteLine(GetUsage(target, width, format));
			else if (HasErrors)
				Console.Error.WriteLine("Use /? for help.");
			return result;
		}

		/// <summary>
		/// Builds the usage text for the target's arguments.
		/// </summary>
		public static string GetUsage(object target, int width, UsageFormat format)
		{
			List<Argument> arguments = GetArguments(target).FindAll(delegate(Argument a) { return !a.Has(ArgumentOptions.Hidden); });
			StringBuilder sb = new StringBuilder();
			StringBuilder line = new StringBuilder("Usage: " + Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly() == null ? "program" : Assembly.GetEntryAssembly().Location));
			foreach (Argument argument in arguments)
				line.Append(argument.Has(ArgumentOptions.Required) ? " " + argument.Syntax : " [" + argument.Syntax + "]");
			Wrap(sb, line.ToString(), "", width);
			sb.AppendLine();

			List<string> groups = new List<string>();
			foreach (Argument argument in arguments)
				if (!groups.Contains(format == UsageFormat.Full ? argument.Attribute.Group : null))
					groups.Add(format == UsageFormat.Full ? argument.Attribute.Group : null);
			foreach (string group in groups)
			{
				if (group != null)
					sb.AppendLine(group);
				foreach (Argument argument in arguments)
				{
					if (format == UsageFormat.Full && argument.Attribute.Group != group)
						continue;
					string name = argument.Syntax;
					if (!string.IsNullOrEmpty(argument.ShortName) && !argument.IsDefault)
						name += " (/" + argument.ShortName + ")";
					Wrap(sb, "  " + name, "      ", width);
					if (!string.IsNullOrEmpty(argument.Attribute.HelpText))
						Wrap(sb, "      " + argument.Attribute.HelpText, "      ", width);
				}
				sb.AppendLine();
			}
			return sb.ToString().TrimEnd();
		}

		private static void Wrap(StringBuilder sb, string text, string indent, int width)
		{
			while (text.Length > width && width > indent.Length)
			{
				int cut = text.LastIndexOf(' ', width - 1, width - indent.Length);
				if (cut <= indent.Length)
					cut = width;
				sb.AppendLine(text.Substring(0, cut).TrimEnd());
				text = indent + text.Substring(cut).TrimStart();
			}
			sb.AppendLine(text);
		}

		private static List<Argument> GetArguments(object target)
		{
			List<Argument> arguments = new List<Argument>();
			foreach (MemberInfo member in target.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance))
			{
				ArgumentAttribute attribute = (ArgumentAttribute)Attribute.GetCustomAttribute(member, typeof(ArgumentAttribute));
				if (attribute == null || !(member is PropertyInfo || member is FieldInfo))
					continue;
				Argument argument = new Argument();
				argument.Attribute = attribute;
				argument.Member = member;
				argument.Name = attribute.Name ?? member.Name.ToLowerInvariant();
				argument.ShortName = attribute.ShortName;
				argument.Type = member is PropertyInfo ? ((PropertyInfo)member).PropertyType : ((FieldInfo)member).FieldType;
				arguments.Add(argument);
			}
			return arguments;
		}

		private static Argument FindSwitch(List<Argument> arguments, string arg, out string value)
		{
			value = null;
			if (arg.Length < 2 || (arg[0] != '/' && arg[0] != '-'))
				return null;
			string name = arg.Substring(1);
			int separator = name.IndexOfAny(new char[] { ':', '=' });
			if (separator >= 0)
			{
				value = name.Substring(separator + 1);
				name = name.Substring(0, separator);
			}
			else if (name.EndsWith("+") || name.EndsWith("-"))
			{
				Argument toggled = arguments.Find(delegate(Argument a) { return a.IsBool && a.Matches(name.Substring(0, name.Length - 1)); });
				if (toggled != null)
				{
					value = name.Substring(name.Length - 1);
					return toggled;
				}
			}
			return arguments.Find(delegate(Argument a) { return a.Matches(name); });
		}

		private static void SetValue(Argument argument, string value)
		{
			if (value != null && argument.Has(ArgumentOptions.Response) && value.StartsWith("@"))
				value = File.ReadAllText(value.Substring(1)).Trim();
			if (value != null && argument.Has(ArgumentOptions.Folder) && !Directory.Exists(value))
			{
				ReportError("The folder '" + value + "' does not exist.", argument.Name);
				return;
			}
			if (!argument.Has(ArgumentOptions.MultipleValues))
				argument.Values.Clear();
			argument.Values.Add(value);
			argument.Seen = true;
		}

		private static void Store(object target, Argument argument)
		{
			object value;
			if (argument.IsArray)
			{
				Type elementType = argument.Type.GetElementType();
				ArrayList items = new ArrayList();
				if (argument.Attribute.Parameters > 0)
				{
					string text = (string)argument.Values[argument.Values.Count - 1];
					string[] parts = text == null ? new string[0] : text.Split(',');
					int required = argument.Attribute.RequiredParameters < 0 ? argument.Attribute.Parameters : argument.Attribute.RequiredParameters;
					if (parts.Length < required)
						throw new ArgumentException("needs at least " + required + " value(s): " + argument.Syntax);
					if (parts.Length > argument.Attribute.Parameters)
						throw new ArgumentException("takes at most " + argument.Attribute.Parameters + " value(s): " + argument.Syntax);
					items.AddRange(parts);
					while (items.Count < argument.Attribute.Parameters)
						items.Add(null);
				}
				else
				{
					items.AddRange(argument.Values);
				}
				Array array = Array.CreateInstance(elementType, items.Count);
				for (int i = 0; i < items.Count; i++)
					if (items[i] != null)
						array.SetValue(Convert((string)items[i], elementType), i);
				value = array;
			}
			else
			{
				value = Convert((string)argument.Values[argument.Values.Count - 1], argument.Type);
			}

			if (argument.Member is PropertyInfo)
				((PropertyInfo)argument.Member).SetValue(target, value, null);
			else
				((FieldInfo)argument.Member).SetValue(target, value);
		}

		private static object Convert(string text, Type type)
		{
			if (type == typeof(string))
				return text;
			try
			{
				return TypeDescriptor.GetConverter(type).ConvertFromString(null, CultureInfo.InvariantCulture, text);
			}
			catch (Exception)
			{
				throw new FormatException("'" + text + "' is not a valid " + type.Name + ".");
			}
		}
	}
}
