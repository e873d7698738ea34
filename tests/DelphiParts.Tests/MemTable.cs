using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Borland.Vcl;

namespace DelphiParts.Tests
{
    /// <summary>
    /// An in-memory TDataSet for the adapter tests (the product's own datasets need a server): each record is the
    /// native bytes of its fields; a record buffer holds the record's index and its bookmark flag.
    /// </summary>
    sealed class MemTable : TDataSet
    {
        public readonly List<byte[][]> Records = new List<byte[][]>();
        readonly Action<TFieldDefs> defineFields;
        int cur = -1;
        byte[][] pending;

        public MemTable(Action<TFieldDefs> defineFields) { this.defineFields = defineFields; }

        protected override void InternalOpen()
        {
            FieldDefs.Clear();
            defineFields(FieldDefs);
            CreateFields();
            BindFields(true);
            cur = -1;
        }
        protected override void InternalClose() => DestroyFields();
        protected override bool IsCursorOpen() => Fields.Count > 0;
        protected override IntPtr AllocRecordBuffer() => Marshal.AllocHGlobal(8);
        protected override void FreeRecordBuffer(ref IntPtr Buffer) { Marshal.FreeHGlobal(Buffer); Buffer = IntPtr.Zero; }
        protected override TGetResult GetRecord(IntPtr Buffer, TGetMode GetMode, bool DoCheck)
        {
            if (GetMode == TGetMode.gmNext) { if (cur + 1 >= Records.Count) { cur = Records.Count; return TGetResult.grEOF; } cur++; }
            else if (GetMode == TGetMode.gmPrior) { if (cur <= 0) { cur = -1; return TGetResult.grBOF; } cur--; }
            else if (cur < 0 || cur >= Records.Count) return TGetResult.grError;
            Marshal.WriteInt32(Buffer, cur);
            Marshal.WriteInt32(Buffer, 4, (int)TBookmarkFlag.bfCurrent);
            return TGetResult.grOK;
        }
        protected override void InternalFirst() => cur = -1;
        protected override void InternalLast() => cur = Records.Count;
        protected override void InternalSetToRecord(IntPtr Buffer) => cur = Marshal.ReadInt32(Buffer);
        protected override int GetBookmarkSize() => 4;
        protected override void GetBookmarkData(IntPtr Buffer, ref byte[] Data) => Data = BitConverter.GetBytes(Marshal.ReadInt32(Buffer));
        protected override void InternalGotoBookmark(byte[] Bookmark) => cur = BitConverter.ToInt32(Bookmark, 0);
        protected override TBookmarkFlag GetBookmarkFlag(IntPtr Buffer) => (TBookmarkFlag)Marshal.ReadInt32(Buffer, 4);
        protected override void SetBookmarkFlag(IntPtr Buffer, TBookmarkFlag Value) => Marshal.WriteInt32(Buffer, 4, (int)Value);
        protected override void InternalInitRecord(IntPtr Buffer) => pending = new byte[FieldDefs.Count][];
        protected override void InternalEdit() => pending = (byte[][])Records[cur].Clone();
        protected override void InternalCancel() => pending = null;
        protected override void InternalDelete() => Records.RemoveAt(cur);
        protected override void InternalPost()
        {
            base.InternalPost();
            if (State == TDataSetState.dsInsert) { Records.Add(pending); cur = Records.Count - 1; }
            else Records[cur] = pending;
            pending = null;
        }
        public override bool GetFieldData(TField Field, IntPtr Buffer)
        {
            byte[] v;
            if ((State == TDataSetState.dsEdit || State == TDataSetState.dsInsert) && pending != null) v = pending[Field.FieldNo - 1];
            else { var rec = GetActiveRecBuf(); if (rec == IntPtr.Zero) return false; v = Records[Marshal.ReadInt32(rec)][Field.FieldNo - 1]; }
            if (v == null) return false;
            if (Buffer != IntPtr.Zero) Marshal.Copy(v, 0, Buffer, Math.Min(v.Length, Field.DataSize));
            return true;
        }
        protected override void SetFieldData(TField Field, IntPtr Buffer)
        {
            byte[] v = null;
            if (Buffer != IntPtr.Zero) { v = new byte[Field.DataSize]; Marshal.Copy(Buffer, v, 0, v.Length); }
            pending[Field.FieldNo - 1] = v;
        }
    }
}
