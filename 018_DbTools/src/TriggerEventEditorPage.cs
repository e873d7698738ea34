/*
 * Maps an Oracle trigger's timing and events onto a WinForms page and writes user changes back
 * into it. LoadToControls parses the trigger's Type and Event strings into radio buttons and check
 * boxes, and UpdateTrigger rebuilds both strings from the controls. Other handlers write the
 * table, owner, update columns and referencing aliases straight into the trigger, then call
 * OnDbObjectChanged. UpdateControls shows pnTable for TABLE or VIEW triggers and pnSchema for
 * DATABASE or SCHEMA triggers, and enables only the options valid for that kind. Every handler
 * except chkUpdate_CheckedChanged does nothing while the inherited loading flag is set.
 */
using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Data.Oracle;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;

internal class TriggerEventEditorPage: DbTriggerEventEditorPage
{
  /// <summary>
  /// Combo box handlers are attached after InitializeComponent, because the name controls that own
  /// these combo boxes are created there.
  /// </summary>
  public TriggerEventEditorPage(DbObjectEditor editor)
    : base(editor)
  {
    InitializeComponent();
    InitializeText();
    dmlObjectName.NameComboBox.SelectedIndexChanged += new EventHandler(cbxTable_SelectedIndexChanged);
    dmlObjectName.OwnerComboBox.SelectedIndexChanged += new EventHandler(cbxTableSchema_SelectedIndexChanged);
    schemaObjectName.OwnerComboBox.SelectedIndexChanged += new EventHandler(cbxSchema_SelectedIndexChanged);
  }

  /// <summary> 
  /// Clean up any resources being used.
  /// </summary>
  protected override void Dispose(bool disposing)
  {
    if (disposing)
    {
      if (components != null)
      {
        components.Dispose();
      }
    }
    base.Dispose(disposing);
  }

  /// <summary>
  /// Set through SetPendingUpdate. While true, LoadToControls writes the controls' state into the
  /// trigger through UpdateTrigger. ApplyPendingUpdate clears it once the page is Valid.
  /// </summary>
  bool newTrigger = false;

  public void SetPendingUpdate(bool value)
  {
    newTrigger = value;
  }

  /// <summary>
  /// The as-cast gives null if LocalObject is not an OracleTrigger, and every member below that
  /// reads it would then throw.
  /// </summary>
  private OracleTrigger TriggerLocal
  {
    get
    {
      return LocalObject as OracleTrigger;
    }
  }

  public override void LoadToControls(JallaRel.DbTools.DbObjects.DbObject localObject)
  {
    base.LoadToControls(localObject);

    // Passes true to SetBusy once the trigger exists (IsNotCreated is false), and false while it
    // is still new.
    dmlObjectName.SetBusy(!TriggerLocal.IsNotCreated);
    schemaObjectName.SetBusy(!TriggerLocal.IsNotCreated);
    dmlObjectName.UpdateConnection(TriggerLocal.ConnectionSupport);
    schemaObjectName.UpdateConnection(TriggerLocal.ConnectionSupport);

    dmlObjectName.OwnerComboBox.Text = TriggerLocal.TableOwner;

    if (TriggerLocal.TableName != string.Empty)
    {
      dmlObjectName.SelectObjectName(TriggerLocal.TableName);
      // Sets the object type from BaseObjectType only when the name control has none yet and is
      // not already busy.
      if (dmlObjectName.GetObjectType() == "" && !dmlObjectName.GetBusy())
      {
        dmlObjectName.SetBusy(true);
        dmlObjectName.SetObjectType(TriggerLocal.BaseObjectType);
        dmlObjectName.SetBusy(false);
      }
    }
    else
    {
      dmlObjectName.NameComboBox.SelectedIndex = -1;
    }


    // Type holds the timing words, e.g. "BEFORE EACH ROW" gives ["BEFORE", "EACH", "ROW"] and
    // "AFTER STATEMENT" gives ["AFTER", "STATEMENT"].
    string[] words = TriggerLocal.Type.Split(' ');
    if (words.Length > 0)
    {
      // Event names are joined by " OR " and some contain spaces, so the text is rebuilt with '|'
      // between events and inner spaces kept. "ASSOCIATE STATISTICS OR DDL" becomes "ASSOCIATE
      // STATISTICS|DDL", then ["ASSOCIATE STATISTICS", "DDL"].
      string[] splitted = TriggerLocal.Event.Split(' ');
      StringBuilder sb = new StringBuilder();

      for (int i = 0; i < splitted.Length; i++)
      {
        if (splitted[i] == "OR")
        {
          sb.Append('|');
        }
        else
        {
          sb.Append(splitted[i]);
          if (i + 1 < splitted.Length && splitted[i + 1] != "OR")
            sb.Append(" ");
        }
      }

      splitted = sb.ToString().Split('|');

      // Any first word other than AFTER, including an empty Type, selects the before radio button.
      if (TriggerLocal.BaseObjectType == "DATABASE" || TriggerLocal.BaseObjectType == "SCHEMA")
      {
        if (words[0] == "AFTER")
          rbAfterEvent.Checked = true;
        else
          rbBeforeEvent.Checked = true;

        // Each event is matched exactly, case included, against the Tag strings of the check boxes
        // in both group boxes. The first match in each group is checked.
        for(int i = 0; i < splitted.Length; i++)
        {
          foreach(Control ctrl in gbDatabaseEvents.Controls)
          {
            CheckBox chk = ctrl as CheckBox;
            if((chk != null) && ((string)chk.Tag == splitted[i]))
            {
              chk.Checked = true;
              break;
            }
          }
          foreach(Control ctrl in gbDdlEvents.Controls)
          {
            CheckBox chk = ctrl as CheckBox;
            if((chk != null) && ((string)chk.Tag == splitted[i]))
            {
              chk.Checked = true;
              break;
            }
          }
        }
      }
      else
      {
        // A first word that is neither AFTER nor BEFORE, as in "INSTEAD OF", leaves both radio
        // buttons as they were.
        if (words[0] == "AFTER")
          rbAfter.Checked = true;
        else if (words[0] == "BEFORE")
          rbBefore.Checked = true;

        if (words.Length > 1)
        {
          // Only "EACH" as the second word marks a row-level trigger. "STATEMENT" or "OF" leaves
          // it unchecked.
          chkEachRow.Checked = (words[1] == "EACH");

          if (TriggerLocal.ReferencingNames != "")
          {
            string up = TriggerLocal.ReferencingNames.ToLower();
            // The loaded text is expected to hold " new as " before " old as " (lowercase match on
            // a lowered copy, so any case is accepted), with 8 being the length of each marker.
            // For "REFERENCING NEW AS n OLD AS o", f points at the space before "new" and l at the
            // space before "old", so edNew gets "n" and edOld gets "o".
            int f = up.IndexOf(" new as ");
            int l = up.IndexOf(" old as ");
            // Either marker may be absent when only one alias is named; an absent marker leaves its
            // box empty, and the new alias then runs to the end of the text.
            edNew.Text = f < 0 ? "" : TriggerLocal.ReferencingNames.Substring(f + 8, (l > f ? l : TriggerLocal.ReferencingNames.Length) - f - 8);
            edOld.Text = l < 0 ? "" : TriggerLocal.ReferencingNames.Substring(l + 8);
          }
        }
        // Any event other than INSERT or UPDATE checks chkDelete. This includes an empty Event
        // string, which splits to a single empty entry.
        for (int i = 0; i < splitted.Length; i++)
        {
          if (splitted[i] == "INSERT")
            chkInsert.Checked = true;
          else if (splitted[i] == "UPDATE")
            chkUpdate.Checked = true;
          else
            chkDelete.Checked = true;
        }
      }
    }

    // Must run before the stored columns are restored, since it clears and refills lbxColumns from
    // the owner and table now shown.
    FillColumns();

    // Stored columns missing from the refilled list, e.g. after the table changed, are skipped.
    for (int i = 0; i < TriggerLocal.UpdateColumns.Count; i++)
    {
      int index = lbxColumns.Items.IndexOf(TriggerLocal.UpdateColumns[i]);
      if (index != -1)
        lbxColumns.SetItemChecked(index, true);
    }

    UpdateControls();
    // For a new trigger, this pushes the defaults now shown into Type and Event.
    if (newTrigger)
      this.UpdateTrigger(null);
  }

  /// <summary>
  /// When focus would land on either event radio button, it moves to the one that is checked.
  /// </summary>
  public override Control CheckStartFocus(Control startFocus)
  {
    if ((startFocus == rbAfterEvent) || (startFocus == rbBeforeEvent))
    {
      if (rbAfterEvent.Checked)
        startFocus = rbAfterEvent;
      else if (rbBeforeEvent.Checked)
        startFocus = rbBeforeEvent;
    }
    return base.CheckStartFocus(startFocus);
  }

  /// <summary>
  /// Only TABLE and VIEW triggers need a table name; an empty one throws and stops the apply.
  /// </summary>
  public override void BeforeApplyChanges()
  {
    base.BeforeApplyChanges();

    if ((TriggerLocal.BaseObjectType == "VIEW")
      || (TriggerLocal.BaseObjectType == "TABLE"))
    {
      if (TriggerLocal.TableName == string.Empty)
        throw new DbToolsException(ErrorsRes.DbTriggerEditor_EmptyTableName);
    }
  }

  public override void UpdateControls()
  {
    base.UpdateControls();

    if ((TriggerLocal.BaseObjectType == "TABLE")
      || (TriggerLocal.BaseObjectType == "VIEW"))
    {
      bool isTable = TriggerLocal.BaseObjectType == "TABLE";
      
      pnTable.Show();
      pnSchema.Hide();

      chkEachRow.Enabled = !isTable;

      if (isTable)
        dmlObjectName.NameLabel.Text = EditorMessages.TableCaption();
      else
        dmlObjectName.NameLabel.Text = EditorMessages.ViewCaption();

      // Copies the owner chosen on the schema panel to the table panel, but only outside loading
      // and only when one is selected.
      if (!editor.Loading && !loading && schemaObjectName.OwnerComboBox.SelectedIndex > -1)
        dmlObjectName.OwnerComboBox.SelectedItem = schemaObjectName.OwnerComboBox.SelectedItem;

      // A table allows BEFORE or AFTER; a view allows only INSTEAD OF. A table left on INSTEAD OF
      // falls back to BEFORE.
      rbBefore.Enabled = isTable;
      rbAfter.Enabled = isTable;
      rbInstead.Enabled = !isTable;

      if (rbInstead.Enabled)
        rbInstead.Checked = true;
      else if (rbInstead.Checked)
        rbBefore.Checked = true;

      chkEachRow.Enabled = isTable;
      // Aliases apply only to row-level table triggers. Clearing the boxes fires
      // edName_TextChanged, which, outside loading, empties ReferencingNames.
      gbReferencing.Enabled = isTable && chkEachRow.Checked;

      if (!gbReferencing.Enabled)
      {
        edNew.Text = "";
        edOld.Text = "";
      }

      // The column list is usable only for UPDATE triggers on tables.
      lbxColumns.Enabled = chkUpdate.Checked && (TriggerLocal.BaseObjectType != "VIEW");
    }
    else
    {
      pnTable.Hide();
      pnSchema.Show();

      bool isDatabase = TriggerLocal.BaseObjectType == "DATABASE";

      // With neither phase chosen, BEFORE is the default.
      if (!rbAfterEvent.Checked && !rbBeforeEvent.Checked)
        rbBeforeEvent.Checked = true;

      // BEFORE allows only LOGOFF, plus SHUTDOWN on DATABASE. AFTER allows LOGON, SERVERERROR and
      // SUSPEND, plus STARTUP on DATABASE. Disabled boxes are also unchecked, and the DDL boxes
      // are not touched.
      bool after = rbAfterEvent.Checked;

      chkLogoff.Enabled = !after;
      chkLogoff.Checked = chkLogoff.Checked && chkLogoff.Enabled;

      chkLogon.Enabled = after;
      chkLogon.Checked = chkLogon.Checked && chkLogon.Enabled;

      chkServerError.Enabled = after;
      chkServerError.Checked = chkServerError.Checked && chkServerError.Enabled;

      chkSuspend.Enabled = after;
      chkSuspend.Checked = chkSuspend.Checked && chkSuspend.Enabled;

      chkShutdown.Enabled = after ? false : isDatabase;
      chkShutdown.Checked = chkShutdown.Checked && chkShutdown.Enabled;
      
      chkStartup.Enabled = !after ? false : isDatabase;
      chkStartup.Checked = chkStartup.Checked && chkStartup.Enabled;

      // DATABASE triggers have no owner, so the selection is cleared. For SCHEMA, an owner missing
      // from the list gives index -1, which also clears it.
      schemaObjectName.OwnerComboBox.SelectedIndex = isDatabase ? -1 : schemaObjectName.OwnerComboBox.Items.IndexOf(TriggerLocal.TableOwner);

      schemaObjectName.SetBusy(isDatabase || !GetDbObject().IsNotCreated);
    }
  }

  /// <summary>
  /// Runs the pending update only once the page is Valid, then clears the flag so it happens once.
  /// </summary>
  public void ApplyPendingUpdate()
  {
    if (Valid && newTrigger)
    {
      newTrigger = false;
      if ((TriggerLocal.BaseObjectType == "TABLE") || (TriggerLocal.BaseObjectType == "VIEW"))
        dmlObjectName.SetObjectType(TriggerLocal.BaseObjectType);
    }
  }

  /// <summary>
  /// E.g. rbBefore, chkEachRow, INSERT and UPDATE give Type "BEFORE EACH ROW" and Event "INSERT OR
  /// UPDATE". Neither BEFORE nor AFTER gives "INSTEAD OF", and no DML box gives an empty Event.
  /// Schema-level events are joined in Controls order, database group first. The result is always
  /// true.
  /// </summary>
  protected override bool UpdateTrigger(object sender)
  {
    string ev, phase = "";

    if ((TriggerLocal.BaseObjectType == "TABLE") || (TriggerLocal.BaseObjectType == "VIEW"))
    {
      if (rbAfter.Checked)
        phase = "AFTER";
      else if (rbBefore.Checked)
        phase = "BEFORE";
      if (phase != "")
      {
        if (chkEachRow.Checked)
          phase = phase + " EACH ROW";
        else
          phase = phase + " STATEMENT";
      }
      else
        phase = "INSTEAD OF";

      ev = "";
      if (chkInsert.Checked)
        ev = ev + "INSERT";

      if (chkUpdate.Checked)
      {
        if (ev != "")
          ev = ev + " OR ";
        ev = ev + "UPDATE";
      }

      if (chkDelete.Checked)
      {
        if (ev != "")
          ev = ev + " OR ";
        ev = ev + "DELETE";
      }
    }
    else
    {
      if (rbAfterEvent.Checked)
        phase = "AFTER";
      else
        phase = "BEFORE";

      // " EVENT" keeps AFTER or BEFORE as the first word, which is what LoadToControls reads back.
      phase = phase + " EVENT";

      ev = "";
      foreach (Control ctrl in gbDatabaseEvents.Controls)
      {
        CheckBox chk = ctrl as CheckBox;
        if (chk != null && chk.Checked)
        {
          if (ev != "")
            ev = ev + " OR ";
          ev = ev + (string)chk.Tag;
        }
      }

      foreach (Control ctrl in gbDdlEvents.Controls)
      {
        CheckBox chk = ctrl as CheckBox;
        if (chk != null && chk.Checked)
        {
          if (ev != "")
            ev = ev + " OR ";
          ev = ev + (string)chk.Tag;
        }
      }
    }
    TriggerLocal.Type = phase;
    TriggerLocal.Event = ev;
    return true;
  }

  /// <summary>
  /// Reads only column_name from sys.all_tab_columns for the owner and table shown. Both names pass
  /// through DoubleStringQuote before going inside the quoted literals. On error the message is
  /// shown and the list stays as far as it was filled.
  /// </summary>
  private void FillColumns()
  {
    lbxColumns.Items.Clear();
    IDataReader reader = null;
    try
    {
      reader = QueryHelper.ExecuteReader(TriggerLocal.ConnectionSupport,
        string.Format("SELECT column_name, data_type, data_length, data_precision, data_scale \r\n" +
        "FROM sys.all_tab_columns WHERE owner = '{0}' AND table_name = '{1}'",
        OracleNameConverter.Instance.DoubleStringQuote(dmlObjectName.OwnerComboBox.Text),
        OracleNameConverter.Instance.DoubleStringQuote(dmlObjectName.NameComboBox.Text)));

      if (reader != null)
      {
        while (reader.Read())
          lbxColumns.Items.Add(reader.GetString(0));
        reader.Close();
      }
    }
    catch (Exception exc)
    {
      ServiceManager.Messages.ShowError(this, exc);
    }
  }

  /// <summary>
  /// Only rbBefore is reset here; the event radio buttons get their default from UpdateControls.
  /// </summary>
  public override void ResetControls()
  {
    base.ResetControls();
    rbBefore.Checked = true;
    edNew.Text = "";
    edOld.Text = "";
    chkEachRow.Checked = false;

    foreach (Control control in gbDatabaseEvents.Controls)
    {
      if (control is CheckBox)
        (control as CheckBox).Checked = false;
    }
    foreach (Control control in gbDdlEvents.Controls)
    {
      if (control is CheckBox)
        (control as CheckBox).Checked = false;
    }
  }

  /// <summary>
  /// Widens some check boxes to about 7 or 8 pixels per caption character. If chkRevoke then
  /// overflows gbDdlEvents, widthPattern becomes 700 (400 + 20 * 15) and the right-hand DDL column
  /// moves 100 pixels left.
  /// </summary>
  protected override void OnResize(EventArgs e)
  {
    base.OnResize(e);

    if (Parent != null)
    {
      chkNoAudit.Width = Math.Max(chkNoAudit.Text.Length * 8, chkNoAudit.Width);
      chkGrant.Width = Math.Max(chkGrant.Text.Length * 7, chkGrant.Width);
      chkRename.Width = Math.Max(chkRename.Text.Length * 8, chkRename.Width);
      chkRevoke.Width = Math.Max(chkRevoke.Text.Length * 8, chkRevoke.Width);
      chkLogoff.Width = Math.Max(chkLogoff.Text.Length * 8, chkLogoff.Width);
      int dif = chkRevoke.Width + chkRevoke.Left - gbDdlEvents.Width;
      if (dif > 0)
      {
        widthPattern = 400 + constant * 15;
        int n = 100;
        chkDrop.Left = chkDrop.Left - n;
        chkGrant.Left = chkGrant.Left - n;
        chkNoAudit.Left = chkNoAudit.Left - n;
        chkRename.Left = chkRename.Left - n;
        chkRevoke.Left = chkRevoke.Left - n;
        chkTruncate.Left = chkTruncate.Left - n;
        chkDdl.Left = chkDdl.Left - n;
      }
      int newWidth = Width > widthPattern ? Width : widthPattern;
      int begin = dmlObjectName.NameComboBox.Left + dmlObjectName.Left;
      // The name boxes take about 1.62/2.62 of the width. With newWidth 700 and begin 100, width =
      // (int)(700 / 2.62 * 1.62) - 100 = 432 - 100 = 332. newWidth becomes 100 + 332 + 20 = 452,
      // which is raised back to 700.
      int width = (int)(newWidth / 2.62 * 1.62) - begin;
      newWidth = begin + width + constant;
      if (newWidth < widthPattern)
        newWidth = widthPattern;
      pnTable.Width = newWidth;
      dmlObjectName.NameComboBox.Width = width;
      dmlObjectName.OwnerComboBox.Width = width;

      gbEvent.Left = newWidth / 2 + 4;
      gbEvent.Width = newWidth / 2 - 12;
      gbTriggeringTime.Width = gbEvent.Width;
      gbReferencing.Width = gbEvent.Width;

      pnSchema.Width = newWidth;
      schemaObjectName.NameComboBox.Width = width;
      schemaObjectName.OwnerComboBox.Width = width;

      // With newWidth 700, gbDatabaseEvents gets (int)(676 / 3.1) = 218. gbDdlEvents starts at 234
      // and is 458 wide.
      gbDatabaseEvents.Width = (int)((newWidth - 24) / 3.1);
      gbDdlEvents.Left = gbDatabaseEvents.Width + 16;
      gbDdlEvents.Width = newWidth - gbDatabaseEvents.Width - 24;
    }
  }

  /// <summary> 
  /// Required designer variable.
  /// </summary>
  private System.ComponentModel.Container components = null;
  private System.Windows.Forms.GroupBox gbReferencing;
  private System.Windows.Forms.TextBox edOld;
  private System.Windows.Forms.Label lbOld;
  private System.Windows.Forms.TextBox edNew;
  private System.Windows.Forms.Label lbNew;
  private System.Windows.Forms.CheckBox chkEachRow;
  private OracleObjectNameControl dmlObjectName;
  private System.Windows.Forms.CheckedListBox lbxColumns;
  private System.Windows.Forms.Panel pnSchema;
  private OracleObjectNameControl schemaObjectName;
  private System.Windows.Forms.GroupBox gbDdlEvents;
  private System.Windows.Forms.CheckBox chkGrant; 
  private System.Windows.Forms.CheckBox chkDrop;
  private System.Windows.Forms.CheckBox chkCreate;
  private System.Windows.Forms.CheckBox chkComment;
  private System.Windows.Forms.CheckBox chkAudit;
  private System.Windows.Forms.CheckBox chkAssociateStat;
  private System.Windows.Forms.CheckBox chkAnalyze; 
  private System.Windows.Forms.CheckBox chkAlter;
  private System.Windows.Forms.CheckBox chkDisassociateStat;
  private System.Windows.Forms.GroupBox gbDatabaseEvents;
  private System.Windows.Forms.CheckBox chkSuspend;
  private System.Windows.Forms.CheckBox chkShutdown;
  private System.Windows.Forms.CheckBox chkStartup;
  private System.Windows.Forms.CheckBox chkLogoff;
  private System.Windows.Forms.CheckBox chkLogon;
  private System.Windows.Forms.CheckBox chkServerError;
  private System.Windows.Forms.RadioButton rbAfterEvent;
  private System.Windows.Forms.RadioButton rbBeforeEvent;
  private System.Windows.Forms.CheckBox chkDdl;
  private System.Windows.Forms.CheckBox chkTruncate;
  private System.Windows.Forms.CheckBox chkRevoke;
  private System.Windows.Forms.CheckBox chkRename;
  private System.Windows.Forms.CheckBox chkNoAudit;

  /// <summary>
  /// Minimum width used by OnResize; it rises to 700 after the first overflow and keeps that value.
  /// </summary>
  private int widthPattern = 400;
  /// <summary>
  /// Margin in pixels added after the name boxes and used to scale widthPattern.
  /// </summary>
  private int constant = 20;

  #region Component Designer generated code
  /// <summary> 
  /// Required method for Designer support - do not modify 
  /// the contents of this method with the code editor.
  /// </summary>
  private void InitializeComponent()
  {
    this.gbReferencing = new System.Windows.Forms.GroupBox();
    this.edOld = new System.Windows.Forms.TextBox();
    this.lbOld = new System.Windows.Forms.Label();
    this.edNew = new System.Windows.Forms.TextBox();
    this.lbNew = new System.Windows.Forms.Label();
    this.chkEachRow = new System.Windows.Forms.CheckBox();
    this.dmlObjectName = new OracleObjectNameControl();
    this.lbxColumns = new System.Windows.Forms.CheckedListBox();
    this.pnSchema = new System.Windows.Forms.Panel();
    this.schemaObjectName = new OracleObjectNameControl();
    this.gbDdlEvents = new System.Windows.Forms.GroupBox();
    this.chkDdl = new System.Windows.Forms.CheckBox();
    this.chkTruncate = new System.Windows.Forms.CheckBox();
    this.chkRevoke = new System.Windows.Forms.CheckBox();
    this.chkRename = new System.Windows.Forms.CheckBox();
    this.chkNoAudit = new System.Windows.Forms.CheckBox();
    this.chkGrant = new System.Windows.Forms.CheckBox();
    this.chkDrop = new System.Windows.Forms.CheckBox();
    this.chkDisassociateStat = new System.Windows.Forms.CheckBox();
    this.chkCreate = new System.Windows.Forms.CheckBox();
    this.chkComment = new System.Windows.Forms.CheckBox();
    this.chkAudit = new System.Windows.Forms.CheckBox();
    this.chkAssociateStat = new System.Windows.Forms.CheckBox();
    this.chkAnalyze = new System.Windows.Forms.CheckBox();
    this.chkAlter = new System.Windows.Forms.CheckBox();
    this.gbDatabaseEvents = new System.Windows.Forms.GroupBox();
    this.chkSuspend = new System.Windows.Forms.CheckBox();
    this.chkShutdown = new System.Windows.Forms.CheckBox();
    this.chkStartup = new System.Windows.Forms.CheckBox();
    this.chkLogoff = new System.Windows.Forms.CheckBox();
    this.chkLogon = new System.Windows.Forms.CheckBox();
    this.chkServerError = new System.Windows.Forms.CheckBox();
    this.rbAfterEvent = new System.Windows.Forms.RadioButton();
    this.rbBeforeEvent = new System.Windows.Forms.RadioButton();
    this.pnTable.SuspendLayout();
    this.gbTriggeringTime.SuspendLayout();
    this.gbEvent.SuspendLayout();
    this.gbReferencing.SuspendLayout();
    this.pnSchema.SuspendLayout();
    this.gbDdlEvents.SuspendLayout();
    this.gbDatabaseEvents.SuspendLayout();
    this.SuspendLayout();
    // 
    // pnTable
    // 
    this.pnTable.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                        this.dmlObjectName,
                                                                        this.gbReferencing,
                                                                        this.chkEachRow});
    // 
    // gbTriggeringTime
    // 
    this.gbTriggeringTime.Location = new System.Drawing.Point(8, 68);
    this.gbTriggeringTime.Size = new System.Drawing.Size(188, 84);
    this.gbTriggeringTime.TabIndex = 1;
    // 
    // rbBefore
    // 
    this.rbBefore.Visible = true;
    // 
    // gbEvent
    // 
    this.gbEvent.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                        this.lbxColumns});
    this.gbEvent.Location = new System.Drawing.Point(204, 68);
    this.gbEvent.Size = new System.Drawing.Size(188, 194);
    this.gbEvent.TabIndex = 2;
    // 
    // chkUpdate
    // 
    this.chkUpdate.Size = new System.Drawing.Size(152, 20);
    this.chkUpdate.CheckedChanged += new System.EventHandler(this.chkUpdate_CheckedChanged);
    // 
    // gbReferencing
    // 
    this.gbReferencing.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                             this.edOld,
                                                                             this.lbOld,
                                                                             this.edNew,
                                                                             this.lbNew});
    this.gbReferencing.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.gbReferencing.Location = new System.Drawing.Point(8, 186);
    this.gbReferencing.Name = "gbReferencing";
    this.gbReferencing.Size = new System.Drawing.Size(188, 76);
    this.gbReferencing.TabIndex = 4;
    this.gbReferencing.TabStop = false;
    // 
    // edOld
    // 
    this.edOld.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
      | System.Windows.Forms.AnchorStyles.Right);
    this.edOld.Location = new System.Drawing.Point(72, 44);
    this.edOld.Name = "edOld";
    this.edOld.Size = new System.Drawing.Size(92, 20);
    this.edOld.TabIndex = 3;
    this.edOld.Text = "";
    this.edOld.TextChanged += new System.EventHandler(this.edName_TextChanged);
    // 
    // lbOld
    // 
    this.lbOld.AutoSize = true;
    this.lbOld.Location = new System.Drawing.Point(8, 48);
    this.lbOld.Name = "lbOld";
    this.lbOld.Size = new System.Drawing.Size(0, 16);
    this.lbOld.TabIndex = 2;
    // 
    // edNew
    // 
    this.edNew.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
      | System.Windows.Forms.AnchorStyles.Right);
    this.edNew.Location = new System.Drawing.Point(72, 18);
    this.edNew.Name = "edNew";
    this.edNew.Size = new System.Drawing.Size(92, 20);
    this.edNew.TabIndex = 1;
    this.edNew.Text = "";
    this.edNew.TextChanged += new System.EventHandler(this.edName_TextChanged);
    // 
    // lbNew
    // 
    this.lbNew.AutoSize = true;
    this.lbNew.Location = new System.Drawing.Point(8, 22);
    this.lbNew.Name = "lbNew";
    this.lbNew.Size = new System.Drawing.Size(0, 16);
    this.lbNew.TabIndex = 0;
    // 
    // chkEachRow
    // 
    this.chkEachRow.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.chkEachRow.Location = new System.Drawing.Point(16, 160);
    this.chkEachRow.Name = "chkEachRow";
    this.chkEachRow.Size = new System.Drawing.Size(150, 24);
    this.chkEachRow.TabIndex = 3;
    this.chkEachRow.CheckedChanged += new System.EventHandler(this.objectInformation_Changed);
    // 
    // dmlObjectName
    // 
    this.dmlObjectName.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
      | System.Windows.Forms.AnchorStyles.Right);
    this.dmlObjectName.Location = new System.Drawing.Point(16, 8);
    this.dmlObjectName.Name = "dmlObjectName";
    this.dmlObjectName.SetObjectType("");
    this.dmlObjectName.SetBusy(false);
    this.dmlObjectName.SetShowTypes(false);
    this.dmlObjectName.Size = new System.Drawing.Size(368, 54);
    this.dmlObjectName.TabIndex = 0;
    // 
    // lbxColumns
    // 
    this.lbxColumns.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
      | System.Windows.Forms.AnchorStyles.Right);
    this.lbxColumns.CheckOnClick = true;
    this.lbxColumns.IntegralHeight = false;
    this.lbxColumns.Location = new System.Drawing.Point(8, 82);
    this.lbxColumns.Name = "lbxColumns";
    this.lbxColumns.Size = new System.Drawing.Size(172, 104);
    this.lbxColumns.TabIndex = 3;
    this.lbxColumns.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lbxColumns_ItemCheck);
    // 
    // pnSchema
    // 
    this.pnSchema.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                         this.schemaObjectName,
                                                                         this.gbDdlEvents,
                                                                         this.gbDatabaseEvents,
                                                                         this.rbAfterEvent,
                                                                         this.rbBeforeEvent});
    this.pnSchema.Location = new System.Drawing.Point(0, 0);
    this.pnSchema.Name = "pnSchema";
    this.pnSchema.Size = new System.Drawing.Size(400, 270);
    this.pnSchema.TabIndex = 1;
    // 
    // schemaObjectName
    // 
    this.schemaObjectName.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
      | System.Windows.Forms.AnchorStyles.Right);
    this.schemaObjectName.Location = new System.Drawing.Point(16, 8);
    this.schemaObjectName.Name = "schemaObjectName";
    this.schemaObjectName.SetObjectType("");
    this.schemaObjectName.SetBusy(true);
    this.schemaObjectName.SetShowTypes(false);
    this.schemaObjectName.Size = new System.Drawing.Size(368, 26);
    this.schemaObjectName.TabIndex = 0;
    // 
    // gbDdlEvents
    // 
    this.gbDdlEvents.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                            this.chkDdl,
                                                                            this.chkTruncate,
                                                                            this.chkRevoke,
                                                                            this.chkRename,
                                                                            this.chkNoAudit,
                                                                            this.chkGrant,
                                                                            this.chkDrop,
                                                                            this.chkDisassociateStat,
                                                                            this.chkCreate,
                                                                            this.chkComment,
                                                                            this.chkAudit,
                                                                            this.chkAssociateStat,
                                                                            this.chkAnalyze,
                                                                            this.chkAlter});
    this.gbDdlEvents.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.gbDdlEvents.Location = new System.Drawing.Point(136, 68);
    this.gbDdlEvents.Name = "gbDdlEvents";
    this.gbDdlEvents.Size = new System.Drawing.Size(256, 172);
    this.gbDdlEvents.TabIndex = 4;
    this.gbDdlEvents.TabStop = false;
    // 
    // chkDdl
    // 
    this.chkDdl.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
    this.chkDdl.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.chkDdl.Location = new System.Drawing.Point(168, 141);
    this.chkDdl.Name = "chkDdl";
    this.chkDdl.Size = new System.Drawing.Size(80, 20);
    this.chkDdl.TabIndex = 13;
    this.chkDdl.Tag = "DDL";
    this.chkDdl.CheckedChanged += new System.EventHandler(this.eventCheckBox_CheckedChanged);
    // 
    // chkTruncate
    // 
    this.chkTruncate.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
    this.chkTruncate.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.chkTruncate.Location = new System.Drawing.Point(168, 121);
    this.chkTruncate.Name = "chkTruncate";
    this.chkTruncate.Size = new System.Drawing.Size(80, 20);
    this.chkTruncate.TabIndex = 12;
    this.chkTruncate.Tag = "TRUNCATE";
    this.chkTruncate.CheckedChanged += new System.EventHandler(this.eventCheckBox_CheckedChanged);
    // 
    // chkRevoke
    // 
    this.chkRevoke.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
    this.chkRevoke.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.chkRevoke.Location = new System.Drawing.Point(168, 101);
    this.chkRevoke.Name = "chkRevoke";
    this.chkRevoke.Size = new System.Drawing.Size(80, 20);
    this.chkRevoke.TabIndex = 11;
    this.chkRevoke.Tag = "REVOKE";
    this.chkRevoke.CheckedChanged += new System.EventHandler(this.eventCheckBox_CheckedChanged);
    // 
    // chkRename
    // 
    this.chkRename.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
    this.chkRename.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.chkRename.Location = new System.Drawing.Point(168, 81);
    this.chkRename.Name = "chkRename";
    this.chkRename.Size = new System.Drawing.Size(80, 20);
    this.chkRename.TabIndex = 10;
    this.chkRename.Tag = "RENAME";
    this.chkRename.CheckedChanged += new System.EventHandler(this.eventCheckBox_CheckedChanged);
    // 
    // chkNoAudit
    // 
    this.chkNoAudit.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
    this.chkNoAudit.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.chkNoAudit.Location = new System.Drawing.Point(168, 61);
    this.chkNoAudit.Name = "chkNoAudit";
    this.chkNoAudit.Size = new System.Drawing.Size(80, 20);
    this.chkNoAudit.TabIndex = 9;
    this.chkNoAudit.Tag = "NOAUDIT";
    this.chkNoAudit.CheckedChanged += new System.EventHandler(this.eventCheckBox_CheckedChanged);
    // 
    // chkGrant
    // 
    this.chkGrant.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
    this.chkGrant.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.chkGrant.Location = new System.Drawing.Point(168, 41);
    this.chkGrant.Name = "chkGrant";
    this.chkGrant.Size = new System.Drawing.Size(80, 20);
    this.chkGrant.TabIndex = 8;
    this.chkGrant.Tag = "GRANT";
    this.chkGrant.CheckedChanged += new System.EventHandler(this.eventCheckBox_CheckedChanged);
    // 
    // chkDrop
    // 
    this.chkDrop.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
    this.chkDrop.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.chkDrop.Location = new System.Drawing.Point(168, 21);
    this.chkDrop.Name = "chkDrop";
    this.chkDrop.Size = new System.Drawing.Size(80, 20);
    this.chkDrop.TabIndex = 7;
    this.chkDrop.Tag = "DROP";
    this.chkDrop.CheckedChanged += new System.EventHandler(this.eventCheckBox_CheckedChanged);
    // 
    // chkDisassociateStat
    // 
    this.chkDisassociateStat.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.chkDisassociateStat.Location = new System.Drawing.Point(16, 140);
    this.chkDisassociateStat.Name = "chkDisassociateStat";
    this.chkDisassociateStat.Size = new System.Drawing.Size(152, 20);
    this.chkDisassociateStat.TabIndex = 6;
    this.chkDisassociateStat.Tag = "DISASSOCIATE STATISTICS";
    this.chkDisassociateStat.CheckedChanged += new System.EventHandler(this.eventCheckBox_CheckedChanged);
    // 
    // chkCreate
    // 
    this.chkCreate.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.chkCreate.Location = new System.Drawing.Point(16, 120);
    this.chkCreate.Name = "chkCreate";
    this.chkCreate.Size = new System.Drawing.Size(80, 20);
    this.chkCreate.TabIndex = 5;
    this.chkCreate.Tag = "CREATE";
    this.chkCreate.CheckedChanged += new System.EventHandler(this.eventCheckBox_CheckedChanged);
    // 
    // chkComment
    // 
    this.chkComment.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.chkComment.Location = new System.Drawing.Point(16, 100);
    this.chkComment.Name = "chkComment";
    this.chkComment.Size = new System.Drawing.Size(120, 20);
    this.chkComment.TabIndex = 4;
    this.chkComment.Tag = "COMMENT";
    this.chkComment.CheckedChanged += new System.EventHandler(this.eventCheckBox_CheckedChanged);
    // 
    // chkAudit
    // 
    this.chkAudit.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.chkAudit.Location = new System.Drawing.Point(16, 80);
    this.chkAudit.Name = "chkAudit";
    this.chkAudit.Size = new System.Drawing.Size(120, 20);
    this.chkAudit.TabIndex = 3;
    this.chkAudit.Tag = "AUDIT";
    this.chkAudit.CheckedChanged += new System.EventHandler(this.eventCheckBox_CheckedChanged);
    // 
    // chkAssociateStat
    // 
    this.chkAssociateStat.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.chkAssociateStat.Location = new System.Drawing.Point(16, 60);
    this.chkAssociateStat.Name = "chkAssociateStat";
    this.chkAssociateStat.Size = new System.Drawing.Size(152, 20);
    this.chkAssociateStat.TabIndex = 2;
    this.chkAssociateStat.Tag = "ASSOCIATE STATISTICS";
    this.chkAssociateStat.CheckedChanged += new System.EventHandler(this.eventCheckBox_CheckedChanged);
    // 
    // chkAnalyze
    // 
    this.chkAnalyze.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.chkAnalyze.Location = new System.Drawing.Point(16, 40);
    this.chkAnalyze.Name = "chkAnalyze";
    this.chkAnalyze.Size = new System.Drawing.Size(100, 20);
    this.chkAnalyze.TabIndex = 1;
    this.chkAnalyze.Tag = "ANALYZE";
    this.chkAnalyze.CheckedChanged += new System.EventHandler(this.eventCheckBox_CheckedChanged);
    // 
    // chkAlter
    // 
    this.chkAlter.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.chkAlter.Location = new System.Drawing.Point(16, 20);
    this.chkAlter.Name = "chkAlter";
    this.chkAlter.Size = new System.Drawing.Size(100, 20);
    this.chkAlter.TabIndex = 0;
    this.chkAlter.Tag = "ALTER";
    this.chkAlter.CheckedChanged += new System.EventHandler(this.eventCheckBox_CheckedChanged);
    // 
    // gbDatabaseEvents
    // 
    this.gbDatabaseEvents.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                 this.chkSuspend,
                                                                                 this.chkShutdown,
                                                                                 this.chkStartup,
                                                                                 this.chkLogoff,
                                                                                 this.chkLogon,
                                                                                 this.chkServerError});
    this.gbDatabaseEvents.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.gbDatabaseEvents.Location = new System.Drawing.Point(8, 68);
    this.gbDatabaseEvents.Name = "gbDatabaseEvents";
    this.gbDatabaseEvents.Size = new System.Drawing.Size(120, 172);
    this.gbDatabaseEvents.TabIndex = 3;
    this.gbDatabaseEvents.TabStop = false;
    // 
    // chkSuspend
    // 
    this.chkSuspend.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.chkSuspend.Location = new System.Drawing.Point(16, 120);
    this.chkSuspend.Name = "chkSuspend";
    this.chkSuspend.Size = new System.Drawing.Size(100, 20);
    this.chkSuspend.TabIndex = 5;
    this.chkSuspend.Tag = "SUSPEND";
    this.chkSuspend.CheckedChanged += new System.EventHandler(this.eventCheckBox_CheckedChanged);
    // 
    // chkShutdown
    // 
    this.chkShutdown.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.chkShutdown.Location = new System.Drawing.Point(16, 100);
    this.chkShutdown.Name = "chkShutdown";
    this.chkShutdown.Size = new System.Drawing.Size(88, 20);
    this.chkShutdown.TabIndex = 4;
    this.chkShutdown.Tag = "SHUTDOWN";
    this.chkShutdown.CheckedChanged += new System.EventHandler(this.eventCheckBox_CheckedChanged);
    // 
    // chkStartup
    // 
    this.chkStartup.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.chkStartup.Location = new System.Drawing.Point(16, 80);
    this.chkStartup.Name = "chkStartup";
    this.chkStartup.Size = new System.Drawing.Size(88, 20);
    this.chkStartup.TabIndex = 3;
    this.chkStartup.Tag = "STARTUP";
    this.chkStartup.CheckedChanged += new System.EventHandler(this.eventCheckBox_CheckedChanged);
    // 
    // chkLogoff
    // 
    this.chkLogoff.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.chkLogoff.Location = new System.Drawing.Point(16, 60);
    this.chkLogoff.Name = "chkLogoff";
    this.chkLogoff.Size = new System.Drawing.Size(140, 20);
    this.chkLogoff.TabIndex = 2;
    this.chkLogoff.Tag = "LOGOFF";
    this.chkLogoff.CheckedChanged += new System.EventHandler(this.eventCheckBox_CheckedChanged);
    // 
    // chkLogon
    // 
    this.chkLogon.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.chkLogon.Location = new System.Drawing.Point(16, 40);
    this.chkLogon.Name = "chkLogon";
    this.chkLogon.Size = new System.Drawing.Size(100, 20);
    this.chkLogon.TabIndex = 1;
    this.chkLogon.Tag = "LOGON";
    this.chkLogon.CheckedChanged += new System.EventHandler(this.eventCheckBox_CheckedChanged);
    // 
    // chkServerError
    // 
    this.chkServerError.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.chkServerError.Location = new System.Drawing.Point(16, 20);
    this.chkServerError.Name = "chkServerError";
    this.chkServerError.Size = new System.Drawing.Size(120, 20);
    this.chkServerError.TabIndex = 0;
    this.chkServerError.Tag = "SERVERERROR";
    this.chkServerError.CheckedChanged += new System.EventHandler(this.eventCheckBox_CheckedChanged);
    // 
    // rbAfterEvent
    // 
    this.rbAfterEvent.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.rbAfterEvent.Location = new System.Drawing.Point(80, 40);
    this.rbAfterEvent.Name = "rbAfterEvent";
    this.rbAfterEvent.Size = new System.Drawing.Size(65, 20);
    this.rbAfterEvent.TabIndex = 2;
    this.rbAfterEvent.CheckedChanged += new System.EventHandler(this.rbPhase_CheckedChanged);
    // 
    // rbBeforeEvent
    // 
    this.rbBeforeEvent.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.rbBeforeEvent.Location = new System.Drawing.Point(16, 40);
    this.rbBeforeEvent.Name = "rbBeforeEvent";
    this.rbBeforeEvent.Size = new System.Drawing.Size(64, 20);
    this.rbBeforeEvent.TabIndex = 1;
    this.rbBeforeEvent.CheckedChanged += new System.EventHandler(this.rbPhase_CheckedChanged);
    // 
    // TriggerEventEditorPage
    // 
    this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                this.pnSchema});
    this.Name = "OracleTriggerEventEditorPage";
    this.pnTable.ResumeLayout(false);
    this.gbTriggeringTime.ResumeLayout(false);
    this.gbEvent.ResumeLayout(false);
    this.gbReferencing.ResumeLayout(false);
    this.pnSchema.ResumeLayout(false);
    this.gbDdlEvents.ResumeLayout(false);
    this.gbDatabaseEvents.ResumeLayout(false);
    this.ResumeLayout(false);

  }
  #endregion

  private void InitializeText()
  {
    gbReferencing.Text = ResourceStrings.TriggerEventPageReferencingGroup();
    lbOld.Text = ResourceStrings.TriggerEventPageOldLabel();
    lbNew.Text = ResourceStrings.TriggerEventPageNewLabel();
    chkEachRow.Text = ResourceStrings.TriggerEventPageEachRowCheck();

    gbDdlEvents.Text = ResourceStrings.TriggerEventPageDdlEventsGroup();
    chkDdl.Text = ResourceStrings.TriggerEventPageDdlCheck();
    chkTruncate.Text = ResourceStrings.TriggerEventPageTruncateCheck();
    chkRevoke.Text = ResourceStrings.TriggerEventPageRevokeCheck();
    chkRename.Text = ResourceStrings.TriggerEventPageRenameCheck();
    chkNoAudit.Text = ResourceStrings.TriggerEventPageNoAuditCheck();
    chkGrant.Text = ResourceStrings.TriggerEventPageGrantCheck();
    chkDrop.Text = ResourceStrings.TriggerEventPageDropCheck();
    chkDisassociateStat.Text = ResourceStrings.TriggerEventPageDisassociateStatCheck();
    chkCreate.Text = ResourceStrings.TriggerEventPageCreateCheck();
    chkComment.Text = ResourceStrings.TriggerEventPageCommentCheck();
    chkAudit.Text = ResourceStrings.TriggerEventPageAuditCheck();
    chkAssociateStat.Text = ResourceStrings.TriggerEventPageAssociateStatCheck();
    chkAnalyze.Text = ResourceStrings.TriggerEventPageAnalyzeCheck();
    chkAlter.Text = ResourceStrings.TriggerEventPageAlterCheck();
    gbDatabaseEvents.Text = ResourceStrings.TriggerEventPageDatabaseEventsGroup();
    chkSuspend.Text = ResourceStrings.TriggerEventPageSuspendCheck();
    chkShutdown.Text = ResourceStrings.TriggerEventPageShutdownCheck();
    chkStartup.Text = ResourceStrings.TriggerEventPageStartupCheck();
    chkLogoff.Text = ResourceStrings.TriggerEventPageLogoffCheck();
    chkLogon.Text = ResourceStrings.TriggerEventPageLogonCheck();
    chkServerError.Text = ResourceStrings.TriggerEventPageServerErrorCheck();
    rbAfterEvent.Text = ResourceStrings.TriggerEventPageAfterEventRadio();
    rbBeforeEvent.Text = ResourceStrings.TriggerEventPageBeforeEventRadio();
    chkUpdate.Text = ResourceStrings.TriggerEventPageUpdateCheck();
  }

  /// <summary>
  /// ItemCheck fires before the checked state changes, so e.NewValue gives the state being set.
  /// </summary>
  private void lbxColumns_ItemCheck(object sender, ItemCheckEventArgs e)
  {
    if (!loading)
    {
      if (e.NewValue == CheckState.Checked)
        TriggerLocal.UpdateColumns.Add((string)lbxColumns.Items[e.Index]);
      else
        TriggerLocal.UpdateColumns.Remove((string)lbxColumns.Items[e.Index]);
      this.OnDbObjectChanged();
    }
  }

  /// <summary>
  /// A new table invalidates the chosen update columns, so they are cleared and the list is
  /// reloaded. A cleared selection stores an empty name.
  /// </summary>
  private void cbxTable_SelectedIndexChanged(object sender, EventArgs e)
  {
    if (!loading)
    {
      if (dmlObjectName.NameComboBox.SelectedItem == null)
        TriggerLocal.TableName = string.Empty;
      else
        TriggerLocal.TableName = (string)dmlObjectName.NameComboBox.SelectedItem;
      TriggerLocal.UpdateColumns.Clear();
      FillColumns();
      this.OnDbObjectChanged();
    }
  }

  private void cbxTableSchema_SelectedIndexChanged(object sender, EventArgs e)
  {
    if (!loading)
    {
      // Stores null when no owner is selected.
      TriggerLocal.TableOwner = (string)dmlObjectName.OwnerComboBox.SelectedItem;
      this.OnDbObjectChanged();
    }
  }

  private void cbxSchema_SelectedIndexChanged(object sender, EventArgs e)
  {
    // DATABASE triggers keep no owner, so a schema owner change is ignored for them.
    if (!loading && TriggerLocal.BaseObjectType != "DATABASE")
    {
      TriggerLocal.TableOwner = (string)schemaObjectName.OwnerComboBox.SelectedItem;
      this.OnDbObjectChanged();
    }
  }

  /// <summary>
  /// UpdateControls runs first so that UpdateTrigger reads the radio buttons after they are
  /// adjusted.
  /// </summary>
  private void objectInformation_Changed(object sender, EventArgs e)
  {
    if (!loading)
    {
      UpdateControls();
      UpdateTrigger(sender);
      this.OnDbObjectChanged();
    }
  }

  /// <summary>
  /// E.g. new "n" and old "o" give "REFERENCING NEW AS n OLD AS o", the form LoadToControls parses.
  /// Both boxes empty give "".
  /// </summary>
  private void edName_TextChanged(object sender, EventArgs e)
  {
    if (!loading)
    {
      string referencingNames = "";
      if (edNew.Text != "")
        referencingNames = "NEW AS " + edNew.Text;

      if (edOld.Text != "")
      {
        if (referencingNames != "")
          referencingNames = referencingNames + " ";

        referencingNames = referencingNames + "OLD AS " + edOld.Text;
      }
      if (referencingNames != "")
        referencingNames = "REFERENCING " + referencingNames;
      TriggerLocal.ReferencingNames = referencingNames;

      this.OnDbObjectChanged();
    }
  }

  private void rbPhase_CheckedChanged(object sender, EventArgs e)
  {
    // CheckedChanged fires for the button losing its check as well as the one gaining it; only the
    // gaining one acts.
    if (!loading && ((RadioButton)sender).Checked)
    {
      UpdateControls();
      UpdateTrigger(sender);
      this.OnDbObjectChanged();
    }
  }

  private void eventCheckBox_CheckedChanged(object sender, EventArgs e)
  {
    if (!loading)
    {
      UpdateTrigger(sender);
      this.OnDbObjectChanged();
    }
  }

  private void chkUpdate_CheckedChanged(object sender, System.EventArgs e)
  {
    // Runs during loading as well, since it changes only whether the list is enabled and not the
    // trigger.
    lbxColumns.Enabled = chkUpdate.Checked && (TriggerLocal.BaseObjectType != "VIEW");
  }
}
