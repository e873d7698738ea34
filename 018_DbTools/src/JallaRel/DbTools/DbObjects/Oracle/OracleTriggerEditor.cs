/*
 * Edits an Oracle trigger on top of the generic trigger editor. It adds a WHEN-condition editor on
 * an extra Advanced tab, an enable check box and a group of radio buttons that choose what the
 * trigger is defined on (table, view, schema or database). Each control handler writes its value
 * into the trigger held in localObject and calls OnDbObjectChanged, but only when the loading flag
 * is off. Choosing a base object type creates or reloads the Oracle event page so that its events
 * match the new type. Applying changes sends the DDL text to an SQL executor made by the
 * connection's factory.
 */
namespace JallaRel.DbTools.DbObjects.Oracle
{
  using System;
  using System.Windows.Forms;
  using System.Drawing;
  using System.ComponentModel;
  using Crownwood.DotNetMagic.Controls;
  using JallaRel.XEditors;
  using JallaRel.XUtils;
  using JallaRel.DbTools.Utils;
  using JallaRel.DbTools.Data;
  using JallaRel.DbTools.Controls;
  using JallaRel.DbTools.Oracle;

  internal class OracleTriggerEditor : DbTriggerEditor
  {
    /// <summary>
    /// Extra tab that hosts the WHEN condition label and editor.
    /// </summary>
    private SearchTabPage tpAdvanced;
    private CheckBox chkEnable;
    private Label lbCondition;
    private GroupBox gbTriggerOn;
    private RadioButton rbTable;
    private RadioButton rbView;
    private RadioButton rbSchema;
    private RadioButton rbDatabase;
    /// <summary>
    /// Starts as a RichTextBox and may later be replaced by an in-place text editor, so it is typed
    /// as Control.
    /// </summary>
    private Control edCondition;

    /// <summary>
    /// Set once the event page has been told to rebuild its trigger text, so the tab-switch handler
    /// does this only the first time.
    /// </summary>
    private bool triggerUpdateRequired = false;

    private System.ComponentModel.IContainer components = null;

    public OracleTriggerEditor()
    {
      InitializeComponent();
      InitializeLanguageResources();

      // These tags are stored directly into BaseObjectType by AddedObject_CheckedChanged and match
      // the cases in LoadToControls.
      rbTable.Tag = "TABLE";
      rbView.Tag = "VIEW";
      rbSchema.Tag = "SCHEMA";
      rbDatabase.Tag = "DATABASE";

      // remove controls on main tab
      tpGeneral.Controls.Remove(this.lbTableName);
      // The table-name label and combo from the base editor are taken off the General tab.
      tpGeneral.Controls.Remove(this.cbTableName);

      // Replaces the registered event page type with the Oracle one, which base.CreateEditorPage
      // builds when first needed.
      this.editorPages[tpEvent] = typeof(OracleTriggerEventEditorPage);
      tpAdvanced.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(2);

      tpAdvanced.Tag = HelpKeywords.TriggerEditorAdvanced;
      tpGeneral.Tag = HelpKeywords.TriggerEditorGeneral;

      ((ITextEditor)edBody).HelpKeyword = HelpKeyword;

      // When a window service is loaded, the plain RichTextBox is swapped for an in-place text
      // editor. The TextChanged handler is wired again on the new control so that condition edits
      // still reach the trigger.
      if (ServiceManager.IsServiceLoaded(typeof(IWindowService)))
      {
        ITextEditor textEditor = (ITextEditor)ServiceManager.TextEditors.CreateEditor("InplaceTextEditor");
        MiscUtils.SubstituteControl(textEditor, ref this.edCondition, true);
        textEditor.TextChanged += new EventHandler(EdText_TextChanged);
        textEditor.HelpKeyword = HelpKeyword;
      }

      objectCreated = StringsRes.TriggerCreated;
      objectAltered = StringsRes.TriggerAltered;
    }

    #region + Dispose +
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    #endregion

    #region InitializeComponent
    private void InitializeComponent()
    {
      this.tpAdvanced = new JallaRel.DbTools.Controls.SearchTabPage();
      this.edCondition = new System.Windows.Forms.RichTextBox();
      this.lbCondition = new System.Windows.Forms.Label();
      this.gbTriggerOn = new System.Windows.Forms.GroupBox();
      this.rbDatabase = new System.Windows.Forms.RadioButton();
      this.rbSchema = new System.Windows.Forms.RadioButton();
      this.rbView = new System.Windows.Forms.RadioButton();
      this.rbTable = new System.Windows.Forms.RadioButton();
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
      this.tabControl.TabPages.AddRange(new JallaRel.DbTools.Controls.SearchTabPage[] {
                                                                   this.tpAdvanced});
      this.tabControl.Visible = true;
      this.tabControl.SelectionChanged += new Crownwood.DotNetMagic.Controls.SelectTabHandler(this.tabControl_SelectionChanging);
      this.tabControl.SelectionChanging += new Crownwood.DotNetMagic.Controls.SelectTabHandler(this.tabControl_SelectionChanged);
      // 
      // tpGeneral
      // 
      this.tpGeneral.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                       this.chkEnable,
                                                       this.gbTriggerOn});
      this.tpGeneral.Location = new System.Drawing.Point(0, 30);
      this.tpGeneral.ShowImage = false;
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
                                                             this.edCondition,
                                                             this.lbCondition});
      this.tpAdvanced.ImageIndex = 2;
      this.tpAdvanced.ImageTransparentColor = System.Drawing.Color.Empty;
      this.tpAdvanced.InactiveBackColor = System.Drawing.Color.Empty;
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
      // edCondition
      // 
      this.edCondition.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right));
      this.edCondition.Location = new System.Drawing.Point(8, 24);
      this.edCondition.Name = "edCondition";
      this.edCondition.Size = new System.Drawing.Size(382, 237);
      this.edCondition.TabIndex = 10;
      this.edCondition.TextChanged += new EventHandler(EdText_TextChanged);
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
      // rbDatabase
      // 
      this.rbDatabase.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.rbDatabase.Location = new System.Drawing.Point(248, 17);
      this.rbDatabase.Name = "rbDatabase";
      this.rbDatabase.Size = new System.Drawing.Size(88, 20);
      this.rbDatabase.TabIndex = 3;
      this.rbDatabase.CheckedChanged += new EventHandler(AddedObject_CheckedChanged);
      // 
      // rbSchema
      // 
      this.rbSchema.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.rbSchema.Location = new System.Drawing.Point(168, 17);
      this.rbSchema.Name = "rbSchema";
      this.rbSchema.Size = new System.Drawing.Size(75, 20);
      this.rbSchema.TabIndex = 2;
      this.rbSchema.CheckedChanged += new EventHandler(AddedObject_CheckedChanged);
      // 
      // rbView
      // 
      this.rbView.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.rbView.Location = new System.Drawing.Point(88, 17);
      this.rbView.Name = "rbView";
      this.rbView.Size = new System.Drawing.Size(72, 20);
      this.rbView.TabIndex = 1;
      this.rbView.CheckedChanged += new EventHandler(AddedObject_CheckedChanged);
      // 
      // rbTable
      // 
      this.rbTable.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.rbTable.Location = new System.Drawing.Point(8, 17);
      this.rbTable.Name = "rbTable";
      this.rbTable.Size = new System.Drawing.Size(72, 20);
      this.rbTable.TabIndex = 0;
      this.rbTable.CheckedChanged += new EventHandler(AddedObject_CheckedChanged);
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
    #endregion

    private void InitializeLanguageResources()
    {
      this.tpAdvanced.Title = OracleObjectEditorsRes.OracleTriggerEditor_tpAdvancedTitle;
      this.lbCondition.Text = OracleObjectEditorsRes.OracleTriggerEditor_lbConditionText;
      this.gbTriggerOn.Text = OracleObjectEditorsRes.OracleTriggerEditor_gbTriggerOnText;
      this.rbDatabase.Text =  OracleObjectEditorsRes.OracleTriggerEditor_rbDatabaseText;
      this.rbSchema.Text =    OracleObjectEditorsRes.OracleTriggerEditor_rbSchemaText;
      this.rbView.Text =      OracleObjectEditorsRes.OracleTriggerEditor_rbViewText;
      this.rbTable.Text =     OracleObjectEditorsRes.OracleTriggerEditor_rbTableText;
      this.chkEnable.Text =   OracleObjectEditorsRes.OracleTriggerEditor_chkEnableText;
    }

    private OracleTrigger LocalTrigger
    {
      get
      {
        return ((OracleTrigger)this.localObject);
      }
    }

    /// <summary>
    /// Builds an executor from the trigger connection's factory and disposes it when done, if it is
    /// disposable. Errors go to the document, which must implement IErrorProvider. The run is named
    /// "ObjectType : FullName", for example "TRIGGER : OWNER.NAME".
    /// </summary>
    protected override void ExecuteApplyChanges(string text)
    {
      // executing sql
      IAsyncSqlOperation SqlExecutor = (IAsyncSqlOperation)LocalTrigger.ConnectionSupport.Factory.CreateObject("SqlExecutor");
      using (SqlExecutor as IDisposable)
      {
        SqlExecutor.ErrorProvider = (IErrorProvider)document;
        SqlExecutor.ActivateOutput = false;
        SqlExecutor.Name = localObject.ObjectType + " : " + localObject.FullName;
        SqlExecutor.Moniker = document.Moniker;
        SqlExecutor.ConnectionSupport = this.localObject.ConnectionSupport;
        SqlExecutor.Sql = text;
        // The SQL type is set only on executors that also accept named properties.
        if (SqlExecutor is IPropertyProvider)
        {
          ((IPropertyProvider)SqlExecutor).SetProperty(
            ConfigRes.SqlExecutor_SqlType, SqlType.Sql);
        }
        // The statement is appended to outputBuffer before Invoke, so it is recorded even if
        // execution then fails.
        this.outputBuffer += text + Environment.NewLine;
        SqlExecutor.Invoke();
      }
    }

    protected override void LoadToControls(DbObject dbObject)
    {
      // Controls are reset before the base loads, so no value from the previous object remains.
      ResetControls();
      base.LoadToControls(dbObject);

      chkEnable.Checked = LocalTrigger.Enabled;
      // Enabling and disabling is offered only for an existing trigger, while the base object type
      // can be chosen only before creation.
      chkEnable.Enabled = !LocalTrigger.IsNotCreated;
      gbTriggerOn.Enabled = dbObject.IsNotCreated;

      switch (LocalTrigger.BaseObjectType)
      {
        case "TABLE":
          rbTable.Checked = true;
          break;
        case "VIEW":
          rbView.Checked = true;
          break;
        case "SCHEMA":
          rbSchema.Checked = true;
          break;
        case "DATABASE":
          rbDatabase.Checked = true;
          break;
        // An empty or unknown base object type is shown as a table trigger.
        default:
          rbTable.Checked = true;
          break;
      }

      // Servers with a version number below 80000 offer only table triggers.
      if (LocalTrigger.ConnectionSupport.ServerVersionNumber < 80000)
      {
        this.rbView.Enabled = false;
        this.rbSchema.Enabled = false;
        this.rbDatabase.Enabled = false;
      }

      edBody.Text = LocalTrigger.Body;
      edCondition.Text = LocalTrigger.WhenClause;

      // If focus was last on one of the base-type radio buttons, it moves to whichever button is
      // now checked, because the check may have moved during loading.
      if (tpGeneral.SelectedControl == rbTable || tpGeneral.SelectedControl == rbView ||
          tpGeneral.SelectedControl == rbSchema || tpGeneral.SelectedControl == rbDatabase)
      {
        foreach (RadioButton control in this.gbTriggerOn.Controls)
        {
          if (control.Checked)
          {
            this.tpGeneral.SelectedControl = control;
          }
        }
      }
      if (tpGeneral.SelectedControl != null && tpGeneral.SelectedControl.CanFocus)
      {
        this.tpGeneral.SelectedControl.Focus();
      }
    }

    protected override void ResetControls()
    {
      this.rbTable.Checked = true;
      this.edCondition.Text = "";
      this.edBody.Text = "";
      
      base.ResetControls();
    }

    /// <summary>
    /// Lays out the General tab after each resize. Worked example: with edName at Left 100 and
    /// Width 150, left is 266, so chkEnable moves to 266. left is then raised to 400 and the group
    /// box becomes 384 wide. The radio buttons are placed left to right with 20-pixel gaps, and
    /// each is widened to about 9 pixels per caption character (8 for Database). A 5-letter caption
    /// gives 45, so it keeps its 72-pixel width. The group box finally grows to fit the last
    /// button.
    /// </summary>
    protected override void OnResize(System.EventArgs e)
    {
      base.OnResize (e);
      // chkEnable is null until InitializeComponent has run, which guards against resizes raised
      // during construction.
      if (this.chkEnable != null)
      {
        int left = edName.Left + edName.Width + 16;
        int height = this.edBody.Height;
        int width = this.edBody.Width;

        chkEnable.Left = left;

        if (left < 400)
        {
          left = 400;
        }

        this.gbTriggerOn.Width = left - 16;

        this.edBody.Height = height;
        this.edBody.Width = width;

        if (Width < gbTriggerOn.Width)
        {
          this.edBody.Height = height - 16;
          this.edBody.Width = left;
        }

        if (Height < edBody.Height + edBody.Top + 25)
        {
          this.edBody.Width -= 16;
        }

        this.rbTable.Width = Math.Max(this.rbTable.Text.Length * 9, this.rbTable.Width);
        this.rbView.Left = this.rbTable.Left + this.rbTable.Width + 20;
        this.rbView.Width = Math.Max(this.rbView.Text.Length * 9, this.rbView.Width);
        this.rbSchema.Left = this.rbView.Left + this.rbView.Width + 20;
        this.rbSchema.Width = Math.Max(this.rbSchema.Text.Length * 9, this.rbSchema.Width);
        this.rbDatabase.Left = this.rbSchema.Left + this.rbSchema.Width + 20;
        this.rbDatabase.Width = Math.Max(this.rbDatabase.Text.Length * 8, this.rbDatabase.Width);

        this.gbTriggerOn.Width = Math.Max(this.rbDatabase.Left + this.rbDatabase.Width + 8, left);
      }
    }

    /// <summary>
    /// On the Advanced tab, search goes to the condition editor when it can search (the in-place
    /// editor). Otherwise it falls back to the base target.
    /// </summary>
    public override ITextSearchProvider GetSearchTarget()
    {
      if (this.tabControl.SelectedTab != tpAdvanced)
      {
        return base.GetSearchTarget();
      }
      else if (edCondition is ITextSearchProvider)
      {
        return (edCondition as ITextSearchProvider).GetSearchTarget();
      }
      else
      {
        return base.GetSearchTarget();
      }
    }

    public override bool UseStatusBar
    {
      get
      {
        return (tabControl.SelectedTab == tpGeneral || tabControl.SelectedTab == tpAdvanced);
      }
    }

    /// <summary>
    /// On the Advanced tab, status information comes from the condition editor if it supports the
    /// status bar.
    /// </summary>
    public override void SetInfo()
    {
      if (this.tabControl.SelectedTab == tpAdvanced && edCondition is JallaRel.DbTools.IStatusBarUser)
      {
        (edCondition as JallaRel.DbTools.IStatusBarUser).SetInfo();
      }
      else
      {
        base.SetInfo();
      }
    }

    private void AddedObject_CheckedChanged(object sender, EventArgs e)
    {
      RadioButton source = (RadioButton)sender;
      // CheckedChanged fires for both the button that is unchecked and the one that is checked, so
      // only the newly checked button acts, and never while loading.
      if (source.Checked && !this.loading)
      {
        string tag = (string)source.Tag;
        this.LocalTrigger.BaseObjectType = tag;
        OnDbObjectChanged();
        // A page that is built here for the first time is marked valid. In either case the page is
        // told to rebuild its trigger text and is reloaded from the changed trigger, so its event
        // choices follow the new base type.
        bool isNewPage = base.CreateEditorPage(tpEvent);
        OracleTriggerEventEditorPage page = this.editorPages[tpEvent] as OracleTriggerEventEditorPage;

        if (isNewPage)
        {
          page.Valid = true;
        }
        page.TriggerUpdateRequired = true;
        page.LoadToControls(this.localObject);
        this.triggerUpdateRequired = true;
      }
    }

    /// <summary>
    /// Shared by the RichTextBox and the in-place editor. It always reads the current edCondition,
    /// so it works after the substitution.
    /// </summary>
    private void EdText_TextChanged(object sender, EventArgs e)
    {
      if (!loading)
      {
        LocalTrigger.WhenClause = edCondition.Text;
        OnDbObjectChanged();
      }
    }

    private void chkEnable_CheckedChanged(object sender, EventArgs e)
    {
      if (!loading)
      {
        LocalTrigger.Enabled = chkEnable.Checked;
        OnDbObjectChanged();
      }
    }

    #region Handlers

    /// <summary>
    /// While the event tab is the selected tab, its help keyword is set to table events for table
    /// or view triggers and to schema events otherwise.
    /// </summary>
    private void tabControl_SelectionChanging(Crownwood.DotNetMagic.Controls.TabControl control,
      Crownwood.DotNetMagic.Controls.TabPage oldPage,
      Crownwood.DotNetMagic.Controls.TabPage newPage)
    {
      if (this.tabControl.SelectedTab == tpEvent)
      {
        if (rbTable.Checked || rbView.Checked)
        {
          tpEvent.Tag = HelpKeywords.TriggerEditorTableEvent;
        }
        else
        {
          tpEvent.Tag = HelpKeywords.TriggerEditorSchemaEvent;
        }
      }
    }

    private void EditorSectionChanged(object sender, EventArgs e)
    {
      OnDbObjectChanged();
    }

    /// <summary>
    /// On entering the event tab, the page is flagged once to rebuild its trigger text unless a
    /// base-type change already did this. The page is then told it is being shown.
    /// </summary>
    private void tabControl_SelectionChanged(
      Crownwood.DotNetMagic.Controls.TabControl control, 
      Crownwood.DotNetMagic.Controls.TabPage oldPage, 
      Crownwood.DotNetMagic.Controls.TabPage newPage)
    {
      if (newPage == tpEvent)
      {
        if (!this.triggerUpdateRequired)
        {
          ((OracleTriggerEventEditorPage)this.editorPages[tpEvent]).TriggerUpdateRequired = true;
          this.triggerUpdateRequired = true;
        }
        ((OracleTriggerEventEditorPage)this.editorPages[tpEvent]).OnShow();
      }
    }
    #endregion
  }
}
