/*
 * Runs a modal query builder dialog that edits one SELECT statement both as SQL text and as a
 * visual diagram. EditSql is the entry point: it picks the statement under the caller's caret,
 * builds the dialog from the active document's provider objects, and returns new text only on a
 * confirmed change. The text editor and the builder control share the selectStatement object.
 * Leaving the editor parses its text into that object, and a change in the builder regenerates the
 * text from it. The enableAutoParsing flag keeps text that was generated, or already parsed, from
 * being parsed again.
 */
namespace JallaRel.DbTools
{
  using System;
  using System.Data;
  using VelneNo.Common;
  using System.Drawing;
  using System.Windows.Forms;
  using JallaRel.Common;
  using JallaRel.DbTools.Parser;
  using VelneNo.Syntax;
  using System.ComponentModel;
  using JallaRel.DbTools.Controls;
  using JallaRel.DbTools.QueryBuilder;
  using JallaRel.DbTools.Utils;

  internal class QueryBuilderForm : SizeableDialog
  {
    /// <summary>
    /// Handed to the builder control in the constructor and filled in place by selectParser, so
    /// both views work on this one instance.
    /// </summary>
    private SelectStatement selectStatement = new SelectStatement();
    private ITextEditor editor;
    private SqlParser selectParser;
    /// <summary>
    /// Set by typing and cleared after each parse or regeneration; OnEditorLeave parses only while
    /// it is set.
    /// </summary>
    private bool enableAutoParsing;
    private bool fModified;
    private SelectListObjectsHierarchy selectListObjectsHierarchy;
    private Panel panel3;
    private Button btOK;
    private Button btCancel;
    private Button btExecute;
    private Splitter splitVertical;
    private Splitter splitHorizontal;
    private Panel pnTextEditor;
    private System.ComponentModel.Container components;
    private JallaRel.DbTools.Controls.HierarchyControl dbTreeView;
    private JallaRel.DbTools.QueryBuilder.QueryBuilderControl queryBuilderControl;
    /// <summary>
    /// Keeps a parse error raised while the dialog is prepared, so OnActivated can report it once
    /// the dialog is on screen.
    /// </summary>
    private Exception LastException;
    private bool fNeedSynchronize = true;

    public QueryBuilderForm()
    {
      useBarManager = true;

      InitializeComponent();
      SetResources();
      LayoutInfo = Utils.LayoutInfo.KeepAspectHeight | Utils.LayoutInfo.KeepAspectWidth;

      QueryBuilder.SelectStatement = selectStatement;

      editor = (ITextEditor)ServiceManager.TextEditors.CreateEditor("InplaceSqlEditor");
      Control ctrl = (Control)editor;
      ctrl.Parent = pnTextEditor;
      ctrl.Dock = DockStyle.Fill;
      ctrl.Leave += new EventHandler(OnEditorLeave);
      ctrl.TextChanged += new EventHandler(OnEditorTextChanged);
      ((Control)editor).Focus();
    }
    protected override void OnActivated(EventArgs e)
    {
      base.OnActivated(e);
      // Runs on the first activation only: it focuses the editor, then shows and clears any
      // deferred preparation error.
      if (fNeedSynchronize)
      {
        fNeedSynchronize = false;
        ((Control)editor).Focus();
        if (LastException != null)
        {
          ServiceManager.Messages.ShowError(this, LastException);
          LastException = null;
        }
      }
    }

    private ITextEditor Editor
    {
      get { return this.editor; }
    }

    private JallaRel.DbTools.QueryBuilder.QueryBuilderControl QueryBuilder
    {
      get { return this.queryBuilderControl; }
    }

    private JallaRel.DbTools.Controls.HierarchyControl SelectListObjects
    {
      get { return this.dbTreeView; }
    }

    public bool Modified
    {
      get { return this.fModified; }
    }

    public static SqlSyntaxNode GetSelectNode(ITextEditor editor)
    {
      if (editor == null || editor.Parser == null)
        return null;
      SqlSyntaxNode node = (SqlSyntaxNode)editor.Parser.FindNode(editor.CaretPosition, false);
      // Climbs from the innermost node at the caret to the nearest one whose type passes the
      // SqlNodeOptions check with flag 65536; null if none does.
      while (node != null && !SqlNodeOptions.CheckOption(node.NodeType, 65536))
        node = (SqlSyntaxNode)node.Parent;
      return node;
    }

    public static bool InsertSql(ITextEditor editor, out string result)
    {
      IRange nodeRange;
      return EditSql(editor, false, out result, out nodeRange);
    }

    public static bool EditSql(ITextEditor editor, bool fEditCurStatement, out string result, out IRange nodeRange)
    {
      result = String.Empty;
      nodeRange = null;
      SqlSyntaxNode selNode = null;
      string semicolon = string.Empty;
      string text = string.Empty;
      if (fEditCurStatement)
      {
        selNode = GetSelectNode(editor);
        if (selNode == null)
          return false;

        nodeRange = new VelneNo.Common.Range
          (selNode.Range.StartPoint, selNode.Range.EndPoint);

        // A DesignPoint attribute, when present, ends the edited range at its position instead of
        // at the node's end.
        ISyntaxAttribute attr = selNode.FindAttribute("DesignPoint");
        if (attr != null)
          nodeRange.EndPoint = attr.Position;

        // The range becomes a rectangle whose size holds the column and line deltas; a start of
        // (4, 2) and an end of (10, 5) give a size of (6, 3).
        editor.Selection = new Rectangle(nodeRange.StartPoint,
                                         new Size(nodeRange.EndPoint.X - nodeRange.StartPoint.X,
                                         nodeRange.EndPoint.Y - nodeRange.StartPoint.Y));
        text = editor.SelectedText;
        // Everything from the last semicolon on is cut off and reappended to the result, so
        // "select * from t;" is edited as "select * from t" and returned with ";" restored.
        int p = text.LastIndexOf(';');
        if (p >= 0)
        {
          semicolon = text.Substring(p);
          text = text.Substring(0, p);
        }
      }

      QueryBuilderForm form = new QueryBuilderForm();
      try
      {

        IConnectable sqlDocument = ServiceManager.Documents.ActiveDocument as IConnectable;
        IDataConnectionSupport cSupport = sqlDocument.ConnectionSupport;
        IDatabaseProvider dbProvider = ServiceManager.Providers[sqlDocument.Provider];
        SqlSyntaxParser parser = (SqlSyntaxParser)dbProvider.CreateObject("SyntaxParser");

        parser.CompletionRepository = (editor.Parser as SqlSyntaxParser).CompletionRepository;
        parser.DocumentMoniker = ("InplaceSqlEditor");
        // Execute starts enabled only when an existing statement is being edited; typing or a
        // builder change enables it later.
        form.btExecute.Enabled = fEditCurStatement;
        IDataConnection c = (cSupport != null) ? cSupport.DataConnection : null;
        form.Text = (c != null) ? String.Format("{0} - {1}", form.Name, c.Name) : form.Name;
        form.Editor.Parser = parser;
        form.Editor.Text = text;
        form.fModified = false;
        form.selectParser = (SqlParser)dbProvider.CreateObject("SelectParser");
        form.selectParser.ConnectionSupport = cSupport;
        form.QueryBuilder.SqlGenerator = (SqlGenerator)dbProvider.CreateObject("SqlGenerator");
        form.QueryBuilder.DataDiagram.DataConnectionSupport = cSupport;
        form.selectListObjectsHierarchy = new SelectListObjectsHierarchy(cSupport);
        form.SelectListObjects.AddHierarchy(form.selectListObjectsHierarchy);
        form.QueryBuilder.DataDiagram.Hierarchy = form.selectListObjectsHierarchy;
        // A parse failure does not stop the dialog: the error waits for OnActivated, and the
        // builder is not synchronized with the failed text.
        if (fEditCurStatement)
        {
          try
          {
            form.UpdateTextContent(text);
          }
          catch (Exception e)
          {
            form.LastException = e;
            Tracer.WriteException(e);
          }
        }
        if (fEditCurStatement && form.LastException == null)
        {
          form.QueryBuilder.SynchronizeContent();
        }
        DialogResult res = form.ShowDialog(ServiceManager.MainWindow);
        // Returns false on cancel, with no edit, or when the final text equals the original, so
        // the caller replaces text only on a real change.
        if (res != DialogResult.OK || !form.Modified || form.Editor.Text == text)
          return false;

        result = form.Editor.Text + semicolon;
      }
      finally
      {
        if (form != null)
          form.Dispose();
      }
      return true;
    }
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      ((Control)editor).Focus();
    }

    private void UpdateTextContent(string sql)
    {
      // Empty text clears the statement instead of being parsed.
      if (sql == "")
      {
        selectStatement.Clear();
        return;
      }
      // Without connection support nothing is parsed and the statement keeps its previous
      // contents.
      if (selectParser.ConnectionSupport != null)
      {
        ServiceManager.Wait.Start();

        SelectStatement statement = new SelectStatement();
        try
        {
          // The copy taken before the parser writes into selectStatement lets a failed parse
          // restore it before the exception is rethrown.
          selectStatement.CopyTo(statement);
          selectParser.ConnectionSupport.Open();
          selectParser.SelectStatement = this.selectStatement;
          selectParser.Parse(sql);
        }
        catch
        {
          statement.CopyTo(selectStatement);
          throw;
        }
        finally
        {
          // Clearing the flag here, on success or failure, keeps the same text from being parsed
          // again on the next leave.
          enableAutoParsing = false;
          ServiceManager.Wait.Stop();
        }
      }
    }

    private void queryBuilderControl_ContentChanged(object sender, EventArgs e)
    {
      fModified = true;
      // The text is rebuilt from the builder's statement, then auto parsing is turned off so this
      // generated text is not parsed back into the statement.
      editor.Text = QueryBuilder.SqlGenerator.GenerateQuery(QueryBuilder.SelectStatement);
      enableAutoParsing = false;
      btExecute.Enabled = true;
    }

    private void OnEditorLeave(object sender, EventArgs e)
    {
      if (enableAutoParsing)
      {
        // Focus moving to Cancel skips parsing, so invalid text raises no error while the user
        // abandons the dialog.
        if (btCancel == ActiveControl)
          return;
        if (selectParser == null)
          return;

        try
        {
          UpdateTextContent(editor.Text);
        }
        catch (ParserException ex)
        {
          // Parser errors surface as DbToolsException with the parser's message; the
          // BeginUpdate/EndUpdate pair in finally runs either way.
          throw new DbToolsException(ex.Message, ex);
        }
        finally
        {
          QueryBuilder.BeginUpdate();
          QueryBuilder.EndUpdate();
        }
      }
    }

    private void OnEditorTextChanged(object sender, EventArgs e)
    {
      fModified = true;
      enableAutoParsing = true;
      btExecute.Enabled = !editor.IsEmpty;
    }

    private void btExecute_Click(object sender, EventArgs e)
    {
      if (editor.Text == String.Empty)
        throw new DbToolsException(SR.NothingToExecute);

      bool fatalError = false;
      DataSet ds = null;
      IDataConnectionSupport cSupport = QueryBuilder.DataDiagram.DataConnectionSupport;
      IDbCommand cmd = null;
      try
      {
        // The command runs on a locked connection; the finally block unlocks it and passes along
        // whether the failure, if any, was judged fatal.
        cmd = cSupport.CreateCommand(editor.Text);
        cmd.Connection = cSupport.LockIDbConnection();
        DbDataTable dt = cSupport.CreateDataTable() as DbDataTable;
        dt.SelectCommand = cmd as System.Data.Common.DbCommand;
        dt.Fill();
        ds = cSupport.CreateDataSet();
        ds.Tables.Add(dt);
      }
      catch (Exception ex)
      {
        fatalError = cSupport.IsFatalError(ex);
        throw;
      }
      finally
      {
        if (cmd != null && cmd.Connection != null)
          cSupport.UnlockIDbConnection(cmd.Connection, fatalError);
      }
      // A result with no columns only gets a success message; otherwise the single filled table is
      // shown read-only in a results dialog.
      if (ds.Tables[0].Columns.Count > 0)
      {
        QueryResultsForm form = new QueryResultsForm();
        ((IConnectable)form.DataView).ConnectionSupport = cSupport;
        form.DataView.ReadOnly = true;
        form.DataSet = ds;
        form.ShowDialog(this);
        this.AcceptButton = btOK;
      }
      else
        ServiceManager.Messages.ShowMessage(this, SR.StatementExecutedSuccessfully);
    }

    /// <summary>
    /// Wired to Cancel's Click: it stops the hierarchy refresh and disables auto parsing so no
    /// parse runs while the dialog closes.
    /// </summary>
    private void OnClosing(object sender, EventArgs e)
    {
      if (selectListObjectsHierarchy != null)
      {
        selectListObjectsHierarchy.StopRefresh();
      }
      enableAutoParsing = false;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // The editor comes from the text editor service and is not in components, so it is
        // disposed separately.
        if (editor != null)
        {
          editor.Dispose();
          editor = null;
        }
        selectParser = null;
        selectListObjectsHierarchy = null;
        if (components != null)
        {
          components.Dispose();
          components = null;
        }
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.panel3 = new System.Windows.Forms.Panel();
      this.btOK = new System.Windows.Forms.Button();
      this.btCancel = new System.Windows.Forms.Button();
      this.btExecute = new System.Windows.Forms.Button();
      this.splitVertical = new System.Windows.Forms.Splitter();
      this.splitHorizontal = new System.Windows.Forms.Splitter();
      this.pnTextEditor = new System.Windows.Forms.Panel();
      this.queryBuilderControl = new JallaRel.DbTools.QueryBuilder.QueryBuilderControl();
      this.dbTreeView = new JallaRel.DbTools.Controls.HierarchyControl();
      this.SuspendLayout();
      this.queryBuilderControl.SuspendLayout();
      this.panel3.SuspendLayout();
      // queryBuilderControl
      //       
      ((System.Windows.Forms.Control)(this.queryBuilderControl)).Dock = System.Windows.Forms.DockStyle.Fill;
      ((System.Windows.Forms.Control)(this.queryBuilderControl)).TabIndex = 1;
      this.queryBuilderControl.ContentChanged += new System.EventHandler(this.queryBuilderControl_ContentChanged);
      // dbTreeView
      //       
      ((System.Windows.Forms.Control)(this.dbTreeView)).Dock = System.Windows.Forms.DockStyle.Left;
      this.dbTreeView.ReadOnly = true;
      ((System.Windows.Forms.Control)(this.dbTreeView)).Width = 192;
      ((System.Windows.Forms.Control)(this.dbTreeView)).TabIndex = 0;
      // panel3
      //      
      this.panel3.Controls.Add(this.btOK);
      this.panel3.Controls.Add(this.btCancel);
      this.panel3.Controls.Add(this.btExecute);
      this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.panel3.Location = new System.Drawing.Point(0, 423);
      this.panel3.Name = "pnBottomButtons";
      this.panel3.Size = new System.Drawing.Size(692, 43);
      this.panel3.TabIndex = 3;
      // btOK
      //      
      this.btOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
      this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btOK.Location = new System.Drawing.Point(524, 9);
      this.btOK.Name = "btOK";
      this.btOK.Size = new System.Drawing.Size(75, 24);
      this.btOK.TabIndex = 1;
      // btCancel
      //      
      this.btCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
      this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btCancel.Location = new System.Drawing.Point(607, 9);
      this.btCancel.Name = "btCancel";
      this.btCancel.Size = new System.Drawing.Size(75, 24);
      this.btCancel.TabIndex = 2;
      this.btCancel.Click += new System.EventHandler(this.OnClosing);
      // btExecute
      //      
      this.btExecute.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btExecute.Location = new System.Drawing.Point(8, 9);
      this.btExecute.Name = "btExecute";
      this.btExecute.Size = new System.Drawing.Size(75, 24);
      this.btExecute.TabIndex = 0;
      this.btExecute.Click += new System.EventHandler(this.btExecute_Click);
      // splitVertical
      //
      
      ((System.Windows.Forms.Control)(this.splitVertical)).Location = new System.Drawing.Point(192, 0);
      this.splitVertical.Name = "splitVertical";
      ((System.Windows.Forms.Control)(this.splitVertical)).Size = new System.Drawing.Size(3, 423);
      this.splitVertical.TabIndex = 2;
      this.splitVertical.TabStop = false;
      // splitHorizontal
      //      
      this.splitHorizontal.Dock = System.Windows.Forms.DockStyle.Bottom;
      ((System.Windows.Forms.Control)(this.splitHorizontal)).Location = new System.Drawing.Point(0, 312);
      this.splitHorizontal.Name = "splitHorizontal";
      ((System.Windows.Forms.Control)(this.splitHorizontal)).Size = new System.Drawing.Size(497, 4);
      this.splitHorizontal.TabIndex = 1;
      this.splitHorizontal.TabStop = false;
      // pnTextEditor
      //      
      this.pnTextEditor.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.pnTextEditor.Location = new System.Drawing.Point(0, 316);
      this.pnTextEditor.Name = "pnTextEditor";
      this.pnTextEditor.Size = new System.Drawing.Size(497, 107);
      this.pnTextEditor.TabIndex = 2;
      // QueryBuilderForm
      //
      this.AcceptButton = this.btOK;
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
      this.CancelButton = this.btCancel;
      this.ClientSize = new System.Drawing.Size(692, 466);
      this.Controls.Add(this.queryBuilderControl);
      this.Controls.Add(this.splitHorizontal);
      this.Controls.Add(this.pnTextEditor);
      this.Controls.Add(this.splitVertical);
      this.Controls.Add(this.dbTreeView);
      this.Controls.Add(this.panel3);
      this.MaximizeBox = true;
      this.MinimumSize = new System.Drawing.Size(400, 300);
      this.Name = "Query Builder";
      this.panel3.ResumeLayout(false);
      ((System.Windows.Forms.Control)(this.queryBuilderControl)).ResumeLayout(false);
      this.ResumeLayout(false);

    }

    private void SetResources()
    {
      this.btOK.Text = DocumentsRes.QueryBuilderForm_btOKText;
      this.btCancel.Text = DocumentsRes.QueryBuilderForm_btCancelText;
      this.btExecute.Text = DocumentsRes.QueryBuilderForm_btExecuteText;
      this.Text = DocumentsRes.QueryBuilderForm_Text;
    }
  }
}
