using System;
using System.Diagnostics;

namespace JallaRel.PostgreSql
{
	/// <summary>Traces the provider's calls (enter, exit, exceptions) to the trace listeners.</summary>
	internal static class PgSqlMonitor
	{
		public const string PgSqlConnectionCommit = "PgSqlConnection.Commit";
		public const string PgSqlConnectionRollback = "PgSqlConnection.Rollback";

		public static readonly TraceSwitch Switch = new TraceSwitch("PgSqlMonitor", "PostgreSQL provider calls");

		public static void WriteMethodEnter(string method, object sender)
		{
			Trace.WriteLineIf(Switch.TraceVerbose, "Enter " + method, "PgSqlMonitor");
		}

		public static void WriteMethodExit(string method, object sender)
		{
			Trace.WriteLineIf(Switch.TraceVerbose, "Exit " + method, "PgSqlMonitor");
		}

		public static void WriteException(Exception exception, object sender)
		{
			Trace.WriteLineIf(Switch.TraceError, exception.Message, "PgSqlMonitor");
		}
	}
}
