using System;
using System.Text;
using System.Xml;
using System.IO;
using System.Collections;
using System.ComponentModel;
using Microsoft.Win32;

namespace Elrora.Shared {
	/// <summary>
	/// An object used to defined the settings used by a <see cref="SettingsManager"/>.  This class is abstract and is only here to allow for <see cref="SettingsSchemaElement"/> and <see cref="SettingsSchemaValue"/>
	/// to inherit from the same class.
	/// </summary>
	/// <remarks>
	/// This object can be serialized to and from XML, see the schema or documentation included for a definition of the XML.
	/// </remarks>
	public abstract class SettingsSchemaObject {
		bool _allowMultiple;
		bool _allowRedirect;
		bool _isRequired;
		bool _isFilePath;
		string _name;
		string _description;
		string _path;
		object _defaultValue;
		string _parsedDefaultValue;
		Type _valueType;
		string _parsedValueType;

		string _encryptionType;
		string _encryptionKey;

		SettingIsolation _allowedIsolation = SettingIsolation.All;

		//not serialized
		internal SettingsSchema _schema;

		//for perf
		internal string _retrievedKey;


		/// <summary>
		/// Creates a new instance of <see cref="SettingsSchemaObject"/>.
		/// </summary>
		public SettingsSchemaObject() :base() {
		}
		/// <summary>
		/// Creates a new instance of <see cref="SettingsSchemaObject"/>.
		/// </summary>
		/// <param name="name">The name of the object.</param>
		/// <param name="valueType">The type the value of the schema object is expected to be.</param>
		/// <param name="isRequired">true if a value must be present in the associated settings file, false otherwise.</param>
		/// <param name="allowMultiple">true if multiple values with the same name can be present within the same folder, false otherwise.</param>
		/// <param name="defaultValue">The default value to use if no value is present in the settings file.</param>
		/// <exception cref="SettingsException"><paramref name="valueType"/> cannot be converted to and from string, or <paramref name="defaultValue"/> is not an instance of <paramref name="valueType"/>.</exception>
		public SettingsSchemaObject(string name, Type valueType, bool isRequired, bool allowMultiple, object defaultValue) :this() {
			_allowMultiple = allowMultiple;
			_isRequired = isRequired;
			_valueType = valueType;
			_defaultValue = defaultValue;
			// Name is set through the property so the value is trimmed and the cached path is
			// cleared. The type and default checks run after the fields are assigned.
			this.Name = name;
			CheckValueType(valueType, "ValueType");
			CheckDefaultValue(defaultValue);
		}

		/// <summary>
		/// Gets or sets true if multiple values of the same name can exist in a given folder, false otherwise.
		/// </summary>
		public bool AllowMultiple {
			get { return _allowMultiple; }
			set { _allowMultiple = value; }
		}

		/// <summary>
		/// Gets or sets true if a value for the schema object can exist in a file other
		/// than where a <see cref="Settings"/> is located.
		/// </summary>
		public bool AllowRedirect {
			get { return _allowRedirect; }
			set { _allowRedirect = value; }
		}

		/// <summary>
		/// Gets or sets true if this value is required to be present in a <see cref="Settings"/> file, false otherwise.
		/// </summary>
		public bool IsRequired {
			get { return _isRequired; }
			set { _isRequired = value; }
		}

		/// <summary>
		/// Gets or sets true if the value should be treated as a file path.
		/// </summary>
		public bool IsFilePath {
			get { return _isFilePath; }
			set { _isFilePath = value; }
		}

		/// <summary>
		/// Gets or sets name of the object.
		/// </summary>
		public string Name {
			get { return _name; }
			set {
				// Names are trimmed, so " Port " and "Port" refer to the same object.
				if(value == null)
					_name = null;
				else
					_name = value.Trim();
				_path = null;
			}
		}

		/// <summary>
		/// Gets or sets description of the object.
		/// </summary>
		public string Description {
			get { return _description; }
			set { _description = value; }
		}

		/// <summary>
		/// Gets the path to object within the schema, each parent <see cref="Element"/> is separated by '\', followed by the name.  If the property belongs to an <see cref="Element"/> it will not have an '@' to begin the name, where if the belongs to a <see cref="SettingsSchemaValue"/> is will have '@' in front.
		/// </summary>
		public string Path {
			get {
				// The path is built once and cached. Setting Name clears the cache for this
				// object.
				if(_path == null) {
					StringBuilder pathBuilder = new StringBuilder(this.Name);

					SettingsSchemaElement element = this as SettingsSchemaElement;
					if(element != null) {
						if(element.ParentElement != null) {
							pathBuilder.Insert(0, '\\');
							pathBuilder.Insert(0, element.ParentElement.Path);
						}
					}
					else {
						// A value's path is its element's path, then "\@", then its own name. For
						// example, value "Port" under element "Server" inside "Root" gives
						// "Root\Server\@Port".
						pathBuilder.Insert(0, "\\@");
						pathBuilder.Insert(0, ((SettingsSchemaValue)this).Element.Path);
					}
					_path = pathBuilder.ToString();
				}
				return _path;
			}
		}

		/// <summary>
		/// Gets or sets the default value to use if no value is retrieved from a <see cref="Settings"/> file.
		/// </summary>
		/// <exception cref="SettingsException"><paramref name="value"/> is not a valid value for <see cref="ValueType"/>.</exception>
		public object DefaultValue {
			get {
				// The parsed default is converted on first read and then cached in _defaultValue.
				if(_defaultValue == null && _parsedDefaultValue != null) {
					SetDefaultValueFromParsed(_parsedDefaultValue);
				}
				return _defaultValue;
			}
			set {
				CheckDefaultValue(value);
				_defaultValue = value;
				_parsedDefaultValue = null;
			}
		}

		/// <summary>
		/// Gets or sets the type of the value.
		/// </summary>
		/// <exception cref="SettingsException"><paramref name="value"/> cannot be converted to and from string.</exception>
		public Type ValueType {
			get {
				if(_valueType == null && _parsedValueType != null) {
					SetValueTypeFromParsed(_parsedValueType);
				}
				return _valueType;
			}
			set {
				CheckValueType(value, "ValueType");
				_valueType = value;
				_parsedValueType = null;
				//verify old default value for new type
				CheckDefaultValue(_defaultValue);
			}
		}

		/// <summary>
		/// Gets or sets the encryption algorithm to use when storing the value.  The <see cref="EncryptionKey"/>
		/// can be given in a variety of ways:
		/// <ul>
		/// <li>reg::&lt;keyname&gt; - A registry value containing a valid key.
		/// <li>file::&lt;filename&gt; - A file containing a valid key.
		/// <li>setting::&lt;setting name&gt; - A setting containing a valid key.
		/// </ul>
		/// </summary>
		public string EncryptionType {
			get { return _encryptionType; }
			set { _encryptionType = value; }
		}

		/// <summary>
		/// Gets or sets the location of the encryption key to use when encrypting the value.
		/// </summary>
		public string EncryptionKey {
			get { return _encryptionKey; }
			set {
				_encryptionKey = value;
				_retrievedKey = null;
			}
		}

		/// <summary>
		/// Gets or sets the Isolation level for this object.
		/// </summary>
		public SettingIsolation AllowedIsolation {
			get {
				SettingIsolation val = _allowedIsolation;
				SettingsSchemaElement element = this as SettingsSchemaElement;
				if(element != null) {
					// This is an element, check the parents
					if(element.ParentElement != null) {
						// Isolation flags are ANDed with those of every ancestor, so an element or
						// value can only narrow the levels its parents allow, never widen them.
						val = val & element.ParentElement.AllowedIsolation;
					}
				}
				else {
					// This is a schema value, check the containing element
					element =((SettingsSchemaValue)this).Element;
					if(element != null) {
						val = val & element.AllowedIsolation;
					}
				}
				return val;
			}
			set { _allowedIsolation = value; }
		}

		/// <summary>
		/// Gets the <see cref="Schema"/> this object is a member of.
		/// </summary>
		public SettingsSchema Schema {
			get { return _schema; }
		}

		/// <summary>
		/// Gets the <see cref="SettingsManager"/> that contains the associated <see cref="Schema"/>.
		/// </summary>
		public SettingsManager Manager {
			get {
				if(_schema != null)
					return _schema.Manager;
				return null;
			}
		}

		/// <summary>
		/// Writes the contents of this to the writer in XML that is a match for the schema.
		/// </summary>
		/// <param name="writer">The <see cref="XmlWriter"/> to write data to.  Must not be null.</param>
		/// <param name="valueTypeRequired">true if the value type must be specified, false otherwise.</param>
		/// <exception cref="ArgumentNullException"><paramref name="writer"/> is null.</exception>
		protected void WriteToXml(XmlWriter writer, bool valueTypeRequired) {
			if(writer == null)
				throw new ArgumentNullException("writer");

			// The name is the only attribute that is always required, whatever kind of object is
			// being written.
			if(_name == null || _name.Length == 0)
				throw new SettingsException("E_SettingsMissingValue", null, "Name");
			writer.WriteAttributeString("name", _name);

			if(_allowMultiple)
				writer.WriteAttributeString("multiple", XmlConvert.ToString(_allowMultiple));

			if(_isRequired)
				writer.WriteAttributeString("required", XmlConvert.ToString(_isRequired));

			// Flags left at the defaults are not written. ReadFromXml restores those same defaults
			// when an attribute is absent.
			if(_allowedIsolation != SettingIsolation.All)
				writer.WriteAttributeString("isolation", _allowedIsolation.ToString());

			if(_valueType != null) {
				// Primitives, string, string[] and TriBool are written by short name. Every other
				// type is written with its assembly-qualified name so that SetValueTypeFromParsed
				// can resolve it on load.
				if(_valueType.IsPrimitive || _valueType == typeof(string) || _valueType == typeof(string[]) || _valueType == typeof(TriBool))
					writer.WriteAttributeString("type", _valueType.Name);
				else
					writer.WriteAttributeString("type", _valueType.AssemblyQualifiedName);
			}
			else if(_parsedValueType != null)
				writer.WriteAttributeString("type", _parsedValueType);
			else if(valueTypeRequired)
				throw new SettingsException("E_SettingsMissingValue", null, "ValueType");


			if(_defaultValue != null || _parsedDefaultValue != null) {
				// A default is stored as text, so a type is needed to convert it back. A default
				// without any type cannot be written.
				if(_valueType == null && _parsedValueType == null)
					throw new SettingsException("E_SettingsValueTypeRequired");
				// If the default was never converted, the original text is written unchanged so
				// the value round-trips.
				if(_defaultValue == null)
					writer.WriteAttributeString("default", _parsedDefaultValue);
				else {
					TypeConverter converter = TypeDescriptor.GetConverter(_valueType);
					writer.WriteAttributeString("default", _valueType == typeof(byte[]) ? Convert.ToBase64String((byte[])_defaultValue) : converter.ConvertToInvariantString(_defaultValue));
				}
			}

			if(_encryptionType != null)
				writer.WriteAttributeString("encryptionType", _encryptionType);

			if(_encryptionKey != null)
				writer.WriteAttributeString("encryptionKey", _encryptionKey);

			if(_description != null)
				writer.WriteAttributeString("description", _description);

			if(_allowRedirect)
				writer.WriteAttributeString("allowRedirect", XmlConvert.ToString(_allowRedirect));
			if(_isFilePath)
				writer.WriteAttributeString("isFilePath", XmlConvert.ToString(_isFilePath));
		}

		/// <summary>
		/// Reads the XML contents from the reader and sets the properties of this to match it.
		/// </summary>
		/// <param name="reader">The <see cref="XmlReader"/> to read data from.  Must not be null.</param>
		/// <param name="elementName">The name of the element being read from, used for error messages.</param>
		/// <param name="valueTypeRequired">true if the value type must be specified, false otherwise.</param>
		/// <exception cref="ArgumentNullException"><paramref name="reader"/> is null.</exception>
		public void ReadFromXml(XmlReader reader, string elementName, bool valueTypeRequired) {
			if(reader == null)
				throw new ArgumentNullException("reader");

			reader.MoveToContent();

			string val;
			val = reader.GetAttribute("name");
			if(val == null)
				SettingsManager.ThrowReaderError(reader, "E_SettingsRequiredAttribute", null, "name", elementName);
			_name = val;

			val = reader.GetAttribute("multiple");
			if(val != null)
				_allowMultiple = XmlConvert.ToBoolean(val);
			else
				_allowMultiple = false;

			val = reader.GetAttribute("required");
			if(val != null)
				_isRequired = XmlConvert.ToBoolean(val);
			else
				_isRequired = false;

			val = reader.GetAttribute("isolation");
			if(val != null)
				_allowedIsolation =(SettingIsolation) Enum.Parse(typeof(SettingIsolation), val, true);
			else
				_allowedIsolation = SettingIsolation.All;

			// When validation is off, the type and default stay unresolved text until first
			// accessed. Errors then surface from ValueType or DefaultValue, not at load time.
			bool validate = SettingsManager.ValidateOnLoadDefault;
			if(Manager != null)
				validate = Manager.ValidateOnLoad;

			val = reader.GetAttribute("type");
			if(val == null) {
				if(valueTypeRequired) {
					SettingsManager.ThrowReaderError(reader, "E_SettingsRequiredAttribute", null, "type", elementName);
				}
			}
			if(val != null)
			{
				// The raw type text is kept even when validation is off. The ValueType getter
				// resolves it lazily, and WriteToXml can write it back unchanged.
				_parsedValueType = val;
				if(validate) {
					SetValueTypeFromParsed(val);
				}
			}

			val = reader.GetAttribute("default");
			if(val != null)
			{
				// A default can only be parsed against a type, so the "type" attribute must appear
				// whenever "default" does.
				if(_valueType == null && _parsedValueType == null)
					SettingsManager.ThrowReaderError(reader, "E_SettingsRequiredAttribute", null, "type", elementName);
				_parsedDefaultValue = val;
				if(validate) {
					SetDefaultValueFromParsed(val);
				}
			}

			_description = reader.GetAttribute("description");
			_encryptionKey = reader.GetAttribute("encryptionKey");
			_encryptionType = reader.GetAttribute("encryptionType");

			val = reader.GetAttribute("allowRedirect");
			if(val != null)
				_allowRedirect = XmlConvert.ToBoolean(val);
			else
				_allowRedirect = false;

			val = reader.GetAttribute("isFilePath");
			if(val != null)
				_isFilePath = XmlConvert.ToBoolean(val);
			else
				_isFilePath = false;
		}

		/// <summary>
		/// Verifies the value is a valid instance of <see cref="ValueType"/>.
		/// </summary>
		/// <exception cref="SettingsException"><paramref name="defaultValue"/> is not an instance of <see cref="ValueType"/>.</exception>
		void CheckDefaultValue(object defaultValue) {
			if(defaultValue == null)
				return;
			// With no type set, any default is accepted. It is checked again when ValueType is
			// assigned.
			if(_valueType != null && !_valueType.IsAssignableFrom(defaultValue.GetType()))
				throw new SettingsException("E_SettingsDefaultValueMustBeValueType");
		}

		/// <summary>
		/// Verifies the type, if not null, is a byte array or can be converted to and from 
		/// string.
		/// </summary>
		/// <exception cref="SettingsException"><paramref name="type"/> cannot be converted to and from string.</exception>
		public void CheckValueType(Type type, string property) {
			if(type == null)
				return;
			bool valid = false;
			// byte[] has no string converter, but it is accepted because it is stored as Base64.
			if(type == typeof(byte[]))
				return;
			else {
				TypeConverter converter = TypeDescriptor.GetConverter(type);
				if(converter != null && converter.CanConvertTo(typeof(string)) && converter.CanConvertFrom(typeof(string)))
					valid = true;
			}
			if(!valid)
				throw new SettingsException("E_SettingsValueMustBeStringConvertable", null, property);
		}

		/// <summary>
		/// Attempts to find the type among the System types, then among the types of this library,
		/// and then in all loaded assemblies.
		/// </summary>
		void SetValueTypeFromParsed(string parsed) {
			// The type is looked up first among System types, then among this library's types, and
			// only then across all loaded assemblies. Only the last lookup is given true.
			Type valueType = TypeHelper.FindType(parsed, false, "System");
			if(valueType == null)
				valueType = TypeHelper.FindType(parsed, false, "Elrora.Shared");
			if(valueType == null)
				valueType = TypeHelper.FindType(parsed, true, "System");

			CheckValueType(valueType, "ValueType");
			
			_valueType = valueType;
		}

		/// <summary>
		/// Creates and sets the value of the default value.
		/// </summary>
		void SetDefaultValueFromParsed(string parsed) {
			TypeConverter converter = TypeDescriptor.GetConverter(this.ValueType);
			// byte[] is decoded from Base64, as in ConvertFromString.
			object defaultValue = this.ValueType == typeof(byte[]) ? Convert.FromBase64String(parsed) : converter.ConvertFromInvariantString(parsed);
			CheckDefaultValue(defaultValue);
			_defaultValue = defaultValue;
		}


		/// <summary>
		/// Constructs an object from a value read from a settings file.
		/// </summary>
		public object ConvertFromString(string persisted) {
			// Decryption comes before the Base64 or type conversion, because the persisted text is
			// the encrypted form of the converted string.
			if(_encryptionType != null) {
				persisted = CryptUtility.Decrypt(persisted, GetEncryptionKey(), GetEncryptionType());
			}

			// byte[] is decoded from Base64, not through a TypeConverter.
			if(this.ValueType == typeof(byte[])) {
				if(persisted != null)
					return Convert.FromBase64String(persisted);
				return null;
			}
	
			TypeConverter converter = TypeDescriptor.GetConverter(this.ValueType);
			return converter.ConvertFromInvariantString(persisted);
		}

		/// <summary>
		/// Converts a value to a string for persistence.
		/// </summary>
		public string ConvertToString(object value) {
			if(value == null)
				return null;
			string persisted;
			if(this.ValueType == typeof(byte[])) {
				persisted = value == null ? null : Convert.ToBase64String(value as byte[]);
			}
			else {
				TypeConverter converter = TypeDescriptor.GetConverter(this.ValueType);
				persisted = converter.ConvertToInvariantString(value);
			}
			// Encryption is applied last, to the already converted string, which mirrors
			// ConvertFromString.
			if(_encryptionType != null) {
				return CryptUtility.Encrypt(persisted, GetEncryptionKey(), GetEncryptionType());
			}
			return persisted;
		}

		internal string GetEncryptionKey() {
			// Store this for perf
			if(_retrievedKey == null) {
				if(this._encryptionKey == null)
					throw new SettingsException("E_MissingOrInvalidKey");
				string str = this._encryptionKey;
				string keyOut = null;
				// A key reference can point to a setting whose value is itself another key
				// reference. The loop follows that chain until a registry value, a file or a plain
				// setting value ends it.
				while(str != null) {
					int index = str.IndexOf(':');
					if(index == -1)
						throw new SettingsException("E_MissingOrInvalidKey");
					string type = str.Substring(0, index);
					// The key location starts two characters after the first colon, so
					// "reg::Root\A\B" gives type "reg" and location "Root\A\B", and
					// "setting::Name" gives type "setting" and location "Name".
					string location = str.Substring(index+2);
					if(location.Length == 0)
						throw new SettingsException("E_MissingOrInvalidKey");
					switch(type) {
						case "registry": case "reg":
							// The first part names the registry root and the rest name subkeys.
							// For example, "Root/A/B" splits into three parts, and at least two
							// are needed so that some subkey follows the root.
							string[] parts = location.Split('\\', '/');
							if(parts.Length < 2)
								throw new SettingsException("E_SettingsIncompletePath", null, location, "Registry");

							RegistryKey root = RegistrySettings.GetRootKey(parts[0]);
							if(root == null)
								throw new SettingsException("E_SettingsIncompletePath", null, location, "Registry");

							RegistryKey key = RegistrySettings.OpenOrCreateRegistryKey(root, parts, 1, parts.Length-1, false);
							try {
								if(key == null)
									throw new SettingsException("E_MissingOrInvalidKey");
								// Grab the default value
								keyOut = key.GetValue(null) as string;
							}
							finally { if(key != null) key.Close(); }

							if(keyOut == null)
								throw new SettingsException("E_MissingOrInvalidKey");
							str = null;
							break;
						case "file":
							// A relative key file path is combined with Manager.RootFolder, so
							// this branch needs the object to belong to a schema that has a
							// manager.
							using(StreamReader reader = new StreamReader(System.IO.Path.Combine(Manager.RootFolder, location))) {
								keyOut = reader.ReadToEnd();
							}
							if(keyOut == null)
								throw new SettingsException("E_MissingOrInvalidKey");
							str = null;
							break;
						case "setting":
							keyOut = Manager.GetSetting(location, null) as string;
							if(keyOut == null)
								throw new SettingsException("E_MissingOrInvalidKey");
							// A setting that holds another prefixed reference restarts the loop
							// with that text. Any other text is taken as the key itself.
							if(keyOut.StartsWith("reg::") || keyOut.StartsWith("registry::") || keyOut.StartsWith("file::") || keyOut.StartsWith("setting::"))
								str = keyOut;
							else
								str = null;
							break;
						default:
							throw new SettingsException("E_MissingOrInvalidKey");
					}
				}
				// The resolved key is cached in _retrievedKey. Setting EncryptionKey clears the
				// cache so the key is resolved again.
				if(keyOut != null) {
					_retrievedKey = keyOut;
				}
			}
			return _retrievedKey;
		}

		/// <summary>
		/// Gets the encryption type based on resolving the value.
		/// </summary>
		public string GetEncryptionType() {
			if(_encryptionType == null)
				return null;
			if(_encryptionType.StartsWith("setting::")) {
				// Substring(9) removes the nine-character "setting::" prefix. The rest is the name
				// of the setting that holds the algorithm.
				return Manager.GetSetting(_encryptionType.Substring(9), null) as string;
			}
			return _encryptionType;
		}
	}


	/// <summary>
	/// Represents an element in a <see cref="SettingsSchema"/>.
	/// </summary>
	public class SettingsSchemaElement :SettingsSchemaObject {
		//not-serialized
		internal SettingsSchemaElement _parentElement;

		SettingsSchemaValueCollection _values;
		SettingsSchemaElementCollection _children = new SettingsSchemaElementCollection();
		string _key;
		bool _requiresKey;

		/// <summary>
		/// Creates a new instance of <see cref="SettingsSchemaElement"/>.
		/// </summary>
		public SettingsSchemaElement() :this(null, false, false, null) {
		}
		/// <summary>
		/// Creates a new instance of <see cref="SettingsSchemaElement"/>.
		/// </summary>
		/// <param name="name">The name of the element.</param>
		/// <param name="isRequired">true if a value must be present in the associated settings file, false otherwise.</param>
		/// <param name="allowMultiple">true if multiple values with the same name can be present within the same folder, false otherwise.</param>
		/// <param name="defaultValue">The default value of the element.</param>
		public SettingsSchemaElement(string name, bool isRequired, bool allowMultiple, object defaultValue) : base(name, null, isRequired, allowMultiple, defaultValue) {
			// Both collections are created with this element as owner, so items added to them get
			// this element as their parent.
			_values = new SettingsSchemaValueCollection(this);
			_children = new SettingsSchemaElementCollection(this, null);
		}
		/// <summary>
		/// Creates a new instance of <see cref="SettingsSchemaElement"/>.
		/// </summary>
		/// <param name="name">The name of the element.</param>
		/// <param name="isRequired">true if a value must be present in the associated settings file, false otherwise.</param>
		/// <param name="allowMultiple">true if multiple values with the same name can be present within the same folder, false otherwise.</param>
		public SettingsSchemaElement(string name, bool isRequired, bool allowMultiple) :this(name, isRequired, allowMultiple, null) {
		}
		/// <summary>
		/// Creates a new instance of <see cref="SettingsSchemaElement"/>.
		/// </summary>
		/// <param name="name">The name of the element.</param>
		public SettingsSchemaElement(string name) :this(name, false, false, null) {
		}

		/// <summary>
		/// Gets the parent object, if any.
		/// </summary>
		public SettingsSchemaElement ParentElement {
			get { return _parentElement; }
		}

		/// <summary>
		/// Gets the list of sub-elements.
		/// </summary>
		public SettingsSchemaElementCollection Children {
			get { return _children; }
		}

		/// <summary>
		/// Gets the list of values that belong to this element.
		/// </summary>
		public SettingsSchemaValueCollection Values {
			get { return _values; }
		}

		/// <summary>
		/// Gets or sets the name of the value that identifies this element.
		/// </summary>
		public string Key {
			get { return _key; }
			set { _key = value; }
		}

		/// <summary>
		/// Gets true if an element doesn't uniquely identify itself by containing a value of the same name.  A schema can be defined
		/// such that an element can be uniquely identified by two or mote values.  In these cases, <see cref="RequiresKey"/> is true.
		/// </summary>
		public bool RequiresKey {
			get { return _requiresKey; }
		}

		/// <summary>
		/// Gets the <see cref="Path"/> and the name of the associated values that must be combined to uniquely identify the Element.
		/// </summary>
		public string KeyPath {
			get {
				if(!_requiresKey)
					return null;
				// For example, path "Root\Server" with key "Name" gives "Root\Server/@Name".
				return this.Path + "/@" + _key;
			}
		}

		/// <summary>
		/// Writes the contents of this to the writer in XML that is a match for the schema.
		/// </summary>
		/// <param name="writer">The <see cref="XmlWriter"/> to write data to.  Must not be null.</param>
		public void WriteToXml(XmlWriter writer) {
			writer.WriteStartElement("Element");
			WriteToXml(writer, false);
			if(_key != null)
				writer.WriteAttributeString("key", _key);

			foreach(SettingsSchemaValue value in _values) {
				value.WriteToXml(writer);
			}
			foreach(SettingsSchemaElement elem in _children) {
				elem.WriteToXml(writer);
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Reads the XML contents from the reader and sets the properties of this to match it.
		/// </summary>
		/// <param name="reader">The <see cref="XmlReader"/> to read data from.  Must not be null.</param>
		/// <exception cref="ArgumentNullException"><paramref name="reader"/> is null.</exception>
		public void ReadFromXml(XmlReader reader) {
			if(reader == null)
				throw new ArgumentNullException("reader");
			if(reader.Name != "Element")
				SettingsManager.ThrowReaderError(reader, "E_SettingsInvalidSchemaExpectingElement", null, "Element");

			// An element with no content must declare a type, because it has no values or children
			// to give it meaning. Attributes are read here, while the reader still sits on the
			// start tag.
			this.ReadFromXml(reader, "Element", reader.IsEmptyElement);

			// The key attribute must be read before the reader moves off the start tag.
			_key = reader.GetAttribute("key");

			bool validate = SettingsManager.ValidateOnLoadDefault;
			if(Manager != null)
				validate = Manager.ValidateOnLoad;

			// Clearing both collections lets the same element be read more than once without
			// keeping earlier children or values.
			_children.Clear();
			_values.Clear();
			try {
				if(reader.IsEmptyElement) {
					reader.ReadElementString("Element");
					//base case
					return;
				}
				reader.ReadStartElement("Element");
				// Each child is read by its own ReadFromXml, which leaves the reader on the node
				// after it; MoveToContent skips whitespace and comments, so indented and compact
				// documents read alike. The end tag of this element ends the loop.
				while(true) {
					reader.MoveToContent();
					if(reader.EOF)
						return;
					if(reader.NodeType == XmlNodeType.EndElement) {
						reader.ReadEndElement();
						return;
					}
					switch(reader.Name) {
						case "Value":
							SettingsSchemaValue value = new SettingsSchemaValue();
							// The schema is set before reading, so the child's ReadFromXml sees
							// the manager's ValidateOnLoad setting.
							value._schema = _schema;
							value.ReadFromXml(reader);
							_values.Add(value);
							break;
						case "Element":
							SettingsSchemaElement element = new SettingsSchemaElement();
							element._schema = _schema;
							element.ReadFromXml(reader);
							_children.Add(element);
							break;
						default:
							SettingsManager.ThrowReaderError(reader, "E_SettingsInvalidSchemaUnknownElement", null, reader.Name);
							break;
					}
				}
			}
			finally {
				// This runs in finally so the key rule is applied whichever return path is taken.
				// An element that allows repeats and has content must name a key, and that key
				// must be one of its own values.
				if(this.AllowMultiple && (this.Children.Count > 0 || this.Values.Count > 0)) {
					_requiresKey = true;

					if(validate) {
						if(_key == null)
							SettingsManager.ThrowReaderError(reader, "E_KeyRequiredForMultiple", null, reader.Name);

						if(_values.GetByName(_key) == null)
							SettingsManager.ThrowReaderError(reader, "E_KeyMustBeValue", null, reader.Name);
					}
				}
			}
		}
	}

	/// <summary>
	/// Represents a collection of <see cref="SettingsSchemaElement"/>s. 
	/// </summary>
	public class SettingsSchemaElementCollection : CollectionBase {
		SettingsSchemaElement _element;
		SettingsSchema _schema;

		/// <summary>
		/// Creates a new empty <see cref="SettingsSchemaElementCollection"/>
		/// </summary>
		public SettingsSchemaElementCollection() {
		}
		/// <summary>
		/// Creates a new <see cref="SettingsSchemaElementCollection"/> initialized with the specified <paramref name="element"/> and <paramref name="schema"/>.
		/// </summary>
		/// <param name="element">The <see cref="SettingsSchemaElement"/> that these sub-elements will belong to, or null if this collection is for the top-level elements.</param>
		/// <param name="schema">The <see cref="SettingsSchema"/> that these sub-elements will belong to.</param>
		public SettingsSchemaElementCollection(SettingsSchemaElement element, SettingsSchema schema) {
			_element = element;
			_schema = schema;
		}

		/// <summary>
		/// Gets or sets the element stored at the specified index.
		/// </summary>
		/// <param name="index"></param>
		/// <remarks>Setting the value of a index to a value changes the <see cref="SettingsSchemaElement.ParentElement"/>
		/// and <see cref="SettingsSchemaObject.Schema"/> so it can no longer be found within its previous collection.</remarks>
		/// <returns></returns>
		/// <exception cref="IndexOutOfRangeException">The index value is less than zero, or greater than the number of elements contained
		/// within this collection.</exception>
		/// <exception cref="ArgumentNullException">Setting a value and <paramref name="value"/> is null.</exception>
		public SettingsSchemaElement this[int index] {
			get { return List[index] as SettingsSchemaElement; }
			set {
				if(value == null)
					throw new ArgumentNullException("value");
				// Replacing an entry does not clear the parent or schema of the element being
				// replaced.
				value._parentElement = _element;
				value._schema = this.Schema;
				List[index] = value;
			}
		}

		/// <summary>
		/// Gets the element that this collection belongs to, if any.  Null if this is the top-level collection.
		/// </summary>
		public SettingsSchemaElement Element {
			get { return _element; }
		}

		/// <summary>
		/// Gets the schema that this collection belongs to.
		/// </summary>
		public SettingsSchema Schema {
			// A top-level collection takes its schema directly. A nested collection takes the
			// schema of its owning element at the time of the call.
			get {
				if(_schema != null)
					return _schema;
				if(_element != null)
					return _element.Schema;
				return null;
			}
		}

		/// <summary>
		/// Adds the specified element to this collection.
		/// </summary>
		/// <param name="element">The element to add to the collection.</param>
		/// <returns>The index of the inserted element.</returns>
		/// <remarks>The element added is changed to belong to the this collection,
		/// by changing the <see cref="SettingsSchemaElement.ParentElement"/> and <see cref="SettingsSchemaObject.Schema"/> properties.</remarks>
		/// <exception cref="ArgumentNullException"><paramref name="element"/> is null.</exception>
		public int Add(SettingsSchemaElement element) {
			if(element == null)
				throw new ArgumentNullException("element");
			// Adding reassigns the parent and schema, so the element now belongs to this
			// collection. Any earlier collection still holds its reference, though.
			element._parentElement = _element;
			element._schema = this.Schema;
			return List.Add(element);
		}

		/// <summary>
		/// Adds a new element to this collection.
		/// </summary>
		/// <param name="name">The value of <see cref="SettingsSchemaObject.Name"/>.</param>
		/// <param name="isRequired">The value of <see cref="SettingsSchemaObject.IsRequired"/>.</param>
		/// <param name="allowMultiple">The value of <see cref="SettingsSchemaObject.AllowMultiple"/>.</param>
		/// <returns>The <see cref="SettingsSchemaElement"/> that was added.</returns>
		public SettingsSchemaElement Add(string name, bool isRequired, bool allowMultiple) {
			SettingsSchemaElement element = new SettingsSchemaElement(name, isRequired, allowMultiple);
			Add(element);
			return element;
		}

		/// <summary>
		/// Adds a new element to this collection.
		/// </summary>
		/// <param name="name">The value of <see cref="SettingsSchemaObject.Name"/>.</param>
		/// <returns>The <see cref="SettingsSchemaElement"/> that was added.</returns>
		public SettingsSchemaElement Add(string name) {
			SettingsSchemaElement element = new SettingsSchemaElement(name);
			Add(element);
			return element;
		}

		/// <summary>
		/// Adds all the elements in the array to this collection.
		/// </summary>
		/// <param name="props">The array to copy to this collection.</param>
		/// <remarks>All elements added are changed to belong to the this collection,
		/// by changing the <see cref="SettingsSchemaElement.ParentElement"/> and <see cref="SettingsSchemaObject.Schema"/> properties.</remarks>
		/// <exception cref="NullReferenceException"><paramref name="props"/> is null.</exception>
		public void AddRange(SettingsSchemaElement[] props) {
			foreach(SettingsSchemaElement element in props) {
				Add(element);
			}
		}
		/// <summary>
		/// Adds all the elements in another collection to this collection.
		/// </summary>
		/// <param name="props">The collection to copy to this collection.</param>
		/// <remarks>All elements added are changed to belong to the this collection,
		/// by changing the <see cref="SettingsSchemaElement.ParentElement"/> and <see cref="SettingsSchemaObject.Schema"/> properties.</remarks>
		/// <exception cref="NullReferenceException"><paramref name="props"/> is null.</exception>
		public void AddRange(SettingsSchemaElementCollection props) {
			foreach(SettingsSchemaElement element in props) {
				Add(element);
			}
		}

		/// <summary>
		/// Inserts an element into the current collection at the specified index.
		/// </summary>
		/// <remarks>The element inserted is changed to belong to the this collection,
		/// by changing the <see cref="SettingsSchemaElement.ParentElement"/> and <see cref="SettingsSchemaObject.Schema"/> properties.</remarks>
		/// <exception cref="ArgumentNullException"><paramref name="element"/> is null.</exception>
		public void Insert(int index, SettingsSchemaElement element) {
			if(element == null)
				throw new ArgumentNullException("element");
			element._parentElement = _element;
			element._schema = this.Schema;
			List.Insert(index, element);
		}

		/// <summary>
		/// Removes the specified element from the collection.
		/// </summary>
		/// <remarks>The element removed is changed to no longer belong to the the collection,
		/// by changing the <see cref="SettingsSchemaElement.ParentElement"/> and <see cref="SettingsSchemaObject.Schema"/> properties to null.</remarks>
		/// <exception cref="ArgumentNullException"><paramref name="element"/> is null.</exception>
		public void Remove(SettingsSchemaElement element) {
			// Removes the first occurrence of a specific object from the CollectionBase instance.
			if(element == null)
				throw new ArgumentNullException("element");
			// Removing clears the parent and schema, so Path and Manager no longer reach the old
			// tree. Path is cached, so a value computed earlier stays.
			element._parentElement = null;
			element._schema = null;
			List.Remove(element);
		}

		/// <summary>
		/// Copies the elements of the current array, starting at the specified array index.
		/// </summary>
		/// <param name="array">The array that is the destination of the values copied from the collection. </param>
		/// <param name="index">The index where the first value copied is stored.</param>
		/// <exception cref="ArgumentNullException"><paramref name="array"/> is null.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is less than zero.</exception>
		public void CopyTo(SettingsSchemaElement[] array, int index) {
			List.CopyTo(array, index);
		}

		/// <summary>
		/// Returns the index of the element within the list.
		/// </summary>
		public int IndexOf(SettingsSchemaElement element) {
			return List.IndexOf(element);
		}

		/// <summary>
		/// Gets the element with the associated name.
		/// </summary>
		/// <returns>The first instance of a <see cref="SettingsSchemaElement"/> with a name that matches <paramref name="name"/>,
		/// or null of no matching element is found.</returns>
		public SettingsSchemaElement GetByName(string name) {
			// Lookup compares with ordinal ==, and names are trimmed when set through Name. It
			// returns the first match, even when AllowMultiple permits duplicates.
			foreach(SettingsSchemaElement elem in this) {
				if(elem.Name == name)
					return elem;
			}
			return null;
		}

		/// <summary>
		/// Gets true if the collection contains the specified element, false otherwise.
		/// </summary>
		public bool Contains(SettingsSchemaElement element) {
			return List.Contains(element);
		}
	}


	/// <summary>
	/// Represents a single value in a <see cref="SettingsSchema"/>.
	/// </summary>
	public class SettingsSchemaValue :SettingsSchemaObject {
		//not serialized
		internal SettingsSchemaElement _element;

		/// <summary>
		/// Creates a new instance of <see cref="SettingsSchemaValue"/>.
		/// </summary>
		public SettingsSchemaValue() :base() {
		}
		/// <summary>
		/// Creates a new instance of <see cref="SettingsSchemaValue"/>.
		/// </summary>
		/// <param name="name">The name of the value.</param>
		/// <param name="valueType">The type the value is expected to be.</param>
		/// <param name="defaultValue">The default value to use if the value is not present in a settings file.</param>
		/// <param name="isRequired">true if the value must exist in a settings file, false otherwise.</param>
		/// <param name="allowMultiple">true if multiple settings of the same name can be contained within the same folder, false otherwise.</param>
		public SettingsSchemaValue(string name, Type valueType, object defaultValue, bool isRequired, bool allowMultiple) :base(name, valueType, isRequired, allowMultiple, defaultValue) {
		}
		/// <summary>
		/// Creates a new instance of <see cref="SettingsSchemaValue"/>.
		/// </summary>
		/// <param name="name">The name of the value.</param>
		/// <param name="valueType">The type the value is expected to be.</param>
		public SettingsSchemaValue(string name, Type valueType) :this(name, valueType, null, false, false) {
		}

		/// <summary>
		/// Gets the parent <see cref="SettingsSchemaElement"/> that this value belongs to.
		/// </summary>
		public SettingsSchemaElement Element {
			get { return _element; }
		}

		/// <summary>
		/// Writes the contents of this to the writer in XML that is a match for the schema.
		/// </summary>
		/// <param name="writer">The <see cref="XmlWriter"/> to write data to.  Must not be null.</param>
		public void WriteToXml(XmlWriter writer) {
			writer.WriteStartElement("Value");
			// Values pass true, so a value with no type cannot be written.
			WriteToXml(writer, true);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Reads the XML contents from the reader and sets the properties of this to match it.
		/// </summary>
		/// <param name="reader">The <see cref="XmlReader"/> to read data from.  Must not be null.</param>
		/// <exception cref="ArgumentNullException"><paramref name="reader"/> is null.</exception>
		public void ReadFromXml(XmlReader reader) {
			if(reader == null)
				throw new ArgumentNullException("reader");

			if(reader.Name != "Value")
				SettingsManager.ThrowReaderError(reader, "E_SettingsInvalidSchemaExpectingElement", null, "Value");

			// A value always requires a type, unlike an element that has content.
			this.ReadFromXml(reader, "Value", true);
			// An empty Value tag is consumed directly. Otherwise Skip consumes the tag together
			// with any content, leaving the reader after this value.
			if(reader.IsEmptyElement) {
				reader.ReadElementString("Value");
				return;
			}
			reader.Skip();
		}
	}

	/// <summary>
	/// Collection of <see cref="SettingsSchemaValue"/>
	/// </summary>
	public class SettingsSchemaValueCollection : CollectionBase {
		SettingsSchemaElement _element;

		/// <summary>
		/// Creates a new empty collection belonging to no particular element.
		/// </summary>
		public SettingsSchemaValueCollection() {
		}

		/// <summary>
		/// Creates a new empty collection belonging to the specified element.
		/// </summary>
		public SettingsSchemaValueCollection(SettingsSchemaElement element) {
			_element = element;
		}

		/// <summary>
		/// Gets or sets the value at the specified index.
		/// </summary>
		/// <exception cref="IndexOutOfRangeException">The index value is less than zero, or greater than the number of elements contained
		/// within this collection.</exception>
		/// <exception cref="ArgumentNullException">Setting a value and <paramref name="value"/> is null.</exception>
		public SettingsSchemaValue this[int index] {
			get { return List[index] as SettingsSchemaValue; }
			set {
				if(value == null)
					throw new ArgumentNullException("SettingsSchemaValue");
				value._element = _element;
				// The schema is copied only when the collection has an owning element. A value
				// added to an unowned collection keeps whatever schema it had.
				if(_element != null)
					value._schema = _element._schema;
				List[index] = value;
			}
		}

		/// <summary>
		/// Gets the parent element that this collection belongs to, or null if this is a collection that belongs to no particular element.
		/// </summary>
		public SettingsSchemaElement Element {
			get { return _element; }
		}

		/// <summary>
		/// Adds the specified value.
		/// </summary>
		/// <param name="value">The <see cref="SettingsSchemaValue"/> to add to the collection.</param>
		/// <returns>The index of the value in the collection.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="value"/> is null.</exception>
		public int Add(SettingsSchemaValue value) {
			if(value == null)
				throw new ArgumentNullException("SettingsSchemaValue");
			value._element = _element;
			if(_element != null)
				value._schema = _element._schema;
			return List.Add(value);
		}

		/// <summary>
		/// Adds a new value.
		/// </summary>
		/// <param name="name">The name of the value.</param>
		/// <param name="valueType">The type the value is expected to be.</param>
		/// <param name="defaultValue">The default value to use if the value is not present in a settings file.</param>
		/// <param name="isRequired">true if the value must exist in a settings file, false otherwise.</param>
		/// <param name="allowMultiple">true if multiple settings of the same name can be contained within the same folder, false otherwise.</param>
		/// <returns>The value added to the collection.</returns>
		public SettingsSchemaValue Add(string name, Type valueType, object defaultValue, bool isRequired, bool allowMultiple) {
			SettingsSchemaValue val = new SettingsSchemaValue(name, valueType, defaultValue, isRequired, allowMultiple);
			Add(val);
			return val;
		}

		/// <summary>
		/// Adds a new value.
		/// </summary>
		/// <param name="name">The name of the value.</param>
		/// <param name="valueType">The type the value is expected to be.</param>
		/// <returns>The value added to the collection.</returns>
		public SettingsSchemaValue Add(string name, Type valueType) {
			SettingsSchemaValue val = new SettingsSchemaValue(name, valueType);
			Add(val);
			return val;
		}

		/// <summary>
		/// Adds one or more items to the end of the collection.
		/// </summary>
		/// <param name="vals">An array of <see cref="SettingsSchemaValue"/> objects to append to the end of the collection.</param>
		/// <exception cref="ArgumentNullException">A value contained within <paramref name="vals"/> is null.</exception>
		public void AddRange(SettingsSchemaValue[] vals) {
			foreach(SettingsSchemaValue s in vals) {
				Add(s);
			}
		}

		/// <summary>
		/// Adds one or more items to the end of the collection.
		/// </summary>
		/// <param name="vals">Another collection to add to the end of this collection.</param>
		public void AddRange(SettingsSchemaValueCollection vals) {
			foreach(SettingsSchemaValue val in vals) {
				Add(val);
			}
		}

		/// <summary>
		/// Inserts a value into the collection at the specified index.
		/// </summary>
		/// <param name="index">Zero-based index.</param>
		/// <param name="value">SettingsSchemaValue object to insert.</param>
		/// <exception cref="ArgumentNullException"><paramref name="value"/> is null.</exception>
		public void Insert(int index, SettingsSchemaValue value) {
			if(value == null)
				throw new ArgumentNullException("SettingsSchemaValue");
			value._element = _element;
			if(_element != null)
				value._schema = _element._schema;
			List.Insert(index, value);
		}

		/// <summary>
		/// Removes the value from the collection.
		/// </summary>
		/// <param name="value">The <see cref="SettingsSchemaValue"/> to remove.</param>
		/// <exception cref="ArgumentNullException"><paramref name="value"/> is null.</exception>
		public void Remove(SettingsSchemaValue value) {
			// Removes the first occurrence of a specific object from the CollectionBase instance.
			if(value == null)
				throw new ArgumentNullException("SettingsSchemaValue");
			// The value is detached from its element and schema before it is removed from the
			// list.
			value._element = null;
			value._schema = null;
			List.Remove(value);
		}

		/// <summary>
		/// Copies the elements of the collection to a specified array, starting at a particular array index.
		/// </summary>
		/// <param name="array">The Array that is the destination of the values copied from collection.</param>
		/// <param name="index">The index where the first value copied is stored.</param>
		/// <exception cref="ArgumentNullException"><paramref name="array"/> is null.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is less than zero.</exception>
		public void CopyTo(SettingsSchemaValue[] array, int index) {
			List.CopyTo(array, index);
		}

		/// <summary>
		/// Gets the zero-based index within the collection of the specified value.
		/// </summary>
		/// <param name="value">The SettingsSchemaValue object that is the subject of the search.</param>
		/// <returns>The zero-based index of value if found; otherwise, -1.</returns>
		public int IndexOf(SettingsSchemaValue value) {
			return List.IndexOf(value);
		}

		/// <summary>
		/// Gets the first value that matches the name specified, or null of no such value is found.
		/// </summary>
		public SettingsSchemaValue GetByName(string name) {
			// Returns the first value whose name matches exactly, or null. This is how the element
			// key is checked against its values.
			foreach(SettingsSchemaValue val in this) {
				if(val.Name == name)
					return val;
			}
			return null;
		}

		/// <summary>
		/// Gets a value indicating whether the collection contains the specified value.
		/// </summary>
		/// <param name="value">The SettingsSchemaValue object that is the subject of the search.</param>
		/// <returns><b>true</b> if the value is found in the collection; otherwise, <b>false</b>.</returns>
		public bool Contains(SettingsSchemaValue value) {
			// If value is not found in List, Contains should not throw, just return false.
			return List.Contains(value);
		}
	}
}
