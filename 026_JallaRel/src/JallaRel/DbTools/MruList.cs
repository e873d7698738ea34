using System;
using System.Collections.Specialized;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;
using Microsoft.Win32;

namespace JallaRel.DbTools
{
    /// <summary>
    /// Most-recently-used strings, newest first, persisted as numbered registry values.
    /// </summary>
    public class MruList
    {
        public delegate void MruListChangedEventHandler(object sender, EventArgs e);
        private int maxCount;
        private bool ignoreCase;
        public event MruListChangedEventHandler MruListChanged;

        StringCollection list = new StringCollection();
        private string itemName = "File";
        private string defaultValue;

        public MruList()
        {
        }

        /// <summary>
        /// Default value in registry
        /// </summary>
        public string DefaultValue
        {
            get { return defaultValue; }
            set { defaultValue = value; }
        }

        public bool IgnoreCase
        {
            get { return ignoreCase; }
            set { ignoreCase = value; }
        }

        /// <summary>
        /// name of strings in registry
        /// </summary>
        public string ItemName
        {
            get { return itemName; }
            set { itemName = value; }
        }

        /// <summary>
        /// Actual items (in order how MRU would show them)
        /// </summary>
        public StringCollection ItemList
        {
            get { return list; }
        }

        public int MaxCount
        {
            get { return maxCount; }
            set { maxCount = value; }
        }

        /// <summary>
        /// Adds new item into MRU List
        /// </summary>
        public void AddItem(string item)
        {
            // When full and the item is new, the oldest (last) entry is dropped before inserting.
            if (list.Count > 0 && (list.Count + 1 > maxCount) && (!Contains(item)))
                list.RemoveAt(list.Count - 1);
            int index = IndexOf(item);
            // An existing match, compared under IgnoreCase, is moved to the front with the new
            // spelling.
            if ((index != -1) && (index < maxCount))
                list.RemoveAt(index);
            list.Insert(0, item);
            OnMruListChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Loads items from registry into his internal list
        /// Call this before using MRU list
        /// </summary>
        /// <param name="root">Parent registry key</param>
        /// <param name="subkey">Subkey with path to store items</param>
        public void LoadFromRegistry(RegistryKey root, string subkey)
        {
            // A missing key leaves the list and DefaultValue unchanged.
            RegistryKey mruKey = root.OpenSubKey(subkey);
            if (mruKey != null)
            {
                list.Clear();
                defaultValue = (string)mruKey.GetValue("", "");
                string path;
                foreach (string key in mruKey.GetValueNames())
                {
                    if (key == "")
                        continue;
                    path = (string)mruKey.GetValue(key);
                    if (path == string.Empty)
                        continue;
                    list.Add(path);
                    // Stops once MaxCount items are loaded, so MaxCount must be set first.
                    if (list.Count + 1 > MaxCount)
                        break;
                }
                mruKey.Close();
            }
        }

        /// <summary>
        /// Saves all items from MRUList into the storage (register).
        /// Stores path to the each item in register as string value.
        /// Name for item as follow: itemName + "N", where N - is sequent number (1,2,3 ...).
        /// Default value registry value contains DefaultValue property item.
        /// </summary>
        public void SaveToRegistry(RegistryKey root, string subkey)
        {
            RegistryKey mruKey = root.OpenSubKey(subkey);
            StringCollection temp = new StringCollection();
            if (mruKey != null)
            {
                string path;
                foreach (string key in mruKey.GetValueNames())
                {
                    path = (string)mruKey.GetValue(key);
                    // Keeps only earlier registry entries still in the list.
                    if (Contains(path))
                        temp.Add(path);
                }
                mruKey.Close();
                // DeleteSubKey throws if the key has subkeys.
                root.DeleteSubKey(subkey);
            }
            int oldCount;
            for (int i = list.Count - 1; i >= 0; i--)
            {
                oldCount = -1;
                for (int j = 0; j < temp.Count; j++)
                {
                    if (String.Compare(temp[j], list[i], ignoreCase) == 0)
                    {
                        oldCount = j;
                        break;
                    }
                }
                if (oldCount >= 0)
                    temp.RemoveAt(oldCount);
                // Reinserting from the last item to the first leaves the list's order at the
                // front.
                temp.Insert(0, list[i]);
            }
            mruKey = root.CreateSubKey(subkey);
            if (defaultValue != null && defaultValue != "")
                mruKey.SetValue("", defaultValue);
            for (int i = 0; (i < temp.Count) && (i < MaxCount); i++)
                mruKey.SetValue(itemName + (i + 1).ToString(), temp[i]);
            mruKey.Close();
        }

        /// <summary>
        /// Removes item from the MRU List
        /// </summary>
        public void RemoveItem(string item)
        {
            int index = IndexOf(item);
            if (index >= 0)
            {
                list.RemoveAt(index);
                OnMruListChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Provide functional of StringCollection.IndexOf
        /// with ignoring case option
        /// </summary>
        public int IndexOf(string str)
        {
            if (!ignoreCase)
                return list.IndexOf(str);
            for (int i = 0; i < list.Count; i++)
            {
                // Case-insensitive comparison uses the current culture.
                if (String.Compare(list[i], str, true) == 0)
                    return i;
            }
            return -1;
        }

        public bool Contains(string str)
        {
            return IndexOf(str) >= 0;
        }

        protected void OnMruListChanged(EventArgs e)
        {
            if (MruListChanged != null)
                MruListChanged(this, e);
        }
    }
}
