/*
 * Holds the stages of one Group as an ordered list that can also be addressed by string key. Every
 * path that stores a stage stamps it with the owning group: the key indexer, Insert, Add and both
 * integer indexers. The keyed paths also write the key onto the stage. Key lookups scan the list
 * in order and return the first match. Dispose disposes each stage before emptying the list and
 * dropping the group.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Elrora.Shared.Wizards
{
	public class StageCollection : CollectionBase, IList, IDisposable
	{
		private Group _group;

		public StageCollection(Group group)
		{
			_group = group;
		}

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				foreach (Stage stage in this)
					stage.Dispose();

				Clear();
				_group = null;
			}
		}

		#endregion

		public Stage this[string key]
		{
			get
			{
				int index = IndexOf(key);
				if (index != -1)
					return this[index];

				return null;
			}
			set
			{
				Insert(key, value);
			}
		}

		public Stage this[int index]
		{
			get
			{
				return List[index] as Stage;
			}
			set 
			{
				List[index] = value;
				value.Group = _group;
			}
		}

		object IList.this[int index] 
		{
			get {return InnerList[index]; }
			set 
			{ 
				if (!(value is Stage))
					throw new ArgumentException("Value is not a Stage.", "Indexer");

				InnerList[index] = value;
				((Stage)value).Group = _group;
			}

		}

		/// <summary>
		/// Replaces the stage at the key's position when the key is present and appends otherwise,
		/// returning the position used; with keys a, b, c, inserting under b returns 1 and
		/// inserting under d returns 3.
		/// </summary>
		public int Insert(string key, Stage stage)
		{
			int index = IndexOf(key);

			stage.Key = key;
			stage.Group = _group;

			if (index == -1) // if (key does not exist)
				return List.Add(stage);

			this[index] = stage;
			return index;
		}

		/// <summary>
		/// Unlike Insert, this refuses a key that is already present by throwing
		/// InvalidOperationException.
		/// </summary>
		public int Add(string key, Stage stage)
		{
			if (Contains(key))
				throw new InvalidOperationException("A Stage with the given key already exists in the collection.");

			return Insert(key, stage);
		}

		public int Add(string key, string name, Stage stage)
		{
			if (Contains(key))
				throw new InvalidOperationException("A Stage with the given key already exists in the collection.");

			stage.Name = name;
			return Add(key, stage);
		}

		public Stage Add(string key, string name)
		{
			Stage stage = new Stage(name);
			Add(key, stage);
			return stage;
		}

		public void Remove(Stage stage)
		{
			List.Remove(stage);
		}

		public void Remove(string key)
		{
			int index = IndexOf(key);

			if (index != -1)  // if (key exists)
				RemoveAt(index);
		}
		public bool Contains(Stage stage)
		{
			return List.Contains(stage);
		}

		public int IndexOf(Stage stage)
		{
			return List.IndexOf(stage);
		}

		public int IndexOf(string key)
		{
			for (int index=0; index<List.Count; index++)
				if (this[index].Key == key)
					return index;

			return -1;
		}

		public bool Contains(string key)
		{
			return (IndexOf(key) != -1);
		}
	}
}
