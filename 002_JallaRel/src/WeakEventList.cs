/*
 * Keeps subscribers through weak references in a growable array of structs and notifies them by
 * kind. Add puts an entry in the first free slot or grows the array; NotifyAll walks the array,
 * and each entry whose kind matches calls DispatchEvent, which by default calls Close or Reset on
 * the target, and the entry is cleared when dispatch returns false. Trim compacts large arrays,
 * and the enumerator yields targets of entries that still hold a reference.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;

internal partial class WeakEventList : IEnumerable
{
	internal const int KindClose = 1;
	internal const int KindReset = 2;
	/// <summary>
	/// Each slot holds a kind and a weak reference; a cleared slot is reused by the next Add.
	/// </summary>
	private WeakEntry[] entries;
	public void Add(object target)
	{
		AddWithKind(target, 0);
	}
	
	public virtual void AddWithKind(object target, int kind)
	{
		AddEntry(target, kind);
	}
	
	/// <summary>
	/// Takes the first slot whose target reads null, which covers removed, dispatched and collected
	/// entries, and grows only when none is free.
	/// </summary>
	protected void AddEntry(object target, int kind)
	{
		WeakEntry[] current = entries;
		int i;
		for (i = 0; i < current.Length; i++)
		{
			if (current[i].GetTarget() == null)
			{
				// current[i] names the array element itself, so these struct setters change the
				// stored entry, not a copy.
				current[i].SetKind(kind);
				current[i].SetTarget(target);
				return;
			}
		}
		// Growth: 5 slots become 15 and any other length gains 15, e.g. 15 to 30; old entries are
		// copied and the new target goes in the first new slot.
		int newLength = (current.Length == 5 ? 15 : current.Length + 15);
		WeakEntry[] newSubscribers = new WeakEntry[newLength];
		for (int j = 0; j < current.Length; j++)
		{
			newSubscribers[j] = current[j];
		}
		newSubscribers[current.Length].SetKind(kind);
		newSubscribers[current.Length].SetTarget(target);
		entries = newSubscribers;
	}
	
	public IEnumerator GetEnumerator()
	{
		return new WeakEventListEnumerator(entries);
	}
	
	public void NotifyAll(int eventId, int kind, object argument)
	{
		int i;
		WeakEntry[] current;
		// Walks the array captured at the start, so an Add that grows the list or a Trim during
		// dispatch does not change this pass.
		for (current = entries, i = 0; i < current.Length; i++)
		{
			if (current[i].Notify(eventId, kind, argument, this) == true)
				return;
		}
	}
	public void Trim()
	{
		WeakEntry[] current = entries;
		// Past 100 slots the array is rebuilt with only the live subscribers; dead ones are dropped.
		if (current.Length > 100)
		{
			int live = 0;
			for (int j = 0; j < current.Length; j++)
			{
				if (current[j].GetTarget() != null)
					live++;
			}
			int size = 15;
			while (size < live)
				size += 15;
			WeakEntry[] trimmed = new WeakEntry[size];
			int k = 0;
			for (int j = 0; j < current.Length; j++)
			{
				if (current[j].GetTarget() != null)
					trimmed[k++] = current[j];
			}
			entries = trimmed;
		}
	}
	
	public virtual void Remove(object target)
	{
		RemoveEntry(target);
	}
	
	/// <summary>
	/// Clears the first slot holding this exact object by reference; its kind stays, and duplicates
	/// need one call each.
	/// </summary>
	protected void RemoveEntry(object target)
	{
		WeakEntry[] current = entries;
		for (int i = 0; i < current.Length; i++)
		{
			if (target == current[i].GetTarget())
			{
				current[i].SetTarget(null);
				return;
			}
		}
	}
	
	/// <summary>
	/// Kind 1 calls Close and kind 2 calls Reset after casting the target to CloseTarget or
	/// ResetTarget, which throws for a target of another type; returning false makes Notify clear
	/// the entry, so with this default each subscriber is notified once.
	/// </summary>
	protected virtual bool DispatchEvent(int eventId, object target, int kind, object argument)
	{
		if (kind == WeakEventList.KindClose)
		{
			((CloseTarget)target).Close();
		}
		else if (kind == WeakEventList.KindReset)
		{
			((ResetTarget)target).Reset();
		}
		return false;
	}
	#region SubscriberNode
	private struct WeakEntry
	{
		private int kind;
		private WeakReference reference;

		public bool Notify(int eventId, int notifyKind, object argument, WeakEventList list)
		{
			// An entry with no reference returns false, so NotifyAll moves on past a cleared
			// slot.
			if (IsAlive() == false)
				return false;
			// notifyKind 0 reaches every entry; any other value reaches only entries added with
			// that kind.
			if (notifyKind == 0 || notifyKind == kind)
			{
				object target = GetTarget();
				if (target != null)
				{
					// A false result drops the entry: kind and reference are reset, so the slot
					// reads empty.
					if (!list.DispatchEvent(eventId, target, kind, argument))
					{
						kind = 0;
						reference = null;
					}
				}
			}
			return false;
		}
		
		public bool IsAlive()
		{
			return reference != null;
		}
		
		public int GetKind()
		{
			return kind;
		}
		
		public void SetKind(int value)
		{
			kind = value;
		}
		
		public object GetTarget()
		{
			return ArgumentChecker.GetWeakTarget(reference);
		}
		
		public void SetTarget(object target)
		{
			ArgumentChecker.SetWeakTarget(ref reference, target);
		}
	
	}
	#endregion
	
	#region EnumeratorImpl
	private sealed partial class WeakEventListEnumerator : IEnumerator
	{
		private int index;
		private readonly WeakEntry[] entries;
		
		/// <summary>
		/// Advances to the next slot that still holds a reference; from -1 it checks index 0
		/// through Length - 1.
		/// </summary>
		bool IEnumerator.MoveNext()
		{
			int i = index;
			while (i < entries.Length - 1)
			{
				index = i = i + 1;
				if (entries[i].IsAlive() == true)
					return true;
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
				// Can be null when a held target was collected, since MoveNext checks only that a
				// reference is present.
				return entries[index].GetTarget();
			}
		
		}
	}
	#endregion
}
