/*
 * Typed views over a shared list hold transactions and connections, and a database error carries a
 * numeric code plus an optional component reference. Each collection reads entries through the
 * base list indexer with an as cast, so an entry of another type comes back null instead of
 * throwing. The error's fatal and key-violation checks return false here and are virtual, so a
 * subclass can answer differently.
 */
using System;
using Borland.Vcl;

namespace JallaRel.Dac
{

[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.DBAccess")]
public partial class TDATransactions : TDAList
{
  internal TDATransaction GetItems(int Index)
  {
    TDATransaction Result = null;
    Result = ((TDAList)this)[Index] as TDATransaction;
    return Result;
  }
  
  /// <summary>
  /// The IndexerName attribute publishes this indexer to other .NET languages as Items instead of
  /// the default Item.
  /// </summary>
  [System.Runtime.CompilerServices.IndexerName("Items")]
  [System.ComponentModel.Browsable(false)]
  public TDATransaction this[int Index]
  {
    get
    {
      return GetItems(Index);
    }
  }
}

[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.DBAccess")]
public partial class TDAConnections : TDAList
{
  internal TCustomDAConnection GetItems(int Index)
  {
    TCustomDAConnection Result = null;
    Result = ((TDAList)this)[Index] as TCustomDAConnection;
    return Result;
  }
  
  [System.Runtime.CompilerServices.IndexerName("Items")]
  [System.ComponentModel.Browsable(false)]
  public TCustomDAConnection this[int Index]
  {
    get
    {
      return GetItems(Index);
    }
  }
}

[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.DBAccess")]
public partial class EDAError : Borland.Vcl.EDatabaseError
{
  protected internal int FErrorCode;
  /// <summary>
  /// The constructor leaves this null until the Component property sets it.
  /// </summary>
  protected internal object FComponent;
  
  public EDAError(int ErrorCode, string Msg) : base(Msg)
  {
    FErrorCode = ErrorCode;
  }
  
  public virtual bool IsFatalError()
  {
    return false;
  }

  public virtual bool IsKeyViolation()
  {
    return false;
  }
  
  [System.ComponentModel.Browsable(false)]
  public int ErrorCode
  {
    get
    {
      return FErrorCode;
    }
  }
  
  [System.ComponentModel.Browsable(false)]
  public object Component
  {
    get
    {
      return FComponent;
    }
    set
    {
      FComponent = value;
    }
  }
}

}
