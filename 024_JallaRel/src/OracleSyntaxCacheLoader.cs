/*
 * This completion source fills the code-completion cache from Oracle dictionary views. LoadCache
 * runs one query per object category and wraps the rows in a Resolver of OracleDataNode tagged
 * with a category flag. Each flag selects a callback that later fetches the node's children on
 * demand: columns, parameters, package or type members, sequence pseudo-columns, or a synonym's
 * target. Abort checks sit between steps, and an abort ends loading quietly. Child queries log
 * failures, report them through FireError and still return a resolver, except the parameter
 * lookups, which return null.
 */
using System;
using System.Collections;
using System.Data;
using System.Threading;
using VelneNo.Syntax;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects.Oracle;
using JallaRel.DbTools.Oracle;

internal partial class OracleSyntaxCacheLoader : CompletionSource
{
	/// <summary>
	/// Each flag is a distinct power of two. AllObjects is 2^44 − 1, so it has every flag defined
	/// here set.
	/// </summary>
	private static class CollectionType
	{
		public const long Attributes = 2L;
		public const long Columns = 16L;
		public const long Tables = 64L;
		public const long Views = 128L;
		public const long MaterializedView = 256L;
		public const long Functions = 512L;
		public const long Procedures = 1024L;
		public const long Package = 2048L;
		public const long Sequence = 4096L;
		public const long Schemas = 8192L;
		public const long Synonym = 16384L;
		public const long TypesAdd = 32768L;
		public const long CollectionTypes = 65536L;
		public const long TypeBody = 2097152L;
		public const long PackageBody = 4194304L;
		public const long AllObjects = 17592186044415L;
	}

	public OracleSyntaxCacheLoader(OracleDataConnectionSupport A_0, ComparerProvider A_1) : base(A_0, A_1)
	{
		// The schema name PUBLIC is what the base class treats as the public schema.
		publicSchema = "PUBLIC";
	}

	/// <summary>
	/// When this is null, string column lengths read in GetTableColumns are not divided by a
	/// character width.
	/// </summary>
	public ServerVersionParser NlsSettings
	{
		get
		{
			return this.nlsSettings;
		}
		set
		{
			this.nlsSettings = value;
		}
	}

	public override void Refresh()
	{
		base.Refresh();
	}

	/// <summary>
	/// Base data loads first, then schemas, tables, views, procedures, functions, packages, package
	/// bodies, sequences and synonyms. Object types and type bodies load only for servers whose
	/// parsed version is at least 80000.
	/// </summary>
	protected override void LoadCache()
	{
		try
		{
			base.LoadCache();

			this.PerformAbortCheck();

			// get all schemas
			SetCollection(CollectionType.Schemas, ProcessObjectsQuery(CollectionType.Schemas, "SELECT owner FROM sys.all_objects group by owner order by owner"));
			// The table query depends on the server version, which is parsed here and again for
			// the type check.
			SetCollection(CollectionType.Tables, ProcessObjectsQuery(CollectionType.Tables, OracleQueries.GetTablesQuery(ServerVersionParser.Parse(((ConnectionHandle)Connection).GetServerVersion()))));

			SetCollection(CollectionType.Views, ProcessObjectsQuery(CollectionType.Views, "SELECT view_name, owner FROM sys.all_views ORDER BY 1"));

			// Procedures ,Function and Packages
			SetCollection(CollectionType.Procedures, ProcessObjectsQuery(CollectionType.Procedures, "SELECT object_name, owner FROM sys.all_objects WHERE object_type = 'PROCEDURE' ORDER BY 1"));
			SetCollection(CollectionType.Functions, ProcessObjectsQuery(CollectionType.Functions, "SELECT object_name, owner FROM sys.all_objects WHERE object_type = 'FUNCTION' ORDER BY 1"));
			SetCollection(CollectionType.Package, ProcessObjectsQuery(CollectionType.Package, "SELECT object_name, owner FROM sys.all_objects WHERE object_type = 'PACKAGE' ORDER BY 1"));
			SetCollection(CollectionType.PackageBody, ProcessObjectsQuery(CollectionType.PackageBody, "SELECT object_name, owner FROM sys.all_objects WHERE object_type = 'PACKAGE BODY' ORDER BY 1"));

			SetCollection(CollectionType.Sequence, ProcessObjectsQuery(CollectionType.Sequence, "SELECT sequence_name, sequence_owner FROM sys.all_sequences ORDER BY 1"));

			// Synonyms whose target name contains a slash are excluded.
			SetCollection(CollectionType.Synonym, ProcessObjectsQuery(CollectionType.Synonym, "SELECT synonym_name, owner FROM sys.all_synonyms WHERE table_name NOT LIKE '%/%' ORDER BY 1"));

			// All data about user defined types is stored in dictionary since version 8.0

			if (ServerVersionParser.Parse(((ConnectionHandle)Connection).GetServerVersion()) >= 80000)
			{
				SetCollection(CollectionType.TypesAdd, ProcessObjectsQuery(CollectionType.TypesAdd, "SELECT type_name, owner FROM sys.all_types WHERE typecode = 'OBJECT' ORDER BY 1"));
				SetCollection(CollectionType.TypeBody, ProcessObjectsQuery(CollectionType.TypeBody, "SELECT object_name, owner FROM sys.all_objects WHERE object_type = 'TYPE BODY'"));
			}
		}
		catch (OperationAbortedException)
		{
			ErrorLogger.LogInfo("Cache update was aborted.");
		}
		catch (Exception e)
		{
			ErrorLogger.LogException(e);
			// Any other failure is logged and then rethrown to the caller.
			throw;
		}
	}

	/// <summary>
	/// The base mapping wins. Oracle-specific names are consulted only when it returns 0, and an
	/// unknown name still yields 0. Array Type and Table Type share one flag.
	/// </summary>
	protected override long GetObjectTypeFlag(string A_0)
	{
		long v = base.GetObjectTypeFlag(A_0);

		if (v == 0)
		{
			switch (A_0)
			{
				case "Package":
					return CollectionType.Package;
				case "Package Body":
					return CollectionType.PackageBody;
				case "Sequence":
					return CollectionType.Sequence;
				case "Synonym":
					return CollectionType.Synonym;
				case "Object Type":
					return CollectionType.TypesAdd;
				case "Object Type Body":
					return CollectionType.TypeBody;
				case "Array Type":
				case "Table Type":
					return CollectionType.CollectionTypes;
				case "Materialized View":
					return CollectionType.MaterializedView;
			}
		}
		return v;
	}

	/// <summary>
	/// Doubles single quotes so a name can sit inside a SQL string literal, for example O'X becomes
	/// O''X. Null passes through.
	/// </summary>
	private static string EscapeLiteral(string value)
	{
		return value == null ? null : value.Replace("'", "''");
	}

	/// <summary>
	/// Categories without a callback, such as schemas and package or type bodies, produce nodes
	/// with no lazy children.
	/// </summary>
	private Resolver ProcessObjectsQuery(long type, string sel)
	{
		ResolveHandler resolver;
		Resolver parents;
		IDataReader dr = null;
		OracleDataNode oraDataNode;

		switch (type)
		{
			case CollectionType.Tables:
			case CollectionType.Views:
				resolver = new ResolveHandler(this.GetTableColumns);
				break;
			case CollectionType.Functions:
			case CollectionType.Procedures:
				resolver = new ResolveHandler(this.GetParameters);
				break;
			case CollectionType.Package:
				resolver = new ResolveHandler(this.ProcessFunctionPackageOverload);
				break;
			case CollectionType.Sequence:
				resolver = new ResolveHandler(this.GetSequencePlaceholders);
				break;
			case CollectionType.TypesAdd:
				resolver = new ResolveHandler(this.ProcessUserTypeOverload);
				break;
			case CollectionType.Synonym:
				resolver = new ResolveHandler(this.GetSchemaSynonymColumns);
				break;
			default:
				resolver = null;
				break;
		}

		PerformAbortCheck();
		parents = new Resolver(resolver);
		// Schema entries are listed without icons.
		parents.ShowIcon = (type != CollectionType.Schemas);

		try
		{
			dr = InternalQuery(sel);
			PerformAbortCheck();

			while (dr.Read())
			{
				PerformAbortCheck();

				string schemaName = dr.GetString(0);
				string ownerName = null;
				string strKeyType = type + " ";

				// A single-column result, such as the schema query, leaves the owner null.
				if (dr.FieldCount > 1)
				{
					ownerName = dr.GetString(1);
					strKeyType = string.Format("{0}{1}.", strKeyType, ownerName);
				}

				// The name is quoted if needed for insertion, while DisplayText keeps the raw
				// dictionary name that the child queries filter on.
				oraDataNode = new OracleDataNode(ownerName, Identifiers.Quote(schemaName, IdentifierQuoteStyle.QuoteIfNeeded), type, null);
				oraDataNode.DisplayText = schemaName;
				parents.Add(oraDataNode);
				PerformAbortCheck();
			}

			PerformAbortCheck();
			// Resolution runs once, after every row has been added.
			parents.DoResolve();
		}
		finally
		{
			// Closing in finally also covers the abort exception thrown mid-read.
			if (dr != null && !dr.IsClosed)
			{
				dr.Close();
			}
		}
		return parents;
	}

	/// <summary>
	/// Reads the columns of one table or view by unquoted owner and raw name, and adds one column
	/// node per row.
	/// </summary>
	private Resolver GetTableColumns(OracleDataNode A_0)
	{
		string sql = string.Format("SELECT column_name, data_type, data_length, data_precision, data_scale FROM sys.all_tab_columns WHERE owner = '{0}' AND table_name = '{1}'", EscapeLiteral(Identifiers.Unquote(A_0.Schema)), EscapeLiteral(A_0.DisplayText));
		Resolver table = new Resolver();
		IDataReader dr = null;

		try
		{
			dr = InternalQuery(sql);
			String colName;
			int colLen, dataPrecision, dataScale;
			// One type object is reused for all rows, and its DataType is overwritten each time.
			OracleColumnType ct = (OracleColumnType)Activator.CreateInstance(typeof(OracleColumnType));
			while (dr.Read())
			{
				colName = Identifiers.Quote(dr.GetString(0), IdentifierQuoteStyle.QuoteIfNeeded);
				colLen = 0;
				dataPrecision = 0;
				dataScale = 0;
				ct.DataType = dr.GetString(1);

				if (ct.IsStringType)
				{
					colLen = dr.GetInt32(2);
					if (nlsSettings != null)
					{
						if (ct.Name == "CHAR" || ct.Name == "VARCHAR2")
						{
							// For example, a VARCHAR2 with data_length 40 and a character width of
							// 4 gives 10.
							colLen /= nlsSettings.GetCharWidth();
						}
						else
						{
							colLen /= nlsSettings.GetByteWidth();
						}
					}
				}
				else if (DataTypeHelper.GetCategory(ct) == "RAW" || DataTypeHelper.GetCategory(ct) == "UROWID")
				{
					colLen = dr.GetInt32(2);
				}
				else if (ct.IsNumericType || ct.IsInterval || ct.IsIntervalDS)
				{
					dataPrecision = dr.IsDBNull(3) ? 0 : dr.GetInt32(3);
					if (ct.IsNumericType && dataPrecision == 0)
					{
						// A numeric column with no stored precision is treated as precision 38.
						dataPrecision = 38;
					}
					dataScale = dr.IsDBNull(4) ? 0 : dr.GetInt32(4);
				}
				OracleColumn.GetColumnTypeString(ct, colLen, dataPrecision, dataScale);
				table.Add(new OracleDataNode(A_0.Schema, A_0.Name, colName, CollectionType.Columns, null));
			}
		}
		catch (Exception e)
		{
			ErrorLogger.LogException(e);
			// On failure the columns read so far are still returned.
			FireError(new System.Threading.ThreadExceptionEventArgs(e));
		}
		finally
		{
			if (dr != null && !dr.IsClosed)
			{
				dr.Close();
			}
		}

		// Marked as needing no resolve, so this list is not queried again.
		table.NeedsResolve = false;
		return table;
	}

	/// <summary>
	/// Lists a package's members from all_arguments, one row per name and overload. The aliased
	/// column holds the lowest argument position, and position 0 is a function's return value.
	/// </summary>
	private Resolver ProcessFunctionPackageOverload(OracleDataNode A_0)
	{
		string s = "SELECT a.object_name, min(a.position) AS object_type, overload FROM sys.all_arguments a WHERE a.owner = '{0}' AND a.package_name = '{1}' GROUP BY object_name, overload ORDER BY object_name, overload";
		string sql = string.Format(s, EscapeLiteral(Identifiers.Unquote(A_0.Schema)), EscapeLiteral(A_0.DisplayText));
		IDataReader dr = null;
		Resolver cr = new Resolver(false, true);

		try
		{
			dr = InternalQuery(sql);
			String stringValue;
			long datatype;
			OracleDataNode packnode = null;

			while (dr.Read())
			{
				stringValue = Identifiers.Quote(dr.GetString(0), IdentifierQuoteStyle.QuoteIfNeeded);
				datatype = CollectionType.Procedures;

				if (dr.GetInt16(1) == 0) // det if the item is a function or procedure
				{
					datatype = CollectionType.Functions;
				}

				// Rows are ordered by name then overload. A null or 1 starts a new member, and
				// each later overload adds one to the member before it. For example, F/1, F/2,
				// P/null gives F with one extra overload, then P.
				if (dr.IsDBNull(2) || Convert.ToInt32(dr.GetValue(2)) == 1) // overload == 1
				{
					packnode = new OracleDataNode(A_0.Schema, A_0.Name, stringValue, datatype, null);
					// Parameters of each member are fetched only when it is expanded.
					packnode.Children = new Resolver(new ResolveHandler(this.GetParametersAndResult));
					cr.Add(packnode);
				}
				else if (packnode != null) // overload > 1
				{
					packnode.Overloads += 1;
				}
			}
		}
		catch (Exception e)
		{
			ErrorLogger.LogException(e);
			FireError(new System.Threading.ThreadExceptionEventArgs(e));
		}
		finally
		{
			if (dr != null && dr.IsClosed == false)
			{
				dr.Close();
			}
		}

		// Marked resolved even when the query failed partway.
		cr.IsResolved = true;
		return cr;
	}

	/// <summary>
	/// Combines a type's non-inherited methods with its attributes. Attribute rows carry the
	/// Attributes flag value in the results column, so the switch sends them to the default case.
	/// </summary>
	private Resolver ProcessUserTypeOverload(OracleDataNode A_0)
	{
		String s = "SELECT m.method_name, results, m.method_type FROM all_type_methods m WHERE type_name = '{1}' AND owner = '{0}' AND inherited = 'NO' UNION ALL SELECT a.attr_name, {2}, a.attr_type_name FROM all_type_attrs a WHERE type_name = '{1}' AND owner = '{0}' ORDER BY 1";
		string t = string.Format(s, EscapeLiteral(Identifiers.Unquote(A_0.Schema)), EscapeLiteral(A_0.DisplayText), CollectionType.Attributes);
		IDataReader r = null;
		Resolver c = new Resolver(false, true);

		try
		{
			r = InternalQuery(t);
			String stringValue;
			OracleDataNode function = null;
			while (r.Read())
			{
				stringValue = Identifiers.Quote(r.GetString(0), IdentifierQuoteStyle.QuoteIfNeeded);
				long datatype;
				switch (r.GetInt32(1))
				{
					case 0:
						datatype = CollectionType.Procedures;
						break;
					case 1:
						datatype = CollectionType.Functions;
						break;
					default:
						datatype = CollectionType.Attributes;
						break;
				}

				// in case the method is overloaded and the parameter (object) is different
				if (function != null && datatype == function.Type && String.Compare(stringValue, function.Name) == 0)
				{
					function.Overloads++; // increment overload number
				}
				else
				{
					function = new OracleDataNode(A_0.Schema, A_0.Name, stringValue, datatype, null);
					if (datatype != CollectionType.Attributes) // the given type has attributs that don't contain parameter list
					{
						function.Children = new Resolver(new ResolveHandler(this.GetTypeMethodParameters));
					}

					c.Add(function);
				}
			}
		}
		catch (Exception e)
		{
			ErrorLogger.LogException(e);
			FireError(new System.Threading.ThreadExceptionEventArgs(e));
		}
		finally
		{
			if (r != null && r.IsClosed == false)
			{
				r.Close();
			}
		}

		c.IsResolved = true;
		return c;
	}

	/// <summary>
	/// Fetches top-level arguments of a package member, using the node's OwnerSchema as owner and
	/// its Schema as the package name. It builds one copy of the node per overload value.
	/// </summary>
	private Resolver GetParametersAndResult(OracleDataNode parentNode)
	{
		IDataReader dr = null;
		string sql = string.Format("SELECT argument_name, data_type, in_out, overload FROM all_arguments WHERE data_level = 0 AND object_name = '{0}' AND owner = '{1}' AND {2}", EscapeLiteral(parentNode.DisplayText), EscapeLiteral(Identifiers.Unquote(parentNode.OwnerSchema)), string.Format("package_name = '{0}'", EscapeLiteral(Identifiers.Unquote(parentNode.Schema))));
		Resolver resParams = new Resolver(false, true);
		Hashtable overloadTable = new Hashtable();

		try
		{
			dr = InternalQuery(sql);

			while (dr.Read())
			{
				String stringValue = string.Empty;
				if (!dr.IsDBNull(3))
				{
					stringValue = dr.GetString(3);
				}

				// Rows with no overload value are grouped under the empty string.
				if (!overloadTable.ContainsKey(stringValue))
				{
					overloadTable.Add(stringValue, new ArrayList());
				}

				// An unnamed argument is treated as the function's return value.
				String paramName = dr.IsDBNull(0) ? String.Empty : dr.GetString(0);
				(overloadTable[stringValue] as ArrayList).Add(new OracleParameter(paramName, dr.GetString(1), dr.GetString(2)));
			}
		}
		catch (Exception e)
		{
			// Any failure returns null rather than partial results.
			overloadTable = null;
			ErrorLogger.LogException(e);
			FireError(new ThreadExceptionEventArgs(e));
		}
		finally
		{
			if (dr != null && !dr.IsClosed)
			{
				dr.Close();
			}
		}

		if (overloadTable == null)
		{
			return null;
		}

		// Hashtable enumeration order is unspecified, so overload nodes come out in no fixed
		// order.
		foreach (string sPackageId in overloadTable.Keys)
		{
			ArrayList aList = (ArrayList)overloadTable[sPackageId];
			OracleDataNode newParentNode = new OracleDataNode(parentNode);
			bool appendResult = false;

			foreach (OracleParameter op in aList)
			{
				if (op.Name == String.Empty)
				{
					newParentNode.DataType = op.DataType;
					appendResult = true;
				}
			}

			if (appendResult)
				aList.RemoveAt(0);

			newParentNode.Parameters = new ParameterMember[aList.Count];
			// Every copy records the total group count, so three overload values give three nodes
			// that each show 3.
			newParentNode.Overloads = overloadTable.Count;
			aList.CopyTo(newParentNode.Parameters);
			resParams.Add(newParentNode);
		}

		return resParams;
	}

	/// <summary>
	/// Type methods take the same path as package members.
	/// </summary>
	private Resolver GetTypeMethodParameters(OracleDataNode A_0)
	{
		return this.GetParametersAndResult(A_0);
	}

	/// <summary>
	/// Standalone procedures and functions only, since package_name must be null. The result is a
	/// one-node resolver whose copy of the node holds the parameters, with the return type taken
	/// from the unnamed row.
	/// </summary>
	private Resolver GetParameters(OracleDataNode A_0)
	{
		IDataReader dr = null;
		ArrayList aList = new ArrayList();
		string sql = string.Format("SELECT argument_name, data_type, in_out, overload FROM all_arguments WHERE data_level = 0 AND object_name = '{0}' AND owner = '{1}' AND {2}", EscapeLiteral(A_0.DisplayText), EscapeLiteral(Identifiers.Unquote(A_0.Schema)), "package_name is NULL");

		OracleDataNode newParentNode = new OracleDataNode(A_0);
		try
		{
			dr = InternalQuery(sql);

			while (dr.Read())
			{
				if (dr.IsDBNull(0))
				{
					newParentNode.DataType = dr.GetString(1);
				}
				else
				{
					String s = dr.GetString(0);
					OracleParameter p = new OracleParameter(s, dr.GetString(1), dr.GetString(2));
					aList.Add(p);
				}
			}

			newParentNode.ParamText = string.Format("({0})", newParentNode.ParamText);
		}
		catch (Exception e)
		{
			aList = null;
			ErrorLogger.LogException(e);
			FireError(new ThreadExceptionEventArgs(e));
		}
		finally
		{
			if (dr != null && !dr.IsClosed)
			{
				dr.Close();
			}
		}

		// A failed query returns null instead of an empty parameter list.
		if (aList == null) return null;

		newParentNode.Parameters = new ParameterMember[aList.Count];
		aList.CopyTo(newParentNode.Parameters);
		Resolver parameters = new Resolver(false, true);
		parameters.Add(newParentNode);
		return parameters;
	}

	/// <summary>
	/// No query is run: each sequence gets the two pseudo-columns as function nodes.
	/// </summary>
	private Resolver GetSequencePlaceholders(OracleDataNode A_0)
	{
		string[] types = { "CURRVAL", "NEXTVAL" };
		Resolver resolver = new Resolver();

		foreach (string sType in types)
		{
			resolver.Add(new OracleDataNode(A_0.Schema, A_0.Name, sType, CollectionType.Functions, null));
		}

		resolver.IsResolved = true;
		return resolver;
	}

	/// <summary>
	/// Looks up the synonym's target through all_synonyms joined to all_objects, and uses only the
	/// first row as the quoted schema and name.
	/// </summary>
	private Resolver GetSchemaSynonymColumns(OracleDataNode A_0)
	{
		string[] valArray = null;
		IDataReader dr = null;
		Resolver synResolver = new Resolver(false, true);
		string sql = "SELECT o.object_name, o.owner, o.object_type FROM all_synonyms s, all_objects o WHERE s.owner = '{0}' AND s.synonym_name = '{1}' AND s.table_owner = o.owner AND s.table_name = o.object_name";
		sql = String.Format(sql, EscapeLiteral(Identifiers.Unquote(A_0.Schema)), EscapeLiteral(A_0.DisplayText));

		try
		{
			dr = InternalQuery(sql);
			if (dr.Read())
			{
				valArray = new string[2];
				valArray[0] = Identifiers.Quote(dr.GetString(1), IdentifierQuoteStyle.QuoteIfNeeded); // schema
				valArray[1] = Identifiers.Quote(dr.GetString(0), IdentifierQuoteStyle.QuoteIfNeeded); // name of the object 
			}
		}
		catch (Exception e)
		{
			ErrorLogger.LogException(e);
			FireError(new System.Threading.ThreadExceptionEventArgs(e));
		}
		finally
		{
			if (dr != null && dr.IsClosed == false)
			{
				dr.Close();
			}
		}
		// qCycle counts nested entries. The target lookup runs only while it is below 2, and it is
		// reset to 0 afterwards.
		qCycle++;
		Resolver cr = null;
		if (qCycle < 2)
		{
			cr = ProcessObjectQuery(valArray, CollectionType.AllObjects) as Resolver;
			if (cr != null)
			{
				// The synonym's own children are replaced by the shared column resolver.
				A_0.Children = this.sgColumnResolver;
				foreach (OracleDataNode od in cr)
				{
					// Each target entry is re-created under the synonym's schema and name but
					// keeps the target's children, so expanding the synonym shows the target's
					// members.
					OracleDataNode synonymNode = new OracleDataNode(A_0.Schema, A_0.Name, od.Name, od.Type, null);
					synonymNode.Children = od.Children;
					synResolver.Add(synonymNode);
				}
			}
		}
		qCycle = 0;
		if (cr != null)
		{
			// Resolution state is copied from the target so the synonym list is not treated
			// differently from it.
			synResolver.NeedsResolve = cr.NeedsResolve;
			synResolver.IsResolved = cr.IsResolved;
		}
		return synResolver;
	}
}
