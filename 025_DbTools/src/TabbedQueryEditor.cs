/// <summary>
/// A WinForms user control that hosts a tab strip with six pages, each holding one editor, and
/// keeps them all pointed at one shared SelectStatement. SetStatement hands the same statement
/// object to all six editors, while SetSqlGenerator reaches only the two CriteriaEditor instances.
/// Every editor's change notification comes back through HandleEditorChanged, which raises this
/// control's own changed event and then refreshes editors that depend on the one that changed.
/// Pressing F1 picks a help keyword from whichever tab is selected.
/// </summary>
internal class TabbedQueryEditor : System.Windows.Forms.UserControl
{
  private Crownwood.DotNetMagic.Controls.TabControl tabControl;
  private Crownwood.DotNetMagic.Controls.TabPage selectionPage;
  private Crownwood.DotNetMagic.Controls.TabPage wherePage;
  private Crownwood.DotNetMagic.Controls.TabPage joinsPage;
  private Crownwood.DotNetMagic.Controls.TabPage groupByPage;
  private Crownwood.DotNetMagic.Controls.TabPage havingPage;
  private Crownwood.DotNetMagic.Controls.TabPage orderByPage;
  private SelectionEditor selectionEditor;
  private JoinEditor joinEditor;
  private GroupEditor groupByEditor;
  private GroupEditor orderByEditor;
  private System.ComponentModel.IContainer components;
  private CriteriaEditor whereEditor;
  private CriteriaEditor havingEditor;
  private JallaRel.DbTools.QueryBuilder.SelectStatement statement;
  private JallaRel.DbTools.QueryBuilder.SqlGenerator generator;
  /// <summary>
  /// Backing delegate list for AddChangedHandler and RemoveChangedHandler; it is null while nothing
  /// is subscribed.
  /// </summary>
  private System.EventHandler changed;

  public TabbedQueryEditor()
  {
    // InitializeComponent must run first, because it creates the pages and editors that the
    // following lines dereference.
    this.InitializeComponent();
    this.ApplyTitles();
    this.Font = JallaRel.DbTools.Utils.WinUtils.FontTahoma;
    // Overrides the fixed style set in InitializeComponent so the tabs follow the application-wide
    // window style.
    this.tabControl.Style = (Crownwood.DotNetMagic.Common.VisualStyle) JallaRel.DbTools.Utils.WinUtils.GetDotNetMagicStyle(JallaRel.DbTools.ServiceManager.Windows.Style);
    // The selection and join editors register through their member a; the other four use named
    // methods, but all six feed the same handler.
    this.selectionEditor.a(new System.EventHandler(this.HandleEditorChanged));
    this.joinEditor.a(new System.EventHandler(this.HandleEditorChanged));
    this.groupByEditor.AddChangedHandler(new System.EventHandler(this.HandleEditorChanged));
    this.orderByEditor.AddChangedHandler(new System.EventHandler(this.HandleEditorChanged));
    this.whereEditor.AddChanged(new System.EventHandler(this.HandleEditorChanged));
    this.havingEditor.AddChanged(new System.EventHandler(this.HandleEditorChanged));
  }

  protected override void Dispose(bool disposing)
  {
    if (disposing && this.components != null)
      this.components.Dispose();
    base.Dispose(disposing);
  }

  public JallaRel.DbTools.QueryBuilder.SelectStatement GetStatement()
  {
    return this.statement;
  }

  /// <summary>
  /// All six editors receive the same instance, so an edit made in one tab changes the object the
  /// other tabs see.
  /// </summary>
  public void SetStatement(JallaRel.DbTools.QueryBuilder.SelectStatement value)
  {
    this.statement = value;
    this.selectionEditor.a(value);
    this.joinEditor.a(value);
    this.groupByEditor.SetQuery(value);
    this.orderByEditor.SetQuery(value);
    this.whereEditor.SetStatement(value);
    this.havingEditor.SetStatement(value);
  }

  public JallaRel.DbTools.QueryBuilder.SqlGenerator GetSqlGenerator()
  {
    return this.generator;
  }

  /// <summary>
  /// Only the where and having editors are given the generator; the other four editors never see
  /// it.
  /// </summary>
  public void SetSqlGenerator(JallaRel.DbTools.QueryBuilder.SqlGenerator value)
  {
    this.generator = value;
    this.whereEditor.SetGenerator(value);
    this.havingEditor.SetGenerator(value);
  }

  public void RefreshEditors()
  {
    this.selectionEditor.i();
    this.joinEditor.g();
    this.groupByEditor.RefreshAll();
    this.orderByEditor.RefreshAll();
    this.whereEditor.ApplyCriteria();
    this.havingEditor.ApplyCriteria();
  }

  public void AddChangedHandler(System.EventHandler value)
  {
    // A lock-free add: the combined list is published only if the field still holds the list that
    // was read; otherwise the loop retries with the newer list.
    System.EventHandler eventHandler = this.changed;
    System.EventHandler combined;
    System.EventHandler comparand;
    do
    {
      comparand = eventHandler;
      combined = (System.EventHandler) System.Delegate.Combine((System.Delegate) comparand, (System.Delegate) value);
      eventHandler = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref this.changed, combined, comparand);
    }
    while (eventHandler != comparand);
  }

  /// <summary>
  /// Removing a handler that is not subscribed leaves the list as it was, and removing the last one
  /// sets the field back to null.
  /// </summary>
  public void RemoveChangedHandler(System.EventHandler value)
  {
    System.EventHandler eventHandler = this.changed;
    System.EventHandler remaining;
    System.EventHandler comparand;
    do
    {
      comparand = eventHandler;
      remaining = (System.EventHandler) System.Delegate.Remove((System.Delegate) comparand, (System.Delegate) value);
      eventHandler = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref this.changed, remaining, comparand);
    }
    while (eventHandler != comparand);
  }

  protected void OnChanged(System.EventArgs e)
  {
    if (this.changed == null)
      return;
    this.changed(this, e);
  }

  private void HandleEditorChanged(object sender, System.EventArgs e)
  {
    // The changed event is raised first, for every editor, before any cross-tab refresh runs.
    this.OnChanged(System.EventArgs.Empty);
    // For example, an edit on the order-by tab raises changed and then calls selectionEditor.i(),
    // while join, where and having edits only raise changed.
    if (sender == this.selectionEditor)
    {
      this.orderByEditor.RefreshAll();
      this.groupByEditor.RefreshAll();
    }
    else if (sender == this.orderByEditor)
      this.selectionEditor.i();
    else
    {
      if (sender != this.groupByEditor)
        return;
      this.selectionEditor.i();
    }
  }

  protected override void OnHelpRequested(System.Windows.Forms.HelpEventArgs e)
  {
    // If none of the six pages is selected, keyword keeps this initial value.
    string keyword = "";
    if (this.tabControl.SelectedTab == this.selectionPage)
      keyword = JallaRel.DbTools.Utils.CommonHelpKeywords.QueryEditorSelectionTab;
    else if (this.tabControl.SelectedTab == this.joinsPage)
      keyword = JallaRel.DbTools.Utils.CommonHelpKeywords.QueryEditorJoinsTab;
    else if (this.tabControl.SelectedTab == this.wherePage)
      keyword = JallaRel.DbTools.Utils.CommonHelpKeywords.QueryEditorWhereTab;
    else if (this.tabControl.SelectedTab == this.groupByPage)
      keyword = JallaRel.DbTools.Utils.CommonHelpKeywords.QueryEditorGroupByTab;
    else if (this.tabControl.SelectedTab == this.havingPage)
      keyword = JallaRel.DbTools.Utils.CommonHelpKeywords.QueryEditorHavingTab;
    else if (this.tabControl.SelectedTab == this.orderByPage)
      keyword = JallaRel.DbTools.Utils.CommonHelpKeywords.QueryEditorOrderByTab;
    JallaRel.DbTools.ServiceManager.Help.ShowHelpFromF1Keyword(keyword);
    // Marking the event handled before the base call stops the base implementation from passing
    // the request on to the parent control.
    e.Handled = true;
    base.OnHelpRequested(e);
  }

  /// <summary>
  /// Designer layout: the two CriteriaEditor instances differ only in SetClauseType (Off for where,
  /// On for having), and the order-by GroupEditor is set apart from the group-by one by
  /// SetEditMode(MatchSide.Right).
  /// </summary>
  private void InitializeComponent()
  {
    this.tabControl = new Crownwood.DotNetMagic.Controls.TabControl();
    this.selectionPage = new Crownwood.DotNetMagic.Controls.TabPage();
    this.selectionEditor = new SelectionEditor();
    this.joinsPage = new Crownwood.DotNetMagic.Controls.TabPage();
    this.joinEditor = new JoinEditor();
    this.wherePage = new Crownwood.DotNetMagic.Controls.TabPage();
    this.whereEditor = new CriteriaEditor();
    this.groupByPage = new Crownwood.DotNetMagic.Controls.TabPage();
    this.groupByEditor = new GroupEditor();
    this.havingPage = new Crownwood.DotNetMagic.Controls.TabPage();
    this.havingEditor = new CriteriaEditor();
    this.orderByPage = new Crownwood.DotNetMagic.Controls.TabPage();
    this.orderByEditor = new GroupEditor();
    this.tabControl.SuspendLayout();
    this.selectionPage.SuspendLayout();
    this.joinsPage.SuspendLayout();
    this.wherePage.SuspendLayout();
    this.groupByPage.SuspendLayout();
    this.havingPage.SuspendLayout();
    this.orderByPage.SuspendLayout();
    this.SuspendLayout();
    this.tabControl.AllowDragReorder = false;
    this.tabControl.Appearance = Crownwood.DotNetMagic.Controls.VisualAppearance.MultiDocument;
    this.tabControl.BoldSelectedPage = false;
    this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
    this.tabControl.Name = "tabControl";
    this.tabControl.OfficeDockSides = false;
    this.tabControl.SelectedIndex = 0;
    this.tabControl.ShowClose = false;
    this.tabControl.Size = new System.Drawing.Size(456, 185);
    this.tabControl.Style = (Crownwood.DotNetMagic.Common.VisualStyle) 2;
    this.tabControl.TabIndex = 2;
    this.tabControl.TabPages.AddRange(new Crownwood.DotNetMagic.Controls.TabPage[6]
    {
      this.selectionPage,
      this.joinsPage,
      this.wherePage,
      this.groupByPage,
      this.havingPage,
      this.orderByPage
    });
    this.tabControl.TextTips = true;
    this.selectionPage.Controls.AddRange(new System.Windows.Forms.Control[1]
    {
      (System.Windows.Forms.Control) this.selectionEditor
    });
    this.selectionPage.InactiveBackColor = System.Drawing.Color.Empty;
    this.selectionPage.InactiveTextBackColor = System.Drawing.Color.Empty;
    this.selectionPage.InactiveTextColor = System.Drawing.Color.Empty;
    this.selectionPage.Location = new System.Drawing.Point(0, 25);
    this.selectionPage.Name = "tpSelection";
    this.selectionPage.SelectBackColor = System.Drawing.Color.Empty;
    this.selectionPage.SelectTextBackColor = System.Drawing.Color.Empty;
    this.selectionPage.SelectTextColor = System.Drawing.Color.Empty;
    this.selectionPage.Size = new System.Drawing.Size(456, 160);
    this.selectionPage.TabIndex = 0;
    this.selectionEditor.Dock = System.Windows.Forms.DockStyle.Fill;
    this.selectionEditor.Name = "selectionEditor";
    this.selectionEditor.a((JallaRel.DbTools.QueryBuilder.SelectStatement) null);
    this.selectionEditor.Size = new System.Drawing.Size(456, 160);
    this.selectionEditor.TabIndex = 0;
    this.joinsPage.Controls.AddRange(new System.Windows.Forms.Control[1]
    {
      (System.Windows.Forms.Control) this.joinEditor
    });
    this.joinsPage.InactiveBackColor = System.Drawing.Color.Empty;
    this.joinsPage.InactiveTextBackColor = System.Drawing.Color.Empty;
    this.joinsPage.InactiveTextColor = System.Drawing.Color.Empty;
    this.joinsPage.Location = new System.Drawing.Point(0, 25);
    this.joinsPage.Name = "tpJoins";
    this.joinsPage.SelectBackColor = System.Drawing.Color.Empty;
    this.joinsPage.Selected = false;
    this.joinsPage.SelectTextBackColor = System.Drawing.Color.Empty;
    this.joinsPage.SelectTextColor = System.Drawing.Color.Empty;
    this.joinsPage.Size = new System.Drawing.Size(456, 160);
    this.joinsPage.TabIndex = 2;
    this.joinEditor.Dock = System.Windows.Forms.DockStyle.Fill;
    this.joinEditor.Name = "joinEditor";
    this.joinEditor.a((JallaRel.DbTools.QueryBuilder.SelectStatement) null);
    this.joinEditor.Size = new System.Drawing.Size(456, 160);
    this.joinEditor.TabIndex = 0;
    this.wherePage.Controls.AddRange(new System.Windows.Forms.Control[1]
    {
      (System.Windows.Forms.Control) this.whereEditor
    });
    this.wherePage.InactiveBackColor = System.Drawing.Color.Empty;
    this.wherePage.InactiveTextBackColor = System.Drawing.Color.Empty;
    this.wherePage.InactiveTextColor = System.Drawing.Color.Empty;
    this.wherePage.Location = new System.Drawing.Point(0, 25);
    this.wherePage.Name = "tpWhere";
    this.wherePage.SelectBackColor = System.Drawing.Color.Empty;
    this.wherePage.Selected = false;
    this.wherePage.SelectTextBackColor = System.Drawing.Color.Empty;
    this.wherePage.SelectTextColor = System.Drawing.Color.Empty;
    this.wherePage.Size = new System.Drawing.Size(456, 160);
    this.wherePage.TabIndex = 1;
    this.whereEditor.SetClauseType(SelectionToggle.Off);
    this.whereEditor.Dock = System.Windows.Forms.DockStyle.Fill;
    this.whereEditor.Name = "whereEditor";
    this.whereEditor.SetStatement((JallaRel.DbTools.QueryBuilder.SelectStatement) null);
    this.whereEditor.Size = new System.Drawing.Size(456, 160);
    this.whereEditor.SetGenerator((JallaRel.DbTools.QueryBuilder.SqlGenerator) null);
    this.whereEditor.TabIndex = 0;
    this.groupByPage.Controls.AddRange(new System.Windows.Forms.Control[1]
    {
      (System.Windows.Forms.Control) this.groupByEditor
    });
    this.groupByPage.InactiveBackColor = System.Drawing.Color.Empty;
    this.groupByPage.InactiveTextBackColor = System.Drawing.Color.Empty;
    this.groupByPage.InactiveTextColor = System.Drawing.Color.Empty;
    this.groupByPage.Location = new System.Drawing.Point(0, 25);
    this.groupByPage.Name = "tpGroupBy";
    this.groupByPage.SelectBackColor = System.Drawing.Color.Empty;
    this.groupByPage.Selected = false;
    this.groupByPage.SelectTextBackColor = System.Drawing.Color.Empty;
    this.groupByPage.SelectTextColor = System.Drawing.Color.Empty;
    this.groupByPage.Size = new System.Drawing.Size(456, 160);
    this.groupByPage.TabIndex = 3;
    this.groupByEditor.AutoScrollMinSize = new System.Drawing.Size(200, 50);
    this.groupByEditor.Dock = System.Windows.Forms.DockStyle.Fill;
    this.groupByEditor.Name = "groupByEditor";
    this.groupByEditor.SetQuery((JallaRel.DbTools.QueryBuilder.SelectStatement) null);
    this.groupByEditor.Size = new System.Drawing.Size(456, 160);
    this.groupByEditor.TabIndex = 0;
    this.havingPage.Controls.AddRange(new System.Windows.Forms.Control[1]
    {
      (System.Windows.Forms.Control) this.havingEditor
    });
    this.havingPage.InactiveBackColor = System.Drawing.Color.Empty;
    this.havingPage.InactiveTextBackColor = System.Drawing.Color.Empty;
    this.havingPage.InactiveTextColor = System.Drawing.Color.Empty;
    this.havingPage.Location = new System.Drawing.Point(0, 25);
    this.havingPage.Name = "tpHaving";
    this.havingPage.SelectBackColor = System.Drawing.Color.Empty;
    this.havingPage.Selected = false;
    this.havingPage.SelectTextBackColor = System.Drawing.Color.Empty;
    this.havingPage.SelectTextColor = System.Drawing.Color.Empty;
    this.havingPage.Size = new System.Drawing.Size(456, 160);
    this.havingPage.TabIndex = 4;
    this.havingEditor.SetClauseType(SelectionToggle.On);
    this.havingEditor.Dock = System.Windows.Forms.DockStyle.Fill;
    this.havingEditor.Name = "havingEditor";
    this.havingEditor.SetStatement((JallaRel.DbTools.QueryBuilder.SelectStatement) null);
    this.havingEditor.Size = new System.Drawing.Size(456, 160);
    this.havingEditor.SetGenerator((JallaRel.DbTools.QueryBuilder.SqlGenerator) null);
    this.havingEditor.TabIndex = 0;
    this.orderByPage.Controls.AddRange(new System.Windows.Forms.Control[1]
    {
      (System.Windows.Forms.Control) this.orderByEditor
    });
    this.orderByPage.InactiveBackColor = System.Drawing.Color.Empty;
    this.orderByPage.InactiveTextBackColor = System.Drawing.Color.Empty;
    this.orderByPage.InactiveTextColor = System.Drawing.Color.Empty;
    this.orderByPage.Location = new System.Drawing.Point(0, 25);
    this.orderByPage.Name = "tpOrderBy";
    this.orderByPage.SelectBackColor = System.Drawing.Color.Empty;
    this.orderByPage.Selected = false;
    this.orderByPage.SelectTextBackColor = System.Drawing.Color.Empty;
    this.orderByPage.SelectTextColor = System.Drawing.Color.Empty;
    this.orderByPage.Size = new System.Drawing.Size(456, 160);
    this.orderByPage.TabIndex = 5;
    this.orderByEditor.AutoScrollMinSize = new System.Drawing.Size(200, 50);
    this.orderByEditor.Dock = System.Windows.Forms.DockStyle.Fill;
    this.orderByEditor.Name = "orderByEditor";
    this.orderByEditor.SetQuery((JallaRel.DbTools.QueryBuilder.SelectStatement) null);
    this.orderByEditor.Size = new System.Drawing.Size(456, 160);
    this.orderByEditor.SetEditMode(MatchSide.Right);
    this.orderByEditor.TabIndex = 0;
    this.Controls.AddRange(new System.Windows.Forms.Control[1]
    {
      (System.Windows.Forms.Control) this.tabControl
    });
    this.Name = "TabbedQueryEditor";
    this.Size = new System.Drawing.Size(456, 185);
    this.tabControl.ResumeLayout(false);
    this.selectionPage.ResumeLayout(false);
    this.joinsPage.ResumeLayout(false);
    this.wherePage.ResumeLayout(false);
    this.groupByPage.ResumeLayout(false);
    this.havingPage.ResumeLayout(false);
    this.orderByPage.ResumeLayout(false);
    this.ResumeLayout(false);
  }

  /// <summary>
  /// Page titles are set only here, after InitializeComponent has created the pages.
  /// </summary>
  private void ApplyTitles()
  {
    this.selectionPage.Title = EditorStrings.TabSelectionTitle();
    this.joinsPage.Title = EditorStrings.TabJoinsTitle();
    this.wherePage.Title = EditorStrings.TabWhereTitle();
    this.groupByPage.Title = EditorStrings.TabGroupByTitle();
    this.havingPage.Title = EditorStrings.TabHavingTitle();
    this.orderByPage.Title = EditorStrings.TabOrderByTitle();
  }
}
