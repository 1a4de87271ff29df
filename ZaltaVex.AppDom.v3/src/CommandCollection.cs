using System;
using System.Collections;
using Elrora.Shared;

namespace ZaltaVex.AppDom.v3
{	
	/// <summary>
	/// Represents a collection of <see cref="Command"/>s.
	/// </summary>
	public class CommandCollection : ElementCollection
	{
		/// <summary>
		/// Raised by the derived class to report removal of commands that no longer belong
		/// anywhere; nothing in this collection raises it.
		/// </summary>
		public event EventHandler RemovedOrphaned;
		protected virtual void OnRemovedOrphaned (EventArgs e)
		{
			if (RemovedOrphaned != null)
				RemovedOrphaned (this, e);
		}

		/// <summary>
		/// Maps a command id to its index in the list. It is dropped on every change and rebuilt
		/// lazily by InitKeyCache.
		/// </summary>
		Hashtable _keyCache;

		public CommandCollection (object parent) : base(parent)
		{
			// Only collections with a parent follow the global command list, so a command removed
			// there also leaves this collection. The handler stays subscribed for the life of the
			// global list.
			if (parent != null)
				DomApplication.Commands.Removed += new CollectionEventHandler(Commands_Removed);
		}

		protected CommandCollection(WithEventsCollection source) : base(source) {}

		/// <summary>
		/// Represents the element at the specified index.
		/// </summary>
		public new Command this[int index] 
		{
			get {return List[index] as Command;}
			set {List[index] = value;}
		}

		/// <summary>
		/// Represents the element with the specified key.
		/// </summary>
		public Command this[string commandId] 
		{
			get 
			{
				int i = IndexOfId(commandId);
				if (i == -1)
					return null;
				return this[i];
			}
		}

		void Commands_Removed(object sender, CollectionEventArgs e)
		{
			// The removed element may be absent here, so IndexOf returning -1 means there is
			// nothing to do.
			int i = IndexOf(e.Element as Element);
			if (i != -1)
				RemoveAt(i);
		}

		protected override void OnChanged(CollectionEventArgs e)
		{
			// Any insert, remove or set moves the indices, so the cached id-to-index map is no
			// longer valid.
			_keyCache = null;
			base.OnChanged (e);
		}

		protected override void OnResumedEvents(EventArgs e)
		{
			base.OnResumedEvents(e);
			// Changes made while events were suspended did not pass through OnChanged, so the
			// cache is cleared here instead.
			if (IHaveChanged)
				_keyCache = null;
		}

		protected override void OnAdding (CollectionEventArgs e)
		{
			Command c = e.Element as Command;
			// Ids must be unique within one collection. A null CommandId would make the Hashtable
			// lookup throw, and an element that is not a Command would fail on the cast.
			if (IndexOfId(c.CommandId) != -1)
                throw new AppDomException("E_CommandAlreadyExists", c.CommandId);
			base.OnAdding (e);
		}

		/// <summary>
		/// Adds a <see cref="Command"/> to the current <see cref="CommandCollection"/>.
		/// </summary>
		/// <param name="command">The <see cref="Command"/> to be added the collection.</param>
		/// <returns>The index of the newly added item.</returns>
		public int Add (Command command)
		{
			return List.Add (command);
		}
		/// <summary>
		/// Adds an array of <see cref="Command"/>s to the current <see cref="CommandCollection"/>.
		/// </summary>
		/// <param name="commands">The array of <see cref="Command"/>s to be added the collection.</param>
		public void AddRange (Command[] commands)
		{
			foreach (Command c in commands)
				Add (c);
		}
		/// <summary>
		/// Adds a <see cref="CommandCollection"/> to the current <see cref="CommandCollection"/>.
		/// </summary>
		/// <param name="commands">The <see cref="CommandCollection"/> to be added the collection.</param>
		public void AddRange (CommandCollection commands)
		{
			foreach (Command c in commands)
				Add (c);
		}
		/// <summary>
		/// Adds a <see cref="Command"/> to the current <see cref="CommandCollection"/>.
		/// </summary>
		/// <param name="command">The <see cref="Command"/> to be added the collection.</param>
		/// <param name="index">The zero-based index where the <see cref="Command"/> should be placed.</param>
		public void Insert (int index, Command command)
		{
			List.Insert (index, command);
		}

		/// <summary>
		/// Starts a batch of changes by raising Updating. The collection's own events keep flowing,
		/// so members still follow adds and removes.
		/// </summary>
		public void BeginUpdate ()
		{
			OnSuspendedEvents (EventArgs.Empty);
		}
		/// <summary>
		/// Ends the batch begun by <see cref="BeginUpdate"/> by raising Updated.
		/// </summary>
		public void EndUpdate ()
		{
			OnResumedEvents (EventArgs.Empty);
		}

		/// <summary>
		/// Removes a <see cref="Command"/> from the current <see cref="CommandCollection"/>.
		/// </summary>
		/// <param name="command">The <see cref="Command"/> to be removed the collection.</param>
		public void Remove (Command command)
		{
			List.Remove (command);
		}

		/// <summary>
		/// Copies the <see cref="CommandCollection"/> to a one-dimensional <see cref="Array"/>, 
		/// starting at the specified index of the target array.
		/// </summary>
		/// <param name="array">The one-dimensional <see cref="Array"/> that is the destination.</param>
		/// <param name="index">The zero-based index in the destination <see cref="Array"/> at which copying begins.</param>
		public void CopyTo (Command[] array, int index)
		{
			List.CopyTo (array, index);
		}
		/// <summary>
		/// Gets the index of a specified <see cref="Command"/> in the <see cref="CommandCollection"/>.
		/// </summary>
		/// <param name="command">The <see cref="Command"/> to identify.</param>
		/// <returns>The index of the value if found in the collection; otherwise, -1.</returns>
		public int IndexOf (Command command)
		{
			return List.IndexOf (command);
		}
		/// <summary>
		/// Gets the index of the element with the specified key.
		/// </summary>
		/// <param name="commandId">The key of the item to identify.</param>
		/// <returns>The index of the first occurance of the item if found in the collection; otherwise, -1.</returns>
		public int IndexOfId (string commandId)
		{
			// The lookup is O(1) after the first call following a change, and the rebuild costs
			// O(n).
			InitKeyCache ();
			object index = _keyCache[commandId];
			if (index == null)
				return -1;
			return (int) index;
		}
		void InitKeyCache()
		{
			// The count check also catches changes that raised no event. For example, a cache of 3
			// entries against Count 4 forces a rebuild.
			if (_keyCache == null || IHaveChanged || _keyCache.Count != Count)
			{
				// The flag is cleared before the rebuild so that the next lookup sees a cache that
				// is in step with the list.
				ClearIHaveChanged ();
				
				int count = Count;
				_keyCache = new Hashtable (count);
				for (int i = 0; i < count; i++)
				{
					Command c = this[i];
					// A later duplicate id would overwrite an earlier index, but OnAdding refuses
					// duplicates, so each id maps to one slot.
					_keyCache [c.CommandId] = i;
				}
			}
		}

		/// <summary>
		/// Determines whether a specified <see cref="Command"/> is in the <see cref="CommandCollection"/>.
		/// </summary>
		/// <param name="command">The <see cref="Command"/> to locate in the <see cref="CommandCollection"/>.</param>
		/// <returns>true if the <see cref="Command"/> is found in the <see cref="CommandCollection"/>; otherwise, false</returns>
		public bool Contains (Command command)
		{
			return List.Contains (command);
		}
	}
}
