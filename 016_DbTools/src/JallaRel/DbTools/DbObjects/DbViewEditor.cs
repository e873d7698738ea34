/*
 * Edits a database view: the SQL text and comment on the general tab, and the per-column aliases
 * and comments on the columns tab. Result columns are found by running the view's SQL with
 * CommandBehavior.SchemaOnly and reading the reader's schema table into ColumnInfo objects.
 * DbViewEditor keeps the last extracted list in queryColumns, passes it back into
 * DbViewColumnsEditorPage.GetViewColumns as the previous list, and rebuilds the view's columns
 * from the result. The columns page then shows one grid row per column and remembers alias/comment
 * edits per query column name and occurrence. The flags sqlModified and firstTime decide when
 * RefreshColumns must query again.
 */
using System;
using System.Data;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using Crownwood.DotNetMagic.Controls;
using TabPage = Crownwood.DotNetMagic.Controls.TabPage;
using TabControl = Crownwood.DotNetMagic.Controls.TabControl;

using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// Hosts the query editor and comment box on tpGeneral and a DbViewColumnsEditorPage on
	/// tpColumns, which is loaded on demand through editorPages.
	/// </summary>
	public class DbViewEditor : DbObjectEditor, IClipboardUser, ITextSearchProvider, IStatusBarUser
	{		
		private System.ComponentModel.IContainer components;
		protected TabPage tpColumns;
		private Label lbQueryText;
		protected Control edQueryText;
		private Label lbComment;		
		private TextBox edComment;

		/// <summary>
		/// Set at the start of RefreshColumns and always reset to false before it returns.
		/// </summary>
		private bool needRefreshColumns;
		/// <summary>
		/// Columns from the last schema query; each GetViewColumns call reads it as the previous
		/// list before clearing and refilling it.
		/// </summary>
		protected ArrayList queryColumns = new ArrayList();
		/// <summary>
		/// Set by SQL edits and failed applies; forces RefreshColumns to query again and is cleared
		/// when that refresh ends.
		/// </summary>
		protected bool sqlModified = false;
		/// <summary>
		/// Set by LoadToControls so the first RefreshColumns after loading queries the schema even
		/// when the view already has columns.
		/// </summary>
		protected bool firstTime = false;
		/// <summary>
		/// False here, so the comment label and box are hidden and OnResize gives their space to
		/// the query editor.
		/// </summary>
		protected bool supportsComments = false;	
		/// <summary>
		/// Passed to GetViewColumns; when false, the extracted query columns are used unchanged as
		/// the alias list.
		/// </summary>
		protected bool allowEditAliases = true;

		public DbViewEditor()
		{
			InitializeComponent();          

          InitializeStrings();
          // Only with a window service is the placeholder TextBox replaced by an
          // "InplaceSqlEditor" text editor; SubstituteControl takes the field by ref so
          // edQueryText then points at the new editor.
          if (ServiceManager.IsServiceLoaded(typeof(IWindowService)))
          {
              ITextEditor te = (ITextEditor)ServiceManager.TextEditors.CreateEditor("InplaceSqlEditor");
              JallaRel.DbTools.Utils.MiscUtils.SubstituteControl(te, ref edQueryText, true);
              te.TextChanged += new EventHandler(OntexteditorTextChanged);
              te.HelpKeyword = HelpKeyword;
          }		
			tpGeneral.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(Utils.ImageConsts.View);
			tpColumns.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(Utils.ImageConsts.Column);
			objectCreated = StringsRes.ViewCreated;
			objectAltered = StringsRes.ViewAltered;
		}

		/// <summary>
		/// Forces a column refresh first so the generated DDL reflects the current SQL and aliases.
		/// </summary>
		public override string GetCurrentDdlText()
		{
            UpdateViewColumns(true);					
			return base.GetCurrentDdlText();
		}

		/// <summary>
		/// Owner selection stays enabled only while the document is new after a successful apply.
		/// </summary>
		public override bool ApplyChanges()
		{
			try
			{
				bool result = base.ApplyChanges();							
				cbOwner.Enabled = document.IsNew;				
				
				return result;
			}
			catch (Exception)
			{
				// Marks the SQL as modified so the next column refresh queries the schema again
				// after a failed apply; the exception is rethrown unchanged.
				sqlModified = true;
				throw;
			}
		}
				
		/// <summary>
		/// Builds a syntax parser from the connection's factory, bound to the view owner as default
		/// database, before assigning the text, then resets the column state.
		/// </summary>
		protected override void LoadToControls(DbObject dbObject)
		{
            base.LoadToControls(dbObject);

            ITextEditor edSql = edQueryText as ITextEditor;
            IDataConnectionSupport cs = dbObject.ConnectionSupport;
            ICodeSyntaxParser parser = cs.Factory.CreateObject("SyntaxParser") as ICodeSyntaxParser;
            parser.CompletionRepository.CodeCompletionProvider = cs.CompletionProvider;
            parser.DocumentMoniker = "InplaceSqlEditor";
            parser.DefaultDatabase = dbObject.Owner;
            edSql.Parser = parser;

            edSql.Text = LocalView.Sql;
            // Emptying the list makes the next GetViewColumns see zero previous columns, so alias
            // matching starts fresh for the newly loaded view.
            queryColumns.Clear();			            

			firstTime = true;
			sqlModified = false;

			// Columns are extracted now only when the columns page is already showing; otherwise
			// this waits until that tab is selected.
			if (activeEditorPage is DbViewColumnsEditorPage)
				RefreshColumns(true);			
			
			edComment.Text = LocalView.Comment;
			edComment.Visible = lbComment.Visible = supportsComments;							
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private DbView LocalView
		{
			get {return (DbView)localObject;}
		}

		/// <summary>
		/// Called by RefreshColumns once per column to add it back to the view; does nothing here.
		/// </summary>
		protected virtual void AddColumn(ColumnInfo columnInfo)
		{			
		}

		/// <summary>
		/// Queries the schema only when the view has no columns, the SQL changed, or this is the
		/// first refresh after loading; afterwards the grid on the columns page is refreshed either
		/// way.
		/// </summary>
		protected virtual void RefreshColumns(bool showError)
		{	
			needRefreshColumns = LocalView != null && 
				(LocalView.Columns.Count == 0 || sqlModified || firstTime);
			if (needRefreshColumns)
			{
				firstTime = false;
				ArrayList aliasColumns;
				// Errors are not shown while saving. The columns are rebuilt if extraction
				// succeeded, or if the SQL changed even though the shown error made it return
				// false.
				if (DbViewColumnsEditorPage.GetViewColumns(LocalView, allowEditAliases,
					(saving) ? false : showError, queryColumns, out aliasColumns) || 
					sqlModified)
				{
					// Existing column comments are carried over to alias entries with the same
					// name, so a rebuild keeps comments for columns whose name survived.
					foreach (DbColumn dbColumn in LocalView.Columns)
					{
						foreach (ColumnInfo ci in aliasColumns)
						{
							if (dbColumn.Name == ci.Name)
								ci.Comment = dbColumn.Comment;
						}
					}
					LocalView.Columns.Clear();
					// For each query column position, the alias entry is used when one exists at
					// that index, otherwise the raw query column. With 3 query columns and an
					// empty alias list, all 3 query columns are added.
					for (int i = 0; i < queryColumns.Count; i++)
						if (i <= aliasColumns.Count - 1)
							AddColumn((ColumnInfo)aliasColumns[i]);
						else
							AddColumn((ColumnInfo)queryColumns[i]);
				}
			}
			// Prefers the active page; otherwise the columns page already created in editorPages,
			// if any. Grid refresh happens whether or not the schema was queried.
			if (LocalView != null)
			{
				DbViewColumnsEditorPage viewColumnsPage = activeEditorPage as DbViewColumnsEditorPage;
				if (viewColumnsPage != null)
				{
					viewColumnsPage.RefreshGrid(queryColumns);
					viewColumnsPage.RefreshColumnsAliasesAndComments();
				}				
				else
				{
					viewColumnsPage = editorPages[tpColumns] as DbViewColumnsEditorPage;
					if (viewColumnsPage != null)
					{
						viewColumnsPage.RefreshGrid(queryColumns);
						viewColumnsPage.RefreshColumnsAliasesAndComments();
					}						
				}
			}
			needRefreshColumns = false;			
			sqlModified = false;						
		}		

		/// <summary>
		/// Columns are forced up to date before the base class applies changes.
		/// </summary>
		protected override void BeforeApplyChanges()
		{
			base.BeforeApplyChanges();
			UpdateViewColumns(true);
		}

		/// <summary>
		/// For a created view, columns are first extracted from the SQL of GetDbObject(), then the
		/// edited text is restored and refreshed again if it differs, so aliases can be matched
		/// against the stored column list.
		/// </summary>
		private void UpdateViewColumns(bool forceRefresh)
		{
			DbViewColumnsEditorPage viewColumnsPage = editorPages[tpColumns] as DbViewColumnsEditorPage;
			// A view that is not yet created and whose columns page was never opened has nothing
			// to update.
			if ((localObject.IsNotCreated && viewColumnsPage == null))
				return;

			// Without a pending SQL change and without forceRefresh, a normal refresh is enough.
			if (!sqlModified && !forceRefresh)
				RefreshColumns(true);	
			else
			{						
				bool viewCreated = !localObject.IsNotCreated;
				string originalText = LocalView.Sql;
				if (viewCreated)
				{
					// sqlModified here records whether the edited SQL differs from GetDbObject()'s
					// SQL; the local text is swapped temporarily for that SQL.
					sqlModified = LocalView.Sql != ((DbView)GetDbObject()).Sql;
					if (sqlModified)
						LocalView.Sql = ((DbView)GetDbObject()).Sql;
				}
				if (viewColumnsPage == null)
					LoadEditorPage(tpColumns);				
				else
				{
					viewColumnsPage.Valid = true;
					LoadToControlsPage(viewColumnsPage);
				}
				try
				{
					// Errors are shown only for a new view or when the SQL was not swapped;
					// DbToolsException is only traced so the original text is still restored
					// below.
					RefreshColumns(!viewCreated || LocalView.Sql == originalText);
				}
				catch (DbToolsException e)
				{
					Tracer.WriteException(e);
				}

				// Restores the edited SQL; if it differed, sqlModified makes the final
				// RefreshColumns query columns for the edited text.
				if (viewCreated)
				{
					sqlModified = LocalView.Sql != originalText;
					LocalView.Sql = originalText;
					RefreshColumns(true);
				}				
			}
		}

		#region Resizing

		/// <summary>
		/// Lays out the query editor on the general tab; the computed height treats the editor as
		/// at least 250 pixels tall.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			if (edQueryText != null)
			{
				// Editor width is the tab width minus 8 pixels of margin on each side.
				int height = (Height < 250) ? 250 : Height;				
				edQueryText.Width = tpGeneral.Width - 2 * 8;
				edQueryText.Height = height - lbQueryText.Bottom - 
					(edComment.Bottom - lbComment.Top);
				// When the editor bottom plus 21 pixels exceeds the form height, the width is
				// reduced by another 16 pixels.
				if (Height < edQueryText.Height + edQueryText.Top + 21)
					edQueryText.Width -= 16;
  
				if (supportsComments)
				{
					// Reserves 49 pixels below the editor and places the comment box 27 pixels
					// under it, 21 high, with its label 20 pixels above and 8 to the right.
					edQueryText.Height -= 28 + 21;
					edComment.Top = edQueryText.Bottom + 27;
					edComment.Size = new Size(edQueryText.Width, 21);
					lbComment.Location = new Point(
						edComment.Left + 8, edComment.Bounds.Top - 20);
				}
			}
		}

		#endregion Resizing

        #region IClipboardUser Members

        /// <summary>
        /// Clipboard commands are offered only while the query editor has focus, and then follow
        /// that editor's own state.
        /// </summary>
        public bool CanCopy
        {
            get
            {
                return ActiveControl == edQueryText &&
                    ((IClipboardUser)(ITextEditor)edQueryText).CanCopy;
            }
        }

        public void Copy()
        {
            ((IClipboardUser)(ITextEditor)edQueryText).Copy();
        }

        public bool CanPaste
        {
            get
            {
                return ActiveControl == edQueryText &&
                    ((IClipboardUser)(ITextEditor)edQueryText).CanPaste;
            }
        }

        public void Paste()
        {
            ((IClipboardUser)(ITextEditor)edQueryText).Paste();
        }

        public bool CanCut
        {
            get
            {
                return ActiveControl == edQueryText &&
                    ((IClipboardUser)(ITextEditor)edQueryText).CanCut;
            }
        }

        public void Cut()
        {
            ((IClipboardUser)(ITextEditor)edQueryText).Cut();
        }

        #endregion

        #region ITextSearchProvider Members

        /// <summary>
        /// Search is delegated to the query editor only on the general tab; there is no further
        /// target.
        /// </summary>
        public ITextSearchProvider GetSearchTarget()
        {
            if (tabControl.SelectedTab == tpGeneral)
                return (edQueryText as ITextSearchProvider).GetSearchTarget();
            else
                return null;
        }

        public ITextSearchProvider GetNextTarget()
        {
            return null;
        }

        #endregion

        #region IStatusBarUser Members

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

        /// <summary>
        /// On the general tab the editor fills the status bar; on other tabs it is cleared and
        /// shows the ready text.
        /// </summary>
        public void SetInfo()
        {
            if (tabControl.SelectedTab == tpGeneral && edQueryText is IStatusBarUser)
            {
                ((IStatusBarUser)edQueryText).SetInfo();
            }
            else
            {
                ServiceManager.StatusBar.Clear();
                ServiceManager.StatusBar.SetText(GlossaryRes.Ready);
            }
        }

        #endregion

        #region Component Designer generated code
		
		private void InitializeComponent()
		{
            this.lbQueryText = new System.Windows.Forms.Label();
            this.edQueryText = new System.Windows.Forms.TextBox();
            this.tpColumns = new Crownwood.DotNetMagic.Controls.TabPage();
            this.lbComment = new System.Windows.Forms.Label();
            this.edComment = new System.Windows.Forms.TextBox();
            this.tabControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.HideTabsMode = Crownwood.DotNetMagic.Controls.HideTabsModes.ShowAlways;
            this.tabControl.TabPages.AddRange(new Crownwood.DotNetMagic.Controls.TabPage[] {
            this.tpColumns});
            this.tabControl.SelectionChanged += new Crownwood.DotNetMagic.Controls.SelectTabHandler(this.tabControl_SelectionChanged);
            // 
            // tpGeneral
            // 
            this.tpGeneral.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.edQueryText,
            this.lbQueryText,
            this.edComment,
            this.lbComment});
            this.tpGeneral.Location = new System.Drawing.Point(0, 30);
            // 
            // lbQueryText
            // 
            this.lbQueryText.AutoSize = true;
            this.lbQueryText.Location = new System.Drawing.Point(16, 68);
            this.lbQueryText.Name = "lbQueryText";
            this.lbQueryText.Size = new System.Drawing.Size(64, 14);
            this.lbQueryText.TabIndex = 14;
            // 
            // edQueryText
            // 
            this.edQueryText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.edQueryText.Location = new System.Drawing.Point(8, 88);
            this.edQueryText.Name = "edQueryText";
            this.edQueryText.TabIndex = 5;
            // 
            // tpColumns
            // 
            this.tpColumns.ImageIndex = 1;
            this.tpColumns.InactiveBackColor = System.Drawing.Color.Empty;
            this.tpColumns.InactiveTextBackColor = System.Drawing.Color.Empty;
            this.tpColumns.InactiveTextColor = System.Drawing.Color.Empty;
            this.tpColumns.Location = new System.Drawing.Point(0, 30);
            this.tpColumns.Name = "tpColumns";
            this.tpColumns.SelectBackColor = System.Drawing.Color.Empty;
            this.tpColumns.Selected = false;
            this.tpColumns.SelectTextBackColor = System.Drawing.Color.Empty;
            this.tpColumns.SelectTextColor = System.Drawing.Color.Empty;
            this.tpColumns.Size = new System.Drawing.Size(MinWidth, 270);
            this.tpColumns.TabIndex = 4;
            this.tpColumns.Visible = false;
            // 
            // lbComment
            // 
            this.lbComment.AutoSize = true;
            this.lbComment.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lbComment.Location = new System.Drawing.Point(8, 347);
            this.lbComment.Name = "lbComment";
            this.lbComment.Size = new System.Drawing.Size(74, 14);
            this.lbComment.TabIndex = 5;
            // 
            // edComment
            // 
            this.edComment.Location = new System.Drawing.Point(8, 363);
            this.edComment.Name = "edComment";
            this.edComment.Size = new System.Drawing.Size(728, 21);
            this.edComment.TabIndex = 6;
            this.edComment.Text = "";
            this.edComment.TextChanged += new System.EventHandler(this.OnCommentChanged);
            // 
            // DbViewEditor
            // 
            this.Name = "DbViewEditor";
            this.tabControl.ResumeLayout(false);
            this.tpGeneral.ResumeLayout(false);
            this.ResumeLayout(false);

		}
        #endregion Component Designer generated code

        private void InitializeStrings()
        {
            lbComment.Text = ResourceStrings.ViewCommentLabelText();
            lbQueryText.Text = ResourceStrings.ViewQueryTextLabelText();
            tpColumns.Title = ResourceStrings.ViewColumnsTabTitle();
        }

        #region Event handlers

        /// <summary>
        /// Copies the editor text into the view and raises the changed notification, except while
        /// loading.
        /// </summary>
        private void OntexteditorTextChanged(object sender, EventArgs e)
        {
            string newSql = edQueryText.Text;
            // The comparison ignores case, so an edit that changes only letter case does not
            // update the view or set sqlModified.
            if (!loading && String.Compare(LocalView.Sql, newSql, true) != 0)
            {
                LocalView.Sql = newSql;
                sqlModified = true;
                OnDbObjectChanged();
            }
        }

        /// <summary>
        /// Selecting the columns tab triggers a non-forced column update; nothing happens while
        /// loading.
        /// </summary>
        private void tabControl_SelectionChanged(TabControl sender, TabPage oldTab, TabPage newTab)
        {
            if (!loading)
            {
                if (newTab == tpGeneral)
                    SetInfo();
                else
                {
                    if (newTab == tpColumns)
                        UpdateViewColumns(false);
                    ServiceManager.StatusBar.Clear();
                    ServiceManager.StatusBar.SetText(GlossaryRes.Ready);
                }
            }
        }

        /// <summary>
        /// Comment edits go straight to the view, except while loading.
        /// </summary>
        private void OnCommentChanged(object sender, EventArgs e)
        {
            if (!loading)
            {
                LocalView.Comment = edComment.Text;
                OnDbObjectChanged();
            }
        }

		#endregion Event handlers
	}

	/// <summary>
	/// Shows one grid row per view column with its alias, the query column name (read-only) and
	/// comment; edits are written back to the bound DbColumn.
	/// </summary>
	public class DbViewColumnsEditorPage : EditorPage
	{
		private System.ComponentModel.IContainer components;
		protected DataTable dtColumns;
		protected DataColumn colName;
		protected DataColumn colDbColumn;
		protected DataColumn colAlias;
		protected DataColumn colComment;
        protected DevExpress.XtraGrid.GridControl dgColumns;
		protected DevExpress.XtraGrid.Views.Grid.GridView dgColumnsView;
		/// <summary>
		/// Maps a key (query column name, occurrence index) to a value (alias, comment), so edits
		/// survive grid rebuilds even with duplicate query column names.
		/// </summary>
		private Hashtable localizedNames = new Hashtable();
		/// <summary>
		/// Counter above zero while the page itself changes rows; the ColumnChanging/ColumnChanged
		/// handlers then do nothing.
		/// </summary>
		private int notifying = 0;

		public DbViewColumnsEditorPage(DbObjectEditor editor) : base(editor)
		{
			InitializeComponent();

			InitializeStrings();

			colDbColumn.ColumnName = "DbColumn";
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		public override string Id
		{
			get
			{
				return "Columns";
			}
		}

		/// <summary>
		/// Re-applies remembered aliases and comments to the rows and their DbColumns after the
		/// grid was rebuilt, then records the current values for every row.
		/// </summary>
		public void RefreshColumnsAliasesAndComments()
		{
			notifying++;
			Hashtable columnCount = new Hashtable();
			for (int i = 0; i < dtColumns.Rows.Count; i++)
			{
				DataRow row = dtColumns.Rows[i];
				DbColumn dbColumn = row[colDbColumn] as DbColumn;
				string name = (string)row[colName];
				int count = 0;
				// Occurrence index per name: for query columns ID, NAME, ID the keys are (ID,0),
				// (NAME,0), (ID,1).
				if (columnCount[name] != null)
					count = (int)columnCount[name] + 1;
				columnCount[name] = count;
				DictionaryEntry key = new DictionaryEntry(name, count);
				if (localizedNames[key] is DictionaryEntry)
				{
					DictionaryEntry value = (DictionaryEntry)localizedNames[key];

					dbColumn.Name = value.Key.ToString();
					dbColumn.Comment = value.Value.ToString();
					row[colComment] = dbColumn.Comment;
					row[colAlias] = dbColumn.Name;
				}
				// Stored for every row, so rows without a remembered entry also get one from their
				// current alias and comment.
				localizedNames[key] = new DictionaryEntry(row[colAlias], row[colComment]);
			}
			notifying--;
		}

		/// <summary>
		/// Returns false only when a database error was shown to the user; other failures are
		/// thrown. queryColumns is refilled with the new schema, and aliases receives the alias
		/// list built by matching against the previous contents.
		/// </summary>
		public static bool GetViewColumns(IDbView dbView, bool allowEditAliases, 
			bool showError, ArrayList queryColumns, out ArrayList aliases)
		{
			bool exceptionThrown = false;
            // Keeps the previous columns before queryColumns is cleared; empty or null SQL leaves
            // queryColumns empty.
            ArrayList edittedColumns = new ArrayList(queryColumns.Count);
			edittedColumns.AddRange(queryColumns);
			queryColumns.Clear();				
            if (dbView.Sql != null && dbView.Sql.Length > 0)
			{
                IDataReader reader = null;
                try
                {
                    // SchemaOnly asks the provider for column metadata without returning rows.
                    reader = QueryHelper.ExecuteReader(SqlType.Statement, dbView.ConnectionSupport,
                        dbView.Sql, CommandBehavior.SchemaOnly);
                    DataTable schemaTable = reader.GetSchemaTable();
                    if (schemaTable == null)
                        throw new DbToolsException(ErrorsRes.UnableToExtractColumns + ErrorsRes.InvalidQueryText);
                    // TypeName and TypeSchemaName are read only when the provider's schema table
                    // has those columns.
                    bool hasTypeInfo = schemaTable.Columns.Contains("TypeName");
                    bool hasSchemaInfo = schemaTable.Columns.Contains("TypeSchemaName");
                    foreach (DataRow row in schemaTable.Rows)
                    {
                        ColumnInfo info = new ColumnInfo();
                        info.Name = row["ColumnName"].ToString();
                        if (hasTypeInfo)
                            info.TypeName = row["TypeName"].ToString();
                        if (hasSchemaInfo)
                            info.TypeSchemaName = row["TypeSchemaName"].ToString();
                        // Null size, precision or scale become 0; null flag columns leave the
                        // ColumnInfo defaults.
                        info.Size = Convert.IsDBNull(row["ColumnSize"]) ? 0 : Convert.ToInt32(row["ColumnSize"]);
                        info.Precision = Convert.IsDBNull(row["NumericPrecision"]) ? 0 : Convert.ToInt32(row["NumericPrecision"]);
                        info.Scale = Convert.IsDBNull(row["NumericScale"]) ? 0 : Convert.ToInt32(row["NumericScale"]);
                        info.ProviderType = Convert.ToInt32(row["ProviderType"]);
                        object val = row["IsAutoIncrement"];
                        if (!Convert.IsDBNull(val))
                            info.AutoIncrement = Convert.ToBoolean(val);
                        val = row["IsKey"];
                        if (!Convert.IsDBNull(val))
                            info.IsKey = Convert.ToBoolean(val);
                        val = row["IsUnique"];
                        if (!Convert.IsDBNull(val))
                            info.IsUnique = Convert.ToBoolean(val);
                        val = row["AllowDBNull"];
                        if (!Convert.IsDBNull(val))
                            info.Nullable = Convert.ToBoolean(val);
                        queryColumns.Add(info);
                    }
                }
                catch (Exception e)
                {
                    // Database errors are wrapped with the extraction message prefix and shown
                    // instead of thrown when showError is set; any other exception is thrown.
                    bool throwError = true;
                    if (e is System.Data.Common.DbException)
                    {
                        string message = ErrorsRes.UnableToExtractColumns + e.Message;
                        e = new DbToolsException(message, e);
                        if (showError)
                        {
                            ServiceManager.Messages.ShowError((IWin32Window)null, e);
                            throwError = false;
                            exceptionThrown = true;
                        }                           
                    }
                    if (throwError)
                        throw e;
                }
                finally
                {
                    if (reader != null)
                        reader.Close();
                }
			}
			// Aliases are matched only when editing is allowed and the column count is unchanged;
			// otherwise the new query columns themselves become the alias list.
			if (allowEditAliases && edittedColumns.Count == queryColumns.Count)
			{
				for (int i = 0; i < edittedColumns.Count; i++)
				{
					// Positions whose name matches the previous extraction become null, meaning
					// unchanged.
					if (queryColumns[i].ToString() == edittedColumns[i].ToString())
						edittedColumns[i] = null;
				}
				aliases = new ArrayList(queryColumns.Count);
				// Aliases are built only when the view has one column per query column; otherwise
				// the list stays empty. Previous [A,B], new [A,C], view columns [X,Y] gives [X,
				// C].
				if (dbView.Columns.Count == edittedColumns.Count)
				{
					for (int i = 0; i < dbView.Columns.Count; i++)
					{
						ColumnInfo info = ((ColumnInfo)queryColumns[i]).Clone();
						if (edittedColumns.Count <= i || edittedColumns[i] == null)
							info.Name = dbView.Columns[i].Name;
						else
							info.Name = queryColumns[i].ToString();
						aliases.Add(info);
					}
				}
			}
			else
				aliases = queryColumns;
			return !exceptionThrown;
		}

		/// <summary>
		/// Row data and remembered aliases are discarded only when a different object is loaded.
		/// </summary>
		public override void LoadToControls(DbObject localObject)
		{
			if (LocalObject != null && LocalObject != localObject)
			{
				dtColumns.Rows.Clear();
				localizedNames.Clear();
			}
			base.LoadToControls(localObject);
		}

		/// <summary>
		/// Rebuilds the table from the view's columns paired with the query column names by
		/// position, under notifying so the edit handlers stay quiet.
		/// </summary>
		public void RefreshGrid(IList queryColumns)
		{
			notifying++;

			// New rows are allowed only while the grid is refilled, then adding and deleting are
			// turned off.
			dtColumns.DefaultView.AllowNew = true;
			dtColumns.Clear();

			IDbTable table = (IDbTable)LocalObject;
			// Row count is the larger of both counts; a view column without a matching query
			// column gets an empty query name.
			int NumOfRow = Math.Max(queryColumns.Count, table.Columns.Count);
			for (int i = 0; i < NumOfRow; i++)
			{
				string colName;
				if (i < queryColumns.Count)
					colName = queryColumns[i].ToString();
				else
					colName = "";
				dtColumns.Rows.Add(CreateRow(table.Columns[i], colName));
			}
			dgColumns.DataSource = dtColumns.DefaultView;
			dgColumnsView.PopulateColumns(dtColumns);

			// Hides the fourth grid column, which holds the DbColumn object, and makes the query
			// name column read-only.
			if (dgColumnsView.Columns.Count > 3)
				dgColumnsView.Columns.RemoveAt(3);
			dgColumnsView.Columns[0].OptionsColumn.AllowMove = false;
			dgColumnsView.Columns[1].OptionsColumn.AllowMove = false;
			dgColumnsView.Columns[1].OptionsColumn.AllowEdit = false;
			dgColumnsView.Columns[2].OptionsColumn.AllowMove = false;
			if (dgColumnsView.RowCount > 0)
				dgColumnsView.FocusedRowHandle = 0;
			dtColumns.DefaultView.AllowNew = false;
			dtColumns.DefaultView.AllowDelete = false;
			notifying--;
		}

		/// <summary>
		/// Values follow the table's column order: alias (the view column name), query name,
		/// comment, then the DbColumn itself.
		/// </summary>
		private object[] CreateRow(IDbColumn dbColumn, string colName)
		{
			return new object[]
				{
					dbColumn.Name,
					colName,					
					((DbColumn)dbColumn).Comment,
					dbColumn
				};
		}
		#region Component Designer generated code
		private void InitializeComponent()
		{            
			this.dtColumns = new System.Data.DataTable();
			this.colName = new System.Data.DataColumn();
			this.colDbColumn = new System.Data.DataColumn();
			this.colAlias = new System.Data.DataColumn();
			this.colComment = new System.Data.DataColumn();
			this.dgColumns = new DevExpress.XtraGrid.GridControl();
			this.dgColumnsView = new DevExpress.XtraGrid.Views.Grid.GridView();
			((System.ComponentModel.ISupportInitialize)(this.dgColumns)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dtColumns)).BeginInit();
			this.SuspendLayout();	
			// 
			// dtColumns
			// 
			this.dtColumns.Columns.AddRange(new System.Data.DataColumn[] {
																			 this.colAlias,
																			 this.colName,
																			 this.colComment,
																			 this.colDbColumn});
			this.dtColumns.TableName = "Columns";
			this.dtColumns.ColumnChanging += new System.Data.DataColumnChangeEventHandler(this.OnColumnChanging);
			this.dtColumns.ColumnChanged += new System.Data.DataColumnChangeEventHandler(this.OnColumnChanged);
			// 
			// colDbColumn
			// 
			this.colDbColumn.DataType = typeof(object);
			// 
			// dgColumns
			// 
			this.dgColumns.DataMember = "";
			this.dgColumns.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgColumns.Location = new System.Drawing.Point(0, 88);
            this.dgColumns.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.dgColumns.LookAndFeel.UseDefaultLookAndFeel = false;
			this.dgColumns.MainView = this.dgColumnsView;
			this.dgColumns.Name = "dgColumns";
			this.dgColumns.Size = new System.Drawing.Size(400, 270);
			this.dgColumns.TabIndex = 1;
			//
			// dgColumnsView
			//
			this.dgColumnsView.GridControl = this.dgColumns;
			this.dgColumnsView.Name = "dgColumnsView";
			this.dgColumnsView.OptionsCustomization.AllowFilter = false;
			this.dgColumnsView.OptionsCustomization.AllowGroup = false;
			this.dgColumnsView.OptionsCustomization.AllowSort = false;
			this.dgColumnsView.OptionsMenu.EnableColumnMenu = false;
			this.dgColumnsView.OptionsMenu.EnableFooterMenu = false;
			this.dgColumnsView.OptionsMenu.EnableGroupPanelMenu = false;
			this.dgColumnsView.OptionsNavigation.AutoFocusNewRow = true;
			this.dgColumnsView.OptionsView.ColumnAutoWidth = true;
			this.dgColumnsView.OptionsView.ShowGroupPanel = false;
			this.dgColumnsView.OptionsView.RowAutoHeight = true;
			this.dgColumnsView.OptionsView.ShowIndicator = false;
			this.dgColumnsView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
			// 
			// DbViewColumnsEditorPage
			// 
			this.Controls.Add(this.dgColumns);
			this.Name = "tpColumns";
			this.Size = new System.Drawing.Size(400, 270);
			((System.ComponentModel.ISupportInitialize)(this.dtColumns)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dgColumns)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion Component Designer generated code

		private void InitializeStrings()
		{
			colComment.ColumnName = ResourceStrings.ViewColumnsCommentColumnName();
            colName.ColumnName = ResourceStrings.ViewColumnsNameColumnName();
            colAlias.ColumnName = ResourceStrings.ViewColumnsAliasColumnName();
		}

		#region Event handlers	

		/// <summary>
		/// Writes an alias edit to the DbColumn name and any other edit to its comment before the
		/// row accepts the value.
		/// </summary>
		private void OnColumnChanging(object sender, System.Data.DataColumnChangeEventArgs e)
		{
			if (!loading && notifying == 0)
			{
				if (e.Column == colAlias)
					((DbColumn)e.Row[colDbColumn]).Name = (string)e.ProposedValue;
				else
					((DbColumn)e.Row[colDbColumn]).Comment = (string)e.ProposedValue;
				OnDbObjectChanged();
			}
		}

		/// <summary>
		/// Counts earlier rows with the same query name to form the same (name, occurrence) key as
		/// RefreshColumnsAliasesAndComments, then remembers the new alias and comment.
		/// </summary>
		private void OnColumnChanged(object sender, System.Data.DataColumnChangeEventArgs e)
		{
			if (!loading && notifying == 0)
			{
				int count = 0;
				foreach (DataRow target in dtColumns.Rows)
				{
					if (target == e.Row)
						break;
					if ((string)target[colName] == (string)e.Row[colName])
						count++;
				}
				DictionaryEntry key = new DictionaryEntry(e.Row[colName], count);
				localizedNames[key] = new DictionaryEntry(e.Row[colAlias], e.Row[colComment]);
			}			
		}

		#endregion Event handlers
	}

	/// <summary>
	/// Column metadata read from the query schema; RefreshColumns also sets Comment on alias
	/// entries from the view's columns.
	/// </summary>
	public class ColumnInfo
	{
		public string Name;
		public string TypeName;
		public string TypeSchemaName;
		public int Size;
		public int Precision;
		public int Scale;
		public bool AutoIncrement;
		public bool IsKey;
		public bool IsUnique;
		public bool Nullable;	
		public int ProviderType;	
		public string Comment;

		public ColumnInfo Clone()
		{
			ColumnInfo result = new ColumnInfo();
			result.Name = Name;
			result.TypeName = TypeName;
			result.TypeSchemaName = TypeSchemaName;
			result.Size = Size;
			result.Precision = Precision;
			result.Scale = Scale;
			result.AutoIncrement = AutoIncrement;
			result.IsKey = IsKey;
			result.IsUnique = IsUnique;
			result.Nullable = Nullable;
			result.ProviderType = ProviderType;
			result.Comment = Comment;
			return result;
		}

		/// <summary>
		/// GetViewColumns compares columns by this value and the grid shows it as the query column
		/// name.
		/// </summary>
		public override string ToString()
		{
			return Name;
		}
	}
}
