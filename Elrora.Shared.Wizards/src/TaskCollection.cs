/*
 * Holds the tasks of one Stage as an ordered list addressable by string key, following the same
 * pattern as the stage collection. Every stored task gets its Stage set to the owning stage, and
 * keyed storage also writes the key onto the task. Insert and the key indexer setter replace an
 * existing key in place or append. Add throws InvalidOperationException on a duplicate key.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Elrora.Shared.Wizards
{
	public class TaskCollection : CollectionBase, IList, IDisposable
	{
		private Stage _stage;

		public TaskCollection(Stage stage)
		{
			_stage = stage;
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
				foreach (Task task in this)
					task.Dispose();

				Clear();
				_stage = null;
			}
		}

		#endregion

		public Task this[string key]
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

		public Task this[int index]
		{
			get
			{
				return List[index] as Task;
			}
			set 
			{
				List[index] = value;
				value.Stage = _stage;
			}
		}

		object IList.this[int index] 
		{
			get {return InnerList[index]; }
			set 
			{ 
				if (!(value is Task))
					throw new ArgumentException("Value is not a Task.", "Indexer");

				InnerList[index] = value;
				((Task)value).Stage = _stage;
			}

		}

		public int Insert(string key, Task task)
		{
			int index = IndexOf(key);

			task.Key = key;
			task.Stage = _stage;

			if (index == -1) // if (key does not exist)
				return List.Add(task);

			this[index] = task;
			return index;
		}

		public int Add(string key, Task task)
		{
			if (Contains(key))
				throw new InvalidOperationException("A Task with the given key already exists in the collection.");

			return Insert(key, task);
		}

		public void Remove(Task task)
		{
			List.Remove(task);
		}

		/// <summary>
		/// A missing key is ignored rather than reported.
		/// </summary>
		public void Remove(string key)
		{
			int index = IndexOf(key);

			if (index != -1)  // if (key exists)
				RemoveAt(index);
		}

		public bool Contains(Task task)
		{
			return List.Contains(task);
		}

		public bool Contains(string key)
		{
			return (IndexOf(key) != -1);
		}

		public int IndexOf(Task task)
		{
			return List.IndexOf(task);
		}

		/// <summary>
		/// Linear scan in list order that returns the first task whose Key matches, or -1 when none
		/// does, so each lookup costs time proportional to the count.
		/// </summary>
		public int IndexOf(string key)
		{
			for (int index=0; index<List.Count; index++)
				if (this[index].Key == key)
					return index;

			return -1;
		}
	}
}
