/*
 * Declares an ordered set of command bars, read by index and searched by bar name through IndexOf.
 */
using System.Collections;

namespace JallaRel.DbTools
{
	public interface ICommandBarCollection : System.Collections.ICollection
	{
        ICommandBar this[int index]
        {get;}

        void Add(ICommandBar commandBar);

        void Remove(ICommandBar commandBar);

		bool Contains(ICommandBar commandBar);

		int IndexOf(string commandBarName);
    }
}
