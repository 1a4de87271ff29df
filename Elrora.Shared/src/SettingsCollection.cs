using System.Collections;

namespace Elrora.Shared
{
	/// <summary>
	/// A collection of SettingsBase
	/// </summary>
	public class SettingsCollection : CollectionBase
	{
		/// <summary>
		/// Every member added through this collection is tied to this manager. Removing a member
		/// sets its manager back to null.
		/// </summary>
		SettingsManager _manager;

		/// <summary>
		/// Normal constructor for a settings collection
		/// </summary>
		public SettingsCollection()
		{
		}

		/// <summary>
		/// Constructor used when a SettingsBase is part of a SettingsManager.
		/// Setting this object shouldn't really be your responsibility
		/// </summary>
		public SettingsCollection(SettingsManager manager)
		{
			_manager = manager;
		}

		// --------------- Public methods

		/// <summary>
		/// Gets or sets the SettingsBase object at the given index
		/// </summary>
		public SettingsBase this[int index]
		{
			get
			{
				return List[index] as SettingsBase;
			}
			set
			{
				if (value == null)
				{
					throw new System.ArgumentNullException("value");
				}

				// Replacing an item assigns the manager to the new one. The item it replaces keeps
				// its manager reference.
				value._manager = _manager;
				List[index] = value;
			}
		}

		/// <summary>
		/// Gets the SettingsManager that these settings are part of (if any)
		/// </summary>
		public SettingsManager Manager
		{
			get
			{
				return _manager;
			}
		}

		/// <summary>
		/// Adds a SettingsBase to the collection
		/// </summary>
		/// <param name="settings">A non-null SettingsBase object</param>
		/// <returns>The index this object was inserted at</returns>
		public int Add(SettingsBase settings)
		{
			if (settings == null)
			{
				throw new System.ArgumentNullException("settings");
			}

			// The manager is assigned before adding, so the member is already linked when it
			// appears in the list.
			settings._manager = _manager;
			return List.Add(settings);
		}

		/// <summary>
		/// Adds an array of ISettingss to the collection
		/// </summary>
		public void AddRange(SettingsBase[] settingss)
		{
			// Each item goes through Add, so a null entry throws partway and leaves the earlier
			// items added.
			foreach (SettingsBase o in settingss)
			{
				Add(o);
			}
		}

		/// <summary>
		/// Adds another settings collection to this one
		/// </summary>
		public void AddRange(SettingsCollection settingss)
		{
			foreach (SettingsBase o in settingss)
			{
				Add(o);
			}
		}

		/// <summary>
		/// Inserts an ISettings to the collection
		/// </summary>
		/// <param name="index">The index it should be inserted at</param>
		/// <param name="settings">A non-null ISettings object</param>
		public void Insert(int index, SettingsBase settings)
		{
			if (settings == null)
			{
				throw new System.ArgumentNullException("settings");
			}

			settings._manager = _manager;
			List.Insert(index, settings);
		}

		/// <summary>
		/// Removes an ISettings object from the collection
		/// </summary>
		/// <param name="settings">A non-null ISettings object</param>
		public void Remove(SettingsBase settings)
		{
			if (settings == null)
			{
				throw new System.ArgumentNullException("settings");
			}

			settings._manager = null;
			List.Remove(settings);
		}

		/// <summary>
		/// Copies the settingss to a settings array
		/// </summary>
		/// <param name="array">a settings collection array to copy to</param>
		/// <param name="index">the index to start copying to</param>
		public void CopyTo(SettingsBase[] array, int index)
		{
			List.CopyTo(array,index);
		}

		/// <summary>
		/// Returns the index of a ISettings object, or -1 if it's not located in the collection
		/// </summary>
		/// <param name="settings">A non-null ISettings object</param>
		/// <returns>The index of the settings, or -1 if not found</returns>
		public int IndexOf(SettingsBase settings)
		{
			return List.IndexOf(settings);
		}

		/// <summary>
		/// Indicates whether the collection contains the given ISettings object
		/// </summary>
		/// <param name="settings">A non-null ISettings object</param>
		/// <returns>True if it is in the array, false if not</returns>
		public bool Contains(SettingsBase settings)
		{
			return List.Contains(settings);
		}
	}
}
