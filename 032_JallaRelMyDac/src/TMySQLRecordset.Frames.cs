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
    }
  }
}
