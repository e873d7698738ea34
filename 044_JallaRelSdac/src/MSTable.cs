/*
 * Builds the SQL for a table-backed dataset and the T-SQL insert, update, refresh and lock
 * statements that go with it. TCustomMSTable generates its SELECT lazily: changing TableName or
 * OrderFields clears SQL, and PrepareSQL rebuilds it before any open, prepare or execute.
 * TMSSQLGenerator writes each statement into the base class's StringBuilders (header, field list,
 * middle, field parameters, footer, conditions), and AssembleSB joins them. Its overrides add
 * DEFAULT VALUES inserts, identity and DML-refresh footers that read values back through
 * input/output parameters, timestamp refresh columns and lock hints. Both static constructors
 * force the MSAccess unit's class constructor to run before either class is used.
 */
namespace JallaRel.Sdac { 
   using Borland.Delphi;
   using Borland.Vcl;
   using JallaRel;
   using JallaRel.Dac;
   using JallaRel.Sdac;
   using System;
   using System.ComponentModel;
   using System.Data;
   using System.Data.Common;
   using System.Runtime.CompilerServices;
   using System.Runtime.InteropServices;
   using System.Text;

   #region Class TCustomMSTable

   [TUnitNameAttribute("JallaRel.Sdac.MSAccess")]
   public partial class TCustomMSTable: TCustomMSDataSet {
      /// <summary>
      /// Holds the table name after SetTableName has trimmed it and removed brackets where
      /// possible.
      /// </summary>
      protected internal string FTableName;
      /// <summary>
      /// Holds the trimmed order text, which PrepareSQL appends word for word after ORDER BY.
      /// </summary>
      protected internal string FOrderFields;

      static TCustomMSTable() {
         RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Sdac.Units.MSAccess).TypeHandle);
      }

      /// <summary>
      /// The provider interface reports TableName as the table this dataset reads.
      /// </summary>
      protected internal override string PSGetTableName() {
         return TableName;
      }

      /// <summary>
      /// Rebuilds SQL only when the incoming parameter count differs from the current Params. Each
      /// parameter becomes "name = :name", joined with AND. For example, parameters A and B give "A
      /// = :A AND B = :B". When the counts match, the existing SQL is kept. In both cases the base
      /// call then handles the parameter values.
      /// </summary>
      protected internal override void PSSetParams(TParams AParams) {
         if (((TCollection)Params).Count != ((TCollection)AParams).Count) {
            // Emptying SQL makes PrepareSQL regenerate the SELECT, because it only builds one when
            // SQL.Count is 0.
            SQL.Text = "";
            string Where = "";
            for (int i = 0; i < ((TCollection)AParams).Count; i++) {
               if (Where != "") {
                  Where += " AND ";
               }
               Where += AParams[i].Name + " = :" + AParams[i].Name;
            }
            // The SELECT has to exist before AddWhere runs, otherwise the WHERE would have nothing
            // to attach to.
            PrepareSQL();
            if (Where != "") {
               AddWhere(Where);
            }
         }
         base.PSSetParams(AParams);
      }

      /// <summary>
      /// Provider command text is taken as the new table name. A null or empty value leaves the
      /// current table unchanged.
      /// </summary>
      protected internal override void PSSetCommandText([In] string CommandText) {
         if (!string.IsNullOrEmpty(CommandText)) {
            TableName = CommandText;
         }
      }

      /// <summary>
      /// Closes the dataset unless it is being read from a stream (csReading), so streaming in
      /// properties does not toggle Active. Clearing SQL forces PrepareSQL to rebuild the SELECT on
      /// the next open.
      /// </summary>
      protected internal void SetTableName([In] string Value) {
         if (((int)TComponentHelper.get_ComponentState(this) & (1 << (int)TComponentStateType.csReading)) == 0) {
            Active = false;
         }
         // For example, "  [Orders] " is trimmed to "[Orders]" and then unbracketed if the name
         // allows it.
         FTableName = JallaRel.Sdac.Units.OLEDBAccess.UnbracketIfPossible(Borland.Vcl.Units.SysUtils.Trim(Value));
         SQL.Clear();
      }

      protected internal void SetOrderFields(string Value) {
         Value = Borland.Vcl.Units.SysUtils.Trim(Value);
         // Null and empty are treated as equal, so assigning "" over null does nothing. Only a
         // real change clears SQL and reopens.
         if ((Value ?? "") != (FOrderFields ?? "")) {
            FOrderFields = Value;
            bool wasActive = Active;
            // SQL is left alone while the component is loading. Outside loading, clearing it lets
            // PrepareSQL add the new ORDER BY.
            if (((int)TComponentHelper.get_ComponentState(this) & (1 << (int)TComponentStateType.csLoading)) == 0) {
               SQL.Text = "";
            }
            // Open is called only when the dataset was active before the change.
            if (wasActive) {
               Open();
            }
         }
      }

      /// <summary>
      /// The base properties are copied first. The table name, ordering and master-detail settings
      /// are copied only when the target is also a TCustomMSTable.
      /// </summary>
      protected override void AssignTo(MarshalByRefObject Dest) {
         base.AssignTo(Dest);
         if (Dest is TCustomMSTable) {
            ((TCustomMSTable)Dest).OrderFields = OrderFields;
            ((TCustomMSTable)Dest).TableName = TableName;
            ((TCustomMSTable)Dest).MasterSource = base.MasterSource;
            ((TCustomMSTable)Dest).MasterFields = base.MasterFields;
            ((TCustomMSTable)Dest).DetailFields = base.DetailFields;
         }
      }

      /// <summary>
      /// Returns true unconditionally, marking this dataset's SQL as generated rather than written
      /// by the user.
      /// </summary>
      protected override bool SQLAutoGenerated() {
         return true;
      }

      protected override void OpenCursor(bool InfoQuery) {
         // PrepareSQL runs first so the cursor opens on a SELECT built from the current TableName.
         // Prepare and Execute follow the same order.
         PrepareSQL();
         base.OpenCursor(InfoQuery);
      }

      public override void Prepare() {
         PrepareSQL();
         base.Prepare();
      }

      /// <summary>
      /// Raises a database error when TableName is empty. It builds "SELECT * FROM" only when SQL
      /// is empty, so SQL that was already set, including a WHERE added by PSSetParams, survives.
      /// </summary>
      public void PrepareSQL() {
         if (string.IsNullOrEmpty(TableName)) {
            Borland.Vcl.Units.Db.DatabaseError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:STableNameNotDefined"), (Component)null);
         }
         if (SQL.Count == 0) {
            // For example, with TableName Orders and OrderFields "Name DESC", this produces
            // "SELECT * FROM <normalized Orders> ORDER BY Name DESC". Quoting follows
            // Options.QuoteNames.
            string S = "SELECT * FROM " + JallaRel.Sdac.Units.OLEDBAccess.OLEDBTableInfo().NormalizeName(TableName
               , Options.QuoteNames);
            if (!string.IsNullOrEmpty(OrderFields)) {
               S = S + " ORDER BY " + OrderFields;
            }
            SQL.Text = S;
         }
         // Applies only when master and detail fields are linked but the master dataset is not
         // active.
         if (DataSource != null && !string.IsNullOrEmpty(FMasterFields) && !string.IsNullOrEmpty(FDetailFields)
            && ! DataSource.DataSet.Active) {
            // ExtractFieldName reads the semicolon-separated master field list starting at
            // position 1 and advances i. An empty result ends the loop. Each parameter with a
            // matching name is typed ftString.
            int i = 1;
            while (true) {
               string s = Borland.Vcl.Units.Db.ExtractFieldName(FMasterFields, ref i);
               if (!string.IsNullOrEmpty(s)) {
                  TDAParam f = Params.FindParam(s);
                  if (f != null) {
                     f.DataType = TFieldType.ftString;
                  }
               }
               else {
                  break;
               }
            }
         }
      }

      public override void Execute() {
         PrepareSQL();
         base.Execute();
      }

      [Browsable(false)]
      public string TableName {
         get {
            return FTableName;
         }
         [param: In]
         set {
            SetTableName(value);
         }
      }

      [Browsable(false)]
      public string OrderFields {
         get {
            return FOrderFields;
         }
         set {
            SetOrderFields(value);
         }
      }

      public TCustomMSTable(Component Owner): base(Owner) {
      }

   }

   #endregion

   #region Class TMSSQLGenerator

   [TUnitNameAttribute("JallaRel.Sdac.MSAccess")]
   public partial class TMSSQLGenerator: TDASQLGenerator {
      /// <summary>
      /// Together these two fields choose the lock hint that GenerateLockSQL writes.
      /// </summary>
      protected internal TMSLockType FLockType;
      protected internal TMSLockObject FLockObject;

      static TMSSQLGenerator() {
         RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Sdac.Units.MSAccess).TypeHandle);
      }

      /// <summary>
      /// Builds a full refresh SELECT in which every data field is qualified by its base table
      /// name. Each distinct table name is collected once for the FROM list. Outside design time,
      /// each column gets the alias "_" plus the index of its descriptor among the record set
      /// fields, for example "_3". The conditions go into FCondSB, and " WHERE " is added to the
      /// middle builder only when conditions exist.
      /// </summary>
      private static void RefreshSQLSelect([In] TKeyAndDataFields KeyAndDataFields, [In] bool ModifiedFieldsOnly, [In] TMSSQLGenerator Self) {
         int i;
         TOLEDBFieldDesc FldDesc;
         TStringList TableNames = new TStringList();
         try {
            Self.FHeaderSB.Append("SELECT ");
            for (i = 0; i < Self.FOwner.Fields.Count; i++) {
               TField F = Self.FOwner.Fields[i];
               if (F.FieldKind == TFieldKind.fkData) {
                  FldDesc = Self.FOwner.GetFieldDesc(F) as TOLEDBFieldDesc;
                  string TableName = JallaRel.Sdac.Units.OLEDBAccess.GenerateTableName(FldDesc.BaseCatalogName
                     , FldDesc.BaseSchemaName, FldDesc.BaseTableName, (Self.FOwner as TCustomMSDataSet).Connection.Database);
                  if (TableNames.IndexOf(TableName) == -1) {
                     TableNames.Add(TableName);
                  }
                  Self.FHeaderSB.Append(TableName + "." + FldDesc.Name);
                  if (((int)TComponentHelper.get_ComponentState(Self.FOwner) & (1 << (int)TComponentStateType.csDesigning)) == 0) {
                     Self.FHeaderSB.Append(" AS _" + Borland.Vcl.Units.SysUtils.IntToStr(((TDAList)(Self.FOwner as TCustomMSDataSet).FIRecordSet
                        .Fields).IndexOf(FldDesc)));
                  }
                  Self.FHeaderSB.Append(", ");
               }
            }
            // Removes the ", " left after the last column. The same trimming follows the FROM
            // list.
            Self.FHeaderSB.Length = Self.FHeaderSB.Length - 2;
            Self.FHeaderSB.Append(" FROM ");
            for (i = 0; i < ((TStrings)TableNames).Count; i++) {
               Self.FHeaderSB.Append(Self.QuoteName(((TStrings)TableNames)[i]) + ", ");
            }
            Self.FHeaderSB.Length = Self.FHeaderSB.Length - 2;
            Self.GenerateConditions(Self.FCondSB, TStatementType.stRefresh, ModifiedFieldsOnly, KeyAndDataFields,
               -1);
            if (Self.FCondSB.Length > 0) {
               Self.FMiddleSB.Append(" WHERE ");
            }
         }
         finally {
            ((TStrings)TableNames).Free();
         }
      }

      /// <summary>
      /// Appends a condition that the timestamp column is greater than the table info's
      /// MaxTimestamp, written as a 16-digit hex literal. For example, 255 becomes
      /// "0x00000000000000FF". It raises an error when the dataset has no timestamp field.
      /// </summary>
      private static void RefreshSQLTimestampWhere([In] TMSSQLGenerator Self) {
         TField TimestampValue = (Self.FOwner as TCustomMSDataSet).FTimestampField;
         if (TimestampValue == null) {
            Borland.Vcl.Units.Db.DatabaseError("Timestamp field required", (Component)null);
         }
         long MaxTimestamp;
         TOLEDBFieldDesc TimestampDesc = Self.FOwner.GetFieldDesc(TimestampValue) as TOLEDBFieldDesc;
         MaxTimestamp = (TimestampDesc.TableInfo as TOLEDBTableInfo).MaxTimestamp;
         Self.FCondSB.Append(Self.GetActualFieldName((TCRFieldDesc)Self.FOwner.GetFieldDesc(TimestampValue), true) + 
            " > " + "0x" + Borland.Vcl.Units.SysUtils.IntToHex(MaxTimestamp, 16));
      }

      protected override string AssembleSB([In] TStatementType StatementType) {
         string s;
         // For DML-refresh inserts, the conditions are placed last, after the footer. The footer
         // ends with "WHERE", so the conditions built by GenerateInsertSQL complete that refresh
         // SELECT.
         if ((FOwner as TCustomMSDataSet).Options.DMLRefresh && StatementType == TStatementType.stInsert) {
            s = FHeaderSB.ToString() + FFldSB.ToString() + FMiddleSB.ToString() + FFldParamSB.ToString() + FFooterSB
               .ToString() + FCondSB.ToString();
         }
         else {
            s = base.AssembleSB(StatementType);
         }
         return s;
      }

      /// <summary>
      /// Returns BaseColumnName. When the field belongs to the given table, matched by object or by
      /// name, everything up to and including the first dot is removed. For example, "t.Col" gives
      /// Pos 2 (1-based), and Substring(2) yields "Col".
      /// </summary>
      protected override string GetActualFieldNameEx(TCRFieldDesc FieldDesc, TCRTableInfo TableInfo) {
         int p;
         string s = (FieldDesc as TOLEDBFieldDesc).BaseColumnName;
         if (object.Equals(FieldDesc.TableInfo, TableInfo) || (FieldDesc.TableInfo.TableName ?? "") == (TableInfo.TableName ?? "")) {
            p = Borland.Delphi.Units.System.Pos(".", s);
            if (p != 0) {
               s = s.Substring(p);
            }
         }
         return s;
      }

      /// <summary>
      /// The base insert is generated first. If it produced no column list, the statement is
      /// replaced by an insert of default values. Then, for default result set cursors, a footer is
      /// added that returns the new identity and, with DMLRefresh, re-reads the writable fields.
      /// </summary>
      protected override void GenerateInsertSQL([In] TKeyAndDataFields KeyAndDataFields, [In] bool
          ModifiedFieldsOnly, [In][DefaultParameterValue(-1)] int Index) {
         base.GenerateInsertSQL(KeyAndDataFields, ModifiedFieldsOnly, Index);
         TField Field;
         TCRFieldDesc FieldDesc;
         int i;
         int FieldCount;
         TField IdentityField;
         string ActualFieldName;
         TOLEDBConnection Conn;
         bool First;
         if (FFldSB.Length == 0) {
            Conn = TMSAccessUtils.FIConnection(FOwner.Connection as TCustomMSConnection);
            // If there is no internal connection or the provider's major version is 3, each
            // writable column is listed explicitly with the DEFAULT keyword instead of using
            // "DEFAULT VALUES".
            if (Conn != null && Conn.ProviderPrimaryVer != 3) {
               // Clear discards the base output so the header holds only the DEFAULT VALUES
               // statement.
               Clear();
               FHeaderSB.Append("INSERT INTO ");
               FHeaderSB.Append(JallaRel.Sdac.Units.OLEDBAccess.OLEDBTableInfo().NormalizeName(FTableInfo
                  .TableNameFull, FOwner.Options.QuoteNames));
               FHeaderSB.Append(" DEFAULT VALUES");
            }
            else {
               FieldCount = KeyAndDataFields.DataFieldDescs == null ? 0 : KeyAndDataFields.DataFieldDescs.Length;
               for (i = 0; i < FieldCount; i++) {
                  FieldDesc = KeyAndDataFields.DataFieldDescs[i] as TCRFieldDesc;
                  Field = FOwner.GetField(FieldDesc);
                  // Reports an assertion failure when a data field descriptor has no matching
                  // TField. The same check appears in the DML-refresh loop below.
                  if (Field == null) {
                     Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Sdac\\Source\\MSAccess.pas", 3385);
                  }
                  if (! Field.ReadOnly) {
                     ActualFieldName = GetActualFieldName(FieldDesc, false);
                     if (FFldSB.Length > 0) {
                        FFldSB.Append(", ");
                        FFldParamSB.Append(", ");
                     }
                     FFldSB.Append(ActualFieldName);
                     FFldParamSB.Append("DEFAULT");
                  }
               }
            }
         }
         // Footers are only added for the default result set cursor type.
         if ((FOwner as TCustomMSDataSet).CursorType == TMSCursorType.ctDefaultResultSet) {
            if ((FOwner as TCustomMSDataSet).Options.QueryIdentity) {
               // The identity SET is skipped when the DBMS major version is 3.
               bool UseSetOption = (FOwner as TCustomMSDataSet).Connection.IConnection().DBMSPrimaryVer != 3;
               if (UseSetOption) {
                  IdentityField = TDBAccessUtils.GetIdentityField(TDBAccessUtils.TDBAccessUtilsClass.Instance, FOwner);
                  if (IdentityField != null) {
                     FFooterSB.Append("\r\nSET ");
                     (FOwner as TCustomMSDataSet).FUseParamType = true;
                     AddParam(FFooterSB, FOwner.GetFieldDesc(IdentityField), TStatementType.stInsert, TParamType.ptInputOutput,
                        -1, false);
                     // Versions above 7 use SCOPE_IDENTITY(), which ignores identities created by
                     // triggers, unlike @@Identity.
                     if ((FOwner as TCustomMSDataSet).Connection.IConnection().DBMSPrimaryVer > 7) {
                        FFooterSB.Append(" = SCOPE_IDENTITY()");
                     }
                     else {
                        FFooterSB.Append(" = @@Identity");
                     }
                  }
               }
            }
            // Appends "SELECT <param> = [col], ..." for each writable field so that the inserted
            // values come back through input/output parameters. For example, fields A and B give
            // "SELECT <pA> = [A], <pB> = [B] FROM <table> WHERE " followed by the conditions.
            if ((FOwner as TCustomMSDataSet).Options.DMLRefresh) {
               First = true;
               FieldCount = KeyAndDataFields.DataFieldDescs == null ? 0 : KeyAndDataFields.DataFieldDescs.Length;
               for (i = 0; i < FieldCount; i++) {
                  FieldDesc = KeyAndDataFields.DataFieldDescs[i] as TCRFieldDesc;
                  Field = FOwner.GetField(FieldDesc);
                  if (Field == null) {
                     Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Sdac\\Source\\MSAccess.pas", 3426);
                  }
                  if (! Field.ReadOnly) {
                     if (! First) {
                        FFooterSB.Append(", ");
                     }
                     else {
                        FFooterSB.Append("\r\nSELECT ");
                     }
                     First = false;
                     (FOwner as TCustomMSDataSet).FUseParamType = true;
                     AddParam(FFooterSB, FieldDesc, TStatementType.stRefresh, TParamType.ptInputOutput, -1, false);
                     FFooterSB.Append(" = " + QuoteName((FieldDesc as TOLEDBFieldDesc).BaseColumnName));
                  }
               }
               // If First is still true, no field was writable, so no FROM, WHERE or conditions
               // are emitted.
               if (!First) {
                  FFooterSB.Append(" FROM " + JallaRel.Sdac.Units.OLEDBAccess.OLEDBTableInfo().NormalizeName(FTableInfo
                     .TableNameFull, FOwner.Options.QuoteNames) + "\r\n" + "WHERE" + "\r\n" + "  ");
                  // Generating with stInsert lets AddFieldToCondition, when ModifiedFieldsOnly is
                  // set, match the identity column against the newly generated identity.
                  GenerateConditions(FCondSB, TStatementType.stInsert, ModifiedFieldsOnly, KeyAndDataFields, -1);
               }
            }
         }
      }

      /// <summary>
      /// This only runs after the base has produced a SET list, for default result set cursors with
      /// DMLRefresh. It appends a SELECT that reads each writable field back into an input/output
      /// parameter, limited by the row's conditions.
      /// </summary>
      protected override void GenerateUpdateSQL([In] TKeyAndDataFields KeyAndDataFields, [In] bool
          ModifiedFieldsOnly, [In][DefaultParameterValue(-1)] int Index) {
         base.GenerateUpdateSQL(KeyAndDataFields, ModifiedFieldsOnly, Index);
         TCRFieldDesc FieldDesc;
         int i;
         TField Field;
         bool First = true;
         if ((FOwner as TCustomMSDataSet).CursorType == TMSCursorType.ctDefaultResultSet && (FFldSB.Length > 0) && (FOwner as TCustomMSDataSet)
            .Options.DMLRefresh) {
            FFooterSB.Append("\r\n");
            FFooterSB.Append("SELECT ");
            int FieldCount = KeyAndDataFields.DataFieldDescs == null ? 0 : KeyAndDataFields.DataFieldDescs.Length;
            for (i = 0; i < FieldCount; i++) {
               FieldDesc = KeyAndDataFields.DataFieldDescs[i] as TCRFieldDesc;
               Field = FOwner.GetField(FieldDesc);
               if (! Field.ReadOnly) {
                  if (! First) {
                     FFooterSB.Append(", ");
                  }
                  First = false;
                  (FOwner as TCustomMSDataSet).FUseParamType = true;
                  AddParam(FFooterSB, FieldDesc, TStatementType.stRefresh, TParamType.ptInputOutput, -1, false);
                  FFooterSB.Append(" = " + QuoteName((FieldDesc as TOLEDBFieldDesc).BaseColumnName));
               }
            }
            FFooterSB.Append(" FROM "
               + JallaRel.Sdac.Units.OLEDBAccess.OLEDBTableInfo().NormalizeName(FTableInfo.
               TableNameFull, FOwner.Options.QuoteNames));
            StringBuilder TempString;
            FFooterSB.Append("\r\n");
            FFooterSB.Append("WHERE");
            FFooterSB.Append("\r\n");
            FFooterSB.Append("  ");
            // FCondSB still holds the UPDATE's own WHERE conditions. It is set aside while the
            // refresh conditions are built in a fresh builder and copied into the footer. The
            // finally block restores it even if generation throws.
            TempString = FCondSB;
            try {
               FCondSB = new StringBuilder();
               try {
                  GenerateConditions(FCondSB, TStatementType.stUpdate, ModifiedFieldsOnly, KeyAndDataFields, -1);
                  FFooterSB.Append(FCondSB.ToString());
               }
               finally {
                  TObjectHelper.Free(this.FCondSB);
               }
            }
            finally {
               FCondSB = TempString;
            }
         }
      }

      /// <summary>
      /// After the base select list, the timestamp column is appended when the dataset has one. The
      /// separating comma is added only if key or data fields were already listed.
      /// </summary>
      protected override void GenerateRefreshSQLSelectPart([In] TKeyAndDataFields KeyAndDataFields) {
         base.GenerateRefreshSQLSelectPart(KeyAndDataFields);
         if ((FOwner as TCustomMSDataSet).FTimestampField != null) {
            int DataFieldCount = KeyAndDataFields.DataFieldDescs == null ? 0 : KeyAndDataFields.DataFieldDescs.Length;
            int KeyFieldCount = KeyAndDataFields.KeyFieldDescs == null ? 0 : KeyAndDataFields.KeyFieldDescs.Length;
            if (DataFieldCount > 0 || KeyFieldCount > 0) {
               FFldSB.Append(", ");
            }
            TField TimestampField = (FOwner as TCustomMSDataSet).FTimestampField;
            TOLEDBFieldDesc FieldDesc = FOwner.GetFieldDesc(TimestampField) as TOLEDBFieldDesc;
            string TempTableName = JallaRel.Sdac.Units.OLEDBAccess.GenerateTableName(FieldDesc.BaseCatalogName
               , FieldDesc.BaseSchemaName, FieldDesc.BaseTableName, (FOwner as TCustomMSDataSet).Connection.Database);
            // With no base table, the quoted actual name is used alone. Otherwise the column is
            // qualified by the table alias if one exists, else by the normalized table name.
            if (string.IsNullOrEmpty(TempTableName)) {
               FFldSB.Append(QuoteName(((TFieldDesc)FieldDesc).ActualName));
            }
            else if (!string.IsNullOrEmpty(FieldDesc.TableInfo.TableAlias)) {
               FFldSB.Append(JallaRel.Sdac.Units.OLEDBAccess.OLEDBTableInfo().NormalizeName(FieldDesc
                  .TableInfo.TableAlias, FOwner.Options.QuoteNames) + "." + QuoteName(FieldDesc.BaseColumnName));
            }
            else {
               FFldSB.Append(JallaRel.Sdac.Units.OLEDBAccess.OLEDBTableInfo().NormalizeName(FieldDesc
                  .TableInfo.TableName, FOwner.Options.QuoteNames) + "." + QuoteName(FieldDesc.BaseColumnName));
            }
            // Outside design time, the column is aliased via GenerateIndexName on its descriptor's
            // index among the record set fields.
            if (((int)TComponentHelper.get_ComponentState(FOwner) & (1 << (int)TComponentStateType.csDesigning)) == 0) {
               FFldSB.Append(" AS " + GenerateIndexName(Borland.Vcl.Units.SysUtils.IntToStr(((TDAList)(FOwner as TCustomMSDataSet)
                  .FIRecordSet.Fields).IndexOf(FieldDesc))));
            }
         }
      }

      /// <summary>
      /// Chooses between three refresh strategies. A stored procedure with FullRefresh gets
      /// RefreshSQLSelect over its base tables. FullRefresh, or a read-only dataset without
      /// UniqueRecords, reuses the dataset's own SQL with the conditions added. Everything else
      /// falls to the base generator.
      /// </summary>
      protected override void GenerateRefreshSQL([In] TKeyAndDataFields KeyAndDataFields, [In] bool
          ModifiedFieldsOnly) {
         if (FOwner is TCustomMSStoredProc && (FOwner as TCustomMSDataSet).Options.FullRefresh) {
            RefreshSQLSelect(KeyAndDataFields, ModifiedFieldsOnly, this);
         }
         else if ((FOwner as TCustomMSDataSet).Options.FullRefresh || FOwner.ReadOnly && ! (FOwner as TCustomMSDataSet)
            .Options.UniqueRecords) {
            GenerateConditions(FCondSB, TStatementType.stRefresh, ModifiedFieldsOnly, KeyAndDataFields, -1);
            if (FCondSB.Length == 0) {
               FHeaderSB.Append(FOwner.SQL.Text);
            }
            else {
               FHeaderSB.Append(JallaRel.Sdac.Units.MSAccess.AddWhere(FOwner.SQL.Text, FCondSB.ToString()));
               // The conditions are already inside the header, so FCondSB is emptied to stop them
               // being assembled a second time.
               FCondSB.Length = 0;
            }
         }
         else {
            base.GenerateRefreshSQL(KeyAndDataFields, ModifiedFieldsOnly);
         }
      }

      /// <summary>
      /// Outside refresh, a field not belonging to a view yields its quoted BaseColumnName, falling
      /// back to ActualName when that is empty. Otherwise, a field without table info, or one whose
      /// updating table is a view, yields the quoted ActualName. The remaining cases use the base
      /// result. UpdatingTableIdx is range-checked before indexing TablesInfo.
      /// </summary>
      protected override string GetActualFieldName(TCRFieldDesc FldDesc, bool IsRefresh) {
         int UpdatingTableIdx;
         TCRTablesInfo TablesInfo;
         bool IsView;
         TCRTableInfo TableInfo;
         string Result;
         if (FldDesc.TableInfo == null || ! FldDesc.TableInfo.IsView) {
            if (! IsRefresh) {
               Result = (FldDesc as TOLEDBFieldDesc).BaseColumnName;
               if (string.IsNullOrEmpty(Result)) {
                  Result = FldDesc.ActualName;
               }
               Result = QuoteName(Result);
               return Result;
            }
         }
         IsView = false;
         UpdatingTableIdx = TDBAccessUtils.GetUpdatingTableIdx(TDBAccessUtils.TDBAccessUtilsClass.Instance, FOwner);
         TablesInfo = TDBAccessUtils.GetTablesInfo(FOwner);
         if (UpdatingTableIdx >= 0 && UpdatingTableIdx < TablesInfo.Count) {
            TableInfo = TablesInfo[UpdatingTableIdx] as TCRTableInfo;
            if (TableInfo != null) {
               IsView = TableInfo.IsView;
            }
         }
         if (FldDesc.TableInfo != null && ! IsView) {
            Result = base.GetActualFieldName(FldDesc, IsRefresh);
         }
         else {
            Result = QuoteName(FldDesc.ActualName);
         }
         return Result;
      }

      protected override void AddFieldToCondition(StringBuilder SB, TCRFieldDesc FieldDesc, [In] TStatementType StatementType, [In] bool ModifiedFieldsOnly, [In][DefaultParameterValue(-1)] int Index) {
         if (FieldDesc == null) {
            Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Sdac\\Source\\MSAccess.pas", 3642);
         }
         if (ModifiedFieldsOnly) {
            TField F;
            bool b;
            F = FOwner.GetField(FieldDesc);
            b = object.Equals(F, TDBAccessUtils.GetIdentityField(TDBAccessUtils.TDBAccessUtilsClass.Instance, FOwner));
            if (StatementType == TStatementType.stInsert && b) {
               string S = GetActualFieldName(FieldDesc, false);
               FCondSB.Append(S);
               FCondSB.Append(" = ");
               if ((FOwner as TCustomMSDataSet).Connection.IConnection().DBMSPrimaryVer > 7) {
                  FCondSB.Append("SCOPE_IDENTITY()");
               }
               else {
                  FCondSB.Append("@@Identity");
               }
            }
            else {
               base.AddFieldToCondition(SB, FieldDesc, StatementType, ModifiedFieldsOnly, Index);
            }
         }
         else {
            base.AddFieldToCondition(SB, FieldDesc, StatementType, ModifiedFieldsOnly, Index);
         }
      }

      /// <summary>
      /// Builds "SELECT NULL FROM table", a WITH hint picked by FLockType and FLockObject, then
      /// WHERE. Any lock type or object not matched below adds no hint, but WHERE is still written.
      /// </summary>
      protected override void GenerateLockSQL([In] TKeyAndDataFields KeyAndDataFields, [In][
          DefaultParameterValue(-1)] int Index) {
         FHeaderSB.Append("SELECT NULL FROM " + FTableInfo.TableName + "\r\n");
         switch (FLockType) {
            case TMSLockType.ltUpdate:
               switch (FLockObject) {
                  case TMSLockObject.loRow:
                     FMiddleSB.Append("WITH (UPDLOCK, ROWLOCK, HOLDLOCK)");
                     break;
                  case TMSLockObject.loTable:
                     FMiddleSB.Append("WITH (UPDLOCK, TABLOCK, HOLDLOCK)");
                     break;
               }
               break;
            case TMSLockType.ltExclusive:
               switch (FLockObject) {
                  case TMSLockObject.loRow:
                     FMiddleSB.Append("WITH (ROWLOCK, XLOCK)");
                     break;
                  case TMSLockObject.loTable:
                     FMiddleSB.Append("WITH (TABLOCKX, HOLDLOCK)");
                     break;
               }
               break;
         }
         FMiddleSB.Append("\r\n");
         FMiddleSB.Append("WHERE");
         FMiddleSB.Append("\r\n");
         FMiddleSB.Append("  ");
         switch (FLockObject) {
            case TMSLockObject.loRow:
               // A row lock uses the refresh key conditions for the record at Index.
               GenerateConditions(FCondSB, TStatementType.stRefresh, false, KeyAndDataFields, Index);
               break;
            case TMSLockObject.loTable:
               // A table lock uses "1 = 0", so no rows are returned while the table hint still
               // applies.
               FCondSB.Append("1 = 0");
               break;
         }
      }

      /// <summary>
      /// The owner must be a TCustomMSDataSet, or the cast throws. Its MSService is passed to the
      /// base constructor.
      /// </summary>
      public TMSSQLGenerator(TCustomDADataSet Owner): base(((TCustomMSDataSet)Owner).MSService) {
      }

   }

   #endregion

}
