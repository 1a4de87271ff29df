using System;
using System.Globalization;
using System.Text;

namespace Elrora.Shared
{
	/// <summary>
	/// An assembly display name taken apart, such as
	/// "Elrora.Shared, Version=2.0.0.0, Culture=neutral, PublicKeyToken=null". Unlike
	/// <see cref="System.Reflection.AssemblyName"/> it accepts partial names and paths, and never
	/// loads anything.
	/// </summary>
	[Serializable]
	public sealed class ParsedAssemblyName
	{
		string _name;
		Version _version;
		string _culture;
		string _publicKeyToken;

		/// <summary>Parses a display name. A file path gives the file's name without its extension.</summary>
		public ParsedAssemblyName(string fullName)
		{
			if (fullName == null)
				throw new ArgumentNullException("fullName");

			string[] parts = fullName.Split(',');
			string name = parts[0].Trim();
			// A path or file name was given: keep only the simple name.
			if (name.IndexOfAny(new char[] { '\\', '/' }) > -1)
				name = System.IO.Path.GetFileName(name);
			if (name.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) || name.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
				name = name.Substring(0, name.Length - 4);
			_name = name;

			for (int i = 1; i < parts.Length; i++)
			{
				string part = parts[i].Trim();
				int eq = part.IndexOf('=');
				if (eq < 0)
					continue;
				string key = part.Substring(0, eq).Trim();
				string value = part.Substring(eq + 1).Trim();
				switch (key.ToLowerInvariant())
				{
					case "version":
						try { _version = new Version(value); }
						catch { _version = null; }
						break;
					case "culture":
						_culture = value;
						break;
					case "publickeytoken":
						// "null" means an unsigned assembly, the same as no token.
						_publicKeyToken = string.Compare(value, "null", true) == 0 || value.Length == 0 ? null : value;
						break;
				}
			}
		}

		/// <summary>The simple name.</summary>
		public string Name { get { return _name; } }
		/// <summary>The version, or null when the name gives none.</summary>
		public Version Version { get { return _version; } }
		/// <summary>The culture, or null when the name gives none.</summary>
		public string Culture { get { return _culture; } }
		/// <summary>The public key token in hexadecimal, or null for none or "null".</summary>
		public string PublicKeyToken { get { return _publicKeyToken; } }

		/// <summary>
		/// Returns the display name with the parts that are known, such as
		/// "Name, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null".
		/// </summary>
		public string MakeFullName()
		{
			StringBuilder sb = new StringBuilder(_name);
			if (_version != null)
				sb.Append(", Version=").Append(_version.ToString());
			if (_culture != null)
				sb.Append(", Culture=").Append(_culture);
			if (_version != null || _culture != null || _publicKeyToken != null)
				sb.Append(", PublicKeyToken=").Append(_publicKeyToken == null ? "null" : _publicKeyToken);
			return sb.ToString();
		}

		/// <summary>Returns <see cref="MakeFullName"/>.</summary>
		public override string ToString()
		{
			return MakeFullName();
		}
	}
}
