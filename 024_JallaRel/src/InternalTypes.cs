/*
 * Declares global internal callback delegates and small enumerations shared across the assembly;
 * they hold no state and run no code, so behaviour comes from whatever method is bound to each
 * delegate. RowReadCallback hands an operation and its reader to the callee and gets an int back,
 * and StatementExecutor turns an OracleSqlStatement into a reader. Every enum member has an
 * explicit value, so integers cast to or from these types keep their meaning.
 */
using System;
using System.Data;
using JallaRel.DbTools;
using JallaRel.Oracle;

internal delegate void DdlTextHandler(string ddlText);

internal delegate void ItemEventHandler(object sender, ObjectErrorEventArgs2 e);

internal delegate void ActionHandler();

internal delegate string FieldNameFormatter(string fieldName);

internal delegate void ErrorHandler(IError error, bool canContinue);

internal delegate int RowReadCallback(IAsyncSqlOperation operation, IDataReader reader);

internal delegate void ResultEventHandler(object sender, ObjectErrorEventArgs e);

internal delegate void ObjectInfoHandler(ScriptChunk info, IDbObject dbObject);

internal delegate void RefreshHandler();

internal delegate IDataReader StatementExecutor(OracleSqlStatement stmt);

internal delegate void ObjectPositionHandler(string ownerName, string objectName, string groupName, string subGroupName, int position, int indexFrom, int indexTo);

internal enum OperationKind
{
	Major = 2,
	Minor = 1,
	None = 0,
}

internal enum ExecutionState
{
	Idle = 0,
	Running = 1,
	Paused = 2,
	Stopped = 3,
}

[Flags]
internal enum AccessFlags
{
	Read = 0x01,
	Write = 0x02,
	Execute = 0x04,
	Delete = 0x08,
	Create = 0x10,
	Modify = 0x20,
	/// <summary>
	/// All is 0x0F, the OR of Read, Write, Execute and Delete only, so All.HasFlag(Create) and
	/// All.HasFlag(Modify) are both false.
	/// </summary>
	All = Read | Write | Execute | Delete,
}

internal enum PriorityLevel
{
	Low = 0,
	Medium = 1,
	High = 2,
}

internal enum ToggleMode
{
	Off = 0,
	On = 1,
	Auto = 2,
}

internal enum ReadMode
{
	Inactive = 0,
	Active = 1,
}

internal enum StateFlag
{
	Disabled = 0,
	Enabled = 1,
}
