using System.Collections;

namespace JallaRel.DbTools
{
	public interface ICommandBarControlCollection : System.Collections.ICollection
	{
        /// <summary>
        /// Read-only view; controls are added and removed through ICommandBar, not here.
        /// </summary>
        ICommandBarControl this[int index]
        {get;}

        /// <summary>Used by a bar to take in a control it made itself.</summary>
        void Add(ICommandBarControl control);
    }
}
