/*
 * Hosts a tool window that shows the current project's view hierarchy in a tree, with a toolbar
 * for back and forward navigation and a search box. The constructor subscribes to project-service
 * events. HandleNewProject attaches to the chosen project's node and repository events and creates
 * its view hierarchy, and HandleProjectClosing detaches those handlers again. Repository updates,
 * node deletions and root-node changes all go through TryInvalidate. TryInvalidate refreshes the
 * tree at once when the control can show it, or sets _searchMode so that OnVisibleChanged or
 * ExitSearch refreshes it later. A search swaps the project hierarchy out of the tree for a result
 * hierarchy until ExitSearch puts it back, and recent search strings are kept in the combo box and
 * persisted to the registry.
 */
using System;
using System.Collections;
using System.ComponentModel;
#region DevEx Usings
using DevExpress.LookAndFeel;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Controls;
#endregion DevEx Usings
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using Microsoft.Win32;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using Crownwood.DotNetMagic.Controls;

namespace Devart.SytaTor
{
	public class ObjectViewControl : ToolWindowControl
	{
        /// <summary>
        /// Upper bound on search combo entries, used both by AddInSearchMru's trimming and as the
        /// MRU list's MaxCount.
        /// </summary>
        private const int cDropDownRows = 20;

        private System.ComponentModel.IContainer components;

		private DevExpress.XtraBars.BarManager barManager;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
        private BarEditItem cbSearch;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox riSearch;
        private DevExpress.XtraBars.BarButtonItem btStartSearch;
        private DevExpress.XtraBars.BarButtonItem btClearSearch;
        private DevExpress.XtraBars.BarButtonItem btNavigateBackward;
        private DevExpress.XtraBars.BarButtonItem btNavigateForward;
        private DevExpress.XtraBars.Bar bar1;

        private JallaRel.DbTools.Controls.HierarchyControl tvMainView;
        private BarAndDockingController barController;

		/// <summary>
		/// Hierarchy of the project currently shown, and the source of the project whose events are
		/// subscribed; null until a project is handled and again after it is removed.
		/// </summary>
		private IProjectView _objView = null;
        /// <summary>
        /// Set when a refresh of the project view had to be skipped because search results were
        /// showing or the control was hidden or unfocusable; OnVisibleChanged and ExitSearch
        /// consume it by running the deferred RefreshHierarchy.
        /// </summary>
        private bool _searchMode;
        /// <summary>
        /// Result hierarchy of the last search while it occupies the tree in place of _objView;
        /// null whenever the normal view is shown.
        /// </summary>
        private IHierarchy _searchHierarchy;
        /// <summary>
        /// Delegates are stored once so that the same instances added in HandleNewProject can be
        /// removed in HandleProjectClosing.
        /// </summary>
        private NodeEventHandler _deleteEventHandler = null;
        private NodeEventHandler _changeEventHandler = null;
        private EventHandler _repModifiedEventHandler = null;
        /// <summary>
        /// Text shown as the placeholder of the empty search box, and also the fixed first combo
        /// item that exits search when chosen.
        /// </summary>
        private readonly string _startSearchText;
        private readonly string _stopSearchText;
        private JallaRel.DbTools.MruList _searchMruList = new JallaRel.DbTools.MruList();

		public static Control ObjectViewControlCreator()
		{
			return new ObjectViewControl();
		}

        public ObjectViewControl()
        {
            int tid = JallaRel.DbTools.Utils.Tracer.Enter("ObjectViewControl");

            _startSearchText = ProjectsSR.ObjectView_StartSearchItemText;
            _stopSearchText = ProjectsSR.ObjectView_ClearSearchItemText;
            
            // Designer setup must run first, because it creates every control that the following
            // lines configure.
            InitializeComponent();
            InitializeStrings();

            HelpKeyword = CommonHelpKeywords.ObjectView;

            VisualStyle style = ServiceManager.Windows.Style;
            this.barController.PaintStyleName = 
                ControlsHelper.GetDevExpressStyle(style);
            barController.LookAndFeel.UseDefaultLookAndFeel = false;
            barController.LookAndFeel.Style = LookAndFeelStyle.Style3D;
            MiscUtils.SetToolWindowControlLayout(this, tvMainView);

            barManager.Images = ServiceManager.Images.ImageList;

            this.btClearSearch.ImageIndex = ServiceManager.Images.GetImageIndex(435);
            this.btStartSearch.ImageIndex = ServiceManager.Images.GetImageIndex(1206);
            this.btNavigateBackward.ImageIndex = ServiceManager.Images.GetImageIndex(1200);
            this.btNavigateForward.ImageIndex = ServiceManager.Images.GetImageIndex(1201);

            // The handler delegates must exist before any project is handled below, since
            // HandleNewProject subscribes them.
            _deleteEventHandler = OnNodeDeleted;
            _changeEventHandler = OnNodeChanged;
            _repModifiedEventHandler = OnRepositoryModified;

            ServiceManager.Projects.CurrentProjectChanged += OnCurrentProjectChanged;
            ServiceManager.Projects.ProjectRemoved += OnProjectRemoved;

            // The exit-search entry is added before the loaded history so it stays at index 0;
            // AddInSearchMru inserts at 1 and SaveSearchList stops before index 0 because of this.
            riSearch.Items.Add(_stopSearchText);
            LoadSearchList();

            // A project may already be open when the window is created, and the
            // CurrentProjectChanged subscription only sees later changes.
            if (ServiceManager.Projects.CurrentProject != null)
            {
                HandleCurrentProjectChanged(ServiceManager.Projects.CurrentProject);
                TryInvalidate();
            }

            _searchMruList.ItemName = "Search";
            _searchMruList.MaxCount = cDropDownRows;

            if ((ServiceManager.Shell.IdeType != "BDS") || (ServiceManager.Shell.IdeType != "VS"))
                cbSearch.Edit.KeyUp += new KeyEventHandler(OnCBSearchKeyUp);
            JallaRel.DbTools.Utils.Tracer.Leave(tid);
        }

        /// <summary>
        /// Unsubscribes from the project service and from the current project's events, so neither
        /// keeps calling into the disposed control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if(this.barManager != null)
                {
                    barManager.Dispose();
                    barManager = null;
                }
                if (components != null)
                    components.Dispose();
                ServiceManager.Projects.CurrentProjectChanged -= OnCurrentProjectChanged;
                ServiceManager.Projects.ProjectRemoved -= OnProjectRemoved;
                if (_objView != null)
                    HandleProjectClosing(_objView.Project);
            }
            base.Dispose(disposing);
        }

        public override string ShortcutContext
        {
            get { return "ProjectManager"; }
        }

        /// <summary>
        /// First selected tree node, or null when nothing is selected; the tree is set to single
        /// selection.
        /// </summary>
        private INode SelectedNode
        {
            get 
            {
                INode curNode = null;
                if (tvMainView.SelectedNodes.Count > 0)
                    curNode = tvMainView.SelectedNodes[0];
                return curNode;
            }
        }

        /// <summary>
        /// When the window becomes usable with a project open, this either builds the view for the
        /// first time or runs the refresh deferred by TryInvalidate; _searchMode is cleared in both
        /// cases.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible && CanFocus && ServiceManager.Projects.CurrentProject != null)
            {
                if (_objView == null)
                    HandleNewProject(ServiceManager.Projects.CurrentProject);
                else if (_searchMode)
                    RefreshHierarchy(_objView);
                _searchMode = false;
            }
        }

        /// <summary>
        /// Rebuilds a hierarchy while keeping the user's place. It records the paths of expanded
        /// nodes and of the selected node, refreshes from the roots, re-expands the recorded paths
        /// and reselects the node. BeginUpdate and EndUpdate bracket the whole rebuild.
        /// </summary>
        private void RefreshHierarchy(IHierarchy hierarchy)
        {
            tvMainView.BeginUpdate();

            List<string> nodeToCollapseList = new List<string>();

            INode currentNode = SelectedNode;
            string selNodePath = null;
            if (currentNode != null)
                selNodePath = tvMainView.GetNodePath(currentNode);

            // Root nodes come from the hierarchy passed in, but CheckAndCollapseExpandedNodes
            // fetches their children through _objView.
            IList rootNodes = hierarchy.GetChildren(null);

            foreach (INode rootNode in rootNodes)
                CheckAndCollapseExpandedNodes(rootNode, nodeToCollapseList);

            hierarchy.StartRefresh(null);

            //expand previously expanded nodes
            foreach (string nodePath in nodeToCollapseList)
                hierarchy.ExpandPath(nodePath, true, false);

            // If ExpandPath returns null for the saved selection path, no node is reselected.
            currentNode = hierarchy.ExpandPath(selNodePath, false, false);
            if (currentNode != null)
                tvMainView.SelectNode(currentNode, true);

            tvMainView.EndUpdate();
        }

        /// <summary>
        /// Returns whether node is expanded, and records its path only when it is expanded and none
        /// of its children is. Example: A is expanded and has an expanded child B whose children
        /// are all collapsed; only B's path is recorded, and A is skipped because B returned true.
        /// Children are fetched only for expanded nodes, and a null child list records nothing.
        /// </summary>
        private bool CheckAndCollapseExpandedNodes(INode node, List<string> nodeCollapseList)
        {
            if (node.IsExpanded)
            {
                IList subChildren = _objView.GetChildren(node);
                if (subChildren != null)
                {
                    bool allSubNodesCollapsed = true;
                    foreach (INode subNode in subChildren)
                        allSubNodesCollapsed &= (!CheckAndCollapseExpandedNodes(subNode, nodeCollapseList));
                    if (allSubNodesCollapsed)
                        nodeCollapseList.Add(tvMainView.GetNodePath(node));
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Refills the combo from the registry MRU list after the exit-search entry at index 0; if
        /// the key is missing, only that entry remains.
        /// </summary>
        private void LoadSearchList()
        {
            RegistryKey key = Registry.CurrentUser.OpenSubKey(
                ServiceManager.Shell.RegistryRoot + @"MRU Lists\");

            _searchMruList.ItemList.Clear();

            if (key != null)
            {
                _searchMruList.LoadFromRegistry(key, "Object View Search");
                foreach (string itemStr in _searchMruList.ItemList)
                    riSearch.Items.Add(itemStr);
            }
        }

        /// <summary>
        /// Walks the combo from its last item down to index 1, skipping the exit-search entry, so
        /// the newest string at index 1 is added to the MRU list last. Nothing is written if the
        /// key cannot be opened for writing.
        /// </summary>
        private void SaveSearchList()
        {
            RegistryKey key = Registry.CurrentUser.OpenSubKey(
                ServiceManager.Shell.RegistryRoot + @"MRU Lists\", true);

            _searchMruList.ItemList.Clear();

            if (key != null)
            {
                for (int i = riSearch.Items.Count - 1; i >= 1; i--)
                    _searchMruList.AddItem((string)riSearch.Items[i]);
                _searchMruList.SaveToRegistry(key, "Object View Search");
            }
        }

        /// <summary>
        /// Moves the current search text to index 1, right after the exit-search entry. An equal
        /// existing entry is removed first, so no duplicate remains. If the list is still full, the
        /// item at index 19 is dropped. Example: with 20 items and a new string, index 19 is
        /// removed and the new string enters at 1, keeping the count at 20.
        /// </summary>
        private void AddInSearchMru()
        {
            for (int i = 0; i < riSearch.Items.Count; i++)
            {
                if (riSearch.Items[i].Equals(cbSearch.EditValue))
                {
                    riSearch.Items.RemoveAt(i);
                    break;
                }
            }

            if (riSearch.Items.Count == cDropDownRows)
                riSearch.Items.RemoveAt(cDropDownRows - 1);

            riSearch.Items.Insert(1, cbSearch.EditValue);
        }

		/// <summary>
		/// Runs a search on the current view and replaces the tree contents with its results. A
		/// blank or whitespace-only entry instead shows a warning and returns focus to the search
		/// box.
		/// </summary>
		private void DoSearchNodes()
		{
            if (_objView == null)
                return;

            string searchValue = 
                (cbSearch.EditValue != null) 
                ? cbSearch.EditValue.ToString().Trim()
                : null;

			if (string.IsNullOrEmpty(searchValue))
			{
                ServiceManager.Messages.ShowWarning(
                    ServiceManager.MainWindow, 
                    ProjectsSR.EnterSearchString);

                cbSearch.Links[0].Focus();
				
                return;
			}

            // The string is recorded in the history and saved before the search runs.
            AddInSearchMru();
			SaveSearchList();

			// remove the previous search hierarchy, if it exists
			if (_searchHierarchy != null)
				tvMainView.RemoveHierarchy(_searchHierarchy);

			// remove the main view hierarchy
			if (_objView != null)
                tvMainView.RemoveHierarchy(_objView);

            // The hierarchy returned by Search becomes the tree's only hierarchy until ExitSearch
            // or a project change removes it.
            _searchHierarchy = _objView.Search(cbSearch.EditValue.ToString());

			tvMainView.AddHierarchy(_searchHierarchy);

			// hide lines, boxes and set indents
            tvMainView.LineVisibility = LineBoxVisibility.Hidden;
            tvMainView.BoxVisibility = LineBoxVisibility.Hidden;
			tvMainView.BorderIndent.Left = 5;
			tvMainView.BorderIndent.Top = 3;
            
            // The clear button stays enabled while results are shown; ExitSearch disables it
            // again.
            btClearSearch.Enabled = true;
	    }

		/// <summary>
		/// Resets the search box. If results are shown, it puts _objView back with the normal tree
		/// styling and runs any refresh deferred while searching. Setting EditValue to null here
		/// does not start another search, because OnCBSearchEditValueChanged ignores null.
		/// </summary>
		private void ExitSearch()
		{
            riSearch.NullText = _startSearchText;
            cbSearch.EditValue = null;

            if (_searchHierarchy != null)
            {
                tvMainView.RemoveHierarchy(_searchHierarchy);
                tvMainView.AddHierarchy(_objView);
                
                // restore lines, boxes and indents
                tvMainView.LineVisibility = LineBoxVisibility.HasChildrenMinusExpanded;
                tvMainView.BoxVisibility = LineBoxVisibility.HasChildrenMinusExpanded;
                tvMainView.BorderIndent.ResetLeft();
                tvMainView.BorderIndent.ResetTop();

                _searchHierarchy = null;

                if (_searchMode)
                {
                    RefreshHierarchy(_objView);
                    _searchMode = false;
                }

                btClearSearch.Enabled = false;
            }
		}

        /// <summary>
        /// Switches the tree to the given project unless that project's view is already shown. It
        /// detaches from the old project, drops any search results, subscribes to the new project's
        /// node and repository events, then creates and shows its view hierarchy.
        /// </summary>
        private void HandleNewProject(IProject project)
        {
            // check for recreate
			if (_objView == null || _objView.Project != project)
			{
				if (_objView != null)
				{
                    HandleProjectClosing(_objView.Project);
					tvMainView.RemoveHierarchy(_objView);
                }

                if (_searchHierarchy != null)
                {
                    tvMainView.RemoveHierarchy(_searchHierarchy);
                    _searchHierarchy = null;
                }

				// attach to project repository events
				project.NodeDeleted += _deleteEventHandler;
				project.NodeChanged += _changeEventHandler;
                project.Repository.RepositoryUpdated += _repModifiedEventHandler;

                _objView = project.CreateViewHierarchy();
				tvMainView.AddHierarchy(_objView);

                // update status
                _searchMode = false;
			}
        }

        /// <summary>
        /// Removes the handlers that HandleNewProject added; a null project is ignored.
        /// </summary>
        private void HandleProjectClosing(IProject project)
        {
            if (project != null)
            {
                // detach from project repository events
                project.NodeDeleted -= _deleteEventHandler;
                project.NodeChanged -= _changeEventHandler;
                project.Repository.RepositoryUpdated -= _repModifiedEventHandler;
            }
        }

        /// <summary>
        /// Refreshes the project view at once, subject to AllowRefresh, when no search is showing
        /// and the control is visible and focusable or the IDE type is BDS. Otherwise it refreshes
        /// the search results if any are shown and sets _searchMode, so the project view is
        /// refreshed later in OnVisibleChanged or ExitSearch.
        /// </summary>
        private void TryInvalidate()
        {
            if (_objView != null && _searchHierarchy == null)
            {
                if ((Visible && CanFocus) || (ServiceManager.Shell.IdeType == "BDS"))
                {
                    if (_objView.AllowRefresh)
                        RefreshHierarchy(_objView);
                    return;
                }
            }
            if (_searchHierarchy != null || !Visible || !CanFocus)
            {
                if (_searchHierarchy != null) 
                    RefreshHierarchy(_searchHierarchy);
                _searchMode = true;
            }
        }

        /// <summary>
        /// Sets the full caption to the tool window's caption plus " - " and the current project
        /// name, or to the caption alone when no project is current.
        /// </summary>
        private void UpdateToolWindow()
        {
            IProjectService srv = ServiceManager.Projects;
            IToolWindow toolWindow = ServiceManager.Windows.FindToolWindow(
                ConfigRes.ObjectViewWindowId);

            if (srv.CurrentProject != null)
                toolWindow.FullCaption = toolWindow.Caption + " - " + srv.CurrentProject.Name;
            else
                toolWindow.FullCaption = toolWindow.Caption;
        }

		/// <summary>
		/// The search controls start disabled in the designer and are enabled once a project is
		/// current; OnProjectRemoved disables them again.
		/// </summary>
		private void HandleCurrentProjectChanged(IProject project)
		{
            btStartSearch.Enabled = true;
            cbSearch.Enabled = true;

            HandleNewProject(project);
            UpdateToolWindow();
		}

		/// <summary>
		/// Passes the selected node's browse object to the tool window as its selected object, or
		/// null when nothing is selected.
		/// </summary>
		private void OnActiveNodeChanged()
		{
            IWindow toolWindow = ServiceManager.Windows.FindToolWindow(
                ConfigRes.ObjectViewWindowId);

            if (toolWindow == null)
                return;

            INode curNode = SelectedNode;
            toolWindow.SelectedObject =
                (curNode == null) ? null : curNode.GetBrowseObject();
		}

        /// <summary>
        /// Designer layout. The search and navigation items start disabled until a current project
        /// or the tree's navigation history enables them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.barManager = new DevExpress.XtraBars.BarManager();
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.btNavigateBackward = new DevExpress.XtraBars.BarButtonItem();
            this.btNavigateForward = new DevExpress.XtraBars.BarButtonItem();
            this.cbSearch = new DevExpress.XtraBars.BarEditItem();
            this.riSearch = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.btStartSearch = new DevExpress.XtraBars.BarButtonItem();
            this.btClearSearch = new DevExpress.XtraBars.BarButtonItem();
            this.barController = new DevExpress.XtraBars.BarAndDockingController(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.tvMainView = new JallaRel.DbTools.Controls.HierarchyControl();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.riSearch)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barController)).BeginInit();
            this.SuspendLayout();
            // 
            // barManager
            // 
            this.barManager.AllowQuickCustomization = false;
            this.barManager.AllowCustomization = false;
            this.barManager.AllowShowToolbarsPopup = false;
            this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1});
            this.barManager.Controller = this.barController;
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this;
            this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.cbSearch,
            this.btStartSearch,
            this.btClearSearch,
            this.btNavigateBackward,
            this.btNavigateForward});
            this.barManager.MaxItemId = 15;
            this.barManager.MenuAnimationType = DevExpress.XtraBars.AnimationType.Random;
            this.barManager.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.riSearch});
            // 
            // bar1
            // 
            this.bar1.BarName = "codeExplorerToolBar";
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btNavigateBackward, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btNavigateForward),
            new DevExpress.XtraBars.LinkPersistInfo(this.cbSearch),
            new DevExpress.XtraBars.LinkPersistInfo(this.btStartSearch),
            new DevExpress.XtraBars.LinkPersistInfo(this.btClearSearch)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.OptionsBar.DisableClose = true;
            this.bar1.OptionsBar.DisableCustomization = true;
            this.bar1.OptionsBar.UseWholeRow = true;
            // 
            // btNavigateBackward
            // 
            this.btNavigateBackward.Enabled = false;
            this.btNavigateBackward.Id = 9;
            this.btNavigateBackward.Name = "btNavigateBackward";
            this.btNavigateBackward.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
            this.btNavigateBackward.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(btNavigateBackward_Click);
            // 
            // btNavigateForward
            // 
            this.btNavigateForward.Enabled = false;
            this.btNavigateForward.Id = 10;
            this.btNavigateForward.Name = "btNavigateForward";
            this.btNavigateForward.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
            this.btNavigateForward.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(btNavigateForward_Click);
            // 
            // cbSearch
            // 
            this.cbSearch.AutoFillWidth = true;
            this.cbSearch.Edit = this.riSearch;
            this.cbSearch.Enabled = false;
            this.cbSearch.Id = 6;
            this.cbSearch.Name = "cbSearch";
            this.cbSearch.EditValueChanged += new EventHandler(OnCBSearchEditValueChanged);
            // 
            // riSearch
            // 
            this.riSearch.AutoComplete = false;
            this.riSearch.AutoHeight = false;
            this.riSearch.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
            this.riSearch.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.riSearch.NullText = _startSearchText;
            this.riSearch.Name = "riSearch";
            this.riSearch.UseCtrlScroll = true;
            // 
            // btStartSearch
            // 
            this.btStartSearch.Enabled = false;
            this.btStartSearch.Id = 7;
            this.btStartSearch.Name = "btStartSearch";
            this.btStartSearch.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(btStartSearch_Click);
            // 
            // btClearSearch
            // 
            this.btClearSearch.Enabled = false;
            this.btClearSearch.Id = 8;
            this.btClearSearch.Name = "btClearSearch";
            this.btClearSearch.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(btClearSearch_Click);
            // 
            // tvMainView
            // 
            this.tvMainView.AllowDefaultAction = false;
            this.tvMainView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.tvMainView.BorderStyle = Crownwood.DotNetMagic.Controls.TreeBorderStyle.None;
            this.tvMainView.SelectMode = Crownwood.DotNetMagic.Controls.SelectMode.Single;
            this.tvMainView.Name = "tvMainView";
            this.tvMainView.ReadOnly = true;
            this.tvMainView.TabIndex = 6;
            this.tvMainView.CanNavigateChanged += new System.EventHandler(this.tvMainView_CanNavigateChanged);
            this.tvMainView.SelectionChanged += new System.EventHandler(this.tvMainView_SelectionChanged);
            // 
            // ObjectViewControl
            // 
            this.BackColor = System.Drawing.SystemColors.ControlDark;
            this.Controls.Add(this.tvMainView);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "ObjectViewControl";
            this.Size = new System.Drawing.Size(573, 425);
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.riSearch)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barController)).EndInit();
            this.ResumeLayout(false);

        }

        private void InitializeStrings()
        {
            btNavigateBackward.Hint = ProjectsRes.ObjectViewControl_btNavigateBackwardHint;
            btNavigateForward.Hint = ProjectsRes.ObjectViewControl_btNavigateForwardHint;
            cbSearch.Hint = ProjectsRes.ObjectViewControl_cbSearchHint;
            btStartSearch.Hint = ProjectsRes.ObjectViewControl_btStartSearchHint;
            btClearSearch.Hint = ProjectsRes.ObjectViewControl_btClearSearchHint;
        }

        private void btStartSearch_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            DoSearchNodes();
        }

        private void btClearSearch_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            ExitSearch();
        }

        private void OnCurrentProjectChanged(IProject project)
        {
            HandleCurrentProjectChanged(project);
        }

        /// <summary>
        /// Enter closes the active bar editor so that the typed text is committed to cbSearch.
        /// </summary>
        private void OnCBSearchKeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                barManager.SelectionInfo.CloseEditor();
        }

        /// <summary>
        /// Drops the removed project's view and search results, empties the tree and disables the
        /// search controls, then detaches from the project's events and resets the caption.
        /// </summary>
        private void OnProjectRemoved(IProject project)
        {
            _objView = null;
            _searchHierarchy = null;

            cbSearch.EditValue = null;
            tvMainView.ClearHierarchies();

            btStartSearch.Enabled = false;
            cbSearch.Enabled = false;
            btClearSearch.Enabled = false;
            HandleProjectClosing(project);
            UpdateToolWindow();        
        }

        private void OnNodeDeleted(object sender, NodeEventArgs e)
        {
            TryInvalidate();
        }

        /// <summary>
        /// Only changes to root nodes, those without a parent, refresh the view and the caption,
        /// which carries the project name.
        /// </summary>
        private void OnNodeChanged(object sender, NodeEventArgs e)
        {
            if (e.Node.ParentNode == null)
            {
                TryInvalidate();
                UpdateToolWindow();
            }
        }

        private delegate void RefreshDelegate();

        /// <summary>
        /// Repository updates may arrive off the UI thread; in that case the refresh is posted
        /// through the marshaling control instead of running directly.
        /// </summary>
        private void OnRepositoryModified(object sender, EventArgs e)
        {
            if (ServiceManager.MarshalingControl.InvokeRequired)
            {
                ServiceManager.MarshalingControl.BeginInvoke(
                    new RefreshDelegate(TryInvalidate));
            }
            else
                TryInvalidate();
        }

        /// <summary>
        /// Choosing the exit-search entry leaves search, and any other non-empty value starts a
        /// search. Null and empty values, such as those set by ExitSearch and OnProjectRemoved, do
        /// nothing.
        /// </summary>
        private void OnCBSearchEditValueChanged(object sender, EventArgs e)
        {
            if (cbSearch.EditValue != null && !cbSearch.EditValue.Equals(string.Empty))
            {
                if (cbSearch.EditValue.Equals(_stopSearchText))
                    ExitSearch();
                else
                    DoSearchNodes();
            }
        }


        /// <summary>
        /// Keeps the navigation buttons in step with the tree's back and forward history.
        /// </summary>
        private void tvMainView_CanNavigateChanged(object sender, EventArgs e)
        {
            btNavigateBackward.Enabled = tvMainView.CanNavigateBack;
            btNavigateForward.Enabled = tvMainView.CanNavigateForward;
        }

        private void tvMainView_SelectionChanged(object sender, EventArgs e)
        {
            OnActiveNodeChanged();
        }

        private void btNavigateBackward_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            tvMainView.NavigateBack();
        }

        private void btNavigateForward_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            tvMainView.NavigateForward();
        }
	}
}
