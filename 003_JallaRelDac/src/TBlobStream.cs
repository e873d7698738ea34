using System;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.Dac
{
	/// <summary>
	/// Reads and writes the blob of a field of a TMemDataSet's current record (MemDS): the bytes stay in the record's
	/// TBlob; the client families derive their server-file streams from it (ODAC's BFILE stream).
	/// </summary>
	[TUnitName("JallaRel.Dac.MemDS")]
	public partial class TBlobStream : TStream
	{
		public class __n3a27107e06118df9a81100ca : __na21253d601aa31a4612b438b
		{
			public static __n3a27107e06118df9a81100ca __nb235c1e93c71e7796b98d39c = new __n3a27107e06118df9a81100ca();
			public __n3a27107e06118df9a81100ca() : base(typeof(TBlobStream)) { }
			public virtual object __n44d8890f883820620ec58307(TBlobField Field, TBlobStreamMode Mode) => Activator.CreateInstance(InstanceType(), Field, Mode);
		}

		protected internal TBlobField FField;
		protected internal TMemDataSet FDataSet;
		protected internal int FFieldNo;
		protected internal IntPtr FBuffer;
		protected internal TBlobStreamMode FMode;
		protected internal bool FOpened, Disposed_;
		protected internal long FPosition;

		public TBlobStream(TBlobField Field, TBlobStreamMode Mode)
		{
			FField = Field;
			FMode = Mode;
			FDataSet = Field.DataSet as TMemDataSet;
			FFieldNo = Field.FieldNo;
			FBuffer = FDataSet?.ActiveBuffer() ?? IntPtr.Zero;
			FOpened = FBuffer != IntPtr.Zero;
			if (FOpened && Mode == TBlobStreamMode.bmWrite) Blob?.Clear();
		}

		/// <summary>The blob object of the field in the record buffer.</summary>
		protected internal TBlob Blob => FDataSet.Data.GetObject((ushort)FFieldNo, FBuffer) as TBlob;

		public override int Read(ref byte[] Buffer, int Offset, int Count)
		{
			var B = FOpened ? Blob : null;
			if (B == null || Count <= 0) return 0;
			var H = GCHandle.Alloc(Buffer, GCHandleType.Pinned);
			try
			{
				int Result = (int)B.Read((uint)FPosition, (uint)Count, H.AddrOfPinnedObject() + Offset);
				FPosition += Result;
				return Result;
			}
			finally { H.Free(); }
		}

		public override int Write(byte[] Buffer, int Offset, int Count)
		{
			var B = FOpened ? Blob : null;
			if (B == null || Count <= 0) return 0;
			var H = GCHandle.Alloc(Buffer, GCHandleType.Pinned);
			try { B.Write((uint)FPosition, (uint)Count, H.AddrOfPinnedObject() + Offset); }
			finally { H.Free(); }
			FPosition += Count;
			FField.Modified = true;
			return Count;
		}

		public override long Seek(long Offset, TSeekOrigin Origin)
		{
			long Size = FOpened ? (Blob?.Size ?? 0) : 0;
			FPosition = Origin == TSeekOrigin.soBeginning ? Offset : Origin == TSeekOrigin.soCurrent ? FPosition + Offset : Size + Offset;
			return FPosition;
		}

		protected internal override void SetSize(long NewSize)
		{
			if (FOpened) Blob?.Truncate((uint)NewSize);
		}

		/// <summary>The Delphi destructor the families override; Dispose runs it.</summary>
		public virtual void Destroy() => Disposed_ = true;
		protected override void Dispose(bool disposing)
		{
			if (!Disposed_) Destroy();
			base.Dispose(disposing);
		}
	}
}
