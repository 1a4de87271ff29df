using System;
using System.Collections;
using System.ComponentModel;

namespace ZaltaVex.Licensing.v3
{
	public delegate void ChangeEventHandler(object sender, ChangeEventArgs e);

	/// <summary>
	/// Implemented by the parts of a license file that report their changes.
	/// </summary>
	public interface IChange
	{
		event ChangeEventHandler Changed;
	}

	/// <summary>
	/// Describes a change. While the change bubbles up, each owner between the changed element and
	/// the license file pushes itself on the BubbleStack, so the top of the stack is the outermost
	/// owner below the file.
	/// </summary>
	public class ChangeEventArgs : EventArgs
	{
		string _name;
		object _element;
		object _collectionItem;
		CollectionChangeAction _collectionAction;
		Stack _bubbleStack = new Stack();

		public ChangeEventArgs(string name, object element)
		{
			_name = name;
			_element = element;
			_bubbleStack.Push(element);
		}

		public ChangeEventArgs(string name, object element, object collectionItem, CollectionChangeAction action) : this(name, element)
		{
			_collectionItem = collectionItem;
			_collectionAction = action;
		}

		public string Name { get { return _name; } }
		public object Element { get { return _element; } }
		public object CollectionItem { get { return _collectionItem; } }
		public CollectionChangeAction CollectionAction { get { return _collectionAction; } }
		public Stack BubbleStack { get { return _bubbleStack; } }
	}
}
