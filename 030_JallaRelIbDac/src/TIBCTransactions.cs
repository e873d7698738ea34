/*
 * Gives typed, read-only indexed access to the items of a TDAList as TIBCTransaction, and an item
 * of any other type comes back as null through the "as" cast. The static constructor first makes
 * the IBC unit class run its type initializer.
 */
using System;
using System.ComponentModel;
using Borland.Delphi;
using JallaRel.Dac;

namespace JallaRel.IbDac
{
  [TUnitName("JallaRel.IbDac.IBC")]
  public partial class TIBCTransactions : TDAList
  {
    internal TIBCTransaction GetItems(int Index)
    {
      return base[Index] as TIBCTransaction;
    }
    
    static TIBCTransactions()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Units.IBC).TypeHandle);
    }
    
    [Browsable(false)]
    [System.Runtime.CompilerServices.IndexerName("Items")]
    public TIBCTransaction this[int Index]
    {
      get
      {
        return GetItems(Index);
      }
    }
  }
}
