/*
 * Edits an Oracle view through the generic view editor, adding a Columns page and an Advanced
 * page. Both pages are registered by type and built by the base editor. Columns come from query
 * column info and become OracleColumn objects. An empty owner stops the apply before the base
 * editor runs. For an existing, valid view, column refresh first tries to fill queryColumns from
 * the database.
 */
namespace JallaRel.DbTools.DbObjects.Oracle
{
  using System;
  using System.Drawing;
  using System.ComponentModel;
  using System.Windows.Forms;
  using JallaRel.DbTools.Controls;
  using JallaRel.DbTools.Oracle;

  /// <summary>
  /// The editor to manage with a view of database
  /// </summary>
  internal class OracleViewEditor : DbViewEditor
  {
    private SearchTabPage tpAdvanced;
    private IContainer components = null;

    public OracleViewEditor()
    {
      InitializeComponent();
      InitializeLanguageResources();

      tpGeneral.Tag = HelpKeywords.ViewEditorGeneral;
      ((ITextEditor)edQueryText).HelpKeyword = HelpKeyword;

      // Columns page
      editorPages.Add(tpColumns, typeof(DbViewColumnsEditorPage));
      tpColumns.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(4);
      tpColumns.Tag = HelpKeywords.ViewEditorColumns;

      // Advanced page
      editorPages.Add(tpAdvanced, typeof(OracleViewAdvancedEditorPage));
      tpAdvanced.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(119);
      tpAdvanced.Tag = HelpKeywords.ViewEditorAdvanced;

      // Enables comment support in the base view editor.
      this.supportsComments = true;
    }

    #region Dispose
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
      System.Resources.ResourceManager resources = 
        new System.Resources.ResourceManager(typeof(OracleViewEditor));

      this.tpAdvanced = new JallaRel.DbTools.Controls.SearchTabPage();

      this.tabControl.SuspendLayout();
      this.tpGeneral.SuspendLayout();
      this.tpAdvanced.SuspendLayout();
      this.SuspendLayout();

      // tabControl
      this.tabControl.TabPages.AddRange(new JallaRel.DbTools.Controls.SearchTabPage[] {
                                                             this.tpAdvanced});

      // tpGeneral
      this.tpGeneral.ShowImage = true;

      // lbName
      this.lbName.Size = new System.Drawing.Size(38, 13);

      // edName
      this.edName.Size = new System.Drawing.Size(167, 20);

      // lbOwner
      this.lbOwner.Size = new System.Drawing.Size(41, 13);

      // tpAdvanced
      this.tpAdvanced.AutoScroll = true;
      this.tpAdvanced.Location = new System.Drawing.Point(0, 30);
      this.tpAdvanced.Name = "tpAdvanced";
      this.tpAdvanced.ShowImage = false;
      this.tpAdvanced.Size = new System.Drawing.Size(400, 270);
      this.tpAdvanced.TabIndex = 6;
      this.tpAdvanced.UseSearch = false;

      // OracleViewEditor
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                          this.tabControl});
      this.Name = "OracleViewEditor";
      this.tabControl.ResumeLayout(false);
      this.tpGeneral.ResumeLayout(false);
      this.tpAdvanced.ResumeLayout(false);
      this.ResumeLayout(false);
    }    
    #endregion

    private void InitializeLanguageResources()
    {
      this.tpAdvanced.Title = OracleObjectEditorsRes.OracleViewEditor_tpAdvancedTitle;
      this.tpAdvanced.ToolTip = OracleObjectEditorsRes.OracleViewEditor_tpAdvancedToolTip;
    }

    private OracleView LocalView
    {
      get
      {
        return ((OracleView)this.localObject);
      }
    }

    /// <summary>
    /// Add a column built from the column info to the view
    /// </summary>
    /// <param name="columnInfo">Column info</param>
    protected override void AddColumn(ColumnInfo columnInfo)
    {
      // Copies every ColumnInfo field onto a new column of this view. The Oracle type name is
      // derived from both the reported type name and the provider type.
      OracleColumn column = new OracleColumn(columnInfo.Name, LocalView);
      column.DataType.Name = OracleColumnType.GetTypeName(columnInfo.TypeName, columnInfo.ProviderType);
      column.DataTypeOwner = columnInfo.TypeSchemaName;
      column.Length = columnInfo.Size;
      column.Scale = columnInfo.Scale;
      column.Precision = columnInfo.Precision;
      column.IsPrimary = columnInfo.IsKey;
      column.IsUnique = columnInfo.IsUnique;
      column.Nullable = columnInfo.Nullable;
      column.Comment = columnInfo.Comment;
      LocalView.Columns.Add(column);
    }

    protected override void BeforeApplyChanges()
    {
      // With no owner chosen, the editor switches to the General tab, focuses the owner box and
      // throws, so the base apply never runs.
      if (cbOwner.Text == "")
      {
        this.tabControl.SelectedTab = this.tpGeneral;
        this.cbOwner.Focus();
        throw new DbToolsException(ErrorsRes.DbTableEditor_EmptyDatabase);
      }
      base.BeforeApplyChanges();
    }

    protected override void RefreshColumns(bool showError)
    {
      // Loads columns from the database only when none are held yet, the view exists with status
      // VALID, and this is still the first attempt. firstTime is cleared only when GetViewColumns
      // returns false.
      if (queryColumns.Count == 0)
      {
        DbView view = this.GetDbObject() as DbView;
        if (!view.IsNotCreated &&
          view.Status == "VALID" && firstTime &&
          !DbViewColumnsEditorPage.GetViewColumns(view, false, showError, queryColumns, ref queryColumns))       
        {
          firstTime = false;
        }
      }
      base.RefreshColumns(showError);
    }
  }
}
