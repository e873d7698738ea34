/*
 * Holds one ObjectFilter per object type and finds filters by type with a linear scan. Add throws
 * InvalidOperationException for a type already present. AllObjectsCount sums the object names over
 * all filters.
 */
using System;
using System.Collections;

namespace JallaRel.DbTools.Wizards
{
	public class ObjectFilterCollection: CollectionBase
	{
		public ObjectFilterCollection()
		{
		}

		public ObjectFilter this[int index]
		{
			get
			{
				lock (List.SyncRoot)
				{
					return (ObjectFilter)InnerList[index];
				}
			}
		}

		public ObjectFilter this[string objectType]
		{
			get
			{
				return Find(objectType);
			}
		}

		public int AllObjectsCount
		{
			get
			{
				int count=0;
				foreach (ObjectFilter filter in InnerList)
				{
					count+=filter.ObjectNames.Length;
				}
				return count;
			}
		}

		public int Add(ObjectFilter item)
		{
			if (this[item.ObjectType]!=null)
			{
				throw new InvalidOperationException("The Collection can't contain same object filters.");
			}

			lock (List.SyncRoot)
			{
				return InnerList.Add(item);
			}
		}

		public void CopyTo(Array array)
		{
			InnerList.CopyTo(array);
		}

		public new void Clear()
		{
			InnerList.Clear();
		}

		/// <summary>
		/// Comparison uses ==, so the lookup is case-sensitive. It returns null when no filter
		/// matches.
		/// </summary>
		public ObjectFilter Find(string objectType)
		{
			for (int i=0; i<Count; i++)
			{
				if (this[i].ObjectType==objectType)
				{
					return this[i];
				}
			}
			return null;
		}
	}
}
