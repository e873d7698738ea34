/*
 * Shows an Oracle trigger in the explorer tree. NodeObject may be the trigger itself or an
 * OracleDependency that wraps one. The OracleTrigger property handles both. The context menu puts
 * an enable/disable toggle (for direct triggers only) and a Compile submenu above the base menu's
 * last item. The toggle runs the EnableTrigger statement and then flips the cached Enabled flag
 * and refreshes the node. The warning overlay appears only for status "INVALID".
 */
using System;
using System.Collections;
using System.Windows.Forms;

using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Oracle;
using JallaRel.DbTools.Utils;
using JallaRel.XGrid;

namespace JallaRel.DbTools.DbObjects.Oracle
{
	internal class OracleTriggerNode : DbTriggerNode
	{
		public OracleTriggerNode(object nodeObject) : base(nodeObject)
		{
			IsAlwaysLeaf = false;
		}

		OracleTrigger OracleTrigger
		{
			get
			{
				// A dependency is unwrapped with as, so the result is null when the wrapped object
				// is not a trigger. A direct NodeObject is cast and must be an OracleTrigger.
				if(NodeObject is OracleDependency)
					return (NodeObject as OracleDependency).DbObject as OracleTrigger;
				return (OracleTrigger)NodeObject;
			}
		}

		public override String Text
		{
			get
			{
				OracleDependency oracleDependency = NodeObject as OracleDependency;
				DbObject dbObject = oracleDependency == null ? OracleTrigger as DbObject : oracleDependency as DbObject;
				
				// The owner prefix is shown in the all-objects view, or when a dependency points into
				// another schema.
				if(SchemaType == SchemaType.AllObjects || oracleDependency != null && oracleDependency.SameSchema == false)
					return dbObject.Owner + "." + dbObject.Name;

				return dbObject.Name;
			}
		}

		public override Int32 OverlayIndex
		{
			get
			{
				// Unlike the "VALID" check in the other nodes, here only "INVALID" shows the
				// warning. Any other status, including null, shows no overlay.
				if((NodeObject as IOracleObject).Status == "INVALID")
					overlayIndex = ImageConstants.WarningIndex;
				else
					overlayIndex = -1;
		
				return overlayIndex;
			}
		}

		public override void GetContextMenuItems(IList menuItems)
		{
			base.GetContextMenuItems(menuItems);
			// The index is taken once, so the toggle and then the Compile submenu both land just
			// above the base menu's last item.
			Int32 indexItem = menuItems.Count - 1;

			if(NodeObject is OracleTrigger)
			{
				String strText;
				// The label follows the cached Enabled flag: an enabled trigger offers Disable.
				if(OracleTrigger.Enabled)
					strText = OracleSR.DisableItem;
				else
					strText = OracleSR.EnableItem;
				menuItems.Insert(indexItem, new ContextMenuItem(strText, false, new EventHandler(EnableItemClick)));
			}
			// True when no debugger service is loaded or no debug session is active; the compile
			// entries are disabled during a session.
			Boolean isDebugMode = !ServiceManager.IsServiceLoaded(typeof(IDebuggerService)) || !ServiceManager.Debugger.HasDebugSession;

			ContextMenuItem cm = new ContextMenuItem(SR.DbObject_CompileMenu, true, null);
			cm.MenuItems.Add(new ContextMenuItem(SR.DbObject_CompileMenu, ServiceManager.ImageRepository.GetImage(ImageConstants.CompileIndex), new EventHandler(CompileMenuClick)) { Enabled = isDebugMode });
			cm.MenuItems.Add(new ContextMenuItem(SR.DbObject_CompileDebugMenu, ServiceManager.ImageRepository.GetImage(ImageConstants.CompileDebugIndex), new EventHandler(CompileDebugMenuClick)) { Enabled = isDebugMode });
			cm.MenuItems.Add(new ContextMenuItem(OracleSR.CompileDependencies, CompileDependenciesClick) { Enabled = isDebugMode });

			menuItems.Insert(indexItem, cm);
		}

		void EnableItemClick(Object sender, EventArgs args)
		{
			String strEnable;
			// Fills the EnableTrigger template with the full name and the opposite of the current
			// state.
			if(OracleTrigger.Enabled)
				strEnable = String.Format(OracleMetaDataSql.EnableTrigger, OracleTrigger.FullName, "DISABLE");
			else strEnable = String.Format(OracleMetaDataSql.EnableTrigger, OracleTrigger.FullName, "ENABLE");

			// The wait indicator starts before the try block, so the finally block stops it even
			// when the statement fails.
			ServiceManager.Wait.Start();			
			try
			{				
				// The statement is echoed to the output before it runs.
				MiscUtils.AddSqlToOutput(null, strEnable, true);
				OracleTrigger.ConnectionSupport.ExecuteNonQuery(strEnable);
				// Reached only if ExecuteNonQuery does not throw. On failure the cached flag and
				// node status stay as they were, and an error is shown instead.
				OracleTrigger.Enabled = !OracleTrigger.Enabled;
				ParentHierarchy.UpdateNodeStatus(this);

				ServiceManager.Output.OutputString("General", String.Format(StringsRes.TriggerAltered, OracleTrigger.FullName), ServiceManager.Output.ActivePane != "SQL Log");
			}
			catch(Exception e)
			{
				ServiceManager.Messages.ShowError(DbObjectNode.DbExplorerWindow, e);
			}
			finally
			{
				ServiceManager.Wait.Stop();				
			}
		}

		void CompileMenuClick(Object sender, EventArgs args)
		{
			// Passes "Trigger" as the object kind; CompileDebugMenuClick passes the same kind with
			// true.
			OracleSourceObjectNode.Compile(this, "Trigger", false); 
		}

		void CompileDebugMenuClick(Object sender, EventArgs args)
		{
			OracleSourceObjectNode.Compile(this, "Trigger", true); 
		}

		void CompileDependenciesClick(Object sender, EventArgs args)
		{
			DbObject dbObject = NodeObject as DbObject;
			OracleSourceObjectNode.CompileDependencies(dbObject, false);
		}

		void CompileDependentsClick(Object sender, EventArgs args)
		{
			DbObject dbObject = NodeObject as DbObject;
			OracleSourceObjectNode.CompileDependencies(dbObject, true);
		}
    }
}
