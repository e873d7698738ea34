/*
 * Holds the SQL text that drives a server-side debugging schema: statements that select it, list
 * databases and read its version, and the names of its attach, detach, breakpoint, continue,
 * synchronize and debug on/off routines. It also has queries for the call stack and watch values,
 * and format templates for the trace, module-entry and watch-update lines.
 */
using System.Data.Common;
using JallaRel.MySql;
using JallaRel.DbTools.Data.MySql;

namespace JallaRel.DbTools.Debugging.MySql
{
  public sealed class DebugSql
  {
    public const string UseDebugDatabase =
      "USE cr_debug";
    public const string GetDatabases =
      "SHOW DATABASES";
    public const string GetVersion =
      "SELECT cr_debug.GET_VERSION()";
    public const string AttachSession =
      "cr_debug.ATTACH";
    public const string DetachSession =
      "cr_debug.DETACH";
    public const string SetBreakpoint =
      "cr_debug.SET_BREAKPOINT";
    public const string DeleteBreakpoint =
      "DELETE FROM cr_debug.breakpoints WHERE id = :Id";
    public const string SetTimeout =
      "SET @timeout = :timeout";
    public const string Continue =
      "cr_debug.CONTINUE";
    public const string Synchronize =
      "cr_debug.SYNCHRONIZE";
    public const string ShowCallStack =
      "SELECT * FROM cr_debug.callstack WHERE debug_id = @debug_id ORDER BY stack_depth DESC";
    public const string GetValue =
      "SELECT watch_value FROM cr_debug.watches WHERE debug_id = @debug_id AND stack_depth = :Depth AND watch_name = :Name";
    public const string DebugOn =
      "cr_debug.DEBUG_ON";
    public const string DebugOff =
      "cr_debug.DEBUG_OFF";
    /// <summary>
    /// Each mask is the leading text of the matching format template below, without its arguments.
    /// </summary>
    public const string TraceMask =
      " CALL cr_debug.TRACE";
    public const string EnterModuleMask =
      " DECLARE cr_stack_depth INTEGER DEFAULT cr_debug.ENTER_MODULE";
    public const string UpdateWatchMask =
      "CALL cr_debug.UPDATE_WATCH";
    public const string Trace =
      " CALL cr_debug.TRACE({0}, {1}, {2}, {3}, cr_stack_depth);";
    public const string EnterModule =
      " DECLARE cr_stack_depth INTEGER DEFAULT cr_debug.ENTER_MODULE('{0}', '{1}', {2});";
    /// <summary>
    /// Both placeholders take argument 0, once quoted as the watch name and once bare as the value
    /// expression.
    /// </summary>
    public const string UpdateWatch =
      "CALL cr_debug.UPDATE_WATCH('{0}', {0});";

  }
}
