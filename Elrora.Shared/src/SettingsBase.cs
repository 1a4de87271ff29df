using System;

namespace Elrora.Shared
{
	/// <summary>
	/// The base class for all settings providers.
	/// </summary>
	public abstract class SettingsBase
	{
		string _source;
		SettingIsolation _isolation;
		/// <summary>
		/// Both flags start false, so existence is not required and changes are not monitored
		/// unless a caller opts in.
		/// </summary>
		bool _mustExist = false;
		bool _monitorChanges = false;
		/// <summary>
		/// Internal, so other code in this assembly can assign it after construction; Manager
		/// exposes it read-only.
		/// </summary>
		internal SettingsManager _manager;

		//Methods
		/// <summary>
		/// Got the specific setting.
		/// </summary>
		/// <param name="setting">The desired Setting</param>
		/// <param name="key">The desired key within the Setting</param>
		/// <returns>A <see cref="RetrievedSetting"/></returns>
		public abstract RetrievedSetting GetSetting(SettingsSchemaObject setting, string key);

		/// <summary>
		/// Gets the list of available keys for the given setting.
		/// </summary>
		/// <param name="setting">The setting in question</param>
		/// <returns>The list of available keys</returns>
		public abstract string[] GetKeys(SettingsSchemaObject setting);

		/// <summary>
		/// Creates a new settings provider with the specified <see cref="SettingsManager"/> instance.
		/// </summary>
		/// <param name="manager">The <see cref="SettingsManager"/> instance to use with this provider.</param>
		public SettingsBase(SettingsManager manager)
		{
			// A null manager is accepted here; Schema and Manager then return null.
			_manager = manager;
		}

		/// <summary>
		/// Creates a new settings provider.
		/// </summary>
		public SettingsBase()
		{
		}

		//Properties
		/// <summary>
		/// The source for the setting of this type.
		/// </summary>
		public string Source
		{
			get
			{
				return _source;
			}
			set
			{
				_source = value;
			}
		}


		/// <summary>
		/// What items should be visible by default.
		/// </summary>
		public virtual SettingIsolation Isolation
		{
			get
			{
				return _isolation;
			}
			set
			{
				_isolation = value;
			}
		}
		/// <summary>
		/// Must the element exist.
		/// </summary>
		public bool MustExist
		{
			get
			{
				return _mustExist;
			}
			set
			{
				_mustExist = value;
			}
		}
		/// <summary>
		/// Should changes be monitored and notified, if possible?
		/// </summary>
		public bool MonitorChanges
		{
			get
			{
				return _monitorChanges;
			}
			set
			{
				_monitorChanges = value;
			}
		}

		/// <summary>
		/// Is this SettingsProvider is read-only mode.  This will throw an exception if you try to write to it.
		/// </summary>
		public virtual bool IsReadOnly
		{
			get { return true; }
			// The assigned value is discarded, so IsReadOnly stays true on any provider that does
			// not override both accessors.
			set { }
		}

		/// <summary>
		/// Gets the <see cref="SettingsSchema"/> for this instance,
		/// or null if not connected to a <see cref="SettingsManager"/>
		/// </summary>
		public SettingsSchema Schema
		{
			get
			{
				// The parameterless constructor leaves _manager null, so this returns null until a
				// manager is assigned. The schema is read from the manager on every call, never
				// cached here.
				if(_manager != null)
					return _manager.Schema;
				return null;
			}
		}

		/// <summary>
		/// Gets the <see cref="SettingsManager"/> instance associated with this
		/// settings provider, or null if there is none.
		/// </summary>
		public SettingsManager Manager
		{
			get
			{
				return _manager;
			}
		}

		//Methods
		/// <summary>
		/// Checks the value to see if it's still valid.  This should very fast.
		/// </summary>
		/// <param name="setting">The existing retrieved setting.</param>
		public virtual RetrievedSetting RecheckSetting(RetrievedSetting setting) { return setting; }

		/// <summary>
		/// Saves a setting <paramref name="key"/> within the given <paramref name="setting"/>.
		/// An exception can be thrown if <paramref name="throwOnError"/> is specified.
		/// </summary>
		/// <param name="setting">The setting within shich to save.</param>
		/// <param name="key">The key which to save the value within.</param>
		/// <param name="existingSetting">The value as it was when it was retrieved.</param>
		/// <param name="value">The value to save.</param>
		/// <param name="throwOnError">Should an exception be thrown instead of failing the call?</param>
		/// <returns>True if setting the value succeeded, otherwise, false.</returns>
		public virtual bool SaveSetting(SettingsSchemaObject setting, string key, RetrievedSetting existingSetting, object value, bool throwOnError)
		{
			// The base provider never saves anything. Writable providers must override this;
			// otherwise a true throwOnError raises NotSupportedException and a false one returns
			// false.
			if(throwOnError)
				throw new NotSupportedException();
			return false;
		}
	}
}
