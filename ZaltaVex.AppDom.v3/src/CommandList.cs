using System;
using System.Windows.Forms;
using Elrora.Shared;

namespace ZaltaVex.AppDom.v3
{
	/// <summary>
	/// Represents a <see cref="Command"/> that is bound to a list of available options.
	/// </summary>
	public class CommandList : Command
	{
		/// <summary>
		/// This is the default text shown when nothing is selected.
		/// </summary>
		string _emptyName = "[Empty]";
		StringCollection _values = new StringCollection();
		string _selectedValue;
		bool _showSelection;

		/// <summary>
		/// Initializes a new instance of the <see cref="CommandList"/> class.
		/// </summary>
		public CommandList() : 
			this (null, null, Shortcut.None, CommonIconIndex.None) {}
		/// <summary>
		/// Initializes a new instance of the <see cref="CommandList"/> class.
		/// </summary>
		/// <param name="commandId">The command Id.</param>
		/// <param name="name">The name that will appear in the UI.</param>
		/// <param name="shortcut">The shortcut <see cref="System.Windows.Forms.Keys"/>.</param>
		/// <param name="icon">The icon that will be displayed for the command.</param>
		public CommandList(string commandId, string name, Shortcut shortcut, CommonIconIndex icon) : 
			base (commandId, name, shortcut, icon)
		{
			// Any change to the values is reported as a change to the "Values" property of the
			// command.
			_values.Changed += new CollectionEventHandler(_values_Changed);
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="CommandList"/> class.
		/// </summary>
		/// <param name="commandId">The command Id.</param>
		/// <param name="name">The name that will appear in the UI.</param>
		public CommandList(string commandId, string name) : 
			this (commandId, name, Shortcut.None, CommonIconIndex.None){}
		/// <summary>
		/// Initializes a new instance of the <see cref="CommandList"/> class.
		/// </summary>
		/// <param name="commandId">The command Id.</param>
		public CommandList(string commandId) : 
			this (commandId, null){}

		/// <summary>
		/// Gets or sets the name that will appear when no items are selected.
		/// </summary>
		public string EmptyName
		{
			get {return _emptyName;}
			set 
			{
				if (_emptyName != value)
				{
					_emptyName = value;
					OnChanged ("EmptyName");
				}
			}
		}
		/// <summary>
		/// Gets the <see cref="string"/>s that will make up the list.
		/// </summary>
		public StringCollection Values
		{
			get {return _values;}
		}
		/// <summary>
		/// Gets or sets the currently selected value.
		/// </summary>
		public string SelectedValue
		{
			get {return _selectedValue;}
			set
			{
				// Only existing values can be selected, and a value is checked even when it equals
				// the current one. Removing a value later does not clear SelectedValue.
				if (!_values.Contains (value))
                    throw new AppDomException("E_ListDoesNotContainValue");
				if (_selectedValue != value)
				{
					_selectedValue = value;
					OnChanged ("SelectedValue");
				}
			}
		}
		/// <summary>
		/// Gets whether the selected value will be displayed in the UI
		/// </summary>
		public bool ShowSelection
		{
			get {return _showSelection;}
			set 
			{
				if (_showSelection != value)
				{
					_showSelection = value;
					OnChanged ("ShowSelection");
				}
			}
		}

		void _values_Changed(object sender, CollectionEventArgs e)
		{
			OnChanged ("Values");
		}
	}

	/// <summary>
	/// Represents a collection of <see cref="string"/>s.
	/// </summary>
	public class StringCollection : WithEventsCollection
	{
		/// <summary>
		/// This collection does not reject duplicates or nulls, so IndexOf returns the first match.
		/// </summary>
		public StringCollection() {}

		/// <summary>
		/// Represents the element at the specified index.
		/// </summary>
		public new string this[int index] 
		{
			get {return List[index] as string;}
			set {List[index] = value;}
		}

		/// <summary>
		/// Adds a <see cref="string"/> to the current <see cref="StringCollection"/>.
		/// </summary>
		/// <param name="item">The <see cref="string"/> to be added the collection.</param>
		/// <returns>The index of the newly added item.</returns>
		public int Add (string item)
		{
			return List.Add (item);
		}
		/// <summary>
		/// Adds an array of <see cref="string"/>s to the current <see cref="StringCollection"/>.
		/// </summary>
		/// <param name="items">The array of <see cref="string"/>s to be added the collection.</param>
		public void AddRange (string[] items)
		{
			foreach (string v in items)
				Add (v);
		}
		/// <summary>
		/// Adds a <see cref="StringCollection"/> to the current <see cref="StringCollection"/>.
		/// </summary>
		/// <param name="items">The <see cref="StringCollection"/> to be added the collection.</param>
		public void AddRange (StringCollection items)
		{
			foreach (string v in items)
				Add (v);
		}
		/// <summary>
		/// Adds a <see cref="string"/> to the current <see cref="StringCollection"/>.
		/// </summary>
		/// <param name="item">The <see cref="string"/> to be added the collection.</param>
		/// <param name="index">The zero-based index where the <see cref="string"/> should be placed.</param>
		public void Insert (int index, string item)
		{
			List.Insert (index, item);
		}

		/// <summary>
		/// Removes a <see cref="string"/> from the current <see cref="StringCollection"/>.
		/// </summary>
		/// <param name="item">The <see cref="string"/> to be removed the collection.</param>
		public void Remove (string item)
		{
			List.Remove (item);
		}

		/// <summary>
		/// Copies the <see cref="StringCollection"/> to a one-dimensional <see cref="Array"/>, 
		/// starting at the specified index of the target array.
		/// </summary>
		/// <param name="array">The one-dimensional <see cref="Array"/> that is the destination.</param>
		/// <param name="index">The zero-based index in the destination <see cref="Array"/> at which copying begins.</param>
		public void CopyTo (string[] array, int index)
		{
			List.CopyTo (array, index);
		}
		/// <summary>
		/// Gets the index of a specified <see cref="string"/> in the <see cref="StringCollection"/>.
		/// </summary>
		/// <param name="item">The <see cref="string"/> to identify.</param>
		/// <returns>The index of the value if found in the collection; otherwise, -1.</returns>
		public int IndexOf (string item)
		{
			return List.IndexOf (item);
		}

		/// <summary>
		/// Determines whether a specified <see cref="string"/> is in the <see cref="StringCollection"/>.
		/// </summary>
		/// <param name="item">The <see cref="string"/> to locate in the <see cref="StringCollection"/>.</param>
		/// <returns>true if the <see cref="string"/> is found in the <see cref="StringCollection"/>; otherwise, false</returns>
		public bool Contains (string item)
		{
			return List.Contains (item);
		}
	}
}
