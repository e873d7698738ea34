using System.Collections.Generic;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using Xunit;

namespace Dac.Tests
{
    public class MemDataTests
    {
        static TMemData People()
        {
            var data = new TMemData { AutoInitFields = false };
            data.Fields.Add(new TFieldDesc { Name = "ID", DataType = MemData.dtInteger, Size = 4, FieldNo = 1 });
            data.Fields.Add(new TFieldDesc { Name = "NAME", DataType = MemData.dtString, Size = 21, Length = 20, FieldNo = 2 });
            data.InitFields();
            data.Open();
            nint buf = default;
            data.AllocRecBuf(ref buf);
            foreach (var (id, name) in new[] { (1, "Ann"), (2, "Cid"), (3, "Bob") })
            {
                data.InitRecord(buf);
                data.PutFieldAsVariant(1, buf, id);
                data.PutFieldAsVariant(2, buf, name);
                data.AppendRecord(buf);
            }
            data.FreeRecBuf(buf);
            return data;
        }

        static string Names(TMemData data)
        {
            var names = new List<string>();
            nint buf = default;
            data.AllocRecBuf(ref buf);
            data.SetToBegin();
            for (data.GetNextRecord(buf); !data.Eof; data.GetNextRecord(buf))
            {
                object v = null;
                data.GetFieldAsVariant(2, buf, ref v);
                names.Add((string)v);
            }
            data.FreeRecBuf(buf);
            return string.Join(",", names);
        }

        [Fact]
        public void A_string_longer_than_its_field_is_cut_and_leaves_the_next_field_as_it_was()
        {
            var data = new TMemData { AutoInitFields = false };
            data.Fields.Add(new TFieldDesc { Name = "CODE", DataType = MemData.dtString, Size = 4, Length = 3, FieldNo = 1 });
            data.Fields.Add(new TFieldDesc { Name = "ID", DataType = MemData.dtInteger, Size = 4, FieldNo = 2 });
            data.InitFields();
            nint buf = default;
            data.AllocRecBuf(ref buf);
            data.InitRecord(buf);
            data.PutFieldAsVariant(2, buf, 7);
            data.PutFieldAsVariant(1, buf, "abcdef");
            object code = null, id = null;
            data.GetFieldAsVariant(1, buf, ref code);
            data.GetFieldAsVariant(2, buf, ref id);
            data.FreeRecBuf(buf);
            Assert.Equal("abc", code);
            Assert.Equal(7, id);
        }

        [Fact]
        public void Records_are_appended_edited_deleted_filtered_and_sorted_in_memory()
        {
            var data = People();
            Assert.Equal(3, data.RecordCount);
            Assert.Equal("Ann,Cid,Bob", Names(data));

            nint buf = default;
            data.AllocRecBuf(ref buf);
            data.RecordNo = 1;
            data.GetRecord(buf);
            data.PutFieldAsVariant(2, buf, "Amy");
            data.UpdateRecord(buf);
            data.FreeRecBuf(buf);
            Assert.Equal("Amy,Cid,Bob", Names(data));

            data.IndexFieldNames = "NAME DESC";
            Assert.Equal("Cid,Bob,Amy", Names(data));

            data.FilterText = "ID > 1 AND NAME <> 'Bob'";
            Assert.Equal("Cid", Names(data));
            Assert.Equal(1, data.RecordCount);

            data.FilterText = "";
            data.RecordNo = 2;
            data.DeleteRecord();
            Assert.Equal("Cid,Amy", Names(data));
        }
    }
}
