/*
 * Lists a code-template set for each registered database provider and shows the selected set as a
 * tree inside a tool window. The constructor reads provider folders from the registry, builds one
 * template set per provider and keys it by provider Guid in a shared table. The same set objects
 * fill the toolbar combo box. Picking a combo entry or activating a connectable document swaps the
 * tree's hierarchy. Toolbar buttons act on the current set or the selected node, and UpdateButtons
 * re-syncs their enabled state afterwards.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Microsoft.Win32;
using DevExpress.LookAndFeel;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Container;
using JallaRel.DbTools;

[DefaultMemberAttribute("Item")]
internal class CodeTemplateManagerControl : ToolWindowBase, ICodeTemplateManager
{
	#region Fields

	/// <summary>
	/// Owns only barController; barManager is created without this container and is disposed
	/// separately in Dispose.
	/// </summary>
	private System.ComponentModel.Container components;
	private HierarchyTreeControl hierarchyControl;
	private BarDockControl topDockControl;
	private BarDockControl rightDockControl;
	private BarDockControl leftDockControl;
	private BarDockControl bottomDockControl;
	private Bar toolBar;
	private BarButtonItem refreshItem;
	private BarButtonItem deleteItem;
	private BarButtonItem newFolderItem;
	private BarManager barManager;
	private BarAndDockingController barController;
	private BarEditItem providerItem;
	/// <summary>
	/// True while the constructor builds the tree, so OnSelectionChanged ignores selection events
	/// raised during setup.
	/// </summary>
	private bool loadingInProgress;
	private RepositoryItemComboBox templateComboBox;
	/// <summary>
	/// Maps a provider Guid to its CodeTemplateSet; a Hashtable lookup of an unknown Guid yields
	/// null rather than throwing.
	/// </summary>
	private Hashtable templateSetsByProvider;

	#endregion

	#region Constructors

	public static Control CreateControl()
	{
		return new CodeTemplateManagerControl();
	}

	public CodeTemplateManagerControl()
	{
		loadingInProgress = false;
		templateSetsByProvider = new Hashtable();
		int traceId = ErrorLogger.BeginTrace("CodeTemplateManager");
		// Set before InitializeComponent wires OnSelectionChanged, and cleared only after the
		// initial hierarchy and buttons are in place.
		loadingInProgress = true;
		InitializeComponent();
		InitializeHints();
		HelpKeyword = DockPosition.CodeTemplates;

		VisualStyle style = ServiceManager.Windows.Style;
		barController.PaintStyleName = ControlStyler.GetPaintStyleName(style);
		barController.LookAndFeel.UseDefaultLookAndFeel = false;
		barController.LookAndFeel.Style = LookAndFeelStyle.Style3D;
		hierarchyControl.ApplyStyle();
		FlagHelper.Apply(this, hierarchyControl);

		templateComboBox = new RepositoryItemComboBox();
		templateComboBox.TextEditStyle = TextEditStyles.DisableTextEditor;
		// Index 3 places the provider combo after the three buttons added in InitializeComponent,
		// both in the item list and in the bar's links.
		barManager.Items.Insert(3, providerItem);
		barManager.RepositoryItems.Add(templateComboBox);
		toolBar.LinksPersistInfo.Insert(3, new LinkPersistInfo(providerItem));
		providerItem.Edit = templateComboBox;
		templateSetsByProvider = new Hashtable();
		providerItem.EditValueChanged += new EventHandler(OnProviderChanged);
		ServiceManager.Documents.DocumentActivated += new DocumentEventHandler(OnDocumentActivated);

		// Each subkey under the providers key names a provider; its Folders subkey holds the
		// "CodeTemplates" value with the template folder.
		RegistryKey providersKey = Registry.LocalMachine.OpenSubKey(DataFormatNames.ProvidersRegistryKey);
		if (providersKey != null)
		{
			string[] providerNames = providersKey.GetSubKeyNames();
			for (int i = 0; i < providersKey.SubKeyCount; i++)
			{
				RegistryKey foldersKey = providersKey.OpenSubKey(providerNames[i] + "\\Folders\\");
				if (foldersKey == null)
					continue;
				try
				{
					// Convert.ToString turns a missing value (null) into an empty string.
					string folder = Convert.ToString(foldersKey.GetValue("CodeTemplates"));
					IDatabaseProvider provider = ServiceManager.Providers[providerNames[i]];
					CodeTemplateSet templateSet = new CodeTemplateSet(provider, folder, ObjectImages.GetImages());
					// Hashtable.Add throws ArgumentException for a duplicate Guid, so a second
					// provider with the same Guid is logged and left out of the combo as well.
					templateSetsByProvider.Add(provider.Guid, templateSet);
					templateComboBox.Items.Add(templateSet);
				}
				catch (ArgumentException ex)
				{
					ErrorLogger.Log(ex);
				}
				finally
				{
					// Runs on success and on a caught exception, so each provider's Folders key is
					// closed before the next iteration.
					foldersKey.Close();
				}
			}
			providersKey.Close();
		}

		// Setting EditValue here raises OnProviderChanged, which also adds the hierarchy; the
		// explicit AddHierarchy below then runs again with the same value.
		providerItem.EditValue = FindTemplateSetForDocument();
		hierarchyControl.AddHierarchy((IHierarchy) providerItem.EditValue);
		barManager.Images = ObjectImages.GetImages();
		refreshItem.ImageIndex = ObjectImages.GetImageIndex(207);
		deleteItem.ImageIndex = ObjectImages.GetImageIndex(209);
		newFolderItem.ImageIndex = ObjectImages.GetImageIndex(128);

		if (CurrentTemplateSet != null)
		{
			if (CurrentTemplateSet.RootFolder.Exists)
			{
				newFolderItem.Enabled = true;
				refreshItem.Enabled = true;
			}
			if (hierarchyControl.GetSelectedNodes().Length > 0)
				deleteItem.Enabled = true;
		}
		loadingInProgress = false;
		ErrorLogger.EndTrace(traceId);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (barManager != null)
			{
				barManager.Dispose();
				barManager = null;
			}
			if (components != null)
				components.Dispose();
		}
		base.Dispose(disposing);
	}

	#endregion

	#region ICodeTemplateManager Implementation
	
	/// <summary>
	/// Goes from the combo's selected set to its provider and back through the table, so it is null
	/// when nothing is selected.
	/// </summary>
	public CodeTemplateSet CurrentTemplateSet
	{
		get
		{
			IDatabaseProvider provider = CurrentProvider;
			if (provider == null)
				return null;
			return templateSetsByProvider[provider.Guid] as CodeTemplateSet;
		}
	}

	public string GetStorageKey()
	{
		return "CodeTemplates";
	}
	
	public IDatabaseProvider CurrentProvider
	{
		get
		{
			if (providerItem.EditValue is CodeTemplateSet)
				return ((CodeTemplateSet) providerItem.EditValue).Provider;

			return null;
		}
	}
	
	/// <summary>
	/// Picks a provider Guid in priority order: the active document if it is connectable, then the
	/// current connection, then the first registered provider. If none applies, or the provider has
	/// no template set, the result is null.
	/// </summary>
	public CodeTemplateSet FindTemplateSetForDocument()
	{
		Guid guid = Guid.Empty;
		IDocument document = ServiceManager.Documents.ActiveDocument;
		
		if (document != null && document is IConnectable)
			guid = ((IConnectable) document).Provider;
		else if (ServiceManager.Connections.CurrentConnection != null)
			guid = ServiceManager.Connections.CurrentConnection.Provider;
		else if (ServiceManager.Providers.Count > 0)
			guid = ServiceManager.Providers[0].Guid;
		if (guid == Guid.Empty)
			return null;
		return templateSetsByProvider[guid] as CodeTemplateSet;
	}

	#endregion

	#region ICodeTemplateManager Members

	/// <summary>
	/// Returns null for a Guid that has no template set or whose value is not an IHierarchy.
	/// </summary>
	IHierarchy ICodeTemplateManager.this[Guid provider]
	{
		get
		{
			return templateSetsByProvider[provider] as IHierarchy;
		}
	}

	#endregion

	#region Private Methods

	/// <summary>
	/// With no current set, all three buttons are disabled. Otherwise Refresh and New Folder are
	/// only ever switched on here, when the root folder exists, and keep their previous state when
	/// it does not. Delete follows whether any node is selected.
	/// </summary>
	private void UpdateButtons()
	{
		if (CurrentTemplateSet == null)
		{
			refreshItem.Enabled = false;
			deleteItem.Enabled = false;
			newFolderItem.Enabled = false;
			return;
		}
		if (CurrentTemplateSet.RootFolder.Exists)
		{
			refreshItem.Enabled = true;
			newFolderItem.Enabled = true;
		}
		deleteItem.Enabled = hierarchyControl.GetSelectedNodes().Length > 0;
	}

	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.hierarchyControl = new HierarchyTreeControl();
		this.barManager = new BarManager();
		this.toolBar = new Bar();
		this.refreshItem = new BarButtonItem();
		this.deleteItem = new BarButtonItem();
		this.newFolderItem = new BarButtonItem();
		this.providerItem = new BarEditItem();
		this.barController = new BarAndDockingController(this.components);
		this.topDockControl = new BarDockControl();
		this.rightDockControl = new BarDockControl();
		this.leftDockControl = new BarDockControl();
		this.bottomDockControl = new BarDockControl();
		((ISupportInitialize)(this.barManager)).BeginInit();
		((ISupportInitialize)(this.barController)).BeginInit();
		this.SuspendLayout();
		// 
		// hierarchyControl
		// 
		this.hierarchyControl.SetCheckBoxes(false);
		this.hierarchyControl.AllowDrop = true;
		this.hierarchyControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		this.hierarchyControl.SetNodeFilter(HierarchyNodeFilters.Templates);
		this.hierarchyControl.SetNodeIcons(NodeIcons.Small);
		this.hierarchyControl.SetDragEnabled(true);
		this.hierarchyControl.Location = new Point(1, 26);
		this.hierarchyControl.Name = "hierarchyControl";
		this.hierarchyControl.Size = new Size(148, 123);
		this.hierarchyControl.TabIndex = 0;
		this.hierarchyControl.AddSelectionChanged(new EventHandler(this.OnSelectionChanged));
		// 
		// barManager
		// 
		this.barManager.AllowQuickCustomization = false;
		this.barManager.AllowCustomization = false;
		this.barManager.AllowShowToolbarsPopup = false;
		this.barManager.Bars.AddRange(new Bar[] {
			this.toolBar});
		this.barManager.Controller = this.barController;
		this.barManager.DockControls.Add(this.topDockControl);
		this.barManager.DockControls.Add(this.rightDockControl);
		this.barManager.DockControls.Add(this.leftDockControl);
		this.barManager.DockControls.Add(this.bottomDockControl);
		this.barManager.Form = this;
		this.barManager.Items.AddRange(new BarItem[] {
			this.refreshItem,
			this.deleteItem,
			this.newFolderItem});
		this.barManager.MaxItemId = 2;
		this.barManager.MenuAnimationType = AnimationType.System;
		// 
		// toolBar
		// 
		this.toolBar.BarName = "toolBar";
		this.toolBar.CanDockStyle = BarCanDockStyle.Top;
		this.toolBar.DockCol = 0;
		this.toolBar.DockRow = 0;
		this.toolBar.DockStyle = BarDockStyle.Top;
		this.toolBar.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
			new LinkPersistInfo(this.refreshItem),
			new LinkPersistInfo(this.deleteItem),
			new LinkPersistInfo(this.newFolderItem)});
		this.toolBar.OptionsBar.AllowQuickCustomization = false;
		this.toolBar.OptionsBar.DisableClose = true;
		this.toolBar.OptionsBar.DisableCustomization = true;
		this.toolBar.OptionsBar.DrawDragBorder = false;
		this.toolBar.OptionsBar.UseWholeRow = true;
		// 
		// refreshItem
		// 
		this.refreshItem.Enabled = false;
		this.refreshItem.Id = 1;
		this.refreshItem.Name = "btRefresh";
		this.refreshItem.ItemClick += new ItemClickEventHandler(this.OnRefreshClick);
		// 
		// deleteItem
		// 
		this.deleteItem.Enabled = false;
		this.deleteItem.Id = 2;
		this.deleteItem.Name = "btDelete";
		this.deleteItem.ItemClick += new ItemClickEventHandler(this.OnDeleteClick);
		// 
		// newFolderItem
		// 
		this.newFolderItem.Enabled = false;
		this.newFolderItem.Id = 3;
		this.newFolderItem.Name = "btNewFolder";
		this.newFolderItem.ItemClick += new ItemClickEventHandler(this.OnNewFolderClick);
		// 
		// providerItem
		// 
		this.providerItem.Width = 100;
		this.providerItem.Name = "edChooseProvider";
		this.providerItem.PaintStyle = BarItemPaintStyle.Standard;
		// 
		// barController
		// 
		this.barController.PaintStyleName = "Office2003";
		this.barController.PropertiesBar.AllowLinkLighting = false;
		this.barController.PropertiesBar.ScaleIcons = false;
		// 
		// CodeTemplateManager
		// 
		this.BackColor = SystemColors.ControlDark;
		this.Controls.AddRange(new Control[] {
			this.hierarchyControl,
			this.leftDockControl,
			this.bottomDockControl,
			this.rightDockControl,
			this.topDockControl});
		this.Name = "CodeTemplateManager";
		((ISupportInitialize)(this.barManager)).EndInit();
		((ISupportInitialize)(this.barController)).EndInit();
		this.ResumeLayout(false);
	}

	private void InitializeHints()
	{
		providerItem.Hint = HintTexts.ChooseProvider();
		refreshItem.Hint = HintTexts.RefreshTemplates();
		deleteItem.Hint = HintTexts.DeleteTemplate();
		newFolderItem.Hint = HintTexts.NewFolder();
	}

	private void OnRefreshClick(object sender, ItemClickEventArgs e)
	{
		if (CurrentTemplateSet != null)
		{
			// Returns straight after starting the refresh, so the buttons are re-synced only when
			// no set is selected.
			CurrentTemplateSet.StartRefresh(null);
			return;
		}
		UpdateButtons();
	}

	private void OnDeleteClick(object sender, ItemClickEventArgs e)
	{
		INode node = null;
		// Only the first selected node is deleted, even when several are selected.
		if (hierarchyControl.GetSelectedNodes().Length > 0)
			node = hierarchyControl.GetSelectedNodes()[0];
		if (node != null)
		{
			hierarchyControl.DeleteNode(node);
			UpdateButtons();
		}
	}

	private void OnNewFolderClick(object sender, ItemClickEventArgs e)
	{
		if (CurrentTemplateSet == null)
		{
			UpdateButtons();
			return;
		}
		INode node = null;
		if (hierarchyControl.GetSelectedNodes().Length > 0)
			node = hierarchyControl.GetSelectedNodes()[0];
		// When a folder is selected, the folder is created under its parent. With nothing
		// selected, the set's root folder is used. Any other selected node is used as it is, and
		// every path casts the result to TemplateNode.
		if (node != null)
		{
			if (node is FolderNode)
				node = node.ParentNode;
		}
		else
			node = CurrentTemplateSet.RootFolder;
		((TemplateNode) node).CreateFolder();
	}

	private void OnSelectionChanged(object sender, EventArgs e)
	{
		if (loadingInProgress)
			return;
		INode node = null;
		if (hierarchyControl.GetSelectedNodes().Length > 0)
			node = hierarchyControl.GetSelectedNodes()[0];
		IWindow propertiesWindow = ServiceManager.Windows.FindToolWindow(DataFormatNames.PropertiesWindowId);
		if (propertiesWindow != null)
			propertiesWindow.SelectedObject = node == null ? null : node.GetBrowseObject();
		UpdateButtons();
	}

	private void OnProviderChanged(object sender, EventArgs e)
	{
		// The tree holds one hierarchy at a time, so the old set is removed before the newly
		// chosen one is added.
		hierarchyControl.ClearHierarchies();
		hierarchyControl.AddHierarchy((IHierarchy) providerItem.EditValue);
		UpdateButtons();
	}

	private void OnDocumentActivated(object sender, DocumentEventArgs e)
	{
		// A provider with no template set returns null from the table, which clears the combo
		// selection.
		if (e.Document is IConnectable)
			providerItem.EditValue = templateSetsByProvider[((IConnectable) e.Document).Provider];
	}

	#endregion
}
