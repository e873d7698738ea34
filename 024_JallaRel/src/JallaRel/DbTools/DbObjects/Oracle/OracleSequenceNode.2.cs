/*
 * Shows an Oracle sequence in the explorer with an owner-prefixed name in all-objects mode, status
 * image 215 when its Status is INVALID, and menu commands to edit or alter it. Double-click and
 * the alter command both call AlterObject. Refresh drops the sequence, refreshes the base node,
 * and reports the drop in the General output pane.
 */
using System;
using JallaRel.DbTools;
using JallaRel.Common;
using System.Collections;
using System.Windows.Forms;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	internal class OracleSequenceNode : DbObjectNode
	{
		/// <summary>
		/// Sequences can be cut, copied, created and deleted from the explorer.
		/// </summary>
		public OracleSequenceNode(Object containerObject): base(containerObject)
		{
			iconIndex = 21;
			OpenDescription = ApplicationInfo.OpenSequence;
			
			CanCreateNew = true;
			CanCut = true;
			CanCopy = true;
			SupportsNode = true;
			CanDeleteNode = true;
		}
		
		/// <summary>
		/// Example: owner HR and name SEQ1 show as HR.SEQ1 with SchemaType.AllObjects, otherwise
		/// SEQ1.
		/// </summary>
		public override string GetDisplayName()
		{
			if (this.SchemaType == SchemaType.AllObjects)
			{
				return OracleSequence.Owner + "." + OracleSequence.Name;
			}
			else
			{
				return OracleSequence.Name;
			}
		}

		public override int GetStatusIndex()
		{
			//Is this an invalid sequence?
			if(OracleSequence.Status == "INVALID")
			{
				statusIndex = 215;
			}
			else
			{
				statusIndex = -1;
			}
			return statusIndex;
		}
		
		OracleSequence OracleSequence
		{
			get 
			{
				return (OracleSequence)NodeObject;
			}
		}

		/// <summary>
		/// The Edit and alter items are appended after all base items, Edit first.
		/// </summary>
		public override void BuildContextMenu(IList menuItems)
		{
			base.BuildContextMenu(menuItems);

			menuItems.Add(new ContextMenuItem(ResourceStrings.Edit, ImageResources.GetImage(305), new EventHandler(OracleRootNode.ExecuteScript)));
			ContextMenuItem menuItem = new ContextMenuItem(ApplicationInfo.AlterSequenceLoadSource, new EventHandler(alterSequenceCommand_Click));
			
			menuItems.Add(menuItem);
		}
		
		public override void Refresh()
		{
			// Refresh is these nodes' delete handler: the base one removes the node and closes its
			// documents (DbObjectNode.Refresh), so the sequence is dropped first and reported as dropped.
			DropObject();
			
			base.Refresh();
			
			// The message is written after the drop and refresh succeed; if DropObject throws,
			// nothing is reported.
			ServiceManager.Output.OutputString("General", string.Format(ResourceStrings.ObjectHasBeenDropped, OracleSequence.Caption), ServiceManager.Output.ActivePane != "SQL Log");
		}

		/// <summary>
		/// Returns true so the double-click is treated as handled after opening the alter view.
		/// </summary>
		public override bool HandleDoubleClick()
		{
			AlterObject();
			
			return true;
		}
		
		private void alterSequenceCommand_Click(Object sender, EventArgs e)
		{
			AlterObject();
		}
	}
}
