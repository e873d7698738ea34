/*
 * Edits an Oracle view by extending the shared view editor with a columns page, an advanced page
 * and Oracle-specific column handling. The constructor registers each page against its editor-page
 * type and assigns its icon and help keyword. AddColumn turns provider column metadata into
 * OracleColumn objects on the edited view. BeforeApplyChanges rejects an empty owner before the
 * base apply logic runs. RefreshColumns can fill queryColumns from the database before the base
 * refresh runs.
 */
using System;
using System.Resources;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.Oracle;

internal class OracleViewEditor : JallaRel.DbTools.DbObjects.DbViewEditor
{
    #region VisualControlDesigner fields

    private Crownwood.DotNetMagic.Controls.TabPage tpAdvanced;
    private System.ComponentModel.IContainer components = null;
    #endregion

    #region Constructor & Destructor
    public OracleViewEditor()
    {
        InitializeComponent();

        InitializePages();
        tpGeneral.Tag = OracleHelpKeywords.ViewGeneralKeyword;

        // Only a query editor that is a ToolWindowControl gets the editor's help keyword.
        if (edQueryText is JallaRel.DbTools.Controls.ToolWindowControl queryEditor) queryEditor.HelpKeyword = HelpKeyword;

        // Maps each tab page to the page type the base editor uses for that tab.
        editorPages.Add(tpColumns, typeof(DbViewColumnsEditorPage));
        tpColumns.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(4);
        tpColumns.Tag = OracleHelpKeywords.ViewColumnsKeyword;

        editorPages.Add(tpAdvanced, typeof(OracleViewAdvancedEditorPage));
        tpAdvanced.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(119);
        tpAdvanced.Tag = OracleHelpKeywords.ViewAdvancedKeyword;

        supportsComments = true;
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
        if( disposing )
        {
            if(components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose( disposing );
    }
    #endregion

    #region Properties
    private OracleView View
    {
        get { return (OracleView)localObject; }
    }
    #endregion

    #region Public Methods
    protected override void AddColumn(ColumnInfo columnInfo)
    {
        OracleColumn column =
            new OracleColumn(columnInfo.Name, View);
        // The Oracle type name is resolved from both the reported type name and the provider type.
        column.DataType.Name =
            OracleColumnType.GetTypeName(columnInfo.TypeName,
                columnInfo.ProviderType);
        column.DataTypeOwner = columnInfo.TypeSchemaName;
        column.Length = columnInfo.Size;
        column.Scale = columnInfo.Scale;
        column.Precision = columnInfo.Precision;
        column.IsPrimary = columnInfo.IsKey;
        column.IsUnique = columnInfo.IsUnique;
        column.Nullable = columnInfo.Nullable;
        column.Comment = columnInfo.Comment;
        View.Columns.Add(column);
    }

    protected override void BeforeApplyChanges()
    {
        // A blank owner switches to the General tab and focuses the owner box before throwing, so
        // the user sees which field failed.
        if (cbOwner.Text == "")
        {
            tabControl.SelectedTab = tpGeneral;
            cbOwner.Focus();
            throw new DbToolsException(ErrorsRes.DbTableEditor_EmptyDatabase);
        }

        base.BeforeApplyChanges();
    }

    protected override void RefreshColumns(bool showError)
    {
        // Only used when the query gave no columns: an existing view with status "VALID" can have
        // its columns read from the database on the first refresh.
        if (queryColumns.Count == 0)
        {
            DbView objDbView = GetDbObject() as DbView;
            if (!objDbView.IsNotCreated &&
                objDbView.Status == "VALID" &&
                firstTime &&
                !DbViewColumnsEditorPage.GetViewColumns(objDbView, false, showError, queryColumns, out _))
            {
                // A failed read clears firstTime, so later refreshes do not try again; a
                // successful read leaves it set.
                firstTime = false;
            }
        }

        base.RefreshColumns(showError);
    }

    #endregion

    #region VisualControlDesigner generated code

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(OracleViewEditor));
        this.tpAdvanced = new Crownwood.DotNetMagic.Controls.TabPage();
        this.tabControl.SuspendLayout();
        this.tpGeneral.SuspendLayout();
        this.tpAdvanced.SuspendLayout();
        this.SuspendLayout();
        this.tabControl.TabPages.AddRange(new Crownwood.DotNetMagic.Controls.TabPage[] {
                                                                                            this.tpAdvanced});
        this.tpGeneral.Selected = true;
        this.lbName.Size = new System.Drawing.Size(38, 13);
        this.edName.Size = new System.Drawing.Size(167, 20);
        this.lbOwner.Size = new System.Drawing.Size(41, 13);
        this.tpAdvanced.AutoScroll = true;
        this.tpAdvanced.Location = new System.Drawing.Point(0, 30);
        this.tpAdvanced.Name = "tpAdvanced";
        this.tpAdvanced.Selected = false;
        this.tpAdvanced.Size = new System.Drawing.Size(400, 270);
        this.tpAdvanced.TabIndex = 6;
        this.tpAdvanced.Visible = false;
        this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                      this.tabControl});
        this.Name = "OracleViewEditor";
        this.tabControl.ResumeLayout(false);
        this.tpGeneral.ResumeLayout(false);
        this.tpAdvanced.ResumeLayout(false);
        this.ResumeLayout(false);
    }

    #endregion
    #endregion

    #region Private Methods
    private void InitializePages()
    {
        tpAdvanced.Title = ResourceStrings.ViewEditorAdvancedTabTitle();
        tpAdvanced.ToolTip = ResourceStrings.ViewEditorAdvancedTabToolTip();
    }
    #endregion
}
