/*
 * Shows the current project's object hierarchy in a tree inside a tool window, with a toolbar for
 * back and forward navigation and a text search whose recent terms are kept in the registry.
 * Project added and removed events from the project service attach the control to a project,
 * subscribe to its reparse, node and repository events, and build the view hierarchy. Those events
 * all lead to StartRefresh, which refreshes at once only when the control is visible, focusable
 * and not showing search results; otherwise it sets forceRefresh so that OnVisibleChanged or
 * ClearSearch runs the refresh later. A search swaps the full hierarchy in the tree for a result
 * hierarchy, and clearing swaps it back. Selecting a node passes its browse object to the tool
 * window.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Utils;
using DevExpress.LookAndFeel;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Container;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

internal class ObjectViewControl : ToolWindowControl
{
	/// <summary>
	/// UpdateSearchList drops the last combo entry when the combo holds exactly this many items,
	/// and the count includes the fixed search-all entry at index 0.
	/// </summary>
	private const int MaxSearchItems = 20;
	private IContainer components;
	private BarManager barManager1;
	private BarDockControl barDockControlTop;
	private BarDockControl barDockControlBottom;
	private BarDockControl barDockControlLeft;
	private BarDockControl barDockControlRight;
	private BarEditItem cbSearch;
	private RepositoryItemComboBox riSearch;
	private BarButtonItem btStartSearch;
	private BarButtonItem btClearSearch;
	private BarButtonItem btNavigateBackward;
	private BarButtonItem btNavigateForward;
	private Bar toolBar;
	private HierarchyControl treeViewInternal;
	private BarAndDockingController barAndDockingController;
	private IProjectView _hierarchy;
	/// <summary>
	/// Set when a refresh was requested but could not run. It is consumed by OnVisibleChanged and
	/// ClearSearch, and reset by CreateHierarchy and OnProjectRemoved.
	/// </summary>
	private bool forceRefresh;
	/// <summary>
	/// Non-null while search results are shown in place of _hierarchy. StartRefresh and ClearSearch
	/// use it as the flag for an active search.
	/// </summary>
	private IHierarchy _searchHierarchy;
	/// <summary>
	/// Delegates are kept in fields so that the instances added in CreateHierarchy are the same
	/// ones removed in OnProjectRemoved.
	/// </summary>
	private EventHandler reparsedHandler;
	private NodeEventHandler nodeDeletedHandler;
	private NodeEventHandler nodeChangedHandler;
	private RepositoryUpdatedHandler repositoryUpdatedHandler;
	/// <summary>
	/// nullText is shown in the empty combo. searchAll is combo item 0, and choosing it clears the
	/// search.
	/// </summary>
	private readonly string nullText;
	private readonly string searchAll;

	public static Control Create() => new ObjectViewControl();

	/// <summary>
	/// Carries search terms between the combo and the registry, and is emptied before each load and
	/// save.
	/// </summary>
	private MruList _searchMruList = new MruList();
	public ObjectViewControl()
	{
		int token = Tracer.Enter("ObjectViewControl");
		// Both strings are read before InitializeComponent, because it assigns nullText to
		// riSearch.NullText.
		nullText = ResourceStrings.AllObjectsText();
		searchAll = ResourceStrings.SearchAllOption();
		this.InitializeComponent();
		this.InitializeHints();
		this.HelpKeyword = CommonHelpKeywords.ObjectView;
		VisualStyle visualStyle = ServiceManager.Windows.Style;
		this.barAndDockingController.PaintStyleName = WinUtils.GetDevExpressStyle(visualStyle);
		this.barAndDockingController.LookAndFeel.UseDefaultLookAndFeel = false;
		this.barAndDockingController.LookAndFeel.Style = LookAndFeelStyle.Style3D;
		MiscUtils.SetToolWindowControlLayout(this, this.treeViewInternal);
		this.barManager1.Images = ServiceManager.ImageRepository.Images;
		this.btClearSearch.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(0x1b3);
		this.btStartSearch.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(0x4b6);
		this.btNavigateBackward.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(0x4b0);
		this.btNavigateForward.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(0x4b1);
		// The handlers must exist before EnableControls runs below, because CreateHierarchy
		// subscribes them.
		this.reparsedHandler = new EventHandler(this.Project_Reparsed);
		this.nodeDeletedHandler = new NodeEventHandler(this.Project_NodeDeleted);
		this.nodeChangedHandler = new NodeEventHandler(this.Project_NodeChanged);
		this.repositoryUpdatedHandler = new RepositoryUpdatedHandler(this.OnRepositoryUpdated);
		ServiceManager.ProjectManager.ProjectAdded += this.OnProjectAdded;
		ServiceManager.ProjectManager.ProjectRemoved += this.OnProjectRemoved;
		// searchAll is added before the stored terms so it sits at index 0. SaveSearchList skips
		// that index, and UpdateSearchList inserts new terms after it.
		this.riSearch.Items.Add(searchAll);
		this.LoadSearchList();
		// When a project is already open, the hierarchy is built now. StartRefresh then refreshes
		// or defers, depending on visibility.
		if (ServiceManager.ProjectManager.CurrentProject != null)
		{
			this.EnableControls(ServiceManager.ProjectManager.CurrentProject);
			this.StartRefresh();
		}
		this._searchMruList.ItemName = "Search";
		this._searchMruList.MaxCount = 20;
		Tracer.Leave(token);
	}

	/// <summary>
	/// barManager1 was not created with the components container, so it is disposed explicitly
	/// here.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (this.barManager1 != null)
			{
				this.barManager1.Dispose();
				this.barManager1 = null;
			}
			if (this.components != null)
			{
				this.components.Dispose();
			}
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Returns the first selected node or null. The tree uses single selection mode.
	/// </summary>
	private INode SelectedNode
	{
		get
		{
			INode result = null;
			if (this.treeViewInternal.SelectedNodes.Length > 0)
			{
				result = this.treeViewInternal.SelectedNodes[0];
			}
			return result;
		}
	}

	/// <summary>
	/// Builds the hierarchy lazily on first show, or runs a deferred refresh. That refresh targets
	/// _hierarchy even while search results are displayed, and clearing the flag stops ClearSearch
	/// from repeating it.
	/// </summary>
	protected override void OnVisibleChanged(EventArgs e)
	{
		base.OnVisibleChanged(e);
		if (base.Visible && base.CanFocus && ServiceManager.ProjectManager.CurrentProject != null)
		{
			if (this._hierarchy == null)
			{
				this.CreateHierarchy(ServiceManager.ProjectManager.CurrentProject);
			}
			else if (this.forceRefresh)
			{
				this._hierarchy.StartRefresh(null);
			}
			this.forceRefresh = false;
		}
	}

	/// <summary>
	/// The key is opened read-only. If it is missing, the combo keeps only the searchAll entry.
	/// Stored terms are appended after index 0 in the order the list holds them.
	/// </summary>
	private void LoadSearchList()
	{
		RegistryKey registryKey = Registry.CurrentUser.OpenSubKey((string)ServiceManager.Globals[ConfigRes.ProductKey] + "MRU Lists\\");
		this._searchMruList.ItemList.Clear();
		if (registryKey != null)
		{
			this._searchMruList.LoadFromRegistry(registryKey, "Object View Search");
			foreach (string item in this._searchMruList.ItemList)
			{
				this.riSearch.Items.Add(item);
			}
		}
	}

	/// <summary>
	/// The key is opened writable, and nothing is saved if it is missing. Items are added from the
	/// last down to index 1, so the newest term is added last. For example, [All, "b", "a"] adds
	/// "a" and then "b".
	/// </summary>
	private void SaveSearchList()
	{
		RegistryKey registryKey = Registry.CurrentUser.OpenSubKey((string)ServiceManager.Globals[ConfigRes.ProductKey] + "MRU Lists\\", true);
		this._searchMruList.ItemList.Clear();
		if (registryKey != null)
		{
			for (int i = this.riSearch.Items.Count - 1; i >= 1; i--)
			{
				this._searchMruList.AddItem((string)this.riSearch.Items[i]);
			}
			this._searchMruList.SaveToRegistry(registryKey, "Object View Search");
		}
	}

	/// <summary>
	/// Moves the current term to index 1. For example, [All, x, y] when searching y becomes [All,
	/// x] after the removal and then [All, y, x]. A new term at a full count of 20 first removes
	/// index 19.
	/// </summary>
	private void UpdateSearchList()
	{
		for (int i = 0; i < this.riSearch.Items.Count; i++)
		{
			if (this.riSearch.Items[i].Equals(this.cbSearch.EditValue))
			{
				this.riSearch.Items.RemoveAt(i);
				break;
			}
		}
		if (this.riSearch.Items.Count == ObjectViewControl.MaxSearchItems)
		{
			this.riSearch.Items.RemoveAt(ObjectViewControl.MaxSearchItems - 1);
		}
		this.riSearch.Items.Insert(1, this.cbSearch.EditValue);
	}

	/// <summary>
	/// Needs an open project and a non-null term.
	/// </summary>
	private void DoSearch()
	{
		if (this._hierarchy != null && this.cbSearch.EditValue != null)
		{
			UpdateSearchList();
			SaveSearchList();
			// Whichever hierarchy is in the tree is removed, so a new search replaces the previous
			// results instead of adding to them.
			if (this._searchHierarchy != null)
			{
				this.treeViewInternal.RemoveHierarchy(this._searchHierarchy);
			}
			else
			{
				this.treeViewInternal.RemoveHierarchy(this._hierarchy);
			}
			this._searchHierarchy = this._hierarchy.Search(this.cbSearch.EditValue.ToString());
			this.treeViewInternal.AddHierarchy(this._searchHierarchy);
			// Lines, boxes and indents are set for a flat result list. ClearSearch restores them.
			treeViewInternal.LineVisibility = Crownwood.DotNetMagic.Controls.LineBoxVisibility.Nowhere;
			treeViewInternal.BoxVisibility = Crownwood.DotNetMagic.Controls.LineBoxVisibility.Nowhere;
			treeViewInternal.BorderIndent.Left = 5;
			treeViewInternal.BorderIndent.Top = 3;
			this.btClearSearch.Enabled = true;
		}
	}

	private void ClearSearch()
	{
		this.riSearch.NullText = nullText;
		// Setting null raises EditValueChanged, but that handler ignores null, so this does not
		// start another search.
		this.cbSearch.EditValue = null;
		// Without an active search, only the combo is reset. Otherwise the full hierarchy returns
		// and any refresh deferred during the search runs now.
		if (this._searchHierarchy != null)
		{
			this.treeViewInternal.RemoveHierarchy(this._searchHierarchy);
			this.treeViewInternal.AddHierarchy(this._hierarchy);
			treeViewInternal.LineVisibility = Crownwood.DotNetMagic.Controls.LineBoxVisibility.Everywhere;
			treeViewInternal.BoxVisibility = Crownwood.DotNetMagic.Controls.LineBoxVisibility.Everywhere;
			treeViewInternal.BorderIndent.ResetLeft();
			treeViewInternal.BorderIndent.ResetTop();
			this._searchHierarchy = null;
			if (this.forceRefresh)
			{
				this._hierarchy.StartRefresh(null);
				this.forceRefresh = false;
			}
			this.btClearSearch.Enabled = false;
		}
	}

	private void CreateHierarchy(IProject project)
	{
		// The guard keeps the handlers from being subscribed twice when EnableControls or
		// OnVisibleChanged call again.
		if (this._hierarchy == null)
		{
			project.Reparsed += this.reparsedHandler;
			project.NodeDeleted += this.nodeDeletedHandler;
			project.NodeChanged += this.nodeChangedHandler;
			project.Repository.RepositoryUpdated += this.repositoryUpdatedHandler;
			this._hierarchy = project.CreateViewHierarchy();
			this.treeViewInternal.AddHierarchy(this._hierarchy);
			// The new hierarchy has no pending refresh.
			this.forceRefresh = false;
		}
	}

	private void StartRefresh()
	{
		// A refresh refused by AllowRefresh is dropped, not deferred. When _hierarchy is null and
		// the control is shown without a search, nothing happens, since a later CreateHierarchy
		// builds the hierarchy fresh.
		if (this._hierarchy != null && this._searchHierarchy == null && base.Visible && base.CanFocus)
		{
			if (this._hierarchy.AllowRefresh)
			{
				this._hierarchy.StartRefresh(null);
			}
		}
		else if (this._searchHierarchy != null || !base.Visible || !base.CanFocus)
		{
			this.forceRefresh = true;
		}
	}

	private void ChangeTitle()
	{
		IProjectService projectManager = ServiceManager.ProjectManager;
		IToolWindow toolWindow = ServiceManager.Windows.FindToolWindow(ConfigRes.ObjectViewWindowId);
		if (projectManager.CurrentProject != null)
		{
			// For example, caption "Objects" and project "Demo" give "Objects - Demo".
			toolWindow.FullCaption = toolWindow.Caption + " - " + projectManager.CurrentProject.Name;
		}
		else
		{
			toolWindow.FullCaption = toolWindow.Caption;
		}
	}

	private void EnableControls(IProject project)
	{
		this.btStartSearch.Enabled = true;
		this.cbSearch.Enabled = true;
		this.CreateHierarchy(project);
		ChangeTitle();
	}

	private void SelectionChangedDispatcher()
	{
		IWindow window = ServiceManager.Windows.FindToolWindow(ConfigRes.ObjectViewWindowId);

		// With no tool window there is nothing to push the selection to.
		if (window == null) return;

		INode selectedNode = SelectedNode;

		window.SelectedObject =
			selectedNode == null ? null : selectedNode.GetBrowseObject();
	}

	private void InitializeComponent()
	{
		this.components = new Container();
		this.barManager1 = new BarManager();
		this.toolBar = new Bar();
		this.btNavigateBackward = new BarButtonItem();
		this.btNavigateForward = new BarButtonItem();
		this.cbSearch = new BarEditItem();
		this.riSearch = new RepositoryItemComboBox();
		this.btStartSearch = new BarButtonItem();
		this.btClearSearch = new BarButtonItem();
		this.barAndDockingController = new BarAndDockingController(this.components);
		this.barDockControlTop = new BarDockControl();
		this.barDockControlBottom = new BarDockControl();
		this.barDockControlLeft = new BarDockControl();
		this.barDockControlRight = new BarDockControl();
		this.treeViewInternal = new HierarchyControl();
		((ISupportInitialize)this.barManager1).BeginInit();
		((ISupportInitialize)this.riSearch).BeginInit();
		((ISupportInitialize)this.barAndDockingController).BeginInit();
		base.SuspendLayout();
		this.barManager1.AllowQuickCustomization = false;
		this.barManager1.AllowCustomization = false;
		this.barManager1.AllowShowToolbarsPopup = false;
		this.barManager1.Bars.AddRange(new Bar[] { this.toolBar });
		this.barManager1.Controller = this.barAndDockingController;
		this.barManager1.DockControls.Add(this.barDockControlTop);
		this.barManager1.DockControls.Add(this.barDockControlBottom);
		this.barManager1.DockControls.Add(this.barDockControlLeft);
		this.barManager1.DockControls.Add(this.barDockControlRight);
		this.barManager1.Form = this;
		this.barManager1.Items.AddRange(new BarItem[]
		{
			this.cbSearch,
			this.btStartSearch,
			this.btClearSearch,
			this.btNavigateBackward,
			this.btNavigateForward
		});
		this.barManager1.MaxItemId = 15;
		this.barManager1.MenuAnimationType = AnimationType.System;
		this.barManager1.RepositoryItems.AddRange(new RepositoryItem[] { this.riSearch });
		this.toolBar.BarName = "codeExplorerToolBar";
		this.toolBar.DockCol = 0;
		this.toolBar.DockRow = 0;
		this.toolBar.DockStyle = BarDockStyle.Top;
		this.toolBar.LinksPersistInfo.AddRange(new LinkPersistInfo[]
		{
			new LinkPersistInfo(this.btNavigateBackward, true),
			new LinkPersistInfo(this.btNavigateForward),
			new LinkPersistInfo(this.cbSearch),
			new LinkPersistInfo(this.btStartSearch),
			new LinkPersistInfo(this.btClearSearch)
		});
		this.toolBar.OptionsBar.AllowQuickCustomization = false;
		this.toolBar.OptionsBar.DrawDragBorder = false;
		this.toolBar.OptionsBar.DisableClose = true;
		this.toolBar.OptionsBar.DisableCustomization = true;
		this.toolBar.OptionsBar.UseWholeRow = true;
		this.btNavigateBackward.Enabled = false;
		this.btNavigateBackward.Id = 9;
		this.btNavigateBackward.Name = "btNavigateBackward";
		this.btNavigateBackward.Visibility = BarItemVisibility.Always;
		this.btNavigateBackward.ItemClick += new ItemClickEventHandler(this.btNavigateBackward_ItemClick);
		this.btNavigateForward.Enabled = false;
		this.btNavigateForward.Id = 10;
		this.btNavigateForward.Name = "btNavigateForward";
		this.btNavigateForward.Visibility = BarItemVisibility.Always;
		this.btNavigateForward.ItemClick += new ItemClickEventHandler(this.btNavigateForward_ItemClick);
		this.cbSearch.AutoFillWidth = true;
		this.cbSearch.Edit = this.riSearch;
		this.cbSearch.Enabled = false;
		this.cbSearch.Id = 6;
		this.cbSearch.Name = "cbSearch";
		this.cbSearch.EditValueChanged += new EventHandler(this.cbSearch_EditValueChanged);
		this.riSearch.AutoComplete = false;
		this.riSearch.AutoHeight = false;
		this.riSearch.BorderStyle = BorderStyles.Default;
		this.riSearch.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
		this.riSearch.NullText = nullText;
		this.riSearch.Name = "riSearch";
		this.riSearch.UseCtrlScroll = true;
		this.btStartSearch.Enabled = false;
		this.btStartSearch.Id = 7;
		this.btStartSearch.Name = "btStartSearch";
		this.btStartSearch.ItemClick += new ItemClickEventHandler(this.btStartSearch_ItemClick);
		this.btClearSearch.Enabled = false;
		this.btClearSearch.Id = 8;
		this.btClearSearch.Name = "btClearSearch";
		this.btClearSearch.ItemClick += new ItemClickEventHandler(this.btClearSearch_ItemClick);
		this.treeViewInternal.AllowDefaultAction = false;
		this.treeViewInternal.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		this.treeViewInternal.BorderStyle = Crownwood.DotNetMagic.Controls.TreeBorderStyle.None;
		this.treeViewInternal.SelectMode = Crownwood.DotNetMagic.Controls.SelectMode.Single;
		this.treeViewInternal.Name = "tvMainView";
		this.treeViewInternal.ReadOnly = true;
		this.treeViewInternal.TabIndex = 6;
		this.treeViewInternal.CanNavigateChanged += new EventHandler(this.treeViewInternal_CanNavigateChanged);
		this.treeViewInternal.SelectionChanged += new EventHandler(this.treeViewInternal_SelectionChanged);
		this.BackColor = SystemColors.ControlDark;
		base.Controls.Add(this.treeViewInternal);
		base.Controls.Add(this.barDockControlLeft);
		base.Controls.Add(this.barDockControlRight);
		base.Controls.Add(this.barDockControlBottom);
		base.Controls.Add(this.barDockControlTop);
		base.Name = "ObjectViewControl";
		base.Size = new Size(573, 425);
		((ISupportInitialize)this.barManager1).EndInit();
		((ISupportInitialize)this.riSearch).EndInit();
		((ISupportInitialize)this.barAndDockingController).EndInit();
		base.ResumeLayout(false);
	}

	private void InitializeHints()
	{
		this.btNavigateBackward.Hint = UiStrings.ObjectViewControlBtNavigateBackwardHint();
		this.btNavigateForward.Hint = UiStrings.ObjectViewControlBtNavigateForwardHint();
		this.cbSearch.Hint = UiStrings.ObjectViewControlCbSearchHint();
		this.btStartSearch.Hint = UiStrings.ObjectViewControlBtStartSearchHint();
		this.btClearSearch.Hint = UiStrings.ObjectViewControlBtClearSearchHint();
	}

	private void btStartSearch_ItemClick(object sender, ItemClickEventArgs e)
	{
		DoSearch();
	}

	private void btClearSearch_ItemClick(object sender, ItemClickEventArgs e)
	{
		ClearSearch();
	}

	private void OnProjectAdded(object sender, EventArgs e)
	{
		// sender is taken to be the added project.
		this.EnableControls((IProject)sender);
	}

	private void OnProjectRemoved(object sender, EventArgs e)
	{
		// The deferred refresh is dropped before ClearSearch, so it is not started on the
		// removed project. ClearSearch only calls StartRefresh on _hierarchy while a search is
		// active.
		this.forceRefresh = false;
		ClearSearch();
		this._hierarchy = null;
		this.cbSearch.EditValue = null;
		// ClearSearch has just put _hierarchy back in the tree, so the tree is emptied here.
		this.treeViewInternal.ClearHierarchies();
		this.btStartSearch.Enabled = false;
		this.cbSearch.Enabled = false;
		this.btClearSearch.Enabled = false;
		// The handlers are removed from the project passed as sender, which must be the project
		// they were added to.
		IProject project = sender as IProject;
		project.Reparsed -= this.reparsedHandler;
		project.NodeDeleted -= this.nodeDeletedHandler;
		project.NodeChanged -= this.nodeChangedHandler;
		project.Repository.RepositoryUpdated -= this.repositoryUpdatedHandler;
		ChangeTitle();
	}

	private void Project_Reparsed(object sender, EventArgs e)
	{
		this.StartRefresh();
	}

	private void Project_NodeDeleted(object sender, NodeEventArgs e)
	{
		this.StartRefresh();
	}

	private void Project_NodeChanged(object sender, NodeEventArgs e)
	{
		// Only changes to a node without a parent start a refresh and a title update. Other node
		// changes are ignored.
		if (e.Node.ParentNode == null)
		{
			this.StartRefresh();
			ChangeTitle();
		}
	}

	private void OnRepositoryUpdated()
	{
		this.StartRefresh();
	}

	private void cbSearch_EditValueChanged(object sender, EventArgs e)
	{
		// Null and empty values are ignored. Choosing searchAll clears the search, and any other
		// value searches at once.
		if (this.cbSearch.EditValue != null && !this.cbSearch.EditValue.Equals(string.Empty))
		{
			if (this.cbSearch.EditValue.Equals(this.searchAll))
			{
				ClearSearch();
				return;
			}
			DoSearch();
		}
	}

	private void treeViewInternal_CanNavigateChanged(object sender, EventArgs e)
	{
		// The buttons follow the tree's own navigation history.
		this.btNavigateBackward.Enabled = this.treeViewInternal.CanNavigateBack;
		this.btNavigateForward.Enabled = this.treeViewInternal.CanNavigateForward;
	}

	private void treeViewInternal_SelectionChanged(object sender, EventArgs e)
	{
		SelectionChangedDispatcher();
	}

	private void btNavigateBackward_ItemClick(object sender, ItemClickEventArgs e)
	{
		this.treeViewInternal.NavigateBack();
	}

	private void btNavigateForward_ItemClick(object sender, ItemClickEventArgs e)
	{
		this.treeViewInternal.NavigateForward();
	}
}
