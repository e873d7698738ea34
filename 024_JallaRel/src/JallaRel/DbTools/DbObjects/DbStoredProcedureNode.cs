/*
 * Explorer node for a stored procedure or function, telling the two apart by the object's
 * ObjectType string to choose its icon and drop prompt. Dragging starts from the base node's data
 * object. When the form designer can serialize and the provider can create components, that object
 * is replaced with a serialized procedure toolbox item. A VCL component builder, when present, can
 * then carry all those formats in its own data object. Double-click either executes the procedure
 * or falls back to the base action, following the ProcedureFunctionDefaultAction option.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Data;
using System.Windows.Forms;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools;

namespace JallaRel.DbTools.DbObjects
{
	/// <include file='doc\DbClasses.uex' path='docs/doc[@for="DbStoredProcedureNode"]/*'/>
	internal class DbStoredProcedureNode : DbSourceObjectNode
	{
		/// <include file='doc\DbClasses.uex' path='docs/doc[@for="DbStoredProcedureNode.DbStoredProcedureNode"]/*'/>
		public DbStoredProcedureNode(IContainerObject containerObject)
			: base(containerObject)
		{
			this.iconIndex = (int)DbInstanceImage.StoredProcedure;
			// Only an ObjectType of exactly "Function" selects the function prompt; any other
			// value is treated as a procedure.
			this.confirmDropText = (NodeObject as DbObject).ObjectType == "Function" ? SR.ConfirmDropFunction : SR.ConfirmDropProcedure;
			
			canGenerateDdl = true;
			canDuplicateObject = true;
			
			// Not a leaf, so the node can be expanded to show children.
			IsAlwaysLeaf = false;
			
			// Dependency entries listed under another object cannot be deleted from this node.
			if (NodeObject is DbDependency)
				CanDeleteNode = false;
		}

		public override int IconIndex
		{
			get
			{
				// The icon is recomputed on each read, so it follows the current ObjectType
				// without rebuilding the node.
				iconIndex = (int)((NodeObject as DbObject).ObjectType == "Function" ? DbInstanceImage.Function : DbInstanceImage.StoredProcedure);
				return this.iconIndex;
			}
		}

		public override bool HasDataObject
		{
			get
			{
				return true;
			}
		}

		private DbStoredProcedure DbStoredProcedure
		{
			get
			{
				return (DbStoredProcedure)GetDbObject();
			}
		}

		public override IDataObject CreateDataObject()
		{
			IDataObject dataObject = base.CreateDataObject();
			
			// Try to create a procedure or function toolbox item
			IFormDesignerService formDesignerService = ServiceManager.FormDesigner;
			// When this route does not apply, the base data object is kept as it is.
			if (formDesignerService != null && formDesignerService.CanSerialize == true)
			{
				AdoNetProviderSupport adoNetProviderSupport = (AdoNetProviderSupport)this.DbStoredProcedure.ConnectionSupport.Factory.CreateObject("AdoNetProviderSupport");
				
				if (adoNetProviderSupport.CanCreateComponents)
				{
					// This replaces the base data object entirely rather than adding to it.
					dataObject = formDesignerService.SerializeToolboxItem(new ProcedureToolboxItem(DbStoredProcedure.ConnectionSupport, DbStoredProcedure));
				}
			}
			
			IDataObject dao = null;
			IDataConnectionSupport cs = DbStoredProcedure.ConnectionSupport;
			
			Bds.IDataAccessComponentBuilder cb = cs.Factory.CreateObject("ComponentBuilder") as Bds.IDataAccessComponentBuilder;
			
			if (cb != null && cb.IsCurrentDesignerVclDesigner)
			{
				// The builder fills dao by reference; if it stays null, the current data object is
				// returned instead.
				cb.Serialize(cs.ConnectionString, "Procedure", DbStoredProcedure.FullName, ref dao);
			}
			
			if (dao != null)
			{
				string[] dataFormats = dataObject.GetFormats();
				// Every format of the current data object is copied into the builder's object, so
				// a drop target reading that object still finds them all.
				foreach (string dataFormat in dataFormats)
				{
					dao.SetData(dataFormat, false, dataObject.GetData(dataFormat));
				}
				
				return dao;
			}
			else
				return dataObject;
		}

		public override bool OnDoubleClick()
		{
			IOptionService optionService = ServiceManager.Options;
			// Without an options service, the double-click is reported as not handled.
			if (optionService == null)
				return false;

			string procedureFunctionDefaultAction = optionService.GetValue("ProcedureFunctionDefaultAction") as string;
			
			if (procedureFunctionDefaultAction == "Execute")
			{
				// Called with a null sender and null arguments, which the handler does not use.
				ExecuteProcedureClick(null, null);
				return true;
			}
			else
				return base.OnDoubleClick();			
		}

		public override void GetContextMenuItems(IList menuItems)
		{
			base.GetContextMenuItems(menuItems);
			
			// The last item from the base menu is marked to start a group, setting off the entries
			// added below; an empty list gets no mark.
			if (menuItems.Count > 0)
				(menuItems[menuItems.Count - 1] as ContextMenuItem).BeginGroup = true;
			
			menuItems.Add(new ContextMenuItem(SR.ProcedureExecute, ServiceManager.ImageRepository.GetImage((int)DbInstanceImage.FiveStars), true, new EventHandler(ExecuteProcedureClick)));
			menuItems.Add(new ContextMenuItem(SR.Open, new EventHandler(OpenClick)));
		}

		private void ExecuteProcedureClick(object sender, System.EventArgs e)
		{
			IDataConnectionSupport cs = DbStoredProcedure.ConnectionSupport;
			
			// A fresh executor is created for each call and bound to this procedure's connection.
			SqlExecutor sqlExecutor = (SqlExecutor)cs.Factory.CreateObject("SqlExecutor");
			sqlExecutor.PutSqlToOutput = false;  // avoid double SQL output in the Log pane for explicitly executed procedures
			sqlExecutor.ConnectionSupport = cs;
			sqlExecutor.ExecuteStoredProcedure(DbStoredProcedure);
		}
	}
}
