/*
 * Gives other threads a read-only view of a shared list of connections. Count and the indexer each
 * lock the inherited thread list, read one value and then unlock it in a finally block, so the
 * lock is released even when the read throws. An entry that is not a TIBCConnection comes back as
 * null from the "as" cast.
 */
using System.ComponentModel;
using JallaRel.Dac;
using Borland.Vcl;
using Borland.Delphi;

namespace JallaRel.IbDac
{
  [TUnitName("JallaRel.IbDac.IBC")]
  public partial class TConnectionList : TThreadList
  {
    internal int GetCount()
    {
      int Result;
      TList List = LockList();
      try
      {
        Result = List.Count;
      }
      finally
      {
        UnlockList();
      }
      return Result;
    }
    
    internal TIBCConnection GetConnection(int i)
    {
      TIBCConnection Result;
      TList List = LockList();
      try
      {
        Result = List[i] as TIBCConnection;
      }
      finally
      {
        UnlockList();
      }
      return Result;
    }
    
    static TConnectionList()
    {
      // Makes sure the IBC unit class has run its type initializer before any member of this class
      // is used.
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Units.IBC).TypeHandle);
    }
    
    [Browsable(false)]
    public int Count
    {
      get
      {
        return GetCount();
      }
    }
    
    [Browsable(false)]
    [System.Runtime.CompilerServices.IndexerName("Items")]
    public TIBCConnection this[int i]
    {
      get
      {
        return GetConnection(i);
      }
    }
  }
}
