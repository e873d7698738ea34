/*
 * Edits update statements for a dataset at design time. DoActivate clones the editor's dataset
 * into a private copy, and all later work runs on that copy until DoFinish frees it. The user
 * picks a table; GetFields reads its key and data columns into two list boxes, and
 * UpdateControlsState enables the statement check boxes based on the current selections.
 * btGenerateClick builds a table description from the selected columns and generates one statement
 * per checked type. It then writes each statement into the edited component and switches the
 * editor to its update SQL frame.
 */
namespace JallaRel.Dac.Design
{
  using System;
  using System.ComponentModel;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;
  using Borland.Delphi;
  using Borland.Delphi.Units;
  using Borland.Vcl;
  using Borland.Vcl.Units;
  using Borland.Vcl.Design.Expert;
  using JallaRel.Dac;

  [TUnitName("JallaRel.Dac.Design.DASQLGeneratorFrame")]
  public partial class TDASQLGeneratorFrame : TCRFrame
  {
    /// <summary>
    /// Size of the per-type arrays; statement types are indexed by ordinal from 0 to 9.
    /// </summary>
    private const int StatementTypeCount = 10;

    public TPanel pnSQLGenerator;

    public TLabel lbTableName;
    public TComboBox cbTables;

    public TLabel lbKeyFieldsLabel;
    public TListBox lbKeyFields;

    public TLabel lbUpdateFieldsLabel;
    public TListBox lbUpdateFields;

    public TButton btGetFields;
    public TCheckBox cbInsert;
    public TCheckBox cbUpdate;
    public TCheckBox cbDelete;
    public TCheckBox cbRefresh;
    public TCheckBox cbQuoteFields;
    public TCheckBox cbLock;
    public TButton btGenerate;

    /// <summary>
    /// Private copy of the edited dataset, created in DoActivate and freed in DoFinish; SQL and
    /// options are changed on this copy, not on the original.
    /// </summary>
    protected internal TCustomDADataSet FLocalDataSet;
    protected internal TNotifyEvent FOnChange;
    /// <summary>
    /// When true, UpdateControlsState does nothing.
    /// </summary>
    protected internal bool FLockUpdateControlsState;
    /// <summary>
    /// The query used to read the table's columns, usually "SELECT * FROM" the selected table,
    /// which btGenerateClick reloads before opening the copy.
    /// </summary>
    protected internal string FLastGeneratedSQL;
    /// <summary>
    /// Trimmed origin SQL recorded when InitTables last auto-selected the first table, so the
    /// choice is not repeated until the SQL changes.
    /// </summary>
    protected internal string FLastOriginSQL;
    /// <summary>
    /// SQL text of the copy as it was at activation; GetFields restores it before reading the
    /// origin key and data fields.
    /// </summary>
    protected internal string FOldSQL;
    protected internal string FOldUpdatingTable;
    protected internal bool FPromptlyServerRead;
    protected internal bool FParseTableNames;
    protected internal bool FActivated;

    public override TWinControl ActiveControl()
    {
      return cbTables;
    }

    public void pnSQLGeneratorResize(Object Sender)
    {
      // Splits the space between the two list boxes evenly with an 8 pixel gap, keeping the update
      // list's right edge fixed; e.g. key left 8, update left 200 and width 150 give right edge
      // 350, both widths 167, and update left 183.
      lbKeyFields.Width = (lbUpdateFields.Left + lbUpdateFields.Width - lbKeyFields.Left - 8) / 2;
      lbUpdateFields.Left = lbUpdateFields.Left - (lbKeyFields.Width - lbUpdateFields.Width);
      lbUpdateFields.Width = lbKeyFields.Width;
      lbUpdateFieldsLabel.Left = lbUpdateFields.Left;
    }

    public void btGetFieldsClick(Object Sender)
    {
      GetFields(false);
    }

    public void cbTablesChange(Object Sender)
    {
      // Any table change invalidates the listed columns; fields are fetched at once only when the
      // normalized name is already a known entry.
      ClearFields();

      if (FPromptlyServerRead && cbTables.Items.IndexOf(SelectedTableName()) != -1)
        GetFields(false);

      UpdateControlsState();
    }

    public void cbIUDRClick(Object Sender)
    {
      UpdateControlsState();
    }

    public void btGenerateClick(Object Sender)
    {
      TStatementType i = default(TStatementType);
      int j;
      TStatementTypes StatementTypes;
      int KeyIdx;
      TKeyAndDataFields KeyAndDataFields = default(TKeyAndDataFields);
      TCRTableInfo tinfo;
      TDAUpdateSQLFrame frm;
      string OldSQL;
      bool OldActive;
      var GeneratedSQLs = new string[StatementTypeCount];
      bool savedQuoteNames;
      // Forced read makes sure the copy is set up for the selected table without refilling or
      // reselecting the list boxes.
      GetFields(true);

      OldSQL = LocalDataSet.SQL.Text;
      OldActive = LocalDataSet.Active;
      savedQuoteNames = LocalDataSet.Options.QuoteNames;
      try
      {
        // The copy must hold the field-reading query before being opened so that GetFieldDesc
        // below finds the listed columns.
        if (LocalDataSet.SQL.Text != FLastGeneratedSQL)
          LocalDataSet.SQL.Text = FLastGeneratedSQL;
        OpenDataSet(true);

        tinfo = TablesInfo.TableInfoClass.Create(null) as TCRTableInfo;
        try
        {
          tinfo.IsView = false;
          tinfo.TableName = NormSelectedTableName();
          tinfo.TableNameFull = tinfo.TableName;
          tinfo.TableAlias = "";

          // Arrays are sized by the selection count, clamped so a negative SelCount cannot give a
          // negative length.
          KeyAndDataFields.KeyFieldDescs = new TCRFieldDesc[global::System.Math.Max(lbKeyFields.SelCount, 0)];
          KeyIdx = 0;
          for (j = 0; j <= lbKeyFields.Items.Count - 1; j++)
            if (lbKeyFields.get_Selected(j))
            {
              KeyAndDataFields.KeyFieldDescs[KeyIdx] = (TCRFieldDesc)LocalDataSet.GetFieldDesc(lbKeyFields.Items.get_Strings(j));
              KeyIdx++;
            }

          KeyAndDataFields.DataFieldDescs = new TCRFieldDesc[global::System.Math.Max(lbUpdateFields.SelCount, 0)];
          KeyIdx = 0;
          for (j = 0; j <= lbUpdateFields.Items.Count - 1; j++)
            if (lbUpdateFields.get_Selected(j))
            {
              KeyAndDataFields.DataFieldDescs[KeyIdx] = (TCRFieldDesc)LocalDataSet.GetFieldDesc(lbUpdateFields.Items.get_Strings(j));
              KeyIdx++;
            }

          // The quote option is applied only while generating and is restored in the outer
          // finally.
          LocalDataSet.Options.QuoteNames = cbQuoteFields.Checked;

          TDBAccessUtils.SQLGenerator(LocalDataSet).DesignMode = true;
          StatementTypes = Editor.DADesignUtilsClass.GetStatementTypes();
          // A statement is generated only when its type is both supported by the editor and
          // checked with an enabled, visible box.
          for (i = 0; (int)i < StatementTypeCount; i++)
          {
            if (InStatementTypes(StatementTypes, i) && cbChecked(i))
            {
              GeneratedSQLs[(int)i] = GenerateSQLforUpdTable(tinfo, KeyAndDataFields, i, false);
              Modified = true;
            }
          }
        }
        finally
        {
          tinfo.Free();
        }
      }
      finally
      {
        // Restores the saved quote option; the saved SQL text is put back only when the copy was
        // closed before.
        LocalDataSet.Options.QuoteNames = savedQuoteNames;
        if (!OldActive)
          LocalDataSet.SQL.Text = OldSQL;
      }

      // Results are written to the edited component only after the copy's state is restored.
      for (i = 0; (int)i < StatementTypeCount; i++)
      {
        if (InStatementTypes(StatementTypes, i) && cbChecked(i))
          Editor.DADesignUtilsClass.SetSQL(Editor.LocalComponent, GeneratedSQLs[(int)i], i);
      }

      frm = null;

      if (FEditor is TDAUpdateSQLEditorForm)
        frm = (FEditor as TDAUpdateSQLEditorForm).UpdateSQLFrame;
      else if (FEditor is TDAQueryEditorForm)
        frm = (FEditor as TDAQueryEditorForm).UpdateSQLFrame;

      // Selects the first generated statement type in the update SQL frame so that it is shown on
      // activation.
      for (i = 0; (int)i < StatementTypeCount; i++)
      {
        if (InStatementTypes(StatementTypes, i) && cbChecked(i))
        {
          frm.SetStatementType(i);
          break;
        }
      }

      if (FEditor is TDAUpdateSQLEditorForm)
        (FEditor as TDAUpdateSQLEditorForm).ActivateFrame(frm);
      else
        (FEditor as TDAQueryEditorForm).ActivateFrame(frm);
    }

    protected internal virtual void GenerateSelectFromAllFields()
    {
      // Default query used to read every column of the chosen table; subclasses may override it.
      LocalDataSet.SQL.Text = "SELECT * FROM " + SelectedTableName();
    }

    public void lbUpdateFieldsClick(Object Sender)
    {
      UpdateControlsState();
    }

    public void cbTablesDropDown(Object Sender)
    {
      // With parsed table names the list is rebuilt on every drop-down; otherwise it is filled
      // once, when a connection exists and the list is empty.
      if (FParseTableNames)
        InitTables(false);
      else if (TDBAccessUtils.UsedConnection(LocalDataSet) != null && cbTables.Items.Count == 0)
      {
        InitTables(false);
        cbTablesChange(null);
      }
    }

    protected internal void SetFilterSQL(string Value, [DefaultParameterValue(false)] bool Open)
    {
      bool savedDebug;
      savedDebug = LocalDataSet.Debug;
      try
      {
        // Debug output is turned off while the filter changes and restored even if opening fails.
        LocalDataSet.Debug = false;
        LocalDataSet.FilterSQL = Value;
        if (Open)
          LocalDataSet.Open();
      }
      finally
      {
        LocalDataSet.Debug = savedDebug;
      }
    }

    /// <summary>
    /// Opens the copy with the filter "1=0" so the server returns structure but no rows; returns
    /// false on failure, or rethrows when RaiseException is true.
    /// </summary>
    protected internal bool OpenDataSet([DefaultParameterValue(false)] bool RaiseException)
    {
      bool Result = true;

      try
      {
        Editor.CheckConnection(LocalDataSet);
        SetFilterSQL("1=0", true);
      }
      catch (Exception)
      {
        Result = false;
        if (RaiseException)
          throw;
      }

      return Result;
    }

    protected internal void InitTables([DefaultParameterValue(false)] bool DeleteBadTableNames)
    {
      int i;
      int idx;
      int TableIdx;
      cbTables.Items.BeginUpdate();
      try
      {
        // Entries whose object is null were never filled by GetFields, which tags each loaded
        // table with this frame; they are removed when requested.
        if (DeleteBadTableNames)
        {
          i = 0;
          while (i < cbTables.Items.Count)
          {
            if (cbTables.Items.get_Objects(i) == null)
              cbTables.Items.Delete(i);
            else
              i++;
          }
        }
        // Sets the empty-result filter before TablesInfo is read.
        SetFilterSQL("1=0", false);
        TableIdx = -1;
        if (FParseTableNames || OpenDataSet(false))
        {
          for (i = 0; i <= TablesInfo.Count - 1; i++)
          {
            // The first table of the query is remembered as the default choice; duplicates are not
            // added twice.
            string _text = SysUtils.Trim(TablesInfo[i].TableName);
            idx = cbTables.Items.IndexOf(_text);
            if (idx == -1)
              idx = cbTables.Items.Add(_text);
            if (i == 0)
              TableIdx = idx;
          }
        }

        // An empty combo takes the dataset's previous updating table; otherwise the first query
        // table is auto-selected only when the origin SQL changed since the last auto-selection.
        if (SysUtils.Trim(cbTables.Text) == "" && FOldUpdatingTable != "")
          cbTables.Text = FOldUpdatingTable;
        else if (TableIdx != -1 && (SysUtils.Trim(OriginLocalDataSet.SQL.Text) != FLastOriginSQL) && cbTables.Items.get_Strings(TableIdx) != cbTables.Text)
        {
          FLastOriginSQL = SysUtils.Trim(OriginLocalDataSet.SQL.Text);
          ClearFields();
          cbTables.ItemIndex = TableIdx;
        }
      }
      finally
      {
        cbTables.Items.EndUpdate();
      }
    }

    protected internal void ClearFields()
    {
      lbKeyFields.Items.Clear();
      lbUpdateFields.Items.Clear();
    }

    /// <summary>
    /// Reads columns only when both lists are empty or Forced is set, and only when a table name is
    /// entered; runs two passes over the copy.
    /// </summary>
    protected internal void GetFields([DefaultParameterValue(false)] bool Forced)
    {
      KeyDataOrigin origin = default(KeyDataOrigin);

      origin.Forced = Forced;

      if (!(FieldListsEmpty(this) || origin.Forced) ||
          UnqSelectedTableName() == "")
        return; 

      if (TDBAccessUtils.UsedConnection(LocalDataSet) != null)
        Editor.CheckConnection(LocalDataSet);

      try
      {
        // Origin lists hold the key and data columns of the original query and decide which items
        // start selected.
        origin.OriginKeyList = new TStringList();
        origin.OriginDataList = new TStringList();

        if (FOldSQL != LocalDataSet.SQL.Text)
          LocalDataSet.SQL.Text = FOldSQL;
        // First pass on the original SQL collects the origin columns; it skips reading when the
        // lists already hold items.
        ReadFields(this, ref origin, true);

        // When nothing is listed, the field-reading query is rebuilt for the selected table;
        // otherwise the last one is reused.
        if (lbKeyFields.Items.Count == 0 && lbUpdateFields.Items.Count == 0)
        {
          GenerateSelectFromAllFields();
          FLastGeneratedSQL = LocalDataSet.SQL.Text;
        }
        else
          LocalDataSet.SQL.Text = FLastGeneratedSQL;

        // Second pass reads the columns of the field-reading query and, unless forced, fills the
        // list boxes; a failing open raises here.
        ReadFields(this, ref origin, false);

        int tableIdx = cbTables.Items.IndexOf(SelectedTableName());
        if (tableIdx < 0)
          tableIdx = cbTables.Items.Add(SelectedTableName());
        // Tags the table entry as read so InitTables(true) keeps it.
        cbTables.Items.set_Objects(tableIdx, this);
      }
      finally
      {
        origin.OriginKeyList.Free();
        origin.OriginDataList.Free();
      }
    }

    protected internal virtual void UpdateControlsState()
    {
      if (!FLockUpdateControlsState)
      {
        bool TableNameGot;
        TStatementType ST = default(TStatementType);

        TStatementTypes statementTypes = (TStatementTypes)TDBAccessUtils.GetUpdateSQLStatementTypes(LocalDataSet);
        string TableName = SelectedTableName();
        TableNameGot = TableName != "";
        // Get Fields stays enabled only while the update field list is empty.
        SetControlEnabled(btGetFields, TableNameGot &&
          lbUpdateFields.Items.Count + lbUpdateFields.Items.Count == 0);
        // Insert needs data fields; Update and Refresh need key and data fields; Delete and Lock
        // need key fields.
        SetControlEnabled(cbInsert, TableNameGot &&
          lbUpdateFields.SelCount > 0);
        SetControlEnabled(cbUpdate, TableNameGot &&
          lbKeyFields.SelCount > 0 && lbUpdateFields.SelCount > 0);
        SetControlEnabled(cbDelete, TableNameGot &&
          lbKeyFields.SelCount > 0);
        SetControlEnabled(cbRefresh, TableNameGot &&
          lbKeyFields.SelCount > 0 && lbUpdateFields.SelCount > 0);
        SetControlEnabled(cbLock, TableNameGot &&
          lbKeyFields.SelCount > 0);
        
        // TableNameGot is reused: it ends true when some supported type is checked, or when no
        // type is supported, and gates Generate and Quote.
        if (TableNameGot)
          for (ST = 0; (int)ST < StatementTypeCount; ST++)
          {
            if (InStatementTypes(statementTypes, ST))
            {
              TableNameGot = cbChecked(ST);
              if (TableNameGot)
                break;
            }
          }

        SetControlEnabled(btGenerate, TableNameGot);
        SetControlEnabled(cbQuoteFields, TableNameGot);
      }
    }

    protected internal virtual string GenerateSQLforUpdTable(TCRTableInfo TableInfo, [In] TKeyAndDataFields KeyAndDataFields, [In] TStatementType StatementType, [In] bool ModifiedFieldsOnly)
    {
      return TDBAccessUtils.SQLGenerator(LocalDataSet).GenerateSQLforUpdTable(TableInfo, KeyAndDataFields, (JallaRel.Dac.TStatementType)StatementType, ModifiedFieldsOnly, null, -1);
    }

    protected internal TCheckBox[] statementCheckBoxes;

    /// <summary>
    /// Tests a bit in the type set; e.g. a set value of 5 contains ordinals 0 and 2 but not 1.
    /// Ordinals outside 0 to 15 give false.
    /// </summary>
    private static bool InStatementTypes(TStatementTypes StatementTypes, TStatementType StatementType)
    {
      return (int)StatementType >= 0 && (int)StatementType < 16 && ((int)StatementTypes & (1 << (int)StatementType)) != 0;
    }

    protected internal TCustomDADataSet LocalDataSet
    {
      get
      {
        return FLocalDataSet;
      }
    }

    protected internal TCustomDADataSet OriginLocalDataSet
    {
      get
      {
        return GetOriginLocalDataSet();
      }
    }

    protected internal virtual TCRTablesInfo GetTablesInfo()
    {
      return TDBAccessUtils.GetTablesInfo(LocalDataSet);
    }

    protected internal TCRTablesInfo TablesInfo
    {
      get
      {
        return GetTablesInfo();
      }
    }

    /// <summary>
    /// Name in the dataset's quoting style, used for lookups and queries; NormSelectedTableName
    /// uses no quoting and UnqSelectedTableName strips quotes. All return an empty string when
    /// TablesInfo is null.
    /// </summary>
    protected internal virtual string SelectedTableName()
    {
      string Result;
      if (TablesInfo != null)
        Result = TablesInfo.TableInfoClass.NormalizeName(SysUtils.Trim(cbTables.Text), LocalDataSet.Options.QuoteNames);
      else
        Result = "";
      return Result;
    }

    protected internal virtual string NormSelectedTableName()
    {
      string Result;
      if (TablesInfo != null)
        Result = TablesInfo.TableInfoClass.NormalizeName(SysUtils.Trim(cbTables.Text), false);
      else
        Result = "";
      return Result;
    }

    protected internal string UnqSelectedTableName()
    {
      string Result;
      if (TablesInfo != null)
        Result = TCRTableInfo.UnQuote(TablesInfo.TableInfoClass, SysUtils.Trim(cbTables.Text));
      else
        Result = "";
      return Result;
    }

    /// <summary>
    /// Finds the edited dataset from whichever editor form hosts this frame; returns null for any
    /// other editor.
    /// </summary>
    protected internal TCustomDADataSet GetOriginLocalDataSet()
    {
      TCustomDADataSet Result = null;
      if (FEditor is TDAQueryEditorForm)
        Result = (TCustomDADataSet)(object)(FEditor as TDAQueryEditorForm).LocalComponent;
      else if (FEditor is TDAUpdateSQLEditorForm)
        Result = (FEditor as TDAUpdateSQLEditorForm).LocalDataSet;
      return Result;
    }

    protected internal void SetControlEnabled(TControl Control, bool Value)
    {
      // Moves focus to the parent before disabling the focused control.
      if (!Value && object.Equals(Editor.ActiveControl, Control))
        Editor.ActiveControl = Control.Parent;
      Control.Enabled = Value;
    }

    protected internal bool cbChecked(TStatementType StatementType)
    {
      // Types without a check box have a null slot and count as unchecked.
      TCheckBox cb = statementCheckBoxes[(int)StatementType];
      bool Result = cb != null && cb.Enabled && cb.Checked && cb.Visible;
      return Result;
    }

    protected internal override void DoActivate()
    {
      // Creates a fresh instance of the original's class and copies it, so changes never touch the
      // edited component directly.
      FLocalDataSet = (TCustomDADataSet)TComponentHelper.Create(OriginLocalDataSet.ClassType(), null);
      FLocalDataSet.Assign(OriginLocalDataSet);
      TDBAccessUtils.SetDesigning(FLocalDataSet, (OriginLocalDataSet.ComponentState & TComponentState.csDesigning) != 0, true);
      FOldUpdatingTable = TDBAccessUtils.GetUpdatingTable(LocalDataSet);
      string oldSQL = LocalDataSet.SQL.Text;
      try
      {
        // FOldSQL and the control states are set in the finally block, even when activation fails.
        base.DoActivate();

        if (OriginLocalDataSet.SQL.Text != LocalDataSet.SQL.Text)
          LocalDataSet.SQL = OriginLocalDataSet.SQL;
        // The quote check box takes the dataset option only on the first activation and keeps the
        // user's choice after that.
        if (!FActivated)
          cbQuoteFields.Checked = LocalDataSet.Options.QuoteNames;
        // Tables are reloaded either when parsing names, or when connected, reading promptly and
        // the SQL differs from the last activation.
        if (TDBAccessUtils.UsedConnection(LocalDataSet) != null && TDBAccessUtils.UsedConnection(LocalDataSet).Connected && FOldSQL != LocalDataSet.SQL.Text && FPromptlyServerRead || FParseTableNames)
          InitTables(FParseTableNames);
        FActivated = true;
      }
      finally
      {
        FOldSQL = oldSQL;
        UpdateControlsState();
      }

      if (FPromptlyServerRead)
        GetFields(false);
    }

    protected internal override void DoFinish()
    {
      base.DoFinish();
      FLocalDataSet.Free();
      FLocalDataSet = null;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public TNotifyEvent get_OnChange()
    {
      return FOnChange;
    }

    [MethodImpl(MethodImplOptions.Synchronized)]
    public void set_OnChange(TNotifyEvent Value)
    {
      FOnChange = Value;
    }

    /// <summary>
    /// Holds a single handler: add replaces any previous one, and remove clears it whatever handler
    /// is given.
    /// </summary>
    [Browsable(false)]
     public event TNotifyEvent OnChange
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        set_OnChange(value);
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        set_OnChange(null);
      }
    }

    private static bool FieldListsEmpty([In] TDASQLGeneratorFrame Self)
    {
      bool Result;
      if (Self.lbKeyFields.Items.Count == 0 && Self.lbUpdateFields.Items.Count == 0)
        Result = true;
      else
        Result = false;
      return Result;
    }

    /// <summary>
    /// Items start selected only when both lists were empty; data columns also appear in the key
    /// list, unselected.
    /// </summary>
    private static void FillFieldLists([In] ref KeyDataOrigin origin, [In] TDASQLGeneratorFrame Self)
    {
      bool Selected;
      int I;

      try
      {
        Selected = FieldListsEmpty(Self);
        for (I = 0; I < (origin.KeyAndDataFields.KeyFieldDescs != null ? origin.KeyAndDataFields.KeyFieldDescs.Length : 0); I++)
          AddField(Self.lbKeyFields, origin.KeyAndDataFields.KeyFieldDescs[I].ActualName, origin.OriginKeyList, Selected);
        for (I = 0; I < (origin.KeyAndDataFields.DataFieldDescs != null ? origin.KeyAndDataFields.DataFieldDescs.Length : 0); I++)
        {
          AddField(Self.lbKeyFields, origin.KeyAndDataFields.DataFieldDescs[I].ActualName, origin.OriginKeyList, false);
          AddField(Self.lbUpdateFields, origin.KeyAndDataFields.DataFieldDescs[I].ActualName, origin.OriginDataList, Selected);
        }
      }
      catch (Exception)
      {
        // A failure leaves no partly filled lists.
        Self.ClearFields();
        throw;
      }
    }

    /// <summary>
    /// Skips names already listed; with an empty origin list every new item takes Selected,
    /// otherwise only names in the origin list do.
    /// </summary>
    private static void AddField(TListBox LB, string Name, [In] TStringList FieldList, bool Selected)
    {
      if (LB.Items.IndexOf(Name) < 0)
      {
        if (Selected && FieldList.Count != 0)
          Selected = FieldList.IndexOf(Name) >= 0;
        LB.set_Selected(LB.Items.Add(Name), Selected);
      }
    }

    private static void ReadFields([In] TDASQLGeneratorFrame Self, [In] ref KeyDataOrigin origin, bool OriginFields)
    {

      int i;
      if (OriginFields)
      {
        // Origin pass starts from empty arrays so a skipped read leaves nothing stale.
        origin.KeyAndDataFields.KeyFieldDescs = new TCRFieldDesc[0];
        origin.KeyAndDataFields.DataFieldDescs = new TCRFieldDesc[0];
      }

      if (!Self.OpenDataSet(!OriginFields) || OriginFields && !FieldListsEmpty(Self))
        return; 

      // A table the query does not know clears both lists.
      if (Self.TablesInfo.IndexByName(Self.SelectedTableName()) == -1)
      {
        Self.ClearFields();
        return; 
      }

      TDBAccessUtils.SetUpdatingTable(Self.LocalDataSet, Self.SelectedTableName());
      TDBAccessUtils.GetKeyAndDataFields(Self.LocalDataSet, out origin.KeyAndDataFields, false);

      if (OriginFields)
      {
        for (i = 0; i < (origin.KeyAndDataFields.KeyFieldDescs != null ? origin.KeyAndDataFields.KeyFieldDescs.Length : 0); i++)
          origin.OriginKeyList.Add(origin.KeyAndDataFields.KeyFieldDescs[i].ActualName);
        for (i = 0; i < (origin.KeyAndDataFields.DataFieldDescs != null ? origin.KeyAndDataFields.DataFieldDescs.Length : 0); i++)
          origin.OriginDataList.Add(origin.KeyAndDataFields.DataFieldDescs[i].ActualName);
      }
      else if (!origin.Forced)
      {
        try
        {
          FillFieldLists(ref origin, Self);
        }
        finally
        {
          Self.UpdateControlsState();
        }
      }
    }

    public TDASQLGeneratorFrame(Component AOwner)
      : base(AOwner)
    {
      // Only five types have check boxes; other slots stay null.
      statementCheckBoxes = new TCheckBox[StatementTypeCount];
      statementCheckBoxes[(int)TStatementType.stInsert] = cbInsert;
      statementCheckBoxes[(int)TStatementType.stUpdate] = cbUpdate;
      statementCheckBoxes[(int)TStatementType.stDelete] = cbDelete;
      statementCheckBoxes[(int)TStatementType.stRefresh] = cbRefresh;
      statementCheckBoxes[(int)TStatementType.stLock] = cbLock;
      FPromptlyServerRead = true;
      FParseTableNames = false;
      FActivated = false;
    }
  }
}
