// Members of the Oracle units that no file of this part declares: the element types of the trace
// mode sets, the OCI records (OCINumber, OCIDate, the row ids, PCDA), the class-reference singletons
// the unit shells assign, the bodies of TOraParser and EOraError. Written from their callers.
using System;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.Odac.Units;

namespace JallaRel.Odac
{
    public enum TPlSqlTraceModePart : byte { pmAllCalls, pmEnabledCalls, pmAllExceptions, pmEnabledExceptions, pmAllSql, pmEnabledSql, pmAllLines, pmEnabledLines };

    public enum TSqlTraceModePart : byte { smBasicStatistics, smTypicalStatistics, smAllStatistics, smBindVariables, smWaitEvents, smTimedStatistics };

    public enum TTraceStatePart : byte { tsSqlTrace, tsPlSqlTrace };

    /// <summary>The OCI number: the 22 bytes of Oracle's internal NUMBER form.</summary>
    public struct OCINumber
    {
        public byte[] OCINumberPart = new byte[22];
        public OCINumber() { }
        public void __Initialize__() { if (OCINumberPart == null) OCINumberPart = new byte[22]; }
        /// <summary>Gives the record its own copy of the bytes (value semantics of the record).</summary>
        public void id() { OCINumberPart = OCINumberPart == null ? new byte[22] : (byte[])OCINumberPart.Clone(); }
    }

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
    public struct OCITime
    {
        public byte OCITimeHH;
        public byte OCITimeMI;
        public byte OCITimeSS;
    }

    /// <summary>The OCI date as the client lays it out.</summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
    public struct OCIDate
    {
        public short OCIDateYYYY;
        public byte OCIDateMM;
        public byte OCIDateDD;
        public OCITime OCIDateTime;
    }

    /// <summary>Pointer to an OCI 7 logon or cursor data area.</summary>
    public struct PCDA
    {
        readonly IntPtr FPtr;
        PCDA(IntPtr Ptr) { FPtr = Ptr; }
        public static readonly PCDA Nil = default;
        public static explicit operator PCDA(IntPtr Ptr) => new PCDA(Ptr);
        public static implicit operator IntPtr(PCDA Value) => Value.FPtr;
    }

    /// <summary>The restricted part of an Oracle 7 row id.</summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct TRowIdRd
    {
        public uint rcs4;
        public ushort rcs5;
        public byte rcs6;
    }

    /// <summary>Row id of the Oracle 7 client: file/object part, block and slot.</summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct PRowId7
    {
        public TRowIdRd rd;
        public uint rcs7;
        public ushort rcs8;
    }

    /// <summary>Row id of the Oracle 8 client.</summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    public struct PRowId8
    {
        public uint ridobjnum;
        public ushort ridfilenum;
        public byte filler;
        public uint ridblocknum;
        public ushort ridslotnum;
    }

    /// <summary>Pointer to an Oracle 8.1 row id buffer: a kind byte, then object (4), file (2), block (4), slot (2).</summary>
    public struct PRowid81
    {
        readonly IntPtr FPtr;
        PRowid81(IntPtr Ptr) { FPtr = Ptr; }
        public static explicit operator PRowid81(IntPtr Ptr) => new PRowid81(Ptr);
        public static explicit operator IntPtr(PRowid81 Value) => Value.FPtr;
        public uint ridobjnum => (uint)System.Runtime.InteropServices.Marshal.ReadInt32(FPtr, 1);
        public ushort ridfilenum => (ushort)System.Runtime.InteropServices.Marshal.ReadInt16(FPtr, 5);
        public uint ridblocknum => (uint)System.Runtime.InteropServices.Marshal.ReadInt32(FPtr, 7);
        public ushort ridslotnum => (ushort)System.Runtime.InteropServices.Marshal.ReadInt16(FPtr, 11);
    }

    public partial class CallConvCdeclAttribute
    {
        public partial class ax { public static ax kx; }
    }

    /// <summary>Parser of Oracle SQL: the OraParser unit's symbols and keywords.</summary>
    public partial class TOraParser
    {
        public partial class av { public static av kv; }

        public const int ltNONE = CRParser.lcEnd;
        public const int ltIDENT = CRParser.lcIdent;
        public const int ltNUMBER = CRParser.lcNumber;
        public const int ltSTRING = CRParser.lcString;
        public const int ltAS = OraParser.lxAS;
        public const int ltFROM = OraParser.lxFROM;
        public const int ltSELECT = OraParser.lxSELECT;

        public TOraParser(string Text) : base(Text) { }

        public TOraParser(TStream Stream) : base(Stream) { }

        public TOraParser() : base() { }

        protected override void InitParser()
        {
            base.InitParser();
            FSymbolLexems = OraParser.OraSymbolLexems;
            FKeywordLexems = OraParser.OraKeywordLexems;
        }

        /// <summary>'$' and '#' stand inside Oracle names.</summary>
        protected override bool IsAlpha(char Ch) => Ch == '$' || Ch == '#' || base.IsAlpha(Ch);

        /// <summary>Only the apostrophe quotes a string; double quotes quote a name.</summary>
        protected override bool IsStringQuote(char Ch) => Ch == '\'';

        protected override bool IsIdentQuote(char Ch) => Ch == '"';
    }

    /// <summary>An error the Oracle server or client returned, with its ORA- code.</summary>
    public partial class EOraError
    {
        public partial class aw { public static aw kw; }

        public EOraError(int ErrorCode, string Msg, object Component) : base(ErrorCode, Msg)
        {
            FComponent = Component;
        }

        public virtual void Dispose() { }
    }
}
