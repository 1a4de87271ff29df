using System;
using System.ComponentModel.Design ;

namespace Elrora.Shared
{
	/// <summary>Provides a central class to map an object to the IDataChange interface if necessary.</summary>
	public class GenericDataChangeWrapper : IDataChangeWrapper, IDataChange, IDisposable
	{
		#region Events
		/// <summary>Fires after a property has been changed.</summary>
		public event DataChangeEventHandler PropertyChanged ;
		/// <summary>Fires after a collection has been changed.</summary>
		public event DataChangeEventHandler CollectionChanged ;
		#endregion

		object _obj ;
		/// <summary>
		/// Wraps any object, including null. RealObject always returns it unchanged.
		/// </summary>
		public GenericDataChangeWrapper ( object obj )
		{
			_obj = obj ;
		}

		public object RealObject { get { return _obj ; } }

		/// <summary>
		/// Mappers dispose the wrappers they let go of. This wrapper holds no hooks on the wrapped
		/// object, so there is nothing to release; the object itself is left alone.
		/// </summary>
		public void Dispose ()
		{
			PropertyChanged = null ;
			CollectionChanged = null ;
		}
	}
}
