using System;
using System.Data;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.MyDac;
using JallaRel.Odac;
using JallaRel.Sdac;
using Xunit;

namespace DelphiParts.Tests
{
    public class DataAdapterTests
    {
        /// <summary>The DAC's in-memory dataset (003's TVirtualTable) with three people.</summary>
        static TVirtualTable People()
        {
            var t = new TVirtualTable();
            t.FieldDefs.Add("ID", TFieldType.ftInteger, 0);
            t.FieldDefs.Add("NAME", TFieldType.ftString, 20);
            t.Open();
            foreach (var (id, name) in new[] { (1, "Ann"), (2, "Bob"), (3, "Cid") }) { t.Append(); t.FieldByName("ID").Value = id; t.FieldByName("NAME").Value = name; t.Post(); }
            return t;
        }

        static string Names(TDataSet t)
        {
            var s = ""; t.First();
            while (!t.Eof) { s += t.FieldByName("ID").AsString + "=" + t.FieldByName("NAME").AsString + ";"; t.Next(); }
            return s;
        }

        [Fact]
        public void MSDataAdapter_fills_a_table_with_the_records_and_typed_columns()
        {
            var ds = new DataSet();
            int n = new MSDataAdapter { DataSet = People() }.Fill(ds);

            Assert.Equal(3, n);
            var table = ds.Tables["Table"];
            Assert.Equal(typeof(int), table.Columns["ID"].DataType);
            Assert.Equal(typeof(string), table.Columns["NAME"].DataType);
            Assert.Equal("Bob", table.Rows[1]["NAME"]);
            Assert.Equal(DataRowState.Unchanged, table.Rows[1].RowState);
        }

        [Fact]
        public void MyDataAdapter_writes_added_modified_and_deleted_rows_back()
        {
            var people = People();
            var adapter = new MyDataAdapter { DataSet = people };
            var ds = new DataSet();
            adapter.Fill(ds);
            var rows = ds.Tables["Table"].Rows;
            rows[0]["NAME"] = "Amy";
            rows[1].Delete();
            rows.Add(4, "Dan");

            Assert.Equal(3, adapter.Update(ds));
            Assert.Equal("1=Amy;3=Cid;4=Dan;", Names(people));
            Assert.False(ds.HasChanges());
        }

        [Fact]
        public void OraDataAdapter_refuses_a_row_whose_record_changed_under_it()
        {
            var people = People();
            var adapter = new OraDataAdapter { DataSet = people };
            var ds = new DataSet();
            adapter.Fill(ds);
            people.First(); people.Edit(); people.FieldByName("NAME").Value = "Zed"; people.Post();
            ds.Tables["Table"].Rows[0]["NAME"] = "Amy";

            Assert.Throws<DBConcurrencyException>(() => adapter.Update(ds));
            Assert.Equal("1=Zed;2=Bob;3=Cid;", Names(people));
        }
    }
}
