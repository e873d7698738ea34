/*
 * Represents an Oracle stored procedure or function, either standalone or a member of a package,
 * and loads its header, parameters and source from the data dictionary. Package members are
 * identified by package, name and overload, take their dates from the package, and use
 * package-specific query templates. Standalone routines carry their own object id, status and
 * dates. DoDescribe reads the header row through InitializeFromReader, then parameters and source,
 * and marks the object cached. GetObjectState compares last_ddl_time with Modified and clears the
 * described flag when they differ.
 */
namespace JallaRel.DbTools.DbObjects.Oracle;

using JallaRel.DbTools;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Utils;
using JallaRel.Oracle;
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using SchemaType = JallaRel.DbTools.SchemaType;
using OperationAbortedException = JallaRel.DbTools.OperationAbortedException;
using System.Text;

public class OracleProcedure : DbStoredProcedure, IOracleObject
{
	/// <summary>
	/// Default status until a header row is read.
	/// </summary>
	private string status = "VALID";

	private DateTime createDate;

	private DateTime modifyDate;

	private OraclePackage package;

	/// <summary>
	/// Distinguishes overloaded members of one package; it is read only for package members and is
	/// appended to the full name.
	/// </summary>
	private string overload;

	private long objectId = -1;

	public OracleProcedure(string name, string schema, bool isFunction, IDataConnectionSupport connectionSupport)
		: base(name, schema, isFunction, connectionSupport)
	{
		// Oracle lexer tables used when source text is parsed.
		this.noChangeOwnerMessage = ErrorsRes.DbObjectSource_NoChangeDatabase;
		this.symbols = OracleLexem.symbols;
		this.keywords = OracleLexem.keywords;
	}

	public OracleProcedure(IDataReader reader, bool isFunction, IDataConnectionSupport connectionSupport)
		: this("", "", isFunction, connectionSupport)
	{
		this.InitializeFromReader(reader);
	}

	/// <summary>
	/// The package must be set before InitializeFromReader, which chooses its column layout by
	/// whether package is null.
	/// </summary>
	public OracleProcedure(IDataReader reader, OraclePackage package, bool isFunction, IDataConnectionSupport connectionSupport)
		: this("", "", isFunction, connectionSupport)
	{
		this.package = package;
		this.OwnerObject = package;
		this.InitializeFromReader(reader);
	}

	[ReadOnly(true)]
	public DateTime Created
	{
		// Package members report the package's dates; the setter still stores a value that is
		// ignored while a package is set.
		get => (this.package == null) ? this.createDate : this.package.Created;
		set => this.createDate = value;
	}

	[ReadOnly(true)]
	public DateTime Modified
	{
		// Same rule as Created: a package member shows the package's modification time.
		get => (this.package == null) ? this.modifyDate : this.package.Modified;
		set => this.modifyDate = value;
	}

	[Browsable(false)]
	public long ObjectId => this.objectId;

	[ReadOnly(true)]
	public string Status
	{
		get => this.status;
		set => this.status = value;
	}

	public OraclePackage Package => this.package;

	public string Overload => this.overload;

	/// <summary>
	/// Built once on first access from the current name, owner, type and id, then cached in the
	/// field.
	/// </summary>
	public override DbDependency DependencyObject
	{
		get
		{
			if (this.dependencyObject == null)
			{
				this.dependencyObject = new OracleDependency(this.Name, this.Owner, this.ObjectType, this.ObjectId, base.ConnectionSupport, null);
			}
			return this.dependencyObject;
		}
	}

	public override string GetPath(SchemaType schemaType)
	{
		string path = base.GetPath(schemaType);
		if (this.package == null)
		{
			return path;
		}
		string packagePath;
		if (schemaType == SchemaType.Logical)
		{
			packagePath = this.package.Owner + "." + this.package.Name;
		}
		else
		{
			packagePath = this.package.Name;
		}
		string[] pathParts = path.Split('\u0001');
		return string.Format("{1}{0}{2}{0}{3}{0}{4}", '\u0001', pathParts[0], GlossaryRes.Packages, packagePath, this.Name);
	}

	/// <summary>
	/// Picks one of eight SQL templates by schema type, by package membership and by function
	/// versus procedure. AllObjects and CustomUser pass the owner, and CurrentUser omits it;
	/// package templates also take the package name and overload. Any other schema type leaves sql
	/// empty.
	/// </summary>
	protected override void CreateParameters(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation)
	{
		IDataReader dataReader = null;
		try
		{
			string sql = "";
			switch (schemaType)
			{
				case SchemaType.AllObjects:
				case SchemaType.CustomUser:
					{
						if (this.package == null)
						{
							if (base.IsFunction)
							{
								sql = string.Format(OracleMetaDataSql.GetFunctionParameters, OracleNameConverter.Instance.DoubleStringQuote(this.Name), OracleNameConverter.Instance.DoubleStringQuote(this.Owner));
							}
							else
							{
								sql = string.Format(OracleMetaDataSql.GetProcedureParameters, OracleNameConverter.Instance.DoubleStringQuote(this.Name), OracleNameConverter.Instance.DoubleStringQuote(this.Owner));
							}
						}
						else if (base.IsFunction)
						{
							string owner = OracleNameConverter.Instance.DoubleStringQuote(this.Owner);
							string packageName = OracleNameConverter.Instance.DoubleStringQuote(this.package.Name);
							string procedureName = OracleNameConverter.Instance.DoubleStringQuote(this.Name);
							string overload = this.overload;
							string[] args = new string[4] { owner, packageName, procedureName, overload };
							sql = string.Format(OracleMetaDataSql.GetPackageFunctionsParameters, args);
						}
						else
						{
							string owner = OracleNameConverter.Instance.DoubleStringQuote(this.Owner);
							string packageName = OracleNameConverter.Instance.DoubleStringQuote(this.package.Name);
							string procedureName = OracleNameConverter.Instance.DoubleStringQuote(this.Name);
							string overload = this.overload;
							string[] args = new string[4] { owner, packageName, procedureName, overload };
							sql = string.Format(OracleMetaDataSql.GetPackageProceduresParameters, args);
						}
						break;
					}
				case SchemaType.CurrentUser:
					if (this.package == null)
					{
						if (base.IsFunction)
						{
							sql = string.Format(OracleMetaDataSql.GetFunctionParametersCurrentUser, OracleNameConverter.Instance.DoubleStringQuote(this.Name));
						}
						else
						{
							sql = string.Format(OracleMetaDataSql.GetProcedureParametersCurrentUser, OracleNameConverter.Instance.DoubleStringQuote(this.Name));
						}
					}
					else if (base.IsFunction)
					{
						string packageName = OracleNameConverter.Instance.DoubleStringQuote(this.package.Name);
						string procedureName = OracleNameConverter.Instance.DoubleStringQuote(this.Name);
						string overload = this.overload;
						string[] args = new string[3] { packageName, procedureName, overload };
						sql = string.Format(OracleMetaDataSql.GetPackageFunctionsParametersCurrentUser, args);
					}
					else
					{
						string packageName = OracleNameConverter.Instance.DoubleStringQuote(this.package.Name);
						string procedureName = OracleNameConverter.Instance.DoubleStringQuote(this.Name);
						string overload = this.overload;
						string[] args = new string[3] { packageName, procedureName, overload };
						sql = string.Format(OracleMetaDataSql.GetPackageProceduresParametersCurrentUser, args);
					}
					break;
			}
			dataReader = QueryHelper.ExecuteReader(base.ConnectionSupport, (IDbCommand)command, sql);
			if (asyncOperation != null && asyncOperation.CancelRequested)
			{
				throw new OperationAbortedException();
			}
			if (dataReader != null)
			{
				while (dataReader.Read())
				{
					if (asyncOperation != null && asyncOperation.CancelRequested)
					{
						throw new OperationAbortedException();
					}
					// Each result row becomes one DbParameter in the caller's list.
					DbParameter value = new DbParameter(dataReader, base.ConnectionSupport);
					list.Add(value);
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
	/// Standalone layout: 0 name, 1 object id, 2 status, 3 created, 4 modified, 5 owner.
	/// Package-member layout: 0 name, 2 overload, 3 owner, 4 a flag where 0 means function, which
	/// also resets ObjectType. Package members therefore keep objectId at -1.
	/// </summary>
	public override void InitializeFromReader(IDataReader reader)
	{
		base.InitializeFromReader(reader);
		this.Name = reader.GetString(0);
		if (this.package == null)
		{
			this.Owner = reader.GetString(5);
			this.objectId = reader.GetInt64(1);
			this.Status = reader.GetString(2);
			object value = reader.GetValue(3);
			this.Created = (DateTime)value;
			value = reader.GetValue(4);
			this.Modified = (DateTime)value;
		}
		else
		{
			this.Owner = reader.GetString(3);
			this.overload = reader.GetString(2);
			base.IsFunction = reader.GetInt16(4) == 0;
			base.ObjectType = (base.IsFunction ? "Function" : "Procedure");
		}
	}

	/// <summary>
	/// Copies id, status, the described flag and modifyDate; createDate, package and overload are
	/// private to this class and are not set here, so a Clone comes out standalone.
	/// </summary>
	public override void CopyTo(DbObject o)
	{
		OracleProcedure oracleProcedure = (OracleProcedure)o;
		base.CopyTo(oracleProcedure);
		oracleProcedure.objectId = this.objectId;
		oracleProcedure.status = this.status;
		oracleProcedure.described = this.described;
		oracleProcedure.modifyDate = this.modifyDate;
	}

	/// <summary>
	/// Only standalone routines can compare equal, and they must also match on modifyDate and
	/// Status.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (this.package == null && base.Equals(obj) && ((OracleProcedure)obj).modifyDate.Equals(this.modifyDate))
		{
			return ((OracleProcedure)obj).Status == this.Status;
		}
		return false;
	}

	public override int GetHashCode() => base.GetHashCode();

	/// <summary>
	/// With null options, CREATE OR REPLACE is used; otherwise the choice comes from the global DDL
	/// option group in ServiceManager.Options, not from the options argument.
	/// </summary>
	public override string GetDdlText(IOptionGroup options)
	{
		bool useCreateOrReplace = options == null || (bool)ServiceManager.Options.GetValue(ConfigRes.OptionGroupDdlGlobal, "UseCreateOrReplace");
		string sourceText = GetSourceText(options);
		if (useCreateOrReplace)
		{
			return "CREATE OR REPLACE " + sourceText;
		}
		return "CREATE " + sourceText;
	}

	public override string FullName => GetFullName(useOwnerPrefix: true);

	/// <summary>
	/// Without a schema prefix, only the validated bare name is used; otherwise FullName gives
	/// "OWNER.NAME" or, for package members, "OWNER.PKG.NAME:overload", as in "DROP PROCEDURE
	/// OWNER.NAME;".
	/// </summary>
	public override string GetDropText(IOptionGroup options)
	{
		string objectName = ((options != null && !(bool)options.GetValue("UseSchemaNamePrefix")) ? OracleNameConverter.Instance.Validate(Name, ValidateOptions.Keyword | ValidateOptions.CheckAllCapitals | ValidateOptions.ConvertIfContainsBadChars) : FullName);
		string objectKind = (base.IsFunction ? "Function".ToUpper() : "Procedure".ToUpper());
		return $"DROP {objectKind} {objectName};";
	}

	/// <summary>
	/// Does nothing when already described unless forced. The wait indicator started here is always
	/// stopped in finally. A missing header row throws NotExistedException before parameters or
	/// source are loaded, and described is set only after every step succeeds.
	/// </summary>
	protected override void DoDescribe(bool force)
	{
		if (force || !described)
		{
			ServiceManager.Wait.Start();
			IDataReader dataReader = null;
			try
			{
				string cmdText;
				if (package == null)
				{
					// Standalone lookup by type name, owner and name; package members use the
					// package owner, package name, member name and overload instead.
					cmdText = string.Format(OracleMetaDataSql.ProcedureByName, base.TypeName, OracleNameConverter.Instance.DoubleStringQuote(Owner), OracleNameConverter.Instance.DoubleStringQuote(Name));
				}
				else
				{
					if (base.IsFunction)
					{
						string pattern = OracleMetaDataSql.PackageFunctionByName;
						object[] args = new object[4]
						{
							OracleNameConverter.Instance.DoubleStringQuote(package.Owner),
							OracleNameConverter.Instance.DoubleStringQuote(package.Name),
							OracleNameConverter.Instance.DoubleStringQuote(Name),
							Overload.ToString()
						};
						cmdText = string.Format(pattern, args);
					}
					else
					{
						string pattern = OracleMetaDataSql.PackageProcedureByName;
						object[] args = new object[4]
						{
							OracleNameConverter.Instance.DoubleStringQuote(package.Owner),
							OracleNameConverter.Instance.DoubleStringQuote(package.Name),
							OracleNameConverter.Instance.DoubleStringQuote(Name),
							Overload.ToString()
						};
						cmdText = string.Format(pattern, args);
					}
				}
				dataReader = QueryHelper.ExecuteReader(base.ConnectionSupport, cmdText);
				if (dataReader != null && dataReader.Read())
				{
					InitializeFromReader(dataReader);
					dataReader.Close();
				}
				else
				{
					throw new NotExistedException(Name);
				}
				// Parameters are rebuilt before the source, so a failure in either leaves
				// described false.
				base.Parameters.CreateChildren(null, null, force, SchemaType, null);
				DbFillSource();
				base.ConnectionSupport.DbObjectManager.SetObjectCacheState(this, CacheItemState.Cached);
				described = true;
			}
			finally
			{
				if (dataReader != null && !dataReader.IsClosed)
				{
					dataReader.Close();
				}
				ServiceManager.Wait.Stop();
			}
		}
	}

	/// <summary>
	/// Matches the name case-insensitively through LOWER. Each row overwrites the result, so the
	/// last row decides; no row leaves Unknown. Any result other than Actual clears described, so
	/// the next describe reloads.
	/// </summary>
	public override DbObjectState GetObjectState()
	{
		IDataReader dataReader = null;
		DbObjectState result = DbObjectState.Unknown;
		try
		{
			string cmdText = $"SELECT o.object_name, o.last_ddl_time, o.status FROM sys.all_objects o \r\nWHERE o.owner = '{OracleNameConverter.Instance.DoubleStringQuote(Owner)}' AND o.object_type = '{base.TypeName}' AND LOWER(o.object_name) = '{OracleNameConverter.Instance.DoubleStringQuote(Name.ToLower())}'";
			for (dataReader = QueryHelper.ExecuteReader(base.ConnectionSupport, cmdText); dataReader.Read(); result = ((!((DateTime)dataReader.GetValue(1)).Equals(Modified)) ? DbObjectState.Modified : DbObjectState.Actual))
			{
			}
		}
		finally
		{
			if (dataReader != null)
			{
				dataReader.Close();
			}
			if (result != DbObjectState.Actual)
			{
				described = false;
			}
		}
		return result;
	}

	public override void CreateChildren(IList list, IDbCommandWrapper command, bool force, SchemaType schemaType, IAsyncOperation asyncOperation)
	{
		// Only standalone routines get dependency and dependent nodes, placed before the base
		// children.
		if (this.Package == null)
		{
			list.Add(this.DependencyObject.Dependencies);
			list.Add(this.DependencyObject.Dependents);
		}
		base.CreateChildren(list, command, force, schemaType, asyncOperation);
	}

	/// <summary>
	/// A loaded source is returned as is, or with the owner removed after the leading type
	/// keywords. An empty source yields a skeleton with placeholder arguments, plus a RETURN line
	/// for functions.
	/// </summary>
	protected override string GetSourceText(IOptionGroup options)
	{
		bool useSchemaNamePrefix = options == null || (bool)options.GetValue("UseSchemaNamePrefix");
		if (sourceText != "")
		{
			if (!useSchemaNamePrefix)
			{
				return OracleSourceObject.RemoveOwnerFromSource(sourceText, typeLexems);
			}
			return sourceText;
		}
		StringBuilder stringBuilder = new StringBuilder(256);
		stringBuilder.AppendFormat("{0} {1} (<arguments>){2}", base.TypeName, GetFullName(useSchemaNamePrefix), Environment.NewLine);
		if (base.IsFunction)
		{
			stringBuilder.AppendFormat("  RETURN <type>{0}", Environment.NewLine);
		}
		stringBuilder.AppendFormat("AS{0}BEGIN{0}{0}END;", Environment.NewLine);
		return stringBuilder.ToString();
	}

	private void DbFillSource()
	{
		// The loaded text gets the owner inserted by GetSourceFromDB, which also closes the reader
		// because it is not complex.
		string cmdText = OracleSchema.GetSourceSql(base.ConnectionSupport, SchemaType, base.TypeName, OracleNameConverter.Instance.DoubleStringQuote(Owner), new object[] { OracleNameConverter.Instance.DoubleStringQuote(Name) });
		IDataReader schemaInfo = base.GetSchemaInfo(cmdText, null, null);
		sourceText = OracleSourceObject.GetSourceFromDB(schemaInfo, this, typeLexems, false);
	}

	/// <summary>
	/// For example, a package member with owner prefix becomes "OWNER.PKG.NAME:2", and a standalone
	/// routine becomes "OWNER.NAME". Each part passes through OracleNameConverter.Validate with the
	/// same options.
	/// </summary>
	private string GetFullName(bool useOwnerPrefix)
	{
		OracleNameConverter instance = OracleNameConverter.Instance;
		string fullName = instance.Validate(Name, ValidateOptions.Keyword | ValidateOptions.CheckAllCapitals | ValidateOptions.ConvertIfContainsBadChars);
		if (package != null)
		{
			string qualifiedPackageName = "";
			if (useOwnerPrefix)
			{
				qualifiedPackageName = instance.Validate(package.Owner, ValidateOptions.Keyword | ValidateOptions.CheckAllCapitals | ValidateOptions.ConvertIfContainsBadChars) + ".";
			}
			qualifiedPackageName += instance.Validate(package.Name, ValidateOptions.Keyword | ValidateOptions.CheckAllCapitals | ValidateOptions.ConvertIfContainsBadChars);
			fullName = qualifiedPackageName + "." + fullName;
			if (overload != null && overload != string.Empty)
			{
				fullName = fullName + ":" + overload;
			}
		}
		else if (useOwnerPrefix)
		{
			fullName = instance.Validate(Owner, ValidateOptions.Keyword | ValidateOptions.CheckAllCapitals | ValidateOptions.ConvertIfContainsBadChars) + "." + fullName;
		}
		return fullName;
	}

	public override string[] GetSchemaInfoGroups() => OracleSourceObject.GroupNames;

	public override IDataReader GetSchemaInfo(string groupName, SchemaType schemaType, object[] criteria)
	{
		// The Text group gets this object's source query; other groups fall through to the base.
		if (groupName == ConfigRes.Text)
		{
			string cmdText = OracleSchema.GetSourceSql(base.ConnectionSupport, schemaType, base.TypeName, OracleNameConverter.Instance.DoubleStringQuote(Owner), criteria);
			return base.GetSchemaInfo(cmdText, null, null);
		}
		return base.GetSchemaInfo(groupName, schemaType, criteria);
	}

	public override void CreateSchemaObjects(IDataReader reader, string groupName, IList list)
	{
		if (groupName == ConfigRes.Text)
		{
			// The reader here belongs to the caller, so it is neither advanced nor closed.
			sourceText = OracleSourceObject.GetSourceFromDB(reader, this, typeLexems, true);
		}
		else
		{
			base.CreateSchemaObjects(reader, groupName, list);
		}
	}

	/// <summary>
	/// Builds a fresh standalone instance and copies state through CopyTo.
	/// </summary>
	public override object Clone()
	{
		OracleProcedure oracleProcedure = new OracleProcedure(Name, Owner, IsFunction, base.ConnectionSupport);
		CopyTo(oracleProcedure);
		return oracleProcedure;
	}
}
