using System.Collections.Generic;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using Xunit;

namespace Dac.Tests
{
    public class RecordSetTests
    {
        // A server family's command and record set, as a client library writes them: the command runs the
        // statement, the record set reads the rows of the cursor in batches.
        class RowsCommand : TCRCommand
        {
            public class Meta : __ne24cc889a3b1db99dd7c14a1 { public Meta() { FInstanceTypeHandle = typeof(RowsCommand).TypeHandle; } }
            public int Executed;
            public override void Execute(int Iters) { Executed++; SetCursorState(TCursorState.csExecuted); }
        }

        class BatchRecordSet : TCRRecordSet
        {
            public int Next = 1, Last = 5, Fetches;
            protected override void CreateCommand() => SetCommand(new RowsCommand());
            protected override void InternalInitFields() =>
                Fields.Add(new TFieldDesc { Name = "ID", DataType = MemData.dtInteger, Size = 4, FieldNo = 1 });
            protected override bool Fetch(bool FetchBack)
            {
                Fetches++;
                if (Next > Last) return false;
                nint buf = default;
                AllocRecBuf(ref buf);
                for (int i = 0; i < 2 && Next <= Last; i++, Next++)
                {
                    InitRecord(buf);
                    PutFieldAsVariant(1, buf, Next);
                    AppendRecord(buf);
                }
                FreeRecBuf(buf);
                return true;
            }
        }

        [Fact]
        public void Record_set_executes_its_command_and_fetches_rows_in_batches_while_the_cursor_walks()
        {
            var rs = new BatchRecordSet();
            rs.Open();
            Assert.Equal(1, ((RowsCommand)rs.GetCommand()).Executed);
            Assert.Equal(1, rs.Fetches);

            var ids = new List<int>();
            nint buf = default;
            rs.AllocRecBuf(ref buf);
            rs.SetToBegin();
            for (rs.GetNextRecord(buf); !rs.Eof; rs.GetNextRecord(buf))
            {
                object v = null;
                rs.GetFieldAsVariant(1, buf, ref v);
                ids.Add(System.Convert.ToInt32(v));
            }
            rs.FreeRecBuf(buf);
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, ids);
            Assert.Equal(4, rs.Fetches);
        }
    }
}
