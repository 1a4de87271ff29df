using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;

namespace Elrora.Shared {
	/// <summary>
	///   An extender component which provides live object mapping of control and object properties.
	/// </summary>
	[
	Description("Provides live object mapping of controls and object properties."),
	ToolboxBitmap(typeof(ObjectMapper)),
	ToolboxItemFilter("System.Windows.Forms", ToolboxItemFilterType.Allow),
	ToolboxItemFilter("System.Web", ToolboxItemFilterType.Allow),
	ProvideProperty("ObjectMapping", typeof(Control))
	]
	public class ObjectMapper : Component, IExtenderProvider {
		#region MapInfo
		/// <summary>
		/// Encapsulates the fundamental properties which determine
		/// how a control is mapped to an object property. 
		/// </summary>		
		[TypeConverterAttribute(typeof(ExpandableObjectConverter))]
		public sealed class MapInfo  {
		
			internal ObjectMapper _mapper;
			bool _needsResolution = false;

			CancelEventHandler _validatingHandler;
			EventHandler _enterHandler;
			KeyEventHandler _keyDownHandler;
			EventHandler _visibleChangedHandler;
			EventHandler _checkChangedHandler;
			EventHandler _selectedIndexChangedHandler;
			EventHandler _leaveHandler;
			DataChangeEventHandler _propertyChangedHandler;
			DataChangeEventHandler _collectionChangedHandler;

			/// <summary>Default Constructor.</summary>
		    public MapInfo() {}
            
			/// <summary>Helper constructor.</summary>
			/// <param name="ctl">Associated Control.</param>
			/// <param name="mapper">Associated object mapper.</param>
			public MapInfo( Control ctl, ObjectMapper mapper ){
                _control = ctl;
				_mapper = mapper;
			}
			
			const string DEFAULT_PROPERTY = "(Default Property)";

			#region ControlProperty
			/// <summary>
			/// Defines the string representation of the PropertyInfo object which defines the control property 
			/// for the mapping between it and the object property.
			/// </summary>
			[
			NotifyParentProperty(true),
			Category("Appearance"),
			Description("The name of the property on the control to bind to."),
			TypeConverterAttribute(typeof(ControlPropertyNameTypeConverter))
			]
			public string ControlProperty {
				get {
					if (_controlProperty == null)
						return DEFAULT_PROPERTY;
					return _controlProperty; 
				}				
				set { 
					if ((value != null) && (value.EndsWith(" (Default)"))){
						// Strips the 10-character " (Default)" suffix that
						// ControlPropertyNameTypeConverter adds to the default property in the
						// designer list, so "Text (Default)" is stored as "Text".
						value = value.Substring(0, value.Length - 10);
					}
					_controlProperty = value;
					// Clears the cached PropertyInfo so the next ControlPropertyInfo read looks up
					// the new name.
					_controlPropertyInfo = null;
				}
			}
			private void ResetControlProperty() {
				_controlProperty = null;
			}
			private bool ShouldSerializeControlProperty() {
				return ((_controlProperty != null) && (_controlProperty != DEFAULT_PROPERTY));
			}
			internal string _controlProperty;
			#endregion
						
			
			#region ControlPropertyInfo
			/// <summary>
			/// Gets the PropertyInfo object which defines the control property 
			/// for the mapping between it and the object property.
			/// </summary>
			[
			Browsable(false)
			]
			public PropertyInfo ControlPropertyInfo {
				get { 
					// Resolved once and cached. The cache is cleared only when ControlProperty is
					// set.
					if ((_controlPropertyInfo == null) && (_control != null)) {
						// DefaultBindingPropertyAttribute takes precedence over
						// DefaultPropertyAttribute. A control type with neither cannot use the
						// default mapping and throws.
						if ((_controlProperty == null) || (_controlProperty == DEFAULT_PROPERTY)) {
							DefaultBindingPropertyAttribute dbpa = Attribute.GetCustomAttribute(_control.GetType(), typeof(DefaultBindingPropertyAttribute)) as DefaultBindingPropertyAttribute;
							if (dbpa != null) {							
								_controlPropertyInfo = GetProperty(_control.GetType(), dbpa.Name);
							}
							else {
								DefaultPropertyAttribute dpa = Attribute.GetCustomAttribute(_control.GetType(), typeof(DefaultPropertyAttribute)) as DefaultPropertyAttribute;
								if (dpa != null) {								
									_controlPropertyInfo = GetProperty(_control.GetType(), dpa.Name);
								}
								else
									throw new NotSupportedException("No default property.");
							}
						}
						else
							_controlPropertyInfo = GetProperty(_control.GetType(), _controlProperty);
					}
					return _controlPropertyInfo;
				}				
			}
			internal PropertyInfo _controlPropertyInfo;
			#endregion
			
			
			#region Control
			/// <summary>
			/// Gets or sets the Control to map.
			/// </summary>
			[
			Browsable(false),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
			]
			public Control Control {
				get { return _control; }
				set { _control = value; }
			}
			internal Control _control;
			#endregion
			
			
			#region SourceProperty
			/// <summary>
			/// Defines the name of the property on the object to use as 
			/// the source property in the mapping between it and the control property.
			/// </summary>
			[
			Category("Behavior"),
			Description("The name of the property on the source object to map."),			
			TypeConverterAttribute(typeof(ObjectPropertyNameTypeConverter)),
			NotifyParentProperty(true)
			]
			public string SourceProperty {
				get { return _sourceProperty; }				
				set { 
					_sourceProperty = value; 
					// A '.' or '[' marks a path such as "Address.City" or "Lines[2]". Such a path
					// is walked at runtime by ResolveProperty instead of being looked up once on
					// ObjectSource.
					_needsResolution = value == null ? false : (value.IndexOfAny(new char[] {'.', '['}) > -1);
				}
			}
			private void ResetSourceProperty() {
				_sourceProperty = null;
			}
			internal string _sourceProperty;
			#endregion
						
						
			#region SourcePropertyInfo
			/// <summary>
			/// Defines the PropertyInfo object which defines the 
			/// source property in the mapping between it and the control property.
			/// </summary>
			[
			Browsable(false)
			]
			public PropertyInfo SourcePropertyInfo {
				get { 					
					// Stays null for paths that need resolution and while ObjectSource is unset.
					// Callers of such mappings go through GetResolvedProperty instead.
					if ((_sourcePropertyInfo == null) && (_sourceProperty != null) && (!_needsResolution) && (_mapper.ObjectSource != null))
						_sourcePropertyInfo = GetProperty(_mapper.ObjectSource, _sourceProperty); 
					return _sourcePropertyInfo; 
				}
			}
			internal PropertyInfo _sourcePropertyInfo;
			#endregion


			#region SourcePropertyType
			/// <summary>
			///  Defines the Type to of the source property taking dictionary and collections in consideration.
			/// </summary>
			[
			Browsable(false)
			]			
			public Type SourcePropertyType {
				get {
					if (_sourcePropertyType == null) {
					
						// For a dictionary source the mapped value type is the type of its public
						// "Item" indexer rather than the dictionary type itself.
						if (typeof(IDictionary).IsAssignableFrom(SourcePropertyInfo.PropertyType)) {
							PropertyInfo pi = SourcePropertyInfo.PropertyType.GetProperty("Item", BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty);
							if (pi != null)
								_sourcePropertyType = pi.PropertyType;
							else
								throw new ElroraException("Cannot determine dictionary value type.");
						}						
						else
							_sourcePropertyType = SourcePropertyInfo.PropertyType;
					}
					return _sourcePropertyType;					
				}
			}
			internal Type _sourcePropertyType;
			#endregion
		
			
			#region Key
			/// <summary>
			/// Defines the Key to use when working with a source that is a collection or dictionary type.
			/// </summary>
			public string Key {
				get { return _key; }
				set { _key = value; }
			}
			private bool ShouldSerializeKey() {
				return (_key != null) && (_key.Length > 0);
			}
			private void ResetKey() {
				_key = null;
			}
			internal string _key;
			#endregion


			#region OriginalValue
			/// <summary>
			/// Defines the original value of the property before the user modifies it.
			/// </summary>
			[
			Browsable(false),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
			]
			public object OriginalValue {
				get { return _originalValue; }				
				set { _originalValue = value; }				
			}		
			internal object _originalValue;
			#endregion


			#region Properties
			/// <summary>
			///  Indicates if an empty value returned by the control should be considered a null value for the source property.
			/// </summary>
			[
			DefaultValue(true),
			Category("Behavior"),
			Description("Indicates if an empty value returned by the control should be considered a null value for the source property.."),
			NotifyParentProperty(true)
			]
			public bool EmptyIsNull {
				get { return _emptyIsNull; }
				set { _emptyIsNull = value; }
			}
			bool _emptyIsNull = true;

			/// <summary>
			/// Gets or sets a value indicating if strings should be trimmed before assigning to the source object.
			/// </summary>
			[
			DefaultValue(true),
			Category("Appearance"),
			Description("Indicates if strings should be trimmed before assigning to the source object."),
			NotifyParentProperty(true)
			]
			public bool TrimStrings {
				get { return _trimStrings; }
				set { _trimStrings = value; }
			}
			bool _trimStrings = true;
			#endregion
			
			/// <summary>
			/// Commits are skipped while validation is suspended and for hidden, disabled or
			/// missing controls. In any mode other than Standard, a commit happens only after the
			/// control has been left, or on Return or a check or selection change.
			/// </summary>
			private bool ShouldValidate() {
				if (_mapper.ValidationSuspended)
					return false;
				if ((_control == null) || (!_control.Visible) || (!_control.Enabled))
					return false;
				if (_mapper.ValidateMode == ValidateMode.Standard)
					return true;
				else
					return _left;
			}
			
			/// <summary>
			/// Gets the specified PropertyInfo object from the specified type.
			/// </summary>
			/// <param name="type">Runtime type to query for the PropertyInfo object.</param>
			/// <param name="name">A string representing the name of property to return.</param>
			/// <returns>The PropertyInfo object for the name specified if found, otherwise null.</returns>
			PropertyInfo GetProperty(Type type, string name){				
				// Matches the name case-insensitively and includes non-public instance properties.
				// The first match in reflection order wins.
				foreach (PropertyInfo propInfo in type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)){					
					if (String.Compare(propInfo.Name, name, true, System.Globalization.CultureInfo.InvariantCulture)==0){
						return propInfo;
					}
				}
				return null;
			}
			
	
			/// <summary>
			/// The root is always the unwrapped RealObject of the mapper's instance. A plain
			/// property name with no Key uses the cached SourcePropertyInfo. Anything else is
			/// resolved along the path on every call.
			/// </summary>
			private PropertyInfo GetResolvedProperty(out object root, bool resolveItemProperty) {
				root = _mapper.ObjectInstance.RealObject;
				if ((this._needsResolution) || (Key != null)) 
					return ResolveProperty(ref root, _sourceProperty, resolveItemProperty);
				return SourcePropertyInfo;
			}


			/// <summary>
			/// Walks the path one segment at a time. On return, root holds the object that owns the
			/// returned property, or the collection whose indexer it is, so callers can call
			/// GetValue or SetValue on root. A null link in the chain throws. A reflection failure
			/// while reading a link returns null.
			/// </summary>
			private PropertyInfo ResolveProperty(ref object root, string path, bool resolveItemProperty) {
				int ix = 0;
				PropertyInfo lastProperty = null;
				string key;
				int index;
				string property = FindNextProperty(path, ref ix, out key, out index);
				object current = root;
				while(property != null){

					if (current == null)
						throw new ElroraException("Property or object does not exist.");
	
					// Only public instance properties are followed here, unlike GetProperty. An
					// unknown segment stops the walk with the last lookup null, which then throws
					// below.
					lastProperty = current.GetType().GetProperty(property, BindingFlags.Instance | BindingFlags.Public);
					if (lastProperty == null)
						break;
					
					// On the last plain segment the value is not read, so the property itself is
					// returned together with its owner.
					if ((key==null) && (index ==-1) && (ix >= path.Length))
						break;
					
					try {
						current = lastProperty.GetValue(current, null);
					} catch {
						return null;
					}

					if (key != null) {
						
						// An empty quoted key, as in Items[""], yields no property.
						if (key.Length == 0)
							return null;
						// The indexer is looked up only when the caller wants the item property or
						// more path follows. Otherwise the collection-valued property itself is
						// returned.
						if (resolveItemProperty || (ix < path.Length))
							lastProperty = GetItemProperty(current, key);
						if (ix >= path.Length)
							break;
						current = lastProperty.GetValue(current, new object[] {key});
					} else if (index != -1) {
						if (resolveItemProperty || (ix < path.Length))
							lastProperty = GetItemProperty(current, index);
						if (ix >= path.Length)
							break;
						current = lastProperty.GetValue(current, new object[] {index});
					} 				
					else if (ix >= path.Length)
						break;
					property = FindNextProperty(path, ref ix, out key, out index);
				}	
				root = current;

				if (lastProperty == null)
					throw new ElroraException("Property or object does not exist.");

				// The mapping's own Key applies only when the path did not end in its own indexer.
				// With resolveItemProperty, the result becomes the indexer of the final collection
				// and root becomes that collection.
				if ((key==null) &&(index ==-1) && (Key != null)) {
				
					if (resolveItemProperty) {						
						// If the final object is not itself a collection, the last property is
						// read to obtain the collection that the Key indexes.
						if (!(current is ICollection || current is IDictionary || current is IList))
							root = lastProperty.GetValue(current, null);
						lastProperty = GetItemProperty(root, Key);
					}
				}
				return lastProperty;
			}
			
			/// <summary>
			/// Helper method to get the indexing property.
			/// </summary>
			private PropertyInfo GetItemProperty(object obj, object keyOrIndex){				
				// Searches in order: a public "Item" indexer whose parameter type exactly matches
				// the key's runtime type, then a public one taking object, then non-public ".Item"
				// indexers in the same two steps. A string key therefore prefers this[string] over
				// this[object].
				PropertyInfo[] props = obj.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
				
				Type keyType = keyOrIndex.GetType();
				// Find the public typed item property.
				foreach(PropertyInfo pi in props) {
					if (pi.Name == "Item" && IsCorrectItem(pi, keyType))
						return pi;
				}

				// else check if there is one with a object indexer and the .net public name Item
				foreach(PropertyInfo pi in props) {
					if (pi.Name == "Item" && IsCorrectItem(pi, typeof(object)))
						return pi;
				}

				props = obj.GetType().GetProperties(BindingFlags.Instance | BindingFlags.NonPublic);
				
				// else check for one with .NET non-public prefix not overridden by the 
				//  developer
				foreach(PropertyInfo pi in props) {
					if (pi.Name == ".Item" && IsCorrectItem(pi, keyType))
						return pi;
				}

				foreach(PropertyInfo pi in props) {
					if (pi.Name == ".Item" && IsCorrectItem(pi, typeof(object)))
						return pi;
				}

				// No suitable indexer is a hard error rather than a null return.
				throw new ElroraException(string.Format("Cannot determine the correct the Item property for the {0} type.", obj.GetType()));				
			}

			
			/// <summary>
			/// Helper method to identify the correct indexing property.
			/// </summary>
			/// <seealso cref="GetItemProperty">GetItemProperty</seealso>
			private bool IsCorrectItem(PropertyInfo property, Type indexType) {
				// Only single-parameter indexers with an exact parameter type match qualify.
				// Derived or convertible key types do not match.
				ParameterInfo[] ps = property.GetIndexParameters();
				if ((ps==null) || (ps.Length != 1))
					return false;				
				return (ps[0].ParameterType == indexType);								
			}

			static readonly char[] _propertyDeliminator = new char[] {'.','['};

			/// <summary>
			/// Returns the next segment name and advances ix past it and any indexer. For
			/// "Address.Lines[2].Text" the calls return "Address" (ix 8), then "Lines" with index 2
			/// (ix 17, past the "]."), then "Text" (ix at the end). A quoted indexer such as
			/// Items["a"] sets key to a instead of index.
			/// </summary>
			private string FindNextProperty(string path, ref int ix, out string key, out int index) {
				key = null;
				index = -1;
				string next;
				int ixn = path.IndexOfAny(_propertyDeliminator, ix);
				if (ixn == -1) {
					next = path.Substring(ix);
					ix = path.Length;
					return next;
				}				
				if (path[ixn] == '[') {
					int ixne = path.IndexOf(']', ixn);
					// An unclosed '[' or an unclosed quote ends parsing with null, which the
					// caller treats as the end of the path.
					if (ixne == -1)
						return null;
					next = path.Substring(ix, ixn - ix);
					int ixk = path.IndexOf('"', ixn, (ixne - ixn));
					if (ixk == -1) {
						// int.TryParse leaves index as 0 when the text is not a number, so "[x]"
						// addresses element 0.
						int.TryParse(path.Substring(ixn+1, ixne-ixn-1).Trim(), out index);
					} else {
						int ixk2 = path.IndexOf('"', ixk + 1);
						if (ixk2 == -1)
							return null;
						key = path.Substring(ixk+1, ixk2-ixk-1);
					}
					ix = ixne + 1;
					if ((ix < path.Length) && (path[ix] == '.'))
						ix++;
				} else {					
					next = path.Substring(ix, ixn - ix);
					ix = ixn + 1;
				}
				return next;
			}

			/// <summary>
			/// Private method to get a TypeConverter . Defined in order of precendence.
			/// </summary>
			/// <param name="property">PropertyInfo of the source object.</param>
			/// <param name="targetType">Actual runtime type.</param>
			private TypeConverter GetConverter(PropertyInfo property, Type targetType, bool from) {
				// The order is: a TypeConverterAttribute on the source property, then the
				// converter for the source property type, then the converter for the target type
				// checked in the reverse direction. The result is null when none can convert.
				TypeConverter conv = null;				
				//first look at TypeConverterAttribute
				TypeConverterAttribute ca = Attribute.GetCustomAttribute(property, typeof(TypeConverterAttribute)) as TypeConverterAttribute; 
				if ( (ca != null) && (ca.ConverterTypeName != null) && (ca.ConverterTypeName.Length > 0)){
					// The converter type named in the attribute is created fresh on every call.
					conv = Activator.CreateInstance(TypeHelper.FindType(ca.ConverterTypeName, true)) as TypeConverter;
					
					if ((from) && (conv.CanConvertFrom(targetType))) return conv;
					if ((!from) && (conv.CanConvertTo(targetType))) return conv;					
				} 
				// next try the global converter for the type
				conv = TypeDescriptor.GetConverter(property.PropertyType);
				if (conv != null) {
					if ((from) && (conv.CanConvertFrom(targetType))) return conv;
					if ((!from) && (conv.CanConvertTo(targetType))) return conv;				
				}
					
				// finally try in reverse order the type of the control property.
				// typically we want the source to submit to the control.
				conv = TypeDescriptor.GetConverter(targetType);
				if (conv != null) {
					if ((!from) && (conv.CanConvertFrom(targetType))) return conv;
					if ((from) && (conv.CanConvertTo(targetType))) return conv;
				}
				// if still no converter then return null.
				return null;					
			}


			#region Attach
			/// <summary>
			/// Begins monitoring events on the control and object specified by this mapping.
			/// </summary>
			public void Attach(){				
				
				// Guards against subscribing twice. Handler delegates are kept in fields so Detach
				// removes the same instances.
				if (_attached)
					return;
				
				// Check boxes and radio buttons commit on every CheckedChanged. Other controls
				// commit on Validating, and combo boxes also commit on a selection change.
				if (_control is CheckBox) {
					if (_checkChangedHandler == null) _checkChangedHandler = new EventHandler(_control_CheckedChanged);
					((CheckBox)_control).CheckedChanged += _checkChangedHandler;
				} else if (_control is RadioButton) {
					if (_checkChangedHandler == null) _checkChangedHandler = new EventHandler(_control_CheckedChanged);
					((RadioButton)_control).CheckedChanged += _checkChangedHandler;
				} else {
					if (_validatingHandler == null) _validatingHandler = new System.ComponentModel.CancelEventHandler(_control_Validating);
					_control.Validating += _validatingHandler;					
					
					if (_leaveHandler == null) _leaveHandler = new EventHandler(_control_Leave);
					_control.Leave += _leaveHandler;
					
					if (_control is ComboBox) {
						if (_selectedIndexChangedHandler == null) _selectedIndexChangedHandler = new EventHandler(_control_SelectedIndexChanged);
						((ComboBox)_control).SelectedIndexChanged += _selectedIndexChangedHandler;
					}
				}

				if (_enterHandler == null) _enterHandler = new EventHandler(_control_Enter);
				if (_keyDownHandler == null) _keyDownHandler = new KeyEventHandler(_control_KeyDown);
				if (_visibleChangedHandler == null) _visibleChangedHandler = new EventHandler(_control_VisibleChanged);

				_control.Enter += _enterHandler;
				_control.KeyDown += _keyDownHandler;
				_control.VisibleChanged += _visibleChangedHandler;

				
				// Must run before the object events are hooked so that a wrapped child object is
				// watched as well.
				WatchChild(true);									

				if (_propertyChangedHandler == null) _propertyChangedHandler = new DataChangeEventHandler(ObjectInstance_PropertyChanged);
				_mapper.ObjectInstance.PropertyChanged += _propertyChangedHandler;

				if (_collectionChangedHandler == null) _collectionChangedHandler = new DataChangeEventHandler(ObjectInstance_CollectionChanged);
				_mapper.ObjectInstance.CollectionChanged += _collectionChangedHandler;

				_attached = true;
			}

			/// <summary>
			/// Hooks up the child events or unhooks them based on the passed in flag.
			/// </summary>
			/// <param name="attach">Flag to attach the events.</param>
			void WatchChild(bool attach) {
			
				// Always unhooks the previous child first, so a Detach, or a re-Attach against a
				// new object, never leaves stale handlers.
				if (_child != null) {									
					_child.PropertyChanged -= _childPropertyChangedHandler;
					_child.CollectionChanged -= _childPropertyChangedHandler;						
				}

				if ((_needsResolution) || (Key != null)) {
				
					if (attach) {
						
						object obj;
						PropertyInfo pi = GetResolvedProperty(out obj, false);
						IDataChange child = obj as IDataChange;
						// A child is wrapped and watched only when it does not raise IDataChange
						// itself and a WrapperType is configured. The wrapper type must have a
						// constructor taking the child object.
						if ((child==null) && (_mapper.WrapperType != null)) {						
							child = Activator.CreateInstance(_mapper.WrapperType, obj) as IDataChange;						
							if (_childPropertyChangedHandler == null)
								_childPropertyChangedHandler = new DataChangeEventHandler(Child_PropertyChanged);						
							child.PropertyChanged += _childPropertyChangedHandler;
							child.CollectionChanged += _childPropertyChangedHandler;						
							_child = child;
							_childProperty = pi;
						}
					}
				}
			}

			DataChangeEventHandler _childPropertyChangedHandler;
			IDataChange _child;
			PropertyInfo _childProperty;

			/// <summary>
			/// Event handler to populate the control on changes to the child.
			/// </summary>
			void Child_PropertyChanged(object sender, DataChangeEventArgs e) {
				// Key comparisons are case-insensitive. Changes to other entries of the same
				// collection are ignored.
				if (_key != null) {
					if (e.CollectionItem is System.Collections.DictionaryEntry) {
						if (String.Compare(((System.Collections.DictionaryEntry)e.CollectionItem).Key as string, _key, true)!=0)
							return;
					}				
					else if (String.Compare(_key, e.CollectionItem as string, true)!=0) 
						return;				
				}				
				SetControlValue(false);
			}

			
			/// <summary>
			/// Event used to determine when the control should be bound to the source.
			/// </summary>
			void _control_VisibleChanged(object sender, EventArgs e) {
				// Controls are refreshed when they become visible because SetControlValue skips
				// hidden controls.
				if (_control.Visible)
					Bind();
			}

			
			/// <summary>
			/// Event used to determine when the control is left.
			/// </summary>
			void _control_Leave(object sender, EventArgs e) {
				_left = true;
			}


			/// <summary>
			/// Occurs when the collection of the object changes.
			/// </summary>
			void ObjectInstance_CollectionChanged(object sender, DataChangeEventArgs e) {
				// Compares only with the raw SourceProperty string, so for a path such as
				// "Address.City" the owning object has to report that full name.
				if (e.Name != this._sourceProperty)
					return;

				if (_key != null) {
					if (e.CollectionItem is System.Collections.DictionaryEntry) {
						if (String.Compare(((System.Collections.DictionaryEntry)e.CollectionItem).Key as string, _key, true)!=0)
							return;
					}
				}
				SetControlValue(false);
			}
			
			/// <summary>
			/// Occurs when the object changes.
			/// </summary>
			void ObjectInstance_PropertyChanged(object sender, DataChangeEventArgs e) {
				
				if (e.Name != this._sourceProperty)
					return;

				if (_key != null) {
					if (e.CollectionItem is System.Collections.DictionaryEntry) {
						if (String.Compare(((System.Collections.DictionaryEntry)e.CollectionItem).Key as string, _key, true)!=0)
							return;
					}
				}
				SetControlValue(false);
			}
			

			/// <summary>
			/// Sets the value on the control from the source object.
			/// </summary>
			/// <param name="compare">When true the control value is retrieved and compared against the source object.</param>
			private void SetControlValue(bool compare) {
				
				// Hidden controls are not written. The VisibleChanged handler rebinds them later.
				if ((_control == null) || (!_control.Visible))
					return;

				try {				
					// Validation stays suspended while the control property is written so that the
					// control's own change events do not commit the value back. The finally block
					// keeps the suspend counter balanced.
					_mapper.SuspendValidation();

					object value = GetSourceValue();

					PropertyInfo pi;
					bool ok;
					object controlValue = compare ? GetControlValue(out ok) : null;

					object root;
					pi = GetResolvedProperty(out root, true);
					
					// With compare false, the control is always written. With compare true, it is
					// written only when the values differ.
					if ((!compare) || (!IsEqual(value, controlValue))) {
						DataEventArgs de = new DataEventArgs(this, root, value, ControlPropertyInfo.PropertyType);
						try {
							// Format runs before any conversion, so handlers see the raw source
							// value and may replace it or its target type. A Format exception is
							// reported through DataError and leaves the control unchanged.
							_mapper.OnFormat(de);
						} catch (Exception e) {
							if (e is TargetInvocationException)
								e = e.InnerException;
							_mapper.OnDataError(new DataEventArgs(this, root, value, controlValue, e));
							return;
						}
					
						if (de.Value != null) {
							Type dvType = de.Value.GetType();
							// Conversion is attempted only when the formatted value cannot be
							// assigned directly to the control property. The order is converter,
							// then IConvertible, then ToString for string targets, and otherwise a
							// FormatException.
							if (!_controlPropertyInfo.PropertyType.IsAssignableFrom(dvType)) {
								TypeConverter conv = GetConverter(pi, de.TargetType, false);
								if (conv != null) {
									de.Value = conv.ConvertTo(de.Value, de.TargetType);
								} else {
									IConvertible ic = de.Value as IConvertible;
									if (ic != null) {
										de.Value = Convert.ChangeType(de.Value, de.TargetType);
									} else if (de.TargetType == typeof(string)) {
										de.Value = (de.Value == null)?null:de.Value.ToString();
									} else {
										throw new FormatException(SR.GetString("E_ObjectBindConvertFailed", dvType.Name, de.TargetType.Name, "Format"));
									}
								}
							}
						}
						ControlPropertyInfo.SetValue(this._control, de.Value, null);

						TextBox tb = _control as TextBox;
						if (tb != null) {
							tb.SelectionStart = tb.SelectionLength;
							tb.SelectionLength = 0;
						}
					} 
				} catch (Exception e) {
					// Reflection wraps setter exceptions in TargetInvocationException. The inner
					// exception is the one reported.
					if (e is TargetInvocationException)
						e = e.InnerException;
					DataEventArgs de = new DataEventArgs(this, null, null, null, e);
					_mapper.OnDataError(de);
				} finally {
					_mapper.ResumeValidation();
				}

			}
			

			#region GetSourceValue
			/// <summary>
			/// Returns the value of the source object as defined in the attached property.
			/// </summary>
			/// <returns>The value of the source object as defined by its attached property.</returns>
			private object GetSourceValue() {
				object root;
				PropertyInfo pi = GetResolvedProperty(out root, true);
				// The mapping Key, when set, is passed as the indexer argument.
				object value = pi.GetValue(root, Key==null ? null : new object[] {Key});
				DataEventArgs de = new DataEventArgs(this, root, null, value, pi.PropertyType);
				// GetValue handlers may replace the value before it is compared or formatted.
				_mapper.OnGetValue(de);
				return de.Value;
			}
			#endregion

			
			#region GetControlValue
			/// <summary>
			/// Returns the value of the attached property of the associated control.
			/// </summary>
			/// <returns>Value of the associated control property.</returns>
			private object GetControlValue(out bool ok) {
				ok = true;
				object cv = ControlPropertyInfo.GetValue(_control, null);
				
				// Trimming happens before the empty test, so with both options on, "   " becomes
				// null.
				if (cv is string) {			
					if (_trimStrings)
						cv = ((string)cv).Trim();						
					if ((_emptyIsNull) && (((string)cv).Length == 0))
						cv = null;
				}
		
				object root;
				PropertyInfo pi = GetResolvedProperty(out root, true);
				
				DataEventArgs de = new DataEventArgs(this, root, cv, pi.PropertyType);

				try {
					
					// Parse runs before type conversion, so handlers may turn control text into
					// the source type themselves.
					_mapper.OnParse(de);
				
					if (de.Value != null) {
						Type valueType = de.Value.GetType();
						if (!de.TargetType.IsAssignableFrom(valueType)) {
							TypeConverter conv = GetConverter(pi, de.TargetType, false);
							if (conv!= null) {
								de.Value = conv.ConvertTo(de.Value, de.TargetType);
							} else if(de.TargetType.IsEnum) {
								// Enums without a usable converter are parsed from the value's
								// text. Enum.Parse throws on unknown names, and that is reported
								// through DataError.
								de.Value = Enum.Parse(de.TargetType, de.Value == null ? "" : de.Value.ToString());
							} else {
								IConvertible ic = de.Value as IConvertible;
								if (ic != null) {
									try {
										de.Value = Convert.ChangeType(de.Value, de.TargetType);
									} catch (System.InvalidCastException exc) {
										throw new FormatException(SR.GetString("E_ObjectBindConvertFailed", valueType.Name, de.TargetType.Name, "Parse"), exc);
									}
								} else {				
									throw new FormatException(SR.GetString("E_ObjectBindConvertFailed", valueType.Name, de.TargetType.Name, "Parse"));					
								}
							}
						}
					}
				} catch (Exception e) {
					if (e is TargetInvocationException)
						e = e.InnerException;
					_mapper.OnDataError(new DataEventArgs(this, root, cv, de.Value, e));
					// A parse failure is reported through DataError and signalled by ok false with
					// a null return, so a null value alone does not mean failure.
					ok = false;
					return null;				
				}
				
				return de.Value;
			}
			#endregion
			
			#region Validating
			int failCount = 0;

			private void _control_Validating(object sender, System.ComponentModel.CancelEventArgs e) {
				
				// Once more than three failed commits are counted, the next three calls return
				// without committing, and then the count starts again.
				if (failCount > 3) {
					if (++failCount > 6)
						failCount=0;
					return;
				}
			
				// Setting Cancel keeps focus in the control after a failed commit.
				e.Cancel = !SetSourceValue();

				if (e.Cancel) {
					failCount++;
					// After the fourth consecutive failure the cancel is released so the user is
					// not trapped in the control.
					if (failCount > 3)
						e.Cancel = false;
					// Check for cancel (meaning the validation error was handled)
					if (!this.Control.ContainsFocus) {
						// There is no known way to reset the focus when Control 
						// has an overridden SelectNextControl method. Then it is 
						// necesssary to set focus back to the original control manually
						// as is done below...
						this.Control.Select();
						
						// Not the same but a turn around to keep the 
						// user from making forward progress.
						System.Windows.Forms.TextBox tb = this.Control as System.Windows.Forms.TextBox;
						if (tb != null)
							tb.SelectAll();
					}
				} else {
					// The counter is reset only on a real commit and not while validation is
					// suspended.
					if (!_mapper.ValidationSuspended)
						failCount = 0;
				}
			}
			
			#endregion

			#region CheckChanged
			private void _control_CheckedChanged(object sender, EventArgs e) {
				
				if (failCount > 3) {
					if (++failCount > 6)
						failCount=0;
					return;
				}					

				// Marks the control as left so that commits run under a ValidateMode other than
				// Standard. The flag is cleared again afterwards.
				_left = true;
				if (!SetSourceValue()) {
					failCount++;
					_mapper.SuspendValidation();
					// A rejected check change is undone by rebinding from the source, with
					// validation suspended so the rebind does not fire another commit.
					Bind();	// Reset the control to the source value.
					_mapper.ResumeValidation();
				} else {
					if (!_mapper.ValidationSuspended)
						failCount = 0;
				}
				_left = false;
			}
			#endregion

			#region SelectedIndexChanged
			private void _control_SelectedIndexChanged(object sender, EventArgs e) {
				
				if (failCount > 3) {
					if (++failCount > 6)
						failCount=0;
					return;
				}					

				_left = true;
				if (!SetSourceValue()) {
					failCount++;
					_mapper.SuspendValidation();
					Bind();	// Reset the control to the source value.
					_mapper.ResumeValidation();
				}
				else {
					if (!_mapper.ValidationSuspended)
						failCount = 0;
				}
				_left = false;
			}
			#endregion

			#region SetSourceValue
			/// <summary>
			/// Sets the value on the source object to the control value. 
			/// Validates the change and if specified corrects the control value.
			/// </summary>
			/// <returns>True if the value from the control is successfully set on the source object else False with the Cancel flag set to false unless it should be canceled.</returns>
			private bool SetSourceValue() {
				// The early exits report success so that a hidden, disabled or closing control
				// never blocks focus changes or form closing.
				if (!ShouldValidate())
					return true;
				if (_control.IsDisposed || _control.Disposing)
					return true;
				Form form = _control.FindForm();
				if (form != null) {
					if (form.Disposing || form.IsDisposed)
						return true;
				}

				object value = GetSourceValue();
				bool ok;
				object controlValue = GetControlValue(out ok);
				// A parse failure has already been reported. False keeps the control in error.
				if (!ok)
					return false;

				object root;
				PropertyInfo pi = GetResolvedProperty(out root, true);
				try {
					// Nothing is written, validated or reported when the parsed control value
					// equals the current source value.
					if (!IsEqual(value, controlValue)) {
					
						DataEventArgs e;
						// Validation handlers receive the value captured on Enter as the original
						// value and the parsed control value as the new value.
						e = new DataEventArgs(this, root, this._originalValue, controlValue, pi.PropertyType);
						// determine the validity of the data.
						_mapper.OnDataValidation(e);
						// if the data is not valid and cancel was not set by the control
						// then cancel the validation operation.
						if (e.Cancel) {
							// reset the cancel flag since, if it is true it will rollback the control data.
							e.Cancel = false;
							// send the error event;
							_mapper.OnDataError(e);
							// A cancelled validation fails only if an Error was set. A cancel
							// without an error is accepted, and the source is left unwritten.
							return e.Error == null;
						}

						// reset the handled flag to ensure the user has a chance to handle it.
						e.Handled = false;
						// if the user decides they want to handle the set value
						// then allow them to set it.
						_mapper.OnSetValue(e);
						// A SetValue handler that sets Handled takes over the write, and the
						// source property is then not set by the mapper.
						if (!e.Handled)
							pi.SetValue(root, e.Value, Key==null ? null : new object[] {Key});

						// Success now forward an error of null
						_mapper.OnDataError(new DataEventArgs(this, this._originalValue, e.Value, (Type)null));

						// update the original value member on success.						
						_originalValue = e.Value;
						// populate the control with the sanetized data.
						SetControlValue(false);
					} 
					return true;
				} catch (Exception e) {
					if (e is TargetInvocationException)
						e = e.InnerException;
					_mapper.OnDataError(new DataEventArgs(this, root, this._originalValue, controlValue, e));			
				}
				return false;
			}

			/// <summary>
			/// Helper method to determine if source and control values are equal.
			/// </summary>
			/// <param name="value">Source Value.</param>
			/// <param name="controlValue">Control Value.</param>
			/// <returns>Returns a boolean indicating if the values are equal.</returns>
			private static bool IsEqual(object value, object controlValue) {
		
				// if both are null assume they are equal, otherwise unequal.
				if (value==null && controlValue==null)
					return true;
				// if either is null then they are not equal.
				if (value==null || controlValue==null)
					return false;
		
				// Uses the source value's Equals, so values of different runtime types, such as
				// int 5 and long 5, compare unequal and trigger a write.
				return value.Equals(controlValue);
			}
			#endregion

			/// <summary>
			/// Captures the source value on entry. It is passed as the original value to validation
			/// and error events.
			/// </summary>
			private void _control_Enter(object sender, EventArgs e) {
				// Grab the original value here.
				_originalValue = GetSourceValue();
				_left = false;
			}

			private void _control_KeyDown(object sender, KeyEventArgs e) {
				if (e.Modifiers == Keys.None) {
					// Escape discards the edit by rebinding from the source. The following
					// DataError carries no exception so shown errors are cleared.
					if (e.KeyData == Keys.Escape) {
						e.Handled = true;
						e.SuppressKeyPress = true;
						Bind();
						_mapper.OnDataError(new DataEventArgs(this, null, null, (Type)null));
						return;
					}
					if (e.KeyData == Keys.Return) {
				
						TextBox tb = _control as TextBox;
						// A TextBox that accepts Return keeps the key for new lines. Otherwise
						// Return commits the value without leaving the control.
						if ((tb != null) && (tb.AcceptsReturn))
							return;
						e.Handled = true;
						e.SuppressKeyPress = true;
						_left = true;
						SetSourceValue();					
						_left = false;
					}
				}
			}
			#endregion		
			
		
			#region Detach
			/// <summary>
			/// Detaches all the events on a map info instance and the associated object and control.
			/// </summary>
			public void Detach(){				
				if (_attached){
					// Mirrors the branching in Attach so each handler is removed from the event it
					// was added to.
					_control.Enter -= _enterHandler;
					_control.KeyDown -= _keyDownHandler;
					_control.VisibleChanged -= _visibleChangedHandler;
					
					if (_control is CheckBox) {
						((CheckBox)_control).CheckedChanged -= _checkChangedHandler;
					} else if (_control is RadioButton) {
						((RadioButton)_control).CheckedChanged -= _checkChangedHandler;
					} else {
						_control.Validating -= _validatingHandler;
						_control.Leave -= _leaveHandler;							
						if (_control is ComboBox) {
							((ComboBox)_control).SelectedIndexChanged -= _selectedIndexChangedHandler;
						}
					}
					
					_mapper.ObjectInstance.PropertyChanged -= _propertyChangedHandler;
					_mapper.ObjectInstance.CollectionChanged -= _collectionChangedHandler;
					
					WatchChild(false);
					_attached = false;
				}
			}
			#endregion			

			#region Bind
			/// <summary>
			/// Simple helper method to set the value on the control from the source object.
			/// </summary>
			/// <seealso cref="SetControlValue">SetControlValue(bool compare)</seealso>
			/// <remarks>Same as calling SetControlValue(false).</remarks>
			public void Bind(){
				SetControlValue(false);
			}			
			#endregion

			#region Misc Utility
			[Conditional("DEBUG")]
			private void AssertState() {
			}

			bool _left;
			bool _attached;

			/// <summary>
			/// Helper method to determine if any of the mapinfo properties 
			/// are not default and should be serialized.
			/// </summary>
			/// <returns>Returns true if non-default properties are in effect, false otherwise.</returns>
			public bool ShouldSerializeMapInfo(){
				// The designer serializes a mapping only when any of these differ from their
				// defaults.
				return ShouldSerializeControlProperty() || (_sourceProperty != null) || (!_emptyIsNull) || (!_trimStrings);
			}

			/// <summary>
			/// Sets all aspects of the MapInfo instance back to default values.
			/// </summary>
			public void ResetMapInfo(){
				ResetControlProperty();
				ResetSourceProperty();
				_emptyIsNull = true;
				_trimStrings = true;
				_key = null;
			}

			/// <summary>
			/// Representation of the MapInfo [ControlProperty -> SourceProperty (Key)]
			/// </summary>
			/// <returns>String representation of a particular mapping.</returns>
			public override string ToString() {
				// Produces "Source -> ControlProperty", or "Source[Key] -> ControlProperty" when a
				// key is set. For example, "Items[a] -> Text".
				if (_sourceProperty != null) {
					if (_key != null)
						return string.Format("{1}[{2}] -> {0}", this._controlProperty == null ? DEFAULT_PROPERTY : this._controlProperty, this._sourceProperty, _key);
					else
						return string.Format("{1} -> {0}", this._controlProperty == null ? DEFAULT_PROPERTY : this._controlProperty, this._sourceProperty);
				} else {
					return "";
				}
			}
			#endregion

			#region Nested Types
			/// <summary>
			///  A TypeConverter providing standard values for a control's public properties.
			/// </summary>
			public class ControlPropertyNameTypeConverter:StringConverter {
		
				/// <summary>
				/// Required to indicate that this instance has standard values.
				/// </summary>
				/// <param name="context"></param>
				/// <returns>True.</returns>
				public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
					return true;
				}
		
				/// <summary>
				/// Required to indicate that this instance has standard values.
				/// </summary>
				/// <param name="context"></param>
				/// <returns>Defaults to true.</returns>
				public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) {					
					return true;
				}
		
				/// <summary>
				/// Returns a collection of standard values for the control specified 
				/// by the context.
				/// </summary>
				/// <param name="context"></param>
				/// <returns>
				/// Returns a collection of standard values of all applicable properties on a control.
				/// </returns>
				public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
					if (context == null)
						return null;

					ArrayList array = new ArrayList();
					// The context instance is always a MapInfo here because this converter is only
					// attached to MapInfo.ControlProperty.
					Control ctl = ((MapInfo)context.Instance).Control;
					if (ctl != null) {
						string defaultProp = null;
						DefaultBindingPropertyAttribute default1 = Attribute.GetCustomAttribute(ctl.GetType(), typeof(DefaultBindingPropertyAttribute)) as DefaultBindingPropertyAttribute;
						if (default1 != null) {
							defaultProp = default1.Name;
						} else {
							DefaultPropertyAttribute default2 = Attribute.GetCustomAttribute(ctl.GetType(), typeof(DefaultPropertyAttribute)) as DefaultPropertyAttribute;
							if (default2 != null)
								defaultProp = default2.Name;
						}
						foreach(PropertyDescriptor pd in TypeDescriptor.GetProperties(ctl)) {
							bool ok = true;
							foreach(Attribute a in pd.Attributes) {
								if (a is BindableAttribute) {
									BindableAttribute bAttr = a as BindableAttribute;
									if ((!bAttr.Bindable) || (bAttr.Direction != BindingDirection.TwoWay)) {
										ok = false;
										break;
									}
									continue;
								}
								if (a is BrowsableAttribute) {
									BrowsableAttribute bAttr = a as BrowsableAttribute;
									if (!bAttr.Browsable) {
										ok = false;
										break;
									}
									continue;
								}
							}
							// Marks the control's default binding property with " (Default)". The
							// ControlProperty setter strips that suffix again.
							if (defaultProp != null && String.Compare(defaultProp, pd.Name, true, System.Globalization.CultureInfo.InvariantCulture)==0) {
								array.Add(pd.Name + " (Default)");
							} else {
								array.Add(pd.Name);
							}
						}
					}
				
					array.Sort();
					// Inserted after sorting so "(Default Property)" always heads the list.
					array.Insert(0, DEFAULT_PROPERTY);
					return new TypeConverter.StandardValuesCollection(array);
				}		
			}

			/// <summary>
			///  A TypeConverter providing standard values for the source object's public properties.
			/// </summary>
			public class ObjectPropertyNameTypeConverter : StringConverter {
			
				/// <summary>
				/// Required to indicate that this instance has standard values.
				/// </summary>
				/// <param name="context"></param>
				/// <returns>True.</returns>
				public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
					return true;
				}
		
				/// <summary>
				/// Indicates that values other than the standard values are allowed.
				/// </summary>
				/// <param name="context"></param>
				/// <returns>False.</returns>
				public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) {					
					// Not exclusive, so dotted and indexed paths can be typed in freely.
					return false;
				}
		
				/// <summary>
				/// Returns a collection of standard values for the source object type 
				/// of the mapper specified by the context.
				/// </summary>
				/// <param name="context"></param>
				/// <returns>
				/// Returns a collection of standard values of all properties on the source object type.
				/// </returns>
				public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
				
					if (context == null)
						return null;

					try {
						ArrayList array = new ArrayList();
						Type type = ((MapInfo)context.Instance)._mapper.ObjectSource;
						if (type != null){
							foreach(PropertyDescriptor pd in TypeDescriptor.GetProperties(type)) {
								bool ok = true;
								foreach(Attribute a in pd.Attributes) {
									if (a is BindableAttribute) {
										BindableAttribute bAttr = a as BindableAttribute;
										if ((!bAttr.Bindable) || (bAttr.Direction != BindingDirection.TwoWay)) {
											ok = false;
											break;
										}
										continue;
									}
									if (a is BrowsableAttribute) {
										BrowsableAttribute bAttr = a as BrowsableAttribute;
										if (!bAttr.Browsable) {
											ok = false;
											break;
										}
										continue;
									}
								}
								array.Add(pd.Name);
							}
						}
					
						array.Sort();
						return new TypeConverter.StandardValuesCollection(array);
					} catch {
						// Any failure while listing the source properties yields an empty list
						// instead of breaking the property grid.
						return new TypeConverter.StandardValuesCollection(new string[]{});
					}
				}		
			}
			#endregion
		}
		#endregion
		#region Events
		/// <summary>Occurs when an error occurs while mapping data.</summary>
		public event DataHandler DataError;				
		/// <summary>Raises the DataError event.</summary>
		/// <param name="e">A DataEventArgs that contains the event data.</param>
		protected virtual void OnDataError(DataEventArgs e) {
			if (DataError != null)
				DataError(this, e);
		}
		
    
		/// <summary>Occurs when a data validtion is requested by a map or set value is requested.</summary>
		public event DataHandler DataValidation;				
		/// <summary>Raises the DataValidation event.</summary>
		/// <param name="e">A DataEventArgs that contains the event data.</param>
		protected virtual void OnDataValidation(DataEventArgs e) {
			if (DataValidation != null)
				DataValidation(this, e);
		}
		

		/// <summary>Occurs when object is prepared to be bound to a control's property.</summary>
		public event DataHandler Format;				
		/// <summary>Raises the Format event.</summary>
		/// <param name="e">A DataEventArgs that contains the event data.</param>
		protected virtual void OnFormat(DataEventArgs e) {
			if (Format != null)
				Format(this, e);
		}
		
    
		/// <summary>Occurs when control's property is prepared to be bound to an object property.</summary>
		public event DataHandler Parse;				
		/// <summary>Raises the Parse event.</summary>
		/// <param name="e">A DataEventArgs that contains the event data.</param>
		protected virtual void OnParse(DataEventArgs e) {
			if (Parse != null)
				Parse(this, e);
		}
				
    
		/// <summary>Occurs when the object is prepared to be bound to a control's property.</summary>
		public event DataHandler GetValue;				
		/// <summary>Raises the GetValue event.</summary>
		/// <param name="e">A DataEventArgs that contains the event data.</param>
		protected virtual void OnGetValue(DataEventArgs e) {
			if (GetValue != null)
				GetValue(this, e);
		}

    
		/// <summary>Occurs when setting an object's property.</summary>
		public event DataHandler SetValue;				
		/// <summary>Raises the SetValue event.</summary>
		/// <param name="e">A DataEventArgs that contains the event data.</param>
		protected virtual void OnSetValue(DataEventArgs e) {
			if (SetValue != null)
				SetValue(this, e);
		}         
		#endregion	

		#region Props
		/// <summary>Gets or sets the Type used for the data source.</summary>
		/// <remarks>This is the runtime type of the object.</remarks>
		[
		Category("Behavior"),
		Description("The runtime type of the object to be bound. Set the ObjectInstance property to load the data. The source must implement IDataChange."),
		NotifyParentProperty(true),
		Editor(typeof(ObjectSourceEditor), typeof(UITypeEditor))
		]
		public Type ObjectSource { 
			get { return _objectSource; }
			set {
				// Every mapping is unhooked before the source type changes. At runtime, a
				// different type also drops all mappings because their property names no longer
				// apply.
				this.DetachAll();
				if ((!DesignMode ) && (_objectSource != null)) {
					if (_objectSource != value) {
						// clear all the extenders object maps as 
						// they are now no longer valid.
						_extensions.Clear();						
					}
				}
				_objectSource = value; 
			}
		}
        private void ResetObjectSource() {
            this._objectSource = null;
        }
		Type _objectSource;	

		/// <summary>Gets or sets the object to which the ObjectMapper instance is going to be bound.</summary>
		[
		Browsable(false)
		]
		public IDataChange ObjectInstance {
			get { return _objectInstance; }
			set {
				// The instance must match ObjectSource by its RealObject type, not by the type of
				// the IDataChange object.
				if ((value != null) && (_objectSource != null) && 
					(!_objectSource.IsAssignableFrom(value.RealObject.GetType()))) {
					throw new ElroraException("E_ObjectWrongType");
				}
                // With no ObjectSource configured, the type of the first instance assigned becomes
                // the source type.
                if ((_objectSource == null) && (value != null)) {
                    _objectSource = value.RealObject.GetType();
                }
				// Detaching runs before the swap so the handlers and any wrapper of the old
				// instance are released. Mappings are attached and filled only at runtime.
				DetachAll();			
				_objectInstance = value;
				if ((!DesignMode) && (value != null)){
					AttachAll();
					Bind();
				}
			}
		}
		IDataChange _objectInstance;

		/// <summary>
		/// Gets or sets the wrapper type which allows for creation and binding of child
		/// objects beyond the first property mapping has been exhausted.
		/// </summary>
		/// <seealso cref="ObjectSource">ObjectSource</seealso>
		[
		Category("Data"),
		Description("The runtime type of a wrapper that provides IDataChange events for child objects."),	
		NotifyParentProperty(true),
		Editor(typeof(ObjectSourceEditor), typeof(UITypeEditor))
		]
		public Type WrapperType {
			get { return _wrapperType; }
			set { _wrapperType = value; }
		}
		Type _wrapperType;
		private bool ShouldSerializeWrapperType() {
			return (_wrapperType != null);
		}
		private void ResetWrapperType() {
			_wrapperType = null;
		}

		#endregion

		[
		Browsable(false)
		]
		public bool ValidationSuspended {
			// The counter lets nested SuspendValidation and ResumeValidation pairs work.
			// Validation is suspended while the count is above zero.
			get { return this._validationSuspended > 0; }
		}
		int _validationSuspended = 0;

		/// <summary>
		/// Gets or sets the method used to validate the data.
		/// </summary>
		[
		DefaultValue(ValidateMode.Standard)
		]
		public ValidateMode ValidateMode {
			get { return _validateMode; }
			set { _validateMode = value; }
		}
		ValidateMode _validateMode;

		#region IExtender Implementation
		/// <summary>
		/// Used by the designer, prevents other extenders attaching 
		/// ObjectMapping properties to non Control type objects.
		/// </summary>
		/// <param name="extendee">The return value is 
		/// true if the extendee component can be extended by the provider; 
		/// otherwise, false. Controls and subtypes are allowed only.
		/// </param>
		bool IExtenderProvider.CanExtend(object extendee) {
			return extendee is Control;
		}
		#endregion

		#region Extender Properties
		Hashtable _extensions = new Hashtable();

		#region ObjectMapping
		/// <summary>
		/// Provides the MapInfo object for the specfied Control. Called by the designer.
		/// </summary>
		public MapInfo GetObjectMapping(Control control) {			
			// Creates a mapping on first request so the designer always has one to edit. Only the
			// first of several mappings on a control is exposed.
			MapInfo[] mappings = _extensions[control] as MapInfo[];
			mappings = CreateMapping(control, mappings);					
			return mappings[0];
		}

		private MapInfo[] CreateMapping(Control control, MapInfo[] info) {
			if(info == null) {
				// Create a new mapping
				info = new MapInfo[1];
				info[0] = new MapInfo(control, this);
				// add it to the hash table
				_extensions[control] = info;
			}
			return info;
		}

		/// <summary>
		/// Allows the arbitrary setting of the MapInfo object for the specified control.
		/// </summary>
		/// <param name="control">Control to set the MapInfo object on.</param>
		/// <param name="info">MapInfo object to associated with the control.</param>
		public void SetObjectMapping(Control control, MapInfo info) {
			// Replaces all mappings of the control with this single one and takes ownership of it.
			_extensions[control] = new MapInfo[] {info};
			info.Control = control;
			info._mapper = this;
		}

		/// <summary>
		/// The designer determines whether it should serialize changes based on this method's returned value.
		/// </summary>
		/// <param name="control">Control containing the MapInfo.</param>		
		/// <returns>Returns true if non-default properties are in effect, false otherwise.</returns>
		public bool ShouldSerializeObjectMapping(Control control) {
			MapInfo[] info = _extensions[control] as MapInfo[];
			if (info==null)
				return false;
			return info[0].ShouldSerializeMapInfo();
		}
		/// <summary>
		/// Resets the MapInfo of the specified control to its default values.
		/// </summary>
		/// <param name="control">The control containing the MapInfo.</param>		
		public void ResetObjectMapping(Control control) {					
			MapInfo[] info = _extensions[control] as MapInfo[];
			if (info != null)
				info[0].ResetMapInfo();
		}
		#endregion		

		#region Attach
		void DetachAll() {
			foreach(MapInfo[] info in _extensions.Values) {
				foreach(MapInfo ix in info)
					ix.Detach();
			}
			// A wrapper instance is disposed when the mapper lets go of it.
			if (this._objectInstance is IDataChangeWrapper)
				((IDisposable)_objectInstance).Dispose();
		}

		void AttachAll() {
			foreach(MapInfo[] info in _extensions.Values) {
				foreach(MapInfo ix in info) {							
					// Detaching first makes AttachAll repeatable without double subscriptions.
					ix.Detach();
					ix.Attach();
				}
			}
		}

		/// <summary>
		/// Causes a bind event on all control mappings.
		/// </summary>
		public void Bind() {
			foreach(MapInfo[] info in _extensions.Values) {
				foreach(MapInfo ix in info)				
					ix.Bind();
				}
		}

		/// <summary>
		/// Causes a bind on the specific control specified.
		/// </summary>
		/// <param name="control">Control to cause a bind event with.</param>		
		public void Bind(Control control) {			
			foreach(MapInfo[] info in _extensions.Values) {
				foreach(MapInfo ix in info) {
					if (ix.Control == control) 
						ix.Bind();
				}
			}
		}

		#region AddPropMap
		/// <summary>Helper method for adding a control/source binding.</summary>		
		/// <param name="control">Control to bind.</param>
		/// <param name="propertyName">Source object's property to bind to.</param>
		/// <param name="controlPropertyName">Control's property to bind to source.</param>
		/// <param name="key">Key to use when used with collection sources.</param>
		/// <returns>Returns the newly created MapInfo object.</returns>
		public MapInfo AddMapping(Control control, string propertyName, string controlPropertyName, string key) {
			MapInfo mi = new MapInfo(control, this);
			mi.ControlProperty = controlPropertyName;
			mi.SourceProperty = propertyName;
			mi.Key = key;
            // A control may carry several mappings. New ones are appended to a copied array and do
            // not replace existing ones.
            MapInfo[] ms = _extensions[control] as MapInfo[];
            if (ms == null)
                _extensions[control] = new MapInfo[] { mi };
            else
            {
                MapInfo[] mms = new MapInfo[ms.Length + 1];
                ms.CopyTo(mms, 0);
                mms[ms.Length] = mi;
                _extensions[control] = mms;
            }
			return mi;
		}

		/// <summary>Helper method for adding a control/source binding with no key specified.</summary>		
		/// <param name="control">Control to bind.</param>
		/// <param name="propertyName">Source object's property to bind to.</param>
		/// <returns>Returns the newly created MapInfo object.</returns>
		public MapInfo AddMapping(Control control, string propertyName) {
			return AddMapping(control, propertyName, null, null);
		}
		#endregion AddPropMap
		#endregion


		#region Suspend/Resume
		/// <summary>
		/// A convenience method used to suspend validation of control changes.
		/// </summary>
		/// <seealso cref="ResumeValidation">ResumeValidation</seealso>
		public void SuspendValidation() {
			this._validationSuspended ++;
		}
		/// <summary>
		/// A convenience method used to resume validation, counting calls much like the 
		/// WinForms Control suspend and resume methods.
		/// </summary>
		/// <seealso cref="SuspendValidation">SuspendValidation</seealso>
		public void ResumeValidation() {
			// Extra Resume calls are clamped at zero so they cannot cancel out a later Suspend.
			this._validationSuspended--;
			if (this._validationSuspended < 0)
				this._validationSuspended = 0;
		}
		#endregion
		#endregion
	}
}
