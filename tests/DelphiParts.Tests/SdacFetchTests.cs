using JallaRel.Dac.Units;
using JallaRel.Sdac;
using Xunit;

namespace DelphiParts.Tests
{
    // The SQL Server record set's describe rule (no OLE DB provider can be had here, so no rows are fetched).
    public class SdacFetchTests
    {
        // A rowset column's OLE DB type, size and flags give the field's type and its room in the record: binary of
        // varying length keeps a length before its bytes, fixed binary does not, a long (max) text column is a wide memo.
        [Fact]
        public void ColumnDescriptionGivesFieldTypeAndRoom()
        {
            var VarBinary = new TOLEDBFieldDesc();
            VarBinary.SetOLEDBType(128, 50, 0x20);
            Assert.Equal(MemData.dtVarBytes, VarBinary.DataType);
            Assert.Equal(52, VarBinary.Size);

            var Binary = new TOLEDBFieldDesc();
            Binary.SetOLEDBType(128, 16, 0x10);
            Assert.Equal(MemData.dtBytes, Binary.DataType);
            Assert.Equal(16, Binary.Size);

            var Max = new TOLEDBFieldDesc();
            Max.SetOLEDBType(130, -1, 0x80 | 0x20);
            Assert.Equal(MemData.dtWideMemo, Max.DataType);
        }
    }
}
