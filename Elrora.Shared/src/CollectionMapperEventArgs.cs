using System.ComponentModel;

using Elrora.Shared;

namespace Elrora.Shared
{
	/// <summary>Provides additional information on terminal conditions when mapping an object.</summary>
	/// <remarks>This class represents the state of an object in a <see cref="CollectionMapper"/>.
	/// Because the state of the object can change when objects around it return, we need a way
	/// to preserve that information that is bound to a single object. This class provides additional
	/// information for some events in the mapper to make new decisions and to notify children of these
	/// decisions.</remarks>
	public class CollectionMapperEventArgs : CancelEventArgs
	{
		/// <summary>
		/// Null when the map object is not a MappedObject. IsNew then reports true.
		/// </summary>
		CollectionMapper.MappedObject _mapped ;
		object _value ;
		object _originalValue ;
		string _property ;
		object _instance ;
		/// <summary>
		/// Has no setter. It is set only through the five-argument constructor.
		/// </summary>
		object _rootInstance ;
		/// <summary>
		/// CancelReason falls back to Hint when this is null. Setting it to a non-null value also
		/// sets Cancel. Setting null never clears Cancel.
		/// </summary>
		string _cancelReason ;
		string _hint ;
		bool _handled ;

		/// <summary>Constructor.</summary>
		public CollectionMapperEventArgs ( object mapObject )
		{
			// Any object is accepted. A mismatched type is not an error.
			_mapped = mapObject as CollectionMapper.MappedObject ;
		}
		/// <summary>Constructor.</summary>
		public CollectionMapperEventArgs ( object mapObject, object rootInstance, object instance, object value, string property )
			: this ( mapObject )
		{
			// The single-argument constructor leaves all of these null.
			_rootInstance = rootInstance ;
			_instance = instance ;
			_value = value ;
			_property = property ;
		}

		/// <summary>The value of the property.</summary>
		public object Value { get { return _value ; } set { _value = value ; } }
		/// <summary>The original value of the property.</summary>
		public object OriginalValue { get { return _originalValue ; } set { _originalValue = value ; } }
		/// <summary>The name of the property being mapped.</summary>
		public string Property { get { return _property ; } set { _property = value ; } }
		/// <summary>The object whose property is being mapped at the time the event was raised.</summary>
		public object Instance { get { return _instance ; } set { _instance = value ; } }
		/// <summary>The object whose map was mapped first.</summary>
		public object RootInstance { get { return _rootInstance ; } }
		/// <summary>A clear reason for a cancel event.</summary>
		public string CancelReason { get { if ( _cancelReason != null ) return _cancelReason ; return _hint ; } set { _cancelReason = value ; if ( value != null ) Cancel = true ; } }
		/// <summary>A hint as to what happened.</summary>
		public string Hint { get { return _hint ; } set { _hint = value ; } }
		/// <summary>Set to true if the event was handled.</summary>
		public bool Handled { get { return _handled ; } set { _handled = value ; } }
		/// <summary>True if this is mapping a new object.</summary>
		public bool IsNew { get { return _mapped == null || _mapped.IsNew ; } }
	}
}
