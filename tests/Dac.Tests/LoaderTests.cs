using System.Collections.Generic;
using Borland.Vcl;
using JallaRel.Dac;
using Xunit;

namespace Dac.Tests
{
    public class LoaderTests
    {
        // A client family in small: a server connection that only opens, and a loader that keeps the cells it is given.
        class MemConnection : TCRConnection { }
        class MemDAConnection : TCustomDAConnection
        {
            public MemDAConnection() : base(null) { LoginPrompt = false; }
            protected override void CreateIConnection() { if (FIConnection == null) SetIConnection(new MemConnection()); }
        }
        class MemLoader : TDALoader
        {
            public readonly List<string> Cells = new List<string>();
            public MemLoader() : base(null) { }
            public override void PutColumnData(int Col, int Row, object Value)
            {
                base.PutColumnData(Col, Row, Value);
                Cells.Add(Row + ":" + Col + "=" + Value);
            }
        }

        [Fact]
        public void Load_asks_OnGetColumnData_for_each_cell_row_by_row_until_the_handler_reports_the_end()
        {
            var loader = new MemLoader { Connection = new MemDAConnection(), TableName = "emp" };
            ((TDAColumn)loader.Columns.Add()).Name = "id";
            ((TDAColumn)loader.Columns.Add()).Name = "name";
            loader.OnGetColumnData += (object Sender, TDAColumn Column, int Row, ref object Value, ref bool IsEOF) =>
            {
                IsEOF = Row > 2;
                Value = Column.Name == "id" ? (object)Row : "n" + Row;
            };
            loader.Load();
            Assert.Equal(new[] { "1:0=1", "1:1=n1", "2:0=2", "2:1=n2" }, loader.Cells);
        }
    }
}
