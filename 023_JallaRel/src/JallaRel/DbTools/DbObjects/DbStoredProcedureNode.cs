using System;
using System.Collections;
using System.Data;
using System.Drawing.Design;

namespace JallaRel.DbTools.DbObjects
{
	internal class DbStoredProcedureNode : DbSourceObjectNode
	{
		public DbStoredProcedureNode(IContainerObject containerObject) : base(containerObject)
		{
			iconIndex = 10;
			// A function gets the function drop warning; every other object type gets the
			// procedure warning.
			confirmDropText = (NodeObject as DbObject).ObjectType == "Function" ? SR.ConfirmDropFunction : SR.ConfirmDropProcedure;
			canGenerateDdl = true;
			canDuplicateObject = true;
			IsAlwaysLeaf = false;
			// A dependency entry cannot be deleted from this node.
			if (NodeObject is DbDependency)
			{
				CanDeleteNode = false;
			}
		}

		public override int IconIndex
		{
			get
			{
				// The icon is recomputed on every read, so it follows the object type rather than
				// the value set in the constructor: 11 for a function, 10 otherwise.
				iconIndex = (NodeObject as DbObject).ObjectType == "Function" ? 11 : 10;
				return iconIndex;
			}
		}

		public override bool HasDataObject
		{
			get { return true; }
		}

		private DbStoredProcedure DbStoredProcedure
		{
			get { return (DbStoredProcedure)GetDbObject(); }
		}

		public override System.Windows.Forms.IDataObject CreateDataObject()
		{
			System.Windows.Forms.IDataObject dataObject = base.CreateDataObject();
			IFormDesignerService service = ServiceManager.FormDesigner;
			// Falls back to the base data object unless a form designer can serialize and the
			// provider can create components.
#if PROVIDER_PARTS
			if (service != null && service.CanSerialize)
			{
				AdoNetProviderSupport providerSupport = (AdoNetProviderSupport)DbStoredProcedure.ConnectionSupport.Factory.CreateObject("AdoNetProviderSupport");
				if (providerSupport.CanCreateComponents)
				{
					dataObject = service.SerializeToolboxItem(new ProcedureToolboxItem(DbStoredProcedure.ConnectionSupport, DbStoredProcedure));
				}
			}
#endif

			return dataObject;
		}

		public override bool OnDoubleClick()
		{
			IOptionService service = ServiceManager.Options;
			if (service == null)
			{
				return false;
			}

			// Double-click executes only when the option is exactly "Execute"; any other value or
			// a missing option uses the base behavior.
			string defaultValue = service.GetValue("ProcedureFunctionDefaultAction") as string;
			if (defaultValue == "Execute")
			{
				OnExecuteClick(null, null);
				return true;
			}
			else
			{
				return base.OnDoubleClick();
			}
		}

		public override void GetContextMenuItems(System.Collections.IList menuItems)
		{
			base.GetContextMenuItems(menuItems);
			// Starts a new group before the execute and open items when the base added any items.
			if (menuItems.Count > 0)
			{
				(menuItems[menuItems.Count - 1] as ContextMenuItem).BeginGroup = true;
			}

			menuItems.Add(new ContextMenuItem(SR.ProcedureExecute, ServiceManager.ImageRepository.GetImage(404), true, new EventHandler(OnExecuteClick)));
			menuItems.Add(new ContextMenuItem(SR.Open, new EventHandler(OpenClick)));
		}

		private void OnExecuteClick(object sender, EventArgs e)
		{
			IDataConnectionSupport connectionSupport = DbStoredProcedure.ConnectionSupport;
			SqlExecutor execution = (SqlExecutor)connectionSupport.Factory.CreateObject("SqlExecutor");
			// Execution output does not echo the SQL text.
			execution.PutSqlToOutput = false;
			execution.ConnectionSupport = connectionSupport;
			execution.ExecuteStoredProcedure(DbStoredProcedure);
		}
	}
}
