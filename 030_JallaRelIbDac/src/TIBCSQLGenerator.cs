/*
 * Specializes the generic SQL generator by writing into the inherited header, field,
 * field-parameter, middle, condition and footer builders. Lock statements use a SELECT with FOR
 * UPDATE WITH LOCK on Firebird 1.5 or later, and otherwise an UPDATE of one data field. On
 * Firebird 2 or later, inserts can take the first key from a server generator and end with a
 * RETURNING clause whose columns are also added as output parameters. The server version is read
 * from the data set's connection on each call. Generated index names and decoded field names share
 * the IBC$ prefix.
 */
namespace JallaRel.IbDac {
    
    [Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBC")]
    public partial class TIBCSQLGenerator : JallaRel.Dac.TDASQLGenerator {
        /// <summary>
        /// Fields of DataType 17 take their modified flag from the array object the data set holds
        /// for them; every other type uses the base check.
        /// </summary>
        protected override bool FieldModified(JallaRel.Dac.TCRFieldDesc FieldDesc) {
            if ((FieldDesc.DataType == 17)) {
                return (FDataSet as TCustomIBCDataSet).GetArray(FieldDesc).Modified;
            }
            else {
                return base.FieldModified(FieldDesc);
            }
        }
        
        protected override void GenerateLockSQL(JallaRel.Dac.TKeyAndDataFields KeyAndDataFields, int Index = -1) {
            // A null connection, or one of another class, falls through to the UPDATE form below.
            var conn = (FDataSet as TCustomIBCDataSet).GetUsedConnection() as JallaRel.IbDac.TIBCConnection;
            // For example, versions 1.5 and 2.0 take the SELECT form, while 1.0 fails because its
            // minor version is below 5.
            if ((conn != null) && (conn.IsFirebirdConnection() && ((conn.GetMajorServerVersion() > 1) || ((conn.GetMajorServerVersion() == 1)
                        && (conn.GetMinorServerVersion() >= 5))))) {
                this.FHeaderSB.Append("SELECT * FROM ");
                this.FHeaderSB.Append((Borland.Delphi.Units.System.GetMetaFromObject(this.FTableInfo) as JallaRel.Dac.TCRTableInfo.MetaTCRTableInfo).NormalizeName(this.FTableInfo.TableNameFull, this.FDataSet.Options.QuoteNames));
                this.FHeaderSB.Append("\r\nWHERE\r\n");
                this.GenerateLockConditions(KeyAndDataFields);
                // FOR UPDATE WITH LOCK makes the SELECT lock the rows it matches, so no column is
                // written.
                this.FFooterSB.Append("\r\nFOR UPDATE WITH LOCK");
            }
            else {
                // Older servers lock by setting the first data field to a parameter, which needs
                // Length - 1 > 0, so at least two data fields; with zero or one, nothing is
                // generated.
                if ((((KeyAndDataFields.DataFieldDescs?.Length ?? 0) - 1) > 0)) {
                    this.FHeaderSB.Append("UPDATE ");
                    this.FHeaderSB.Append((Borland.Delphi.Units.System.GetMetaFromObject(this.FTableInfo) as JallaRel.Dac.TCRTableInfo.MetaTCRTableInfo).NormalizeName(this.FTableInfo.TableNameFull, this.FDataSet.Options.QuoteNames));
                    this.FHeaderSB.Append("\r\nSET\r\n  ");
                    // Only the first data field goes into SET, while the WHERE list still covers
                    // all lock fields.
                    JallaRel.Dac.TCRFieldDesc FieldDesc = KeyAndDataFields.DataFieldDescs[0];
                    this.FFldSB.Append(FieldDesc.ActualNameQuoted((JallaRel.Dac.TCRRecordSet)(this.FDataSet as TCustomIBCDataSet).FIRecordSet, this.FDataSet.Options.QuoteNames));
                    this.FFldSB.Append(" = ");
                    this.AddParam(this.FFldSB, FieldDesc, JallaRel.Dac.TStatementType.stLock, Borland.Vcl.TParamType.ptUnknown, Index, false);
                    this.FMiddleSB.Append("\r\nWHERE\r\n  ");
                    this.GenerateLockConditions(KeyAndDataFields);
                }
            }
        }
        
        protected override void GenerateInsertSQL(JallaRel.Dac.TKeyAndDataFields KeyAndDataFields, bool ModifiedFieldsOnly, int Index = -1) {
            // The parsed SQL type is reset to 0 on every call and is raised to 2 only when a
            // RETURNING clause is appended below.
            JallaRel.Dac.TCRFieldDesc FieldDesc = default(JallaRel.Dac.TCRFieldDesc);
            (FDataSet as TCustomIBCDataSet).SetUpdateParsedSQLType(0);
            var conn = (FDataSet as TCustomIBCDataSet).GetUsedConnection() as JallaRel.IbDac.TIBCConnection;
            // The custom path runs only on Firebird 2 or later, and only with an identity field,
            // with DMLRefresh, or with key fields and a KeyGenerator in gmPost mode; every other
            // case goes to the base generator.
            if ((conn != null) && (conn.IsFirebirdConnection() && ((conn.GetMajorServerVersion() >= 2) && (((FDataSet as TCustomIBCDataSet).IdentityField != null) || ((FDataSet as TCustomIBCDataSet).DMLRefresh || ((FDataSet as TCustomIBCDataSet).IsKeyFields() && !string.IsNullOrEmpty((FDataSet as TCustomIBCDataSet).KeyGenerator) && ((FDataSet as TCustomIBCDataSet).GeneratorMode == JallaRel.IbDac.TGeneratorMode.gmPost))))))) {
                // When true, the first key field gets its value from the named server generator
                // instead of from a parameter.
                bool FirebirdGenerator = (FDataSet as TCustomIBCDataSet).IsKeyFields() && !string.IsNullOrEmpty((FDataSet as TCustomIBCDataSet).KeyGenerator) && ((FDataSet as TCustomIBCDataSet).GeneratorMode == JallaRel.IbDac.TGeneratorMode.gmPost);
                int fieldCount = KeyAndDataFields.DataFieldDescs?.Length ?? 0;
                for (int i = 0; i < fieldCount; i++) {
                    FieldDesc = KeyAndDataFields.DataFieldDescs[i];
                    // With ModifiedFieldsOnly, null fields are skipped, but the generator key is
                    // kept even when it is null; KeyFieldDescs[0] is read only once
                    // FirebirdGenerator is true.
                    if (!(ModifiedFieldsOnly && this.FieldIsNull(FieldDesc, false)) || (FirebirdGenerator && (FieldDesc == KeyAndDataFields.KeyFieldDescs[0]))) {
                        if (FirebirdGenerator && (FieldDesc == KeyAndDataFields.KeyFieldDescs[0])) {
                            // The value list gets the generator expression, while the column list
                            // gets the field's quoted name.
                            this.FFldParamSB.Append(("NEXT VALUE FOR " + this.QuoteName((FDataSet as TCustomIBCDataSet).KeyGenerator)));
                            string FieldName = FieldDesc.ActualNameQuoted((JallaRel.Dac.TCRRecordSet)(FDataSet as TCustomIBCDataSet).FIRecordSet, this.FDataSet.Options.QuoteNames);
                            this.FFldSB.Append(FieldName);
                        }
                        else {
                            this.AddFieldToInsertSQL(FieldDesc, Index);
                        }
                    }
                }
                // If no field was added, the row takes the table's default values.
                if ((this.FFldSB.Length > 0)) {
                    this.FHeaderSB.Append("INSERT INTO ");
                    this.FHeaderSB.Append((Borland.Delphi.Units.System.GetMetaFromObject(this.FTableInfo) as JallaRel.Dac.TCRTableInfo.MetaTCRTableInfo).NormalizeName(this.FTableInfo.TableNameFull, this.FDataSet.Options.QuoteNames));
                    this.FHeaderSB.Append("\r\n  (");
                    this.FMiddleSB.Append(")\r\nVALUES\r\n  (");
                    this.FFooterSB.Append(')');
                }
                else {
                    this.FHeaderSB.Append(Borland.Vcl.Units.SysUtils.Format("INSERT INTO %s DEFAULT VALUES", new object[] {
                                (Borland.Delphi.Units.System.GetMetaFromObject(this.FTableInfo) as JallaRel.Dac.TCRTableInfo.MetaTCRTableInfo).NormalizeName(this.FTableInfo.TableNameFull, this.FDataSet.Options.QuoteNames)}));
                }
                System.Text.StringBuilder ReturnSB = new System.Text.StringBuilder(100);
                try {
                    for (int i = 0; i < fieldCount; i++) {
                        FieldDesc = KeyAndDataFields.DataFieldDescs[i];
                        // With DMLRefresh, each data field whose DataType is below 13, or is 15 or
                        // above other than 30, is returned; types 13, 14 and 30 are not.
                        if ((FDataSet as TCustomIBCDataSet).DMLRefresh && ((FieldDesc.DataType < 13) || ((FieldDesc.DataType >= 15) && (FieldDesc.DataType != 30)))) {
                            this.AddReturnField(ReturnSB, FieldDesc);
                        }
                        else if ((FirebirdGenerator && (FieldDesc == KeyAndDataFields.KeyFieldDescs[0]))) {
                            // Even without DMLRefresh, or for an excluded type, the generator key
                            // is still returned so the value the server produced can be read back.
                            this.AddReturnField(ReturnSB, FieldDesc);
                        }
                    }
                    // The identity field is found through the data set's field descriptor and is
                    // returned whether or not DMLRefresh is set.
                    if ((FDataSet as TCustomIBCDataSet).IdentityField != null) {
                        FieldDesc = ((JallaRel.Dac.TMemDataSet)this.FDataSet).GetFieldDesc((FDataSet as TCustomIBCDataSet).IdentityField) as JallaRel.Dac.TCRFieldDesc;
                        this.AddReturnField(ReturnSB, FieldDesc);
                    }
                    // The list can still be empty, for example with DMLRefresh on, only fields of
                    // types 13, 14 or 30 and no identity field; then no RETURNING is written.
                    if ((ReturnSB.Length > 0)) {
                        this.FFooterSB.Append("\r\nRETURNING \r\n  ");
                        this.FFooterSB.Append(ReturnSB);
                        (FDataSet as TCustomIBCDataSet).SetUpdateParsedSQLType(2);
                    }
                }
                finally {
                    Borland.Delphi.TObjectHelper.Free(ReturnSB);
                }
            }
            else {
                // The base generator builds the ordinary insert here; afterwards only an empty
                // column list is rewritten.
                base.GenerateInsertSQL(KeyAndDataFields, ModifiedFieldsOnly, Index);
                // Firebird 2 and later reject empty column and value lists; the row takes the
                // table's default values instead.
                if ((this.FFldSB.Length == 0) && (conn != null) && conn.IsFirebirdConnection() && (conn.GetMajorServerVersion() >= 2)) {
                    // Clear drops whatever the base call wrote, so the DEFAULT VALUES statement
                    // stands alone.
                    this.Clear();
                    this.FHeaderSB.Append(Borland.Vcl.Units.SysUtils.Format("INSERT INTO %s DEFAULT VALUES", new object[] {
                                (Borland.Delphi.Units.System.GetMetaFromObject(this.FTableInfo) as JallaRel.Dac.TCRTableInfo.MetaTCRTableInfo).NormalizeName(this.FTableInfo.TableNameFull, this.FDataSet.Options.QuoteNames)}));
                }
            }
        }
        
        protected override string GenerateIndexName(string Name) {
            // Every generated name starts with IBC$, the same prefix that DecodeFieldIndex looks
            // for.
            return ("IBC$" + Name);
        }
        
        protected override int DecodeFieldIndex(string FieldName) {
            int __result = -1;
            int Code = 0;
            if (((FieldName?.Length ?? 0) >= 5) && ((((FieldName[0] == 'I') && (FieldName[1] == 'B')) && (FieldName[2] == 'C')) && (FieldName[3] == '$'))) {
                // The name needs IBC$ plus at least one more character. Copy from position 5
                // (Delphi positions count from 1) takes the text after the prefix; IBC$12 gives
                // 12, while IBC$1x leaves Code nonzero and the result falls back to -1.
                __result = (int)Borland.Delphi.Units.System.ValLong(Borland.Delphi.Units.System.Copy(FieldName, 5, int.MaxValue), ref Code);
                if ((Code != 0)) {
                    __result = -1;
                }
            }
            return __result;
        }
        
        static TIBCSQLGenerator() {
            // Runs the IBC unit's class constructor first, so its static setup is done before this
            // class is used.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::JallaRel.IbDac.Units.IBC).TypeHandle);
        }
        
        public TIBCSQLGenerator(JallaRel.Dac.TCustomDADataSet Owner) : 
                base((JallaRel.Dac.TDADataSetService)Owner.DataSetService) {
        }
        
        /// <summary>
        /// Builds the WHERE list for lock statements from fields passed only as data fields: the
        /// key fields at design time, otherwise the data fields, plus each read-only key field. For
        /// example, two data fields and one read-only key give three entries.
        /// </summary>
        private void GenerateLockConditions(JallaRel.Dac.TKeyAndDataFields KeyAndDataFields) {
            JallaRel.Dac.TKeyAndDataFields LockFields = default(JallaRel.Dac.TKeyAndDataFields);
            if ((Borland.Vcl.TComponentHelper.get_ComponentState(this.FDataSet) & Borland.Vcl.TComponentState.csDesigning) != 0) {
                LockFields.DataFieldDescs = KeyAndDataFields.KeyFieldDescs;
            }
            else {
                LockFields.DataFieldDescs = KeyAndDataFields.DataFieldDescs;
            }
            int keyCount = KeyAndDataFields.KeyFieldDescs?.Length ?? 0;
            for (int i = 0; i < keyCount; i++) {
                if (KeyAndDataFields.KeyFieldDescs[i].ReadOnly) {
                    var dataFieldDescs = LockFields.DataFieldDescs;
                    int newLength = (((dataFieldDescs == null) ? 0 : dataFieldDescs.Length) + 1);
                    // Array.Resize allocates a new array, so growing the list never changes the
                    // caller's arrays; a null list becomes a one-element array.
                    System.Array.Resize(ref dataFieldDescs, newLength);
                    LockFields.DataFieldDescs = dataFieldDescs;
                    LockFields.DataFieldDescs[(LockFields.DataFieldDescs.Length - 1)] = KeyAndDataFields.KeyFieldDescs[i];
                }
            }
            // With an empty key list, GenerateConditions sees only the combined data list and
            // writes it into FCondSB as it would for an update.
            LockFields.KeyFieldDescs = new JallaRel.Dac.TCRFieldDesc[0];
            this.GenerateConditions(this.FCondSB, JallaRel.Dac.TStatementType.stUpdate, false, LockFields, -1);
        }
        
        /// <summary>
        /// Appends the quoted column name to the comma-separated RETURNING list. When a parameter
        /// collection exists, it also adds an output parameter named by quoting RET_ plus the field
        /// name, and a param info tied to the data set's field.
        /// </summary>
        private void AddReturnField(System.Text.StringBuilder ReturnSB, JallaRel.Dac.TCRFieldDesc FieldDesc) {
            if ((ReturnSB.Length > 0)) {
                ReturnSB.Append(", ");
            }
            string FieldName = FieldDesc.ActualNameQuoted((JallaRel.Dac.TCRRecordSet)(this.FDataSet as TCustomIBCDataSet).FIRecordSet, this.FDataSet.Options.QuoteNames);
            ReturnSB.Append(FieldName);
            if ((this.FParams != null)) {
                JallaRel.Dac.TDAParam Param = ((Borland.Vcl.TCollection)this.FParams).Add() as JallaRel.Dac.TDAParam;
                ((Borland.Vcl.TParam)Param).Name = this.QuoteName(("RET_" + FieldDesc.Name));
                Param.ParamType = Borland.Vcl.TParamType.ptOutput;
                JallaRel.Dac.TDAParamInfo ParamInfo = ((Borland.Vcl.TCollection)this.FParamsInfo).Add() as JallaRel.Dac.TDAParamInfo;
                ParamInfo.Field = this.FDataSet.GetField(FieldDesc);
                ParamInfo.Old = false;
                ParamInfo.ParamIndex = -1;
            }
        }
    }
}
