/*
 * Enumerations and a struct describing Oracle PL/SQL debugger requests and results: break
 * conditions, status codes, program unit kinds and namespaces, plus ProgramInfo identifying a
 * unit. Every member has an explicit number, so integers cast to or from these types keep their
 * value, and the order in which members are listed has no effect.
 */
using JallaRel.Oracle;
using System.Diagnostics.CodeAnalysis;

namespace JallaRel.DbTools.Debugging.Oracle
{
	public enum BreakFlags
	{
		BreakException = 0x0002,
		/// <summary>
		/// BreakAnyCall is 0x0C, two bits (0x04 and 0x08) where the others hold one; BreakFlags has
		/// no [Flags], so a combined value that matches no member prints as a number.
		/// </summary>
		BreakAnyCall = 0x000c,
		BreakReturn = 0x0010,
		BreakNextLine = 0x0020,
		BreakAnyReturn = 0x0200,
		BreakHandler = 0x0800,
		AbortExecution = 0x2000,
		BreakControlC = 0x0100,
		BreakRpc = 0x1000,
	}

	public enum ExecuteStatus
	{
		Success = 0,
		ErrorBogusFrame = 1,
		ErrorNoDebugInfo = 2,
		ErrorNoSuchObject = 3,
		ErrorUnknownType = 4,
		ErrorIndexedTable = 18,
		ErrorIllegalIndex = 19,
		ErrorNullCollection = 40,
		ErrorNullValue = 32,
		ErrorIllegalValue = 5,
		ErrorIllegalNull = 6,
		ErrorValueMalformed = 7,
		ErrorOther = 8,
		ErrorPbrun_mismatch = 9,
		ErrorNoRph = 10,
		ErrorNameIncomplete = 11,
		ErrorIllegalLine = 12,
		ErrorNoSuchBreakpt = 13,
		ErrorIdleBreakpt = 14,
		ErrorStaleBreakpt = 15,
		ErrorBadHandle = 16,
		ErrorUnimplemented = 17,
		ErrorProbeInvalid = 20,
		ErrorUpierr = 21,
		ErrorNoasync = 22,
		ErrorNologon = 23,
		ErrorReinit = 24,
		ErrorUnrecognized = 25,
		ErrorSynch = 26,
		ErrorDeferred = 27,
		ErrorException = 28,
		ErrorCommunication = 29,
		ErrorIncompatible = 30,
		ErrorTimeout = 31,
	}
	
	public enum LibunitType
	{
		Unknown = -1,
		Cursor = 0,
		Procedure = 7,
		Function = 8,
		Package = 9,
		PackageBody = 11,
		Trigger = 12,
		ObjectExecutable = 14,
	}

	public enum NameSpace
	{
		Cursor = 0,
		PkgspecOrToplevel = 1,
		PkgBody = 2,
		Trigger = 3,
		None = 255,
	}

	/// <summary>
	/// A default ProgramInfo has null strings and zero in both enum fields, which reads as Cursor
	/// rather than LibunitType.Unknown (-1).
	/// </summary>
	public struct ProgramInfo
	{
		public NameSpace nameSpace;
		public string unitName;
		public string unitOwner;
		public string dbLink;
		public int line; //line number of the unit for triggers
		public LibunitType libunitType; //libunit type of the unit
		public string EntrypointName; //name of the unit
	}
}
