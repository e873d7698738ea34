/*
 * Implements a database connection component that runs over OLE DB and keeps its settings in step
 * with the live connection underneath. The underlying connection is either taken from a pool,
 * keyed by parameters collected from this component, or created fresh and given its database,
 * isolation level and option properties directly; later setter calls push changes to whatever
 * connection exists. Settings convert both ways to a semicolon-separated connect string through a
 * small parser and builder. Error hooks classify server errors as fatal or key violations and can
 * veto reconnects. Helpers run ad hoc SQL through one cached command and list tables, databases
 * and stored procedures through metadata queries.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Vcl;
using Borland.Vcl.Units;
using Borland.Delphi;
using JallaRel.Dac;
using JallaRel.Sdac.Units;

namespace JallaRel.Sdac
{
    public partial class TCustomMSConnection : TCustomDAConnection
    {
        /// <summary>
        /// Property identifiers passed to SetProp and GetProp on the OLE DB connection;
        /// SetDatabase, SetIsolationLevel, FillConnectionProps and DoConnect all use the same IDs.
        /// </summary>
        private const int prDatabase = 1000;
        private const int prIsolationLevel = 1001;
        private const int prQuotedIdentifier = 1016;
        private const int prEncrypt = 1018;
        private const int prProvider = 1028;

        /// <summary>
        /// Bit flags tested against the component state mask by InComponentState; several can be
        /// ORed into one test, as CheckInactive does.
        /// </summary>
        private const int csReading = 2;
        private const int csDesigning = 16;
        private const int csUpdating = 64;

        protected internal bool FLoginPrompt;
        /// <summary>
        /// When true, NeedPrompt returns false whatever LoginPrompt, Username and Password say.
        /// </summary>
        protected internal bool FLockLoginPrompt;
        protected internal String FDatabase;
        protected internal TIsolationLevel FIsolationLevel;
        protected internal TCustomMSConnectionOptions FOptions;
        /// <summary>
        /// Command object created on the first ExecSQL call, reused by later calls and freed in
        /// Destroy.
        /// </summary>
        protected internal TMSSQL FMSSQL;

        /// <summary>
        /// These three factory overrides tie the generic base connection to the OLE DB connection,
        /// command and recordset implementations.
        /// </summary>
        protected override TCRConnectionClass GetIConnectionClass()
        {
            return TOLEDBConnection.ClassIConnection;
        }

        protected override TCRCommandClass GetICommandClass()
        {
            return TOLEDBCommand.ClassICommand;
        }

        protected override TCRRecordSetClass GetIRecordSetClass()
        {
            return TOLEDBRecordSet.ClassIRecordSet;
        }

        protected override void CreateIConnection()
        {
            // Builds a connection only when none exists, so calling this again on an already
            // created connection does nothing.
            if (FIConnection == null)
            {
                TCRConnection FConnection = this.GetOLEDBConnection();
                SetIConnection(FConnection);
            }
        }

        protected override void SetIConnection(TCRConnection Value)
        {
            base.SetIConnection(Value);
            this.FIConnection = ((TOLEDBConnection)(Value));
            this.Database = FDatabase;
        }

        /// <summary>
        /// Copies the given values into the existing options object instead of swapping the
        /// reference, so FOptions keeps the same instance that CreateOptions made.
        /// </summary>
        protected internal void SetOptions(TCustomMSConnectionOptions Value)
        {
            this.FOptions.Assign(Value);
        }

        /// <summary>
        /// Gathers pooling limits, credentials, server, database, isolation level and option flags
        /// into the parameter object that GetOLEDBConnection hands to the pool manager to find or
        /// create a matching connection.
        /// </summary>
        protected internal virtual void FillConnectionParameters(ref TMSConnectionParameters ConnectionParameters)
        {
            ConnectionParameters.MinPoolSize = this.PoolingOptions.MinPoolSize;
            ConnectionParameters.MaxPoolSize = this.PoolingOptions.MaxPoolSize;
            ConnectionParameters.ConnectionLifeTime = this.PoolingOptions.ConnectionLifetime;
            ConnectionParameters.Validate = this.PoolingOptions.Validate;
            ConnectionParameters.Username = this.Username;
            ConnectionParameters.Server = this.Server;
            ConnectionParameters.Password = this.Password;
            ConnectionParameters.Database = this.Database;
            ConnectionParameters.IsolationLevel = this.IsolationLevel;
            ConnectionParameters.QuotedIdentifier = this.Options.QuotedIdentifier;
            ConnectionParameters.Encrypt = this.Options.Encrypt;
            ConnectionParameters.Provider = this.Options.FProvider;
        }

        protected internal virtual void FillConnectionProps(TOLEDBConnection OLEDBConnection)
        {
            // Used only on the non-pooled path; options are written only when FOptions exists,
            // because the constructor can reach this state before it assigns FOptions.
            OLEDBConnection.SetProp(prDatabase, FDatabase);
            OLEDBConnection.SetProp(prIsolationLevel, ((int)(FIsolationLevel)));
            if (FOptions != null)
            {
                OLEDBConnection.SetProp(prQuotedIdentifier, FOptions.FQuotedIdentifier);
                OLEDBConnection.SetProp(prEncrypt, FOptions.FEncrypt);
                OLEDBConnection.SetProp(prProvider, ((int)(FOptions.FProvider)));
            }
        }

        protected internal TOLEDBConnection GetOLEDBConnection()
        {
            TMSConnectionParameters ConnectionParameters;
            TOLEDBConnection Result;
            // With pooling on, the pool manager supplies the connection and the temporary
            // parameter object is freed in finally even when the lookup throws; without pooling a
            // new connection is built and configured by FillConnectionProps.
            if (this.Pooling)
            {
                ConnectionParameters = new TMSConnectionParameters();
                try
                {
                    this.FillConnectionParameters(ref ConnectionParameters);
                    Result = ((TOLEDBConnection)(TMSConnectionPoolManager.GetConnection(ConnectionParameters)));
                }
                finally
                {
                    ConnectionParameters.Free();
                }
            }
            else
            {
                Result = new TOLEDBConnection();
                this.FillConnectionProps(Result);
            }
            // When a connection already exists, the new one also calls Assign with the old one as
            // its argument before being returned.
            if (FIConnection != null)
            {
                Result.Assign((TOLEDBConnection)(FIConnection));
            }
            return Result;
        }

        protected override TCustomDASQLMonitorClass SQLMonitorClass()
        {
            return typeof(TMSSQLMonitor);
        }

        protected override TCustomConnectDialogClass ConnectDialogClass()
        {
            // Returns the dialog class produced by the registered factory procedure, or null when
            // none has been registered.
            if (MSAccess.DefConnectDialogClassProc != null)
                return MSAccess.DefConnectDialogClassProc() as TCustomConnectDialogClass;
            else
                return null;
        }

        protected override void AssignTo(MarshalByRefObject Dest)
        {
            base.AssignTo(Dest);
            // After the base copy, the destination's Database and IsolationLevel setters run, so a
            // connected destination also passes the new values to its own connection.
            if (Dest is TCustomMSConnection) {
                (Dest as TCustomMSConnection).Database = this.Database;
                (Dest as TCustomMSConnection).IsolationLevel = this.IsolationLevel;
            }
        }

        protected internal void SetDatabase(string Value)
        {
            // When the provider is Compact, a changed database name first disconnects, because for
            // that provider the name is the data file itself.
            if (!Equals(Value, Database)) {
                if (!Equals(Value, Database) && (Options != null))
                    if (Options.Provider == TOLEDBProvider.prCompact)
                        Disconnect();
                if (!Equals(Value, Database)) {
                    // FDatabase keeps the value as written; only the value sent to the live
                    // connection can be rewritten below.
                    FDatabase = Value;
                    // At design time with the Compact provider, a name starting with '.' is made
                    // relative to the project output directory; for example ".\data.sdf" with
                    // output dir "C:\out" becomes "C:\out\.\data.sdf".
                    if (Options != null)
                        if (Options.Provider == TOLEDBProvider.prCompact)
                            if (InComponentState(csDesigning))
                                if (!string.IsNullOrEmpty(Value))
                                    if (Value[0] == '.')
                                        if (!string.IsNullOrEmpty(MSAccess.CurrentProjectOutputDir))
                                            Value = SysUtils.IncludeTrailingBackslash(MSAccess.CurrentProjectOutputDir) + Value;
                    if (FIConnection != null)
                        FIConnection.SetProp(prDatabase, Value);
                }

            }

        }

        protected internal void SetIsolationLevel([In] TIsolationLevel Value)
        {
            // Skips the connection update when the level is unchanged; otherwise the new level
            // reaches a live connection at once as an integer property.
            if (FIsolationLevel != Value) {
                FIsolationLevel = Value;
                if (FIConnection != null)
                    FIConnection.SetProp(prIsolationLevel, ((int)(Value)));
            }

        }

        protected override bool NeedPrompt()
        {
            bool Result;
            // No prompt when the prompt is locked; when LoginPrompt is off outside design time, or
            // off with a user name or password set; or at design time while reading the form or
            // restoring a streamed Connected state. For example, LoginPrompt off at design time
            // with empty credentials still prompts.
            if (FLockLoginPrompt || (!LoginPrompt && (!InComponentState(csDesigning) || !string.IsNullOrEmpty(Username) || !string.IsNullOrEmpty(Password))) || InComponentState(csDesigning) && (InComponentState(csReading) || FStreamedConnected))
                Result = false;
            else
                Result = true;
            return Result;
        }

        protected override bool IsFatalError(EDAError E)
        {
            bool Result;
            EMSError MSE;
            if (E is EMSError) {
                MSE = ((EMSError)(E));
                // Fatal means severity 20 or more, or state 1 with severity 16 and an error code
                // from 17 down, or state 1 with code 10054 at severity 10 or 16, or state 1 with
                // severity 16 and code 233 or 64. Non-EMSError errors are left to the base class.
                Result = ((MSE.SeverityClass >= 20) || (MSE.SeverityClass == 16) && (MSE.State == 1) && (MSE.MSSQLErrorCode <= 17)) || (MSE.SeverityClass == 10) && (MSE.State == 1) && (MSE.MSSQLErrorCode == 10054) || (MSE.SeverityClass == 16) && (MSE.State == 1) && (MSE.MSSQLErrorCode == 10054) || (MSE.SeverityClass == 16) && (MSE.State == 1) && (MSE.MSSQLErrorCode == 233) || (MSE.SeverityClass == 16) && (MSE.State == 1) && (MSE.MSSQLErrorCode == 64);
            }
            else
                Result = base.IsFatalError(E);
            return Result;
        }

        protected override void DoError(Exception E, ref bool Fail, ref bool Reconnect, ref bool Reexecute, int ReconnectAttempt, ref TConnLostCause ConnLostCause)
        {
            // The base decides first; this override can only turn a reconnect off, never on.
            base.DoError(E, ref Fail, ref Reconnect, ref Reexecute, ReconnectAttempt, ref ConnLostCause);
            if (Reconnect) {
                // Each attached dataset must be a TCustomMSDataSet, else an assertion exception is
                // thrown; the first one that still holds an open rowset cancels the reconnect.
                for (int N = 0; N <= DataSetCount - 1; N++)
                {
                    if (!(get_DataSets(N) is TCustomMSDataSet))
                        AssertionFailure("Assertion failure", "D:\\Projects\\Delphi\\Sdac\\Source\\MSAccess.pas", 2445);

                    if (((TCustomMSDataSet)(get_DataSets(N))).FIRecordSet.GetIRowset() != null) {
                        Reconnect = false;
                        break;
                    }
                }
            }

        }

        protected override bool IsKeyViolation(EDAError E)
        {
            bool Result;
            if (E is EMSError)
                Result = ((EMSError)(E)).ErrorCode == 2627;
            else
                Result = base.IsKeyViolation(E);
            return Result;
        }

        protected internal void Check([In, HRESULT] int Status, object Sender)
        {
            // Requires an existing connection; the HRESULT is then checked by the OLE DB
            // connection with no extra context arguments.
            if (FIConnection == null)
                AssertionFailure("Assertion failure", "D:\\Projects\\Delphi\\Sdac\\Source\\MSAccess.pas", 1803);

            ((TOLEDBConnection)(FIConnection)).Check(Status, Sender, null, IntPtr.Zero);
        }

        protected internal void CheckInactive()
        {
            // An open connection is closed silently at design time or while updating, and raises a
            // database error otherwise.
            if (Connected)
            {
                if (InComponentState(csUpdating | csDesigning))
                    Close();
                else
                    Db.DatabaseError("Cannot perform this operation on an open connection", this);
            }

        }

        protected override void InternalStartTransaction()
        {
            base.InternalStartTransaction();
            // If either the server or the provider major version is 8 or lower, and the provider
            // is not Compact, the transaction ID is cleared and a comment-only batch is sent
            // through the connection before the ID is set.
            if (((TOLEDBConnection)(FIConnection)).DBMSPrimaryVer <= 8 || ((TOLEDBConnection)(FIConnection)).ProviderPrimaryVer <= 8)
            {
                if (Options.Provider != TOLEDBProvider.prCompact) {
                    FTransactionID = "";
                    ((TOLEDBConnection)(FIConnection)).ExecSQL("/* Check connection */");
                }
            }

            FTransactionID = "Local";
        }

        protected override void DoConnect()
        {
            // Connecting throws unless a global atom with this exact name is registered in the
            // process environment.
            if (Windows.GlobalFindAtom("EC31E0F6A84A-404D-BD7F-DF2AAFBB6A31") == 0)
                throw new Exception("SDAC trial version requires Delphi IDE");

            base.DoConnect();
            object Value = null;
            // When no database name was given, the name the connection reports after connecting is
            // read back into FDatabase, so Database shows the actual catalog.
            if (string.IsNullOrEmpty(FDatabase))
            {
                FIConnection.GetProp(prDatabase, ref Value);
                FDatabase = Convert.ToString(Value);
            }
        }

        protected override bool CommitOnDisconnect()
        {
            bool Result = false;
            return Result;
        }

        protected internal void AddConnectStringParam(ref string Result, [In] string ParamName, [In] string Value, [In] string DefValue)
        {
            // Null and empty count as equal here, and a value equal to its default adds nothing;
            // each added pair is separated from earlier ones by ';'.
            if ((Value ?? "") != (DefValue ?? "")) {
                if (!string.IsNullOrEmpty(Result))
                    Result += ";";
                // A value ParseConnectString takes only in quotes (a space, a ';', another sign) is written quoted.
                bool NeedsQuotes = !(Value ?? "").StartsWith("\"") && System.Text.RegularExpressions.Regex.IsMatch(Value ?? "", @"[^!-9@-Z\\_a-z]");
                Result += ParamName + "=" + (NeedsQuotes ? "\"" + Value + "\"" : Value);
            }

        }

        protected override string GetConnectString()
        {
            string Result = "";
            // Provider is emitted first and only when not Auto, so ProcessConnectStringParam knows
            // the provider before it reads Data Source. Example: user "u", server "srv", database
            // "db", Auto, no encryption gives "User ID=u;Password=...;Data Source=srv;Initial
            // Catalog=db" when a password is set.
            if (Options.FProvider != TOLEDBProvider.prAuto)
                AddConnectStringParam(ref Result, "Provider", OLEDBAccess.GetProviderName(Options.FProvider), "");
            AddConnectStringParam(ref Result, "User ID", Username, "");
            AddConnectStringParam(ref Result, "Password", Password, "");
            if (Options.Provider != TOLEDBProvider.prCompact)
            {
                AddConnectStringParam(ref Result, "Data Source", Server, "");
                AddConnectStringParam(ref Result, "Initial Catalog", Database, "");
            }
            else
            {
                // For Compact the database file path is the data source and is wrapped in quotes
                // in advance, so AddConnectStringParam does not add another pair.
                AddConnectStringParam(ref Result, "Data Source", '"' + Database + '"', "");
            }

            // Since the default is "False", the encryption pair appears only when Encrypt is on.
            AddConnectStringParam(ref Result, "Use Encryption for Data", SysUtils.BoolToStr(Options.Encrypt, true), "False");
            return Result;
        }

        /// <summary>
        /// Resets every setting the connect string can carry, so anything missing from a new string
        /// falls back to these defaults instead of keeping old values.
        /// </summary>
        protected internal virtual void InitConnectStringOptions()
        {
            Username = "";
            Password = "";
            Server = "";
            Database = "";
            Options.Encrypt = false;
            Options.Provider = TOLEDBProvider.prAuto;
        }

        protected internal virtual void ProcessConnectStringParam([In] string paramName, [In] string paramValue)
        {
            string Provider;
            if (RecognizedParameter(new []{ "Provider" }, paramName))
            {
                // The provider name is matched upper-cased against three accepted names; any other
                // value throws before Options changes.
                Provider = SysUtils.UpperCase(paramValue);
                if (!(Equals(Provider, "SQLOLEDB.1"))
                && !(Equals(Provider, "SQLNCLI.1"))
                && !(Equals(Provider, "MICROSOFT.SQLSERVER.MOBILE.OLEDB.3.0")))
                    throw new Exception(string.Format("Bad parameter value - {0}={1}", paramName, paramValue));

                Options.Provider = OLEDBAccess.GetProvider(Provider);
            }

            else if (RecognizedParameter(new []{ "User ID", "UID", "Username" }, paramName))
                Username = paramValue;
            else if (RecognizedParameter(new []{ "Password", "PWD" }, paramName))
                Password = paramValue;
            else if (RecognizedParameter(new []{ "Data Source", "Server" }, paramName))
            {
                // Data Source means the server for normal providers but the database file for
                // Compact, so this depends on Provider having been set earlier in the same string.
                if (Options.Provider != TOLEDBProvider.prCompact)
                    Server = paramValue;
                else
                    Database = paramValue;
            }
            else if (RecognizedParameter(new []{ "Initial Catalog", "Database" }, paramName))
                Database = paramValue;
            else if (RecognizedParameter(new []{ "Use Encryption for Data", "Encryption", "Encrypt" }, paramName))
                Options.Encrypt = SysUtils.StrToBool(paramValue);
            else if (!RecognizedParameter(new []{ "Persist Security Info", "Use Procedure for Prepare", "Asynchronous Connection", "Client Failover", "Tag with column collation when possible" }, paramName))
                throw new Exception(string.Format("Parameter name is unknown - {0}", paramName));
        }

        protected internal bool RecognizedParameter([In] string[] Args, [In] string paramName)
        {
            bool Result = false;
            // Case-insensitive match against each alias; a null or empty alias list gives false.
            for (int N = 0; N <= (Args != null ? Args.Length : 0) - 1; N++)
            {
                Result = SysUtils.SameText(paramName, Args[N]);
                if (Result)
                    break;
            }

            return Result;
        }

        protected override void SetConnectString(string Value)
        {
            {
                // Options are reset and then changed one parameter at a time while parsing, so on
                // any failure the saved string is assigned back and the original exception is
                // rethrown.
                string OldValue = this.ConnectString;
                try
                {
                    InitConnectStringOptions();
                    ParseConnectString(this, Value);
                }
                catch (Exception)
                {
                    ConnectString = OldValue;
                    throw;
                }
            }
        }

        protected internal string GetClientVersion()
        {
            // Opens the connection first, so reading ClientVersion or ServerVersion can connect as
            // a side effect and throw connection errors.
            this.Connect();
            if (FIConnection == null)
                AssertionFailure("Assertion failure", "D:\\Projects\\Delphi\\Sdac\\Source\\MSAccess.pas", 2175);

            string Result = this.IConnection().ProviderVer;
            return Result;
        }

        protected internal string GetServerVersion()
        {
            this.Connect();
            if (FIConnection == null)
                AssertionFailure("Assertion failure", "D:\\Projects\\Delphi\\Sdac\\Source\\MSAccess.pas", 2182);

            string Result = this.IConnection().DBMSVer;
            return Result;
        }

        protected override TDAConnectionOptions CreateOptions()
        {
            TDAConnectionOptions Result = new TCustomMSConnectionOptions(this);
            return Result;
        }

        protected internal TOLEDBConnection IConnection()
        {
            return FIConnection as TOLEDBConnection;
        }

        protected override bool IsCaseSensitive()
        {
            bool Result = false;
            return Result;
        }

        /// <summary>
        /// Database and IsolationLevel are set through their setters before FOptions is assigned,
        /// which is why the setters and FillConnectionProps check Options for null.
        /// </summary>
        public TCustomMSConnection(Component Owner)
            : base(Owner)
        {
            FLockLoginPrompt = false;
            Database = "";
            IsolationLevel = TIsolationLevel.ilReadCommitted;
            FOptions = ((TCustomMSConnectionOptions)(base.Options));
        }

        public override void Destroy()
        {
            // The Disposed_ flag makes repeated Destroy calls do nothing after the first.
            if (!(Disposed_))
            {
                FMSSQL.Free();
                base.Destroy();
                Disposed_ = true;
            }
        }

        public override TCustomDADataSet CreateDataSet()
        {
            TCustomDADataSet Result;
            {
                // The new dataset and SQL object have no owner, copy this connection's design-time
                // state and are bound to this connection; the caller must free them.
                Result = new TCustomMSDataSet(null);
                TComponentHelper.SetDesigning(Result as TCustomMSDataSet, InComponentState(csDesigning), true);
                Result.Connection = this;
            }
            return Result;
        }

        public override TCustomDASQL CreateSQL()
        {
            TCustomDASQL Result;
            {
                Result = new TMSSQL(null);
                TComponentHelper.SetDesigning(Result as TMSSQL, InComponentState(csDesigning), true);
                Result.Connection = this;
            }
            return Result;
        }

        [return: Variant]
        public override object ExecSQL(string Text, [In] params object[] Params)
        {
            TParam Result;
            // Reuses one command for every call, so ExecSQL is not reentrant on the same
            // connection.
            if (FMSSQL == null)
                FMSSQL = ((TMSSQL)(this.CreateSQL()));
            FMSSQL.SQL.Text = "";
            FMSSQL.SQL.Text = Text;

            // Arguments bind by position: extra arguments are ignored, and missing ones become
            // Null; for example two parameters with one argument give the second a Null value.
            for (int I = 0; I <= FMSSQL.ParamCount - 1; I++)
            {
                if (I <= ((Params != null ? Params.Length : 0) - 1))
                    FMSSQL.Params[I].Value = Params[I];
                else
                    FMSSQL.Params[I].Value = Variants.Null();
            }

            // A parameter named Result is made input-output, given integer type if untyped, and
            // its value after execution is returned; without it the call returns Null.
            Result = FMSSQL.FindParam("Result");
            if (Result != null)
            {
                Result.ParamType = TParamType.ptInputOutput;
                if (Result.DataType == TFieldType.ftUnknown)
                    Result.DataType = TFieldType.ftInteger;
            }

            FMSSQL.Execute();
            return Result == null ? Variants.Null() : Result.Value;
        }

        public override void GetTableNames(TStrings List, bool AllTables)
        {
            TMSMetadata MDDS;
            {
                List.Clear();
                MDDS = null;
                try
                {
                    MDDS = new TMSMetadata(null);
                    MDDS.Connection = this;
                    MDDS.DatabaseName = MDDS.Connection.Database;
                    MDDS.ObjectType = TMSObjectType.otTables;
                    // Table names are listed first, then view names for providers other than
                    // Compact; the list is sorted only when it is a TStringList.
                    AddTableNames(this, List, MDDS);
                    if (Options.Provider != TOLEDBProvider.prCompact) {
                        MDDS.ObjectType = TMSObjectType.otViews;
                        AddTableNames(this, List, MDDS);
                    }

                    if (List is TStringList)
                        (List as TStringList).Sort();
                }
                finally
                {
                    MDDS.Free();
                }
            }
        }

        public override void GetDatabaseNames(TStrings List)
        {
            List.Clear();
            if (Options.Provider != TOLEDBProvider.prCompact)
            {
                TMSMetadata Temp = null;
                try
                {
                    Temp = new TMSMetadata(null);
                    Temp.Connection = this;
                    Temp.ObjectType = TMSObjectType.otDatabases;
                    TStringField DBField;
                    try
                    {
                        Temp.Open();
                    }
                    catch (EMSError E)
                    {
                        // On error code 4060 the Database name is cleared before the exception is
                        // rethrown.
                        if (E.ErrorCode == 4060)
                            Database = "";
                        throw;
                    }
                    DBField = ((TStringField)(Temp.FieldByName("CATALOG_NAME")));
                    while (!(Temp.Eof))
                    {
                        List.Add(DBField.AsString);
                        Temp.Next();
                    }
                    if (List is TStringList)
                        (List as TStringList).Sort();
                }
                finally
                {
                    Temp.Free();
                }
            }

        }

        public void GetStoredProcNames(TStrings List)
        {
            List.Clear();
            if (Options.Provider != TOLEDBProvider.prCompact)
            {
                TMSMetadata Temp = null;
                try
                {
                    Temp = new TMSMetadata(null);
                    Temp.Connection = this;
                    Temp.ObjectType = TMSObjectType.otStoredProcs;
                    TStringField ProcField;
                    try
                    {
                        Temp.Open();
                    }
                    catch (EMSError E)
                    {
                        if (E.ErrorCode == 4060)
                            Database = "";
                        throw;
                    }
                    ProcField = ((TStringField)(Temp.FieldByName("PROCEDURE_NAME")));
                    while (!(Temp.Eof))
                    {
                        List.Add(ProcField.AsString);
                        Temp.Next();
                    }
                    if (List is TStringList)
                        (List as TStringList).Sort();
                }
                finally
                {
                    Temp.Free();
                }
            }

        }

        public override void GetStoredProcNames(TStrings List, bool System)
        {
            // True lists procedures through the metadata query; false queries sysobjects for
            // procedures and extended procedures, already ordered by name in SQL, so that list is
            // not sorted again.
            if (System)
                GetStoredProcNames(List);
            else
            {
                List.Clear();
                if (Options.Provider != TOLEDBProvider.prCompact)
                {
                    TMSQuery Temp = new TMSQuery(null);
                    try
                    {
                        Temp.Connection = this;
                        Temp.SQL.Clear();
                        Temp.SQL.Add("SELECT name FROM sysobjects");
                        Temp.SQL.Add("WHERE OBJECTPROPERTY(id, N'IsProcedure') = 1 or OBJECTPROPERTY(id, N'IsExtendedProc') = 1");
                        Temp.SQL.Add("ORDER BY name");
                        TStringField ProcField;
                        try
                        {
                            Temp.Open();
                        }
                        catch (EMSError E)
                        {
                            if (E.ErrorCode == 4060)
                                Database = "";
                            throw;
                        }
                        ProcField = ((TStringField)(Temp.FieldByName("name")));
                        while (!(Temp.Eof))
                        {
                            List.Add(ProcField.AsString);
                            Temp.Next();
                        }
                    }
                    finally
                    {
                        Temp.Free();
                    }
                }

            }
        }
        [Browsable(false)]
        public string ClientVersion
        {
            // Opens the connection if needed, see GetClientVersion.
            get
            {
                return this.GetClientVersion();
            }
        }
        [Browsable(false)]
        public string ServerVersion
        {
            // Opens the connection if needed, see GetServerVersion.
            get
            {
                return this.GetServerVersion();
            }
        }
        [Browsable(false)]
        public string Database
        {
            get
            {
                return FDatabase;
            }
            set
            {
                this.SetDatabase(value);
            }
        }
        [Browsable(false)]
        public TIsolationLevel IsolationLevel
        {
            get
            {
                return FIsolationLevel;
            }
            [param: In]
            set
            {
                this.SetIsolationLevel(value);
            }
        }
        [Browsable(false)]
        public new TPoolingOptions PoolingOptions
        {
            get
            {
                return base.PoolingOptions;
            }
            set
            {
                base.PoolingOptions = value;
            }
        }
        [Browsable(false)]
        public new bool Pooling
        {
            get
            {
                return base.Pooling;
            }
            set
            {
                base.Pooling = value;
            }
        }
        [Browsable(false)]
        public TCustomMSConnectionOptions Options
        {
            get
            {
                return FOptions;
            }
            set
            {
                this.SetOptions(value);
            }
        }
        [Browsable(false)]
        public new string Password
        {
            get
            {
                return base.Password;
            }
            [param: In]
            set
            {
                base.Password = value;
            }
        }
        public new TNotifyEvent AfterConnect
        {
            // Synchronized makes each accessor lock on this instance, as do the other event
            // accessors below.
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return base.AfterConnect;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                base.AfterConnect = value;
            }
        }
        public new TNotifyEvent BeforeConnect
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return base.BeforeConnect;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                base.BeforeConnect = value;
            }
        }
        public new TNotifyEvent AfterDisconnect
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return base.AfterDisconnect;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                base.AfterDisconnect = value;
            }
        }
        public new TNotifyEvent BeforeDisconnect
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return base.BeforeDisconnect;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                base.BeforeDisconnect = value;
            }
        }
        public new TLoginEvent OnLogin
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return base.OnLogin;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                base.OnLogin = value;
            }
        }
        public new TDAConnectionErrorEvent OnError
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return base.get_OnError();
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                base.set_OnError(value);
            }
        }
        [Browsable(false)]
        public new TCustomConnectDialog ConnectDialog
        {
            get
            {
                return base.ConnectDialog;
            }
            set
            {
                base.ConnectDialog = value;
            }
        }
        [Browsable(false)]
        public new bool LoginPrompt
        {
            get
            {
                return base.LoginPrompt;
            }
            set
            {
                base.LoginPrompt = value;
            }
        }
        public new string ConnectString
        {
            get
            {
                return base.ConnectString;
            }
            set
            {
                base.ConnectString = value;
            }
        }
        public new bool stored_ConnectString()
        {
            return base.stored_ConnectString();
        }

        public new TConnectionLostEvent OnConnectionLost
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return base.get_OnConnectionLost();
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                base.set_OnConnectionLost(value);
            }
        }

        private bool InComponentState(int States)
        {
            // True when any of the given flag bits is present in the component state, not all of
            // them.
            return ((int)TComponentHelper.get_ComponentState(this) & States) != 0;
        }

        private static void AssertionFailure(string Message, string FileName, int LineNumber)
        {
            // Throws EAssertionFailed whose message joins the text, file name and position passed
            // by the caller.
            throw new EAssertionFailed(string.Format("{0} ({1}, line {2})", Message, FileName, LineNumber));
        }

        private static void ParseConnectString(TCustomMSConnection Self, string Value)
        {
            int FVarStart, FVarEnd;
            bool Quoted, IsValue;
            bool IsIdent;
            int FLen;
            int I;
            char C;
            string ParamName, ParamValue;
            // Walks the trimmed string with 1-based positions: each name runs to the next '=',
            // each value to the next unquoted ';' or the end. Example "A=1;B=2": name "A" ends at
            // '=' position 2, the ';' at position 4 gives value "1", then scanning restarts at
            // position 5 and yields "B" and "2".
            Value = SysUtils.Trim(Value);
            FLen = Value != null ? Value.Length : 0;
            FVarStart = 1;
            ParamName = "";
            ParamValue = "";

            while (FVarStart < FLen)
            {
                FVarEnd = StrUtils.PosEx("=", Value, FVarStart);
                if (FVarEnd > 0)
                {
                    ParamName = SysUtils.Trim(Value.Substring(FVarStart - 1, FVarEnd - FVarStart));
                    if (string.IsNullOrEmpty(ParamName))
                        throw new Exception("Parameter name missing");
                }

                Quoted = false;
                IsValue = false;
                IsIdent = true;
                ParamValue = "";

                for (I = FVarEnd + 1; I <= FLen; I++)
                {
                    C = Value[I - 1];
                    // Double quotes toggle quoted mode, in which ';' and any character are taken
                    // as they are.
                    if (C == '"')
                        Quoted = !Quoted;
                    else
                        if (!Quoted)
                        {
                            if (C == ';')
                            {
                                ParamValue = SysUtils.Trim(Value.Substring(FVarEnd, I - FVarEnd - 1));
                                break;
                            }
                            else
                                if (C <= ' ')
                                {
                                    if (IsValue)
                                        IsIdent = false;
                                }
                                else
                                    if ((C >= '!' && C <= '9') || (C >= '@' && C <= 'Z') || (C == '\\') || (C == '_') || (C >= 'a' && C <= 'z'))
                                    {
                                        IsValue = true;
                                        if (!IsIdent)
                                            throw new Exception("Invalid character in non-quoted parameter value");
                                    }
                                    else
                                        throw new Exception("Invalid character in non-quoted parameter value");
                        }

                    // At the last character the value runs to the end of the string, since no ';'
                    // closes it.
                    if (I == FLen)
                        ParamValue = SysUtils.Trim(Value.Substring(FVarEnd, I - FVarEnd));
                }

                if (string.IsNullOrEmpty(ParamValue))
                    throw new Exception("Parameter value missing");

                // One pair of surrounding quotes is removed and the inside trimmed, so Data
                // Source="C:\a b.sdf" gives C:\a b.sdf.
                if ((ParamValue.Length >= 2) && (ParamValue[0] == '"') && (ParamValue[ParamValue.Length - 1] == '"')) {
                    ParamValue = SysUtils.Trim(ParamValue.Substring(1, ParamValue.Length - 2));
                }

                Self.ProcessConnectStringParam(ParamName, ParamValue);
                // The scan restarts just past the ';' that ended the value; after the last value
                // it is past the end, which stops the outer loop.
                FVarStart = I + 1;
            }

        }

        private static void AddTableNames(TCustomMSConnection Self, TStrings List, TMSMetadata MDDS)
        {
            TStringField SchemaField, TableField;
            MDDS.Open();
            TableField = ((TStringField)(MDDS.FieldByName("TABLE_NAME")));
            SchemaField = null;
            // Only non-Compact providers read TABLE_SCHEMA; a row with schema "s" and table "t"
            // gives "s.t", and an empty schema gives just "t".
            if (Self.Options.Provider != TOLEDBProvider.prCompact)
                SchemaField = ((TStringField)(MDDS.FieldByName("TABLE_SCHEMA")));
            while (!(MDDS.Eof))
            {
                if ((SchemaField != null) && !string.IsNullOrEmpty(SchemaField.AsString))
                    List.Add(SchemaField.AsString + "." + TableField.AsString);
                else
                    List.Add(TableField.AsString);
                MDDS.Next();
            }
        }
    }
}
