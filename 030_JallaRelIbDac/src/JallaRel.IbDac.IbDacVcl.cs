/*
 * Provides a connect dialog for TIBCConnection. It fills the connection from saved registry
 * values, shows the connect form and, on success, writes the values back. Execute first snapshots
 * the username, password, server, database and protocol. Its finally block restores them unless
 * the form returned true, so a cancel or an exception leaves the connection as it was. Saved
 * values live under GetKeyPath() plus "Connect\" and the application title. A list of recently
 * used servers is kept as numbered "Server N" subkeys of the "Connect" key. The remaining members
 * re-declare base-class properties so that designer attributes can be attached.
 */
using System;
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.IbDac.Units;
namespace JallaRel.IbDac
{
    /// <exclude />
    [TUnitName("JallaRel.IbDac.IbDacVcl")]
    public partial class TIBCConnectDialog : TCustomConnectDialog
    {
        /// <summary>
        /// Label text for the database field. It is set to "Database" by the constructor and by
        /// SetLabelSet for any set other than lsCustom.
        /// </summary>
        protected internal string FDatabaseLabel;

        protected internal string FProtocolLabel;

        /// <returns>Connection object of this dialog</returns>
        internal TIBCConnection GetConnection()
        {
            TIBCConnection Result;
            // The base Connection is cast without a check, so a connection of another type raises
            // an invalid cast here.
            Result = (TIBCConnection)(System.Object)base.Connection;
            return Result;
        }

        /// <summary>
        /// The base class resets its own labels. Unless Value is lsCustom, the database and protocol labels
        /// are reset here to match.
        /// </summary>
        protected override void SetLabelSet(TLabelSet Value)
        {
            base.SetLabelSet(Value);
            if (Value == TLabelSet.lsCustom)
                return;
            FDatabaseLabel = "Database";
            FProtocolLabel = "Protocol";
        }

        [return: TAliasType(typeof(TClass))]
        protected override TClass DefDialogClass()
        {
            TClass Result;
            Result = TIBCConnectForm.MetaTIBCConnectForm.Instance;
            return Result;
        }

        /// <summary>
        /// Registry root for everything Execute stores. The leading backslash makes the path
        /// absolute rather than relative to the current key.
        /// </summary>
        protected override String GetKeyPath()
        {
            String Result;
            Result = "\\SOFTWARE\\JallaRel\\IBDAC\\";
            return Result;
        }

        /// <summary>
        /// Used both as the value name for the saved server and as the prefix of the numbered
        /// "Server N" subkeys.
        /// </summary>
        protected override string GetServerStoreName()
        {
            string Result;
            Result = "Server";
            return Result;
        }

        public TIBCConnectDialog(Component Owner)
            : base(Owner)
        {
            FDatabaseLabel = "Database";
            FProtocolLabel = "Protocol";
        }

        public override bool Execute()
        {
            TRegistry r;
            bool Result;
            string un;
            string pw;
            string svr;
            string db;
            TIBCProtocol op;
            string DatabaseStoreName;
            string ProtocolStoreName;
            int I;
            int J;
            int N;
            string kp;
            TStrings lst;
            bool Opened;
            bool IsIDE;
            r = null;
            un = null;
            pw = null;
            svr = null;
            db = null;
            Result = false;
            // A missing connection raises a database error before anything is read.
            if (Connection == null)
                Db.DatabaseError(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), "JallaRel.Dac.DAConsts:SConnectionNotDefined"), (Component)null);
            // These values are restored in the finally block whenever Result stays false,
            // including when an exception escapes.
            un = Connection.Username;
            pw = Connection.Password;
            svr = Connection.Server;
            db = Connection.Database;
            op = Connection.Options.Protocol;
            DatabaseStoreName = "Database";
            ProtocolStoreName = "Protocol";
            // Example: for an application titled "MyApp" the key is
            // "\SOFTWARE\JallaRel\IBDAC\Connect\MyApp".
            kp = GetKeyPath() + "Connect\\" + DacVcl.ApplicationTitle();
            lst = null;
            try
            {
                if (StoreLogInfo)
                {
                    r = new TRegistry();
                    // Opened with create set to false, so a first run with no saved key loads
                    // nothing.
                    Opened = r.OpenKey(kp, false);
                    // IsIDE is true when the application title begins with either of the two
                    // prefixes tested here. In that case saved values only fill fields that are
                    // empty.
                    IsIDE = (Borland.Delphi.Units.System.Pos("Delphi", DacVcl.ApplicationTitle()) == 1) || (Borland.Delphi.Units.System.Pos("C++Builder", DacVcl.ApplicationTitle()) == 1);
                    if (Opened && (!IsIDE || string.IsNullOrEmpty(Connection.Username)) && r.ValueExists("Username"))
                        Connection.Username = r.ReadString("Username");
                    // The password is cleared when passwords are not saved outside the IDE, or
                    // when the username differs from the original. The comparison ignores case, so
                    // "Admin" against "ADMIN" keeps the password.
                    if ((!SavePassword && !IsIDE) || (SysUtils.AnsiCompareText(Connection.Username, un) != 0))
                        Connection.Password = "";
                    // Server, database and protocol are loaded as one unit, gated only on whether
                    // the server is empty.
                    if (Opened && (!IsIDE || string.IsNullOrEmpty(Connection.Server)))
                    {
                        if (r.ValueExists(GetServerStoreName()))
                            Connection.Server = r.ReadString(GetServerStoreName());
                        if (r.ValueExists(DatabaseStoreName))
                            Connection.Database = r.ReadString(DatabaseStoreName);
                        if (r.ValueExists(ProtocolStoreName))
                            Connection.Options.Protocol = (TIBCProtocol)(byte)r.ReadInteger(ProtocolStoreName);
                    }
                    if (Opened)
                        r.CloseKey();
                }
                // With no form procedure registered, Result is false and the finally block
                // restores the original values.
                if (DBAccess.ShowConnectFormProc != null)
                    Result = DBAccess.ShowConnectFormProc(this);
                else
                    Result = false;
                // r is always assigned in this branch, because it is created above whenever
                // StoreLogInfo is true.
                if (Result && StoreLogInfo)
                {
                    if (r.OpenKey(kp, true))
                    {
                        r.WriteString("Username", Connection.Username);
                        r.WriteString(GetServerStoreName(), Connection.Server);
                        r.WriteString(DatabaseStoreName, Connection.Database);
                        r.WriteInteger(ProtocolStoreName, (byte)Connection.Options.Protocol);
                        r.CloseKey();
                    }
                    // The recent-server list is only kept when the "Connect" key already exists;
                    // it is never created here.
                    if (r.OpenKey(GetKeyPath() + "Connect", false))
                    {
                        lst = new TStringList();
                        IbDacVcl.GetIBCServerList(lst, true, true);
                        I = lst.IndexOf(Connection.Server) + 1;
                        if (I > 0)
                            r.MoveKey(SysUtils.Format("%s %d", new Object[] { GetServerStoreName(), I }), SysUtils.Format("%s %d", new Object[] { GetServerStoreName(), 0 }), true);
                        else
                            I = lst.Count + 1;
                        // The path is relative, so "Server 0" is opened or created under the
                        // "Connect" key that is currently open.
                        r.OpenKey(SysUtils.Format("%s %d", new Object[] { GetServerStoreName(), 0 }), true);
                        r.WriteString(GetServerStoreName(), Connection.Server);
                        r.WriteInteger(ProtocolStoreName, (byte)Connection.Options.Protocol);
                        lst.Clear();
                        IbDacVcl.GetIBCDatabaseList(0, lst, true);
                        // The current database is always written first as "Database 1". Other
                        // databases follow from "Database 2", skipping case-insensitive matches.
                        // Example: with [x, Y, z] and current "y", this writes y, then x, then z.
                        r.WriteString(SysUtils.Format("%s %d", new Object[] { DatabaseStoreName, 1 }), Connection.Database);
                        N = 2;
                        for (J = 0; J <= lst.Count - 1; J++)
                            if (SysUtils.AnsiCompareText(lst.get_Strings(J), Connection.Database) != 0)
                            {
                                r.WriteString(SysUtils.Format("%s %d", new Object[] { DatabaseStoreName, N }), lst.get_Strings(J));
                                N++;
                            }
                        r.CloseKey();
                        // The key is reopened because the current key is still "Server 0", and the
                        // shift below must work on the "Connect" key.
                        r.OpenKey(GetKeyPath() + "Connect", false);
                        // Slots 0 to I-1 are shifted up by one, starting from the top, so each
                        // move lands on an empty slot. Example: with I = 2, "Server 2" was already
                        // moved out, so 1 goes to 2 and 0 goes to 1, and the current server ends
                        // as "Server 1".
                        for (N = I - 1; N >= 0; N--)
                            if (r.KeyExists(SysUtils.Format("%s %d", new Object[] { GetServerStoreName(), N })))
                                r.MoveKey(SysUtils.Format("%s %d", new Object[] { GetServerStoreName(), N }), SysUtils.Format("%s %d", new Object[] { GetServerStoreName(), N + 1 }), true);
                        r.CloseKey();
                    }
                }
            }
            finally
            {
                // Results in a restore on cancel, on a missing form procedure and on any exception
                // thrown after the snapshot.
                if (!Result)
                {
                    Connection.Username = un;
                    Connection.Password = pw;
                    Connection.Server = svr;
                    Connection.Database = db;
                    Connection.Options.Protocol = op;
                }
                TObjectHelper.Free(lst);
                TObjectHelper.Free(r);
            }
            return Result;
        }

        /// <summary>
        /// Overrides GetServerList method which is used to fill Server ComboBox list
        /// </summary>
        /// <param name="List">Combobox list to fill</param>
        public override void GetServerList(TStrings List)
        {
            IbDacVcl.GetIBCServerList(List, false, true);
        }

        /// <summary>
        /// Connect - information for connecting
        /// </summary>
        [Browsable(false)]
        public TIBCConnection Connection
        {
            get
            {
                TIBCConnection Result;
                Result = GetConnection();
                return Result;
            }
        }

        /// <summary>
        /// DatabaseLabel - label text for database edit editbox
        /// </summary>
        [Browsable(true)]
        public string DatabaseLabel
        {
            get
            {
                string Result;
                Result = FDatabaseLabel;
                return Result;
            }

            set
            {
                FDatabaseLabel = value;
            }
        }

        /// <summary>
        /// ProtocolLabel - label text for protocol edit editbox
        /// </summary>
        [Browsable(true)]
        public string ProtocolLabel
        {
            get
            {
                string Result;
                Result = FProtocolLabel;
                return Result;
            }

            set
            {
                FProtocolLabel = value;
            }
        }

        /// <summary>
        /// This and the properties below re-declare base properties only to attach designer
        /// attributes. Each getter and setter passes straight through to the base class.
        /// </summary>
        [Browsable(true)]
        [DefaultValue((short)3)]
        public new ushort Retries
        {
            get
            {
                ushort Result;
                Result = base.Retries;
                return Result;
            }

            set
            {
                base.Retries = value;
            }
        }

        [DefaultValue((short)0)]
        [Browsable(true)]
        public new bool SavePassword
        {
            get
            {
                bool Result;
                Result = base.SavePassword;
                return Result;
            }

            set
            {
                base.SavePassword = value;
            }
        }

        /// <summary>
        /// Name of the form class to show. It is passed through to the base class unchanged.
        /// </summary>
        [Browsable(true)]
        public new string DialogClass
        {
            get
            {
                string Result;
                Result = base.DialogClass;
                return Result;
            }

            set
            {
                base.DialogClass = value;
            }
        }

        /// <summary>
        /// Caption - connect dialog caption
        /// </summary>
        [Browsable(true)]
        public new string Caption
        {
            get
            {
                string Result;
                Result = base.Caption;
                return Result;
            }

            set
            {
                base.Caption = value;
            }
        }

        /// <summary>
        /// UsernameLabel - label text for username edit editbox
        /// </summary>
        [Browsable(true)]
        public new string UsernameLabel
        {
            get
            {
                string Result;
                Result = base.UsernameLabel;
                return Result;
            }

            set
            {
                base.UsernameLabel = value;
            }
        }

        /// <summary>
        /// PasswordLabel - label text for password edit editbox
        /// </summary>
        [Browsable(true)]
        public new string PasswordLabel
        {
            get
            {
                string Result;
                Result = base.PasswordLabel;
                return Result;
            }

            set
            {
                base.PasswordLabel = value;
            }
        }

        /// <summary>
        /// ServerLabel - label text for server edit editbox
        /// </summary>
        [Browsable(true)]
        public new string ServerLabel
        {
            get
            {
                string Result;
                Result = base.ServerLabel;
                return Result;
            }

            set
            {
                base.ServerLabel = value;
            }
        }

        /// <summary>
        /// ConnectButton - caption of connect button
        /// </summary>
        [Browsable(true)]
        public new string ConnectButton
        {
            get
            {
                string Result;
                Result = base.ConnectButton;
                return Result;
            }

            set
            {
                base.ConnectButton = value;
            }
        }

        /// <summary>
        /// CancelButton - caption of cancel button
        /// </summary>
        [Browsable(true)]
        public new string CancelButton
        {
            get
            {
                string Result;
                Result = base.CancelButton;
                return Result;
            }

            set
            {
                base.CancelButton = value;
            }
        }

        /// <summary>
        /// LabelSet - set of labels used in connect dialog
        /// </summary>
        [Browsable(true)]
        [DefaultValue((short)1)]
        public new TLabelSet LabelSet
        {
            get
            {
                TLabelSet Result;
                Result = base.LabelSet;
                return Result;
            }

            set
            {
                base.LabelSet = value;
            }
        }

        /// <summary>
        /// StoreLogInfo - toggles storing login information in system registry
        /// </summary>
        [Browsable(true)]
        [DefaultValue((short)(-1))]
        public new bool StoreLogInfo
        {
            get
            {
                bool Result;
                Result = base.StoreLogInfo;
                return Result;
            }

            set
            {
                base.StoreLogInfo = value;
            }
        }
    }

}
