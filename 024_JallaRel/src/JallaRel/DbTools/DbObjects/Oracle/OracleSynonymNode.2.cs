/*
 * Shows an Oracle synonym in the explorer with an owner-prefixed name in all-objects mode, status
 * image 215 when its Status is INVALID, and Edit and alter commands. Double-click and the alter
 * command both call AlterObject. Refresh drops the synonym, refreshes the base node, then reports
 * the drop in the General output pane.
 */
using System;
using JallaRel.DbTools;
using JallaRel.Common;
using System.Collections;
using System.Windows.Forms;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	internal class OracleSynonymNode : DbObjectNode
	{
		/// <summary>
		/// Synonyms can be cut, copied, created and deleted, but unlike sequences SupportsNode is
		/// not set here.
		/// </summary>
		public OracleSynonymNode(Object containerObject): base(containerObject)
		{
			iconIndex = 17;
			OpenDescription = ApplicationInfo.OpenSynonym;
			
			CanCreateNew = true;
			CanCut = true;
			CanCopy = true;
			CanDeleteNode = true;
		}

		OracleSynonym OracleSynonym
		{
			get 
			{
				return (OracleSynonym)NodeObject;
			}
		}
	
		/// <summary>
		/// Example: owner PUBLIC and name X become PUBLIC.X only when SchemaType is AllObjects.
		/// </summary>
		public override string GetDisplayName()
		{
			//Include the synonym owner in the text
			if (this.SchemaType == SchemaType.AllObjects)
			{
				return OracleSynonym.Owner + "." + OracleSynonym.Name;
			}
			else
			{
				return OracleSynonym.Name;
			}
		}

		public override int GetStatusIndex()
		{
			//Invalid synonym?
			if(OracleSynonym.Status == "INVALID")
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
		/// Both items are appended after the base items; the second calls AlterObject through
		/// alterObjectCommand_Click.
		/// </summary>
		public override void BuildContextMenu(IList menuItems)
		{
			base.BuildContextMenu(menuItems);
			
			menuItems.Add(new ContextMenuItem(ResourceStrings.Edit, ImageResources.GetImage(305), new EventHandler(OracleRootNode.ExecuteScript)));
			menuItems.Add(new ContextMenuItem(ApplicationInfo.AlterProcedureLoadSource, new EventHandler(alterObjectCommand_Click)));
		}

		public override void Refresh()
		{
			// Refresh is these nodes' delete handler: the base one removes the node and closes its
			// documents (DbObjectNode.Refresh), so the synonym is dropped first and reported as dropped.
			DropObject();
			
			base.Refresh();
			
			// The output is shown in the General pane unless the SQL Log pane is the active one,
			// as the third argument is false only then.
			ServiceManager.Output.OutputString("General", string.Format(ResourceStrings.ObjectHasBeenDropped, OracleSynonym.Caption), ServiceManager.Output.ActivePane != "SQL Log");
		}
		
		public override bool HandleDoubleClick()
		{
			AlterObject();
			
			return true;
		}
		
		private void alterObjectCommand_Click(Object sender, EventArgs e)
		{
			AlterObject();
		}
	}
}
