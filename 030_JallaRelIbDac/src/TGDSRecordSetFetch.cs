// TGDSRecordSet's fetch, written from its callers (Fetch, FetchAll) and the client library: the columns as
// InternalInitFields described them (FFieldXSQLDA, with the types InitializeField asked for) are bound to one row
// buffer, isc_dsql_fetch fills it a row at a time, and each value goes into a new record: text with its terminator,
// dates as the record's date-time, blob and array ids into the record's TIBCBlob/TIBCArray, the rest as they come.
using System;
using System.Runtime.InteropServices;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.IbDac.Units;

namespace JallaRel.IbDac
{
  public partial class TGDSRecordSet
  {
    /// <summary>The row buffer the described columns are bound to: per column an indicator, then its data.</summary>
    internal IntPtr FRowBuf;

    /// <summary>Binds every described column's sqlind and sqldata into a fresh row buffer.</summary>
    void BindRow()
    {
      FreeRow();
      int n = FFieldXSQLDA.GetSqln(), size = 0;
      for (int i = 0; i < n; i++)
        size += 8 + ((FFieldXSQLDA[i].sqllen + 2 + 7) & ~7);
      FRowBuf = Marshal.AllocHGlobal(Math.Max(size, 8));
      for (int i = 0, off = 0; i < n; i++)
      {
        FFieldXSQLDA[i].sqlind = FRowBuf + off;
        FFieldXSQLDA[i].sqldata = FRowBuf + off + 8;
        off += 8 + ((FFieldXSQLDA[i].sqllen + 2 + 7) & ~7);
      }
    }

    internal void FreeRow()
    {
      if (FRowBuf != IntPtr.Zero)
        Marshal.FreeHGlobal(FRowBuf);
      FRowBuf = IntPtr.Zero;
    }

    /// <summary>Fetches up to FetchRows rows into new records; false when the cursor had no more (it is then fetched).</summary>
    protected override bool InternalFetch()
    {
      if (FCommand.GetCursorState() == TCursorState.csExecuted)
        FCommand.SetCursorState(TCursorState.csFetching);
      if (FRowBuf == IntPtr.Zero)
        BindRow();
      IntPtr Row = IntPtr.Zero;
      int Got = 0;
      AllocRecBuf(ref Row);
      try
      {
        while (Got < Math.Max(FFetchRows, 1))
        {
          // A NOT NULL column's indicator is not written by the client.
          for (int i = 0; i < FFieldXSQLDA.GetSqln(); i++)
            Marshal.WriteInt16(FFieldXSQLDA[i].sqlind, 0);
          int Status = IBCCall.isc_dsql_fetch(FCommand.FStatusVector, FCommand.FStmtHandle, (ushort)FConnection.FSQLDialect, FFieldXSQLDA.FXSQLDA);
          if (Status == 100)
          {
            FCommand.SetCursorState(TCursorState.csFetched);
            break;
          }
          Check(Status);
          InitRecord(Row);
          ((TData)this).CreateComplexFields(Row, true);
          foreach (TFieldDesc Field in Fields)
            if (Field.FieldDescKind == TFieldDescKind.fdkData && !Field.HasParent())
              PutColumn(Field, FFieldXSQLDA[Field.ActualFieldNo - 1], Row);
          var Current = CurrentItem;
          AppendRecord(Row);
          CurrentItem = Current;
          Got++;
        }
      }
      finally
      {
        FreeRecBuf(Row);
      }
      FFetchedRows += Got;
      return Got > 0;
    }

    /// <summary>Puts a fetched column into the record (NULL by its indicator).</summary>
    void PutColumn(TFieldDesc Field, TSQLVARAccessor Var, IntPtr Row)
    {
      if (Marshal.ReadInt16(Var.sqlind) == -1)
      {
        ((TData)this).SetNull(Field.FieldNo, Row, true);
        return;
      }
      IntPtr Data = Var.sqldata, Dest = Row + Field.Offset;
      short SqlType = Var.sqltype;
      int Len = SqlType == SQL_VARYING ? Marshal.ReadInt16(Data) : Var.sqllen;
      IntPtr Text = SqlType == SQL_VARYING ? Data + 2 : Data;
      switch (Field.DataType)
      {
        case dtString:
          Len = Math.Min(Len, Field.Size - 1);
          MemUtils.CopyBuffer(Text, Dest, (uint)Len);
          Marshal.WriteByte(Dest, Len, 0);
          if (!Field.Fixed)
            Marshal.WriteInt16(Dest - 2, (short)Len);
          break;
        case dtExtString:
          IntPtr Str = StringHeap.NewBuf(Len + 1);
          MemUtils.CopyBuffer(Text, Str, (uint)Len);
          Marshal.WriteByte(Str, Len, 0);
          Marshal.WriteIntPtr(Dest, Str);
          break;
        case dtMemo:
          ((TBlob)MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(Dest))).Write(0, (uint)Len, Text);
          break;
        case dtFloat:
          double F = SqlType == SQL_FLOAT ? BitConverter.ToSingle(BitConverter.GetBytes(Marshal.ReadInt32(Data)), 0) : BitConverter.Int64BitsToDouble(Marshal.ReadInt64(Data));
          Marshal.WriteInt64(Dest, BitConverter.DoubleToInt64Bits(F));
          break;
        case dtDate:
        case dtTime:
        case dtDateTime:
          // Server dates count days from 1858-11-17 (15018 days before the record's day 0), times 1/10000 s.
          double Days = SqlType == SQL_TYPE_TIME ? 0 : Marshal.ReadInt32(Data) - 15018;
          int Ticks = SqlType == SQL_TYPE_DATE ? 0 : Marshal.ReadInt32(Data, SqlType == SQL_TYPE_TIME ? 0 : 4);
          Marshal.WriteInt64(Dest, BitConverter.DoubleToInt64Bits(Days + Ticks / 864000000.0));
          break;
        case dtBlob:
          var Blob = (TIBCBlob)MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(Dest));
          Blob.ID = Marshal.ReadInt64(Data);
          if (FDeferredBlobRead)
            Blob.FNeedReadBlob = true;
          else
            Blob.ReadBlob();
          break;
        case dtArray:
          var Arr = (TIBCArray)MemUtils.GetGCHandleTarget(Marshal.ReadIntPtr(Dest));
          Arr.SetArrayID(Marshal.ReadInt64(Data));
          if (!FDeferredArrayRead)
            Arr.ReadArray();
          break;
        default:
          MemUtils.CopyBuffer(Data, Dest, (uint)Math.Min(Field.Size, Var.sqllen + (SqlType == SQL_VARYING ? 2 : 0)));
          break;
      }
      ((TData)this).SetNull(Field.FieldNo, Row, false);
    }
  }
}
