using System;
using System.Collections;
using System.ComponentModel;

namespace Elrora.Shared
{
	/// <summary>Handles the <see cref="IObjectChange.Changed"/> event.</summary>
	public delegate void ObjectChangeEventHandler(object sender, ObjectChangeEventArgs e);

	/// <summary>
	/// Implemented by objects that report every change to themselves or their children, and that
	/// can be made read-only.
	/// </summary>
	public interface IObjectChange
	{
		/// <summary>Occurs after the object or one of its children has changed.</summary>
		event ObjectChangeEventHandler Changed;

		/// <summary>Prohibits further changes to the object and its children.</summary>
		void MakeReadOnly();
	}

	/// <summary>
	/// Describes a change to an object, or to a child that bubbled up to it.
	/// </summary>
	/// <remarks>
	/// When a change passes up from a child to its parent, the parent raises a new event and
	/// pushes the object the change came from onto <see cref="BubbleStack"/>, so a listener at the
	/// top can trace the path back down: the last object pushed is on top.
	/// </remarks>
	public class ObjectChangeEventArgs : DataChangeEventArgs
	{
		Stack _bubbleStack;

		/// <summary>Creates the arguments for a change to a property.</summary>
		public ObjectChangeEventArgs(string name, object element)
			: base(name, element)
		{
		}

		/// <summary>Creates the arguments for a change to a collection held in a property.</summary>
		public ObjectChangeEventArgs(string name, object element, object item, CollectionChangeAction action)
			: base(name, element, item, action)
		{
		}

		/// <summary>The objects the change passed through on its way up, the nearest on top.</summary>
		public Stack BubbleStack
		{
			get
			{
				if (_bubbleStack == null)
					_bubbleStack = new Stack();
				return _bubbleStack;
			}
		}
	}
}
