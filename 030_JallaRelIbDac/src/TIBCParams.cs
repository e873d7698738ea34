/*
 * TIBCParams is the parameter collection for TIBCSQL; every item is a TIBCParam. Its indexer and
 * lookups cast the base results, and Disconnect walks every item to cut it off from server
 * handles. The owner is kept as given.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

using Borland.Vcl;
using Borland.Delphi;
using JallaRel.Dac;
using JallaRel.IbDac.Units;

namespace JallaRel.IbDac
{
  [Borland.Delphi.TUnitName("JallaRel.IbDac.IBC")]
  public partial class TIBCParams : TDAParams
  {
    /// <summary>
    /// Set once by the constructor; TIBCSQL passes itself.
    /// </summary>
    internal MarshalByRefObject FOwner;
    internal TIBCParam GetItem(int Index)
    {
      TIBCParam Result;
      // The as cast gives null for an item that is not a TIBCParam.
      Result = base[Index] as TIBCParam;
      return Result; /* function return */
    }
    internal void SetItem(int Index, TIBCParam Value)
    {
      base[Index] = (TDAParam)Value;
    }
    /// <summary>
    /// Calls DisconnectObject on each item in index order. An empty collection does nothing.
    /// </summary>
    protected internal void Disconnect()
    {
      for (int i = 0; i <= Count - 1; ++i)
        this[i].DisconnectObject();
    }
    public TIBCParams(MarshalByRefObject Owner)
      : base(TIBCParam.@MetaTIBCParam.@Instance)
    {
      // Turns on FNeedsUpdateItem for this collection before the owner is stored.
      FNeedsUpdateItem = true;
      FOwner = Owner;
    }
    public TIBCParam ParamByName([In] string Value)
    {
      TIBCParam Result;
      Result = base.ParamByName(Value) as TIBCParam;
      return Result; /* function return */
    }
    public TIBCParam FindParam([In] string Value)
    {
      TIBCParam Result;
      Result = base.FindParam(Value) as TIBCParam;
      return Result; /* function return */
    }
    [IndexerName("Items")]
    [Browsable(false)]
    public /* reintroduce */
    new TIBCParam this[int Index]
    {
      set
      {
        SetItem(Index, value);
      }
      get
      {
        return GetItem(Index); /* property getter */
      }
    }

    static TIBCParams()
    {
      RuntimeHelpers.RunClassConstructor(typeof(IBC).TypeHandle);
    }

  }

}
