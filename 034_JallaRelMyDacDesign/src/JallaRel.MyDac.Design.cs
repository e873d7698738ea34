/*
 * Provides the design-time editors for a connection component and a command component. The
 * connection editor keeps a set of form controls and the edited connection in step in both
 * directions: ConnToControls and ParamsToControls fill the form, while the event handlers,
 * ControlsToConn and ControlsToParams write it back. Every handler that changes the connection
 * ends with ShowState(false) so the enabled state of the controls is refreshed. The
 * embedded-server parameters live as lines in a TStrings, and the editor copies them out of its
 * edit boxes when a page changes, on save, and before the advanced dialog opens. The command
 * editor only chooses its tab frames and routes errors.
 */
namespace JallaRel.MyDac.Design
{
    using System.ComponentModel;
    using Borland.Delphi;
    using JallaRel.Dac;
    using JallaRel.Dac.Design;
    using JallaRel.Dac.Design.Units;
    using JallaRel.Dac.Units;
    using JallaRel.MyDac;
    using JallaRel.MyDac.Design.Units;
    using JallaRel.MyDac.Units;
    using Borland.Vcl;
    using Borland.Vcl.Units;

    [Borland.Delphi.TUnitName("JallaRel.MyDac.Design.MyConnectionEditor")]
    public class TMyConnectionEditorForm : TDAConnectionEditorForm
    {
        /// <summary>
        /// Skipped while FInDoInit is set, so filling the controls during initialization does not
        /// write back. An empty port becomes 3306 on the connection and in the edit box. Text that
        /// is not a number makes StrToInt throw; the catch then switches to the connect page and
        /// selects the bad text before rethrowing.
        /// </summary>
        public void edPortExit(object Sender)
        {
            if (!FInDoInit)
            {
                ChooseExistingConnection();
                try
                {
                    Assert(this.Connection is TMyConnection);
                    try
                    {
                        if (string.IsNullOrEmpty(edPort.Text))
                        {
                            ((TMyConnection)(this.Connection)).Port = 3306;
                            edPort.Text = "3306";
                        }
                        else
                            ((TMyConnection)(this.Connection)).Port = SysUtils.StrToInt(edPort.Text);
                    }
                    catch
                    {
                        PageControl.ActivePage = shConnect;
                        edPort.SetFocus();
                        edPort.SelectAll();
                        throw;
                    }
                }
                finally
                {
                    ShowState(false);
                }
            }
        }

        public void edDatabaseDropDown(object Sender)
        {
            // The Database property is cleared before connecting, and it stays cleared afterwards;
            // edDatabaseExit later sets it again from the edit text.
            this.ShowState(true);
            DacVcl.StartWait();
            try
            {
                ((TCustomMyConnection)(FConnection)).Database = "";
                FConnection.PerformConnect(false);
                if (FConnection.Connected)
                {
                    Connection.GetDatabaseNames(edDatabase.Items);
                    // The list height follows the item count up to a cap of 20, so 5 names show 5
                    // rows and 35 names show 20.
                    if (edDatabase.Items.Count < 20)
                        edDatabase.DropDownCount = edDatabase.Items.Count;
                    else
                        edDatabase.DropDownCount = 20;
                }
            }
            finally
            {
                DacVcl.StopWait();
                ShowState(false);
            }
        }

        public void cbDirectClick(object Sender)
        {
            // Returns early during initialization or while the box is disabled. The box is
            // disabled while embedded mode is checked, as set by ShowState.
            if (FInDoInit || !cbDirect.Enabled)
                return;
            try
            {
                Assert(this.Connection is TMyConnection);
                // The connection is disconnected before Direct is changed, so the option is never
                // switched on an open connection.
                btDisconnectClick(null);
                ((TMyConnection)(FConnection)).Options.Direct = cbDirect.Checked;
                ChooseExistingConnection();
            }
            finally
            {
                ShowState(false);
            }
        }

        public void cbEmbeddedClick(object Sender)
        {
            if (!cbEmbedded.Enabled)
                return;
            try
            {
                Assert(this.FConnection is TMyConnection);
                // As with the Direct option, the connection is closed before the embedded flag is
                // switched.
                btDisconnectClick(null);
                ((TMyConnection)(FConnection)).Embedded = cbEmbedded.Checked;
                ChooseExistingConnection();
            }
            finally
            {
                ShowState(false);
            }
        }

        public void btAdvancedClick(object Sender)
        {
            TMyEmbConParamsEditorForm EmbConParamsEditorForm;

            // The assertion message is the runtime type name of the connection, or empty when
            // there is none.
            Assert(this.FConnection is TMyEmbConnection, System.Object.ReferenceEquals(FConnection, null) ? "" : FConnection.GetType().Name);
            // Pending edits are pushed into Params first so the dialog opens with them. On Cancel
            // those pushed edits remain in Params. On OK the controls are reloaded from whatever
            // the dialog left there.
            ControlsToParams(((TMyEmbConnection)(FConnection)).Params);
            EmbConParamsEditorForm = new TMyEmbConParamsEditorForm(null, FDADesignUtilsClass);
            try
            {
                EmbConParamsEditorForm.Connection = (TMyEmbConnection)(Connection);
                if (EmbConParamsEditorForm.ShowModal() == Borland.Vcl.Units.Controls.mrOk)
                    ParamsToControls(((TMyEmbConnection)(FConnection)).Params);
            }
            finally
            {
                EmbConParamsEditorForm.Free();
            }
        }

        public void edPortChange(object Sender)
        {
            // Empty text is ignored so that clearing the box while typing does not raise an error.
            // edPortExit applies the default port when focus leaves the box.
            if (FInDoInit || string.IsNullOrEmpty(edPort.Text))
                return;
            try
            {
                Assert(this.Connection is TMyConnection);
                try
                {
                    ((TMyConnection)(Connection)).Port = SysUtils.StrToInt(edPort.Text);
                }
                catch
                {
                    PageControl.ActivePage = shConnect;
                    edPort.SetFocus();
                    edPort.SelectAll();
                    throw;
                }
            }
            finally
            {
                ShowState(false);
            }
        }

        public void edDatabaseExit(object Sender)
        {
            ChooseExistingConnection();
            try
            {
                Connection.Database = edDatabase.Text;
            }
            finally
            {
                ShowState(false);
            }
        }

        public void cbExistingChange(object Sender)
        {
            if (FInDoInit || (cbExisting.ItemIndex < 0))
                return;
            // The selected entry arrives as a list of name=value pairs. A missing or non-numeric
            // "Port" value makes StrToInt throw. When that happens, the finally block still
            // refreshes the controls and clears FInExistingChange.
            TStrings ConnectionStrList = DBToolsClient.GetDBToolsService(DADesignUtilsClass).GetConnectionStrList(cbExisting.Text);
            try
            {
                // FInExistingChange stays set while the loaded values are written, and it is
                // cleared only after ConnToControls has run.
                this.FInExistingChange = true;
                TCustomMyConnection LConnection = Connection;
                if (Connection is TMyConnection)
                {
                    LConnection.Server = ConnectionStrList.get_Values("Host");
                    ((TMyConnection)(Connection)).Port = SysUtils.StrToInt(ConnectionStrList.get_Values("Port"));
                    TMyConnectionSSLOptions SSLOptions = ((TMyConnection)(Connection)).SSLOptions;
                    SSLOptions.CACert = ConnectionStrList.get_Values("SSL CA Cert");
                    SSLOptions.Cert = ConnectionStrList.get_Values("SSL Cert");
                    SSLOptions.Key = ConnectionStrList.get_Values("SSL Key");
                    SSLOptions.ChipherList = ConnectionStrList.get_Values("SSL Cipher List");
                    TMyConnectionOptions Options = ((TMyConnection)(Connection)).Options;
                    Options.Direct = SysUtils.StrToBool(ConnectionStrList.get_Values("Direct"), false);
                    Options.Embedded = SysUtils.StrToBool(ConnectionStrList.get_Values("Embedded"), false);
                }
                if (Connection is TMyEmbConnection)
                {
                    ((TMyEmbConnection)(Connection)).Params.Text = SysUtils.StringReplace(ConnectionStrList.get_Values("Server Parameters"), ";", "\r\n", (TReplaceFlags)(1 << (int)TReplaceFlag.rfReplaceAll));
                    ParamsToControls(((TMyEmbConnection)(FConnection)).Params);
                }
                LConnection.Database = ConnectionStrList.get_Values("Database");
                LConnection.Username = ConnectionStrList.get_Values("User Id");
                LConnection.Password = ConnectionStrList.get_Values("Password");
                LConnection.Options.UseUnicode = SysUtils.StrToBool(ConnectionStrList.get_Values("Unicode"), false);
            }
            finally
            {
                ConnToControls();
                this.FInExistingChange = false;
            }
        }

        public void PageControlChanging(object Sender, ref bool AllowChange)
        {
            // When leaving the embedded-parameters page, its edits are saved into Params so the
            // other pages see current values.
            if (object.Equals(PageControl.ActivePage, shEmbParams) && this.Connection is TMyEmbConnection)
                ControlsToParams(((TMyEmbConnection)(FConnection)).Params);
            ChooseExistingConnection();
        }

        protected internal override TComboBox GetExistingConnectionComboBox()
        {
            return cbExisting;
        }

        /// <summary>
        /// A regular connection adds no condition. Any other connection type requires
        /// Embedded=True.
        /// </summary>
        protected internal override string GetConnectionCondition()
        {
            if (Connection is TMyConnection)
                return "";
            else
                return "Embedded=True";
        }
        
        protected internal TCustomMyConnection GetConnection()
        {
            // The cast throws if FConnection holds a type that is not TCustomMyConnection.
            return (TCustomMyConnection)(FConnection);
        }

        protected internal void SetConnection(TCustomMyConnection Value)
        {
            FConnection = Value;
        }

        protected internal override void DoInit()
        {
            base.DoInit();
            lbVersion.Caption = "5.20.0.12";
            // The embedded-parameters tab is shown only for an embedded connection, and its
            // controls are filled from Params.
            shEmbParams.TabVisible = this.FConnection is TMyEmbConnection;
            if (FConnection is TMyEmbConnection)
                ParamsToControls(((TMyEmbConnection)(FConnection)).Params);
            // The existing-connection row is hidden only while it is still visible, so the layout
            // shift happens once. The form shrinks by 33, and the panel's top moves up by 33 while
            // its height grows by 33, so its bottom edge stays put. The check boxes move up with
            // the panel.
            if (!TDADesignUtilsAlias.DBToolsAvailable(DADesignUtilsClass) && cbExisting.Visible)
            {
                lbExisting.Visible = false;
                cbExisting.Visible = false;
                Height -= 33;
                Panel.Top = Panel.Top - 33;
                Panel.Height = Panel.Height + 33;
                cbLoginPrompt.Top = cbLoginPrompt.Top - 33;
                cbDirect.Top = cbDirect.Top - 33;
                cbEmbedded.Top = cbEmbedded.Top - 33;
            }
        }

        protected internal override void DoActivate()
        {
            base.DoActivate();
            // "Params" opens the embedded tab. Any other non-empty value fails the assertion with
            // that value as the message, and an empty value leaves the default page.
            if (InitialProperty == "Params")
                PageControl.ActivePage = shEmbParams;
            else
                if (!string.IsNullOrEmpty(InitialProperty))
                Assert(false, InitialProperty);
        }

        protected internal override void DoSave()
        {
            base.DoSave();
            if (FConnection is TMyEmbConnection)
                ControlsToParams(((TMyEmbConnection)(FConnection)).Params);
        }

        protected internal override void FillInfo()
        {
            int Save;
            TMyQuery qInfo;

            // The timeout is dropped to 1 while the info is gathered and restored in the finally
            // block, even if the query fails.
            Save = Connection.ConnectionTimeout;
            try
            {
                Connection.ConnectionTimeout = 1; /* let's not wait */
                meInfo.Lines.BeginUpdate();
                base.FillInfo();
                if (Connection.Connected)
                    meInfo.Lines.Text = "MySQL server version: " + Connection.ServerVersion + "\r\n";
                if (Connection.Connected)
                {
                    // A Direct connection reports "Direct" as its client version. Every other case
                    // shows ClientVersion.
                    if ((!(Connection is TMyConnection)) || !((TMyConnection)(Connection)).Options.Direct)
                        meInfo.Lines.Text = meInfo.Lines.Text + "MySQL client version: " + Connection.ClientVersion;
                    else
                        if ((Connection is TMyConnection) && ((TMyConnection)(Connection)).Options.Direct)
                        meInfo.Lines.Text = meInfo.Lines.Text + "MySQL client version: Direct";

                    meInfo.Lines.Text = meInfo.Lines.Text + "\r\n" + "\r\n";

                    qInfo = new TMyQuery(null);
                    try
                    {
                        qInfo.Connection = Connection;
                        qInfo.SQL.Text = "SHOW variables";
                        // FetchAll is set so all rows are fetched when the query opens, before the
                        // loop walks them.
                        qInfo.FetchAll = true;
                        qInfo.Open();
                        while (!qInfo.Eof)
                        {
                            // Each variable name is padded to 33 characters so the values line up
                            // in a column.
                            meInfo.Lines.Add(
                                PadRight(qInfo.Fields.get_Fields(0).AsString, 33) +
                                qInfo.Fields.get_Fields(1).AsString);
                            qInfo.Next();
                        }
                        // Moves the caret back to the start of the memo after the lines are added.
                        meInfo.SelStart = 0;
                    }
                    finally
                    {
                        qInfo.Free();
                    }
                }
            }
            finally
            {
                meInfo.Lines.EndUpdate();
                Connection.ConnectionTimeout = Save;
            }
        }

        protected internal override void ConnToControls()
        {
            base.ConnToControls();
            edDatabase.Text = Connection.Database;
            // A regular connection loads its port, embedded flag and Direct option. An embedded
            // connection clears server and port and locks the embedded box as checked. Any other
            // type fails the assertion, which reports its type name.
            if (FConnection is TMyConnection)
            {
                edPort.Text = SysUtils.IntToStr(((TMyConnection)(FConnection)).Port);
                cbEmbedded.Checked = ((TMyConnection)(FConnection)).Embedded;
                cbDirect.Checked = ((TMyConnection)(FConnection)).Options.Direct;
            }
            else
                if (FConnection is TMyEmbConnection)
            {
                edServer.Text = "";
                edPort.Text = "";
                cbEmbedded.Enabled = false;
                cbEmbedded.Checked = true;
            }
            else
                Assert(false, System.Object.ReferenceEquals(FConnection, null) ? "" : FConnection.GetType().Name);
        }

        protected internal override void ControlsToConn()
        {
            // Only the database name is copied here. The port, embedded and Direct settings are
            // written by their own event handlers.
            Connection.Database = edDatabase.Text;
        }

        protected internal override void ShowState(bool Yellow = false)
        {
            // Embedded mode disables the server, port and Direct controls, and the labels follow
            // their edits.
            edServer.Enabled = !cbEmbedded.Checked;
            edPort.Enabled = !cbEmbedded.Checked;
            cbDirect.Enabled = !cbEmbedded.Checked;
            lbServer.Enabled = edServer.Enabled;
            lbPort.Enabled = edPort.Enabled;
            base.ShowState(Yellow);
        }

        protected internal void ParamsToControls(TStrings Params)
        {
            // The value options are read as name=value lines. Each flag is checked only when a
            // line matches its name exactly, so a line such as "--flush=1" leaves cbFlush
            // unchecked.
            edBaseDir.Text = Params.get_Values("--basedir");
            edDataDir.Text = Params.get_Values("--datadir");
            edTempDir.Text = Params.get_Values("--tempdir");
            edCharsetsDir.Text = Params.get_Values("--character-sets-dir");
            edLanguage.Text = Params.get_Values("--language");
            edBinaryLog.Text = Params.get_Values("--log-bin");
            edBinaryLogIndex.Text = Params.get_Values("--log-bin-index");

            cbInnoDBSafeBinLog.Checked = Params.IndexOf("--innodb-safe-binlog") != -1;
            cbFlush.Checked = Params.IndexOf("--flush") != -1;
            cbSkipInnoDB.Checked = Params.IndexOf("--skip-innodb") != -1;
            cbSkipGrantTables.Checked = Params.IndexOf("--skip-grant-tables") != -1;
            cbLogShortFormat.Checked = Params.IndexOf("--log-short-format") != -1;
        }

        protected internal void ControlsToParams(TStrings Params)
        {
            // The text values are trimmed before storing. The flags are added or removed as bare
            // lines by SetBoolParam.
            Params.set_Values("--basedir", SysUtils.Trim(edBaseDir.Text));
            Params.set_Values("--datadir", SysUtils.Trim(edDataDir.Text));
            Params.set_Values("--tempdir", SysUtils.Trim(edTempDir.Text));
            Params.set_Values("--character-sets-dir", SysUtils.Trim(edCharsetsDir.Text));
            Params.set_Values("--language", SysUtils.Trim(edLanguage.Text));
            Params.set_Values("--log-bin", SysUtils.Trim(edBinaryLog.Text));
            Params.set_Values("--log-bin-index", SysUtils.Trim(edBinaryLogIndex.Text));

            SetBoolParam(Params, cbInnoDBSafeBinLog, "--innodb-safe-binlog");
            SetBoolParam(Params, cbFlush, "--flush");
            SetBoolParam(Params, cbSkipInnoDB, "--skip-innodb");
            SetBoolParam(Params, cbSkipGrantTables, "--skip-grant-tables");
            SetBoolParam(Params, cbLogShortFormat, "--log-short-format");
        }

        protected internal override void GetServerList(TStrings List)
        {
            base.GetServerList(List);
            TStringList hServerList = new TStringList();
            try
            {
                // Names from MyAccess are merged into the base list without duplicates, compared
                // case-insensitively. For example, "LOCALHOST" is skipped when "localhost" is
                // already present. Names are added with their original case. The check runs
                // against the growing List, so a duplicate inside hServerList is also added only
                // once.
                MyAccess.GetServerList(hServerList);
                for (int j = 0; j < hServerList.Count; j++)
                {
                    string us = SysUtils.UpperCase(hServerList.get_Strings(j));
                    bool found = false;
                    for (int k = 0; k < List.Count; k++)
                    {
                        string lus = SysUtils.UpperCase(List.get_Strings(k));
                        if (SysUtils.CompareStr(us, lus) == 0)
                        {
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                        List.Add(hServerList.get_Strings(j));
                }
            }
            finally
            {
                hServerList.Free();
            }
        }

        /// <summary>
        /// Hides the base property with the narrower connection type and keeps it out of the
        /// property browser.
        /// </summary>
        [Browsable(false)]
        public new TCustomMyConnection Connection
        {
            get
            {
                return GetConnection();
            }
            set
            {
                SetConnection(value);
            }
        }

        public TMyConnectionEditorForm(Component Owner, TDADesignUtilsAlias.TDADesignUtilsClass DADesignUtilsClass)
            : base(Owner, DADesignUtilsClass)
        {
        }

        /// <summary>
        /// Appends spaces until the string reaches ResultLength. For example, "port" with length 33
        /// gets 29 spaces. A null string gets ResultLength spaces, and a string already longer gets
        /// none, because Count is negative and the loop never runs.
        /// </summary>
        private static string PadRight(string S, ushort ResultLength)
        {
            string Result = S;
            int Count = ResultLength - (S == null ? 0 : S.Length);
            for (int i = 1; i <= Count; i++)
                Result += " ";
            return Result;
        }

        /// <summary>
        /// A checked box adds the flag line only when it is absent. An unchecked box removes only
        /// the first line that matches exactly.
        /// </summary>
        private static void SetBoolParam(TStrings Params, TCheckBox CheckBox, string ParamName)
        {
            int i;

            i = Params.IndexOf(ParamName);

            if (CheckBox.Checked)
            {
                if (i == -1)
                    Params.Add(ParamName);
            }
            else
            {
                if (i != -1)
                    Params.Delete(i);
            }
        }

        /// <summary>
        /// Throws EAssertionFailed in every build configuration. The check is not compiled out.
        /// </summary>
        private static void Assert(bool Condition, string Message = "Assertion failure")
        {
            if (!Condition)
                throw new EAssertionFailed(Message);
        }
    }

    [Borland.Delphi.TUnitName("JallaRel.MyDac.Design.MyCommandEditor")]
    public class TMyCommandEditorForm : TDASQLEditorForm
    {
        /// <summary>
        /// The frames are created and assigned before base.DoInit runs. The parameter and
        /// stored-procedure frames use the My-specific types, while the SQL and macro frames use
        /// the generic ones.
        /// </summary>
        protected internal override void DoInit()
        {
            FSQLFrame = (TDASQLFrame)AddTab(typeof(TDASQLFrame), shSQL);
            FParamsFrame = (TDAParamsFrame)AddTab(typeof(TMyParamsFrame), shParameters);
            FMacrosFrame = (TDAMacrosFrame)AddTab(typeof(TDAMacrosFrame), shMacros);
            FSPCallFrame = (TDASPCallFrame)AddTab(typeof(TMySPCallFrame), shGeneratorSPC);
            base.DoInit();
        }

        protected internal override void DoError(System.Exception E)
        {
            // EMyError goes to MyCommandEditor.DoError with this form. All other exceptions use
            // the base handling.
            if (E is EMyError)
                MyCommandEditor.DoError(this, (EMyError)(E));
            else
                base.DoError(E);
        }

        /// <summary>
        /// Re-declared only to hide the SQL property from the property browser. Get and set pass
        /// straight through to the base.
        /// </summary>
        [Browsable(false)]
        public new TCustomDASQL SQL
        {
            get
            {
                return base.SQL;
            }
            set
            {
                base.SQL = value;
            }
        }

        public TMyCommandEditorForm(Component Owner, TDADesignUtilsAlias.TDADesignUtilsClass DADesignUtilsClass)
            : base(Owner, DADesignUtilsClass)
        {
        }
    }
}
