/*
 * Keeps a growable array of slots, each pairing a weakly held object with an integer key, so
 * registered objects can be enumerated and disposed in bulk. AddKeyed reuses the first slot whose
 * GetTarget returns null, and grows the array only when none is free. Remove clears the slot that
 * holds a given object. Notify walks the slots and passes each live target whose key matches to
 * DisposeItem, whose return value decides whether the slot is kept. Enumeration yields the targets
 * of slots that still hold a weak reference.
 */
namespace JallaRel.Common
{
	using System;
	using System.Collections;

	internal class WeakReferenceList : IEnumerable
	{
		internal const int FlagOne = 1;
		internal const int FlagTwo = 2;
		internal const int FlagThree = 3;

		private WeakEntry[] items;

		public WeakReferenceList()
		{
			// Starts with five slots, and the first growth jumps straight to 15.
			items = new WeakEntry[5];
		}

		public void Add(object value)
		{
			AddKeyed(value, 0);
		}

		public virtual void AddKeyed(object value, int typeId)
		{
			InsertEntry(value, typeId);
		}

		protected void InsertEntry(object value, int typeId)
		{
			// The local refers to the same array, so indexing it still updates the stored structs
			// in place and does not change copies of them.
			WeakEntry[] _items = items;
			
			int i;
			for (i = 0; i < _items.Length; i++)
			{
				if (_items[i].GetTarget() == null)
				{
					_items[i].SetKey(typeId);
					_items[i].SetTarget(value);
					return;
				}
			}

			// Growth sizes: a full 5-slot array becomes 15, then 30, 45 and so on, adding 15 each
			// time.
			int length = _items.Length == 5 ? 15 : _items.Length + 15;
			WeakEntry[] newItems = new WeakEntry[length];

			for (int j = 0; j < _items.Length; j++)
			{
				newItems[j] = _items[j];
			}

			// The first new slot sits at the old length, e.g. index 5 after growing from 5 to 15
			// slots.
			newItems[_items.Length].SetKey(typeId);
			newItems[_items.Length].SetTarget(value);
			items = newItems;
		}

		public IEnumerator GetEnumerator()
		{
			// The enumerator keeps the array current at this call, so a later growth that replaces
			// items leaves an enumeration already in progress on the old array.
			return new WeakEntryEnumerator(items);
		}

		public void Notify(int typeId, int expectedTypeId, object doNotDispose)
		{
			WeakEntry[] _items = items;

			for (int i = 0; i < _items.Length; i++)
			{
				// The walk stops at the first slot for which NotifyEntry returns true.
				if (_items[i].NotifyEntry(typeId, expectedTypeId, doNotDispose, this))
					return;
			}
		}

		public void TrimEntries()
		{
			WeakEntry[] _items = items;
			// An array larger than 100 slots is replaced by an empty 15-slot array, which drops
			// every registered entry.
			if (_items.Length > 100)
				items = new WeakEntry[15];
		}

		public virtual void Remove(object value)
		{
			RemoveEntry(value);
		}

		protected void RemoveEntry(object value)
		{
			WeakEntry[] _items = items;

			for (int i = 0; i < _items.Length; i++)
			{
				// The == on object compares references, so only the same instance matches, and
				// only the first matching slot is cleared.
				if (value == _items[i].GetTarget())
				{
					_items[i].SetTarget(null);
					return;
				}
			}
		}
		
		/// <summary>
		/// The base version disposes the value and returns false, which makes NotifyEntry reset the
		/// slot's key and reference; an override that returns true keeps the slot.
		/// </summary>
		protected virtual bool DisposeItem(int typeId, object value, int expectedTypeId, object doNotDispose)
		{
			((IDisposable)value).Dispose();
			return false;
		}

		private struct WeakEntry
		{
			private int typeId;
			private WeakReference target;

			public bool NotifyEntry(int typeId, int expected, object doNotDispose, WeakReferenceList objectList)
			{
				if (!IsAlive())
					return true;

				// An expected key of 0 matches every entry; any other value matches only entries
				// stored with exactly that key.
				if (expected == 0 || expected == this.typeId)
				{
					object target = GetTarget();
					if (target != null && !objectList.DisposeItem(typeId, target, this.typeId, doNotDispose))
					{
						this.typeId = 0;
						this.target = null;
					}
				}
				return false;
			}

			public bool IsAlive()
			{
				return target != null;
			}

			public int GetKey()
			{
				return typeId;
			}

			public void SetKey(int typeId)
			{
				this.typeId = typeId;
			}

			public object GetTarget()
			{
				return Utils.GetWeakTarget(target);
			}

			public void SetTarget(object value)
			{
				Utils.SetWeakTarget(ref target, value);
			}
		}

		private sealed class WeakEntryEnumerator : IEnumerator
		{
			private int	index;
			private readonly WeakEntry[] items;

			internal WeakEntryEnumerator(WeakEntry[] items)
			{
				this.items = items;
				this.index = -1;
			}

			bool IEnumerator.MoveNext()
			{
				int i = index;
				while (i < items.Length - 1)
				{
					index = ++i;

					// Slots whose weak reference field is null are skipped, so index only rests on
					// slots that hold one.
					if (items[i].IsAlive())
					{
						return true;
					}
				}

				return false;
			}

			void IEnumerator.Reset()
			{
				index = -1;
			}

			object IEnumerator.Current
			{
				get 
				{ 
					return items[index].GetTarget(); 
				}
			}
		}
	}
}
