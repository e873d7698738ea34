/*
 * A project-tree folder node that adds files to a database project, either by letting the user
 * pick existing files in a multi-select dialog or by running the shell's standard Add New Item
 * command on the hierarchy. Picked files go through AddFile, which wraps each path in a
 * ProjectFile parented to this folder, optionally opens it in an editor, and registers its name
 * with the hierarchy. Subfolders are created as ProjectFolder, so every level shares the same
 * ProjectNode. Delete and rename are allowed only when the base allows them and the hierarchy is
 * not read-only.
 */
using System;
using System.IO;
using System.Collections;
using System.Windows.Forms;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.TextManager.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.OLE.Interop;

namespace JallaRel.DbTools.Projects
{
    internal class ProjectFolder : FolderItem
    {
        public ProjectFolder(string path, ProjectNode node)
            : base(path, true)
        {
            mNode = node;
        }

        public void AddFiles(bool arrel)
        {
            // When the folder is missing on disk, only the overlay icon changes and nothing is
            // added.
            if (!Exists)
            {
                OverlayIndex = 215;
                return;
            }

            // A false argument means add existing files through a dialog; true means hand off to
            // the hierarchy's new-item command.
            if (!arrel)
            {
                OpenFileDialog fd = new OpenFileDialog();
                fd.Filter = ResourceStrings.FileFilter_Any + "|" +
                  ResourceStrings.FileFilter_Sql + "|" +
                  ResourceStrings.FileFilter_Plsql + "|" + 
                  ResourceStrings.FileFilter_Dml + "|" +
                  ResourceStrings.FileFilter_Text + "|" +
                  ResourceStrings.FileFilter_Xml;
                // FilterIndex is 1-based, so the FileFilter_Any entry is preselected.
                fd.FilterIndex = 1;
                fd.Multiselect = true;
                if (fd.ShowDialog(MessageFormatter.GetDialogOwner()) ==
                  DialogResult.OK)
                {
                    // The try wraps the whole loop, so an exception on one file skips the
                    // remaining files and shows one message, while files added before it stay
                    // added.
                    try
                    {
                        foreach (string fileName in fd.FileNames)
                        {
                            // A file whose path the hierarchy already knows is skipped with a
                            // warning naming the file and the project node.
                            if ((ParentHierarchy as CompletionProvider).GetFileByMoniker(fileName) != null)
                                ServiceManager.Messages.ShowWarning(
                                    null, string.Format(ResourceStrings.FileAlreadyExists, fileName, mNode.Name));
                            else
                            {
                                AddFile(fileName);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ServiceManager.Messages.ShowMessage(null, ex.Message);
                    }
                }
            } 
            else
            {
                // The GUID of the VSStd97CmdID type identifies the standard command group, and
                // Exec with AddNewItem passes no input or output arguments.
                Guid puid = typeof(VSConstants.VSStd97CmdID).GUID;
                ((IOleCommandTarget)((CompletionProvider)(object)ParentHierarchy).Hierarchy).Exec(ref puid, (uint)
                  VSConstants.VSStd97CmdID.AddNewItem, 0, IntPtr.Zero, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Adds the file without opening an editor and without the existing-document check.
        /// </summary>
        public ProjectFile AddFile(string path) {
            return AddFileWithDocument(path, false, false);
        }

        public ProjectFile AddFileWithDocument(string path, bool addToTextManager, bool checkExisting)
        {
            ProjectFile file = new ProjectFile(path, mNode);
            file.ParentNode = this;
            if (addToTextManager)
            {
                // An extension equal to the DML extension opens the designer editor, and any other
                // extension opens the SQL editor.
                string editorGuid = (Path.GetExtension(path) == ResourceStrings.Ext_Dml) ?
                  AppKeys.SqlDesigner : AppKeys.Sql;

                IDocument doc = ServiceManager.Documents.CreateDocument(
                  file.Name, (ParentHierarchy as CompletionProvider).GetConnection().Provider, editorGuid, checkExisting,
                  ParentHierarchy, file);
                ((Document)(object)doc).SetModified(true);
                // A document that has no window gets one before activation, so Activate is never
                // called on a null window.
                if (doc.Window == null)
                {
                    ServiceManager.Windows.CreateDocumentWindow(doc);
                }
                doc.Window.Activate();
            } 
            else
            {
                // Without an editor, any document already open for this path is linked to the new
                // ProjectFile.
                IDocument doc = ServiceManager.Documents.FindDocument(path);
                if (doc != null)
                {
                    doc.Item = file;
                }
            }
            ((ExplorerHierarchy)(object)ParentHierarchy).UpdateNameList(file);
            return file;
        }

        protected override FolderItem CreateFolder(string path)
        {
            // Subfolders reuse mNode, so files added deeper in the tree belong to the same project
            // node.
            return new ProjectFolder(path, mNode);
        }

        private void new_dml_OnClick(object sender, EventArgs e)
        {
            AddFiles(true);
        }

        private void add_existing_OnClick(object sender, EventArgs e)
        {
            AddFiles(false);
        }

        #region INode Members
        public override bool CanDelete
        {
            get
            {
                return (base.CanDeleteNode && !(ParentHierarchy as CompletionProvider).IsReadOnly);
            }
        }

        public override bool CanEdit
        {
            get
            {
                return (base.CanEditText && !(ParentHierarchy as CompletionProvider).IsReadOnly);
            }
        }

        public override bool ConfirmDelete()
        {
            return ServiceManager.Messages.AskQuestionFormatted(
              null, ResourceStrings.DeleteItemFolderConfirm, Name,
              mNode.Name);
        }

        public override void AddContextMenuItems(IList items)
        {
            // Base menu items come first, and the two entries below are appended after them.
            base.GetContextMenuItems(items);
            items.Add(new ContextMenuItem(
              ResourceStrings.AddExistingFile, 
              ImageCatalog.GetImageList().Images[ImageCatalog.GetImageIndex(100)], false,
              new System.EventHandler(this.add_existing_OnClick)));
            items.Add(new ContextMenuItem(
              ResourceStrings.NewDml,
              ImageCatalog.GetImageList().Images[ImageCatalog.GetImageIndex(135)], false,
              new System.EventHandler(this.new_dml_OnClick)));
        }
        #endregion
    }
}
