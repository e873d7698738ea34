// The record set's own state types and the frame its fetch loop hands to the row readers (nested procedures of
// Fetch in the unit), which no file declares; written from their uses in TMySQLRecordset.
using JallaRel.Dac;

namespace JallaRel.MyDac
{
  public enum TMySQLFetchState { fsBOF, fsMiddle, fsEof }
  public enum TMyOpenNextState { osNotChecked, osMoreResults, osNoMoreResults, osError }

  public partial class TMySQLRecordset
  {
    /// <summary>Fetch's locals that its row readers share: the API, the rows read so far and the text buffers.</summary>
    private struct ThisRec
    {
      public bool FetchBack;
      public PBlockHeader pHBlock;
      public int RowsObtained;
      public bool CorrectDecimalSeparator;
      public TMySQLAPI API;
      public byte[] UTF8Buff;
      public byte[] wsBuff;
      /// <summary>The record buffer the rows are read into.</summary>
      public System.IntPtr Row;
    }

    // Fetch's nested procedures, fitted to the record store of the DAC core (MemData keeps one buffer per record,
    // not blocks of rows): the rows are read into one record buffer, and each row goes to the store before the
    // next is read into the buffer, the last one when the batch ends.
    private static System.IntPtr AllocRowData(ref ThisRec rec, TMySQLRecordset Self, System.IntPtr pData)
    {
      if (pData == System.IntPtr.Zero)
      {
        Self.AllocRecBuf(ref pData);
        rec.pHBlock = (PBlockHeader)pData;
      }
      else
        Self.StoreRow(pData);
      rec.Row = pData;
      return pData;
    }

    private static void AddFetchedBlock(TMySQLRecordset Self, ref ThisRec rec)
    {
      Self.StoreRow(rec.Row);
      Self.BlockMan.FreeBlock(rec.pHBlock);
    }

    /// <summary>Adds a fetched row to the store; the cursor stays where it was, as with fetched blocks.</summary>
    private void StoreRow(System.IntPtr Row)
    {
      Item Current = CurrentItem;
      AppendRecord(Row);
      CurrentItem = Current;
    }

    /// <summary>The row buffers of a fetch as the block manager of the fetch code sees them.</summary>
    private sealed class TRowBuffers
    {
      readonly TMySQLRecordset FOwner;
      public TRowBuffers(TMySQLRecordset Owner) { FOwner = Owner; }
      public void FreeBlock(PBlockHeader Block) => FOwner.FreeRecBuf((System.IntPtr)Block);
      public void GetRecord(Item Item, System.IntPtr RecBuf) => JallaRel.Dac.Units.MemUtils.CopyBuffer(Item.Buf, RecBuf, FOwner.RecordSize);
    }

    private TRowBuffers BlockMan => new TRowBuffers(this);

    /// <summary>Writes a pointer field's value (a string heap buffer, a blob handle) at the pointer's own size.</summary>
    private static void WritePointerValue(ref ValueFrame frame, System.IntPtr Value)
    {
      if (System.IntPtr.Size == 8)
        WriteInt64Value(ref frame, (long)Value);
      else
        WriteInt32Value(ref frame, (int)Value);
    }
  }
}
