/*
 * Represents a database view in the explorer tree, with support for deleting, retrieving data,
 * editing and drag-and-drop. The constructor sets the flags and texts that the base node uses, and
 * the overlay marks views whose status is INVALID. Dragging builds a data object that can carry a
 * designer serialization, a toolbox item that drops an adapter on a CLR form, the view itself and
 * its full name as text. Double-click runs the action chosen in the options.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;

using JallaRel.DbTools.Bds;
using JallaRel.DbTools.Utils;


namespace JallaRel.DbTools.DbObjects
{
    internal class DbViewNode : DbObjectNode
    {
        public DbViewNode(IContainerObject containerObject)
            : base(containerObject)
        {
            iconIndex = 3;

            confirmDropText = SR.ConfirmDropView;
            canGenerateDdl = true;
            canDuplicateObject = true;
            canAddToProject = true;
            updateComletionRepository = true;
            IsAlwaysLeaf = false;
            CanDeleteNode = true;
            objectDropped = SR.ViewDropped;
        }

        #region INode Members

        public override bool HasDataObject
        {
            get { return true; }
        }

        public override int OverlayIndex
        {

            get
            {
                // The status is read on every call, so the overlay follows the view's current
                // status; -1 means no overlay.
                if (ObjectStatus == "INVALID")
                    overlayIndex = 215;
                else
                    overlayIndex = -1;
                return overlayIndex;
            }
        }

        /// <summary>
        /// Subclasses may override how the status is read; the default requires the view object to
        /// implement IDbView.
        /// </summary>
        protected virtual string ObjectStatus
        {
            get { return ((IDbView)GetDbObject()).Status; }
        }

        private DbObject DbView
        {
            get { return GetDbObject(); }
        }

        public override IDataObject CreateDataObject()
        {
            IDataObject toolboxItem = null;
            IDataObject dataObject = null;
            IDataConnectionSupport dataConnSupport = DbView.ConnectionSupport;
            // Handle .NET drag-and-drop
            IDataAccessComponentBuilder componentBuilder = dataConnSupport.Factory.CreateObject("ComponentBuilder") as IDataAccessComponentBuilder;
            // For a VCL designer the builder fills dataObject, which later receives every other
            // format and is returned in place of the toolbox item.
            if (componentBuilder != null && componentBuilder.IsCurrentDesignerVclDesigner)
            {
                componentBuilder.Serialize(dataConnSupport.ConnectionString, "View", DbView.Name, ref dataObject);
            }

            // Handle CLR form designer drag-and-drop
            IFormDesignerService fds = ServiceManager.FormDesigner;
            if (fds != null && fds.CanSerialize)
            {
                AdoNetProviderSupport providerSupport = (AdoNetProviderSupport)DbView.ConnectionSupport.Factory.CreateObject("AdoNetProviderSupport");
                // A component-creating toolbox item is offered only when the provider's runtime
                // assembly can be loaded.
                if (providerSupport.CanCreateComponents)
                {
                    toolboxItem = ((IFormDesignerService)fds).SerializeToolboxItem(
                        new TableToolboxItem(DbView.ConnectionSupport, DbView));
                    toolboxItem.SetData(dragFormat.Name, this);
                }
            }
            // Without a serialized toolbox item, a plain data object carries the view under the
            // node drag format.
            if (toolboxItem == null)
                toolboxItem = new DataObject(dragFormat.Name, DbView);
            toolboxItem.SetData(tableDragFormat.Name, DbView);

            // Set in to data object to support e.g dragging to text editor
            string dragDataText = DbView.FullName;
            toolboxItem.SetData(DataFormats.Text, dragDataText);

            if (dataObject != null)
            {
                string[] formats = toolboxItem.GetFormats();
                foreach (string format in formats)
                {
                    // Each format is copied with autoConvert false, so the data is not offered in
                    // converted formats.
                    dataObject.SetData(format, false, toolboxItem.GetData(format));
                }
                return dataObject;
            }
            else
                return toolboxItem;
        }

        public override void GetContextMenuItems(IList menuItems)
        {
            // The separator flag goes on the last base item, so the base must add at least one
            // item before the new entries.
            base.GetContextMenuItems(menuItems);
            ((ContextMenuItem)menuItems[menuItems.Count - 1]).BeginGroup = true;
            menuItems.Add(new ContextMenuItem(SR.DbTable_RetrieveData, true,
                new EventHandler(retrieveDataMenuItem_Click)));
            ContextMenuItem editObjectMenuItem = new ContextMenuItem(
                        SR.DbView_Edit, new EventHandler(editObjectMenuItem_Click));
            // Editing is marked as the default entry of the menu.
            editObjectMenuItem.DefaultItem = true;
            menuItems.Add(editObjectMenuItem);
        }

        public override void OnDelete()
        {
            // The object is dropped before base cleanup, and the log message is written last using
            // the view's full name.
            DeleteObject();
            base.OnDelete();

            ServiceManager.Output.OutputString("General", string.Format(objectDropped, DbView.FullName),
                ServiceManager.Output.ActivePane != "SQL Log");
        }

        public override bool OnDoubleClick()
        {
            IOptionService optionService = ServiceManager.Options;
            if (optionService == null)
                return false;
            // An unknown or missing action does nothing, but true is still returned; false comes
            // only when no option service exists.
            string defaultAction = optionService.GetValue("TableViewDefaultAction") as string;
            if (defaultAction == "OpenObjectEditor")
            {
                EditObject();
            }
            else if (defaultAction == "RetrieveData")
            {
                DocumentUtils.RetrieveData(DbView, this);
            }
            return true;
        }

        #endregion

        private void retrieveDataMenuItem_Click(object sender, EventArgs e)
        {
            DocumentUtils.RetrieveData(DbView, this);
        }

        private void editObjectMenuItem_Click(object sender, EventArgs e)
        {
            EditObject();
        }
    }
}
