using System;
using System.Collections;
using System.Windows.Forms;

namespace Elrora.Shared.Wizards
{
    /// <summary>
    ///		A collection of Group objects.
    /// </summary>
    public class GroupCollection : CollectionBase, IList, IDisposable
	{
        private WizardData _wizardData;

        /// <summary>
        ///		Creates and initializes a new instance of the GroupCollection class.
        /// </summary>
        /// <param name="wizardData">The WizardData object that will own the new collection.</param>
        public GroupCollection(WizardData wizardData)
        {
            _wizardData = wizardData;
        }
        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Each group disposes its own stages before the list is emptied.
                foreach (Group group in this)
                {
                    group.Dispose();
                }
                
                Clear();
            }
        }
        
        /// <summary>
        ///		Gets or sets the Group object for the given key.
        /// </summary>
        public Group this[string key]
        {
            // A missing key returns null instead of throwing.
            get { int i = IndexOf(key); if (i != -1) return this[i]; else return null; }
            // Assigning through the key works as an upsert. An existing entry with the same key is
            // replaced in place.
            set { Insert(key, value); }
        }
        /// <summary>
        ///		Gets or sets the Group object for the given index.
        /// </summary>
        public Group this[int index]
        {
            get { return List[index] as Group; }
            // Stores the group, then attaches it to the owning WizardData. Key is not set here, so
            // lookups by key depend on the group's existing Key.
            set { List[index] = value; value.WizardData = _wizardData; }
        }
        object IList.this[int index] 
		{ 
			// Reads and writes go straight to InnerList, so CollectionBase validation and change
			// hooks are not called.
			get { return InnerList[index]; } 
			set
			{ 
				if (!(value is Group))
					throw new ArgumentException("Value is not a Group.", "Indexer"); 

				InnerList[index] = value;
				((Group) value).WizardData = _wizardData;
			} 
		}

        /// <summary>
        ///		Adds a Group to the collection with the given key.
        /// </summary>
        /// <remarks>
        ///		If the key already exists, the collection will be updated to use the new Group.
        /// </remarks>
        public int Insert(string key, Group group)
        {
            // Setting Key and WizardData can throw if the group is already bound to another key or
            // wizard. Both happen before the list is changed, so a failure leaves the collection
            // unchanged.
            int result = IndexOf(key);
            
            group.Key = key;
            group.WizardData = _wizardData;
            
            if (result == -1)
            {
                return List.Add(group);
            }
            else
            {
                // The replaced group is neither disposed nor detached. It keeps its Key and
                // WizardData.
                this[result] = group;
                return result;
            }
        }
        
        /// <summary>
        ///		Adds a Group to the collection with the given key.
        /// </summary>
        /// <remarks>
        ///		If the key already exists, an exception is thrown, otherwise it's the
        ///		same as calling Insert(key, group).
        ///	</remarks>
        public int Add(string key, Group group)
        {
            // Unlike Insert, a duplicate key is an error here, not a replacement.
            if (Contains(key))
            {
                throw new InvalidOperationException("A Group with the given key already exists in the collection.");
            }

            return Insert(key, group);
        }
        
        /// <summary>
        ///		Removes the given group.
        /// </summary>
        public void Remove(Group group)
        {
            List.Remove(group);
        }
        
        /// <summary>
        ///		Removes the group with the given key.
        /// </summary>
        public void Remove(string key)
        {
            // A missing key is silently ignored. Remove(Group) goes through CollectionBase, which
            // throws for a group not in the list.
            int i = IndexOf(key);
            if (i != -1)
                RemoveAt(i);
        }

        /// <summary>
        ///		Returns true/false indicating whether a given Group is an item in the collection.
        /// </summary>
        public bool Contains(Group group)
        {
            return List.Contains(group);
        }

        /// <summary>
        ///		Returns true/false indicating whether a given key is in the collection.
        /// </summary>
        public bool Contains(string key)
        {
            return IndexOf(key) != -1;
        }
        
        /// <summary>
        ///		Returns the index of the given Group.
        /// </summary>
        public int IndexOf(Group group)
        {
            return List.IndexOf(group);
        }

        /// <summary>
        ///		Returns the index of the given key.
        /// </summary>
        public int IndexOf(string key)
        {
            for (int i = 0; i < List.Count; i++)
            {
                // Linear scan using ordinal string equality, first match wins. For example, with
                // keys "a", "b", "a", IndexOf("a") returns 0.
                if (this[i].Key == key)
                    return i;
            }
            return -1;
        }
    }
}
