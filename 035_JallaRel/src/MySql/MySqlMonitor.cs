/*
 * Lets at most one monitor be active per process and routes the provider's trace events to it. The
 * active monitor is kept only through a weak reference, which the IsActive setter swaps. When a
 * monitor is activated, the previous one's COM object is disposed and a new one is created for
 * this monitor. The static Trace* methods are the entry points the connection and command code
 * call. Each passes whatever instance is current, or null when none is, to the matching On*
 * handler of DbMonitor. GetParameterInfo refines how parameters are shown in traces.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Security.Permissions;
using JallaRel.Common;

namespace JallaRel.MySql
{
	[LocalizedDescription("MySqlMonitor_Description")]
    [Designer("JallaRel.Common.Design.DbMonitorDesigner, JallaRel.Data.Design")]
	public class MySqlMonitor : DbMonitor
	{
		/// <summary>
		/// Held through a WeakReference, so this static field alone never keeps a monitor alive.
		/// </summary>
		private static WeakReference _instance;

		internal static MySqlMonitor SingletonInstance
		{
			get { return (MySqlMonitor)Utils.GetWeakTarget(_instance); }
			set { Utils.SetWeakTarget(ref _instance, value); }
		}

		/// <summary>
		/// Reads true only while this object is the published instance. The setter acts only when
		/// the value changes. For example, with A active, setting B.IsActive = true disposes A's
		/// COM object, creates B's, then publishes B, after which A.IsActive reads false. Setting
		/// false on the active monitor disposes its own COM object and clears the instance. Setting
		/// false on an inactive one does nothing.
		/// </summary>
		public override bool IsActive
		{
			get { return (SingletonInstance == this); }
			set
			{
				MySqlMonitor oldInstance = SingletonInstance;
				bool oldValue = (oldInstance == this);
				if (oldValue != value)
				{
					if (oldInstance != null)
						oldInstance.DisposeComObject();

					if (value)
						CreateComObject();

					SingletonInstance = value ? this : null;
				}
			}
		}

		protected override string ProviderName
		{
			get { return "MyDirect .NET"; }
		}

		/// <summary>
		/// Keeps the base name, direction and value but reports the provider-specific MySqlType as
		/// the type. The cast means any parameter that is not a MySqlParameter raises
		/// InvalidCastException here.
		/// </summary>
		protected override void GetParameterInfo(IDbDataParameter parameter,
			out string argName, out string argType, out string argDirection, out string argValue)
		{
			base.GetParameterInfo(parameter, out argName, out argType, out argDirection, out argValue);
			argType = ((MySqlParameter)parameter).MySqlType.ToString();
		}

        /// <summary>
        /// Like the other Trace* methods, this forwards to the base handler with the current
        /// SingletonInstance, which is null when no monitor is active or the weak target has been
        /// collected.
        /// </summary>
        internal static void TraceConnect(MonitorTracePoint eventID, MySqlInternalConnection internalConnection, string connectionString)
		{
			OnConnect(SingletonInstance, eventID, internalConnection, connectionString);
		}

        internal static void TraceDisconnect(MonitorTracePoint eventID, MySqlInternalConnection internalConnection)
		{
			OnDisconnect(SingletonInstance, eventID, internalConnection);
		}

		internal static void TraceActivate(MonitorTracePoint eventID, MySqlConnection connection, string connectionString)
		{
			OnActivate(SingletonInstance, eventID, connection, connectionString);
		}

		internal static void TraceDeactivate(MonitorTracePoint eventID, MySqlConnection connection)
		{
			OnDeactivate(SingletonInstance, eventID, connection);
		}

		internal static void TraceExecute(MonitorTracePoint eventID, IDbCommand command, string sqlText, int nRecords)
		{
			OnExecute(SingletonInstance, eventID, command, sqlText, nRecords);
		}

		internal static void TracePrepare(MonitorTracePoint eventID, IDbCommand command, string sqlText)
		{
			OnPrepare(SingletonInstance, eventID, command, sqlText);
		}

        internal static void TraceError(Exception e, MySqlInternalConnection internalConnection)
		{
			OnError(SingletonInstance, e, internalConnection);
		}

		internal static void TraceCommit(MonitorTracePoint eventID, MySqlConnection connection)
		{
			OnCommit(SingletonInstance, eventID, connection);
		}

		internal static void TraceRollback(MonitorTracePoint eventID, MySqlConnection connection)
		{
			OnRollback(SingletonInstance, eventID, connection);
		}

		/// <summary>
		/// New monitors count as enabled unless a caller turns them off.
		/// </summary>
		protected override bool IsEnabledByDefault
		{
			get { return true; }
		}
	}
}
