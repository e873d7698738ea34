/*
 * Fills MySQL autocompletion lists by running queries on the data connection. Database names come
 * first, and each later list is queried once per database, with the database name put into the
 * command. Table and view items load their columns lazily through GetInformationCollection.
 * Function and procedure items load their parameter lists through GetParameterCollection. The
 * shared reader loop checks for cancellation often. A cancellation ends loading quietly with
 * whatever lists were already added, while any other error is logged and rethrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Drawing2D;
using System.Security.Permissions;
using System.Text;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;
using JallaRel.DbTools.MySql;
using VelneNo.Syntax;

internal class MySqlCompletionProvider : CompletionProviderBase
{
	/// <summary>
	/// Each type constant is a distinct power of two, so the values can be used as separate type
	/// flags and map to separate collections.
	/// </summary>
	private const long ColumnsType = 16L;
	private const long TablesType = 64L;
	private const long ViewsType = 128L;
	private const long FunctionsType = 512L;
	private const long ProceduresType = 1024L;
	private const long DatabasesType = 8192L;
	private const long UserDefinedFunctionsType = 35184372088832L;

	/// <summary>
	/// Writes process-wide NameFormats settings before any instance is created, affecting every
	/// user of NameFormats.
	/// </summary>
	static MySqlCompletionProvider()
	{
		NameFormats.ParameterFormat = "{1} {0} {2}";
		NameFormats.NameConverter = ObjectNameConverterProvider.GetInstance();
	}

	public MySqlCompletionProvider(MySqlDataConnectionSupport dataConnection)
		: base(dataConnection)
	{
	}

	public CompletionOptions GetOptions()
	{
		return options;
	}

	public void SetOptions(CompletionOptions value)
	{
		options = value;
	}

	public override void Refresh()
	{
		base.Refresh();
	}

	protected override void LoadCompletions()
	{
		base.LoadCompletions();
		CheckCancellation();

		try
		{
			// Fetch database names first - all other objects depend on it.
			CompletionCollection databases;
			// Passing null as the parent list makes the query run exactly once, with no
			// formatting.
			databases = GetDBObjectCollection(DatabasesType, "SHOW DATABASES", null, false);
			AddCollection(DatabasesType, databases);

			CompletionCollection objectList;
			objectList = databases;

			// Fetch the objects of each database.

			AddCollection(TablesType,
				GetDBObjectCollection(TablesType,
				"SHOW TABLE STATUS FROM {0}", objectList, false));

			AddCollection(ViewsType,
				GetDBObjectCollection(ViewsType,
				"SHOW TABLE STATUS FROM {0}", objectList, false));

			// The information_schema routines table is preferred; mysql.proc is used only when the
			// connection does not report information_schema support. When neither is supported, no
			// procedure or function lists are added.
			if (GetDataConnection().IsSupported("SupportsInformationSchema"))
			{
				AddCollection(ProceduresType,
					GetDBObjectCollection(ProceduresType,
					"SELECT ROUTINE_NAME FROM information_schema.routines WHERE ROUTINE_TYPE = 'PROCEDURE' AND LOWER(ROUTINE_SCHEMA) = LOWER('{0}') ORDER BY ROUTINE_NAME", objectList, true));

				AddCollection(FunctionsType,
					GetDBObjectCollection(FunctionsType,
					"SELECT ROUTINE_NAME FROM information_schema.routines WHERE ROUTINE_TYPE = 'FUNCTION' AND LOWER(ROUTINE_SCHEMA) = LOWER('{0}') ORDER BY ROUTINE_NAME", objectList, true));
			}
			else if (GetDataConnection().IsSupported("SupportsStoredProcs"))
			{
				AddCollection(ProceduresType,
					GetDBObjectCollection(ProceduresType,
					"SELECT name FROM mysql.proc WHERE type = 'PROCEDURE' AND LOWER(db) = LOWER('{0}') ORDER BY name", objectList, true));

				AddCollection(FunctionsType,
					GetDBObjectCollection(FunctionsType,
					"SELECT name FROM mysql.proc WHERE type = 'FUNCTION' AND LOWER(db) = LOWER('{0}') ORDER BY name", objectList, true));
			}

			// User-defined functions are not tied to a database, so this query runs once.
			AddCollection(UserDefinedFunctionsType,
				GetDBObjectCollection(UserDefinedFunctionsType, "SELECT name FROM mysql.func ORDER BY name", null, false));
		}
		catch (OperationAbortedException)
		{
			ErrorLogger.TraceWarning("Cache update was aborted.");
		}
		catch (Exception ex)
		{
			ErrorLogger.TraceException(ex);
			throw;
		}
	}

	/// <summary>
	/// Only when the base class returns 0 for a name is "Udf" tried, so base mappings always take
	/// priority.
	/// </summary>
	protected override long GetFlagsForName(string parameter)
	{
		long objectType;
		objectType = base.GetFlagsForName(parameter);
		if (objectType == 0)
		{
			switch (parameter)
			{
				case "Udf":
					return UserDefinedFunctionsType;
			}
		}

		return objectType;
	}

	/// <summary>
	/// Builds one collection by running commandText once per item in objects, or once when objects
	/// is null. The object type picks the lazy child loader: columns for tables and views,
	/// parameters for functions and procedures, none otherwise.
	/// </summary>
	private CompletionCollection GetDBObjectCollection(long objectType, string commandText, CompletionCollection objects, bool dependsOnDatabase)
	{
		CompletionQuery query;
		bool isTableOrView = false;
		switch (objectType)
		{
			case TablesType:
			case ViewsType:
				query = new CompletionQuery(GetInformationCollection);
				isTableOrView = true;
				break;

			case FunctionsType:
			case ProceduresType:
				query = new CompletionQuery(GetParameterCollection);
				break;

			default:
				query = null;
				break;
		}

		CompletionCollection db;
		db = new CompletionCollection(query);
		// Table-type filtering is on for every list except the database list.
		db.SetFilterTableType(objectType != DatabasesType);
		IDataReader drReferences = null;

		int count;
		count = (objects != null ? objects.Count : 1);
		for (int i = 0; i < count; i++)
		{
			CheckCancellation();
			try
			{
				string cmd = commandText;
				string objectName = string.Empty;

				if (objects != null)
				{
					objectName = ((CompletionItem)objects.GetItem(i)).DisplayText;
					// Names placed inside a quoted string literal are converted and escaped.
					// Otherwise the name is validated as an identifier and quoted when it is a
					// reserved word.
					if (dependsOnDatabase)
					{
						objectName = ObjectNameConverterProvider.GetInstance().ConvertNameForQuery(objectName);
						cmd = string.Format(cmd, EscapeLiteral(objectName));
					}
					else
					{
						string validatedName;
						validatedName = ObjectNameConverterProvider.GetInstance().Validate(objectName, ValidateOptions.DontQuoteAlways | ValidateOptions.QuoteReservedWords);
						if (isTableOrView)
							validatedName = ObjectNameConverterProvider.GetInstance().ConvertSpecSymbols(validatedName, true);
						cmd = string.Format(cmd, validatedName);
					}
					// From here on objectName holds the parent's Name rather than its display
					// text, and each new item records that as its parent.
					objectName = ((CompletionItem)objects.GetItem(i)).Name;
				}

				drReferences = ExecuteReader(cmd);

				CheckCancellation();

				while (drReferences.Read())
				{
					// In the status rows, tables are the rows whose second column is non-empty,
					// and views are the rows whose second column is empty.
					if (objectType == TablesType && drReferences.GetString(1) == string.Empty ||
						objectType == ViewsType && drReferences.GetString(1) != string.Empty)
						continue;

					CheckCancellation();

					string name;
					name = drReferences.GetString(0);

					CompletionItem item;
					item = new CompletionItem(objectName, ObjectNameConverterProvider.GetInstance().Validate(name, ValidateOptions.DontQuoteAlways | ValidateOptions.QuoteReservedWords), objectType, null);
					item.DisplayText = name;
					item.SetDataConnectionSupport(GetDataConnection());
					db.Add(item);
					CheckCancellation();
				}
			}
			finally
			{
				// The reader is closed in finally, so it is released even when CheckCancellation
				// throws partway through the rows.
				if (drReferences != null && !drReferences.IsClosed)
					drReferences.Close();
				drReferences = null;
			}

			CheckCancellation();
			// Derived fields are recomputed after each parent's rows have been added.
			db.ComputeFields();
		}

		return db;
	}

	/// <summary>
	/// Lazily loads the columns of one table or view as child items, then refreshes the parent
	/// collection. Errors are logged and reported through the async error event instead of being
	/// thrown, so the parent collection is returned in either case.
	/// </summary>
	private CompletionCollection GetInformationCollection(CompletionItem dbItem)
	{
		ObjectNameConverterProvider converter;
		converter = ObjectNameConverterProvider.GetInstance();

		string commandText;
		// Builds the qualified name as the validated database name plus "." plus the item name,
		// and passes it through special-symbol conversion.
		commandText = string.Format("SHOW FULL COLUMNS FROM {0}", converter.ConvertSpecSymbols(converter.Validate(dbItem.GetParentName(), ValidateOptions.DontQuoteAlways | ValidateOptions.QuoteReservedWords) + "." + dbItem.Name, true));

		IDataReader drInfo;
		drInfo = null;
		try
		{
			drInfo = ExecuteReader(commandText);

			while (drInfo.Read())
			{
				string colName;
				colName = drInfo.GetString(0);

				CompletionItem item;
				item = new CompletionItem(dbItem.DisplayText, ObjectNameConverterProvider.GetInstance().Validate(colName, ValidateOptions.DontConvertSpecSymbols | ValidateOptions.DontQuoteAlways | ValidateOptions.QuoteReservedWords), ColumnsType, null);
				item.SetParent(dbItem);
				dbItem.AddChild(item);
			}

			(dbItem.GetParentCollection() as CompletionCollection).Refresh(false);
		}
		catch (Exception ex)
		{
			ErrorLogger.TraceException(ex);
			OnUpdateCacheAsyncError(new System.Threading.ThreadExceptionEventArgs(ex));
		}
		finally
		{
			if (drInfo != null && !drInfo.IsClosed)
				drInfo.Close();
		}

		return dbItem.GetParentCollection() as CompletionCollection;
	}

	/// <summary>
	/// Reads the stored param_list for one routine and returns a new one-item collection holding a
	/// copy of dbItem with its parameters filled in. If no row is found, the copy has zero
	/// parameters. On any error it reports the error and returns null.
	/// </summary>
	private CompletionCollection GetParameterCollection(CompletionItem dbItem)
	{
		IDataReader dr;
		dr = null;

		ArrayList paramArray;
		paramArray = new ArrayList();

		string cmdText;
		cmdText = string.Format("SELECT param_list FROM mysql.proc WHERE type = '{0}' AND LOWER(db) = LOWER('{1}') AND name = '{2}'",
			(dbItem.GetItemType() == FunctionsType ? "FUNCTION" : "PROCEDURE"),
			EscapeLiteral(ObjectNameConverterProvider.GetInstance().ConvertNameForQuery(dbItem.GetParentName())),
			EscapeLiteral(ObjectNameConverterProvider.GetInstance().ConvertNameForQuery(dbItem.DisplayText)));

		CompletionItem retValue;
		retValue = new CompletionItem(dbItem);
		try
		{
			dr = ExecuteReader(cmdText);

			if (dr.Read())
			{
				ArrayList @params = new ArrayList();

				if (dr.GetValue(0) != DBNull.Value)
				{
					byte[] paramBytes = (byte[])dr.GetValue(0);
					// The raw bytes are decoded with the system default encoding before parsing.
					MySqlProcedure.ParseParameters(Encoding.Default.GetString(paramBytes), @params, null);

					foreach (DbParameter param in @params)
					{
						string paramDirection = string.Empty;
						switch (param.Direction)
						{
							case ParameterDirection.Input:
								paramDirection = "IN";
								break;
							case ParameterDirection.Output:
								paramDirection = "OUT";
								break;
							case ParameterDirection.InputOutput:
								paramDirection = "IN OUT";
								break;
							// Here continue moves on to the next parameter of the foreach, so
							// return values never appear in the list.
							case ParameterDirection.ReturnValue:
								continue;
						}

						ProcedureParameterInfo pmInfo;
						pmInfo = new ProcedureParameterInfo(((DbObject)param).Name, param.DataType, paramDirection);
						paramArray.Add(pmInfo);
					}
				}
			}
		}
		catch (Exception ex)
		{
			paramArray = null;
			ErrorLogger.TraceException(ex);
			OnUpdateCacheAsyncError(new System.Threading.ThreadExceptionEventArgs(ex));
		}
		finally
		{
			if (dr != null && !dr.IsClosed)
				dr.Close();
		}

		if (paramArray == null)
			return null;

		retValue.Parameters = new ParameterMember[paramArray.Count];
		paramArray.CopyTo(retValue.Parameters);

		CompletionCollection tempCollection;
		tempCollection = new CompletionCollection(false, true);
		tempCollection.Add(retValue);
		return tempCollection;
	}

	/// <summary>
	/// Doubles backslashes and then single quotes, so O'a\b becomes O''a\\b inside a quoted
	/// literal. A null input comes back as null.
	/// </summary>
	private static string EscapeLiteral(string value)
	{
		if (value == null)
			return value;
		return value.Replace("\\", "\\\\").Replace("'", "''");
	}

	private CompletionOptions options;
}
