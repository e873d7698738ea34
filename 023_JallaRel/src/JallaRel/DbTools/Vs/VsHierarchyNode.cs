/*
 * Models one node of a Visual Studio hierarchy tree and the tree operations on it. Children are
 * held twice: in a doubly linked sibling list starting at firstChild, which fixes their order, and
 * in the items table keyed by item id, which serves id lookups. InsertItemIntoSequence and
 * RemoveChildFromSequence keep the two in step. Ids are resolved from the top: GetItem on a
 * non-root node hands the search to Root, which checks its own table and then its children's
 * tables recursively. GetProperty and SetProperty answer per-item property requests from the
 * node's flags, icon and links, returning false for properties the node does not supply, and
 * insert, rename and remove report to the root through OnNotify when the root is a VsHierarchy2.
 */
using System.Collections;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using VsConst = Microsoft.VisualStudio.VSConstants;

namespace JallaRel.DbTools.Vs
{
    public class VsHierarchyNode
    {
        /// <summary>
        /// Describes how a node is drawn: either by indexes into the root's image list (Index,
        /// ExpandedIndex) or by Image objects (Icon, ExpandedIcon), plus an overlay and a state
        /// icon. GetProperty treats a negative index or a null image as not supplied.
        /// </summary>
        public class IconDesc
        {
            public int Index;
            public int ExpandedIndex;
            public VSOVERLAYICON Overlay;
            public VsStateIcon State;
            public Image Icon;
            public Image ExpandedIcon;

            /// <summary>
            /// Both indexes start at -1, so a node built with this constructor reports no icon
            /// index until one is set.
            /// </summary>
            public IconDesc()
            {
                Index = -1;
                ExpandedIndex = -1;
                Overlay = VSOVERLAYICON.OVERLAYICON_NONE;
                State = VsStateIcon.STATEICON_NOSTATEICON;
            }
            /// <summary>
            /// Uses the same image-list index for the collapsed and the expanded look.
            /// </summary>
            public IconDesc(int ind)
            {
                Index = ExpandedIndex = ind;
                Overlay = VSOVERLAYICON.OVERLAYICON_NONE;
                State = VsStateIcon.STATEICON_NOSTATEICON;
            }
            public IconDesc(int ind, int expind)
            {
                Index = ind;
                ExpandedIndex = expind;
                Overlay = VSOVERLAYICON.OVERLAYICON_NONE;
                State = VsStateIcon.STATEICON_NOSTATEICON;
            }
            public IconDesc(int ind, int expind, VSOVERLAYICON overlay)
            {
                Index = ind;
                ExpandedIndex = expind;
                Overlay = overlay;
                State = VsStateIcon.STATEICON_NOSTATEICON;
            }
            public IconDesc(int ind, int expind, VSOVERLAYICON overlay, VsStateIcon state)
            {
                Index = ind;
                ExpandedIndex = expind;
                Overlay = overlay;
                State = state;
            }
            /// <summary>
            /// One image serves both states; Index and ExpandedIndex keep the int default 0 here
            /// rather than -1, so GetProperty also reports index 0 for such a node.
            /// </summary>
            public IconDesc(Image icon)
            {
                Icon = ExpandedIcon = icon;
                Overlay = VSOVERLAYICON.OVERLAYICON_NONE;
                State = VsStateIcon.STATEICON_NOSTATEICON;
            }
        }

        /// <summary>
        /// Starts as VSITEMID_NIL until AllocateItemId assigns an id on insertion; Root and GetItem
        /// treat a node whose id is VSITEMID_ROOT as the top of the tree.
        /// </summary>
        protected uint itemId = VsConst.VSITEMID_NIL;
        /// <summary>
        /// These links form a doubly linked list of the parent's children, headed by the parent's
        /// firstChild. InsertItemIntoSequence and RemoveChildFromSequence update all affected links
        /// together; the public setters change one link without touching the others.
        /// </summary>
        protected VsHierarchyNode prevItem;
        protected VsHierarchyNode nextItem;
        protected VsHierarchyNode parent;
        protected VsHierarchyNode firstChild;

        /// <summary>
        /// Direct children only, keyed by their ItemId as a boxed uint; GetNumChildren counts it,
        /// and GetItemImpl searches it before descending into each child.
        /// </summary>
        protected Hashtable items;

        /// <summary>
        /// Visible filters the FirstVisibleChild and NextVisibleSibling answers; Hidden is reported
        /// separately as IsHiddenItem.
        /// </summary>
        protected bool visible = true;
        protected bool expandable;
        protected bool expanded;
        protected bool expandedByDefault;
        protected bool hidden;
        protected bool newUnsaved;
        protected bool dirty;
        protected bool removable = true;
        protected bool deletable;
        protected bool renamable = true;
        protected bool reloadable;

        /// <summary>
        /// The default icon uses image-list index 0 for both the collapsed and the expanded state.
        /// </summary>
        protected IconDesc icon = new IconDesc(0);

        protected string name = String.Empty;

        /// <summary>
        /// Held behind Moniker; changing it there raises an ItemRenamed notification at the root.
        /// </summary>
        protected string documentName = String.Empty;
        protected uint documentCookie;
        protected IVsWindowFrame windowFrame;
        protected object documentData;
        protected object documentView;

        public VsHierarchyNode()
        {
            items = new Hashtable();
        }

        public uint ItemId
        {
            get { return itemId; }
            set { itemId = value; }
        }
        /// <summary>
        /// Walks up Parent links until it meets a node whose ItemId is VSITEMID_ROOT. It returns
        /// this when this node is the root, and null when no ancestor carries the root id.
        /// </summary>
        public VsHierarchyNode Root
        {
            get
            {
                VsHierarchyNode root = this;
                while (root != null)
                {
                    if (root.ItemId == VsConst.VSITEMID_ROOT)
                        break;
                    root = root.Parent;
                }
                return root;
            }
        }

        public VsHierarchyNode Parent
        {
            get { return parent; }
            set { parent = value; }
        }
        public VsHierarchyNode PrevSibling
        {
            get { return prevItem; }
            set { prevItem = value; }
        }
        public VsHierarchyNode NextSibling
        {
            get { return nextItem; }
            set { nextItem = value; }
        }
        /// <summary>
        /// Follows prevItem links back to the head of this node's sibling list; returns this when
        /// there is no previous sibling.
        /// </summary>
        public VsHierarchyNode FirstSibling
        {
            get
            {
                VsHierarchyNode node = this;
                while (node.prevItem != null)
                    node = node.prevItem;
                return node;
            }
        }
        /// <summary>
        /// Follows nextItem links to the tail of the sibling list; returns this when there is no
        /// next sibling.
        /// </summary>
        public VsHierarchyNode LastSibling
        {
            get
            {
                VsHierarchyNode node = this;
                while (node.nextItem != null)
                    node = node.nextItem;
                return node;
            }
        }
        public VsHierarchyNode FirstChild
        {
            get { return firstChild; }
        }

        public virtual bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }
        public virtual bool Hidden
        {
            get { return hidden; }
            set { hidden = value; }
        }
        public virtual bool NewUnsaved
        {
            get { return newUnsaved; }
            set { newUnsaved = value; }
        }
        public virtual bool Dirty
        {
            get { return dirty; }
            set { dirty = value; }
        }
        public virtual bool Removable
        {
            get { return removable; }
            set { removable = value; }
        }
        public virtual bool Deletable
        {
            get { return deletable; }
            set { deletable = value; }
        }
        public virtual bool Expandable
        {
            get { return expandable; }
            set { expandable = value; }
        }
        public virtual bool Expanded
        {
            get { return expanded; }
            set { expanded = value; }
        }
        public virtual bool ExpandedByDefault
        {
            get { return expandedByDefault; }
            set { expandedByDefault = value; }
        }
        public virtual bool Renamable
        {
            get { return renamable; }
            set { renamable = value; }
        }
        public virtual bool Reloadble
        {
            get { return reloadable; }
            set { reloadable = value; }
        }

        public virtual string Name
        {
            get { return name; }
            set { name = value; }
        }
        /// <summary>
        /// Caption reads and writes Name unless overridden, so the Name and Caption answers in
        /// GetProperty agree by default.
        /// </summary>
        public virtual string Caption
        {
            get { return Name; }
            set { Name = value; }
        }
        public virtual IconDesc Icon
        {
            get { return icon; }
            set { icon = value; }
        }
        /// <summary>
        /// The same fixed flag combination is returned for every node unless a subclass overrides
        /// it.
        /// </summary>
        public virtual VsRDTFlags RDTFlags
        {
            get { return VsRDTFlags.DontSaveAs | VsRDTFlags.DontSave | VsRDTFlags.NonCreatable | VsRDTFlags.CanBuildFromMemory; }
        }
        /// <summary>
        /// The setter acts only on a real change. It then raises ItemRenamed at the root with the
        /// old and new moniker, in that order; assigning the current value does nothing.
        /// </summary>
        public virtual string Moniker
        {
            get { return documentName; }
            set
            {
                if (documentName != value)
                {
                    string old = documentName;
                    documentName = value;

                    VsHierarchy2 root2 = Root as VsHierarchy2;
                    if (root2 != null)
                        root2.OnNotify(VsHierNotify.ItemRenamed, this, new object[] { old, documentName });
                }
            }
        }
        public virtual uint DocCookie
        {
            get { return documentCookie; }
            set { documentCookie = value; }
        }
        /// <summary>
        /// Null in the base, so GetProperty reports BrowseObject as unsupported unless a subclass
        /// supplies one.
        /// </summary>
        public virtual object BrowseObject
        {
            get { return null; }
        }
        public virtual IVsWindowFrame WindowFrame
        {
            get { return windowFrame; }
            set { windowFrame = value; }
        }
		public virtual object DocumentData
		{
			get { return documentData; }
			set { documentData = value;  }
		}
		public virtual object DocumentView
		{
			get { return documentView; }
			set { documentView = value; }
		}

        /// <summary>
        /// Returns true when pvar holds an answer for propId and false when the node does not
        /// supply that property. Some false cases still set pvar (ProjectDir, SortPriority,
        /// ItemDocCookie), so callers must check the result and not only pvar. Item-id answers are
        /// boxed as an IntPtr made from the id cast to int, and a missing node is given as
        /// VSITEMID_NIL.
        /// </summary>
        public virtual bool GetProperty(VsHIProperty propId, out object pvar)
        {
            pvar = null;

            switch (propId)
            {
                case VsHIProperty.Name:
                    pvar = Name;
                    break;
                case VsHIProperty.Caption:
                    pvar = Caption;
                    break;
                // Label editing is refused for a node that is not renamable; otherwise the current
                // Name is the starting text.
                case VsHIProperty.EditLabel:
                    if (!Renamable)
                        return false;
                    pvar = Name;
                    break;
                case VsHIProperty.SaveName:
                    pvar = Name;
                    break;
                case VsHIProperty.ProjectDir:
                    pvar = String.Empty;
                    return false;
                case VsHIProperty.ShowOnlyItemCaption:
					pvar = false;
                    break;
                case VsHIProperty.SelContainer:
                    pvar = null;
                    return false;

                // Image answers are given only when an Image is set, so a node built purely from
                // indexes answers false here.
                case VsHIProperty.IconHandle:
                    if (Icon.Icon == null)
                        return false;
                    pvar = Icon.Icon;
                    break;
                case VsHIProperty.OpenFolderIconHandle:
                    if (Icon.ExpandedIcon == null)
                        return false;
                    pvar = Icon.ExpandedIcon;
                    break;

                // A negative index means unset (IconDesc defaults to -1), so it is reported as
                // unsupported.
                case VsHIProperty.IconIndex:
                    if (Icon.Index < 0)
                        return false;
                    pvar = (int)Icon.Index;
                    break;

                case VsHIProperty.OpenFolderIconIndex:
                    if (Icon.ExpandedIndex < 0)
                        return false;
                    pvar = (int)Icon.ExpandedIndex;
                    break;

                case VsHIProperty.OverlayIconIndex:
                    pvar = Icon.Overlay;
                    break;

                case VsHIProperty.StateIconIndex:
                    pvar = Icon.State;
                    break;

                // The image list comes from the root, so every node in the tree shares it. Without
                // a VsHierarchy2 root, or without its ImageList, the call fails.
                case VsHIProperty.IconImgList:
                    VsHierarchy2 root2 = Root as VsHierarchy2;
                    if (root2 != null && root2.ImageList != null)
                    {
                        pvar = root2.ImageList.Handle;
                        return true;
                    }
                    pvar = null;
                    return false;

                // Reports expandable only when the flag is set and at least one child is linked,
                // so a flagged node with no children answers false.
                case VsHIProperty.Expandable:
                    pvar = Expandable && firstChild != null;
                    break;
                case VsHIProperty.ExpandByDefault:
                    pvar = ExpandedByDefault;
                    break;
                case VsHIProperty.Expanded:
                    pvar = Expanded;
                    break;

                case VsHIProperty.FirstChild:
                    // GetItemId turns a missing child into VSITEMID_NIL; the uint id is cast to
                    // int before boxing, and in the default unchecked context ids above
                    // int.MaxValue wrap to negative ints.
                    pvar = (IntPtr)(int)GetItemId(FirstChild);
                    break;

                case VsHIProperty.NextSibling:
                    pvar = (IntPtr)(int)GetItemId(NextSibling);
                    break;

                // Scans siblings from FirstChild and stops at the first one with Visible set; if
                // none is visible, the answer is VSITEMID_NIL.
                case VsHIProperty.FirstVisibleChild:
                    VsHierarchyNode foundChild = FirstChild;
                    for (; foundChild != null; foundChild = foundChild.NextSibling)
                        if (foundChild.Visible)
                            break;
                    pvar = (IntPtr)(int)GetItemId(foundChild);
                    break;

                // Same scan as FirstVisibleChild, but it starts at the sibling after this node.
                case VsHIProperty.NextVisibleSibling:
                    VsHierarchyNode foundNextSibling = NextSibling;
                    for (; foundNextSibling != null; foundNextSibling = foundNextSibling.NextSibling)
                        if (foundNextSibling.Visible)
                            break;
                    pvar = (IntPtr)(int)GetItemId(foundNextSibling);
                    break;

                case VsHIProperty.Parent:
                    pvar = (IntPtr)(int)GetItemId(Parent);
                    break;
                case VsHIProperty.ParentHierarchy:
                    return false;
                case VsHIProperty.ParentHierarchyItemid:
                    return false;

                case VsHIProperty.IsHiddenItem:
                    pvar = Hidden;
                    break;
                case VsHIProperty.IsNewUnsavedItem:
                    pvar = NewUnsaved;
                    break;
                case VsHIProperty.IsNonLocalStorage:
                    pvar = false;
                    break;
                case VsHIProperty.IsNonMemberItem:
                    pvar = false;
                    break;
                case VsHIProperty.IsNonSearchable:
                    pvar = true;
                    break;

                // The cookie is placed in pvar before the check, so a VSDOCCOOKIE_NIL cookie
                // leaves pvar set while the method returns false.
                case VsHIProperty.ItemDocCookie:
                    pvar = (IntPtr)(int)DocCookie;
                    if (DocCookie == (uint)Constants.VSDOCCOOKIE_NIL)
                        return false;
                    break;

                case VsHIProperty.TypeGuid:
                    pvar = Guid.Empty;
                    return false;
                case VsHIProperty.ProjectType:
                    pvar = String.Empty;
                    return false;
                case VsHIProperty.ItemSubType:
                    pvar = String.Empty;
                    return false;
                case VsHIProperty.ImplantHierarchy:
                    pvar = null;
                    return false;
                case VsHIProperty.OwnerKey:
                    pvar = String.Empty;
                    return false;
                case VsHIProperty.StorageType:
                    pvar = String.Empty;
                    return false;

                case VsHIProperty.HandlesOwnReload:
                    pvar = false;
                    break;
                case VsHIProperty.HasEnumerationSideEffects:
                    pvar = true;
                    break;
                case VsHIProperty.IsFindInFilesForegroundOnly:
                    pvar = false;
                    break;
                case VsHIProperty.AllowEditInRunMode:
                    pvar = false;
                    break;

                case VsHIProperty.BrowseObject:
                    pvar = BrowseObject;
                    if (pvar == null)
                        return false;
                    break;

                case VsHIProperty.CanBuildFromMemory:
                    pvar = true;
                    break;

                case VsHIProperty.ExtObject:
                    pvar = null;
                    return false;
                case VsHIProperty.ExtSelectedItem:
                    pvar = null;
                    return false;
                case VsHIProperty.SortPriority:
                    pvar = 0;
                    return false;
                case VsHIProperty.StartupServices:
                    pvar = null;
                    return false;
                case VsHIProperty.UserContext:
                    pvar = null;
                    return false;
                case VsHIProperty.CmdUIGuid:
                    return false;
                case VsHIProperty.PreferredLanguageSID:
                    return false;

                case VsHIProperty.ProjectIDGuid:
                    return false;

                // Every node gives the root id here, whichever node is asked. The conversion needs
                // unchecked because that constant uint does not fit in int.
                case VsHIProperty.Root:
                    pvar = (IntPtr)unchecked((int)VsConst.VSITEMID_ROOT);
                    break;

                case VsHIProperty.ChildrenEnumerated:
                    pvar = false;
                    return false;

                case VsHIProperty.Container:
                    pvar = false;
                    return false;
                case VsHIProperty.DebuggeeProcessId:
                    pvar = 0;
                    return false;
                case VsHIProperty.IsLinkFile:
                    pvar = false;
                    return false;
                case VsHIProperty.IsUpgradeRequired:
                    pvar = false;
                    return false;
                case VsHIProperty.KeepAliveDocument:
                    pvar = false;
                    return false;
                case VsHIProperty.StatusBarClientText:
                    pvar = String.Empty;
                    break;
                case VsHIProperty.SuppressOutOfDateMessageOnBuild:
                    pvar = true;
                    break;
                case VsHIProperty.UseInnerHierarchyIconList:
                    pvar = false;
                    return false;

                case VsHIProperty.AddItemTemplatesGuid:
                    return false;
                case VsHIProperty.BrowseObjectCATID:
                    return false;
                case VsHIProperty.CfgBrowseObjectCATID:
                    return false;
                case VsHIProperty.CategoryGuid:
                    return false;

                // Any property not listed above is reported as unsupported.
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Applies a value set on this item and returns true if it was accepted. Values are cast
        /// directly, so a wrong type for Name, Caption, EditLabel, Expanded or SaveName throws
        /// InvalidCastException rather than returning false.
        /// </summary>
        public virtual bool SetProperty(VsHIProperty propId, object var)
        {
            switch (propId)
            {
                case VsHIProperty.Name:
                    Name = (string)var;
                    break;

                case VsHIProperty.Caption:
                    Caption = (string)var;
                    break;

                // Renames through Name exactly as the Name case does; Renamable is checked only in
                // GetProperty, not here.
                case VsHIProperty.EditLabel:
                    Name = (string)var;
                    break;

                case VsHIProperty.Expanded:
                    Expanded = (bool)var;
                    break;

                case VsHIProperty.ParentHierarchy:
                    return false;

                // SaveName goes through Moniker, so a changed value triggers the ItemRenamed
                // notification.
                case VsHIProperty.SaveName:
                    Moniker = (string)var;
                    break;

                case VsHIProperty.ParentHierarchyItemid:
                    return false;

                // The cookie may arrive as an int, a uint or an IntPtr, and each is converted to
                // uint; for example int -1 becomes 0xFFFFFFFF. Any other type returns false and
                // leaves the cookie unchanged.
                case VsHIProperty.ItemDocCookie:
                    if (var is int)
                        DocCookie = (uint)(int)var;
                    else if (var is uint)
                        DocCookie = (uint)var;
                    else if (var is IntPtr)
                        DocCookie = (uint)(int)(IntPtr)var;
                    else
                        return false;
                    break;

                // Parent is reported as accepted, but nothing changes; tree links are set only by
                // the insert and remove methods.
                case VsHIProperty.Parent:
                    break;

                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The base node opens no editor and reports false; subclasses override it.
        /// </summary>
        public virtual bool OpenEditor(Guid logicalView)
        {
            return false;
        }

        /// <summary>
        /// Closes the editor's window frame, picking one of two close-option values by fSilently.
        /// The frame reference is cleared only when CloseFrame returns S_OK; on failure it is kept
        /// and false is returned. With no frame the method also returns false.
        /// </summary>
        public virtual bool CloseEditor(bool fSilently)
        {
            if (WindowFrame != null)
            {
                int result = WindowFrame.CloseFrame((uint)(fSilently
                    ? 0x10200
                    : 0x10400));
                if (result != VsConst.S_OK)
                    return false;

                windowFrame = null;
                return true;
            }

            return false;
        }
        /// <summary>
        /// Save, Reload and RemoveFromParent do nothing in the base and report false; subclasses
        /// supply real behaviour.
        /// </summary>
        public virtual bool Save(VSSAVEFLAGS saveFlags)
        {
            return false;
        }
        public virtual bool Reload()
        {
            return false;
        }
        public virtual bool RemoveFromParent(bool fDelete)
        {
            return false;
        }

        /// <summary>
        /// Looks itemid up across the whole tree through GetItem. When targetItem is given, the
        /// node found must also be that same object, so an id now held by a different node fails.
        /// </summary>
        public bool ValidateItem(uint itemid, VsHierarchyNode targetItem)
        {
            VsHierarchyNode item = GetItem(itemid);
            if (item == null)
                return false;

            if (targetItem != null && item != targetItem)
                return false;

            return true;
        }

        /// <summary>
        /// Checks this node's own id, then the direct-children table, then, when bSearchChildren is
        /// set, each child's subtree depth first. Returns null when nothing matches.
        /// </summary>
        VsHierarchyNode GetItemImpl(uint itemid, bool bSearchChildren)
        {
            if (itemid == this.ItemId)
                return this;
            else
            {
                VsHierarchyNode foundInKids = items[itemid] as VsHierarchyNode;

                if (foundInKids != null)
                    return foundInKids;
                else if (!bSearchChildren)
                    return null;

                foreach (DictionaryEntry entry in items)
                {
                    if (entry.Value is VsHierarchyNode)
                    {
                        foundInKids = (entry.Value as VsHierarchyNode).GetItemImpl(itemid, bSearchChildren);
                        if (foundInKids != null)
                            return foundInKids;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Resolves the special ids first: NIL and SELECTION give null, and ROOT gives Root. Any
        /// other id is looked up from the root, so asking a leaf for an id elsewhere in the tree
        /// still finds it.
        /// </summary>
        public VsHierarchyNode GetItem(uint itemid)
        {
            if (itemid == VsConst.VSITEMID_NIL)
                return null;
            if (itemid == VsConst.VSITEMID_SELECTION)
                return null;
            if (itemid == VsConst.VSITEMID_ROOT)
                return Root;

            if (itemid == this.ItemId)
                return this;

            if (this.ItemId != VsConst.VSITEMID_ROOT)
                return Root.GetItem(itemid);
            else
                return this.GetItemImpl(itemid, true);
        }

        /// <summary>
        /// Counts the items table, so it gives direct children only, not all descendants.
        /// </summary>
        public int GetNumChildren()
        {
            return items.Count;
        }

        /// <summary>
        /// Gives the zero-based position in the sibling list. For example, with children A, B and
        /// C, asking for C walks A (0) and B (1) and returns 2. Null, or a node that is not a
        /// child, gives -1.
        /// </summary>
        public int GetChildIndex(VsHierarchyNode item)
        {
            if (item == null)
                return -1;

            VsHierarchyNode currentItem = firstChild;
            int currentIndex = 0;
            while (currentItem != null)
            {
                if (item == currentItem)
                    return currentIndex;
                currentItem = currentItem.NextSibling;
                currentIndex++;
            }

            return -1;
        }

        public uint GetItemId(VsHierarchyNode item)
        {
            if (item == null)
                return VsConst.VSITEMID_NIL;

            return item.ItemId;
        }

        /// <summary>
        /// Counter used only when AllocateItemId receives null; it starts at 1 and increases by one
        /// per call on the node that holds it.
        /// </summary>
        uint nextItemId = 1;
        /// <summary>
        /// For a real node, the id is the address of its COM IUnknown cut to 32 bits.
        /// GetIUnknownForObject adds a reference and Release gives it back at once, so only the
        /// address is kept. With null, the request goes to the root's counter, or to this node's
        /// own counter when it is the root or has no root.
        /// </summary>
        public virtual uint AllocateItemId(VsHierarchyNode item)
        {
            if (item != null)
            {
                IntPtr unknown = Marshal.GetIUnknownForObject(item);
                Marshal.Release(unknown);
                return unchecked((uint)unknown.ToInt64());
            }

            if (ItemId != VsConst.VSITEMID_ROOT)
            {
                VsHierarchyNode root = Root;
                if (root != null && root != this)
                    return Root.AllocateItemId(item);
            }
            return nextItemId++;
        }

        /// <summary>
        /// Rebuilds the child table with fresh ids for every descendant. The old table is swapped
        /// out first, so the loop enumerates a table it is not modifying. Each child is re-added
        /// under its new id before its own subtree is renumbered.
        /// </summary>
        public void InvalidateItems()
        {
            VsHierarchyNode item;
            Hashtable tmpitems = items;
            items = new Hashtable();
            foreach (DictionaryEntry entry in tmpitems)
            {
                item = entry.Value as VsHierarchyNode;
                item.ItemId = AllocateItemId(item);
                items.Add(item.ItemId, item);
                item.InvalidateItems();
            }
        }

        /// <summary>
        /// Adds item under this node at position and returns an HRESULT. An item that already
        /// resolves in the tree under its id is rejected with E_INVALIDARG, so the same node cannot
        /// be added twice.
        /// </summary>
        public int InsertItem(VsHierarchyNode item, int position)
        {
            if (item == null)
                return VsConst.E_INVALIDARG;
            if (ValidateItem(item.ItemId, item))
                return VsConst.E_INVALIDARG;

            uint newid = AllocateItemId(item);
            // A nested hierarchy keeps its own ids: instead of setting ItemId, it is told its
            // parent hierarchy (this tree's root) and the id it occupies there.
            if (item is IVsHierarchy)
            {
                (item as IVsHierarchy).SetProperty(VsConst.VSITEMID_ROOT, (int)__VSHPROPID.VSHPROPID_ParentHierarchy, Root as IVsHierarchy);
                (item as IVsHierarchy).SetProperty(VsConst.VSITEMID_ROOT, (int)__VSHPROPID.VSHPROPID_ParentHierarchyItemid, (int)newid);
            }
            else
                item.ItemId = newid;

            InsertItemIntoSequence(item, position);

            // Plain nodes renumber their whole subtree after linking, so their descendants get ids
            // allocated under this tree's root.
            if (!(item is IVsHierarchy))
                item.InvalidateItems();

            // The root is notified only after the item is linked and entered in the table.
            VsHierarchy2 root2 = Root as VsHierarchy2;
            if (root2 != null)
                root2.OnNotify(VsHierNotify.ItemAdded, item);

            return VsConst.S_OK;
        }
        /// <summary>
        /// Links item among this node's children at a zero-based position; a position past the end
        /// means the tail. It then records the item in items. Fails if the item already has a
        /// parent. Example: with children A and B, position 1 stops the walk with prev A and next
        /// B, so the item goes between them; position 5 stops at the end with prev B.
        /// </summary>
        public bool InsertItemIntoSequence(VsHierarchyNode item, int position)
        {
            if (item.Parent != null)
                return false;

            item.Parent = this;

            VsHierarchyNode currentPrev = null;
            VsHierarchyNode currentNext = firstChild;
            for (int c = 0; c < position && currentNext != null; currentNext = currentNext.NextSibling, c++)
                currentPrev = currentNext;

            item.PrevSibling = currentPrev;
            item.NextSibling = currentNext;

            if (currentPrev != null)
                currentPrev.NextSibling = item;
            else
                firstChild = item;

            if (currentNext != null)
                currentNext.PrevSibling = item;

            // Hashtable.Add throws ArgumentException if another child already uses the same
            // ItemId.
            items.Add(item.ItemId, item);

            return true;
        }
        /// <summary>
        /// With fewer than 100000 children, the walk in InsertItemIntoSequence reaches the tail
        /// first, so the item is appended.
        /// </summary>
        public int AddItem(VsHierarchyNode item)
        {
            return InsertItem(item, 100000);
        }

        /// <summary>
        /// Hook the root consults before a removal; any result other than S_OK cancels RemoveItem
        /// and is passed back to its caller.
        /// </summary>
        public virtual int PreRemoveItem(VsHierarchyNode item, bool fDelete)
        {
            return VsConst.S_OK;
        }
        /// <summary>
        /// Removes item from this node and returns an HRESULT. The order is: validate, let the root
        /// veto, send ItemRemoved while the item is still linked, then unlink.
        /// </summary>
        public int RemoveItem(VsHierarchyNode item, bool fDelete)
        {
            if (item == null)
                return VsConst.E_INVALIDARG;

            if (!ValidateItem(item.ItemId, item))
                return VsConst.E_INVALIDARG;

            VsHierarchy2 root2 = Root as VsHierarchy2;

            if (root2 != null)
            {
                int result = root2.PreRemoveItem(item, fDelete);

                if (result != VsConst.S_OK)
                    return result;
            }

            if (root2 != null)
                root2.OnNotify(VsHierNotify.ItemRemoved, item);

            RemoveChildFromSequence(item);

            return VsConst.S_OK;
        }
        /// <summary>
        /// Unlinks item from the sibling list and the table, and returns false if it is not a
        /// direct child. The item's own PrevSibling and NextSibling are left as they were; a later
        /// InsertItemIntoSequence overwrites them.
        /// </summary>
        public bool RemoveChildFromSequence(VsHierarchyNode item)
        {
            if (item.Parent != this)
                return false;

            if (firstChild == item)
                firstChild = item.NextSibling;

            if (item.PrevSibling != null)
                item.PrevSibling.NextSibling = item.NextSibling;

            if (item.NextSibling != null)
                item.NextSibling.PrevSibling = item.PrevSibling;

            item.Parent = null;
            items.Remove(item.ItemId);

            return true;
        }

        /// <summary>
        /// Removes FirstChild over and over until none is left. It returns the first negative
        /// HRESULT at once, leaving the remaining children in place.
        /// </summary>
        public int RemoveChildren(bool fDelete)
        {
            while (FirstChild != null)
            {
                int result = RemoveItem(FirstChild, fDelete);

                if (result < 0)
                    return result;
            }

            return VsConst.S_OK;
        }
    }
}
