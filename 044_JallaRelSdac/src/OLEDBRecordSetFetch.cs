// TOLEDBRecordSet's describe and fetch, written from the DAC core's callers (InitFields, Fetch, ExecCommand) and the
// OLE DB API: the rowset's columns (IColumnsInfo.GetColumnInfo) become field descriptions, one accessor
// (IAccessor.CreateAccessor) binds each column's status, length and value into a row buffer, and rows come by
// IRowset.GetNextRows, GetData and ReleaseRows into the record store.
using System;
using System.Runtime.InteropServices;
using JallaRel.Dac;
using JallaRel.Sdac.Units;
using static JallaRel.Dac.Units.MemData;

namespace JallaRel.Sdac
{
	[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("0C733A11-2A1C-11CE-ADE5-00AA0044773D")]
	public interface IColumnsInfo
	{
		[PreserveSig] int GetColumnInfo(out IntPtr pcColumns, out IntPtr prgInfo, out IntPtr ppStringsBuffer);
	}

	/// <summary>DBCOLUMNINFO of oledb.h (the 64-bit layout, as DBBINDING).</summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct DBCOLUMNINFO
	{
		public IntPtr pwszName, pTypeInfo;
		public long iOrdinal;
		public uint dwFlags;
		public long ulColumnSize;
		public ushort wType;
		public byte bPrecision, bScale;
		public DBID columnid;
	}

	public partial class TOLEDBFieldDesc
	{
		/// <summary>The column's ordinal in the rowset, the OLE DB type it is read as and its value's room in the row buffer.</summary>
		internal long Ordinal;
		internal ushort BindType;
		internal int BindSize;

		/// <summary>Takes a column as the rowset describes it (OLE DB type, size in characters or bytes, DBCOLUMNFLAGS):
		/// the field type is ConvertOLEDBTypeToInternalFormat's with text wide and numerics as floats (a type it lacks
		/// reads as text), binary of varying length keeps its length; each is read as the OLE DB type whose value the
		/// record keeps as it comes (a date as DBTYPE_DATE, a GUID as its text), long data 64 KB at most.</summary>
		public void SetOLEDBType(ushort Type, long ColumnSize, uint Flags)
		{
			bool IsLong = (Flags & 0x80) != 0, IsFixed = (Flags & 0x10) != 0; // DBCOLUMNFLAGS_ISLONG, ISFIXEDLENGTH
			ushort InternalType = 0;
			if (!OLEDBAccess.ConvertOLEDBTypeToInternalFormat(Type, IsLong, false, false, true, true, false, ref InternalType, 0))
				(InternalType, ColumnSize) = (IsLong ? dtWideMemo : dtWideString, Math.Max(ColumnSize, 64)); // room for its text
			DataType = InternalType == dtBytes && !IsFixed ? dtVarBytes : InternalType;
			OLEDBType = Type;
			Length = (ushort)Math.Min(Math.Max(ColumnSize, 0), 8000);
			Fixed = IsFixed && DataType == dtWideString;
			int Room = 0;
			switch (DataType)
			{
				case dtWideString: BindType = 130; Room = (Length + 1) * 2; break;
				case dtGuid: BindType = 129; Room = 39; break;
				case dtBytes: BindType = 128; Room = Length; break;
				case dtVarBytes: BindType = 128; Room = Length + 2; BindSize = Length; break;
				case dtBlob: case dtMemo: case dtWideMemo: BindType = (ushort)(DataType == dtBlob ? 128 : 130); Room = IntPtr.Size; BindSize = 65536; break;
				case dtVariant: BindType = 12; Room = IntPtr.Size; BindSize = IntPtr.Size == 8 ? 24 : 16; break;
				case dtFloat: case dtCurrency: BindType = 5; Room = 8; break;
				case dtDateTime: BindType = 7; Room = 8; break;
				default: BindType = Type; Room = DataType == dtInt8 ? 1 : DataType == dtInt32 ? 4 : DataType == dtInt64 ? 8 : 2; break;
			}
			Size = (ushort)Room;
			if (BindSize == 0) BindSize = Room;
		}
	}

	public partial class TOLEDBRecordSet
	{
		/// <summary>The accessor of the bound columns, the row buffer GetData fills and each field's place in it (-1 unbound).</summary>
		IntPtr FRowBuf;
		long FHAccessor;
		int[] FBindOffsets = new int[0];

		TOLEDBConnection Connection => ((TOLEDBCommand)FCommand).FConnection;

		/// <summary>A rowset handed over (SetIRowset) is read as it is: nothing to prepare or run.</summary>
		protected override void InternalPrepare() { if (FNativeRowset) base.InternalPrepare(); }
		protected override void InternalUnPrepare() { if (FNativeRowset) base.InternalUnPrepare(); }

		/// <summary>Runs the command and takes its rowset; a rowset handed over counts as executed.</summary>
		public override void ExecCommand()
		{
			if (!FNativeRowset) { FCommand.SetCursorState(TCursorState.csExecuted); return; }
			base.ExecCommand();
			FIRowset = ((TOLEDBCommand)FCommand).FIUnknown as IRowset;
		}

		/// <summary>Describes the rowset's columns (the bookmark column left out): a field for each, with its name, type and size.</summary>
		protected override void InternalInitFields()
		{
			base.InternalInitFields();
			if (!(FIRowset is IColumnsInfo Info)) return;
			Connection.Check(Info.GetColumnInfo(out IntPtr Count, out IntPtr Infos, out IntPtr Strings), null, null, IntPtr.Zero);
			try
			{
				for (int i = 0; i < (long)Count; i++)
				{
					var Column = (DBCOLUMNINFO)Marshal.PtrToStructure(Infos + i * Marshal.SizeOf(typeof(DBCOLUMNINFO)), typeof(DBCOLUMNINFO));
					if ((Column.dwFlags & 1) != 0) continue; // DBCOLUMNFLAGS_ISBOOKMARK
					var Field = new TOLEDBFieldDesc { FieldNo = (ushort)(FFields.Count + 1), Ordinal = Column.iOrdinal };
					Field.Name = Field.ActualName = Marshal.PtrToStringUni(Column.pwszName) ?? "";
					Field.SetOLEDBType(Column.wType, Column.ulColumnSize, Column.dwFlags);
					Field.Required = (Column.dwFlags & 0x60) == 0; // neither ISNULLABLE nor MAYBENULL
					Field.Scale = Column.bScale == 255 ? (ushort)0 : Column.bScale;
					FFields.Add(Field);
				}
			}
			finally
			{
				Marshal.FreeCoTaskMem(Infos);
				Marshal.FreeCoTaskMem(Strings);
			}
		}

		/// <summary>Binds each described column's status (4 bytes), length (8) and value, one after another, 8-byte aligned.</summary>
		void Bind()
		{
			FreeBindings();
			FBindOffsets = new int[FieldCount];
			var Bindings = new System.Collections.Generic.List<DBBINDING>();
			int RowSize = 0;
			for (int i = 0; i < FieldCount; i++)
			{
				FBindOffsets[i] = -1;
				if (!(Fields[i] is TOLEDBFieldDesc Field) || Field.FieldDescKind != TFieldDescKind.fdkData) continue;
				FBindOffsets[i] = RowSize;
				Bindings.Add(new DBBINDING { iOrdinal = Field.Ordinal, obStatus = RowSize, obLength = RowSize + 8, obValue = RowSize + 16,
					dwPart = 7, wType = Field.BindType, cbMaxLen = Field.BindSize }); // DBPART_VALUE | LENGTH | STATUS, client-owned
				RowSize += 16 + (Field.BindSize + 7) / 8 * 8;
			}
			int Size = Marshal.SizeOf(typeof(DBBINDING));
			IntPtr rgBindings = Marshal.AllocHGlobal(Math.Max(1, Size * Bindings.Count));
			try
			{
				for (int i = 0; i < Bindings.Count; i++)
					Marshal.StructureToPtr(Bindings[i], rgBindings + i * Size, false);
				FRowBuf = Marshal.AllocHGlobal(Math.Max(RowSize, 8));
				Connection.Check(((IAccessor)FIRowset).CreateAccessor(2 /* DBACCESSOR_ROWDATA */, (uint)Bindings.Count, rgBindings, (uint)RowSize, ref FHAccessor, IntPtr.Zero),
					null, null, IntPtr.Zero);
			}
			finally { Marshal.FreeHGlobal(rgBindings); }
		}

		void FreeBindings()
		{
			if (FHAccessor != 0 && FIRowset is IAccessor Accessor) Accessor.ReleaseAccessor(FHAccessor, IntPtr.Zero);
			FHAccessor = 0;
			if (FRowBuf != IntPtr.Zero) Marshal.FreeHGlobal(FRowBuf);
			FRowBuf = IntPtr.Zero;
			FBindOffsets = new int[0];
		}

		/// <summary>Fetches up to FetchRows rows into new records at the end of the store (the columns bound at the first
		/// fetch after an execute); false when the rowset had no more rows.</summary>
		protected override bool Fetch(bool FetchBack = false)
		{
			TCursorState State = FCommand.GetCursorState();
			if (FIRowset == null || State < TCursorState.csExecuted || State == TCursorState.csFetched) return false;
			DoBeforeFetch(out bool Cancel);
			if (Cancel) return false;
			int Want = Math.Max(FFetchRows, 1), Got = 0;
			IntPtr Row = IntPtr.Zero, HRows = Marshal.AllocHGlobal(IntPtr.Size * Want), pRows = HRows;
			try
			{
				if (State == TCursorState.csExecuted) { Bind(); FCommand.SetCursorState(TCursorState.csFetching); }
				int HR = FIRowset.GetNextRows(IntPtr.Zero, IntPtr.Zero, (IntPtr)Want, out IntPtr Obtained, ref pRows);
				if (HR != 0x40EC6) Connection.Check(HR, null, null, IntPtr.Zero); // DB_S_ENDOFROWSET: the last rows came
				Got = (int)Obtained;
				if (Got < Want) FCommand.SetCursorState(TCursorState.csFetched);
				AllocRecBuf(ref Row);
				for (int r = 0; r < Got; r++)
				{
					Connection.Check(FIRowset.GetData(Marshal.ReadIntPtr(HRows, r * IntPtr.Size), (IntPtr)FHAccessor, FRowBuf), null, null, IntPtr.Zero);
					InitRecord(Row);
					CreateComplexFields(Row, true);
					for (int i = 0; i < FBindOffsets.Length; i++)
						if (FBindOffsets[i] >= 0)
							PutBound(Fields[i], (ushort)(i + 1), Row, FRowBuf + FBindOffsets[i]);
					var Current = CurrentItem;
					AppendRecord(Row);
					CurrentItem = Current;
				}
			}
			catch { FEOF = true; throw; }
			finally
			{
				if (Got > 0) FIRowset.ReleaseRows((IntPtr)Got, HRows, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
				Marshal.FreeHGlobal(HRows);
				if (Row != IntPtr.Zero) FreeRecBuf(Row);
				DoAfterFetch();
			}
			return Got > 0;
		}

		/// <summary>Puts a bound value into the record unless its status is other than OK or truncated: a date as the
		/// record's date-time, long data into the field's blob, a VARIANT into its object, varying binary with its
		/// length before it, the others as the provider converted them.</summary>
		void PutBound(TFieldDesc Field, ushort FieldNo, IntPtr Row, IntPtr Bound)
		{
			int Status = Marshal.ReadInt32(Bound);
			if (Status != 0 && Status != 2) return; // DBSTATUS_S_OK, DBSTATUS_S_TRUNCATED
			IntPtr Value = Bound + 16;
			var Desc = (TOLEDBFieldDesc)Field; // a wide value's last two bytes hold its terminator
			int Length = (int)Math.Min(Marshal.ReadInt64(Bound, 8), Desc.BindSize - (Desc.BindType == 130 ? 2 : 0));
			switch (Field.DataType)
			{
				case dtDateTime:
					Marshal.WriteInt64(Row, Field.Offset, Marshal.ReadInt64(Value));
					SetNull(FieldNo, Row, false);
					break;
				case dtBlob: case dtMemo: case dtWideMemo:
					((TBlob)GetObject(FieldNo, Row)).Write(0, (uint)Length, Value);
					SetNull(FieldNo, Row, false);
					break;
				case dtVariant:
					((TVariantObject)GetObject(FieldNo, Row)).Value = Marshal.GetObjectForNativeVariant(Value);
					OLEDBAccess.VariantClear(Value);
					SetNull(FieldNo, Row, false);
					break;
				case dtVarBytes:
					Marshal.WriteInt16(Value - 2, (short)Length);
					PutField(FieldNo, Row, Value - 2);
					break;
				default: PutField(FieldNo, Row, Value); break;
			}
		}

		/// <summary>Lets the accessor and the row buffer go, drops the command's rowset and puts its cursor back.</summary>
		protected override void InternalClose()
		{
			FreeBindings();
			if (FNativeRowset) { FIRowset = null; ((TOLEDBCommand)FCommand).ClearIUnknown(); }
			if (FCommand.GetCursorState() > TCursorState.csPrepared) FCommand.SetCursorState(Prepared ? TCursorState.csPrepared : TCursorState.csInactive);
			base.InternalClose();
		}
	}
}
