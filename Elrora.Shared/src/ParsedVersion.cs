using System;
using System.Globalization;
using System.Text;

namespace Elrora.Shared
{
	/// <summary>
	/// A product version as it is written for people: up to four numbers and an optional text
	/// label, such as "3.0.1520.0 Beta 2".
	/// </summary>
	/// <remarks>
	/// ToString takes a format made of the letters M (major), m (minor), b (build) and r
	/// (revision), with any other characters copied, so "M.m" gives "3.0". The named formats are
	/// "g" (the default: the numbers given, at least major and minor, then the label) and "f"
	/// (all four numbers, then the label).
	/// </remarks>
	[Serializable]
	public sealed class ParsedVersion : IComparable, IFormattable
	{
		int _major;
		int _minor;
		int _build = -1;
		int _revision = -1;
		string _label;

		/// <summary>Creates version 0.0.</summary>
		public ParsedVersion()
		{
		}

		/// <summary>Creates a version from its numbers; pass -1 for a build or revision that is not given.</summary>
		public ParsedVersion(int major, int minor, int build, int revision)
		{
			_major = major;
			_minor = minor;
			_build = build;
			_revision = revision;
		}

		/// <summary>Creates a version from a <see cref="Version"/>; null gives 0.0.</summary>
		public ParsedVersion(Version version)
		{
			if (version != null)
			{
				_major = version.Major;
				_minor = version.Minor;
				_build = version.Build;
				_revision = version.Revision;
			}
		}

		/// <summary>Parses a version such as "3.0", "3.0.1520.0" or "3.0.1520 Beta 2".</summary>
		/// <exception cref="FormatException">The text does not start with a number.</exception>
		public ParsedVersion(string version)
		{
			if (version == null)
				throw new ArgumentNullException("version");
			if (!Parse(version, this))
				throw new FormatException(string.Format("'{0}' is not a version.", version));
		}

		/// <summary>Parses the text, returning false rather than throwing when it is not a version.</summary>
		public static bool TryParse(string text, out ParsedVersion version)
		{
			version = new ParsedVersion();
			if (text == null || !Parse(text, version))
			{
				version = null;
				return false;
			}
			return true;
		}

		static bool Parse(string text, ParsedVersion target)
		{
			text = text.Trim();
			int[] parts = new int[] { 0, 0, -1, -1 };
			int count = 0;
			int i = 0;
			while (count < 4)
			{
				int start = i;
				while (i < text.Length && char.IsDigit(text[i]))
					i++;
				if (i == start)
					break;
				parts[count++] = int.Parse(text.Substring(start, i - start), CultureInfo.InvariantCulture);
				if (i < text.Length && text[i] == '.' && i + 1 < text.Length && char.IsDigit(text[i + 1]))
					i++;
				else
					break;
			}
			if (count == 0)
				return false;
			target._major = parts[0];
			target._minor = parts[1];
			target._build = parts[2];
			target._revision = parts[3];
			string rest = text.Substring(i).Trim(' ', '-', '+', '\t');
			target._label = rest.Length == 0 ? null : rest;
			return true;
		}

		/// <summary>The major number.</summary>
		public int Major { get { return _major; } }
		/// <summary>The minor number.</summary>
		public int Minor { get { return _minor; } }
		/// <summary>The build number, or -1 when not given.</summary>
		public int Build { get { return _build; } }
		/// <summary>The revision number, or -1 when not given.</summary>
		public int Revision { get { return _revision; } }
		/// <summary>The text after the numbers, such as "Beta 2", or null.</summary>
		public string Label { get { return _label; } }

		/// <summary>Returns the version in the default "g" format.</summary>
		public override string ToString()
		{
			return ToString("g", null);
		}

		/// <summary>Returns the version in the given format; see the class remarks.</summary>
		public string ToString(string format)
		{
			return ToString(format, null);
		}

		/// <summary>Returns the version in the given format; see the class remarks.</summary>
		public string ToString(string format, IFormatProvider formatProvider)
		{
			if (format == null || format.Length == 0 || format == "g" || format == "G")
			{
				StringBuilder sb = new StringBuilder();
				sb.Append(_major).Append('.').Append(_minor);
				if (_build >= 0)
				{
					sb.Append('.').Append(_build);
					if (_revision >= 0)
						sb.Append('.').Append(_revision);
				}
				if (_label != null)
					sb.Append(' ').Append(_label);
				return sb.ToString();
			}
			if (format == "f" || format == "F")
			{
				string s = string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}", _major, _minor, Math.Max(_build, 0), Math.Max(_revision, 0));
				return _label == null ? s : s + " " + _label;
			}

			StringBuilder result = new StringBuilder();
			foreach (char c in format)
			{
				switch (c)
				{
					case 'M': result.Append(_major); break;
					case 'm': result.Append(_minor); break;
					case 'b': result.Append(Math.Max(_build, 0)); break;
					case 'r': result.Append(Math.Max(_revision, 0)); break;
					case 'l': if (_label != null) result.Append(_label); break;
					default: result.Append(c); break;
				}
			}
			return result.ToString();
		}

		/// <summary>Compares the numbers; a version with a label sorts before the same numbers without one.</summary>
		public int CompareTo(object obj)
		{
			if (obj == null)
				return 1;
			ParsedVersion other = obj as ParsedVersion;
			if (other == null)
			{
				if (obj is Version)
					other = new ParsedVersion((Version)obj);
				else if (obj is string)
					other = new ParsedVersion((string)obj);
				else
					throw new ArgumentException("obj");
			}
			int c = _major.CompareTo(other._major);
			if (c == 0) c = _minor.CompareTo(other._minor);
			if (c == 0) c = Math.Max(_build, 0).CompareTo(Math.Max(other._build, 0));
			if (c == 0) c = Math.Max(_revision, 0).CompareTo(Math.Max(other._revision, 0));
			if (c == 0 && (_label != null) != (other._label != null))
				c = _label == null ? 1 : -1;
			if (c == 0 && _label != null)
				c = string.Compare(_label, other._label, StringComparison.OrdinalIgnoreCase);
			return c;
		}

		/// <inheritdoc/>
		public override bool Equals(object obj)
		{
			ParsedVersion other = obj as ParsedVersion;
			return other != null && CompareTo(other) == 0;
		}

		/// <inheritdoc/>
		public override int GetHashCode()
		{
			return (_major << 24) ^ (_minor << 16) ^ (Math.Max(_build, 0) << 8) ^ Math.Max(_revision, 0);
		}

		/// <summary>Converts a version's numbers.</summary>
		public static implicit operator ParsedVersion(Version version)
		{
			return version == null ? null : new ParsedVersion(version);
		}
	}
}
