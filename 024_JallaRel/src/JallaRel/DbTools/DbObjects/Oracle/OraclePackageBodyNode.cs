/*
 * Tree node for an Oracle package body. It labels itself with the body text format and flags any
 * status other than VALID with a warning overlay. Its menu gets a Compile submenu and a default
 * Open Package Body item. The compile handlers pass this node or its object to
 * OracleSourceObjectNode, which does the work.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Interfaces;
using JallaRel.DbTools.Security;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	internal class OraclePackageBodyNode : DbSourceObjectNode
	{
		#region Constructor

		public OraclePackageBodyNode(IContainerObject containerObject) : base(containerObject)
		{
			iconIndex = ImageConstants.OraclePackageBodyIndex;
			confirmDropText = OracleSR.ConfirmDropPackageBody;
			canGenerateDdl = false;
			canDuplicateObject = false;
			IsAlwaysLeaf = false;
			objectDropped = OracleSR.PackageBodyDropped;
		}
		#endregion

		#region Public methods

		public override int OverlayIndex
		{
			get
			{
				// The test here is for VALID, so a null status or any other status shows the
				// warning.
				if ((NodeObject as IOracleObject).Status == "VALID")
					overlayIndex = -1;
				else
					overlayIndex = ImageConstants.WarningIndex;

				return overlayIndex;
			}
		}

		public override string Text
		{
			get
			{
				// Dependency nodes display the dependency itself; other nodes display the package
				// body object.
				OracleDependency dependency = NodeObject as OracleDependency;
				DbObject nodeObject = (dependency != null) ? dependency : OraclePackageBody;

				// A dependency from another schema is shown as Owner.Name inside the body text;
				// everything else uses the bare name.
				if (dependency != null && !dependency.SameSchema)
					return string.Format(OracleSR.BodyText, dependency.Owner + "." + dependency.Name);
				return string.Format(OracleSR.BodyText, nodeObject.Name);
			}
		}        

		private OraclePackageBody OraclePackageBody
		{
			get 
			{ 
				return (OraclePackageBody)GetDbObject(); 
			}
		}
		#endregion

		#region Context menu

		public override void GetContextMenuItems(IList menuItems)
		{
			base.GetContextMenuItems(menuItems);

			// Container item; the three compile commands are added as its children.
			ContextMenuItem compileMenuItem = new ContextMenuItem(SR.DbObject_CompileMenu, true, null);
			// Compile items are enabled unless the debugger service is loaded and has a session;
			// when the service is not loaded, short-circuit evaluation never reads the Debugger
			// property.
			bool enabled = (!ServiceManager.IsServiceLoaded(typeof(IDebuggerService)) || 
				!ServiceManager.Debugger.HasDebugSession);
			
			//Compile
			ContextMenuItem item = new ContextMenuItem(SR.DbObject_CompileMenu, ServiceManager.ImageRepository.GetImage(ImageConstants.CompileIndex), new EventHandler(CompileClick));
			item.Enabled = enabled;
			compileMenuItem.MenuItems.Add(item);

			//Compile Debug
			item = new ContextMenuItem(OracleSR.OracleObject_CompileDebugMenu, ServiceManager.ImageRepository.
				GetImage(ImageConstants.CompileDebugIndex), new EventHandler(CompileDebugClick));
			item.Enabled = enabled;
			compileMenuItem.MenuItems.Add(item);

			//Compile Dependencies
			item = new ContextMenuItem(OracleSR.CompileDependencies, new EventHandler(CompileDependenciesClick));
			item.Enabled = enabled;
			compileMenuItem.MenuItems.Add(item);

            menuItems.Add(compileMenuItem);

			item = new ContextMenuItem(OracleSR.OpenPackageBody, new EventHandler(OpenClick));
            item.DefaultItem = true;
            menuItems.Add(item);
		}

		private void CompileClick(object sender, EventArgs e)
		{
			// The debug flag is false here and true in CompileDebugClick; both pass the body's
			// TypeName as the label.
			OracleSourceObjectNode.Compile(this, OraclePackageBody.TypeName, false);
		}

		private void CompileDebugClick(object sender, EventArgs e)
		{
			OracleSourceObjectNode.Compile(this, OraclePackageBody.TypeName, true);
		}

		private void CompileDependenciesClick(object sender, EventArgs e)
		{
			DbObject dbObject = NodeObject as DbObject;
			OracleSourceObjectNode.CompileDependencies(dbObject, false);
		}

		private void CompileDependentsClick(object sender, EventArgs e)
		{
			DbObject dbObject = NodeObject as DbObject;
			OracleSourceObjectNode.CompileDependencies(dbObject, true);
		}
		#endregion
	}
}
