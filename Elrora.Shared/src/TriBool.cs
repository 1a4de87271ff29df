using System;
using System.ComponentModel;
using System.Globalization;

namespace Elrora.Shared
{
	/// <summary>The three states of a <see cref="TriBool"/>.</summary>
	public enum TriBoolValue
	{
		/// <summary>Neither true nor false: not known, not set or not applicable.</summary>
		None = 0,
		/// <summary>True.</summary>
		True = 1,
		/// <summary>False.</summary>
		False = 2
	}

	/// <summary>
	/// A boolean that can also be undefined. Its text forms are "true", "false" and "" (or
	/// "undefined"), so it can be stored as a setting.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(TriBoolConverter))]
	public struct TriBool : IComparable, IEquatable<TriBool>
	{
		readonly TriBoolValue _value;

		/// <summary>The undefined value; also the default of the type.</summary>
		public static readonly TriBool Undefined = new TriBool(TriBoolValue.None);
		/// <summary>True.</summary>
		public static readonly TriBool True = new TriBool(TriBoolValue.True);
		/// <summary>False.</summary>
		public static readonly TriBool False = new TriBool(TriBoolValue.False);

		/// <summary>Creates a value of the given state.</summary>
		public TriBool(TriBoolValue value)
		{
			_value = value;
		}

		/// <summary>Creates a true or false value.</summary>
		public TriBool(bool value)
		{
			_value = value ? TriBoolValue.True : TriBoolValue.False;
		}

		/// <summary>The state.</summary>
		public TriBoolValue Value { get { return _value; } }

		/// <summary>Parses "true", "false", "1", "0", "yes", "no"; empty, null or "undefined" give undefined.</summary>
		public static TriBool Parse(string text)
		{
			if (text == null)
				return Undefined;
			text = text.Trim();
			if (text.Length == 0 || string.Compare(text, "undefined", true) == 0 || string.Compare(text, "none", true) == 0)
				return Undefined;
			switch (text.ToLowerInvariant())
			{
				case "true":
				case "1":
				case "yes":
					return True;
				case "false":
				case "0":
				case "no":
					return False;
			}
			throw new FormatException(string.Format("'{0}' is not a TriBool value.", text));
		}

		/// <summary>"true", "false" or "" for undefined.</summary>
		public override string ToString()
		{
			switch (_value)
			{
				case TriBoolValue.True: return "true";
				case TriBoolValue.False: return "false";
				default: return "";
			}
		}

		/// <inheritdoc/>
		public bool Equals(TriBool other)
		{
			return _value == other._value;
		}

		/// <inheritdoc/>
		public override bool Equals(object obj)
		{
			if (obj is TriBool)
				return Equals((TriBool)obj);
			if (obj is bool)
				return _value == ((bool)obj ? TriBoolValue.True : TriBoolValue.False);
			return false;
		}

		/// <inheritdoc/>
		public override int GetHashCode()
		{
			return (int)_value;
		}

		/// <inheritdoc/>
		public int CompareTo(object obj)
		{
			if (!(obj is TriBool))
				return 1;
			return ((int)_value).CompareTo((int)((TriBool)obj)._value);
		}

		/// <summary>Compares states.</summary>
		public static bool operator ==(TriBool a, TriBool b) { return a._value == b._value; }
		/// <summary>Compares states.</summary>
		public static bool operator !=(TriBool a, TriBool b) { return a._value != b._value; }

		/// <summary>Converts a boolean to true or false.</summary>
		public static implicit operator TriBool(bool value) { return new TriBool(value); }

		/// <summary>Converts to a boolean; undefined throws.</summary>
		public static explicit operator bool(TriBool value)
		{
			if (value._value == TriBoolValue.None)
				throw new InvalidCastException("An undefined TriBool has no boolean value.");
			return value._value == TriBoolValue.True;
		}
	}

	/// <summary>Converts <see cref="TriBool"/> to and from text and booleans.</summary>
	public class TriBoolConverter : TypeConverter
	{
		/// <inheritdoc/>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || sourceType == typeof(bool) || base.CanConvertFrom(context, sourceType);
		}

		/// <inheritdoc/>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
		}

		/// <inheritdoc/>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
				return TriBool.Parse((string)value);
			if (value is bool)
				return new TriBool((bool)value);
			return base.ConvertFrom(context, culture, value);
		}

		/// <inheritdoc/>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is TriBool)
				return value.ToString();
			return base.ConvertTo(context, culture, value, destinationType);
		}

		/// <inheritdoc/>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <inheritdoc/>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new StandardValuesCollection(new object[] { TriBool.Undefined, TriBool.True, TriBool.False });
		}
	}
}
