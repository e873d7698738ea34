/*
 * Reports the SQL that the native MySQL command really runs as an extra "misc" trace event, on top
 * of the base monitor's own tracing. On the before-event trace point, InternalSQLExecute attaches
 * OnExecuteNative to the native command of a TMyCommand, or of a TCustomMyDataSet and its update
 * query, and remembers the traced component in FComponent. On the after-event it detaches the hook
 * and clears FComponent. The first monitor constructed becomes the global MyMonitor, and
 * destroying it clears that slot.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using JallaRel.Dac;

namespace JallaRel.MyDac
{
	[TUnitName("JallaRel.MyDac.MyDacMonitor")]
	public partial class TCustomMySQLMonitor : TCustomDASQLMonitor
	{
		/// <summary>
		/// The component currently being traced, reported as the sender of every native SQL event;
		/// it holds only one component at a time and is null outside a before/after pair.
		/// </summary>
		protected internal Component FComponent = null;
		protected override void InternalSQLExecute(Component Component, [In] string SQL, TDAParams Params, [In] string Caption, TTracePoint ATracePoint, ref uint MessageID)
		{
		 // Hooking happens only when the monitor is active and tfMisc is in TraceFlags; the
		 // TraceFlags default below includes tfMisc.
		 if (this.Active && ((int)TraceFlags & (1 << (int)TDATraceFlag.tfMisc)) != 0)
		 {
		   if (Component is TMyCommand)
		     SetOnExecute(TMyAccessUtils.FICommand(TMyAccessUtils.MetaClass.Instance, Component as TMyCommand), Component, ATracePoint);
		   else if (Component is TCustomMyDataSet)
		   {
		     // The dataset's own native command and its update query's command are both hooked,
		     // and both report the outer dataset as the component.
		     SetOnExecute(TMyAccessUtils.FICommand(TMyAccessUtils.MetaClass.Instance, Component as TCustomMyDataSet), Component, ATracePoint);
		     TCustomMyDataSet
		       UpdateQuery = TDBAccessUtils.GetUpdateQuery(TDBAccessUtils.MetaClass.Instance, Component as TCustomMyDataSet) as TCustomMyDataSet;
		     // The update query is hooked only when it exists and is a TCustomMyDataSet; otherwise
		     // the `as` cast yields null and the step is skipped.
		     if (UpdateQuery != null)
		       SetOnExecute(TMyAccessUtils.FICommand(TMyAccessUtils.MetaClass.Instance, UpdateQuery), Component, ATracePoint);
		   }
		 }
		 // The base trace runs afterwards in both cases, including the after-event call that removes the
		 // hook.
		 base.InternalSQLExecute(Component, SQL, Params, Caption, ATracePoint, ref MessageID);
		}
		void SetOnExecute(TMySQLCommand MySQLCommand, Component Component, TTracePoint ATracePoint)
		{
			// A component with no native command yet is simply not hooked.
			if (MySQLCommand != null)
		   if (ATracePoint == TTracePoint.tpBeforeEvent)
		   {
		     FComponent = Component;
		     MySQLCommand.set_OnExecute( new TExecuteProc(OnExecuteNative));
		   }
		   else
		   {
		     FComponent = null;
		     MySQLCommand.set_OnExecute( null);
		   }
		}
		/// <summary>
		/// Native SQL is forwarded only while a handler is assigned, always flagged as tfMisc.
		/// </summary>
		protected internal void OnExecuteNative([In] string SQL)
		{
			if (FOnSQLEvent != null)
		   FOnSQLEvent(FComponent, SQL, TDATraceFlag.tfMisc);
		}
		public TCustomMySQLMonitor(Component AOwner) : base(AOwner)
		{
			// Only the first instance registers itself as the global monitor; later instances
			// leave the existing one in place.
			if (Units.MyDacMonitor.MyMonitor == null)
		   Units.MyDacMonitor.MyMonitor = this;
		}

		public override void Destroy()
		{
			if (!Disposed_)
		 {
		   // The global slot is cleared only when it points at this instance, so destroying a
		   // second monitor leaves the registered one alone.
		   if (object.Equals(Units.MyDacMonitor.MyMonitor, this))
		     Units.MyDacMonitor.MyMonitor = null;
		   base.Destroy();
		   // The Disposed_ guard makes repeated Destroy calls no-ops.
		   Disposed_ = true;
		 }
		}
		[Browsable(true)]
		[DefaultValue((short)(-1))]
		public bool Active { get { bool Result = (bool)base.Active; return Result; } set { base.Active = value; } }
		[Browsable(true)]
		[DefaultValue((short)(15))]
		public TMonitorOptions Options { get { TMonitorOptions Result = (TMonitorOptions)base.Options; return Result; } set { base.Options = value; } }
		[DefaultValue((short)((1 << (int)TDATraceFlag.tfQPrepare) | (1 << (int)TDATraceFlag.tfQExecute) | (1 << (int)TDATraceFlag.tfError) | (1 << (int)TDATraceFlag.tfConnect) | (1 << (int)TDATraceFlag.tfTransact) | (1 << (int)TDATraceFlag.tfMisc) | (1 << (int)TDATraceFlag.tfParams)))]
		[Browsable(true)]
		public TDATraceFlags TraceFlags { get { TDATraceFlags Result = (TDATraceFlags)base.TraceFlags; return Result; } set { base.TraceFlags = value; } }
		[MethodImpl(MethodImplOptions.Synchronized)]
		[SpecialName]
		public TOnSQLEvent get_OnSQL() { TOnSQLEvent Result = (TOnSQLEvent)base.get_OnSQL(); return Result; }
		[MethodImpl(MethodImplOptions.Synchronized)]
		[SpecialName]
		public void set_OnSQL(TOnSQLEvent Value) { base.set_OnSQL(Value); }
		 /// <summary>
		 /// Forces the MyDacMonitor unit's static initialisation to run before this type is used,
		 /// so its MyMonitor slot is set up before the constructor reads it.
		 /// </summary>
		 static TCustomMySQLMonitor()
		{
			RuntimeHelpers.RunClassConstructor(typeof(JallaRel.MyDac.Units.MyDacMonitor).TypeHandle);
		}
	}
}
