/*
 * Maps a single database table onto a smart-query dataset by generating its SELECT text on demand
 * instead of taking user-written SQL. Setting the table name, ordering, read-only state or key
 * fields usually empties SQL, and outside the first component-state flag (bit 0x0001) that is what
 * marks the text as stale. PrepareSQL regenerates the text only while SQL is empty, and
 * OpenCursor, Prepare and Execute all call it before handing off to the base class. Provider hooks
 * turn incoming parameters into a WHERE clause, and EmptyTable truncates the table through the
 * connection and refreshes an open dataset.
 */
using System;
using Borland.Vcl;
using Borland.Delphi;
using JallaRel.Dac;
using Borland.Vcl.Units;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi.Units;
using JallaRel.Dac.Units;
using DelphiSystem = Borland.Delphi.Units.System;

namespace JallaRel.Odac
{
    [TUnitName("JallaRel.Odac.OraSmart")]
    public partial class TOraTable : TCustomSmartQuery
    {
        /// <summary>
        /// Holds the trimmed table name, and empty means no table is chosen. PrepareSQL and
        /// EmptyTable raise a database error while it is empty, and PSGetTableName reports it in
        /// upper case.
        /// </summary>
        internal string FTableName;
        /// <summary>
        /// Ordering text handed unchanged to GenerateTableSQL, and it is stored as given without
        /// trimming.
        /// </summary>
        internal string FOrderFields;

        /// <summary>
        /// The incoming value is compared untrimmed against the stored trimmed name, so " EMP"
        /// against a stored "EMP" still counts as a change and resets SQL and key fields again.
        /// </summary>
        internal void SetTableName(string Value)
        {
            if (DelphiSystem.StrComp(Value, FTableName) != 0)
            {
                // The name reads as empty while SQL and KeyFields are being reset below, and it
                // gets its new value only at the end.
                FTableName = "";
                if (((int)TComponentHelper.get_ComponentState(this) & (0x0001)) == 0)
                {
                    // Emptying SQL makes the next PrepareSQL call rebuild the SELECT text for the
                    // new table.
                    SQL.Clear();

                    // Key fields belong to the old table, so they are dropped. The exception is
                    // the pseudo-column ROWID in any letter case, which stays valid for any table.
                    if (DelphiSystem.StrComp(MemUtils.AnsiUpperCase(KeyFields), "ROWID") != 0)
                        KeyFields = "";
                }
                FTableName = SysUtils.Trim(Value);
            }
        }

        /// <summary>
        /// Changing the ordering invalidates the generated SQL. Open is called afterwards only if
        /// the dataset was active before the change, so the new order is taken up on the next open.
        /// </summary>
        internal void SetOrderFields(string Value)
        {
            if (DelphiSystem.StrComp(Value, FOrderFields) != 0)
            {
                bool bActive = this.Active;
                FOrderFields = Value;
                if (((int)TComponentHelper.get_ComponentState(this) & (0x0001)) == 0)
                {
                    // Emptying the text is skipped under the first component-state flag, so a
                    // value read in with the component keeps any SQL that is already there.
                    SQL.Text = "";
                }
                if (bActive)
                    this.Open();
            }
        }

        /// <summary>
        /// Plain pass-through to the inherited read-only state, used by the ReadOnly property
        /// getter.
        /// </summary>
        internal bool GetReadOnly()
        {
            bool result = base.ReadOnly;
            return result;
        }

        /// <summary>
        /// Gives the provider the table name in upper case, for example "emp" becomes "EMP".
        /// </summary>
        override protected internal string PSGetTableName()
        {
            string result = MemUtils.AnsiUpperCase(this.TableName);
            return result;
        }

        /// <summary>
        /// When the provider's parameter count differs from the current one, the SQL is rebuilt
        /// with one equality test per parameter joined by AND. After that the base class copies the
        /// values in either way.
        /// </summary>
        override protected internal void PSSetParams(TParams AParams)
        {
            // Equal counts are taken to mean the WHERE clause already matches, so the SQL is left
            // alone.
            if (Params.Count != AParams.Count)
            {
                SQL.Text = "";
                string S = "";
                for (int i = 0; i < AParams.Count; i++)
                {
                    if (DelphiSystem.StrComp(S, "") != 0)
                        S = S + " AND ";
                    // With parameters ID and DEPT this builds "ID = :ID AND DEPT = :DEPT". With no
                    // parameters S stays empty and no WHERE clause is added.
                    S = S + AParams[i].Name + " = :" + AParams[i].Name;
                }
                // SQL was emptied above, so this call regenerates the base SELECT before AddWhere
                // appends to it. It raises if no table name is set.
                PrepareSQL();
                if (DelphiSystem.StrComp(S, "") != 0)
                    AddWhere(S);
            }
            base.PSSetParams(AParams);
        }

        /// <summary>
        /// An empty command text is ignored. Any other text is taken as a table name and goes
        /// through SetTableName, which resets the SQL.
        /// </summary>
        override protected internal void PSSetCommandText([In] string CommandText)
        {
            if (DelphiSystem.StrComp(CommandText, "") != 0)
                TableName = CommandText;
        }

        /// <summary>
        /// Acts only on a real change. The SQL is emptied only when no key fields are set, so a
        /// later PrepareSQL fetches keys and regenerates.
        /// </summary>
        override protected void SetReadOnly(bool Value)
        {
            if (Value != ReadOnly)
            {
                if (((int)TComponentHelper.get_ComponentState(this) & (0x0001)) == 0)
                {
                    if (DelphiSystem.StrComp(KeyFields, "") == 0)
                        SQL.Text = "";
                }
                base.SetReadOnly(Value);
            }
        }

        /// <summary>
        /// While no SQL has been generated, the filter is only stored in the field and the base
        /// handling is skipped. Once text exists, the base class applies the filter to it.
        /// </summary>
        override protected void SetFilterSQL(string Value)
        {
            if (SQL.Count == 0)
                FFilterSQL = Value;
            else
                base.SetFilterSQL(Value);
        }

        /// <summary>
        /// Generates the table SELECT only when SQL is empty, so text that is already present, even
        /// if hand-set, is kept. It raises a database error when no table name is set.
        /// </summary>
        public void PrepareSQL()
        {
            if (SQL.Count == 0)
            {
                if (DelphiSystem.StrComp(TableName, "") == 0)
                    Db.DatabaseError(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.STableNameNotDefined), null);
                // Makes sure FDataSetService exists before it is asked for key fields and the SQL
                // generator.
                CheckDataSetService();
                // Empty key fields are filled from the database's key list for the table, and they
                // are set before SQL.Text. SetKeyFields in this class empties SQL.Text on a key
                // change, so this order keeps that from wiping the generated text.
                if (DelphiSystem.StrComp(KeyFields, "") == 0)
                    KeyFields = FDataSetService.GetDBKeyList(TableName);
                // The Oracle SQL generator builds the SELECT from the table name and OrderFields.
                // An empty OrderFields is passed through unchanged.
                SQL.Text = ((TCustomOraSQLGenerator)((TCustomOraDataSetService)FDataSetService).SQLGeneratorOf).GenerateTableSQL(TableName, OrderFields);
            }
        }

        /// <summary>
        /// SQL must exist before the base class opens the cursor, so opening a table with empty SQL
        /// regenerates it first.
        /// </summary>
        override protected void OpenCursor(bool InfoQuery)
        {
            PrepareSQL();
            base.OpenCursor(InfoQuery);
        }

        /// <summary>
        /// Prepares the SQL text first, so preparing on the server always has text to work with.
        /// </summary>
        override public void Prepare()
        {
            PrepareSQL();
            base.Prepare();
        }
        
        /// <summary>
        /// Same order as Prepare: generate the SQL if needed, then execute through the base class.
        /// </summary>
        override public void Execute()
        {
            PrepareSQL();
            base.Execute();
        }
        
        /// <summary>
        /// Creates TOraTableOptions so that GetOptions can cast base.Options to that type.
        /// </summary>
        override protected TDADataSetOptions CreateOptions()
        {
            TDADataSetOptions result = new TOraTableOptions(this);
            return result;
        }

        /// <summary>
        /// After the base copy, the SQL text, table name and order are written straight into the
        /// target's fields. This skips SetTableName and SetOrderFields, which would clear the
        /// copied SQL and key fields again.
        /// </summary>
        override protected void AssignTo(MarshalByRefObject Dest)
        {
            base.AssignTo(Dest);
            if (Dest is TOraTable)
            {
                (Dest as TOraTable).SQL.Text = this.SQL.Text;
                (Dest as TOraTable).FTableName = this.TableName;
                (Dest as TOraTable).FOrderFields = this.OrderFields;
            }
        }

        /// <summary>
        /// The "as" cast yields null if the options object is of some other type.
        /// </summary>
        protected internal TOraTableOptions GetOptions()
        {
          TOraTableOptions result = base.Options as TOraTableOptions;
            return result;
        }
  
        /// <summary>
        /// Copies the values into the existing options object through Assign, and does not replace
        /// the reference.
        /// </summary>
        protected internal void SetOptions(TOraTableOptions Value)
        {
          Options.Assign(Value);
        }
        
        /// <summary>
        /// Compares the trimmed new value with the current keys, so " ID " against "ID" is no
        /// change and the SQL is kept. A real change empties the SQL so it is regenerated.
        /// </summary>
        override protected void SetKeyFields(string Value)
        {
            if (DelphiSystem.StrComp(SysUtils.Trim(Value), KeyFields) != 0)
            {
                base.SetKeyFields(Value);
                if (((int)TComponentHelper.get_ComponentState(this) & (0x0001)) == 0)
                  SQL.Text = "";
            }
        }

        /// <summary>
        /// Removes every row of the named table with TRUNCATE TABLE. It raises first if no table
        /// name is set.
        /// </summary>
        public void EmptyTable()
        {
            if (DelphiSystem.StrComp(TableName, "") == 0)
                Db.DatabaseError(Borland.Delphi.Units.System.LoadResString(typeof(DAConsts), DAConsts.STableNameNotDefined), null);
            // Opens or borrows the connection for the statement. The finally block always calls
            // EndConnection to pair with it, even if the truncate or refresh throws.
            BeginConnection(true);
            try
            {
                // The statement is passed with a one-element argument array holding a single null
                // variant.
                UsedConnection().ExecSQL("TRUNCATE TABLE " + TableName, new object[] { Variants.Null() });
                // An open dataset still holds the old rows, so it is refreshed to show the emptied
                // table. A closed one is left closed.
                if (Active)
                    base.Refresh();
            }
            finally
            {
                EndConnection();
            }
        }

        /// <summary>
        /// Reports the SQL as generated by the component and not written by the user.
        /// </summary>
        override protected bool SQLAutoGenerated()
        {
            bool result = true;
            return result;
        }

        #region Propertires

        /// <summary>
        /// Setting it goes through SetTableName, which trims the name and resets SQL and, except
        /// for ROWID, key fields.
        /// </summary>
        [Browsable(true)]
        public string TableName
        {
            get 
            {
              return FTableName;
            }
            set 
            {
                SetTableName(value);
            }
        }

        /// <summary>
        /// Setting it goes through SetOrderFields, which empties the generated SQL and calls Open
        /// if the dataset was active.
        /// </summary>
        [Browsable(true)]
        public string OrderFields
        {
            get
            {
              string result = FOrderFields;
                return result;
            }
            set
            {
                SetOrderFields(value);
            }
        }

        [Browsable(true)]
        public string MasterFields
        {
            get
            {
              string result = base.MasterFields;
              return result;
            }
            set
            {
              base.MasterFields = value;
            }
        }

        [Browsable(true)]
        public string DetailFields
        {
            get
            {
              string result = base.DetailFields;
              return result;
            }
            set
            {
              base.DetailFields = value;
            }
        }

        [Browsable(true)]
        public TDataSource MasterSource
        {
          get
          {
            TDataSource result = base.MasterSource;
            return result;
          }
          set
          {
            base.MasterSource = value;
          }
        }

        /// <summary>
        /// The setter goes through the override of SetReadOnly in this class, which may empty SQL
        /// before calling the base class.
        /// </summary>
        [Browsable(true), DefaultValue((bool)false)]
        public bool ReadOnly
        {
            get
            {
                bool result = GetReadOnly();
                return result;
            }
            set
            {
                SetReadOnly(value);
            }
        }
        
        [Browsable(true),DefaultValue((short)0)]
        public TCheckMode CheckMode
        {
            get
            {
              TCheckMode result = base.CheckMode;
                return result;
            }
            set
            {
                base.CheckMode = value;
            }
        }

        /// <summary>
        /// Read and written through the base property. Inside this class, keys set through
        /// SetKeyFields empty the SQL when they change.
        /// </summary>
        [Browsable(true)]
        public string KeyFields
        {
            get
            {
              string result = base.KeyFields;
                return result;
            }
            set
            {
                base.KeyFields = value;
            }
        }

        [Browsable(true)]
        public string KeySequence
        {
            get
            {
              string result = base.KeySequence;
                return result;
            }
            set
            {
                base.KeySequence = value;
            }
        }

        [Browsable(true),DefaultValue((short)1)]
        public TSequenceMode SequenceMode
        {
            get
            {
              TSequenceMode result = base.SequenceMode;
                return result;
            }
            set
            {
                base.SequenceMode = value;
            }
        }

        [Browsable(true),DefaultValue((bool)false)]
        public bool DMLRefresh
        {
            get
            {
              bool result = base.DMLRefresh;
                return result;
            }
            set
            {
                base.DMLRefresh = value;
            }
        }

        [Browsable(true),DefaultValue((bool)false)]
        public bool SmartRefresh
        {
            get
            {
              bool result = base.SmartRefresh;
                return result;
            }
            set
            {
                base.SmartRefresh = value;
            }
        }

        /// <summary>
        /// Re-declared with add and remove accessors that forward to the base event, so the same
        /// handler list is used.
        /// </summary>
        new public event TDataSetNotifyEvent AfterSmartRefresh
        {
            add
            {
                base.AfterSmartRefresh += value;
            }
            remove
            {
                base.AfterSmartRefresh -= value;
            }
        }
        
        new public event TDataSetNotifyEvent RefreshFields
        {
            add
            {
                base.RefreshFields += value;
            }
            remove
            {
                base.RefreshFields -= value;
            }
        }

        [Browsable(true)]
        new public TOraSession Session
        {
            get
            {
              TOraSession result = base.Session;
                return result;
            }
            set
            {
                base.Session = value;
            }
        }

        [Browsable(true)]
        public string FilterSQL
        {
            get
            {
              string result = base.FilterSQL;
                return result;
            }
            set
            {
                base.FilterSQL = value;
            }
        }

        [Browsable(true), DefaultValue((bool)false)]
        public bool Debug
        {
            get
            {
              bool result = base.Debug;
                return result;
            }
            set
            {
                base.Debug = value;
            }
        }

        /// <summary>
        /// The getter casts the base parameters to TOraParams, and the cast throws if they are of
        /// some other type.
        /// </summary>
        new public  TOraParams Params
        {
          get
          {
            TOraParams result = (TOraParams)base.Params;
            return result;
          }
          set 
          {
            base.Params = value;
          }
        }

        /// <summary>
        /// Forwards the base decision on whether Params is serialized with the component.
        /// </summary>
        new public bool stored_Params()
        {
            bool result = base.stored_Params();
            return result;
        }

        /// <summary>
        /// DefaultValue tells the designer that 25 is the default, so that value is not written out
        /// when the component is saved.
        /// </summary>
        [Browsable(true), DefaultValue((int)25)]
        new public int FetchRows
        {
          get
          {
            int result = base.FetchRows;
            return result;
          }
          set 
          {
            base.FetchRows = value;
          }
        }

        [Browsable(true), DefaultValue((bool)false)]
        new public bool FetchAll
        {
          get
          {
            bool result = base.FetchAll;
            return result;
          }
          set 
          {
            base.FetchAll = value;
          }
        }

        [Browsable(true),DefaultValue((bool)false)]
        new public bool NonBlocking
        {
          get
          {
            bool result = base.NonBlocking;
            return result;
          }
          set 
          {
            base.NonBlocking = value;
          }
        }

        [Browsable(true), DefaultValue((bool)false)]
        new public bool UniDirectional
        {
          get
          {
            bool result = base.UniDirectional;
            return result;
          }
          set 
          {
            base.UniDirectional = value;
          }
        }

        [Browsable(true),DefaultValue((bool)false)]
        new public bool CachedUpdates
        {
          get
          {
            bool result = base.CachedUpdates;
            return result;
          }
          set 
          {
            base.CachedUpdates = value;
          }
        }

        [Browsable(true),DefaultValue((bool)true)]
        new public bool AutoCommit
        {
          get
          {
            bool result = base.AutoCommit;
            return result;
          }
          set 
          {
            base.AutoCommit = value;
          }
        }

        [Browsable(true),DefaultValue((short)1)]
        new public TLockMode LockMode
        {
          get
          {
            TLockMode result = base.LockMode;
            return result;
          }
          set 
          {
            base.LockMode = value;
          }
        }

        [Browsable(true),DefaultValue((short)0)]
        new public TRefreshOptions RefreshOptions
        {
          get
          {
            TRefreshOptions result = base.RefreshOptions;
            return result;
          }
          set 
          {
            base.RefreshOptions = value;
          }
        }

        [Browsable(true)]
        new public TOraChangeNotification ChangeNotification
        {
          get
          {
            TOraChangeNotification result = base.ChangeNotification;
            return result;
          }
          set 
          {
            base.ChangeNotification = value;
          }
        }

        new public bool LocalConstraints
        {
          get
          {
            bool result = base.get_LocalConstraints();
            return result;
          }
          set 
          {
            base.set_LocalConstraints(value);
          }
        }

        new public bool stored_LocalConstraints()
        {
            bool result = base.stored_LocalConstraints();
            return result;
        }

        new public TRefreshMode RefreshMode
        {
          get
          {
            TRefreshMode result = base.get_RefreshMode();
            return result;
          }
          set 
          {
            base.set_RefreshMode(value);
          }
        }

        new public bool stored_RefreshMode()
        {
            bool result = base.stored_RefreshMode();
            return result;
        }

        new public TOraDataSetOptionsDS OptionsDS
        {
          get
          {
            TOraDataSetOptionsDS result = base.get_OptionsDS();
            return result;
          }
          set 
          {
            base.set_OptionsDS(value);
          }
        }

        new public bool stored_OptionsDS()
        {
            bool result = base.stored_OptionsDS();
            return result;
        }

        new public TUpdateErrorEvent OnUpdateError
        {
          get
          {
            TUpdateErrorEvent result = base.OnUpdateError;
            return result;
          }
          set 
          {
            base.OnUpdateError = value;
          }
        }

        new public TUpdateRecordEvent OnUpdateRecord
        {
          get
          {
            TUpdateRecordEvent result = base.OnUpdateRecord;
            return result;
          }
          set 
          {
            base.OnUpdateRecord = value;
          }
        }

        [Browsable(true)]
        new public TOraUpdateSQL UpdateObject
        {
          get
          {
            TOraUpdateSQL result = base.UpdateObject;
            return result;
          }
          set 
          {
            base.UpdateObject = value;
          }
        }
        
        /// <summary>
        /// Setting it forwards to the base class. Opening then reaches OpenCursor in this class,
        /// which generates the SQL first.
        /// </summary>
        [Browsable(true),DefaultValue((bool)false)]
        new public bool Active
        {
          get
          {
            bool result = base.Active;
            return result;
          }
          set 
          {
            base.Active = value;
          }
        }

        [Browsable(true),DefaultValue((bool)true)]
        new public bool AutoCalcFields
        {
          get
          {
            bool result = base.AutoCalcFields;
            return result;
          }
          set 
          {
            base.AutoCalcFields = value;
          }
        }
        
        [Browsable(true),DefaultValue((bool)false)]
        new public bool Filtered
        {
          get
          {
            bool result = base.Filtered;
            return result;
          }
          set 
          {
            base.Filtered = value;
          }
        }

        [Browsable(true)]
        new public string Filter
        {
          get
          {
            string result = base.Filter;
            return result;
          }
          set 
          {
            base.Filter = value;
          }
        }

        [Browsable(true),DefaultValue((short)0)]
        new public TFilterOptions FilterOptions
        {
          get
          {
            TFilterOptions result = base.FilterOptions;
            return result;
          }
          set 
          {
            base.FilterOptions = value;
          }
        }

        [Browsable(true)]
        new public string IndexFieldNames
        {
          get
          {
            string result = base.IndexFieldNames;
            return result;
          }
          set 
          {
            base.IndexFieldNames = value;
          }
        }

        [Browsable(true),DefaultValue((bool)false)]
        new public bool ObjectView
        {
          get
          {
            bool result = base.ObjectView;
            return result;
          }
          set 
          {
            base.ObjectView = value;
          }
        }

        /// <summary>
        /// This handler property and the ones after it only forward to the base class. Assigning
        /// one replaces the stored handler and does not add to it.
        /// </summary>
        new public TDataSetNotifyEvent BeforeOpen
        {
          get
          {
            TDataSetNotifyEvent result = base.BeforeOpen;
            return result;
          }
          set 
          {
            base.BeforeOpen = value;
          }
        }

        new public TDataSetNotifyEvent AfterOpen
        {
          get
          {
            TDataSetNotifyEvent result = base.AfterOpen;
            return result;
          }
          set 
          {
            base.AfterOpen = value;
          }
        }

        new public TDataSetNotifyEvent BeforeClose
        {
          get
          {
            TDataSetNotifyEvent result = base.BeforeClose;
            return result;
          }
          set 
          {
            base.BeforeClose = value;
          }
        }

        new public TDataSetNotifyEvent AfterClose
        {
          get
          {
            TDataSetNotifyEvent result = base.AfterClose;
            return result;
          }
          set 
          {
            base.AfterClose = value;
          }
        }

        new public TDataSetNotifyEvent BeforeInsert
        {
          get
          {
            TDataSetNotifyEvent result = base.BeforeInsert;
            return result;
          }
          set 
          {
            base.BeforeInsert = value;
          }
        }

        new public TDataSetNotifyEvent AfterInsert
        {
          get
          {
            TDataSetNotifyEvent result = base.AfterInsert;
            return result;
          }
          set 
          {
            base.AfterInsert = value;
          }
        }

        new public TDataSetNotifyEvent BeforeEdit
        {
          get
          {
            TDataSetNotifyEvent result = base.BeforeEdit;
            return result;
          }
          set 
          {
            base.BeforeEdit = value;
          }
        }

        new public TDataSetNotifyEvent AfterEdit
        {
          get
          {
            TDataSetNotifyEvent result = base.AfterEdit;
            return result;
          }
          set 
          {
            base.AfterEdit = value;
          }
        }

        new public TDataSetNotifyEvent BeforePost
        {
          get
          {
            TDataSetNotifyEvent result = base.BeforePost;
            return result;
          }
          set 
          {
            base.BeforePost = value;
          }
        }

        new public TDataSetNotifyEvent AfterPost
        {
          get
          {
            TDataSetNotifyEvent result = base.AfterPost;
            return result;
          }
          set 
          {
            base.AfterPost = value;
          }
        }

        new public TDataSetNotifyEvent BeforeCancel
        {
          get
          {
            TDataSetNotifyEvent result = base.BeforeCancel;
            return result;
          }
          set 
          {
            base.BeforeCancel = value;
          }
        }

        new public TDataSetNotifyEvent AfterCancel
        {
          get
          {
            TDataSetNotifyEvent result = base.AfterCancel;
            return result;
          }
          set 
          {
            base.AfterCancel = value;
          }
        }

        new public TDataSetNotifyEvent BeforeDelete
        {
          get
          {
            TDataSetNotifyEvent result = base.BeforeDelete;
            return result;
          }
          set 
          {
            base.BeforeDelete = value;
          }
        }

        new public TDataSetNotifyEvent AfterDelete
        {
          get
          {
            TDataSetNotifyEvent result = base.AfterDelete;
            return result;
          }
          set 
          {
            base.AfterDelete = value;
          }
        }

        new public TDataSetNotifyEvent BeforeScroll
        {
          get
          {
            TDataSetNotifyEvent result = base.BeforeScroll;
            return result;
          }
          set 
          {
            base.BeforeScroll = value;
          }
        }

        new public TDataSetNotifyEvent AfterScroll
        {
          get
          {
            TDataSetNotifyEvent result = base.AfterScroll;
            return result;
          }
          set 
          {
            base.AfterScroll = value;
          }
        }

        new public TDataSetNotifyEvent OnCalcFields
        {
          get
          {
            TDataSetNotifyEvent result = base.OnCalcFields;
            return result;
          }
          set 
          {
            base.OnCalcFields = value;
          }
        }

        new public TDataSetErrorEvent OnDeleteError
        {
          get
          {
            TDataSetErrorEvent result = base.OnDeleteError;
            return result;
          }
          set 
          {
            base.OnDeleteError = value;
          }
        }

        new public TDataSetErrorEvent OnEditError
        {
          get
          {
            TDataSetErrorEvent result = base.OnEditError;
            return result;
          }
          set 
          {
            base.OnEditError = value;
          }
        }

        new public TFilterRecordEvent OnFilterRecord
        {
          get
          {
            TFilterRecordEvent result = base.OnFilterRecord;
            return result;
          }
          set 
          {
            base.OnFilterRecord = value;
          }
        }

        new public TDataSetNotifyEvent OnNewRecord
        {
          get
          {
            TDataSetNotifyEvent result = base.OnNewRecord;
            return result;
          }
          set 
          {
            base.OnNewRecord = value;
          }
        }

        new public TDataSetErrorEvent OnPostError
        {
          get
          {
            TDataSetErrorEvent result = base.OnPostError;
            return result;
          }
          set 
          {
            base.OnPostError = value;
          }
        }

        new public TDataSetNotifyEvent AfterRefresh
        {
          get
          {
            TDataSetNotifyEvent result = base.AfterRefresh;
            return result;
          }
          set 
          {
            base.AfterRefresh = value;
          }
        }

        new public TDataSetNotifyEvent BeforeRefresh
        {
          get
          {
            TDataSetNotifyEvent result = base.BeforeRefresh;
            return result;
          }
          set 
          {
            base.BeforeRefresh = value;
          }
        }

        /// <summary>
        /// Read-only, because only a getter forwards to the base field collection.
        /// </summary>
        [Browsable(true)]
        new public  TFields Fields
        {
          get
          {
            TFields result = base.Fields;
            return result;
          }
        }

        /// <summary>
        /// Reading returns the typed options object, or null if it is not TOraTableOptions.
        /// Assigning copies values in through SetOptions and keeps the same object.
        /// </summary>
        [Browsable(true)]
        public TOraTableOptions Options
        {
          get
          {
            TOraTableOptions result = GetOptions();
            return result;
          }
          set 
          {
            SetOptions(value);
          }
        }
        #endregion

        /// <summary>
        /// The owner is passed to the base constructor. Table name and order start empty, so
        /// PrepareSQL raises until a table name is set.
        /// </summary>
        public TOraTable(Component Owner) : base(Owner)
        {
        }
        
        /// <summary>
        /// Forces the Units.OraSmart type initializer to run before TOraTable is first used, so
        /// anything that initializer sets up already exists.
        /// </summary>
        static TOraTable() 
        {
            RuntimeHelpers.RunClassConstructor(typeof(Units.OraSmart).TypeHandle);
        }
    }
}
