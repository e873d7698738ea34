/*
 * Declares two small value holders: one pairing a DataTable with a DataRow, one grouping key field
 * names, values and a count.
 */
namespace JallaRel.Dac {
	using System;
	using System.Data;
	using System.Runtime.InteropServices;

	[StructLayout(LayoutKind.Auto)]
	internal struct TableRowPair {
		public DataTable dataTable;
		public DataRow dataRow;
	}

	[StructLayout(LayoutKind.Auto)]
	internal struct KeyInfo {
		public String KeyFields;
		public Object KeyValues;
		public Int32 KeyCount;
	}
}
