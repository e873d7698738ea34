/*
 * Carries the position and the affected item of a collection change, for handlers such as
 * DbTable's column-removal handler.
 */
using System;

namespace JallaRel.DbTools.DbObjects
{
	public class CollectionChangeEventArgs : EventArgs
	{
		private int index;
		private object value;

		public CollectionChangeEventArgs(int index, object value)
		{
			this.index = index;
			this.value = value;
		}

		public int Index
		{
			get { return index; }
		}

		public object Value
		{
			get { return value; }
		}
	}
}
