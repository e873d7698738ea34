/*
 * Holds command bar contexts with unique names on top of CollectionBase. Lookup by name is a
 * linear scan, and the string indexer creates and adds a missing context through
 * CommandService.CreateContext, so it never returns null.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Resources;

namespace JallaRel.DbTools
{
  /// <summary>
  /// Summary description for CommandBarContextCollection.
  /// </summary>
  internal class CommandBarContextCollection : CollectionBase, ICommandBarContextCollection
  {
    CommandService m_commandService;

    public CommandBarContextCollection(CommandService commandService)
    {
      m_commandService = commandService;
    }

    public int Add (ICommandBarContext context)
    {
      // Adding a duplicate name throws. Names are compared with the case-sensitive string ==.
      if(IndexOf(context.Name) > -1)
      {
        throw new Exception(
          string.Format("Context {0} already exists.", context.Name));
      }
      return List.Add (context);
    }

    private int IndexOf(string name)
    {
      // Returns the first match, or -1 when the name is absent.
      int i = -1;
      for (int j = 0; j < Count; j++)
      {
        if (this[j].Name == name)
        {
          i = j;
          break;
        }
      }
      return i;
    }

    public ICommandBarContext this[int index]
    {
      get
      {
        return (ICommandBarContext)List[index];
      }
    }

    public ICommandBarContext this[string name]
    {
      get
      {
        int index = IndexOf(name);
        if (index > -1)
        {
          return this[index];
        }
        else
        {
          // For example, asking for "Editor" when it is absent creates "Editor", adds it and
          // returns it.
          return Add(name);
        }
      }
    }

    public ICommandBarContext Add(string name)
    {
      if (IndexOf(name) > -1)
      {
        throw new Exception(
          string.Format("Context {0} already exists.", name));
      }

      // The new context receives this collection as its owner.
      ICommandBarContext context = m_commandService.CreateContext(name, this);
      List.Add(context);
      return context;
    }

    public void Remove(ICommandBarContext context)
    {
      List.Remove(context);
    }

  }
}
