using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;

namespace ZaltaVex.Licensing.v3
{
	/// <summary>
	/// An ordered set of named string values (license values, meta values, registration info,
	/// editor state). Reading a missing name gives null; setting null removes the name.
	/// </summary>
	public class Bag : IChange, IDictionary
	{
		readonly OrderedDictionary _values = new OrderedDictionary(StringComparer.OrdinalIgnoreCase);

		public event ChangeEventHandler Changed;

		public string this[string name]
		{
			get { return _values[name] as string; }
			set
			{
				bool had = _values.Contains(name);
				if (value == null)
					_values.Remove(name);
				else
					_values[name] = value;
				// The entry goes with the change, so editors that mirror the values (ValuesCollectionEditor) can follow it.
				if (Changed != null)
					Changed(this, new ChangeEventArgs(name, this, new DictionaryEntry(name, value), value == null ? CollectionChangeAction.Remove : had ? CollectionChangeAction.Refresh : CollectionChangeAction.Add));
			}
		}

		public int Count { get { return _values.Count; } }

		/// <summary>The values by name, for a bag whose values are not strings (ThemeColors).</summary>
		public OrderedDictionary Dictionary { get { return _values; } }

		public ICollection Keys { get { return _values.Keys; } }

		public bool Contains(string name) { return _values.Contains(name); }

		public void Remove(string name) { this[name] = null; }

		public void Clear() { _values.Clear(); OnChanged(null); }

		/// <summary>
		/// Removes every value whose name starts with prefix.
		/// </summary>
		public void RemoveWithPrefix(string prefix)
		{
			ArrayList remove = new ArrayList();
			foreach (string key in _values.Keys)
				if (key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
					remove.Add(key);
			foreach (string key in remove)
				_values.Remove(key);
			if (remove.Count > 0)
				OnChanged(prefix);
		}

		public IDictionaryEnumerator GetEnumerator() { return _values.GetEnumerator(); }

		IEnumerator IEnumerable.GetEnumerator() { return _values.GetEnumerator(); }

		// The IDictionary view, for editors that take any dictionary: names and values are strings.
		object IDictionary.this[object key] { get { return this[(string)key]; } set { this[(string)key] = (string)value; } }
		ICollection IDictionary.Values { get { return _values.Values; } }
		bool IDictionary.IsReadOnly { get { return false; } }
		bool IDictionary.IsFixedSize { get { return false; } }
		bool IDictionary.Contains(object key) { return Contains((string)key); }
		void IDictionary.Add(object key, object value) { this[(string)key] = (string)value; }
		void IDictionary.Remove(object key) { Remove((string)key); }
		void ICollection.CopyTo(Array array, int index) { _values.CopyTo(array, index); }
		bool ICollection.IsSynchronized { get { return false; } }
		object ICollection.SyncRoot { get { return this; } }

		protected virtual void OnChanged(string name)
		{
			if (Changed != null)
				Changed(this, new ChangeEventArgs(name, this));
		}
	}

	/// <summary>
	/// A list of addresses, such as license servers. Resource addresses use the schemes in
	/// ResourceSchemes.
	/// </summary>
	public class UriCollection : CollectionBase, IChange
	{
		public static readonly string[] ResourceSchemes = new string[] { "resource", "file", "http", "https" };

		public event ChangeEventHandler Changed;

		public string this[int index]
		{
			get { return (string)List[index]; }
			set { List[index] = value; }
		}

		public int Add(string uri) { return List.Add(uri); }
		public void Remove(string uri) { List.Remove(uri); }
		public bool Contains(string uri) { return List.Contains(uri); }

		public string[] ToArray()
		{
			string[] result = new string[Count];
			List.CopyTo(result, 0);
			return result;
		}

		/// <summary>
		/// Makes a collection from a list of addresses separated by bars (as the address editor joins them), commas, semicolons or new lines.
		/// </summary>
		public static UriCollection FromList(string list)
		{
			UriCollection result = new UriCollection();
			if (list != null)
				foreach (string item in list.Split(new char[] { '|', ',', ';', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
					if (item.Trim().Length > 0)
						result.Add(item.Trim());
			return result;
		}

		public override string ToString() { return string.Join(";", ToArray()); }

		protected override void OnInsertComplete(int index, object value) { OnChanged(value, CollectionChangeAction.Add); }
		protected override void OnRemoveComplete(int index, object value) { OnChanged(value, CollectionChangeAction.Remove); }
		protected override void OnSetComplete(int index, object oldValue, object newValue) { OnChanged(newValue, CollectionChangeAction.Refresh); }
		protected override void OnClearComplete() { OnChanged(null, CollectionChangeAction.Refresh); }

		void OnChanged(object item, CollectionChangeAction action)
		{
			if (Changed != null)
				Changed(this, new ChangeEventArgs("Items", this, item, action));
		}
	}
}
