using System;
using System.Threading;

namespace ZaltaVex.AppDom.v3
{
	/// <summary>
	/// A base class for objects in the AppDom object model
	/// </summary>
	public abstract class Element : IDisposable
	{
		int _isUpdating = 0;
		/// <summary>
		/// A new element starts enabled, hidden, unselected, clean and not updating.
		/// </summary>
		bool _isEnabled = true;

		/// <summary>
		/// Occurs when the selected state of the element changes
		/// </summary>
		public event ElementEventHandler SelectedChanged;
		/// <summary>
		/// Raises the SelectedChanged event
		/// </summary>
		/// <param name="e">An instance of ElementEventArgs which describes the element and the change.</param>
		protected virtual void OnSelectedChanged(ElementEventArgs e)
		{
			// Changes made while updating is suspended are dropped, not queued. EndUpdate does not
			// replay them.
			if (_isUpdating == 0)
				DomApplication.Dispatch(SelectedChanged, this, e);
		}
		/// <summary>
		/// Occurs when the enabled state of the element changes
		/// </summary>
		public event ElementEventHandler EnabledChanged;
		/// <summary>
		/// Raises the EnabledChanged event
		/// </summary>
		/// <param name="e">An instance of ElementEventArgs which describes the element and the change.</param>
		protected virtual void OnEnabledChanged(ElementEventArgs e)
		{
			if (_isUpdating == 0)
				DomApplication.Dispatch(EnabledChanged, this, e);
		}
		/// <summary>
		/// Occurs when the visible state of the element changes
		/// </summary>
		public event ElementEventHandler VisibleChanged;
		/// <summary>
		/// Raises the VisibleChanged event
		/// </summary>
		/// <param name="e">An instance of ElementEventArgs which describes the element and the change.</param>
		protected virtual void OnVisibleChanged(ElementEventArgs e)
		{
			if (_isUpdating == 0)
				DomApplication.Dispatch(VisibleChanged, this, e);
		}
		/// <summary>
		/// Occurs when UI that is bound to the element displays the element
		/// </summary>
		public event ElementEventHandler Shown;
		/// <summary>
		/// Raises the Shown event
		/// </summary>
		/// <param name="e">An instance of ElementEventArgs which describes the element.</param>
		protected virtual void OnShown(ElementEventArgs e)
		{
			if (Shown != null)
				DomApplication.Dispatch(Shown, this, e);
		}
		/// <summary>
		/// Occurs when the class removes itself from the UI
		/// </summary>
		public event ElementEventHandler Detach;
		/// <summary>
		/// Raises the Detach event
		/// </summary>
		/// <param name="e">An instance of ElementEventArgs which describes the element.</param>
		protected virtual void OnDetach(ElementEventArgs e)
		{
			// Unlike the state events, Detach is invoked directly rather than through
			// DomApplication.Dispatch, and it ignores the update counter.
			if (Detach != null)
				Detach(this, e);
		}
		/// <summary>
		/// Occurs when the element closes
		/// </summary>
		public event ElementEventHandler Closed;
		/// <summary>
		/// Raises the Closed event
		/// </summary>
		/// <param name="e">An instance of ElementEventArgs which describes the element.</param>
		protected virtual void OnClosed(ElementEventArgs e)
		{
			if (_isUpdating == 0)
				DomApplication.Dispatch(Closed, this, e);
		}
		/// <summary>
		/// Occurs before the element closes. The user can cancel the close.
		/// </summary>
		public event CancelElementHandler Closing;
		/// <summary>
		/// Raises the Closing event.
		/// </summary>
		/// <param name="e">An instance of CancelElementEventArgs which describes the element. Set Cancel to cancel the close operation.</param>
		protected virtual void OnClosing(CancelElementEventArgs e)
		{
			// With no handler attached, or while updating is suspended, nothing can cancel the
			// close.
			if (_isUpdating == 0 && Closing != null)
				DomApplication.Dispatch(Closing, this, e);
		}
		/// <summary>
		/// Occurs when the value of a property changes
		/// </summary>
		public event PropertyChangeEventHandler Changed;
		/// <summary>
		/// Raises the Changed event.
		/// </summary>
		/// <param name="e">An instance of PropertyChangeEventArgs which describes the element and the property.</param>
		protected virtual void OnChanged(PropertyChangeEventArgs e)
		{
			if (_isUpdating == 0 && Changed != null)
				Changed(this, e);
		}
		/// <summary>
		/// Raises the Changed event for the specified element and property name.
		/// </summary>
		/// <param name="propertyName">propertyName.</param>
		protected void OnChanged(string propertyName)
		{
			OnChanged(new PropertyChangeEventArgs(this, propertyName));
		}
		/// <summary>
		/// Occurs when Begin Update is called
		/// </summary>
		public event ElementEventHandler Updating;
		/// <summary>
		/// Raises the Updating event.
		/// </summary>
		/// <param name="e">An instance of ElementEventArgs which describes the element.</param>
		protected virtual void OnUpdating(ElementEventArgs e)
		{
			if (Updating != null)
				Updating(this, e);
		}
		/// <summary>
		/// Occurs when End Update is called and the counter reaches zero
		/// </summary>
		public event ElementEventHandler Updated;
		/// <summary>
		/// Raises the Updated event.
		/// </summary>
		/// <param name="e">An instance of ElementEventArgs which describes the element.</param>
		protected virtual void OnUpdated(ElementEventArgs e)
		{
			if (Updated != null)
				Updated(this, e);
		}
		/// <summary>
		/// Occurs when the element is added to a collection
		/// </summary>
		public event ElementEventHandler AddedToCollection;
		/// <summary>
		/// Raises the AddedToCollection event.
		/// </summary>
		/// <param name="e">An instance of ElementEventArgs which describes the element.</param>
		protected internal virtual void OnAddedToCollection(ElementEventArgs e)
		{
			if (AddedToCollection != null)
				AddedToCollection(this, e);
		}
		/// <summary>
		/// Occurs when the element is removed from a collection
		/// </summary>
		public event ElementEventHandler RemovedFromCollection;
		/// <summary>
		/// Raises the RemovedFromCollection event.
		/// </summary>
		/// <param name="e">An instance of ElementEventArgs which describes the element.</param>
		protected internal virtual void OnRemovedFromCollection(ElementEventArgs e)
		{
			if (RemovedFromCollection != null)
				RemovedFromCollection(this, e);
		}

		#region Construction and Destruction

		/// <summary>
		/// Creates a new instance of Element
		/// </summary>
		protected Element() { }

		/// <summary>
		/// Called by Dispose to remove the element from the UI. This is called to prevent circular references between objects.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			// Dispose(true) has already raised Detach, so the finalizer is skipped.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Called by Dispose to remove the element from the UI. This is called to prevent circular references between objects.
		/// </summary>
		/// <param name="disposing">When true, Dispose was called directly and not as a result of the garbage collector executing the destructor.</param>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
				// disposition not performed in destructor, because referenced objects are likely to have been finalized already
				OnDetach(new ElementEventArgs(this));
		}

		/// <summary>
		/// Destroys this instance of Element
		/// </summary>
		~Element()
		{
			// Passing false means no Detach is raised from the finalizer thread.
			Dispose(false);
		}

		#endregion

		#region Element Members

		bool _isVisible;
		/// <summary>
		/// Gets or sets whether the element is visible. This will always return true even if Hide has been called.
		/// </summary>
		public bool IsVisible
		{
			get { return _isVisible; }
			set
			{
				if (value != _isVisible)
				{
					_isVisible = value;
					OnVisibleChanged(new ElementEventArgs(this));
					OnChanged("IsVisible");
				}
				// Shown is raised on every assignment of true, even when the element was already
				// visible. It is not suppressed by BeginUpdate, and it follows VisibleChanged and
				// Changed.
				if (value)
					OnShown(new ElementEventArgs(this));
			}
		}
		bool _isClosing = false;
		/// <summary>
		/// Returns true if the element is closing.
		/// </summary>
		public bool IsClosing { get { return _isClosing; } }
		bool _isClosed = false;
		/// <summary>
		/// Returns true if the element has closed.
		/// </summary>
		public bool IsClosed { get { return _isClosed; } }

		/// <summary>
		/// Gets or sets whether the element is enabled.
		/// </summary>
		public bool IsEnabled
		{
			get { return _isEnabled; }
			set
			{
				if (value != _isEnabled)
				{
					_isEnabled = value;
					OnEnabledChanged(new ElementEventArgs(this));
					OnChanged("IsEnabled");
				}
			}
		}
		bool _isSelected;
		/// <summary>
		/// Retrurns true if the element is selected.
		/// </summary>
		public bool IsSelected
		{
			get { return _isSelected; }
			set
			{
				if (value != _isSelected)
				{
					_isSelected = value;
					OnSelectedChanged(new ElementEventArgs(this));
					OnChanged("IsSelected");
				}
			}
		}
		bool _isDirty;
		/// <summary>
		/// Gets or sets whether the element is dirty
		/// </summary>
		public bool IsDirty
		{
			get
			{
				return _isDirty;
			}
			set
			{
				if(_isDirty != value)
				{
					_isDirty = value;
					// Dirty state has no dedicated event. Listeners must watch Changed for
					// "IsDirty".
					OnChanged("IsDirty");
				}
			}
		}

		WeakReference _parent;
		/// <summary>
		/// Gets or sets the parent of the element in a hierarchy.
		/// </summary>
		public object Parent
		{
			get
			{
				// The parent is held weakly, so this returns null once the parent has been
				// collected, or after null was assigned.
				if(_parent == null || !_parent.IsAlive)
					return null;
				return _parent.Target; 
			}
			set
			{ 
				// Changed is raised on every assignment, even when the same parent is set again.
				_parent = new WeakReference(value); 
				OnChanged("Parent");
			}
		}
		/// <summary>
		/// Returns true if updating has been suspended by calling BeginUpdate.
		/// </summary>
		public bool IsUpdating { get { return _isUpdating > 0; } }
		/// <summary>
		/// Shows the element.
		/// </summary>
		public void Show()
		{
			IsVisible = true;
		}

		/// <summary>
		/// Closes the element.
		/// </summary>
		/// <returns>True if the element was closed, otherwise false.</returns>
		public bool Close()
		{
			// A nested or repeated call returns true without raising Closing or Closed again. This
			// includes a call made from a Closing or Closed handler, or a call made while
			// SetIsClosing(true) is in force.
			if (_isClosing || _isClosed)
				return true;
			_isClosing = true;	// prevent re-entrancy (e.g. Close inside Closing)
			try
			{
				CancelElementEventArgs e = new CancelElementEventArgs(this);
				OnClosing(e);
				// Any Closing handler that sets Cancel leaves IsClosed false. The finally block
				// still clears the closing flag, so a later Close can try again.
				if (e.Cancel)
					return false;
				// Set before OnClosed so that a Close made from a Closed handler returns at once.
				// While updating is suspended, the close still completes and IsClosed becomes
				// true, but no Closed event is raised.
				_isClosed = true;;
				OnClosed(e);
			}
			finally
			{
				_isClosing = false;
			}
			return true;
		}
		/// <summary>
		/// Sets the closing state of the element. This is used to
		/// prevent reentrancy (ie Close() being called inside a
		/// Dispatch(Closed) event handler).
		/// </summary>
		/// <param name="closing">true to close</param>
		protected void SetIsClosing(bool closing)
		{
			// While this is true, Close returns true without raising events.
			_isClosing = closing;
		}

		/// <summary>
		/// Suspends raising events that indicate that a change has occurred for this element.
		/// </summary>
		public virtual void BeginUpdate()
		{
			// Nested calls only count. For example, Begin, Begin, End, End raises Updating once on
			// the first call and Updated once on the last.
			Interlocked.Increment(ref _isUpdating);
			if (_isUpdating == 1)
				OnUpdating(new ElementEventArgs(this));
		}
		/// <summary>
		/// Resumes raising events that indicate that a change has occurred for this element.
		/// </summary>
		public virtual void EndUpdate()
		{
			// Calls must pair with BeginUpdate. An unmatched EndUpdate leaves the counter at -1,
			// where IsUpdating reads false yet every notification gated on zero stays suppressed.
			Interlocked.Decrement(ref _isUpdating);
			if (_isUpdating == 0)
				OnUpdated(new ElementEventArgs(this));
		}

		WeakReference _tag;
		/// <summary>
		/// Gets or sets an object that can be used to tag the element.
		/// </summary>
		public object Tag
		{
			get
			{
				if(_tag == null || !_tag.IsAlive)
					return null;
				return _tag.Target;
			}
			// Held weakly and raises no event. The caller must keep its own reference, or Tag may
			// later read null.
			set { _tag = new WeakReference(value); }
		}

		#endregion
	}
}
