using System;

namespace ZaltaVex.AppDom.v3
{
	/// <summary>
	/// Provides data for the AppDom element related events.
	/// </summary>
	public class ElementEventArgs : EventArgs
	{
		/// <summary>
		/// The element is held by reference and the property can be reassigned, so handlers that
		/// run later see any change made by earlier handlers.
		/// </summary>
		Element _element;

		/// <summary>
		/// Initializes a new instance of the <see cref="ElementEventArgs"/> class.
		/// </summary>
		/// <param name="element">The <see cref="Element"/> that relates to this event.</param>
		public ElementEventArgs (Element element)
		{
			_element = element;
		}

		/// <summary>
		/// Gets or sets the <see cref="Element"/> that relates to this event.
		/// </summary>
		public Element Element
		{
			get {return _element;}
			set {_element = value;}
		}
	}

	/// <summary>
	/// Provides data for AppDom element events that involve a target element.
	/// </summary>
	public class TargetElementEventArgs : ElementEventArgs
	{
		/// <summary>
		/// The target is the second element the event involves, separate from Element, and it may
		/// be null if the caller passes none.
		/// </summary>
		Element _target;

		/// <summary>
		/// Initializes a new instance of the <see cref="TargetElementEventArgs"/> class.
		/// </summary>
		/// <param name="element">The <see cref="Element"/> that relates to this event.</param>
		/// <param name="target">The target <see cref="Element"/> of this event.</param>
		public TargetElementEventArgs (Element element, Element target) : base (element)
		{
			// Like Element, Target can be replaced by a handler after construction.
			_target = target;
		}

		/// <summary>
		/// Gets or sets the target <see cref="Element"/> of this event.
		/// </summary>
		public Element Target
		{
			get {return _target;}
			set {_target = value;}
		}
	}
}
