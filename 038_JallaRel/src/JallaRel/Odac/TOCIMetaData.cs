/*
 * Answers schema metadata requests for an Oracle connection by building SELECT statements over the
 * SYS.ALL_* dictionary views. Most Get* methods read named values from Restrictions and trim them,
 * then build a WHERE fragment through AddWhere. They then set that SQL on the shared FRecordSet,
 * open it and return it, so each call reuses the same recordset with new SQL and replaces the
 * previous result. InternalGetMetaData sends the "sequences" kind to GetSequences and passes every
 * other kind to the base class. The two list methods add the extra kinds and their restriction
 * names. GetTypesForSQL turns a type restriction into the quoted list used inside an SQL IN
 * clause.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.Dac.Units;

namespace JallaRel.Odac
{
[Borland.Delphi.TUnitNameAttribute("JallaRel.Odac.OraClasses")]
public partial class TOCIMetaData : TCRMetaData
{
	/// <summary>
	/// Builds a comma-separated list of quoted names for an SQL IN clause. The flags from
	/// ParseTypes are read index by index against AllTypes. For example, with AllTypes TABLE, VIEW,
	/// SYNONYM and flags true, false, true, the result is 'TABLE', 'SYNONYM'.
	/// </summary>
	protected internal string GetTypesForSQL([In] string ObjectTypes, params string[] AllTypes)
	{
		bool[] Types;
		int i;
		string Result;
		
		if (AllTypes != null)
			AllTypes = (string[])AllTypes.Clone();
		Types = ParseTypes(ObjectTypes, AllTypes);
		Result = "";
		// When AllTypes is null the upper bound is -1, so the loop does not run and the result
		// falls through to the empty-list case.
		for (i = 0; i <= (AllTypes != null ? AllTypes.Length : 0) - 1; i++)
			if (Types[i])
			{
				if (Result != "")
					Result += ", ";
				Result += '\'' + AllTypes[i] + '\'';
			}
		// If no type is selected, this returns '' so the IN clause stays valid SQL. Oracle treats
		// '' as NULL, so OBJECT_TYPE IN ('') matches no rows rather than all rows.
		if (Result == "")
			Result = "''";
		return Result;
	}
	
	protected override TCRRecordSet CreateRecordSet()
	{
		TCRRecordSet Result; 
		
		// Each recordset handed out here already has two command properties set before any SQL is
		// assigned to it.
		Result = new TOCIRecordSet();
		Result.GetCommand().SetProp(1024, (sbyte)38);
		Result.GetCommand().SetProp(1056, true);
		return Result;
	}
	
	protected override TData InternalGetMetaData([In] string MetaDataKind, Borland.Vcl.TStrings Restrictions)
	{
		TData Result;
		
		// The kind is compared in lower case. Only sequences are handled here, and every other
		// kind, including the other kinds added below, is left to the base implementation.
		if (MetaDataKind == "sequences")
			Result = GetSequences(Restrictions);
		else
			Result = base.InternalGetMetaData(MetaDataKind, Restrictions);
		return Result;
	}
	
	protected override void InternalGetMetaDataKindsList(TStringList List)
	{
		base.InternalGetMetaDataKindsList(List);
		List.Add("DataTypes");
		List.Add("Users");
		List.Add("UserDefinedTypes");
		List.Add("Packages");
		List.Add("Sequences");
		// Sorting after adding keeps the combined base and Oracle kinds in alphabetical order.
		List.Sort();
		return;
	}
	
	protected override void InternalGetRestrictionsList(TStringList List, [In] string MetaDataKind)
	{
		// The list is cleared first, so for the kinds handled here the base class contributes
		// nothing. Each branch lists the restriction names that the matching Get* method reads
		// from Restrictions.
		List.Clear();
		if (MetaDataKind == "procedures")
		{
			List.Add("PROCEDURE_CATALOG");
			List.Add("PROCEDURE_SCHEMA");
			List.Add("PROCEDURE_PACKAGE");
			List.Add("PROCEDURE_NAME");
			List.Add("PROCEDURE_TYPE");
		}
		else
			if (MetaDataKind == "procedureparameters")
			{
				List.Add("PROCEDURE_CATALOG");
				List.Add("PROCEDURE_SCHEMA");
				List.Add("PROCEDURE_PACKAGE");
				List.Add("PROCEDURE_NAME");
				List.Add("PARAMETER_NAME");
			}
			else
				if (MetaDataKind == "packages")
				{
					List.Add("PACKAGE_CATALOG");
					List.Add("PACKAGE_SCHEMA");
					List.Add("PACKAGE_NAME");
				}
				else
					if (MetaDataKind == "users")
						List.Add("USER_NAME");
					else
						if (MetaDataKind == "userdefinedtypes")
						{
							List.Add("TYPE_CATALOG");
							List.Add("TYPE_SCHEMA");
							List.Add("TYPE_NAME");
						}
						else
							if (MetaDataKind == "sequences")
							{
								List.Add("SEQUENCE_CATALOG");
								List.Add("SEQUENCE_SCHEMA");
								List.Add("SEQUENCE_NAME");
							}
							else
								base.InternalGetRestrictionsList(List, MetaDataKind);
		return;
	}
	
	protected override TData GetTables(Borland.Vcl.TStrings Restrictions)
	{
		TData Result;
		string Where;
		string TableSchema;
		string TableName;
		string TableType;
		string TableTypes;
		string Scope;
		
		TableSchema = SysUtils.Trim(Restrictions.get_Values("TABLE_SCHEMA"));
		TableName = SysUtils.Trim(Restrictions.get_Values("TABLE_NAME"));
		TableType = SysUtils.Trim(Restrictions.get_Values("TABLE_TYPE"));
		// SCOPE is upper-cased, so "local" in any case selects the connection's cached schema. In
		// that case the TABLE_SCHEMA restriction is ignored.
		Scope = MemUtils.AnsiUpperCase(SysUtils.Trim(Restrictions.get_Values("SCOPE")));
		Where = "";
		if (Scope != "LOCAL")
			AddWhere(ref Where, "OWNER", TableSchema, false);
		else
			AddWhere(ref Where, "OWNER", (FRecordSet as TOCIRecordSet).FConnection.GetCachedSchema(), false);
		AddWhere(ref Where, "OBJECT_NAME", TableName, false);
		// The trailing AND is added only when there is a preceding condition, because the format
		// string places Where directly before the mandatory OBJECT_TYPE IN test.
		if (Where != "")
			Where += " AND ";
		TableTypes = GetTypesForSQL(TableType, "TABLE", "VIEW", "SYNONYM");
		FRecordSet.SetSQL(SysUtils.Format("SELECT '' TABLE_CATALOG, OWNER TABLE_SCHEMA, OBJECT_NAME TABLE_NAME, OBJECT_TYPE TABLE_TYPE, CREATED, LAST_DDL_TIME FROM SYS.ALL_OBJECTS WHERE %s OBJECT_TYPE IN (%s) ORDER BY OWNER, OBJECT_NAME ", new object[]{Where, TableTypes}));
		FRecordSet.Open();
		Result = FRecordSet;
		return Result;
	}
	
	protected override TData GetColumns(Borland.Vcl.TStrings Restrictions)
	{
		TData Result;
		string Where;
		string TableSchema;
		string TableName;
		string ColumnName;
		
		TableSchema = SysUtils.Trim(Restrictions.get_Values("TABLE_SCHEMA"));
		TableName = SysUtils.Trim(Restrictions.get_Values("TABLE_NAME"));
		ColumnName = SysUtils.Trim(Restrictions.get_Values("COLUMN_NAME"));
		Where = "";
		AddWhere(ref Where, "OWNER", TableSchema, false);
		AddWhere(ref Where, "TABLE_NAME", TableName, false);
		AddWhere(ref Where, "COLUMN_NAME", ColumnName, false);
		// ALL_TAB_COLUMNS has no mandatory condition here, so the WHERE keyword is added only when
		// at least one restriction produced a condition.
		if (Where != "")
			Where = "WHERE " + Where;
		FRecordSet.SetSQL(SysUtils.Format("SELECT '' TABLE_CATALOG, OWNER TABLE_SCHEMA, TABLE_NAME, COLUMN_NAME, COLUMN_ID POSITION, DATA_TYPE, DATA_LENGTH, DATA_PRECISION, DATA_SCALE, DECODE(NULLABLE, 'Y', 1, 0) NULLABLE, DATA_TYPE_MOD, DATA_TYPE_OWNER FROM SYS.ALL_TAB_COLUMNS %s ORDER BY OWNER, TABLE_NAME, COLUMN_ID ", new object[]{Where}));
		FRecordSet.Open();
		Result = FRecordSet;
		return Result;
	}
	
	protected override TData GetProcedures(Borland.Vcl.TStrings Restrictions)
	{
		TData Result;
		string Where;
		string Where1;
		string Proc;
		string Proc1 = "";
		string Proc2;
		string ProcSchema;
		string ProcPackage;
		string ProcName;
		string ProcType;
		string Scope;
		bool[] Types = null;
		
		// The result is a UNION ALL of standalone procedures and functions from ALL_OBJECTS and
		// packaged subprograms from ALL_ARGUMENTS. PROCEDURE_PACKAGE chooses the parts: empty
		// gives both parts; "" (two double quotes) gives only standalone ones; any other name
		// gives only that package's subprograms.
		ProcSchema = SysUtils.Trim(Restrictions.get_Values("PROCEDURE_SCHEMA"));
		ProcPackage = SysUtils.Trim(Restrictions.get_Values("PROCEDURE_PACKAGE"));
		ProcName = SysUtils.Trim(Restrictions.get_Values("PROCEDURE_NAME"));
		ProcType = SysUtils.Trim(Restrictions.get_Values("PROCEDURE_TYPE"));
		Scope = MemUtils.AnsiUpperCase(SysUtils.Trim(Restrictions.get_Values("SCOPE")));
		Where = "";
		if (Scope != "LOCAL")
			AddWhere(ref Where, "OWNER", ProcSchema, false);
		else
			AddWhere(ref Where, "OWNER", (FRecordSet as TOCIRecordSet).FConnection.GetCachedSchema(), false);
		AddWhere(ref Where, "OBJECT_NAME", ProcName, false);
		if ((ProcPackage == "") || (ProcPackage == "\"\""))
		{
			// Where1 takes a copy before the package condition is added below, so the standalone
			// part is filtered by owner and name only.
			Where1 = Where;
			if (Where1 != "")
				Where1 += " AND ";
			Proc = GetTypesForSQL(ProcType, "PROCEDURE", "FUNCTION");
			Proc1 = SysUtils.Format("SELECT '' PROCEDURE_CATALOG, OWNER PROCEDURE_SCHEMA, OBJECT_NAME PROCEDURE_NAME, OBJECT_TYPE PROCEDURE_TYPE, '' PROCEDURE_PACKAGE, CREATED, LAST_DDL_TIME, STATUS FROM SYS.ALL_OBJECTS WHERE %s OBJECT_TYPE IN (%s) ", new object[]{Where1, Proc});
		}
		// This branch is skipped only for the "" value. An empty package restriction instead adds
		// PACKAGE_NAME is not NULL, so packaged rows from ALL_ARGUMENTS do not repeat the
		// standalone ones from the first part.
		if ((ProcPackage == "") || (ProcPackage != "\"\""))
		{
			if (ProcPackage != "")
				AddWhere(ref Where, "PACKAGE_NAME", ProcPackage, false);
			else
			{
				if (Where != "")
					Where += " AND ";
				Where += "PACKAGE_NAME is not NULL";
			}
			if (Where != "")
				Where += " AND ";
			// Packaged subprograms have no OBJECT_TYPE, so the type is derived from the smallest
			// argument POSITION. A function's return value sits at position 0, so MIN(POSITION) =
			// 0 means FUNCTION. Requesting only PROCEDURE therefore filters on POSITION = 1, and
			// only FUNCTION on POSITION = 0.
			Types = ParseTypes(ProcType, new string[]{"PROCEDURE", "FUNCTION"});
			if (Types[0] || Types[ 1])
			{
				if (Types[0] && Types[1])
					Proc2 = "";
				else
				{
					if (Types[0])
						Proc = "1";
					else
						Proc = "0";
					Proc2 = "WHERE POSITION = " + Proc;
				}
			}
			else
				Proc2 = "WHERE 1 = 0";
			if (Proc1 != "")
				Proc1 = Proc1 + "\r\n" + "UNION ALL" + "\r\n";
			// Overloaded packaged subprograms get their OVERLOAD number appended to the name after
			// a colon, for example an overload of a subprogram named P becomes P:2. This keeps
			// each overload a separate row after the GROUP BY.
			Proc1 += SysUtils.Format("SELECT '' PROCEDURE_CATALOG, OWNER PROCEDURE_SCHEMA, DECODE(OVERLOAD, NULL, OBJECT_NAME, OBJECT_NAME || ':' || OVERLOAD) PROCEDURE_NAME, DECODE(POSITION, 0, 'FUNCTION', 'PROCEDURE') PROCEDURE_TYPE, PACKAGE_NAME PROCEDURE_PACKAGE, CAST(NULL AS DATE) CREATED, CAST(NULL AS DATE) LAST_DDL_TIME, '' STATUS FROM ( SELECT OWNER, PACKAGE_NAME, OBJECT_NAME, OVERLOAD, MIN(POSITION) POSITION FROM SYS.ALL_ARGUMENTS WHERE %s DATA_LEVEL = 0 GROUP BY OWNER, PACKAGE_NAME, OBJECT_NAME, OVERLOAD ) %s", new object[]{Where, Proc2});
		}
		// The ORDER BY is added once after the union, so it sorts the combined rows by the output
		// column names.
		Proc1 = Proc1 + "\r\n" + "ORDER BY PROCEDURE_SCHEMA, PROCEDURE_PACKAGE, PROCEDURE_NAME";
		FRecordSet.SetSQL(Proc1);
		FRecordSet.Open();
		Result = FRecordSet;
		return Result;
	}
	
	protected override TData GetProcedureParameters(Borland.Vcl.TStrings Restrictions)
	{
		TData Result;
		string Where;
		string ProcSchema;
		string ProcPackage;
		string ProcName;
		string ParamName;
		
		ProcSchema = SysUtils.Trim(Restrictions.get_Values("PROCEDURE_SCHEMA"));
		ProcPackage = SysUtils.Trim(Restrictions.get_Values("PROCEDURE_PACKAGE"));
		ProcName = SysUtils.Trim(Restrictions.get_Values("PROCEDURE_NAME"));
		ParamName = SysUtils.Trim(Restrictions.get_Values("PARAMETER_NAME"));
		Where = "";
		AddWhere(ref Where, "OWNER", ProcSchema, false);
		AddWhere(ref Where, "PACKAGE_NAME", ProcPackage, true);
		AddWhere(ref Where, "OBJECT_NAME", ProcName, false);
		AddWhere(ref Where, "ARGUMENT_NAME", ParamName, false);
		// DATA_LEVEL = 0 keeps only top-level arguments. The ARGUMENT_NAME/POSITION test keeps
		// named parameters plus a function's unnamed return value at position 0.
		FRecordSet.SetSQL(SysUtils.Format("SELECT '' PROCEDURE_CATALOG, OWNER PROCEDURE_SCHEMA, OBJECT_NAME PROCEDURE_NAME, ARGUMENT_NAME PARAMETER_NAME, POSITION, IN_OUT DIRECTION, DATA_TYPE, DATA_LENGTH, DATA_PRECISION, DATA_SCALE, TYPE_OWNER, TYPE_NAME, TYPE_SUBNAME, TYPE_LINK FROM SYS.ALL_ARGUMENTS WHERE %s AND DATA_LEVEL = 0 AND (ARGUMENT_NAME IS NOT NULL OR POSITION = 0) ORDER BY OWNER, OBJECT_NAME, OVERLOAD, POSITION", new object[]{Where}));
		FRecordSet.Open();
		Result = FRecordSet;
		return Result;
	}
	
	protected override TData GetIndexes(Borland.Vcl.TStrings Restrictions)
	{
		TData Result;
		string Where;
		string TableSchema;
		string TableName;
		string IndexSchema;
		string IndexName;
		
		TableSchema = SysUtils.Trim(Restrictions.get_Values("TABLE_SCHEMA"));
		TableName = SysUtils.Trim(Restrictions.get_Values("TABLE_NAME"));
		IndexSchema = SysUtils.Trim(Restrictions.get_Values("INDEX_SCHEMA"));
		IndexName = SysUtils.Trim(Restrictions.get_Values("INDEX_NAME"));
		Where = "";
		// The I. prefixes are needed because the query joins ALL_OBJECTS, which supplies CREATED
		// and LAST_DDL_TIME, with ALL_INDEXES on owner and index name.
		AddWhere(ref Where, "I.OWNER", IndexSchema, false);
		AddWhere(ref Where, "I.TABLE_OWNER", TableSchema, false);
		AddWhere(ref Where, "I.TABLE_NAME", TableName, false);
		AddWhere(ref Where, "I.INDEX_NAME", IndexName, false);
		if (Where != "")
			Where += " AND ";
		FRecordSet.SetSQL(SysUtils.Format("SELECT '' TABLE_CATALOG, I.TABLE_OWNER TABLE_SCHEMA, I.TABLE_NAME, '' INDEX_CATALOG, I.OWNER INDEX_SCHEMA, I.INDEX_NAME, DECODE(I.UNIQUENESS, 'UNIQUE', 1, 0) \"UNIQUE\", I.INDEX_TYPE, O.CREATED, O.LAST_DDL_TIME, I.STATUS FROM SYS.ALL_OBJECTS O, SYS.ALL_INDEXES I WHERE %s O.OBJECT_TYPE = 'INDEX' AND I.OWNER = O.OWNER AND I.INDEX_NAME = O.OBJECT_NAME ORDER BY I.OWNER, I.TABLE_OWNER, I.TABLE_NAME, I.INDEX_NAME ", new object[]{Where}));
		FRecordSet.Open();
		Result = FRecordSet;
		return Result;
	}
	
	protected override TData GetIndexColumns(Borland.Vcl.TStrings Restrictions)
	{
		TData Result;
		string Where;
		string TableSchema;
		string TableName;
		string IndexSchema;
		string IndexName;
		string Unique;
		
		TableSchema = SysUtils.Trim(Restrictions.get_Values("TABLE_SCHEMA"));
		TableName = SysUtils.Trim(Restrictions.get_Values("TABLE_NAME"));
		IndexSchema = SysUtils.Trim(Restrictions.get_Values("INDEX_SCHEMA"));
		IndexName = SysUtils.Trim(Restrictions.get_Values("INDEX_NAME"));
		Unique = SysUtils.Trim(Restrictions.get_Values("UNIQUE"));
		Where = "";
		AddWhere(ref Where, "IC.INDEX_OWNER", IndexSchema, false);
		AddWhere(ref Where, "IC.TABLE_OWNER", TableSchema, false);
		AddWhere(ref Where, "IC.TABLE_NAME", TableName, false);
		AddWhere(ref Where, "IC.INDEX_NAME", IndexName, false);
		// Only the values "0" and "1" filter on uniqueness. They are mapped to Oracle's
		// NONUNIQUE/UNIQUE, and this needs a join to ALL_INDEXES because ALL_IND_COLUMNS has no
		// uniqueness column. Any other value, including empty, leaves uniqueness unfiltered.
		if ((Unique == "0") || (Unique == "1"))
		{
			if (Unique == "0")
				Unique = "NONUNIQUE";
			else
				Unique = "UNIQUE";
			AddWhere(ref Where, "I.UNIQUENESS", Unique, false);
			if (Where != "")
				Where += " AND ";
			// From here Where holds the complete SQL statement rather than just the condition, and
			// it is passed to SetSQL below.
			Where = SysUtils.Format("SELECT '' TABLE_CATALOG, IC.TABLE_OWNER TABLE_SCHEMA, IC.TABLE_NAME, '' INDEX_CATALOG, IC.INDEX_OWNER INDEX_SCHEMA, IC.INDEX_NAME, IC.COLUMN_NAME, IC.COLUMN_POSITION, DECODE(IC.DESCEND, 'ASC', 0, 1) DESCENDING FROM SYS.ALL_IND_COLUMNS IC, SYS.ALL_INDEXES I WHERE %s I.OWNER = IC.INDEX_OWNER AND I.INDEX_NAME = IC.INDEX_NAME ORDER BY IC.INDEX_OWNER, IC.TABLE_OWNER, IC.TABLE_NAME, IC.INDEX_NAME, IC.COLUMN_POSITION", new object[]{Where});
		}
		else
		{
			if (Where != "")
				Where = "WHERE " + Where;
			Where = SysUtils.Format("SELECT '' TABLE_CATALOG, TABLE_OWNER TABLE_SCHEMA, TABLE_NAME, '' INDEX_CATALOG, INDEX_OWNER INDEX_SCHEMA, INDEX_NAME, COLUMN_NAME, COLUMN_POSITION, DECODE(DESCEND, 'ASC', 0, 1) DESCENDING FROM SYS.ALL_IND_COLUMNS IC %s ORDER BY INDEX_OWNER, TABLE_OWNER, TABLE_NAME, INDEX_NAME, COLUMN_POSITION", new object[]{Where});
		}
		FRecordSet.SetSQL(Where);
		FRecordSet.Open();
		Result = FRecordSet;
		return Result;
	}
	
	protected override TData GetConstraints(Borland.Vcl.TStrings Restrictions)
	{
		TData Result;
		string Where;
		string TableSchema;
		string TableName;
		string ConstraintName;
		string ConstraintType;
		string Where2;
		bool[] ConstraintTypes = null;
		int i;
		
		TableSchema = SysUtils.Trim(Restrictions.get_Values("TABLE_SCHEMA"));
		TableName = SysUtils.Trim(Restrictions.get_Values("TABLE_NAME"));
		ConstraintName = SysUtils.Trim(Restrictions.get_Values("CONSTRAINT_NAME"));
		ConstraintType = SysUtils.Trim(Restrictions.get_Values("CONSTRAINT_TYPE"));
		Where = "";
		AddWhere(ref Where, "OWNER", TableSchema, false);
		AddWhere(ref Where, "TABLE_NAME", TableName, false);
		AddWhere(ref Where, "CONSTRAINT_NAME", ConstraintName, false);
		if (ConstraintType != "")
		{
			// The fifth flag, UNKNOWN, stands for any constraint code other than C, P, U and R.
			// The filter is built only when at least one of the five types is not selected.
			// Selecting all five, or giving no CONSTRAINT_TYPE, applies no type filter.
			ConstraintTypes = ParseTypes(ConstraintType, new string[]{"CHECK", "PRIMARY KEY", "UNIQUE", "FOREIGN KEY", "UNKNOWN"});
			if (!ConstraintTypes[0] || !ConstraintTypes[1] || !ConstraintTypes[2] || !ConstraintTypes[3] || !ConstraintTypes[4])
			{
				Where2 = "";
				// The loop covers only the four known codes, and XOR with the UNKNOWN flag inverts
				// the selection. Without UNKNOWN, the selected codes go into an IN list. With
				// UNKNOWN, the unselected codes go into a NOT IN list, so other codes pass. For
				// example, CHECK plus UNKNOWN gives flags true, false, false, false, true, which
				// produces NOT CONSTRAINT_TYPE IN ('P', 'U', 'R').
				for (i = 0; i <= ConstraintTypes.Length - 2; i++)
					if (ConstraintTypes[i] ^ ConstraintTypes[4])
					{
						if (Where2 != "")
						Where2 += ", ";
						switch(i)
						{
							case 0:Where2 += "'C'";
								break;
							
							case 1:Where2 += "'P'";
								break;
							
							case 2:Where2 += "'U'";
								break;
							
							case 3:Where2 += "'R'";
								break;
							
							default:
								break;
						}
					}
				// An empty code list here means no known type and not UNKNOWN were selected, so 0
				// = 1 makes the query return no rows.
				if (Where2 == "")
					Where2 = "0 = 1";
				else
				{
					Where2 = "CONSTRAINT_TYPE IN (" + Where2 + ")";
					if (ConstraintTypes[4])
						Where2 = "NOT " + Where2;
				}
				if (Where != "")
					Where += " AND ";
				Where += Where2;
			}
		}
		if (Where != "")
			Where = "WHERE " + Where;
		// DECODE maps Oracle's one-letter codes back to the same names used in the restriction,
		// and any unlisted code becomes UNKNOWN. This keeps the output consistent with the filter
		// built above.
		FRecordSet.SetSQL(SysUtils.Format("SELECT '' TABLE_CATALOG, OWNER TABLE_SCHEMA, TABLE_NAME, CONSTRAINT_NAME, DECODE(CONSTRAINT_TYPE, 'C', 'CHECK', 'P', 'PRIMARY KEY', 'U', 'UNIQUE', 'R', 'FOREIGN KEY', 'UNKNOWN') CONSTRAINT_TYPE, '' INDEX_CATALOG, INDEX_OWNER INDEX_SCHEMA, INDEX_NAME, R_OWNER REFERRED_TABLE_OWNER, R_CONSTRAINT_NAME REFERRED_CONSTRAINT_NAME, DECODE(STATUS, 'ENABLED', 1, 0) ENABLED FROM SYS.ALL_CONSTRAINTS %s ORDER BY OWNER, TABLE_NAME, CONSTRAINT_NAME", new object[]{Where}));
		FRecordSet.Open();
		Result = FRecordSet;
		return Result;
	}
	
	protected override TData GetDataTypes(Borland.Vcl.TStrings Restrictions)
	{
		// Restrictions is not read here. Built-in types are selected as those with a NULL OWNER in
		// ALL_TYPES.
		FRecordSet.SetSQL("SELECT TYPE_NAME FROM SYS.ALL_TYPES WHERE OWNER IS NULL ORDER BY TYPE_NAME");
		FRecordSet.Open();
		return FRecordSet;
	}
	
	protected override TData GetUsers(Borland.Vcl.TStrings Restrictions)
	{
		TData Result;
		string Where;
		string UserName;
		
		UserName = SysUtils.Trim(Restrictions.get_Values("USER_NAME"));
		Where = "";
		AddWhere(ref Where, "USERNAME", UserName, false);
		if (Where != "")
			Where = "WHERE " + Where;
		FRecordSet.SetSQL(SysUtils.Format("SELECT USERNAME USER_NAME, CREATED FROM SYS.ALL_USERS %s ORDER BY USERNAME", new object[]{Where}));
		FRecordSet.Open();
		Result = FRecordSet;
		return Result;
	}
	
	protected override TData GetUDTs(Borland.Vcl.TStrings Restrictions)
	{
		TData Result;
		string Where;
		string TypeSchema;
		string TypeName;
		
		TypeSchema = SysUtils.Trim(Restrictions.get_Values("TYPE_SCHEMA"));
		TypeName = SysUtils.Trim(Restrictions.get_Values("TYPE_NAME"));
		Where = "";
		AddWhere(ref Where, "OWNER", TypeSchema, false);
		AddWhere(ref Where, "OBJECT_NAME", TypeName, false);
		if (Where != "")
			Where += " AND ";
		// As in GetTables, the AND is added only after an existing condition, because OBJECT_TYPE
		// = 'TYPE' always follows in the WHERE clause.
		FRecordSet.SetSQL(SysUtils.Format("SELECT '' TYPE_CATALOG, OWNER TYPE_SCHEMA, OBJECT_NAME TYPE_NAME, CREATED, LAST_DDL_TIME, STATUS FROM SYS.ALL_OBJECTS WHERE %s OBJECT_TYPE = 'TYPE' ORDER BY OWNER, OBJECT_NAME", new object[]{Where}));
		FRecordSet.Open();
		Result = FRecordSet;
		return Result;
	}
	
	protected override TData GetPackages(Borland.Vcl.TStrings Restrictions)
	{
		TData Result;
		string Where;
		string PackageSchema;
		string PackageName;
		
		PackageSchema = SysUtils.Trim(Restrictions.get_Values("PACKAGE_SCHEMA"));
		PackageName = SysUtils.Trim(Restrictions.get_Values("PACKAGE_NAME"));
		Where = "";
		AddWhere(ref Where, "OWNER", PackageSchema, false);
		AddWhere(ref Where, "OBJECT_NAME", PackageName, false);
		if (Where != "")
			Where += " AND ";
		FRecordSet.SetSQL(SysUtils.Format("SELECT '' PACKAGE_CATALOG, OWNER PACKAGE_SCHEMA, OBJECT_NAME PACKAGE_NAME, CREATED, LAST_DDL_TIME, STATUS FROM SYS.ALL_OBJECTS WHERE %s OBJECT_TYPE = 'PACKAGE' ORDER BY OWNER, OBJECT_NAME", new object[]{Where}));
		FRecordSet.Open();
		Result = FRecordSet;
		return Result;
	}
	
	protected internal TData GetSequences(Borland.Vcl.TStrings Restrictions)
	{
		TData Result;
		string Where;
		string SequenceSchema;
		string SequenceName;
		string Scope;
		
		SequenceSchema = SysUtils.Trim(Restrictions.get_Values("SEQUENCE_SCHEMA"));
		SequenceName = SysUtils.Trim(Restrictions.get_Values("SEQUENCE_NAME"));
		// SCOPE works as in GetTables and GetProcedures: LOCAL replaces the SEQUENCE_SCHEMA
		// restriction with the connection's cached schema.
		Scope = MemUtils.AnsiUpperCase(SysUtils.Trim(Restrictions.get_Values("SCOPE")));
		Where = "";
		if (Scope != "LOCAL")
			AddWhere(ref Where, "OWNER", SequenceSchema, false);
		else
			AddWhere(ref Where, "OWNER", (FRecordSet as TOCIRecordSet).FConnection.GetCachedSchema(), false);
		AddWhere(ref Where, "OBJECT_NAME", SequenceName, false);
		if (Where != "")
			Where += " AND ";
		FRecordSet.SetSQL(SysUtils.Format("SELECT '' SEQUENCE_CATALOG, OWNER SEQUENCE_SCHEMA, OBJECT_NAME SEQUENCE_NAME, CREATED, LAST_DDL_TIME FROM SYS.ALL_OBJECTS WHERE %s OBJECT_TYPE IN ('SEQUENCE') ORDER BY OWNER, OBJECT_NAME ", new object[]{Where}));
		FRecordSet.Open();
		Result = FRecordSet;
		return Result;
	}
	
	static TOCIMetaData()
	{
		// Forces the class constructor of the OraClasses unit type to run before this class is
		// first used, so any unit-level initialisation in it has already happened.
		RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.OraClasses).TypeHandle);
	}
}
}
