/*
 * Runs SQL text as data readers or scripts through an IDataConnectionSupport, which supplies
 * commands and lends out locked connections. Each reader overload opens the support, attaches a
 * connection and executes. A finally block then hands any borrowed connection back through
 * UnlockIDbConnection, together with whether support.IsFatalError judged the error fatal.
 * OutputTextToSqlLog writes only when the output and options services exist and the option for
 * that kind of SQL is on.
 */
using System;
using System.Data;
using System.Collections;
using JallaRel.DbTools;


namespace JallaRel.DbTools
{
	public class QueryHelper
	{
		/// <summary>Logs the query under its kind, then runs it as ExecuteReader(support, query, behavior).</summary>
		public static IDataReader ExecuteReader(Utils.SqlType sqlType, IDataConnectionSupport support, string query, CommandBehavior behavior)
		{
			OutputTextToSqlLog(sqlType, query);
			return ExecuteReader(support, query, behavior);
		}

		public static IDataReader ExecuteReader(IDataConnectionSupport support, string query)
		{			
			return ExecuteReader(support, query, CommandBehavior.Default);
		}

		public static IDataReader ExecuteReader(IDataConnectionSupport support, string query, CommandBehavior behavior)
		{
			bool fatal = false;
			IDbCommand command = null;
				
			try
			{
				support.Open();
				
				command = support.CreateCommand(query);
				// The connection is locked only after the command exists. If Open or CreateCommand
				// throws, command is still null and the finally block unlocks nothing.
				command.Connection = support.LockIDbConnection();
			
				return command.ExecuteReader(behavior);
			}
			catch (Exception e)
			{
				fatal = support.IsFatalError(e);
				throw;
			}
			finally
			{
				// This runs on success as well as on failure, so the connection is unlocked as
				// soon as the reader is returned. fatal stays false unless the catch block set it.
				if (command != null && command.Connection != null)
				{
					support.UnlockIDbConnection(command.Connection, fatal);
				}	
			}		
		
		}


		public static IDataReader ExecuteReader(IDataConnectionSupport support, IDbCommand command, string query)
		{
			return ExecuteReader(support, command, query, CommandBehavior.Default);
		}

		public static IDataReader ExecuteReader(IDataConnectionSupport support, IDbCommand command, string query, CommandBehavior behavior)
		{
			if (command == null)
				return ExecuteReader(support, query, behavior);

			bool fatal = false;
			// A command that arrives with a connection keeps it. Only a connection borrowed here
			// is unlocked and then detached by setting command.Connection back to null.
			bool newConnection = (command.Connection == null);

			try
			{
				if (newConnection)
				{
					support.Open();
					command.Connection = support.LockIDbConnection();
				}
				else
				{
					if (command.Connection.State != ConnectionState.Open)
						command.Connection.Open();
				}

				command.CommandText = query;
				return command.ExecuteReader(behavior);

			}
			catch (Exception e)
			{
				fatal = support.IsFatalError(e);
				// A fatal error on the caller's own connection closes the support. A borrowed
				// connection is instead reported as fatal when it is unlocked.
				if (!newConnection && fatal)
					support.Close();

				throw;
			}
			finally
			{
				if (newConnection && command.Connection != null)
				{
					support.UnlockIDbConnection(command.Connection, fatal);
					command.Connection = null;
				}
			}
		}

		public static IDataReader ExecuteReader(IDataConnectionSupport support, string query, Hashtable parameters)
		{			
			bool fatal = false;
			IDbCommand command = null;
				
			try
			{
				support.Open();
				
				command = support.CreateCommand(query);

				// Keys are matched through ToString() to parameters that the support already
				// placed on the command for this query. Each value overwrites that parameter's
				// Value before the connection is attached.
				foreach (DictionaryEntry p in parameters)
				{
					IDataParameter parameter = command.Parameters[p.Key.ToString()] as IDataParameter;
					parameter.Value = p.Value;
				}	
			
				command.Connection = support.LockIDbConnection();
			
				return command.ExecuteReader();
			}
			catch (Exception e)
			{
				fatal = support.IsFatalError(e);
				throw;
			}
			finally
			{
				if (command != null && command.Connection != null)
				{
					support.UnlockIDbConnection(command.Connection, fatal);
				}	
			}		
		
		}


		/// <summary>
		/// Writes text to the SQL log pane of the output window, while the option of its kind
		/// ("SqlLog" + the kind's name) is on.
		/// </summary>
		public static void OutputTextToSqlLog(Utils.SqlType sqlType, string text)
		{
			if (ServiceManager.Output == null || ServiceManager.Options == null)
				return;
			// The kind is named by its first name: the aliases (Current, Ddl, Statement ...) name no option; None is not logged.
			if (sqlType == Utils.SqlType.None)
				return;
			string kind = sqlType == Utils.SqlType.SqlDocument ? "SqlDocument" : sqlType == Utils.SqlType.InternalOperation ? "InternalOperation" : "SchemaObjectEditor";
			object enabled = ServiceManager.Options.GetValue("SqlLog" + kind);
			// Only a boxed true turns logging on; a missing option or a non-bool value leaves it
			// off. For example, SqlDocument reads the option "SqlLogSqlDocument".
			if (enabled is bool && (bool)enabled)
				ServiceManager.Output.OutputString(Utils.ConfigRes.PaneSQLLog, text);
		}

		/// <summary>
		/// Writes a script to the SQL log and runs it on the connection.
		/// </summary>
		public static void ExecuteScript(Utils.SqlType sqlType, IDataConnectionSupport support, string script)
		{
			OutputTextToSqlLog(sqlType, script);
			support.ExecuteNonQuery(script);
		}
	}
}
