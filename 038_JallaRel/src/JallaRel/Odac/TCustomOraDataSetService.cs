/*
 * Extends the generic data-access service for Oracle with metadata lookups, update support and
 * record counting. Private static helpers query the dictionary views all_tab_columns, all_synonyms
 * and all_db_links through a shared QueryContext. Per-table flag bits batch the tables by database
 * link and track which tables still need describing. The overrides decide which fields are
 * writable, hidden, identity or key-generator fields, and fill default expressions and origins.
 * Values passed to SetProp configure the sequence, field-info and cursor settings that later
 * overrides read, and GetRecCount wraps the final SQL in a Count(*) query run through the
 * updater's query.
 */
namespace JallaRel.Odac
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Borland.Vcl;
    using Borland.Delphi;
    using JallaRel.Dac;
    using static Borland.Delphi.Units.System;
    using static Borland.Vcl.Units.SysUtils;
    using static Borland.Vcl.Units.Variants;
    using static JallaRel.Dac.Units.MemDS;
    
    [TUnitNameAttribute(@"JallaRel.Odac.OraServices")]
    public partial class TCustomOraDataSetService: TDADataSetService
    {
        #region Initialization & Finalization
    
        /// <summary>
        /// Forces the OraServices unit class constructor to run before any member of this type is
        /// used, so that unit's initialization happens first.
        /// </summary>
        static TCustomOraDataSetService()
        {
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.OraServices).TypeHandle);
        }
        #endregion
    
        /// <summary>
        /// Sequence name set through SetProp id 101; DetectKeyGeneratorField returns a field only
        /// when this is non-blank after trimming.
        /// </summary>
        protected internal String FKeySequence;
        /// <summary>
        /// Set through SetProp id 102 by unboxing, so the value must be a boxed _TSequenceMode or
        /// the cast throws.
        /// </summary>
        protected internal _TSequenceMode FSequenceMode;
        /// <summary>
        /// Set through SetProp id 103.
        /// </summary>
        protected internal Boolean FExtendedFieldsInfo;
        /// <summary>
        /// Set through SetProp id 1013; when true, DetectCanModify returns false whatever the other
        /// checks give.
        /// </summary>
        protected internal Boolean FScrollableCursor;
        /// <summary>
        /// Typed view of the current updater, kept in step by SetDataSetUpdater; it is null if an
        /// updater of another type was set. GetRecCount relies on it for its count query.
        /// </summary>
        protected internal TCustomOraDataSetUpdater FUpdater;

        public TCustomOraDataSetService(TMemDataSet AOwner)
            : 
            base(AOwner)
        {
        }

        /// <summary>
        /// Reads property 1026 from the record set's command and converts it with
        /// Convert.ToBoolean, so an unset (null) value yields false.
        /// </summary>
        protected internal Boolean GetTemporaryLobUpdate()
        {
            Boolean Result = default(Boolean);
            Object TempLobUpdate = default(Object);
            GetIRecordSet().GetCommand().GetProp(1026, ref TempLobUpdate);
            Result = Convert.ToBoolean(TempLobUpdate);
            return Result;
        }

        #region Utilities
    
        private static String GetDBLinkClause(String DBLink)
        {
            String Result = default(String);
            if (!String.IsNullOrEmpty(DBLink))
                Result = "@" + DBLink;
            return Result;
        }

        /// <summary>
        /// Doubles single quotes so a name can sit inside a SQL string literal, e.g. O'HARA becomes
        /// O''HARA; null becomes an empty string.
        /// </summary>
        private static String EscapeLiteral(String Value)
        {
            return (Value ?? "").Replace("'", "''");
        }
    
        /// <summary>
        /// Normalizes only when DefaultExpressionOldBehavior is set: it trims trailing blanks,
        /// strips one level of quoting when the value is exactly a quoted literal, and for NUMBER
        /// swaps the first '.' for the locale decimal separator. Example: "'it''s'  " trims to
        /// "'it''s'" and dequotes to "it's"; requoting gives back the trimmed text, so "it's" is
        /// the result. Otherwise the value is returned unchanged.
        /// </summary>
        private static String NormalizeDefaultValue(String Value, String DataType)
        {
            String Result = default(String);
            Int32 I = 0;
            if (DefaultExpressionOldBehavior)
            {
                Result = TrimRight(Value);
                var Dequoted = AnsiDequotedStr(Result, '\'');
                // The round-trip check keeps values such as 'a' || 'b' as written: dequoting
                // yields "a", but requoting gives "'a'", which differs from the original.
                if ((Result != Dequoted) && (AnsiQuotedStr(Dequoted, '\'') == Result))
                    Result = Dequoted;
                if ((DataType == "NUMBER") && (DecimalSeparator[0] != '.'))
                {
                    I = Pos(".", Result);
                    if (I > 0)
                        Result = Result.Substring(0, I - 1) + DecimalSeparator[0] + Result.Substring(I);
                }
            }
            else
                Result = Value;
            return Result;
        }
    
        /// <summary>
        /// Returns the cached schema of the connection's internal Oracle connection; FillDBLinks
        /// uses it as the private owner when reading all_db_links.
        /// </summary>
        private static String GetCachedSchema(TCustomOraDataSetService Self)
        {
            String Result = default(String);
            Result = ((TOCIConnection)TDBAccessUtils.GetIConnection(TDBAccessUtils.MetaClass.Instance, Self.UsedConnection())).GetCachedSchema();
            return Result;
        }
    
        /// <summary>
        /// Describes select-list columns from all_tab_columns. Each pass batches every pending
        /// table (flag bit 1 set, bit 2 clear) that shares the database link of the first one
        /// found, marks them with bit 2 and queries that link. Tables on other links set
        /// DBLinkChanged and wait for a later pass. Columns are matched to result rows, "*" entries
        /// are expanded in place, and tables whose rows are found get Flag 0. NeedDescribeSynonyms
        /// comes back true only when a batched table had no rows and some column is still
        /// undescribed.
        /// </summary>
        private static void GetTableDescs(TCustomOraDataSetService Self, ref QueryContext Info, ref Boolean NeedDescribeSynonyms)
        {
            String Alias1 = default(String);
            String Owner = default(String);
            String DBLink = default(String);
            NeedDescribeSynonyms = false;
            Int32 I = 0;
            TSelectFieldInfo AC = default(TSelectFieldInfo);
            TSelectFieldInfo AC1 = default(TSelectFieldInfo);
            Int32 II = 0;
            String Alias = default(String);
            String WhereStr = default(String);
            Boolean Found = default(Boolean);
            Boolean DBLinkChanged = default(Boolean);
            Int32 IIII = 0;
            Int32 IIIT = 0;
            // Clears bit 2 on every table so batching starts afresh; within this call the bit only
            // means "already included in a query".
            for (I = 0; I <= (Info.Tables != null ? Info.Tables.Length : 0) - 1; I++)
                Info.Tables[I].Flag = (Byte)(Info.Tables[I].Flag & ~2);
        
            // Loops while a pass skipped tables on another link; if the first pass finds nothing
            // pending, it returns at once with NeedDescribeSynonyms false.
            do
            {
                WhereStr = "";
                DBLinkChanged = false;
                for (II = 0; II <= (Info.Tables != null ? Info.Tables.Length : 0) - 1; II++)
                {
                    if (((Info.Tables[II].Flag & 1) != 0) && ((Info.Tables[II].Flag & 2) == 0))
                    {
                        // The first pending table fixes the link for this pass; later tables with
                        // a different link are left without bit 2 for a later pass. Example: with
                        // A and C on link L1 and B on L2, the first pass queries A and C and the
                        // second queries B.
                        if (WhereStr == "")
                            DBLink = Info.Tables[II].DBLink;
                        else
                        {
                            if (Info.Tables[II].DBLink != DBLink)
                            {
                                DBLinkChanged = true;
                                continue;
                            }
                            WhereStr = WhereStr + " OR";
                        }
                        Info.Tables[II].Flag = (Byte)(Info.Tables[II].Flag | 2);
                        WhereStr = WhereStr + " (table_name = '" + EscapeLiteral(Info.Tables[II].TableName) + "'" + " and owner = '" + EscapeLiteral(Info.Tables[II].Schema) + "')";
                    }
                }
                if (WhereStr != "")
                {
                    Alias1 = "SELECT owner, table_name, column_name";
                    // data_default and data_type become fields 3 and 4; those fields are read
                    // below only when DefaultValues is set, matching when they are selected.
                    if (Self.FDataSet.Options.DefaultValues)
                        Alias1 = Alias1 + ", data_default, data_type";
                    // Ordering by owner, table name and column id keeps each table's rows
                    // contiguous and in column order, which the "*" expansion below depends on.
                    Alias1 = Alias1 + " FROM all_tab_columns" + GetDBLinkClause(DBLink) + " WHERE " + WhereStr + " ORDER BY owner, table_name, column_id";
                
                    Info.Query.SQL.Text = Alias1;
                
                    try
                    {
                        Info.Query.Open();
                    }
                    catch (Exception E)
                    {
                    }
                    // IIIT is also advanced inside the "*" branch, so the loop steps over the
                    // columns it has just inserted and continues with the next original entry.
                    for (IIIT = 0; IIIT <= Info.Columns.Count - 1; IIIT++)
                    {
                        AC = (TSelectFieldInfo)Info.Columns[IIIT];
                        // Columns naming a table that was not resolved are marked described
                        // without any lookup, and so are columns of non-updating tables when
                        // FieldsOrigin is off.
                        if ((AC.TableIndex == -1 && !String.IsNullOrEmpty(AC.Table)) || (! Self.FDataSet.Options.FieldsOrigin && AC.TableIndex != -1 && AC.TableIndex != Self.FUpdatingTableInfoIdx))
                            AC.Described = true;
                        if (AC.Described)
                            continue;
                        // Expands a "*" entry. For a qualified one (TableIndex set), only rows of
                        // that owner and table are inserted after it. For a bare "*", every
                        // returned row is inserted and its table index is looked up from owner and
                        // table name. Inserted entries are marked described and not used.
                        if (AC.Name == "*")
                        {
                            if (AC.TableIndex != -1)
                            {
                                Alias = Info.Tables[AC.TableIndex].TableName;
                                Owner = Info.Tables[AC.TableIndex].Schema;
                            }
                            AC1 = null;
                            Info.Query.First();
                            while (! Info.Query.Eof)
                            {
                                // WhereStr and Alias1 are reused here to hold the row's owner and
                                // table name, since the WHERE text is no longer needed once the
                                // query is open.
                                WhereStr = Info.Query.Fields[0].AsString;
                                Alias1 = Info.Query.Fields[1].AsString;
                                if (AC.TableIndex == -1 || ((WhereStr == Owner) && (Alias1 == Alias)))
                                {
                                    IIIT = IIIT + 1;
                                    AC1 = new TSelectFieldInfo();
                                    Info.Columns.Insert(IIIT, AC1);
                                    AC1.Used = false;
                                    AC1.Described = true;
                                    AC1.Table = AC.Table;
                                    AC1.TableIndex = AC.TableIndex;
                                    AC1.Name = Info.Query.Fields[2].AsString;
                                    AC1.Alias = AC1.Name;
                                    if (AC1.TableIndex == -1)
                                        for (II = 0; II <= (Info.Tables != null ? Info.Tables.Length : 0) - 1; II++)
                                            if ((Info.Tables[II].Schema == WhereStr) && (Info.Tables[II].TableName == Alias1))
                                            {
                                                AC1.TableIndex = II;
                                                break;
                                            }
                                    if (AC1.TableIndex != -1)
                                        Info.Tables[AC1.TableIndex].Flag = 0;

                                    if (Self.FDataSet.Options.DefaultValues && AC1.TableIndex == Self.FUpdatingTableInfoIdx)
                                        AC1.Expr = NormalizeDefaultValue(Info.Query.Fields[3].AsString, Info.Query.Fields[4].AsString);
                                }
                                else
                                if (AC1 != null && AC.TableIndex != -1)
                                  break;
                                Info.Query.Next();
                            }
                            // A qualified "*" counts as described once at least one column was
                            // inserted for it; a bare "*" is not marked described here.
                            if (AC1 != null && AC.TableIndex != -1)
                                AC.Described = true;
                        }
                        else
                         if (!String.IsNullOrEmpty(AC.Name) && AC.Name != "ROWID")
                         {
                            // A column qualified by table is searched for only when default values
                            // are wanted for the updating table; otherwise it is marked described
                            // and Found stays false, so nothing else changes.
                            if (AC.TableIndex != -1)
                            {
                                if (Self.FDataSet.Options.DefaultValues && (AC.TableIndex == Self.FUpdatingTableInfoIdx))
                                    Found = Info.Query.Locate("owner;table_name;column_name", (Object)(new Object[] { Info.Tables[AC.TableIndex].Schema, Info.Tables[AC.TableIndex].TableName, AC.Name }), new Borland.Vcl.TLocateOptions());
                                else
                                {
                                    AC.Described = true;
                                    Found = false;
                                }
                            }
                            else
                                Found = Info.Query.Locate("column_name", (Object)AC.Name, new Borland.Vcl.TLocateOptions());
                            if (Found)
                            {
                                AC.Described = true;
                                if (Self.FDataSet.Options.DefaultValues)
                                    AC.Expr = NormalizeDefaultValue(Info.Query.Fields[3].AsString, Info.Query.Fields[4].AsString);
                                // Resolves the table index from the found row's owner and table
                                // name; it stays -1 if no entry in Info.Tables matches.
                                if (AC.TableIndex == -1)
                                {
                                    WhereStr = Info.Query.Fields[0].AsString;
                                    Alias1 = Info.Query.Fields[1].AsString;
                                    for (II = 0; II <= (Info.Tables != null ? Info.Tables.Length : 0) - 1; II++)
                                        if ((Info.Tables[II].Schema == WhereStr) && (Info.Tables[II].TableName == Alias1))
                                        {
                                            AC.TableIndex = II;
                                            break;
                                        }
                                }
                                if (AC.TableIndex != -1)
                                    Info.Tables[AC.TableIndex].Flag = 0;
                            }
                        }
                        else
                            AC.Described = true;
                    }
                    // Tables of this pass's link that appear in the result are finished (Flag 0);
                    // a table with no rows keeps its flags and raises NeedDescribeSynonyms.
                    for (II = 0; II <= (Info.Tables != null ? Info.Tables.Length : 0) - 1; II++)
                        if (((Info.Tables[II].Flag & 1) != 0) && (Info.Tables[II].DBLink == DBLink))
                        {
                            if (Info.Query.Locate("owner;table_name", (Object)(new Object[] { Info.Tables[II].Schema, Info.Tables[II].TableName }), new Borland.Vcl.TLocateOptions()))
                                Info.Tables[II].Flag = 0;
                            else
                                NeedDescribeSynonyms = true;
                        }
                }
                else
                    return;
            }
            while (!(! DBLinkChanged));
        
            // The flag is cleared again unless some column is still undescribed, so the caller
            // sees true only when columns remain open.
            if (NeedDescribeSynonyms)
            {
                NeedDescribeSynonyms = false;
                for (IIII = 0; IIII <= Info.Columns.Count - 1; IIII++)
                    if (! ((TSelectFieldInfo)(Info.Columns[IIII])).Described)
                    {
                        NeedDescribeSynonyms = true;
                        break;
                    }
            }
        }
    
        /// <summary>
        /// Fills the schema of pending tables that are reached over a database link but have none.
        /// Owner names come from all_db_links, preferring the current schema's link over a PUBLIC
        /// one. Tables still without a schema, or with CURRENT_USER, then take the session's user
        /// name, which is cached in Info.UserName and reused across tables.
        /// </summary>
        private static void FillDBLinks(TCustomOraDataSetService Self, ref QueryContext Info)
        {
            Int32 I = 0;
            Int32 II = 0;
            String WhereStr = "";
            for (I = 0; I <= (Info.Tables != null ? Info.Tables.Length : 0) - 1; I++)
                if (((Info.Tables[I].Flag & 1) != 0) && !String.IsNullOrEmpty(Info.Tables[I].DBLink) && String.IsNullOrEmpty(Info.Tables[I].Schema))
                    WhereStr = WhereStr + (WhereStr == "" ? "" : " OR") + " db_link = '" + EscapeLiteral(Info.Tables[I].DBLink) + "'";
            if (WhereStr != "")
            {
                // ORDER BY decode(owner, 'PUBLIC', 1, 0) puts private links before PUBLIC ones,
                // and Locate returns the first match, so a private link with the same name wins.
                WhereStr = "SELECT username, db_link FROM all_db_links WHERE owner IN ('" + EscapeLiteral(GetCachedSchema(Self)) + "', 'PUBLIC') AND (" + WhereStr + ") ORDER BY decode(owner, 'PUBLIC', 1, 0) ";
        		
                Info.Query.SQL.Text = WhereStr;

                Info.Query.Open();
                for (II = 0; II <= (Info.Tables != null ? Info.Tables.Length : 0) - 1; II++)
                    if (((Info.Tables[II].Flag & 1) != 0) && !String.IsNullOrEmpty(Info.Tables[II].DBLink) && String.IsNullOrEmpty(Info.Tables[II].Schema) && (Info.Query.Locate("db_link", (Object)Info.Tables[II].DBLink, new Borland.Vcl.TLocateOptions())))
                        Info.Tables[II].Schema = Info.Query.Fields[0].AsString;
                // The query is closed before the fallback below may reuse it for the session-user
                // lookup.
                Info.Query.Close();
                
                for (II = 0; II <= (Info.Tables != null ? Info.Tables.Length : 0) - 1; II++)
                    if (((Info.Tables[II].Flag & 1) != 0) && !String.IsNullOrEmpty(Info.Tables[II].DBLink))
                        if (String.IsNullOrEmpty(Info.Tables[II].Schema) || (Info.Tables[II].Schema == "CURRENT_USER"))
                        {
                            if (String.IsNullOrEmpty(Info.UserName))
                            {
                                // The connection's user name is normalized with NormalizeName
                                // first; only when that is empty is the session user read from the
                                // server with sys_context.
                                Info.UserName = Self.UsedConnection().Username;
                                Info.UserName = TOCITableInfo.NormalizeName(TOCITableInfo.cf.me, Info.UserName, false, true);
                                if (String.IsNullOrEmpty(Info.UserName))
                                {
                                    Info.Query.SQL.Text = "SELECT sys_context('USERENV', 'SESSION_USER') FROM dual";
                                    Info.Query.Open();
                                    Info.UserName = Info.Query.Fields[0].AsString;
                                    Info.Query.Close();
                                }
                            }
                            Info.Tables[II].Schema = Info.UserName;
                        }
            }
        }
    
        /// <summary>
        /// Resolves pending tables through all_synonyms, batched by database link in the same pass
        /// structure as GetTableDescs. A found synonym replaces the table's name, schema and link
        /// with its target and sets bit 8. A table without a synonym, or a remote synonym that
        /// points over yet another link, gets Flag 0 and drops out. FillDBLinks runs last so
        /// targets reached over a link get a schema.
        /// </summary>
        private static void FillSynonyms(TCustomOraDataSetService Self, ref QueryContext Info)
        {
            String DBLink = default(String);
            Int32 I = 0;
            Int32 II = 0;
            String WhereStr = default(String);
            Boolean DBLinkChanged = default(Boolean);
            for (I = 0; I <= (Info.Tables != null ? Info.Tables.Length : 0) - 1; I++)
                Info.Tables[I].Flag = (Byte)(Info.Tables[I].Flag & ~2);
        
            do
            {
                WhereStr = "";
                DBLinkChanged = false;
                for (II = 0; II <= (Info.Tables != null ? Info.Tables.Length : 0) - 1; II++)
                {
                    if (((Info.Tables[II].Flag & 1) != 0) && ((Info.Tables[II].Flag & 2) == 0))
                    {
                        if (WhereStr == "")
                            DBLink = Info.Tables[II].DBLink;
                        else
                        {
                            if (Info.Tables[II].DBLink != DBLink)
                            {
                                DBLinkChanged = true;
                                continue;
                            }
                            WhereStr = WhereStr + " OR";
                        }
                        Info.Tables[II].Flag = (Byte)(Info.Tables[II].Flag | 2);
                        WhereStr = WhereStr + " (synonym_name = '" + EscapeLiteral(Info.Tables[II].TableName) + "'";
                        // Bit 8 marks a table already rewritten from a synonym; such a table is
                        // matched only under its own owner, while an unresolved one also accepts a
                        // PUBLIC synonym.
                        if ((Info.Tables[II].Flag & 8) == 0)
                          WhereStr = WhereStr + " AND owner IN ('" + EscapeLiteral(Info.Tables[II].Schema) + "','PUBLIC') )";
                        else
                            WhereStr = WhereStr + " AND owner = '" + EscapeLiteral(Info.Tables[II].Schema) + "')";
                    }
                }
                if (WhereStr != "")
                {
                    // Private synonyms sort before PUBLIC ones, so the Locate below takes the
                    // owner's own synonym when both exist.
                    WhereStr = "SELECT synonym_name, table_owner, table_name, db_link FROM all_synonyms" + GetDBLinkClause(DBLink) + " WHERE " + WhereStr + " ORDER BY decode(owner, 'PUBLIC', 1, 0)";
                
                    Info.Query.SQL.Text = WhereStr;

                    Info.Query.Open();
                    // Each table on this pass's link is looked up by synonym name only, within
                    // this batch's result.
                    for (II = 0; II <= (Info.Tables != null ? Info.Tables.Length : 0) - 1; II++)
                        if (((Info.Tables[II].Flag & 1) != 0) && (Info.Tables[II].DBLink == DBLink))
                            if (Info.Query.Locate("synonym_name", (Object)Info.Tables[II].TableName, new Borland.Vcl.TLocateOptions()))
                            {
                                // Chained links are not followed: a synonym read over a link whose
                                // target names a link of its own clears the table's flags.
                                if (!String.IsNullOrEmpty(DBLink) && !String.IsNullOrEmpty(Info.Query.Fields[3].AsString))
                                    Info.Tables[II].Flag = 0;
                                else
                                {
                                    // The original name is kept in Synonym before TableName,
                                    // DBLink and Schema are overwritten with the target taken from
                                    // fields 2, 3 and 1.
                                    Info.Tables[II].Synonym = Info.Tables[II].TableName;
                                    Info.Tables[II].TableName = Info.Query.Fields[2].AsString;
                                    Info.Tables[II].DBLink = Info.Query.Fields[3].AsString;
                                    Info.Tables[II].Schema = Info.Query.Fields[1].AsString;
                                    Info.Tables[II].Flag = (Byte)(Info.Tables[II].Flag | 8);
                                }
                            }
                            else
                                Info.Tables[II].Flag = 0;
                }
                else
                    return;
            }
            while (!(! DBLinkChanged));
            FillDBLinks(Self, ref Info);
        }
    
        #endregion

        /// <summary>
        /// Creates the Oracle updater; going through SetDataSetUpdater also sets FUpdater.
        /// </summary>
        protected override void CreateDataSetUpdater()
        {
            SetDataSetUpdater(new TCustomOraDataSetUpdater(this));
        }
        
        /// <summary>
        /// The base keeps the generic reference, and the as-cast gives FUpdater the typed view, or
        /// null for another updater type.
        /// </summary>
        protected override void SetDataSetUpdater(TDataSetUpdater Value)
        {
            base.SetDataSetUpdater((TDataSetUpdater)Value);
            FUpdater = Value as TCustomOraDataSetUpdater;
        }
        
        protected override void CreateSQLGenerator()
        {
            SetSQLGenerator(new TCustomOraSQLGenerator(this));
        }
        
        /// <summary>
        /// Field info is gathered only after the base has initialized the updating table index.
        /// </summary>
        protected override void InitUpdatingTableIdx()
        {
            base.InitUpdatingTableIdx();
            GetFieldsInfo();
        }
        
        /// <summary>
        /// Copies each data field's default expression from its field descriptor; calculated and
        /// lookup fields are skipped, and the cast expects a TOCIFieldDesc.
        /// </summary>
        protected override void FillFieldsDefaultValues()
        {
            Int32 I = 0;
            TField F = default(TField);
            for (I = 0; I <= FDataSet.Fields.Count - 1; I++)
            {
                F = FDataSet.Fields[I];
                if (F.FieldKind == TFieldKind.fkData)
                    F.DefaultExpression = ((TOCIFieldDesc)FDataSet.GetFieldDesc(FDataSet.Fields[I])).DefaultExpr;
            }
        }
        
        /// <summary>
        /// Sets Origin to TABLE.COLUMN for data fields with table info, else to the bare column
        /// name; e.g. ActualName ID in table EMP gives "EMP.ID".
        /// </summary>
        protected override void FillFieldsOrigin()
        {
            Int32 I = 0;
            TCRFieldDesc FD = default(TCRFieldDesc);
            TField F = default(TField);
            String FieldName = default(String);
            for (I = 0; I <= FDataSet.Fields.Count - 1; I++)
            {
                F = FDataSet.Fields[I];
                if (F.FieldKind == TFieldKind.fkData)
                {
                    FD = FDataSet.GetFieldDesc(FDataSet.Fields[I]) as TCRFieldDesc;
                    FieldName = FD.ActualName;
                    if (FD.TableInfo != null)
                        FieldName = FD.TableInfo.TableName + "." + FieldName;
                    F.Origin = FieldName;
                }
            }
        }
        
        /// <summary>
        /// Returns the first record-set field whose actual name is ROWID (compared
        /// case-insensitively) and whose table info is the updating table; returns null when there
        /// is none.
        /// </summary>
        protected override TField DetectIdentityField()
        {
            TField Result = default(TField);
            TCRFieldDesc
            FieldDesc = default(TCRFieldDesc);
            Int32 I = 0;
            TOCIRecordSet RecordSet = default(TOCIRecordSet);
            Result = null;
            RecordSet = GetIRecordSet() as TOCIRecordSet;
            for (I = 0; I <= RecordSet.FieldCount - 1; I++)
            {
                FieldDesc = RecordSet.Fields[I] as TCRFieldDesc;
                if (CompareText(FieldDesc.ActualName, "ROWID") == 0 && object.ReferenceEquals(FieldDesc.TableInfo, UpdatingTableInfo))
                {
                    Result = FDataSet.GetField(FieldDesc);
                    break;
                }
            }
            return Result;
        }
        
        /// <summary>
        /// Returns a field only when the sequence is non-blank and key fields exist.
        /// ExtractFieldName with start index 1 takes the first name of the semicolon list, so
        /// "ID;CODE" gives ID, and FindField returns null if no such field exists.
        /// </summary>
        protected override TField DetectKeyGeneratorField()
        {
            TField Result = default(TField);
            Int32 I = 0;
            if (!String.IsNullOrEmpty(Trim(FKeySequence)) && !String.IsNullOrEmpty(GetKeyFields()))
            {
                I = 1;
                Result = FDataSet.FindField(Borland.Vcl.Units.Db.ExtractFieldName(GetKeyFields(), ref I));
            }
            else
                Result = null;
            return Result;
        }
        
        /// <summary>
        /// Collects every ROWID field of the record set, from any table, that has a TField; the
        /// array grows by one slot per hit and stays null when none is found.
        /// </summary>
        protected override TField[] DetectHiddenFields()
        {
            TField[] Result = default(TField[]);
            Int32 I = 0;
            TOCIRecordSet RecordSet = default(TOCIRecordSet);
            TCRFieldDesc
            FieldDesc = default(TCRFieldDesc);
            TField F = default(TField);
            Result = null;
            RecordSet = GetIRecordSet() as TOCIRecordSet;
            for (I = 0; I <= RecordSet.FieldCount - 1; I++)
            {
                FieldDesc = RecordSet.Fields[I] as TCRFieldDesc;
                if (CompareText(FieldDesc.ActualName, "ROWID") == 0)
                {
                    F = FDataSet.GetField(FieldDesc);
                    if (F != null)
                    {
                        Array.Resize(ref Result, (Result != null ? Result.Length : 0) + 1);
                        Result[(Result != null ? Result.Length : 0) - 1] = F;
                    }
                }
            }
            return Result;
        }

        /// <summary>
        /// A scrollable cursor always gives false. Otherwise the result is false only when the base
        /// check fails and one of these holds: the dataset is read-only, compatibility mode is on
        /// with no custom insert, update and delete SQL, or no field can be modified. In every
        /// other case, including a failed base check without those conditions, it returns true.
        /// </summary>
        protected override Boolean DetectCanModify()
        {
            Boolean Result = default(Boolean);
            if ((! base.DetectCanModify() && (FDataSet.ReadOnly || (CompatibilityMode() && FDataSet.SQLInsert.Count <= 0 && FDataSet.SQLUpdate.Count <= 0 && FDataSet.SQLDelete.Count <= 0) || ! FIsAnyFieldCanBeModified)) || FScrollableCursor)
                Result = false;
            else
                Result = true;
            return Result;
        }

        /// <summary>
        /// Builds the list of descriptors that updates write. The first pass takes top-level,
        /// writable data fields of the updating table, skipping the identity field. Unless
        /// ObjectView is on, a second pass adds top-level, writable record-set descriptors of data
        /// types 15 and 17. The array stays null when nothing qualifies.
        /// </summary>
        protected override void FillDataFieldDescs(out TCRFieldDesc[] DataFieldDescs, Boolean ForceUseAllKeyFields)
        {
            Int32 I = 0;
            TCRFieldDesc
            FD = default(TCRFieldDesc);
            TField F = default(TField);
            TOCIRecordSet RecordSet = default(TOCIRecordSet);
            DataFieldDescs = null;
            for (I = 0; I <= FDataSet.FieldCount - 1; I++)
            {
                F = FDataSet.Fields[I];
                if ((F.FieldKind != TFieldKind.fkData) || object.ReferenceEquals(F, FIdentityField))
                    continue;
                FD = FDataSet.GetFieldDesc(F) as TCRFieldDesc;
                if (object.ReferenceEquals(FD.TableInfo, UpdatingTableInfo) && FD.TableInfo != null)
                    if (FD.ParentField == null && ! FD.ReadOnly)
                    {
                        Array.Resize(ref DataFieldDescs, (DataFieldDescs != null ? DataFieldDescs.Length : 0) + 1);
                        DataFieldDescs[(DataFieldDescs != null ? DataFieldDescs.Length : 0) - 1] = FD;
                    }
            }
            if (! FDataSet.ObjectView)
            {
                RecordSet = GetIRecordSet() as TOCIRecordSet;
                for (I = 0; I <= RecordSet.Fields.Count - 1; I++)
                {
                    FD = RecordSet.Fields[I] as TCRFieldDesc;
                    if ((FD.DataType != 15) && (FD.DataType != 17))
                        continue;
                    if (FD.ParentField != null)
                        continue;
                    // This assignment changes the descriptor itself, so the check below and later
                    // callers see it as belonging to the updating table.
                    if (FD.TableInfo == null)
                        FD.TableInfo = UpdatingTableInfo;
                    if (! FD.ReadOnly && object.ReferenceEquals(FD.TableInfo, UpdatingTableInfo))
                    {
                        Array.Resize(ref DataFieldDescs, (DataFieldDescs != null ? DataFieldDescs.Length : 0) + 1);
                        DataFieldDescs[(DataFieldDescs != null ? DataFieldDescs.Length : 0) - 1] = FD;
                    }
                }
            }
        }
    
        /// <summary>
        /// Counts rows by removing ORDER BY from the final SQL, wrapping it in SELECT Count(*) FROM
        /// ( ... ) and running it on the updater's query with the dataset's parameters copied in.
        /// Example: "SELECT * FROM emp ORDER BY ename" becomes a count over the inner select alone.
        /// The result stays 0 when the prepared statement's SQL type is not 4 or the query returns
        /// no row.
        /// </summary>
        protected override Int32 GetRecCount()
        {
            Int32 Result = default(Int32);
            var SQL = FDataSet.FinalSQL;
            SQL = JallaRel.Dac.Units.DBAccess._SetOrderBy(SQL, "", TOraParser.av.kv);
            var Parser = new TOraParser(SQL);
            try
            {
                // When the parser reaches lexeme 23, the text is cut three characters before the
                // parser's current position; Free runs in finally, so the parser is released even
                // if parsing throws.
                if (Parser.ToLexem(23) != 0)
                    SQL = SQL.Substring(0, (Int32)(Parser.CurrPos() - 3L));
            }
            finally
            {
                Parser.Free();
            }
        
            SQL = "SELECT Count(*) FROM (" + "\r\n" + SQL + "\r\n" + ")";
        
            // Ensures the updater's query exists for a query-type statement before it is reused
            // for counting.
            FUpdater.CheckUpdateQueryOf(TStatementType.stQuery);
            var CountQuery = FUpdater.UpdateQuery as TCustomDADataSet;
            CountQuery.SQL.Text = SQL;
            // Copying the dataset's parameters lets bind variables in the inner SQL resolve to the
            // same values.
            CountQuery.Params.Assign(FDataSet.Params);
            CountQuery.Prepare();
            UInt32 MessageID = 0;
            if (((TOCICommand)TDBAccessUtils.GetICommand(TDBAccessUtils.MetaClass.Instance, CountQuery)).GetSQLType() == 4)
            {
                var MonitorClass = TDBAccessUtils.SQLMonitorClass(TDBAccessUtils.MetaClass.Instance, UsedConnection()) as TCustomDASQLMonitor.Meta;
                // The monitor is notified before and after execution with the same MessageID,
                // passed by ref, so the two calls are paired.
                if (TCustomDASQLMonitor.HasMonitor(MonitorClass) || FDataSet.Debug)
                    TCustomDASQLMonitor.SQLExecute(MonitorClass, FDataSet, SQL, CountQuery.Params, "Get RecordCount", ref MessageID, true);
        
                CountQuery.Open();
                if (! CountQuery.Eof)
                    Result = CountQuery.Fields[0].AsInteger;
        
                if (TCustomDASQLMonitor.HasMonitor(MonitorClass) || FDataSet.Debug)
                    TCustomDASQLMonitor.SQLExecute(MonitorClass, FDataSet, SQL, CountQuery.Params, "Get RecordCount", ref MessageID, false);
            }
            return Result;
        }
        
        /// <summary>
        /// Forwards to the base member at protected internal access; the wrappers that follow do
        /// the same for theirs.
        /// </summary>
        protected internal TCRRecordSet GetIRecordSet()
        {
            TCRRecordSet Result = default(TCRRecordSet);
            Result = base.GetIRecordSet();
            return Result;
        }
        
        protected internal TCustomDAConnection UsedConnection()
        {
            TCustomDAConnection Result = default(TCustomDAConnection);
            Result = base.UsedConnection();
            return Result;
        }
        
        protected internal Boolean IsFullRefresh()
        {
            Boolean Result = default(Boolean);
            Result = base.IsFullRefresh();
            return Result;
        }
        
        protected internal Boolean IsDMLRefresh()
        {
            Boolean Result = default(Boolean);
            Result = base.IsDMLRefresh();
            return Result;
        }
        
        protected internal Boolean IsInCacheProcessing()
        {
            Boolean Result = default(Boolean);
            Result = base.IsInCacheProcessing();
            return Result;
        }
        
        protected internal String GetKeyFields()
        {
            String Result = default(String);
            Result = base.GetKeyFields();
            return Result;
        }
        
        protected internal Boolean IsAutoCommit()
        {
            Boolean Result = default(Boolean);
            Result = base.IsAutoCommit();
            return Result;
        }
        
        /// <summary>
        /// Returns false here; DetectCanModify consults it, and derived classes may override it.
        /// </summary>
        protected internal virtual Boolean CompatibilityMode()
        {
            Boolean Result = default(Boolean);
            Result = false;
            return Result;
        }

        /// <summary>
        /// For ftOraClob, connection property 1023 decides the field class: TWideMemoField when it
        /// converts to true, TMemoField otherwise, including null. Other types use the base choice.
        /// </summary>
        protected override TField.__n0a334d9a714ffb93c2afa89e GetFieldClass(TFieldType FieldType)
        {
            TField.__n0a334d9a714ffb93c2afa89e Result = null;
            Object Value = default(Object);
            if (FieldType == TFieldType.ftOraClob)
            {
                TDBAccessUtils.GetIConnection(TDBAccessUtils.MetaClass.Instance, UsedConnection()).GetProp(1023, ref Value);
                if (Convert.ToBoolean(Value))
                    Result = new TField.__n0a334d9a714ffb93c2afa89e(typeof(TWideMemoField));
                else
                    Result = new TField.__n0a334d9a714ffb93c2afa89e(typeof(TMemoField));
            }
            else
                Result = base.GetFieldClass(FieldType);
            return Result;
        }

        protected internal TField KeyGeneratorField => FKeyGeneratorField;

        /// <summary>
        /// Handles ids 101, 102, 103 and 1013 here and returns true for them; any other id goes to
        /// the base, whose result is returned.
        /// </summary>
        public override Boolean SetProp(Int32 Prop, [In, Variant] Object Value)
        {
            Boolean Result = true;
            switch (Prop)
            {
                case 101:
                    FKeySequence = Convert.ToString(Value);
                    break;
                case 102:
                    FSequenceMode = (_TSequenceMode)Value;
                    break;
                case 103:
                    FExtendedFieldsInfo = Convert.ToBoolean(Value);
                    break;
                case 1013:
                    FScrollableCursor = Convert.ToBoolean(Value);
                    break;
                default:
                    Result = base.SetProp(Prop, Value);
                    break;
            }
            return Result;
        }
        
        /// <summary>
        /// A closed dataset is simply opened. An open one asks its command for the next cursor; if
        /// there is one, the dataset is closed, given that cursor and reopened, and true is
        /// returned. False means there is no further cursor, and the dataset is left untouched.
        /// </summary>
        public override Boolean OpenNext()
        {
            Boolean Result = default(Boolean);
            TCRCursor NewCursor = default(TCRCursor);
            if (! FDataSet.Active)
            {
                FDataSet.Open();
                Result = true;
            }
            else
            {
                NewCursor = ((TOCICommand)GetIRecordSet().GetCommand()).GetNextCursor();
                if (NewCursor != null)
                {
                    FDataSet.Close();
                    TDBAccessUtils.SetCursor(TDBAccessUtils.MetaClass.Instance, FDataSet, NewCursor);
                    FDataSet.Open();
                    Result = true;
                }
                else
                    Result = false;
            }
            return Result;
        }

        /// <summary>
        /// Always returns true.
        /// </summary>
        public override Boolean NeedParamValuesOnPrepare()
        {
            bool Result = default(Boolean);
            Result = true;
            return Result;
        }
    }
}
