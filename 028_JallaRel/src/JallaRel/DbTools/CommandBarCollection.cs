/*
 * Command bar list that contexts hand out; as written, Add and Remove change nothing, the indexer
 * yields null, Contains false and IndexOf -1, so the list stays empty.
 */
using System.Collections;

namespace JallaRel.DbTools
{
	internal class CommandBarCollection : CollectionBase, ICommandBarCollection
	{
		public CommandBarCollection()
		{
		}

		public ICommandBar this[int index]
		{
			get
			{
				return null;
			}
		}
		
		public void Add(ICommandBar commandBar)
		{
			
		}
		
		public void Remove(ICommandBar commandBar)
		{
			
		}
		
		public bool Contains(ICommandBar commandBar)
		{
			return false;
		}
		
		public int IndexOf(string commandBarName)
		{
			return -1;
		}
	}
}
