/*
 * Stored-procedure node with a Debug submenu, a Privileges item, and a shared Compile routine that
 * the trigger node also calls. Compile re-saves the object's DDL through a SqlExecutor. For debug
 * builds it first checks server support, deploys the debug engine when it is absent, and
 * instruments the source with the syntax parser. The session sql_mode is cleared around the save
 * and put back afterwards. The object is then re-described and, if requested, a result message is
 * shown. Step Into starts a debug session on the existing procedure.
 */
using System;
using System.Data;
using System.Collections;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Security;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.MySql;
using MySqlSR = JallaRel.DbTools.MySql.MySqlSR;

namespace JallaRel.DbTools.DbObjects.MySql
{
  internal class MySqlProcedureNode : DbStoredProcedureNode
  {

    MySqlProcedure MySqlProcedure { get { return (MySqlProcedure)NodeObject; } }

    public override bool CanEditText { get { return false; } }

    public override void GetContextMenuItems(IList menuItems)
    {
      base.GetContextMenuItems(menuItems);

      ContextMenuItem item;
      ContextMenuItem debuggingRootMenu = new ContextMenuItem(JallaRel.DbTools.SR.DbObject_MenuDebug);
      // True when no debugger service is loaded or when no debug session is running. The ||
      // short-circuits, so Debugger is read only when the service is loaded.
      bool isDebugging = !ServiceManager.IsServiceLoaded(typeof(IDebuggerService)) || !ServiceManager.Debugger.HasDebugSession;

      item = new ContextMenuItem(MySqlSR.MySqlDbObject_CompileDebugMenu,
        ServiceManager.ImageRepository.GetImage((int)ImageRes.Content.DebugBug), new EventHandler(mnCompileForDebugClick));
      // Compile for debug also needs the procedure to report itself as debuggable.
      item.Enabled = isDebugging && MySqlProcedure.Debuggable;
      debuggingRootMenu.MenuItems.Add(item);
      // Plain compile is offered only for an object that already contains debug info.
      if (MySqlProcedure.ContainsDebugInfo)
      {
        item = new ContextMenuItem(JallaRel.DbTools.SR.DbObject_CompileMenu,
          ServiceManager.ImageRepository.GetImage((int)ImageRes.Content.CompileIcon), new EventHandler(mnCompileClick));
        item.Enabled = isDebugging;
        debuggingRootMenu.MenuItems.Add(item);
      }
      item = new ContextMenuItem(JallaRel.DbTools.SR.DebugStepIntoCmdText,
        ServiceManager.ImageRepository.GetImage((int)ImageRes.Debug.DebugStepInto), new EventHandler(mnStepIntoClick));
      item.Enabled = isDebugging;
      debuggingRootMenu.MenuItems.Add(item);
      // Inserted at index 2, so the base menu must already hold at least two items.
      menuItems.Insert(2, debuggingRootMenu);
      // Count is read after the Debug submenu was inserted, so Privileges lands just before the
      // last two items of the enlarged list.
      menuItems.Insert(menuItems.Count - 2, new ContextMenuItem(JallaRel.DbTools.SR.Privileges,
        ServiceManager.ImageRepository.GetImage((int)ImageRes.Keys.Arrow_UnlockKey), new EventHandler(DbSecurityNode.GrantManagerClick)));
    }

    private void mnCompileClick(object sender, EventArgs e)
    {
      Compile(MySqlProcedure, false, true);
    }

    private void mnCompileForDebugClick(object sender, EventArgs e)
    {
      Compile(MySqlProcedure, true, true);
    }
    
    /// <summary>
    /// Compiles dbObject on its own connection; debug selects instrumented source, and showMessage
    /// controls the final message box. Any exception from the checks, the deployment, or the save
    /// propagates to the caller.
    /// </summary>
    public static void Compile(DbObject dbObject, bool debug, bool showMessage)
    {
      if (debug)
      {
        // Functions and triggers need server support for debugging functions. Without it a
        // DbToolsException aborts before anything is deployed or saved.
        if (dbObject.ObjectType == "Function" || dbObject.ObjectType == "Trigger")
        {
          if (!JallaRel.DbTools.Debugging.MySql.MySqlDebugEngine.CanDebugFunctions(dbObject.ConnectionSupport))
          {
            throw new DbToolsException(MySqlSR.DebugIncorrectServerVersion);
          }
        }
      }
      ServiceManager.Commands.FindCommand("DeployEngine", ConfigRes.GroupStandard); 
      if (debug)
      {
        // Deployed only when the connection reports no debug engine.
        if (!JallaRel.DbTools.Debugging.MySql.MySqlDebugEngine.HasDebugEngine(dbObject.ConnectionSupport))
        {
          JallaRel.DbTools.Debugging.MySql.MySqlDebugEngine.DeployDebugEngine(true);
        }
      }
      string source = string.Empty;
      if (!debug)
      {
        source = dbObject.GetDdlText(null);
      }
      else
      {
        // The debug source is produced by the parser from the current DDL. The parser gets the
        // same moniker as the executor below, because both are generated from dbObject.
        MySqlSyntaxParser sp = new MySqlSyntaxParser();
        sp.DocumentMoniker = DocumentUtils.GenerateObjectMoniker(dbObject);
        source = sp.GetCompiledSource(dbObject.GetDdlText(null), debug);
      }
      string moniker = DocumentUtils.GenerateObjectMoniker(dbObject);
      IDataConnectionSupport cs = dbObject.ConnectionSupport;
      IDocument document = ServiceManager.Documents.FindDocument(moniker);
      MySqlExecutor ex = (MySqlExecutor)dbObject.ConnectionSupport.Factory.CreateObject("SqlExecutor");
      ex.ConnectionSupport = cs;
      // If a document for this object is open, it becomes the executor's error provider; otherwise
      // none is set.
      if (document != null) ex.ErrorProvider = (IErrorProvider)document;
      ex.Moniker = moniker;
      ex.Name = dbObject.FullName;
      string sqlMode = string.Empty;
      IDataReader r = null;
      try
      {
        // Reads the session sql_mode. The reader is closed in finally, even if reading fails.
        r = QueryHelper.ExecuteReader(cs, "SELECT @@sql_mode");
        if (r.Read())
        {
          sqlMode = r[0].ToString();
        }
      }
      finally
      {
        if (r != null && !r.IsClosed)
        {
          r.Close();
        }
      }
      // An empty mode is left as it is. Otherwise the mode is cleared for the save and the saved
      // value is written back afterwards.
      if (sqlMode != string.Empty)
      {
        cs.ExecuteNonQuery("SET SESSION sql_mode=''");
      }
      try
      {
        // An object still flagged IsNotCreated is passed as null instead of itself.
        ex.SaveSourceObject(source, (dbObject.IsNotCreated) ? null : dbObject);
      }
      finally
      {
        if (sqlMode != string.Empty)
        {
          // The mode is restored even if the save throws.
          cs.ExecuteNonQuery(string.Format("SET SESSION sql_mode='{0}'", sqlMode));
        }
      }
      // Reached only when the save did not throw.
      dbObject.Describe(true);
      if (showMessage)
      {
        ServiceManager.Messages.ShowMessage(null, 
          DbSourceObjectNode.GetCompileMessageBoxText(dbObject, debug, false, false));
      }
    }

    private void mnStepIntoClick(object sender, EventArgs e)
    {
      DebugTarget dt = new DebugTarget();
      // Fixed engine id for the debug session that targets the existing procedure object.
      dt.DebugEngineId = new Guid("AA5E492F-FF34-4f23-80DC-672C0180A5E6");
      dt.TargetType = DebugTargetType.ExistingObject;
      dt.TargetData = MySqlProcedure;
      ServiceManager.Debugger.StartDebugSession(dt);
    }

    public MySqlProcedureNode(IContainerObject containerObject) : base(containerObject)
    {
      // Sets the procedure icon for the node.
      iconIndex = (int)DbExplorerControl.DbIconIndex.Procedure;
    }
 }
}
