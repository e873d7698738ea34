/*
 * Declares the callback signatures and the option enumerations used by the OLE DB access layer.
 * These cover error analysis, cursor and isolation settings, authentication, provider choice and
 * storage. Ordinal enums number from zero in declaration order, while TMSCursorTypes uses bit
 * values so that several cursor kinds fit in one byte.
 */
using System;
using Borland.Vcl;
using Borland.Delphi.Units;
using Borland.Delphi;

namespace JallaRel.Sdac {
	/// <summary>
	/// The callback turns an HRESULT and an opaque pointer argument into a message string. What the
	/// pointer holds is up to the caller that registers it.
	/// </summary>
	[Borland.Delphi.TUnitName("JallaRel.Sdac.OLEDBAccess")]
	public delegate string TAnalyzeMethod([Borland.Vcl.HRESULT] int Status, System.IntPtr Arg);

	[Borland.Delphi.TUnitName("JallaRel.Sdac.OLEDBAccess")]
	public delegate void TCursorTypeChangedProc();

	[Borland.Delphi.TUnitName("JallaRel.Sdac.OLEDBAccess")]
	public delegate void TMSInfoMessageProc(EMSError E);

	[Borland.Delphi.TUnitName("JallaRel.Sdac.OLEDBAccess")]
	public delegate void TReadParamsProc();

	[Borland.Delphi.TUnitName("JallaRel.Sdac.OLEDBAccess")]
	public delegate void TRunMethod();

	[Borland.Delphi.TUnitName("JallaRel.Sdac.OLEDBAccess")]
	public enum TAccessorBlockType : byte {
		abOrdinary = 0,	// $0000
		abReadOnly = 1,	// $0001
		abBLOB = 2,	// $0002
		abFetchBlock = 3,	// $0003
	}

	[Borland.Delphi.TUnitName("JallaRel.Sdac.OLEDBAccess")]
	public enum TCompactCommitMode : byte {
		cmAsynchCommit = 0,	// $0000
		cmSynchCommit = 1,	// $0001
	}

	/// <summary>
	/// The ordinals run from 0 to 4 in the order listed. They are not the native isolation
	/// constants, so any mapping to those happens elsewhere.
	/// </summary>
	[Borland.Delphi.TUnitName("JallaRel.Sdac.OLEDBAccess")]
	public enum TIsolationLevel : byte {
		ilReadCommitted = 0,	// $0000
		ilReadUnCommitted = 1,	// $0001
		ilRepeatableRead = 2,	// $0002
		ilIsolated = 3,	// $0003
		ilSnapshot = 4,	// $0004
	}

	[Borland.Delphi.TUnitName("JallaRel.Sdac.OLEDBAccess")]
	public enum TMSAuthentication : byte {
		auWindows = 0,	// $0000
		auServer = 1,	// $0001
	}

	[Borland.Delphi.TUnitName("JallaRel.Sdac.OLEDBAccess")]
	public enum TMSCursorType : byte {
		ctDefaultResultSet = 0,	// $0000
		ctStatic = 1,	// $0001
		ctKeyset = 2,	// $0002
		ctDynamic = 3,	// $0003
	}

	[Borland.Delphi.TUnitName("JallaRel.Sdac.OLEDBAccess")]
	public enum TMSInitMode : byte {
		imReadOnly = 0,	// $0000
		imReadWrite = 1,	// $0001
		imExclusive = 2,	// $0002
		imShareRead = 3,	// $0003
	}

	[Borland.Delphi.TUnitName("JallaRel.Sdac.OLEDBAccess")]
	public enum TOLEDBOutputEncoding : byte {
		oeANSI = 0,	// $0000
		oeUTF8 = 1,	// $0001
		oeUnicode = 2,	// $0002
	}

	[Borland.Delphi.TUnitName("JallaRel.Sdac.OLEDBAccess")]
	public enum TOLEDBProvider : byte {
		prAuto = 0,	// $0000
		prSQL = 1,	// $0001
		prNativeClient = 2,	// $0002
		prCompact = 3,	// $0003
	}

	/// <summary>
	/// This is the set form of TMSCursorType, where each member is 1 shifted left by its ordinal.
	/// For example, ctKeyset has ordinal 2, so its bit is 4.
	/// </summary>
	[System.Serializable]
	[Borland.Delphi.TUnitName("JallaRel.Sdac.OLEDBAccess")]
	[System.FlagsAttribute()]
	[Borland.Delphi.TSetElementType(typeof(TMSCursorType))]
	public enum TMSCursorTypes : byte
	{
		/// <summary>
		/// The bits combine by OR: a set that holds ctStatic and ctKeyset is 2 | 4 = 6, and an
		/// empty set is 0.
		/// </summary>
		ctDefaultResultSet = 1,
		ctStatic = 2,
		ctKeyset = 4,
		ctDynamic = 8,
	}

	[Borland.Delphi.TUnitName("JallaRel.Sdac.OLEDBAccess")]
	public enum TStorageType : byte {
		stBlob = 0,	// $0000
		stStream = 1,	// $0001
	}
}
