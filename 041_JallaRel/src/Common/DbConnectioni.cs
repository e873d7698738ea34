using System;
using System.Collections;
using System.ComponentModel;
using System.Security.Permissions;

namespace JallaRel.Common
{
	/// <summary>
	/// reserved
	/// </summary>
	public enum JallaRel1Oracleab
	{
		/// <summary>
		/// reserved
		/// </summary>
		a = 0,
		/// <summary>
		/// reserved
		/// </summary>
		b = 1,
		/// <summary>
		/// reserved
		/// </summary>
		c = 2
	}

	/// <summary>
	/// A plain field holder with no logic. Until assigned, the strings are null, e is false and f
	/// and g are 0.
	/// </summary>
	internal class JallaRel1Oracleh
	{
		public string a;
		public string b;
		public string c;
		public string d;
		public bool e;
		public int f;
		public int g;
	}

	/// <summary>
	/// reserved
	/// </summary>
	[Flags]
	internal enum JallaRel1Oraclem
	{
		/// <summary>
		/// reserved
		/// </summary>
		a = 1,
		/// <summary>
		/// reserved
		/// </summary>
		b = 2
	}

	/// <summary>
	/// A plain field holder. f and g start as null and must be created before anything is added to
	/// them.
	/// </summary>
	internal class JallaRel1Oracleq
	{
		public string a;
		public string b;
		public string c;
		public bool d;
		public int e;
		public Hashtable f;
		public ArrayList g;
	}

	/// <summary>
	/// reserved
	/// </summary>
	internal enum JallaRel1Oraclet
	{
		/// <summary>
		/// reserved
		/// </summary>
		Catalog = 0,
		/// <summary>
		/// reserved
		/// </summary>
		CollectionName = 1,
		/// <summary>
		/// reserved
		/// </summary>
		ColumnSize = 2,
		/// <summary>
		/// reserved
		/// </summary>
		DataSourceInformation = 3,
		/// <summary>
		/// reserved
		/// </summary>
		DataType = 4,
		/// <summary>
		/// reserved
		/// </summary>
		IsAliased = 5,
		/// <summary>
		/// reserved
		/// </summary>
		IsDynamic = 6,
		/// <summary>
		/// reserved
		/// </summary>
		IsKey = 7,
		/// <summary>
		/// reserved
		/// </summary>
		IsSearchable = 8,
		/// <summary>
		/// reserved
		/// </summary>
		NumberOfRestrictions = 9,
		/// <summary>
		/// reserved
		/// </summary>
		Schema = 10
	}

    /// <summary>
    /// a is 0, so it is the value held by any unassigned field of this type.
    /// </summary>
    public enum JallaRel1Oracleu
    {
        a = 0,
        b = 1,
        c = 2
    }

	public class JallaRel1Oraclev : Attribute
	{
		private string category;
	}

	/// <summary>
	/// reserved
	/// </summary>
	[Flags]
	internal enum JallaRel1Oracley
	{
		/// <summary>
		/// reserved
		/// </summary>
		a = 1,
		/// <summary>
		/// reserved
		/// </summary>
		b = 2,
		/// <summary>
		/// reserved
		/// </summary>
		c = 4,
		/// <summary>
		/// reserved
		/// </summary>
		d = 8,
		/// <summary>
		/// reserved
		/// </summary>
		e = 0x10,
		/// <summary>
		/// reserved
		/// </summary>
		f = 0x20
	}

#if DBCONNECTIONSTRINGBUILDER_041 // left out: half a class on DbConnectionOptions/Utils, which stand nowhere
    /// <summary>
    /// Creates a variable number of key / value pairs. 
    /// </summary>
    /// <exclude />
    public partial class DbConnectionStringBuilder : IDictionary, IList
    {
        /// <summary>
        /// Adds a new entry to the <b>DbConnectionStringBuilder.</b> 
        /// </summary>
        /// <param name="keyword">The key to add to the <b>DbConnectionStringBuilder</b>.</param>
        /// <param name="value">The value for the specified key.</param>
		/// <overloads> The <b>Add</b> method has <b>1</b> overload. </overloads>
		/// <exclude/>
        public void Add(string keyword, object value)
        {
            // Goes through the indexer, so an existing key is overwritten rather than rejected. A
            // value that is not a string throws ArgumentException.
            this[keyword] = value;
        }
        /// <summary>
        /// Converts the provided value to a string suitable for appending to a <b>ConnectionString</b>.
        /// </summary>
        /// <param name="builder">The StringBuilder to receive the encoded key/value pair.</param>
        /// <param name="keyword">The keyword will appended to <b>builder</b>.</param>
        /// <param name="value">The value for the specified key.</param>
		/// <overloads> The <b>AppendKeyValuePair</b> method has <b>1</b> overload. </overloads>
		/// <exclude/>
        public static void AppendKeyValuePair(System.Text.StringBuilder builder, string keyword, string value)
        {
            DbConnectionOptions.a(builder, keyword, value);
        }
        /// <summary>
        /// Clears the current DbConnectionStringBuilder values and resets the DbConnectionStringBuilder to its default state.
        /// </summary>
		/// <exclude/>
        public virtual void Clear()
        {
            // Only the key/value table is emptied; the BrowsableConnectionString flag keeps its
            // value.
            qc.Clear();
        }
        /// <summary>
        /// Indicates whether a specific key is contained within the connection string associated with the DbConnectionStringBuilder.
        /// </summary>
        /// <param name="keyword">The key to locate in the DbConnectionStringBuilder.</param>
        /// <returns>True if the builder contains a specified key; otherwise, False.</returns>
		/// <exclude/>
        public virtual bool ContainsKey(string keyword)
        {
            Utils.a((object)keyword, "keyword");

            return qc.c(keyword);
        }
        /// <summary>
        /// Compares the connection information in this DbConnectionStringBuilder object with the connection information in the supplied object.
        /// </summary>
        /// <param name="connectionStringBuilder">The DbConnectionStringBuilder to be compared.</param>
        /// <returns>true if the contained keyword and value pairs are equal to the keyword/value pairs in the supplied DbConnectionStringBuilder; otherwise, false.</returns>
		/// <exclude/>
        public virtual bool EquivalentTo(DbConnectionStringBuilder connectionStringBuilder)
        {
            // Checking counts first matters. Once the counts are equal, finding every one of our
            // keys in the other table proves both hold the same key set.
            if (qc.Count != connectionStringBuilder.qc.Count)
            {
                return false;
            }

            // Key lookup uses the other builder's table, so key matching follows that table's
            // comparer.
            IDictionary parsetable = connectionStringBuilder.qc.Dictionary;

            foreach (DictionaryEntry entry in qc.Dictionary)
            {
                // A key missing from the other table reads as null here, which makes the builders
                // unequal.
                object value = parsetable[entry.Key];

                // we have to have the same keywords with the same value
                if (null == value)
                {
                    return false;
                }
                // Values are compared ignoring case, so "Scott" and "SCOTT" count as equal. A
                // value that is not a string throws ArgumentException instead of returning false.
                if (String.Compare(ObjectToString(value), ObjectToString(entry.Value), true) != 0)
                {
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Returns a metadata table to be overloaded.
        /// </summary>
        /// <returns></returns>
        /// <exclude/>
		protected virtual Hashtable Browsableprop()
        {
            // The base returns null, and that null is what the ConnectionString setter passes to
            // the parser. Override to supply a table.
            return null;
        }

    /// <summary>
    /// Copies into a new array sized to the collection, so an empty collection gives a zero-length
    /// array.
    /// </summary>
    internal Attribute[] GetAttributesFromCollection(AttributeCollection collection)
    {
        Attribute[] attributes = new Attribute[collection.Count];
        collection.CopyTo(attributes, 0);
        return attributes;
    }
        /// <summary>
        /// Updates a browsable Hashtable.
        /// </summary>
        /// <param name="propertydescriptors">The hash to be updated.</param>
        /// <exclude/>
        protected virtual void GetProperties(Hashtable propertydescriptors)
        {
        }
        /// <summary>
        /// Gets property name for a given PropertyDescriptor .
        /// </summary>
        /// <param name="property">the PropertyDescriptor instance</param>
        private string GetPropertyName(PropertyDescriptor property)
        {
            // DisplayName returns a DisplayNameAttribute's text when one is present, and otherwise
            // falls back to Name.
            return property.DisplayName;
        }
        /// <summary>
        /// Validiates the keyword.
        /// </summary>
        /// <param name="keyword">The name being validated.</param>
        private static string ObjectToString(object keyword)
        {
            // This performs no conversion; only an actual string is accepted. Numbers, booleans or
            // null throw, so convert values to text before storing them. The error always names
            // "keyword", even when a value is being checked.
            Utils.a(keyword, "keyword");
            string value = (keyword as string);
            if (null == value)
            {
                throw new ArgumentException("not a string", "keyword");
            }
            return value;
        }
        /// <summary>
        /// Removes the entry with the specified key from the DbConnectionStringBuilder instance.
        /// </summary>
        /// <param name="keyword">The key of the key/value pair to be removed from the connection string in this DbConnectionStringBuilder.</param>
        /// <returns>Always <see langword="true"/>.</returns>
		/// <exclude/>
        public virtual bool Remove(string keyword)
        {
            Utils.a((object)keyword, "keyword");
            // Removing a key that is not present still reaches the return below.
            qc.b(keyword);
            GetProperties();
            // Always true, so the result cannot tell whether a key was actually removed.
            return true;
        }
        /// <summary>
        /// Clears the current DbConnectionStringBuilder values and removes the key and its associated value.
        /// </summary>
        /// <param name="keyword">The key of the key/value pair to be cleared and removed from the DbConnectionStringBuilder and the Remove method.</param>
		/// <exclude/>
        public virtual void Reset(string keyword)
        {
            // No default value is restored; the key simply disappears, exactly as with Remove.
            Remove(keyword);
        }
        /// <summary>
        /// Indicates whether the specified key exists in this DbConnectionStringBuilder instance.
        /// </summary>
        /// <param name="keyword">The keyword to be checked.</param>
        /// <returns>True if the key exists; otherwise, False.</returns>
		/// <exclude/>
        public virtual bool ShouldSerialize(string keyword)
        {
            Utils.a((object)keyword, "keyword");
            // True exactly when the key is present, the same test ContainsKey makes.
            return qc.c(keyword);
        }
        /// <summary>
        /// Invalid operation. The array is fixed size.
        /// </summary>
        /// <param name="value">not used</param>
        /// <returns>not used</returns>
		/// <exclude/>
        int IList.Add(object value)
        {
            // Every IList member throws; only the IDictionary view supports access by key.
            throw new NotSupportedException();
        }
        /// <summary>
        /// Invalid operation. The array is fixed size.
        /// </summary>
        /// <param name="value">not used</param>
        /// <returns>not used</returns>
		/// <exclude/>
        bool IList.Contains(object value)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Invalid operation. The array is fixed size.
        /// </summary>
        /// <param name="value">not used</param>
        /// <exclude/>
        void IList.Remove(object value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Invalid operation. The array is fixed size.
        /// </summary>
        /// <param name="value">not used</param>
        /// <exclude/>
        void IList.RemoveAt(int value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Invalid operation. The array is fixed size.
        /// </summary>
        /// <param name="value">not used</param>
        /// <returns>not used</returns>
		/// <exclude/>
        int IList.IndexOf(object value)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Invalid operation. The array is fixed size.
        /// </summary>
        /// <param name="index">not used</param>
        /// <param name="value">not used</param>
		/// <exclude/>
        void IList.Insert(int index, object value)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Invalid operation. The array is fixed size.
        /// </summary>
        /// <param name="index">not used</param>
        /// <returns>not used</returns>
		/// <exclude/>
        object IList.this[int index]
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }
        /// <summary>
        /// Returns an enumerator that iterates through the DbConnectionStringBuilder.
        /// </summary>
        /// <returns>Returns an enumerator that iterates through the DbConnectionStringBuilder.</returns>
		/// <exclude/>
        IEnumerator IEnumerable.GetEnumerator()
        {
            // Enumeration follows qc.Dictionary, so the order is that of the underlying table, not
            // the order keys were set.
            return qc.Dictionary.GetEnumerator();
        }
        /// <summary>
        /// Copies the elements of the ICollection to an Array, starting at a particular Array index.
        /// </summary>
        /// <param name="array">One-dimensional Array that is the destination of the specified objects.</param>
        /// <param name="index">Index at which copying begins.</param>
		/// <exclude/>
        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)qc.Dictionary).CopyTo(array, index);
        }
        /// <summary>
        /// Adds an element with the provided key and value to an IDictionary.
        /// </summary>
        /// <param name="keyword">The Object to use as the key of the element to add.</param>
        /// <param name="value">The Object to use as the value of the element to add.</param>
		/// <exclude/>
        void IDictionary.Add(object keyword, object value)
        {
            // The key must be a string. An existing key is overwritten, as with Add.
            Add(ObjectToString(keyword), value);
        }
        /// <summary>
        /// Determines whether the DbConnectionStringBuilder contains a specific key.
        /// </summary>
        /// <param name="keyword">The key to locate in the DbConnectionStringBuilder.</param>
        /// <returns>true if the DbConnectionStringBuilder contains an entry with the specified key; otherwise, false.</returns>
		/// <exclude/>
        bool IDictionary.Contains(object keyword)
        {
            return ContainsKey(ObjectToString(keyword));
        }
        /// <summary>
        /// Returns an DictionaryEnumerator.
        /// </summary>
        /// <returns> an IDictionaryEnumerator for the DbConnectionStringBuilder,</returns>
		/// <exclude/>
        IDictionaryEnumerator IDictionary.GetEnumerator()
        {
            return qc.Dictionary.GetEnumerator();
        }
        /// <summary>
        /// Removes the entry with the specified key from the DbConnectionStringBuilder instance.
        /// </summary>
        /// <param name="keyword"> the key to be removed from the DbConnectionStringBuilder instance.</param>
		/// <exclude/>
        void IDictionary.Remove(object keyword)
        {
            Remove(ObjectToString(keyword));
        }
        /// <summary>
        /// Returns the connection string associated with this DbConnectionStringBuilder.
        /// </summary>
        /// <returns>The current connection string, as built by this DbConnectionStringBuilder.</returns>
		/// <exclude/>
        public override string ToString()
        {
            // The same text the ConnectionString getter returns.
            return ConnectionString;
        }
        /// <summary>
        /// Retrieves a value corresponding to the supplied key from this DbConnectionStringBuilder.
        /// </summary>
        /// <param name="keyword">The key of the item to retrieve.</param>
        /// <param name="value">The value corresponding to the keyword.</param>
        /// <returns>true if keyword was found within the connection string, false otherwise.</returns>
		/// <exclude/>
        public virtual bool TryGetValue(string keyword, out object value)
        {
            // The cast requires qc.Dictionary to be a Hashtable; any other dictionary type throws
            // InvalidCastException.
            return Utils.TryGetValue((Hashtable)qc.Dictionary, keyword, out value);
        }
        /// <summary>
        /// Gets or sets a value indicating whether the ConnectionString property of the DbConnectionStringBuilder should be visible inside Visual Studio designers.
        /// </summary>
		/// <exclude/>
        [JallaRel1Oracles(false)]
        [JallaRel1Oraclen(JallaRel1Oracleab.b)]
        [JallaRel1Oraclew(true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool BrowsableConnectionString
        {
            get
            {
                return this.qb;
            }
            set
            {
                // The flag is stored before GetProperties runs, so that call sees the new value.
                this.qb = value;
                GetProperties();
            }
        }
        /// <summary>
        /// Gets or sets the connection string associated with the DbConnectionStringBuilder.
        /// </summary>
		/// <exclude/>
        [JallaRel1Oraclev("Data")]
        [JallaRel1Oracleg(JallaRel1Oracleu.a)]
        [JallaRel1Oracleaa("DbConnectionStringconnectionString")]
        public string ConnectionString
        {
            get
            {
                return qc.ToString();
            }
            set
            {
                // Parsing happens first, so if the constructor throws, qc is never replaced.
                DbConnectionOptions parsetable = new DbConnectionOptions(value, Browsableprop(), false);
                foreach (DictionaryEntry entry in parsetable.Dictionary)
                {
                    // Each parsed entry passes through the indexer, which forces string values. A
                    // non-string value throws before the swap below, and any entries written up to
                    // that point stay in the current table.
                    this[(string)entry.Key] = entry.Value;
                }
                // The parsed table replaces the old one outright. Keys not present in the new
                // string are dropped, so setting this property replaces the contents rather than
                // merging them.
                qc = parsetable;
            }
        }
        /// <summary>
        /// Gets the current number of keys that have been explicitly set within this DbConnectionStringBuilder instance.
        /// </summary>
		/// <exclude/>
        [JallaRel1Oracles(false)]
        public virtual int Count
        {
            get
            {
                return qc.Count;
            }
        }

        /// <summary>
        /// Gets a value that indicates whether the DbConnectionStringBuilder has a fixed size.
        /// </summary>
		/// <exclude/>
        [JallaRel1Oracles(false)]
        public virtual bool IsFixedSize
        {
            get
            {
                // Never fixed size or read-only, even though the IList members throw.
                return false;
            }
        }
        /// <summary>
        /// Gets a value that indicates whether the DbConnectionStringBuilder is read-only.
        /// </summary>
		/// <exclude/>

        [JallaRel1Oracles(false)]
        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Gets or sets the value associated with the specified key. 
        /// In C#, this property is the indexer.
        /// </summary>
		/// <exclude/>
        [JallaRel1Oracles(false)]
        public virtual object this[string keyword]
        {
            get
            {
                return qc[keyword];
            }
            set
            {
                // Only string values are stored; null or any other type throws ArgumentException.
                qc[keyword] = ObjectToString(value);
            }
        }
        /// <summary>
        /// Gets an ICollection that contains the keys in the DbConnectionStringBuilder.
        /// </summary>
		/// <exclude/>
        [JallaRel1Oracles(false)]
        public virtual ICollection Keys
        {
            get
            {
                return qc.Dictionary.Keys;
            }
        }
		/// <exclude/>
        ICollection IDictionary.Keys
        {
            get
            {
                return Keys;
            }
        }
		/// <exclude/>
        ICollection IDictionary.Values
        {
            get
            {
                return Values;
            }
        }
		/// <exclude/>
        bool ICollection.IsSynchronized
        {
            get
            {
                // Forwarded to the current table. The ConnectionString setter swaps that table, so
                // a lock taken on SyncRoot before a swap guards only the old table.
                return ((ICollection)qc.Dictionary).IsSynchronized;
            }
        }
		/// <exclude/>
        object ICollection.SyncRoot
        {
            get
            {
                return ((ICollection)qc.Dictionary).SyncRoot;
            }
        }
        /// <summary>
        /// gets or sets the value associated with the specified key.
        /// </summary>
		/// <exclude/>
        object IDictionary.this[object keyword]
        {
            get
            {
                // Through the IDictionary view, keys must be strings or the call throws.
                return this[ObjectToString(keyword)];
            }
            set
            {
                this[ObjectToString(keyword)] = value;
            }
        }
        /// <summary>
        /// Gets an Icollection that contains the values in the DbConnectionStringBuilder.
        /// </summary>
        [JallaRel1Oracles(false)]
        public virtual ICollection Values
        {
            get
            {
                return qc.Values;
            }
        }
        /// <summary>
        /// Compares the connection information in this DbConnectionStringBuilder object with the connection information in the supplied object.
        /// </summary>
        /// <param name="connectionStringBuilder">The DbConnectionStringBuilder to be compared.</param>
        /// <param name="loginOnly">The DbConnectionStringBuilder to be loginOnly.</param>
        /// <returns>true if the contained keyword and value pairs are equal to the keyword/value pairs in the supplied DbConnectionStringBuilder; otherwise, false.</returns>
		/// <exclude/>
        public virtual bool EquivalentTo(DbConnectionStringBuilder connectionStringBuilder, bool loginOnly)
        {
            return EquivalentTo(connectionStringBuilder);
        }

        protected internal void GetProperties()
        {
        }

    }
#endif
}
