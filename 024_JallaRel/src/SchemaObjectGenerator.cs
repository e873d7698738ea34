/*
 * Declares bit flags for stepping, an exception-filter delegate, a three-level result kind, and
 * IDdlBuilder. A builder is given its connection, schema and options and has objects queued by
 * owner and type; GenerateDDL then yields an IDdlScript.
 */
using System;
using System.Data;
using JallaRel.DbTools;

/// <summary>
/// Each value is its own bit, so StepInto | RunToCursor is 0x0009.
/// </summary>
[Flags]
internal enum StepFlags
{
	None		= 0x0000,
	StepInto	= 0x0001,
	StepOver	= 0x0002,
	StepOut		= 0x0004,
	RunToCursor	= 0x0008,
	Resume		= 0x0010
}

internal delegate bool ExceptionFilter(Exception e);

internal enum ResultKind
{
	Success,
	Warning,
	Failure,
}

internal interface IDdlBuilder
{
	IDataConnectionSupport ConnectionSupport { get; set; }

	SchemaType SchemaType { get; set; }

	System.Data.IDbConnection Connection { get; set; }

	bool AnalyseDependencies { get; set; }

	IOptionGroup Options { get; set; }

	void AddObjectInfo(string owner, string objectType, string[] names);

	void AddObjectInfo(string owner, string objectType, IDbObject[] dbObjects);
	
	void ClearObjectInfo();

	IDdlScript GenerateDDL();

	void Abort();

	event ObjectPositionHandler ObjectProcessed;

	event ResultEventHandler Error;
}
