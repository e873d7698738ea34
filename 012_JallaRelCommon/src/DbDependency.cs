/*
 * Tracks a set of database commands and periodically rechecks the tables they read, raising
 * OnChange when a table is reported as changed. Every instance joins a shared static registry. The
 * static Start opens one connection and hands it to each instance, which runs its matching
 * commands schema-only to learn their base tables and builds one unit per table. A timer then
 * calls Check, which asks the subclass's CheckInternal to compare each unit's stored hash,
 * treating the first positive result as a baseline. Stop drops the units whose connection matches
 * a given string and retires instances left with none.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing.Design;
using System.Runtime.CompilerServices;
using System.Threading;

namespace JallaRel.Common
{
	public abstract class DbDependency
	{
		/// <summary>
		/// Registry of every constructed instance across all subclasses; the constructor and Stop
		/// change it under its SyncRoot, and Start and AddCommandDependencyInternal walk it to
		/// reach or compare with other instances.
		/// </summary>
		static IList _dependencies = new ArrayList();

		bool _hasChanges = false;

		/// <summary>
		/// Passed straight to System.Timers.Timer as its interval, so it is in milliseconds; zero
		/// stops StartInternal from creating a timer or running the first check.
		/// </summary>
		int _timeout = 30;
		System.Timers.Timer _timeoutTimer = null;

		IList _commandList;
		IList _tableList;
		/// <summary>
		/// Starts empty and is replaced as a whole array by EnlistRegistrations and Stop rather
		/// than edited in place.
		/// </summary>
		DependencyUnit[] _schemaInfoList;
		/// <summary>
		/// Serialises Check against EnlistRegistrations.
		/// </summary>
		object _lockObject = new object();
		/// <summary>
		/// Set while Check runs so that a tick arriving during a check returns at once instead of
		/// starting a second pass.
		/// </summary>
		bool _busy = false;

		DbDependency.DbDependencyCheckEventHandler _checkHandler;

		DbDependency.OnChangeEventHandler _onChange;

		#region DependencyUnit nested class

		/// <summary>
		/// One watched table: the command and connection it was found through and its schema table
		/// are fixed, while Hash, CheckCommand and Reason carry CheckInternal's state from one
		/// check to the next.
		/// </summary>
		protected class DependencyUnit
		{
			public readonly IDbCommand Command;
			public readonly IDbConnection Connection;
			public readonly DataTable Schema;
			public readonly string TableName;

			public string Hash;
			public IDbCommand CheckCommand;
			public string Reason;
			/// <summary>
			/// Stays true until CheckInternal first returns true, so that first result only sets a
			/// baseline and raises no event.
			/// </summary>
			public bool FirstCheck = true;

			public DependencyUnit(IDbCommand command, IDbConnection connection, DataTable schema, string tableName)
			{
				this.Command = command;
				this.Connection = connection;
				this.Schema = schema;
				this.TableName = tableName;
				Hash = null;
			}
		}

		#endregion

		protected DbDependency()
		{
			_commandList = new ArrayList();
			_tableList = new ArrayList();
			_schemaInfoList = new DependencyUnit[0];

			// Registration is what lets the static Start and Stop reach this instance.
			lock (((ICollection) _dependencies).SyncRoot)
			{
				_dependencies.Add(this);
			}
		}

		/// <summary>
		/// Seeds the command list directly, without the duplicate check done by
		/// AddCommandDependencyInternal.
		/// </summary>
		protected DbDependency(IDbCommand command, int timeout) : this()
		{
			_commandList.Add(command);
			_timeout = timeout;
		}

		/// <summary>
		/// Compares by reference against the command lists of every registered instance, this one
		/// included, so adding the same command object twice throws even on a single instance.
		/// </summary>
		protected void AddCommandDependencyInternal(IDbCommand command)
		{
			foreach (DbDependency dependency in _dependencies)
			{
				foreach (IDbCommand registered in dependency._commandList)
				{
					if (registered == command)
					{
						throw new InvalidOperationException("This command object is already associated with another dependency object.");
					}
				}
			}
			_commandList.Add(command);
		}

		#region static methods

		/// <summary>
		/// The single connection is created by the first registered instance and shared by all of
		/// them; with no instances nothing is opened.
		/// </summary>
		public static void Start(string connectionString)
		{
			IDbConnection connection = null;
			foreach (DbDependency dependency in _dependencies)
			{
				if (connection == null)
				{
					connection = dependency.CreateConnection(connectionString);
					connection.Open();
				}
				dependency.StartInternal(connection);
			}
		}
		/// <summary>
		/// Each unit's connection string and password are compared with connectionString paired
		/// with an empty password.
		/// </summary>
		public static void Stop(string connectionString)
		{
			int i;
			DbDependency dependency;
			ArrayList list;
			int j;
			
			lock (((ICollection) _dependencies).SyncRoot)
			{
				for (i = 0; i < _dependencies.Count; i++)
				{
					dependency = (DbDependency) _dependencies[i];
					list = new ArrayList(dependency._schemaInfoList);
					lock (dependency._schemaInfoList.SyncRoot)
					{
						for (j = 0; j < list.Count; j++)
						{
							if (dependency.CompareConnectionStrings(((DependencyUnit) list[j]).Connection.ConnectionString, dependency.GetPassword(((DependencyUnit) list[j]).Connection), connectionString, string.Empty))
							{
								// j-- keeps the index on the element that slid into the removed
								// slot; i-- below does the same for the registry.
								list.RemoveAt(j--);
							}
						}
					}
					bool removed = list.Count != dependency._schemaInfoList.Length;
					dependency._schemaInfoList = (DependencyUnit[]) list.ToArray(typeof(DependencyUnit));
					// Only an instance that lost units and now has none is retired; one that had
					// no units to begin with stays registered.
					if (removed && dependency._schemaInfoList.Length == 0)
					{
						if (dependency._timeoutTimer != null)
						{
							dependency._timeoutTimer.Stop();
							dependency._timeoutTimer.Dispose();
							dependency._timeoutTimer = null;
						}
						_dependencies.RemoveAt(i--);
					}
				}
			}
		}

		#endregion

		#region internal methods

		/// <summary>
		/// Only commands whose connection compares equal to the shared one, passwords included, are
		/// enlisted; the new units record the shared connection rather than each command's own.
		/// </summary>
		private void StartInternal(IDbConnection connection)
		{
			if (connection == null)
			{
				throw new ArgumentNullException("connection");
			}
			if (_commandList.Count == 0)
			{
				throw new ArgumentException("Commands not specified.");
			}

			ArrayList list = new ArrayList();
			foreach (IDbCommand command in _commandList)
			{
				if (CompareConnectionStrings(command.Connection.ConnectionString, GetPassword(command.Connection), connection.ConnectionString, GetPassword(connection)))
				{
					list.Add(command);
				}
			}
			EnlistRegistrations(list, connection);

			// The timer is created once per instance; a later call adds units but neither a second
			// timer nor an immediate check.
			if ((list.Count > 0) && (_timeoutTimer == null) && _timeout != 0)
			{
				_timeoutTimer = new System.Timers.Timer(_timeout);
				_timeoutTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.OnTimeout);
				_timeoutTimer.Start();
				// Runs at once so each new unit gets its baseline hash before the first tick.
				Check();								
			}
		}

		/// <summary>
		/// CheckInternal updates each unit's hash, reason and check command through ref parameters,
		/// and these are written back whatever it returns. A true result on a unit's first check
		/// only clears FirstCheck; later ones set HasChanges and raise OnChange on the calling
		/// thread, still inside the lock.
		/// </summary>
		private void Check()
		{
			if (_busy)
			{
				return;
			}
			_busy = true;

			try
			{
				string reason;
				string hash;
				IDbCommand checkCommand;
				bool checkResult;

				lock (_lockObject)
				{
					for(int i = 0; i < _schemaInfoList.Length; i++)
					{
						reason = _schemaInfoList[i].Reason;
						hash = _schemaInfoList[i].Hash;
						checkCommand = _schemaInfoList[i].CheckCommand;
						checkResult = CheckInternal(_schemaInfoList[i].Command, _schemaInfoList[i].Connection, _schemaInfoList[i].Schema, _schemaInfoList[i].TableName, ref hash, ref reason, ref checkCommand);
						_schemaInfoList[i].Reason = reason;
						_schemaInfoList[i].Hash = hash;
						_schemaInfoList[i].CheckCommand = checkCommand;
						if (checkResult)
						{
							_schemaInfoList[i].Hash = hash;
							if (_schemaInfoList[i].FirstCheck)
							{
								_schemaInfoList[i].FirstCheck = false;
							}
							else
							{
								// No code here sets it back to false, so HasChanges stays true
								// after the first reported change.
								_hasChanges = true;
								if (_onChange != null)
								{
									_onChange(this, new DbTableChangeEventArgs(_schemaInfoList[i].Command, _schemaInfoList[i].TableName, reason));
								}
							}
						}
					}
				}
			}
			finally
			{
				_busy = false;
			}
		}

		/// <summary>
		/// Existing units are kept and newly found tables are appended.
		/// </summary>
		private void EnlistRegistrations(ArrayList commands, IDbConnection connection)
		{
			ArrayList oldUnits;
			ArrayList unitNames;
			Hashtable unitTable;
			Hashtable openState;
			IDataReader reader;

			lock (_lockObject)
			{
				oldUnits = new ArrayList(_schemaInfoList);
				unitNames = new ArrayList();
				unitTable = new Hashtable();
				openState = new Hashtable();
				foreach (IDbCommand command in commands)
				{
					// Records each connection's original state once, opening closed ones so the
					// schema reads can run.
					if (openState[command.Connection] == null)
					{
						openState[command.Connection] = command.Connection.State;
						if (command.Connection.State == ConnectionState.Closed)
						{
							command.Connection.Open();
						}
					}
				}

				foreach (IDbCommand command in commands)
				{
					// A command that throws is skipped and adds no units.
					try
					{
						// SchemaOnly returns column metadata without rows; each result set of a
						// batch yields one schema table mapped to its command.
						reader = command.ExecuteReader(CommandBehavior.SchemaOnly);
						try
						{
							if (reader.FieldCount > 0)
							{
								do
								{
									unitTable.Add(reader.GetSchemaTable(), command);
								} while (reader.NextResult());
							}
						}
						finally
						{
							if (reader != null)
							{
								((IDisposable) reader).Dispose();
							}
						}
					}
					catch
					{
					}
				}

				// Connections that were closed beforehand are closed again; ones already open stay
				// open.
				foreach (IDbConnection commandConnection in openState.Keys)
				{
					if (((ConnectionState) openState[commandConnection]) == ConnectionState.Closed)
					{
						commandConnection.Close();
					}
				}

				// Hashtable order is unspecified, so when two commands read the same table, which
				// command the unit records does not follow the order of commands.
				foreach (DataTable table in unitTable.Keys)
				{
					foreach (DataRow row in table.Rows)
					{
						string schemaName  = row[System.Data.Common.SchemaTableColumn.BaseSchemaName].ToString();
						string tableName = row[System.Data.Common.SchemaTableColumn.BaseTableName].ToString();
						// Columns lacking a base schema or table, such as computed ones, are
						// skipped; schema dbo and table Orders give dbo.Orders when QuoteIfNeed
						// leaves both unchanged.
						if (schemaName.Length != 0 && tableName.Length != 0)
						{
							string qualifiedTableName = QuoteIfNeed(schemaName) + '.' + QuoteIfNeed(tableName);
							// Duplicates are filtered only among tables found in this call, not
							// against units already held.
							if (unitNames.IndexOf(qualifiedTableName) == -1)
							{
								unitNames.Add(qualifiedTableName);
								oldUnits.Add(new DependencyUnit((IDbCommand) unitTable[table], connection, table, qualifiedTableName));
							}
						}
					}
				}
				_schemaInfoList = (DependencyUnit[]) oldUnits.ToArray(typeof(DependencyUnit));
			}
		}

		#endregion

		#region abstract members

		/// <summary>
		/// Provider hooks: connection matching, identifier quoting, password lookup, connection
		/// creation, and the per-table change test that Check drives.
		/// </summary>
		protected abstract bool CompareConnectionStrings(string connectionString1, string password1, string connectionString2, string password2);
		protected abstract string QuoteIfNeed(string name);
		protected abstract string GetPassword(IDbConnection connection);
		protected abstract IDbConnection CreateConnection(string connectionString);
		protected abstract bool CheckInternal(IDbCommand command, IDbConnection connection, DataTable schema, string tableName, ref string hash, ref string reason, ref IDbCommand checkCommand);
		#endregion

		#region public members

		#region public properties

		/// <summary>
		/// Read only when StartInternal creates the timer, so a later change does not alter a
		/// running timer.
		/// </summary>
		public int CheckTimeout
		{
			get { return _timeout; }
			set { _timeout = value; }
		}

		public bool HasChanges
		{
			get { return _hasChanges; }
		}

		public DbDependency.DbDependencyCheckEventHandler CheckHandler
		{
			get { return _checkHandler; }
			set 
			{
				if (value == null)
					throw new ArgumentNullException("value");
				_checkHandler = value; 
			}
		}

		#endregion

		#region delegates

		public delegate bool DbDependencyCheckEventHandler(object sender, DbDependencyCheckEventArgs e);

		public delegate void OnChangeEventHandler(object sender, DbTableChangeEventArgs e);

		#endregion

		#region events

		/// <summary>
		/// Add and remove lock on the instance through MethodImplOptions.Synchronized.
		/// </summary>
		public event DbDependency.OnChangeEventHandler OnChange
		{
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add { _onChange += value; }
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove { _onChange -= value; }
		}

		#endregion
		#endregion

		#region event handlers

		/// <summary>
		/// Elapsed is raised on a thread-pool thread, so ticks can overlap; the _busy flag in Check
		/// drops an overlapping one.
		/// </summary>
		private void OnTimeout(object sender, System.Timers.ElapsedEventArgs e)
		{
			Check();
		}

		#endregion
	}
}
