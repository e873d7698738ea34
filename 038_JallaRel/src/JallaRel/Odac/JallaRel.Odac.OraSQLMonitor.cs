/*
 * Traces Oracle savepoint and rollback-to-savepoint events. The static TRSavepoint and
 * TRRollbackToSavepoint entry points get the monitor from a factory and call the internal methods.
 * Those methods build a message, add it to the statement list when both the option bit and the
 * trace bit are set, and fire the SQL event handler. The first monitor constructed registers
 * itself in the unit-level OraMonitor slot, and Destroy clears that slot.
 */
using System;
using Borland.Delphi;
using Borland.Vcl;
using System.ComponentModel;
using System.Reflection.Emit;
using JallaRel.Dac;
namespace JallaRel.Odac
{
    [TUnitNameAttribute("JallaRel.Odac.OraSQLMonitor")]
  public partial class TOraSQLMonitor : TCustomDASQLMonitor
  {
/// <summary>
/// CheckActive runs first, and the work only happens while Active; e.g. savepoint "SP1", user "U"
/// and server "S" give "Savepoint SP1: U@S" followed by the GetCompHandle text.
/// </summary>
protected internal void InternalTRSavepoint(TCustomDAConnection Connection, string Savepoint)
{
   CheckActive();
   if (Active)
   {
     string msg = "Savepoint " + Savepoint + ": " + Connection.Username + "@" + Connection.Server + GetCompHandle(Connection);
     // Both sets are cast to int and tested by ordinal bit, so an ordinal of 2 tests mask 1<<2 =
     // 4; both bits must be set before AddStatement runs.
     if (((int)Options & (1 << (int)TMonitorOption.moSQLMonitor)) != 0 && ((int)TraceFlags & (1 << (int)TDATraceFlag.tfTransact)) != 0)
       AddStatement(msg);
     // The handler fires whenever one is assigned, whatever the option and trace bits say.
     if (FOnSQLEvent != null)
       FOnSQLEvent(Connection, msg, TDATraceFlag.tfTransact);
   }
}

protected internal void InternalTRRollbackToSavepoint(TCustomDAConnection Connection, string Savepoint)
{
   CheckActive();
   if (Active)
   {
     string msg = "Rollback to savepoint " + Savepoint + ": " + Connection.Username + "@" + Connection.Server + GetCompHandle(Connection);
     if (((int)Options & (1 << (int)TMonitorOption.moSQLMonitor)) != 0 && ((int)TraceFlags & (1 << (int)TDATraceFlag.tfTransact)) != 0)
       AddStatement(msg);
     if (FOnSQLEvent != null)
       FOnSQLEvent(Connection, msg, TDATraceFlag.tfTransact);
   }
}

    /// <summary>
    /// Only the first monitor built fills the shared OraMonitor slot; later instances leave it
    /// unchanged.
    /// </summary>
    public TOraSQLMonitor(System.ComponentModel.Component AOwner): base(AOwner)
    {
      if (JallaRel.Odac.Units.OraSQLMonitor.OraMonitor == null)
        JallaRel.Odac.Units.OraSQLMonitor.OraMonitor = this;
    }

    /// <summary>
    /// The Disposed_ flag makes repeated calls do nothing, and the slot is cleared only when it
    /// holds this instance.
    /// </summary>
    public override void Destroy()
    {
      if (!Disposed_)
      {
        if (object.Equals(JallaRel.Odac.Units.OraSQLMonitor.OraMonitor, this))
          JallaRel.Odac.Units.OraSQLMonitor.OraMonitor = null;
        base.Destroy();
        Disposed_ = true;
      }
    }

[TMethodAttribute(4u)]
public static void TRSavepoint(TOraSQLMonitor.SqlMonitorFactory Self, JallaRel.Dac.TCustomDAConnection Connection, string Savepoint)
{
// Does nothing when the factory yields no monitor.
if (Self.MonitorOf() != null)
  (Self.MonitorOf() as JallaRel.Odac.TOraSQLMonitor).InternalTRSavepoint(Connection, Savepoint);
}

[TMethodAttribute(4u)]
public static void TRRollbackToSavepoint(TOraSQLMonitor.SqlMonitorFactory Self, JallaRel.Dac.TCustomDAConnection Connection, string Savepoint)
{
if (Self.MonitorOf() != null)
  (Self.MonitorOf() as JallaRel.Odac.TOraSQLMonitor).InternalTRRollbackToSavepoint(Connection, Savepoint);
}

[DefaultValue((short)(-1)), Browsable(true)]
public bool Active
{
  get { bool Result = base.Active; return Result; }
  set { base.Active = value; }
}

/// <summary>
/// `new` hides the inherited members to publish them with their own designer defaults, while the
/// values stay in the base.
/// </summary>
[Browsable(true), DefaultValue((short)15)]
public new JallaRel.Dac.TMonitorOptions Options
{
  get { JallaRel.Dac.TMonitorOptions Result = base.Options; return Result; }
  set { base.Options = value; }
}

[DefaultValue((short)1643), Browsable(true)]
public new JallaRel.Dac.TDATraceFlags TraceFlags
{
  get { JallaRel.Dac.TDATraceFlags Result = base.TraceFlags; return Result; }
  set { base.TraceFlags = value; }
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
public new JallaRel.Dac.TOnSQLEvent get_OnSQL()
{
  JallaRel.Dac.TOnSQLEvent Result = base.get_OnSQL(); return Result;
}

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
public new void set_OnSQL(JallaRel.Dac.TOnSQLEvent Value)
{
  base.set_OnSQL(Value);
}

    static TOraSQLMonitor()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.OraSQLMonitor).TypeHandle);
    }
  }
}
