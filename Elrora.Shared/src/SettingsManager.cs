using System;
using System.IO;
using System.Xml;
using System.Data;
using System.Text;
using System.Reflection;
using System.Threading;
using Microsoft.Win32;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Principal;
using System.Runtime.InteropServices;
using System.Collections.Specialized;
using System.ComponentModel.Design;
using System.Web;
using Elrora.Shared;

namespace Elrora.Shared
{
	/// <summary>
	/// This class is the factory and cache manager of setting values. Instead of retrieving
	/// the settings each time they are required, a cache class contains them.
	/// </summary>
	public class SettingsManager
	{
		/// <summary>
		/// Cache of retrieved settings, grouped by setting name.
		/// </summary>
		public class RetrievedSettingCollection : NameObjectCollectionBase
		{
            public RetrievedSettingCollection()
            {
            }
			public RetrievedSetting this[int index]
			{
				get
				{
					// Each name maps to a list of cached values; the indexers return only the
					// first entry of that list.
					ArrayList values = BaseGet(index) as ArrayList;
					if (values == null) return null;
					return values[0] as RetrievedSetting;
				}
			}
			public RetrievedSetting this[string name]
			{
				get
				{
					if (name == null) throw new ArgumentNullException("name");

					ArrayList values = BaseGet(name) as ArrayList;
					if (values == null) return null;
					return values[0] as RetrievedSetting;
				}
				set
				{
					if (name == null) throw new ArgumentNullException("name");
					if (value == null) throw new ArgumentNullException("value");

					// Setting by name replaces every cached value for that name with the single
					// given value.
					ArrayList values = BaseGet(name) as ArrayList;
                    if (values == null)
                    {
                        values = new ArrayList();
                        BaseSet(name, values);
                    }
                    else
                    {
                        values.Clear();
                    }

					values.Add(value);
				}
			}
			public void Add(RetrievedSetting setting)
			{
				if (setting == null) throw new ArgumentNullException("setting");

				ArrayList values = BaseGet(setting.Name) as ArrayList;
				if (values == null)
				{					
					values = new ArrayList();
					BaseSet(setting.Name, values);
				}

				// Adding the same instance twice keeps one entry; different instances with the
				// same name and key can coexist.
				if (!values.Contains(setting))
					values.Add(setting);
			}
			/// <summary>
			/// Removing something that was never added is silently ignored.
			/// </summary>
			public void Remove(RetrievedSetting setting)
			{
				if (setting == null) return;

				ArrayList values = BaseGet(setting.Name) as ArrayList;
				if (values == null) return;

				values.Remove(setting);
			}
			public bool Contains(RetrievedSetting setting)
			{
				if (setting == null) return false;

				ArrayList values = BaseGet(setting.Name) as ArrayList;
				if (values == null) return false;

				return values.Contains(setting);
			}
			/// <summary>
			/// Drops the cached values, under the key, of the named element and the settings within it.
			/// </summary>
			public void RemoveWithin(string name, string key)
			{
				foreach (string n in BaseGetAllKeys())
					if (string.Equals(n, name, StringComparison.OrdinalIgnoreCase) || n.StartsWith(name + "\\", StringComparison.OrdinalIgnoreCase))
						foreach (RetrievedSetting setting in GetValues(n, key) ?? new RetrievedSetting[0])
							Remove(setting);
			}
			public RetrievedSetting[] GetValues(string name, string key)
			{
				if (name == null) throw new ArgumentNullException("name");
				
				ArrayList values = BaseGet(name) as ArrayList;
				if (values == null || values.Count == 0) return null;

				for (int i = 0; i < values.Count; i++)
				{
					// Entries whose key differs are removed from the cached list itself, not only
					// from the returned copy; only entries with the exact key survive.
					if (((RetrievedSetting)values[i]).Key != key)
					{
						values.RemoveAt(i);
						i--;
					}
				}

				// Null means there is no cached value for this name and key, whether the name was
				// never cached or every entry had another key.
				if (values.Count == 0) return null;

				RetrievedSetting[] retValues = new RetrievedSetting[values.Count];
				values.CopyTo(retValues, 0);

				return retValues;
			}
		}

		/// <summary>
		/// Occurs when a setting source is added or removed. Any cached values should
		/// be refetched because the default settings may have changed.
		/// </summary>
		public event EventHandler SourceChanged;
		/// <summary>
		/// Raised when SourceChanged event is raised.
		/// </summary>
		/// <param name="e"></param>
		protected internal virtual void OnSourceChanged(EventArgs e)
		{
			if (SourceChanged != null)
				SourceChanged(this, e);
		}

		/// <summary>
		/// Returns the isolation order to use by default, depending on whether the current user
		/// is an administrator.
		/// </summary>
		public static SettingIsolation[] IsolationDefault
		{
			get
			{
				try
				{
					WindowsIdentity identity = WindowsIdentity.GetCurrent();
					WindowsPrincipal principal = new WindowsPrincipal(identity);
					// Administrators read the application-wide levels before their own user
					// settings; everyone else reads user settings first.
					if (principal.IsInRole(WindowsBuiltInRole.Administrator))
						return IsolationApplicationFirst;
					return IsolationUserFirst;
				}
				catch
				{
					return IsolationUserFirst;
				}
			}
		}

		/// <summary>
		/// Indicates whether the IIS logic should be used.
		/// </summary>
		public static bool ShouldUseWebLogic
		{
			get
			{
                // The result is kept per thread. 0 means not yet determined, 1 means web, and -1
                // means not web. It stays 0 while HttpContext is missing, so a later call on the
                // same thread checks again.
                if (_threadIsWeb == 0)
                {
                    // Check if we are in a service request (we handle IIS only, presumably)
                    if (!IsServiceRequest)
                        _threadIsWeb = -1;
                    // but then check if IIS is there or not
                    else if (HttpContext.Current != null)
                        _threadIsWeb = 1;
                }
				return (_threadIsWeb == 1);
			}
		}
		/// <summary>
		/// Indicates whether the current request comes from an UI or from IIS (or some other service).
		/// </summary>
		public static bool IsServiceRequest
		{
			get
			{
				return !Environment.UserInteractive;
			}
		}
		/// <summary>
		/// Indicates whether it is known at this point that the setting source should be in IIS.
		/// </summary>
		public static bool IsWebRequest
		{
			get
			{
				// Remembering -1 here spares ShouldUseWebLogic from checking again on this thread.
				if (!SettingsManager.IsServiceRequest)
				{
					// we must have a UI, so IIS cannot be the context for this
					_threadIsWeb = -1;
					return false;
				}
                else if (!IisIsAvailable)
                    return false;
				else if (ShouldUseWebLogic)
					return true;
				else
					return false;
			}
		}
		/// <summary>
		/// Indicates whether any IIS is installed on the computer.
		/// </summary>
		public static bool IisIsAvailable
		{
			get
			{
				if (_iisIsAvailable == -1)
					InitLib();

				return (_iisIsAvailable == 1);
			}
		}
		/// <summary>
		/// Initializes the IIS library and checks if it is available.
		/// </summary>
		internal static void InitLib()
		{
			string path;
			IntPtr hLib;

			// The availability check runs under the type lock and sets the flag to 0 first, so
			// concurrent readers see "unavailable" rather than "unknown" while it runs.
			lock (typeof(SettingsManager))
			{
                _iisIsAvailable = 0;
                try
                {
                    try
                    {
                        // An active HTTP context proves ASP.NET is running, so there is no need to
                        // probe the DLL.
                        if (HttpContext.Current != null)
                        {
                            _iisIsAvailable = 1;
                            return;
                        }
                    }
                    catch { }

                    // ASP.NET counts as available only if its ISAPI DLL in the runtime folder can
                    // actually be loaded and then released.
                    path = System.Runtime.InteropServices.RuntimeEnvironment.GetRuntimeDirectory() + "aspnet_isapi.dll";
                    if (File.Exists(path))
                    {
                        // Flag 2 loads the file as a data file only, so its entry point does not
                        // run. One retry is made if the first load fails.
                        hLib = LoadLibraryExW(path, IntPtr.Zero, 2);
                        if (hLib == IntPtr.Zero)
                            hLib = LoadLibraryExW(path, IntPtr.Zero, 2);
                        if (hLib != IntPtr.Zero)
                        {
                            if (FreeLibrary(hLib) != 0)
                                _iisIsAvailable = 1;
                        }
                    }
                    else return;
                }
                catch { }
			}
		}

		/// <summary>
		/// Indicates whether the application is executed in terminal services mode or on CE.
		/// </summary>
		public static bool IsTerminalServices
		{
			get
			{
				if (_isTerminalServices == -1)
				{
					lock (typeof(SettingsManager))
					{
						// Double-checked under the type lock, so the platform test runs once per
						// process.
						if (_isTerminalServices == -1)
						{
							if ((Environment.OSVersion.Platform & PlatformID.WinCE) != 0)
							{
								// 4096 is passed to GetSystemMetrics; a nonzero result sets the
								// flag.
								_isTerminalServices = 0 == GetSystemMetrics(4096) ? 0 : 1;
							}
							else
							{
								_isTerminalServices = 0;
							}
						}
					}
				}
				return _isTerminalServices == 1;
			}
		}



		/// <summary>
		/// Gets/sets the default value of the ValidateOnLoad property for all new modules to be loaded.
		/// </summary>
		public static bool ValidateOnLoadDefault
		{
			get { return _validateOnLoadDefault; }
			set { _validateOnLoadDefault = value; }
		}

        /// <summary>
        /// Returns (and creates if not available already) the settings manager class that
        /// analyzes the calling assembly.
        /// </summary>
        public static SettingsManager Application
        {
            get
            {
                // Double-checked creation under the type lock; the shared instance manages the
                // entry assembly.
                if (_application == null)
                {
                    lock (typeof(SettingsManager))
                    {
                        if (_application == null)
                            _application = new SettingsManager((Assembly)null, _validateOnLoadDefault);
                    }
                }
                return _application;
            }
        }

        /// <summary>
        /// If true, validates all settings loaded through retrieval.
        /// </summary>
        public bool ValidateOnLoad
        {
            get { return _validateOnLoad; }
            set { _validateOnLoad = value; }
        }

        /// <summary>
        /// Gets the settings schema of the assembly, loading it on first use.
        /// </summary>
        public SettingsSchema Schema
        {
            get
            {
                if (_schema == null)
                {
                    // The schema loads once under the type lock. An instance whose _schema was set
                    // directly, as CreateDefaultSchema does, never reads the assembly's schema.
                    lock (typeof(SettingsManager))
                    {
                        if (_schema == null) _schema = GetApplicationSchema(_assembly);
                    }
                }
                return _schema;
            }
        }

		/// <summary>
		/// Gets the assembly whose settings are managed.
		/// </summary>
		public Assembly Assembly
		{
			get
			{
				return this._assembly;
			}
		}
		/// <summary>
		/// Specifies the base path of the application (defaults to the application's folder).
		/// 
		/// If set, this value will be used instead of the executable's path.
		/// </summary>
		public string RootFolder
		{
			get
			{
				// A null RootFolder falls back to the app domain base folder, which for web
				// applications is the site root, not the bin folder.
				if (_rootFolder != null) return _rootFolder;
				return AppDomain.CurrentDomain.BaseDirectory;
			}
			set
			{
				_rootFolder = value;
			}
		}

		/// <summary>
		/// Returns the available collections at a given moment. This collection is
		/// refreshed every time a new schema of settings is loaded.
		/// </summary>
		public SettingsCollection Sources
		{
			get
			{
				return this._sources;
			}
		}

		/// <summary>
		/// Keeps loaded values in memory for future GetValue requests.
		/// </summary>
		private RetrievedSettingCollection _cache = new RetrievedSettingCollection();

		/// <summary>
		/// Loads setting sources if it is not done yet.
		/// </summary>
		private void LoadSettingSources()
		{
			// Sources are created only once, while the collection is empty. Sources added by hand
			// or by Merge before this point stop the schema's sources from loading.
			// The lock makes threads that ask at once wait for the one loading.
			lock (this)
			{
				if (this._sources.Count > 0) return;

				foreach (SettingsSchemaSource source in Schema.Sources)
				{
					SettingsBase settingSource = Activator.CreateInstance(source.Type) as SettingsBase;
					// Placeholders in source paths are expanded once, when the source is created;
					// later changes to RootFolder or the current user do not affect sources already
					// created.
					settingSource.Source = ReplaceVariables(source.Path);
					settingSource.Isolation = source.Isolation;
					settingSource.MustExist = source.MustExist;
					settingSource.MonitorChanges = source.MonitorChanges;
					settingSource.IsReadOnly = source.IsReadOnly;

					this._sources.Add(settingSource);
				}
			}
		}

		/// <summary>
		/// Gets the value of a setting searching in the given isolation levels. It always
		/// picks the value of the first level encountered with a matching name and key.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="key"></param>
		/// <param name="isolations"></param>
		/// <returns></returns>
		public object GetSetting(string name, string key, params SettingIsolation[] isolations)
		{
			if (name == null) throw new ArgumentNullException("name");

			// Passing no levels, or only All, selects the default order for the current user's
			// role.
			if (isolations == null || isolations.Length == 0 || (isolations.Length == 1 && isolations[0] == SettingIsolation.All))
				isolations = IsolationDefault;

			foreach (SettingIsolation iso in isolations)
			{
				// None cannot match any source or cached value, so it is rejected rather than
				// searched.
				if (iso == SettingIsolation.None) throw new ArgumentException("", "isolations");
			}

			// The cache is read before the sources are loaded; sources are created only on first
			// use. The cache is read and changed under the same lock as GetRetrievedSetting.
			RetrievedSetting[] cached;
			lock (this)
				cached = this._cache.GetValues(name, key);

			LoadSettingSources();

			SettingsSchemaObject schemaObj = null;
			RetrievedSetting retrieved = GetRetrievedSetting(name, key, isolations, cached, ref schemaObj);
            string retObjAsStr;

			if (retrieved != null)
            {
                retObjAsStr = retrieved.Value as string;
                if (retObjAsStr != null)
                {
                    retObjAsStr = ReplaceVariables(retObjAsStr);
                    // File-path settings are resolved against RootFolder after placeholders are
                    // expanded. Path.Combine keeps a value that is already rooted, so
                    // "[ProgramFiles]\x" stays absolute while "data\x" becomes
                    // "<RootFolder>\data\x".
                    if (schemaObj.IsFilePath)
                        retObjAsStr = Path.Combine(this.RootFolder, retObjAsStr);
                    return retObjAsStr;
                }
				return retrieved.Value;
            }
			else if (schemaObj.DefaultValue != null)
			{
                string defaultObjAsStr = schemaObj.DefaultValue as string;
                if (defaultObjAsStr != null
                    && defaultObjAsStr.StartsWith("setting::") 
                    && schemaObj.AllowRedirect)
                {
                    // A default of the form "setting::Other" forwards to another setting instead
                    // of being used as a value; the 9 skipped characters are the prefix.
                    return GetSetting(defaultObjAsStr.Substring(9), key, isolations);
                }
                else
                {    
				    // A schema default is cached at the BuiltIn level, so later lookups that
				    // include BuiltIn find it without going back to the schema.
				    retrieved = new RetrievedSetting(schemaObj, key, schemaObj.DefaultValue, null);
					retrieved.Isolation = SettingIsolation.BuiltIn;
					lock (this)
						this._cache.Add(retrieved);

                    defaultObjAsStr = schemaObj.DefaultValue as string;
                    if (defaultObjAsStr != null)
                    {
                        defaultObjAsStr = ReplaceVariables(defaultObjAsStr);
                        if (schemaObj.IsFilePath)
                            defaultObjAsStr = Path.Combine(this.RootFolder, defaultObjAsStr);
                        return defaultObjAsStr;
                    }
				    
                    return schemaObj.DefaultValue;
                }
			}
            else if (schemaObj.IsRequired)
            {
                throw new SettingsException("E_SettingsMissingRequiredSetting", null, name);
            }
            else if (schemaObj.ValueType != null && schemaObj.ValueType.IsValueType)
            {
                // With no value and no default, value types get a zero: the first enum member
                // (which is not necessarily the member equal to 0), or 0 for primitives.
                if (schemaObj.ValueType.IsEnum)
                {
                    return Enum.GetValues(schemaObj.ValueType).GetValue(0);
                }
                else if (schemaObj.ValueType.IsPrimitive)
                {
                    // This is a boxed Int32 whatever the primitive type, so callers must convert
                    // it rather than unbox it directly as, for example, a long or a double.
                    return 0;
                }
                else
                {
                    // Other structs get the first public static field named Empty, Zero or
                    // MinValue, tried in that order; if the type has none of them, null is
                    // returned.
                    foreach (string name1 in SettingsManager._zeros)
                    {
                        FieldInfo field = schemaObj.ValueType.GetField(name1, BindingFlags.Static|BindingFlags.GetField|BindingFlags.Public);
                        if (field != null)
                        {
                            return field.GetValue(null);
                        }
                    }
                    return null;
                }
            }
            else
            {
                return null;
            }
		}
		/// <summary>
		/// Retrieves (or refreshes in cache) a setting.
		/// </summary>
		private RetrievedSetting GetRetrievedSetting(string name, string key, SettingIsolation[] isolations, RetrievedSetting[] cached, ref SettingsSchemaObject obj)
		{
            if (obj == null)
            {
			    obj = Schema.FindSchemaObject(name);
            }

			if (obj == null)
				throw new SettingsException("E_SettingsUnknownSetting", null, name);

			// An empty key counts the same as a null key when checking elements that require one.
			if (key == null || key.Length == 0)
			{
				if (obj is SettingsSchemaElement && ((SettingsSchemaElement)obj).RequiresKey)
					throw new SettingsException("E_SettingsKeyRequired", null, obj.Path);
			}

			// The lock covers reading and replacing cache entries, so two threads cannot swap the
			// same cached value at once.
			lock (this)
			{
				foreach (SettingIsolation iso in isolations)
				{
					RetrievedSetting retrieved = null;

					if (cached != null)
					{
						foreach (RetrievedSetting cachedSetting in cached)
						{
							// A cached value is used only if its isolation overlaps the level
							// being searched now, so a cached user value cannot satisfy an
							// application-first search at the application level.
							if ((cachedSetting.Isolation & iso) == 0) continue;
							if (cachedSetting.Key != key) continue;

							// Sources that monitor changes are asked whether the cached value
							// still holds. A different instance means the value changed; null
							// means it disappeared, and the search moves on to the next cached
							// entry and then to the sources.
							if (cachedSetting.Settings != null && cachedSetting.Settings.MonitorChanges)
							{
								RetrievedSetting check = cachedSetting.Settings.RecheckSetting(cachedSetting);
								if (!object.ReferenceEquals(check, cachedSetting))
								{
									// the cached setting is not valid anymore
									this._cache.Remove(cachedSetting);
									// Listeners are told to refetch, because the value they may
									// hold no longer matches the source.
									this.OnSourceChanged(EventArgs.Empty);

									if (check == null) continue;

									this._cache.Add(check);
									retrieved = check;
									break;
								}
							}

							retrieved = cachedSetting;
							break;
						}
					}

					if (retrieved == null)
					{
						foreach (SettingsBase source in this._sources)
						{
							if ((source.Isolation & iso) == 0) continue;

							try
							{
								RetrievedSetting setting = source.GetSetting(obj, key);
								if (setting != null)
								{
									// A value found in a source whose level the schema does not
									// allow is an error, not a skip, so a misplaced setting is
									// reported rather than silently shadowed.
									if ((obj.AllowedIsolation & source.Isolation) == 0)
										throw new SettingsException("E_SettingsNotAllowedAtThisLevel", null, name, source.Source);

									this._cache.Add(setting);
									retrieved = setting;
									break;
								}
							}
							catch (SecurityException)
							{
								// ignore source that throw exceptions for lack of permissions, but
								// other exceptions may break the settings logic cleaner
							}
						}
					}

					if (retrieved != null)
					{
						string retStr = retrieved.Value as string;
						// A string value of the form "setting::Other" forwards the lookup to the
						// setting named after the 9-character prefix, with the same key and
						// isolation order. The redirected lookup carries its own cached values and
						// schema object, since obj is reset before the recursive call.
						if (retStr != null && obj.AllowRedirect && retStr.StartsWith("setting::"))
						{
                            string target = retStr.Substring(9);
                            obj = null;
                            // obj must be null here so the recursive call looks up the target's
                            // schema object rather than reusing the current one.
                            return GetRetrievedSetting(target, key, isolations, this._cache.GetValues(target, key), ref obj);
						}

                        return retrieved;
					}
				}
			}

			return null;
		}
		/// <summary>
		/// Has no public documentation.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public int GetBooleanAsInt(string name, string key, params SettingIsolation[] isolations)
		{
			object retValue = GetSetting(name, key, isolations);
			// Null and any value that is neither a bool nor a string yield 0. Strings follow XML
			// boolean rules, so "true" and "1" give 1, and other text throws.
			if (retValue == null) return 0;
			else if (retValue is bool)
				return ((bool)retValue) ? 1 : 0;
			else if (retValue is string)
				return System.Xml.XmlConvert.ToBoolean((string)retValue) ? 1 : 0;
			return 0;
		}

		/// <summary>
		/// Retrieves the source path of the given settings type.
		/// </summary>
		public string GetSourcePath(Type type, params SettingIsolation[] isolations)
		{
			if (type == null) throw new ArgumentNullException("type");

			if (isolations == null || isolations.Length == 0 || (isolations.Length == 1 && isolations[0] == SettingIsolation.All))
				isolations = IsolationDefault;

			foreach (SettingIsolation iso in isolations)
			{
				if (iso == SettingIsolation.None) throw new ArgumentException("", "isolations");
			}

			foreach (SettingIsolation isolation in isolations)
			{
				foreach (SettingsSchemaSource source in this.Schema.Sources)
				{
					if ((source.Isolation & isolation) != 0)
					{
						if (source.Type == type)
							return ReplaceVariables(source.Path);
					}
				}
			}

			return null;
		}
		/// <summary>
		/// Gets the list of all keys of a given settings group in the specified isolation levels.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="isolations"></param>
		public string[] GetKeys(string name, params SettingIsolation[] isolations)
		{
			if (name == null) throw new ArgumentNullException("name");

			if (isolations == null || isolations.Length == 0 || (isolations.Length == 1 && isolations[0] == SettingIsolation.All))
				isolations = IsolationDefault;

			foreach (SettingIsolation iso in isolations)
			{
				if (iso == SettingIsolation.None) throw new ArgumentException("", "isolations");
			}

			SettingsSchemaObject obj = this.Schema.FindSchemaObject(name);
            if (obj == null)
                throw new SettingsException("E_SettingsUnknownSetting", null, name);

            string[] retKeys;
            ArrayList keys = new ArrayList();

            this.LoadSettingSources();

            foreach (SettingIsolation isolation in isolations)
            {
                if ((obj.AllowedIsolation & isolation) != 0)
                {
                    foreach (SettingsBase source in this._sources)
                    {
                        if ((source.Isolation & isolation) != 0)
                        {
                            retKeys = source.GetKeys(obj);
                            if (retKeys != null)
                            {
                                if ((obj.AllowedIsolation & source.Isolation) == 0)
                                    throw new SettingsException("E_SettingsNotAllowedAtThisLevel", null, name, source.Source);

                                keys.AddRange(retKeys);
                            }
                        }
                    }
                }
            }

            if (keys.Count > 0)
                return (string[])keys.ToArray(typeof(string));
            else if (obj.IsRequired)
                throw new SettingsException("E_SettingsMissingRequiredSetting", null, name);
            else
                return null;
		}
		/// <summary>
		/// Sets the value of a setting in the specified isolation levels. It sets it in the first one available,
		/// with or without exception, based on the throwOnError parameter.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="key"></param>
		/// <param name="value"></param>
		/// <param name="throwOnError"></param>
		/// <param name="isolations"></param>
		/// <returns></returns>
		public bool SetSetting(string name, string key, object value, bool throwOnError, params SettingIsolation[] isolations)
		{
			if (name == null) throw new ArgumentNullException("name");

			if (isolations == null || isolations.Length == 0 || (isolations.Length == 1 && isolations[0] == SettingIsolation.All))
				isolations = IsolationDefault;

			foreach (SettingIsolation iso in isolations)
			{
				if (iso == SettingIsolation.None) throw new ArgumentException("", "isolations");
			}

			// A null value removes the entry, and the values cached within it go with it.
			if (value == null)
				this._cache.RemoveWithin(name, key);
			RetrievedSetting[] cached = this._cache.GetValues(name, key);
			SettingIsolation firstIsolation = isolations[0];

			SettingsSchemaObject obj;
			SettingsSchemaElement elem;

			foreach (SettingIsolation isolation in isolations)
			{
				RetrievedSetting retrieved = null;

				if (cached != null)
				{
					// Only a cached value whose source can be written is reused as the save
					// target.
					foreach (RetrievedSetting existing in cached)
					{
						// Schema defaults are cached without a source; they cannot be written back.
						if ((existing.Isolation & isolation) != 0 && existing.Settings != null && !existing.Settings.IsReadOnly)
						{
							retrieved = existing;
							break;
						}
					}
				}

				obj = this.Schema.FindSchemaObject(name);
				if (obj == null)
					throw new SettingsException("E_SettingsUnknownSetting", null, name);

				// After the loop, the error below reports the schema's allowed levels rather than
				// the first requested level.
				firstIsolation = obj.AllowedIsolation;

				elem = obj as SettingsSchemaElement;

				// Only elements that carry a value type, or that need a key, can take a value.
				if (obj.ValueType == null
					&& (elem == null
						|| !elem.RequiresKey))
					throw new SettingsException("E_SettingsElementDoesNotAcceptValue", null, obj.Path);

				if (key == null || key.Length == 0)
				{
					if (elem != null && elem.RequiresKey)
						throw new SettingsException("E_SettingsKeyRequired", null, obj.Path);
				}

				this.LoadSettingSources();

				// Without a writable cached value, the first writable and allowed source at this
				// level that already holds the setting becomes the target.
				if (retrieved == null || retrieved.Settings.IsReadOnly)
				{
					foreach (SettingsBase source in this._sources)
					{
						if ((source.Isolation & isolation) == 0) continue;
						if ((obj.AllowedIsolation & source.Isolation) == 0) continue;
						if (source.IsReadOnly) continue;

						try
						{
							RetrievedSetting setting = source.GetSetting(obj, key);
							if (setting != null)
							{
								this._cache.Add(setting);
								retrieved = setting;
								break;
							}
						}
						catch (SecurityException)
						{
							// sometimes settings are not available at run-time; ignore and
							// search elsewhere
							continue;
						}
					}
				}

				try
				{
					if (retrieved != null)
					{
						try
						{
							// The first successful save ends the search; a permission failure
							// falls through to saving the value anew in the other sources at this
							// level.
							return retrieved.Settings.SaveSetting(obj, key, retrieved, value, throwOnError);
						}
						catch (SecurityException)
						{
							// try to save on next, even if access was denied on this one
						}
					}

					foreach (SettingsBase source in this._sources)
					{
						if ((source.Isolation & isolation) == 0) continue;
						if (source.IsReadOnly) continue;
						if ((obj.AllowedIsolation & source.Isolation) == 0) continue;

						try
						{
							// Any source that is writable and allowed at this level gets the new
							// value; a null retrieved setting tells the source that no stored
							// value exists yet.
							return source.SaveSetting(obj, key, null, value, throwOnError);
						}
						catch (SecurityException)
						{
							// try to save to settings that are not read-only, otherwise move on

							continue;
						}
					}
				}
				catch (SettingsException)
				{
					// With throwOnError false, settings errors and unexpected errors alike just
					// return false, without trying later levels.
					if (throwOnError) throw;
					return false;
				}
				catch (Exception ex)
				{
					if (throwOnError) throw new SettingsException("E_SettingsUnexpectedError", ex);
					return false;
				}
			}

			// Reaching here means no level had a source that could be written and that accepted
			// the value.
			if (throwOnError)
				throw new SettingsException("E_SettingsNoAvailableIsolation", null, firstIsolation);

			return false;
		}
		/// <summary>
		/// Has no public documentation.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public int SetBooleanAsInt(string name, string key, bool value, bool throwOnError, bool persist, params SettingIsolation[] isolations)
		{		
			// workaround for settings default persistency
			if (persist)
				SetSetting(name, key, value, throwOnError, isolations);

			return value ? 1 : 0;
		}
		/// <summary>
		/// Parses against a XmlTextReader the current tag and throws a message that includes
		/// the line and position of the reader.
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="errorId">ErrorManager-1 ID</param>
		/// <param name="innerException"></param>
		/// <param name="args"></param>
		public static void ThrowReaderError(XmlReader reader, string errorId, Exception innerException, params object[] args)
		{
			XmlTextReader xReader = reader as XmlTextReader;

			// Line and position are always appended as the last two format arguments, after the
			// caller's own, so message templates must use the two indices that follow them. With
			// two caller arguments, these are {2} and {3}.
			object[] passedArgs = new object[args == null ? 2 : args.Length + 2];

			if (args != null)
				for (int i = 0; i < args.Length; i++)
					passedArgs[i] = args[i];

			if (xReader != null)
			{
				passedArgs[passedArgs.Length - 2] = xReader.LineNumber;
				passedArgs[passedArgs.Length - 1] = xReader.LinePosition;
			}
			else
			{
				// Readers other than XmlTextReader carry no position, so "?" fills both slots.
				passedArgs[passedArgs.Length - 2] = "?";
				passedArgs[passedArgs.Length - 1] = "?";
			}

			throw new SettingsException(errorId, innerException, passedArgs);
		}

		/// <summary>
		/// Retrieves the schema that defines the behavior of settings in a given assembly. If none specified,
		/// does its best to pick the default values.
		/// </summary>
		/// <param name="assembly"></param>
		/// <returns></returns>
		public SettingsSchema GetApplicationSchema(Assembly assembly)
		{
			if (assembly == null) assembly = Assembly.GetEntryAssembly();

			SettingsSchema schema = new SettingsSchema(this);

			if (assembly == null)
				return schema;

			string[] names = assembly.GetManifestResourceNames();
			const string schemaFileName = "Settings.schema";

			// A resource is the schema if its name ends with "Settings.schema", compared without
			// regard to case, so namespace prefixes such as "App.Settings.schema" also match.
			foreach (string name in names)
			{
				if (name.Length >= schemaFileName.Length 
                    && string.Compare(name, name.Length - schemaFileName.Length, schemaFileName, 0, schemaFileName.Length, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
				{
					try
					{
						using (Stream stream = assembly.GetManifestResourceStream(name))
						{
							using (XmlTextReader reader = new XmlTextReader(stream))
							{
								schema.ReadFromXml(reader);
							}
						}

						return schema;
					}
					catch (SettingsException)
					{
						// our fault
						throw;
					}
					catch (Exception)
					{
						// maybe it's not the right resource file
					}
				}
			}

			// Without an embedded schema, a "Settings.schema" file beside the assembly is tried.
			// CodeBase is used so this also works for assemblies loaded from a URL.
			UriBuilder uri = new UriBuilder(assembly.CodeBase);
			uri.Path = Path.Combine(Path.GetDirectoryName(uri.Path), schemaFileName);

			// For local files, "%20" is turned back into spaces before the existence check,
			// because the URI path keeps spaces escaped.
			if (string.Compare(uri.Scheme, Uri.UriSchemeFile, true, System.Globalization.CultureInfo.InvariantCulture) == 0
				&& !File.Exists(uri.Path.Replace("%20", " ")))
				return schema; // skip trying to open it and failing

			try
			{
				using (XmlTextReader reader = new XmlTextReader(uri.ToString()))
				{
					reader.MoveToContent();
					schema.ReadFromXml(reader);
				}

				return schema;
			}
			catch (SettingsException)
			{
				// our fault
				throw;
			}
			catch (Exception)
			{
				// ignore more critical errors for the schema file; the default will be used
			}

			return schema;
		}
		/// <summary>
		/// Creates a schema that analyzes the config, registry and install folder for settings.
		/// </summary>
		public static SettingsSchema CreateDefaultSchema(Assembly assembly)
		{
			if (assembly == null) assembly = Assembly.GetEntryAssembly();

			// A separate manager owns the schema, so the placeholders in these paths expand
			// against the given assembly.
			SettingsManager smLocal = new SettingsManager(assembly, false);
			smLocal._schema = new SettingsSchema(smLocal);

			SettingsSchema schLocal = smLocal._schema;

			// local config file
			schLocal.Sources.Add(typeof(AppConfigSettings), ".config", SettingIsolation.Config);

			// common settings
			if (assembly != null)
			{
				// The file name is the assembly's short name plus ".settings".
				string settingFile = assembly.GetName().Name + ".settings";

                schLocal.Sources.Add(typeof(XmlSettings), @"[ApplicationFolder]\[Company]\" + settingFile, SettingIsolation.Application);
				schLocal.Sources.Add(typeof(XmlSettings), @"[CommonApplicationData]\[Company]\[Product]\[Version]\" + settingFile, SettingIsolation.AllUsers);
				schLocal.Sources.Add(typeof(XmlSettings), @"[LocalApplicationData]\[Company]\[Product]\[Version]\" + settingFile, SettingIsolation.User);
			}

			// registry user settings
			schLocal.Sources.Add(typeof(RegistrySettings), @"HKCU\Software\[Company]\[Product]\[Version]", SettingIsolation.User);
			schLocal.Sources.Add(typeof(RegistrySettings), @"HKLM\Software\[Company]\[Product]\[Version]", SettingIsolation.Application);

			// Because _schema is already set, this returns the schema built here instead of
			// loading one from the assembly.
			return smLocal.Schema;
		}

		/// <summary>
		/// Merges the settings of another assembly.
		/// </summary>
		public void Merge(Assembly assembly)
		{
			// merge setting sources
			SettingsManager other = new SettingsManager(assembly, this.ValidateOnLoad);

			other.LoadSettingSources();
			this.LoadSettingSources();

			foreach (SettingsBase otherSource in other.Sources)
			{
				SettingsBase thisSource = null;

				foreach (SettingsBase existingSource in this.Sources)
				{
					// Sources count as the same only if they have the same concrete type and the
					// same expanded path, so sources shared by both assemblies are not added
					// twice.
					if (object.ReferenceEquals(otherSource.GetType(), existingSource.GetType())
						&& otherSource.Source == existingSource.Source)
					{
						thisSource = existingSource;
						break;
					}
				}

				if (thisSource == null)
					this._sources.Add(otherSource);
			}

			// merge schema elements
			foreach (SettingsSchemaElement element in other.Schema.Elements)
			{
				// Merged elements are re-pointed to this schema, so lookups through them resolve
				// against this manager.
				this.Schema.Elements.Add(element);
				FixSchemaReferences(element);
			}
		}

		/// <summary>
		/// Points the element, its children and its values to this manager's schema.
		/// </summary>
		private void FixSchemaReferences(SettingsSchemaElement element)
		{
			element._schema = this._schema;

			foreach (SettingsSchemaElement child in element.Children)
				FixSchemaReferences(child);

			foreach (SettingsSchemaValue value in element.Values)
				value._schema = this._schema;
		}

		/// <summary>
		/// Replaces the variables with their evaluated values in the given string.
		/// </summary>
		public string ReplaceVariables(string source)
		{
			StringBuilder sb = new StringBuilder(source);

            AssemblyCompanyAttribute company = null;
            AssemblyProductAttribute product = null;

			// replace variables like [x] with a value, or remove the variables if none is found
			string strUpper = sb.ToString();
			int index = 0, endIndex;
			int length;

			// The loop walks the live text: each replaced marker is cut out and its value inserted
			// at the same index, then the scan resumes just past the inserted text, so a value
			// that itself contains brackets is not expanded again. For "[Company]\x.settings" with
			// company "Acme", the result is "Acme\x.settings" and the scan resumes at index 4.
			string replacement;
			string variableName;
			index = strUpper.IndexOf('[');

			while (index > -1)
			{
				endIndex = strUpper.IndexOf(']', index);

				// A "[" with no closing "]" after it ends the scan; that text and everything
				// following it stays as it is.
				if (endIndex > -1)
				{
					variableName = strUpper.Substring(index + 1, endIndex - index - 1);

					replacement = null;

					// Names are matched case-sensitively; any name not listed here falls through
					// to an environment variable of the same name.
					switch (variableName)
					{
						case "Company":
                            if (this._assembly != null)
                            {
								// Each attribute is looked up at most once per call, however many
								// times the marker appears in the string.
								if (company == null)
                                    company = Attribute.GetCustomAttribute(this._assembly, typeof(AssemblyCompanyAttribute), false) as AssemblyCompanyAttribute;
								// An assembly without the attribute leaves the marker as written.
								if (company != null)
									replacement = company.Company;
							}
							break;
						case "Product":
                            if (this._assembly != null)
                            {
								if (product == null)
                                    product = Attribute.GetCustomAttribute(this._assembly, typeof(AssemblyProductAttribute), false) as AssemblyProductAttribute;
								if (product != null)
									replacement = product.Product;
							}
							break;
						case "Version":
							if (this._assembly != null)
								replacement = TypeHelper.GetAssemblyVersion(this._assembly).ToString("M.m");
							break;
						case "VersionMajor":
							if (this._assembly != null)
								replacement = TypeHelper.GetAssemblyVersion(this._assembly).Major.ToString();
							break;
						case "VersionFull":
							if (this._assembly != null)
								replacement = TypeHelper.GetAssemblyVersion(this._assembly).ToString("f");
							break;
						case "Assembly":
							if (this._assembly != null)
								replacement = this._assembly.GetName().Name;
							break;
						case "User":
                            // The thread principal is preferred, so that web requests expand to
                            // the request's identity; the process's Windows identity is used only
                            // when the principal has no name.
                            if (System.Threading.Thread.CurrentPrincipal != null
                                && System.Threading.Thread.CurrentPrincipal.Identity != null
                                && System.Threading.Thread.CurrentPrincipal.Identity.Name != "")
                                replacement = System.Threading.Thread.CurrentPrincipal.Identity.Name;
                            else
                            {
                                WindowsIdentity wi = WindowsIdentity.GetCurrent();
                                if (wi != null)
                                    replacement = wi.Name;
                            }
							break;
						case "ApplicationFolder":
							replacement = this.RootFolder;
							break;
						case "ApplicationData":
							replacement = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
							break;
						case "CommonApplicationData":
							replacement = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
							break;
						case "CommonProgramFiles":
							replacement = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
							break;
						case "Cookies":
							replacement = Environment.GetFolderPath(Environment.SpecialFolder.Cookies);
							break;
						case "DesktopDirectory":
						case "Desktop":
							replacement = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
							break;
						case "Favorites":
							replacement = Environment.GetFolderPath(Environment.SpecialFolder.Favorites);
							break;
						case "History":
							replacement = Environment.GetFolderPath(Environment.SpecialFolder.History);
							break;
						case "InternetCache":
							replacement = Environment.GetFolderPath(Environment.SpecialFolder.InternetCache);
							break;
						case "LocalApplicationData":
							replacement = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
							break;
						case "MyDocuments":
							replacement = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
							break;
						case "MyMusic":
							replacement = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
							break;
						case "MyPictures":
							replacement = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
							break;
						case "Personal":
							replacement = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
							break;
						case "ProgramFiles":
							replacement = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
							break;
						case "Programs":
							replacement = Environment.GetFolderPath(Environment.SpecialFolder.Programs);
							break;
						case "Recent":
							replacement = Environment.GetFolderPath(Environment.SpecialFolder.Recent);
							break;
						case "SendTo":
							replacement = Environment.GetFolderPath(Environment.SpecialFolder.SendTo);
							break;
						case "StartMenu":
							replacement = Environment.GetFolderPath(Environment.SpecialFolder.StartMenu);
							break;
						case "Startup":
							replacement = Environment.GetFolderPath(Environment.SpecialFolder.Startup);
							break;
						case "System":
							replacement = Environment.GetFolderPath(Environment.SpecialFolder.System);
							break;
						case "Templates":
							replacement = Environment.GetFolderPath(Environment.SpecialFolder.Templates);
							break;
						default:
							replacement = Environment.GetEnvironmentVariable(variableName);
							break;
					}

					// When nothing matched (an unknown name with no environment variable of that
					// name), the marker is left in the string as written and the scan continues
					// after its closing bracket.
					if (replacement != null)
					{
						length = endIndex - index + 1;

						sb.Remove(index, length);
						sb.Insert(index, replacement);

						index += replacement.Length;

						strUpper = sb.ToString();
					}
					else
					{
						// by skipping the name of the variable the [] markers might be confused
						// with real variable names
						index = endIndex + 1;
					}

					if (index >= strUpper.Length)
						break;

					// look for next match in the set variable
					index = strUpper.IndexOf('[', index);
				}
				else
					break;
			}

			// The trademark and registered signs are dropped after expansion, so company and
			// product names that carry them still yield plain folder and registry key names.
			sb.Replace("™", "");
			sb.Replace("®", "");

			return sb.ToString();
		}

		/// <summary>
		/// Updates all values with encrypted keys in all writable sources.
		/// </summary>
		/// <param name="originalKey"></param>
		/// <param name="newKey"></param>
		public void UpdateSecuredValues(string originalKey, string newKey)
		{
			lock(this)
			{
				if (originalKey == null) throw new ArgumentNullException("originalKey");
				if (newKey == null) throw new ArgumentNullException("newKey");

				LoadSettingSources();

				byte[] data;

				// Both keys arrive Base64-encoded and are compared as ASCII text, so a key with
				// non-ASCII characters does not round-trip.
				data = Convert.FromBase64String(originalKey);
				originalKey = Encoding.ASCII.GetString(data);

				data = Convert.FromBase64String(newKey);
				newKey = Encoding.ASCII.GetString(data);

				foreach (SettingsBase source in _sources)
				{
					// Read-only sources are skipped, so values held only there keep the old key.
					if (source.IsReadOnly) continue;

					UpdateElements(originalKey, newKey, source, Schema.Elements);
				}

				// The retrieved keys are cleared once every source has been rewritten, so the next
				// access reads the key again instead of using the old one.
				EraseRetrievedKeys(Schema.Elements);
			}
		}

		/// <summary>
		/// Re-saves the encrypted elements and values that use the original key with the new key.
		/// </summary>
		private void UpdateElements(string originalKey, string newKey, SettingsBase settings, SettingsSchemaElementCollection elements)
		{
			foreach (SettingsSchemaElement element in elements)
			{
				// Encrypted values are rewritten only for leaf elements; elements with children
				// are walked recursively instead. Values attached to an element are handled in
				// both cases.
				if (element.Children.Count == 0)
				{
					if (element.EncryptionType != null)
					{						
						string encKey = element.GetEncryptionKey();
						if (encKey == originalKey)
						{
							RetrievedSetting retrieved = settings.GetSetting(element, null);
							if (retrieved != null)
							{
								// The element's key is switched to the new one only for the save,
								// then restored, so the next source can still decrypt the value
								// with the original key.
								element._retrievedKey = newKey;
								settings.SaveSetting(element, null, retrieved, retrieved.Value, true);
								element._retrievedKey = originalKey;
							}
						}
					}
				}
				else
					this.UpdateElements(originalKey, newKey, settings, element.Children);

				foreach (SettingsSchemaValue value in element.Values)
				{
					if (value.EncryptionType != null)
					{
                        // Values encrypted with any other key are left as they are.
                        if (value.GetEncryptionKey() != originalKey) continue;

                        RetrievedSetting retrieved = settings.GetSetting(value, null);
                        if (retrieved != null)
                        {
                            value._retrievedKey = newKey;
                            settings.SaveSetting(value, null, retrieved, retrieved.Value, true);
                            value._retrievedKey = originalKey;
                        }
					}
				}
			}
		}

		/// <summary>
		/// Clears the retrieved encryption keys of all elements and values.
		/// </summary>
		private void EraseRetrievedKeys(SettingsSchemaElementCollection elements)
		{
			foreach (SettingsSchemaElement element in elements)
			{
				element._retrievedKey = null;
				this.EraseRetrievedKeys(element.Children);

				foreach (SettingsSchemaValue value in element.Values)
				{
					value._retrievedKey = null;
				}
			}
		}


		/// <summary>
		/// Each thread gets its own copy, and only the first thread sees the initializer; other
		/// threads start at 0.
		/// </summary>
		[ThreadStatic]
		private static int _threadIsWeb = 0;

		private static bool _validateOnLoadDefault;


		/// <summary>
		/// Static collection common to all applicable isolations for default sources (where the application has access). The order is User->All Users->Application->Config->Built-in Defaults.
		/// </summary>

		public static readonly SettingIsolation[] IsolationUserFirst = new SettingIsolation[]
			{
				SettingIsolation.ApplicationStartup,
				SettingIsolation.User|SettingIsolation.Roaming, 
				SettingIsolation.AllUsers, 
				SettingIsolation.Application,
				SettingIsolation.Config,
				SettingIsolation.BuiltIn
			};

		/// <summary>
		/// Static collection common to all applicable isolations for default sources when the current user is in the administrators group (where the application has access). The order is Application->All Users->User->Config->Built-in Defaults.
		/// </summary>

		public static readonly SettingIsolation[] IsolationApplicationFirst = new SettingIsolation[]
			{ 
                SettingIsolation.ApplicationStartup,
                SettingIsolation.Application,
				SettingIsolation.AllUsers, 
				SettingIsolation.User|SettingIsolation.Roaming,                
				SettingIsolation.Config, 
				SettingIsolation.BuiltIn
			};

		private SettingsManager()
		{
		}

		/// <summary>
		/// Loads a settings manager for the specified assembly, or the entry assembly if none specified.
		/// </summary>
		/// <param name="assembly"></param>
		public SettingsManager(Assembly assembly, bool validateOnLoad)
		{
			if (assembly == null)
				assembly = Assembly.GetEntryAssembly();

			this._assembly = assembly;
			this._validateOnLoad = validateOnLoad;

			this._sources = new SettingsCollection(this);
		}

		private static SettingsManager _application;

		private bool _validateOnLoad;
		private SettingsSchema _schema;
		private Assembly _assembly;
		private string _rootFolder;

		private SettingsCollection _sources;

		private static int _iisIsAvailable = -1;
		private static int _isTerminalServices = -1;

		// are IIS and ISAPI available in the current .NET Framework installation?
		[DllImport("kernel32", SetLastError=true, CharSet=CharSet.Unicode)]
		static extern IntPtr LoadLibraryExW([MarshalAs(UnmanagedType.LPWStr)] string filename, IntPtr hFile, uint flags);
        [DllImport("kernel32", SetLastError=true, CharSet=CharSet.Unicode)]
        static extern int FreeLibrary(IntPtr hModule);

		// are we on a terminal server?
		[DllImport("user32", CharSet=CharSet.Auto, ExactSpelling=true, SetLastError=false)]
		static extern int GetSystemMetrics(int nIndex);

		/// <summary>
		/// Candidate names for a struct's zero value, tried in this order.
		/// </summary>
		private static readonly string[] _zeros = new string[]
										 {
											 "Empty",
											 "Zero",
											 "MinValue"
										 };
        /// <summary>
        /// Returns a copy of the array with the value appended.
        /// </summary>
        /// <param name="array"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Array AddValueToArray(Array array, object value)
        {
            if (array == null)
            {
                // Null goes in as null. Otherwise the new array's element type is taken from the
                // value's runtime type.
                if (value == null) return null;

                array = Array.CreateInstance(value.GetType(), 1);
                array.SetValue(value, 0);
                return array;
            }

            // The element type is kept, so the appended value must be assignable to it, or
            // SetValue throws.
            Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length + 1);

            Array.Copy(array, newArray, array.Length);
            newArray.SetValue(value, newArray.Length - 1);

            return newArray;
        }
        /// <summary>
        /// Returns a copy of the string array with the value appended.
        /// </summary>
        /// <param name="array"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string[] AddValueToArray(string[] array, string value)
        {
            return AddValueToArray((Array)array, (object)value) as string[];
        }
        /// <summary>
        /// Returns a copy of the array without the first occurrence of the value.
        /// </summary>
        /// <param name="array"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Array RemoveValueFromArray(Array array, object value)
        {
            if (array == null || array.Length == 0) return array;

            int index = -1;
            object current;

            for (int i = 0; i < array.Length; i++)
            {
                current = array.GetValue(i);
                // Values are matched with Comparer.Default, so both must be comparable with each
                // other. Only the first match is removed, and if there is no match the same array
                // instance is returned.
                if (Comparer.Default.Compare(current, value) == 0)
                {
                    index = i;
                    break;
                }
            }

            if (index == -1) return array;

            Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length - 1);

            if (index > 0)
            {
                Array.Copy(array, newArray, index);
            }

            if (index < newArray.Length)
            {
                Array.Copy(array, index + 1, newArray, index, newArray.Length - index);
            }
            return newArray;
        }
        /// <summary>
        /// Returns a copy of the string array without the first occurrence of the value.
        /// </summary>
        /// <param name="array"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string[] RemoveValueFromArray(string[] array, string value)
        {
            return RemoveValueFromArray((Array)array, (object)value) as string[];
        }
	}
}
