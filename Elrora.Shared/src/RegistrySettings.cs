using System;
using System.Collections;
using System.Globalization;
using Microsoft.Win32;

namespace Elrora.Shared
{
	/// <summary>
	/// Registry-backed settings source. Source starts with a hive abbreviation (hklm, hkcu, ...)
	/// followed by the subkey path under it, and every read or write walks from that hive down.
	/// </summary>
	public class RegistrySettings : SettingsBase
	{
		#region "ISettings"

		/// <summary>
		/// Gets and sets whether these settings are read only
		/// </summary>
		public override bool IsReadOnly
		{
			get { return false; }
			set { }
		}

		/// <summary>
		/// Returns the current setting for the specified key within this settings provider and within the given schema object
		/// </summary>
		public override RetrievedSetting GetSetting(SettingsSchemaObject setting, string key)
		{
			// Both separators are accepted, so "hkcu\App/Element/@Value" splits into five parts.
			// Fewer than two means there is no subkey under the hive to read from.
			string spath = Source + '\\' + setting.Path;
			string[] split = spath.Split('\\', '/');

			if (split.Length < 2)
			{
				throw new SettingsException("E_SettingsIncompletePath", null, spath, "Registry");
			}

			RegistryKey rootKey = GetRootKey(split[0]);
			if (rootKey == null)
			{
				throw new SettingsException("E_SettingsIncompletePath", null, spath, "Registry");
			}

			// Index 1 skips split[0], the hive name, because rootKey already stands for it. When
			// reading, a missing key yields null instead of creating anything.
			using (RegistryKey regKey = OpenOrCreateRegistryKey(rootKey, Source, 1, false))
			{
				if (regKey == null)
				{
					return null;
				}

				ArrayList list = new ArrayList();
				SettingsSchemaValue schemaValue = setting as SettingsSchemaValue;
				// A value is resolved through the element that owns it, so schemaElement names the
				// registry key that holds the data either way.
				SettingsSchemaElement schemaElement = (schemaValue == null) ? setting as SettingsSchemaElement : schemaValue.Element;

				using (RegistryKey parentKeyEx = OpenOrCreateRegistryKey(regKey, schemaElement, key, false))
				{
					if (parentKeyEx == null)
					{
						return null;
					}

					// since there can be more than one value, we'll put these in an array, so we always return arrays for
					// multiple settings, but a single value.

					if (setting.AllowMultiple)
					{
						string valueKeyEx = null;
						if (schemaValue != null)
						{
							valueKeyEx = schemaValue.Name;
						}

						// if the entire element is a key, then you can't access the entire element, just the children
						if (schemaElement.RequiresKey)
						{
							return new RetrievedSetting(setting, key, null, this);
						}

						string[] vnames = parentKeyEx.GetValueNames();
						if (vnames == null || vnames.Length == 0)
						{
							return null;
						}

						// Sort the names in proper numeric order
						ArrayList.Adapter(vnames).Sort(new SmartSortComparer(valueKeyEx));

						// This is sized for every value name under the key. Names without the
						// prefix, or with null data, are skipped, so ix can end up smaller than
						// the array.
						Array value = System.Array.CreateInstance(setting.ValueType, vnames.Length);
						int ix = 0;
						foreach (string vn in vnames)
						{
							if (vn != null)
							{
								if (valueKeyEx == null || vn.StartsWith(valueKeyEx))
								{
									object val = parentKeyEx.GetValue(vn);
									if (val != null)
									{
										// we convert to string and then back to object to guarantee that each value in array is correct
										// since you can't just create an array of objects and try to convert that to a string array
										string str = val.ToString();
										if (setting.ValueType == typeof(string))
										{
											// Only string values go through variable replacement.
											// Other types are converted from their text form
											// instead.
											value.SetValue(setting.Manager.ReplaceVariables(str), ix++);
										}
										else
										{
											value.SetValue(setting.ConvertFromString(str), ix++);
										}
									}
								}
							}
						}

						// if we didn't find enough values to fill the array, then resize it
						if (ix != value.Length)
						{
							Array value2 = System.Array.CreateInstance(setting.ValueType, ix);
							Array.Copy(value, value2, ix);
							value = value2;
						}

						return new RetrievedSetting(setting, key, value, this);
					}
					else
					{
						// The last path component is "@Name". Substring(1) drops the '@' to get
						// the registry value name. An element that is not a value reads the key's
						// default (unnamed) value instead.
						object val = parentKeyEx.GetValue((setting is SettingsSchemaValue) ? split[split.Length - 1].Substring(1) : null);
						if (val != null)
						{
							return new RetrievedSetting(setting, key, setting.ConvertFromString(val.ToString()), this);
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Returns a list of keys for the given setting that exist in this settings provider
		/// </summary>
		public override string[] GetKeys(SettingsSchemaObject setting)
		{
			SettingsSchemaElement element = setting as SettingsSchemaElement;
			if (element == null)
			{
				return null;
			}

			string spath = Source + '\\' + setting.Path;
			string[] split = spath.Split('\\', '/');

			if (split.Length < 2)
			{
				throw new SettingsException("E_SettingsIncompletePath", null, spath, "Registry");
			}

			RegistryKey rootKey = GetRootKey(split[0]);
			if (rootKey == null)
			{
				throw new SettingsException("E_SettingsIncompletePath", null, spath, "Registry");
			}

			using (RegistryKey regKey = OpenOrCreateRegistryKey(rootKey, Source, 1, false))
			{
				if (regKey == null)
				{
					return null;
				}

				ArrayList list = new ArrayList();

				// Top-level elements list their keyed subkeys directly under the source key.
				// Nested ones look under the parent element's key.
				using (RegistryKey parentKey = (element.ParentElement == null) ? regKey : OpenOrCreateRegistryKey(regKey, element.ParentElement, null, false))
				{
					if (parentKey == null)
					{
						return null;
					}

					string[] keylist = parentKey.GetSubKeyNames();
					foreach (string name in keylist)
					{
						// Keyed subkeys are named element name plus a counter, so the key text is
						// read from the value named element.Key, not from the subkey name.
						if (name.StartsWith(element.Name))
						{
							using (RegistryKey child = parentKey.OpenSubKey(name, false))
							{
								string val = child.GetValue(element.Key) as string;
								if (val != null)
								{
									list.Add(val);
								}
							}
						}
					}
				}

				if (list.Count > 0)
				{
					return list.ToArray(typeof(string)) as string[];
				}
			}

			return null;
		}

		/// <summary>
		/// Rechecks the given setting and returns a new retrieved setting object.  This will do another lookup of the
		/// source and make sure the setting is still valid.  If not, null will be returned.  Thus, if you save a setting
		/// you can always recheck it right afterwards and see what the setting will be.
		/// </summary>
		public override RetrievedSetting RecheckSetting(RetrievedSetting setting)
		{
			if (setting == null)
			{
				return null;
			}

			// A fresh lookup by schema object and key, so a value saved just before is seen as it
			// now stands in the registry.
			return GetSetting(setting.SchemaObject, setting.Key);
		}

		#endregion

		#region "Utils"

		// Translates the first element of the name of the setting into the name for the base registry key

		internal static RegistryKey GetRootKey(string hk)
		{
			// Matching ignores case, so "HKCU" and "hkcu" both work. Any other name returns null,
			// and callers report that as an incomplete path.
			switch (hk.ToLower(CultureInfo.InvariantCulture))
			{
			case "hklm": return Registry.LocalMachine;
			case "hkcu": return Registry.CurrentUser;
			case "hkcr": return Registry.ClassesRoot;
			case "hkcc": return Registry.CurrentConfig;
			case "hkdd": return Registry.DynData;
			case "hkpd": return Registry.PerformanceData;
			}
			return null;
		}

		// Opens or creates (if they don't exist) the key under root which is pointed to by rootElement (the parents all the way to the root)
		// This is used for when an element itself is multiple and is a key, crazy huh?  So, we have to search the
		// keys and find the key that refers to the given element so we find the key that is the right element.  If createIfDoesntExist
		// is set, then we create the key if we don't find it.

		internal static RegistryKey OpenOrCreateRegistryKey(RegistryKey root, SettingsSchemaElement rootElement, string key, bool createIfDoesntExist, out string keyName)
		{
			ArrayList parents = new ArrayList();

			// first, build a list of all the parents, so we can work from the top down
			for (SettingsSchemaElement pp = rootElement; pp != null; pp = pp.ParentElement)
			{
				parents.Add(pp);
			}

			RegistryKey parent = root;
			RegistryKey child = null;

			keyName = null;

			for (int ix = parents.Count - 1; ix >= 0; ix--)
			{
				// starting at the lowest element, find each subkey, which is the same as each setting path component (and thus each element)
				SettingsSchemaElement element = parents[ix] as SettingsSchemaElement;

				// if this is an element which requires a key, then look through all the keys and find the key that has the right key
				if (element.Key != null)
				{
					string[] keys = parent.GetSubKeyNames();

					RegistryKey subKey = null;
					// Counts the subkeys whose name starts with the element name. That count
					// is the first suffix tried for a new subkey, e.g. two existing "Item" keys
					// give "Item2", moving up past any suffix already in use.
					int subKeyIx = 0;		// the subkey name is the same as the name with a number tacked onto it

					if (keys != null && keys.Length > 0)
					{
						foreach (string subKeyName in keys)
						{
							if (subKeyName.StartsWith(element.Name))
							{
								subKeyIx++;

								// found what could possibly be the key we're looking for
								subKey = parent.OpenSubKey(subKeyName, createIfDoesntExist);
								// The subkey is only a candidate until its element.Key value
								// equals the requested key. Non-matching keys are closed at once
								// so handles are not leaked.
								string keyVal = subKey.GetValue(element.Key) as string;
								if (keyVal == null || keyVal != key)
								{
									subKey.Close();
									subKey = null;
								}
								else
								{
									// found the key we're looking for
									keyName = subKeyName;
									break;
								}
							}
						}
					}

					child = subKey;

					// if we didn't find it, create a new key
					if (child == null)
					{
						if (createIfDoesntExist)
						{
							do
							{
								keyName = element.Name + (subKeyIx++).ToString();
							}
							while (keys != null && Array.IndexOf(keys, keyName) >= 0);

							child = parent.CreateSubKey(keyName);
							// The key text is stored inside the new subkey, because the subkey
							// name alone cannot identify it.
							child.SetValue(element.Key, key);
						}
					}
				}
				else
				{
					// otherwise, just look for the key in the given parent.
					child = parent.OpenSubKey(element.Name, createIfDoesntExist);

					keyName = element.Name;

					if (child == null)
					{
						if (createIfDoesntExist)
						{
							child = parent.CreateSubKey(element.Name);
						}
					}
				}

				// Intermediate keys are closed as the walk moves down. The caller's root is left
				// open because the caller owns it.
				if (parent != root)
				{
					parent.Close();
				}

				parent = child;
				if (parent == null)
				{
					return null;
				}
			}

			return parent;
		}

		/// <summary>
		/// Convenience overload for callers that don't need the subkey name that was matched or
		/// created.
		/// </summary>
		internal static RegistryKey OpenOrCreateRegistryKey(RegistryKey root, SettingsSchemaElement rootElement, string key, bool createIfDoesntExist)
		{
			string keyName;
			return OpenOrCreateRegistryKey(root, rootElement, key, createIfDoesntExist, out keyName);
		}

		/// <summary>
		/// The first `index` components of path are skipped. Note that the starting key is closed
		/// once the first component is opened, so a hive key passed in is closed too.
		/// </summary>
		internal static RegistryKey OpenOrCreateRegistryKey(RegistryKey key, string path, int index, bool createIfDoesntExist)
		{
			RegistryKey parent = key;
			RegistryKey child = null;

			string[] split = path.Split('\\');
			foreach (string sub in split)
			{
				if (index-- <= 0)
				{
					child = parent.OpenSubKey(sub, createIfDoesntExist);
					if (child == null)
					{
						if (createIfDoesntExist)
						{
							child = parent.CreateSubKey(sub);
						}
					}
					parent.Close();
					((IDisposable)parent).Dispose();
					parent = child;
					if (parent == null)
						return null;
				}
			}
			return parent;
		}

		/// <summary>
		/// Opens subkeys[start] through subkeys[start+count-1] in order. The key passed in is
		/// closed once the first step is taken, so it must not be used afterwards. If count is
		/// zero, the key passed in is returned unchanged.
		/// </summary>
		internal static RegistryKey OpenOrCreateRegistryKey(RegistryKey key, string[] subkeys, int start, int count, bool createIfDoesntExist)
		{
			RegistryKey parent = key;
			RegistryKey child = null;
			for (int ix = start; ix < start+count; ix++)
			{
				string sub = subkeys[ix];
				child = parent.OpenSubKey(sub, createIfDoesntExist);
				if (child == null)
				{
					if (createIfDoesntExist)
					{
						child = parent.CreateSubKey(sub);
					}
				}
				parent.Close();
				((IDisposable)parent).Dispose();
				parent = child;
				if (parent == null)
					return null;
			}
			return parent;
		}

		/// <summary>
		/// Saves the setting out to its source
		/// </summary>
		/// <param name="setting">the schema object for the value</param>
		/// <param name="key">the key for the value</param>
		/// <param name="existingSetting">the existing retrieved setting (which we're setting the value for) or null if one doesn't exist
		///                               (which it may not right now).  This is used for resource settings so you can see what resource key
		///                               to use.  For other settings, you can just ignore this parameter since it does nothing.</param>
		/// <param name="value">the new value (or values if it's multi-valued) that we need to save.</param>
		public override bool SaveSetting(SettingsSchemaObject setting, string key, RetrievedSetting existingSetting, object value, bool throwOnError)
		{
			string spath = Source + '\\' + setting.Path;
			string[] split = spath.Split('\\', '/');

			if (split.Length < 2)
			{
				throw new SettingsException("E_SettingsIncompletePath", null, spath, "Registry");
			}

			RegistryKey rootKey = GetRootKey(split[0]);
			if (rootKey == null)
			{
				throw new SettingsException("E_SettingsIncompletePath", null, spath, "Registry");
			}

			try
			{
				using (RegistryKey regKey = OpenOrCreateRegistryKey(rootKey, Source, 1, true))
				{
					if (regKey == null)
					{
						return false;
					}

					SettingsSchemaValue schemaValue = setting as SettingsSchemaValue;
					SettingsSchemaElement schemaElement = (schemaValue == null) ? setting as SettingsSchemaElement : schemaValue.Element;

					// some special setting schema objects work with lots of values -- these are ones that return more than one value, either
					// an entire element, an element with multiple children, or a value which is an array is all the same to us.
					if (setting.AllowMultiple)
					{
						string valueKey = null;
						if (schemaValue != null)
						{
							valueKey = schemaValue.Name;
						}

						// if this element is a key, then it's saving it's key value, by setting it to null we delete the key
						// otherwise we'd just create a key that doesnt have a value, which would be kinda pointless
						if (schemaElement.RequiresKey)
						{
							// A null value on a keyed element removes the whole keyed subkey tree.
							// The key's name is needed for DeleteSubKeyTree, which is why the out
							// overload is used.
							if (value == null)
							{
								// delete the key and it's subkeys

								string keyName;
								using (RegistryKey key2 = OpenOrCreateRegistryKey(regKey, schemaElement, key, false, out keyName))
								{
									if (key2 != null)
									{
										if (schemaElement.ParentElement != null)
										{
											using (RegistryKey parent = OpenOrCreateRegistryKey(regKey, schemaElement.ParentElement, key, true))
											{
												parent.DeleteSubKeyTree(keyName);
											}
										}
										else
										{
											regKey.DeleteSubKeyTree(keyName);
										}
									}
								}
								return true;
							}

							// Opening with create set is the entire save: it makes the keyed
							// subkey and writes its key value if it is missing.
							using (RegistryKey parentKey = OpenOrCreateRegistryKey(regKey, schemaElement, key, true))
							{
								// nothing else to do to save this
							}
							return true;
						}
						
						using (RegistryKey parentKey = OpenOrCreateRegistryKey(regKey, schemaElement, key, true))
						{
							if (parentKey == null)
							{
								return false;
							}

							// Every existing numbered entry is deleted before writing, so a
							// shorter array leaves no stale Name5 behind.
							foreach (string vname in parentKey.GetValueNames())
							{
								if (valueKey == null || vname.StartsWith(valueKey))
								{
									parentKey.DeleteValue(vname);
								}
							}

							if (value is Array)
							{
								// Numbering starts at 1, matching what the numeric sort in
								// GetSetting expects. A null valueKey gives names that are just
								// "1", "2", ...
								int ix = 1;
								foreach (object val in (Array)value)
								{
									parentKey.SetValue(valueKey + ix++, setting.ConvertToString(val));
								}
							}
							else
							{
								parentKey.SetValue(valueKey + "1", setting.ConvertToString(value));
							}

							return true;
						}
					}
					else
					{
						// now we get the registry key that contains the name/value pairs for the final element
						using (RegistryKey parentKey = OpenOrCreateRegistryKey(regKey, schemaElement, key, true))
						{
							if (parentKey == null)
							{
								return false;
							}

							// so save the setting (which we know at this point is a value per the allowMultiple check) into this key
							string valueKey = null;
							if (schemaValue != null)
							{
								valueKey = schemaValue.Name;
							}

							// if we're setting the value to null, then it means we'd like to delete it
							// generally speaking, this would only be for single entry settings, in which the whole value
							// is null (which it should be).  For multiple entry settings, the parentage should be for the
							// whole element, which requires that the element have a key (otherwise you could never
							// delete anything.
							string valueString = setting.ConvertToString(value);
							if (valueString == null)
							{
								// With no value name there is nothing to delete, so a null on an
								// element-level value leaves the key untouched. DeleteValue is
								// told not to throw when the value is already absent.
								if (valueKey != null)
								{
									parentKey.DeleteValue(valueKey, false);
								}
							}
							else
							{
								parentKey.SetValue(valueKey, setting.ConvertToString(value));
							}

							return true;
						}
					}
				}
			}
				// the error is rethrown only when the caller asked for it, otherwise failure is reported by returning false
			catch (System.Exception)
			{
				// Errors are rethrown only if the caller asked for it. Otherwise a failure is
				// reported by returning false.
				if (throwOnError)
					throw;
				return false;
			}
		}

		#endregion
	}
}
