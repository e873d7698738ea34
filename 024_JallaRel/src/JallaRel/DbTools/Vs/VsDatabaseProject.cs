/*
 * Mirrors a database project model (a DatabaseProjectHierarchy and its INode tree) as a Visual
 * Studio hierarchy of VsHierarchyNode items. Initialize creates the model and finds its root node.
 * The constructor then subscribes to the model's node events and builds the mirror tree with
 * RefreshItems. After that, the event handlers keep the mirror in step by locating items with
 * FindItem and updating them through RefreshNode. Shell requests for properties, saving, commands,
 * new items and drag and drop are turned into calls on the model or on the selected node.
 * SilentActions and EnableHierEvents are switched around model-driven removals so that these
 * removals neither prompt the user nor delete model nodes a second time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Package;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Projects;

namespace JallaRel.DbTools.Vs
{
	public class VsDatabaseProject : VsProject, Microsoft.VisualStudio.Shell.Interop.IPersistFileFormat
	{
		#region Internal Constants

		/// <summary>
		/// Bit flags that QueryStatus ORs into OLECMD.cmdf to report a command's state, for example
		/// Supported | Enabled for Save.
		/// </summary>
		internal const uint
			Supported		= 1,
			Enabled			= 2,
			Latched			= 4,
			Ninched			= 8,
			Invisible		= 16,
			DefaultHidden	= 32;

		#endregion

		#region Command Identifiers

		/// <summary>
		/// Commands of the standard 97 command set that QueryStatus and Exec handle once the base
		/// class reports the command as unknown or unsupported.
		/// </summary>
		const uint
			cmdidSave				= 110,
			cmdidSaveAs				= 111,
			cmdidOpenWith			= 199,
			cmdidAddNewItem			= 220,
			cmdidAddExistingItem	= 244,
			cmdidOpen				= 261,
			cmdidUnloadProject		= 413;

		/// <summary>
		/// Commands of the hierarchy window command set; Exec maps a right click to a context menu,
		/// and a double click or the Enter key to Open.
		/// </summary>
		const uint
			cmdidRightClick			= 1,
			cmdidDoubleClick		= 2,
			cmdidEnterKey			= 3;

		/// <summary>
		/// Commands of the CommandGuids.ProjectGuid group, which Exec forwards to the model
		/// (refresh, deploy, connection choice, add, delete, script export).
		/// </summary>
		const uint
			cmdidRefresh			= 512,
			cmdidDeploy				= 513,
			cmdidCancelDeploy		= 514,
			cmdidChooseConnection	= 518,
			cmdidAdd				= 519,
			cmdidDelete				= 520,
			cmdidExportScript		= 521;

		/// <summary>
		/// Flag words passed unchanged to the Add New Item dialog, OpenStandardEditor and
		/// CloseSolutionElement.
		/// </summary>
		const uint
			AddNewItemDialogFlags	= 0x20108,
			OpenWithDialogFlags		= 0x10000000,
			ChooseEditorFlags		= 0x20000000,
			UnloadCloseOptions		= 0x10001;

		/// <summary>
		/// Hierarchy property ids that GetItemProperty and SetItemProperty handle by name, because
		/// no named VsHIProperty member is used for them here.
		/// </summary>
		const VsHIProperty
			ObjectProperty			= (VsHIProperty)(-4010),
			ParentHierarchyProperty	= (VsHIProperty)(-4011),
			ExtObjectProperty		= (VsHIProperty)(-4012),
			SaveNameProperty		= (VsHIProperty)(-4015);

		#endregion

		#region Internal Fields

		/// <summary>
		/// The model behind the mirror tree. Initialize assigns it and Close sets it back to null,
		/// so the drag methods check it for null first.
		/// </summary>
		internal DatabaseProjectHierarchy projectModel;
		/// <summary>
		/// The model's top node. It stands for this project itself, and FindItem and GetNode map it
		/// to this object rather than to a VsProjectItem.
		/// </summary>
		internal INode rootNode;

		#endregion

		#region Private Fields

		/// <summary>
		/// The handler delegates are kept in fields so that the same instances that are subscribed
		/// to the model can be referred to later.
		/// </summary>
		NodeAddedEventHandler
			nodeAdded;
		NodeEventHandler
			nodeDeleted,
			nodeChanged;
		NodeEventHandler
			nodesInvalidated;
		NodeAddedEventHandler
			nodeMoved;
		NodeEventHandler
			nodeChildrenRemoved;

		/// <summary>
		/// Cache of image list entries: the key is INode.IconIndex and the value is an ArrayList of
		/// ImageData, one entry per overlay index already composed for that icon.
		/// </summary>
		Hashtable imageIndexes = new Hashtable();
		/// <summary>
		/// Starts as true so that the first NotifyForIcon call tells the shell about the image
		/// list; GetImageIndex sets it again whenever it adds an image.
		/// </summary>
		bool indexesChanged = true;
		ImageList imageList;
		/// <summary>
		/// Converted data of the drag in progress. DragEnter sets it, DragOver and Drop read it,
		/// and Drop and DragLeave clear it.
		/// </summary>
		System.Windows.Forms.IDataObject objectBeingDragged;

		#endregion
		#region Constructor

		/// <summary>
		/// projectModel must already be assigned when the base constructor returns, because the
		/// model's events are subscribed to here and RefreshItems reads its children.
		/// </summary>
		public VsDatabaseProject(System.IServiceProvider sp, VsProjectFactory factory,
				string filename, bool load) : base(sp, factory, filename, load)
		{
			nodeAdded = new NodeAddedEventHandler(NativeProject_NodeAdded);
			nodeDeleted= new NodeEventHandler(NativeProject_NodeDeleted);
			nodeChanged = new NodeEventHandler(NativeProject_NodeChanged);
			nodesInvalidated = new NodeEventHandler(NativeProject_NodeChildrenInvalidated);
			nodeMoved = new NodeAddedEventHandler(NativeProject_NodeMoved);
			nodeChildrenRemoved = new NodeEventHandler(NativeProject_NodeChildrenRemoved);

			// These subscriptions are what keep the mirror tree current. Without them, changes
			// made in the model would not appear in the shell until a full rebuild.
			projectModel.NodeAdded += nodeAdded;
			projectModel.NodeDeleted += nodeDeleted;
			projectModel.NodeChanged += nodeChanged;
			projectModel.NodeMoved += nodeMoved;
			projectModel.NodeChildrenInvalidated += nodesInvalidated;
			projectModel.NodeChildrenRemoved += nodeChildrenRemoved;

			// The image list has to exist before RefreshItems runs, because RefreshNode calls
			// GetImageIndex, which adds images through the ImageList property.
			imageList = new ImageList();
			imageList.ColorDepth = ColorDepth.Depth32Bit;
			imageList.ImageSize = new Size(16, 16);
			imageList.TransparentColor = Color.Magenta;

			// Builds the whole mirror tree from the root node down; items are created without UI
			// notifications because the shell has not shown them yet.
			RefreshItems(this, rootNode);
		}

		#endregion
		#region Properties

		internal DatabaseProjectHierarchy NativeProject
		{
			get { return projectModel; }
		}

		internal ProjectNode NativeProjectNode
		{
			get { return rootNode as ProjectNode; }
		}

		#endregion
		#region Methods

		/// <summary>
		/// Factory hook for the model. Initialize dereferences the result straight away, so an
		/// override must return a model; this version returns null.
		/// </summary>
		internal virtual DatabaseProjectHierarchy CreateNativeProject (
					IProjectFactory factory,
					string projectPath, bool isNew )
		{
			return null;
		}

		/// <summary>
		/// Wraps a model node in a hierarchy item. RefreshItems and NativeProject_NodeAdded create
		/// every item through this method, so an override can supply a subclass.
		/// </summary>
		public virtual VsProjectItem CreateProjectItem ( INode node )
		{
			return new VsProjectItem(node);
		}

		/// <summary>
		/// Maps a model node to its hierarchy item. The root node maps to this project; any other
		/// node is found by a depth-first search of the mirror tree, and null is returned when no
		/// item holds the node.
		/// </summary>
		public VsHierarchyNode FindItem ( INode node )
		{
			if ( node == rootNode )
				return this;

			return FindItem ( node, this );
		}

		/// <summary>
		/// Reverse of FindItem. Any item that is neither this project nor a VsProjectItem yields
		/// null, and so does a VsProjectItem whose Node has been cleared by OnItemRemoved.
		/// </summary>
		public INode GetNode(VsHierarchyNode item)
		{
			if (item == this)
				return rootNode;
			else if (item is VsProjectItem)
				return ((VsProjectItem)item).Node;
			else
				return null;
		}

		/// <summary>
		/// Depth-first, pre-order search. Each child is compared by node reference before its own
		/// subtree is searched, so the cost grows with the number of items visited.
		/// </summary>
		VsHierarchyNode FindItem ( INode node, VsHierarchyNode parent )
		{
			if ( parent == null )
				return null;

			for ( VsHierarchyNode child = parent.FirstChild; child != null;
				child = child.NextSibling )
			{
				if (( child is VsProjectItem ) &&
						( ((VsProjectItem)child).Node == node ) )
					return child;

				VsHierarchyNode x = FindItem ( node, child );
				if ( x != null )
					return x;
			}

			return null;
		}

		/// <summary>
		/// Builds items for every model child under rootItem, recursing into each new item. When
		/// rootItem is this project, the existing children and the moniker map are cleared first,
		/// so the call acts as a full rebuild.
		/// </summary>
		void RefreshItems ( VsHierarchyNode rootItem, INode rootNode )
		{
			if ( rootItem == this )
			{
				this.RemoveChildren(false);
				this.itemsWithMoniker.Clear();

				// The project item itself is refreshed only on the top-level call; recursive calls
				// refresh each child as it is created instead.
				RefreshNode(this, rootNode, false);
			}

			IList nodes = projectModel.GetChildren( rootNode );

			if (nodes != null)
			{
				for (int i=0; i<nodes.Count; i++)
				{
					INode node = nodes[i] as INode;

					// Children that are not INode instances are skipped and get no item.
					if ( node == null )
						continue;

					VsProjectItem item = CreateProjectItem ( node );

					// Refreshed before AddItem so that caption, icon and moniker are already set
					// when the item joins its parent.
					RefreshNode ( item, node, false );
					rootItem.AddItem ( item );

					RefreshItems ( item, node );
				}
			}
		}
		

		/// <summary>
		/// Items whose node is gone are removed. Every remaining child, expanded or collapsed, is
		/// walked recursively.
		/// </summary>
		void RefreshChildren(VsHierarchyNode item)
		{
			// GetNode returns null for items whose node is gone, so such items are removed by
			// their parent's loop before this method would be called on them.
			RefreshNode(item, GetNode(item), true);

			VsHierarchyNode child = item.FirstChild;

			while (child != null)
			{
				INode child_node = GetNode(child);

				if (child_node == null)
				{
					// The next sibling is read before RemoveItem unlinks the child, because
					// afterwards the child can no longer lead to it.
					VsHierarchyNode next = child.NextSibling;
					item.RemoveItem(child, false);
					child = next;
				}
				else
				{
					RefreshChildren(child);

					child = child.NextSibling;
				}
			}
		}

		/// <summary>
		/// Copies a model node's state onto a hierarchy item: caption, the removable, renamable and
		/// expandable flags, icon and moniker. When changeUI is true, each value that actually
		/// changed is reported to the shell through OnNotify.
		/// </summary>
		void RefreshNode(VsHierarchyNode item, INode node, bool changeUI)
		{
			// A new item gets its node bound here; an item that already holds a node keeps it.
			if ((item is VsProjectItem) && (((VsProjectItem)item).Node == null))
				((VsProjectItem)item).Node = node;

			// The caption is reported under both Caption and Name, because the shell reads the
			// item name from either property.
			if (item.Caption != node.Text)
			{
				item.Caption = node.Text;
				if (changeUI)
				{
					OnNotify(VsHierNotify.PropChanged, item, VsHIProperty.Caption);
					OnNotify(VsHierNotify.PropChanged, item, VsHIProperty.Name);
				}
			}

			item.Removable = node.CanDeleteNode;
			item.Renamable = node.CanEditText;
			item.Expandable = !node.IsAlwaysLeaf;

			// GetImageIndex returns a cached image list slot when one matches, so the icon
			// notification is sent only when the slot really differs.
			VsHierarchyNode.ImageIndex icon = new VsHierarchyNode.ImageIndex(GetImageIndex(node));
			if (item.Icon.Index != icon.Index)
			{
				item.Icon = icon;

				if (changeUI)
				{
					OnNotify(VsHierNotify.PropChanged, item, VsHIProperty.IconIndex);
					OnNotify(VsHierNotify.PropChanged, item, VsHIProperty.OpenFolderIconIndex);
				}
			}

			// For the root, the moniker is the project path. A change of path while changeUI is
			// true is passed on to the solution through RenameProject.
			if (item.ItemId == VSConstants.VSITEMID_ROOT)
			{
				if (node is ProjectNode)
				{
					string oldName = item.Moniker;
					item.Moniker = ((ProjectNode)node).ProjectPath;

					if ( oldName != item.Moniker )
						if ( changeUI )
							RenameProject ( oldName );

					((ProjectNode)rootNode).CanDeleteNode = true;
					Removable = true;
				}
			}
			else if ((node is IFileSystemObject) && (item.Moniker != ((IFileSystemObject)node).Path))
			{
				item.Moniker = ((IFileSystemObject)node).Path;
				if ( changeUI )
					OnNotify(VsHierNotify.PropChanged, item, VsHIProperty.SaveName);

			}

			if ( changeUI )
				OnNotify(VsHierNotify.PropChanged, item, VsHIProperty.BrowseObject);
		}

		/// <summary>
		/// Returns the image list slot for a node's icon combined with its overlay. For example,
		/// two nodes with IconIndex 7 and OverlayIndex 0 share one slot: the first call adds the
		/// image and caches it, and the second finds it in imageIndexes[7].
		/// </summary>
		int GetImageIndex ( INode node )
		{
			object id = null;
			// The cache is keyed by icon index; each list then tells apart the overlay variants of
			// that icon.
			ArrayList items = (ArrayList)imageIndexes[node.IconIndex];

			if (items != null)
				for (int i =0; i < items.Count; i++)
				{
					ImageData imgData = (ImageData)items[i];
					if (imgData.OverlayIndex == node.OverlayIndex)
					{
						id = imgData.ImageListIndex;
						break;
					}
				}

			if (id == null)
			{
				Image img = ServiceManager.ImageRepository.GetImage(node.IconIndex);
				// Only overlay indexes of 215 or more are drawn on top. The base image is cloned
				// first so that the image held by the repository is not painted over.
				if (node.OverlayIndex >= 215)
				{
					//Use the overlayindex
					img = (Image)img.Clone();
					Image over = ServiceManager.ImageRepository.GetImage(node.OverlayIndex);
					Graphics gr = Graphics.FromImage(img);
					gr.DrawImage(over, 0, 0);
				}

				// ImageList.Images.Add with a colour uses that colour as the transparency mask and
				// returns the index of the new image.
				id = ImageList.Images.Add(
						img, Color.Fuchsia);

				if (items == null)
					items = new ArrayList(0);

				ImageData data = new ImageData(img, (int)id, node.OverlayIndex);

				items.Add(data);
				imageIndexes[node.IconIndex] = items;

				// Marks the image list as changed so that the next NotifyForIcon tells the shell
				// to reload it.
				indexesChanged = true;
			}

			return (int)id;
		}

		/// <summary>
		/// Sends at most one IconImgList notification per batch of new images; the node event
		/// handlers call it after they refresh items.
		/// </summary>
		void NotifyForIcon()
		{
			if (indexesChanged)
			{
				OnNotify(VsHierNotify.PropChanged, this, VsHIProperty.IconImgList);
				indexesChanged = false;
			}
		}

		/// <summary>
		/// Tells the shell that the project directory may have changed and informs the solution of
		/// the rename. Moniker must already hold the new path, because it is passed as the new
		/// name.
		/// </summary>
		void RenameProject ( string oldName )
		{
			OnNotify(VsHierNotify.PropChanged, this, VsHIProperty.ProjectDir);

			IVsSolution sol = (IVsSolution)systemServiceProvider.GetService(typeof(SVsSolution));
			sol.OnAfterRenameProject(this, oldName, Moniker, 0);
		}

		/// <summary>
		/// Case-insensitive test; GenerateUniqueItemName and AddItemWithSpecific use it to turn
		/// snippet names into .sql file names.
		/// </summary>
		bool CheckSnippetExtension ( string extension )
		{
			return extension.ToLower() == ".snippet";
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Opens each selected item. A node whose OnDoubleClick returns true has handled the
		/// request itself, and the loop moves on to the next item. Plain monikers with a .sql or
		/// .qry extension end the whole call with 0 at that point, so any later selected items are
		/// not opened.
		/// </summary>
		int Open ( Guid logicalView )
		{
			ArrayList sel = GetSelectedItems();

			for (int i = 0; i < sel.Count; i++)
			{
				VsHierarchyNode item = sel[i] as VsHierarchyNode;

				if ( GetNode ( item ).OnDoubleClick() )
					continue;

				if (DocumentHelper.IsPlainMoniker(item.Moniker))
				{
					string ex = Path.GetExtension(item.Moniker);
					if (ex == ".sql" || ex == ".qry")
						return 0;
				}

				IVsWindowFrame winFrame = null;

				// Only items that reach this point are opened through the base OpenItem; the
				// window frame it returns, if any, is shown.
				OpenItem ( item.ItemId, ref logicalView, 
					IntPtr.Zero, out winFrame );
				if ( winFrame != null )
					winFrame.Show();
			}

			return 0;
		}

		void SetAsStartupProject(object sender, EventArgs e)
		{
			IVsSolutionBuildManager mgr = (IVsSolutionBuildManager)
				systemServiceProvider.GetService(typeof(SVsSolutionBuildManager));
			mgr.set_StartupProject(this);
		}

		/// <summary>
		/// Closes the project as a solution element with the UnloadCloseOptions flags. It serves
		/// both as the Unload Project command and as the handler of the context menu entry added in
		/// Exec.
		/// </summary>
		void UnloadProject(object sender, EventArgs e)
		{
			IVsSolution sol = (IVsSolution)systemServiceProvider.GetService(typeof(SVsSolution));
			sol.CloseSolutionElement(UnloadCloseOptions, this, 0);
		}

		#endregion

		#region Project methods override

		/// <summary>
		/// This is the extension that must be used in an Add Existing File operation 
		/// to filter the list of the files that can be selected form the file system and added to the current project.
		/// </summary>
		public override string FormatList
		{
			// The filter string comes from the project factory, so all projects made by one
			// factory share it.
			get { return projectFactory.Filter; }
		}

		public override ImageList ImageList
		{
			get
			{
				return imageList;
			}
		}

		/// <summary>
		/// This is called by the factory in its CreateProject to initialize the project node.
		/// </summary>
		public override void Initialize(string fileName, bool fNew)
		{
			// Creates the model and connects it to the project manager's hierarchy window and back
			// to this project. The isNew argument passed here is always false, whatever fNew
			// holds.
			projectModel = CreateNativeProject(projectFactory, fileName, false);
			projectModel.HierarchyWindow =
				(IHierarchyWindow)((IToolWindow)ServiceManager.ProjectManager.Window).HostedControl;

			projectModel.VsProjectHandle = this;

			// The model's first top-level child, index 0 under a null parent, is taken as the
			// project's root node.
			rootNode = projectModel.GetChild((INode)null, 0);
			Name = Path.GetFileNameWithoutExtension(fileName);

			Expanded = false;
			ExpandedByDefault = false;
		}

		/// <summary>
		/// Returns true without reading the file.
		/// </summary>
		public override bool Load ( string filename, bool fReadOnly )
		{
			return true;
		}

		/// <summary>
		/// An empty or null filename means save in place. If the model refuses to save, the project
		/// path and the moniker go back to the old path and false is returned.
		/// </summary>
		public override bool Save(string filename, bool fSaveCopy)
		{
			// For example, Save(null, false) with Moniker "a.dbp" skips the path change and only
			// asks the model to save. Save("b.dbp", false) sets the path and the moniker to b.dbp,
			// and after a successful save it reports the rename from a.dbp.
			if ( filename == null || filename == String.Empty )
				filename = Moniker;

			string old = Moniker;

			if (filename != old)
			{
				((ProjectNode) rootNode).SetProjectPath(filename, fSaveCopy, true);
				if (!fSaveCopy)
					Moniker = filename;
			}

			// The outcome of the model's OnSave decides between reporting the rename and rolling
			// back.
			if (projectModel.OnSave(ProjectSaveMode.None))
			{
				if (old != Moniker)
					RenameProject ( old );
			}
			else
			{
				if (filename != old)
					((ProjectNode) rootNode).SetProjectPath(old, fSaveCopy, true);
				Moniker = old;    // Restore the project path to the original name.
				return false;
			}

			return true;
		}

		public override uint AllocateItemId(VsHierarchyNode item)
		{
			return base.AllocateItemId(item);
		}

		#endregion
		#region Hierarchy methods override

		/// <summary>
		/// The ObjectProperty id returns the model factory's Provider; every other id falls through
		/// to the base class.
		/// </summary>
		public override bool GetProperty(VsHIProperty propId, out object pvar)
		{
			if (propId == ObjectProperty)
			{
				pvar = projectModel.Factory.Provider;
				return true;
			}
			return base.GetProperty(propId, out pvar);
		}

		/// <summary>
		/// Answers item properties from the model node. Items without a node are left entirely to
		/// the base class.
		/// </summary>
		public override bool GetItemProperty(VsHierarchyNode item, VsHIProperty propId, out object pvar)
		{
			pvar = null;
			INode node = GetNode(item);

			if (node == null)
				return base.GetItemProperty(item, propId, out pvar);

			switch (propId)
			{
				case ParentHierarchyProperty:
					// For the root, the parent hierarchy is the model; any other item reports the
					// hierarchy its node belongs to.
					if (item.ItemId == VSConstants.VSITEMID_ROOT)
						pvar = projectModel;
					else
						pvar = node.ParentHierarchy;
					break;

				case ExtObjectProperty:
					pvar = node;
					break;

				case VsHIProperty.Expandable:
					// An item is reported as expandable only when its node may have children and
					// at least one child item already exists.
					pvar = !node.IsAlwaysLeaf && item.FirstChild != null;
					break;

				// The save name is answered from the item's document object, and only for
				// VsProjectItem instances; other items report false.
				case SaveNameProperty:
					if ( item is VsProjectItem )
					{
						pvar = ((VsProjectItem)item).Document;
						return true;
					}

					return false;

				// Label editing shows the node's EditText, which may differ from the displayed
				// caption; nodes that cannot be renamed report false.
				case VsHIProperty.EditLabel:
					if (node.CanEditText)
					{
						pvar = node.EditText;
						return true;
					}

					return false;

				case VsHIProperty.BrowseObject:
					pvar = node.GetBrowseObject();

					if (pvar == null)
						return false;

					return true;

				default:
					return base.GetItemProperty(item, propId, out pvar);
			}

			return true;
		}

		/// <summary>
		/// Handles the save name and the label text before the base class runs, then copies the
		/// Expanded state back to the node after the base class has stored it on the item.
		/// </summary>
		public override bool SetItemProperty(VsHierarchyNode item, VsHIProperty propId, object var)
		{
			INode node = GetNode(item);

			switch (propId)
			{
				case SaveNameProperty:
					if ( item is VsProjectItem )
						((VsProjectItem)item).Document = (IDocument)var;

					return true;

				case VsHIProperty.EditLabel:
					// The node may reject or adjust the new text. Reading it back and comparing
					// lets this method refuse the rename when the stored value differs.
					node.EditText = (string)var;
					if (node.EditText != (string)var)
						return false;
					OnNotify(VsHierNotify.PropChanged, item, VsHIProperty.BrowseObject);
					break;
			}

			bool ret = base.SetItemProperty(item, propId, var);

			switch (propId)
			{
				// Handled after base.SetItemProperty so that item.Expanded already holds the new
				// value when it is copied to the node.
				case VsHIProperty.Expanded:
					node.IsExpanded = item.Expanded;
					break;
			}

			return ret;
		}

		#endregion

		#region Project Methods

		public override VsProjCfgProvider CreateCfgProvider()
		{
			return null;
		}

		public override VsHierarchyNode CreateItem(string fileName, bool fCreateNew)
		{
			return null;
		}

		public override VsHierarchyNode GetDefaultNode(VsHierarchyNode item)
		{
			return null;
		}

		public override bool CanNodePersistItem(VsHierarchyNode node, VsHierarchyNode item)
		{
			return false;
		}

		/// <summary>
		/// Asks the node to confirm a deletion unless SilentActions is set. The model event
		/// handlers set SilentActions while they remove items the model already dropped, so no
		/// prompt appears in that case.
		/// </summary>
		public override int PreRemoveItem(VsHierarchyNode item, bool fDelete)
		{
			if ( !SilentActions )
			{
				INode node = GetNode ( item );

				if ( node != null && !node.ConfirmDeleteNode() )
					return VSConstants.OLE_E_PROMPTSAVECANCELLED;
			}

			return VSConstants.S_OK;
		}

		/// <summary>
		/// A project without a parent hierarchy cannot be removed. Otherwise the solution closes
		/// it, and only an S_OK result counts as success.
		/// </summary>
		public override bool RemoveFromParent(bool fDelete)
		{
			if (parentHierarchy == null)
				return false;

			IVsSolution sol = (IVsSolution)systemServiceProvider.GetService(typeof(SVsSolution));
			int retVal = sol.CloseSolutionElement(0, this, 0);

			if (retVal == VSConstants.S_OK)
				return true;

			return false;
		}

		/// <summary>
		/// Creates a new file from a template under the selected folder, or under the selected
		/// node's parent folder. Exactly one item must be selected. When no item name is given,
		/// nothing is created and success is reported.
		/// </summary>
		public override int AddItemWithSpecific(uint itemidLoc, VSADDITEMOPERATION dwAddItemOperation, 
			string pszItemName, uint cFilesToOpen, string[] rgpszFilesToOpen, 
			IntPtr hwndDlgOwner, uint grfEditorFlags, ref Guid rguidEditorType, 
			string pszPhysicalView, ref Guid rguidLogicalView, VSADDRESULT[] pResult)
		{
			ArrayList sel = GetSelectedItems();

			if (sel.Count != 1)
				return VSConstants.E_UNEXPECTED;

			INode node = GetNode ( sel[0] as VsHierarchyNode );
			ProjectFolder parent = node as ProjectFolder;

			if ( parent == null && node != null )
				parent = node.ParentNode as ProjectFolder;

			if ( parent == null )
				return VSConstants.E_INVALIDARG;

			if (pszItemName != null)	// "template" file (New -> File)
			{
				// Only the clone-file operation is accepted for the template path.
				if (dwAddItemOperation != VSADDITEMOPERATION.VSADDITEMOP_CLONEFILE)
					return VSConstants.E_INVALIDARG;

				string template = rgpszFilesToOpen[0];
				string name = pszItemName;

				// An open document or an existing project file with the same name stops the
				// operation; this is reported through pResult as a failure while the call still
				// returns S_OK.
				if (ServiceManager.Documents.FindDocument(name) != null)
				{
					ServiceManager.Messages.ShowWarning(null,
						ResourceStrings2.DocumentAlreadyOpen(), name);

					pResult[0] = VSADDRESULT.ADDRESULT_Failure;
					return VSConstants.S_OK;
				}

				if ( projectModel.GetFileByMoniker(name, false) != null )
				{
					ServiceManager.Messages.ShowWarning (
						null, String.Format(ResourceStrings2.DocumentExistsInProject(), name, 
								projectModel.Name));

					pResult[0] = VSADDRESULT.ADDRESULT_Failure;
					return VSConstants.S_OK;
				}

				ProjectFile file = new ProjectFile(
						name, (ProjectNode)rootNode);

				file.ParentNode = parent;

				// A .snippet template does not produce a .snippet file; a unique .sql name is made
				// in the same directory instead.
				if (CheckSnippetExtension(Path.GetExtension(name)))
					name = DocumentHelper.MakeUniqueFileName(projectModel,
							Path.GetDirectoryName(name), ".sql");
	
				IDocument newDoc = ServiceManager.Documents.CreateDocument ( name,
						projectFactory.Provider, ConfigRes.Text, true,
						(IHierarchy)projectModel, (INode)file );

				if (newDoc == null)
					return VSConstants.E_FAIL;

				// The visible name stays as the user typed it, even when the file name was changed
				// to .sql, and the document is marked modified so that it will be saved.
				newDoc.Name = pszItemName;
				((IModifiable)newDoc).Modified = true;

				IDocumentWindow docWin = ServiceManager.Windows
					.CreateDocumentWindow(newDoc);

				// The file is added to the model here; the model's NodeAdded event then creates
				// the matching hierarchy item through NativeProject_NodeAdded.
				projectModel.AddObject(file);

				// The snippet is inserted into the text view only when a document window was
				// created and the template itself is a snippet.
				if (docWin != null && CheckSnippetExtension(
						Path.GetExtension(template)))
				{
					ITextEditor editor = newDoc.Views[ConfigRes.Text].Control as
						ITextEditor;

					if (editor != null)
						editor.InsertCodeSnippet(template);
				}
			}

			pResult[0] = VSADDRESULT.ADDRESULT_Success;
			return VSConstants.S_OK;
		}

		/// <summary>
		/// For example, pszExt ".snippet" with root "Query" asks DocumentHelper for a unique name
		/// with the .sql extension.
		/// </summary>
		public override int GenerateUniqueItemName(uint itemidLoc, string pszExt, 
			string pszSuggestedRoot, out string pbstrItemName)
		{
			if (CheckSnippetExtension(pszExt))
				pszExt = ".sql";

			pbstrItemName = DocumentHelper.MakeUniqueFileName(projectModel,
					pszSuggestedRoot, pszExt);
			return VSConstants.S_OK;
		}

		public override bool OpenItemEditor(VsHierarchyNode item, Guid logicalView)
		{
			IVsUIShellOpenDocument vsOpendoc = systemServiceProvider.GetService(
					typeof(SVsUIShellOpenDocument)) as IVsUIShellOpenDocument;
			uint flags = 0;

			// The user-choose view opens the Open With dialog on the primary view; any other view
			// uses the ChooseEditorFlags value.
			if ( logicalView == VSConstants.LOGVIEWID_UserChooseView )
			{
				flags |= OpenWithDialogFlags;
				logicalView = VSConstants.LOGVIEWID_Primary;
			}
			else
				flags = ChooseEditorFlags;

			IVsWindowFrame docFrame = null;

			vsOpendoc.OpenStandardEditor(flags, item.Moniker, ref logicalView, 
				"%3", this, item.ItemId, IntPtr.Zero, serviceProvider, out docFrame );

			if ( docFrame != null )
				docFrame.Show();

			// The frame is stored on the item even when it is null.
			item.WindowFrame = docFrame;

			return true;
		}

		#endregion

		#region Event handlers

		/// <summary>
		/// When hierarchy events are enabled, removing an item also deletes its model node and
		/// closes its document window.
		/// </summary>
		protected override void OnItemRemoved(VsHierarchyNode item)
		{
			if (EnableHierEvents)
			{
				VsProjectItem pitem = item as VsProjectItem;
			
				if (pitem != null)
				{
					INode nNode = pitem.Node;
					if (nNode != null)
					{
						IHierarchy hier = nNode.ParentHierarchy;
						if (hier != null)
						{
							// The node reference is cleared before DeleteNode. The model's
							// NodeDeleted event then finds no item holding the node, so
							// NativeProject_NodeDeleted does not remove this item a second time.
							pitem.Node = null;

							if (nNode.ParentNode != null)
							{
								try
								{
									hier.DeleteNode (nNode);
								}
								catch
								{
									// If the model refuses the deletion, the item gets its node
									// back before the exception is passed on, so the mirror still
									// matches the model.
									pitem.Node = nNode;
									throw;
								}
							}
						}
					}

					if (pitem.Document != null && pitem.Document.Window != null)
					{
						pitem.Document.Window.Close();
						// The document is read again after Close, because closing the window can
						// already clear it.
						if (pitem.Document != null)
						{
							pitem.Document = null;
						}
					}
				}
			}

			base.OnItemRemoved(item);
		}

		#endregion

		#region IPersistFileFormat Members

		public override int IsDirty(out int pfIsDirty)
		{
			// The dirty state comes only from the model's Modified flag.
			pfIsDirty = projectModel.Modified ? 1 : 0;
			return VSConstants.S_OK;
		}

		#endregion
		#region Project Close

		public override int Close()
		{
			if ( projectModel != null )
			{
				// The model is told to close and its link back to this project is cut; later drag
				// calls see a null model and return E_UNEXPECTED.
				projectModel.OnClose();
				projectModel.VsProjectHandle = null;
				projectModel = null;
			}

			return VSConstants.S_OK;
		}

		#endregion
		#region Exec

		/// <summary>
		/// Only commands the base class reports as unknown or unsupported are evaluated here, and
		/// only the first entry of prgCmds is examined.
		/// </summary>
		public override int QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
		{
			int result = base.QueryStatus(ref pguidCmdGroup, cCmds, prgCmds, pCmdText);
			if (result == VSConstants.OLECMDERR_E_UNKNOWNGROUP ||
					result == VSConstants.OLECMDERR_E_NOTSUPPORTED)
			{
				prgCmds[0].cmdf = 0;

				if (cCmds < 1)
					return VSConstants.OLECMDERR_E_UNKNOWNGROUP;

				if (pguidCmdGroup == VsMenus.guidStandardCommandSet97)
				{
					switch (prgCmds[0].cmdID)
					{
						case cmdidSave:
						case cmdidSaveAs:
							prgCmds[0].cmdf = Supported | Enabled;
							break;
						case cmdidAddNewItem:
						case cmdidAddExistingItem:
							// Adding is shown only when one item is selected and it, or its
							// parent, is a ProjectFolder; it is disabled while the model is
							// deploying.
							ArrayList sel = GetSelectedItems();
							INode node = sel.Count == 1 ? GetNode ( sel[0] as VsHierarchyNode ) : null;

							if ( node is ProjectFolder || ( node != null && node.ParentNode is ProjectFolder ) )
							{
								prgCmds[0].cmdf = Supported;

								if ( !projectModel.IsDeploying )
									prgCmds[0].cmdf |= Enabled;
							}
							else
								prgCmds[0].cmdf = Supported | Invisible;

							break;
						case cmdidUnloadProject:
							ArrayList items = GetSelectedItems();

							// Unload is offered only when the project item itself is the single
							// selection.
							if (items.Count == 1 && items[0] == this)
							{
								prgCmds[0].cmdf = Supported;

								if (!projectModel.IsDeploying)
									prgCmds[0].cmdf |= Enabled;
							}
							else
								prgCmds[0].cmdf = 0;
							break;
						default:
							return VSConstants.OLECMDERR_E_UNKNOWNGROUP;
					}

					return VSConstants.S_OK;
				}
				else if (pguidCmdGroup == VsMenus.guidStandardCommandSet2K)
					return VSConstants.OLECMDERR_E_UNKNOWNGROUP;
				else if (pguidCmdGroup == VsMenus.guidVsUIHierarchyWindowCmds)
					return VSConstants.OLECMDERR_E_UNKNOWNGROUP;
				else if ( pguidCmdGroup == CommandGuids.ProjectGuid )
				{
					// Every command of the project group starts as Supported; each case then adds
					// Enabled or Invisible.
					prgCmds[0].cmdf = Supported;
						
					switch ( prgCmds[0].cmdID )
					{
						case cmdidRefresh :
							if ( !projectModel.IsDeploying )
								prgCmds[0].cmdf |= Enabled;
							break;
						case cmdidDeploy :
							// Deploy also needs a connection to have been chosen.
							if ( !projectModel.IsDeploying && projectModel.Connection != null )
								prgCmds[0].cmdf |= Enabled;
							break;
						// Cancel is enabled while a deployment runs and hidden otherwise.
						case cmdidCancelDeploy :
							if ( projectModel.IsDeploying )
								prgCmds[0].cmdf |= Enabled;
							else 
								prgCmds[0].cmdf |= Invisible;
							break;
						case cmdidChooseConnection :
							if ( !projectModel.IsDeploying )
								prgCmds[0].cmdf |= Enabled;
							break;
						case cmdidAdd :
							ArrayList cbiNode = GetSelectedItems();
							INode ciNode = cbiNode.Count == 1 ? GetNode ( cbiNode[0] as VsHierarchyNode ) : null;

							if ( ciNode is ProjectFolder || ( ciNode != null && ciNode.ParentNode is ProjectFolder ) )
							{
								if ( !projectModel.IsDeploying )
									prgCmds[0].cmdf |= Enabled;
							}
							else
								prgCmds[0].cmdf |= Invisible;
							break;
						case cmdidDelete :
							ArrayList gbi = GetSelectedItems();
							INode gItem = gbi.Count == 1 ? GetNode ( gbi[0] as VsHierarchyNode ) : null;

							// Delete is visible for a node that can be deleted or any ProjectFile.
							// The project root stays visible but disabled.
							if ( gItem != null && ( gItem.CanDeleteNode || gItem is ProjectFile ) )
							{
								if ( !projectModel.IsDeploying && !( gItem is ProjectNode ) )
									prgCmds[0].cmdf |= Enabled;
							}
							else
								prgCmds[0].cmdf |= Invisible;
							break;
						case cmdidExportScript :
							if ( !projectModel.IsDeploying )
								prgCmds[0].cmdf |= Enabled;
							break;
						default :
							return VSConstants.OLECMDERR_E_NOTSUPPORTED;
					}

					return VSConstants.S_OK;
				}
				else
					return VSConstants.OLECMDERR_E_UNKNOWNGROUP;
			}

			return result;
		}

		/// <summary>
		/// Like QueryStatus, this runs only after the base class reports the command as unknown or
		/// unsupported, and it mirrors the command sets QueryStatus enables.
		/// </summary>
		public override int Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
		{
			int result = base.Exec (ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut);
			if (result == VSConstants.OLECMDERR_E_UNKNOWNGROUP ||
					result == VSConstants.OLECMDERR_E_NOTSUPPORTED)
			{
				if (pguidCmdGroup == VsMenus.guidStandardCommandSet97)
				{
					if (nCmdID == cmdidAddNewItem)
					{
						ArrayList sel_items = GetSelectedItems();

						if (sel_items.Count != 1)
							return VSConstants.OLECMDERR_E_NOTSUPPORTED;

						VsProject prj = this;
						Guid guid = prj.ProjectType;
						uint flags = AddNewItemDialogFlags;

						int y;
						string eName = String.Empty, eLogView = String.Empty;

						IVsAddProjectItemDlg dlg = systemServiceProvider.GetService(typeof(IVsAddProjectItemDlg))
							as IVsAddProjectItemDlg;
						// Opens the shell's Add New Item dialog for the selected item. A chosen
						// template comes back through AddItemWithSpecific.
						dlg.AddProjectItemDlg((sel_items[0] as VsHierarchyNode).ItemId, ref guid,
							prj, flags, null, null, ref eName, ref eLogView, out y);

						return VSConstants.S_OK;
					}
					else if (nCmdID == cmdidAddExistingItem)
					{
						ArrayList sel_items = GetSelectedItems();

						if (sel_items.Count != 1)
							return VSConstants.OLECMDERR_E_NOTSUPPORTED;

						INode item = GetNode(sel_items[0] as VsHierarchyNode);
						ProjectFolder folder = item as ProjectFolder;

						if (folder == null && item != null)
							folder = item.ParentNode as ProjectFolder;

						if (folder == null)
							return VSConstants.OLECMDERR_E_NOTSUPPORTED;

						// Adding existing files is handed to the selected folder, or to the
						// selected node's parent folder.
						folder.AddItems(false);
						return VSConstants.S_OK;
					}
					else if (nCmdID == cmdidOpen ||
						nCmdID == cmdidOpenWith)
					{
						ArrayList sel_nodes = GetSelectedItems();
						Guid logView = VSConstants.LOGVIEWID_Primary;

						if (nCmdID == cmdidOpenWith)
							logView = VSConstants.LOGVIEWID_UserChooseView;

						IVsWindowFrame winFrame;
						// Only the first selected item is opened. If no window frame results, the
						// OpenItem result is returned instead of S_OK.
						int ret = OpenItem((sel_nodes[0] as VsHierarchyNode).ItemId, ref logView, 
							IntPtr.Zero, out winFrame);

						if (winFrame != null)
							winFrame.Show();
						else
							return ret;

						return VSConstants.S_OK;
					}
					else if (nCmdID == cmdidUnloadProject)
					{
						UnloadProject(null, null);
						return VSConstants.S_OK;
					}
					else
						return VSConstants.OLECMDERR_E_UNKNOWNGROUP;
				}
				else if (pguidCmdGroup == VsMenus.guidStandardCommandSet2K)
					return VSConstants.OLECMDERR_E_UNKNOWNGROUP;
				else if (pguidCmdGroup == VsMenus.guidVsUIHierarchyWindowCmds) 
				{
					switch (nCmdID)
					{
						case cmdidRightClick:
							ArrayList selItems = GetSelectedItems();

							// A context menu is built only for a single selection.
							if (selItems.Count == 1)
							{
								ArrayList menuItems = new ArrayList();

								for (int i=0; i < selItems.Count; i++)
								{
									INode node = GetNode((VsHierarchyNode)selItems[i]);

									if (node != null)
									{
										IList cMenuItems = projectModel.GetContextMenuItems(node);

										if (cMenuItems != null && cMenuItems.Count > 0)
											for (int k = cMenuItems.Count - 1; k >= 0; k--)
											{
												int j = 0;
												for (; j < menuItems.Count; j++)
												{
													if (((MenuItem)((ContextMenuItem)menuItems[j])).Text ==
														((MenuItem)((ContextMenuItem)cMenuItems[k])).Text)
														break;
												}

												if (j == menuItems.Count)
												{
													if (k == cMenuItems.Count - 1)
														((ContextMenuItem)cMenuItems[k]).BeginGroup = true;

													menuItems.Add(cMenuItems[k]);
												}
											}

										// The root node gets an extra Unload Project entry,
										// inserted before the last menu item.
										if (node == rootNode) // Root node ?
										{
											ContextMenuItem cmi = new ContextMenuItem(
												"Unload Project", -1, true, new
												EventHandler(UnloadProject));
	
											menuItems.Insert(menuItems.Count - 1, cmi);
										}
									}
								}
		
								if (menuItems.Count > 0)
								{
									// pvaIn holds the click position packed into one number, x in
									// the low 16 bits and y above them; for example 0x00C80064
									// gives the point (100, 200).
									object o = Marshal.GetObjectForNativeVariant(pvaIn);
									uint loc = (uint)o;
									Point pt = new Point((int)(loc & 0xFFFF), (int)((loc & ~0xFFFF)>>16));
									ServiceManager.CommandBars.ShowDynamicPopup(pt, menuItems);
								}
							}

							return VSConstants.S_OK;

						case cmdidDoubleClick:
						case cmdidEnterKey:
							// A double click and the Enter key both open the selected items in
							// their primary view.
							return Open ( VSConstants.LOGVIEWID_Primary );

						default:
							return VSConstants.OLECMDERR_E_UNKNOWNGROUP;
					}
				}
				else if ( pguidCmdGroup == CommandGuids.ProjectGuid )
				{
					switch ( nCmdID )
					{
						case cmdidRefresh :
							projectModel.RefreshModified();
							break;

						case cmdidDeploy :
							projectModel.Deploy();
							break;

						case cmdidCancelDeploy :
							projectModel.CancelDeploy();
							break;

						case cmdidChooseConnection :
							projectModel.ChooseConnection();
							break;

						case cmdidAdd :
							ArrayList sbi = GetSelectedItems();
							INode item = sbi.Count == 1 ? GetNode ( sbi[0] as VsHierarchyNode ) : null;
							projectModel.AddItem ( item, true, true );
							break;

						case cmdidDelete :
							ArrayList gbi = GetSelectedItems();
							INode gItem = gbi.Count == 1 ? GetNode ( gbi[0] as VsHierarchyNode ) : null;

							// Files are removed through their own DeleteFromHierarchy; other nodes
							// are deleted through the hierarchy window.
							if ( gItem is ProjectFile )
								((ProjectFile)gItem).DeleteFromHierarchy();
							else
								projectModel.HierarchyWindow.DeleteNode ( gItem );
							break;

						case cmdidExportScript :
							projectModel.ExportDeployScript();
							break;

						default :
							return VSConstants.OLECMDERR_E_NOTSUPPORTED;
					}

					return VSConstants.S_OK;
				}
				else
					return VSConstants.OLECMDERR_E_UNKNOWNGROUP;
			}

			return result;
		}

		/// <summary>
		/// Handles one command of its own: itemid carries an IUnknown pointer to a model node, and
		/// the result is that node's item id. If the conversion fails, node stays null.
		/// </summary>
		public override int ExecCommand(uint itemid, ref Guid pguidCmdGroup, 
			uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
		{
			if (pguidCmdGroup == VsConfigRes.GuidCmdUIProject)
			{
				if (nCmdID == VsConfigRes.CmdIdGetItemIdFromNode)
				{
					IntPtr ptr = new IntPtr((int)itemid);
					INode node = null;
		
					try
					{
						node = (INode)Marshal.GetObjectForIUnknown(ptr);
					}
					catch
					{
					}

					return (int)GetItemId(FindItem(node));
				}
				else
					return VSConstants.OLECMDERR_E_NOTSUPPORTED;
			}
			else
				return base.ExecCommand(itemid, ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut);
		}

		#endregion
		#region UI Events

		/// <summary>
		/// Adds an item for a node the model has just added, if its parent is mirrored. It goes
		/// first when the previous sibling is null or the node itself, and last otherwise.
		/// </summary>
		void NativeProject_NodeAdded(object sender, NodeAddedEventArgs e)
		{
			VsHierarchyNode parent = FindItem(e.ParentNode);

			if ( parent != null )
			{
				VsProjectItem item = CreateProjectItem ( e.NewNode );

				RefreshNode(item, e.NewNode, false);

				if (e.PrevSiblingNode == e.NewNode || e.PrevSiblingNode == null)
					parent.InsertItem(item, 0);
				else
					parent.AddItem(item);
				
				NotifyForIcon();
			}

			// Every node change marks the project dirty, even when no mirrored item was found.
			Dirty = true;
		}

		void NativeProject_NodeDeleted(object sender, NodeEventArgs e)
		{
			VsHierarchyNode item = FindItem(e.Node);
			if ( item != null && item.Parent != null )
			{
				// SilentActions suppresses the deletion prompt in PreRemoveItem, because the model
				// has already deleted the node.
				SilentActions = true;
				item.Parent.RemoveItem(item,false);
				SilentActions = false;
			}

			Dirty = true;
		}

		void NativeProject_NodeChanged(object sender, NodeEventArgs e)
		{
			VsHierarchyNode item = FindItem(e.Node);
			if ( item != null )
			{
				RefreshNode(item, e.Node, true);
				NotifyForIcon();
			}

			Dirty = true;
		}

		/// <summary>
		/// Only asks the shell to reload the item's children; the mirror tree itself is not
		/// changed.
		/// </summary>
		void NativeProject_NodeChildrenInvalidated(object sender, NodeEventArgs e)
		{
			VsHierarchyNode item = FindItem(e.Node);
			if ( item != null )
				OnNotify(VsHierNotify.InvalidateItems, item);
		}

		/// <summary>
		/// Moves the item to its new place without rebuilding it. It is taken out of its parent's
		/// sequence, refreshed, and inserted right after the item of the new previous sibling.
		/// </summary>
		void NativeProject_NodeMoved(object sender, NodeAddedEventArgs e)
		{
			VsHierarchyNode node = FindItem(e.NewNode);
			VsHierarchyNode parent = FindItem(e.ParentNode);

			if ( node != null && parent != null )
			{
				// keep the selection
				bool selected = false;
				// A move would lose the selection, so a single selected item is remembered and
				// selected again through the hierarchy window at the end.
				ArrayList selection = GetSelectedItems();
				if (selection.Count == 1 && selection[0] == node)
					selected = true;

				SilentActions = true;
				// The shell is sent a removed and an added notification around the move, so it
				// redraws the item in its new position.
				NotifyNativeSink(VsHierNotify.ItemRemoved, node);
				node.Parent.RemoveChildFromSequence(node);

				RefreshNode(node, e.NewNode, false);

				VsHierarchyNode prev = FindItem(e.PrevSiblingNode);
				parent.InsertItemIntoSequence(node, parent.GetChildIndex(prev) + 1);

				NotifyNativeSink(VsHierNotify.ItemAdded, node);
				SilentActions = false;

				Dirty = true;

				if ( selected )
					projectModel.HierarchyWindow.SelectNode(e.NewNode, true);
			}
		}

		void NativeProject_NodeChildrenRemoved(object sender, NodeEventArgs e)
		{
			VsHierarchyNode node = FindItem(e.Node);

			if ( node != null )
			{
				// When the model node has no children left, and it is not the root, all child
				// items are dropped. Otherwise the children are reconciled with RefreshChildren.
				if ( e.Hierarchy.GetChildCount ( e.Node ) == 0 && node != this )
				{
					SilentActions = true;
					// EnableHierEvents is off during the removal so that OnItemRemoved does not
					// delete the model nodes again or close their documents.
					EnableHierEvents = false;
					node.RemoveChildren(false);
					EnableHierEvents = true;
					SilentActions = false;
					OnNotify(VsHierNotify.InvalidateItems, node);

				}
				else
				{
					EnableHierEvents = false;
					SilentActions = true;
					RefreshChildren(node);
					SilentActions = false;
					EnableHierEvents = true;

					OnNotify(VsHierNotify.InvalidateItems, node);
				}

				NotifyForIcon();
			}
		}

		#endregion
		#region DragNDrop

		/// <summary>
		/// Converts the shell data object once and stores it, so that DragOver and Drop can reuse
		/// it. The model decides the effect for the node under the cursor.
		/// </summary>
		public override int DragEnter(Microsoft.VisualStudio.OLE.Interop.IDataObject pDataObject, uint grfKeyState, uint itemid, ref uint pdwEffect)
		{
			pdwEffect = (uint)DragDropEffects.None;

			if (projectModel == null)
				return VSConstants.E_UNEXPECTED;

			INode dst = GetNode ( GetItem ( itemid ) );

			if ( dst == null )
				return VSConstants.E_FAIL;

			objectBeingDragged = DragDropHelper.ConvertDataObject (pDataObject);

			if (objectBeingDragged == null)
				return VSConstants.E_FAIL;

			DragDropEffects effect;
			int result = projectModel.DragEnter(objectBeingDragged, (int)grfKeyState, dst, out effect);
			pdwEffect = (uint)effect;
			return result;
		}

		/// <summary>
		/// The stored drag data is cleared before the null check, so it is dropped even when the
		/// model is already gone.
		/// </summary>
		public override int DragLeave()
		{
			objectBeingDragged = null;

			if ( projectModel == null )
				return VSConstants.E_UNEXPECTED;

			int result = projectModel.DragLeave();
			return result;
		}

		/// <summary>
		/// Needs a drag that DragEnter has started; without the stored data it returns E_UNEXPECTED
		/// with no effect.
		/// </summary>
		public override int DragOver(uint grfKeyState, uint itemid, ref uint pdwEffect)
		{
			pdwEffect = (uint)DragDropEffects.None;

			if ( projectModel == null || objectBeingDragged == null )
				return VSConstants.E_UNEXPECTED;

			INode dst = GetNode ( GetItem ( itemid ) );

			if ( dst == null )
				return VSConstants.E_FAIL;

			DragDropEffects effect;
			int result = projectModel.DragOver(objectBeingDragged, (int)grfKeyState, dst, out effect);
			pdwEffect = (uint)effect;
			return result;
		}

		/// <summary>
		/// Drops data from >another< project into this one.
		/// </summary>
		/// <param name="pDataObject">dataobject being dropped on us</param>
		/// <param name="grfKeyState">mousekeys held</param>
		/// <param name="itemid">item the data is dropped on</param>
		/// <param name="pdwEffect">effect we want to have for that drag</param>
		public override int Drop(Microsoft.VisualStudio.OLE.Interop.IDataObject pDataObject, uint grfKeyState, uint itemid, ref uint pdwEffect)
		{
			pdwEffect = (uint)DragDropEffects.None;

			if (projectModel == null || objectBeingDragged == null)
				return VSConstants.E_UNEXPECTED;

			INode dst = GetNode ( GetItem ( itemid ) );

			if ( dst == null )
				return VSConstants.E_FAIL;

			DragDropEffects effect;
			// The model receives both the target node and its parent; the stored drag data is
			// cleared after every drop that reaches this point.
			int result = projectModel.Drop(objectBeingDragged, (int)grfKeyState, dst.ParentNode, dst, out effect );
			pdwEffect = (uint)effect;
			objectBeingDragged = null;
			return result;
		}

		/// <summary>
		/// Offers the single selected project item as a drag source. Its node supplies the data
		/// object, and both copy and move are allowed.
		/// </summary>
		public override int GetDropInfo(out uint pdwOKEffects, out Microsoft.VisualStudio.OLE.Interop.IDataObject ppDataObject, out Microsoft.VisualStudio.Shell.Interop.IDropSource ppDropSource)
		{
			pdwOKEffects = 0;
			ppDataObject = null;
			ppDropSource = null;

			ArrayList sel = GetSelectedItems();

			if ( sel.Count != 1 )
				return VSConstants.E_FAIL;

			VsProjectItem item = sel[0] as VsProjectItem;

			if ( item == null )
				return VSConstants.E_FAIL;

			//Convert the internal object into an object that can be understood by the shell.
			ppDataObject = DragDropHelper.ConvertDataObject(((IHierarchyDropSource)item.Node).CreateDataObject() );

			if ( ppDataObject == null )
				return VSConstants.E_FAIL;

			pdwOKEffects = (uint)(DragDropEffects.Copy | DragDropEffects.Move);
			return VSConstants.S_OK;
		}

		/// <summary>
		/// Never cancels a drop; the drop is left to proceed.
		/// </summary>
		public override int OnBeforeDropNotify(Microsoft.VisualStudio.OLE.Interop.IDataObject pDataObject, uint dwEffect, out int pfCancelDrop)
		{
			pfCancelDrop = 0;
			return VSConstants.S_OK;
		}

		public override int OnDropNotify(int fDropped, uint dwEffects)
		{
			return VSConstants.S_OK;
		}

		#endregion
	}
}
