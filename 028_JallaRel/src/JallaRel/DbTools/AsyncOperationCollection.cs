/*
 * Keeps IAsyncOperation items in a CollectionBase list, with typed add, remove, lookup by index
 * and lookup by name.
 */
using System.Collections;

namespace JallaRel.DbTools
{
  internal class AsyncOperationCollection: CollectionBase
  {
    public void Remove(IAsyncOperation operation)
    {
      List.Remove(operation);
    }

    public IAsyncOperation this[int index]
    {
      get	{ return (IAsyncOperation)List[index];  }
    }

    public int IndexOf(IAsyncOperation operation)
    {
      return List.IndexOf(operation);
    }

    public int Add(IAsyncOperation operation)
    {
      return List.Add(operation);
    }

    public IAsyncOperation this[string operationName]
    {
      get
      {
        // Scans in list order, so the first operation whose Name matches wins; null comes back
        // when none does.
        for (int i = 0; i < this.List.Count; i++)
        {
          IAsyncOperation operation = this[i];
          if (operation.Name == operationName)
            return (IAsyncOperation)List[i];
        }
        return null;
      }
    }
  }
}
