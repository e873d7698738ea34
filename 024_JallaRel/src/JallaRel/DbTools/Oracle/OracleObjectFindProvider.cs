/*
 * Runs Oracle object searches against the sys.all_* dictionary views. SearchOperation reads the
 * FindTypes bit mask, the search mode and the owner filter, builds one query per group of selected
 * types and hands each to searchData. Every query puts the object name in its second-to-last
 * column and a type code in its last column. searchData matches the name against
 * objectSearchPattern and, by mode, looks for data, adds a result row or queues the object for
 * source (DDL) search; getTypeSupported turns the type codes into display names.
 * operation.CancelRequested is polled between steps so a cancel stops the search early.
 */
using System;
using System.Data;
using System.Text;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects.Oracle;

namespace JallaRel.DbTools.Oracle
{
	internal class OracleObjectFindProvider : DbObjectFindProvider
	{
		private static OracleObjectFindProvider instance;

		/// <summary>
		/// Lazily creates the one shared provider on first access.
		/// </summary>
		public static OracleObjectFindProvider Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new OracleObjectFindProvider();
				}				
				return instance;
			}
		}
        
		/// <summary>
		/// Returns the union of every object type this provider can search; each of these flags has
		/// a matching query or object_type filter in SearchOperation.
		/// </summary>
		public override FindObjectType GetSearchObjectTypes()
		{
			FindObjectType searchObjectTypes = FindObjectType.None;
			searchObjectTypes |= FindObjectType.Table | FindObjectType.View |
				FindObjectType.Trigger | FindObjectType.Column |
				FindObjectType.Index | FindObjectType.Constraint;
			searchObjectTypes |= FindObjectType.Package | FindObjectType.Procedure |
				FindObjectType.Function;
			searchObjectTypes |= FindObjectType.Synonym | FindObjectType.Sequence |
				FindObjectType.MaterializedView | FindObjectType.MaterializedViewLog;
			searchObjectTypes |= FindObjectType.ObjectType | FindObjectType.TypeBody |
				FindObjectType.TableType | FindObjectType.VaryingType | FindObjectType.PackageBody;
			
			return searchObjectTypes;			
		}

		/// <summary>
		/// The connection is opened before reading schema names, and Oracle schemas are offered as
		/// the list of databases.
		/// </summary>
		public override string[] GetAvailableDatabases()
		{                      
			ConnectionSupport.Open();				
			return ((OracleDataConnectionSupport)ConnectionSupport).GetSchemaNames();
		}


        /// <summary>
        /// A type id whose name comes back empty, or one of the listed types, is excluded by
        /// returning false; every other column type is accepted.
        /// </summary>
        protected override bool CheckColumnType(int typeId)
        {
            string typeName = OracleColumnType.GetTypeName("", typeId);

            switch (typeName)
            {
                case "":
                case "BFILE":
                case "BLOB":
                case "LONG":
                case "REF":
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Strips a leading CREATE OR REPLACE from code objects. The test is done on an uppercased
        /// copy while the text is removed from the original, so "create or replace procedure P"
        /// becomes "procedure P". Other types, or text without that prefix, come back unchanged.
        /// </summary>
        protected override string GetCorrectedFirstDdlString(string str, string type)
        {
            string prefix;

            switch (type)
            {                
                case "Procedure":
                case "Function":                
                case "Package":                
                case "Package Body":                
                case "Object Type":                
                case "Type Body":
                    {
                        prefix = "CREATE OR REPLACE ";
                        if (str.ToUpper().IndexOf(prefix, 0) == 0)
                        {                            
                            return str.Remove(0, prefix.Length);
                        }
                    }
                    break;
            }

            return str;
        }

        /// <summary>
        /// Builds a LIKE template where {0} takes the column and {1} the pattern. Without MatchCase
        /// the column is wrapped in UPPER. NVARCHAR2 and NCHAR columns get an N-prefixed escape
        /// literal, so a case-insensitive NCHAR column yields "UPPER({0}) Like '{1}' Escape N'\'".
        /// </summary>
        protected override string GetSubCondition(int typeId)
        {
            string str = string.Empty;
            string typeName = OracleColumnType.GetTypeName(string.Empty, typeId);

            if (FindOptions.MatchCase)
                str = "{0} Like '{1}' ";
            else
                str = "UPPER({0}) Like '{1}' ";

            if (typeName == "NVARCHAR2" || typeName == "NCHAR")
                str += "Escape N'\\'";
            else
                str += "Escape '\\'";
            
            return str;
        }

        protected override void SearchOperation()
        {
            base.SearchOperation();
            
            // Template for data search with {0} standing for the column; the converted pattern and
            // backslash escape are fixed here.
            ResultsControl.DataMaskConverted = "{0} LIKE '" + dataSearchPatternConverted + "' Escape '\\'";
            operation.StatusText = SR.FindObjectForm_SearchStated;

            // Owner filter on the owner column, or an empty string when no owners restrict the
            // search; every query below checks for empty before adding it.
            string schemaCondition = GetSchemaSearchString("owner", OwnerObjects);

            // Passed by ref so GetObjectSearchString can tell the first object_type term from
            // later ones; the joined condition is closed with " )" below.
            bool isFirst = false;
            string searchSQL = string.Empty;

            if (operation.CancelRequested)
                return;

            try
            {
                StringBuilder str = new StringBuilder();
                string condition = string.Empty;

                if (MiscUtils.GetBit((int)FindObjectType.Table, FindTypes))
                    str.Append(GetObjectSearchString(ref isFirst, " object_type", "'TABLE'"));

                if (MiscUtils.GetBit((int)FindObjectType.View, FindTypes))
                    str.Append(GetObjectSearchString(ref isFirst, " object_type", "'VIEW'"));
                
                // In data search mode only tables and views are taken from all_objects, and the
                // method returns before any of the later queries.
                if (operation.SearchMode != SR.FindObjectForm_ObjectType_Data)
                {
                    if (MiscUtils.GetBit((int)FindObjectType.Synonym, FindTypes))
                        str.Append(GetObjectSearchString(ref isFirst, " object_type", "'SYNONYM'"));

                    if (MiscUtils.GetBit((int)FindObjectType.Sequence, FindTypes))
                        str.Append(GetObjectSearchString(ref isFirst, " object_type", "'SEQUENCE'"));

                    if (MiscUtils.GetBit((int)FindObjectType.Package, FindTypes))
                        str.Append(GetObjectSearchString(ref isFirst, " object_type", "'PACKAGE'"));

                    if (MiscUtils.GetBit((int)FindObjectType.PackageBody, FindTypes))
                        str.Append(GetObjectSearchString(ref isFirst, " object_type", "'PACKAGE BODY'"));

                    if (MiscUtils.GetBit((int)FindObjectType.TypeBody, FindTypes))
                        str.Append(GetObjectSearchString(ref isFirst, " object_type", "'TYPE BODY'"));

                    if (MiscUtils.GetBit((int)FindObjectType.Procedure, FindTypes))
                        str.Append(GetObjectSearchString(ref isFirst, " object_type", "'PROCEDURE'"));

                    if (MiscUtils.GetBit((int)FindObjectType.Function, FindTypes))
                        str.Append(GetObjectSearchString(ref isFirst, " object_type", "'FUNCTION'"));

                    if (MiscUtils.GetBit((int)FindObjectType.Trigger, FindTypes))
                        str.Append(GetObjectSearchString(ref isFirst, " object_type", "'TRIGGER'"));

                    // From server version 92000 up, materialized views are listed from all_objects
                    // here; below that they come from sys.all_snapshots further down.
                    if (ConnectionSupport.ServerVersionNumber >= 92000 && MiscUtils.GetBit((int)FindObjectType.MaterializedView, FindTypes))
                        str.Append(GetObjectSearchString(ref isFirst, " object_type", "'MATERIALIZED VIEW'"));
                }

                condition = str.ToString();
                if (condition != string.Empty)
                    condition += " )";

                // Joins the owner filter and the object_type condition with "and"; either part may
                // be empty.
                string condWhere = schemaCondition;
                if (condition != string.Empty)
                {
                    if (condWhere != string.Empty)
                        condWhere += " and";
                    condWhere += condition;
                }

                if (operation.CancelRequested)
                    return;

                // all_objects is queried only when at least one object_type term was added.
                if (condition != string.Empty)
                {
                    searchSQL = string.Format("SELECT owner, object_name, object_type FROM sys.all_objects \r\nWHERE {0} Order by 1, 3, 2", condWhere);
                    
                    if (operation.CancelRequested)
                        return;                              
                    searchData(searchSQL, (int)FindObjectType.None);
                }              

                if (operation.SearchMode == SR.FindObjectForm_ObjectType_Data)
                    return;

                if (MiscUtils.GetBit((int)FindObjectType.ObjectType, FindTypes))
                {
                    // Object types are read from all_types with typecode OBJECT, so
                    // getTypeSupported maps them to Object Type.
                    searchSQL = string.Format("SELECT owner, type_name, typecode FROM sys.all_types \r\nWHERE {0} typecode = 'OBJECT' Order by 1, 3, 2", (schemaCondition != string.Empty ? schemaCondition + " and" : ""));
                    if (operation.CancelRequested)
                        return;                    
                    searchData(searchSQL, (int)FindObjectType.None);
                    
                }

                if (operation.CancelRequested)
                    return;

                if (MiscUtils.GetBit((int)FindObjectType.VaryingType, FindTypes) ||
                    MiscUtils.GetBit((int)FindObjectType.TableType, FindTypes))
                {
                    condWhere = "";
                    if (schemaCondition != string.Empty)
                        condWhere += schemaCondition;

                    // When the combined mask does not pass MiscUtils.GetBit, the query is limited
                    // to one coll_type: VARYING ARRAY if that bit is set, otherwise TABLE.
                    if (!MiscUtils.GetBit((int)FindObjectType.VaryingType | (int)FindObjectType.TableType, FindTypes))
                    {
                        if (condWhere != "")
                            condWhere += " and";
                        condWhere += " coll_type = ";
                        if (MiscUtils.GetBit((int)FindObjectType.VaryingType, FindTypes))
                            condWhere += "'VARYING ARRAY'";
                        else
                            condWhere += "'TABLE'";
                    }
                    
                    if (condWhere != "")
                        condWhere = " where " + condWhere;
                    
                    if (operation.CancelRequested)
                        return;
                    // DECODE renames TABLE to TABLE TYPE so getTypeSupported reports Table Type
                    // rather than Table.
                    searchData(string.Format("SELECT owner, type_name, DECODE(coll_type, 'TABLE', 'TABLE TYPE', coll_type) \r\nFROM sys.all_coll_types {0} Order by 1, 3, 2", condWhere), (int)FindObjectType.None);
                  
                }

                // Package procedures are every argument row of a package member, minus members
                // that have an unnamed argument at position 0, which the function query below uses
                // to pick out functions. The owner filter is prefixed with "a." for the outer
                // query and MINUS branch, and left plain for the all_objects subquery.
                if (MiscUtils.GetBit((int)FindObjectType.Package | (int)FindObjectType.Procedure, FindTypes))
                {
                    string a_condWhere = "";
                    string b_condWhere = "";
                    string b_condAnd = "";
                    if (schemaCondition != string.Empty)
                    {
                        a_condWhere = schemaCondition + " and";
                        b_condWhere = "a." + a_condWhere;
                        b_condAnd = "AND a." + schemaCondition;
                    }
                                       
                    // These rows have four columns (owner, package_name, object_name, type), so
                    // searchData treats object_name as the name and stores the package name as the
                    // second part of ownerTablePair.
                    searchSQL = string.Format("SELECT a.owner, a.package_name, a.object_name, 'PACKAGE PROCEDURE' as object_type \r\nFROM sys.all_arguments a, \r\n(SELECT object_name FROM sys.all_objects \r\nWHERE {0} object_type = 'PACKAGE') b \r\nWHERE {1} a.package_name = b.object_name \r\nMINUS SELECT a.owner, a.package_name, a.object_name, 'PACKAGE PROCEDURE' as object_type \r\nFROM sys.all_arguments a \r\nWHERE argument_name IS NULL AND position = 0 {2} \r\nOrder by 1, 2, 3", a_condWhere, b_condWhere, b_condAnd);                        
                    if (operation.CancelRequested)
                        return;                    
                    searchData(searchSQL, (int)FindObjectType.None);
                    
                }

                if (MiscUtils.GetBit((int)FindObjectType.Package | (int)FindObjectType.Function, FindTypes))
                {
                    // The owner filter fills both {0} places, in the subquery and in the outer
                    // WHERE; DISTINCT collapses repeated rows for the same function.
                    searchSQL = string.Format("SELECT DISTINCT a.owner, a.package_name, a.object_name, 'PACKAGE FUNCTION' as object_type \r\nFROM sys.all_arguments a, \r\n(SELECT object_name FROM sys.all_objects \r\n WHERE {0} object_type = 'PACKAGE') b \r\nWHERE {0} a.package_name = b.object_name AND (argument_name IS NULL AND position = 0) \r\nOrder by 1, 2, 3", (schemaCondition != string.Empty ? schemaCondition + " and" : ""));
                    if (operation.CancelRequested)
                        return;
                    searchData(searchSQL, (int)FindObjectType.None);
                }

                if (MiscUtils.GetBit((int)FindObjectType.MaterializedViewLog, FindTypes))
                {
                    string logCond = GetSchemaSearchString("log_owner", OwnerObjects);
                    // The log view is chosen by server version, and the owner filter is built on
                    // log_owner because these views have no owner column.
                    searchSQL = string.Format("SELECT log_owner, log_table, 'MATERIALIZED VIEW LOG' FROM {0} {1} \r\nOrder by 1, 2", (ConnectionSupport.ServerVersionNumber >= 92000 ? "sys.all_mview_logs" : "sys.all_snapshot_logs"), 
(logCond != string.Empty ? " where " + logCond : ""));

                    if (operation.CancelRequested)
                        return;
                    searchData(searchSQL, (int)FindObjectType.None);
                }


                if (ConnectionSupport.ServerVersionNumber < 92000 && MiscUtils.GetBit((int)FindObjectType.MaterializedView, FindTypes))
                {
                    string viewCond = GetSchemaSearchString("owner", OwnerObjects);                   
                    searchSQL = string.Format("SELECT owner, name, 'MATERIALIZED VIEW' FROM sys.all_snapshots {0} \r\nOrder by 1, 2", (viewCond != string.Empty ? " where " + viewCond : ""));

                    if (operation.CancelRequested)
                        return;
                    searchData(searchSQL, (int)FindObjectType.None);
                }
                
                // Source search runs FullTextSearch instead of the index, constraint and column
                // queries.
                if (operation.SearchMode == SR.FindObjectForm_ObjectType_Source)
                     FullTextSearch();
                else
                {                    
                    if (MiscUtils.GetBit((int)FindObjectType.Index, FindTypes))
                    {
                        searchSQL = string.Format("SELECT owner, table_name, index_name, 'INDEX' FROM sys.all_indexes {0} \r\nOrder by 1, 2, 3", (schemaCondition != string.Empty ? " where " + schemaCondition : ""));
                        if (operation.CancelRequested)
                            return;
                        searchData(searchSQL, (int)FindObjectType.None);
                    }

                    if (MiscUtils.GetBit((int)FindObjectType.Constraint, FindTypes))
                    {
                        // Constraint types O and V are left out; constraint_type is the last
                        // column, which getTypeSupported maps through C, U, ?, P and R.
                        searchSQL = string.Format("SELECT owner, table_name, constraint_name, constraint_type FROM sys.all_constraints \r\nWHERE constraint_type not IN ('O', 'V') {0} Order by 1, 4, 2, 3", (schemaCondition != string.Empty ? " AND " + schemaCondition : ""));
                        if (operation.CancelRequested)
                            return;
                        searchData(searchSQL, (int)FindObjectType.None);                        
                    }

                    if (MiscUtils.GetBit((int)FindObjectType.Column, FindTypes))
                    {
                        // The literal 'column' is the type code getTypeSupported maps to Column.
                        searchSQL = string.Format("SELECT owner, table_name, column_name, 'column' FROM sys.all_tab_columns \r\n{0} ORDER BY 1, 2, 3", (schemaCondition != string.Empty ? " where " + schemaCondition : ""));
                        if (operation.CancelRequested)
                            return;
                        searchData(searchSQL, (int)FindObjectType.None);
                    }
                }
            }
            catch
            {
                // Errors are swallowed only when a cancel was requested, so a query broken off by
                // cancelling ends the search quietly while other failures propagate.
                if (!operation.CancelRequested)
                    throw;
            }           
        }

        private void searchData(string sql, int findObjectType)
        {
            IDataReader reader = null;
            string[] ownerTablePair = new string[2];
            int count = 0;
			string foundObjectName;
			string foundObjectTypeStr;
            string oTableName = "";

			try
			{                
				// Sets a blank value and restores the old one, so the StatusText setter sees a
				// change even though the text stays the same.
				string tmp = operation.StatusText;
				operation.StatusText = " ";
				operation.StatusText = tmp;
				
				if (operation.CancelRequested)
					return;

                reader = QueryHelper.ExecuteReader(ConnectionSupport, (IDbCommand)operation.Command, sql);
              
				if (reader == null || operation.CancelRequested)
					return;

                int lastCol;
                int pkColIndex;

                int fieldCount;
                string typeSupported;
                bool mached;

                while (!reader.IsClosed && reader.Read())
				{
                    fieldCount = reader.FieldCount;
                    // The last column is the type code and the one before it the name; earlier
                    // columns fill ownerTablePair. For a three-column all_objects row lastCol is
                    // 1, so only the owner is stored; for a four-column index row lastCol is 2, so
                    // owner and table_name are stored.
                    lastCol = fieldCount - 2;
                    pkColIndex = fieldCount - 1;

                    // count is never changed after this, so AddResult always receives count - 1 =
                    // -2 and an empty table name.
                    count = -1;
                    oTableName = "";

                    foundObjectName = reader.GetString(lastCol);
                    foundObjectTypeStr = reader.GetString(pkColIndex);


                    typeSupported = getTypeSupported(foundObjectTypeStr);
				
					// Cleared for each row so slot 1 stays null when fewer than four columns are
					// read.
					Array.Clear(ownerTablePair, 0, 2);					
					
                    for (int ii = 0; ii < lastCol; ii++)                    
                        ownerTablePair[ii] = reader.GetString(ii);                   

                    // Matching ignores case when MatchCase is off, and always in data search mode.
                    mached = IsMatch(foundObjectName, objectSearchPattern, !FindOptions.MatchCase || operation.SearchMode == SR.FindObjectForm_ObjectType_Data);

                    if (operation.CancelRequested)
						return;
					
                    // The status bar shows each scanned object before matching; matched objects in
                    // name mode are reported again with true.
                    operation.StatusBarText(ownerTablePair[0], foundObjectName, false);

					if (mached)
					{
                        // Data mode searches inside the matched table or view, and name mode adds
                        // a result row. Any other mode passes the name, plus the table or package
                        // name when present, to ddlGenerator for source search.
                        if (operation.SearchMode == SR.FindObjectForm_ObjectType_Data)
							LookForData(ownerTablePair[0], foundObjectName, typeSupported);
                        else if (operation.SearchMode == SR.FindObjectForm_ObjectType_Name)
						{
                            operation.StatusBarText(ownerTablePair[0], foundObjectName, true);
							AddResult(ownerTablePair[0], ownerTablePair[1], foundObjectName, typeSupported, count - 1, oTableName);
						}
						else
						{
							string[] find;
                            find = ownerTablePair[1] != null ? new string[] { foundObjectName, ownerTablePair[1] } : new string[] { foundObjectName };
                            ddlGenerator.AddObjectInfo(ownerTablePair[0], typeSupported, find);
                        }
                        if (operation.CancelRequested)
                            return;
					}
				}
			}
			finally
			{
                // The reader is closed on every exit, including cancel returns and exceptions.
                if (reader != null)
                    reader.Close();
			}
        }

        /// <summary>
        /// Maps dictionary type codes to display names. Package procedures and functions collapse
        /// to Procedure and Function, both OBJECT and TYPE give Object Type, U and ? both give
        /// UniqueKey, and any other code gives "unknown type".
        /// </summary>
        private string getTypeSupported(string objectType)
        {
            string result = null;

            switch (objectType)
            {
                case "TABLE":
                    result = "Table";
                    break;
                case "VIEW":
                    result = "View";
                    break;
                case "SYNONYM":
                    result = "Synonym";
                    break;
                case "SEQUENCE":
                    result = "Sequence";
                    break;
                case "PACKAGE":
                    result = "Package";
                    break;
                case "FUNCTION":
                    result = "Function";
                    break;
                case "PROCEDURE":
                    result = "Procedure";
                    break;
                case "TRIGGER":
                    result = "Trigger";
                    break;
                case "OBJECT":
                    result = "Object Type";
                    break;
                case "VARYING ARRAY":
                    result = "Array Type";
                    break;
                case "TABLE TYPE":
                    result = "Table Type";
                    break;
                case "PACKAGE PROCEDURE":
                    result = "Procedure";
                    break;
                case "PACKAGE FUNCTION":
                    result = "Function";
                    break;
                case "MATERIALIZED VIEW":
                    result = "Materialized View";
                    break;
                case "MATERIALIZED VIEW LOG":
                    result = "Materialized View Log";
                    break;
                case "TYPE":
                    result = "Object Type";
                    break;
                case "PACKAGE BODY":
                    result = "Package Body";
                    break;
                case "TYPE BODY":
                    result = "Type Body";
                    break;
                case "C":
                    result = "CheckConstraint";
                    break;
                case "U":
                case "?":
                    result = "UniqueKey";
                    break;
                case "P":
                    result = "Primary";
                    break;
                case "R":
                    result = "ForeignKey";
                    break;
                case "column":
                    result = "Column";
                    break;
                case "INDEX":
                    result = "Index";
                    break;
                default:
                    result = "unknown type";
                    break;
            }

            return result;
        }
        
    }
}
