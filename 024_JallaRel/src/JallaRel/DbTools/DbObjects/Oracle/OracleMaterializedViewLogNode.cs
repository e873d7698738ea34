/*
 * Explorer node for an Oracle materialized view log, labelled and identified by its master table
 * rather than by its own name. The full master name is used for the drop prompt, the drop message,
 * drag text and browsing. Dragging builds a data object in layers: first a serialized table
 * toolbox item when the designer and provider allow it, otherwise a plain data object carrying the
 * log. A text format with the master name is then added. When a VCL component builder produced its
 * own object, every format is copied into that one.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	/// <summary>
	/// Represents a Oracle MaterializedViewLog node of the database explorer.
	/// </summary>
	internal class OracleMaterializedViewLogNode : DbObjectNode
	{
		/// <include file='doc\Oracle.uex' path='docs/doc[@for="OracleMaterializedViewLogNode.OracleMaterializedViewLogNode"]/*'/>
		public OracleMaterializedViewLogNode(object nodeObject) : base(nodeObject)
		{
			this.iconIndex = (int)ImageConsts.MaterializedViewLog;
			this.confirmDropText = OracleSR.ConfirmDropMaterializedViewLog;
			
			canGenerateDdl = true;
			canAddToProject = true;
			
			CanDeleteNode = true;
			objectDropped = OracleSR.MaterializedViewLogDropped;
		}

		public override bool HasDataObject
		{
			get
			{
				return true;
			}
		}

		private OracleMaterializedViewLog OracleMaterializedViewLog
		{
			get
			{
				return (OracleMaterializedViewLog)NodeObject;
			}
		}

		public override string Text
		{
			get
			{
				// With all schemas listed, the label is the owner-qualified master name; otherwise
				// it is just the master table name.
				if (this.SchemaType == SchemaType.AllObjects)
					return OracleMaterializedViewLog.FullMasterName;
				else
					return OracleMaterializedViewLog.Master;
			}
		}

		public override IDataObject CreateDataObject()
		{
			// Stays null unless the toolbox-item route below succeeds; if it stays null, the
			// fallback further down is used.
			IDataObject dataObject = null;
			
			IDataObject dao = null;
			IDataConnectionSupport cs = OracleMaterializedViewLog.ConnectionSupport;
			
			Bds.IDataAccessComponentBuilder cb = cs.Factory.CreateObject("ComponentBuilder") as Bds.IDataAccessComponentBuilder;
			
			if (cb != null && cb.IsCurrentDesignerVclDesigner)
			{
				// The builder is asked to serialize the master as a "Table" component; dao stays
				// null if it does not.
				cb.Serialize(cs.ConnectionString, "Table", OracleMaterializedViewLog.FullMasterName, ref dao);
			}
			
			IFormDesignerService formDesignerService = ServiceManager.FormDesigner;
			if (formDesignerService != null && formDesignerService.CanSerialize == true)
			{
				AdoNetProviderSupport adoNetProviderSupport = (AdoNetProviderSupport)OracleMaterializedViewLog.ConnectionSupport.Factory.CreateObject("AdoNetProviderSupport");
				
				if (adoNetProviderSupport.CanCreateComponents)
				{
					dataObject = formDesignerService.SerializeToolboxItem(
						new TableToolboxItem(OracleMaterializedViewLog.ConnectionSupport, OracleMaterializedViewLog));
					// The node itself is stored under the drag format name, next to the toolbox
					// item.
					dataObject.SetData(DbObjectNode.dragFormat.Name, this);
				}
			}

			if (dataObject == null)
				dataObject = new DataObject(DbObjectNode.dragFormat.Name, OracleMaterializedViewLog);
			
			// Added in every case, so a text drop target receives the master's full name.
			dataObject.SetData(DataFormats.Text, OracleMaterializedViewLog.FullMasterName);
			
			if (dao != null)
			{
				string[] dataFormats = dataObject.GetFormats();
				foreach (string dataFormat in dataFormats)
				{
					// Copying runs after the text format was added, so the builder's object
					// receives the text as well.
					dao.SetData(dataFormat, false, dataObject.GetData(dataFormat));
				}
				
				return dao;
			}
			else
				return dataObject;
		}

		public override void GetContextMenuItems(IList menuItems)
		{
			// The last item is then marked to start a group before the edit entry, which requires
			// the base to have added at least one item.
			base.GetContextMenuItems(menuItems);

			(menuItems[menuItems.Count - 1] as ContextMenuItem).BeginGroup = true;
			menuItems.Add(new ContextMenuItem(OracleSR.MaterializedViewLogEdit, new EventHandler(EditClick)));
		}

		public override void OnDelete()
		{
			DeleteObject();
			base.OnDelete();
			ServiceManager.Output.OutputString("General", string.Format(objectDropped, OracleMaterializedViewLog.FullMasterName), ServiceManager.Output.ActivePane != "SQL Log");
		}

		public override bool ConfirmDeleteNode()
		{
			// Replaces the base prompt so the question names the master table.
			return ServiceManager.Messages.AskQuestionFormatted(DbExplorerWindow, confirmDropText, this.OracleMaterializedViewLog.FullMasterName);
		}

		public override bool OnDoubleClick()
		{
			EditObject();
			return true;
		}

		public override object GetBrowseObject()
		{
			// The browse component is built from the object type, the log itself and the master's
			// full name.
			return BrowseComponentBuilder.GetBrowseComponent(OracleMaterializedViewLog.ObjectType, OracleMaterializedViewLog, OracleMaterializedViewLog.FullMasterName);
		}

		private void RetrieveData(object sender, EventArgs e)
		{
			DocumentUtils.RetrieveData(OracleMaterializedViewLog, this);
		}
		
		private void EditClick(object sender, EventArgs e)
		{
			EditObject();
		}
	}
}
