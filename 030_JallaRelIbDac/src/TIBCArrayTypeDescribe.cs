using System;
using System.Runtime.InteropServices;
using JallaRel.IbDac.Units;

namespace JallaRel.IbDac
{
	public partial class TIBCArrayType
	{
		/// <summary>Reads the array descriptor of a table column from the server (its element type, scale and bounds).</summary>
		internal void Describe(IntPtr DbHandle, IntPtr TrHandle, string TableName, string ColumnName)
		{
			FDescAccessor.Clear();
			IntPtr table = Marshal.StringToHGlobalAnsi(TableName), column = Marshal.StringToHGlobalAnsi(ColumnName);
			try
			{
				Check(IBCCall.isc_array_lookup_bounds(FStatusVector, DbHandle, TrHandle, table, column, FArrayDesc));
				FDescAccessor.Scale = (sbyte)Math.Abs(FDescAccessor.Scale);
			}
			finally
			{
				Marshal.FreeHGlobal(table);
				Marshal.FreeHGlobal(column);
			}
		}
	}
}
