/*
 * Explorer node for a database trigger. It shows the trigger's bare name and can generate DDL and
 * be added to a project, but it cannot be duplicated. The shared object editor opens on
 * double-click or from the Edit menu entry. Deleting drops the object, runs the base cleanup, then
 * reports the drop in the General output pane.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using JallaRel.DbTools;

namespace JallaRel.DbTools.DbObjects
{
	/// <include file='doc\DbClasses.uex' path='docs/doc[@for="DbTriggerNode"]/*'/>
	internal class DbTriggerNode : DbObjectNode
	{
		/// <include file='doc\DbClasses.uex' path='docs/doc[@for="DbTriggerNode.DbTriggerNode"]/*'/>
		public DbTriggerNode(object nodeObject) : base(nodeObject)
		{
			this.iconIndex = (int)DbInstanceImage.Trigger;
			this.confirmDropText = SR.DbTigger_Drop;
			
			canGenerateDdl = true;
			canDuplicateObject = false;
			canAddToProject = true;
			
			CanDeleteNode = true;
			objectDropped = SR.TriggerDropped;
		}

		[Browsable(false)]
		public override string Text
		{
			get
			{
				// Only the Name is shown, with no owner prefix, whatever schema view is active.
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
				return (DbTrigger)this.NodeObject;
			}
		}

		public override void GetContextMenuItems(IList menuItems)
		{
			base.GetContextMenuItems(menuItems);
			
			menuItems.Add(new ContextMenuItem(SR.DbTrigger_Edit, new EventHandler(EditClick)));
		}

		public override void OnDelete()
		{
			DeleteObject();
			base.OnDelete();
			// objectDropped is the format string set in the constructor, filled here with the
			// trigger's full name.
			ServiceManager.Output.OutputString("General", string.Format(objectDropped, DbTrigger.FullName), ServiceManager.Output.ActivePane != "SQL Log");
		}
		
		public override bool OnDoubleClick()
		{
			EditObject();
			return true;
		}
		
		private void EditClick(object sender, EventArgs e)
		{
			EditObject();
		}
	}
}
