using System;
using System.ComponentModel;

namespace Elrora.Shared
{
	/// <summary>Handles the events of a <see cref="WithEventsCollection"/>.</summary>
	public delegate void CollectionEventHandler(object sender, CollectionEventArgs e);

	/// <summary>
	/// Describes an element being added to or removed from a <see cref="WithEventsCollection"/>.
	/// </summary>
	/// <remarks>
	/// A handler of the Adding or Removing event may replace <see cref="Element"/>; the collection
	/// then stores or removes the replacement. Throwing from such a handler stops the change.
	/// </remarks>
	public class CollectionEventArgs : EventArgs
	{
		CollectionChangeAction _action;
		object _element;
		bool _cancel;

		/// <summary>Creates the arguments for an action on an element.</summary>
		public CollectionEventArgs(CollectionChangeAction action, object element)
		{
			_action = action;
			_element = element;
		}

		/// <summary>Whether the element is being added, removed, or the collection refreshed.</summary>
		public CollectionChangeAction Action
		{
			get { return _action; }
		}

		/// <summary>The element being added or removed.</summary>
		public object Element
		{
			get { return _element; }
			set { _element = value; }
		}

		/// <summary>Set by a handler to mark the change as unwanted; the collection itself does not read it.</summary>
		public bool Cancel
		{
			get { return _cancel; }
			set { _cancel = value; }
		}
	}
}
