/*
 * Typed list of ICommandBar objects built on CollectionBase, with lookup by position, by object
 * reference and by bar name.
 */
using System.Collections;

namespace JallaRel.DbTools
{
	internal class CommandBarCollection : CollectionBase, ICommandBarCollection
	{
		public CommandBarCollection()
		{
		}

		#region ICommandBarCollection Members

		public ICommandBar this[int index]
		{
			get { return (ICommandBar)List[index]; }
		}

		public void Add(ICommandBar commandBar)
		{
			List.Add(commandBar);
		}

		public void Remove(ICommandBar commandBar)
		{
			List.Remove(commandBar);
		}

		public bool Contains(ICommandBar commandBar)
		{
			return List.Contains(commandBar);
		}

		/// <summary>
		/// Linear scan that compares each Name for equality and returns the first matching
		/// position, or -1 when no bar has that name.
		/// </summary>
		public int IndexOf(string commandBarName)
		{
			for (int i = 0; i < Count; i++)
				if (this[i].Name == commandBarName)
					return i;

			return -1;
		}

		#endregion
	}
}
