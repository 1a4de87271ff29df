using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;

namespace Elrora.Shared
{
	/// <summary>Handles the events of a <see cref="CollectionMapper"/>.</summary>
	public delegate void CollectionMapperEventHandler(object sender, CollectionMapperEventArgs e);

	/// <summary>
	/// A component that presents a collection of objects to a grid as a bindable list, with one
	/// column for each <see cref="MappedProperty"/>.
	/// </summary>
	/// <remarks>
	/// <para>Every object of the collection is held in a <see cref="MappedObject"/>, which is what
	/// the grid sees as the row's list object; <see cref="GetRealObject"/> returns the object
	/// itself. Methods that take an element accept either the row or the object.</para>
	/// <para>A mapped property names a property of the objects (<see cref="MappedProperty.SourceProperty"/>,
	/// which may be a path such as "Info.Name") or is virtual (<see cref="MappedProperty.VirtualType"/>
	/// gives its type). The GetValue and SetValue events may supply or store any column's value.
	/// When they do not, a virtual column of an object that is a list, such as the object[] rows
	/// callers add, reads and writes the list element at the column's position.</para>
	/// <para>A value edited in the grid passes through Validate (a handler refuses it by setting
	/// <see cref="CollectionMapperEventArgs.CancelReason"/>), then SetValue, then AfterEdit. A
	/// refused value throws an exception carrying the reason, as grids expect from a property that
	/// rejects a value, and the reason is kept as the row's error.</para>
	/// </remarks>
	[
	DesignerCategory("Component"),
	ToolboxItemFilter("System.Windows.Forms", ToolboxItemFilterType.Allow),
	Description("Presents a collection of objects to a grid as a bindable list.")
	]
	public class CollectionMapper : Component, IBindingList, ITypedList, ISupportInitialize
	{
		#region MappedProperty
		/// <summary>
		/// One column of a <see cref="CollectionMapper"/>: a property of the mapped objects, or a
		/// virtual value supplied by events.
		/// </summary>
		[TypeConverter(typeof(ExpandableObjectConverter))]
		public class MappedProperty
		{
			string _name;
			string _sourceProperty;
			string _virtualType;
			bool _isReadOnly;
			internal CollectionMapper _mapper;

			/// <summary>Creates an empty mapping.</summary>
			public MappedProperty()
			{
			}

			/// <summary>Creates a mapping of a property of the objects.</summary>
			public MappedProperty(string sourceProperty)
			{
				_sourceProperty = sourceProperty;
			}

			/// <summary>Creates a mapping under a column name.</summary>
			public MappedProperty(string name, string sourceProperty)
			{
				_name = name;
				_sourceProperty = sourceProperty;
			}

			/// <summary>The column name. Defaults to <see cref="SourceProperty"/>.</summary>
			[Category("Behavior"), Description("The column name. Defaults to the source property.")]
			public string Name
			{
				get
				{
					if (_name == null || _name.Length == 0)
						return _sourceProperty;
					return _name;
				}
				set { _name = value; }
			}

			/// <summary>The property of the objects, or a path of properties separated by dots.</summary>
			[Category("Behavior"), Description("The property of the objects that the column shows.")]
			public string SourceProperty
			{
				get { return _sourceProperty; }
				set { _sourceProperty = value; }
			}

			/// <summary>
			/// The name of the type of a column that is not a property of the objects, such as
			/// "System.String". Setting it makes the column virtual.
			/// </summary>
			[Category("Behavior"), Description("The type of a virtual column.")]
			public string VirtualType
			{
				get { return _virtualType; }
				set { _virtualType = value; }
			}

			/// <summary>True when the column cannot be edited.</summary>
			[Category("Behavior"), DefaultValue(false)]
			public bool IsReadOnly
			{
				get { return _isReadOnly; }
				set { _isReadOnly = value; }
			}

			/// <summary>
			/// True when the column is not read from a property of the objects. A column with both
			/// a source property and a virtual type reads the property and shows it as that type.
			/// </summary>
			[Browsable(false)]
			public bool IsVirtual
			{
				get { return _sourceProperty == null || _sourceProperty.Length == 0; }
			}

			/// <summary>The mapper the property belongs to.</summary>
			[Browsable(false)]
			public CollectionMapper Mapper
			{
				get { return _mapper; }
			}

			/// <summary>The type of the column's values.</summary>
			[Browsable(false)]
			public Type PropertyType
			{
				get
				{
					if (_virtualType != null && _virtualType.Length > 0)
					{
						Type t = TypeHelper.FindType(_virtualType, false, "System");
						return t == null ? typeof(object) : t;
					}
					if (_mapper != null && _mapper.CollectionType != null && _sourceProperty != null)
					{
						PropertyInfo pi = FindPathProperty(_mapper.CollectionType, _sourceProperty);
						if (pi != null)
							return pi.PropertyType;
					}
					return typeof(object);
				}
			}

			/// <inheritdoc/>
			public override string ToString()
			{
				return Name == null ? "(none)" : Name;
			}
		}

		/// <summary>The columns of a <see cref="CollectionMapper"/>.</summary>
		public class MappedPropertyCollection : CollectionBase
		{
			CollectionMapper _mapper;

			/// <summary>Creates the columns of a mapper.</summary>
			public MappedPropertyCollection(CollectionMapper mapper)
			{
				_mapper = mapper;
			}

			/// <summary>The column at a position.</summary>
			public MappedProperty this[int index]
			{
				get { return (MappedProperty)List[index]; }
				set { List[index] = value; }
			}

			/// <summary>The column of a name, or null.</summary>
			public MappedProperty this[string name]
			{
				get
				{
					foreach (MappedProperty p in List)
						if (string.Compare(p.Name, name, true) == 0)
							return p;
					return null;
				}
			}

			/// <summary>Adds a column.</summary>
			public int Add(MappedProperty property)
			{
				return List.Add(property);
			}

			/// <summary>Adds columns.</summary>
			public void AddRange(MappedProperty[] properties)
			{
				foreach (MappedProperty p in properties)
					Add(p);
			}

			/// <summary>Removes a column.</summary>
			public void Remove(MappedProperty property)
			{
				List.Remove(property);
			}

			/// <summary>Inserts a column.</summary>
			public void Insert(int index, MappedProperty property)
			{
				List.Insert(index, property);
			}

			/// <summary>The position of a column, or -1.</summary>
			public int IndexOf(MappedProperty property)
			{
				return List.IndexOf(property);
			}

			/// <summary>True when the column belongs to the collection.</summary>
			public bool Contains(MappedProperty property)
			{
				return List.Contains(property);
			}

			/// <inheritdoc/>
			protected override void OnValidate(object value)
			{
				if (!(value is MappedProperty))
					throw new ArgumentException("Only MappedProperty objects can be added.", "value");
			}

			/// <inheritdoc/>
			protected override void OnInsertComplete(int index, object value)
			{
				((MappedProperty)value)._mapper = _mapper;
				_mapper.OnPropertiesChanged();
			}

			/// <inheritdoc/>
			protected override void OnRemoveComplete(int index, object value)
			{
				((MappedProperty)value)._mapper = null;
				_mapper.OnPropertiesChanged();
			}

			/// <inheritdoc/>
			protected override void OnSetComplete(int index, object oldValue, object newValue)
			{
				((MappedProperty)oldValue)._mapper = null;
				((MappedProperty)newValue)._mapper = _mapper;
				_mapper.OnPropertiesChanged();
			}

			/// <inheritdoc/>
			protected override void OnClearComplete()
			{
				_mapper.OnPropertiesChanged();
			}
		}
		#endregion

		#region MappedObject
		/// <summary>
		/// A row of a <see cref="CollectionMapper"/>: holds one object of the collection and shows
		/// the mapped properties as its own.
		/// </summary>
		public class MappedObject : ICustomTypeDescriptor, IEditableObject, IDataErrorInfo
		{
			CollectionMapper _mapper;
			object _realObject;
			IDataChange _wrapper;
			DataChangeEventHandler _changeHandler;
			bool _isNew;
			bool _editing;
			string _error;
			Hashtable _columnErrors;

			internal MappedObject(CollectionMapper mapper, object realObject, bool isNew)
			{
				_mapper = mapper;
				_realObject = realObject;
				_isNew = isNew;
				Wrap();
			}

			/// <summary>The mapper the row belongs to.</summary>
			public CollectionMapper Mapper
			{
				get { return _mapper; }
			}

			/// <summary>The object of the collection.</summary>
			public object RealObject
			{
				get { return _realObject; }
			}

			/// <summary>True for a row added through <see cref="CollectionMapper.AddNew"/> and not yet committed.</summary>
			public bool IsNew
			{
				get { return _isNew; }
			}

			/// <summary>The row's error, or null.</summary>
			public string Error
			{
				get { return _error; }
				set { _error = value; }
			}

			void Wrap()
			{
				if (_realObject == null)
					return;
				IDataChange change = _realObject as IDataChange;
				if (change == null && _mapper.WrapperType != null)
				{
					try
					{
						change = Activator.CreateInstance(_mapper.WrapperType, new object[] { _realObject }) as IDataChange;
					}
					catch (MissingMethodException)
					{
						change = null;
					}
					_wrapper = change;
				}
				if (change != null)
				{
					_changeHandler = new DataChangeEventHandler(RealObject_Changed);
					change.PropertyChanged += _changeHandler;
					change.CollectionChanged += _changeHandler;
					if (_wrapper == null)
						_wrapper = change;
				}
			}

			internal void Unwrap()
			{
				if (_wrapper != null)
				{
					if (_changeHandler != null)
					{
						_wrapper.PropertyChanged -= _changeHandler;
						_wrapper.CollectionChanged -= _changeHandler;
					}
					// Wrappers made here belong to the row; objects that report their own changes do not.
					if (!object.ReferenceEquals(_wrapper, _realObject))
					{
						IDisposable d = _wrapper as IDisposable;
						if (d != null)
							d.Dispose();
					}
					_wrapper = null;
				}
			}

			void RealObject_Changed(object sender, DataChangeEventArgs e)
			{
				_mapper.OnItemChanged(this);
			}

			internal void SetColumnError(string column, string error)
			{
				if (_columnErrors == null)
					_columnErrors = new Hashtable(StringComparer.OrdinalIgnoreCase);
				if (error == null)
					_columnErrors.Remove(column);
				else
					_columnErrors[column] = error;
			}

			internal void ClearErrors()
			{
				_error = null;
				if (_columnErrors != null)
					_columnErrors.Clear();
			}

			#region IDataErrorInfo
			string IDataErrorInfo.Error
			{
				get { return _error == null ? "" : _error; }
			}

			string IDataErrorInfo.this[string columnName]
			{
				get
				{
					if (_columnErrors == null || columnName == null)
						return "";
					string s = _columnErrors[columnName] as string;
					return s == null ? "" : s;
				}
			}
			#endregion

			#region IEditableObject
			/// <summary>Starts an edit of the row: raises BeforeEdit with no property.</summary>
			public void BeginEdit()
			{
				if (_editing)
					return;
				_editing = true;
				_mapper.OnBeforeEdit(new CollectionMapperEventArgs(this, _realObject, _realObject, null, null));
			}

			/// <summary>Commits the row: a new row stops being new.</summary>
			public void EndEdit()
			{
				_editing = false;
				_isNew = false;
			}

			/// <summary>Ends the edit; a new row that was never committed is removed.</summary>
			public void CancelEdit()
			{
				_editing = false;
				if (_isNew)
					_mapper.Remove(this);
			}
			#endregion

			#region ICustomTypeDescriptor
			AttributeCollection ICustomTypeDescriptor.GetAttributes()
			{
				return AttributeCollection.Empty;
			}

			string ICustomTypeDescriptor.GetClassName()
			{
				return _realObject == null ? GetType().Name : _realObject.GetType().Name;
			}

			string ICustomTypeDescriptor.GetComponentName()
			{
				return null;
			}

			TypeConverter ICustomTypeDescriptor.GetConverter()
			{
				return new TypeConverter();
			}

			EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
			{
				return null;
			}

			PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
			{
				return null;
			}

			object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
			{
				return null;
			}

			EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
			{
				return EventDescriptorCollection.Empty;
			}

			EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
			{
				return EventDescriptorCollection.Empty;
			}

			PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
			{
				return _mapper.GetItemProperties(null);
			}

			PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
			{
				return _mapper.GetItemProperties(null);
			}

			object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
			{
				return this;
			}
			#endregion

			/// <summary>The text of the object.</summary>
			public override string ToString()
			{
				return _realObject == null ? "" : _realObject.ToString();
			}
		}
		#endregion

		#region MappedPropertyDescriptor
		/// <summary>Shows a mapped property as a property of the rows.</summary>
		class MappedPropertyDescriptor : PropertyDescriptor
		{
			CollectionMapper _mapper;
			MappedProperty _property;

			public MappedPropertyDescriptor(CollectionMapper mapper, MappedProperty property)
				: base(property.Name == null ? "" : property.Name, null)
			{
				_mapper = mapper;
				_property = property;
			}

			public MappedProperty MappedProperty
			{
				get { return _property; }
			}

			public override Type ComponentType
			{
				get { return typeof(MappedObject); }
			}

			public override bool IsReadOnly
			{
				get { return _property.IsReadOnly || !_mapper.AllowEdit; }
			}

			public override Type PropertyType
			{
				get { return _property.PropertyType; }
			}

			public override bool CanResetValue(object component)
			{
				return false;
			}

			public override void ResetValue(object component)
			{
			}

			public override bool ShouldSerializeValue(object component)
			{
				return false;
			}

			public override object GetValue(object component)
			{
				MappedObject mo = _mapper.ToMappedObject(component);
				if (mo == null)
					return null;
				return _mapper.GetPropertyValue(mo, _property);
			}

			public override void SetValue(object component, object value)
			{
				MappedObject mo = _mapper.ToMappedObject(component);
				if (mo == null)
					return;
				_mapper.SetPropertyValue(mo, _property, value);
				OnValueChanged(component, EventArgs.Empty);
			}
		}
		#endregion

		ArrayList _list = new ArrayList();
		MappedPropertyCollection _properties;
		Type _collectionType;
		Type _wrapperType;
		string _name;
		object _mappedCollection;
		bool _allowNew = true;
		bool _allowEdit = true;
		bool _allowRemove = true;
		int _updating;
		bool _initializing;
		PropertyDescriptorCollection _descriptors;

		/// <summary>Creates an empty mapper.</summary>
		public CollectionMapper()
		{
			_properties = new MappedPropertyCollection(this);
		}

		/// <summary>Creates an empty mapper in a container.</summary>
		public CollectionMapper(IContainer container)
			: this()
		{
			if (container != null)
				container.Add(this);
		}

		#region Events
		/// <summary>Occurs before a new object is added; a handler may supply it in <see cref="CollectionMapperEventArgs.Instance"/>.</summary>
		public event CollectionMapperEventHandler BeforeAddNew;
		/// <summary>Occurs after a new object was added.</summary>
		public event CollectionMapperEventHandler AfterAddNew;
		/// <summary>Occurs before an object is removed; a handler may refuse by setting Cancel or CancelReason.</summary>
		public event CollectionMapperEventHandler BeforeRemove;
		/// <summary>Occurs after an object was removed.</summary>
		public event CollectionMapperEventHandler AfterRemove;
		/// <summary>Occurs when the user starts editing a row; the property is null.</summary>
		public event CollectionMapperEventHandler BeforeEdit;
		/// <summary>Occurs after a value was stored; a handler may refuse it by setting CancelReason.</summary>
		public event CollectionMapperEventHandler AfterEdit;
		/// <summary>Occurs when a value is read; a handler may supply it.</summary>
		public event CollectionMapperEventHandler GetValue;
		/// <summary>Occurs when a value is stored; a handler may store it and set Handled.</summary>
		public event CollectionMapperEventHandler SetValue;
		/// <summary>Occurs before a value is stored; a handler refuses it by setting CancelReason.</summary>
		public event CollectionMapperEventHandler Validate;

		/// <summary>Raises <see cref="BeforeAddNew"/>.</summary>
		protected virtual void OnBeforeAddNew(CollectionMapperEventArgs e) { if (BeforeAddNew != null) BeforeAddNew(this, e); }
		/// <summary>Raises <see cref="AfterAddNew"/>.</summary>
		protected virtual void OnAfterAddNew(CollectionMapperEventArgs e) { if (AfterAddNew != null) AfterAddNew(this, e); }
		/// <summary>Raises <see cref="BeforeRemove"/>.</summary>
		protected virtual void OnBeforeRemove(CollectionMapperEventArgs e) { if (BeforeRemove != null) BeforeRemove(this, e); }
		/// <summary>Raises <see cref="AfterRemove"/>.</summary>
		protected virtual void OnAfterRemove(CollectionMapperEventArgs e) { if (AfterRemove != null) AfterRemove(this, e); }
		/// <summary>Raises <see cref="BeforeEdit"/>.</summary>
		protected internal virtual void OnBeforeEdit(CollectionMapperEventArgs e) { if (BeforeEdit != null) BeforeEdit(this, e); }
		/// <summary>Raises <see cref="AfterEdit"/>.</summary>
		protected virtual void OnAfterEdit(CollectionMapperEventArgs e) { if (AfterEdit != null) AfterEdit(this, e); }
		/// <summary>Raises <see cref="GetValue"/>.</summary>
		protected virtual void OnGetValue(CollectionMapperEventArgs e) { if (GetValue != null) GetValue(this, e); }
		/// <summary>Raises <see cref="SetValue"/>.</summary>
		protected virtual void OnSetValue(CollectionMapperEventArgs e) { if (SetValue != null) SetValue(this, e); }
		/// <summary>Raises <see cref="Validate"/>.</summary>
		protected virtual void OnValidate(CollectionMapperEventArgs e) { if (Validate != null) Validate(this, e); }

		/// <summary>Occurs when the list or an item changes.</summary>
		public event ListChangedEventHandler ListChanged;

		/// <summary>Raises <see cref="ListChanged"/> unless an update is in progress.</summary>
		protected virtual void OnListChanged(ListChangedEventArgs e)
		{
			if (_updating > 0 || _initializing)
				return;
			if (ListChanged != null)
				ListChanged(this, e);
		}
		#endregion

		#region Properties
		/// <summary>The name of the list, which grids use as the band's key.</summary>
		[Category("Design"), DefaultValue(null)]
		public string Name
		{
			get
			{
				if (_name == null && Site != null)
					return Site.Name;
				return _name;
			}
			set { _name = value; }
		}

		/// <summary>The columns.</summary>
		[Category("Data"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public MappedPropertyCollection Properties
		{
			get { return _properties; }
		}

		/// <summary>The type of the objects; it gives the columns' types and the objects AddNew creates.</summary>
		[Category("Data"), DefaultValue(null)]
		public Type CollectionType
		{
			get { return _collectionType; }
			set
			{
				_collectionType = value;
				OnPropertiesChanged();
			}
		}

		/// <summary>
		/// The type that wraps objects that do not report their own changes, so rows follow
		/// them. It must have a constructor taking the object and implement
		/// <see cref="IDataChange"/>.
		/// </summary>
		[Category("Data"), DefaultValue(null)]
		public Type WrapperType
		{
			get { return _wrapperType; }
			set { _wrapperType = value; }
		}

		/// <summary>The collection given to <see cref="MapCollection"/>, or null.</summary>
		[Browsable(false)]
		public object MappedCollection
		{
			get { return _mappedCollection; }
		}

		/// <summary>True when rows can be added.</summary>
		[Category("Behavior"), DefaultValue(true)]
		public bool AllowNew
		{
			get { return _allowNew; }
			set
			{
				_allowNew = value;
				OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
			}
		}

		/// <summary>True when values can be edited.</summary>
		[Category("Behavior"), DefaultValue(true)]
		public bool AllowEdit
		{
			get { return _allowEdit; }
			set { _allowEdit = value; }
		}

		/// <summary>True when rows can be removed.</summary>
		[Category("Behavior"), DefaultValue(true)]
		public bool AllowRemove
		{
			get { return _allowRemove; }
			set
			{
				_allowRemove = value;
				OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
			}
		}

		/// <summary>The number of rows.</summary>
		public int Count
		{
			get { return _list.Count; }
		}

		/// <summary>The row at a position.</summary>
		public MappedObject this[int index]
		{
			get { return (MappedObject)_list[index]; }
		}
		#endregion

		#region Mapping
		/// <summary>
		/// Shows the objects of a collection, replacing the rows. When the collection is a list,
		/// rows added or removed through the mapper are added to or removed from it too.
		/// </summary>
		public void MapCollection(IEnumerable collection)
		{
			BeginUpdate();
			try
			{
				ClearRows();
				_mappedCollection = collection;
				if (collection != null)
				{
					foreach (object o in collection)
						_list.Add(new MappedObject(this, o, false));
				}
			}
			finally
			{
				EndUpdate();
			}
		}

		/// <summary>Adds an object as a committed row and returns its position.</summary>
		public int Add(object value)
		{
			if (value is MappedObject && ((MappedObject)value).Mapper == this)
				value = ((MappedObject)value).RealObject;
			MappedObject mo = new MappedObject(this, value, false);
			int index = _list.Add(mo);
			OnListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, index));
			return index;
		}

		/// <summary>Inserts an object as a committed row.</summary>
		public void Insert(int index, object value)
		{
			if (value is MappedObject && ((MappedObject)value).Mapper == this)
				value = ((MappedObject)value).RealObject;
			_list.Insert(index, new MappedObject(this, value, false));
			OnListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, index));
		}

		/// <summary>
		/// Adds a new row, as a grid does for its add-row: raises BeforeAddNew, whose handlers may
		/// supply the object, otherwise creates an object of <see cref="CollectionType"/>; adds it
		/// to the mapped list, if any; then raises AfterAddNew.
		/// </summary>
		public object AddNew()
		{
			CollectionMapperEventArgs e = new CollectionMapperEventArgs(null, null, null, null, null);
			OnBeforeAddNew(e);
			if (e.Cancel)
				throw new ElroraException(e.CancelReason == null ? "The new item was refused." : e.CancelReason);
			object obj = e.Instance;
			if (obj == null)
			{
				if (_collectionType == null)
					throw new InvalidOperationException("A new item needs a CollectionType or a BeforeAddNew handler that supplies it.");
				obj = Activator.CreateInstance(_collectionType);
			}

			IList target = _mappedCollection as IList;
			if (target != null && !target.IsReadOnly && !target.IsFixedSize && !target.Contains(obj))
				target.Add(obj);

			MappedObject mo = new MappedObject(this, obj, true);
			int index = _list.Add(mo);
			OnListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, index));
			OnAfterAddNew(new CollectionMapperEventArgs(mo, obj, obj, null, null));
			return mo;
		}

		/// <summary>Removes a row, given as the row or its object.</summary>
		public void Remove(object value)
		{
			int index = IndexOf(value);
			if (index >= 0)
				RemoveAt(index);
		}

		/// <summary>
		/// Removes the row at a position: raises BeforeRemove, which may refuse, removes the
		/// object from the mapped list, if any, then raises AfterRemove.
		/// </summary>
		public void RemoveAt(int index)
		{
			MappedObject mo = (MappedObject)_list[index];
			object obj = mo.RealObject;
			CollectionMapperEventArgs e = new CollectionMapperEventArgs(mo, obj, obj, null, null);
			OnBeforeRemove(e);
			if (e.Cancel)
				throw new ElroraException(e.CancelReason == null ? "The item cannot be removed." : e.CancelReason);

			_list.RemoveAt(index);
			IList target = _mappedCollection as IList;
			if (target != null && !target.IsReadOnly && !target.IsFixedSize && target.Contains(obj))
				target.Remove(obj);
			mo.Unwrap();
			OnListChanged(new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
			OnAfterRemove(new CollectionMapperEventArgs(mo, obj, obj, null, null));
		}

		/// <summary>Removes every row; the mapped collection itself is left alone.</summary>
		public void Clear()
		{
			ClearRows();
			_mappedCollection = null;
			OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
		}

		void ClearRows()
		{
			foreach (MappedObject mo in _list)
				mo.Unwrap();
			_list.Clear();
		}

		/// <summary>The position of a row, given as the row or its object, or -1.</summary>
		public int IndexOf(object value)
		{
			if (value == null)
				return -1;
			for (int i = 0; i < _list.Count; i++)
			{
				MappedObject mo = (MappedObject)_list[i];
				if (object.ReferenceEquals(mo, value) || object.ReferenceEquals(mo.RealObject, value))
					return i;
			}
			for (int i = 0; i < _list.Count; i++)
			{
				MappedObject mo = (MappedObject)_list[i];
				if (mo.RealObject != null && !(value is MappedObject) && mo.RealObject.Equals(value))
					return i;
			}
			return -1;
		}

		/// <summary>True when a row, given as the row or its object, is in the list.</summary>
		public bool Contains(object value)
		{
			return IndexOf(value) >= 0;
		}

		/// <summary>Returns the object of a row; any other value is returned as it is.</summary>
		public object GetRealObject(object listObject)
		{
			MappedObject mo = listObject as MappedObject;
			if (mo != null)
				return mo.RealObject;
			return listObject;
		}

		/// <summary>Returns the row of an object, or the row itself, or null.</summary>
		public MappedObject GetMappedObject(object value)
		{
			int index = IndexOf(value);
			return index < 0 ? null : (MappedObject)_list[index];
		}

		internal MappedObject ToMappedObject(object value)
		{
			MappedObject mo = value as MappedObject;
			if (mo != null)
				return mo;
			return GetMappedObject(value);
		}

		/// <summary>True when a row, given as the row or its object, was added new and not yet committed.</summary>
		public bool IsNew(object value)
		{
			MappedObject mo = ToMappedObject(value);
			return mo != null && mo.IsNew;
		}

		/// <summary>Sets or, with null, clears the error shown on a row.</summary>
		public void SetError(object value, string error)
		{
			MappedObject mo = ToMappedObject(value);
			if (mo == null)
				return;
			mo.Error = error;
			OnItemChanged(mo);
		}

		/// <summary>Clears the errors of every row.</summary>
		public void ClearErrors()
		{
			foreach (MappedObject mo in _list)
				mo.ClearErrors();
			OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
		}

		/// <summary>Stops list change notifications until the matching <see cref="EndUpdate"/>.</summary>
		public void BeginUpdate()
		{
			_updating++;
		}

		/// <summary>Resumes list change notifications and tells listeners the whole list changed.</summary>
		public void EndUpdate()
		{
			if (_updating > 0)
				_updating--;
			if (_updating == 0)
				OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
		}

		/// <summary>Tells listeners that the rows must be read again.</summary>
		public void Refresh()
		{
			OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
		}

		internal void OnItemChanged(MappedObject mo)
		{
			int index = _list.IndexOf(mo);
			if (index >= 0)
				OnListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, index));
		}

		internal void OnPropertiesChanged()
		{
			_descriptors = null;
			OnListChanged(new ListChangedEventArgs(ListChangedType.PropertyDescriptorChanged, -1));
		}
		#endregion

		#region Values
		/// <summary>
		/// Reads a column of a row: the property's value (or, for a virtual column of a list
		/// object, the element at the column's position) is offered to GetValue handlers, which
		/// may replace it.
		/// </summary>
		public object GetPropertyValue(MappedObject mo, MappedProperty property)
		{
			object root = mo.RealObject;
			object instance = root;
			PropertyInfo pi = null;
			object value = null;

			if (!property.IsVirtual)
			{
				pi = ResolvePath(ref instance, property.SourceProperty);
				if (pi != null && instance != null && pi.CanRead && pi.GetIndexParameters().Length == 0)
				{
					try
					{
						value = pi.GetValue(instance, null);
					}
					catch (TargetInvocationException)
					{
						value = null;
					}
					// A property shown as another type is converted for display when it can be.
					if (property.VirtualType != null && property.VirtualType.Length > 0)
					{
						object shown;
						if (TryConvert(value, property.PropertyType, out shown))
							value = shown;
					}
				}
			}
			else
			{
				value = GetListElement(root, property);
			}

			CollectionMapperEventArgs e = new CollectionMapperEventArgs(mo, root, instance, value, property.Name);
			e.OriginalValue = value;
			OnGetValue(e);
			return e.Value;
		}

		/// <summary>
		/// Stores a value in a column of a row: Validate handlers may refuse it, SetValue handlers
		/// may store it themselves, otherwise it is converted and written to the property (or list
		/// element); then AfterEdit handlers may still refuse it, which puts the old value back.
		/// A refused value throws an <see cref="ElroraException"/> with the reason.
		/// </summary>
		public void SetPropertyValue(MappedObject mo, MappedProperty property, object value)
		{
			object root = mo.RealObject;
			object instance = root;
			PropertyInfo pi = null;
			if (!property.IsVirtual)
				pi = ResolvePath(ref instance, property.SourceProperty);

			object original = null;
			try
			{
				original = GetPropertyValue(mo, property);
			}
			catch
			{
				original = null;
			}

			if (value == DBNull.Value)
				value = null;

			// The value is handed to the handlers as the column's type, as a grid edits it.
			object typed;
			if (!TryConvert(value, property.PropertyType, out typed))
			{
				CollectionMapperEventArgs bad = new CollectionMapperEventArgs(mo, root, instance, value, property.Name);
				bad.CancelReason = string.Format(System.Globalization.CultureInfo.CurrentCulture, "'{0}' is not a valid {1}.", value, property.PropertyType.Name);
				Refuse(mo, property, bad);
			}
			value = typed;

			CollectionMapperEventArgs e = new CollectionMapperEventArgs(mo, root, instance, value, property.Name);
			e.OriginalValue = original;
			OnValidate(e);
			if (e.Cancel)
				Refuse(mo, property, e);

			e.Handled = false;
			OnSetValue(e);
			if (e.Cancel)
				Refuse(mo, property, e);
			if (!e.Handled)
				StoreValue(root, instance, pi, property, e.Value);

			CollectionMapperEventArgs after = new CollectionMapperEventArgs(mo, root, instance, e.Value, property.Name);
			after.OriginalValue = original;
			OnAfterEdit(after);
			if (after.Cancel)
			{
				// Put the previous value back before refusing.
				if (!e.Handled)
				{
					try
					{
						StoreValue(root, instance, pi, property, original);
					}
					catch
					{
					}
				}
				Refuse(mo, property, after);
			}

			mo.SetColumnError(property.Name, null);
			if (mo.Error != null)
				mo.Error = null;
			OnItemChanged(mo);
		}

		void Refuse(MappedObject mo, MappedProperty property, CollectionMapperEventArgs e)
		{
			string reason = e.CancelReason;
			if (reason == null)
				reason = "The value was refused.";
			mo.SetColumnError(property.Name, reason);
			mo.Error = reason;
			throw new ElroraException(reason);
		}

		void StoreValue(object root, object instance, PropertyInfo pi, MappedProperty property, object value)
		{
			if (property.IsVirtual)
			{
				IList list = root as IList;
				int index = _properties.IndexOf(property);
				if (list != null && index >= 0 && index < list.Count)
				{
					Type elementType = root.GetType().IsArray ? root.GetType().GetElementType() : typeof(object);
					list[index] = ConvertValue(value, elementType);
				}
				return;
			}
			if (pi == null || instance == null)
				throw new ElroraException(string.Format("The property '{0}' does not exist.", property.SourceProperty));
			if (!pi.CanWrite)
				throw new ElroraException(string.Format("The property '{0}' cannot be written.", property.SourceProperty));
			try
			{
				pi.SetValue(instance, ConvertValue(value, pi.PropertyType), null);
			}
			catch (TargetInvocationException ex)
			{
				throw ex.InnerException;
			}
		}

		object GetListElement(object root, MappedProperty property)
		{
			IList list = root as IList;
			if (list == null)
				return null;
			int index = _properties.IndexOf(property);
			if (index < 0 || index >= list.Count)
				return null;
			return list[index];
		}

		static bool TryConvert(object value, Type type, out object result)
		{
			try
			{
				result = ConvertValue(value, type);
				return true;
			}
			catch (Exception)
			{
				result = value;
				return false;
			}
		}

		static object ConvertValue(object value, Type type)
		{
			if (value == null || type == null || type == typeof(object) || type.IsInstanceOfType(value))
				return value;
			Type underlying = Nullable.GetUnderlyingType(type);
			if (underlying != null)
				type = underlying;
			if (value is string && ((string)value).Length == 0 && type != typeof(string))
				return null;
			if (type == typeof(string))
				return TypeDescriptor.GetConverter(value.GetType()).ConvertToString(null, System.Globalization.CultureInfo.CurrentCulture, value);
			TypeConverter conv = TypeDescriptor.GetConverter(type);
			if (conv != null && conv.CanConvertFrom(value.GetType()))
				return conv.ConvertFrom(null, System.Globalization.CultureInfo.CurrentCulture, value);
			if (type.IsEnum)
				return Enum.Parse(type, value.ToString(), true);
			if (value is IConvertible)
				return Convert.ChangeType(value, type, System.Globalization.CultureInfo.CurrentCulture);
			return value;
		}

		/// <summary>
		/// Walks a dotted property path from an object; on return the object is the owner of the
		/// returned property, or null when a link of the path is null.
		/// </summary>
		static PropertyInfo ResolvePath(ref object instance, string path)
		{
			if (instance == null || path == null || path.Length == 0)
				return null;
			string[] parts = path.Split('.');
			PropertyInfo pi = null;
			for (int i = 0; i < parts.Length; i++)
			{
				if (instance == null)
					return null;
				pi = GetPublicProperty(instance.GetType(), parts[i]);
				if (pi == null)
					return null;
				if (i < parts.Length - 1)
				{
					try
					{
						instance = pi.GetValue(instance, null);
					}
					catch (TargetInvocationException)
					{
						instance = null;
					}
				}
			}
			return pi;
		}

		static PropertyInfo FindPathProperty(Type type, string path)
		{
			PropertyInfo pi = null;
			foreach (string part in path.Split('.'))
			{
				if (type == null)
					return null;
				pi = GetPublicProperty(type, part);
				if (pi == null)
					return null;
				type = pi.PropertyType;
			}
			return pi;
		}

		static PropertyInfo GetPublicProperty(Type type, string name)
		{
			try
			{
				PropertyInfo pi = type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
				if (pi != null && pi.GetIndexParameters().Length == 0)
					return pi;
			}
			catch (AmbiguousMatchException)
			{
				// A property hidden with "new" in a derived class: take the most derived one.
				foreach (PropertyInfo p in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
					if (string.Compare(p.Name, name, true) == 0 && p.GetIndexParameters().Length == 0 && p.DeclaringType == type)
						return p;
				foreach (PropertyInfo p in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
					if (string.Compare(p.Name, name, true) == 0 && p.GetIndexParameters().Length == 0)
						return p;
			}
			return null;
		}
		#endregion

		#region ITypedList
		/// <summary>Returns one property descriptor per mapped property, in order.</summary>
		public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
		{
			if (_descriptors == null)
			{
				PropertyDescriptor[] list = new PropertyDescriptor[_properties.Count];
				for (int i = 0; i < _properties.Count; i++)
					list[i] = new MappedPropertyDescriptor(this, _properties[i]);
				_descriptors = new PropertyDescriptorCollection(list);
			}
			return _descriptors;
		}

		/// <summary>Returns <see cref="Name"/>.</summary>
		public string GetListName(PropertyDescriptor[] listAccessors)
		{
			return Name == null ? "" : Name;
		}
		#endregion

		#region IBindingList
		bool IBindingList.AllowNew { get { return _allowNew; } }
		bool IBindingList.AllowEdit { get { return _allowEdit; } }
		bool IBindingList.AllowRemove { get { return _allowRemove; } }
		bool IBindingList.SupportsChangeNotification { get { return true; } }
		bool IBindingList.SupportsSearching { get { return false; } }
		bool IBindingList.SupportsSorting { get { return false; } }
		bool IBindingList.IsSorted { get { return false; } }
		PropertyDescriptor IBindingList.SortProperty { get { return null; } }
		ListSortDirection IBindingList.SortDirection { get { return ListSortDirection.Ascending; } }
		void IBindingList.AddIndex(PropertyDescriptor property) { }
		void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction) { throw new NotSupportedException(); }
		int IBindingList.Find(PropertyDescriptor property, object key) { throw new NotSupportedException(); }
		void IBindingList.RemoveIndex(PropertyDescriptor property) { }
		void IBindingList.RemoveSort() { throw new NotSupportedException(); }
		#endregion

		#region IList
		object IList.this[int index]
		{
			get { return _list[index]; }
			set { throw new NotSupportedException(); }
		}

		bool IList.IsReadOnly { get { return false; } }
		bool IList.IsFixedSize { get { return false; } }
		int IList.Add(object value) { return Add(value); }
		void IList.Clear() { Clear(); }
		bool IList.Contains(object value) { return Contains(value); }
		int IList.IndexOf(object value) { return IndexOf(value); }
		void IList.Insert(int index, object value) { Insert(index, value); }
		void IList.Remove(object value) { Remove(value); }
		void IList.RemoveAt(int index) { RemoveAt(index); }

		bool ICollection.IsSynchronized { get { return false; } }
		object ICollection.SyncRoot { get { return _list.SyncRoot; } }
		void ICollection.CopyTo(Array array, int index) { _list.CopyTo(array, index); }

		/// <summary>Enumerates the rows.</summary>
		public IEnumerator GetEnumerator()
		{
			return ((ArrayList)_list.Clone()).GetEnumerator();
		}
		#endregion

		#region ISupportInitialize
		void ISupportInitialize.BeginInit()
		{
			_initializing = true;
		}

		void ISupportInitialize.EndInit()
		{
			_initializing = false;
			_descriptors = null;
		}
		#endregion

		/// <inheritdoc/>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				ClearRows();
			base.Dispose(disposing);
		}
	}
}
