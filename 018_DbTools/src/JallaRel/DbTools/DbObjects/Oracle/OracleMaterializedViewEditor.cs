/*
 * Edits an Oracle materialized view on top of the table editor: a SQL query editor takes the
 * column grid's place on the general tab, a settings tab is added, and adding, dropping, inserting
 * and moving columns are disabled. Query edits are written straight to the object and set
 * sqlChanged. Switching to any tab other than settings or storage calls RefreshColumns, which
 * rebuilds the column list from the query's result columns only for an object not yet created, and
 * only after the query changed or a different object was loaded. Clipboard, text search and status
 * bar requests are passed to the query editor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Oracle;

namespace JallaRel.DbTools.DbObjects.Oracle
{
  /// <summary>
  ///	Internal Oracle materialized view editor
  /// </summary>
  internal class OracleMaterializedViewEditor : OracleTableEditor, ITextSearchProvider, IStatusBarUser
  {
    private Crownwood.DotNetMagic.Controls.TabPage tpMViewProperties;
    private System.Windows.Forms.Label lbQueryText;
    private System.Windows.Forms.Control edQueryText;
    /// <summary>
    /// Set by edQueryText_TextChanged when the text differs from the stored SQL; cleared on every
    /// non-loading RefreshColumns call.
    /// </summary>
    private bool sqlChanged;
    /// <summary>
    /// True only while RefreshColumns runs, so the OnDbObjectChanged call made by fill for each
    /// rebuilt column is not passed to the base class.
    /// </summary>
    private bool refreshingColumns = false;
    /// <summary>
    /// Set in LoadToControls when a different object instance replaces the one already held;
    /// cleared after a column rebuild.
    /// </summary>
    private bool objectReplaced = false;
    /// <summary>
    /// Buffer that GetViewColumns fills with ColumnInfo entries; emptied on each load so columns
    /// from an earlier object are not reused.
    /// </summary>
    private ArrayList viewColumns = new ArrayList();

    public OracleMaterializedViewEditor()
    {
      InitializeComponent();
      InitializeGeneratedComponent();

      checkColumnsQuantity = false;
      tableMenuName = OracleSR.MViewMenu;

      // Without the window service, edQueryText stays the designer TextBox and no TextChanged
      // handler is attached.
      if(ServiceManager.IsServiceLoaded(typeof(IWindowService)))
      {
        ITextEditor textEditor = (ITextEditor)ServiceManager.TextEditors.CreateEditor("InplaceSqlEditor");
        MiscUtils.SubstituteControl(textEditor, ref edQueryText, true);
        textEditor.TextChanged += new EventHandler(edQueryText_TextChanged);
        textEditor.HelpKeyword = HelpKeyword;
      }

      // settings tab
      tabControl.TabPages.Insert(1, tpMViewProperties);
      this.editorPages.Add(tpMViewProperties, typeof(MaterializedViewEditorPage));
      // The query editor is sized to this hidden grid's bounds in OnHandleCreated and OnResize.
      dgColumns.Visible = lbColumns.Visible = false;

      this.objectCreated = OracleSR.OracleMaterializedViewEditor_MaterializedViewCreated;
      this.objectAltered = OracleSR.OracleMaterializedViewEditor_MaterializedViewAltered;
      lbQueryText.Text = DbObjectEditorsRes.DbViewEditor_lbQueryTextText;
      // general tab
      this.tpGeneral.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(28);
      this.tpGeneral.Tag = HelpKeywords.SnapshotEditorGeneral;
      // settings
      this.tpMViewProperties.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(119);
      this.tpMViewProperties.Tag = HelpKeywords.SnapshotEditorSettings;
    }

    /// <summary>
    /// True forces the normal type, removes the partition and IOT tabs and disables the type group;
    /// false re-adds only the partition tab.
    /// </summary>
    internal bool Prebuilt
    {
      set
      {
        if (value)
        {
          rbNormal.Checked = true;

          RemoveTab(tpPartition);
          RemoveTab(tpIotProperties);
        }
        else
        {
          AddTab(tpPartition);
        }

        gbType.Enabled = !value;
      }
    }

    private OracleMaterializedView LocalMaterializedView
    {
      get { return localObject as OracleMaterializedView; }
    }


    /// <summary>
    /// The method is called when Refresh method is invoked on the columns tab
    /// </summary>
    public override void RefreshColumns()
    {
      if (loading)
        return;

      // Example: for a new view whose query was just edited this is true and the columns are
      // rebuilt; for a view that already exists it is false, yet sqlChanged is still cleared
      // below.
      refreshingColumns = localObject.IsNotCreated && (objectReplaced || sqlChanged);
      ArrayList arrayList = default(ArrayList);
      if (refreshingColumns)
      {
        DbViewColumnsEditorPage.GetViewColumns(LocalMaterializedView, false, !saving, viewColumns, out arrayList);
        // Existing columns are discarded first so the list matches the query result exactly.
        LocalMaterializedView.Columns.Clear();
        for (int i=0;i<viewColumns.Count;i++)
          fill((ColumnInfo)viewColumns[i]);
        objectReplaced = false;
      }
      sqlChanged = false;
      refreshingColumns = false;
    }

    public override void OnDbObjectChanged()
    {
      // Suppresses change notification while columns are being rebuilt.
      if (!refreshingColumns)
        base.OnDbObjectChanged();
    }

    /// <summary>
    /// Fit the query editor to the columns grid area
    /// </summary>
    protected override void OnHandleCreated(EventArgs e)
    {
      base.OnHandleCreated(e);
      edQueryText.Location=dgColumns.Location;
      edQueryText.Size = dgColumns.Size;
    }

    /// <summary>
    /// Pass properties from an object to the controls
    /// </summary>
    /// <param name="dbObject">data object</param>
    protected override void LoadToControls(DbObject dbObject)
    {
      // Compared against the object held before the base load; on the first load localObject is
      // null, so this stays false.
      objectReplaced = localObject != null && !object.ReferenceEquals(localObject, dbObject);

      base.LoadToControls(dbObject);

      ITextEditor editor = edQueryText as ITextEditor;
      // The syntax parser and completion provider are created once, from the first loaded object's
      // connection.
      if (editor.Parser == null)
      {
        editor.Parser = (ICodeSyntaxParser)dbObject.ConnectionSupport.Factory.CreateObject("SyntaxParser");
        editor.Parser.CompletionRepository.CodeCompletionProvider = dbObject.ConnectionSupport.CompletionProvider;
        editor.Parser.DocumentMoniker = "InplaceSqlEditor";
      }
      editor.Text = LocalMaterializedView.Sql;
      // Name and query can be edited only while the object has not been created in the database.
      edName.Enabled = GetDbObject().IsNotCreated;
      editor.ReadOnly = !edName.Enabled;

      viewColumns.Clear();
    }

    /// <summary>
    /// Columns come from the query result, so all manual column edits are refused.
    /// </summary>
    protected override bool CanAddColumn()
    {
      return false;
    }

    protected override bool CanDropColumn()
    {
      return false;
    }

    protected override bool CanInsertColumn()
    {
      return false;
    }

    protected override bool CanMoveColumn(bool down)
    {
      return false;
    }

    protected override void UpdateSelectedObjectByPage()
    {
      UpdateSelectedObject(localObject);
    }
    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);

      if (edQueryText != null)
      {
        edQueryText.Location = dgColumns.Location;
        edQueryText.Size = dgColumns.Size;
      }
    }

    /// <summary>
    /// Copies one ColumnInfo into a new OracleColumn, mapping the type name through
    /// OracleColumnType, then adds it to the view.
    /// </summary>
    private void fill(ColumnInfo ci)
    {
      OracleColumn c = new OracleColumn(ci.Name, LocalMaterializedView);
      c.DataType.Name = OracleColumnType.GetTypeName(ci.TypeName, ci.ProviderType);
      c.DataTypeOwner = ci.TypeSchemaName;
      c.Length = ci.Size;
      c.Scale = ci.Scale;
      c.Precision = ci.Precision;
      c.IsPrimary = ci.IsKey;
      c.IsUnique = ci.IsUnique;
      c.Nullable = ci.Nullable;
      LocalMaterializedView.Columns.Add(c);
      OnDbObjectChanged();
    }

    public override void UpdateClusterColumnField(TableMode mode)
    {
    }
    #region Clipboard
    public virtual bool CanCopy
    {
      // Clipboard actions are offered only while the query editor has focus.
      get { return ActiveControl == edQueryText && ((IClipboardUser)edQueryText).CanCopy; }
    }

    public virtual bool CanCut
    {
      get { return ActiveControl == edQueryText && ((IClipboardUser)edQueryText).CanCut; }
    }

    public virtual bool CanPaste
    {
      get { return ActiveControl == edQueryText && ((IClipboardUser)edQueryText).CanPaste; }
    }

    public override void Copy()
    {
      ((IClipboardUser)edQueryText).Copy();
    }

    public virtual void Paste()
    {
      ((IClipboardUser)edQueryText).Paste();
    }

    public virtual void Cut()
    {
      ((IClipboardUser)edQueryText).Cut();
    }
    #endregion

    public ITextSearchProvider GetSearchTarget()
    {
      // Search is offered only on the general tab, where the query editor lives.
      return tabControl.SelectedTab != tpGeneral ? null
        : ((ITextSearchProvider)edQueryText).GetSearchTarget();
    }

    public ITextSearchProvider GetNextTarget()
    {
      return null;
    }

    public bool UseStatusBar
    {
      get
      {
        return edQueryText is IStatusBarUser && ((IStatusBarUser)edQueryText).UseStatusBar;
      }
      set
      {
        if (edQueryText is IStatusBarUser)
          ((IStatusBarUser)edQueryText).UseStatusBar = value;
      }
    }

    public void SetInfo()
    {
      // Editor status is shown only on the general tab; elsewhere the bar is reset to the ready
      // text.
      if (tabControl.SelectedTab == tpGeneral && edQueryText is IStatusBarUser)
        ((IStatusBarUser)edQueryText).SetInfo();
      else
      {
        ServiceManager.StatusBar.Clear();
        ServiceManager.StatusBar.SetText(GlossaryRes.Ready);
      }
    }

    #region Component Designer generated code
    private void InitializeComponent()
    {
      this.lbQueryText = new System.Windows.Forms.Label();
      this.edQueryText = new System.Windows.Forms.TextBox();
      this.tpMViewProperties = new Crownwood.DotNetMagic.Controls.TabPage();
      this.tabControl.SuspendLayout();
      this.SuspendLayout();
      //
      // tabControl
      //
      this.tabControl.SelectionChanged += new SelectTabHandler(this.tabControl_SelectionChanged);
      //
      // tpGeneral
      //
      this.tpGeneral.Controls.AddRange(new System.Windows.Forms.Control[] {
        this.edQueryText,
        this.lbQueryText});
      this.tpGeneral.Location = new System.Drawing.Point(0, 30);
      //
      // lbQueryText
      //
      this.lbQueryText.AutoSize = true;
      this.lbQueryText.Location = new System.Drawing.Point(16, 96);
      this.lbQueryText.Name = "lbQueryText";
      this.lbQueryText.Size = new System.Drawing.Size(64, 14);
      this.lbQueryText.TabIndex = 14;
      //
      // edQueryText
      //
      this.edQueryText.Location = new System.Drawing.Point(8, 116);
      this.edQueryText.Name = "edQueryText";
      this.edQueryText.TabIndex = 5;
      //
      // tpMViewProperties
      //
      this.tpMViewProperties.ImageIndex = 1;
      this.tpMViewProperties.InactiveBackColor = System.Drawing.Color.Empty;
      this.tpMViewProperties.InactiveTextBackColor = System.Drawing.Color.Empty;
      this.tpMViewProperties.InactiveTextColor = System.Drawing.Color.Empty;
      this.tpMViewProperties.Location = new System.Drawing.Point(0, 30);
      this.tpMViewProperties.Name = "tpMViewProperties";
      this.tpMViewProperties.SelectBackColor = System.Drawing.Color.Empty;
      this.tpMViewProperties.Selected = false;
      this.tpMViewProperties.SelectTextBackColor = System.Drawing.Color.Empty;
      this.tpMViewProperties.SelectTextColor = System.Drawing.Color.Empty;
      this.tpMViewProperties.Size = new System.Drawing.Size(400, 270);
      this.tpMViewProperties.TabIndex = 5;
      this.tpMViewProperties.TitleVisible = false;
      //
      // OracleMaterializedViewEditor
      //
      this.Name = "OracleMaterializedViewEditor";
      this.tabControl.ResumeLayout(false);
      this.tpGeneral.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    private void InitializeGeneratedComponent()
    {
      this.tpMViewProperties.Title = OracleObjectEditorsRes.OracleMaterializedViewEditor_tpMViewPropertiesTitle;
    }
    #endregion

    private void tabControl_SelectionChanged(Crownwood.DotNetMagic.Controls.TabControl sender, Crownwood.DotNetMagic.Controls.TabPage oldPage, Crownwood.DotNetMagic.Controls.TabPage newPage)
    {
      if (loading)
        return;

      // Example: moving from settings to the general tab refreshes columns and shows editor
      // status; moving to storage skips the refresh and resets the status bar.
      if (newPage != tpMViewProperties && newPage != tpStorage)
        RefreshColumns();

      if (newPage == tpGeneral)
        SetInfo();
      else
      {
        ServiceManager.StatusBar.Clear();
        ServiceManager.StatusBar.SetText(GlossaryRes.Ready);
      }
    }

    private void edQueryText_TextChanged(object sender, EventArgs e)
    {
      string sql = edQueryText.Text;
      // The comparison is case-sensitive, so a change that only alters letter case is stored and
      // marks the object changed.
      if (!loading && string.Compare(LocalMaterializedView.Sql, sql, false) != 0)
      {
        LocalMaterializedView.Sql = sql;
        sqlChanged = true;
        OnDbObjectChanged();
      }
    }
  }

}
