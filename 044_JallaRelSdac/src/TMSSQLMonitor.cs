/*
 * Logs SQL Server savepoint, rollback-to-savepoint and server info-message events through the
 * shared DAC SQL monitor. The static entry points look up the active monitor and forward to the
 * Internal methods on that instance. Each event is formatted as "text: user@server", added to the
 * monitor output when the options and trace flags allow it, and passed to the OnSQL event handler.
 * The first instance created registers itself in a global slot that Destroy clears again.
 */
using Borland.Delphi;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace JallaRel.Sdac
{
    /// <summary>
    /// Pairs a type name with a VCL field type.
    /// </summary>
    [TUnitName("JallaRel.Sdac.MSSQLMonitor")]
    [StructLayout(LayoutKind.Auto)]
    public struct TTypeInfo
    {
        public string Name;
        public Borland.Vcl.TFieldType DataType;
    }

    [TUnitName("JallaRel.Sdac.MSSQLMonitor")]
    public partial class TMSSQLMonitor : TCustomDASQLMonitor
    {
        /// <summary>
        /// Does nothing unless the monitor is active. The statement is added only when the
        /// moSQLMonitor option bit and the tfTransact trace flag are both set, each tested as 1
        /// shifted left by its ordinal, while the OnSQL handler fires whenever the monitor is
        /// active.
        /// </summary>
        protected internal void InternalTRSavepoint(TCustomDAConnection Connection, string Savepoint)
        {
            if (Active)
            {
                var s = $"Savepoint {Savepoint}: {Connection.Username}@{Connection.Server}";
                if (((int) Options & (1 << (int) TMonitorOption.moSQLMonitor)) != 0 && ((int) TraceFlags & (1 << (int) TDATraceFlag.tfTransact)) != 0)
                    AddStatement(s);
                if (FOnSQLEvent != null)
                    FOnSQLEvent.Invoke(Connection, s, TDATraceFlag.tfTransact);
            }
        }

        protected internal void InternalTRRollbackToSavepoint(TCustomDAConnection Connection, string Savepoint)
        {
            if (Active)
            {
                var s = $"Rollback to savepoint {Savepoint}: {Connection.Username}@{Connection.Server}";
                if (((int) Options & (1 << (int) TMonitorOption.moSQLMonitor)) != 0 && ((int) TraceFlags & (1 << (int) TDATraceFlag.tfTransact)) != 0)
                    AddStatement(s);
                if (FOnSQLEvent != null)
                    FOnSQLEvent.Invoke(Connection, s, TDATraceFlag.tfTransact);
            }
        }

        /// <summary>
        /// Unlike the savepoint methods, the tfMisc trace flag gates the whole method, including
        /// the OnSQL handler.
        /// </summary>
        protected internal void InternalInfoMessage(TCustomDAConnection Connection, string MessageText)
        {
            if (Active && ((int) TraceFlags & (1 << (int) TDATraceFlag.tfMisc)) != 0)
            {
                var s = $"Info Message: {MessageText}: {Connection.Username}@{Connection.Server}";
                if (((int) Options & (1 << (int) TMonitorOption.moSQLMonitor)) != 0)
                    AddStatement(s);
                // The same handle h is passed by reference to the before and after calls, so a
                // value that the first call sets reaches the second call.
                uint h = 0;
                OnCustomMessage(s, Connection, TTracePoint.tpBeforeEvent, ref h);
                OnCustomMessage(s, Connection, TTracePoint.tpAfterEvent, ref h);
                if (FOnSQLEvent != null)
                    FOnSQLEvent.Invoke(Connection, s, TDATraceFlag.tfMisc);
            }
        }

        /// <summary>
        /// Only the first monitor created becomes the global MSMonitor; later instances do not
        /// replace it.
        /// </summary>
        public TMSSQLMonitor(Component AOwner) : base(AOwner)
        {
            if (JallaRel.Sdac.Units.MSSQLMonitor.MSMonitor == null)
                JallaRel.Sdac.Units.MSSQLMonitor.MSMonitor = this;
        }

        public override void Destroy()
        {
            if (!Disposed_)
            {
                // Clears the global slot only if this instance owns it, so destroying a secondary
                // monitor leaves the registered one in place.
                if (object.Equals(JallaRel.Sdac.Units.MSSQLMonitor.MSMonitor, this))
                    JallaRel.Sdac.Units.MSSQLMonitor.MSMonitor = null;
                base.Destroy();
                Disposed_ = true;
            }
        }

        /// <summary>
        /// Calls GetMonitor on Self and, if the result is not null, casts it to TMSSQLMonitor; the
        /// two methods below follow the same pattern.
        /// </summary>
        [TMethod(4u)]
        public static void TRSavepoint(bl Self, TCustomDAConnection Connection, string Savepoint)
        {
            if (Self.GetMonitor() != null)
                (Self.GetMonitor() as TMSSQLMonitor).InternalTRSavepoint(Connection, Savepoint);
        }

        [TMethod(4u)]
        public static void TRRollbackToSavepoint(bl Self, TCustomDAConnection Connection, string Savepoint)
        {
            if (Self.GetMonitor() != null)
                (Self.GetMonitor() as TMSSQLMonitor).InternalTRRollbackToSavepoint(Connection, Savepoint);
        }

        [TMethod(4u)]
        public static void InfoMessage(bl Self, TCustomDAConnection Connection, string MessageText)
        {
            if (Self.GetMonitor() != null)
                (Self.GetMonitor() as TMSSQLMonitor).InternalInfoMessage(Connection, MessageText);
        }

        #region Properties

        [Browsable(true)]
        [DefaultValue((short) -1)]
        public bool Active
        {
            get
            {
                var result = base.Active;
                return result;
            }
            set { base.Active = value; }
        }

        [Browsable(true)]
        [DefaultValue((short) 15)]
        public new TMonitorOptions Options
        {
            get
            {
                var result = base.Options;
                return result;
            }
            set { base.Options = value; }
        }

        /// <summary>
        /// Synchronized locks on this instance, so reading and assigning the handler are serialized
        /// with each other.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public new TOnSQLEvent get_OnSQL()
        {
            return base.get_OnSQL();
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new void set_OnSQL(TOnSQLEvent Value)
        {
            base.set_OnSQL(Value);
        }

        [Browsable(true)]
        [DefaultValue((short) 1643)]
        public new TDATraceFlags TraceFlags
        {
            get
            {
                var result = base.TraceFlags;
                return result;
            }
            set { base.TraceFlags = value; }
        }

        #endregion
    }
}
