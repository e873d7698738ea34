/*
 * Shows an Oracle trigger in the explorer, with owner-prefixed text in all-objects mode and status
 * image 215 when its Status is INVALID. The context menu gains Alter, Re-create and Enable or
 * Disable items placed just before the last base item. The toggle runs ALTER TRIGGER with the
 * opposite of the Enabled flag, flips the flag on success and reports it; Alter and Re-create load
 * the trigger source through OracleSourceObjectNode.CreateObject.
 */
using System;
using JallaRel.DbTools;
using JallaRel.Common;
using System.Collections;
using System.Windows.Forms;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	internal class OracleTriggerNode : DbTriggerNode
	{
		public OracleTriggerNode(Object containerObject): base(containerObject) 
		{
			OpenDescription = ResourceStrings.Oracle;
		}

		OracleTrigger OracleTrigger
		{
			get 
			{
				return (OracleTrigger)NodeObject;
			}
		}
	
		/// <summary>
		/// The owner prefix is added by overriding Text rather than GetDisplayName as the other
		/// nodes do.
		/// </summary>
		public override string Text
		{
			//Include the trigger owner in the text
			get
			{
				if (this.SchemaType == SchemaType.AllObjects)
				{
					return OracleTrigger.Owner + "." + OracleTrigger.Name;
				}
				else
				{
					return OracleTrigger.Name;
				}
			}
		}

		public override int GetStatusIndex()
		{
			if (OracleTrigger.Status == "INVALID")
			{
				statusIndex = 215;
			}
			else
			{
				statusIndex = -1;
			}
			return statusIndex;
		}
	
		/// <summary>
		/// The index is computed once, so each later Insert at it pushes earlier ones down.
		/// Example: 5 base items gives index 4, ending as Alter, Re-create, toggle, then the last
		/// base item.
		/// </summary>
		public override void BuildContextMenu(IList menuItems)
		{
			base.BuildContextMenu(menuItems);
			
			// Base must add at least one item, because an empty list gives index -1 and Insert
			// throws.
			int index = menuItems.Count - 1;

			string resourceKey;
			
			if (OracleTrigger.Enabled)
			{
				resourceKey = ApplicationInfo.Disable;
			}
			else
			{
				resourceKey = ApplicationInfo.Enable;
			}
			
			menuItems.Insert(index, new ContextMenuItem(resourceKey, true, new EventHandler(TriggerSwitchCommand_Click)));

			// Re-create and Alter are disabled during a debug session; the toggle stays enabled.
			bool enable = !ServiceManager.Debugger.HasDebugSession;
			var item = new ContextMenuItem(ApplicationInfo.ReCreateCommand_Text, ImageResources.GetImage(432), new EventHandler(CreateTriggerCommand_Click));
			item.Enabled = enable;

			menuItems.Insert(index, item);

			item = new ContextMenuItem(ApplicationInfo.AlterLoadSource, ImageResources.GetImage(433), new EventHandler(AlterTriggerCommand_Click));
			item.Enabled = enable;
			menuItems.Insert(index, item);
		}
		
		/// <summary>
		/// The statement names the trigger by its Caption, and the keyword is the opposite of the
		/// current Enabled flag.
		/// </summary>
		private void TriggerSwitchCommand_Click(Object sender, EventArgs e)
		{
			string sql;
			
			if (OracleTrigger.Enabled)
			{
				sql = string.Format("ALTER TRIGGER {0} {1}", OracleTrigger.Caption, "DISABLE");
			}
			else
			{
				sql = string.Format("ALTER TRIGGER {0} {1}", OracleTrigger.Caption, "ENABLE" );
			}

			ServiceManager.Wait.Start();
			try
			{
				try
				{
					DbObjectDocument.VerifyConnectionSafe(null, sql, true);
					
					OracleTrigger.Connection.ExecuteNonQuery(sql);
					// Enabled flips only after the statement succeeds, so the next menu offers the
					// other action.
					OracleTrigger.Enabled = !OracleTrigger.Enabled;
				    
					ParentHierarchy.UpdateNodeStatus(this);
					ServiceManager.Output.OutputString("General", string.Format(ApplicationInfo.ObjectHasBeenAltered, OracleTrigger.Caption), ServiceManager.Output.ActivePane != "SQL Log");
		   		}
				catch (Exception ex)
				{
					ServiceManager.Messages.ShowError(DbExplorerWindow, ex);
				}
			}
			finally {ServiceManager.Wait.Stop();}
		}

		/// <summary>
		/// False re-creates the trigger; AlterTriggerCommand_Click passes true to load the existing
		/// source for altering.
		/// </summary>
		private void CreateTriggerCommand_Click(Object sender, EventArgs e)
		{
			OracleSourceObjectNode.CreateObject(this, "Trigger", false);
		}

		private void AlterTriggerCommand_Click(Object sender, EventArgs e)
		{
			OracleSourceObjectNode.CreateObject(this, "Trigger", true);
		}
	}
}
