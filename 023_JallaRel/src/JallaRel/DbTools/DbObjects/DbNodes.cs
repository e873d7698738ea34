using System;
using System.Collections;
using System.Windows.Forms;
using JallaRel.Common;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbEditors;
using JallaRel.DbTools.DbEditors.Controls;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Wizards;
using JallaRel.DbTools.Wizards.Ddl;
using Microsoft.VisualStudio.OLE.Interop;
using IDataObject = System.Windows.Forms.IDataObject;

namespace JallaRel.DbTools.DbObjects
{
    /// <summary>
    /// Base tree node for a single database object. The NodeObject is either a DbObject or a
    /// DbDependency that wraps one, so members that must work for both go through GetDbObject
    /// rather than casting NodeObject directly.
    /// </summary>
    internal class DbObjectNode : Node, IDbObjectNode
    {
        protected bool canGenerateDdl;
        protected bool canDuplicateObject;
        protected bool canAddToProject;
        protected bool updateComletionRepository;
        protected string objectDropped;
        protected bool canDragObject = true;

        public DbObjectNode(object nodeObject) : base(nodeObject)
        {
            confirmDropText = SR.DbObject_ConfirmDrop;
            objectDropped = SR.ObjectDropped;
        }

        protected static IWin32Window DbExplorerWindow
        {
            get
            {
                return ServiceManager.Explorer.Window.HostedControl;
            }
        }

        public override bool CanEditText
        {
            get
            {
                return (NodeObject as DbObject).CanRename;
            }
        }

        public override bool HasReferences
        {
            get
            {
                return (NodeObject is DbDependency);
            }
        }

        /// <summary>
        /// A NodeObject that is not a DbObject makes the as-cast yield null and this throws.
        /// </summary>
        protected override bool IsValid
        {
            get
            {
                return (NodeObject as DbObject).ObjectState != DbObjectState.Invalid;
            }
        }

        /// <summary>
        /// A node placed under a data connection takes the schema type from that hierarchy;
        /// anywhere else it falls back to the object's own.
        /// </summary>
        protected SchemaType SchemaType
        {
            get
            {
                if(ParentHierarchy is DataConnectionHierarchy)
                    return (ParentHierarchy as DataConnectionHierarchy).SchemaType;
                else
                    return DbObject.SchemaType;
            }
        }

        /// <summary>
        /// Unwraps a DbDependency to the object it refers to; any other NodeObject must be a
        /// DbObject or the cast throws.
        /// </summary>
        protected DbObject GetDbObject()
        {
            if (NodeObject is DbDependency)
                return (NodeObject as DbDependency).DbObject;
            else
                return (DbObject)NodeObject;
        }

        private DbObject DbObject
        {
            get
            {
                return GetDbObject(); 
            }
        }

        /// <summary>
        /// Text is always set to the full name so plain text targets such as editors receive the
        /// qualified name; the object itself is added only when the node allows dragging.
        /// </summary>
        public override IDataObject CreateDataObject()
        {
            IDataObject ido = new DataObject(DataFormats.Text, DbObject.FullName);
            if (canDragObject)
                ido.SetData(dragFormat.Name, DbObject);
            return ido;
        }

        /// <summary>
        /// The getter returns the name quoted where the converter requires it, so the in-place
        /// editor shows the name as it must be written in SQL.
        /// </summary>
        public override string EditText
        {
            get
            {
                var nc = (SchemaObjectNameConverter)DbObject.ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter");
                return nc.Validate(base.EditText, ValidateOptions.Quoted);
            }
            set
            {

                // An unchanged name returns without a question or a server call.
                string newName = value;
                string saveName = DbObject.Name;
                if (saveName != newName)
                {
                    try
                    {
                        SchemaObjectNameConverter nc = (SchemaObjectNameConverter)DbObject.ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter");
                        // NotNull makes the converter reject an empty name before the user is
                        // asked to confirm.
                        newName = nc.Validate(newName, ValidateOptions.NotNull | ValidateOptions.Quoted);
                        if (ServiceManager.Messages.AskQuestion(null, string.Format(SR.RenameObject, saveName, newName)))
                        {
                            // Quotes are needed only for display and validation; the rename
                            // receives the bare name.
                            if (nc.IsQuoted(newName))
                                newName = nc.ClearQuotes(newName);
                            DbObject.GetRenameText(newName);
                            DbObject.Rename(newName);
                            ParentHierarchy.UpdateNodeStatus(this);
                            ServiceManager.Output.OutputString("General", string.Format(SR.ObjectRenamed, saveName, newName),
                                ServiceManager.Output.ActivePane != "SQL Log");
                        }
                   }
                    catch (Exception e)
                    {
                        QueryHelper.OutputTextToSqlLog(SqlType.Ddl, string.Format(ErrorsRes.ErrorGeneral, e.Message));
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// The owner, such as a table holding a trigger or constraint, is refreshed so it drops the
        /// deleted child; then any open editor or data document for the object is closed, saving
        /// first if needed.
        /// </summary>
        public override void OnDelete()
        {
            base.OnDelete();
            if (DbObject.OwnerObject != null)
            {
                (ParentHierarchy as HierarchyBase).ModifyObject(DbObject.OwnerObject);
            }
            IDocument doc = ServiceManager.Documents.FindDocument(DocumentUtils.GenerateObjectMoniker(DbObject));
            if (doc != null)
                ServiceManager.Documents.CloseDocument(doc, SaveChanges.SaveIfNecessary);
            doc = DocumentUtils.FindDataDocument(DbObject);
            if (doc != null)
                ServiceManager.Documents.CloseDocument(doc, SaveChanges.SaveIfNecessary);
        }

        public virtual void EditObject()
        {
            DocumentUtils.ShowDbObject(this, DbObject);
        }

        public override bool ConfirmDeleteNode()
        {
            return ServiceManager.Messages.AskQuestionFormatted(ParentHierarchy.HierarchyWindow as IWin32Window, confirmDropText, DbObject.FullName);
        }

        public override object GetBrowseObject()
        {
            DbObject dbObject = GetDbObject();
            return BrowseComponentBuilder.GetBrowseComponent(dbObject.ObjectType, dbObject, dbObject.FullName);
        }

        /// <summary>
        /// Add-to-project is offered only for projects with no connection or with this object's
        /// connection. With one match the item acts directly and shows the project name shortened
        /// to 40 characters; with several, each becomes a subitem; with none, it is shown disabled.
        /// </summary>
        public override void GetContextMenuItems(IList menuItems)
        {
            ContextMenuItem menuItem = null;
            if (canAddToProject && ServiceManager.ProjectManager.Projects != null && ServiceManager.ProjectManager.Projects.Length > 0)
            {
                menuItem = new ContextMenuItem(SR.AddLinkToProject);
                ArrayList projects = new ArrayList();
                foreach (IProject prj in ServiceManager.ProjectManager.Projects)
                {
                    if (prj.Connection == null || prj.Connection == DbObject.ConnectionSupport.DataConnection)
                        projects.Add(prj);
                }
                if (projects.Count == 1)
                {
                    menuItem.Click += new EventHandler(AddToProjectMenuItem_Click);
                    menuItem.Text += String.Format(" '{0}'", FileUtils.GetShortPath(((IProject)projects[0]).Name, 40));
                }
                else
                    foreach (IProject prj in projects)
                        menuItem.MenuItems.Add(new ContextMenuItem(prj.Name, new EventHandler(AddToProjectMenuItem_Click)));
                menuItem.Enabled = projects.Count > 0;
                menuItems.Add(menuItem);
            }
            if (NodeObject is DbDependency && !MiscUtils.IsEmpty(GetDbObject().GetPath()))
                menuItems.Add(new ContextMenuItem(SR.FindInDbExplorer, ServiceManager.ImageRepository.GetImage(109),
                     false, new EventHandler(FindInDbObjectMenuItem_Click)));
            if (canGenerateDdl)
                menuItems.Add(new ContextMenuItem(SR.DdlWizard, false, new EventHandler(DdlWizardClick)));
            if (canDuplicateObject)
                menuItems.Add(new ContextMenuItem(SR.Duplicate, false, new EventHandler(DuplicateMenuItem_Click)));
            // Marks the last item added so far as starting a group, so items subclasses append
            // later are set apart from these.
            if (menuItems.Count > 0)
                (menuItems[menuItems.Count - 1] as ContextMenuItem).BeginGroup = true;
        }

        /// <summary>
        /// The node status is refreshed only when the state actually changed, and the finally block
        /// makes this happen even when the check throws.
        /// </summary>
        public void CheckObjectValid()
        {
            var state = DbObject.ObjectState;
            try
            {
                DbObject.CheckObjectValid();
            }
            finally
            {
                if (state != DbObject.ObjectState)
                {
                    ParentHierarchy.UpdateNodeStatus(this);
                }
            }
        }

        /// <summary>
        /// Must run before base.OnDelete, which still reads DbObject.OwnerObject; the owner is
        /// partly redescribed so its cached children reflect the drop.
        /// </summary>
        protected void DeleteObject()
        {
            DbObject.Delete();
            DbObject ownerObject = DbObject.OwnerObject;
            if (ownerObject != null)
                ownerObject.PartialDescribe(true, "General");
        }
        
        protected void DdlWizardClick (object sender, EventArgs e)
        {
            try
            {
                DdlWizard wizard = (DdlWizard)DbObject.ConnectionSupport.Factory.CreateObject("DdlWizard");
                wizard.ConnectionSupport = DbObject.ConnectionSupport;
                wizard.SetInitialNode(this);
                WizardForm.Execute(wizard);
            }
            catch (Exception e1)
            {
                ServiceManager.Messages.ShowError(null, e1);
            }
        }

        protected virtual void Duplicate()
        {
            DuplicateObjectForm.Show(DbObject);
        }

        private void DuplicateMenuItem_Click(object sender, EventArgs e)
        {
            Duplicate();
        }

        /// <summary>
        /// The clicked item's text is matched against project names. The single-project item's text
        /// also holds the menu caption, so it matches nothing and the first project the menu
        /// offers is used instead.
        /// </summary>
        private void AddToProjectMenuItem_Click(object sender, EventArgs e)
        {
            IProject prj = null;
            foreach (IProject p in ServiceManager.ProjectManager.Projects)
            {
                if (p.Name == ((ContextMenuItem)sender).Text)
                {
                    prj = p;
                    break;
                }
            }
            if (prj == null)
            {
                foreach (IProject p in ServiceManager.ProjectManager.Projects)
                {
                    if (p.Connection == null || p.Connection == DbObject.ConnectionSupport.DataConnection)
                    {
                        prj = p;
                        break;
                    }
                }
            }
            if (prj != null)
            {
                try
                {
                    prj.AddDbObjectLink(DbObject);
                }
                catch (Exception e1)
                {
                    ServiceManager.Messages.ShowError(DbExplorerWindow, e1);
                }
            }
        }

        /// <summary>
        /// Throws when the dependency's path no longer resolves in the explorer tree.
        /// </summary>
        private void FindInDbObjectMenuItem_Click(object sender, EventArgs e)
        {
            INode resultNode = ((HierarchyBase)DbObject.ConnectionSupport.Hierarchy).ExpandPath(DbObject.GetPath(), false, true);
            if (resultNode == null)
                throw new NotExistedException(DbObject.FullName);
            resultNode.ParentHierarchy.HierarchyWindow.SelectNode(resultNode, true);
            ServiceManager.Explorer.Window.Activate();
        }

        /// <summary>
        /// The object format carries the object for drag and drop; a target that reads it gets
        /// whichever object or node was stored under it by CreateDataObject.
        /// </summary>
        protected static DataFormats.Format dragFormat = DataFormats.GetFormat(ConfigRes.MetaDataObjectFormat);
        protected static DataFormats.Format tableDragFormat = DataFormats.GetFormat(ConfigRes.MetaDataTableFormat);
    }

    internal class DbTriggerNode : DbObjectNode
    {
        public DbTriggerNode(object nodeObject) : base(nodeObject)
        {
            iconIndex = 9;
            confirmDropText = SR.DbTigger_Drop;
            canGenerateDdl = true;
            canDuplicateObject = false;
            canAddToProject = true;
            CanDeleteNode = true;
            objectDropped = SR.TriggerDropped;
        }

        [System.ComponentModel.Browsable(false)]
        public override string Text
        {
            get
            {
                return DbTrigger.Name;
            }
        }

        public override bool HasReferences
        {
            get
            {
                return true;
            }
        }

        private DbTrigger DbTrigger
        {
            get
            {
                return (DbTrigger)NodeObject;
            }
        }

        /// <summary>
        /// The edit item is appended after the base items, following the group marker the base set.
        /// </summary>
        public override void GetContextMenuItems(IList menuItems)
        {
            base.GetContextMenuItems(menuItems);
            menuItems.Add(new ContextMenuItem(SR.DbTrigger_Edit, new EventHandler(EditTriggerClick)));
        }

        #region INode Members

        public override void OnDelete()
        {
            DeleteObject();
            base.OnDelete();
            ServiceManager.Output.OutputString("General", string.Format(objectDropped, DbTrigger.FullName),
                ServiceManager.Output.ActivePane != "SQL Log");
        }
        #endregion

        public override bool OnDoubleClick()
        {
            EditObject();
            return true;
        }

        private void EditTriggerClick(object sender, EventArgs e)
        {
            EditObject();
        }
    }

    internal class DbCheckConstraintNode : DbObjectNode
    {
        public DbCheckConstraintNode(object nodeObject)
            : base(nodeObject)
        {
            iconIndex = 15;
            CanDeleteNode = true;

        }

        private DbCheckConstraint DbCheckConstraint
        {
            get
            {
                return (DbCheckConstraint)NodeObject;
            }
        }

        /// <summary>
        /// Does not call the base, so check constraints get no DDL, duplicate or project items.
        /// </summary>
        public override void GetContextMenuItems(IList menuItems)
        {
            menuItems.Add(new ContextMenuItem(SR.DbCheckConstraint_Edit, new EventHandler(EditCheckConstraintClick)));
        }

        #region INode Members

        public override void OnDelete()
        {
            DeleteObject();
            base.OnDelete();
            ServiceManager.Output.OutputString("General", string.Format(StringsRes.TableAltered, DbCheckConstraint.OwnerObject.FullName),
                ServiceManager.Output.ActivePane != "SQL Log");
        }
        #endregion

        public override bool OnDoubleClick()
        {
            EditCheckConstraintClick(NodeObject, EventArgs.Empty);
            return true;
        }

        /// <summary>
        /// done is false from the point the owner is described until the edit has been applied, so
        /// any failure or a cancelled editor makes finally refresh the owner and discard the partly
        /// changed description.
        /// </summary>
        protected void EditCheckConstraintClick(object sender, EventArgs e)
        {
            bool done = true;
            try
            {
                DbObject ownerObject = DbCheckConstraint.OwnerObject;
                done = false;
                ownerObject.Describe(false);
                string saveName = DbCheckConstraint.FullName;
                if (DbObjectEditorForm.EditObject(DbCheckConstraint, ownerObject))
                {
                    // A changed full name is passed to the object manager with both names so
                    // lookups under the old name are redirected.
                    if (saveName != DbCheckConstraint.FullName)
                        DbCheckConstraint.ConnectionSupport.DbObjectManager.RenameObject(DbCheckConstraint,
                                                                                DbCheckConstraint.FullName, saveName);
                    (ParentHierarchy as HierarchyBase).ModifyObject(ownerObject);
                    done = true;
                    ParentHierarchy.UpdateNodeStatus(this);
                    ServiceManager.Output.OutputString("General", string.Format(StringsRes.TableAltered, ownerObject.FullName),
                        ServiceManager.Output.ActivePane != "SQL Log");
                }

            }
            catch (Exception e1)
            {
                ServiceManager.Messages.ShowError(DbExplorerWindow, e1);
            }
            finally
            {
                if (!done)
                    (ParentHierarchy as HierarchyBase).ModifyObject(DbCheckConstraint.OwnerObject);
            }
        }
    }

    internal class DbJobNode : DbObjectNode
    {
        public DbJobNode(object nodeObject) : base(nodeObject)
        {
            iconIndex = 33;
            canGenerateDdl = true;
            canDuplicateObject = false;
            canAddToProject = true;
            CanDeleteNode = true;
        }

        [System.ComponentModel.Browsable(false)]
        public override string Text
        {
            get
            {
                return DbJob.Name;
            }
        }

        private DbJob DbJob
        {
            get
            {
                return (DbJob)NodeObject;
            }
        }

        #region INode Members

        public override void OnDelete()
        {
            DeleteObject();
            base.OnDelete();
            ServiceManager.Output.OutputString("General", string.Format(objectDropped, DbJob.FullName),
                ServiceManager.Output.ActivePane != "SQL Log");
        }
        #endregion

        public override bool OnDoubleClick()
        {
            EditObject();
            return true;
        }

        protected void EditJobClick(object sender, EventArgs e)
        {
            EditObject();
        }
    }

    internal class DbTableNode : DbObjectNode
    {
        public DbTableNode(IContainerObject containerObject)
            : base(containerObject)
        {
            iconIndex = 2;
            confirmDropText = SR.ConfirmDropTable;
            canGenerateDdl = true;
            canDuplicateObject = true;
            canAddToProject = true;            
            updateComletionRepository = true;
            IsAlwaysLeaf = false;
            CanDeleteNode = true;
            objectDropped = SR.TableDropped;
        }


        /// <summary>
        /// The overlay marks tables whose status is INVALID; -1 means no overlay.
        /// </summary>
        public override int OverlayIndex
        {
            get
            {
                if (ObjectStatus == "INVALID")
                {
                    overlayIndex = 215;
                }
                else
                    overlayIndex = -1;
                return overlayIndex;
            }
        }

        public override bool HasDataObject
        {
            get { return true; }
        }

        /// <summary>
        /// The table's collection nodes get table-specific menus and have DDL generation turned
        /// off. The loop stops at the first child that is not a collection node, so collection
        /// nodes must come first in the list.
        /// </summary>
        public override IList Nodes
        {
            set
            {
                base.Nodes = value;
                if (value != null)
                {
                    for (int i = 0; i < value.Count; i++)
                    {
                        DbCollectionNode cNode = value[i] as DbCollectionNode;
                        if (cNode == null)
                            return;
                        if (cNode.NodeObject == DbTable.Columns)
                        {
                            cNode.CanGenerateDdl = false;
                            cNode.MenuItems = new ContextMenuItem[] { new ContextMenuItem(SR.NewColumnCmdText, ServiceManager.ImageRepository.GetImage(4),
                                new EventHandler(NewColumnClick)) };
                            continue;
                        }
                        if (cNode.NodeObject == DbTable.Indexes)
                        {
                            cNode.CanGenerateDdl = false;
                            cNode.MenuItems = new ContextMenuItem[] { new ContextMenuItem(SR.NewIndexCmdText, ServiceManager.ImageRepository.GetImage(8),
                                new EventHandler(NewIndexClick)) };
                            continue;
                        }
                        if (cNode.NodeObject == DbTable.Constraints)
                        {
                            cNode.CanGenerateDdl = false;
                            continue;
                        }
                    }
                }
            }
        }

        protected virtual string ObjectStatus
        {
            get
            {
                return DbTable.Status;
            }
        }

        private DbTable DbTable
        {
            get
            {
                return (DbTable)GetDbObject();
            }
        }
        /// <summary>
        /// Clusters are dragged as ordinary objects. When the DataSet designer is active and the
        /// DDEX provider is registered, a DSRef tree for the table is built. Otherwise an active
        /// form designer may receive a serialized toolbox item. When neither applies, a plain data
        /// object is created.
        /// </summary>
        public override IDataObject CreateDataObject()
        {
            if(DbTable.ObjectType=="Cluster")
                return base.CreateDataObject();
            IDataObject ido = null;
#if PROVIDER_PARTS
            if (DSRefBuilder.IsDataSetDesignerActive((Microsoft.VisualStudio.OLE.Interop.IServiceProvider)ServiceManager.Globals[VsConfigRes.VsServiceProvider]))
            {
                AdoNetProviderSupport providerSupport = null;
                providerSupport = (AdoNetProviderSupport)DbTable.ConnectionSupport.Factory.CreateObject("AdoNetProviderSupport");
                if (providerSupport.DdexProvider != Guid.Empty &&
                    DSRefBuilder.IsDdexProviderExist(providerSupport.DdexProvider, (Microsoft.VisualStudio.OLE.Interop.IServiceProvider)ServiceManager.Globals[VsConfigRes.VsServiceProvider]))
                {
                    DbConnectionStringBuilder sb = (DbConnectionStringBuilder)DbTable.ConnectionSupport.Factory.CreateObject("ConnectionString");
                    sb.ConnectionString = DbTable.ConnectionSupport.ConnectionString;
                    try
                    {
                        // Not every connection string builder accepts a Database key; a failure is
                        // only traced and the original database is kept.
                        sb["Database"] = DbTable.Owner;
                    }
                    catch (Exception e)
                    {
                        Tracer.WriteException(e);
                    }
                    SchemaObjectNameConverter nc = (SchemaObjectNameConverter)DbTable.ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter");
                    DSRefBuilder.Instance.BuildTreeForTable(ref ido, providerSupport.DdexProvider,
                        providerSupport.ConvertConnectionString(sb.ConnectionString), DbTable.Name,
                        nc.Validate(DbTable.Owner));
                }
            }
            else
            {
                IFormDesignerService fds = ServiceManager.FormDesigner;
                if (fds != null && fds.CanSerialize)
                {
                    var providerSupport = (AdoNetProviderSupport)DbTable.ConnectionSupport.Factory.CreateObject("AdoNetProviderSupport");
                    if (providerSupport.CanCreateComponents)
                    {
                        ido = fds.SerializeToolboxItem(new TableToolboxItem(DbTable.ConnectionSupport, DbTable));
                        ido.SetData(dragFormat.Name, this);
                    }
                }
            }
#endif
            if (ido == null)
                ido = new DataObject(dragFormat.Name, DbTable);
            // Both table formats are always added, and the text becomes a select-all query for the
            // table instead of the bare name used by the base.
            ido.SetData(tableDragFormat.Name, DbTable);
            string text = DbTable.FullName;
            text = String.Format(ConfigRes.SelectAllFrom, text);
            ido.SetData(DataFormats.Text, text);
            return ido;
        }


        public override void GetContextMenuItems(IList menuItems)
        {
            // Relies on the base having added at least one item; an empty list would throw here.
            base.GetContextMenuItems(menuItems);
            (menuItems[menuItems.Count - 1] as ContextMenuItem).BeginGroup = true;
            menuItems.Add(new ContextMenuItem(SR.Privileges, ServiceManager.ImageRepository.GetImage(305),
                false,
                 new EventHandler(DbSecurityNode.GrantManagerClick)));
            menuItems.Add(new ContextMenuItem(SR.DbTable_Truncate, null, true, new EventHandler(TruncateTableClick)));
            menuItems.Add(new ContextMenuItem(SR.DbTable_RetrieveData, new EventHandler(RetrieveTableClick)));
            ContextMenuItem eMI = new ContextMenuItem(SR.DbTable_Edit, new EventHandler(EditTableClick));
            eMI.Enabled = DbTable.Editable;
            menuItems.Add(eMI);
        }

        #region INode Members

        public override void OnDelete()
        {
            DeleteObject();
            base.OnDelete();
            ServiceManager.Output.OutputString("General", string.Format(objectDropped, DbTable.FullName),
                ServiceManager.Output.ActivePane != "SQL Log");
        }

        #endregion

        #region INode Members

        /// <summary>
        /// With no option service the editor opens; otherwise the TableViewDefaultAction option
        /// decides. A table that is not editable, or another action, falls through to retrieving
        /// data or to the base behaviour.
        /// </summary>
        public override bool OnDoubleClick()
        {
            bool done;
            IOptionService os = ServiceManager.Options;
            string action = os != null ? (os.GetValue("TableViewDefaultAction") as string) : string.Empty;
            if (os == null)
                done = true;
            else
                done = action == "OpenObjectEditor";
            if (DbTable.Editable)
            {
                if (done)
                {
                    EditObject();
                    return true;
                }
            }
            if (action == "RetrieveData")
            {
                DocumentUtils.RetrieveData(DbTable, this);
                return true;
            }
            else                
                return base.OnDoubleClick();
        }
        #endregion


        private void RetrieveTableClick(object sender, EventArgs e)
        {
            DocumentUtils.RetrieveData(DbTable, this);
        }

        private void TruncateTableClick(object sender, EventArgs e)
        {
            if (ServiceManager.Messages.AskQuestionFormatted(DbExplorerWindow, SR.DbTable_ConfirmTruncate, DbTable.FullName))
            {
                try
                {
                    // The table name is joined into the statement unquoted, relying on FullName
                    // already being in SQL form.
                    QueryHelper.ExecuteReader(DbTable.ConnectionSupport, "TRUNCATE TABLE " + DbTable.FullName);
                    ServiceManager.Messages.ShowMessageFormatted(DbExplorerWindow, SR.DbTable_TruncateSuccess, DbTable.FullName);
                }
                catch (Exception e1)
                {
                    ServiceManager.Messages.ShowError(DbExplorerWindow, e1);
                }
            }
        }

        /// <summary>
        /// Columns and constraints are described before the new column is created so the editor
        /// sees the current definition. IsNotCreated marks the object as new so the editor creates
        /// it instead of altering an existing one.
        /// </summary>
        protected void NewColumnClick(object sender, EventArgs e)
        {
            try
            {
                DbTable.CheckObjectValid();
                DbTable.Columns.CreateChildren(null, null, false, SchemaType, null);
                DbColumn columnObj = DbTable.CreateColumn();
                DbTable.Constraints.CreateChildren(null, null, false, SchemaType, null);
                columnObj.IsNotCreated = true;
                if (DbObjectEditorForm.CreateObject(columnObj, columnObj.OwnerObject, DbTable.Columns))
                {
                    (ParentHierarchy as HierarchyBase).ModifyObject(DbTable);
                    ParentHierarchy.UpdateNodeStatus(this);
                    ServiceManager.Output.OutputString("General", string.Format(StringsRes.TableAltered, DbTable.FullName),
                        ServiceManager.Output.ActivePane != "SQL Log");
                }
            }
            catch (Exception e1)
            {
                ServiceManager.Messages.ShowError(DbExplorerWindow, e1);
            }
        }

        /// <summary>
        /// Virtual so subclasses can describe indexes in their own way before a new index is
        /// edited.
        /// </summary>
        protected virtual void DescribeIndexes()
        {
            DbTable.Indexes.CreateChildren(null, null, false, SchemaType, null);
        }

        protected void NewIndexClick(object sender, EventArgs e)
        {
            try
            {
                DescribeIndexes();
                DbIndex indexObj = DbTable.CreateIndex();
                indexObj.IsNotCreated = true;
                if (DbObjectEditorForm.CreateObject(indexObj, indexObj.OwnerObject, DbTable.Indexes))
                {
                    (ParentHierarchy as HierarchyBase).ModifyObject(DbTable);
                    ParentHierarchy.UpdateNodeStatus(this);
                    ServiceManager.Output.OutputString("General", string.Format(StringsRes.TableAltered, DbTable.FullName),
                        ServiceManager.Output.ActivePane != "SQL Log");
                }
            }
            catch (Exception e1)
            {
                ServiceManager.HandleException(DbExplorerWindow, e1);
            }
        }

        private void EditTableClick(object sender, EventArgs e)
        {
            EditObject();
        }
    }
}
