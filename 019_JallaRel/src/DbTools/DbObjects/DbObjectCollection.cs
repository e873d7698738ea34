/*
 * Holds a list of DbObject items for a tree node and fills it on demand through a
 * CreateObjectsDelegate. CreateChildren runs the delegate when forced or not yet filled, then
 * copies the items into the caller's list. Unless StoreReferences is set, adding or assigning an
 * item points its Collection back at this collection, and Remove clears that link. A virtual
 * collection hands its items out and then empties itself. Nested BeginUpdate and EndUpdate calls
 * suppress the ItemRemoving event.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.CommonRes;

namespace JallaRel.DbTools.DbObjects
{
	public class DbObjectCollection : CollectionBase, IDbObjectCollection
	{
		CreateObjectsDelegate createObjects;
		string text = string.Empty;
		string dbObjectTypeName = string.Empty;
		bool canGenerateDdl = true;
		int updateCount;
		IComparer comparer;
		bool isVirtual;
		bool filled;
		bool storeReferences;
		static IComparer defaultComparer = new DbObjectComparer();
		
		public DbObjectCollection(string text, CreateObjectsDelegate createObjects) : 
			this(text, createObjects, null, false)
		{} 

		public DbObjectCollection(string text, CreateObjectsDelegate createObjects, 
			IComparer comparer, bool isVirtual)
		{
			this.text = text;
			this.createObjects = createObjects;
			this.comparer = comparer;
			this.isVirtual = isVirtual;
		}

		public DbObject this[int index] 
		{
			get 
			{
				return ((DbObject)(List[index]));
			}
			set 
			{
				List[index] = value;
				if(!storeReferences)
					((DbObject)(List[index])).Collection = this;
			}
		}

		[Browsable(false)]
		/// <summary>The object type of the items; the same as DbObjectTypeName.</summary>
		public string ItemType
		{
			get { return dbObjectTypeName; }
		}

		public string DbObjectTypeName
		{
			get
			{
				return dbObjectTypeName;
			}
			set
			{
				dbObjectTypeName = value;
			}
		}

		[Browsable(false)]
		public bool CanGenerateDdl
		{
			get
			{
				return canGenerateDdl;
			}
			set
			{
				canGenerateDdl = value;
			}
		}

		[Browsable(false)]
		public bool Filled
		{
			get
			{
				return filled;
			}
			set
			{
				filled = value;
			}
		}

		public bool StoreReferences
		{
			get
			{
				return storeReferences;
			}
			set
			{
				storeReferences = value;
			}
		}

		/// <summary>
		/// Finds the lowest number n, starting at 1, for which typeObject plus n is not already a
		/// name in the collection, compared case-insensitively. For example, with Table1 and Table2
		/// present it returns Table3. The scan restarts after each hit, so unsorted names still
		/// work. A name over 30 characters keeps its number and has its prefix cut so the total is
		/// 30.
		/// </summary>
		public static string GetDefaultObjectName(DbObjectCollection collection, string typeObject)
		{
			int i, defNumber = 1;
			bool found;

			do
			{
				found = false;
				for(i = 0; i < collection.Count; ++i)
					if(string.Compare(collection[i].Name, typeObject + defNumber, true) == 0)
					{
						found = true;
						defNumber++;
						break;
					}
			}
			while(found);
			string defaultName = typeObject + defNumber;
			if(defaultName.Length > 30)
				typeObject = typeObject.Substring(0, 30 - defNumber.ToString().Length);

			return typeObject + defNumber;
		}

		public int Add(IDbObject dbObject)
		{
			return List.Add(dbObject);
		}

		public int AddNew(DbObject value)
		{
			return Add(value);
		}

		/// <summary>
		/// Adds to InnerList directly, so no insert callbacks run; the back-links and the filled
		/// flag are set here by hand instead. A null or empty list changes nothing.
		/// </summary>
		public void AddRange(IList list)
		{
			if(list != null && list.Count > 0)
			{
				InnerList.AddRange(list);
				if(!storeReferences)
					foreach(DbObject dbo in list)
						dbo.Collection = this;
				filled = true;
			}
		}

		public void Clear(bool disposeObjects)
		{
			if(!Virtual && disposeObjects)
				for(int i = 0; i < List.Count; ++i)
					if(List[i] is IDisposable)
						((IDisposable)List[i]).Dispose();
			// Virtual collections skip disposal. The base Clear then resets Filled through
			// OnClearComplete.
			base.Clear();
		}

		public void CopyTo(Array array)
		{
			InnerList.CopyTo(array);
		}

		public override bool Equals(object obj)
		{
			return (this == obj) || (obj != null && this.GetType() == obj.GetType() && Name == ((DbObjectCollection)obj).Name);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public int IndexOf(IDbObject dbObject)
		{
			return List.IndexOf(dbObject);
		}

		public int IndexOf(string objectName)
		{
			if(objectName != null)
			{
				string _objectName = objectName.ToLower();
				for(int i = 0; i < List.Count; ++i)
					if(this[i].Name.ToLower() == _objectName)
						return i;
			}
			return -1;
		}

		/// <summary>
		/// An index past the end appends instead of throwing.
		/// </summary>
		public void Insert(int index, DbObject value)
		{
			if(Count == 0 || index > Count)
				List.Add(value);
			else
				List.Insert(index, value);
		}

		/// <summary>
		/// Works on InnerList, so no remove or insert callbacks fire and item back-links stay as
		/// they are.
		/// </summary>
		public void Move(int oldIndex, int newIndex)
		{
			if(oldIndex != newIndex)
			{
				object dbObject = InnerList[oldIndex];
				InnerList.RemoveAt(oldIndex);
				InnerList.Insert(newIndex, dbObject);
			}
		}

		public void Remove(DbObject value)
		{
			List.Remove(value);
		}

		public void Sort()
		{
			if(comparer != null)
				InnerList.Sort(comparer);
			else
				InnerList.Sort(defaultComparer);
		}

		public void BeginUpdate()
		{
			updateCount++;
		}

		public void EndUpdate()
		{
			if(updateCount > 0)
				updateCount--;
		}

		#region Events

		public event CollectionChangeEventHandler ItemRemoving;

		#endregion

		protected override void OnClearComplete()
		{
			base.OnClearComplete();
			filled = false;
		}

		void CreateObjects(IDbCommandWrapper command, 
			SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			if(createObjects != null)
			{
				// Existing items are cleared and disposed before the refill. A failed fill leaves
				// Filled false, so the next call tries again.
				Clear(true);
				try
				{
					createObjects(List, command, schemaType, asyncOperation);
					filled = true;
				}
				catch(Exception)
				{
					filled = false;
					throw;
				}
				if(comparer != null)
					Sort();
			}
		}

		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			filled = true;
			if(value is DbObject && !storeReferences)
				((DbObject)value).Collection = this;
		}

		protected override void OnRemove(int index, object value)
		{
			base.OnRemove(index, value);
			// A nonzero updateCount, left by BeginUpdate calls without a matching EndUpdate,
			// silences ItemRemoving; EndUpdate never takes the count below zero.
			if(ItemRemoving != null && updateCount == 0)
				ItemRemoving(this, new CollectionChangeEventArgs(index, value));
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);
			if(value is DbObject && !storeReferences)
				((DbObject)value).Collection = null;
		}

		#region IDbObjectCollection Members

		public bool Virtual
		{
			get
			{
				return isVirtual;
			}
			set
			{
				isVirtual = value;
			}
		}

		public string Name
		{
			get
			{
				return text;
			}
		}

		public void CreateChildren(IList list, IDbCommandWrapper command, bool force, 
			SchemaType schemaType, IAsyncOperation asyncOperation)
		{
			// A virtual collection keeps nothing, so it needs a target list.
			if(list == null && isVirtual)
				throw new InvalidOperationException(ErrorsRes.HierarchyIncorrectUsage); 
			
			if(force || !filled)
				CreateObjects(command, schemaType, asyncOperation);
			
			if(list != null)
			{
				foreach(object obj in InnerList)
					list.Add(obj);
				// Emptied after copying, which resets Filled through OnClearComplete, so a virtual
				// collection runs the delegate again on the next call.
				if(isVirtual)
					List.Clear();
			}
		}

		public void ClearChildren()
		{
			List.Clear();
		}

		#endregion

		public override string ToString()
		{
			return text;
		}
	}
}
