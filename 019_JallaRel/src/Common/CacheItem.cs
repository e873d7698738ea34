/*
 * Wraps a data object in a weak reference that remembers the object's hash code and GC generation,
 * so cache entries can still be hashed and compared after the target is collected. Items carry
 * Next and Prev links for chaining into a doubly linked list, plus an object id and a state that
 * callers set. CacheItemComparer returns 0 for equal items and 1 otherwise, and it uses
 * CacheItem.Equals whenever either side is a CacheItem.
 */
using JallaRel.DbTools;
using System.Collections;
using System;

namespace JallaRel.Common
{
	class CacheItemComparer : IComparer
	{
		/// <summary>
		/// Only tells equal (0) from unequal (1) and never returns a negative value, so it gives no
		/// ordering between items.
		/// </summary>
		public int Compare(object x, object y)
		{
			CacheItem item = x as CacheItem;
			if(item != null)
			{
				if(!item.Equals(y))
					return 1;
				return 0;
			}
			item = y as CacheItem;
			if(item != null)
			{
				if(!item.Equals(x))
					return 1;
				return 0;
			}
			if(!x.Equals(y))
				return 1;
			return 0;
		}
	}
	public class CacheItem: WeakReference
	{
		/// <summary>
		/// Set at construction and refreshed whenever Target is assigned a non-null value, so
		/// GetHashCode stays stable after the target has been collected.
		/// </summary>
		internal int			hashCode;
		/// <summary>
		/// Stays -1 when the item is built with a null target.
		/// </summary>
		private int			generation = -1;
		private CacheItem	next;
		private CacheItem	prev;
		private	object		objectId;
		private CacheItemState	state;

		public CacheItem(object dataObject) : base(dataObject)
		{
			if(dataObject != null)
			{
				hashCode	= dataObject.GetHashCode();
				generation	= GC.GetGeneration(dataObject);
			}
		}

		public override int GetHashCode()
		{
			return hashCode;
		}

		public override bool Equals(object obj)
		{
			if(obj == null) 
				return false;

			if(obj.GetHashCode() != hashCode) 
				return false;
	
			// A dead item equals only itself; any other object fails here, even one with a
			// matching hash code.
			if(obj != this && !IsAlive) return false;

			WeakReference objWeak = obj as WeakReference;
			if(objWeak == null)
			{
				if(!object.ReferenceEquals(obj, Target)) 
					return false;
			}
			else
			{
				if(objWeak.IsAlive != IsAlive)
					return false;
				if(IsAlive && !object.ReferenceEquals(objWeak.Target, Target))
					return false;
			}
			return true;
		}

		public override object Target 
		{
			get 
			{
				return base.Target;
			}
			set 
			{
				if(value != null)
					hashCode = value.GetHashCode();
				base.Target = value;
			}
		}

		public override bool IsAlive 
		{
			get 
			{
				try 
				{
					return base.IsAlive;
				} 
				catch
				{
					return false;
				}
			}
		}

		public CacheItem Next 
		{
			get 
			{
				return next;
			}
			set 
			{
				next = value;
			}
		}

		public CacheItem Prev 
		{
			get 
			{
				return prev;
			}
			set 
			{
				prev = value;
			}
		}

		public int BelongToGeneration 
		{
			get 
			{
				return generation;
			}
			set 
			{
				generation = value;
			}
		}

		public int DataGeneration 
		{
			get 
			{
				return GC.GetGeneration(Target);
			}
		}

		public object ObjectId
		{
			get
			{
				return objectId;
			}
			set
			{
				objectId = value;
			}
		}

		public CacheItemState State
		{
			get
			{
				return state;
			}
			set
			{
				state = value;
			}
		}
	}
}
