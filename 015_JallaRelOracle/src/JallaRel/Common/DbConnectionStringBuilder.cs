/*
 * Keeps a connection string as a keyword/value dictionary held in the _parser object and exposes
 * it through IDictionary, while the IList add, lookup, index and remove members throw
 * NotSupportedException. The ConnectionString getter reads the text back from _parser. The setter
 * parses new text into a fresh parser, replays each entry through the string indexer, then swaps
 * that parser in. Values must be strings, because the indexer setter and the object-keyed members
 * pass them through ObjectToString. For design tools it implements ICustomTypeDescriptor:
 * GetProperties merges reflected properties with one descriptor per keyword, and the result is
 * cached in _propertyDescriptors until ClearPropertyDescriptors resets it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Text;

namespace JallaRel.Common
{
	public class DbConnectionStringBuilder : IDictionary, IList, ICustomTypeDescriptor
	{
		/// <summary>
		/// Owns the keyword/value data; the ConnectionString setter replaces it as a whole rather
		/// than editing it.
		/// </summary>
		private lt _parser;

		private bool _browsableConnectionString;

		/// <summary>
		/// Cached descriptor set; null means GetCachedProperties must rebuild it. Inside this class
		/// only the BrowsableConnectionString setter and Remove reset it.
		/// </summary>
		private PropertyDescriptorCollection _propertyDescriptors;

		public DbConnectionStringBuilder()
		{
			// GetSynonyms is virtual and called here, so an override runs before the derived
			// constructor's body and cannot rely on fields that body sets; the base version
			// returns null.
			this._parser = new lt("", this.GetSynonyms(), false);
			this._browsableConnectionString = true;
		}

		public DbConnectionStringBuilder(bool useFirstKeyValue)
		{
			this._parser = new lt("", this.GetSynonyms(), useFirstKeyValue);
			this._browsableConnectionString = true;
		}

		/// <summary>
		/// Goes through the indexer, so a non-string value is rejected: Add("Timeout", 30) fails in
		/// ObjectToString because 30 is a boxed int, not a string.
		/// </summary>
		public void Add(string keyword, object value)
		{
			this[keyword] = value;
		}

		public static void AppendKeyValuePair(StringBuilder builder, string keyword, string value)
		{
			lt.a(builder, keyword, value);
		}

		protected virtual Hashtable GetSynonyms()
		{
			return null;
		}

		[DesignOnly((bool)true), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public bool BrowsableConnectionString
		{
			get
			{
				return this._browsableConnectionString;
			}
			set
			{
				this._browsableConnectionString = value;
				// Adding or dropping the ConnectionString descriptor changes the property set, so
				// the cache is dropped and the next GetProperties call rebuilds it.
				this.ClearPropertyDescriptors();
			}
		}

		public virtual void Clear()
		{
			this._parser.v();
		}

		public virtual bool ContainsKey(string keyword)
		{
			ux.a(keyword, "keyword");
			return this._parser.b(keyword);
		}

		/// <summary>
		/// Two builders match when their counts (the value Count returns) are equal and every entry
		/// here has a non-null counterpart under the same key in the other, with string values
		/// equal ignoring case, so "True" and "true" match. A null argument throws
		/// NullReferenceException on the field access.
		/// </summary>
		public virtual bool EquivalentTo(DbConnectionStringBuilder connectionStringBuilder)
		{
			if (this._parser.s() != connectionStringBuilder._parser.s())
			{
				return false;
			}
			IDictionary m_CurrentValue = connectionStringBuilder._parser.q();
			IEnumerator targetEnumerator = this._parser.q().GetEnumerator();
			while (targetEnumerator.MoveNext())
			{
				DictionaryEntry dictionaryEntry = (DictionaryEntry)targetEnumerator.Current;
				object obj = m_CurrentValue[dictionaryEntry.Key];
				object value = dictionaryEntry.Value;
				if (obj == null)
				{
					return false;
				}
				// Both values go through ObjectToString, so a non-string value in either
				// dictionary throws instead of comparing false.
				if (string.Compare(DbConnectionStringBuilder.ObjectToString(obj), DbConnectionStringBuilder.ObjectToString(value), true) != 0)
				{
					return false;
				}
			}
			return true;
		}

		internal Attribute[] GetAttributesFromCollection(AttributeCollection collection)
		{
			Attribute[] array = new Attribute[checked((uint)collection.Count)];
			collection.CopyTo(array, 0);
			return array;
		}

		protected virtual void GetProperties(Hashtable propertyDescriptors)
		{
			// Passing true skips this class's own ICustomTypeDescriptor, so reflection sees the
			// declared properties and does not call back into GetProperties.
			foreach (PropertyDescriptor propertyDescriptor in TypeDescriptor.GetProperties(this, true))
			{
				if ("ConnectionString" != propertyDescriptor.Name)
				{
					// Descriptors are keyed by display name; when two properties share one, the
					// first one met is kept and later ones are dropped.
					string text = this.DisplayNameFor(propertyDescriptor);
					if (!propertyDescriptors.ContainsKey(text))
					{
						Attribute[] array = this.GetAttributesFromCollection(propertyDescriptor.Attributes);
						PropertyDescriptor value = new mo(propertyDescriptor.Name, propertyDescriptor.ComponentType, propertyDescriptor.PropertyType, propertyDescriptor.IsReadOnly, array);
						propertyDescriptors[text] = value;
					}
				}
				else if (this.BrowsableConnectionString)
				{
					propertyDescriptors["ConnectionString"] = propertyDescriptor;
				}
				else
				{
					propertyDescriptors.Remove("ConnectionString");
				}
			}
			// A fixed-size builder publishes only its reflected properties; per-keyword
			// descriptors are added only when IsFixedSize is false, which is this class's default.
			if (this.IsFixedSize)
			{
				return;
			}
			Attribute[] array2 = null;
			foreach (string obj in this.Keys)
			{
				if (!propertyDescriptors.ContainsKey(obj))
				{
					string text2 = this._parser.d(obj);
					Type propertyType;
					// The descriptor type follows the current value: a string that ux.b accepts
					// becomes int, else one that ux.a accepts becomes bool, else it stays string;
					// a null value is typed as string.
					if (text2 != null)
					{
						propertyType = text2.GetType();
						if (typeof(string) == propertyType)
						{
							int num;
							if (ux.b(text2, out num))
							{
								propertyType = typeof(int);
							}
							else
							{
								bool flag;
								if (ux.a(text2, out flag))
								{
									propertyType = typeof(bool);
								}
							}
						}
					}
					else
					{
						propertyType = typeof(string);
					}
					Attribute[] array3 = array2;
					// Password and pwd, in any letter case, get their own array with a Security
					// category; all other keywords share one array created the first time it is
					// needed.
					if (string.Compare("Password", obj, true) == 0 || string.Compare("pwd", obj, true) == 0)
					{
						Attribute[] array4 = new Attribute[3];
						array4[0] = BrowsableAttribute.Yes;
						array4[1] = new CategoryAttribute("Security");
						array4[2] = RefreshPropertiesAttribute.All;
						array3 = array4;
					}
					else if (array2 == null)
					{
						Attribute[] array4 = new Attribute[2];
						array4[0] = BrowsableAttribute.Yes;
						array4[1] = RefreshPropertiesAttribute.All;
						array2 = array4;
						array3 = array2;
					}
					// Keyword descriptors use the builder's runtime type as component type and are
					// never read-only.
					PropertyDescriptor value2 = new mo(obj, base.GetType(), propertyType, false, array3);
					propertyDescriptors[obj] = value2;
				}
			}
		}

		private string DisplayNameFor(PropertyDescriptor descriptor)
		{
			// The first attribute of type yq supplies the name through a(); without one, the
			// descriptor's DisplayName is used.
			foreach (Attribute attribute in descriptor.Attributes)
			{
				if (attribute is yq)
				{
					return ((yq)attribute).a();
				}
			}
			return descriptor.DisplayName;
		}

		/// <summary>
		/// Turns an object key or value into a string; null or a non-string object throws, and no
		/// conversion such as ToString is tried.
		/// </summary>
		private static string ObjectToString(object keyword)
		{
			ux.a(keyword, "keyword");
			string text = keyword as string;
			if (text == null)
			{
				throw new ArgumentException("not a string", "keyword");
			}
			return text;
		}

		/// <summary>
		/// The IList members that add, find, index or remove by position are not supported and
		/// throw NotSupportedException.
		/// </summary>
		int System.Collections.IList.Add(object value)
		{
			throw new NotSupportedException();
		}

		bool System.Collections.IList.Contains(object value)
		{
			throw new NotSupportedException();
		}

		public virtual bool Remove(string keyword)
		{
			ux.a(keyword, "keyword");
			// Returns true whether or not the keyword was present, and drops the descriptor cache
			// since the keyword set may have changed.
			this._parser.c(keyword);
			this.ClearPropertyDescriptors();
			return true;
		}

		public virtual void Reset(string keyword)
		{
			this.Remove(keyword);
		}

		public virtual bool ShouldSerialize(string keyword)
		{
			ux.a(keyword, "keyword");
			// Same test as ContainsKey: a keyword counts as serializable exactly when it is
			// present.
			return this._parser.b(keyword);
		}

		void System.Collections.IList.Remove(object value)
		{
			throw new NotSupportedException();
		}

		void System.Collections.IList.RemoveAt(int index)
		{
			throw new NotSupportedException();
		}

		int System.Collections.IList.IndexOf(object value)
		{
			throw new NotSupportedException();
		}

		void System.Collections.IList.Insert(int index, object value)
		{
			throw new NotSupportedException();
		}

		object System.Collections.IList.this[int index]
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

		IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this._parser.q().GetEnumerator();
		}

		void System.Collections.ICollection.CopyTo(Array array, int index)
		{
			((ICollection)this._parser.q()).CopyTo(array, index);
		}

		void System.Collections.IDictionary.Add(object keyword, object value)
		{
			this.Add(DbConnectionStringBuilder.ObjectToString(keyword), value);
		}

		bool System.Collections.IDictionary.Contains(object keyword)
		{
			return this.ContainsKey(DbConnectionStringBuilder.ObjectToString(keyword));
		}

		IDictionaryEnumerator System.Collections.IDictionary.GetEnumerator()
		{
			return this._parser.q().GetEnumerator();
		}

		void System.Collections.IDictionary.Remove(object keyword)
		{
			this.Remove(DbConnectionStringBuilder.ObjectToString(keyword));
		}

		/// <summary>
		/// These descriptor members pass true so TypeDescriptor uses default reflection for this
		/// instance instead of calling back into this ICustomTypeDescriptor.
		/// </summary>
		AttributeCollection System.ComponentModel.ICustomTypeDescriptor.GetAttributes()
		{
			return TypeDescriptor.GetAttributes(this, true);
		}

		string System.ComponentModel.ICustomTypeDescriptor.GetClassName()
		{
			return TypeDescriptor.GetClassName(this, true);
		}

		string System.ComponentModel.ICustomTypeDescriptor.GetComponentName()
		{
			return TypeDescriptor.GetComponentName(this, true);
		}

		TypeConverter System.ComponentModel.ICustomTypeDescriptor.GetConverter()
		{
			return TypeDescriptor.GetConverter(this, true);
		}

		EventDescriptor System.ComponentModel.ICustomTypeDescriptor.GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent(this, true);
		}

		PropertyDescriptor System.ComponentModel.ICustomTypeDescriptor.GetDefaultProperty()
		{
			return TypeDescriptor.GetDefaultProperty(this, true);
		}

		object System.ComponentModel.ICustomTypeDescriptor.GetEditor(Type editorBaseType)
		{
			return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}

		EventDescriptorCollection System.ComponentModel.ICustomTypeDescriptor.GetEvents()
		{
			return TypeDescriptor.GetEvents(this, true);
		}

		EventDescriptorCollection System.ComponentModel.ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
		{
			return TypeDescriptor.GetEvents(this, attributes, true);
		}

		object System.ComponentModel.ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
		{
			return this;
		}

		protected internal void ClearPropertyDescriptors()
		{
			this._propertyDescriptors = null;
		}

		public override string ToString()
		{
			return this.ConnectionString;
		}

		public virtual bool TryGetValue(string keyword, out object value)
		{
			// The dictionary from _parser.q() is cast to Hashtable before the lookup, so it must
			// be one.
			return ux.a((Hashtable)this._parser.q(), keyword, out value);
		}

		private PropertyDescriptorCollection BuildPropertyCollection(Hashtable propertyDescriptors)
		{
			ICollection keys = propertyDescriptors.Keys;
			// The first array is sized to all keys. Keys with no descriptor are skipped, and the
			// result is trimmed to num entries. The order follows the table's keys, not the order
			// in which descriptors were added.
			PropertyDescriptor[] array = new PropertyDescriptor[checked((uint)keys.Count)];
			object[] array2 = new object[checked((uint)keys.Count)];
			keys.CopyTo(array2, 0);
			int num = 0;
			for (int i = 0; i < array2.Length; i++)
			{
				PropertyDescriptor propertyDescriptor = (PropertyDescriptor)propertyDescriptors[array2[i]];
				if (propertyDescriptor != null)
				{
					checked
					{
						array[num++] = propertyDescriptor;
					}
				}
			}
		    PropertyDescriptor[] array3 = new PropertyDescriptor[checked((uint)num)];
			Array.Copy(array, array3, num);
			return new PropertyDescriptorCollection(array3);
		}

		private PropertyDescriptorCollection GetCachedProperties()
		{
			// Builds the descriptor table only on a cache miss; later calls return the same
			// collection until ClearPropertyDescriptors sets the field back to null. Writes
			// through the indexer, Add and Clear do not reset it, so keywords added that way
			// appear only after a reset.
			PropertyDescriptorCollection propertyDescriptorCollection = this._propertyDescriptors;
			if (propertyDescriptorCollection == null)
			{
				Hashtable hashtable = new Hashtable();
				this.GetProperties(hashtable);
				propertyDescriptorCollection = this.BuildPropertyCollection(hashtable);
				this._propertyDescriptors = propertyDescriptorCollection;
			}
			return propertyDescriptorCollection;
		}

		private PropertyDescriptorCollection FilterProperties(Attribute[] attributes)
		{
			PropertyDescriptorCollection propertyDescriptorCollection = this.GetCachedProperties();
			// Null or empty filters return the cached collection itself; otherwise a new, smaller
			// collection is built.
			if (attributes == null || attributes.Length == 0)
			{
				return propertyDescriptorCollection;
			}
			PropertyDescriptor[] array = new PropertyDescriptor[checked((uint)propertyDescriptorCollection.Count)];
			int num = 0;
			foreach (PropertyDescriptor propertyDescriptor in propertyDescriptorCollection)
			{
				bool flag = true;
				// A descriptor is kept only when each requested attribute is found on it by type
				// and accepts it through Match.
				foreach (Attribute attribute in attributes)
				{
					Attribute attribute2 = propertyDescriptor.Attributes[attribute.GetType()];
					if ((attribute2 == null && !attribute.IsDefaultAttribute()) || !attribute2.Match(attribute))
					{
						flag = false;
						break;
					}
				}
				if (flag)
				{
					checked
					{
						array[num] = propertyDescriptor;
						num++;
					}
				}
			}
		    PropertyDescriptor[] array2 = new PropertyDescriptor[checked((uint)num)];
			Array.Copy(array, array2, num);
			return new PropertyDescriptorCollection(array2);
		}

		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
		{
			return this.GetCachedProperties();
		}

		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
		{
			return this.FilterProperties(attributes);
		}

		[RefreshProperties(RefreshProperties.All), Category("Data"), ae6("DbConnectionStringconnectionString")]
		public string ConnectionString
		{
			get
			{
				return this._parser.t();
			}
			set
			{
				// Parsing always uses false for useFirstKeyValue, whatever the constructor chose.
				// Each parsed value must pass ObjectToString in the indexer. The new parser then
				// replaces the old one, so keywords missing from the new text are gone afterwards.
				lt value2 = new lt(value, this.GetSynonyms(), false);
				System.Collections.IDictionaryEnumerator enumerator = value2.q().GetEnumerator();
				while (enumerator.MoveNext())
				{
					DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
					this[(string)dictionaryEntry.Key] = dictionaryEntry.Value;
				}
				this._parser = value2;
			}
		}

		bool System.Collections.ICollection.IsSynchronized
		{
			get
			{
				return ((ICollection)this._parser.q()).IsSynchronized;
			}
		}

		object System.Collections.ICollection.SyncRoot
		{
			get
			{
				return ((ICollection)this._parser.q()).SyncRoot;
			}
		}

		[BrowsableAttribute(false)]
		public virtual int Count
		{
			get
			{
				return this._parser.s();
			}
		}

		[Browsable(false)]
		public virtual bool IsFixedSize
		{
			get
			{
				return false;
			}
		}

		[BrowsableAttribute(false)]
		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		bool System.Collections.IDictionary.IsFixedSize
		{
			get
			{
				return this.IsFixedSize;
			}
		}

		[BrowsableAttribute(false)]
		public virtual object this[string keyword]
		{
			get
			{
				return this._parser.d(keyword);
			}
			set
			{
				// Every value, from any setter path, is stored as a string; non-string values
				// throw in ObjectToString rather than being converted.
				this._parser.b(keyword, DbConnectionStringBuilder.ObjectToString(value));
			}
		}

		[BrowsableAttribute(false)]
		public virtual ICollection Keys
		{
			get
			{
				return this._parser.q().Keys;
			}
		}

		ICollection System.Collections.IDictionary.Keys
		{
			get
			{
				return this.Keys;
			}
		}

		[BrowsableAttribute(false)]
		public virtual ICollection Values
		{
			get
			{
				return this._parser.x();
			}
		}

		ICollection System.Collections.IDictionary.Values
		{
			get
			{
				return this.Values;
			}
		}

		object System.Collections.IDictionary.this[object keyword]
		{
			get
			{
				return this[DbConnectionStringBuilder.ObjectToString(keyword)];
			}
			set
			{
				this[DbConnectionStringBuilder.ObjectToString(keyword)] = value;
			}
		}

		bool System.Collections.IDictionary.IsReadOnly
		{
			get
			{
				return this.IsReadOnly;
			}
		}

		public virtual bool EquivalentTo(DbConnectionStringBuilder connectionStringBuilder, bool loginOnly)
		{
			// loginOnly is ignored; the result is that of the one-argument EquivalentTo.
			return this.EquivalentTo(connectionStringBuilder);
		}
	}
}
