#define RELEASE
#define TRACE
#undef CaseSensitive
#define MONOTOUCH
namespace JallaRel.DbTools.DbObjects
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Data;

    using JallaRel.XUtils;
    using JallaRel.DbTools.Controls;
    using JallaRel.DbTools.Security;
    using JallaRel.DbTools.DbEditors;
    using JallaRel.DbTools.Utils;
    using JallaRel.DbTools.DbEditors.MySql;
    using JallaRel.XData;
    using JallaRel.DbTools.Data;
    using System.Windows.Forms;
    using JallaRel.Common;
    using DocumentUtils = JallaRel.DbTools.DocumentUtils;

    /// <summary>
    /// Tree node for a view; it supports DDL generation, duplication and dragging onto designers.
    /// </summary>
    internal class DbViewNode : DbObjectNode
    {
        public DbViewNode(IContainerObject containerObject)
            : base(containerObject)
        {
            iconIndex = (int)ObjectIcon.View;
            confirmDropText = SR.ConfirmDropView;
            canGenerateDdl = true;
            canDuplicateObject = true;
            canAddToProject = true;
            updateComletionRepository = true;
            IsAlwaysLeaf = false;
            CanDeleteNode = true;

            objectDropped = SR.ViewDropped;
        }

        public override bool HasDataObject
        {
            get
            {
                return true;
            }
        }

        public override int OverlayIndex
        {
            get
            {
                // Only the exact status "INVALID" adds the invalid overlay; any other status shows
                // none.
                if (ObjectStatus == "INVALID")
                    overlayIndex = (int)ObjectIcon.Invalid;
                else
                    overlayIndex = -1;
                return overlayIndex;
            }
        }

        protected virtual String ObjectStatus
        {
            get
            {
                return (GetDbObject() as IDbView).Status;
            }
        }

        DbObject DbView
        {
            get { return GetDbObject(); }
        }

        public override IDataObject CreateDataObject()
        {
            IDataObject dataObject = null;

            // With the dataset designer active, a DSRef tree for the view is built; otherwise a
            // form-designer toolbox item is serialized.
#if PROVIDER_PARTS
            if (DSRefBuilder.IsDataSetDesignerActive(ServiceManager.Globals[VsConfigRes.VsServiceProvider] as Microsoft.VisualStudio.OLE.Interop.IServiceProvider))
            {
                AdoNetProviderSupport query = null;

                query  = DbView.ConnectionSupport.Factory.CreateObject("AdoNetProviderSupport") as AdoNetProviderSupport;
                // The DSRef path needs a DDEX provider GUID that is also registered; without it,
                // the fallback data object below is used.
                if (query.DdexProvider != System.Guid.Empty && DSRefBuilder.IsDdexProviderExist(query.DdexProvider, ServiceManager.Globals[VsConfigRes.VsServiceProvider] as Microsoft.VisualStudio.OLE.Interop.IServiceProvider))
                {
                    DbConnectionStringBuilder builder = DbView.ConnectionSupport.Factory.CreateObject("ConnectionString") as DbConnectionStringBuilder;
                    builder.ConnectionString = DbView.ConnectionSupport.ConnectionString;
					
                    try
                    {
                        // The database is pointed at the view's owner so the reference resolves
                        // there; a builder that rejects the key is only traced and keeps its
                        // original database.
                        builder["Database"] = DbView.Owner;
                    }
                    catch (Exception ex)
                    {
                        Tracer.WriteException(ex);
                    }

                    SchemaObjectNameConverter conv = DbView.ConnectionSupport.Factory.CreateObject("SchemaObjectNameConverter") as SchemaObjectNameConverter;
                    
                    DSRefBuilder.Instance.BuildTreeForView(ref dataObject,
                        query.DdexProvider,
                        query.ConvertConnectionString(builder.ConnectionString),
                        DbView.Name,
                        conv.Validate(DbView.Owner)
                        );
                }
            }
            else
            {
                IFormDesignerService formDesigner = ServiceManager.FormDesigner;
                if (formDesigner != null && formDesigner.CanSerialize)
                {
                    AdoNetProviderSupport query = DbView.ConnectionSupport.Factory.CreateObject("AdoNetProviderSupport") as AdoNetProviderSupport;
                    if (query.CanCreateComponents)
                    {
                        dataObject = formDesigner.SerializeToolboxItem(
                            new TableToolboxItem(DbView.ConnectionSupport, DbView)
                            );
                        dataObject.SetData(dragFormat.Name, this);
                    }
                }
            }
#endif

            // Whatever path was taken, the data object always exists and always carries the view
            // and a select-all text.
            if (dataObject == null)
                dataObject = new DataObject(dragFormat.Name, DbView);

            dataObject.SetData(tableDragFormat.Name, DbView);

            String selectText = DbView.FullName;
            selectText = String.Format(ConfigRes.SelectAllFrom, selectText);
            dataObject.SetData(DataFormats.Text, selectText);

            return dataObject;
        }


        public override void GetContextMenuItems(IList menuItems)
        {
            base.GetContextMenuItems(menuItems);
            (menuItems[menuItems.Count - 1] as ContextMenuItem).BeginGroup = true;
            ContextMenuItem item;
            item = new ContextMenuItem(SR.DbTable_RetrieveData, true, new EventHandler(RetrieveData));
            menuItems.Add(item);

            ContextMenuItem editItem = new ContextMenuItem(SR.DbView_Edit, new EventHandler(EditView));
            editItem.DefaultItem = true;
            menuItems.Add(editItem);
        }

        public override void OnDelete()
        {
            DeleteObject();

            base.OnDelete();
            ServiceManager.Output.OutputString("General",
                String.Format(objectDropped, DbView.FullName), ServiceManager.Output.ActivePane != "SQL Log");
        }

        public override bool OnDoubleClick()
        {
            IOptionService _optionService = ServiceManager.Options;
            if (_optionService == null)
                return false;
            string viewDefaultAction = _optionService.GetValue("TableViewDefaultAction") as string;
            // Any other option value does nothing but still reports the double click as handled.
            if (viewDefaultAction == "OpenObjectEditor")
            {
                EditObject();
            }
            else if (viewDefaultAction == "RetrieveData")
            {
                DocumentUtils.RetrieveData(DbView, this);
            }
            return true;
        }

        void RetrieveData(object sender, EventArgs e)
        {
            DocumentUtils.RetrieveData(DbView, this);
        }

        void EditView(object sender, EventArgs e)
        {
            EditObject();
        }
    }
}
