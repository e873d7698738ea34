/*
 * Declares command bar contexts reachable by index or name; Add builds one from a name alone.
 */
using System.Collections;

namespace JallaRel.DbTools
{
	public interface ICommandBarContextCollection : ICollection
	{
		ICommandBarContext this[int index] { get;}

		ICommandBarContext this[string name] { get;}

		ICommandBarContext Add(string name);

		void Remove(ICommandBarContext context);

    }
}
