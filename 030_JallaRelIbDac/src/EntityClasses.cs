/*
 * Defines small internal record structs that only group fields and have no methods: a TPB size,
 * the handles and names identifying a column, key/data field info, an error code with parser and
 * text, blob work buffers, an index list and a name-quoting flag. All use LayoutKind.Auto, so the
 * runtime may reorder their fields and none can be passed to native code by layout.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Vcl;

namespace JallaRel.IbDac
{
    using Borland.Delphi;
    using JallaRel.Dac;

    [StructLayout(LayoutKind.Auto)]
    internal struct TTPBInfo
    {
        public int TPBSize;
    }
    [StructLayout(LayoutKind.Auto)]
    internal struct TColumnDescInfo
    {
        /// <summary>
        /// DbHandle and TrHandle are copied raw handles; nothing here opens or closes them.
        /// </summary>
        public nint DbHandle;
        public nint TrHandle;
        public string TableName;
        public string ColumnName;
    }
    [StructLayout(LayoutKind.Auto)]
    internal struct TKeyFieldsInfo
    {
        public TKeyAndDataFields KeyAndDataFields;
    }
    [StructLayout(LayoutKind.Auto)]
    internal struct IBError
    {
        public int Code;
        public TParser SQLParser;
        public string St;
    }
    [StructLayout(LayoutKind.Auto)]
    internal struct blobinfo
    {
        public int ComplexFieldOffset;
        public PBlockHeader Block;
        public int ItemSize;
        public byte[] wsBuff;
        public byte[] wsSrcBuff;
    }
    [StructLayout(LayoutKind.Auto)]
    internal struct TIBCMetaData
    {
        public int[] Indices;
    }
    [StructLayout(LayoutKind.Auto)]
    internal struct TIBCDMLGeneratorState
    {
        public bool QuoteNames;
    }
}
