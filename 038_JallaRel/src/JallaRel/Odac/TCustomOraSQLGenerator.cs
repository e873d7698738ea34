/*
 * Builds Oracle-flavoured INSERT, UPDATE, lock, refresh and table SELECT statements by overriding
 * a generic SQL generator and adding Oracle text to its header, field, parameter and footer
 * builders. The generator handles certain LOB-like data types, a key sequence, and DML refresh.
 * GenerateInsertSQL sets the sequence state before calling the base generator, because the
 * overridden AddFieldToInsertSQL and FieldIsNull read that state during the call. It then builds
 * matching RETURNING and INTO lists. GenerateUpdateSQL works the same way for LOB and refresh
 * columns. The sequence state is reset when each insert generation ends, so other statements never
 * see it.
 */
namespace JallaRel.Odac
{
    using Borland.Delphi;
    using Borland.Vcl;
    using JallaRel.Dac;
    using JallaRel.Dac.Units;
    using System;
    using System.Runtime.InteropServices;
    using System.Text;

    [TUnitName("JallaRel.Odac.OraServices")]
    public partial class TCustomOraSQLGenerator : TDASQLGenerator
    {
        /// <summary>
        /// Set from the constructor's Owner through an "as" cast, so it is null if Owner is not a
        /// TCustomOraDataSetService.
        /// </summary>
        protected internal TCustomOraDataSetService FDataSetService;
        /// <summary>
        /// True only while GenerateInsertSQL runs, and only when the sequence value is put straight
        /// into VALUES and read back through RETURNING instead of through a wrapping PL/SQL block.
        /// </summary>
        protected internal bool FSeqReturning;
        /// <summary>
        /// The first key field, set only while GenerateInsertSQL runs with a post-time key
        /// generator. It is reset to null in that method's finally block.
        /// </summary>
        protected internal TCRFieldDesc FSeqFieldDesc;
        protected internal StringBuilder FReturnSB;
        protected internal StringBuilder FIntoSB;

        /// <summary>
        /// Returns true for data types 13, 14, 30, 0x66, 0x67 and 0x7b. For example, 14 passes as
        /// at least 13 and below 15, while 0x68 fails every branch.
        /// </summary>
        protected override bool IsBlobDataType(ushort DataType) => 
            (DataType >= 13) && ((DataType < 15) || (DataType == 30) || ((DataType >= 0x66) && ((DataType < 0x68) || (DataType == 0x7b))));

        protected override bool IsObjectDataType(ushort DataType) => 
            base.IsObjectDataType(DataType) || (DataType == 0x12);

        /// <summary>
        /// The sequence key field is never reported as null, so the base generator keeps it in the
        /// insert even when the record holds no value for it.
        /// </summary>
        protected override bool FieldIsNull(TCRFieldDesc FieldDesc, bool OldValue, TData Data, IntPtr OldRecBuf, IntPtr NewRecBuf) => 
            !Equals(FieldDesc, this.FSeqFieldDesc) && base.FieldIsNull(FieldDesc, OldValue, Data, OldRecBuf, NewRecBuf);

        /// <summary>
        /// Wraps the name in double quotes with a leading underscore: Name "ID" gives "_ID" with
        /// the quotes included.
        /// </summary>
        protected override string GenerateIndexName(string Name) => 
            ("\"_" + Name + "\"");

        protected override bool IsSubstituteParamName() => 
            false;

        protected override void AddParam(StringBuilder SB, TFieldDesc FieldDesc, [In] TStatementType StatementType, [In] TParamType ParamType, [DefaultParameterValue(-1)] int Index, [DefaultParameterValue(false)] bool Old)
        {
            // When the field is the dataset's identity field, the parameter is forced to bind the
            // old value, whatever the caller passed.
            TField identityField = this.FDataSetService.IdentityField;
            if ((identityField != null) && Equals(this.FDataSet.GetFieldDesc(identityField), FieldDesc))
            {
                Old = true;
            }
            base.AddParam(SB, FieldDesc, StatementType, ParamType, Index, Old);
        }

        protected override void AddFieldToInsertSQL(TCRFieldDesc FieldDesc, [In, DefaultParameterValue(-1)] int Index)
        {
            // FFldSB collects the column list and FFldParamSB the matching VALUES list. Each
            // branch appends a separator to both only when columns already exist, which keeps
            // their positions aligned.
            TOCIRecordSet iRecordSet = this.FDataSetService.GetIRecordSet() as TOCIRecordSet;
            // Unless temporary LOB update is on, type 0x66 is inserted as EMPTY_BLOB() instead of
            // a bound parameter.
            if ((FieldDesc.DataType == 0x66) && !this.FDataSetService.GetTemporaryLobUpdate())
            {
                if (this.FFldSB.Length > 0)
                {
                    this.FFldSB.Append(", ");
                    this.FFldParamSB.Append(", ");
                }
                this.FFldSB.Append(FieldDesc.ActualNameQuoted(iRecordSet, this.FDataSet.Options.QuoteNames));
                this.FFldParamSB.Append("EMPTY_BLOB()");
            }
            else if (((FieldDesc.DataType == 0x67) || (FieldDesc.DataType == 0x7b)) && !this.FDataSetService.GetTemporaryLobUpdate())
            {
                if (this.FFldSB.Length > 0)
                {
                    this.FFldSB.Append(", ");
                    this.FFldParamSB.Append(", ");
                }
                this.FFldSB.Append(FieldDesc.ActualNameQuoted(iRecordSet, this.FDataSet.Options.QuoteNames));
                this.FFldParamSB.Append("EMPTY_CLOB()");
            }
            else if (this.FSeqReturning && Equals(FieldDesc, this.FSeqFieldDesc))
            {
                if (this.FFldSB.Length > 0)
                {
                    this.FFldSB.Append(", ");
                    this.FFldParamSB.Append(", ");
                }
                this.FFldSB.Append(FieldDesc.ActualNameQuoted(iRecordSet, this.FDataSet.Options.QuoteNames));
                this.FFldParamSB.Append(this.FDataSetService.FKeySequence + ".NEXTVAL");
            }
            else
            {
                base.AddFieldToInsertSQL(FieldDesc, Index);
            }
        }

        protected override void AddFieldToUpdateSQL(TCRFieldDesc FieldDesc, [In] bool ModifiedFieldsOnly, [In, DefaultParameterValue(-1)] int Index)
        {
            // Unless temporary LOB update is on, types 0x66, 0x67 and 0x7b are written as a
            // literal assignment rather than a parameter. The assignment is NULL when only
            // modified fields are used and the field is null, EMPTY_BLOB() for 0x66, and
            // EMPTY_CLOB() for the other two types.
            if (((FieldDesc.DataType >= 0x66) && ((FieldDesc.DataType < 0x68) || (FieldDesc.DataType == 0x7b))) && !this.FDataSetService.GetTemporaryLobUpdate())
            {
                if (this.FFldSB.Length > 0)
                {
                    this.FFldSB.Append(", ");
                }
                this.FFldSB.Append(FieldDesc.ActualNameQuoted(this.FDataSetService.GetIRecordSet(), this.FDataSet.Options.QuoteNames));
                this.FFldSB.Append('=');
                if (ModifiedFieldsOnly && this.FieldIsNull(FieldDesc, false))
                {
                    this.FFldSB.Append("NULL");
                }
                else if (FieldDesc.DataType == 0x66)
                {
                    this.FFldSB.Append("EMPTY_BLOB()");
                }
                else
                {
                    this.FFldSB.Append("EMPTY_CLOB()");
                }
            }
            else
            {
                base.AddFieldToUpdateSQL(FieldDesc, ModifiedFieldsOnly, Index);
            }
        }

        protected override void GenerateInsertSQL([In] TKeyAndDataFields KeyAndDataFields, [In] bool ModifiedFieldsOnly, [In, DefaultParameterValue(-1)] int Index)
        {
            StringBuilder returningSB;
            bool useSequence;
            int i;
            int limit;
            StringBuilder intoSB;
            // A post-time sequence is used only when a key generator field exists and the sequence
            // mode is _smPost.
            bool seqOnPost = (this.FDataSetService.KeyGeneratorField != null) && (this.FDataSetService.FSequenceMode == _TSequenceMode._smPost);
            if (seqOnPost)
            {
                TOCIConnection iConnection = TDBAccessUtils.GetIConnection(TDBAccessUtils.MetaClass.Instance, this.FDataSetService.UsedConnection()) as TOCIConnection;
                // Inline NEXTVAL with RETURNING is chosen only for the OCI80 call style with an
                // Oracle version value of at least 0x1f40. Otherwise the insert is wrapped in a
                // begin/end block.
                this.FSeqReturning = (iConnection.GetOCICallStyle() == TOCICallStyle.OCI80) && (iConnection.GetOracleVersion() >= 0x1f40);
                // This must be set before the base call below, because AddFieldToInsertSQL and
                // FieldIsNull compare fields against it.
                this.FSeqFieldDesc = KeyAndDataFields.KeyFieldDescs[0];
                if (!this.FSeqReturning)
                {
                    // The block form first selects the sequence value into the key field's
                    // parameter. This produces "begin SELECT <seq>.NEXTVAL INTO <param> FROM
                    // Dual;" ahead of the INSERT. The block is closed at the end of this method.
                    this.FHeaderSB.Append("begin\r\n  SELECT ");
                    this.FHeaderSB.Append(this.FDataSetService.FKeySequence);
                    this.FHeaderSB.Append(".NEXTVAL INTO ");
                    base.AddParam(this.FHeaderSB, this.FSeqFieldDesc, TStatementType.stInsert, Index, false);
                    this.FHeaderSB.Append(" FROM Dual;\r\n\r\n  ");
                }
            }
            returningSB = new StringBuilder(100);
            intoSB = new StringBuilder(100);
            try
            {
                useSequence = false;
                // useSequence is set when any data field has type 0x66, 0x67 or 0x7b and temporary
                // LOB update is off. The loop covers indexes 0 to Length-1, and it is skipped when
                // DataFieldDescs is null or empty.
                if (!this.FDataSetService.GetTemporaryLobUpdate())
                {
                    i = 0;
                    limit = ((KeyAndDataFields.DataFieldDescs != null) ? KeyAndDataFields.DataFieldDescs.Length : 0) - 1;
                    if (limit >= i)
                    {
                        limit++;
                        do
                        {
                            ushort dataType = KeyAndDataFields.DataFieldDescs[i].DataType;
                            if ((dataType >= 0x66) && ((dataType < 0x68) || (dataType == 0x7b)))
                            {
                                useSequence = true;
                            }
                            i++;
                        }
                        while (i != limit);
                    }
                }
                base.GenerateInsertSQL(KeyAndDataFields, ModifiedFieldsOnly, Index);
                // If the modified-fields pass produced no columns, for example when nothing was
                // modified, the builders are cleared and the insert is regenerated with every
                // field.
                if (this.FFldSB.Length == 0)
                {
                    this.Clear();
                    base.GenerateInsertSQL(KeyAndDataFields, false, Index);
                }
                // Each field that passes the tests below is appended to returningSB as a column
                // name and to intoSB as a parameter. Both are appended at the same step, so the
                // RETURNING and INTO lists stay in the same order.
                if (this.FDataSetService.IsDMLRefresh() || (useSequence || seqOnPost))
                {
                    i = 0;
                    limit = ((KeyAndDataFields.DataFieldDescs != null) ? KeyAndDataFields.DataFieldDescs.Length : 0) - 1;
                    if (limit >= i)
                    {
                        limit++;
                        do
                        {
                            TCRFieldDesc desc = KeyAndDataFields.DataFieldDescs[i];
                            ushort fieldType = desc.DataType;
                            bool addField = false;
                            // With DML refresh, every field except types 13, 14 and 30 is
                            // returned.
                            if (this.FDataSetService.IsDMLRefresh() && ((fieldType < 13) || ((fieldType >= 15) && (fieldType != 30))))
                            {
                                addField = true;
                            }
                            else if (useSequence && ((fieldType >= 0x66) && ((fieldType < 0x68) || (fieldType == 0x7b))) && (!ModifiedFieldsOnly || !this.FieldIsNull(desc, false)))
                            {
                                addField = true;
                            }
                            else if (Equals(this.FSeqFieldDesc, desc) && this.FSeqReturning)
                            {
                                addField = true;
                            }
                            if (addField)
                            {
                                if (returningSB.Length > 0)
                                {
                                    returningSB.Append(", ");
                                    intoSB.Append(", ");
                                }
                                returningSB.Append(desc.ActualNameQuoted(this.FDataSetService.GetIRecordSet() as TOCIRecordSet, this.FDataSet.Options.QuoteNames));
                                base.AddParam(intoSB, desc, TStatementType.stInsert, Index, false);
                            }
                            i++;
                        }
                        while (i != limit);
                    }
                }
                if (returningSB.Length > 0)
                {
                    this.FFooterSB.Append("\r\nRETURNING\r\n  ");
                    this.FFooterSB.Append(returningSB);
                }
                if (intoSB.Length > 0)
                {
                    this.FFooterSB.Append("\r\nINTO\r\n  ");
                    this.FFooterSB.Append(intoSB);
                }
                // Closes the begin block opened in the header, so the INSERT ends with ";" and
                // then "end;".
                if (seqOnPost && !this.FSeqReturning)
                {
                    this.FFooterSB.Append(";\r\nend;");
                }
            }
            finally
            {
                // This reset runs even if generation throws, so later statements never treat a
                // field as the sequence key.
                this.FSeqFieldDesc = null;
                this.FSeqReturning = false;
                TObjectHelper.Free(returningSB);
                TObjectHelper.Free(intoSB);
            }
        }

        protected override void GenerateUpdateSQL([In] TKeyAndDataFields KeyAndDataFields, [In] bool ModifiedFieldsOnly, [In, DefaultParameterValue(-1)] int Index)
        {
            // Only when the base generator produced SET columns are RETURNING and INTO lists
            // added; an empty update gets no footer.
            base.GenerateUpdateSQL(KeyAndDataFields, ModifiedFieldsOnly, Index);
            if (this.FFldSB.Length != 0)
            {
                int i;
                int limit;
                StringBuilder returningSB;
                StringBuilder intoSB;
                bool useSequence = false;
                // Like the insert path, useSequence is set when any data field has type 0x66, 0x67
                // or 0x7b and temporary LOB update is off.
                if (!this.FDataSetService.GetTemporaryLobUpdate())
                {
                    i = 0;
                    limit = ((KeyAndDataFields.DataFieldDescs != null) ? KeyAndDataFields.DataFieldDescs.Length : 0) - 1;
                    if (limit >= i)
                    {
                        limit++;
                        do
                        {
                            ushort dataType = KeyAndDataFields.DataFieldDescs[i].DataType;
                            if ((dataType >= 0x66) && ((dataType < 0x68) || (dataType == 0x7b)))
                            {
                                useSequence = true;
                            }
                            i++;
                        }
                        while (i != limit);
                    }
                }
                returningSB = new StringBuilder(100);
                intoSB = new StringBuilder(100);
                try
                {
                    if (this.FDataSetService.IsDMLRefresh() || useSequence)
                    {
                        i = 0;
                        limit = ((KeyAndDataFields.DataFieldDescs != null) ? KeyAndDataFields.DataFieldDescs.Length : 0) - 1;
                        if (limit >= i)
                        {
                            limit++;
                            do
                            {
                                TCRFieldDesc dataFieldDesc = KeyAndDataFields.DataFieldDescs[i];
                                ushort fieldType = dataFieldDesc.DataType;
                                bool addField = false;
                                // With DML refresh, the update returns every field except types
                                // 13, 14, 30, 0x66, 0x67 and 0x7b.
                                if (this.FDataSetService.IsDMLRefresh() && ((fieldType < 13) || ((fieldType >= 15) && (fieldType != 30))) && ((fieldType < 0x66) || ((fieldType >= 0x68) && (fieldType != 0x7b))))
                                {
                                    addField = true;
                                }
                                else if (useSequence && ((fieldType >= 0x66) && ((fieldType < 0x68) || (fieldType == 0x7b))) && (!ModifiedFieldsOnly || this.FieldModified(dataFieldDesc)))
                                {
                                    addField = true;
                                }
                                if (addField)
                                {
                                    if (returningSB.Length > 0)
                                    {
                                        returningSB.Append(", ");
                                        intoSB.Append(", ");
                                    }
                                    returningSB.Append(dataFieldDesc.ActualNameQuoted(this.GetIRecordSet() as TOCIRecordSet, this.FDataSet.Options.QuoteNames));
                                    base.AddParam(intoSB, dataFieldDesc, TStatementType.stUpdate, Index, false);
                                }
                                i++;
                            }
                            while (i != limit);
                        }
                        if (returningSB.Length != 0)
                        {
                            this.FFooterSB.Append("\r\nRETURNING\r\n  ");
                            this.FFooterSB.Append(returningSB);
                        }
                        if (intoSB.Length > 0)
                        {
                            this.FFooterSB.Append("\r\nINTO\r\n  ");
                        }
                        this.FFooterSB.Append(intoSB);
                    }
                }
                finally
                {
                    TObjectHelper.Free(returningSB);
                    TObjectHelper.Free(intoSB);
                }
            }
        }

        protected override void GenerateRefreshSQL([In] TKeyAndDataFields KeyAndDataFields, [In] bool ModifiedFieldsOnly)
        {
            // In design mode, for a full refresh or a read-only dataset, only the key conditions
            // are produced, prefixed with "WHERE" in the header. The conditions are generated
            // first, and the prefix is then inserted at position 0.
            if (this.FDesignMode && (this.FDataSetService.IsFullRefresh() || this.FDataSet.ReadOnly))
            {
                this.GenerateConditions(this.FHeaderSB, TStatementType.stRefresh, ModifiedFieldsOnly, KeyAndDataFields, -1);
                this.FHeaderSB.Insert(0, "WHERE\r\n  ");
            }
            else
            {
                base.GenerateRefreshSQL(KeyAndDataFields, ModifiedFieldsOnly);
            }
        }

        protected override void GenerateLockSQL([In] TKeyAndDataFields KeyAndDataFields, [In, DefaultParameterValue(-1)] int Index)
        {
            // The lock statement is split across the builders. The header gets SELECT * FROM the
            // normalized table name, the middle gets WHERE, the condition builder gets the key
            // conditions, and the footer gets FOR UPDATE NOWAIT.
            this.FHeaderSB.Append("SELECT * FROM ");
            this.FHeaderSB.Append(TOCITableInfo.NormalizeName(TOCITableInfo.cf.me, this.FTableInfo.TableNameFull, this.FDataSet.Options.QuoteNames, false));
            this.FMiddleSB.Append("\r\nWHERE\r\n  ");
            this.GenerateConditions(this.FCondSB, TStatementType.stLock, false, KeyAndDataFields, Index);
            this.FFooterSB.Append("\r\nFOR UPDATE NOWAIT");
        }

        public TCustomOraSQLGenerator(TDADataSetService Owner) : base(Owner)
        {
            this.FDataSetService = Owner as TCustomOraDataSetService;
        }

        /// <summary>
        /// In compatibility mode no statement is generated and an empty string is returned.
        /// </summary>
        public override string GenerateSQL([In] TStatementType StatementType, [In] bool ModifiedFieldsOnly, TDAParams Params, [In, DefaultParameterValue(-1)] int Index) => 
            (!this.FDataSetService.CompatibilityMode() ? base.GenerateSQL(StatementType, ModifiedFieldsOnly, Params, Index) : "");

        public override string GenerateTableSQL([In] string TableName, [In] string OrderFields)
        {
            int i;
            int limit;
            string normalizedName = TOCITableInfo.cf.me.NormalizeName(TableName, this.FDataSet.Options.QuoteNames);
            string sql;
            string keyFields = this.FDataSetService.GetKeyFields();
            // When no key fields are set and the dataset is not read-only, they are looked up from
            // the database for the table and stored on the dataset.
            if (string.IsNullOrEmpty(keyFields) && !this.FDataSet.ReadOnly)
            {
                keyFields = this.FDataSetService.GetDBKeyList(TableName);
                TDBAccessUtils.SetKeyFields(TDBAccessUtils.MetaClass.Instance, this.FDataSet, keyFields);
            }
            // With no key fields, or with key fields equal to "ROWID" in any case, the row id
            // column is selected ahead of all table columns.
            if (string.IsNullOrEmpty(keyFields) || (MemUtils.AnsiUpperCase(keyFields) == "ROWID"))
            {
                sql = "SELECT T.RowId, T.*\r\nFROM " + normalizedName + " T\r\n";
            }
            else
            {
                sql = "SELECT T.*\r\nFROM " + normalizedName + " T\r\n";
            }
            if (!string.IsNullOrEmpty(OrderFields))
            {
                string orderBy = OrderFields;
                // Every semicolon in OrderFields becomes a comma. For example, "NAME;ID" gives
                // "ORDER BY NAME,ID". The loop index is 1-based, so the code reads position i - 1.
                i = 1;
                limit = ((orderBy != null) ? orderBy.Length : 0);
                if (limit >= i)
                {
                    limit++;
                    do
                    {
                        if (orderBy[i - 1] == ';')
                        {
                            orderBy = orderBy.Remove(i - 1, 1).Insert(i - 1, ",");
                        }
                        i++;
                    }
                    while (i != limit);
                }
                return (sql + "ORDER BY " + orderBy + "\r\n");
            }
            return sql;
        }

        /// <summary>
        /// Selects the given expressions from Dual. For example, "1, 2" gives "SELECT 1, 2 FROM
        /// Dual".
        /// </summary>
        public override string GenerateSelectValues([In] string ValuesList) => 
            ("SELECT " + ValuesList + " FROM Dual");
    }
}
