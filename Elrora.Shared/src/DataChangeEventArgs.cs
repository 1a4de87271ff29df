using System;
using System.ComponentModel;

namespace Elrora.Shared
{
	/// <summary>Provides information about a change made to an item with events.</summary>
	public class DataChangeEventArgs : EventArgs
	{
		/// <summary>Creates an instance of this class using the given parameters..</summary>
		public DataChangeEventArgs ( string name, object element )
		{
			// CollectionItem stays null and CollectionAction keeps the enum's zero value, which
			// matches none of Add, Remove or Refresh.
			_name = name ;
			_element = element ;
		}

		/// <summary>Creates and instance of this class using the given parameters.</summary>
		public DataChangeEventArgs ( string name, object element, object item, CollectionChangeAction action )
		{
			_name = name ;
			_element = element ;
			_collectionItem = item ;
			_collectionAction = action ;
		}

		string _name ;
		/// <summary>The name of the property that is changing or changed.</summary>
		public string Name { get { return _name ; } set { _name = value ; } }

		object _element ;
		/// <summary>The object whose property is changing.</summary>
		public object Element { get { return _element ; } set { _element = value ; } }
		
		/// <summary>
		/// Meaningful only when Element is a collection. Otherwise it is null unless set.
		/// </summary>
		object _collectionItem ;
		/// <summary>If a collection, then the item being added/removed/changed.</summary>
		public object CollectionItem { get { return _collectionItem ; } set { _collectionItem = value ; } }
		CollectionChangeAction _collectionAction ;
		/// <summary>If a collection, what the collection is doing.</summary>
		public CollectionChangeAction CollectionAction { get { return _collectionAction ; } set { _collectionAction = value ; } }
	}
}
