// Stands in for the debugger, source-editor and undo types of the Borland Developer Studio Open Tools API that the
// add-ins name only as alias targets (the names they use resolve to their own types first): no members are called.
namespace Borland.Studio.ToolsAPI
{
    public class EventReceiver { }
}
namespace Borland.Studio.ToolsAPI.Undo
{
    public interface IOleUndoContext { }
}
namespace Borland.Studio.ToolsAPI.SourceEditor
{
    public enum ActionType { }
    public class BreakpointRequest { }
    public interface IBreakpoint { }
    public enum EditorSelectionType { }
    public interface IEditPosition { }
    public enum MarkerType { }
    public enum TextGridPointType { }
}
namespace Borland.Studio.ToolsAPI.Debugger
{
    public class ProgramLoadEventData { }
    public interface IStackFrame { }
    public interface IThread { }
    public interface IProgram { }
    public enum BreakReasons { }
    public enum BreakpointLocationType { }
}
