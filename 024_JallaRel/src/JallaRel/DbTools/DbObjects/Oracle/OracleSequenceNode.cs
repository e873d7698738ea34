/*
 * Tree node for an Oracle sequence, or for a dependency entry that points at one. It sets icon 21,
 * drop texts and flags, including updating the completion repository. It labels itself with an
 * owner prefix when needed and shows a warning overlay only for an "INVALID" status. Its menu adds
 * privileges, a compile submenu with just the "compile dependents" entry, and an edit item. Delete
 * drops the object and writes a message to the "General" output pane.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Security;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	/// <summary>
	/// Description for OracleSequenceNode.
	/// </summary>
	internal class OracleSequenceNode : DbObjectNode
	{
		public OracleSequenceNode(Object nodeObject) : base(nodeObject)
		{
			iconIndex = 21;
			confirmDropText = OracleSR.ConfirmDropSequence;
			canGenerateDdl = true;
			updateComletionRepository = true;
			canDuplicateObject = true;
			canAddToProject = true;
			CanDeleteNode = true;
			objectDropped = OracleSR.OracleSequenceEditor_SequenceDropped;
			IsAlwaysLeaf = false;
		}

		// INode interface implementation
		public override string Text 
		{
			get 
			{ 
				OracleDependency dep = NodeObject as OracleDependency;
				// A dependency entry supplies its own Owner and Name; otherwise the resolved
				// sequence does.
				DbObject obj = (dep == null) ? (DbObject)OracleSequence : dep;
				if (SchemaType == SchemaType.AllObjects || dep != null && !dep.SameSchema)
					return obj.Owner + "." + obj.Name;
				else return obj.Name; 
			}
		}

		public override int OverlayIndex 
		{
			get 
			{
				// Only the exact status "INVALID" shows the warning; any other value, including
				// null, shows no overlay.
				if ( (NodeObject as IOracleObject).Status == "INVALID")
					overlayIndex = ImageConstants.WarningIndex;
				else 
					overlayIndex = -1;
				return overlayIndex; 
			}
		}
		
		OracleSequence OracleSequence
		{
			get 
			{
				// For a dependency this returns its DbObject as an OracleSequence, or null if that
				// object is not a sequence; otherwise it casts the node object directly.
				return (NodeObject is OracleDependency)? 
					(NodeObject as OracleDependency).DbObject as OracleSequence : 
					(OracleSequence)NodeObject;
			}
		}

		// IMenuItem interface implementation
		public override void GetContextMenuItems(IList menuItems)
		{
			base.GetContextMenuItems (menuItems);
			menuItems.Add(new ContextMenuItem(SR.Privileges, ServiceManager.ImageRepository.GetImage(305), new EventHandler(DbSecurityNode.GrantManagerClick)));
			ContextMenuItem itemAlter = new ContextMenuItem(SR.DbObject_CompileMenu, true, null);
            // Same rule as the other Oracle nodes: compiling is blocked only while a loaded
            // debugger has an active session.
            bool canCompileNow = !ServiceManager.IsServiceLoaded(typeof(IDebuggerService)) || !ServiceManager.Debugger.HasDebugSession;
            ContextMenuItem tmpCompItem = new ContextMenuItem(OracleSR.CompileDependents, new EventHandler(CompileExecDependent));						
			tmpCompItem.Enabled = canCompileNow;
			itemAlter.MenuItems.Add(tmpCompItem);
			menuItems.Add(itemAlter);

			ContextMenuItem item = new ContextMenuItem(OracleSR.OracleSequence_Edit, new EventHandler(EditItem));
			menuItems.Add(item);
		}
		
		public override void OnDelete()
		{
            // The object is dropped first, then the base class removes the node. The message is
            // formatted last from objectDropped and the sequence's FullName. The last argument is
            // true unless the active output pane is "SQL Log".
            DeleteObject();
            base.OnDelete();
            ServiceManager.Output.OutputString("General",
                String.Format(objectDropped, OracleSequence.FullName), ServiceManager.Output.ActivePane != "SQL Log");
        }

		public override bool OnDoubleClick()
		{
			EditObject();
			return true;
		}

		void EditItem(object sender, EventArgs e)
		{
			EditObject();
		}

		// CompileDependencies
		private void CompileExecsDependency(object sender, EventArgs e)
		{
			DbObject dbObject = NodeObject as DbObject;
			OracleSourceObjectNode.CompileDependencies(dbObject, false);
		}

		private void CompileExecDependent(object sender, EventArgs e)
		{
			DbObject dbObject = NodeObject as DbObject;
			OracleSourceObjectNode.CompileDependencies(dbObject, true);
		}
	}
}
