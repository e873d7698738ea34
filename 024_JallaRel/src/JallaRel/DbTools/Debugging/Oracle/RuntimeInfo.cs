/*
 * Holds the target session's state after a step or synchronize call and fills itself from the
 * named output parameters of the executed debug command. GetRuntimeInfo expects a command prepared
 * by DebugSession.Continue or Synchronize, whose parameter names it looks up directly.
 */
using JallaRel.Common.Oracle;
using JallaRel.Oracle;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Debugging.Oracle;
using JallaRel.DbTools.Oracle;

namespace JallaRel.DbTools.Debugging.Oracle
{
	/// <summary>
	/// Summary description for RuntimeInfo.
	/// </summary>
	public struct RuntimeInfo
	{
		/// <summary>
		/// The line where execution stopped, taken from the "line" output parameter.
		/// </summary>
		public int line;
		/// <summary>
		/// True only when the "terminated" parameter equals 1.
		/// </summary>
		public bool terminated;
		/// <summary>
		/// 停止于哪一个breakpoint处
		/// </summary>
		public int breakpoint;

		/// <summary>
		/// 当前调用栈的深度
		/// </summary>
		public int stackDepth;
		/// <summary>
		/// PL/SQL执行器的深度
		/// </summary>
		public int interpreterDepth;

		/// <summary>
		/// 停止的原因
		/// </summary>
		public int reason;

		/// <summary>
		/// 当前执行位置
		/// </summary>
		public ProgramInfo programInfo;
		/// <summary>
		/// 指入口处代码所属程序单元的拥有者
		/// </summary>
		public string owner;

		/// <summary>
		/// Each value passes through ProcessNull before casting. Because this is a struct, the call
		/// updates the variable it is invoked on.
		/// </summary>
		public void GetRuntimeInfo(OracleCommand cmd)
		{
			terminated = ((int)DebugUtils.ProcessNull(cmd.Parameters["terminated"]) == 1);
			interpreterDepth = (int)DebugUtils.ProcessNull(cmd.Parameters["InterpreterDepth"]);
			reason = (int)DebugUtils.ProcessNull(cmd.Parameters["Reason"]);
			line = (int)DebugUtils.ProcessNull(cmd.Parameters["line"]);
			// The same "Owner" parameter also fills programInfo.unitOwner below, so the two always
			// match.
			owner = DebugUtils.ProcessNull(cmd.Parameters["Owner"]).ToString();
			stackDepth = (int)DebugUtils.ProcessNull(cmd.Parameters["StackDepth"]);
			breakpoint = (int)DebugUtils.ProcessNull(cmd.Parameters["Breakpoint"]);
			// The integer is cast to the NameSpace enum, following the same pattern GetCallStack
			// uses for its frames.
			programInfo.nameSpace = (NameSpace)(int)DebugUtils.ProcessNull(cmd.Parameters["NameSpace"]);
			programInfo.unitName = DebugUtils.ProcessNull(cmd.Parameters["Name"]).ToString();
			programInfo.unitOwner = DebugUtils.ProcessNull(cmd.Parameters["Owner"]).ToString();
			programInfo.EntrypointName = DebugUtils.ProcessNull(cmd.Parameters["EntrypointName"]).ToString();
			programInfo.libunitType = (LibunitType)(int)DebugUtils.ProcessNull(cmd.Parameters["LibunitType"]);
		}
	}
}
