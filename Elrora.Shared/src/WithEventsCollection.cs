using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design ;

namespace Elrora.Shared
{
	/// <summary>
	/// A collection class with events that are raised whenever the collection is modified.
	/// </summary>
	[Serializable]
	public abstract class WithEventsCollection : IList, IObjectChange
	{
		/// <summary>
		/// Backing store. The copy constructor hands this same instance to a derived collection, so
		/// changes made through either collection appear in both.
		/// </summary>
		ArrayList _list = new ArrayList () ;
		bool _isReadOnly ;
		/// <summary>
		/// Nesting depth of SuspendEvents calls. Events fire only while this is zero.
		/// </summary>
		int _suspendEvents ;

		#region events
		/// <summary>
		/// Handlers are kept out of serialization, so a deserialized collection starts with no
		/// listeners.
		/// </summary>
		[NonSerialized]
		CollectionEventHandler _adding ;
		/// <summary>Occurs before an element is added to the collection.</summary>
		public event CollectionEventHandler Adding
		{
			add { lock ( this ) { _adding += value ; } }
			remove { lock ( this ) { _adding -= value ; } }
		}
		/// <summary>Raises the <code>Adding</code> event.</summary>
		protected virtual void OnAdding ( CollectionEventArgs e )
		{
			// A null element raises nothing, including the chained Changing event.
			if ( e.Element == null )
				return ;
			if ( _suspendEvents > 0 )
				return ;
			if ( _adding != null )
				_adding ( this, e ) ;
			// Every Adding is followed by Changing, so a Changing listener sees adds and removes
			// without subscribing to each.
			OnChanging ( e ) ;
		}

		[NonSerialized]
		CollectionEventHandler _added ;
		/// <summary>Occurs after an element has been added to the collection.</summary>
		public event CollectionEventHandler Added
		{
			add { lock ( this ) { _added += value ; } }
			remove { lock ( this ) { _added -= value ; } }
		}
		/// <summary>Raises the <code>Added</code> event.</summary>
		protected virtual void OnAdded ( CollectionEventArgs e )
		{
			if ( e.Element == null )
				return ;
			if ( _suspendEvents > 0 )
				return ;
			if ( _added != null )
				_added ( this, e ) ;
			OnChanged ( e ) ;
		}

		[NonSerialized]
		CollectionEventHandler _removing ;
		/// <summary>Occurs before an element is removed from the collection.</summary>
		public event CollectionEventHandler Removing
		{
			add { lock ( this ) { _removing += value ; } }
			remove { lock ( this ) { _removing -= value ; } }
		}
		/// <summary>Raises the <code>Removing</code> event.</summary>
		protected virtual void OnRemoving ( CollectionEventArgs e )
		{
			if ( e.Element == null )
				return ;
			if ( _suspendEvents > 0 )
				return ;
			if ( _removing != null )
				_removing ( this, e ) ;
			OnChanging ( e ) ;
		}

		[NonSerialized]
		CollectionEventHandler _removed ;
		/// <summary>Occurs after an element has been removed from the collection.</summary>
		public event CollectionEventHandler Removed
		{
			add { lock ( this ) { _removed += value ; } }
			remove { lock ( this ) { _removed -= value ; } }
		}
		/// <summary>Raises the <code>Removed</code> event.</summary>
		protected virtual void OnRemoved ( CollectionEventArgs e )
		{
			if ( e.Element == null )
				return ;
			if ( _suspendEvents > 0 )
				return ;
			if ( _removed != null )
				_removed ( this, e ) ;
			OnChanged ( e ) ;
		}

		[NonSerialized]
		CollectionEventHandler _changing ;
		/// <summary>Occurs before any change to the state of the collection or a child is made.</summary>
		public event CollectionEventHandler Changing
		{
			add { lock ( this ) { _changing += value ; } }
			remove { lock ( this ) { _changing -= value ; } }
		}
		/// <summary>Raises the <code>Changing</code> event.</summary>
		protected virtual void OnChanging ( CollectionEventArgs e )
		{
			if ( e.Element == null )
				return ;
			if ( _suspendEvents > 0 )
				return ;
			if ( _changing != null )
				_changing ( this, e ) ;
		}

		[NonSerialized]
		CollectionEventHandler _changed ;
		/// <summary>Occurs after any change to the state of the collection or a child is made.</summary>
		public event CollectionEventHandler Changed
		{
			add { lock ( this ) { _changed += value ; } }
			remove { lock ( this ) { _changed -= value ; } }
		}
		/// <summary>Raises the <code>Changed</code> event.</summary>
		protected virtual void OnChanged ( CollectionEventArgs e )
		{
			// Set before the null and suspension checks, so changes made while events are
			// suspended are still recorded.
			_iHaveChanged = true ;
			if ( e.Element == null )
				return ;
			// Child hooks are kept in step even while suspended; otherwise children added during
			// suspension would never be watched.
			if ( _watchChildren )
			{
				IObjectChange child = e.Element as IObjectChange ;
				if ( child != null )
					switch ( e.Action )
					{
						case CollectionChangeAction.Add :
							child.Changed += _childWatcher ;
							break ;

						case CollectionChangeAction.Remove :
							child.Changed -= _childWatcher ;
							break ;
					}
			}
			if ( _suspendEvents > 0 )
				return ;
			if ( _changed != null )
				_changed ( this, e ) ;
			// Changed is always followed by the IObjectChange.Changed event, which uses a
			// different handler type.
			OnIObjectChanged ( e ) ;
		}

		[NonSerialized]
		ObjectChangeEventHandler _IObjectChanged ;
		/// <summary>Occurs after any change to the state of the collection or a child is made.</summary>
		event ObjectChangeEventHandler IObjectChange.Changed
		{
			add { lock ( this ) { _IObjectChanged += value ; } }
			remove { lock ( this ) { _IObjectChanged -= value ; } }
		}
		/// <summary>Raises the <code>IObjectChange.Changed</code> event.</summary>
		protected virtual void OnIObjectChanged ( CollectionEventArgs e )
		{
			_iHaveChanged = true ;
			if ( e.Element == null )
				return ;
			if ( _suspendEvents > 0 )
				return ;
			if ( _IObjectChanged != null )
				_IObjectChanged ( this, new ObjectChangeEventArgs ( null, this, e.Element, e.Action ) ) ;
		}
		/// <summary>Raises the <code>IObjectChange.Changed</code> event.</summary>
		protected virtual void OnIObjectChanged ( ObjectChangeEventArgs e )
		{
			_iHaveChanged = true ;
			if ( e.Element == null )
				return ;
			if ( _suspendEvents > 0 )
				return ;
			if ( _IObjectChanged != null )
				_IObjectChanged ( this, e ) ;
		}

		[NonSerialized]
		EventHandler _suspendedEvents ;
		/// <summary>Occurs after all events for the collection have been suspended.</summary>
		public event EventHandler SuspendedEvents
		{
			add { lock ( this ) { _suspendedEvents += value ; } }
			remove { lock ( this ) { _suspendedEvents -= value ; } }
		}
		/// <summary>Raises the <code>SuspendedEvents</code> event.</summary>
		protected virtual void OnSuspendedEvents ( EventArgs e )
		{
			if ( _suspendedEvents != null )
				_suspendedEvents ( this, e ) ;
		}

		[NonSerialized]
		EventHandler _resumedEvents ;
		/// <summary>Occurs after all events for the collection have been resumed.</summary>
		public event EventHandler ResumedEvents
		{
			add { lock ( this ) { _resumedEvents += value ; } }
			remove { lock ( this ) { _resumedEvents -= value ; } }
		}
		/// <summary>Raises the <code>ResumedEvents</code> event.</summary>
		protected virtual void OnResumedEvents ( EventArgs e )
		{
			if ( _resumedEvents != null )
				_resumedEvents ( this, e ) ;
		}
		#endregion

		/// <summary>A default constructor.</summary>
		protected WithEventsCollection ()
		{
		}
		/// <summary>Creates a collection that is tied to another with events.</summary>
		/// <remarks>All objects added to this collection, or any other collection that is directly
		/// derived from this object, will be reflected in both.</remarks>
		protected WithEventsCollection ( WithEventsCollection source )
		{
			if ( source == null )
				throw new ArgumentNullException ( "source" ) ;

			// Shares the list itself, so the two collections always have the same contents.
			this._list = source._list ;

			// Source events are relayed through this collection's own On methods, so its
			// suspension and child watching apply. The source holds a reference to this collection
			// through these handlers. Changing and Changed are not relayed: the relayed Adding and
			// Removing raise Changing here, and Added and Removed raise Changed.
			source.Added += new CollectionEventHandler ( source_Added ) ;
			source.Removed += new CollectionEventHandler ( source_Removed ) ;
			source.Removing += new CollectionEventHandler ( source_Removing ) ;
			source.Adding += new CollectionEventHandler ( source_Adding ) ;
		}
		void source_Adding ( object sender, CollectionEventArgs e )
		{
			OnAdding ( e ) ;
		}
		void source_Removing ( object sender, CollectionEventArgs e )
		{
			OnRemoving ( e ) ;
		}
		void source_Removed ( object sender, CollectionEventArgs e )
		{
			OnRemoved ( e ) ;
		}
		void source_Added ( object sender, CollectionEventArgs e )
		{
			OnAdded ( e ) ;
		}
		
		/// <summary>A reference to this object as an IList.</summary>
		protected IList List { get { return this ; } }

		IList InnerList { get { return _list ; } }

		#region IList Members
		object IList.this[int index]
		{
			get { return InnerList[index] ; }
			set
			{
				if ( _isReadOnly )
					throw new NotSupportedException () ;
				// Comparison is by reference. Assigning the element already at the index raises
				// only Adding and Added.
				object old = InnerList[index] ;
				CollectionEventArgs oldValue = null ;
				if ( old != value )
				{
					oldValue = new CollectionEventArgs ( CollectionChangeAction.Remove, old ) ;
					OnRemoving ( oldValue ) ;
				}
				// An Adding handler may replace e.Element, and the replacement is what gets
				// stored. Order: Removing, Adding, store, Removed, Added.
				CollectionEventArgs e = new CollectionEventArgs ( CollectionChangeAction.Add, value ) ;
				OnAdding ( e ) ;
				InnerList[index] = e.Element ;
				if ( old != value )
					OnRemoved ( oldValue ) ;
				OnAdded ( e ) ;
			}
		}
		/// <summary>Returns the total number of elements in the collection.</summary>
		public virtual int Count
		{
			get { return InnerList.Count ; }
		}

		bool ICollection.IsSynchronized
		{
			get { return InnerList.IsSynchronized ; }
		}
		/// <summary>Synchronizes the protected state of the collection.</summary>
		public virtual object SyncRoot
		{
			get { return InnerList.SyncRoot ; }
		}
		
		bool IList.IsFixedSize { get { return InnerList.IsFixedSize ; } }
		/// <summary>Returns <code>true</code> if the collection is read-only.</summary>
		public bool IsReadOnly { get { return _isReadOnly ; } }
		/// <summary>True if events for the collection are currently suspended.</summary>
		public bool AreEventsSuspended { get { return _suspendEvents > 0 ; } }
		bool _iHaveChanged ;
		/// <summary>True if the collection has changed since the last call to <see cref="ClearIHaveChanged"/> or construction.</summary>
		public bool IHaveChanged { get { return _iHaveChanged ; } }

		/// <summary>Prohibits future changes in this collection.</summary>
		public void MakeReadOnly ()
		{
			MakeReadOnly ( true ) ;
		}

		/// <summary>Prohibits further changes in this collection.</summary>
		protected virtual void MakeReadOnly ( bool isReadOnly )
		{
			_isReadOnly = isReadOnly ;
			// Read-only status is pushed down to every element that implements IObjectChange.
			if ( isReadOnly )
				foreach ( object obj in _list )
				{
					IObjectChange obj2 = obj as IObjectChange ;
					if ( obj2 != null )
						obj2.MakeReadOnly () ;
				}
		}
		IEnumerator IEnumerable.GetEnumerator ()
		{
			return InnerList.GetEnumerator () ;
		}
		int IList.Add ( object value )
		{
			if ( _isReadOnly )
				throw new NotSupportedException () ;
			if ( value == null )
				return -1 ;
			int index = -1 ;
			CollectionEventArgs e = null ;
			// Arguments are built only when someone listens. With no listeners no event runs and
			// the value is stored as given.
			if ( _added != null || _adding != null || _changed != null || _changing != null || _IObjectChanged != null || _watchChildren )
				e = new CollectionEventArgs ( CollectionChangeAction.Add, value ) ;
			if ( e != null )
			{
				OnAdding ( e ) ;
				// An Adding handler may substitute the element to store.
				value = e.Element ;
			}
			index = InnerList.Add ( value ) ;
			if ( e != null )
				OnAdded ( e ) ;
			return index ;
		}

		bool IList.Contains ( object value )
		{
			return InnerList.Contains ( value ) ;
		}

		int IList.IndexOf ( object value )
		{
			return InnerList.IndexOf ( value ) ;
		}

		void IList.Insert ( int index, object value )
		{
			if ( _isReadOnly )
				throw new NotSupportedException () ;
			if ( value == null )
				return ;

			CollectionEventArgs e = null ;
			if ( _adding != null || _added != null || _changed != null || _changing != null || _IObjectChanged != null || _watchChildren )
				e = new CollectionEventArgs ( CollectionChangeAction.Add, value ) ;
			if ( e != null )
			{
				OnAdding ( e ) ;
				// An Adding handler may substitute the element to store, as in Add.
				value = e.Element ;
			}

			InnerList.Insert ( index, value ) ;
			
			if ( e != null )
				OnAdded ( e ) ;
		}

		void IList.Remove ( object value )
		{
			if ( _isReadOnly )
				throw new NotSupportedException () ;
			// Null is ignored and raises nothing.
			if ( value == null )
				return ;

			CollectionEventArgs e = null ;
			if ( _removing != null || _removed != null || _changed != null || _changing != null || _IObjectChanged != null || _watchChildren )
				e = new CollectionEventArgs ( CollectionChangeAction.Remove, value ) ;
			if ( e != null )
			{
				OnRemoving ( e ) ;
				// A Removing handler may redirect which element is removed. Events are raised even
				// when the value is not in the list.
				value = e.Element ;
			}

			InnerList.Remove ( value ) ;

			if ( e != null )
				OnRemoved ( e ) ;
		}

		/// <summary>Removes the element at the specified index.</summary>
		public virtual void RemoveAt ( int index )
		{
			if ( _isReadOnly )
				throw new NotSupportedException () ;
			object value = null ;
			CollectionEventArgs e = null ;
			// With listeners, an out-of-range index throws here, before any event. Without
			// listeners it throws from RemoveAt.
			if ( _removing != null || _removed != null || _changed != null || _changing != null || _IObjectChanged != null || _watchChildren )
			{
				value = InnerList[index] ;
				e = new CollectionEventArgs ( CollectionChangeAction.Remove, value ) ;
			}
			if ( e != null )
				OnRemoving ( e ) ;

			InnerList.RemoveAt ( index ) ;

			if ( e != null )
				OnRemoved ( e ) ;
		}

		/// <summary>Removes all element from the collection.</summary>
		public virtual void Clear ()
		{
			if ( _isReadOnly )
				throw new NotSupportedException () ;
			if ( Count == 0 )
				return ;
			// No listeners means no per-element arguments are needed.
			if ( _removed == null && _removing == null && _changed == null && _changing == null && _IObjectChanged == null && ! _watchChildren )
			{
				InnerList.Clear () ;
				return ;
			}
            
			// The list is emptied before any event, so Removing handlers already see an empty
			// collection. For three items: three Removing events, then three Removed.
			ArrayList list = new ArrayList ( InnerList ) ;
			InnerList.Clear () ;
			if ( _removing != null || _changing != null )
				for ( int i = 0 ; i < list.Count ; i++ )
				{
					CollectionEventArgs e = new CollectionEventArgs ( CollectionChangeAction.Remove, list[i] ) ;
					OnRemoving ( e ) ;
				}
			if ( _removed != null || _changed != null || _IObjectChanged != null || _watchChildren )
				for ( int i = 0 ; i < list.Count ; i++ )
				{
					CollectionEventArgs e = new CollectionEventArgs ( CollectionChangeAction.Remove, list[i] ) ;
					OnRemoved ( e ) ;
				}
		}
		void ICollection.CopyTo ( Array array, int index )
		{
			InnerList.CopyTo ( array, index ) ;
		}
		#endregion

		/// <summary>Suspends all events for this collection.</summary>
		public void SuspendEvents ()
		{
			// Interlocked keeps the count exact. Only the outermost call resets IHaveChanged and
			// raises SuspendedEvents.
			int i = System.Threading.Interlocked.Increment ( ref _suspendEvents ) ;
			if ( i == 1 )
			{
				_iHaveChanged = false ;
				OnSuspendedEvents ( EventArgs.Empty ) ;
			}
		}
		/// <summary>Resumes events for this collection.</summary>
		public void ResumeEvents ()
		{
			// Only the call that brings the count back to zero raises ResumedEvents. Suspend,
			// Suspend, Resume, Resume gives one event of each kind.
			int i = System.Threading.Interlocked.Decrement ( ref _suspendEvents ) ;
			if ( i == 0 )
				OnResumedEvents ( EventArgs.Empty ) ;
			// An unmatched Resume would leave the count negative. Clamping means the next Suspend
			// suspends again.
			if ( _suspendEvents < 0 )
				_suspendEvents = 0 ;
		}

		/// <summary>Sets IHaveChanged back to false.</summary>
		protected void ClearIHaveChanged ()
		{
			_iHaveChanged = false ;
		}

		bool _watchChildren ;
		ObjectChangeEventHandler _childWatcher ;
		string _watchName ;

		/// <summary>Makes this collection watch for change events in children.</summary>
		public void WatchChildren ( string propertyName )
		{
			// Only the first call takes effect. Later calls, even with a different name or null,
			// return silently.
			if ( _childWatcher != null )
				return ;
			if ( propertyName == null )
				throw new ArgumentNullException ( "propertyName" ) ;

			_watchChildren = true ;
			_watchName = propertyName ;
			_childWatcher = new ObjectChangeEventHandler ( ChildChanged ) ;

			// The loop casts each element, so every current element must implement IObjectChange
			// or this throws. Elements added later are hooked only if they implement it.
			foreach ( IObjectChange obj in this )
				obj.Changed += _childWatcher ;
		}

		void ChildChanged ( object sender, ObjectChangeEventArgs e )
		{
			// Re-raises a child's change as this collection's change under the watched name. The
			// child is pushed onto BubbleStack so listeners can trace the path.
			ObjectChangeEventArgs e2 = new ObjectChangeEventArgs ( _watchName, this, e.Element, e.CollectionAction ) ;
			e2.BubbleStack.Push ( sender ) ;
			OnIObjectChanged ( e2 ) ;
		}
	}
}
