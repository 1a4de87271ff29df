using System;
using Microsoft.Win32;

namespace Elrora.Shared.Wizards
{
    /// <summary>
    /// Represents a task that sets a RegistryValue
    /// </summary>
    public class RegistryValueTask : Task
    {			

        /// <summary>
        /// Initializes a new task that sets a registry value
        /// </summary>
        /// <param name="parentKey">The parent key of the keyName</param>
        /// <param name="keyName">The name of the key</param>
        /// <param name="valueName">The name of the value</param>
        /// <param name="value">The value to set</param>
        public RegistryValueTask(RegistryKey parentKey, string keyName, string valueName, object value)
        {
            // ParentKey and KeyName reject null. ValueName and Value are allowed to be null.
            this.ParentKey  = parentKey;
            this.KeyName    = keyName;
            this.ValueName  = valueName;
            this.Value      = value;
        }

        private string _keyName;
        private string _valueName;
        private object _value;
        private RegistryKey _parentKey;

        /// <summary>
        /// The name of the key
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
        /// The parent key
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
        /// The name of the value
        /// </summary>
        public string ValueName
        {
            get
            {
                return _valueName;
            }
            set
            {
                _valueName = value;
            }
        }

        /// <summary>
        /// The value to set
        /// </summary>
        public object Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        /// <summary>
        /// The description of the task
        /// </summary>
        /// <param name="presentTense">If the text should be in present tense</param>
        /// <returns>The description</returns>
        public override string GetTaskDescription(bool presentTense)
        {
            // A null Value means the value is removed, and any other value means it is set. For
            // example: "Setting HKLM\Software\X\Name".
            return string.Format("{0} {1}\\{2}\\{3}",
                presentTense
                    ? // present tense
                    (this.Value == null) ? 
                        "Removing" : 
                        "Setting"
                    : // past tense
                    (this.Value == null) ?
                        "Remove" :
                        "Set",
                    RegistryKeyTask.GetRegistryKeyName(this.ParentKey),
                    this.KeyName,
                    this.ValueName);
        }

        /// <summary>
        /// <para>Executes this task, setting or removing the registry key</para>
        /// </summary>
        /// <returns>True</returns>
        protected override bool Execute()
        {
            // The key must already exist and be writable. It is opened for writing, and this task
            // never creates it.
            RegistryKey regkey = this.ParentKey.OpenSubKey(this.KeyName, true);
            if (regkey == null && this.Value == null)
            {
                return true;
            }
           
            if (this.Value == null )
            {
                // Passing false means a missing value does not throw, so removing it more than
                // once is harmless.
                regkey.DeleteValue( this.ValueName, false);
            }
            else
            {
                regkey.SetValue( this.ValueName, this.Value);
            }
            // The opened handle is closed on every path that returns normally; an exception from
            // SetValue leaves it to the finalizer.
            regkey.Close();
            return true;
        }
    }
}
