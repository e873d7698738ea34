/*
 * Drives a PL/SQL debugging target session over its own Oracle connection and one reusable command
 * object. Callers open the connection, may check for the debug package, attach with a session id,
 * then step, synchronize, read the call stack, get or set values and manage breakpoints, and
 * finally detach and disconnect. Every command-issuing method follows the same path: it takes an
 * exclusive lock on tCmd, prepares a DebugSql text, adjusts parameter directions and types, and
 * executes through a logging helper. It then reads the output parameters and turns any status code
 * into a DebugException, releasing the lock in a finally block. The command object and the timeout
 * field are shared by all of these calls.
 */
using System;
using System.Data;
using System.Collections;
using System.Threading;
using JallaRel.Common.Oracle;
using JallaRel.Oracle;
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Debugging.Oracle;
using JallaRel.DbTools.Oracle;

/// <summary>
/// 目标会话对象
/// </summary>
class DebugSession
{
	//创建目标会话所需的属性
	private OracleDataConnectionSupport tConnSupport;

	/// <summary>
	/// PL/SQL Debug Runtime和协调对象。
	/// </summary>
	private OracleConnection tConn;
	/// <summary>
	/// prepare好的命令
	/// </summary>
	private OracleCommand tCmd;

	/// <summary>
	/// 独占命令对象的等待时间(毫秒),SetTimeout中按每单位2000毫秒换算.
	/// </summary>
	private int timeout = 5000;

	#region 构造、打开和关闭文件
	/// <summary>
	/// 建立目标会话,参数即总会话的属性
	/// </summary>
	public DebugSession(OracleDataConnectionSupport connSupport)
	{
		// Keeps the support object so SetTimeout and Ping can read its ServerVersionNumber later.
		this.tConnSupport = connSupport;
		this.tConn = (OracleConnection)tConnSupport.CreateIDbConnection();
		// Trailing spaces and semicolons are stripped before appending, so "User Id=a;Password=b;
		// " becomes "User Id=a;Password=b;Pooling=false". With pooling off, Close ends the
		// physical session instead of returning it to a pool.
		this.tConn.ConnectionString = tConnSupport.ConnectionString.TrimEnd(' ', ';') + ";Pooling=false";
		this.tConn.Validate = false;
		// This single command is reused by every debug call and also serves as the lock object, so
		// callers on different threads are serialized.
		this.tCmd = this.tConn.CreateCommand();
		this.tCmd.ParameterCheck = true;
	}

	#region Public APIs

	/// <summary>
	/// Prepare目标会话,但不Attach,Attach需要调用API来提供一个session id.
	/// </summary>
	public void OpenConnection()
	{
		// Must be called before any method that executes tCmd, since all of them run on this
		// connection.
		tConn.Open();
	}

	/// <summary>
	/// 检查服务器是否支持PL/SQL调试.
	/// </summary>
	public bool HasDebugPackage()
	{
		EnterCommandMonitor();
		try
		{
			DebugUtils.PrepareCommand(tCmd, DebugSql.CheckDebugPackage);
			DebugUtils.TuneParams(tCmd.Parameters, ParameterDirection.Output, 0, 1);
			DebugUtils.TuneParams(tCmd.Parameters, OracleDbType.Number, 0, 1);
			ExecuteCommand();
			// The first parameter must come back as an int. Only a value of exactly 1 counts as
			// support.
			return ((int)tCmd.Parameters[0].Value == 1);
		}
		finally
		{
			ReleaseCommandMonitor();
		}
	}

	/// <summary>
	/// 用sessionid与目标会话绑定,以进行下一步的PL/SQL源码调试.
	/// </summary>
	public void AttachSession(string sessionID)
	{
		EnterCommandMonitor();
		try
		{
			DebugUtils.PrepareCommand(tCmd, DebugSql.AttachSession);
			DebugUtils.TuneParams(tCmd.Parameters, ParameterDirection.Input, 0, 1);
			DebugUtils.TuneParams(tCmd.Parameters, OracleDbType.VarChar, 0, 1);

			// The id is bound by the parameter name Debug_Session_ID, so the prepared text must
			// declare it under that name.
			tCmd.Parameters["Debug_Session_ID"].Value = sessionID;
			ExecuteCommand();
		}
		finally
		{
			ReleaseCommandMonitor();
		}
		return;
	}

	/// <summary>
	/// 停止调试.
	/// </summary>
	public void DetachSession()
	{
		EnterCommandMonitor();
		try
		{
			// Assigns the command text directly rather than going through
			// DebugUtils.PrepareCommand as the other calls do.
			tCmd.CommandText = DebugSql.DetachSession;
			ExecuteCommand();
		}
		finally
		{
			ReleaseCommandMonitor();
		}
		return;
	}

	/// <summary>
	/// 取得源码中从firstLine起到lastLine止的一段代码.
	/// </summary>
	/// <param name="firstLine">取代码的起始行数</param>
	/// <param name="lastLine">取代码的结束行数</param>
	/// <returns>string[]représentant le code trouvé.</returns>
	public string[] GetSourceLines(int firstLine, int lastLine)
	{
		EnterCommandMonitor();
		string[] ret;
		try
		{
			DebugUtils.PrepareCommand(tCmd, DebugSql.ShowSource);
			tCmd.Parameters["fl"].OracleDbType = OracleDbType.Number;
			tCmd.Parameters["fl"].Value = firstLine;
			tCmd.Parameters["ll"].OracleDbType = OracleDbType.Number;
			tCmd.Parameters["ll"].Value = lastLine;
			tCmd.Parameters["Text"].OracleDbType = OracleDbType.VarChar;
			tCmd.Parameters["Text"].Direction = ParameterDirection.Output;//返回值的类型应该为output,而不是return
			// Caps the rows fetched per call at 1000 array elements.
			tCmd.Parameters["Text"].ArrayLength = 1000;
			ExecuteCommand();

			// The result array is sized from ArrayLength as read after execution. Entries whose
			// trimmed text is empty are left null rather than set to an empty string.
			ret = new String[tCmd.Parameters["Text"].ArrayLength];
			for (int i = 0; i < tCmd.Parameters["Text"].ArrayLength; i++)
			{
				string temp = DebugUtils.ProcessNull(tCmd.Parameters["Text"], i).ToString().Trim();
				if (temp.Length != 0)
					ret[i] = temp;
			}
		}
		finally
		{
			ReleaseCommandMonitor();
		}
		return ret;
	}

	/// <summary>
	/// 取得程序单元的代码内容
	/// </summary>
	/// <param name="unitName">程序单元名称</param>
	/// <param name="unitOwner">程序单元Owner</param>
	/// <param name="nameSpace">NameSpace</param>
	/// <returns>代码</returns>
	public string GetNamedSource(string unitName, string unitOwner, NameSpace nameSpace)
	{
		EnterCommandMonitor();
		string code = string.Empty;
		try
		{
			// The default single space adds no type filter, so namespaces other than the two
			// handled below query every source type for the owner and name.
			string w = " ";
			switch (nameSpace)
			{
				case NameSpace.PkgspecOrToplevel:
					w = " AND (type = 'PROCEDURE' OR type = 'FUNCTION' OR type = 'TYPE' OR type = 'PACKAGE')";
					break;
				case NameSpace.PkgBody:
					w = "AND (type = 'PACKAGE BODY' OR type = 'TYPE BODY')";
					break;
			}
			// The filter text is appended to the base query, so it must directly follow that
			// query's existing conditions.
			DebugUtils.PrepareCommand(tCmd, DebugSql.GetNamedSource + w);
			tCmd.Parameters["owner"].Value = unitOwner;
			tCmd.Parameters["name"].Value = unitName;

			IDataReader reader = ExecuteReader();
			while (reader.Read())
			{
				// Only column index 1 of each row is used. Each row is passed through
				// ExtractWindowsString and concatenated in the order the reader returns rows.
				string tempCode = reader.GetString(1);
				code += DebugUtils.ExtractWindowsString(tempCode);
			}

			reader.Close();
		}
		finally
		{
			ReleaseCommandMonitor();
		}
		return code;
	}

	/// <summary>
	/// 目标继续执行下一个debug点才停止,这是传统地单步调试.
	/// </summary>
	/// <param name="breakFlags">调试标识,标识在哪一类调试点停止,如BreakSaveForStep,详见<see cref="JallaRel.DbTools.Debugging.Oracle.BreakFlags"/></param>
	/// <returns>RuntimeInfo,详见<see cref="JallaRel.DbTools.Debugging.Oracle.RuntimeInfo"/></returns>
	public RuntimeInfo Continue(int breakFlags)
	{
		EnterCommandMonitor();
		RuntimeInfo rti;
		try
		{
			DebugUtils.PrepareCommand(tCmd, DebugSql.Continue);
			// Direction and type adjustments are applied after PrepareCommand, so they set the
			// final state of the parameters before execution.
			DebugUtils.TuneParams(tCmd.Parameters, ParameterDirection.Output, 2, 11);
			DebugUtils.TuneParams(tCmd.Parameters, ParameterDirection.Output, 0, 1);
			DebugUtils.TuneParams(tCmd.Parameters, OracleDbType.Number, 0, 10);
			tCmd.Parameters["BreakFlags"].Value = breakFlags;
			ExecuteCommand();
			rti = new RuntimeInfo();
			// Runtime information is read before the status is checked, which is the reverse of
			// Synchronize. A failing status still throws, and the filled RuntimeInfo is then
			// discarded.
			rti.GetRuntimeInfo(tCmd);
			CheckExecutionStatus(tCmd.Parameters["Status"]);
		}
		finally
		{
			ReleaseCommandMonitor();
		}
		return rti;
	}

	/// <summary>
	/// 向debug系统确认目前的断点位置,参数传递到debug系统.
	/// </summary>
	public RuntimeInfo Synchronize()
	{
		EnterCommandMonitor();
		RuntimeInfo rti;
		try
		{
			DebugUtils.PrepareCommand(tCmd, DebugSql.Synchronize);
			DebugUtils.TuneParams(tCmd.Parameters, ParameterDirection.Output, 0, tCmd.Parameters.Count);
			DebugUtils.TuneParams(tCmd.Parameters, OracleDbType.Number, 0, 9);

			ExecuteCommand();
			// The status is checked first here, so RuntimeInfo is only built once the call has
			// succeeded.
			CheckExecutionStatus(tCmd.Parameters["Status"]);

			rti = new RuntimeInfo();
			rti.GetRuntimeInfo(tCmd);
		}
		finally
		{
			ReleaseCommandMonitor();
		}
		return rti;
	}

	/// <summary>
	/// 取得执行到debugppoing时,某个时刻的执行单元的调用堆栈
	/// </summary>
	/// <param name="calls">要返回堆栈的层数</param>
	/// <returns>stacksize个ProgramInfo的Stack</returns>

	public Stack GetCallStack(int calls)
	{
		EnterCommandMonitor();
		Stack returnValue;
		try
		{
			DebugUtils.PrepareCommand(tCmd, DebugSql.ShowCallStack);
			DebugUtils.TuneParams(tCmd.Parameters, ParameterDirection.Output, 0, 5);
			DebugUtils.TuneParams(tCmd.Parameters, OracleDbType.Number, 2, 3);
			// Each of the five output arrays is sized to the requested depth. For example, calls =
			// 3 fetches three frames.
			tCmd.Parameters["Name"].ArrayLength = calls;
			tCmd.Parameters["Owner"].ArrayLength = calls;
			tCmd.Parameters["NameSpace"].ArrayLength = calls;
			tCmd.Parameters["Line"].ArrayLength = calls;
			tCmd.Parameters["LibunitType"].ArrayLength = calls;
			ExecuteCommand();
			returnValue = new Stack();
			// The loop walks from the last index down to 0 and pushes each frame, so index 0 ends
			// on top. With three frames it pushes 2, 1, 0, and the first Pop returns frame 0.
			for (int i = tCmd.Parameters["Line"].ArrayLength - 1; i >= 0; i--)
			{
				ProgramInfo pi = new ProgramInfo();
				// Null entries are passed through ProcessNull before the cast to int and then to
				// the enum.
				pi.nameSpace = (NameSpace)(int)DebugUtils.ProcessNull(tCmd.Parameters["NameSpace"], i);
				pi.libunitType = (LibunitType)(int)DebugUtils.ProcessNull(tCmd.Parameters["LibunitType"], i);
				pi.line = (int)DebugUtils.ProcessNull(tCmd.Parameters["Line"], i);
				pi.unitOwner = DebugUtils.ProcessNull(tCmd.Parameters["Owner"], i).ToString().Trim();
				pi.unitName = DebugUtils.ProcessNull(tCmd.Parameters["Name"], i).ToString().Trim();
				returnValue.Push(pi);
			}
		}
		finally
		{
			ReleaseCommandMonitor();
		}
		return (returnValue);
	}

	/// <summary>
	///  获得监视表达式的值
	/// </summary>
	/// <param name="varName">监视表达式的字符串</param>
	/// <param name="frame">Stack的深度</param>
	/// <returns>string类型的计算结果</returns>
	public string GetValue(string varName, int frame)
	{
		string value = string.Empty;
		varName = varName.Trim();
		// A blank name or a frame below 1 returns an empty string without taking the lock or
		// touching the server.
		if ((varName == string.Empty) || (frame < 1))
			return string.Empty;

		EnterCommandMonitor();
		try
		{
			DebugUtils.PrepareCommand(tCmd, DebugSql.GetValue);
			DebugUtils.TuneParams(tCmd.Parameters, ParameterDirection.Output, 0, 1);
			DebugUtils.TuneParams(tCmd.Parameters, ParameterDirection.Output, 3, 1);
			tCmd.Parameters["value"].Direction = ParameterDirection.Output;
			DebugUtils.TuneParams(tCmd.Parameters, OracleDbType.Number, 0, 1);
			tCmd.Parameters["Name"].Value = varName;
			tCmd.Parameters["FrameNo"].Value = frame;
			ExecuteCommand();
			// The value is read before the status check. If the status is an error, the exception
			// is thrown and this value is never returned.
			value = DebugUtils.ProcessNull(tCmd.Parameters["value"]).ToString();
			CheckExecutionStatus(tCmd.Parameters["Status"]);
		}
		finally
		{
			ReleaseCommandMonitor();
		}
		return value;
	}

	/// <summary>
	/// 对某个表达式进行赋值
	/// </summary>
	public void SetValue(string statement, int frame)
	{
		EnterCommandMonitor();
		try
		{
			// Unlike GetValue, the blank or frame check runs after the lock is taken. An early
			// return still releases it through finally.
			statement = statement.Trim();
			if ((statement == string.Empty) || (frame < 1))
				return;
			DebugUtils.PrepareCommand(tCmd, DebugSql.SetValue);
			DebugUtils.TuneParams(tCmd.Parameters, ParameterDirection.Output, 0, 1);
			DebugUtils.TuneParams(tCmd.Parameters, OracleDbType.Number, 0, 1);
			tCmd.Parameters["FrameNo"].Value = frame;
			tCmd.Parameters["Statement"].Value = statement;
			ExecuteCommand();
			CheckExecutionStatus(tCmd.Parameters["Status"]);
		}
		finally
		{
			ReleaseCommandMonitor();
		}
		return;
	}

	/// <summary>
	///  在指定的程序单元的指定代码行上设置一个断点
	/// </summary>
	/// <param name="unitName">程序单元名称</param>
	/// <param name="unitOwner">程序单元Owner</param>
	/// <param name="nameSpace">程序单元的namespace</param>
	/// <param name="libunitType">程序单元的类型</param>
	/// <param name="lineNo">要设置断点的行号</param>
	/// <returns>int:断点编号,失败时为-1</returns>
	public int SetBreakpoint(string unitName, string unitOwner, NameSpace nameSpace, LibunitType libunitType, int lineNo)
	{
		EnterCommandMonitor();
		try
		{
			DebugUtils.PrepareCommand(tCmd, DebugSql.SetBreakpoint);
			tCmd.Parameters["UnitName"].Value = unitName;
			tCmd.Parameters["UnitOwner"].Value = unitOwner;
			tCmd.Parameters["NameSpace"].Value = (int)nameSpace;
			tCmd.Parameters["LibunitType"].Value = (int)libunitType;
			tCmd.Parameters["LineNo"].Value = lineNo;
			DebugUtils.TuneParams(tCmd.Parameters, ParameterDirection.Output, 4, 1);
			// The last parameter in the collection is also made an output, alongside the one at
			// index 4.
			DebugUtils.TuneParams(tCmd.Parameters, ParameterDirection.Output, tCmd.Parameters.Count - 1, 1);
			DebugUtils.TuneParams(tCmd.Parameters, OracleDbType.Number, 2, 5);
			ExecuteCommand();
			CheckExecutionStatus(tCmd.Parameters["Status"]);
			// CheckExecutionStatus has already thrown for every non-success status, so reaching
			// this line with Success returns the server-assigned BreakpointNo.
			return ((ExecuteStatus)(int)tCmd.Parameters["Status"].Value == ExecuteStatus.Success) ? (int)tCmd.Parameters["BreakpointNo"].Value : -1;
		}
		finally
		{
			ReleaseCommandMonitor();
		}
	}

	/// <summary>
	/// 删除一个breakpoint
	/// </summary>
	/// <param name="breakPointNo">breakpoint number</param>
	public void DeleteBreakpoint(int breakPointNo)
	{
		EnterCommandMonitor();
		try
		{
			DebugUtils.PrepareCommand(tCmd, DebugSql.DeleteBreakpoint);
			// Direction and types are set by name here instead of through TuneParams.
			tCmd.Parameters["Status"].Direction = ParameterDirection.Output;
			tCmd.Parameters["Status"].OracleDbType = OracleDbType.Number;
			tCmd.Parameters["BreakpointNo"].OracleDbType = OracleDbType.Number;
			tCmd.Parameters["BreakpointNo"].Value = breakPointNo;
			ExecuteCommand();
			CheckExecutionStatus(tCmd.Parameters["Status"]);
		}
		finally
		{
			ReleaseCommandMonitor();
		}
	}

	/// <summary>
	/// 设置调试过程中的timeout属性
	/// </summary>
	public void SetTimeout(int timeout)
	{
		//调试请求并不知道什么时候才收到回应,所以必须设置一个timeout。
		EnterCommandMonitor();

		//target session上的_SetTimeout和command上的Timeout不是一回事
		this.timeout = timeout * 2000;

		// The lock for this call was taken with the old timeout. The new value above applies from
		// the next EnterCommandMonitor onward, and it is stored even when the server-side call
		// below is skipped.
		try
		{
			// The server-side timeout call is only issued when ServerVersionNumber is above 80000.
			if (tConnSupport.ServerVersionNumber > 80000)
			{
				DebugUtils.PrepareCommand(tCmd, DebugSql.SetTimeout);
				DebugUtils.TuneParams(tCmd.Parameters, OracleDbType.Number, 0, 1);
				DebugUtils.TuneParams(tCmd.Parameters, ParameterDirection.InputOutput, 0, 1);
				// The raw argument is sent to the server, not the value multiplied by 2000. For
				// example, 5 sends 5 but makes later lock waits 10000 ms.
				tCmd.Parameters[0].Value = timeout;
				ExecuteCommand();
			}
		}
		finally
		{
			ReleaseCommandMonitor();
		}
	}

	/// <summary>
	/// 探测远程会话是否在运行中。
	/// </summary>
	public void Ping()
	{
		// Older servers skip the ping entirely.
		if (tConnSupport.ServerVersionNumber > 80000)
		{
			// Uses a fixed 8000 ms wait instead of the timeout field. On failure it only traces
			// and returns without throwing, so a busy command is not treated as an error.
			if (!Monitor.TryEnter(tCmd, 8000))
			{
				Tracer.WriteLine("Fail to ping target session");
				return;
			}
			try
			{
				DebugUtils.PrepareCommand(tCmd, DebugSql.Ping);
				// No status parameter is checked, so only an exception from execution signals a
				// problem.
				ExecuteCommand();
			}
			finally
			{
				ReleaseCommandMonitor();
			}
		}
	}

	/// <summary>
	/// 关闭目标会话的连接
	/// </summary>
	public void Disconnect()
	{
		// Only the connection is closed. The command object stays referenced by this instance.
		if (tConn.State != ConnectionState.Closed)
			tConn.Close();
	}
	#endregion

	#region Private methods
	/// <summary>
	/// 没有返回值的调试命令
	/// </summary>
	private void ExecuteCommand()
	{
		// The command text is logged before execution, so it appears in the SQL log even if
		// ExecuteNonQuery throws.
		QueryHelper.OutputTextToSqlLog(SqlType.Plsql, tCmd.CommandText);
		tCmd.ExecuteNonQuery();
	}

	/// <summary>
	/// 有返回值的调试命令
	/// </summary>
	private IDataReader ExecuteReader()
	{
		QueryHelper.OutputTextToSqlLog(SqlType.Plsql, tCmd.CommandText);
		// The caller owns the returned reader and must close it before releasing the lock.
		return tCmd.ExecuteReader();
	}

	/// <summary>
	/// Converts the Status output parameter into either a normal return (Success) or a
	/// DebugException carrying a localized message.
	/// </summary>
	private void CheckExecutionStatus(OracleParameter status)
	{
		// A null status means the server call returned no status at all, which is reported as an
		// internal debug error.
		if (status.Value == DBNull.Value)
		{
			throw new DebugException(WizardText.InternalDebugError());
		}

		string statusMsg = string.Empty;
		// The boxed value is cast straight to ExecuteStatus, so it must hold the enum's underlying
		// type.
		switch ((ExecuteStatus)status.Value)
		{
			case ExecuteStatus.ErrorTimeout:
				statusMsg = WizardText.ErrorSessionTimeout();
				break;
			case ExecuteStatus.ErrorCommunication:
				statusMsg = WizardText.ErrorCommunication();
				break;
			case ExecuteStatus.ErrorProbeInvalid:
				statusMsg = WizardText.ErrorTargetSessionNotInvoked();
				break;
			// ErrorException reports the same message as ErrorProbeInvalid.
			case ExecuteStatus.ErrorException:
				statusMsg = WizardText.ErrorTargetSessionNotInvoked();
				break;
			case ExecuteStatus.ErrorNologon:
				statusMsg = WizardText.ErrorDebugOnlyRestricted();
				break;
			case ExecuteStatus.ErrorNoSuchObject:
				statusMsg = ResourceStrings2.NoCodeInfo();
				break;
			case ExecuteStatus.ErrorNullCollection:
				statusMsg = WizardText.ErrorNullCollection();
				break;
			case ExecuteStatus.ErrorIllegalValue:
				statusMsg = WizardText.ErrorIllegalValue();
				break;
			case ExecuteStatus.ErrorIllegalNull:
				statusMsg = WizardText.ErrorIllegalNull();
				break;
			case ExecuteStatus.ErrorValueMalformed:
				statusMsg = WizardText.ErrorValueMalformed();
				break;
			case ExecuteStatus.ErrorNameIncomplete:
				statusMsg = WizardText.ErrorNameIncomplete();
				break;
			case ExecuteStatus.ErrorIllegalLine:
				statusMsg = ErrorsRes.BreakpointIllegalPosition;
				break;
			case ExecuteStatus.ErrorIdleBreakpt:
				statusMsg = WizardText.ErrorIdleBreakpoint();
				break;
			case ExecuteStatus.ErrorBadHandle:
				statusMsg = WizardText.ErrorIllegalHandle();
				break;
			case ExecuteStatus.ErrorNoDebugInfo:
				statusMsg = WizardText.ErrorNoDebugMap();
				break;
			case ExecuteStatus.ErrorNullValue:
				statusMsg = WizardText.ErrorNullValue();
				break;
			case ExecuteStatus.ErrorIndexedTable:
				statusMsg = WizardText.ErrorIndexedTable();
				break;
			case ExecuteStatus.ErrorNoSuchBreakpt:
				statusMsg = WizardText.ErrorNoSuchBreakpoint();
				break;
			case ExecuteStatus.ErrorBogusFrame:
			case ExecuteStatus.ErrorUnknownType:
			case ExecuteStatus.ErrorOther:
			case ExecuteStatus.ErrorPbrun_mismatch:
			case ExecuteStatus.ErrorNoRph:
			case ExecuteStatus.ErrorStaleBreakpt:
			case ExecuteStatus.ErrorUnimplemented:
			case ExecuteStatus.ErrorIllegalIndex:
			case ExecuteStatus.ErrorUpierr:
			case ExecuteStatus.ErrorNoasync:
			case ExecuteStatus.ErrorReinit:
			case ExecuteStatus.ErrorUnrecognized:
			case ExecuteStatus.ErrorSynch:
			case ExecuteStatus.ErrorDeferred:
			case ExecuteStatus.ErrorIncompatible:
			default:
				// Grouped codes and any unlisted value share a generic message formatted with both
				// the numeric status and its enum name.
				statusMsg = string.Format(WizardText.CheckExecutionStatus(), status.Value, (ExecuteStatus)status.Value);
				break;
			// Success is the only case that leaves the message empty, so it is the only status
			// that returns without throwing.
			case ExecuteStatus.Success:
				break;
		}
		if (!statusMsg.Equals(string.Empty))
			throw new DebugException(statusMsg);
		return;
	}

	/// <summary>
	/// 确保Monitor在调试中不与其它Command冲突.
	/// </summary>
	private void EnterCommandMonitor()
	{
		//确保timeout毫秒之内对命令对象的独占.
		if (!Monitor.TryEnter(tCmd, timeout))
			throw new DebugException(WizardText.EnterCommandMonitorTimeout());
	}

	/// <summary>
	/// Paired with EnterCommandMonitor in each finally block. Monitor.Exit throws
	/// SynchronizationLockException if the current thread does not hold the lock on tCmd.
	/// </summary>
	private void ReleaseCommandMonitor()
	{
		Monitor.Exit(tCmd);
	}
	#endregion

	#endregion
}
