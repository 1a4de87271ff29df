using System.Collections;

namespace Elrora.Shared
{
	/// <summary>
	/// A collection class containing <see cref="SettingsSchemaSource"/> objects.
	/// </summary>
	public class SettingsSchemaSourceCollection : CollectionBase
	{
		/// <summary>
		/// Each source added through this collection gets this schema as its parent, which is how a
		/// source finds its Manager.
		/// </summary>
		private SettingsSchema _schema;

		/// <summary>
		/// Initializes an empty instance of the <see cref="SettingsSchemaSourceCollection"/> class.
		/// </summary>
		public SettingsSchemaSourceCollection()
		{
		}

		/// <summary>
		/// Initializes an instance of the <see cref="SettingsSchemaSourceCollection"/> class with the bounding schema.
		/// </summary>
		/// <param name="schema">The bounding schema.</param>
		public SettingsSchemaSourceCollection( SettingsSchema schema )
		{
			// A collection built with the parameterless constructor has a null schema, so sources
			// added to it get no schema or manager.
			_schema = schema;
		}

		/// <summary>
		/// Gets or sets an item at a particular position within the <see cref="SettingsSchemaSourceCollection"/>.
		/// </summary>
		/// <value>An <see cref="SettingsSchemaSource"/> or null.</value>
		public SettingsSchemaSource this[int index]
		{
			get
			{
				// The "as" cast gives null for an element that is not a SettingsSchemaSource
				// rather than throwing.
				return ( List[ index ] as SettingsSchemaSource );
			}
			set
			{
				if( value == null )
				{
					throw new System.ArgumentNullException( "value" );
				}

				// The replaced item keeps its old schema link; only the new item gets attached.
				value._schema = _schema;
				List[ index ] = value;
			}
		}

		/// <summary>
		/// Gets the bounding schema.
		/// </summary>
		public SettingsSchema Schema
		{
			get { return _schema; }
		}

		/// <summary>
		/// Adds a new <see cref="SettingsSchemaSource"/> to the <see cref="SettingsSchemaSourceCollection"/>.
		/// </summary>
		/// <param name="source">A <see cref="SettingsSchemaSource"/> to add.</param>
		/// <returns>A zero-based index of the item in the <see cref="SettingsSchemaSourceCollection"/>.</returns>
		public int Add( SettingsSchemaSource source )
		{
			if( source == null )
			{
				throw new System.ArgumentNullException( "source" );
			}

			// The parent link is set before insertion and is not undone if List.Add throws; a
			// source already in another collection is moved to this schema, but it is not removed
			// from the other list.
			source._schema = _schema;
			return List.Add( source );
		}

		/// <summary>
		/// Adds a new <see cref="SettingsSchemaSource"/> to the <see cref="SettingsSchemaSourceCollection"/> with the specificed values.
		/// </summary>
		/// <param name="type">Data type of a <see cref="SettingsSource"/>.</param>
		/// <param name="path">The path for the settings source when accessing the instance of the source type.</param>
		/// <param name="isolation">The isolation level of the settings source.</param>
		/// <returns>An <see cref="SettingsSchemaSource"/>.</returns>
		public SettingsSchemaSource Add( System.Type type, string path, SettingIsolation isolation )
		{
			SettingsSchemaSource item = new SettingsSchemaSource( type, path, isolation );
			Add( item );

			return item;
		}

		/// <summary>
		/// Copies the <see cref="SettingsSchemaSource"/> elements of an array to the end of the <see cref="SettingsSchemaSourceCollection"/>.
		/// </summary>
		/// <param name="sources">The array of <see cref="SettingsSchemaSource"/> elements to be appended to the <see cref="SettingsSchemaSourceCollection"/>.</param>
		public void AddRange( SettingsSchemaSource [] sources )
		{
			// Items are added one by one, so a null element throws part way through and leaves the
			// earlier items already added; a null array throws on enumeration.
			foreach( SettingsSchemaSource source in sources )
			{
				Add( source );
			}
		}
	
		/// <summary>
		/// Copies the <see cref="SettingsSchemaSource"/> elements of another <see cref="SettingsSchemaSourceCollection"/> to the end of the <see cref="SettingsSchemaSourceCollection"/>.
		/// </summary>
		/// <param name="sources">The <see cref="SettingsSchemaSourceCollection"/> to be appended to the current <see cref="SettingsSchemaSourceCollection"/>.</param>
		public void AddRange( SettingsSchemaSourceCollection sources )
		{
			// Adding a collection to itself changes the list while it is being enumerated, which
			// makes the enumerator throw.
			foreach( SettingsSchemaSource source in sources )
			{
				Add( source );
			}
		}


		/// <summary>
		/// Inserts a <see cref="SettingsSchemaSource"/> element into the <see cref="SettingsSchemaSourceCollection"/> at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index at which value should be inserted.</param>
		/// <param name="source">The <see cref="SettingsSchemaSource"/> to insert.</param>
		/// <exception cref="System.ArgumentOutOfRangeException"><paramref name="index"/> is less than zero.</exception>
		/// <exception cref="System.ArgumentOutOfRangeException"><paramref name="index"/> is greater than <see cref="CollectionBase.Count"/>.</exception>
		public void Insert( int index, SettingsSchemaSource source )
		{
			if( source == null )
			{
				throw new System.ArgumentNullException( "source" );
			}

			// The link is set before List.Insert checks the index, so an out-of-range index still
			// reattaches the source.
			source._schema = _schema;
			List.Insert( index, source );
		}

		/// <summary>
		/// Removes the first occurrence of a specific (<see cref="SettingsSchemaSource"/>) object from the <see cref="SettingsSchemaSourceCollection"/>.
		/// </summary>
		/// <param name="source">The <see cref="SettingsSchemaSource"/> to remove.</param>
		public void Remove( SettingsSchemaSource source )
		{
			if( source == null )
			{
				throw new System.ArgumentNullException( "source" );
			}

			// The parent link is cleared even when the source is not in this collection, so this
			// can detach a source that belongs to another collection.
			source._schema = null;
			List.Remove( source );
		}

		/// <summary>
		/// Copies the entire <see cref="SettingsSchemaSourceCollection"/> to a one-dimensional <see cref="SettingsSchemaSource"/> array, starting at the specified index of the target array.
		/// </summary>
		/// <param name="array">The one-dimensional <see cref="SettingsSchemaSource"/> array that is the destination of the elements copied from the <see cref="SettingsSchemaSourceCollection"/>. The <see cref="System.Array"/> must have zero-based indexing.</param>
		/// <param name="index">The zero-based index in <paramref name="array"/> at which copying begins.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="array"/> is a null reference (Nothing in Visual Basic).</exception>
		/// <exception cref="System.ArgumentOutOfRangeException"><paramref name="index"/> is less than zero.</exception>
		/// <exception cref="System.ArgumentException"><paramref name="array"/> is multidimensional.<para>-or-</para><para>index is equal to or greater than the length of <paramref name="array"/>.</para><para>-or-</para><para>The number of elements in the source <see cref="SettingsSchemaSourceCollection"/> is greater than the available space from <paramref name="index"/> to the end of the destination <paramref name="array"/>.</para></exception>
		public void CopyTo( SettingsSchemaSource [] array, int index )
		{
			List.CopyTo( array, index );
		}

		/// <summary>
		/// Returns the zero-based index of the first occurrence of a <see cref="SettingsSchemaSource"/> in the <see cref="SettingsSchemaSourceCollection"/>.
		/// </summary>
		/// <param name="source">The <see cref="SettingsSchemaSource"/> to locate in the <see cref="SettingsSchemaSourceCollection"/>.</param>
		/// <returns>The zero-based index of the first occurrence of value in the <see cref="SettingsSchemaSourceCollection"/>, if found; otherwise, -1.</returns>
		public int IndexOf( SettingsSchemaSource source )
		{
			// Matching uses Equals, which SettingsSchemaSource does not override, so lookup is by
			// reference.
			return List.IndexOf( source );
		}

		/// <summary>
		/// Determines whether a <see cref="SettingsSchemaSource"/> is in the <see cref="SettingsSchemaSourceCollection"/>.
		/// </summary>
		/// <param name="source">The <see cref="SettingsSchemaSource"/> to locate in the <see cref="SettingsSchemaSourceCollection"/>.</param>
		/// <returns>true if <paramref name="source"/> is found in the <see cref="SettingsSchemaSourceCollection"/>; otherwise, false.</returns>
		public bool Contains( SettingsSchemaSource source )
		{
			return List.Contains( source );
		}

	}
}
