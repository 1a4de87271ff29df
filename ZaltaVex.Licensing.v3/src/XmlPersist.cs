/*
 * Maps an object's public instance properties to and from an XML element by reflection, with Read
 * undoing what Write produces. Simple writable properties become attributes converted through
 * ToText and FromText; read-only lists become a child element of Item elements, recursing for
 * items that are not simple; Bag properties go through SecureLicense's bag helpers;
 * SerialNumberInfo properties become a nested element. Read only fills what it finds, so
 * properties with no attribute or child keep their current values, and list items are appended to
 * the existing list.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace ZaltaVex.Licensing.v3
{
	/// <summary>
	/// Writes and reads the plain XML form of license parts: every public read/write property of a
	/// simple type is an attribute, every read-only list property is a child element with one Item
	/// per entry, a Bag or SerialNumberInfo property a child element as the license writes its own.
	/// Properties marked XmlIgnore are left out.
	/// </summary>
	internal static class XmlPersist
	{
		/// <summary>
		/// Only these types take the attribute path; any other writable property that is not a Bag
		/// or SerialNumberInfo is neither written nor read.
		/// </summary>
		internal static bool IsSimple(Type type)
		{
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(DateTime) || type == typeof(TimeSpan)
				|| type == typeof(decimal) || type == typeof(Guid) || type == typeof(Version) || type == typeof(System.Drawing.Color)
				|| type == typeof(System.Net.IPAddress);
		}

		internal static string ToText(object value)
		{
			if (value == null) return null;
			// Unspecified mode writes no time-zone offset, and Read gives back a DateTime whose
			// Kind is Unspecified.
			if (value is DateTime) return XmlConvert.ToString((DateTime)value, XmlDateTimeSerializationMode.Unspecified);
			if (value is TimeSpan) return XmlConvert.ToString((TimeSpan)value);
			// The invariant culture keeps the text the same whatever culture the process runs
			// under.
			return TypeDescriptor.GetConverter(value.GetType()).ConvertToInvariantString(value);
		}

		internal static object FromText(string text, Type type)
		{
			if (type == typeof(string)) return text;
			if (type == typeof(DateTime)) return XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.Unspecified);
			if (type == typeof(TimeSpan)) return XmlConvert.ToTimeSpan(text);
			// Enum.Parse reads the names the enum converter writes, including comma-separated flag
			// combinations.
			if (type.IsEnum) return Enum.Parse(type, text);
			if (type == typeof(Version)) return new Version(text);
			if (type == typeof(System.Net.IPAddress)) return System.Net.IPAddress.Parse(text);
			return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
		}

		static bool Skip(PropertyInfo p)
		{
			// Indexers are skipped because GetValue without index arguments cannot read them.
			return p.GetIndexParameters().Length > 0 || p.IsDefined(typeof(XmlIgnoreAttribute), true);
		}

		internal static void Write(XmlElement element, object obj)
		{
			foreach (PropertyInfo p in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (Skip(p) || !p.CanRead) continue;
				if (p.CanWrite && IsSimple(p.PropertyType))
				{
					string text = ToText(p.GetValue(obj, null));
					// A null value writes no attribute, so Read leaves that property as the object
					// already had it.
					if (text != null) element.SetAttribute(p.Name, text);
				}
				else if (!p.CanWrite && typeof(IList).IsAssignableFrom(p.PropertyType))
				{
					IList list = p.GetValue(obj, null) as IList;
					// An empty list writes no element, and Read then adds nothing to the list.
					if (list == null || list.Count == 0) continue;
					XmlElement listElement = (XmlElement)element.AppendChild(element.OwnerDocument.CreateElement(p.Name));
					foreach (object item in list)
					{
						XmlElement itemElement = (XmlElement)listElement.AppendChild(element.OwnerDocument.CreateElement("Item"));
						// A null entry still writes an empty Item, which Read turns into an empty
						// string or a newly created item rather than null.
						if (item == null) continue;
						if (IsSimple(item.GetType()))
							itemElement.InnerText = ToText(item);
						else
							Write(itemElement, item);
					}
				}
				else if (p.PropertyType == typeof(Bag))
					SecureLicense.WriteBag(element, p.Name, (Bag)p.GetValue(obj, null));
				else if (p.PropertyType == typeof(SerialNumberInfo))
					Write((XmlElement)element.AppendChild(element.OwnerDocument.CreateElement(p.Name)), p.GetValue(obj, null));
			}
		}

		internal static void Read(XmlElement element, object obj)
		{
			foreach (PropertyInfo p in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (Skip(p) || !p.CanRead) continue;
				if (p.CanWrite && IsSimple(p.PropertyType))
				{
					if (element.HasAttribute(p.Name))
						p.SetValue(obj, FromText(element.GetAttribute(p.Name), p.PropertyType), null);
				}
				else if (!p.CanWrite && typeof(IList).IsAssignableFrom(p.PropertyType))
				{
					IList list = p.GetValue(obj, null) as IList;
					XmlElement listElement = element[p.Name];
					if (list == null || listElement == null) continue;
					// Items of a type that is not simple must be created before they can be
					// filled, so their type has to come from the list class itself.
					Type itemType = ItemType(list);
					foreach (XmlElement itemElement in listElement.SelectNodes("Item"))
					{
						if (IsSimple(itemType))
							list.Add(FromText(itemElement.InnerText, itemType));
						else
						{
							// Passing true lets item types with a non-public parameterless
							// constructor be created.
							object item = Activator.CreateInstance(itemType, true);
							Read(itemElement, item);
							list.Add(item);
						}
					}
				}
				else if (p.PropertyType == typeof(Bag))
					SecureLicense.ReadBag(element, p.Name, (Bag)p.GetValue(obj, null));
				else if (p.PropertyType == typeof(SerialNumberInfo) && element[p.Name] != null)
					Read(element[p.Name], p.GetValue(obj, null));
			}
		}

		/// <summary>
		/// The item type of a list is the type of its typed indexer.
		/// </summary>
		static Type ItemType(IList list)
		{
			// For example, a list class with a public Foo this[int] indexer gives Foo, while an
			// ArrayList, whose indexer returns object, falls through.
			foreach (PropertyInfo p in list.GetType().GetProperties())
				if (p.Name == "Item" && p.GetIndexParameters().Length == 1 && p.GetIndexParameters()[0].ParameterType == typeof(int))
					if (p.PropertyType != typeof(object))
						return p.PropertyType;
			// With no typed indexer, items are read back as their text.
			return typeof(string);
		}
	}
}
