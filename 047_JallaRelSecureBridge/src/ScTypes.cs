/*
 * Declares delegates and small struct holders that carry values between routines elsewhere in the
 * package. Each struct is a plain container of one to three public fields. LayoutKind.Auto lets
 * the runtime choose field order, so none of these structs has a fixed memory layout for
 * marshaling.
 */
using System.Runtime.InteropServices;
using JallaRel.SecureBridge;
using JallaRel.SecureBridge.Units;
using Borland.Vcl;
namespace JallaRel.SecureBridge
{
    /// <summary>
    /// Buffer is passed by ref, so the callback may replace the array as well as fill it; Size is
    /// passed alongside.
    /// </summary>
    public delegate void BufferFillCallback(object Self, ref byte[] Buffer, int Size);

    /// <summary>
    /// Works on a source and a destination word array, with a flag that selects rotation.
    /// </summary>
    internal delegate void WordTransform(uint[] S, uint[] D, bool Rotate);

    [StructLayout(LayoutKind.Auto)]
    internal struct KeyState
    {
        public uint[] K;
    }

    [StructLayout(LayoutKind.Auto)]
    internal struct PasswordStreamArgs
    {
        public TStream Stream;
        public string Password;
    }

    [StructLayout(LayoutKind.Auto)]
    internal struct HashResult
    {
        public byte[] Hash;
    }

    [StructLayout(LayoutKind.Auto)]
    internal struct SignatureVerification
    {
        /// <summary>
        /// Sign, Result and Hash travel together, so one value can carry both the inputs and the
        /// outcome of a check.
        /// </summary>
        public byte[] Sign;
        public bool Result;
        public byte[] Hash;
    }

    [StructLayout(LayoutKind.Auto)]
    internal struct StringListArgs
    {
        public TStrings List;
    }

    [StructLayout(LayoutKind.Auto)]
    internal struct PayloadSegment
    {
        public byte[] Payload;
        /// <summary>
        /// Offset and Length mark a slice of Payload rather than a separate array.
        /// </summary>
        public int Offset;
        public int Length;
    }

    [StructLayout(LayoutKind.Auto)]
    internal struct StoreNameList
    {
        public TStrings List;
    }

    [StructLayout(LayoutKind.Auto)]
    internal struct CertExtensionHolder
    {
        public CERT_EXTENSION CE;
    }

    [StructLayout(LayoutKind.Auto)]
    internal struct IndexPair
    {
        public int R;
        public int T;
    }

    [StructLayout(LayoutKind.Auto)]
    internal struct Ssh2ReaderState
    {
        public TSSH2DataReader Reader;
    }

    [StructLayout(LayoutKind.Auto)]
    internal struct DataBlock
    {
        public byte[] Data;
    }

    [StructLayout(LayoutKind.Auto)]
    internal struct DataChunk
    {
        public byte[] Data;
    }

    [StructLayout(LayoutKind.Auto)]
    internal struct StreamPositionState
    {
        public TStream Stream;
        /// <summary>
        /// BeginStreamPosition is an int, so it holds positions only up to int.MaxValue, even
        /// though it sits beside the stream it refers to.
        /// </summary>
        public int BeginStreamPosition;
    }
}
