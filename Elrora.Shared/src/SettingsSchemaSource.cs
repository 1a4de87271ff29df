using System;
using System.Resources;

using System.Xml;
using System.Globalization;

namespace Elrora.Shared
{
	/// <summary>
	/// Describes a source file backing a <see cref="SettingsSchema"/>.
	/// </summary>
	/// <remarks>
	/// Settings can be physically sourced from and saved to a number of built-in formats available through classes like 
	/// <see cref="AppConfigSettings"/>, <see cref="XmlSettings"/>, and <see cref="RegistrySettings"/>. It is also possible to
	/// use custom data sources by deriving a class from <see cref="SettingsSource"/>.</remarks>
	public class SettingsSchemaSource
	{
		/// <summary>
		/// Either this or _parsedType holds the source type; _parsedType is kept when the type name
		/// could not be resolved at load time, so resolution can be deferred.
		/// </summary>
		private Type _type;
		private string _parsedType;

		private string _path;
		private SettingIsolation _isolation;
		private bool _mustExist;
		private bool _monitorChanges;
		private bool _isReadOnly;

		internal SettingsSchema _schema;

		/// <summary>
		/// Initializes a new instance of <see cref="SettingsSchemaSource"/>.
		/// </summary>
		public SettingsSchemaSource()
		{
		}

		/// <summary>
		/// Initializes a new instance of <see cref="SettingsSchemaSource"/> with the specified values.
		/// </summary>
		/// <param name="type">Data type of a <see cref="SettingsSource"/>.</param>
		/// <param name="path">The path for the settings source when accessing the instance of the source type.</param>
		/// <param name="isolation">The isolation level of the settings source.</param>
		public SettingsSchemaSource( Type type, string path, SettingIsolation isolation )
		{
			_type = type;
			_path = path;
			_isolation = isolation;
		}

		/// <summary>
		/// Gets or sets the <see cref="Type"/> of the <see cref="SettingsSource"/>.
		/// </summary>
		/// <value>Type derived from <see cref="SettingsSource"/>.</value>
		public Type Type
		{ 
			// Resolves a deferred type name on first access and caches it, so later reads skip the
			// lookup. The second argument to FindType is passed as true.
			get 
			{
				if( _type == null && _parsedType != null )
				{
					// Assembly-relative lookup uses the owning manager's assembly when the source
					// is attached to a schema with a manager, otherwise the Elrora.Shared
					// assembly.
					_type = TypeHelper.FindType( _parsedType, true, Manager != null && Manager.Assembly != null ? Manager.Assembly.GetName().Name : "Elrora.Shared" );
				}

				return _type;
			}
			set 
			{ 
				_type = value;
				// Clearing the parsed name keeps an explicitly assigned type from being replaced
				// by a stale name read from XML.
				_parsedType = null; 
			}
		}

		/// <summary>
		/// Gets or sets the backing path of the settings as relative to the application.
		/// </summary>
		/// <value>The path to a settings source.</value>
		public string Path
		{
			get { return _path; }
			set { _path = value; }
		}

		/// <summary>
		/// Gets or sets the isolation level of settings from the backing store.
		/// </summary>
		/// <value>One of <see cref="SettingIsolation"/>.</value>
		public SettingIsolation Isolation
		{
			get { return _isolation; }
			set { _isolation = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the settings uses changes from files which exist.
		/// </summary>
		/// <value>false if settings and changes from missing files should continue to be saved; otherwise true.</value>
		public bool MustExist
		{
			get { return _mustExist; }
			set { _mustExist = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether to request notification of changes to the settings.
		/// </summary>
		/// <value>true if notification should be requested; otherwise false.</value>
		/// <remarks>Not all <see cref="SettingsSource"/> data types support change notification or monitoring.</remarks>
		public bool MonitorChanges
		{
			get { return _monitorChanges; }
			set { _monitorChanges = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the settings source is read-only.
		/// </summary>
		/// <value>true if the settings cannot be changed or saved; otherwise false.</value>
		public bool IsReadOnly
		{
			get { return _isReadOnly; }
			set { _isReadOnly = value; }
		}

		/// <summary>
		/// Gets the parent <see cref="SettingsSchema"/> for the current <see cref="SettingsSchemaSource"/>.
		/// </summary>
		/// <value>An instance of a <see cref="SettingsSchema"/> object.</value>
		public SettingsSchema Schema
		{
			get { return _schema; }
		}

		/// <summary>
		/// Gets the <see cref="SettingsManager"/> which owns the <see cref="SettingsSchema"/> the 
		/// <see cref="SettingsSchemaSource"/> is a member of.
		/// </summary>
		/// <value>An instance of a <see cref="SettingsManager"/> object.</value>
		public SettingsManager Manager
		{
			get
			{
				// A source that is not in any collection has no schema, so it also has no manager.
				if( _schema != null )
				{
					return _schema.Manager;
				}

				return null;
			}
		}

		/// <summary>
		/// Writes the xml representation of the source schema to the current <see cref="XmlWriter"/>.
		/// </summary>
		/// <param name="writer">The <see cref="XmlWriter"/> to receive the xml representation of the settings source setting.</param>
		/// <remarks>This method is used when serializing a <see cref="SettingsSchema"/> and the source settings it contains into xml.</remarks>
		public void WriteToXml( XmlWriter writer )
		{
			writer.WriteStartElement( "Source" );

			string tmpType = null;

			// The three built-in types are written as short aliases, matching the names
			// ReadFromXml recognizes; any other type is written as its assembly-qualified name.
			if( _type == typeof( AppConfigSettings ) )
			{
				tmpType = "AppConfig";
			}
			else if( _type == typeof( XmlSettings ) )
			{
				tmpType = "Xml";
			}
			else if( _type == typeof( RegistrySettings ) )
			{
				tmpType = "Registry";
			}
			else if( _type != null )
			{
				tmpType = _type.AssemblyQualifiedName;
			}
			else
			{
				// With no resolved type, the unresolved name from XML is written back unchanged,
				// so saving a schema loaded without validation keeps the type name intact.
				tmpType = _parsedType;
			}


			if( tmpType == null )
			{
				throw new SettingsException( "E_SettingsMissingValue", null, "Type" );
			}

			writer.WriteAttributeString( "type", tmpType );

			// The start element and type attribute are already written when a missing path throws,
			// so the writer may be left holding a partial element.
			if( _path == null )
			{
				throw new SettingsException( "E_SettingsMissingValue", null, "Path" );
			}

			writer.WriteAttributeString( "path", _path );
			writer.WriteAttributeString( "isolation", _isolation.ToString() );

			// Optional flags are written only when true; ReadFromXml treats a missing attribute as
			// false, so the round trip keeps the value.
			if( _mustExist )
			{
				writer.WriteAttributeString( "mustExist", XmlConvert.ToString( _mustExist ) );
			}

			if( _monitorChanges )
			{
				writer.WriteAttributeString( "monitor", XmlConvert.ToString( _monitorChanges ) );
			}

			if( _isReadOnly )
			{
				writer.WriteAttributeString( "readOnly", XmlConvert.ToString( _isReadOnly ) );
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Reads the settings source schema from the current <see cref="XmlReader"/>.
		/// </summary>
		/// <param name="reader">The <see cref="XmlReader"/> to receive the xml representation of the settings source setting.</param>
		/// <remarks>This method is used when deserializing a <see cref="SettingsSchema"/> and the source settings it contains from xml.</remarks>
		public void ReadFromXml( XmlReader reader )
		{
			 // The reader must be positioned on the Source element; attributes are read in place
			 // before the element is consumed.
			 if( reader == null )
			{
				throw new ArgumentNullException( "reader" );
			}

			if( reader.Name != "Source" )
			{
				SettingsManager.ThrowReaderError( reader, "E_SettingsInvalidSchemaExpectingElement", null, "Source" );
			}

			string tmpValue = reader.GetAttribute( "type" );

			if( tmpValue == null )
			{
				SettingsManager.ThrowReaderError( reader, "E_SettingsRequiredAttribute", null, "type", "Source" );
			}

			// The raw name is kept even when it maps to a built-in alias, so the Type getter can
			// still resolve it later if _type is left null.
			_parsedType = tmpValue;

			// Whether an unknown type name is resolved now depends on the manager's ValidateOnLoad
			// setting, or on the static default when there is no manager yet.
			bool validate = SettingsManager.ValidateOnLoadDefault;

			if( Manager != null )
			{
				validate = Manager.ValidateOnLoad;
			}

			// Aliases match case-insensitively, for example "Registry" and "REGISTRY" both give
			// RegistrySettings.
			string lower = tmpValue.ToLower( CultureInfo.InvariantCulture );

			switch( lower )
			{
				case "appconfig":
					_type = typeof( AppConfigSettings );
					break;
				case "xml":
					_type = typeof( XmlSettings );
					break;
				case "registry":
					_type = typeof( RegistrySettings );
					break;
				default:
					{
						// Without validation, _type is left unresolved, so loading succeeds even
						// if the assembly is not available; the Type getter resolves it on demand.
						if( validate )
						{
							_type = TypeHelper.FindType( tmpValue, true, Manager != null && Manager.Assembly != null ? Manager.Assembly.GetName().Name : "Elrora.Shared" );
						}
					}
					break;
			}

			tmpValue = reader.GetAttribute( "path" );

			if( tmpValue == null )
			{
				SettingsManager.ThrowReaderError( reader, "E_SettingsRequiredAttribute", null, "path", "Source" );
			}

			// Surrounding whitespace in the path attribute is dropped.
			_path = tmpValue.Trim();

			tmpValue = reader.GetAttribute( "isolation" );

			if( tmpValue == null )
			{
				SettingsManager.ThrowReaderError( reader, "E_SettingsRequiredAttribute", null, "isolation", "Source" );
			}

			// Isolation is matched by enum name, ignoring case; Enum.Parse throws if the value
			// names no member, and it also accepts numeric text.
			_isolation = (SettingIsolation)Enum.Parse( typeof( SettingIsolation ), tmpValue, true );

			// Each optional flag is reset to false when absent, so reading into a reused instance
			// does not carry over earlier values.
			tmpValue = reader.GetAttribute( "mustExist" );

			if( tmpValue != null )
			{
				_mustExist = XmlConvert.ToBoolean( tmpValue );
			}
			else
			{
				_mustExist = false;
			}

			tmpValue = reader.GetAttribute( "monitor" );

			if( tmpValue != null )
			{
				_monitorChanges = XmlConvert.ToBoolean( tmpValue );
			}
			else
			{
				_monitorChanges = false;
			}

			tmpValue = reader.GetAttribute( "readOnly" );

			if( tmpValue != null )
			{
				_isReadOnly = XmlConvert.ToBoolean( tmpValue );
			}
			else
			{
				_isReadOnly = false;
			}

			// Both branches move the reader past the whole Source element; Skip also discards any
			// child content of a non-empty element.
			if( reader.IsEmptyElement )
			{
				reader.ReadElementString( "Source" );
			}
			else
			{
				reader.Skip();
			}
		}
	}
}
