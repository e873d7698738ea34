/*
 * Declares three plain value types whose fields sit in memory in declaration order, because C#
 * structs are sequential by default, so the order matters if they cross into native code: a mirror
 * of C's struct tm, plus two records of pointers, counters and flags. Pointer members are IntPtr
 * so they keep native width.
 */
using System;
using Borland.Delphi;

namespace JallaRel.IbDac
{

	[TUnitName("JallaRel.IbDac.IBCCall")]
	public struct TCTimeStructure 
	{
		/// <summary>
		/// Field order and meaning follow C's struct tm, where tm_mon counts from 0 and tm_year
		/// counts from 1900.
		/// </summary>
		public int tm_sec;
		public int tm_min;
		public int tm_hour;
		public int tm_mday;
		public int tm_mon;
		public int tm_year;
		public int tm_wday;
		public int tm_yday;
		public int tm_isdst;
	}
	[TUnitName("JallaRel.IbDac.IBCCall")]
	public struct Tib_xmlda 
	{
		public IntPtr xmlda_file_name;
		public IntPtr xmlda_header_tag;
		public IntPtr xmlda_database_tag;
		public IntPtr xmlda_table_tag;
		public IntPtr xmlda_row_tag;
		public IntPtr xmlda_file_ptr;
		public IntPtr xmlda_temo_buffer;
		public int xmlda_fetch_stata;
		public UInt32 xmlda_flags;
		public UInt32 xmlda_more_data;
		public UInt32 xmlda_temp_size;
		public short xmlda_status;
		public short xmlda_more;
		public UInt16 xmlda_version;
		public UInt16 xmlda_array_size;
		public UInt32 xmlda_reserved;
	}
	[TUnitName("JallaRel.IbDac.IBCCall")]
	public struct TBSTREAM 
	{
		public IntPtr bstr_blob;
		public IntPtr bstr_buffer;
		public IntPtr bstr_ptr;
		public Int16 bstr_length;
		public Int16 bstr_cnt;
		public char bstr_mode;
	}

}  // namespace JallaRel.IbDac
