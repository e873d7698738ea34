using System;
using System.Collections;
using System.Data;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	/// <summary>
	/// Node of Oracle stored code. Its static commands serve the Compile menus of the Oracle nodes:
	/// recompiling an object (ALTER ... COMPILE [DEBUG]), and recompiling the objects it depends on
	/// or those that depend on it, as the server's dependency list names them.
	/// </summary>
	internal class OracleSourceObjectNode : DbSourceObjectNode
	{
		// The kinds of object that ALTER ... COMPILE accepts.
		private const string CompilableTypes = "('PACKAGE', 'PACKAGE BODY', 'PROCEDURE', 'FUNCTION', 'TRIGGER', " +
			"'VIEW', 'TYPE', 'TYPE BODY', 'MATERIALIZED VIEW', 'SYNONYM')";

		public OracleSourceObjectNode(IContainerObject containerObject) : base(containerObject) {}

		/// <summary>
		/// Steps into the stored object in a session of the Oracle debug engine (OracleDebugEngine's id).
		/// </summary>
		public static void Debug(IDbObject dbObject)
		{
			DebugTarget target = new DebugTarget();
			target.DebugEngineId = new Guid("0D9E5319-4918-444f-9A23-BA43F86AF55F");
			target.TargetType = DebugTargetType.ExistingObject;
			target.TargetData = dbObject;
			target.InitialStepKind = StepKind.StepInto;
			ServiceManager.Debugger.StartDebugSession(target);
		}

		public static void Compile(DbObjectNode node, string objectType, bool debug)
		{
			DbObject dbObject = (DbObject) node.NodeObject;
			Run(dbObject.ConnectionSupport,
				new string[] { CompileSql(objectType, dbObject.Owner, dbObject.Name, debug) });
		}

		/// <summary>
		/// Recompiles the objects dbObject depends on, or with dependents true those that depend on it.
		/// </summary>
		public static void CompileDependencies(DbObject dbObject, bool dependents)
		{
			string sql = dependents
				? "SELECT TYPE, OWNER, NAME FROM ALL_DEPENDENCIES WHERE REFERENCED_OWNER = :owner " +
				  "AND REFERENCED_NAME = :name AND TYPE IN " + CompilableTypes
				: "SELECT REFERENCED_TYPE, REFERENCED_OWNER, REFERENCED_NAME FROM ALL_DEPENDENCIES " +
				  "WHERE OWNER = :owner AND NAME = :name AND REFERENCED_TYPE IN " + CompilableTypes;
			ArrayList statements = new ArrayList();
			IDataConnectionSupport support = dbObject.ConnectionSupport;
			IDbConnection connection = support.LockIDbConnection();
			try
			{
				using (IDbCommand command = connection.CreateCommand())
				{
					command.CommandText = sql;
					AddParameter(command, "owner", dbObject.Owner);
					AddParameter(command, "name", dbObject.Name);
					using (IDataReader reader = command.ExecuteReader())
						while (reader.Read())
							statements.Add(CompileSql(reader.GetString(0), reader.GetString(1), reader.GetString(2), false));
				}
			}
			finally
			{
				support.UnlockIDbConnection(connection);
			}
			Run(support, (string[]) statements.ToArray(typeof(string)));
		}

		/// <summary>
		/// The statement that recompiles one object; a body compiles through its specification's
		/// statement (ALTER PACKAGE p COMPILE BODY).
		/// </summary>
		internal static string CompileSql(string objectType, string owner, string name, bool debug)
		{
			string type = objectType.ToUpper();
			string body = "";
			if (type.EndsWith(" BODY"))
			{
				type = type.Substring(0, type.Length - 5);
				body = " BODY";
			}
			return "ALTER " + type + " "
				+ OracleNameConverter.Instance.Validate(owner, ValidateOptions.NoSplit) + "."
				+ OracleNameConverter.Instance.Validate(name, ValidateOptions.NoSplit)
				+ " COMPILE" + (debug ? " DEBUG" : "") + body;
		}

		private static void AddParameter(IDbCommand command, string name, string value)
		{
			IDbDataParameter parameter = command.CreateParameter();
			parameter.ParameterName = name;
			parameter.Value = value;
			command.Parameters.Add(parameter);
		}

		private static void Run(IDataConnectionSupport support, string[] statements)
		{
			ServiceManager.Wait.Start();
			try
			{
				foreach (string sql in statements)
				{
					MiscUtils.AddSqlToOutput(null, sql, true);
					support.ExecuteNonQuery(sql);
				}
			}
			catch (Exception e)
			{
				ServiceManager.Messages.ShowError(DbExplorerWindow, e);
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}
	}
}
