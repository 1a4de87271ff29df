using System;

namespace Elrora.Shared
{
	/// <summary>Handles the change events of an <see cref="IDataChange"/> object.</summary>
	public delegate void DataChangeEventHandler(object sender, DataChangeEventArgs e);

	/// <summary>
	/// An object that reports changes to its properties and collections. It is what an
	/// <see cref="ObjectMapper"/> binds to.
	/// </summary>
	public interface IDataChange
	{
		/// <summary>Occurs after a property has changed.</summary>
		event DataChangeEventHandler PropertyChanged;

		/// <summary>Occurs after a collection held by the object has changed.</summary>
		event DataChangeEventHandler CollectionChanged;

		/// <summary>The object whose properties are bound: the object itself, or the one a wrapper wraps.</summary>
		object RealObject { get; }
	}

	/// <summary>
	/// Marks an <see cref="IDataChange"/> that wraps another object. The wrapper belongs to
	/// whoever holds it: a mapper that lets go of a wrapper disposes it, so every wrapper must
	/// also implement <see cref="IDisposable"/>.
	/// </summary>
	public interface IDataChangeWrapper
	{
		/// <summary>The wrapped object.</summary>
		object RealObject { get; }
	}
}
