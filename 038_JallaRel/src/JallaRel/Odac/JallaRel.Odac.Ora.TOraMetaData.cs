/*
 * An Oracle-specific metadata dataset component that adds almost no logic of its own. It
 * republishes inherited dataset state, filtering, event handlers, the metadata kind and
 * restriction list as browsable members that forward to the base class. It also exposes the
 * inherited Connection as a TOraSession through the Session property.
 */
using Borland.Delphi;
using Borland.Vcl;
using System.ComponentModel;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using JallaRel.Dac;
namespace JallaRel.Odac
{
    [TUnitNameAttribute("JallaRel.Odac.Ora")]
  public partial class TOraMetaData : TDAMetaData
  {
/// <summary>
/// The `as` cast returns null instead of throwing when Connection is unset or holds a connection of
/// another type.
/// </summary>
internal TOraSession GetSession() 
{
TOraSession Result;
  Result = Connection as TOraSession;
  return Result;
}

/// <summary>
/// The value goes straight into the inherited Connection, so GetSession reads back the same object
/// through its cast.
/// </summary>
internal void SetSession(TOraSession Value)
{
  Connection = Value;
}

/// <summary>
/// Like the other properties here, this only forwards to the inherited member, and Browsable(true)
/// makes it show in designer property grids.
/// </summary>
[Browsable(true), DefaultValue((short)0)]
public bool Active
{
  get { bool Result = base.Active; return Result; }
  set { base.Active = value; }
}

[Browsable(true), DefaultValue((short)0)]
public bool Filtered
{
  get { bool Result = base.Filtered; return Result; }
  set { base.Filtered = value; }
}

[Browsable(true)]
public string Filter
{
  get { string Result = base.Filter; return Result; }
  [param: In]
  set { base.Filter = value; }
}

[Browsable(true), DefaultValue((short)0)]
public TFilterOptions FilterOptions
{
  get { TFilterOptions Result = base.FilterOptions; return Result; }
  set { base.FilterOptions = value; }
}

[Browsable(true)]
public string IndexFieldNames
{
  get { string Result = base.IndexFieldNames; return Result; }
  set { base.IndexFieldNames = value; }
}

/// <summary>
/// Each event accessor is marked Synchronized, so on one instance a get and a set of a handler lock
/// the object and cannot interleave.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
public TDataSetNotifyEvent get_BeforeOpen()
{
  TDataSetNotifyEvent Result = base.BeforeOpen; return Result;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
public void set_BeforeOpen(TDataSetNotifyEvent Value)
{
  base.BeforeOpen = Value;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
public TDataSetNotifyEvent get_AfterOpen()
{
  TDataSetNotifyEvent Result = base.AfterOpen; return Result;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
public void set_AfterOpen(TDataSetNotifyEvent Value)
{
  base.AfterOpen = Value;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
public TDataSetNotifyEvent get_BeforeClose()
{
  TDataSetNotifyEvent Result = base.BeforeClose; return Result;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
public void set_BeforeClose(TDataSetNotifyEvent Value)
{
  base.BeforeClose = Value;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
public TDataSetNotifyEvent get_AfterClose()
{
  TDataSetNotifyEvent Result = base.AfterClose; return Result;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
public void set_AfterClose(TDataSetNotifyEvent Value)
{
  base.AfterClose = Value;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
public TDataSetNotifyEvent get_BeforeScroll()
{
  TDataSetNotifyEvent Result = base.BeforeScroll; return Result;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
public void set_BeforeScroll(TDataSetNotifyEvent Value)
{
  base.BeforeScroll = Value;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
public TDataSetNotifyEvent get_AfterScroll()
{
  TDataSetNotifyEvent Result = base.AfterScroll; return Result;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
public void set_AfterScroll(TDataSetNotifyEvent Value)
{
  base.AfterScroll = Value;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
public TFilterRecordEvent get_OnFilterRecord()
{
  TFilterRecordEvent Result = base.OnFilterRecord; return Result;
}

/// <summary>
/// The [In] parameter marks the handler as passed in only; the setter stores it in the inherited
/// event unchanged.
/// </summary>
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
public void set_OnFilterRecord([In] TFilterRecordEvent Value)
{
  base.OnFilterRecord = Value;
}

[Browsable(true)]
public string MetaDataKind
{
  get { string Result = base.MetaDataKind; return Result; }
  [param: In]
  set { base.MetaDataKind = value; }
}

[Browsable(true)]
public TStrings Restrictions
{
  get { TStrings Result = base.Restrictions; return Result; }
  // The setter copies the given list's contents into the inherited list with Assign instead of
  // replacing the reference, so the base keeps its own list object and the caller keeps theirs.
  set { base.Restrictions.Assign(value); }
}

/// <summary>
/// Reads and writes go through GetSession and SetSession, so reading Session gives null when the
/// connection is not a TOraSession.
/// </summary>
[Browsable(true)]
public TOraSession Session
{
  get { TOraSession Result = GetSession(); return Result; }
  set { SetSession(value); }
}

    /// <summary>
    /// Running the Ora unit type's class constructor first ensures its static initialisation has
    /// completed before this type is used.
    /// </summary>
    static TOraMetaData()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.Ora).TypeHandle);
    }
    public TOraMetaData(System.ComponentModel.Component AOwner): base(AOwner)
    { }
  }
}
