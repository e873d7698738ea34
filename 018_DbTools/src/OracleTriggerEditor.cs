/*
 * Edits an Oracle trigger on top of DbTriggerEditor. It loads the trigger's enabled flag, base
 * object type, body and WHEN clause into controls, and writes edits back to the trigger through
 * handlers that do nothing while `loading` is set. Apply text goes to a "SqlExecutor" operation
 * from the connection's factory. Picking a base type rebuilds the event page and marks it for a
 * pending update, which tabControl_SelectionChanging applies when the event tab opens;
 * createdTriggerOption is shared by those two paths. When the advanced tab is selected, search and
 * status bar go to the condition editor.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

using Crownwood.DotNetMagic.Controls;

using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;

//
// OracleTriggerEditor
//
internal class OracleTriggerEditor : DbTriggerEditor 
{
  /// <summary>
  /// Typed view of localObject; the cast throws InvalidCastException when localObject is not an
  /// OracleTrigger.
  /// </summary>
  private JallaRel.DbTools.DbObjects.Oracle.OracleTrigger DbObject 
  {
    get
    { 
      return (JallaRel.DbTools.DbObjects.Oracle.OracleTrigger) localObject; 
    }
  }
  
  protected override void ExecuteApplyChanges(string text) 
  {
    IAsyncSqlOperation cmd = (IAsyncSqlOperation) DbObject.ConnectionSupport.Factory.CreateObject("SqlExecutor");

    // `cmd as IDisposable` is null when the executor is not disposable, and a using block on null
    // simply disposes nothing.
    using (cmd as IDisposable) 
    {
	    cmd.ErrorProvider = document;
	    cmd.ActivateOutput = false;
	    cmd.Name = localObject.ObjectType + " : " + localObject.FullName;
	    cmd.Moniker = document.Moniker;
	    cmd.ConnectionSupport = localObject.ConnectionSupport;
	    cmd.Sql = text;
	    // The SQL type is set only on executors that also implement IPropertyProvider.
	    if (cmd is IPropertyProvider)
        ((IPropertyProvider)cmd).SetProperty(ConfigRes.SqlExecutor_SqlType, SqlType.Normal);

		  // The text is added to outputBuffer before Invoke, so it stays recorded even if the call
		  // throws.
		  outputBuffer += text + Environment.NewLine;
	    cmd.Invoke();
    }
  }

  protected override void LoadToControls(DbObject dbObject)
  {
    // Resetting first means values the load does not set start from their defaults.
    this.ResetControls();

    base.LoadToControls(dbObject);
    chkEnable.Checked = DbObject.Enabled;
    // The enable box only works for an existing trigger, while the base-type group only works for
    // a new one, so the type is fixed once the trigger exists.
    chkEnable.Enabled = !DbObject.IsNotCreated;
    gbTriggerOn.Enabled = dbObject.IsNotCreated;

    // Any other value, including null, selects Table.
    switch (DbObject.BaseObjectType)
    {
      case "VIEW":
        rbView.Checked = true;
        break;
      case "SCHEMA":
        rbSchema.Checked = true;
        break;
      case "DATABASE":
        rbDatabase.Checked = true;
        break;
      default:
        rbTable.Checked = true;
        break;
    }

    // Below 80000, Table is the only choice; for example, 73400 disables the other three buttons.
    if (DbObject.ConnectionSupport.ServerVersionNumber < 80000)
    {
      rbView.Enabled = false;
      rbSchema.Enabled = false;
      rbDatabase.Enabled = false;
    }

    edBody.Text = DbObject.Body;
    whenClause.Text = DbObject.WhenClause;

    // If start focus was one of the type buttons, move it to whichever is checked. The loop's cast
    // holds because gbTriggerOn contains only the four radio buttons.
    if (tpGeneral.StartFocus == rbTable || tpGeneral.StartFocus == rbView ||
        tpGeneral.StartFocus == rbSchema || tpGeneral.StartFocus == rbDatabase)
      foreach (RadioButton rb in gbTriggerOn.Controls)
        if (rb.Checked)
          tpGeneral.StartFocus = rb;
    
    if (tpGeneral.StartFocus != null && tpGeneral.StartFocus.CanFocus)
      tpGeneral.StartFocus.Focus();
  }

  protected override void ResetControls()
  {
    // Table is the default base type.
    rbTable.Checked = true;
    whenClause.Text = "";
    edBody.Text = "";
    base.ResetControls();
  }

  protected override void OnResize(EventArgs e)
  {
    base.OnResize(e);
    // OnResize can run from the base constructor before InitializeComponent creates chkEnable;
    // layout is skipped then.
    if (chkEnable != null)
    {
      // The checkbox sits 16 px right of the name box. The group is 16 px narrower than that
      // point, with a 400 floor: edName at Left 8, Width 200 gives 224, raised to 400, so the
      // group is 384.
      int left = edName.Left + edName.Width + 16;
      int bodyHeight = edBody.Height;
      int bodyWidth = edBody.Width;
      chkEnable.Left = left;
      if (left < 400)
        left = 400;
      gbTriggerOn.Width = left - 16;
      // Body size saved before the group resize is written back, then shrunk when the control is
      // narrower than the group or too short for the body plus 25 px.
      edBody.Height = bodyHeight;
      edBody.Width = bodyWidth;
      if (Width < gbTriggerOn.Width)
      {
        edBody.Height = bodyHeight - 16;
        edBody.Width = left;
      }
      if (Height < edBody.Height + edBody.Top + 25)
        edBody.Width -= 16;

      // Each button gets at least 9 px per caption character (8 for Database), and they are placed
      // left to right 20 px apart. A 10-character caption gives 90, wider than the designed 72.
      // The group then widens to fit the last button plus 8, never below left.
      rbTable.Width = Math.Max(rbTable.Text.Length * 9, rbTable.Width);
      rbView.Left = rbTable.Left + rbTable.Width + 20;
      rbView.Width = Math.Max(rbView.Text.Length * 9, rbView.Width);
      rbSchema.Left = rbView.Left + rbView.Width + 20;
      rbSchema.Width = Math.Max(rbSchema.Text.Length * 9, rbSchema.Width);
      rbDatabase.Left = rbSchema.Left + rbSchema.Width + 20;
      rbDatabase.Width = Math.Max(rbDatabase.Text.Length * 8, rbDatabase.Width);
      gbTriggerOn.Width = Math.Max(rbDatabase.Left + rbDatabase.Width + 8, left);
    }
  }

  #region Constructors
  public OracleTriggerEditor()
  {
    InitializeComponent();
    CreateText();

    // Tags carry the base-type strings that OnTriggerTypeCheckedChanged writes to the trigger.
    rbTable.Tag = "TABLE";
    rbView.Tag = "VIEW";
    rbSchema.Tag = "SCHEMA";
    rbDatabase.Tag = "DATABASE";

    tpGeneral.Controls.Remove(lbTableName);
    tpGeneral.Controls.Remove(cbTableName);

    // Registers the page type for the event tab; CreateEditorPage builds it on demand.
    editorPages[tpEvent] = typeof(TriggerEventEditorPage);

    tpAdvanced.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(2);
    tpAdvanced.Tag = OracleHelpKeywords.TriggerAdvancedKeyword;
    tpGeneral.Tag = OracleHelpKeywords.TriggerGeneralKeyword;
    ((ITextEditor)edBody).HelpKeyword = HelpKeyword;

    // When the window service is loaded, the RichTextBox is swapped for an in-place text editor.
    // The field is passed by ref, and the handler is rewired to the new editor.
    if (ServiceManager.IsServiceLoaded(typeof(IWindowService)))
    {
      ITextEditor medBody = (ITextEditor)ServiceManager.TextEditors.CreateEditor("InplaceTextEditor");
      MiscUtils.SubstituteControl(medBody, ref whenClause, true);
      medBody.TextChanged += new EventHandler(whenClause_TextChanged);
      medBody.HelpKeyword = HelpKeyword;
    }

    objectCreated = StringsRes.TriggerCreated;
    objectAltered = StringsRes.TriggerAltered;
  }

  protected override void Dispose(bool disposing)
  {
    if (disposing && 
	      (components != null))
    {
      components.Dispose();
    }
    base.Dispose(disposing);
  }
  #endregion

  private void InitializeComponent()
  {
    this.tpAdvanced = new Crownwood.DotNetMagic.Controls.TabPage();
    this.whenClause = new System.Windows.Forms.RichTextBox();
    this.lbCondition = new System.Windows.Forms.Label();
    this.gbTriggerOn = new System.Windows.Forms.GroupBox();
    this.rbView = new System.Windows.Forms.RadioButton();
    this.rbTable = new System.Windows.Forms.RadioButton();
    this.rbDatabase = new System.Windows.Forms.RadioButton();
    this.rbSchema = new System.Windows.Forms.RadioButton();
    this.chkEnable = new System.Windows.Forms.CheckBox();
    this.tpEvent.SuspendLayout();
    this.tabControl.SuspendLayout();
    this.tpGeneral.SuspendLayout();
    this.tpAdvanced.SuspendLayout();
    this.gbTriggerOn.SuspendLayout();
    this.SuspendLayout();
    // 
    // tpEvent
    // 
    this.tpEvent.Size = new System.Drawing.Size(398, 269);
    // 
    // lbBody
    // 
    this.lbBody.Location = new System.Drawing.Point(16, 118);
    this.lbBody.Visible = true;
    // 
    // edBody
    // 
    this.edBody.Location = new System.Drawing.Point(8, 136);
    this.edBody.TabIndex = 8;
    this.edBody.Visible = true;
    // 
    // lbTableName
    // 
    this.lbTableName.Visible = true;
    // 
    // cbTableName
    // 
    this.cbTableName.ItemHeight = 13;
    this.cbTableName.Visible = true;
    // 
    // tabControl
    // 
    this.tabControl.Size = new System.Drawing.Size(400, 300);
    this.tabControl.TabPages.AddRange(new Crownwood.DotNetMagic.Controls.TabPage[] {
          this.tpAdvanced});
    this.tabControl.Visible = true;
    this.tabControl.SelectionChanged += new Crownwood.DotNetMagic.Controls.SelectTabHandler(this.tabControl_SelectionChanged);
    this.tabControl.SelectionChanging += new Crownwood.DotNetMagic.Controls.SelectTabHandler(this.tabControl_SelectionChanging);
    // 
    // tpGeneral
    // 
    this.tpGeneral.Controls.AddRange(new System.Windows.Forms.Control[] {
          this.chkEnable,
          this.gbTriggerOn});
    this.tpGeneral.Location = new System.Drawing.Point(0, 30);
    this.tpGeneral.Selected = false;
    this.tpGeneral.Size = new System.Drawing.Size(400, 270);
    // 
    // lbName
    // 
    this.lbName.Visible = true;
    // 
    // edName
    // 
    this.edName.Visible = true;
    // 
    // lbOwner
    // 
    this.lbOwner.TabIndex = 3;
    this.lbOwner.Visible = true;
    // 
    // cbOwner
    // 
    this.cbOwner.ItemHeight = 13;
    this.cbOwner.TabIndex = 4;
    this.cbOwner.Visible = true;
    // 
    // tpAdvanced
    // 
    this.tpAdvanced.Controls.AddRange(new System.Windows.Forms.Control[] {
          this.whenClause,
          this.lbCondition});
    this.tpAdvanced.ImageIndex = 2;
    this.tpAdvanced.InactiveBackColor = System.Drawing.Color.Empty;
    this.tpAdvanced.InactiveTextBackColor = System.Drawing.Color.Empty;
    this.tpAdvanced.InactiveTextColor = System.Drawing.Color.Empty;
    this.tpAdvanced.Location = new System.Drawing.Point(1, 30);
    this.tpAdvanced.Name = "tpAdvanced";
    this.tpAdvanced.SelectBackColor = System.Drawing.Color.Empty;
    this.tpAdvanced.SelectTextBackColor = System.Drawing.Color.Empty;
    this.tpAdvanced.SelectTextColor = System.Drawing.Color.Empty;
    this.tpAdvanced.Size = new System.Drawing.Size(398, 269);
    this.tpAdvanced.TabIndex = 4;
    this.tpAdvanced.ToolTip = "";
    // 
    // whenClause
    // 
    this.whenClause.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
          | System.Windows.Forms.AnchorStyles.Left) 
          | System.Windows.Forms.AnchorStyles.Right)));
    this.whenClause.Location = new System.Drawing.Point(8, 24);
    this.whenClause.Name = "edCondition";
    this.whenClause.Size = new System.Drawing.Size(382, 237);
    this.whenClause.TabIndex = 10;
    this.whenClause.TextChanged += new System.EventHandler(this.whenClause_TextChanged);
    // 
    // lbCondition
    // 
    this.lbCondition.AutoSize = true;
    this.lbCondition.Location = new System.Drawing.Point(16, 8);
    this.lbCondition.Name = "lbCondition";
    this.lbCondition.Size = new System.Drawing.Size(55, 14);
    this.lbCondition.TabIndex = 9;
    // 
    // gbTriggerOn
    // 
    this.gbTriggerOn.Controls.AddRange(new System.Windows.Forms.Control[] {
          this.rbDatabase,
          this.rbSchema,
          this.rbView,
          this.rbTable});
    this.gbTriggerOn.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.gbTriggerOn.Location = new System.Drawing.Point(8, 68);
    this.gbTriggerOn.Name = "gbTriggerOn";
    this.gbTriggerOn.Size = new System.Drawing.Size(384, 44);
    this.gbTriggerOn.TabIndex = 6;
    this.gbTriggerOn.TabStop = false;
    // 
    // rbView
    // 
    this.rbView.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.rbView.Location = new System.Drawing.Point(88, 17);
    this.rbView.Name = "rbView";
    this.rbView.Size = new System.Drawing.Size(72, 20);
    this.rbView.TabIndex = 1;
    this.rbView.CheckedChanged += new System.EventHandler(this.OnTriggerTypeCheckedChanged);
    // 
    // rbTable
    // 
    this.rbTable.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.rbTable.Location = new System.Drawing.Point(8, 17);
    this.rbTable.Name = "rbTable";
    this.rbTable.Size = new System.Drawing.Size(72, 20);
    this.rbTable.TabIndex = 0;
    this.rbTable.CheckedChanged += new System.EventHandler(this.OnTriggerTypeCheckedChanged);
    // 
    // rbDatabase
    // 
    this.rbDatabase.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.rbDatabase.Location = new System.Drawing.Point(248, 17);
    this.rbDatabase.Name = "rbDatabase";
    this.rbDatabase.Size = new System.Drawing.Size(88, 20);
    this.rbDatabase.TabIndex = 3;
    this.rbDatabase.CheckedChanged += new System.EventHandler(this.OnTriggerTypeCheckedChanged);
    // 
    // rbSchema
    // 
    this.rbSchema.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.rbSchema.Location = new System.Drawing.Point(168, 17);
    this.rbSchema.Name = "rbSchema";
    this.rbSchema.Size = new System.Drawing.Size(75, 20);
    this.rbSchema.TabIndex = 2;
    this.rbSchema.CheckedChanged += new System.EventHandler(this.OnTriggerTypeCheckedChanged);
    // 
    // chkEnable
    // 
    this.chkEnable.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.chkEnable.Location = new System.Drawing.Point(264, 8);
    this.chkEnable.Name = "chkEnable";
    this.chkEnable.Size = new System.Drawing.Size(90, 21);
    this.chkEnable.TabIndex = 2;
    this.chkEnable.CheckedChanged += new System.EventHandler(this.chkEnable_CheckedChanged);
    // 
    // OracleTriggerEditor
    // 
    this.Controls.AddRange(new System.Windows.Forms.Control[] {
          this.tabControl});
    this.Name = "OracleTriggerEditor";
    this.tpEvent.ResumeLayout(false);
    this.tabControl.ResumeLayout(false);
    this.tpGeneral.ResumeLayout(false);
    this.tpAdvanced.ResumeLayout(false);
    this.gbTriggerOn.ResumeLayout(false);
    this.ResumeLayout(false);

  }
  private Crownwood.DotNetMagic.Controls.TabPage tpAdvanced;
  private System.Windows.Forms.GroupBox gbTriggerOn;
  private System.Windows.Forms.RadioButton rbView;
  private System.Windows.Forms.RadioButton rbTable;
  private System.Windows.Forms.RadioButton rbDatabase;
  private System.Windows.Forms.RadioButton rbSchema;
  private System.Windows.Forms.CheckBox chkEnable;
  private System.Windows.Forms.Label lbCondition;
  private System.Windows.Forms.Control whenClause;

  /// <summary>
  /// Set once the event page has been marked pending, either by a type change or by the first
  /// opening of the event tab.
  /// </summary>
  private bool createdTriggerOption = false;

  private System.ComponentModel.IContainer components;

  private void CreateText()
  {
    tpAdvanced.Title = ResourceStrings.TriggerEditorAdvancedTabTitle();
    lbCondition.Text = ResourceStrings.TriggerEditorConditionLabel();
    gbTriggerOn.Text = ResourceStrings.TriggerEditorTriggerOnGroup();
    rbDatabase.Text = ResourceStrings.TriggerEditorDatabaseRadio();
    rbSchema.Text = ResourceStrings.TriggerEditorSchemaRadio();
    rbView.Text = ResourceStrings.TriggerEditorViewRadio();
    rbTable.Text = ResourceStrings.TriggerEditorTableRadio();
    chkEnable.Text = ResourceStrings.TriggerEditorEnableCheck();
  }

  /// <summary>
  /// Shared by all four buttons. CheckedChanged fires on both the button losing the check and the
  /// one gaining it, so the Checked test acts once per switch. Valid is forced true only when the
  /// page is newly created, and the page is reloaded for the new type.
  /// </summary>
  private void OnTriggerTypeCheckedChanged(object sender, EventArgs e)
  {
    RadioButton rb = (RadioButton)sender;
    if (rb.Checked && !loading)
    {
      string type = (string)rb.Tag;
      DbObject.BaseObjectType = type;
      OnDbObjectChanged();
      bool isCreated = CreateEditorPage(tpEvent);
      TriggerEventEditorPage editorPage = editorPages[tpEvent] as TriggerEventEditorPage;
      if (isCreated)
        editorPage.Valid = true;
      editorPage.SetPendingUpdate(true);
      editorPage.LoadToControls(localObject);
      createdTriggerOption = true;
    }
  }

  private void whenClause_TextChanged(object sender, EventArgs e)
  {
    // Skipped during loading so filling the controls does not write back or raise a change.
    if (!loading)
    {
      DbObject.WhenClause = whenClause.Text;
      this.OnDbObjectChanged();
    }
  }

  private void chkEnable_CheckedChanged(object sender, System.EventArgs e)
  {
    if (!loading)
    {
      DbObject.Enabled = chkEnable.Checked;
      this.OnDbObjectChanged();
    }
  }

  private void tabControl_SelectionChanging(Crownwood.DotNetMagic.Controls.TabControl sender, Crownwood.DotNetMagic.Controls.TabPage oldPage, Crownwood.DotNetMagic.Controls.TabPage newPage)
  {
    if (newPage == tpEvent)
    {
      // On the first visit without a type change, the page is marked pending; the pending update
      // is applied on every visit.
      if (!createdTriggerOption)
      {
        ((TriggerEventEditorPage)editorPages[tpEvent]).SetPendingUpdate(true);
        createdTriggerOption = true;
      }
      ((TriggerEventEditorPage)editorPages[tpEvent]).ApplyPendingUpdate();
    }
  }

  private void tabControl_SelectionChanged(Crownwood.DotNetMagic.Controls.TabControl sender, Crownwood.DotNetMagic.Controls.TabPage oldPage, Crownwood.DotNetMagic.Controls.TabPage newPage)
  {
    if (tabControl.SelectedTab == tpEvent)
    {
      // Table and view triggers get the table-event help keyword; schema and database triggers get
      // the schema one.
      if (rbTable.Checked || rbView.Checked)
        tpEvent.Tag = OracleHelpKeywords.TriggerTableEventKeyword;
      else
        tpEvent.Tag = OracleHelpKeywords.TriggerSchemaEventKeyword;
    }
  }

  #region Statusbar and custom statusbar

  public override ITextSearchProvider GetSearchTarget()
  {
    // Search goes to the condition editor only on the advanced tab, and only if it implements
    // ITextSearchProvider.
    if (tabControl.SelectedTab != tpAdvanced || !(whenClause is ITextSearchProvider))
      return base.GetSearchTarget();

    return (whenClause as ITextSearchProvider).GetSearchTarget();
  }

  public override bool UseStatusBar
  {
    get
    {
      // The event tab does not use the status bar.
      return tabControl.SelectedTab == tpGeneral ||
        tabControl.SelectedTab == tpAdvanced;
    }
  }

  public override void SetInfo()
  {
    if (tabControl.SelectedTab == tpAdvanced &&
        whenClause is IStatusBarUser)
      ((IStatusBarUser)whenClause).SetInfo();
    else
      base.SetInfo();
  }
  #endregion
}
