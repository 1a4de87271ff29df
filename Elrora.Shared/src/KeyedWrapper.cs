using System;
using System.Collections;

namespace Elrora.Shared
{
	/// <summary>
	/// The base of generated settings classes for a repeated settings element, such as
	/// "Dom\Component", whose entries are told apart by a key: it lists the entries and creates
	/// the typed object of each.
	/// </summary>
	/// <remarks>
	/// Each entry's object is created with the item type's constructor that takes the key. An
	/// entry exists when the element's key value is stored; <see cref="SetObject"/> with an object
	/// stores it, and with null removes the whole entry. Enumerating gives the objects, in the
	/// order of the keys.
	/// </remarks>
	public abstract class KeyedWrapper : IEnumerable
	{
		string _path;
		Type _itemType;

		/// <summary>Creates the wrapper of an element.</summary>
		/// <param name="path">The schema path of the repeated element, such as @"Dom\Component".</param>
		/// <param name="itemType">The type of the entries' objects; it needs a constructor taking the key.</param>
		protected KeyedWrapper(string path, Type itemType)
		{
			if (path == null)
				throw new ArgumentNullException("path");
			if (itemType == null)
				throw new ArgumentNullException("itemType");
			_path = path;
			_itemType = itemType;
		}

		/// <summary>The schema path of the element.</summary>
		public string Path
		{
			get { return _path; }
		}

		/// <summary>The settings manager the entries are kept by.</summary>
		protected virtual SettingsManager Manager
		{
			get { return SettingsManager.Application; }
		}

		/// <summary>The keys of the entries; empty when there are none.</summary>
		public string[] Keys
		{
			get
			{
				string[] keys = Manager.GetKeys(_path);
				return keys == null ? new string[0] : keys;
			}
		}

		/// <summary>The number of entries.</summary>
		public int Count
		{
			get { return Keys.Length; }
		}

		/// <summary>True when an entry has the key.</summary>
		public bool Contains(string key)
		{
			foreach (string k in Keys)
				if (string.Compare(k, key, StringComparison.Ordinal) == 0)
					return true;
			return false;
		}

		/// <summary>The object of the entry with the key, or null.</summary>
		public object this[string key]
		{
			get { return GetObject(key); }
		}

		/// <summary>Returns the object of the entry with the key, or null when there is no such entry.</summary>
		protected object GetObject(string key)
		{
			if (key == null || !Contains(key))
				return null;
			return Activator.CreateInstance(_itemType, new object[] { key });
		}

		/// <summary>
		/// Adds the entry with the key, storing its key value, and returns the object; with a null
		/// object, removes the entry and everything in it and returns null.
		/// </summary>
		/// <param name="key">The key of the entry.</param>
		/// <param name="value">The entry's object, or null to remove the entry.</param>
		/// <param name="throwOnError">True to throw when the settings cannot be written; false to return as if written.</param>
		protected object SetObject(string key, object value, bool throwOnError)
		{
			if (key == null)
				throw new ArgumentNullException("key");
			if (value == null)
			{
				if (Contains(key))
					Manager.SetSetting(_path, key, null, throwOnError);
				return null;
			}

			SettingsSchemaElement element = Manager.Schema.FindSchemaObject(_path) as SettingsSchemaElement;
			if (element == null)
			{
				if (throwOnError)
					throw new SettingsException("E_SettingsUnknownSetting", null, _path);
				return value;
			}
			if (element.Key == null)
			{
				if (throwOnError)
					throw new SettingsException("E_KeyRequiredForMultiple", null, _path);
				return value;
			}
			if (!Contains(key))
				Manager.SetSetting(_path + "\\@" + element.Key, key, key, throwOnError);
			return value;
		}

		/// <summary>Enumerates the entries' objects.</summary>
		public IEnumerator GetEnumerator()
		{
			ArrayList items = new ArrayList();
			foreach (string key in Keys)
				items.Add(Activator.CreateInstance(_itemType, new object[] { key }));
			return items.GetEnumerator();
		}
	}
}
