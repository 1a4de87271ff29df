namespace Elrora.Shared
{
	/// <summary>
	/// Stores a setting object that has been retrieved from a settings source
	/// </summary>
	public class RetrievedSetting
	{
		/// <summary>
		/// Snapshot of one lookup. It holds the schema object, key, value and the provider that
		/// produced it, so it can be rechecked later.
		/// </summary>
		SettingsSchemaObject _schemaObject;
		string _key;
		object _value;
		SettingsBase _settings;
		object _tag;
		SettingIsolation _isolation;

		public RetrievedSetting() {}

		/// <summary>
		/// Constructs a new setting object.
		/// </summary>
		/// <param name="obj">The underlying SettingsSchemaObject</param>
		/// <param name="key">The unique key for retrieving this setting</param>
		/// <param name="value">The value (null, if not available)</param>
		/// <param name="settings">The settings provider which these settings were retrieved from</param>
		public RetrievedSetting(SettingsSchemaObject obj, string key, object value, SettingsBase settings)
		{
			_schemaObject = obj;
			_value = value;
			_settings = settings;
			_key = key;
		}

		/// <summary>
		/// Gets and sets the Setting object from which these settings where retrieved.
		/// </summary>
		public SettingsSchemaObject SchemaObject
		{
			get { return _schemaObject; }
			set { _schemaObject = value; }
		}

		/// <summary>
		/// Gets the name of this setting
		/// </summary>
		public string Name
		{
			get
			{
				if (_schemaObject != null)
				{
					// The name is the schema path, not the key, so all keyed instances of one
					// element share a name.
					return _schemaObject.Path;
				}
				return null;
			}
		}

		/// <summary>
		/// Gets and sets the path in this source which refers to this setting
		/// </summary>
		public string Key
		{
			get { return _key; }
			set { _key = value; }
		}

		/// <summary>
		/// Gets and sets the value of this setting.
		/// </summary>
		public object Value
		{
			get { return _value; }
			set { _value = value; }
		}

		/// <summary>
		/// Gets and sets the settings source for these settings
		/// </summary>
		public SettingsBase Settings
		{
			get { return _settings; }
			set { _settings = value; }
		}

		/// <summary>
		/// Gets and sets a user defined object data type that can be used somehow in the context of this setting
		/// (but the main settings mechanism doesn't use it for anything).
		/// </summary>
		public object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		/// <summary>
		/// Gets and sets the isolation level for this setting.  By default it's SettingIsolation.Unknown, which means that
		/// it'll use the isolation of the settings provider that it came from (Settings.Isolation).  You can override it here
		/// which enables you to have a setting value come from one isolation level and have it only be valid for another
		/// isolation level.  
		/// </summary>
		public SettingIsolation Isolation
		{
			get
			{
				// An explicit isolation wins. Otherwise the provider's isolation applies, and
				// without a provider the result is Unknown.
				if (_isolation != SettingIsolation.Unknown)
				{
					return _isolation;
				}
				if (_settings != null)
				{
					return _settings.Isolation;
				}
				return SettingIsolation.Unknown;
			}
			set { _isolation = value; }
		}
	}
}
