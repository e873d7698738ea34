/*
 * Shows a resizable dialog with a SQL text editor under an explanatory label, plus OK and Cancel
 * buttons. The constructor replaces the RichTextBox placeholder created in InitializeComponent
 * with an in-place SQL editor. It then attaches a connection-specific parser when a connection is
 * given and widens the window by 100 pixels. OnResize lays out the label, editor and buttons by
 * hand, and it does nothing until the window handle exists.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.QueryBuilder;
using JallaRel.DbTools.DbEditors;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.Wizards.Export
{
  #region ExportQuery Form Implementation

  internal class ExportQueryForm : SizeableDialog
  {
    #region Fields

    private Label lbFilter;
    internal Control edQuery;
    private Button btOK;
    private Button btCancel;
    private System.ComponentModel.IContainer components;
    private bool firstShow = true;

    #endregion

    #region Constructor/Destructor

    public ExportQueryForm(IDataConnectionSupport connectionSupport)
    {
      this.useBarManager = true;
      InitializeComponent();
      SetText();

      ITextEditor edQuery = (ITextEditor)ServiceManager.TextEditors.CreateEditor("InplaceSqlEditor");
      // The field is passed by ref so SubstituteControl can put the SQL editor in place of the
      // placeholder. The local of the same name shadows the field and is the typed ITextEditor
      // view of the editor.
      MiscUtils.SubstituteControl(edQuery, ref this.edQuery, false);
      edQuery.HelpKeyword = HelpKeywords.ExportAdditionalQuery;

      // connectionSupport may be null, in which case the editor keeps its default parser.
      if (connectionSupport != null)
      {
        SqlSyntaxParser parser = (SqlSyntaxParser)connectionSupport.Factory.CreateObject("SyntaxParser");
        edQuery.Parser = parser;
        ((parser.CompletionRepository as JallaRel.DbTools.IntelliSense.SqlCompletionRepository).CodeCompletionProvider = (connectionSupport as DataConnectionSupport).CompletionProvider);
      }

      // Make dialg width a bit wider than minimum
      this.Size = new Size(this.MinimumSize.Width + 100, this.MinimumSize.Height);
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
          components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion

    #region Methods

    protected override void OnVisibleChanged(EventArgs e)
    {
      base.OnVisibleChanged(e);
      if (Visible && firstShow)
      {
        firstShow = false;
        // OnResize skipped layout while no handle existed, so it is run once now that the form is
        // actually shown.
        OnResize(EventArgs.Empty);
      }
    }

    protected override void OnHelpRequested(HelpEventArgs e)
    {
      ServiceManager.Help.ShowHelpFromF1Keyword(HelpKeywords.ExportAdditionalQuery);
      // The request is marked handled before base runs, so subscribers see it as already served.
      e.Handled = true;
      base.OnHelpRequested(e);
    }

    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);
      if (IsHandleCreated)
      {
        // This keeps equal left and right margins: a left of 16 in a 456-wide client gives an
        // editor width of 424.
        edQuery.Width = ClientSize.Width - edQuery.Left * 2;
        lbFilter.Width = edQuery.Width;

        Graphics graphics = Graphics.FromHwnd(this.Handle);
        try
        {
          // Taking AutoSize into account, when this.Text == "", the label is not sized correctly, 
          // so here we just calculate the height we need
          lbFilter.Height = (int)graphics.MeasureString(lbFilter.Text, lbFilter.Font, lbFilter.Width).Height;
        }
        finally
        {
          graphics.Dispose();
        }

        // The editor sits 2 pixels below the label and ends 8 pixels above OK. For example, a
        // label at 8 with height 42 puts the editor top at 52, and with OK at 200 the editor
        // height is 140, matching the designer layout.
        edQuery.Top = lbFilter.Top + lbFilter.Height + 2;
        edQuery.Height = btOK.Top - edQuery.Top - 8;
      }
    }

    #endregion

    private void InitializeComponent()
    {
      this.lbFilter = new System.Windows.Forms.Label();
      this.edQuery = (Control)new System.Windows.Forms.RichTextBox();
      this.btOK = new System.Windows.Forms.Button();
      this.btCancel = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // lbFilter
      // 
      this.lbFilter.Anchor = AnchorStyles.Top | AnchorStyles.Left;
      this.lbFilter.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbFilter.Location = new System.Drawing.Point(16, 8);
      this.lbFilter.Name = "lbFilter";
      this.lbFilter.Size = new System.Drawing.Size(424, 42);
      this.lbFilter.AutoSize = false;
      this.lbFilter.TabIndex = 0;
      // 
      // edQuery
      // 
      this.edQuery.Anchor = AnchorStyles.Left;
      this.edQuery.Location = new System.Drawing.Point(16, 52);
      this.edQuery.Name = "edQuery";
      this.edQuery.Size = new System.Drawing.Size(424, 140);
      this.edQuery.TabIndex = 1;
      // 
      // btOK
      // 
      this.btOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      this.btOK.DialogResult = DialogResult.OK;
      this.btOK.FlatStyle = FlatStyle.System;
      this.btOK.Location = new System.Drawing.Point(288, 200);
      this.btOK.Name = "btOK";
      this.btOK.Size = new System.Drawing.Size(72, 25);
      this.btOK.TabIndex = 2;
      // 
      // btCancel
      // 
      this.btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      this.btCancel.DialogResult = DialogResult.Cancel;
      this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btCancel.Location = new System.Drawing.Point(368, 200);
      this.btCancel.Name = "btCancel";
      this.btCancel.Size = new System.Drawing.Size(72, 25);
      this.btCancel.TabIndex = 3;
      // 
      // ExportQueryForm
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
      this.CancelButton = this.btCancel;
      this.ClientSize = new System.Drawing.Size(456, 237);
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                  this.lbFilter,
                                                                  this.btCancel,
                                                                  this.btOK,
                                                                  this.edQuery});
      this.HelpButton = true;
      this.MinimumSize = new System.Drawing.Size(380, 200);
      this.Name = "ExportQueryForm";
      this.VisibleChanged += new System.EventHandler(this.ExportQueryForm_VisibleChanged);
      this.ResumeLayout(false);
    }

    #region SetText

    private void SetText()
    {
      lbFilter.Text = OracleWizardsRes.ExportQueryForm_lbFilterText;
      btOK.Text = OracleWizardsRes.ExportQueryForm_btOKText;
      btCancel.Text = OracleWizardsRes.ExportQueryForm_btCancelText;
      this.Text = OracleWizardsRes.ExportQueryForm_Text;
    }

    #endregion

    private void ExportQueryForm_VisibleChanged(object sender, EventArgs e)
    {
      // Focus moves to the editor on every visibility change, so the caret is in the query box
      // when the dialog opens.
      edQuery.Focus();
    }
  }

  #endregion
}
