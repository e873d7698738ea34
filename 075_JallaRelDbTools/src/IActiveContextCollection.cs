/*
 * Contract for a collection of contexts that can be read by position or by name, and added to.
 */
using System.Collections;

namespace JallaRel.DbTools{
  public interface IActiveContextCollection: ICollection {

    new IContext this[int index] { get; }

    IContext this[string name] { get; }

    void Add(IContext context);

  }

}
