using System;
using Microsoft.Win32;

namespace Elrora.Shared.Wizards
{
    /// <summary>
    /// Represents a task to create or remove a registry key
    /// </summary>
    public class RegistryKeyTask : Task
    {				
        /// <summary>
        /// Creates a new task to create or remove a registry key
        /// </summary>
        /// <param name="parentKey">The root key to start from</param>
        /// <param name="keyName">The name of the key</param>
        /// <param name="create">True if the key is being created, false if it is being removed</param>
        public RegistryKeyTask(RegistryKey parentKey, string keyName, bool create)
        {
            // Every setter validates its value, so a null key name or parent key fails here in the
            // constructor, not later during Execute.
            this.KeyName    = keyName;
            this.Create     = create;
            this.ParentKey  = parentKey;
        }
                
        private string _keyName;
        private bool _create;
        private RegistryKey _parentKey;

        /// <summary>
        /// Gets or sets the keyname to create or remove
        /// </summary>
        public string KeyName
        {
            get
            {
                return _keyName;
            }
            set
            {
                if( value == null )
                {
                    throw new ArgumentNullException("KeyName");
                }
                _keyName = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the task is creating or removing the key
        /// </summary>
        public bool Create
        {
            get
            {
                return _create;
            }
            set
            {
                _create = value;
            }
        }

        /// <summary>
        /// Gets or sets the parent key of the key to create or remove
        /// </summary>
        public RegistryKey ParentKey
        {
            get
            {
                return _parentKey;
            }
            set
            {
                if( value == null)
                {
                    throw new ArgumentNullException("ParentKey");
                }
                _parentKey = value;
            }
        }


        /// <summary>
        /// Executes the task
        /// </summary>
        /// <returns>True</returns>
        protected override bool Execute()
        {
            // delete the key or create the key
            if( !this.Create )
            {
                // remove it
                this.ParentKey.DeleteSubKey( KeyName, false);
                return true;
            }
            else
            {
                try
                {
                    // OpenSubKey returns null for a missing key, so Close throws and the catch
                    // creates the key. An existing key is only opened and then closed.
                    RegistryKey test    = this.ParentKey.OpenSubKey( KeyName, true );
                    test.Close();
                }
                catch
                {
                    // Any exception leads here, including one from opening an existing key, and
                    // CreateSubKey opens the key if it already exists.
                    this.ParentKey.CreateSubKey(KeyName);                    
                }
                return true;
            }           
        }

        /// <summary>
        /// The description of the task to create or remove the key
        /// </summary>
        /// <param name="presentTense">True if the description should be in present tense</param>
        /// <returns>The description</returns>
        public override string GetTaskDescription(bool presentTense)
        {
            // For example: "Creating registry key\nHKCU\Software\X". The parent key is shown in
            // its short form.
            return string.Format("{0} registry key\n{1}\\{2}", presentTense ? (this.Create ? "Creating" : "Removing") : (this.Create ? "Create" : "Remove"), GetRegistryKeyName(this.ParentKey), this.KeyName);        
        }

        /// <summary>
        /// Gets the description for the registry key that is given
        /// </summary>
        /// <param name="key">The key to get the name of</param>
        /// <returns>The name of the registry key</returns>
        public static string GetRegistryKeyName(RegistryKey key)
        {
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            // The match is on the full name, so only the hive roots are abbreviated. A subkey
            // keeps its full path, such as HKEY_LOCAL_MACHINE\SOFTWARE.
            switch (key.Name)
            {
                case "HKEY_CLASSES_ROOT":
                    return "HKCR";
                case "HKEY_CURRENT_CONFIG":
                    return "HKCC";
                case "HKEY_CURRENT_USER":
                    return "HKCU";
                case "HKEY_DYN_DATA":
                    return "HKDD";                    
                case "HKEY_LOCAL_MACHINE":
                    return "HKLM";
                case "HKEY_PERFORMANCE_DATA":
                    return "HKPD";
                case "HKEY_USERS":
                    return "HKU";
                default:
                    return key.Name;
            }
            
        }
    }
}
