using System;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac.Units;

namespace JallaRel.Dac
{
	/// <summary>
	/// The dataset of the MemDS unit: a TDataSet whose records live in a TData record store (a TMemData unless a
	/// descendant creates its own record set). Each record buffer is the TData record followed by its record number
	/// and bookmark flag; fields read and write through TData.GetField/PutField; Post, Delete and the cursor go
	/// to the record store, asking the dataset's updater (TDataSetUpdater) first; Filter, Filtered and
	/// IndexFieldNames are applied by the record store.
	/// </summary>
	[TUnitName("JallaRel.Dac.MemDS")]
	public partial class TMemDataSet : TDataSet
	{
		/// <summary>Class reference of TMemDataSet.</summary>
		public partial class bt : __na21253d601aa31a4612b438b { public static bt ki = new bt(); public bt() : base(typeof(TMemDataSet)) { } }

		protected internal TData FIRecordSet;
		protected internal TDataSetService FDataSetService;
		const int TrailerSize = 12;
		/// <summary>Where a record buffer's info (record number, bookmark flag, flags) starts.</summary>
		protected internal int FRecInfoOfs => DataRecordSize;

		public TMemDataSet() : this(null) { }
		public TMemDataSet(System.ComponentModel.Component AOwner) : base(AOwner)
		{
			CreateIRecordSet();
			FDataSetService = CreateDataSetService();
		}

		/// <summary>The record store; descendants (the record sets of the client families) replace it.</summary>
		protected internal virtual void CreateIRecordSet() => FIRecordSet = new TMemData();
		protected internal virtual TDataSetService CreateDataSetService() => new TDataSetService(this);

		public TData Data => FIRecordSet;
		protected internal virtual void CreateFieldDefs() => InternalInitFieldDefs();
		/// <summary>Binds the dataset to a nested-table field of a master dataset (the families that have them override it).</summary>
		protected internal virtual void SetDataSetField(TDataSetField Value) { }
		/// <summary>The record store's descriptor of a field.</summary>
		public virtual TFieldDesc GetFieldDesc(TField Field) => Field == null ? null : FIRecordSet.FindField(Field.FieldName);
		public TDataSetService DataSetService => FDataSetService;

		int DataRecordSize => FIRecordSet.RecordSize + FIRecordSet.CalcRecordSize;
		int RecNoOf(IntPtr Buffer) => Marshal.ReadInt32(Buffer, DataRecordSize);

		protected internal override IntPtr AllocRecordBuffer()
		{
			int size = DataRecordSize + TrailerSize;
			IntPtr b = Marshal.AllocHGlobal(size);
			MemUtils.FillChar(b, size, 0);
			return b;
		}
		protected internal override void FreeRecordBuffer(ref IntPtr Buffer)
		{
			if (Buffer != IntPtr.Zero) Marshal.FreeHGlobal(Buffer);
			Buffer = IntPtr.Zero;
		}

		protected internal override void InternalOpen()
		{
			FIRecordSet.Open();
			if (FieldDefs.Count == 0) InternalInitFieldDefs();
			CreateFields();
			BindFields(true);
		}

		/// <summary>Field definitions from the record store's field descriptors.</summary>
		protected internal override void InternalInitFieldDefs()
		{
			FieldDefs.Clear();
			for (int i = 0; i < FIRecordSet.Fields.Count; i++)
			{
				TFieldDesc d = FIRecordSet.Fields[i];
				FieldDefs.Add(d.Name, FieldTypeOf(d.DataType), FieldTypeOf(d.DataType) == TFieldType.ftString ? d.Length : 0);
			}
		}

		protected internal static TFieldType FieldTypeOf(ushort DataType)
		{
			switch (DataType)
			{
				case MemData.dtString: case MemData.dtExtString: return TFieldType.ftString;
				case MemData.dtWideString: case MemData.dtExtWideString: return TFieldType.ftWideString;
				case MemData.dtInt8: case MemData.dtInt16: return TFieldType.ftSmallint;
				case MemData.dtInt32: return TFieldType.ftInteger;
				case MemData.dtUInt16: return TFieldType.ftWord;
				case MemData.dtInt64: case MemData.dtUInt32: return TFieldType.ftLargeint;
				case MemData.dtFloat: return TFieldType.ftFloat;
				case MemData.dtCurrency: return TFieldType.ftCurrency;
				case MemData.dtBoolean: return TFieldType.ftBoolean;
				case MemData.dtDate: return TFieldType.ftDate;
				case MemData.dtTime: return TFieldType.ftTime;
				case MemData.dtDateTime: return TFieldType.ftDateTime;
				case MemData.dtBlob: return TFieldType.ftBlob;
				case MemData.dtMemo: return TFieldType.ftMemo;
				default: return TFieldType.ftUnknown;
			}
		}

		protected internal override void InternalClose()
		{
			BindFields(false);
			if (DefaultFields) DestroyFields();
			FIRecordSet.Close();
		}

		protected internal override bool IsCursorOpen() => FIRecordSet.Active;
		protected internal override int GetRecordSize() => DataRecordSize;

		protected internal override TGetResult GetRecord(IntPtr Buffer, TGetMode GetMode, bool DoCheck)
		{
			switch (GetMode)
			{
				case TGetMode.gmNext:
					FIRecordSet.GetNextRecord(Buffer);
					if (FIRecordSet.Eof) return TGetResult.grEOF;
					break;
				case TGetMode.gmPrior:
					FIRecordSet.GetPriorRecord(Buffer);
					if (FIRecordSet.Bof) return TGetResult.grBOF;
					break;
				default:
					if (FIRecordSet.RecordNo <= 0) return TGetResult.grError;
					FIRecordSet.GetRecord(Buffer);
					break;
			}
			Marshal.WriteInt32(Buffer, DataRecordSize, FIRecordSet.RecordNo);
			Marshal.WriteInt32(Buffer, DataRecordSize + 4, (int)TBookmarkFlag.bfCurrent);
			return TGetResult.grOK;
		}

		protected internal override void InternalFirst() => FIRecordSet.SetToBegin();
		protected internal override void InternalLast() => FIRecordSet.SetToEnd();
		protected internal override void InternalSetToRecord(IntPtr Buffer) => FIRecordSet.RecordNo = RecNoOf(Buffer);
		protected internal override int GetBookmarkSize() => 4;
		protected internal override void GetBookmarkData(IntPtr Buffer, ref byte[] Data) => Data = BitConverter.GetBytes(RecNoOf(Buffer));
		protected internal override void InternalGotoBookmark(byte[] Bookmark) => FIRecordSet.RecordNo = BitConverter.ToInt32(Bookmark, 0);
		protected internal override TBookmarkFlag GetBookmarkFlag(IntPtr Buffer) => (TBookmarkFlag)Marshal.ReadInt32(Buffer, DataRecordSize + 4);
		protected internal override void SetBookmarkFlag(IntPtr Buffer, TBookmarkFlag Value) => Marshal.WriteInt32(Buffer, DataRecordSize + 4, (int)Value);
		public override bool BookmarkValid(byte[] Bookmark) => Bookmark != null && BitConverter.ToInt32(Bookmark, 0) > 0;
		public override int CompareBookmarks(byte[] Bookmark1, byte[] Bookmark2) =>
			Bookmark1 == null || Bookmark2 == null ? (Bookmark1 == null ? 0 : 1) - (Bookmark2 == null ? 0 : 1)
				: BitConverter.ToInt32(Bookmark1, 0).CompareTo(BitConverter.ToInt32(Bookmark2, 0));

		protected internal override int GetRecordCount() => FIRecordSet.RecordCount;
		protected internal override int GetRecNo() => ActiveBuffer() == IntPtr.Zero ? 0 : RecNoOf(ActiveBuffer());
		protected internal override void SetRecNo(int Value)
		{
			CheckBrowseMode();
			FIRecordSet.RecordNo = Value;
			Resync(TResyncMode.rmExact);
		}

		public override bool GetFieldData(TField Field, IntPtr Buffer)
		{
			IntPtr rec = GetActiveRecBuf();
			if (rec == IntPtr.Zero || Field.FieldNo <= 0) return false;
			ushort no = (ushort)Field.FieldNo;
			if (Buffer == IntPtr.Zero) return !FIRecordSet.GetNull(no, rec);
			bool blank = false;
			FIRecordSet.GetField(no, rec, Buffer, ref blank);
			return !blank;
		}

		protected internal override void SetFieldData(TField Field, IntPtr Buffer)
		{
			IntPtr rec = GetActiveRecBuf();
			FIRecordSet.PutField((ushort)Field.FieldNo, rec, Buffer);
			FModified = true;
			DataEvent(TDataEvent.deFieldChange, Field);
		}

		protected internal override void InternalInitRecord(IntPtr Buffer) => FIRecordSet.InitRecord(Buffer);

		protected internal override void InternalPost()
		{
			base.InternalPost();
			TDataSetUpdater updater = FDataSetService.FUpdater;
			if (State == TDataSetState.dsInsert)
			{
				if (updater != null && !updater.PerformAppend()) return;
				FIRecordSet.AppendRecord(ActiveBuffer());
			}
			else
			{
				if (updater != null && !updater.PerformUpdate()) return;
				FIRecordSet.RecordNo = RecNoOf(ActiveBuffer());
				FIRecordSet.PostRecord(ActiveBuffer());
			}
		}

		protected internal override void InternalDelete()
		{
			TDataSetUpdater updater = FDataSetService.FUpdater;
			if (updater != null && !updater.PerformDelete()) return;
			FIRecordSet.RecordNo = RecNoOf(ActiveBuffer());
			FIRecordSet.DeleteRecord();
		}

		/// <summary>A cancelled insert drops the new record's objects; a cancelled edit keeps them (the stored record shares them).</summary>
		protected internal override void InternalCancel()
		{
			if (State == TDataSetState.dsInsert) FIRecordSet.CancelRecord(ActiveBuffer());
		}

		protected internal override void SetFiltered(bool Value)
		{
			FIRecordSet.FilterText = Value ? Filter : "";
			base.SetFiltered(Value);
		}

		protected internal override void SetFilterText(string Value)
		{
			if (Filtered) FIRecordSet.FilterText = Value;
			base.SetFilterText(Value);
		}

		/// <summary>Field names separated by ";" (" DESC" after a name orders it downwards): the order of the records.</summary>
		public string IndexFieldNames
		{
			get => (FIRecordSet as TMemData)?.IndexFieldNames ?? "";
			set
			{
				if (!(FIRecordSet is TMemData data)) return;
				if (Active) CheckBrowseMode();
				data.IndexFieldNames = value;
				if (Active) First();
			}
		}

		public override void Destroy()
		{
			base.Destroy();
			FDataSetService?.Free();
			FIRecordSet?.Free();
		}
	}

	/// <summary>
	/// Applies a dataset's changes where they must go before the record store keeps them (the DAC updater writes
	/// them to the server). This base has nowhere to send them, so every change is accepted as it is.
	/// </summary>
	[TUnitName("JallaRel.Dac.MemDS")]
	public partial class TDataSetUpdater : IDisposable
	{
		/// <summary>Class reference of TDataSetUpdater.</summary>
		public partial class bu : __na21253d601aa31a4612b438b { public static bu ke = new bu(); public bu() : base(typeof(TDataSetUpdater)) { } }

		protected internal TMemDataSet FDataSet;
		protected internal TDataSetService FDataSetService;

		public TDataSetUpdater(TDataSetService AOwner)
		{
			FDataSetService = AOwner;
			FDataSet = AOwner?.FDataset;
		}

		protected internal virtual bool PerformAppend() => true;
		protected internal virtual bool PerformDelete() => true;
		protected internal virtual bool PerformUpdate() => true;
		protected internal virtual bool BatchUpdate() => false;
		protected internal virtual bool CanFlushBatch() => false;
		protected internal virtual void FlushBatch() { }

		public void Free() => Dispose();
		public virtual void Dispose() { }
	}

	public partial class TDataSetService
	{
		/// <summary>Class reference of TDataSetService.</summary>
		public partial class bs : __nb1bae6f414680d3797488ffc { public static bs kd = new bs(); }
	}
}
