/*
 * Turns the Changed event of a wrapped IChange object into PropertyChanged or CollectionChanged
 * events. The constructor subscribes a stored handler and Dispose removes it. Only changes sent by
 * the wrapped object are passed on.
 */
namespace ZaltaVex.Licensing.EldeVan.v3
{
	using System;
	using Elrora.Shared;

	/// <summary>
	/// Summary description for DataChangeWrapper.
	/// </summary>
	public sealed class DataChangeWrapper : IDataChangeWrapper, IDataChange, IDisposable
	{

		#region Event Proxies
			public event DataChangeEventHandler PropertyChanged;

			public event DataChangeEventHandler CollectionChanged;
		#endregion

		private object _realObject;

		/// <summary>
		/// Kept so Dispose can remove the handler that the constructor added.
		/// </summary>
		private ZaltaVex.Licensing.v3.ChangeEventHandler _handler;

		public DataChangeWrapper(ZaltaVex.Licensing.v3.IChange obj)
		{
			_realObject = obj;
			
			_handler = new ZaltaVex.Licensing.v3.ChangeEventHandler(obj_Changed);
			obj.Changed += _handler;
		}

		public void Dispose()
		{
			((ZaltaVex.Licensing.v3.IChange)_realObject).Changed -= _handler;
		}

		public object RealObject
		{
			get
			{
				return _realObject;
			}
		}

		private void obj_Changed(object sender, ZaltaVex.Licensing.v3.ChangeEventArgs e)
		{
			if(sender == _realObject)
			{
				// A null CollectionItem means a property change; otherwise the item and action go
				// out as a collection change.
				if(e.CollectionItem == null)
				{
					if(PropertyChanged != null)
					{
						PropertyChanged(this, new DataChangeEventArgs(e.Name, e.Element));
					}
				}
				else
				{
					if(CollectionChanged != null)
					{
						CollectionChanged(this, new DataChangeEventArgs(e.Name, e.Element, e.CollectionItem, e.CollectionAction));
					}
				}
			}
		}
	}
}
