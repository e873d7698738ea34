/*
 * Represents an Oracle object as a node in a dependency tree and loads the objects it depends on,
 * or the objects that depend on it, from the data dictionary. FillDependencies looks up the object
 * id in all_objects when it is not yet known. It then runs the query from GetDependencySql and
 * turns each row into a child through the CreateDependency factory. Children typed "Object Type"
 * are gathered by owner and name, and FillCollectionTypes and FillType refine them from
 * all_coll_types in batches. Static helpers translate between Oracle dictionary type names and the
 * internal names held in objectTypes.
 */
namespace JallaRel.DbTools.DbObjects.Oracle;

using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;

using SchemaType = JallaRel.DbTools.SchemaType;

using OperationAbortedException = JallaRel.DbTools.OperationAbortedException;
public class OracleDependency
	: DbDependency,
	  IOracleObject,
	  IContainerObject
{
	private DateTime createDate;

	private DateTime modifyDate;

	/// <summary>
	/// -1 means the id is not known yet; FillDependencies resolves it from all_objects before it
	/// queries dependencies.
	/// </summary>
	private long objectId = -1;

	/// <summary>
	/// Once a node is marked as outside the root's schema, FillDependencies marks all of its
	/// descendants the same way; GetDependencySql also uses this flag to choose the owner prefix
	/// for sorting.
	/// </summary>
	private bool sameSchema = true;

	/// <summary>
	/// Internal type names; GetInternalTypeName matches them case-insensitively, so dictionary
	/// "PACKAGE BODY" becomes "Package Body".
	/// </summary>
	private static string[] objectTypes = new string[]
		{
			"Function",
			"Procedure",
			"Table",
			"Package",
			"Package Body",
			"Trigger",
			"Sequence",
			"View",
			"Materialized View",
			"Synonym",
			"Operator",
			"Type Body",
			"Library",
			"Context",
			"Evaluation Context",
			"Rule",
			"Rule Set",
			"Cluster"
		};

	public OracleDependency(string name, string owner, string type, long objectId, IDataConnectionSupport connectionSupport, DbDependency parent)
		: base(name, owner, type, connectionSupport, parent) => this.objectId = objectId;

	public OracleDependency(IDataReader reader, IDataConnectionSupport connectionSupport, DbDependency parent)
		: base(reader, connectionSupport, parent)
	{
	}

	public static string[] Types => OracleDependency.objectTypes;

	/// <summary>
	/// Explicit interface property that reads and writes the base Status.
	/// </summary>
	string IOracleObject.Status
	{
		get => base.Status;
		set => base.Status = value;
	}

	[Browsable(true)]
	[ReadOnly(true)]
	public DateTime Created
	{
		get => this.createDate;
		set => this.createDate = value;
	}

	[Browsable(true)]
	[ReadOnly(true)]
	public DateTime Modified
	{
		get => this.modifyDate;
		set => this.modifyDate = value;
	}

	[Browsable(false)]
	public long ObjectId => this.objectId;

	[Browsable(false)]
	public bool SameSchema
	{
		get => this.sameSchema;
		set => this.sameSchema = value;
	}

	/// <summary>
	/// Column 3 is the raw dictionary object_type, and the comparisons are case-sensitive against
	/// upper case. Any type containing "TABLE", such as "TABLE PARTITION", yields a table
	/// dependency, exactly "CLUSTER" yields a cluster dependency, and anything else yields a plain
	/// node.
	/// </summary>
	public static OracleDependency CreateDependency(IDataReader reader, IDataConnectionSupport connectionSupport, DbDependency parent)
	{
		string @string = reader.GetString(3);
		if (@string.IndexOf("Table".ToUpper()) >= 0)
		{
			return new OracleTableDependency(reader, connectionSupport, parent);
		}
		if (@string == "CLUSTER")
		{
			return new OracleClusterDependency(reader, connectionSupport, parent);
		}
		return new OracleDependency(reader, connectionSupport, parent);
	}

	/// <summary>
	/// Same choice as the reader overload, but on internal names that must match "Table" or
	/// "Cluster" exactly; the cluster subclass is built without an object id.
	/// </summary>
	public static OracleDependency CreateDependency(string name, string owner, string type, long objectId, IDataConnectionSupport connectionSupport, DbDependency parent)
	{
		switch (type)
		{
			case "Table":
				return new OracleTableDependency(name, owner, type, objectId, connectionSupport, parent);
			case "Cluster":
				return new OracleClusterDependency(name, owner, type, connectionSupport, parent);
		}
		return new OracleDependency(name, owner, type, objectId, connectionSupport, parent);
	}

	/// <summary>
	/// Exact matches from objectTypes win first, so "EVALUATION CONTEXT" returns "Evaluation
	/// Context" before the broader "CONTEXT" rule. "SNAPSHOT" maps to "Materialized View", and
	/// unknown names come back unchanged.
	/// </summary>
	public static string GetInternalTypeName(string oracleTypeName)
	{
		foreach (string objectType in objectTypes)
		{
			if (string.Compare(oracleTypeName, objectType, true) == 0)
			{
				return objectType;
			}
		}
		if (oracleTypeName.IndexOf("CONTEXT") >= 0)
		{
			return "Context";
		}
		if (oracleTypeName == "SNAPSHOT")
		{
			return "Materialized View";
		}
		return oracleTypeName;
	}

	/// <summary>
	/// Reverse mapping for dictionary queries. Any other name containing TYPE, e.g. "Table Type" or
	/// "Array Type", becomes "TYPE" because that test runs before the TABLE test; "Materialized
	/// View" becomes "MATERIALIZED VIEW".
	/// </summary>
	public static string GetOracleTypeName(string internalTypeName)
	{
		if (internalTypeName == "Type Body")
		{
			return "TYPE BODY";
		}
		string upperTypeName = internalTypeName.ToUpper();
		if (upperTypeName.IndexOf("TYPE") > -1)
		{
			return "TYPE";
		}
		if (upperTypeName.IndexOf("TABLE") > -1)
		{
			return "TABLE";
		}
		return upperTypeName;
	}

	/// <summary>
	/// Maps all_coll_types.coll_type: empty becomes "Object Type", "VARYING ARRAY" becomes "Array
	/// Type", "TABLE" becomes "Table Type", and any other value throws ArgumentException.
	/// </summary>
	public static string GetTypeFromCollType(string oraCollType)
	{
		if (MiscUtils.IsEmpty(oraCollType))
		{
			return "Object Type";
		}
		if (oraCollType == "VARYING ARRAY")
		{
			return "Array Type";
		}
		if (!(oraCollType == "TABLE"))
		{
			throw new ArgumentException("Unknown Type");
		}
		return "Table Type";
	}

	/// <summary>
	/// Equality also requires the same Modified time and Status; the hash uses only the base, so
	/// objects that compare equal still share a hash code.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (base.Equals(obj) && this.Modified.Equals(((OracleDependency)obj).Modified))
		{
			return base.Status == ((OracleDependency)obj).Status;
		}
		return false;
	}

	public override int GetHashCode() => base.GetHashCode();

	/// <summary>
	/// Expects the column order selected by GetDependencySql: owner, name, id, type, created,
	/// last_ddl_time, status. Plain "TYPE" is stored as "Object Type" so that FillDependencies can
	/// later refine it into array or table types. Clusters get DateTime.MinValue dates instead of
	/// reading columns 4 and 5.
	/// </summary>
	public override void InitializeFromReader(IDataReader reader)
	{
		base.InitializeFromReader(reader);
		this.Owner = reader.GetString(0);
		this.Name = reader.GetString(1);
		this.objectId = reader.GetInt64(2);
		string @string = reader.GetString(3);
		if (@string == "TYPE")
		{
			base.ReferencedType = "Object Type";
		}
		else
		{
			base.ReferencedType = OracleDependency.GetInternalTypeName(@string);
		}
		if (base.ReferencedType != "Cluster")
		{
			this.Created = (DateTime)reader.GetValue(4);
			this.Modified = (DateTime)reader.GetValue(5);
		}
		else
		{
			this.Created = DateTime.MinValue;
			this.Modified = DateTime.MinValue;
		}
		base.Status = reader.GetString(6);
	}

	public override void FillDependencies(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation, bool fillDependents)
	{
		IDataReader dataReader = null;
		try
		{
			if (this.objectId == -1)
			{
				string cmdText = $"SELECT object_id FROM all_objects WHERE object_name = '{OracleNameConverter.Instance.DoubleStringQuote(this.Name)}' AND owner = '{OracleNameConverter.Instance.DoubleStringQuote(this.Owner)}' AND object_type = '{OracleDependency.GetOracleTypeName(base.ReferencedType)}'";
				dataReader = QueryHelper.ExecuteReader(base.ConnectionSupport, (IDbCommand)command, cmdText);
				// If the object is not found, the method returns and the list is left unchanged.
				if (dataReader == null || !dataReader.Read())
				{
					return;
				}
				this.objectId = dataReader.GetInt64(0);
				// Closed here because the same variable is reused for the dependency query.
				dataReader.Close();
			}
			string dependencySql = this.GetDependencySql(fillDependents);
			dataReader = QueryHelper.ExecuteReader(base.ConnectionSupport, (IDbCommand)command, dependencySql);
			// Cancellation is checked after the query and before each row, and it throws; the
			// finally block still closes the reader.
			if (asyncOperation != null && asyncOperation.CancelRequested)
			{
				throw new OperationAbortedException();
			}
			if (dataReader != null)
			{
				Hashtable hashtable = new Hashtable();
				while (dataReader.Read())
				{
					if (asyncOperation != null && asyncOperation.CancelRequested)
					{
						throw new OperationAbortedException();
					}
					OracleDependency oracleDependency = OracleDependency.CreateDependency(dataReader, base.ConnectionSupport, this);
					// A child is in the same schema only if this node is and the owners match.
					if (!this.SameSchema)
					{
						oracleDependency.SameSchema = false;
					}
					else
					{
						oracleDependency.SameSchema = oracleDependency.Owner == this.Owner;
					}
					list.Add(oracleDependency);
					if (oracleDependency.ReferencedType == "Object Type")
					{
						// Keyed "OWNER.NAME" to match the owner and type_name columns FillType
						// reads back; a repeated key keeps the last child.
						hashtable[oracleDependency.Owner + "." + oracleDependency.Name] = oracleDependency;
					}
				}
				if (hashtable.Count > 0)
				{
					FillCollectionTypes(hashtable, command, asyncOperation);
				}
			}
		}
		finally
		{
			if (dataReader != null && !dataReader.IsClosed)
			{
				dataReader.Close();
			}
		}
	}

	/// <summary>
	/// forDependents selects rows whose referenced_object_id is this id, meaning the objects that
	/// use this one; otherwise it selects what this object references. In ORDER BY, DECODE removes
	/// the owner prefix when it equals arg, so objects of this owner sort by bare name and others
	/// by "OWNER.NAME". When SameSchema is false, arg stays empty and every row keeps its owner
	/// prefix.
	/// </summary>
	protected virtual string GetDependencySql(bool forDependents)
	{
		string arg = string.Empty;
		if (this.SameSchema)
		{
			arg = OracleNameConverter.Instance.DoubleStringQuote(this.Owner) + ".";
		}
		if (forDependents)
		{
			return $"SELECT ao.owner, ao.object_name, ao.object_id, ao.object_type, ao.created, ao.last_ddl_time, ao.status \r\nFROM (SELECT * FROM public_dependency WHERE referenced_object_id = '{this.objectId}') pd, \r\n     all_objects ao WHERE pd.object_id = ao.object_id ORDER BY \r\nCONCAT(DECODE(CONCAT(ao.owner,'.'), '{arg}', NULL, CONCAT(ao.owner,'.')), ao.object_name)";
		}
		return $"SELECT ao.owner, ao.object_name, ao.object_id, ao.object_type, ao.created, ao.last_ddl_time, ao.status \r\nFROM (SELECT * FROM public_dependency WHERE object_id = {this.objectId}) pd, \r\n     all_objects ao WHERE pd.referenced_object_id = ao.object_id ORDER BY \r\nCONCAT(decode(concat(ao.owner,'.'), '{arg}', NULL, CONCAT(ao.owner,'.')), ao.object_name)";
	}

	/// <summary>
	/// Rows are coll_type, owner and type_name; the rebuilt "OWNER.TYPE_NAME" key finds the child
	/// collected in FillDependencies and overwrites its ReferencedType.
	/// </summary>
	private void FillType(string s, Hashtable types, IDbCommandWrapper command, IAsyncOperation asyncOperation)
	{
		IDataReader dataReader = null;
		try
		{
			dataReader = QueryHelper.ExecuteReader(base.ConnectionSupport, (IDbCommand)command, s);
			if (dataReader == null)
			{
				return;
			}
			if (asyncOperation != null && asyncOperation.CancelRequested)
			{
				throw new OperationAbortedException();
			}
			while (dataReader.Read())
			{
				string key = dataReader.GetString(1) + "." + dataReader.GetString(2);
				object dependency = types[key];
				string typeFromCollType = OracleDependency.GetTypeFromCollType(dataReader.GetString(0));
				(dependency as OracleDependency).ReferencedType = typeFromCollType;
			}
		}
		finally
		{
			if (dataReader != null && !dataReader.IsClosed)
			{
				dataReader.Close();
			}
		}
	}

	/// <summary>
	/// Keys go into IN lists of at most 200. With 450 keys, queries run at 200 and 400 inside the
	/// loop, and the remaining 50 run after it. With exactly 400 keys, keyList is empty after the
	/// loop, so no third query runs.
	/// </summary>
	private void FillCollectionTypes(Hashtable types, IDbCommandWrapper command, IAsyncOperation asyncOperation)
	{
		string cmdText = "SELECT coll_type, owner, type_name FROM all_coll_types WHERE CONCAT(owner, CONCAT('.',type_name)) IN ({0})";
		string keyList = string.Empty;
		int keyCount = 0;
		foreach (string key in types.Keys)
		{
			if (keyList != string.Empty)
			{
				keyList += ",";
			}
			keyList = keyList + "'" + OracleNameConverter.Instance.DoubleStringQuote(key) + "'";
			if (++keyCount % 200 == 0)
			{
				string sql = string.Format(cmdText, keyList);
				FillType(sql, types, command, asyncOperation);
				keyList = string.Empty;
			}
		}
		if (!MiscUtils.IsEmpty(keyList))
		{
			string sql = string.Format(cmdText, keyList);
			FillType(sql, types, command, asyncOperation);
		}
	}
}
