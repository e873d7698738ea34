/*
 * Hosts six query-part editors (selection, joins, where, group by, having, order by) on tab pages
 * and passes one shared SelectStatement to all of them, and the SqlGenerator to the two criteria
 * editors only. Each editor's SelectStatementChanged goes to EditorContentChanged. That handler
 * re-raises ContentChanged for the host and refreshes the editors whose display depends on the one
 * that changed. SynchronizeContent lets a caller refresh all six from the statement at once. F1
 * help is mapped to whichever tab is selected.
 */
namespace JallaRel.DbTools.QueryBuilder
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using JallaRel.DbTools.Utils;

    /// <summary>
    /// Container that hosts the query part editors in tab pages.
    /// </summary>
    internal class TabbedQueryEditor : 
        System.Windows.Forms.UserControl
    {
        #region WinFormsDesignerSupport
        private System.ComponentModel.IContainer components = null;
        private Crownwood.DotNetMagic.Controls.TabControl tabControl;
        private Crownwood.DotNetMagic.Controls.TabPage tpSelection;
        private SelectionEditor selectionEditor;
        private Crownwood.DotNetMagic.Controls.TabPage tpJoins;
        private JallaRel.DbTools.QueryBuilder.JoinEditor joinEditor;
        private Crownwood.DotNetMagic.Controls.TabPage tpWhere;
		private Crownwood.DotNetMagic.Controls.TabPage tpGroupBy;
		private Crownwood.DotNetMagic.Controls.TabPage tpHaving;
		private Crownwood.DotNetMagic.Controls.TabPage tpOrderBy;
        private GroupEditor groupByEditor;
		private GroupEditor orderByEditor;
		private CriteriaEditor whereEditor;
		private CriteriaEditor havingEditor;
		#endregion

		/// <summary>
		/// The statement being edited; the setter hands the same value to each of the six editors
		/// so they all work on one statement.
		/// </summary>
		private SelectStatement selectStatement;
		private SqlGenerator sqlGenerator;
        /// <summary>
        /// Backing delegate for the explicit ContentChanged accessors; it stays null until a
        /// handler subscribes, which is why OnContentChanged checks it.
        /// </summary>
        private EventHandler m_contentChanged;


        /// <summary>
        /// C'tor.
        /// </summary>
        public TabbedQueryEditor()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Sets the Title of tab pages that InitializeComponent creates, so it must run after
			// that call.
			applyResourceStrings();
			
            this.Font=WinUtils.FontTahoma;

			//applying styles
            tabControl.Style = (Crownwood.DotNetMagic.Common.VisualStyle)WinUtils.GetDotNetMagicStyle(ServiceManager.Windows.Style);

			//event handling
			selectionEditor.SelectStatementChanged += new EventHandler(EditorContentChanged);
			// All six editors share one handler; the sender argument tells EditorContentChanged
			// which editor changed.
			joinEditor.SelectStatementChanged += new EventHandler(EditorContentChanged);
			groupByEditor.SelectStatementChanged += new EventHandler(EditorContentChanged);
			orderByEditor.SelectStatementChanged += new EventHandler(EditorContentChanged);
			whereEditor.SelectStatementChanged += new EventHandler(EditorContentChanged);
			havingEditor.SelectStatementChanged += new EventHandler(EditorContentChanged);
		}

		
		/// <summary>
		/// Clean up any resources being used.
		/// From WinForms designer support code.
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

		/// <summary>
		/// Gets/sets the select statement to build in this editor.
		/// </summary>
		[Browsable(false)]
		public SelectStatement SelectStatement
		{
			set
			{
				selectStatement = value;
				// Every editor receives the value as given, null included; the designer code
				// starts each editor with null.
				selectionEditor.SelectStatement=value;
				joinEditor.SelectStatement=value;
				groupByEditor.SelectStatement=value;
				orderByEditor.SelectStatement=value;
				whereEditor.SelectStatement=value;
				havingEditor.SelectStatement=value;
			}

			get
			{
				return this.selectStatement;
			}
		}
	

		/// <summary>
		/// Gets/Sets the SqlGenerator that can produce Sql from the selectStatement
		/// in this editor.
		/// </summary>
		[Browsable(false)]
		public SqlGenerator SqlGenerator
		{
			set
			{
				sqlGenerator=value;
				// Only the where and having editors take a generator; the other four editors are
				// not given one here.
				whereEditor.SqlGenerator=value;
				havingEditor.SqlGenerator=value;
			}
			get
			{
				return sqlGenerator;
			}
		}

		/// <summary>
		/// Used for syncing contents between different editors
		/// </summary>
        public void SynchronizeContent()
        {
            // Refreshes every editor, unlike EditorContentChanged, which refreshes only the
            // editors that depend on the sender.
            selectionEditor.SynchronizeWithControls();
            joinEditor.SynchronizeWithControls();
            groupByEditor.SynchronizeWithControls();
            orderByEditor.SynchronizeWithControls();
            whereEditor.SynchronizeWithControls();
            havingEditor.SynchronizeWithControls();
		}


		#region events
		/// <summary>
		/// Event that indicates the contents of the editor have changed.
		/// </summary>
		public event EventHandler ContentChanged
		{
			add
			{
				m_contentChanged += value;
			}
			remove
			{
				m_contentChanged -= value;
			}		
		}

		/// <summary>
		/// Raises the content changed event.
		/// </summary>
		/// <param name="e">EventArgs</param>
		protected void OnContentChanged(EventArgs e)
		{
			// With no subscribers the delegate is null, so raising without this check would throw.
			if (m_contentChanged!=null) m_contentChanged(this,e);
		}
		#endregion		


		/// <summary>
		/// handles content changed events of the editors
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void EditorContentChanged(object sender, EventArgs e)
		{
			//raiase content changed
			OnContentChanged(EventArgs.Empty);

			//does the order/grouping changed?
			if (sender==selectionEditor)
			{
				// A change in the selection editor may alter sort or grouping flags, so the
				// order-by and group-by editors reload; joins, where and having are left as they
				// are.
				orderByEditor.SynchronizeWithControls();
				groupByEditor.SynchronizeWithControls();
			}
			else if (sender==orderByEditor)
			{
				// Order-by changes flow back into the selection editor's display; it does not
				// trigger a group-by refresh.
				selectionEditor.SynchronizeWithControls();
			}
			else if (sender==groupByEditor)
			{
				selectionEditor.SynchronizeWithControls();
			}
		}	


		/// <summary>
		/// redirecting f1 to the active pane's help keyword
		/// </summary>
		/// <param name="e"></param>
		protected override void OnHelpRequested(HelpEventArgs e)
		{
			// Stays empty if no page matches, for example when SelectedTab is null, and the empty
			// keyword is still passed to the help service.
			String keyword = "";
			//see what tab page is active and open the corresponding help keyword
			if (tabControl.SelectedTab==tpSelection)
			{
				keyword = CommonHelpKeywords.QueryEditorSelectionTab;
			}
			else if (tabControl.SelectedTab==tpJoins)
			{
				keyword = CommonHelpKeywords.QueryEditorJoinsTab;
			}
			else if (tabControl.SelectedTab==tpWhere)
			{
				keyword = CommonHelpKeywords.QueryEditorWhereTab;
			}
			else if (tabControl.SelectedTab==tpGroupBy)
			{
				keyword = CommonHelpKeywords.QueryEditorGroupByTab;
			}
			else if (tabControl.SelectedTab==tpHaving)
			{
				keyword = CommonHelpKeywords.QueryEditorHavingTab;
			}
			else if (tabControl.SelectedTab==tpOrderBy)
			{
				keyword = CommonHelpKeywords.QueryEditorOrderByTab;
			}

			ServiceManager.Help.ShowHelpFromF1Keyword(keyword);
			// Set before the base call, so HelpRequested subscribers reached through the base
			// method see the request already handled.
			e.Handled=true;

			base.OnHelpRequested(e);
		}

        /// <summary>
        /// The two GroupEditor instances differ only by orderByEditor's Style of OrderBy, and the
        /// two CriteriaEditor instances by CriteriaType Where or Having. Tab order follows the
        /// AddRange array, not the pages' TabIndex values.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabControl = new Crownwood.DotNetMagic.Controls.TabControl();
            this.tpSelection = new Crownwood.DotNetMagic.Controls.TabPage();
            this.selectionEditor = new JallaRel.DbTools.QueryBuilder.SelectionEditor();
            this.tpJoins = new Crownwood.DotNetMagic.Controls.TabPage();
            this.joinEditor = new JallaRel.DbTools.QueryBuilder.JoinEditor();
            this.tpWhere = new Crownwood.DotNetMagic.Controls.TabPage();
            this.whereEditor = new JallaRel.DbTools.QueryBuilder.CriteriaEditor();
            this.tpGroupBy = new Crownwood.DotNetMagic.Controls.TabPage();

            this.groupByEditor = new JallaRel.DbTools.QueryBuilder.GroupEditor();
            this.tpHaving = new Crownwood.DotNetMagic.Controls.TabPage();
            this.havingEditor = new JallaRel.DbTools.QueryBuilder.CriteriaEditor();
            this.tpOrderBy = new Crownwood.DotNetMagic.Controls.TabPage();


            this.orderByEditor = new JallaRel.DbTools.QueryBuilder.GroupEditor();
            this.tabControl.BeginInit();
            this.tpSelection.SuspendLayout();
            this.tpJoins.SuspendLayout();
            this.tpWhere.SuspendLayout();
            this.tpGroupBy.SuspendLayout();
            this.tpHaving.SuspendLayout();
            this.tpOrderBy.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.AllowDrop = false;
            this.tabControl.Appearance = Crownwood.DotNetMagic.Controls.VisualAppearance.MultiDocument;
            this.tabControl.BoldSelectedPage = false;
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Name = "tabControl";
            this.tabControl.OfficeDockSides = false;
            this.tabControl.SelectedIndex = 0;
            this.tabControl.ShowClose = false;
            this.tabControl.Size = new System.Drawing.Size(456, 185);
            this.tabControl.Style = Crownwood.DotNetMagic.Common.VisualStyle.Office2003;
            this.tabControl.TabIndex = 2;
            this.tabControl.TabPages.AddRange(new Crownwood.DotNetMagic.Controls.TabPage[] {
                                                                                                this.tpSelection,
                                                                                                this.tpJoins,
                                                                                                this.tpWhere,
                                                                                                this.tpGroupBy,
                                                                                                this.tpHaving,
                                                                                                this.tpOrderBy});
            this.tabControl.TextTips = true;
            // 
            // tpSelection
            // 
			this.tpSelection.Controls.AddRange(new Control[] {
															selectionEditor});
            this.tpSelection.InactiveBackColor = Color.Empty;
			this.tpSelection.InactiveTextBackColor = Color.Empty;
			this.tpSelection.InactiveTextColor = Color.Empty;
            this.tpSelection.Location = new System.Drawing.Point(0, 25);
            this.tpSelection.Name = "tpSelection";
            this.tpSelection.SelectBackColor = Color.Empty;
			this.tpSelection.SelectTextBackColor = Color.Empty;
			this.tpSelection.SelectTextColor = Color.Empty;
			this.tpSelection.Size = new System.Drawing.Size(456, 160);
            this.tpSelection.TabIndex = 0;
            // 
            // selectionEditor
            // 
            this.selectionEditor.SelectStatement = null;
            this.selectionEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.selectionEditor.Name = "selectionEditor";
            this.selectionEditor.TabIndex = 0;
            this.selectionEditor.Size = new System.Drawing.Size(456, 160);
            // 
            // tpJoins
            // 
            this.tpJoins.Selected = false;
			this.tpJoins.Controls.AddRange(new Control[] {
															 joinEditor});
            this.tpJoins.InactiveBackColor = Color.Empty;
			this.tpJoins.InactiveTextBackColor = Color.Empty;
			this.tpJoins.InactiveTextColor = Color.Empty;
            this.tpJoins.Location = new System.Drawing.Point(0, 25);
            this.tpJoins.Name = "tpJoins";
            this.tpJoins.SelectBackColor = Color.Empty;
			this.tpJoins.SelectTextBackColor = Color.Empty;
			this.tpJoins.SelectTextColor = Color.Empty;
			this.tpJoins.Size = new System.Drawing.Size(456, 160);
            this.tpJoins.TabIndex = 2;
            // 
            // joinEditor
            // 
            this.joinEditor.SelectStatement = null;
            this.joinEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.joinEditor.Name = "joinEditor";
            this.joinEditor.TabIndex = 0;
            this.joinEditor.Size = new System.Drawing.Size(456, 160);
            // 
            // tpWhere
            // 
            this.tpWhere.Selected = false;
            this.tpWhere.Controls.AddRange(new Control[] {
															 whereEditor});
            this.tpWhere.InactiveBackColor = Color.Empty;
			this.tpWhere.InactiveTextBackColor = Color.Empty;
			this.tpWhere.InactiveTextColor = Color.Empty;
            this.tpWhere.Location = new System.Drawing.Point(0, 25);
            this.tpWhere.Name = "tpWhere";
            this.tpWhere.SelectBackColor = Color.Empty;
			this.tpWhere.SelectTextBackColor = Color.Empty;
			this.tpWhere.SelectTextColor = Color.Empty;
			this.tpWhere.Size = new System.Drawing.Size(456, 160);
            this.tpWhere.TabIndex = 1;
            // 
            // whereEditor
            // 
            this.whereEditor.CriteriaType=CriteriaType.Where;
            this.whereEditor.SelectStatement = null;
            this.whereEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.whereEditor.Name = "whereEditor";
            this.whereEditor.SqlGenerator = null;
            this.whereEditor.TabIndex = 0;
            this.whereEditor.Size = new System.Drawing.Size(456, 160);
            // 
            // tpGroupBy
            // 
            this.tpGroupBy.Selected = false;
			this.tpGroupBy.Controls.AddRange(new Control[] {
															   groupByEditor});
            this.tpGroupBy.InactiveBackColor = Color.Empty;
			this.tpGroupBy.InactiveTextBackColor = Color.Empty;
			this.tpGroupBy.InactiveTextColor = Color.Empty;
            this.tpGroupBy.Location = new System.Drawing.Point(0, 25);
            this.tpGroupBy.Name = "tpGroupBy";
            this.tpGroupBy.SelectBackColor = Color.Empty;
			this.tpGroupBy.SelectTextBackColor = Color.Empty;
			this.tpGroupBy.SelectTextColor = Color.Empty;
			this.tpGroupBy.Size = new System.Drawing.Size(456, 160);
            this.tpGroupBy.TabIndex = 3;
			// 
			// groupByEditor
			// 
            this.groupByEditor.SelectStatement = null;
			this.groupByEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupByEditor.Name = "groupByEditor";
            this.groupByEditor.AutoScrollMinSize = new Size(200, 50);
            this.groupByEditor.TabIndex = 0;
            this.groupByEditor.Size = new System.Drawing.Size(456, 160);
	        // 
	        // tpHaving
	        // 
	        this.tpHaving.Selected = false;
			this.tpHaving.Controls.AddRange(new Control[] {
															  havingEditor});
	        this.tpHaving.InactiveBackColor = Color.Empty;
			this.tpHaving.InactiveTextBackColor = Color.Empty;
			this.tpHaving.InactiveTextColor = Color.Empty;
	        this.tpHaving.Location = new System.Drawing.Point(0, 25);
	        this.tpHaving.Name = "tpHaving";
	        this.tpHaving.SelectBackColor = Color.Empty;
			this.tpHaving.SelectTextBackColor = Color.Empty;
			this.tpHaving.SelectTextColor = Color.Empty;
			this.tpHaving.Size = new System.Drawing.Size(456, 160);
	        this.tpHaving.TabIndex = 4;
	        // 
	        // havingEditor
	        // 
	        this.havingEditor.CriteriaType=CriteriaType.Having;
	        this.havingEditor.SelectStatement = null;
	        this.havingEditor.Dock = System.Windows.Forms.DockStyle.Fill;
	        this.havingEditor.Name = "havingEditor";
	        this.havingEditor.SqlGenerator = null;
	        this.havingEditor.TabIndex = 0;
			this.havingEditor.Size = new System.Drawing.Size(456, 160);
	        // 
	        // tpOrderBy
	        // 
	        this.tpOrderBy.Selected = false;
            this.tpOrderBy.Controls.AddRange(new Control[] {
															   orderByEditor});
	        this.tpOrderBy.InactiveBackColor = Color.Empty;
			this.tpOrderBy.InactiveTextBackColor = Color.Empty;
			this.tpOrderBy.InactiveTextColor = Color.Empty;
	        this.tpOrderBy.Location = new System.Drawing.Point(0, 25);
	        this.tpOrderBy.Name = "tpOrderBy";
	        this.tpOrderBy.SelectBackColor = Color.Empty;
			this.tpOrderBy.SelectTextBackColor = Color.Empty;
			this.tpOrderBy.SelectTextColor = Color.Empty;
			this.tpOrderBy.Size = new System.Drawing.Size(456, 160);
	        this.tpOrderBy.TabIndex = 5;
	        // 
	        // orderByEditor
	        // 
	        this.orderByEditor.SelectStatement = null;
			this.orderByEditor.Style=GroupEditorStyle.OrderBy;
	        this.orderByEditor.Dock = System.Windows.Forms.DockStyle.Fill;
	        this.orderByEditor.Name = "orderByEditor";
	        this.orderByEditor.AutoScrollMinSize = new Size(200, 50);
	        this.orderByEditor.TabIndex = 0;
			this.orderByEditor.Size = new System.Drawing.Size(456, 160);
			// 
            // TabbedQueryEditor
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.tabControl});
            this.Name = "TabbedQueryEditor";
            this.Size = new System.Drawing.Size(456, 185);
            this.tabControl.EndInit();
            this.tpSelection.ResumeLayout(false);
            this.tpJoins.ResumeLayout(false);
            this.tpWhere.ResumeLayout(false);
            this.tpGroupBy.ResumeLayout(false);
            this.tpHaving.ResumeLayout(false);
            this.tpOrderBy.ResumeLayout(false);
            this.ResumeLayout(false);

        }


		/// <summary>
		/// Applies the localized tab page titles.
		/// </summary>
		private void applyResourceStrings()
		{
			// Titles come from the QueryBuilderRes resources rather than being set in
			// InitializeComponent.
			tpSelection.Title		= QueryBuilderRes.TabbedQueryEditor_tpSelectionTitle;
			tpJoins.Title			= QueryBuilderRes.TabbedQueryEditor_tpJoinsTitle;
			tpWhere.Title			= QueryBuilderRes.TabbedQueryEditor_tpWhereTitle;
			tpGroupBy.Title			= QueryBuilderRes.TabbedQueryEditor_tpGroupByTitle;
			tpHaving.Title			= QueryBuilderRes.TabbedQueryEditor_tpHavingTitle;
			tpOrderBy.Title			= QueryBuilderRes.TabbedQueryEditor_tpOrderByTitle;
		}
    }
}
