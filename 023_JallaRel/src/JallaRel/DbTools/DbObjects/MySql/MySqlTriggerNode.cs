/*
 * Trigger node that cannot be edited as text and has a Debug submenu. The submenu holds Compile
 * for Debug and, when the trigger already contains debug info, a plain Compile item. Both items
 * call the procedure node's shared Compile with this trigger. They are enabled only when no
 * debugger service is loaded or no debug session is running.
 */
using System;
using System.Collections;
using JallaRel.DbTools;
using SR = JallaRel.DbTools.SR;
using MySqlSR = JallaRel.DbTools.MySql.MySqlSR;

namespace JallaRel.DbTools.DbObjects.MySql
{
	internal class MySqlTriggerNode : DbTriggerNode
  {
    MySqlTrigger MySqlTrigger { get { return (MySqlTrigger)NodeObject; } }

    public override bool CanEditText { get { return false; } }

    public override void GetContextMenuItems(IList menuItems)
    {
      base.GetContextMenuItems(menuItems);
      ContextMenuItem item;
      ContextMenuItem debuggingRootMenu = new ContextMenuItem(JallaRel.DbTools.SR.DbObject_MenuDebug);
      bool isDebugging = !ServiceManager.IsServiceLoaded(typeof(IDebuggerService)) || !ServiceManager.Debugger.HasDebugSession;
      item = new ContextMenuItem(JallaRel.DbTools.SR.DbObject_CompileDebugMenu,
        ServiceManager.ImageRepository.GetImage((int)ImageRes.Content.DebugBug), new EventHandler(mnCompileDebugClick));
      item.Enabled = isDebugging;
      debuggingRootMenu.MenuItems.Add(item);
      // The submenu begins a new group and goes in at index 1, right after the first base item.
      debuggingRootMenu.BeginGroup = true;
      if (MySqlTrigger.ContainsDebugInfo)
      {
        item = new ContextMenuItem(JallaRel.DbTools.SR.DbObject_CompileMenu,
          ServiceManager.ImageRepository.GetImage((int)ImageRes.Content.CompileIcon), new EventHandler(mnCompileClick));
        item.Enabled = isDebugging;
        debuggingRootMenu.MenuItems.Add(item);
      }
      menuItems.Insert(1, debuggingRootMenu);
    }

    private void mnCompileClick(object sender, EventArgs e)
    {
      MySqlProcedureNode.Compile(MySqlTrigger, false, true);
    }

    private void mnCompileDebugClick(object sender, EventArgs e)
    {
      MySqlProcedureNode.Compile(MySqlTrigger, true, true);
    }

    public MySqlTriggerNode(object nodeObject) : base(nodeObject)
    {
      // Sets the text shown when the user is asked to confirm dropping the trigger.
      confirmDropText = SR.DbTigger_Drop;
    }
  }
}
