/*
 * Contract for contexts indexed by position or by name, where Add builds a context from a name and
 * returns it.
 */
using System.Collections;


namespace JallaRel.DbTools{
  public interface IContextCollection : ICollection {

    new IContext this[int index] { get; }

    IContext this[string name] { get; }

    IContext Add(string name);

    void Remove(IContext context);

  }

}
