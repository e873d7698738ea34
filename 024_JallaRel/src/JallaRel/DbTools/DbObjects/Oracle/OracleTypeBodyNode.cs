/*
 * Explorer node for an Oracle type body; NodeObject may hold either the body itself or a
 * dependency entry that points at one. The caption and the invalid-status overlay are computed
 * each time they are read. The context menu adds compile commands, which are disabled during a
 * debug session, plus a default open item. Compile handlers pass the node and the body's TypeName
 * to OracleSourceObjectNode, and dependency compilation passes the raw NodeObject.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Oracle;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	internal class OracleTypeBodyNode : DbSourceObjectNode
	{
		public OracleTypeBodyNode(IContainerObject containerObject) : base (containerObject)
		{
			// Icons
			iconIndex = (int) OracleServerIcons.TypeBody;

			confirmDropText = OracleSR.ConfirmDropTypeBody;
			canGenerateDdl = false;
			canDuplicateObject = false;
			IsAlwaysLeaf = false;
		}

		public override int OverlayIndex
		{
			get 
			{
				IOracleObject oracleObject = NodeObject as IOracleObject;

				// Only the exact status VALID clears the overlay, stored as -1; any other status
				// shows the invalid icon. NodeObject must implement IOracleObject, or this line
				// throws.
				if (oracleObject.Status == "VALID")
					overlayIndex = -1;
				else
					overlayIndex = (int) DbServerOverlayIcons.Invalid;

				return overlayIndex;
			}
		}

		/// <summary>
		/// Text is redefined to provide correct object caption
		/// </summary>
		public override string Text
		{
			get
			{
				OracleDependency nodeDependency = NodeObject as OracleDependency;
				DbObject dbObject = nodeDependency == null ? OracleTypeBody : (DbObject) nodeDependency;

				// No owner prefix is added for the all-objects view. Only a dependency from
				// another schema gets OWNER.NAME inside the BodyText format.
				if (nodeDependency != null && !nodeDependency.SameSchema)
					return string.Format(OracleSR.BodyText, dbObject.Owner + "." + dbObject.Name);

				return string.Format(OracleSR.BodyText, dbObject.Name);
			}
		}

		OracleTypeBody OracleTypeBody
		{
			get
			{
				// For a dependency entry the body is taken from its DbObject. The as-cast yields
				// null when that object is not a type body.
				if (NodeObject is OracleDependency)
					return (NodeObject as OracleDependency).DbObject as OracleTypeBody;
				
				return (OracleTypeBody)NodeObject;
			}
		}

		public override void GetContextMenuItems(IList menuItems)
		{
			base.GetContextMenuItems(menuItems);

			// True when the debugger service is not loaded or has no session. The load check comes
			// first, so Debugger is touched only when the service is loaded.
			bool enabled = 
				!ServiceManager.IsServiceLoaded(typeof(IDebuggerService)) ||
				!ServiceManager.Debugger.HasDebugSession;
			
			ContextMenuItem compileRoot = new ContextMenuItem(SR.DbObject_CompileMenu, true, null);

			ContextMenuItem item;

			item = new ContextMenuItem(SR.DbObject_CompileMenu,
				ServiceManager.ImageRepository.GetImage(ImageConstants.CompileIndex),
				new EventHandler(CompileObjectEnventHandler));
			item.Enabled = enabled;
			compileRoot.MenuItems.Add(item);

			item = new ContextMenuItem(OracleSR.OracleObject_CompileDebugMenu,
			   ServiceManager.ImageRepository.GetImage(ImageConstants.CompileDebugIndex),
			   new EventHandler(CompileDebugObjectHandler));
			item.Enabled = enabled;
			compileRoot.MenuItems.Add(item);

			item = new ContextMenuItem(OracleSR.CompileDependencies, new EventHandler(CompileDependenciesHandler));
			item.Enabled = enabled;
			compileRoot.MenuItems.Add(item);

			menuItems.Add(compileRoot);

			// Opening the body is the default item and is handled by OpenClick.
			item = new ContextMenuItem(OracleSR.OpenTypeBody, new EventHandler(OpenClick));
			item.DefaultItem = true;
			menuItems.Add(item);
		}

		private void CompileObjectEnventHandler(object sender, System.EventArgs e)
		{
			OracleSourceObjectNode.Compile(this, OracleTypeBody.TypeName, false);
		}

		private void CompileDebugObjectHandler(object sender, System.EventArgs e)
		{
			OracleSourceObjectNode.Compile(this, OracleTypeBody.TypeName, true);
		}		

		private void CompileDependenciesHandler(object sender, System.EventArgs e)
		{
			DbObject source = NodeObject as DbObject;
			OracleSourceObjectNode.CompileDependencies(source, false);
		}

		private void CompileDependentsHandler(object sender, System.EventArgs e)
		{
			DbObject source = NodeObject as DbObject;
			OracleSourceObjectNode.CompileDependencies(source, true);
		}
	}
}
