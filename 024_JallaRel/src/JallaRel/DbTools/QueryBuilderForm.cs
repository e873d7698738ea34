/*
 * Runs a modal dialog in which one SQL statement is edited either as text in an embedded SQL
 * editor or visually in a query builder diagram, with the two kept in step. The static EditSql
 * takes the statement under the caret of a host editor, or nothing for an insert. It builds the
 * form, wires the parser, generator and connection from the active document's provider, and
 * returns the edited text after OK. Diagram changes regenerate the text in
 * QueryBuilder_ContentChanged. Text edits set m_ModifyEditorContent and are parsed back into the
 * diagram when the editor loses focus. Execute runs the text on the connection and shows any
 * result set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;


using System.ComponentModel;

using System.Data;
using System.Drawing;

using JallaRel.DbTools.QueryBuilder;

namespace JallaRel.DbTools 
{
	internal class QueryBuilderForm : JallaRel.DbTools.Controls.SizeableDialog
	{
		private System.Windows.Forms.Panel pnBottomButtons;
		private System.Windows.Forms.Button btOK;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.Button btExecute;
		private System.Windows.Forms.Splitter splitVertical;
		private System.Windows.Forms.Splitter splitHorizontal;
		private System.Windows.Forms.Panel pnTextEditor;
		
		private System.ComponentModel.Container components = null;

		public QueryBuilderForm()
		{
			useBarManager = true;

			InitializeComponent();
			InitializeResources();
			
			this.LayoutInfo = JallaRel.DbTools.Utils.LayoutInfo.AutoSaveLayoutPositionSize;

			// Field initializers run before the constructor body, so m_SelectStatement already
			// exists here; ParseSqlIntoQueryBuilder later has the select parser fill this same
			// object.
			m_QueryBuilder.SelectStatement = m_SelectStatement;

			// The created editor is also used as a Control, parented into pnTextEditor, so
			// whatever the service returns must be both.
			m_Editor = (ITextEditor)ServiceManager.TextEditors.CreateEditor("InplaceSqlEditor");

			System.Windows.Forms.Control ctrl = (System.Windows.Forms.Control)m_Editor;
			ctrl.Parent = pnTextEditor;
			ctrl.Dock = DockStyle.Fill;
			ctrl.Leave += new EventHandler(this.Editor_Leave);
			ctrl.TextChanged += new EventHandler(this.Editor_TextChanged);
			((System.Windows.Forms.Control)m_Editor).Focus();
		}

		private SelectStatement m_SelectStatement = new SelectStatement();

		private bool m_FirstActivate = true;

		
		protected override void OnActivated(EventArgs e)
		{
			base.OnActivated (e);

			// A parse failure stored by EditSql before ShowDialog is reported here, once the
			// dialog is showing, and then cleared so it is shown only once.
			if(m_FirstActivate) 
			{
				m_FirstActivate = false;
				
				((System.Windows.Forms.Control)m_Editor).Focus();

				if (m_Exception != null) 
				{
					ServiceManager.Messages.ShowError(this, m_Exception);
					m_Exception = null;
				}

			}
		}

		System.Exception m_Exception;


		private ITextEditor m_Editor;

		private ITextEditor Editor
		{
			get
			{
				return m_Editor;
			}
		}

		private JallaRel.DbTools.QueryBuilder.QueryBuilderControl m_QueryBuilder;

		private JallaRel.DbTools.QueryBuilder.QueryBuilderControl QueryBuilder
		{
			get
			{
				return m_QueryBuilder;
			}
		}

		private JallaRel.DbTools.Controls.HierarchyControl m_SelectListObjects;

		private JallaRel.DbTools.Controls.HierarchyControl SelectListObjects
		{
			get
			{
				return m_SelectListObjects;
			}
		}


		JallaRel.DbTools.Parser.SqlParser m_SelectParser;
		SelectListObjectsHierarchy SelectListHierarchy;

		/// <summary>
		/// True while the editor text has changed since it was last synchronised with the diagram;
		/// Editor_Leave parses only when it is set.
		/// </summary>
		bool m_ModifyEditorContent;

		/// <summary>
		/// Set by both text and diagram changes; EditSql returns a result only when it is true.
		/// </summary>
		bool m_Modified;

		public bool Modified 
		{
			get
			{
				return m_Modified;
			}
		}

		/// <summary>
		/// Walks up from the syntax node at the caret to the nearest ancestor whose node type
		/// carries the StatementNode option; yields null with no editor, no parser or no such
		/// ancestor.
		/// </summary>
		public static SqlSyntaxNode GetSelectNode(ITextEditor editor)
		{
			if (editor != null && editor.Parser != null) 
			{
				SqlSyntaxNode node = (SqlSyntaxNode)editor.Parser.FindNode(editor.CaretPosition, false);

				while(node != null && !SqlNodeOptions.CheckOption(node.NodeType, SqlNodeOptions.StatementNode))
				{
					node = (SqlSyntaxNode)node.Parent;
				}

				return node;
			}
			return null;
		}

		/// <summary>
		/// Opens the builder with empty text; the statement range is not needed when inserting.
		/// </summary>
		public static bool InsertSql(ITextEditor editor, out string result) 
		{
			VelneNo.Common.IRange nodeRange = null;

			return EditSql(editor, false, out result, out nodeRange);
		}

		public static bool EditSql(ITextEditor editor, bool fEditCurStatement, out string result, out VelneNo.Common.IRange nodeRange)
		{
			result = string.Empty;
			nodeRange = null;

			SqlSyntaxNode node = null;
			string postfix = string.Empty;
			string prefix = string.Empty;

			// When editing, the statement under the caret is selected in the host editor and its
			// text becomes the dialog's starting text.
			if (fEditCurStatement) 
			{
				node = GetSelectNode(editor);
				if (node == null) return false;

				nodeRange = new VelneNo.Common.Range(node.Range.StartPoint, node.Range.EndPoint);

				VelneNo.Syntax.ISyntaxAttribute designPointAttr = node.FindAttribute("DesignPoint");
				// A DesignPoint attribute moves the end of the range back to its position, so text
				// after that point stays out of the dialog.
				if (designPointAttr != null) 
				{
					nodeRange.EndPoint = designPointAttr.Position;
				}

				// The selection size is the end point minus the start point on each axis; start
				// (4,2) and end (10,5) give a size of (6,3).
				editor.Selection = new Rectangle(nodeRange.StartPoint, 
					new Size(nodeRange.EndPoint.X - nodeRange.StartPoint.X, nodeRange.EndPoint.Y - nodeRange.StartPoint.Y));

				prefix = editor.SelectedText;

				// Everything from the last semicolon moves to postfix and is added back to the
				// result; "SELECT a FROM t;" gives prefix "SELECT a FROM t" and postfix ";".
				int i = prefix.LastIndexOf(';');
				if (i >= 0) 
				{
					postfix = prefix.Substring(i);
					prefix = prefix.Substring(0, i);
				}
			}

			using (QueryBuilderForm form = new QueryBuilderForm()) 
			{
				IConnectable document = ServiceManager.Documents.ActiveDocument as IConnectable;

				IDataConnectionSupport connectionSupport = document.ConnectionSupport;
				IDatabaseProvider provider = ServiceManager.Providers[document.Provider];
				DbTools.SqlSyntaxParser editorParser = 
					(SqlSyntaxParser) provider.CreateObject("SyntaxParser");

				// The new parser reuses the host editor's completion repository.
				editorParser.CompletionRepository = ((SqlSyntaxParser)editor.Parser).CompletionRepository;

				editorParser.DocumentMoniker = "InplaceSqlEditor";

				// Execute starts enabled only when an existing statement is edited; later text or
				// diagram changes enable it again.
				form.btExecute.Enabled = fEditCurStatement;
			
				IDataConnection connection = connectionSupport != null ? connectionSupport.DataConnection : null;
				// Uses Name from InitializeComponent, so a connection named Sales gives the title
				// "Query Builder - Sales".
				form.Text = connection != null ? string.Format("{0} - {1}", form.Name, connection.Name) : form.Name;

				form.Editor.Parser = editorParser;

				form.Editor.Text = prefix;
				// Clears the pending-parse flag after loading the text, so leaving the editor does
				// not parse it again unless the user edits it.
				form.m_ModifyEditorContent = false;

				form.m_SelectParser = (DbTools.Parser.SqlParser) provider.CreateObject("SelectParser");
				form.m_SelectParser.ConnectionSupport = connectionSupport;

				form.m_QueryBuilder.SqlGenerator = (SqlGenerator) provider.CreateObject("SqlGenerator");
				form.m_QueryBuilder.DataDiagram.DataConnectionSupport = connectionSupport;
			
				form.SelectListHierarchy = new SelectListObjectsHierarchy(connectionSupport);
				form.SelectListObjects.AddHierarchy(form.SelectListHierarchy);
				
				form.m_QueryBuilder.DataDiagram.Hierarchy = form.SelectListHierarchy;

				if (fEditCurStatement)
				{
					// A parse failure does not stop the dialog: it is kept for OnActivated, and
					// the diagram is synchronised only when parsing succeeded.
					try 	
					{					
						form.ParseSqlIntoQueryBuilder(prefix);
					}
					catch(System.Exception e) 
					{
						form.m_Exception = e;
						JallaRel.DbTools.Utils.Tracer.WriteException(e);
					}
				}				

				if (fEditCurStatement && form.m_Exception == null) 
				{
					form.QueryBuilder.SynchronizeContent();
				}

				DialogResult dlgResult = form.ShowDialog(ServiceManager.MainWindow);
				// A result is produced only after OK, a change, and text that differs from the
				// starting text; otherwise result stays empty and false is returned.
				if (dlgResult == DialogResult.OK && form.Modified && form.Editor.Text != prefix) 
				{
					result = form.Editor.Text + postfix;

					return true;
				}

				return false;
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			((System.Windows.Forms.Control)m_Editor).Focus();
		}		

		/// <summary>
		/// Empty text clears the statement, and without connection support nothing is parsed.
		/// Otherwise the connection is opened and the text parsed into the shared statement while
		/// the wait indicator shows.
		/// </summary>
		private void ParseSqlIntoQueryBuilder(string text)
		{
			if (text =="") 
			{
				m_SelectStatement.Clear();
				return;
			}

			if (m_SelectParser.ConnectionSupport != null) 
			{
				ServiceManager.Wait.Start();
				SelectStatement selectCopy = new SelectStatement();

				try 
				{
					// Snapshot taken before opening and parsing so a failure of either can restore
					// the statement, leaving the diagram unchanged.
					m_SelectStatement.CopyTo(selectCopy);

					m_SelectParser.ConnectionSupport.Open();
					
					m_SelectParser.SelectStatement = m_SelectStatement;

					m_SelectParser.Parse(text);
				}
				catch 
				{
					selectCopy.CopyTo(m_SelectStatement);
					throw;
				}
				finally 
				{
					// Cleared even on failure, so the same text is not parsed again on the next
					// Leave.
					m_ModifyEditorContent = false;
					ServiceManager.Wait.Stop();
				}

			}
		}

		/// <summary>
		/// Regenerates the editor text from the diagram's statement.
		/// </summary>
		private void QueryBuilder_ContentChanged(object sender, EventArgs e)
		{
			m_Modified = true;
			m_Editor.Text = m_QueryBuilder.SqlGenerator.GenerateQuery(m_QueryBuilder.SelectStatement);
			// Reset after the text is assigned, so generated SQL is not treated as a user edit
			// waiting to be parsed.
			m_ModifyEditorContent = false;
			btExecute.Enabled = true;
		}

		private void Editor_Leave(object sender, System.EventArgs e)
		{
			if (m_ModifyEditorContent) 
			{
				// Leaving the editor toward Cancel skips parsing, so cancelling does not raise
				// parse errors.
				if (this.btCancel == this.ActiveControl) 
				{
					return;
				}
				
				if (m_SelectParser == null) 
				{
					return;
				}

				try 
				{
					ParseSqlIntoQueryBuilder(m_Editor.Text);
				}
				catch (DbTools.Parser.ParserException ex) 
				{
					// Parser errors are rethrown as DbToolsException, keeping the original as
					// inner exception.
					throw new DbToolsException(ex.Message, ex);
				}			
				finally 
				{
					// An empty BeginUpdate/EndUpdate pair runs on the builder whether or not
					// parsing succeeded.
					m_QueryBuilder.BeginUpdate();
					m_QueryBuilder.EndUpdate();
				}
			}
		}

		private void Editor_TextChanged(object sender, EventArgs e)
		{
			m_Modified = true;

			m_ModifyEditorContent = true;
			// Execute is enabled only while the editor holds text.
			btExecute.Enabled = !m_Editor.IsEmpty;

		}

		/// <summary>
		/// Creates a command from the editor text on a locked connection, fills a data table and
		/// wraps it in a data set. On failure it asks the connection support whether the error is
		/// fatal and passes that to the unlock in the finally block before rethrowing.
		/// </summary>
		private void ExecuteButton_Click(object sender, EventArgs e)
		{
			if (m_Editor.Text == string.Empty) 
			{
				throw new DbToolsException(SR.NothingToExecute);
			}

			bool fatalError = false;
			DataSet dataSet = null;


			IDataConnectionSupport dbConnectionSupport = m_QueryBuilder.DataDiagram.DataConnectionSupport;
			IDbCommand command = null;			
			try 
			{
				command = dbConnectionSupport.CreateCommand(m_Editor.Text);
				
				command.Connection = dbConnectionSupport.LockIDbConnection();
				
				JallaRel.Common.DbDataTable table = dbConnectionSupport.CreateDataTable() as JallaRel.Common.DbDataTable;
				table.SelectCommand = command as System.Data.Common.DbCommand;
				table.Fill();

				dataSet = dbConnectionSupport.CreateDataSet();
				dataSet.Tables.Add(table);
			}
			catch (Exception ex)
			{
				fatalError = dbConnectionSupport.IsFatalError(ex);
				throw;
			}
			finally 
			{
				if(command != null && command.Connection != null) 
				{
					dbConnectionSupport.UnlockIDbConnection(command.Connection, fatalError);
				}
			}

			// A table with columns is shown read-only in a results dialog; a statement that
			// returned no columns just gets a success message.
			if(dataSet.Tables[0].Columns.Count > 0) 
			{
				JallaRel.DbTools.Controls.QueryResultsForm form = new JallaRel.DbTools.Controls.QueryResultsForm();
				((IConnectable)form.DataView).ConnectionSupport = dbConnectionSupport;
				form.DataView.ReadOnly = true;
				form.DataSet = dataSet;
				form.ShowDialog(this);
				this.AcceptButton = btOK;
			}
			else 
			{
				ServiceManager.Messages.ShowMessage(this, SR.StatementExecutedSuccessfully);
			}
		}		

		private void CancelButton_Click(object sender, System.EventArgs e)
		{
			// Stops any refresh of the object hierarchy still running, and drops pending text so
			// nothing is parsed on the way out.
			if (SelectListHierarchy != null) 
			{
				SelectListHierarchy.StopRefresh();
			}

			m_ModifyEditorContent = false;
		}


		protected override void Dispose(bool disposing)
		{
			if(disposing) 
			{
				// The editor comes from the text editor service, not the designer container, so it
				// is disposed here on its own.
				if (m_Editor != null)
				{
					((IDisposable)m_Editor).Dispose();
					m_Editor = null;
				}

				m_SelectParser = null;
				SelectListHierarchy = null;

				if (components != null) 
				{
					components.Dispose();
					components = null;
				}
			}
			base.Dispose (disposing);
		}



		#region Designer
		/// <summary>
		/// Places the object list on the left, the builder filling the rest, the editor panel under
		/// a horizontal splitter and the buttons along the bottom.
		/// </summary>
		private void InitializeComponent()
		{
			this.pnBottomButtons = new System.Windows.Forms.Panel();
			this.btOK = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.btExecute = new System.Windows.Forms.Button();
			this.splitVertical = new System.Windows.Forms.Splitter();
			this.splitHorizontal = new System.Windows.Forms.Splitter();
			this.pnTextEditor = new System.Windows.Forms.Panel();
			this.m_QueryBuilder = new JallaRel.DbTools.QueryBuilder.QueryBuilderControl();
			this.m_SelectListObjects = new JallaRel.DbTools.Controls.HierarchyControl();
			
			this.SuspendLayout();
			this.m_QueryBuilder.SuspendLayout();
			this.pnBottomButtons.SuspendLayout();
			

			//
			// m_QueryBuilder
			//
			this.m_QueryBuilder.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_QueryBuilder.TabIndex = 1;
			this.m_QueryBuilder.ContentChanged += new System.EventHandler(this.QueryBuilder_ContentChanged);

			// 
			// m_SelectListObjects
			//
			this.m_SelectListObjects.Dock = System.Windows.Forms.DockStyle.Left;
			this.m_SelectListObjects.ReadOnly = true;
			this.m_SelectListObjects.Width = 192;
			this.m_SelectListObjects.TabIndex = 0;
			// 
			// pnBottomButtons
			// 
			this.pnBottomButtons.Controls.Add(this.btOK);
			this.pnBottomButtons.Controls.Add(this.btCancel);
			this.pnBottomButtons.Controls.Add(this.btExecute);
			this.pnBottomButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnBottomButtons.Location = new System.Drawing.Point(0, 423);
			this.pnBottomButtons.Name = "pnBottomButtons";
			this.pnBottomButtons.Size = new System.Drawing.Size(692, 43);
			this.pnBottomButtons.TabIndex = 3;
			// 
			// btOK
			//
			this.btOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
	
			this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btOK.Location = new System.Drawing.Point(524, 9);
			this.btOK.Name = "btOK";
			this.btOK.Size = new System.Drawing.Size(75, 24);
			this.btOK.TabIndex = 1;
			// 
			// btCancel
			//
			this.btCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;

			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btCancel.Location = new System.Drawing.Point(607, 9);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(75, 24);
			this.btCancel.TabIndex = 2;
			this.btCancel.Click += new System.EventHandler(this.CancelButton_Click);
			// 
			// btExecute
			//
			this.btExecute.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btExecute.Location = new System.Drawing.Point(8, 9);
			this.btExecute.Name = "btExecute";
			this.btExecute.Size = new System.Drawing.Size(75, 24);
			this.btExecute.TabIndex = 0;
			this.btExecute.Click += new System.EventHandler(this.ExecuteButton_Click);
			
			// 
			// splitVertical
			//
			this.splitVertical.Location = new System.Drawing.Point(192, 0);
			this.splitVertical.Name = "splitVertical";
			this.splitVertical.Size = new System.Drawing.Size(3, 423);
			this.splitVertical.TabIndex = 2;
			this.splitVertical.TabStop = false;
			// 
			// splitHorizontal
			//
			this.splitHorizontal.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.splitHorizontal.Location = new System.Drawing.Point(0, 312);
			this.splitHorizontal.Name = "splitHorizontal";
			this.splitHorizontal.Size = new System.Drawing.Size(497, 4);
			this.splitHorizontal.TabIndex = 1;
			this.splitHorizontal.TabStop = false;
			// 
			// pnTextEditor
			//
			this.pnTextEditor.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnTextEditor.Location = new System.Drawing.Point(0, 316);
			this.pnTextEditor.Name = "pnTextEditor";
			this.pnTextEditor.Size = new System.Drawing.Size(497, 107);
			this.pnTextEditor.TabIndex = 2;
			// 
			// QueryBuilderForm
			//
			this.AcceptButton = this.btOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(692, 466);
			this.Controls.Add(this.m_QueryBuilder);
			this.Controls.Add(this.splitHorizontal);
			this.Controls.Add(this.pnTextEditor);
			this.Controls.Add(this.splitVertical);
			this.Controls.Add(this.m_SelectListObjects);
			this.Controls.Add(this.pnBottomButtons);
			this.MaximizeBox = true;
			this.MinimumSize = new Size(400, 300);
			this.Name = "Query Builder";
			this.pnBottomButtons.ResumeLayout(false);
			this.m_QueryBuilder.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

	
		/// <summary>
		/// Button and title captions come from resources, replacing designer values; EditSql later
		/// replaces the title again.
		/// </summary>
		void InitializeResources()
		{
			btOK.Text = DocumentsRes.QueryBuilderForm_btOKText;
			btCancel.Text = DocumentsRes.QueryBuilderForm_btCancelText;
			btExecute.Text = DocumentsRes.QueryBuilderForm_btExecuteText;
			this.Text = DocumentsRes.QueryBuilderForm_Text;
		}		
	}
}
