/*
 * Mirrors a native database project, a ProjectHierarchy tree of INode objects, as a project in the
 * Visual Studio solution hierarchy. The item tree is built recursively from the native root when
 * the project is constructed, and the native node events keep it in step afterwards. Each event
 * handler finds the matching item with a depth-first FindItem, then refreshes, inserts, moves or
 * removes items. During those changes the SilentActions and EnableHierEvents flags stop delete
 * prompts and stop removals from being carried back into the native tree. Icons from the shared
 * image repository are cached in one ImageList per icon and overlay pair, and shell requests for
 * properties, saving, adding items, drag and drop and commands are passed to the native project or
 * its nodes.
 */
using System;
using System.Collections;
using System.ServiceProcess;
using System.IO;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.Win32;
using JallaRel.XData;
using JallaRel.DbTools;
using JallaRel.DbTools.Projects;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Data;

namespace JallaRel.DbTools.Vs
{
    public class VsDatabaseProject : VsProject
    {
        /// <summary>
        /// HRESULT values that an OLE command target returns for an unsupported command and for an
        /// unknown command group. QueryStatus and Exec treat either one from the base class as the
        /// signal to try their own handling.
        /// </summary>
        private const int OLECMDERR_E_NOTSUPPORTED = unchecked((int)0x80040100);
        private const int OLECMDERR_E_UNKNOWNGROUP = unchecked((int)0x80040104);

        /// <summary>
        /// Cache of images already placed in the ImageList. Each key is a node IconIndex and each
        /// value is an ArrayList of ImageData, one entry per overlay index seen with that icon, so
        /// one icon can have several composed variants.
        /// </summary>
        Hashtable imageHash = new Hashtable();
        /// <summary>
        /// Set whenever GetIconIndex adds an image and cleared by UpdateImages after the shell is
        /// told. It starts true, so the first UpdateImages call always announces the image list.
        /// </summary>
        bool imagesDirtyBit = true;

        /// <summary>
        /// The constructor reads project and projectNode directly, so both must already be set when
        /// it runs. It hooks the native node events and then builds the whole item tree from the
        /// root node.
        /// </summary>
        public VsDatabaseProject(System.IServiceProvider sp, VsProjectFactory factory, string filename, bool load) :
            base(sp, factory, filename, load)
        {
            // Attach our project events
            nodeAdded = new NodeAddedEventHandler(NodeAdded);
            nodeDeleted = new NodeEventHandler(NodeDeleted);
            nodeChanged = new NodeEventHandler(NodeChanged);
            nodeChildrenInvalidated = new NodeEventHandler(NodeChildrenInvalidated);
            nodeMoved = new NodeAddedEventHandler(NodeMoved);
            nodeChildrenRemoved = new NodeEventHandler(NodeChildrenRemoved);
            // From here on, every native add, delete, change, move, child invalidation or child
            // removal reaches the matching handler in the Node event management region.
            project.NodeAdded += nodeAdded;
            project.NodeDeleted += nodeDeleted;
            project.NodeChanged += nodeChanged;
            project.NodeMoved += nodeMoved;
            project.NodeChildrenInvalidated += nodeChildrenInvalidated;
            project.NodeChildrenRemoved += nodeChildrenRemoved;

            // Setup image list
            imageList = new ImageList();
            // 32-bit depth keeps the alpha of repository images, every icon is 16 by 16, and
            // magenta pixels become transparent, the same colour as the Fuchsia that GetIconIndex
            // passes when adding images.
            imageList.ColorDepth = ColorDepth.Depth32Bit;
            imageList.ImageSize = new Size(16, 16);
            imageList.TransparentColor = Color.Magenta;

            // Passing the root item first clears any existing children and monikers, then
            // refreshes the root from projectNode and adds one item for each native descendant.
            UpdateNodeRec(this, projectNode);
        }

        #region Project management overrides

        /// <summary>
        /// Capability bit flags. Each constant is a distinct power of two, so several can be
        /// combined with | and tested with &amp;.
        /// </summary>
        internal const uint canDeployProjects = 1;
        internal const uint canAddFiles = 2;
        internal const uint canExportProjects = 4;
        internal const uint canConnect = 8;
        internal const uint canDeploy = 16;
        internal const uint canDisconnect = 32;


        /// <summary>
        /// The native hierarchy that this item tree mirrors. Initialize sets it and Close clears
        /// it, and many overrides below read it without a null check, so they expect to run between
        /// those two calls.
        /// </summary>
        internal ProjectHierarchy project;
        /// <summary>
        /// Root node of the native tree, taken in Initialize as the first child of the null parent.
        /// GetNode and FindItem map the root item to it.
        /// </summary>
        internal INode projectNode;

        internal ProjectHierarchy NativeProject
        {
            get { return project; }
        }

        /// <summary>
        /// Null when the root node is not a ProjectNode, because of the as cast.
        /// </summary>
        internal ProjectNode NativeProjectNode
        {
            get { return projectNode as ProjectNode; }
        }

        /// <summary>
        /// Factory hook for the native hierarchy. This version returns null, and Initialize uses
        /// the result at once, so a usable project comes from a derived class that overrides it.
        /// </summary>
        internal virtual ProjectHierarchy CreateNativeProject(IProjectFactory factory, string projectPath, bool isNew)
        {
            return null;
        }

        /// <summary>
        /// Delegates that the constructor attaches to the native project's node events.
        /// </summary>
        NodeAddedEventHandler nodeAdded;
        NodeEventHandler nodeDeleted;
        NodeEventHandler nodeChanged;
        NodeEventHandler nodeChildrenInvalidated;
        NodeAddedEventHandler nodeMoved;
        NodeEventHandler nodeChildrenRemoved;

        /// <summary>
        /// Every item built for a native node comes from this method, both during the initial build
        /// and in NodeAdded, so a derived class can return its own VsProjectItem subtype.
        /// </summary>
        public virtual VsProjectItem CreateProjectItem(INode node)
        {
            return new VsProjectItem(node);
        }

        /// <summary>
        /// Maps a native node to its item. The root node gives this project item, and any other
        /// node is found by a full depth-first search whose cost grows with the number of items.
        /// Null means no item holds that node.
        /// </summary>
        public VsHierarchyNode FindItem(INode node)
        {
            if (projectNode == node) return this;
            return FindItemRec(node, this);
        }

        /// <summary>
        /// Inverse of FindItem. The root item gives projectNode, a project item gives its Node link
        /// (null once OnItemRemoved has cleared it), and any other item gives null.
        /// </summary>
        public INode GetNode(VsHierarchyNode item)
        {
            if (item == this) return projectNode;
            if (item is VsProjectItem) return ((VsProjectItem)item).Node;
            return null;
        }

        /// <summary>
        /// Depth-first pre-order search: each child is tested before its own subtree, so the first
        /// match wins. Collapsed subtrees are searched too, because their items exist whether or
        /// not they are shown.
        /// </summary>
        VsHierarchyNode FindItemRec(INode node, VsHierarchyNode item)
        {
            if (item == null) return null;

            for (VsHierarchyNode n = item.FirstChild; n != null; n = n.NextSibling)
            {
                if ((n is VsProjectItem) && ((VsProjectItem)n).Node == node) return n;

                VsHierarchyNode c = FindItemRec(node, n);
                if (c != null) return c;
            }

            return null;
        }
        #endregion

        #region IHierarchy Members

        /// <summary>
        /// Builds items for a native subtree. For the root item it first discards all existing
        /// children and the moniker index, then refreshes the root's own properties without
        /// notifications. For any item it then adds one child item per INode child and recurses
        /// into it.
        /// </summary>
        void UpdateNodeRec(VsHierarchyNode item, INode node)
        {
            if (item == this)
            {
                RemoveChildren(false);
                itemsWithMoniker.Clear();
                UpdateNodeRec(this, node, false);
            }

            // A null list means no children, and entries that are not INode instances are skipped.
            IList children = project.GetChildren(node);
            if (children != null)
            {
                for (int n = 0; n < children.Count; n++)
                {
                    INode cn = children[n] as INode;
                    if (cn != null)
                    {
                        // The child's properties are set before AddItem and its own children are
                        // built after it, which gives a pre-order build of the whole subtree.
                        VsProjectItem childItem = CreateProjectItem(cn);
                        UpdateNodeRec(childItem, cn, false);
                        item.AddItem(childItem);
                        // This is the two-argument overload called with an item other than the
                        // root, so it only builds children and clears nothing.
                        UpdateNodeRec(childItem, cn);
                    }
                }
            }
        }

        /// <summary>
        /// This brings an existing subtree back in line with the native nodes. Any child whose node
        /// has gone is removed, and NextSibling is read before that removal. Every remaining child,
        /// expanded or collapsed, is walked in full.
        /// </summary>
        void RefreshNodeRec(VsHierarchyNode item)
        {
            // This item's own properties are refreshed, with notifications on, before its children
            // are checked.
            UpdateNodeRec(item, GetNode(item), true);
            VsHierarchyNode n = item.FirstChild;
            while (n != null)
            {
                INode cn = GetNode(n);
                // A child whose GetNode is null has lost its native node link.
                // NodeChildrenRemoved, the only caller, sets SilentActions and clears
                // EnableHierEvents first, so PreRemoveItem asks nothing and OnItemRemoved leaves
                // the native tree alone.
                if (cn == null)
                {
                    VsHierarchyNode t = n.NextSibling;
                    item.RemoveItem(n, false);
                    n = t;
                }
                else
                {
                    RefreshNodeRec(n);
                    n = n.NextSibling;
                }
            }
        }

        /// <summary>
        /// Copies one native node's state onto its item. With notify true each change is also
        /// reported to the shell. With notify false the values change silently, as in the initial
        /// build, NodeAdded and NodeMoved.
        /// </summary>
        void UpdateNodeRec(VsHierarchyNode item, INode node, bool notify)
        {
            // The node link is filled only when it is empty, so an item already bound to a node
            // keeps that node.
            if ((item is VsProjectItem) && ((VsProjectItem)item).Node == null)
                ((VsProjectItem)item).Node = node;

            // Notifications go out only when the text actually differs, so repeated refreshes of
            // an unchanged node stay quiet.
            if (item.Caption != node.Text)
            {
                item.Caption = node.Text;
                if (notify)
                {
                    OnNotify(VsHierNotify.PropChanged, item, VsHIProperty.Caption);
                    OnNotify(VsHierNotify.PropChanged, item, VsHIProperty.Name);
                }
            }
            // These three flags are copied on every call, with no change check and no
            // notification.
            item.Removable = node.CanDeleteNode;
            item.Renamable = node.CanEditText;
            item.Expandable = !node.IsAlwaysLeaf;

            // GetIconIndex may add a new composed image to the list. NodeAdded, NodeChanged and
            // NodeChildrenRemoved follow their updates with UpdateImages, which tells the shell
            // once if any image was added.
            VsHierarchyNode.IconDesc desc = new VsHierarchyNode.IconDesc(GetIconIndex(node));
            if (item.Icon.Index != desc.Index)
            {
                item.Icon = desc;
                if (notify)
                {
                    // The same index serves as both the closed and the open folder icon, so both
                    // properties are reported.
                    OnNotify(VsHierNotify.PropChanged, item, VsHIProperty.IconIndex);
                    OnNotify(VsHierNotify.PropChanged, item, VsHIProperty.OpenFolderIconIndex);
                }
            }

            // The root item's moniker is the project file path, while other items take a file
            // system path when their node has one.
            if (item.ItemId == VSConstants.VSITEMID_ROOT)
            {
                if (node is ProjectNode)
                {
                    string oldMoniker = item.Moniker;

                    
                    // Example: when the project path changes from old.proj to new.proj with notify
                    // on, the moniker changes and the solution is told through
                    // NotifyMonikerRenamed with old.proj.
                    item.Moniker = ((ProjectNode)node).ProjectPath;
                    if (oldMoniker != item.Moniker)
                    {
                        if (notify)
                        {
                            NotifyMonikerRenamed(oldMoniker);
                        }
                    }

                    ((ProjectNode)projectNode).CanDeleteNode = true;
                    this.Removable = true;
                }
            }
            else if ((node is IFileSystemObject) && item.Moniker != (node as IFileSystemObject).Path)
            {
                item.Moniker = (node as IFileSystemObject).Path;
                if (notify)
                    OnNotify(VsHierNotify.PropChanged, item, VsHIProperty.SaveName);
            }
            // Any notified refresh, even one with no visible change, asks the shell to fetch the
            // browse object again.
            if (notify) OnNotify(VsHierNotify.PropChanged, item, VsHIProperty.BrowseObject);
        }

        /// <summary>
        /// Returns the ImageList index for the node's icon and overlay pair, composing and adding
        /// the image on first use. Example: if a node with IconIndex 7 and OverlayIndex 0 is added
        /// at list index 12, a later node with the same pair gets 12 from the cache. IconIndex 7
        /// with another overlay gets a new entry in the same ArrayList.
        /// </summary>
        int GetIconIndex(INode node)
        {
            object iconIdObj = null;

            // The lookup is a linear scan of the overlays already recorded for this icon.
            ArrayList iml = (ArrayList)imageHash[node.IconIndex];
            if (iml != null)
            {
                for (int n = 0; n < iml.Count; n++)
                {
                    ImageData data = (ImageData)iml[n];
                    if (data.OverlayIndex == node.OverlayIndex)
                    {
                        iconIdObj = data.ImageListIndex;
                        break;
                    }
                }
            }

            if (iconIdObj == null)
            {
                Image img = ServiceManager.ImageRepository.GetImage(node.IconIndex);
                // Overlay indices at or above 215 are drawn onto a clone of the base image, and
                // lower ones leave the base image as it is. Cloning keeps the repository's own
                // image unchanged.
                if (node.OverlayIndex >= 215)
                {
                    img = (Image)img.Clone();
                    Image overlayImage = ServiceManager.ImageRepository.GetImage(node.OverlayIndex);
                    Graphics gr = Graphics.FromImage(img);
                    gr.DrawImage(overlayImage, 0, 0);
                }
                // Fuchsia has the same RGB value as the list's Magenta TransparentColor. Add
                // returns the new image's index, which is boxed into iconIdObj.
                iconIdObj = ImageList.Images.Add(img, Color.Fuchsia);

                // The first variant of an icon creates its per-icon list, which is then stored
                // back under the icon index.
                if (iml == null)
                    iml = new ArrayList(0);
                ImageData newData = new ImageData(img, (int)iconIdObj, node.OverlayIndex);
                iml.Add(newData);
                imageHash[node.IconIndex] = iml;
                // Marks the list as changed so the next UpdateImages call announces it.
                imagesDirtyBit = true;
            }
            return (int)iconIdObj;
        }

        /// <summary>
        /// Coalesces image-list notifications: however many images were added since the last call,
        /// the shell gets one IconImgList change.
        /// </summary>
        void UpdateImages()
        {
            if (imagesDirtyBit)
            {
                OnNotify(VsHierNotify.PropChanged, this, VsHIProperty.IconImgList);
                imagesDirtyBit = false; // Images updated. No longer dirty.
            }
        }

        /// <summary>
        /// Reports a ProjectDir change and informs the solution of the rename from oldMoniker to
        /// the current Moniker. UpdateNodeRec and Save use it after the moniker has already been
        /// updated.
        /// </summary>
        void NotifyMonikerRenamed(string oldMoniker)
        {
            OnNotify(VsHierNotify.PropChanged, this, VsHIProperty.ProjectDir);
            IVsSolution sol = (IVsSolution)systemServiceProvider.GetService(typeof(SVsSolution));
            sol.OnAfterRenameProject(this, oldMoniker, this.Moniker, 0);
        }

        /// <summary>
        /// Case-insensitive, so .SNIPPET and .Snippet also match.
        /// </summary>
        bool IsSnippetFile(string ext)
        {
            return (ext.ToLower() == ".snippet");
        }

        /// <summary>
        /// Opens the selected items in turn. A node that handles its own double click is skipped.
        /// Otherwise the item goes through OpenItem, and any frame it returns is shown.
        /// </summary>
        int Open(Guid logicalView)
        {
            ArrayList items = this.GetSelectedItems();
            for (int n = 0; n < items.Count; n++)
            {
                VsHierarchyNode vnode = items[n] as VsHierarchyNode;
                INode node = GetNode(vnode);
                if (!node.OnDoubleClick())
                {
                    if (DocumentUtils.IsDocumentFileBased(vnode.Moniker))
                    {
                        // This comparison is case-sensitive. A match returns at once without
                        // opening anything, so selected items after a file-based .sql or .qry item
                        // are not visited.
                        string ext = Path.GetExtension(vnode.Moniker);
                        if (ext == ".sql" || ext == ".qry")
                        {
                            return VSConstants.S_OK;
                        }
                    }

                    IVsWindowFrame dwindow = null;
                    this.OpenItem(vnode.ItemId, ref logicalView, System.IntPtr.Zero, out dwindow);
                    if (dwindow != null)
                    {
                        dwindow.Show();
                    }
                }
            }
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Makes this project the solution's startup project through the build manager service.
        /// </summary>
        void OnStartup(object sender, System.EventArgs e)
        {
            IVsSolutionBuildManager buildMan = (IVsSolutionBuildManager)systemServiceProvider.GetService(typeof(SVsSolutionBuildManager));
            buildMan.set_StartupProject(this);
        }

        /// <summary>
        /// Asks the solution to close this project element. It is reached from standard command 413
        /// in Exec and from the Unload Project context menu item.
        /// </summary>
        void OnCloseProject(object sender, System.EventArgs e)
        {
            IVsSolution solution = (IVsSolution)systemServiceProvider.GetService(typeof(SVsSolution));
            solution.CloseSolutionElement(65537, this, 0);
        }

        /// <summary>
        /// The file filter comes straight from the project factory.
        /// </summary>
        public override string FormatList
        {
            get { return projectFactory.Filter; }
        }
        #endregion

        #region Project Manager

        /// <summary>
        /// The ImageList
        /// </summary>
        ImageList imageList;

        /// <summary>
        /// Gets the image list for this provider.
        /// </summary>
        public override ImageList ImageList
        {
            get
            {
                return imageList;
            }
        }

        /// <summary>
        /// Initialize this node
        /// </summary>
        /// <param name="fileName">The project file path. enpty for new project</param>
        /// <param name="fNew">tru when a new project is being created</param>
        public override void Initialize(string fileName, bool fNew)
        {
            // Create the backend project object. A new project is the factory's copy of the
            // template file, so it is loaded like an existing one.
            project = CreateNativeProject(projectFactory, fileName, false);

            // Attach the window that shows the tree hierarchy
            project.HierarchyWindow = (IHierarchyWindow)((IToolWindow)ServiceManager.ProjectManager.Window).HostedControl;
            // Back link so the native project can reach this shell project. Close clears it.
            project.VsProject = this;

            // The first child of the null parent is the native root node.
            projectNode = project.GetChild(null, 0);

            this.Name = Path.GetFileNameWithoutExtension(fileName);
            // The root starts collapsed and is not expanded by default.
            this.Expanded = false;
            this.ExpandedByDefault = false;
        }

        /// <summary>
        /// Reads nothing and reports success. The content is loaded when Initialize builds the
        /// native project from the same file.
        /// </summary>
        public override bool Load(string filename, bool fReadOnly)
        {
            return true;
        }

        /// <summary>
        /// Called by the vs shell to save the file
        /// </summary>
        /// <param name="filename">file name</param>
        /// <param name="fSaveCopy">if true save cop</param>
        /// <returns></returns>
        public override bool Save(string filename, bool fSaveCopy)
        {
            // If no name is passed use existing name
            if (filename == null || filename == string.Empty)
                filename = this.Moniker;

            // Save our content.
            string oldMoniker = this.Moniker;
            // A save to a new path renames the native project first, with fSaveCopy passed
            // through. For a save-as-copy, Moniker keeps the old path.
            if (filename != oldMoniker)
            {
                ((ProjectNode)projectNode).Rename(filename, fSaveCopy, true);
                if (!fSaveCopy)
                    this.Moniker = filename;
            }
            // Example: with Moniker old.proj, Save("new.proj", false) renames, sets Moniker to
            // new.proj and, after a successful native save, reports the rename. If the native save
            // fails, Moniker returns to old.proj and false is returned. With fSaveCopy true
            // Moniker never changes, so no rename is reported.
            if (project.OnSave(ProjectSaveMode.Auto))
            {
                if (oldMoniker != this.Moniker)
                    NotifyMonikerRenamed(oldMoniker);
            }
            else
            {
                this.Moniker = oldMoniker;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Called by the project to create an itemid for the item
        /// </summary>
        /// <param name="item">Item for which to assign an ID</param>
        /// <returns>ItemId</returns>
        public override uint AllocateItemId(VsHierarchyNode item)
        {
            // Adds nothing to the base allocation.
            return base.AllocateItemId(item);
        }

        public override bool GetProperty(VsHIProperty propId, out object pvar)
        {
            // One property id, given as the raw value -4010, is answered with the factory's
            // provider. Every other id goes to the base class.
            if (propId == (VsHIProperty)(-4010))
            {
                pvar = project.Factory.Provider;
                return true;
            }

            return base.GetProperty(propId, out pvar);
        }

        /// <summary>
        /// Gets the properties associated with project items.
        /// </summary>
        /// <param name="itemId">The ItemId of the hierarchy item we are requesting properties from.</param>
        /// <param name="propId">The ProjectItem property being requested.</param>
        /// <param name="pvar">out parameter that has the property value.</param>
        /// <returns>HResult</returns>
        public override bool GetItemProperty(VsHierarchyNode item, VsHIProperty propId, out object pvar)
        {
            // Items with no native node, including ones whose link has been cleared, fall back
            // entirely to the base class.
            pvar = null;
            INode node = GetNode(item);

            if (node == null)
                return base.GetItemProperty(item, propId, out pvar);

            switch (propId)
            {
                case VsHIProperty.Expandable:
                    // Unlike the Expandable flag set in UpdateNodeRec, this answer also requires
                    // at least one existing child item, so a node with no child items shows no
                    // expander.
                    pvar = (!node.IsAlwaysLeaf && item.FirstChild != null);
                    return true;
                case VsHIProperty.ParentHierarchy:
                    // The root reports the native project itself as its parent hierarchy, and
                    // other items report their node's own ParentHierarchy.
                    if (item.ItemId == VSConstants.VSITEMID_ROOT)
                        pvar = project;
                    else
                        pvar = node.ParentHierarchy;
                    return true;
                case VsHIProperty.EditLabel:
                    // A node that cannot be edited returns false with pvar left null, so no label
                    // edit starts.
                    if (!node.CanEditText)
                        return false;
                    pvar = node.EditText;
                    return true;
                case VsHIProperty.BrowseObject:
                    pvar = node.GetBrowseObject();
                    if (pvar == null) return false;
                    return true;
                case VsHIProperty.Caption:
                    return base.GetItemProperty(item, propId, out pvar);
                case VsHIProperty.Container:
                    // The native node object itself is handed out as the container.
                    pvar = node;
                    return true;
                case VsHIProperty.Document:
                    if (item is VsProjectItem)
                    {
                        pvar = ((VsProjectItem)item).Document;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                default:
                    return base.GetItemProperty(item, propId, out pvar);
            }
        }

        /// <summary>
        /// Sets the properties associated with items in the tree.
        /// Editing the name of a node is handled in this method.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="itemId">The ItemId of the hierarchy item we are setting properties on.</param>
        /// <param name="propId">The Hierarchy property being set.</param>
        /// <param name="var"></param>
        /// <returns>HResult</returns>
        public override bool SetItemProperty(VsHierarchyNode item, VsHIProperty propId, object var)
        {
            // The Document branch does not use node, but the EditLabel and Expanded branches read
            // it directly.
            INode node = GetNode(item);

            switch (propId)
            {
                case VsHIProperty.Document:
                    // The document is stored only on project items, yet true is returned for any
                    // item.
                    if (item is VsProjectItem)
                    {
                        ((VsProjectItem)item).Document = (IDocument)var;
                    }
                    return true;

                case VsHIProperty.EditLabel:
                    // The node may adjust or refuse the text, and reading it back detects that: a
                    // mismatch rejects the edit with false. On success the browse object is
                    // refreshed, and the break falls through to the base call at the end.
                    node.EditText = (string)var;
                    if (node.EditText != (string)var)
                        return false;
                    OnNotify(VsHierNotify.PropChanged, item, VsHIProperty.BrowseObject);
                    break;

                default:
                    // The base call runs first, so item.Expanded already holds the new value when
                    // it is copied into the node's IsExpanded.
                    bool res = base.SetItemProperty(item, propId, var);
                    switch (propId)
                    {
                        case VsHIProperty.Expanded:
                            node.IsExpanded = item.Expanded;
                            break;
                    }
                    return res;
            }
            return base.SetItemProperty(item, propId, var);
        }

        /// <summary>
        /// Items here come from native nodes through CreateProjectItem. This hook and the ones
        /// below, CreateItem, GetDefaultNode and CanNodePersistItem, return null or false.
        /// </summary>
        public override VsProjCfgProvider CreateCfgProvider()
        {
            return null;
        }

        /// <summary>
        /// Gets called from the base project nodes to create specialized file items.
        /// </summary>
        /// <returns></returns>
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
        /// Runs before an item is removed. Unless SilentActions is set, the node's
        /// ConfirmDeleteNode can cancel the removal, which is returned as
        /// OLE_E_PROMPTSAVECANCELLED. The node event handlers set SilentActions, so removals that
        /// start in the native tree never prompt.
        /// </summary>
        public override int PreRemoveItem(VsHierarchyNode item, bool fDelete)
        {
            if (!SilentActions)
            {
                INode node = GetNode(item);
                if (node != null && !node.ConfirmDeleteNode())
                    return VSConstants.OLE_E_PROMPTSAVECANCELLED;
            }
            return VSConstants.S_OK;
        }

        public override bool RemoveFromParent(bool fDelete)
        {
            // A project with no parent hierarchy cannot be removed. Otherwise removal means asking
            // the solution to close this element, and any result other than S_OK counts as
            // failure.
            if (parentHierarchy == null)
                return false;

            IVsSolution sol = (IVsSolution)systemServiceProvider.GetService(typeof(SVsSolution));
            int hr = sol.CloseSolutionElement(0, this, 0);

            if (hr == VSConstants.S_OK)
                return true;
            return false;
        }

        /// <summary>
        /// Handles the shell's Add Item request for exactly one selected item. The target folder is
        /// the selected node if it is a ProjectFolder, otherwise that node's parent, and no folder
        /// means E_INVALIDARG.
        /// </summary>
        public override int AddItemWithSpecific(uint itemidLoc, VSADDITEMOPERATION dwAddItemOperation, string pszItemName, uint cFilesToOpen, string[] rgpszFilesToOpen, IntPtr hwndDlgOwner, uint grfEditorFlags, ref Guid rguidEditorType, string pszPhysicalView, ref Guid rguidLogicalView, VSADDRESULT[] pResult)
        {
            ArrayList items = this.GetSelectedItems();
            if (items.Count != 1)
                return VSConstants.E_UNEXPECTED;

            INode node = GetNode(items[0] as VsHierarchyNode);
            ProjectFolder folder = node as ProjectFolder;
            if (folder == null && node != null)
                folder = node.ParentNode as ProjectFolder;
            if (folder == null)
                return VSConstants.E_INVALIDARG;

            // With no item name nothing is created, yet the result is still reported as success.
            if (pszItemName != null)
            {
                // Only the clone-file operation is accepted, and the first entry of
                // rgpszFilesToOpen is the template file being cloned.
                if (dwAddItemOperation != VSADDITEMOPERATION.VSADDITEMOP_CLONEFILE)
                    return VSConstants.E_INVALIDARG;

                string sourceFilePath = rgpszFilesToOpen[0];
                string fileName = pszItemName;

                // A clash with an open document or an existing project file shows a warning and
                // sets ADDRESULT_Failure in pResult, while the method itself still returns S_OK.
                if (ServiceManager.Documents.FindDocument(fileName) != null)
                {
                    ServiceManager.Messages.ShowWarning(null, SR.DocumentNameUsed, fileName);
                    pResult[0] = VSADDRESULT.ADDRESULT_Failure;
                    return VSConstants.S_OK;
                }
                if (project.GetFileByMoniker(fileName, false) != null)
                {
                    ServiceManager.Messages.ShowWarning(null, string.Format(SR.FileItemAlreadyExists, fileName, project.Name));
                    pResult[0] = VSADDRESULT.ADDRESULT_Failure;
                    return VSConstants.S_OK;
                }

                // The project file keeps the requested name even when the document below is given
                // a generated .sql file name.
                ProjectFile newFile = new ProjectFile(fileName, (ProjectNode)projectNode);
                newFile.ParentNode = folder;

                // A snippet template does not become a .snippet document. The document file name
                // is replaced by a default .sql name in the same directory, and the snippet is
                // inserted into that document further down.
                if (IsSnippetFile(Path.GetExtension(fileName)))
                {
                    fileName = DocumentUtils.GetDefaultFileName(project, Path.GetDirectoryName(fileName), ".sql");
                }

                IDocument doc = ServiceManager.Documents.CreateDocument(fileName, projectFactory.Provider, ConfigRes.Text, true, project, newFile);
                if (doc == null)
                    return VSConstants.E_FAIL;

                // The document is shown under the requested name and marked modified. Its window
                // is created before the file is added to the project.
                doc.Name = pszItemName;
                ((ConnectedDocument)doc).Modified = true;
                IDocumentWindow docWin = ServiceManager.Windows.CreateDocumentWindow(doc);
                project.AddObject(newFile);

                // Snippet insertion needs a created window and a text view that is an ITextEditor.
                // Without them the new document stays empty.
                if (docWin != null && IsSnippetFile(Path.GetExtension(sourceFilePath)))
                {
                   
                    ITextEditor txt = doc.Views[ConfigRes.Text].Control as ITextEditor;
                    if (txt != null)
                    {
                        txt.InsertCodeSnippet(sourceFilePath);
                    }
                }
            }

            pResult[0] = VSADDRESULT.ADDRESULT_Success;
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Snippet templates are named as .sql files, which matches the document that
        /// AddItemWithSpecific creates for them.
        /// </summary>
        public override int GenerateUniqueItemName(uint itemidLoc, string pszExt, string pszSuggestedRoot, out string pbstrItemName)
        {
            if (IsSnippetFile(pszExt))
                pszExt = ".sql";

            pbstrItemName = DocumentUtils.GetDefaultFileName(project, pszSuggestedRoot, pszExt);
            return VSConstants.S_OK;
        }

        #endregion

        /// <summary>
        /// A choose-view request switches to the Open With dialog on the primary view, and any
        /// other view lets the shell pick the best standard editor. The resulting frame is stored
        /// on the item even when it is null.
        /// </summary>
        public override bool OpenItemEditor(VsHierarchyNode item, Guid logicalView)
        {
            IVsUIShellOpenDocument shell = systemServiceProvider.GetService(typeof(SVsUIShellOpenDocument)) as IVsUIShellOpenDocument;

            uint addFlags = 0;
            if (logicalView == VSConstants.LOGVIEWID_UserChooseView)
            {
                addFlags |= (uint)__VSOSEFLAGS.OSE_UseOpenWithDialog;
                logicalView = VSConstants.LOGVIEWID_Primary;
            }
            else
            {
                addFlags |= (uint)__VSOSEFLAGS.OSE_ChooseBestStdEditor;
            }

            IVsWindowFrame ppWindowFrame = null;
            // OpenStandardEditor takes the view by ref, so a local copy is passed.
            Guid tmp = logicalView;
            shell.OpenStandardEditor(addFlags, item.Moniker, ref tmp, "%3", this as IVsUIHierarchy, item.ItemId, IntPtr.Zero, serviceProvider, out ppWindowFrame);

            if (ppWindowFrame != null)
            {
                ppWindowFrame.Show();
            }

            item.WindowFrame = ppWindowFrame;
            return true;
        }

        /// <summary>
        /// Runs when an item leaves the tree. With EnableHierEvents on, a removal made in the shell
        /// is carried into the native tree and the item's document window is closed. The handlers
        /// that react to native changes turn EnableHierEvents off, so this step does not happen for
        /// them.
        /// </summary>
        protected override void OnItemRemoved(VsHierarchyNode item)
        {
            if (EnableHierEvents)
            {
                VsProjectItem it = item as VsProjectItem;
                if (it != null)
                {
                    INode node = it.Node;
                    if (node != null)
                    {
                        IHierarchy hierarchy = node.ParentHierarchy;
                        if (hierarchy != null)
                        {
                            // The link is cleared before DeleteNode, so FindItem no longer matches
                            // this item while the native delete runs and raises its events. If the
                            // delete throws, the link is restored and the exception continues.
                            it.Node = null;
                            // A node without a parent is the native root, and it is not deleted.
                            if (node.ParentNode != null)   // Is root?
                            {
                                try
                                {
                                    hierarchy.DeleteNode(node);
                                }
                                catch
                                {
                                    it.Node = node;
                                    throw;
                                }
                            }
                        }
                    }
                    // The document is checked again after Close, because closing the window may
                    // already have cleared it.
                    if (it.Document != null && it.Document.Window != null)
                    {
                        it.Document.Window.Close();
                        if (it.Document != null)
                        {
                            it.Document = null;
                        }
                    }
                }
            }
            base.OnItemRemoved(item);
        }

        #region Node event management
        /// <summary>
        /// Mirrors a native add. Only the new node itself gets an item here, and its descendants
        /// are not walked. A previous sibling that is null or is the node itself puts the item
        /// first, and any other value appends it at the end.
        /// </summary>
        void NodeAdded(object sender, NodeAddedEventArgs e)
        {
            VsHierarchyNode parentItem = FindItem(e.ParentNode);
            if (parentItem != null)
            {
                VsProjectItem item = CreateProjectItem(e.NewNode);
                UpdateNodeRec(item, e.NewNode, false);

                if (e.PrevSiblingNode == e.NewNode || e.PrevSiblingNode == null)
                {
                    parentItem.InsertItem(item, 0);
                }
                else
                {
                    parentItem.AddItem(item);
                }
                UpdateImages();
            }
            // Dirty is set even when the parent has no item.
            Dirty = true;
        }

        /// <summary>
        /// Removes the mirrored item without the confirm prompt in PreRemoveItem and without
        /// OnItemRemoved reaching back into the native tree. The root item has no parent, so it
        /// stays.
        /// </summary>
        void NodeDeleted(object sender, NodeEventArgs e)
        {
            VsHierarchyNode item = FindItem(e.Node);
            if (item != null && item.Parent != null)
            {
                SilentActions = true;
                EnableHierEvents = false;
                item.Parent.RemoveItem(item, false);
                EnableHierEvents = true;
                SilentActions = false;
            }
            Dirty = true;
        }

        /// <summary>
        /// Refreshes the changed node's item with notifications on, then announces any new icons.
        /// </summary>
        void NodeChanged(object sender, NodeEventArgs e)
        {
            VsHierarchyNode item = FindItem(e.Node);
            if (item != null)
            {
                UpdateNodeRec(item, e.Node, true);
                UpdateImages();
            }
            Dirty = true;
        }

        /// <summary>
        /// Only asks the shell to query the item's children again. No items are rebuilt and Dirty
        /// is not set.
        /// </summary>
        void NodeChildrenInvalidated(object sender, NodeEventArgs e)
        {
            VsHierarchyNode item = FindItem(e.Node);
            if (item != null)
            {
                OnNotify(VsHierNotify.InvalidateItems, item);
            }
        }

        /// <summary>
        /// Moves an existing item without destroying it. The shell is told the item was removed, it
        /// is unlinked from its old parent's sequence, refreshed, linked in right after the item of
        /// the new previous sibling, and then announced as added. Example: a previous sibling at
        /// child index 2 puts the item at index 3.
        /// </summary>
        void NodeMoved(object sender, NodeAddedEventArgs e)
        {
            VsHierarchyNode item = FindItem(e.NewNode);
            VsHierarchyNode pi = FindItem(e.ParentNode);
            if (item != null && pi != null)
            {
                // If the moved item was the only selection, it is selected again in the native
                // window after the move.
                bool li = false;
                ArrayList il = GetSelectedItems();
                if (il.Count == 1 && il[0] == item)
                    li = true;

                SilentActions = true;
                NotifyNativeSink(VsHierNotify.ItemRemoved, item);
                item.Parent.RemoveChildFromSequence(item);
                UpdateNodeRec(item, e.NewNode, false);
                VsHierarchyNode prevSibling = FindItem(e.PrevSiblingNode);
                pi.InsertItemIntoSequence(item, pi.GetChildIndex(prevSibling) + 1);
                NotifyNativeSink(VsHierNotify.ItemAdded, item);
                SilentActions = false;
                Dirty = true;

                if (li)
                    project.HierarchyWindow.SelectNode(e.NewNode, true);
            }
        }

        /// <summary>
        /// When the native node has no children left, all child items are dropped, but the root
        /// item always takes the refresh path instead. Otherwise RefreshNodeRec reads the subtree
        /// again. Both paths run silent with hierarchy events off, then invalidate the item's
        /// children and announce any new icons.
        /// </summary>
        void NodeChildrenRemoved(object sender, NodeEventArgs e)
        {
            VsHierarchyNode item = FindItem(e.Node);
            if (item != null)
            {
                if (e.Hierarchy.GetChildCount(e.Node) == 0 && item != this)
                {
                    SilentActions = true;
                    EnableHierEvents = false;
                    item.RemoveChildren(false);
                    EnableHierEvents = true;
                    SilentActions = false;
                    OnNotify(VsHierNotify.InvalidateItems, item);
                }
                else
                {
                    EnableHierEvents = false;
                    SilentActions = true;
                    RefreshNodeRec(item);
                    SilentActions = false;
                    EnableHierEvents = true;
                    OnNotify(VsHierNotify.InvalidateItems, item);
                }
                UpdateImages();
            }
        }


        #endregion

        #region Drag & drop

        /// <summary>
        /// Wrapped data object of the drag in progress. DragEnter sets it, DragLeave and Drop clear
        /// it, and DragOver and Drop refuse to run without it.
        /// </summary>
        System.Windows.Forms.IDataObject dragData;

        public override int DragEnter(Microsoft.VisualStudio.OLE.Interop.IDataObject pDataObject, uint grfKeyState, uint itemid, ref uint pdwEffect)
        {
            // The effect is set to none first, so each early return reports that no drop is
            // possible.
            pdwEffect = (uint)DragDropEffects.None;
            if (project == null) return VSConstants.E_UNEXPECTED;

            INode node = GetNode(GetItem(itemid));
            if (node == null) return VSConstants.E_FAIL;

            dragData = new OleDataObject(pDataObject);
            if (dragData == null) return VSConstants.E_FAIL;

            DragDropEffects ioEffects;
            // The native project decides the allowed effect for the node under the pointer.
            int res = project.DragEnter(dragData, (int)grfKeyState, node, out ioEffects);
            pdwEffect = (uint)ioEffects;
            return res;
        }

        public override int DragLeave()
        {
            dragData = null;
            if (project == null) return VSConstants.E_UNEXPECTED;

            int res = project.DragLeave();
            return res;
        }

        public override int DragOver(uint grfKeyState, uint itemid, ref uint pdwEffect)
        {
            pdwEffect = (uint)DragDropEffects.None;
            if (project == null || dragData == null) return VSConstants.E_UNEXPECTED;

            INode node = GetNode(GetItem(itemid));
            if (node == null) return VSConstants.E_FAIL;

            DragDropEffects ioEffects;
            int res = project.DragOver(dragData, (int)grfKeyState, node, out ioEffects);
            pdwEffect = (uint)ioEffects;
            return res;
        }

        public override int Drop(Microsoft.VisualStudio.OLE.Interop.IDataObject pDataObject, uint grfKeyState, uint itemid, ref uint pdwEffect)
        {
            pdwEffect = (uint)DragDropEffects.None;
            if (project == null || dragData == null) return VSConstants.E_UNEXPECTED;

            INode node = GetNode(GetItem(itemid));
            if (node == null) return VSConstants.E_FAIL;

            DragDropEffects ioEffects;
            // The native drop receives both the target node's parent and the node itself.
            int res = project.Drop(dragData, (int)grfKeyState, node.ParentNode, node, out ioEffects);
            pdwEffect = (uint)ioEffects;
            dragData = null;
            return res;
        }

        /// <summary>
        /// Starts a drag from the single selected project item. Its node must implement
        /// IHierarchyDropSource for the cast to succeed, and its data object is offered for move or
        /// copy.
        /// </summary>
        public override int GetDropInfo(out uint pdwOKEffects, out Microsoft.VisualStudio.OLE.Interop.IDataObject ppDataObject, out Microsoft.VisualStudio.Shell.Interop.IDropSource ppDropSource)
        {
            pdwOKEffects = 0;
            ppDataObject = null;
            ppDropSource = null;

            ArrayList items = GetSelectedItems();
            if (items.Count != 1) return VSConstants.E_FAIL;

            VsProjectItem it = items[0] as VsProjectItem;
            if (it == null) return VSConstants.E_FAIL;

            ppDataObject = new OleDataObject(((IHierarchyDropSource)it.Node).CreateDataObject());
            if (ppDataObject == null) return VSConstants.E_FAIL;

            pdwOKEffects = (uint)(DragDropEffects.Move | DragDropEffects.Copy);
            return VSConstants.S_OK;
        }

        public override int OnBeforeDropNotify(Microsoft.VisualStudio.OLE.Interop.IDataObject pDataObject, uint dwEffect, out int pfCancelDrop)
        {
            pfCancelDrop = 0; // Don't cancel
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Nothing happens after a drop completes.
        /// </summary>
        public override int OnDropNotify(int fDropped, uint dwEffects)
        {
            return VSConstants.S_OK;
        }

        #endregion

        #region Command handling
        /// <summary>
        /// The base class answers first. A command is handled here only when the base reports an
        /// unknown group or an unsupported command, and only prgCmds[0] is examined or set.
        /// </summary>
        public override int QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
        {
            int hr = base.QueryStatus(ref pguidCmdGroup, cCmds, prgCmds, pCmdText);
            if (hr != OLECMDERR_E_UNKNOWNGROUP && hr != OLECMDERR_E_NOTSUPPORTED)
                return hr;

            prgCmds[0].cmdf = 0;

            if (cCmds < 1)
                return OLECMDERR_E_UNKNOWNGROUP;

            // In the standard 97 set, 110 and 111 are always enabled. 413 is visible only when the
            // sole selection is the project root. 220 and 244 need a folder or an item inside one
            // and are hidden otherwise. The ones that depend on state are disabled while the
            // native project is deploying.
            if (pguidCmdGroup == VsMenus.guidStandardCommandSet97)
            {
                switch (prgCmds[0].cmdID)
                {
                    case 110:
                    case 111:
                        prgCmds[0].cmdf = (uint)(OLECMDF.OLECMDF_SUPPORTED | OLECMDF.OLECMDF_ENABLED);
                        break;
                    case 413:
                        {
                            ArrayList il = GetSelectedItems();
                            if (il.Count == 1 && il[0] == this)
                            {
                                prgCmds[0].cmdf = (uint)OLECMDF.OLECMDF_SUPPORTED;
                                if (!project.IsDeploying)
                                    prgCmds[0].cmdf |= (uint)OLECMDF.OLECMDF_ENABLED;
                            }
                            else
                            {
                                prgCmds[0].cmdf = 0;
                            }
                            break;
                        }
                    case 220:
                    case 244:
                        {
                            ArrayList nl = GetSelectedItems();
                            INode node = (nl.Count == 1) ? GetNode(nl[0] as VsHierarchyNode) : null;
                            if (node is ProjectFolder || (node != null && node.ParentNode is ProjectFolder))
                            {
                                prgCmds[0].cmdf = (uint)OLECMDF.OLECMDF_SUPPORTED;
                                if (!project.IsDeploying)
                                    prgCmds[0].cmdf |= (uint)OLECMDF.OLECMDF_ENABLED;
                            }
                            else
                            {
                                prgCmds[0].cmdf = (uint)(OLECMDF.OLECMDF_SUPPORTED | OLECMDF.OLECMDF_INVISIBLE);
                            }
                            break;
                        }
                    default:
                        return OLECMDERR_E_UNKNOWNGROUP;
                }
                // 0 is S_OK.
                return 0;
            }

            // The 2K set and the hierarchy-window commands are reported as unknown here.
            if (pguidCmdGroup == VsMenus.guidStandardCommandSet2K)
            {
                return OLECMDERR_E_UNKNOWNGROUP;
            }

            if (pguidCmdGroup == VsMenus.guidVsUIHierarchyWindowCmds)
            {
                return OLECMDERR_E_UNKNOWNGROUP;
            }

            if (pguidCmdGroup == GuidList.guidDbToolsCmdSet)
            {
                // Every command in this set starts as supported but disabled, and each case adds
                // ENABLED or INVISIBLE.
                prgCmds[0].cmdf = (uint)OLECMDF.OLECMDF_SUPPORTED;
                switch ((int)prgCmds[0].cmdID)
                {
                    case 512:   // Change deploy order
                        if (!project.IsDeploying)    // Disable during deployment
                            prgCmds[0].cmdf |= (uint)OLECMDF.OLECMDF_ENABLED;
                        break;
                    case 513:   // Deploy database
                        // Deploying also needs a connection on the native project.
                        if (!project.IsDeploying && project.Connection != null)
                            prgCmds[0].cmdf |= (uint)OLECMDF.OLECMDF_ENABLED;
                        break;
                    case 514:   // Cancel deploy
                        if (project.IsDeploying)
                            prgCmds[0].cmdf |= (uint)OLECMDF.OLECMDF_ENABLED;
                        else
                            prgCmds[0].cmdf |= (uint)OLECMDF.OLECMDF_INVISIBLE;
                        break;
                    case 518:   // Set project connection
                        if (!project.IsDeploying)    // Disable during deployment
                            prgCmds[0].cmdf |= (uint)OLECMDF.OLECMDF_ENABLED;
                        break;
                    case 519:   // Add children
                        ArrayList nl = GetSelectedItems();
                        INode node = (nl.Count == 1) ? GetNode(nl[0] as VsHierarchyNode) : null;
                        if (node is ProjectFolder || (node != null && node.ParentNode is ProjectFolder))
                        {
                            if (!project.IsDeploying)   // Disable during deployment
                                prgCmds[0].cmdf |= (uint)OLECMDF.OLECMDF_ENABLED;
                        }
                        else
                        {
                            prgCmds[0].cmdf |= (uint)OLECMDF.OLECMDF_INVISIBLE;
                        }
                        break;
                    case 520:   // Delete node
                        {
                            ArrayList il = GetSelectedItems();
                            INode dnode = (il.Count == 1) ? GetNode(il[0] as VsHierarchyNode) : null;
                            // Delete is shown for a deletable node or any ProjectFile, but it is
                            // enabled only outside deployment and never for the project node.
                            // Example: selecting the root, whose CanDeleteNode UpdateNodeRec sets
                            // to true, shows the command greyed out.
                            if (dnode != null && (dnode.CanDeleteNode || dnode is ProjectFile))
                            {
                                if (!project.IsDeploying && !(dnode is ProjectNode))
                                {
                                    prgCmds[0].cmdf |= (uint)OLECMDF.OLECMDF_ENABLED;
                                }
                            }
                            else
                            {
                                prgCmds[0].cmdf |= (uint)OLECMDF.OLECMDF_INVISIBLE;
                            }
                        }
                        break;
                    case 521:   // Export to script
                        if (!project.IsDeploying)   // Disable during deployment
                            prgCmds[0].cmdf |= (uint)OLECMDF.OLECMDF_ENABLED;
                        break;

                    default:
                        return OLECMDERR_E_NOTSUPPORTED;
                }
                return VSConstants.S_OK;
            }
            return OLECMDERR_E_UNKNOWNGROUP;
        }

        /// <summary>
        /// Follows the same order as QueryStatus: the base class runs the command first, and this
        /// method handles only what the base reports as unknown or unsupported.
        /// </summary>
        public override int Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
        {
            int hr = base.Exec(ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut);
            if (hr != OLECMDERR_E_UNKNOWNGROUP && hr != OLECMDERR_E_NOTSUPPORTED)
                return hr;

            if (pguidCmdGroup == VsMenus.guidStandardCommandSet97)
            {
                if (nCmdID == 220)
                {
                    ArrayList items = GetSelectedItems();
                    if (items.Count != 1)
                        return OLECMDERR_E_NOTSUPPORTED;

                    // The Add Item dialog opens on the selected item with the flags value as given
                    // and an empty filter and location.
                    VsProject project = this;
                    Guid projectType = project.ProjectType;
                    uint flags = 0x20108;

                    string Filter = String.Empty;
                    string location = String.Empty;
                    int res;

                    Microsoft.VisualStudio.Shell.Interop.IVsAddProjectItemDlg dlg = systemServiceProvider.GetService(typeof(Microsoft.VisualStudio.Shell.Interop.IVsAddProjectItemDlg)) as Microsoft.VisualStudio.Shell.Interop.IVsAddProjectItemDlg;
                    dlg.AddProjectItemDlg((items[0] as VsHierarchyNode).ItemId, ref projectType, project, flags, null, null, ref Filter, ref location, out res);
                    return VSConstants.S_OK;
                }
                else if (nCmdID == 244)
                {
                    ArrayList il = GetSelectedItems();
                    if (il.Count != 1)
                        return OLECMDERR_E_NOTSUPPORTED;

                    INode node = GetNode(il[0] as VsHierarchyNode);
                    ProjectFolder folder = node as ProjectFolder;
                    if (folder == null && node != null)
                        folder = node.ParentNode as ProjectFolder;
                    if (folder == null)
                        return OLECMDERR_E_NOTSUPPORTED;
                    // The folder's own add-file flow runs, with false passed through.
                    folder.AddFile(false);
                    return VSConstants.S_OK;
                }
                else if (nCmdID == 261 || nCmdID == 199)
                {
                    // Uses the first selected item, and 199 lets the user choose the view through
                    // OpenItemEditor. When no frame comes back, OpenItem's result is returned;
                    // otherwise the result is S_OK.
                    ArrayList items = GetSelectedItems();
                    Guid vId = VSConstants.LOGVIEWID_Primary;
                    if (nCmdID == 199)
                        vId = VSConstants.LOGVIEWID_UserChooseView;
                    IVsWindowFrame ppWindowFrame;
                    int res = OpenItem((items[0] as VsHierarchyNode).ItemId, ref vId, System.IntPtr.Zero, out ppWindowFrame);
                    if (ppWindowFrame != null)
                    {
                        ppWindowFrame.Show();
                    }
                    else
                    {
                        return res;
                    }
                    return VSConstants.S_OK;
                }
                else if (nCmdID == 413)
                {
                    OnCloseProject(null, null);
                    return VSConstants.S_OK;
                }
                else
                {
                    return OLECMDERR_E_UNKNOWNGROUP;
                }
            }
            else if (pguidCmdGroup == VsMenus.guidStandardCommandSet2K)
            {
                return OLECMDERR_E_UNKNOWNGROUP;
            }
            else if (pguidCmdGroup == VsMenus.guidVsUIHierarchyWindowCmds)
            {
                // Command 1 shows the context menu, which is built only for a single selection.
                if (nCmdID == 1)
                {
                    ArrayList il = GetSelectedItems();
                    if (il.Count == 1)
                    {
                        ArrayList menuList = new ArrayList();
                        for (int n = 0; n < il.Count; n++)
                        {
                            INode node = GetNode((VsHierarchyNode)il[n]);
                            if (node != null)
                            {
                                IList items = project.GetContextMenuItems(node);
                                // Add node's items
                                if (items != null && items.Count > 0)
                                {
                                    // Items are walked from last to first and skipped when an
                                    // entry with the same Text is already in the menu, so the list
                                    // ends up in reverse order. Example: node items A, B, C give
                                    // C, B, A, with C starting a group.
                                    for (int m = items.Count - 1; m >= 0; m--)
                                    {
                                        int fnd = 0;
                                        while (fnd < menuList.Count)
                                        {
                                            if (((ContextMenuItem)menuList[fnd]).Text == ((ContextMenuItem)items[m]).Text) break;
                                            fnd++;
                                        }
                                        if (fnd == menuList.Count)
                                        {
                                            // The first entry added, which is the node's last
                                            // item, gets BeginGroup.
                                            if (m == items.Count - 1)
                                                ((ContextMenuItem)items[m]).BeginGroup = true;
                                            menuList.Add((ContextMenuItem)items[m]);
                                        }
                                    }
                                }
                                // Add project's items
                                if (node == projectNode)
                                {
                                    ContextMenuItem item = new ContextMenuItem("Unload Project", (Image)null, true, new EventHandler(OnCloseProject));
                                    // Unload Project is inserted before the last entry of the
                                    // menu.
                                    menuList.Insert(menuList.Count - 1, item);
                                }
                            }
                        }
                        if (menuList.Count > 0)
                        {
                            // The pointer position arrives packed in a variant, with x in the low
                            // 16 bits and y in the high 16 bits. Example: 0x00C80064 gives x 100
                            // and y 200.
                            uint lParam = (uint)Marshal.GetObjectForNativeVariant(pvaIn);
                            Point pt = new Point((int)(lParam & 0x0000FFFF), (int)(lParam >> 16));
                            ServiceManager.CommandBars.ShowDynamicPopup(pt, menuList);
                        }
                    }
                    return VSConstants.S_OK;
                }
                else if (nCmdID == 2 || nCmdID == 3)
                {
                    // Commands 2 and 3 open the selected items the same way a double click does.
                    return Open(VSConstants.LOGVIEWID_Primary);
                }
                return OLECMDERR_E_UNKNOWNGROUP;
            }
            else if (pguidCmdGroup == GuidList.guidDbToolsCmdSet)
            {
                switch ((int)nCmdID)
                {
                    case 512:   // Change deploy order
                        project.ChangeDeployOrder();
                        break;
                    case 513:   // Deploy database
                        project.Deploy();
                        break;
                    case 514:   // Cancel deploy
                        project.CancelDeploy();
                        break;
                    case 518:   // Set project connection
                        project.PromptAndSetConnection();
                        break;
                    case 519:   // Add children
                        // Add children passes null when the selection is not exactly one item.
                        ArrayList il = GetSelectedItems();
                        INode node = (il.Count == 1) ? GetNode(il[0] as VsHierarchyNode) : null;
                        project.AddItem(node, true, true);
                        break;
                    case 520:   // Delete node
                        ArrayList dil = GetSelectedItems();
                        INode dnode = (dil.Count == 1) ? GetNode(dil[0] as VsHierarchyNode) : null;
                        // A project file is excluded from the project rather than deleted, and
                        // other nodes go through the hierarchy window's delete.
                        if (dnode is ProjectFile)
                            ((ProjectFile)dnode).Exclude();
                        else
                            project.HierarchyWindow.DeleteNode(dnode);
                        break;
                    case 521:   // Export to script
                        project.ExportToScript();
                        break;

                    default:
                        return OLECMDERR_E_NOTSUPPORTED;
                }
                return VSConstants.S_OK;
            }
            return OLECMDERR_E_UNKNOWNGROUP;
        }
        
        /// <summary>
        /// This command group asks for the item id of a node: itemid carries an IUnknown pointer,
        /// which is converted back into the INode. A failed conversion leaves node null, and the id
        /// of whatever FindItem returns for it is given back.
        /// </summary>
        public override int ExecCommand(uint itemid, ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
        {
            if (pguidCmdGroup == VsConfigRes.GuidCmdUIProject)
            {
                if (nCmdID == VsConfigRes.CmdIdGetItemIdFromNode)
                {
                    IntPtr ptr = new System.IntPtr((int)itemid);
                    INode node = null;
                    try
                    {
                        node = (INode)Marshal.GetObjectForIUnknown(ptr);
                    }
                    catch { }
                    return (int)GetItemId(FindItem(node));
                }
                else
                {
                    return OLECMDERR_E_NOTSUPPORTED;
                }
            }
            else
            {
                return base.ExecCommand(itemid, ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut);
            }
        }
        #endregion

        /// <summary>
        /// The dirty state comes from the native project's Modified flag, not from the Dirty
        /// property that the node handlers set.
        /// </summary>
        public override int IsDirty(out int pfIsDirty)
        {
            pfIsDirty = project.Modified ? 1 : 0;
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Shuts down the native project and breaks its back link. A second Close finds project
        /// null and does nothing.
        /// </summary>
        public override int Close()
        {
            if (project != null)
            {
                project.OnClose();
                project.VsProject = null;
                project = null;
            }
            return VSConstants.S_OK;
        }

    }
}
