using Borland.Vcl;
using JallaRel.Dac;
using Xunit;

namespace Dac.Tests
{
    public class VirtualTableTests
    {
        static string Rows(TDataSet t)
        {
            var s = "";
            for (t.First(); !t.Eof; t.Next()) s += t.FieldByName("ID").AsInteger + "=" + t.FieldByName("NAME").AsString + ";";
            return s;
        }

        [Fact]
        public void Virtual_table_inserts_edits_sorts_filters_locates_and_deletes_records()
        {
            var t = new TVirtualTable();
            t.FieldDefs.Add("ID", TFieldType.ftInteger, 0);
            t.FieldDefs.Add("NAME", TFieldType.ftString, 20);
            int posted = 0;
            t.AfterPost = ds => posted++;
            t.Open();
            foreach (var (id, name) in new[] { (1, "Ann"), (2, "Cid"), (3, "Bob") })
            {
                t.Append();
                t.FieldByName("ID").AsInteger = id;
                t.FieldByName("NAME").AsString = name;
                t.Post();
            }
            Assert.Equal(3, posted);
            Assert.Equal(3, t.RecordCount);

            Assert.True(t.Locate("NAME", "cid", TLocateOptions.loCaseInsensitive));
            Assert.Equal(2, t.FieldByName("ID").AsInteger);
            t.Edit();
            t.FieldByName("NAME").AsString = "Cy";
            t.Post();
            Assert.Equal("1=Ann;2=Cy;3=Bob;", Rows(t));

            t.IndexFieldNames = "NAME";
            Assert.Equal("1=Ann;3=Bob;2=Cy;", Rows(t));

            t.Filter = "ID >= 2";
            t.Filtered = true;
            Assert.Equal("3=Bob;2=Cy;", Rows(t));
            t.Filtered = false;

            t.First();
            t.Delete();
            Assert.Equal("3=Bob;2=Cy;", Rows(t));
        }
    }
}
