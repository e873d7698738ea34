/*
 * Models a folder node in a tree view, backed either by a real directory or by a virtual folder
 * that exists only in the tree. Children are kept in the CollectionBase inner list, and
 * FindInsertIndex with InsertItem keeps folders ahead of files and each type sorted by name.
 * Creating and renaming work on disk for real folders and check sibling names for virtual ones,
 * then reposition the node and notify the parent hierarchy. The fields fileName (full path),
 * folderPath (last path segment) and overlayIndex are shared by nearly every member. Deletion
 * removes real folders recursively from disk before detaching the node.
 */
using System;
using System.IO;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
    internal partial class FolderItem : System.Collections.CollectionBase, INode, IFileSystemObject
    {
        /// <summary>
        /// Overlay value that marks a folder as unavailable; while overlayIndex holds it,
        /// CanEditText and HasDataObject both return false.
        /// </summary>
        private const int NoIconIndex = 215;

        //=================================================

        public FolderItem(string path, bool isVirtual)
        {
            // Defaults assume a missing folder; they are overridden below only when the folder is
            // virtual or the directory exists.
            dataFormat = ConfigRes.FileSystemObjectFormat;
            iconIndex = 0;
            overlayIndex = NoIconIndex;
            virtualFolder = isVirtual;
            // For a missing real directory, fileName and folderPath stay unassigned, the delete
            // and edit flags are not set here, and the overlay stays at NoIconIndex.
            if (isVirtual || Directory.Exists(path))
            {
                // Trailing backslashes must go first, or GetFileName returns an empty name:
                // "C:\Data\Logs\" becomes "C:\Data\Logs", whose name is "Logs".
                path = path.TrimEnd(new char[] { '\\' });
                fileName = path;
                folderPath = System.IO.Path.GetFileName(path);
                if (!isVirtual)
                    modificationTime = Directory.GetLastWriteTime(path);
                canDeleteNode = true;
                canEditText = true;
                // An overlay of -1 clears the unavailable marker for folders that exist.
                overlayIndex = -1;
            }
            nodeType = "FolderItem";
        }
        //----------------------------------------------------

        [System.ComponentModel.Browsable(false)]
        public System.DateTime ModificationTime
        {
            get
            {
                return modificationTime;
            }
            set
            {
                modificationTime = value;
            }
        }
        //----------------------------------------------------

        [System.ComponentModel.Browsable(false)]
        public int Count
        {
            get
            {
                // Counts direct children only, not descendants.
                return this.InnerList.Count;
            }
        }
        //----------------------------------------------------

        [System.ComponentModel.Browsable(false)]
        public bool HasNodes
        {
            get
            {
                return hasNodes;
            }
            set
            {
                hasNodes = value;
            }
        }
        //----------------------------------------------------

        [System.ComponentModel.Browsable(false)]
        public object this[int index]
        {
            get
            {
                object item;
                // Reads take the same SyncRoot lock that AddItem and AddRange use for writes.
                lock (this.List.SyncRoot)
                {
                    item = this.InnerList[index];
                }
                return item;
            }
        }
        //----------------------------------------------------

        public int FindInsertIndex(IFileSystemObject item)
        {
            // Returns where item belongs so that folders come before files and items of one exact
            // type are ordered by name. Example: with children [folder A, folder C, file b.txt],
            // folder B returns 1 because "B" sorts before "C", and folder Z returns 2 at the first
            // file. An item compared against no larger name of its own type returns Count, which
            // appends it.
            bool sameClass = item is FolderItem;

            int i = 0;
            for (; i < this.Count; i++)
            {
                if (sameClass && this[i] is FileItem)
                    return i;
                // Only items of the exact same runtime type are compared by name. string.Compare
                // here is culture-sensitive and case-sensitive.
                if (this[i].GetType() == item.GetType())
                {
                    if (string.Compare(item.Name, ((IFileSystemObject)this[i]).Name) < 0)
                    {
                        return i;
                    }
                }
            }
            return i;
        }

        //----------------------------------------------------

        public int AddItem(IFileSystemObject item)
        {
            int result;
            lock (this.List.SyncRoot)
            {
                // Appends at the end and returns the new index; unlike InsertItem, it skips both
                // sort order and duplicate checks.
                result = this.InnerList.Add(item);
            }
            return result;
        }

        //----------------------------------------------------

        public void AddRange(System.Collections.ICollection items)
        {
            lock (this.List.SyncRoot)
            {
                this.InnerList.AddRange(items);
            }
        }

        //----------------------------------------------------

        public override bool Equals(object obj)
        {
            // Two folders are equal when they are the same instance, or when they share runtime
            // type, case-sensitive Path and modification time.
            return this == obj || (obj != null &&
                this.GetType() == obj.GetType() && this.Path == ((FolderItem)obj).Path &&
                System.DateTime.Compare(modificationTime, ((FolderItem)obj).ModificationTime) == 0);
        }
        //----------------------------------------------------

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        //----------------------------------------------------

        public void Remove(object item)
        {
            // ArrayList.Remove matches through Equals, so it removes the first child with equal
            // path and time; nothing happens if there is none.
            this.InnerList.Remove(item);
        }
        //----------------------------------------------------

        public void InsertItem(int i, IFileSystemObject item)
        {
            // A null item is ignored silently instead of raising an error.
            if (item != null)
            {
                // check for duplicate child name only for virtual folder
                if (virtualFolder && IsSetFolderName(item.Name))
                {
                    string message;
                    // An empty Path means this folder is the root, so the message omits the
                    // directory.
                    if (Path == "")
                        message = string.Format(UiStrings.ItemAlreadyExists(), item.Name);
                    else
                        message = string.Format(UiStrings.ItemAlreadyExists_InDir(), item.Name, Path);
                    throw new ApplicationException(message);
                }
                this.InnerList.Insert(i, item);
            }
        }
        //----------------------------------------------------

        public void CopyStateTo(FolderItem item)
        {
            // Copies identity and tree links only; the modification time, children, the virtual
            // flag and the permission flags are left unchanged on the target.
            item.fileName = fileName;
            item.folderPath = folderPath;
            item.parentHierarchy = parentHierarchy;
            item.parentNode = parentNode;
            item.overlayIndex = overlayIndex;
        }
        //----------------------------------------------------

        public virtual void RefreshChildren(System.Collections.IList items)
        {
        }
        //----------------------------------------------------

        public void UpdateChildPaths(FolderItem item)
        {
            // Rebuilds descendant paths recursively from item's current Path, after a rename for
            // example: once the parent becomes "C:\Data\New", child "Logs" gets
            // "C:\Data\New\Logs". An empty root path adds no separator.
            string path = item.Path;
            if (path != "")
                path += "\\";
            foreach (IFileSystemObject child in item)
            {
                // The virtual flag read here belongs to the folder on which the call started, and
                // it also applies during recursion. In that case only folder children are
                // rewritten and file children keep their paths.
                if (!virtualFolder || child is FolderItem)
                {
                    child.Path = path + child.Name;
                    if (child is FolderItem)
                        UpdateChildPaths(child as FolderItem);
                }
            }
        }
        //----------------------------------------------------

        public void CreateNewFolder()
        {
            // A folder that no longer exists gets the unavailable overlay, and no child is
            // created.
            if (!Exists)
            {
                overlayIndex = NoIconIndex;
                return;
            }
            int i = 1;
            #region define new folder name
            string newItemPath = "";
            // Probes NewFolder1, NewFolder2 and so on until a name is free. Virtual folders check
            // child paths case-insensitively, and real ones check the disk. If NewFolder1 and
            // NewFolder2 are taken, the result is NewFolder3.
            while (true)
            {
                newItemPath = Path;
                if (newItemPath != "")
                    newItemPath += "\\";
                newItemPath += "NewFolder" + i.ToString();
                bool create = virtualFolder ? IsSetName(newItemPath) : Directory.Exists(newItemPath);

                if (!create)
                    break;
                i++;
            }
            #endregion

            try
            {
                if (!virtualFolder)
                {
                    Directory.CreateDirectory(newItemPath);
                }
                else
                {
                    // Only virtual paths are length-checked here. For real folders, errors from
                    // CreateDirectory reach the catch below.
                    if (newItemPath.Length > FileSystemHelper.ExtFilePathMaxLength)
                        throw new ApplicationException(UiStrings.ErrMsgPathToLong());
                }
                // CreateChild is virtual, so subclasses can make the new child of their own type.
                FolderItem fi = CreateChild(newItemPath);
                ((INode)fi).IsExpanded = true;
                ((INode)fi).ParentNode = this;

                // AddObject returns the node as inserted into the hierarchy, which is then put
                // into text editing so it can be renamed at once.
                INode insertedNode = ((HierarchyBase)parentHierarchy).AddObject(fi);

                if (parentHierarchy.HierarchyWindow != null)
                    parentHierarchy.HierarchyWindow.EditNodeText(insertedNode);

                ((INode)this).ParentHierarchy.UpdateNodeStatus(this);
            }
            catch (Exception e)
            {
                // Any failure is only shown as a message and is not rethrown, even when the
                // directory was already created.
                ServiceManager.Messages.ShowError(null, e.Message);
            }
        }
        //----------------------------------------------------

        protected virtual FolderItem CreateChild(string path)
        {
            // The child inherits this folder's virtual flag.
            return new FolderItem(path, virtualFolder);
        }
        //----------------------------------------------------

        protected virtual void RenameNode(string newName)
        {
            // Only virtual names are checked for invalid characters; for real folders, bad names
            // surface through Directory.Move.
            if (virtualFolder)
                FileSystemHelper.CheckFileNameForInvalidChars(newName, true, UiStrings.FolderName());

            // The new path keeps the parent part of the current full path: "C:\Data\Logs" renamed
            // to "Old" gives "C:\Data\Old". With no backslash, the path is the new name alone.
            int ind = fileName.LastIndexOf('\\');
            string newPath = "";
            if (ind > -1)
                newPath = fileName.Substring(0, ind) + "\\";
            newPath += newName;
            if (newPath.Length > FileSystemHelper.ExtFilePathMaxLength)
                throw new ApplicationException(UiStrings.ErrMsgPathToLong());

            // The parent node is expected to be a FolderItem, since the cast throws otherwise.
            FolderItem folder = (FolderItem)((INode)this).ParentNode;
            if (!virtualFolder)
            {
                try
                {
                    Directory.Move(Path, newPath);
                }
                catch (Exception ex)
                {
                    // Filesystem errors are rewrapped with the same message, so callers only need
                    // to handle ApplicationException.
                    throw new ApplicationException(ex.Message, ex);
                }
            }
            else
            {
                // Virtual duplicates are found by comparing full paths with every sibling,
                // case-insensitively.
                if (folder.IsSetName(newPath))
                {
                    string message;
                    if (folder.Path == "")
                        message = string.Format(UiStrings.ItemAlreadyExists(), newName);
                    else
                        message = string.Format(UiStrings.ItemAlreadyExists_InDir(), newName, folder.Path);
                    throw new ApplicationException(message);
                }
            }

            // The node is removed before the name changes and reinserted afterwards, so
            // FindInsertIndex sorts by the new name. Because the node is already out of the list,
            // InsertItem's duplicate check cannot match the node against itself.
            folder.Remove(this);
            folderPath = newName;
            fileName = newPath;
            // Descendants must be repathed before the hierarchy is notified, so their paths agree
            // with the new parent path.
            this.UpdateChildPaths(this);
            int tmpInd = folder.FindInsertIndex(this);
            folder.InsertItem(tmpInd, this);
            // The sibling just before the new position, or null when the node becomes first, tells
            // OnNodeMoved where to place the node.
            INode prevNode = null;
            if (tmpInd != 0)
                prevNode = (INode)folder[tmpInd - 1];
            ((HierarchyBase)parentHierarchy).OnNodeMoved(parentNode, prevNode, this);
            parentHierarchy.UpdateNodeStatus(this);
        }
        //----------------------------------------------------

        bool IsSetName(string path)
        {
            // Matches any child, file or folder, by full path ignoring case.
            foreach (IFileSystemObject child in this)
            {
                if (string.Compare(child.Path, path, true) == 0)
                    return true;
            }
            return false;
        }
        //----------------------------------------------------

        bool IsSetFolderName(string fileName)
        {
            // Matches only folder children, by name ignoring case, which is the test InsertItem
            // uses for virtual folders.
            foreach (IFileSystemObject child in this)
            {
                if ((child is FolderItem) && string.Compare(child.Name, fileName, true) == 0)
                    return true;
            }
            return false;
        }
        //----------------------------------------------------

        void FolderNewOnClick(object sender, EventArgs e)
        {
            // Menu handler added by GetContextMenuItems.
            CreateNewFolder();
        }

        #region INode Members

        //----------------------------------------------------

        [System.ComponentModel.Browsable(false)]
        public INode ParentNode
        {
            get { return parentNode; }
            set { parentNode = value; }
        }
        //----------------------------------------------------

        [System.ComponentModel.Browsable(false)]
        object INode.NodeObject
        {
            get { return this; }
        }

        //----------------------------------------------------

        [System.ComponentModel.Browsable(false)]
        string INode.Text
        {
            // Shows only the last path segment, not the full path.
            get { return folderPath; }
        }
        //----------------------------------------------------

        [System.ComponentModel.Browsable(false)]
        string INode.ToolTip
        {
            get { return ((INode)this).Text; }
        }
        //----------------------------------------------------

        [System.ComponentModel.Browsable(false)]
        int INode.IconIndex
        {
            get { return iconIndex; }
        }

        //----------------------------------------------------

        public int OverlayIndex
        {
            get { return overlayIndex; }
            set { overlayIndex = value; }
        }
        //----------------------------------------------------

        /// <summary>
        /// Sets the index of the overlay icon for the node
        /// </summary>
        /// <param name="overlayIndex">Index of the overlay icon for node</param>
        public void SetOverlayIndex(int overlayIndex)
        {
            this.overlayIndex = overlayIndex;
        }

        //----------------------------------------------------

        public virtual bool CanDeleteNode
        {
            get { return canDeleteNode; }
            set { canDeleteNode = value; }
        }

        //----------------------------------------------------

        /// <summary>
        /// Sets whether the node can be deleted
        /// </summary>
        /// <param name="value">True if can delete; otherwise false</param>
        public virtual void SetCanDeleteNode(bool value)
        {
            canDeleteNode = value;
        }

        //----------------------------------------------------

        public virtual bool CanEditText
        {
            // All three conditions must hold. For real folders, Exists queries the disk on every
            // read.
            get { return overlayIndex != NoIconIndex && Exists && canEditText; }
        }

        //----------------------------------------------------

        /// <summary>
        /// Sets whether the name of node can be changed
        /// </summary>
        /// <param name="value">True if can change name; otherwise false </param>
        public virtual void SetCanEditText(bool value)
        {
            canEditText = value;
        }
        //----------------------------------------------------

        [System.ComponentModel.Browsable(false)]
        string INode.EditText
        {
            get { return folderPath; }
            set
            {
                // TrimEnd with an empty array trims trailing white space. An empty result or an
                // unchanged name does nothing; otherwise RenameNode runs, and its exceptions
                // propagate to the caller.
                string s = value.TrimEnd(new char[] { });
                if (s == string.Empty || folderPath == s)
                    return;
                RenameNode(s);
            }
        }
        //----------------------------------------------------

        [System.ComponentModel.Browsable(false)]
        public virtual bool HasDataObject
        {
            // Drag data is offered only while the folder is not marked unavailable.
            get { return overlayIndex != NoIconIndex; }
        }
        //----------------------------------------------------

        [System.ComponentModel.Browsable(false)]
        bool INode.HasNestedHierarchy
        {
            get { return false; }
        }
        //----------------------------------------------------

        [System.ComponentModel.Browsable(false)]
        public IHierarchy ParentHierarchy
        {
            get { return parentHierarchy; }
            set { parentHierarchy = value; }
        }
        //----------------------------------------------------

        [System.ComponentModel.Browsable(false)]
        bool INode.IsAlwaysLeaf
        {
            get { return false; }
        }
        //----------------------------------------------------

        [System.ComponentModel.Browsable(false)]
        bool INode.HasReferences
        {
            get { return false; }
        }
        //----------------------------------------------------

        [System.ComponentModel.Browsable(false)]
        public bool IsExpanded
        {
            get { return isExpanded; }
            set { isExpanded = value; }
        }
        //----------------------------------------------------

        /// <summary>
        /// Displays the confirmation delete message.
        /// </summary>
        /// <returns>True to allow deleting; otherwise false</returns>
        public virtual bool ConfirmDeleteNode()
        {
            // Returns the user's answer; nothing is deleted here.
            return ServiceManager.Messages.AskQuestion(null, string.Format(UiStrings.ConfirmDelete(), Name)); 
        }
        //----------------------------------------------------

        /// <summary>
        /// Creates new <see cref="System.Windows.Forms.IDataObject"/> 
        /// </summary>
        /// <returns>The created <see cref="System.Windows.Forms.IDataObject"/> </returns>
        public virtual System.Windows.Forms.IDataObject CreateDataObject()
        {
            // Carries the node itself under dataFormat and its path as Unicode text, so targets
            // that accept only text receive the path.
            System.Windows.Forms.IDataObject dataObject = new System.Windows.Forms.DataObject(dataFormat, this);
            dataObject.SetData(System.Windows.Forms.DataFormats.UnicodeText, Path);
            return dataObject;
        }

        //----------------------------------------------------

        public object GetBrowseObject()
        {
            return this;
        }
        //----------------------------------------------------

        /// <summary>
        /// Fills the list of items to context menu.
        /// </summary>
        /// <param name="items">List of items</param>
        public virtual void GetContextMenuItems(System.Collections.IList items)
        {
            // The single entry runs CreateNewFolder through FolderNewOnClick.
            items.Add(new ContextMenuItem(UiStrings.CreateFolder(), ServiceManager.ImageRepository.GetImage(128), false, new EventHandler(FolderNewOnClick)));
        }

        //----------------------------------------------------

        public IHierarchy GetNestedHierarchy()
        {
            return null;
        }
        //----------------------------------------------------

        /// <summary>
        /// Called when node is deleting
        /// </summary>
        public void OnDelete()
        {
            // Real folders are removed from disk first; if that throws, the node stays in its
            // parent. Virtual folders are only detached from the tree.
            if (!virtualFolder)
                Delete(Path);
            ((FolderItem)((INode)this).ParentNode).Remove(this);
        }
        //----------------------------------------------------

        void Delete(string path)
        {
            try
            {
                // Deletes depth-first: subdirectories are emptied recursively, files are deleted,
                // and the directory itself goes last once empty.
                string[] children = Directory.GetFileSystemEntries(path);
                foreach (string curPath in children)
                {
                    if (Directory.Exists(curPath))
                    {
                        Delete(curPath);
                        continue;
                    }
                    // File.Delete fails on read-only files, so their attributes are reset to
                    // Normal first.
                    if ((File.GetAttributes(curPath) & FileAttributes.ReadOnly) > 0)
                        File.SetAttributes(curPath, FileAttributes.Normal);
                    File.Delete(curPath);
                }
                Directory.Delete(path);
            }
            catch (Exception ex)
            {
                // Any failure stops the walk and is rewrapped, which leaves already deleted
                // entries gone.
                throw new ApplicationException(ex.Message, ex);
            }
        }

        //----------------------------------------------------

        /// <summary>
        /// Called when node is double clicked
        /// </summary>
        /// <returns>True - if need open editor; otherwise false</returns>
        public bool OnDoubleClick()
		{
            // Double-clicking a folder never opens an editor.
            return false;
        }

        //----------------------------------------------------

        /// <summary>
        /// Gets or sets the path to object
        /// </summary>
        public virtual string Path
        {
            get
            {
                // fileName holds the full path, while Name returns folderPath, the last segment.
                return fileName;
            }
            set
            {
                fileName = value;
            }
        }
        //----------------------------------------------------

        string IFileSystemObject.Path
        {
            get { return Path; }
            set { Path = value; }
        }

        //----------------------------------------------------

        [System.ComponentModel.Browsable(false)]
        public string Name
        {
            get
            {
                return folderPath;
            }
            set
            {
                folderPath = value;
            }
        }
        //----------------------------------------------------

        string IFileSystemObject.Name
        {
            get { return Name; }
            set { Name = value; }
        }
        
        //----------------------------------------------------

        [System.ComponentModel.Browsable(false)]
        public bool Exists
        {
            get
            {
                // A virtual folder always exists; a real one exists only while its directory is on
                // disk.
                return virtualFolder || Directory.Exists(Path);
            }
        }

        //----------------------------------------------------

        bool IFileSystemObject.Exists
        {
            get { return Exists; }
        }
        //----------------------------------------------------

        IFileSystemObject IFileSystemObject.Parent
        {
            // The parent must implement both interfaces, since both directions cast.
            get { return (IFileSystemObject)parentNode; }
            set { parentNode = (INode)value; }
        }
        #endregion
    }
}
