/*
 * Runs Oracle scripts statement by statement on top of SqlExecutor and adds script commands such
 * as ACCEPT, DEFINE, VARIABLE, DESCRIBE, CONNECT and START. Each of these goes through
 * ProcessExtendedStatement to a handler in fCommandStatements, which reads its arguments from
 * fLexer after the command keyword has been consumed. Substitution names set by DEFINE and ACCEPT
 * are kept in fDefineNames, and CautionaryVariables splices them into statement text before lexing
 * and before execution. Bind variables declared by VARIABLE are parsed in CollectParameters and
 * stored by statement index in variables. ExecuteReader swaps them into the command around each
 * PL/SQL call and copies the results back afterwards. START runs a file through a nested executor
 * whose events feed this one, and Oracle exceptions and info messages become error-list entries
 * placed either in the script or in the database object they concern.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using JallaRel.Common;
using JallaRel.DbTools.Data.Oracle;
using JallaRel.DbTools.Utils;
using JallaRel.Oracle;
using JallaRel.XData;
using OracleType = JallaRel.Oracle.OracleDbType;

namespace JallaRel.DbTools.Oracle
{    
    /// <summary>
    /// Executor for Oracle connections. It depends on base-class state such as script,
    /// statementInfo, command, textMode and syncInvoke, which the base sets up before statements
    /// reach the overrides here.
    /// </summary>
    internal class OracleSqlExecutor : SqlExecutor
    {
        // Fields
        private OracleInfoMessageEventHandler beforeInfoMessageEventHandler;
        /// <summary>
        /// Handler that does the real work on an info message. InfoMessageEventHandler calls it
        /// through Target.Invoke when execution is not synchronous, so it runs on Target's thread.
        /// </summary>
        private OracleInfoMessageEventHandler currentInfoMessageEventHandler;
        /// <summary>
        /// Input dialog for ACCEPT. GetAcceptedValue creates it on first use and reuses it for
        /// every later ACCEPT of this executor.
        /// </summary>
        private AcceptForm fAcceptInputForm;
        /// <summary>
        /// Maps a SqlPlusStatementType to the method that runs it. It is filled once in the
        /// constructor, and ProcessExtendedStatement reports any type that has no entry as not
        /// supported.
        /// </summary>
        private Hashtable fCommandStatements;
        /// <summary>
        /// Lexer over the text of the statement being handled. ProcessExtendedStatement builds it
        /// and consumes the first token, so handlers start reading at the first argument.
        /// ProcessVariableStatement also replaces it, and DoneOperation sets it to null.
        /// </summary>
        private Lexer fLexer;
        /// <summary>
        /// Declared bind variables, keyed by the index of their VARIABLE statement in
        /// script.Statements, with an OracleParameter as each value. A variable is visible only to
        /// statements whose index is greater than its key.
        /// </summary>
        protected Hashtable variables;
        /// <summary>
        /// Executor created by the most recent START. It shares this executor's connection, and
        /// DoCancel, OnStart and RemoveInternalErrors reach into it.
        /// </summary>
        private OracleSqlExecutor fNestedExecutor;
        /// <summary>
        /// This field and the three below keep the delegates attached to the nested executor's
        /// events, so FNestedExecutor_Done can detach the same instances.
        /// </summary>
        private StatementExecuteEventHandler nestedStatementExecuteHandler;
        private AsyncOperationEventHandler nestedAsyncOperationCancelledHandler;
        private AsyncOperationEventHandler nestedAsyncOperationDoneHandler;
        private ShowDataEventHandler nestedShowDataEventHandler;
        /// <summary>
        /// Substitution names and their string values, created on first DEFINE or ACCEPT.
        /// DefineComparer orders the keys by length and then case-insensitively, and
        /// CautionaryVariables relies on that order to try longer names first.
        /// </summary>
        private SortedList fDefineNames;

        /// <summary>
        /// Builds the dispatch table. Both START forms share ExecuteStart, which tells them apart
        /// by SqlPlusType to decide whether a bare file name is resolved relative to the current
        /// document.
        /// </summary>
        public OracleSqlExecutor()
        {
            // Parameter command with empty text and no connection, kept in the base field
            // paramCommand.
            paramCommand = new OracleCommandWrapper("", null);
            fCommandStatements = new Hashtable(11);
            fCommandStatements.Add(SqlPlusStatementType.dkAccept, new SqlPlusStatementHandler(ExecuteAccept));
            fCommandStatements.Add(SqlPlusStatementType.dkClear, new SqlPlusStatementHandler(ExecuteClear));
            fCommandStatements.Add(SqlPlusStatementType.dkConnect, new SqlPlusStatementHandler(ExecuteConnect));
            fCommandStatements.Add(SqlPlusStatementType.dkDefine,
                new SqlPlusStatementHandler(ExecuteDefine));
            fCommandStatements.Add(SqlPlusStatementType.dkDescribe,
                new SqlPlusStatementHandler(ExecuteDescribe));
            fCommandStatements.Add(SqlPlusStatementType.dkExecute, new SqlPlusStatementHandler(ExecuteExecute));
            fCommandStatements.Add(SqlPlusStatementType.dkPrompt, new SqlPlusStatementHandler(ExecutePrompt));
            fCommandStatements.Add(SqlPlusStatementType.dkSet, new SqlPlusStatementHandler(ExecuteSet));
            fCommandStatements.Add(SqlPlusStatementType.dkStart, new SqlPlusStatementHandler(ExecuteStart));
            fCommandStatements.Add(SqlPlusStatementType.dkStartRelative, new SqlPlusStatementHandler(ExecuteStart));
            fCommandStatements.Add(SqlPlusStatementType.dkVariable,
                new SqlPlusStatementHandler(ExecuteVariable));
            fCommandStatements.Add(SqlPlusStatementType.dkUndefine,
                new SqlPlusStatementHandler(ExecuteUndefine));
        }

        // Properties
        public bool HasWarnings
        {
            // Set to true by InfoMessageEvent when the server sends an info message; this executor
            // never sets it back.
            get { return hasInfoMessage; }
        }

        /// <summary>
        /// Error when the last info message had code 24439 or arrived while cancellation was
        /// requested, otherwise Warning.
        /// </summary>
        public ErrorCategory MessageType
        {
            get { return infoMessageType; }
        }

        // Methods
        public static void CreateCustomEditors(DataSet dataSet)
        {
            // Assigns per-column editor items in ExtendedProperties["Editor"] by column data type.
            // Tables without a "Schema" extended property are skipped, and the schema rows are
            // read by column ordinal, so row i must describe column i. Each table's columns are
            // cast to DbDataTable by the foreach.
            foreach (DbDataTable table in dataSet.Tables)
            {
                // These editors are cached per table, so columns of the same kind within one table
                // share one instance, while each new table gets fresh ones. BFile, binary and XML
                // items are read from OracleLobEditInfo for each column.
                RepositoryItemClobEdit clobEdit = null;
                RepositoryItemOracleClobEdit oracleClobEdit = null;
                RepositoryItemOracleBlobEdit oracleBlobEdit = null;
                RepositoryItemDateTimeEdit dateEdit = null;
                DataTable schema = table.ExtendedProperties["Schema"] as DataTable;
                if (schema == null)
                    continue;
                for (int i = 0; i < table.Columns.Count; i++)
                {
                    Type dataType = table.Columns[i].DataType;
                    // LOB and BFILE columns take their editor from the ProviderType in the schema
                    // row. A provider type other than BFile, Blob, Clob or NClob leaves the column
                    // without an editor.
                    if (dataType == typeof(OracleLob) ||
                        dataType == typeof(OracleBFile))
                    {
                        OracleType type = (OracleType) schema.Rows[i]["ProviderType"];
                        switch (type)
                        {
                            case OracleType.BFile:                            
                                table.Columns[i].ExtendedProperties["Editor"] =
                                    OracleLobEditInfo.BFileEditItem;
                                break;
                            case OracleType.Blob:
                                if (oracleBlobEdit == null)
                                    oracleBlobEdit = OracleLobEditInfo.BlobEditItem;
                                table.Columns[i].ExtendedProperties["Editor"] = oracleBlobEdit;
                                break;
                            case OracleType.Clob:
                            case OracleType.NClob:
                                if (oracleClobEdit == null)
                                    oracleClobEdit = OracleLobEditInfo.ClobEditItem;
                                table.Columns[i].ExtendedProperties["Editor"] = oracleClobEdit;
                                break;
                        }
                    }
                    else if (dataType == typeof(OracleBinary))
                    {
                        // A binary column gets the binary editor when its size is unknown or
                        // larger than 100. The size property must hold a long for the cast to
                        // succeed. For example, a size of 100 gets no editor and a size of 101
                        // gets one.
                        if (!table.Columns[i].ExtendedProperties.Contains("size") ||
                            (long) table.Columns[i].ExtendedProperties["size"] > 100)
                            table.Columns[i].ExtendedProperties["Editor"] =
                                OracleLobEditInfo.BinaryEditItem;
                    }
                    else if (dataType == typeof(OracleString))
                    {
                        // A string column gets the generic CLOB editor from LobEditInfo when its
                        // size is unknown or larger than 50. For example, a size of 50 stays a
                        // plain cell and a size of 51 gets the editor.
                        if (!table.Columns[i].ExtendedProperties.Contains("size") ||
                            (long) table.Columns[i].ExtendedProperties["size"] > 50)
                        {
                            if (clobEdit == null)
                                clobEdit = LobEditInfo.ClobEditItem;
                            table.Columns[i].ExtendedProperties["Editor"] = clobEdit;
                        }
                    }
                    else if (table.Columns[i].DataType == typeof(OracleDate))
                    {
                        // One date editor instance is shared by all OracleDate columns of this
                        // table.
                        if (dateEdit == null)
                            dateEdit = new RepositoryItemDateTimeEdit();
                        table.Columns[i].ExtendedProperties["Editor"] = dateEdit;
                    }
                    else if (table.Columns[i].DataType == typeof(OracleXml))
                    {
                        table.Columns[i].ExtendedProperties["Editor"] = OracleLobEditInfo.XmlEditItem;
                    }
                }
            }
        }

        /// <summary>
        /// Turns every parameter whose value is an OracleCursor into a result. In grid mode each
        /// cursor becomes a filled table in dataSet; in text mode it is printed through
        /// ShowTextData, and records takes the count of each cursor in turn, so the last one wins.
        /// Grid mode leaves records at 0. The method returns true if at least one cursor was found.
        /// Parameters with other values are ignored.
        /// </summary>
        public static bool ProcessMultipleCursors(IAsyncOperation operation, DbParameterCollection parameters,
                                                  IDataConnectionSupport support, bool textMode,
                                                  bool syncInvoke, ref DataSet dataSet, out int records)
        {
            bool flag = false;
            records = 0;
            foreach (OracleParameter param in parameters)
            {
                OracleCursor cursor = param.Value as OracleCursor;
                if (cursor == null)
                    continue;
                flag = true;
                IDataReader reader = cursor.GetDataReader();
                if (!textMode)
                {
                    // The data set is created only when a cursor needs it. Because dataSet is
                    // passed by ref, the caller receives the new instance.
                    if (dataSet == null)
                        dataSet = support.CreateDataSet();
                    IDbDataTableWrapper wrapper = support.CreateDataTable();
                    // The table is named after the parameter. If that name is already taken, the
                    // current table count is appended; for example, a second cursor "CUR" added
                    // when two tables exist becomes "CUR2". An empty parameter name keeps the
                    // wrapper's default name.
                    if (param.ParameterName != "")
                    {
                        wrapper.TableName = param.ParameterName;
                        if (dataSet.Tables.IndexOf(wrapper.TableName) >= 0)
                            wrapper.TableName = wrapper.TableName + dataSet.Tables.Count;
                    }
                    wrapper.SelectCommand = support.CreateCommand("");
                    // The table is added to the set before Open and Fill, so it already belongs to
                    // the data set while it loads.
                    dataSet.Tables.Add((DataTable) wrapper);
                    wrapper.Open(reader);
                    // The reader's schema table is stored under "Schema", which
                    // CreateCustomEditors needs in order to choose LOB editors by provider type.
                    DataTable table = reader.GetSchemaTable();
                    if (table != null)
                        wrapper.ExtendedProperties.Add("Schema", table);
                    wrapper.Fill();                    
                }
                else if (syncInvoke == false)                                    
                {
                    // In asynchronous text mode the output is marshalled to the control stored in
                    // ServiceManager.Globals. Control.Invoke waits for ShowTextData and returns
                    // its record count.
                    Control control = (Control)ServiceManager.Globals[ConfigRes.MarshalControl];                   
                    ShowTextDataDelegate dlg = new ShowTextDataDelegate(SqlExecutor.ShowTextData);
                    records = (int)control.Invoke(dlg, new object[] { operation, reader });
                }
                else
                    records = ShowTextData(operation, reader);
                
            }
            return flag;
        }

        /// <summary>
        /// Falls back to VARIABLE bind values when the base lookup throws a DbToolsException. Only
        /// variables declared by statements before the current one are considered, and names are
        /// compared case-insensitively. The first match met while enumerating the Hashtable keys is
        /// returned. If nothing matches, the base exception is rethrown.
        /// </summary>
        public override object GetValue(string valName)
        {
            try
            {
                return base.GetValue(valName);
            }
            catch (DbToolsException ex)
            {
                if (variables != null)
                {
                    // Position of the running statement. For example, a VARIABLE at index 2 is
                    // visible from statement 5, but a VARIABLE at index 5 is not.
                    int curStIndex = script.Statements.IndexOf(statementInfo.SqlStatement);
                    foreach (int i in variables.Keys)
                    {
                        if (curStIndex > i)
                        {
                            OracleParameter para = ((OracleParameter) variables[i]);
                            if (string.Compare(para.ParameterName, valName, true) == 0)
                                return para.Value;
                        }
                    }
                }
                throw ex;
            }
        }

        /// <summary>
        /// Clears the error-list entries left by the previous nested script before the base start
        /// begins a new run.
        /// </summary>
        protected override bool OnStart()
        {
            if (fNestedExecutor != null)
                ServiceManager.ErrorList.RemoveErrors(fNestedExecutor.Moniker);
            return base.OnStart();
        }

        /// <summary>
        /// Also clears the errors of the nested executor, both by its moniker and through its own
        /// RemoveInternalErrors, which recurses into any executor nested inside it.
        /// </summary>
        public override void RemoveInternalErrors()
        {
            base.RemoveInternalErrors();
            if (fNestedExecutor != null)
            {
                ServiceManager.ErrorList.RemoveErrors(fNestedExecutor.Moniker);
                fNestedExecutor.RemoveInternalErrors();
            }
        }

        /// <summary>
        /// Counterpart of GetValue. When the base setter rejects the name, the value is written to
        /// a matching earlier VARIABLE parameter, but only if CheckValue accepts it for that
        /// parameter's OracleType. In every other case the base exception is rethrown.
        /// </summary>
        public override void SetValue(string valName, object value)
        {
            try
            {
                base.SetValue(valName, value);
            }
            catch (DbToolsException ex)
            {
                if (variables != null)
                {
                    OracleParameter para = null;
                    // Only keys smaller than this index are candidates, just as in GetValue.
                    int curStIndex = script.Statements.IndexOf(statementInfo.SqlStatement);
                    // The first matching key visited decides the result; non-matching keys leave
                    // para as null.
                    foreach (int i in variables.Keys)
                    {
                        if (curStIndex > i)
                        {
                            para = ((OracleParameter) variables[i]);
                            if (string.Compare(para.ParameterName, valName, true) == 0)
                                break;
                            para = null;
                        }
                    }
                    // CheckValue turns a conversion failure into false, so a value of the wrong
                    // type rethrows the original exception and leaves the parameter unchanged.
                    if (para != null && CheckValue(para, value))
                        para.Value = value;
                    else
                        throw ex;
                }
                else
                    throw ex;
            }
        }

        protected override bool CanReleaseConnection
        {
            get { return true; }
        }

        /// <summary>
        /// Collects the bind parameters of the whole script before it runs. Each statement's text
        /// goes through a scratch command, and parameter names not seen before are cloned into
        /// command.Parameters and recorded in autoParameters. VARIABLE statements are parsed into
        /// variables instead. CONNECT, both START forms and CREATE of procedures, packages and
        /// triggers are skipped, so names inside them are not collected.
        /// </summary>
        protected override void CollectParameters(IDbCommandWrapper command)
        {
            // The command text is re-split into script.Statements here, so the statement indices
            // used as variable keys refer to this text.
            script.ScriptText = command.CommandText;
            ReparseParameters(command, true);
            IDataParameterCollection mainParams = command.Parameters;
            // One scratch command serves all statements; its parameters are cleared after each
            // statement that produced any.
            IDbCommandWrapper tmpCommand = ConnectionSupport.CreateCommand(command.CommandText);
            // ProcessVariableStatement adds entries with Hashtable.Add, keyed by statement index.
            // Without this reset a second collection pass over the same script would throw on the
            // duplicate keys.
            if (variables != null)
                variables.Clear();
            foreach (OracleSqlStatement statement in script.Statements)
            {
                if (statement.SqlPlusType == SqlPlusStatementType.dkConnect ||
                    statement.SqlPlusType == SqlPlusStatementType.dkStart ||
                    statement.SqlPlusType == SqlPlusStatementType.dkStartRelative ||
                    statement.StatementType == SqlStatementType.stCreateProcedure ||
                    statement.StatementType == SqlStatementType.stCreatePackage ||
                    statement.StatementType == SqlStatementType.stCreateTrigger)
                    continue;
                if (statement.SqlPlusType == SqlPlusStatementType.dkVariable)
                {
                    // Returns null when the statement only names a variable without a type, and
                    // also after reporting a parse error.
                    OracleParameter param = ProcessVariableStatement(statement);

                    if (param != null)
                    {
                        // A VARIABLE whose name is already a collected parameter is rejected. For
                        // example, ":x" used in statement 0 and then "VARIABLE x NUMBER" in
                        // statement 1 raises IllegalVariableName.
                        if (mainParams.IndexOf(param.ParameterName) >= 0)
                            throw new DbToolsException(
                                string.Format(OracleSR.IllegalVariableName, param.ParameterName));
                    }
                    continue;
                }

                tmpCommand.CommandText = statement.Text;
                tmpCommand.CreateParameters();
                if (tmpCommand.Parameters.Count > 0)
                {                    
                    foreach (OracleParameter param in tmpCommand.Parameters)
                    {
                        bool flag = true;
                        // PL/SQL calls and EXECUTE statements do not add names matching a declared
                        // variable, because ExecuteReader binds those from variables. Statements
                        // are visited in order, so variables holds only declarations from earlier
                        // statements at this point.
                        if (statement.StatementType == SqlStatementType.stPlSqlCall ||
                            statement.SqlPlusType == SqlPlusStatementType.dkExecute)
                        {
                            if (variables != null)
                            {
                                foreach (OracleParameter par in variables.Values)
                                {
                                    if (string.Compare(param.ParameterName, par.ParameterName, true) == 0)
                                    {
                                        flag = false;
                                        break;
                                    }
                                }
                            }
                        }
                        // A name is added once, as a clone, so the scratch command can be cleared
                        // without affecting the main collection.
                        if (flag && mainParams.IndexOf(param.ParameterName) < 0)
                        {
                            autoParameters.Add(param.ParameterName);
                            mainParams.Add(param.Clone());
                        }
                    }                     
                    // Cleared so the next statement's CreateParameters starts from an empty
                    // collection.
                    tmpCommand.Parameters.Clear();
                }               
            }
        }

        /// <summary>
        /// While a nested script is running, only the nested executor is cancelled. Its Cancelled
        /// event then reaches FNestedExecutor_Cancelled, which cancels this executor too.
        /// </summary>
        protected override void DoCancel()
        {
            if (fNestedExecutor != null && !fNestedExecutor.IsDone)
            {
                fNestedExecutor.Cancel();
                return;
            }
            // The command is cancelled only when it is an OracleCommand with an open connection;
            // otherwise the call does nothing.
            OracleCommand comand = command as OracleCommand;
            if (comand != null && comand.Connection != null && comand.Connection.State == ConnectionState.Open)
                comand.Cancel();
        }


        /// <summary>
        /// Wraps the base ExecuteReader for bind variables and substitutions. Before a PL/SQL call
        /// or EXECUTE, same-named command parameters are replaced by clones of earlier VARIABLE
        /// parameters. Afterwards, and also when execution throws, their post-execution values are
        /// cloned back into variables and removed from the command. Finally any DBMS_OUTPUT text is
        /// fetched.
        /// </summary>
        protected override IDataReader ExecuteReader(IDbCommandWrapper statementCommand, bool simpleQuery)
        {
            // Stays at -1 unless the variables were bound, so the copy-back loop in finally does
            // nothing for other statements.
            int varNowIndex = -1;
            try
            {
                if (statementInfo.SqlStatement != null)
                {
                    if (statementInfo.SqlStatement.StatementType == SqlStatementType.stPlSqlCall ||
                        ((OracleSqlStatement)statementInfo.SqlStatement).SqlPlusType == SqlPlusStatementType.dkExecute)
                    {
                        if (variables != null)
                        {
                            // Keys at or after this index belong to the current or later
                            // statements and are skipped below.
                            varNowIndex = script.Statements.IndexOf(statementInfo.SqlStatement);
                            foreach (int i in variables.Keys)
                            {
                                if (varNowIndex <= i)
                                    continue;
                                int paramInd = statementCommand.Parameters.IndexOf(((OracleParameter) variables[i]).ParameterName);
                                // Only parameters the command already has are replaced; a declared
                                // variable the statement does not use is not added.
                                if (paramInd >= 0)
                                    statementCommand.Parameters[paramInd] = ((ICloneable) variables[i]).Clone();
                            }
                        }
                    }
                }
                // DEFINE and ACCEPT values are spliced into the command text right before
                // execution.
                if (statementInfo.SqlStatement != null)
                    statementCommand.CommandText = CautionaryVariables(statementCommand.CommandText);
                IDataReader dr = base.ExecuteReader(statementCommand, simpleQuery);
                return dr;
            }
            finally
            {
                if (statementInfo.SqlStatement != null)
                {
                    if (statementInfo.SqlStatement.StatementType == SqlStatementType.stPlSqlCall ||
                        ((OracleSqlStatement)statementInfo.SqlStatement).SqlPlusType == SqlPlusStatementType.dkExecute)
                    {
                        if (variables != null)
                        {
                            // The loop walks every index below the current statement and looks it
                            // up directly. Hashtable returns null for an index that is not a key,
                            // hence the check: with varNowIndex 4 and VARIABLE statements at 1 and
                            // 3, indices 0 and 2 are skipped.
                            for (int i = 0; i < varNowIndex; i++)
                            {
                                OracleParameter param = (OracleParameter) variables[i];
                                if (param != null)
                                {
                                    int paramInd = statementCommand.Parameters.IndexOf(param.ParameterName);
                                    if (paramInd >= 0)
                                    {
                                        // A clone taken after execution carries any output value.
                                        // Storing it back lets later statements, GetValue and
                                        // SetValue see the new value.
                                        variables[i] =
                                            ((ICloneable) statementCommand.Parameters[paramInd]).Clone();
                                        // Removed so the variable does not remain in the shared
                                        // command for the next statement.
                                        statementCommand.Parameters.RemoveAt(paramInd);
                                    }
                                }
                            }
                        }
                    }
                }
                // DBMS_OUTPUT is read only when the connection support has it enabled and the
                // connection is still open; non-null text goes to the "DBMS_OUTPUT" output pane.
                if (((OracleDataConnectionSupport)ConnectionSupport).EnableDbmsOutput)
                if (statementCommand.Connection.State == ConnectionState.Open)
                {
                    // Надо получить данные из буфера DBMS_OUTPUT
                    string s = OracleDataConnectionSupport.GetDbmsOutput(statementCommand.Connection);
                    if (s != null)
                        OutputMessage("DBMS_OUTPUT", s, true, true);
                }                    
            }
        }

        /// <summary>
        /// Converts an OracleException into error-list entries. It is static so it can work without
        /// an executor; then positions are not corrected and the category is Warning. ORA-06550
        /// messages give one error per "ORA-06550" header line with its own line and column. Other
        /// messages give a single error placed by Offset or by ORA-06512 stack lines, possibly
        /// inside another database object. Number parsing failures fall back to one offset-based
        /// error when an executor is given.
        /// </summary>
        public static ArrayList ParseErrors(OracleException exception, string moniker, 
            OracleDataConnectionSupport support, IErrorProvider errorProvider, OracleSqlExecutor executor)
        {
            string[] lines = null;
            int line = 0;
            int pos = 0;
            string exMoniker = moniker;
            ArrayList errors = new ArrayList();

            string message = exception.Message;
            StatementInfo info = executor != null ? executor.statementInfo : null;
            // The category follows the executor's last info message; Warning is used without an
            // executor.
            ErrorCategory category = executor != null ? executor.infoMessageType : ErrorCategory.Warning;
            try
            {
                // Splitting on '\n' keeps any '\r', which is trimmed where the text is used.
                lines = message.Split('\n');
                // Takes the single-error path unless the code is 6550 and the text starts with
                // "ORA-06550".
                if (((!(exception.ErrorCode == 6550)) || (!message.StartsWith("ORA-06550"))))
                {
                    // A non-zero Offset is a character offset into the statement text, converted
                    // to a zero-based column and line.
                    if (exception.Offset != 0 && executor != null)
                    {
                        Point p = executor.GetXYByOffset(info.StatementText, exception.Offset);
                        pos = p.X;
                        line = p.Y;
                    }
                    else if (lines.Length > 1 && lines[1].StartsWith("ORA-06512") &&
                             lines[lines.Length - 1].StartsWith("ORA-06512"))
                    {
                        
                        if (lines.Length > 1 && lines[1].StartsWith("ORA-06512"))
                        {
                            string[] lineTokens = lines[1].Split(' ', ',', '"');                            
                            line = Convert.ToInt32(lineTokens[lineTokens.Length - 1].TrimEnd('\n', '\r'));
                            pos = 1;
                            if (lines[1].IndexOf('"') > -1)
                            {
                                string nameStr = lines[1].Split(new char[] { '"' })[1];
                                exMoniker = GetObjectMoniker(nameStr, support);
                                                                    
                            }
                            else
                                exMoniker = moniker;
                            // An empty moniker means the object was not found among the queried
                            // types. The error then goes to the script itself, at the line taken
                            // from the last stack line minus one.
                            if (exMoniker == string.Empty)
                            {
                                exMoniker = moniker;
                                lineTokens = lines[lines.Length - 1].Split(' ', ',', '"');
                                line = Convert.ToInt32(lineTokens[lineTokens.Length - 1].TrimEnd('\n', '\r')) - 1;
                            }
                        }
                    }

                    // Executor line correction is applied only to errors that belong to the
                    // executed script, not to errors redirected to another object.
                    if (exMoniker == moniker && executor != null)
                        executor.ErrorLineCorrection(ref line, ref pos, info);
                    errors.Add(AddError(category, message, exMoniker, line, pos, pos, errorProvider,
                                        support));
                }
                else
                {
                    string errorText = string.Empty;
                    // EXECUTE statements run inside "BEGIN\n...;\nEND;" built by ExecuteExecute,
                    // so their reported lines are one too high; this offset removes that extra
                    // line.
                    int anonBlockLines = info != null && info.SqlStatement != null && 
                                         ((OracleSqlStatement) info.SqlStatement).SqlPlusType == SqlPlusStatementType.dkExecute ?                                                     
                                                           1 : 0;
                    for (int i = 0; i < lines.Length; i++)
                    {
                        if (lines[i].StartsWith("ORA-06550"))
                        {
                            // A new header line closes the text collected for the previous header
                            // and adds it as an error at the previous header's position.
                            if (errorText != string.Empty)
                                errors.Add(AddError(category, errorText, moniker, line - anonBlockLines, pos, pos,
                                                    errorProvider, support));

                            string[] cvsPars = lines[i].Split(new char[] {' ', ',', ':'});
                            line = Convert.ToInt32(cvsPars[3]);
                            pos = Convert.ToInt32(cvsPars[6]);
                            if (executor != null)
                            {
                                // With an executor, the one-based server positions are made
                                // zero-based before ErrorLineCorrection maps them into the script.
                                line--;
                                pos--;
                                executor.ErrorLineCorrection(ref line, ref pos, info);
                            }
                            errorText = string.Empty;
                        }
                        else
                        {
                            // Lines between headers are joined with the platform newline into one
                            // error text.
                            if (errorText != string.Empty)
                                errorText += System.Environment.NewLine;
                            errorText += lines[i].TrimEnd('\r');

                            // The text collected after the last header is added when the final
                            // line is reached.
                            if (i == lines.Length - 1)
                                errors.Add(AddError(category, errorText, moniker, line - anonBlockLines, pos, pos,
                                                     errorProvider, support));
                        }
                    }
                }
            }
            catch (SystemException ex)
            {
                // Convert.ToInt32 failures from unexpected message layouts end here. With an
                // executor, the errors collected so far are dropped and replaced by one error
                // placed from the exception offset. Without one, the exception is rethrown.
                if (ex is FormatException || ex is OverflowException)
                {
                    if (executor != null)
                    {
                        errors.Clear();
                        Point p = executor.GetXYByOffset(message, exception.Offset);
                        line = p.Y;
                        pos = p.X;
                        executor.ErrorLineCorrection(ref line, ref pos, info);
                        errors.Add(AddError(category, message, moniker, line, pos, pos, errorProvider,
                                            support));
                    }
                    else
                        throw ex;
                }
                else
                    throw ex;
            }
            return errors;
        }

        /// <summary>
        /// Only OracleException gets the Oracle-specific parsing; other exceptions go to the base
        /// implementation.
        /// </summary>
        protected override ArrayList ProcessErrorParsing(StatementInfo statementInfo, string exceptionMessage,
                                                         Exception e)
        {
            OracleException oracleException = e as OracleException;
            if (oracleException == null)
                return base.ProcessErrorParsing(statementInfo, exceptionMessage, e);
            return ParseErrors(oracleException, Moniker, (OracleDataConnectionSupport)ConnectionSupport, ErrorProvider, this);  
        }

        /// <summary>
        /// Base hook for results delivered through cursor parameters; uses this executor's mode
        /// flags.
        /// </summary>
        protected override bool OpenMultipleCursors(DataSet dataSet, DbParameterCollection parameters,
                                                    IDataReader reader)
        {
            int recordsAffected;
            bool flag = ProcessMultipleCursors(this, parameters, ConnectionSupport,
                                               textMode, syncInvoke, ref dataSet, out recordsAffected);
            // Records are written only when a cursor was found, so a statement without cursors
            // keeps its own count.
            if (flag) statementInfo.Records = recordsAffected;
            return flag;
        }

        /// <summary>
        /// Base properties are set first, then the Oracle-specific editors are added from each
        /// table's "Schema" property.
        /// </summary>
        protected override void SetAdditionalProperies(DataSet dataSet)
        {
            base.SetAdditionalProperies(dataSet);
            CreateCustomEditors(dataSet);
        }

        /// <summary>
        /// Both delegates are created once and then reused. RemoveInfoHandler can detach only the
        /// same instance that AddInfoHandler attached.
        /// </summary>
        protected override void CheckHandlersCreated()
        {
            if (beforeInfoMessageEventHandler == null)
            {
                beforeInfoMessageEventHandler = new OracleInfoMessageEventHandler(InfoMessageEventHandler);
                currentInfoMessageEventHandler = new OracleInfoMessageEventHandler(InfoMessageEvent);
            }
        }

        /// <summary>
        /// After the run, the lexer is released and the variables are cleared, so the next run
        /// starts without bind values from this one.
        /// </summary>
        protected override void DoneOperation(object sender, AsyncOperationEventArgs e)
        {
            base.DoneOperation(sender, e);
            fLexer = null;
            if (variables != null)
                variables.Clear();
        }

        /// <summary>
        /// Must be paired with AddInfoHandler and relies on CheckHandlersCreated having run first.
        /// </summary>
        protected override void RemoveInfoHandler()
        {
            ((OracleDataConnectionSupport)ConnectionSupport).InfoMessage -= beforeInfoMessageEventHandler;
        }

        /// <summary>
        /// Subscribes to all info messages of the connection support; InfoMessageEventHandler keeps
        /// only those whose sender is this executor's command.
        /// </summary>
        protected override void AddInfoHandler()
        {
            ((OracleDataConnectionSupport)ConnectionSupport).InfoMessage += beforeInfoMessageEventHandler;
        }

        /// <summary>
        /// Any exception from OracleUtils.CheckValue, including a failed cast to OracleParameter,
        /// is reported as false instead of being thrown.
        /// </summary>
        protected override bool CheckValue(DbParameter param, object value)
        {
            try
            {
                OracleUtils.CheckValue(value, ((OracleParameter) param).OracleType);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Every statement with a SQL statement type needs a connection. Among the other commands
        /// only DESCRIBE, EXECUTE, DISCONNECT and ACCEPT do; ACCEPT needs one because its format
        /// and value checks run queries on a clone of the command.
        /// </summary>
        protected override bool NeedConnection(SqlStatement statement)
        {
            bool result = statement.StatementType != SqlStatementType.stNone;
            if (!result)
            {
                SqlPlusStatementType tp = ((OracleSqlStatement)statement).SqlPlusType;
                result = (tp == SqlPlusStatementType.dkDescribe) || (tp == SqlPlusStatementType.dkExecute)
                    || (tp == SqlPlusStatementType.dkDisconnect) || (tp == SqlPlusStatementType.dkAccept);
            }
            return result;
        }

        /// <summary>
        /// Cursor parameters are left out of the parameter display; their results appear as tables
        /// through ProcessMultipleCursors.
        /// </summary>
        protected override bool NeedShowParameter(DbParameter param)
        {
            return base.NeedShowParameter(param) && ((OracleParameter)param).OracleType != OracleType.Cursor;
        }

        /// <summary>
        /// Runs one non-SQL command. It looks up the handler, lexes the statement text after
        /// substitution, consumes the command keyword and passes control to the handler. A type
        /// without a handler produces a not-supported error at the statement's one-based position,
        /// and the method returns null.
        /// </summary>
        protected override IDataReader ProcessExtendedStatement()
        {
            OracleSqlStatement statement = (OracleSqlStatement)statementInfo.SqlStatement;
            SqlPlusStatementHandler handler =  (SqlPlusStatementHandler)fCommandStatements[statement.SqlPlusType];
            // Lexer options: none for START, START-relative and CONNECT, and CaseSensitive for the
            // rest. DEFINE and both START forms then get NoSkipWhiteSpace instead of
            // CaseSensitive, not in addition to it, so their handlers can see space tokens.
            LexerBehavior lexBehave = 0;
            if ((statement.SqlPlusType != SqlPlusStatementType.dkStart &&
                    statement.SqlPlusType != SqlPlusStatementType.dkStartRelative && statement.SqlPlusType != SqlPlusStatementType.dkConnect))
                lexBehave = LexerBehavior.CaseSensitive;
            if ((statement.SqlPlusType == SqlPlusStatementType.dkDefine || statement.SqlPlusType == SqlPlusStatementType.dkStart ||
                    statement.SqlPlusType == SqlPlusStatementType.dkStartRelative))
                lexBehave = LexerBehavior.NoSkipWhiteSpace;
            // Substituting first means the token positions refer to the substituted text, which
            // GetRestStatement relies on when it cuts substrings from the same substituted text.
            fLexer = new Lexer(CautionaryVariables(statement.Text),
                OracleLexem.symbols, OracleLexem.keywords, lexBehave);                                           
            // Consumes the command keyword; every handler begins with the next token.
            fLexer.GetNextToken();
            if (handler != null)
                return handler(statement);
            // The not-supported error uses the upper-case name of the type.
            IError err = AddError(ErrorCategory.Error,
                string.Format(OracleSR.SqlPlusNotSupported,
                    statement.SqlPlusType.ToString().ToUpper()),
                Moniker, statement.LineNumber + 1, statement.LinePosition + 1, statement.LinePosition + 1,
                ErrorProvider, ConnectionSupport);
            // Asynchronous runs post the error display with BeginInvoke and do not wait for it,
            // unlike the Invoke calls used elsewhere.
            if (syncInvoke)
                ShowErrorList(err, true);
            else
                Target.BeginInvoke(new ShowErrorListDelegate(ShowErrorList), new object[]{err, true});
            return null;
        }

        /// <summary>
        /// Looks up an "OWNER.NAME" string in sys.all_objects among procedures, functions, package
        /// bodies, triggers and synonyms. It returns a moniker of the form
        /// "Type:owner.name(connection)", or an empty string when no row comes back. Only the first
        /// row is used.
        /// </summary>
        private static string GetObjectMoniker(string objectName, OracleDataConnectionSupport support)
        {
            // Single quotes in the name are doubled because the name is inserted as an SQL
            // literal.
            string query =
                string.Format(
                    "SELECT owner, object_name, object_type FROM sys.all_objects WHERE \r\nowner || '.' || object_name = '{0}' AND \r\nobject_type IN ('PROCEDURE', 'FUNCTION', 'PACKAGE BODY', 'TRIGGER', 'SYNONYM')",
                    objectName.Replace("'", "''"));
            IDataReader reader = null;
            try
            {
                reader = QueryHelper.ExecuteReader(
                    (IDataConnectionSupport) support, query);
                // PROCEDURE and any other object_type text both map to "Procedure" in the default
                // branch.
                if (reader.Read())
                {
                    string owner =
                        OracleNameConverter.Instance.Validate(
                            reader[0].ToString());
                    string name =
                        OracleNameConverter.Instance.Validate(
                            reader[1].ToString());
                    string objectType;
                    switch (reader[2].ToString())
                    {
                        case "FUNCTION":
                            objectType = "Function";
                            break;
                        case "PACKAGE BODY":
                            objectType = "Package Body";
                            break;
                        case "SYNONYM":
                            objectType = "Synonym";
                            break;
                        case "TRIGGER":
                            objectType = "Trigger";
                            break;
                        default:
                            objectType = "Procedure";
                            break;
                    }
                    // Same moniker layout as the ones built in GetErrorObject and GetErrorMoniker,
                    // so an error can match an open object document.
                    return string.Format("{0}:{1}.{2}({3})", new object[] {objectType, owner, name, support.DataConnection.Name});
                }
                return string.Empty;
            }
            finally
            {
                // The reader is closed on both the found and the not-found path, and also when the
                // query throws.
                if ((reader != null) && (!reader.IsClosed))
                    reader.Close();
            }
        }

        private Point GetXYByOffset(string text, int offset)
        {
            int line = 0;
            int column = 0;
            if (offset != 0)
            {
                // Offsets past the end are clamped to the text length, so the loop cannot index
                // beyond the string.
                if (offset > text.Length)
                    offset = text.Length;
                for (int i = 0; i < offset; i++)
                {
                    if (text[i] == '\n')
                    {
                        line++;
                        column = 0;
                    }
                    else
                        column++;
                }
            }
            return new Point(column, line);
        }

        /// <summary>
        /// Ignores messages from commands other than this executor's. When not synchronous,
        /// processing is marshalled with Target.Invoke, which waits until the error list has been
        /// updated.
        /// </summary>
        private void InfoMessageEventHandler(object sender, OracleInfoMessageEventArgs e)
        {
            if (sender == command)
            {
                if (!syncInvoke)
                    Target.Invoke(currentInfoMessageEventHandler,
                                  new object[] {sender, e});
                else
                    InfoMessageEvent(sender, e);
            }
        }

        /// <summary>
        /// Records that a message arrived, chooses its category, prints its text, adds its detailed
        /// errors and shows the first new error-list entry. The list count taken at the start tells
        /// which entries this message added.
        /// </summary>
        private void InfoMessageEvent(object sender, OracleInfoMessageEventArgs e)
        {
            int errorListCount;

            errorListCount = ServiceManager.ErrorList.Count;
            hasInfoMessage = true;            
            // Code 24439, or any message while cancellation is requested, counts as an error;
            // everything else is a warning.
            if (e.ErrorCode == 24439 || CancelRequested)
                infoMessageType = ErrorCategory.Error;
            else
                infoMessageType = ErrorCategory.Warning;

            // Messages with codes 24344 and 24439 are not printed as text; their detailed errors
            // are still added below.
            if ((e.ErrorCode != 24344) && (e.ErrorCode != 24439))
                OutputInfoMessage(e.Message);

            if (e.Errors != null)
                AddErrorsToErrorList(e.Errors);

            // Focus is moved to the error list only when not cancelling and more statements follow
            // the current one.
            bool bFocusActive = !CancelRequested && statementInfo.SqlStatementIndex < script.Statements.Count - 1;

            if (ServiceManager.ErrorList.Count - errorListCount > 0)
                ShowErrorList(ServiceManager.ErrorList[errorListCount], bFocusActive); 

        }

        /// <summary>
        /// Adds one error-list entry or output line for each OracleError. GetErrorObject decides
        /// which document the error belongs to and where the object starts. For errors in the
        /// executed script, server line and column are shifted into script coordinates.
        /// </summary>
        private void AddErrorsToErrorList(OracleErrorCollection errorCollection)
        {
            Point errPos;
            string moniker;
            bool launched;
            
            OracleObjectType objType = OracleObjectType.dnNone;

            for (int errInd = 0; errInd < errorCollection.Count; errInd++)
            {
                objType = errorCollection[errInd].Type;
                // The statement is lexed again for every error, because the object type decides
                // between package and package body, and between type and type body.
                launched = GetErrorObject(statementInfo.StatementText, objType, out errPos, out moniker);                    

                int errLine = errorCollection[errInd].Line;
                int errCol = errorCollection[errInd].PositionLine;


                // Positions are shifted only for a positive line and when GetErrorObject found a
                // start position; otherwise the server values are used as they are.
                if (errLine > 0)
                {
                    if (launched)
                    {
                        errLine += statementInfo.SqlStatement.LineNumber + errPos.Y;
                        errCol = errorCollection[errInd].PositionLine;
                        // The object's start column is added only when the result equals the
                        // object's start line plus one, and the statement and script columns only
                        // when it equals 1; these checks run after the line shift above.
                        if (errLine == errPos.Y + 1)
                            errCol += errPos.X;
                        if (errLine == 1)
                            errCol += statementInfo.SqlStatement.LinePosition;

                        if (errLine == 1)
                            errCol += statementInfo.ScriptPosition.X;
                        errLine += statementInfo.ScriptPosition.Y;
                    }
                }

                string msgStr = MiscUtils.RemoveEmptyLines(errorCollection[errInd].Text);
                string infoMessage = String.Format("{0}: {1}",
                                                   (infoMessageType == ErrorCategory.Error) ? OracleSR.PlSqlError : OracleSR.PlSqlWarning, 
                                                        msgStr);

                // An error with a moniker goes into the error list and into the output as
                // "moniker(line,col):" followed by the text. GetErrorObject starts the moniker at
                // this executor's Moniker, so the plain-text branch is used only when that is
                // empty.
                if (moniker != "" && moniker != null)
                {                    
                    IError err = AddError(infoMessageType, msgStr,
                        GetErrorMoniker(errorCollection[errInd], moniker),
                        errLine, errCol, errCol, ErrorProvider, ConnectionSupport);
                    // The prefix uses the line and column of the created error as AddError returns
                    // them.
                    infoMessage = String.Format("{0}({1},{2}):", moniker, err.Line, err.Column) + infoMessage;
                    ServiceManager.Output.OutputErrorString("General", infoMessage, err);
                }
                else                
                    ServiceManager.Output.OutputString("General", infoMessage);
            }
        }

        /// <summary>
        /// For package-body errors whose text starts with "PLS-00323", the error is pointed at the
        /// package rather than the body, built from the error's own owner and name. Every other
        /// error keeps the moniker found by GetErrorObject.
        /// </summary>
        private string GetErrorMoniker(OracleError error, string objMoniker)
        {
            if (error.Type == OracleObjectType.dnPackageBody && error.Text.StartsWith("PLS-00323"))
                return
                        String.Format("{0}:{1}.{2}({3})", "Package",
                            error.Owner, error.Name, ConnectionSupport.DataConnection.Name);
            return objMoniker;
        }

        /// <summary>
        /// Finds which document a compile error belongs to, and where its object starts in the
        /// text. For CREATE [OR REPLACE], the start is the token found by SkipBeginableBlankText
        /// for triggers, or otherwise the token after the object keyword. For ALTER of a procedure,
        /// function, trigger, package or type, it builds that object's moniker; triggers are also
        /// located in their DDL text. For anything else it returns false with Point.Empty and this
        /// executor's Moniker.
        /// </summary>
        private bool GetErrorObject(string sql, OracleObjectType type, out Point position, out string moniker)
        {
            position = Point.Empty;
            moniker = Moniker;
            // Comments are skipped and numbers come out as identifiers, so the object name is a
            // single Id token.
            Lexer lexer = new Lexer(sql, OracleLexem.symbols, OracleLexem.keywords, LexerBehavior.Comments | LexerBehavior.CaseSensitive | LexerBehavior.CommaIsValid | LexerBehavior.NumberIsId);
            Token token = lexer.GetNextToken();
            
            bool result = false;

            if (token.Id == (int)OracleLexem.dkCreate)
            {
                token = lexer.GetNextToken();
                // "OR" is matched by its text and REPLACE by its token id, so "CREATE OR REPLACE"
                // and plain "CREATE" both reach the object keyword.
                if (token.ToString().ToUpper() == "OR")
                {
                    token = lexer.GetNextToken();
                    if (token.Id == (int)OracleLexem.dkOrReplace)
                        token = lexer.GetNextToken();
                }
                // For a non-trigger CREATE, position is the token right after the object keyword
                // or after OR REPLACE.
                if (token.Id == (int) OracleLexem.dkTrigger)
                {
                    token = SkipBeginableBlankText(lexer);
                    result = true; // токен, который найдем будет указывать на главный объект  
                } else
                    result = DocumentUtils.IsDocumentFileBased(Moniker); // загружен скрипт или нет
                position = new Point(token.LinePosition, token.LineNumber);
            }
            else if (token.Id == (int) OracleLexem.dkAlter)
            {
                token = lexer.GetNextToken();
                string objectType;
                string schemaName;
                string objectName;
                switch (token.Id)
                {
                    case (int) OracleLexem.dkProcedure:
                        objectType = "Procedure";
                        break;
                    case (int) OracleLexem.dkFunction:
                        objectType = "Function";
                        break;
                    case (int) OracleLexem.dkTrigger:
                        objectType = "Trigger";
                        break;
                    case (int) OracleLexem.dkPackage:
                        // ALTER PACKAGE is reported against the package or its body according to
                        // the error's object type; types work the same way below.
                        objectType = (type == OracleObjectType.dnPackage) ? "Package" : "Package Body";
                        break;
                    case (int) OracleLexem.dkType:
                        objectType = (type == OracleObjectType.dnObjectType) ? "Object Type" : "Type Body";
                        break;
                    default:
                        return result;
                }
                token = lexer.GetNextToken();
                // A name that is not an identifier ends the search with false while the moniker
                // still has its default value.
                if (token.Type != TokenType.Id)
                    return result;

                Utils.SchemaObjectNameConverter converter = OracleNameConverter.Instance;
                schemaName = converter.Validate(token.ToString(),
                                                      Utils.ValidateOptions.AddDot |
                                                      Utils.ValidateOptions.RemoveIllegalSymbols);
                token = lexer.GetNextToken();
                if (token.ToString() == ".")
                {
                    token = lexer.GetNextToken();
                    if (token.Type != TokenType.Id)
                        return result;
                    objectName = converter.Validate(token.ToString(),
                                                     Utils.ValidateOptions.AddDot |
                                                     Utils.ValidateOptions.RemoveIllegalSymbols);
                }
                else
                {
                    // A bare name takes its schema from ConnectionSupport.Database. With no
                    // connection support or an empty database, the method returns false.
                    if (ConnectionSupport == null || ConnectionSupport.Database == string.Empty)
                        return result;
                    objectName = schemaName;
                    schemaName = converter.Validate(ConnectionSupport.Database);
                }


                moniker = String.Format("{0}:{1}.{2}({3})",
                        objectType, schemaName, objectName, ConnectionSupport.DataConnection.Name);

                // Only triggers get a start position from their DDL; the other ALTER cases return
                // false with the moniker set.
                if (objectType == "Trigger")
                {
                    IDbObject dbObject = null;
                    // DDL is preferred from an open, already saved object document with the same
                    // moniker; otherwise the trigger is created from the database by name, limited
                    // to the Trigger type.
                    foreach (IDocument doc in ServiceManager.Documents)
                    {
                        if (doc.Moniker == moniker && !doc.IsNew && doc is DbObjectDocument)
                        {
                            dbObject = ((DbObjectDocument)doc).DbObject;
                            break;
                        }
                    }
                    if (dbObject == null)
                        dbObject = ConnectionSupport.CreateObjectByType(schemaName + "." + objectName, false, false, new string[] { "Trigger" });
                    if (dbObject != null)
                    {
                        // The lexer is reused on the DDL text, so position refers to that text
                        // rather than to the script.
                        lexer.Text = dbObject.GetDdlText(null);
                        token = SkipBeginableBlankText(lexer);
                        position = new Point(token.LinePosition, token.LineNumber);
                        return true;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Advances until a token has the id dkIs and a text of "begin" or "declare",
        /// case-insensitively, or until end of input. It returns that token, or the EOF token when
        /// none matches.
        /// </summary>
        private Token SkipBeginableBlankText(Lexer lexer)
        {
            Token token;
            do
            {
                token = lexer.GetNextToken();
                if (token.Id == (int) OracleLexem.dkIs)
                {
                    string val = token.Value.ToString();
                    if (string.Compare(val, "begin", true) == 0 ||
                        string.Compare(val, "declare", true) == 0)
                    {
                        break;
                    }
                }
            } while (token.Type != TokenType.EOF);
            return token;
        }

        /// <summary>
        /// Parses "VARIABLE name type[(size)]" into an OracleParameter and stores it in variables
        /// under the statement's index. A statement with a name but no type returns null without
        /// storing anything, so ExecuteVariable can list variables. Parse errors become a warning,
        /// the run is cancelled, and the method returns null.
        /// </summary>
        private OracleParameter ProcessVariableStatement(OracleSqlStatement statement)
        {
            try
            {
                // CommaIsValid and NumberIsId make a size such as "30" arrive as an Id token,
                // which the size check below expects.
                fLexer = new Lexer(statement.Text,
                    OracleLexem.symbols, OracleLexem.keywords,
                    LexerBehavior.CommaIsValid | LexerBehavior.NumberIsId | LexerBehavior.CaseSensitive);
                // Created on first use; CollectParameters and DoneOperation clear it between runs.
                if (variables == null)
                    variables = new Hashtable();
                Token token = fLexer.GetNextToken();
                string varName = string.Empty;
                int varType = 0;
                int varSize = -1;
                try
                {
                    token = fLexer.GetNextToken();
                    while (token.Type != TokenType.EOF)
                    {
                        // The first token after the keyword is the name. The first token with an
                        // id above 5000 and up to 5011 is the type. A token between the name and
                        // the type raises a usage error. After the type, only "(" followed by an
                        // Id sets the size, and other tokens such as ")" are passed over.
                        if (varName == string.Empty)
                            varName = token.ToString();
                        else if ((varType == 0) && ((5000 < token.Id) && (token.Id <= 5011)))
                            varType = token.Id;
                        else if (varType != 0)
                        {
                            // For tokens name, a type keyword, "(", "30", ")", the size becomes 30
                            // and the closing bracket is ignored.
                            if (token.Id == (int) OracleLexem.dkOpenRoundBracket)
                            {
                                token = fLexer.GetNextToken();
                                if (token.Type == TokenType.Id)
                                    varSize = int.Parse(token.ToString());
                            }
                        }
                        else
                            throw new DbToolsException(OracleSR.VariableUsage);
                        token = fLexer.GetNextToken();
                    }
                }
                catch (FormatException)
                {
                    // int.Parse fails on a size token that is not a number, which is reported with
                    // the same usage message.
                    throw new DbToolsException(OracleSR.VariableUsage);                    
                }


                // An empty statement with only the keyword falls through to return null.
                if (varName != string.Empty)
                {
                    // A name without a type means the statement only lists variables.
                    if (varType == 0)
                        return null;
                    OracleType oracleType = OracleType.Number;
                    OracleParameter param = new OracleParameter();
                    param.Direction = ParameterDirection.InputOutput;
                    param.ParameterName = varName;
                    switch (varType)
                    {
                        case (int) OracleLexem.dkBinaryDouble:
                            oracleType = OracleType.Double;
                            break;
                        case (int) OracleLexem.dkBinaryFloat:
                            oracleType = OracleType.Float;
                            break;
                        case (int) OracleLexem.dkChar:
                            oracleType = OracleType.Char;
                            break;
                        case (int) OracleLexem.dkClob:
                            oracleType = OracleType.Clob;
                            break;
                        case (int) OracleLexem.dkNChar:
                            oracleType = OracleType.NChar;
                            break;
                        case (int) OracleLexem.dkNClob:
                            oracleType = OracleType.NClob;
                            break;
                        case (int) OracleLexem.dkNVarChar:
                            oracleType = OracleType.NVarChar;
                            break;
                        case (int) OracleLexem.dkVarChar:
                            oracleType = OracleType.VarChar;
                            break;
                        case (int) OracleLexem.dkRefCursor:
                            oracleType = OracleType.Cursor;
                            // A cursor variable is output-only; every other type is InputOutput,
                            // so values set through SetValue are sent in and results come back.
                            param.Direction = ParameterDirection.Output;
                            break;
                    }

                    param.OracleType = oracleType;
                    if (varSize >= 0)
                        param.Size = varSize;

                    // Hashtable.Add throws on a duplicate key, so running the same statement twice
                    // without clearing variables fails; that is why CollectParameters resets it
                    // first.
                    variables.Add(script.Statements.IndexOf(statement), param);
                    return param;
                }
            }
            catch (DbToolsException ex)
            {
                // The warning points at the statement's one-based line and column.
                IError err = AddError(ErrorCategory.Warning, ex.Message, Moniker, statement.LineNumber + 1,
                                      statement.LinePosition + 1, statement.LinePosition + 1, ErrorProvider, ConnectionSupport);
                if (syncInvoke)
                    ShowErrorList(err, false);
                else
                    Target.Invoke(new ShowErrorListDelegate(ShowErrorList), new object[] { err, false });
                // Parsing errors stop the whole run, not just this statement.
                Cancel();
            }
            return null;
        }

        /// <summary>
        /// Runs a VARIABLE statement. A declaring statement already has its parameter from
        /// CollectParameters and does nothing here. A bare "VARIABLE" lists the variables declared
        /// before it, and "VARIABLE name" lists that one, as a read-only table or as text lines.
        /// Nothing is shown when no variables exist.
        /// </summary>
        private IDataReader ExecuteVariable(OracleSqlStatement oracleSqlStatement)
        {
            if (variables != null)
            {
                int statementIndex = script.Statements.IndexOf(oracleSqlStatement);
                // Declaring statements are the only ones stored under their own index.
                if (variables.Contains(statementIndex))
                    return null;
                string varName = string.Empty;
                Token token = null;
                // The last token is taken as the name to list; with no token, all earlier
                // variables are listed.
                while ((token = fLexer.GetNextToken()).Type != TokenType.EOF)
                    varName = token.Value.ToString();
                // Grid mode shows a read-only two-column table of name and Oracle type through
                // OnShowData.
                if (!textMode)
                {
                    OracleDataTable table =
                        (OracleDataTable)ConnectionSupport.CreateDataTable();
                    table.TableName = OracleSR.Variables;
                    table.SelectCommand = (OracleCommand) ConnectionSupport.CreateCommand("");
                    table.SelectCommand.Connection = (OracleConnection) command.Connection;
                    table.ExtendedProperties["ReadOnly"] = true;
                    table.Columns.Add(OracleSR.VariableName);
                    table.Columns.Add(OracleSR.VariableType);
                    foreach (int index in variables.Keys)
                    {
                        if (index >= statementIndex)
                            break;
                        OracleParameter param = (OracleParameter) variables[index];
                        if (varName == string.Empty || string.Compare(varName, param.ParameterName, true) == 0)
                        {
                            DataRow row = table.NewRow();
                            row[0] = param.ParameterName;
                            row[1] = param.OracleType.ToString();
                            table.Rows.Add(row);
                            if (varName != string.Empty)
                                break;
                        }
                    }
                    DataSet set = ConnectionSupport.CreateDataSet();
                    set.Tables.Add(table);
                    OnShowData(set);
                }
                else
                {
                    // Text mode prints one formatted line per variable to the "Text Result" pane,
                    // stopping after the named one.
                    foreach (int index in variables.Keys)
                    {
                        if (index >= statementIndex)
                            break;
                        OracleParameter param = (OracleParameter) variables[index];
                        if (varName == string.Empty || string.Compare(varName, param.ParameterName, true) == 0)
                        {
                            OutputMessage("Text Result",
                                string.Format(OracleSR.VariableTextOutput, param.ParameterName, param.OracleType),
                                true, true);
                            if (varName != string.Empty)
                                break;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Wraps everything from the first argument to the end of the statement in
        /// "BEGIN\n...;\nEND;" and runs it. This adds one line in front, which ParseErrors removes
        /// for EXECUTE statements. The raw statement text is used here; substitutions are applied
        /// later by ExecuteReader.
        /// </summary>
        private IDataReader ExecuteExecute(OracleSqlStatement statement)
        {
            // EXECUTE with no argument raises a usage error.
            Token token = fLexer.GetNextToken();
            if (token.Type == TokenType.EOF)
                throw new DbToolsException(OracleSR.ExecuteUsage);
            ((OracleCommand)command).CommandText =
                string.Format("BEGIN\n{0};\nEND;", statement.Text.Substring(token.StartPosition));

            TuneParameters(executeParameters);
            // This goes through the override above, so declared variables are bound and copied
            // back for this block.
            IDataReader dr = ExecuteReader(command, false);            
            return dr;
        }

        /// <summary>
        /// Writes the rest of the statement, after substitution, to the "General" pane; with no
        /// argument the line is empty.
        /// </summary>
        private IDataReader ExecutePrompt(OracleSqlStatement statement)
        {
            OutputMessage("General", GetRestStatement(statement), true, true);
            return null;
        }

        /// <summary>
        /// Returns the substituted statement text from the next token up to the end of the last
        /// token before the first stop token or EOF. The stop token is only peeked, so the caller's
        /// next GetNextToken reads it. For "ACCEPT x PROMPT Enter value HIDE" with a HIDE stop
        /// token, it returns "Enter value". If the first token is already a stop token or EOF, the
        /// result is empty.
        /// </summary>
        private string GetRestStatement(OracleSqlStatement statement, params int[] stopTokens)
        {
            Token token = fLexer.PeekNextToken();
            // A PROMPT keyword directly after PROMPT is rejected as a bad command.
            if (token.Id == (int) OracleLexem.dkPrompt)
                throw new DbToolsException(string.Format(OracleSR.BadCommand, "PROMPT PRO"));
            int start = token.StartPosition;
            int end = token.StartPosition;
            bool stop = token.Type == TokenType.EOF;
            while (!stop)
            {
                for (int i = 0; i < stopTokens.Length; i++)
                {
                    if (token.Id == stopTokens[i])
                    {
                        stop = true;
                        break;
                    }
                }
                stop |= token.Type == TokenType.EOF;
                if (!stop)
                {
                    // The end is taken from the last consumed token, so trailing whitespace before
                    // the stop token is not included.
                    end = token.EndPosition;
                    fLexer.GetNextToken();                
                    token = fLexer.PeekNextToken();
                }
            }
            // The text is substituted the same way as in ProcessExtendedStatement, so the lexer's
            // positions line up with it.
            return CautionaryVariables(statement.Text).Substring(start, end - start);
        }

        private IDataReader ExecuteSet(OracleSqlStatement statement)
        {
            return null;
        }

        /// <summary>
        /// Runs another script file through a nested executor. The file name is all tokens joined
        /// up to the first space. Later space-separated words become positional arguments "&amp;1",
        /// "&amp;2" and so on, which are replaced in the file text. The lexer keeps space tokens
        /// for START, which this splitting depends on. Without a file name nothing runs.
        /// </summary>
        private IDataReader ExecuteStart(OracleSqlStatement oracleSqlStatement)
        {
            string moniker = string.Empty;
            bool hasArgs = false;
            // DefineComparer orders the argument keys by length and then by text, and the
            // replacement loop below visits them in that order.
            SortedList vars = new SortedList(new DefineComparer());
            string args = string.Empty;
            // For "@dir\run.sql a b" the name tokens are joined into "dir\run.sql", then "a"
            // becomes &1 and "b" becomes &2.
            Token token = fLexer.GetNextToken();
            while (token.Type != TokenType.EOF)            
            {
                // Until the first space after the name, every token is part of the name, so names
                // split by the lexer at dots or backslashes are joined again.
                if (!hasArgs)
                {
                    if (moniker == string.Empty)
                    {
                        if (token.Type != TokenType.Space)
                            moniker = token.Value.ToString();
                    }
                    else if (token.Type != TokenType.Space)
                        moniker += token.Value.ToString();
                    else
                        hasArgs = true;
                }
                else if (args == string.Empty)
                {
                    if (token.Type != TokenType.Space)
                        args = token.Value.ToString();
                }
                else if (token.Type != TokenType.Space)
                    args += token.Value.ToString();
                else
                {
                    // A space closes the current argument; extra spaces are skipped because an
                    // empty argument is not stored.
                    vars.Add("&" + (vars.Count + 1), args);
                    args = string.Empty;
                }
                token = fLexer.GetNextToken();
            }
            // The last argument has no trailing space and is added after the loop.
            if (args != string.Empty)
                vars.Add("&" + (vars.Count + 1), args);
            if (moniker != string.Empty)
            {
                moniker = moniker.Replace("\\", "\\");
                // Double quotes are removed so quoted paths can be opened.
                moniker = moniker.Replace("\"", "");
                // A name without an extension gets ".sql".
                if (FileUtils.GetExtension(moniker) == string.Empty)
                    moniker += ".sql";
                // The relative form resolves a name without a directory against the directory of
                // the current document's moniker.
                if (oracleSqlStatement.SqlPlusType == SqlPlusStatementType.dkStartRelative)
                {
                    try
                    {
                        // Path.GetDirectoryName throws ArgumentException for invalid path
                        // characters; the name is then kept as it was.
                        if (Path.GetDirectoryName(moniker) == string.Empty)
                            moniker = string.Format("{0}\\{1}",Path.GetDirectoryName(Moniker), moniker) ;
                    }
                    catch (ArgumentException)
                    {
                    }
                }                
                // The nested executor copies output, paging and mode settings from this one.
                fNestedExecutor = new OracleSqlExecutor();
                fNestedExecutor.ConnectionSupport = ConnectionSupport;
                fNestedExecutor.Moniker = moniker;
                fNestedExecutor.TextMode = textMode;
                fNestedExecutor.IsFragmentaryExecute = false;                
                fNestedExecutor.PageLength = PageLength;
                fNestedExecutor.PageOffset = PageOffset;
                fNestedExecutor.PutSqlToOutput = PutSqlToOutput;
                fNestedExecutor.SqlType = SqlType;
                // The nested script runs on this executor's current connection.
                fNestedExecutor.ExternalConnection = command.Connection;
                // If the file is open and modified in the editor, it is saved first so the nested
                // run reads the edited text. A failed save aborts the START.
                IDocument doc = ServiceManager.Documents.FindDocument(moniker);
                if (doc != null && doc.Modified)
                    if (!ServiceManager.Documents.SaveDocument(doc, false, string.Empty))
                        throw new OperationAbortedException();
                {
                    StringBuilder sb = null;
                    // The file is read with Encoding.Default.
                    StreamReader reader =
                        new StreamReader(moniker, Encoding.Default);
                    if (reader != null)
                    {
                        // Without arguments the text is passed unchanged; with arguments it is
                        // loaded into a StringBuilder for replacement.
                        if (vars.Count > 0)
                            sb = new StringBuilder(reader.ReadToEnd());
                        else
                            fNestedExecutor.Sql = reader.ReadToEnd();
                        reader.Close();
                    }
                    if (vars.Count > 0)
                    {
                        // Every occurrence of each "&n" key is replaced by its argument text, in
                        // the comparer's key order.
                        for (int i = 0; i < vars.Count; i++)
                        {
                            sb.Replace((string)vars.GetKey(i), (string)vars.GetByIndex(i));
                        }
                        fNestedExecutor.Sql = sb.ToString();
                    }
                }
                // The nested executor gets the parent's statement count in TotalStatementCount.
                fNestedExecutor.TotalStatementCount = script.Statements.Count;
                fNestedExecutor.nested = true;
                nestedStatementExecuteHandler = new StatementExecuteEventHandler(FNestedExecutorStatementExecutingEvent);
                nestedAsyncOperationCancelledHandler = new AsyncOperationEventHandler(FNestedExecutor_Cancelled);
                nestedShowDataEventHandler = new ShowDataEventHandler(ShowNestedExecutorData);
                nestedAsyncOperationDoneHandler = new AsyncOperationEventHandler(FNestedExecutor_Done);
                fNestedExecutor.StatementExecuting += nestedStatementExecuteHandler;
                fNestedExecutor.Cancelled += nestedAsyncOperationCancelledHandler;
                fNestedExecutor.ShowData += nestedShowDataEventHandler;
                fNestedExecutor.Done += nestedAsyncOperationDoneHandler;
                try
                {
                    // OperationAbortedException cancels the parent run; any other exception is
                    // only traced, and the parent continues with its next statement.
                    fNestedExecutor.Start(true);
                }
                catch (OperationAbortedException)
                {
                    Cancel();
                }
                catch (Exception e)
                {
                    Tracer.WriteException(e);                    
                }                
            }
            return null;
        }

        /// <summary>
        /// Removes one substitution name. Only the first token is used, and an unknown name or an
        /// empty DEFINE list is ignored. DefineComparer makes the key lookup case-insensitive.
        /// </summary>
        private IDataReader ExecuteUndefine(OracleSqlStatement oracleSqlStatement)
        {
            string cacheStr = string.Empty;
            Token tok = fLexer.GetNextToken();
            while (tok.Type != TokenType.EOF)
            {
                if (cacheStr == string.Empty)
                    cacheStr = tok.Value.ToString();       
                tok = fLexer.GetNextToken();
            }
            if (cacheStr != string.Empty && fDefineNames != null)
            {
                int pos = fDefineNames.IndexOfKey(cacheStr);
                if (pos >= 0)
                    fDefineNames.RemoveAt(pos);
            }            
            return null;
        }

        /// <summary>
        /// Statement progress of the nested script is reported as this executor's own.
        /// </summary>
        private void FNestedExecutorStatementExecutingEvent(object sender, object statement)
        {
            OnStatementExecuting(sender, (SqlStatement)statement);
        }

        /// <summary>
        /// Cancelling the nested script cancels the parent as well.
        /// </summary>
        private void FNestedExecutor_Cancelled(object sender, AsyncOperationEventArgs e)
        {
            Cancel();
        }

        /// <summary>
        /// Moves every table of the nested result into this executor's dataSet, walking from the
        /// last index so RemoveAt does not shift tables not yet visited. After the move, OnShowData
        /// is called with the nested data set.
        /// </summary>
        private void ShowNestedExecutorData(DataSet nestedDataSet)
        {
            for (int i = nestedDataSet.Tables.Count - 1; i >= 0; i--)
            {
                DataTable table = nestedDataSet.Tables[i];
                nestedDataSet.Tables.RemoveAt(i);
                string newTableName = "";
                // A moved table is named "Table" plus the current count plus one; for example,
                // with two tables already present it becomes "Table3". If dataSet is empty, the
                // name is set to an empty string.
                if (dataSet.Tables.Count > 0)
                    newTableName = string.Format("Table{0}", dataSet.Tables.Count + 1);
                table.TableName = newTableName;
                dataSet.Tables.Add(table);
            }
            OnShowData(nestedDataSet);
        }

        /// <summary>
        /// Detaches the event handlers from the finished nested executor and drops the delegate
        /// references, so a later START starts from null fields.
        /// </summary>
        private void FNestedExecutor_Done(object sender, AsyncOperationEventArgs e)
        {
            fNestedExecutor.StatementExecuting -= nestedStatementExecuteHandler;
            fNestedExecutor.Cancelled -= nestedAsyncOperationCancelledHandler;
            fNestedExecutor.Done -= nestedAsyncOperationDoneHandler;
            nestedShowDataEventHandler -= nestedShowDataEventHandler;

            nestedStatementExecuteHandler = null;
            nestedAsyncOperationCancelledHandler = null;
            nestedAsyncOperationDoneHandler = null;
            nestedShowDataEventHandler = null;            
            // If the nested script opened a connection, for example through CONNECT, and this
            // executor has none, that connection becomes this executor's external connection.
            if (command.Connection == null && fNestedExecutor.command.Connection != null)
                ExternalConnection = fNestedExecutor.command.Connection;
        }

        /// <summary>
        /// Describes a table, view, procedure, function, package or type. The rest of the raw
        /// statement text from the first argument is bound to :obj_name, and the anonymous block
        /// below opens :cursor with the description, which is then read as a result set.
        /// </summary>
        private IDataReader ExecuteDescribe(OracleSqlStatement oracleSqlStatement)
        {
            Token token = fLexer.GetNextToken();
            
            int start1 = 0;
            // start1 stays 0 when there is no argument or the next token is DESCRIBE again; both
            // cases raise BadDescribe.
            if (token.Type != TokenType.EOF && token.Id != (int)OracleLexem.dkDescribe)
                start1 = token.StartPosition;

            string objName = string.Empty;
            if (start1 != 0)
                objName =
                       oracleSqlStatement.Text.Substring(token.StartPosition);
            else
                throw new DbToolsException(
                        OracleSR.BadDescribe);

            // The executor's own command is reused, so its text and parameters are replaced for
            // this statement.
            OracleCommand describeCommand = (OracleCommand)command;
            // The block splits the name with dbms_utility.name_tokenize. One part is taken in the
            // current user's schema. For two parts, the first is a schema if it owns any object,
            // and otherwise a package with the second part as the procedure. Three parts mean
            // schema, package and procedure. A synonym is followed one level. Any failure becomes
            // error -20001 with "Object does not exist.".
            describeCommand.CommandText = @"
declare
  a varchar2(255);
  b varchar2(255);
  c varchar2(255);
  dblink varchar2(255);
  nextpos number;
  schema_name varchar2(30);
  obj_name varchar2(30);
  sub_name varchar2(30);
  is_schema number;

  obj_row sys.all_objects%rowtype;
  syn_row sys.all_synonyms%rowtype;

  procedure describe_table is
  begin
   open :cursor for
     select
       Column_Name ""Column Name"",
       decode(Nullable, 'N', 'NOT NULL', '') ""Null?"",
       Data_Type || decode(Data_Type, 'VARCHAR2', '(' || Data_Length || ')', 'CHAR', '(' || Data_Length || ')',
           decode(Data_Precision || decode(Data_Scale, null, null, 0, null,  ',' || Data_Scale), NULL, '',
             '(' || Data_Precision || decode(Data_Scale, null, null, 0, null,  ',' || Data_Scale) || ')')) ""Type""
     from
       All_Tab_Columns
     where
       Table_Name = obj_name and
       Owner = schema_name
     order by
       Column_Id;
  end;

  procedure describe_proc(is_sub boolean) is
  begin
    if (is_sub = false) then
      open :cursor for
        select
          decode(position, 0, 'Result', argument_name) ""Argument Name"",
          data_type ""Type"",
          in_out ""In/Out""
          -- default_value ""Default?""
        from
          sys.all_arguments
        where
          owner = schema_name AND object_name = obj_name AND package_name is null
          AND (overload IS NULL OR overload = 1) AND data_level = 0;
    else
      
      open :cursor for
        select
          decode(position, 0, 'Result', argument_name) ""Argument Name"",
          data_type ""Type"",
          in_out ""In/Out""
          -- default_value ""Default?""
        from
          sys.all_arguments
        where
          owner = schema_name AND object_name = sub_name AND package_name = obj_name
          AND (overload IS NULL OR overload = 1) AND data_level = 0;
    end if;
  end;
  
  procedure describe_pack is
  begin
    open :cursor for
      select
        object_name ""Procedure Name"",
        decode(position, 0, 'Result', argument_name) ""Argument Name"",
        data_type ""Type"",
        in_out ""In/Out""
        -- default_value ""Default?""
      from
        sys.all_arguments
      where
        owner = schema_name AND package_name = obj_name AND data_level = 0;
  end;
  
  procedure describe_type is
  begin
    open :cursor for
      select 
        m.method_name, 
        m.method_type 
      from 
        all_type_methods m
      where 
        type_name = obj_name and owner = schema_name and inherited = 'NO' 
      union all 
      select 
        a.attr_name, 
        a.attr_type_name 
      from 
        all_type_attrs a 
      where 
        type_name = obj_name and owner = schema_name order by 1;
   end;

  procedure describe_object(obj_type varchar2) is
    begin
      if obj_type = 'TABLE' or obj_type = 'VIEW' then
        describe_table;
      elsif obj_type = 'PROCEDURE' or obj_type = 'FUNCTION' then
        describe_proc(false);
      elsif obj_type = 'PACKAGE' then
        describe_pack;
      elsif obj_type = 'TYPE' then
        describe_type;
      end if;
    end;
    
begin
  -- tokenize given object name
  dbms_utility.name_tokenize(:obj_name, a, b, c, dblink, nextpos);
  
  -- only object without schema passed
  if b is null and c is null then
    schema_name := user;
    obj_name := a;
  elsif c is null then
    -- check whether a token is schema name
    select count(owner) into is_schema from sys.all_objects where owner = a group by owner;
    if is_schema > 0 then
      schema_name := a;
      obj_name := b;
    else
      -- a token is package name b is stored proc name
      schema_name := user;
      obj_name := a;
      sub_name := b;
    end if;
  else
    -- object passed in form schema.package.proc
    schema_name := a;
    obj_name := b;
    sub_name := c;
  end if;
  
  select * into obj_row from sys.all_objects
      where owner = schema_name and object_name = obj_name and not object_type = 'MATERIALIZED VIEW' and not object_type = 'PACKAGE BODY';
  if sub_name is null then
    -- describe top level object
    if obj_row.object_type = 'SYNONYM' then
      -- get object refernced by synonym
      select * into syn_row from sys.all_synonyms where owner = schema_name and synonym_name = obj_name;
      schema_name := syn_row.table_owner;
      obj_name := syn_row.table_name;
      -- get referenced object type
      select * into obj_row from sys.all_objects
        where owner = schema_name and object_name = obj_name and not object_type = 'PACKAGE BODY';
      describe_object(obj_row.object_type);
    else
      describe_object(obj_row.object_type);
    end if;
  else
    -- describe package procedure
    describe_proc(true);
  end if;
exception
  when others then
    raise_application_error(-20001, 'Object does not exist.');
end;";
            // Old parameters are cleared and rebuilt for this block's text before :obj_name and
            // :cursor are set.
            describeCommand.Parameters.Clear();
            OracleCommandBuilder.DeriveParameters(describeCommand);
            ((OracleParameter) describeCommand.Parameters["obj_name"]).Value = objName;
            // :cursor must be an output cursor for the result set to come back through the reader.
            describeCommand.Parameters["cursor"].OracleType = OracleType.Cursor;
            ((OracleParameter) describeCommand.Parameters["cursor"]).Direction = ParameterDirection.Output;

            // This goes through the override above, so the EXECUTE and PL/SQL binding of variables
            // is applied only if this statement is of that kind.
            return ExecuteReader(describeCommand, true);
        }

        /// <summary>
        /// Prompts for a value and stores it as a substitution name. It reads the name, then an
        /// optional type, then options: a format after a dkFor token, a default after DEFAULT or
        /// DEF, PROMPT text, NOPROMPT or HIDE. Format and default are checked with queries on a
        /// clone of the command. The user is asked until a valid non-empty value is entered or the
        /// dialog is cancelled, in which case the default is used.
        /// </summary>
        private IDataReader ExecuteAccept(OracleSqlStatement oracleSqlStatement)
        {
            OracleDbType reqType = OracleDbType.Char;
            string input = string.Empty;
            string format = string.Empty;
            string originalValue = string.Empty;
            string devPrompt = string.Empty;
            bool hidden = false;

            bool typeExpected = false;
            bool formatExpected = false;
            bool defaultExpected = false;
            // Clone of command, created on the first query, so the checks do not alter the
            // executor's own command text or parameters.
            OracleCommand nestedCommand = null;
            
            // Options are handled in the order they appear, so a format is checked against the
            // type known at that point.
            Token token = fLexer.GetNextToken();
            while (token.Type != TokenType.EOF)
            {
                if (input == string.Empty)
                {
                    input = token.Value.ToString();
                    typeExpected = true;
                }
                else if (typeExpected)
                {
                    typeExpected = false;
                    // Only the token right after the name is tried as a type. CHAR keeps Char,
                    // number ids give Number, and date gives Date.
                    switch (token.Id)
                    {
                        case (int) OracleLexem.dkChar:
                            break;
                        case (int) OracleLexem.dkRefCursor:
                            // continue skips reading the next token, so a REF CURSOR id or any
                            // non-type token is processed again as an option, with typeExpected
                            // already false.
                            continue;
                        case (int) OracleLexem.dkNumber:
                        case (int) OracleLexem.dkNum:
                            reqType = OracleDbType.Number;
                            break;
                        case (int) OracleLexem.dkBinaryDouble:
                            reqType = OracleDbType.Double;
                            break;
                        case (int) OracleLexem.dkBinaryFloat:
                            reqType = OracleDbType.Float;
                            break;
                        case (int) OracleLexem.dkDate:
                            reqType = OracleDbType.Date;
                            break;
                        default:
                            continue;
                    }
                }
                else if (token.Id == (int) OracleLexem.dkFor)
                    formatExpected = true;
                else if (formatExpected)
                {
                    // Quotes around the format are stripped.
                    string tokenFormat = token.Value.ToString().Trim('\'');
                    if (nestedCommand == null)
                        nestedCommand = ((OracleCommand) ((ICloneable) command).Clone());
                    // An invalid format raises BadFormat with the format and the type name.
                    if (!IsValidFormat(nestedCommand, reqType, tokenFormat))
                        throw new DbToolsException(string.Format(OracleSR.BadFormat,
                                                                  tokenFormat, reqType.ToString().ToUpper()));
                    format = tokenFormat;
                    formatExpected = false;
                }
                else if (token.Id == (int) OracleLexem.dkDefault ||
                         token.Id == (int) OracleLexem.dkDef)
                    defaultExpected = true;
                else if (defaultExpected)
                {
                    // The default is checked against the type and any format already seen;
                    // IsValidValue may rewrite it into the TO_CHAR form returned by the server.
                    string strToken = token.Value.ToString();
                    if (nestedCommand == null)
                        nestedCommand = ((OracleCommand) ((ICloneable) command).Clone());
                    if (!IsValidValue(nestedCommand, ref strToken, reqType, format))
                        throw new DbToolsException(string.Format(OracleSR.BadValue,
                                                                  strToken, format));
                    originalValue = strToken;
                    defaultExpected = false;
                }
                else if (token.Id == (int) OracleLexem.dkNoPrompt)
                {
                    devPrompt = string.Empty;
                }
                else if (token.Id == (int) OracleLexem.dkPrompt)
                {
                    // PROMPT takes the following text up to HIDE or NOPROMPT, which then remain to
                    // be read as options.
                    devPrompt = GetRestStatement(oracleSqlStatement,(int) OracleLexem.dkHide,(int) OracleLexem.dkNoPrompt);
                }
                else if (token.Id == (int) OracleLexem.dkHide)
                    hidden = true;
                else
                    throw new DbToolsException(string.Format(OracleSR.BadAccept,
                                                              token.Value));
                token = fLexer.GetNextToken();
            }
            // An ACCEPT with no arguments is an error.
            if (input == string.Empty)
                throw new DbToolsException(OracleSR.AcceptNeedsVarName);
            if (nestedCommand == null)
                nestedCommand = (OracleCommand) ((ICloneable) command).Clone();
            // Without explicit prompt text, a prompt is built from the name and the type, followed
            // by the format when one was given.
            if (devPrompt == string.Empty)
            {
                devPrompt = string.Format(OracleSR.AcceptDefPrompt, input,
                                           reqType.ToString().ToUpper());
                if (format != string.Empty)
                    devPrompt += " " +
                                 string.Format(OracleSR.Format, format);
            }
            string outValue = string.Empty;
            // An entry that fails validation, or that is empty, leaves outValue empty and asks
            // again.
            while (outValue == string.Empty)
            {
                try
                {
                    string val = string.Empty;
                    // The dialog runs on Target's thread when execution is asynchronous, and
                    // Invoke waits for the answer.
                    if (syncInvoke)
                        val = GetAcceptedValue(originalValue, devPrompt, hidden);
                    else
                        val =
                            Target.Invoke(new GetValueInvoker(GetAcceptedValue),
                                           new object[] { originalValue, devPrompt, hidden }).
                                ToString();
                    // IsValidValue may replace val with its server-formatted form, which is what
                    // gets stored.
                    if (IsValidValue(nestedCommand, ref val, reqType, format))
                        outValue = val;
                }
                catch (OperationAbortedException)
                {
                    // A cancelled dialog adds an AcceptSkipped error at the statement position and
                    // leaves the loop.
                    SqlExecutor.AddError(ErrorCategory.Error, OracleSR.AcceptSkipped,
                                          Moniker,
                                          oracleSqlStatement.LineNumber + 1,
                                          oracleSqlStatement.LinePosition +
                                          1,
                                          oracleSqlStatement.LinePosition +
                                          1, ErrorProvider,
                                          ConnectionSupport);
                    break;
                }
            }
            // After a cancel the default value is used; if there is no default either, the name is
            // not defined.
            if (outValue == string.Empty)
                outValue = originalValue;
            if (outValue != string.Empty)
            {
                if (fDefineNames == null)
                    fDefineNames =
                        new SortedList(new DefineComparer());
                // Setting by key replaces an existing value whose name differs only in case,
                // because of DefineComparer.
                fDefineNames[input] = outValue;
            }            
            return null;
        }

        /// <summary>
        /// Checks a format by running SELECT TO_CHAR(:val, :fmt) from dual on a sample value of the
        /// requested type: 123 for numbers, today's date for Date, and "abc" otherwise. Any
        /// exception from the query makes the format invalid. For Char, the format must also be "A"
        /// followed by digits, such as "A10".
        /// </summary>
        private bool IsValidFormat(OracleCommand nestedCommand, OracleDbType reqType,
                                   string tokenFormat)
        {
            bool isValid = true;
            if (reqType == OracleDbType.Char)
            {
                // "A" alone, a first letter other than A, or any non-digit after A makes a Char
                // format invalid, but the query still runs.
                if (char.ToUpper(tokenFormat[0]) == 'A' && tokenFormat.Length > 1)
                {
                    for (int i = 1; i < tokenFormat.Length; i++)
                    {
                        if (!Char.IsDigit(tokenFormat[i]))
                            isValid = false;
                    }
                }
                else
                    isValid = false;
            }
            // The value and format are sent as bind parameters created from the command text.
            nestedCommand.CommandText = "SELECT TO_CHAR(:val, :fmt) FROM \"PUBLIC\".dual";
            nestedCommand.CreateParameters();
            nestedCommand.Parameters["val"].OracleType = reqType;
            switch (reqType)
            {
                case OracleType.Double:
                case OracleType.Float:
                case OracleType.Number:
                    ((OracleParameter) nestedCommand.Parameters["val"]).Value = 123;
                    break;
                case OracleType.Date:
                    ((OracleParameter) nestedCommand.Parameters["val"]).Value = DateTime.Today;
                    break;
                default:
                    ((OracleParameter) nestedCommand.Parameters["val"]).Value = "abc";
                    break;
            }
            ((OracleParameter) nestedCommand.Parameters["fmt"]).Value = tokenFormat;
            try
            {
                nestedCommand.ExecuteNonQuery();
            }
            catch
            {
                isValid = false;
            }
            return isValid;
        }

        /// <summary>
        /// Checks a value and may rewrite it. For Char, a format "An" limits the length to n: with
        /// "A5", "hello" passes and "hello!" fails, and without a format any text passes. For other
        /// types the value goes through TO_CHAR on the server, and tokenStr is replaced by the
        /// result.
        /// </summary>
        private bool IsValidValue(OracleCommand nestedCommand, ref string tokenStr, OracleDbType reqType,
                                  string tokenFormat)
        {
            bool isValid = true;
            if (reqType == OracleDbType.Char)
            {
                // A Char format reaching here was accepted by IsValidFormat as "A" plus digits, so
                // Substring(1) parses as a number.
                if (tokenFormat != string.Empty)
                {
                    int maxLength =
                        Int32.Parse(tokenFormat.Substring(1));
                    isValid = maxLength >= tokenStr.Length;
                }
            }
            else
            {
                // Earlier bind parameters on the clone are removed because this query uses
                // literals only.
                nestedCommand.Parameters.Clear();
                string quotedFormat = tokenFormat.Replace("'", "''");
                // A date becomes a TO_DATE literal with the value's quotes doubled, using the
                // format when one is given.
                if (reqType == OracleDbType.Date)
                    tokenStr = string.Format("TO_DATE('{0}', '{1}')", tokenStr.Replace("'", "''"), quotedFormat);
                else
                {
                    // Other types must parse as an invariant-culture double first, so "1.5" passes
                    // while "1,5" is rejected without any query; only parsed number text is placed
                    // into the SQL.
                    double number;
                    if (!double.TryParse(tokenStr, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                        return false;
                }
                // With a format, the value is formatted by it; without one, TO_CHAR uses the
                // session's default conversion.
                if (tokenFormat != string.Empty)
                    nestedCommand.CommandText = string.Format("SELECT TO_CHAR({0}, '{1}') FROM \"PUBLIC\".dual", tokenStr, quotedFormat);
                else
                    nestedCommand.CommandText = string.Format("SELECT TO_CHAR({0}) FROM \"PUBLIC\".dual", tokenStr);
                IDataReader reader = null;
                try
                {
                    reader = nestedCommand.ExecuteReader();
                    if (!reader.Read())                    
                        isValid = false;                    
                    tokenStr = reader.GetString(0);
                    // For numeric types a result of exactly six '#' characters counts as invalid.
                    if (reqType != OracleType.Date && reqType != OracleType.Char)
                        isValid = tokenStr != "######";
                }
                catch 
                {
                    isValid = false;
                }
                finally
                {
                    if (reader != null && !reader.IsClosed)
                        reader.Close();
                }
            }
            return isValid;
        }

        /// <summary>
        /// Shows the reusable dialog with the default value filled in and returns the entered text.
        /// </summary>
        private string GetAcceptedValue(string devVal, string prompt, bool hide)
        {
            if (fAcceptInputForm == null)
                fAcceptInputForm = new AcceptForm();
            string output = devVal;
            // Cancel is turned into OperationAbortedException, which ExecuteAccept catches.
            if (fAcceptInputForm.GetValue(prompt, hide, ref output) == DialogResult.Cancel)
                throw new OperationAbortedException();
            return output;
        }

        /// <summary>
        /// Clears the "General" output pane; nothing is sent to the database.
        /// </summary>
        private IDataReader ExecuteClear(OracleSqlStatement statement)
        {
            ServiceManager.Output.Clear("General");
            return null;
        }

        /// <summary>
        /// Makes connection current and opens it. If it uses a different connection support, the
        /// open SQL document is switched to that support, or the executor itself is switched when
        /// no document has this moniker. A dialog abort cancels the run.
        /// </summary>
        private void Connect(IDataConnection connection, bool askPassword)
        {
            try
            {
                // AssignConnectionSupport on the document is used when the document exists, so the
                // document and the executor end up on the same support.
                if (connection.ConnectionSupport != ConnectionSupport)
                {
                    SqlDocument doc = ServiceManager.Documents.FindDocument(Moniker) as SqlDocument;
                    if (doc != null)
                        doc.AssignConnectionSupport(connection.ConnectionSupport, true);
                    else
                        ConnectionSupport = connection.ConnectionSupport;
                }
                // When a password was given in the statement, SavePassword is forced on for the
                // Open call and restored afterwards.
                if (!askPassword)
                {
                    bool savePassword = connection.SavePassword;
                    connection.SavePassword = true;
                    connection.Open();
                    connection.SavePassword = savePassword;
                }
                else
                    connection.Open();

            }
            catch (OperationAbortedException)
            {
                Cancel();
            }
        }

        private IDataReader ExecuteConnect(OracleSqlStatement connectStatement)
        {
            Token token = fLexer.GetNextToken();
            string username = string.Empty;
            string password = string.Empty;
            string serverName = string.Empty;
            // 1521 is used when no port is given, and only takes effect when a service name is
            // present.
            int portNumber = 1521;
            string serviceName = string.Empty;
            OracleConnectMode mode = OracleConnectMode.Normal;
            int nestedCounter = 0;
            bool passwordExpected = false;
            bool inServer = false;
            bool inBrackets = false;
            bool modeExpected = false;
            // Tokens that are not consumed as server parts are read again through continue, so
            // each branch sees the current token.
            while (token.Type != TokenType.EOF)
            {
                // Spaces are skipped everywhere except inside the server part, where a bracketed
                // descriptor may contain spaces.
                if (token.Type == TokenType.Space && !inServer)
                {
                    token = fLexer.GetNextToken();
                    continue;
                }
                // A dkIdent token before any user name is rejected as operating-system
                // authorisation; after the user name it announces the password, and a second
                // password is a BadConnect error.
                if (token.Id == (int) OracleLexem.dkIdent && !inServer)
                {
                    if (username != string.Empty)
                    {
                        if (password == string.Empty)
                        {
                            passwordExpected = true;
                        }
                        else
                            throw new DbToolsException(OracleSR.BadConnect);
                    }
                    else
                        throw new DbToolsException(OracleSR.OsAuthorizationNotSupported);
                }
                else if (username == string.Empty)
                    username = token.Value.ToString();
                else if (passwordExpected)
                {
                    password = token.Value.ToString();
                    passwordExpected = false;
                }
                else if (token.Id == (int) OracleLexem.dkAt && serverName == string.Empty)
                    inServer = true;
                else if (inServer)
                {
                    // The first token after "@" starts the server name. Inside brackets every
                    // token, spaces included, is appended, and the closing bracket that brings the
                    // depth back to 0 ends the server part.
                    if (serverName == string.Empty || inBrackets)
                    {
                        if (token.Id == (int) OracleLexem.dkOpenRoundBracket)
                        {
                            nestedCounter++;
                            inBrackets = true;
                        }
                        else if (token.Id == (int) OracleLexem.dkCloseRoundBracket)
                        {
                                // For example, "(A(B))" opens two levels and ends at the second
                                // ")".
                                if (--nestedCounter <= 0)
                                    inServer = false;
                        }
                        serverName += token.Value.ToString();
                    }
                    else if (token.Id == (int) OracleLexem.dkColon)
                    {
                        // A colon must be followed by a numeric port; anything else raises
                        // BadConnect.
                        try
                        {
                            portNumber =
                                int.Parse(fLexer.GetNextToken().Value.ToString());
                        }
                        catch
                        {
                            throw new DbToolsException(OracleSR.BadConnect);
                        }
                    }
                    else if (token.Id == (int) OracleLexem.dkIdent)
                    {
                        // The token after dkIdent becomes the service name.
                        serviceName =
                            fLexer.GetNextToken().Value.ToString();
                    }
                    else
                    {
                        // Any other token ends the server part and is handled again by the later
                        // branches, such as AS.
                        inServer = false;
                        continue;
                    }
                }
                else if (token.Id == (int) OracleLexem.dkAs)
                    modeExpected = true;
                else if (modeExpected)
                {
                    // After AS only SYSDBA or SYSOPER is accepted.
                    if (token.Id == (int) OracleLexem.dkSysDba)
                        mode = OracleConnectMode.SysDba;
                    else if (token.Id == (int) OracleLexem.dkSysOper)
                        mode = OracleConnectMode.SysOper;
                    else
                        throw new DbToolsException(OracleSR.BadConnect);
                    modeExpected = false;
                }
                else
                    throw new DbToolsException(OracleSR.BadConnect);
                token = fLexer.GetNextToken();
            }

            // A connect string without "@server" is rejected.
            if (serverName == string.Empty)
            {
                throw new DbToolsException(OracleSR.ConnectionIdentifierRequired);
            }
            IDataConnection connection = null;
            OracleConnectionStringBuilder connBuilder = new OracleConnectionStringBuilder();

            // With a service name, a direct connection is built from server, port and SID;
            // otherwise Direct is turned off and the server name is used alone.
            if (serviceName != string.Empty)
            {
                connBuilder.Port = portNumber;
                connBuilder.Sid = serviceName;
                connBuilder.Direct = true;
            }
            else
                connBuilder.Direct = false;
            connBuilder.Server = serverName;
            connBuilder.UserId = username;
            connBuilder.ConnectMode = mode;
            connBuilder.Password = password;
            // The first registered connection with the same provider and an equivalent login is
            // reused instead of adding a duplicate.
            foreach (IDataConnection conn in ServiceManager.Connections)
            {
                if (conn.Provider == ConnectionSupport.Factory.Guid && conn.ConnectionSupport.LoginEquivalentTo(connBuilder.ToString()))
                {
                    connection = conn;
                    break;
                }
            }

            if (connection != null)
            {
                connBuilder = new OracleConnectionStringBuilder(connection.ConnectionSupport.
                                                                ConnectionString);
                connection.ConnectionSupport.
                    ConnectionString = connBuilder.ToString();
            }
            else
            {
                // A new connection support is created with the current factory and added to
                // ServiceManager.Connections.
                OracleDataConnectionSupport support =
                    new OracleDataConnectionSupport(
                        ConnectionSupport.Factory);
                support.ConnectionString = connBuilder.ToString();
                ServiceManager.Connections.
                    AddConnection(support);
                connection = support.DataConnection;
            }

            if (connection != null)
            {                
                // Connect runs on Target's thread when execution is asynchronous. The password is
                // asked for only when the statement gave none.
                if (!syncInvoke)
                    Target.Invoke(
                        new ConnectInvoker(Connect),
                        new object[]
                            {
                                connection,
                                password == string.Empty
                            });
                else
                    Connect(connection, password == string.Empty);
                // ConnectionSupport may have been replaced by Connect, so the command locks its
                // connection from the new support.
                command.Connection = ConnectionSupport.LockIDbConnection();
            }
            return null;
        }

        /// <summary>
        /// Handles three forms: "DEFINE" lists all names, "DEFINE name" shows one value, and
        /// "DEFINE name = value" sets a value. Space tokens from the NoSkipWhiteSpace lexer are
        /// ignored, and each later token after "=" overwrites the value, so "DEFINE x = abc" stores
        /// "abc" under x. Output is a read-only table, or text lines in text mode.
        /// </summary>
        private IDataReader ExecuteDefine(OracleSqlStatement statement)
        {
            string name = string.Empty;
            string value = string.Empty;
            Token token = fLexer.GetNextToken();
            bool hasEquality = false;
            while (token.Type != TokenType.EOF)
            {
                if (token.Value.ToString() != " ")
                {
                    if (name == string.Empty)
                    {
                        name = token.Value.ToString();
                    }
                    else if (!hasEquality)
                    {
                        // The token after the name must be "=", otherwise DefineNeedsEquality is
                        // raised.
                        if (token.Id == (int) OracleLexem.dkEqual)
                            hasEquality = true;
                        else
                            throw new DbToolsException(OracleSR.DefineNeedsEquality);
                    }
                    else
                        value = token.Value.ToString();
                }
                token = fLexer.GetNextToken();
            }
            // "=" with nothing after it raises ValueRequired.
            if ((hasEquality && (value == string.Empty)))
                throw new DbToolsException(OracleSR.ValueRequired);

            if (name != string.Empty)
            {
                if (value != string.Empty)
                {
                    if (fDefineNames == null)
                        fDefineNames =
                            new SortedList(new DefineComparer());
                    fDefineNames[name] = value;
                }
                else
                {
                    // Showing a single name needs it to exist; a missing list or an unknown name
                    // raises SymbolUndefined.
                    value = null;
                    if (fDefineNames != null)
                        value = (string) fDefineNames[name];
                    if (value == null)
                        throw new DbToolsException(string.Format(OracleSR.SymbolUndefined, name));
                    // Text mode prints "name value" through the DefineTextOutput format to the
                    // "Text Result" pane.
                    if (textMode)
                        OutputMessage("Text Result",
                            string.Format(OracleSR.DefineTextOutput, name, value), true, true);
                    else
                    {
                        // Grid mode shows a one-row read-only table with the name and its value.
                        OracleDataTable table =
                            (OracleDataTable)ConnectionSupport.CreateDataTable();
                        table.TableName = OracleSR.Define;
                        table.SelectCommand = (OracleCommand) ConnectionSupport.CreateCommand("");
                        table.SelectCommand.Connection = (OracleConnection) command.Connection;
                        table.ExtendedProperties["ReadOnly"] = true;
                        table.Columns.Add(OracleSR.Name);
                        table.Columns.Add(OracleSR.DefineValue);
                        DataRow row = table.NewRow();
                        row[0] = name;
                        row[1] = this.fDefineNames[name].ToString();
                        table.Rows.Add(row);
                        DataSet set = ConnectionSupport.CreateDataSet();
                        set.Tables.Add(table);
                        OnShowData(set);
                    }
                }
            }
            else
            {
                // Listing with no names defined raises NoSymbolsDefined.
                if (fDefineNames == null)
                    throw new DbToolsException(string.Format(OracleSR.NoSymbolsDefined, name));
                // Rows follow DefineComparer order: shorter names first, then alphabetical
                // ignoring case.
                if (!textMode)
                {
                    OracleDataTable table = (OracleDataTable)ConnectionSupport.CreateDataTable();
                    table.TableName = OracleSR.Defines;
                    table.SelectCommand = (OracleCommand) ConnectionSupport.CreateCommand("");
                    table.SelectCommand.Connection = (OracleConnection) command.Connection;
                    table.ExtendedProperties["ReadOnly"] = true;
                    table.Columns.Add(OracleSR.Name);
                    table.Columns.Add(OracleSR.DefineValue);
                    for (int i = 0; i < fDefineNames.Count; i++)
                    {
                        DataRow row = table.NewRow();
                        row[0] = fDefineNames.GetKey(i);
                        row[1] = fDefineNames.GetByIndex(i);
                        table.Rows.Add(row);
                    }
                    DataSet set = ConnectionSupport.CreateDataSet();
                    set.Tables.Add(table);
                    OnShowData(set);
                }
                else
                    for (int i =0; i < fDefineNames.Count; i++)   
                        OutputMessage("Text Result",
                            string.Format(OracleSR.DefineTextOutput, fDefineNames.GetKey(i), fDefineNames.GetByIndex(i)),
                            true, true);
            }
            return null;
        }

        /// <summary>
        /// Replaces each "&amp;name" in the text with its DEFINE or ACCEPT value, matching names
        /// case-insensitively and with no delimiter check. With names "x"=1 and "xy"=2, "&amp;xy"
        /// becomes "2" and "&amp;xz" becomes "1z". Without any defined names the text is returned
        /// unchanged.
        /// </summary>
        private string CautionaryVariables(string text)
        {
            if (fDefineNames != null)
            {
                StringBuilder builder = new StringBuilder(text);
                // Scanning continues right after the replaced "&", so the characters of an
                // inserted value are scanned too, and an "&name" inside a value is also replaced.
                for (int j = 0; j < builder.Length; j++)
                {
                    if (builder[j] == '&')
                    {                        
                        // Keys are tried from the end of the sorted list, which holds the longest
                        // names, so "xy" is tried before "x".
                        for (int i = fDefineNames.Count - 1; i >= 0; i--)
                        {
                            string key = (string) fDefineNames.GetKey(i);
                            bool flag = true;
                            for (int k = 0; k < key.Length; k++)
                            {
                                // A name running past the end of the text does not match.
                                if (j + k + 1 >= builder.Length || char.ToUpper(builder[j + k + 1]) !=
                                     char.ToUpper(key[k]))
                                {
                                    flag = false;
                                    break;
                                }
                            }
                            if (flag)
                            {
                                // "&" and the name are removed together, and the value is inserted
                                // at the same place.
                                builder.Remove(j, key.Length + 1);
                                builder.Insert(j, fDefineNames.GetByIndex(i));
                                break;
                            }
                        }
                    }
                }
                return builder.ToString();
            }
            return text;
        }

        /// <summary>
        /// Delegate used to run Connect through Target.Invoke.
        /// </summary>
        private delegate void ConnectInvoker(IDataConnection connection, bool askPassword);
        private delegate string GetValueInvoker(string devVal, string prompt, bool hide);
        /// <summary>
        /// Orders keys first by length and then by case-insensitive text. A SortedList using it
        /// treats names differing only in case as the same key, and CautionaryVariables relies on
        /// the length order to try longer names first.
        /// </summary>
        private class DefineComparer : IComparer
        {
            // Methods
            public int Compare(object obj1, object obj2)
            {
                string first = (string) obj1;
                string second = (string) obj2;
                // The length difference is never zero for keys of different lengths, so only
                // same-length keys can be taken as equal.
                if (first.Length != second.Length)
                    return (first.Length - second.Length);
                // Same-length keys compare case-insensitively, so "ABC" and "abc" compare equal
                // and share one entry.
                return string.Compare(first, second, true);
            }
        }
    }
}
