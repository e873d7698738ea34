/*
 * Provides a layer over a MySQL-style client library. It records the client version and adapts
 * native bind arrays and field records to the layout that version expects. The raw mysql_* entry
 * points here are virtual and throw the abstract error until a subclass overrides them. The
 * helpers built on them read native rows, lengths and field records through pointers.
 * CheckMySQLLib must run first: it stores ClientVer and picks ClientStructVer, which
 * _mysql_fetch_field_direct, SetTimeout and PinBinds all depend on. Bind wrappers pin an array,
 * make one native call, then unpin it in a finally block, using a single shared handle.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Borland.Delphi;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.MyDac.Units;

namespace JallaRel.MyDac
{

	[TUnitName("JallaRel.MyDac.MySqlApi")]
	public partial class TMySQLAPI 
	{
		/// <summary>
		/// Client version string from mysql_get_client_info, stored by CheckMySQLLib and decoded
		/// again by PinBinds.
		/// </summary>
		protected internal string FClientVer;
		/// <summary>
		/// Field-record layout chosen by CheckMySQLLib; zero until that runs.
		/// </summary>
		protected internal TClientStructVer FClientStructVer;
		/// <summary>
		/// Holds the caller's bind array while it is pinned in the older layout. UnPinBinds
		/// replaces it with an empty array.
		/// </summary>
		protected internal MYSQL_BIND[] Fbnds;
		/// <summary>
		/// Reusable copy target for the newer bind layout. It is resized on each PinBinds call to
		/// match the caller's array length.
		/// </summary>
		protected internal MYSQL_BIND503[] Fbnds503;
		/// <summary>
		/// The single pin handle shared by all bind wrappers. Each PinBinds must be matched by
		/// UnPinBinds before the next pin, or this handle is overwritten.
		/// </summary>
		protected internal GCHandle FbndsGC;
		/// <summary>
		/// Returns a pointer to a pinned bind array in the layout suited to ClientVer, or
		/// IntPtr.Zero for null input. The pointer is only valid until UnPinBinds runs.
		/// </summary>
		protected internal IntPtr PinBinds(/* in */ MYSQL_BIND[] bnds)
		{
			IntPtr result = default;
			int i;
			int l;
			bool doNewApi;
			int V;
			int R;
			int P;
			
			{
				MyCall.DecodeVersion(this.ClientVer, out V, out R, out P);
				// Versions below 5 always keep MYSQL_BIND. From 5 upward, the older layout is kept
				// only when both R < 1 and P < 3. For example, 5.0.2 gives old, while 5.0.3, 5.1.0
				// and 10.4.1 give new.
				if ((V < 5) || ((R < 1) & (P < 3)))
				
				{
					doNewApi = false;
				}
				else
				{
					doNewApi = true;
				}
			}
			
			if (! doNewApi)
			{
				// The older layout is pinned in place, so the caller's own array is what the
				// native side sees and writes.
				this.Fbnds = bnds;
			}
			else
			{
				// A null input resizes the copy to length 0, and the copy loop below then does
				// nothing.
				Array.Resize(ref this.Fbnds503, (bnds != null) ? bnds.Length : 0);
				{
					// l is the last index. When the array is empty, l is -1 and the do-while is
					// skipped.
					l = ((bnds != null) ? bnds.Length : 0) - 1;
					i = 0;
					if (l >= i)
					{
						l++;
						do
						{
							this.Fbnds503[i].length = bnds[i].length;
							this.Fbnds503[i].is_null = bnds[i].is_null;
							this.Fbnds503[i].buffer = bnds[i].buffer;
							this.Fbnds503[i].buffer_type = bnds[i].buffer_type;
							this.Fbnds503[i].buffer_length = bnds[i].buffer_length;
							// Some members have different names in the two layouts (inter_buffer
							// to row_ptr, internal_length to length_value, internal_is_null to
							// is_null_value), so each is mapped by hand.
							this.Fbnds503[i].row_ptr = bnds[i].inter_buffer;
							this.Fbnds503[i].offset = bnds[i].offset;
							this.Fbnds503[i].length_value = bnds[i].internal_length;
							this.Fbnds503[i].param_number = bnds[i].param_number;
							this.Fbnds503[i].pack_length = bnds[i].pack_length;
							this.Fbnds503[i].is_unsigned = bnds[i].is_unsigned;
							this.Fbnds503[i].long_data_used = bnds[i].long_data_used;
							this.Fbnds503[i].is_null_value = bnds[i].internal_is_null;
							this.Fbnds503[i].store_param_func = bnds[i].store_param_func;
							this.Fbnds503[i].fetch_result = bnds[i].fetch_result;
							this.Fbnds503[i].skip_result = bnds[i].skip_result;
							// Move onto next
							++i;
						}
						while(!( i == l ));
					}
				}
			}
			if (bnds == null)
			{
				result = IntPtr.Zero;
			}
			else if (! doNewApi)
			{
				// The GC must not move the array while native code holds its address, so the array
				// is pinned before its first element's address is taken.
				this.FbndsGC = (GCHandle.Alloc(this.Fbnds, GCHandleType.Pinned));
				result = Marshal.UnsafeAddrOfPinnedArrayElement(this.Fbnds, (int)(0));
			}
			else
			{
				this.FbndsGC = (GCHandle.Alloc(this.Fbnds503, GCHandleType.Pinned));
				result = Marshal.UnsafeAddrOfPinnedArrayElement(this.Fbnds503, (int)(0));
			}
			return result;
		}
		
		/// <summary>
		/// Releases the pin taken by PinBinds, if one was taken, and drops the reference to the
		/// caller's array.
		/// </summary>
		protected internal void UnPinBinds()
		{
			if ((IntPtr)this.FbndsGC != IntPtr.Zero)
			{
				this.FbndsGC.Free();
			}
			this.Fbnds = (new MYSQL_BIND[ 0]);
		}
		
		/// <summary>
		/// The raw client calls from here on throw SAbstractError unless a subclass overrides them.
		/// The helpers later in this file depend on those overrides.
		/// </summary>
		public virtual UInt32 mysql_num_fields(/* in */ object pres)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual object mysql_fetch_field_direct(/* in */ object pres, UInt32 fieldnr)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual UInt32 mysql_field_count(/* in */ object pmysql)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual long mysql_affected_rows(/* in */ object pmysql)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual long mysql_insert_id(/* in */ object pmysql)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual UInt32 mysql_errno(/* in */ object pmysql)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual string mysql_error(/* in */ object pmysql)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual string mysql_info(/* in */ object pmysql)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual UInt32 mysql_thread_id(/* in */ object pmysql)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual string mysql_character_set_name(/* in */ object pmysql)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual object mysql_init(/* in */ object pmysql)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual int mysql_ssl_set(/* in */ object pmysql, /* in */ string key, /* in */ string cert, /* in */ string ca, /* in */ string capath, /* in */ string cipher)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual object mysql_real_connect(/* in */ object pmysql, string host, string user, string passwd, string db, UInt32 port, string unix_socket, UInt32 clientflag)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual void mysql_close(/* in */ object pmysql)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual int mysql_select_db(/* in */ object pmysql, /* in */ string db)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual int mysql_real_query(/* in */ object pmysql, /* in */ string q, UInt32 length)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual int mysql_kill(/* in */ object pmysql, UInt32 pid)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual int mysql_ping(/* in */ object pmysql)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual string mysql_get_server_info(/* in */ object pmysql)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual string mysql_get_client_info()
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual string mysql_get_host_info(/* in */ object pmysql)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual object mysql_use_result(/* in */ object pmysql)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual int mysql_options(/* in */ object pmysql, TMySqlOption option, ref int arg)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual void mysql_free_result(/* in */ object pres)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual object mysql_fetch_row(/* in */ object pres)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual object mysql_fetch_lengths(/* in */ object pres)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual int mysql_server_init(int argc, IntPtr argv, IntPtr groups)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual void mysql_server_end()
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual object mysql_stmt_init(/* in */ object pmysql)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual int mysql_stmt_prepare(/* in */ object pmysql, /* in */ string query, UInt32 length)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual int mysql_stmt_execute(/* in */ object pstmt)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual UInt32 mysql_stmt_param_count(/* in */ object pstmt)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual byte mysql_stmt_bind_param(/* in */ object pstmt, /* in */ IntPtr bnd)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual byte mysql_stmt_bind_result(/* in */ object pstmt, /* in */ IntPtr pbnd)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual UInt32 mysql_stmt_field_count(/* in */ object pstmt)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual byte mysql_stmt_close(/* in */ object pstmt)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual byte mysql_stmt_free_result(/* in */ object pstmt)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual UInt32 mysql_stmt_errno(/* in */ object pstmt)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual string mysql_stmt_error(/* in */ object pstmt)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual int mysql_stmt_fetch(/* in */ object pstmt)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual int mysql_stmt_fetch_column(/* in */ object pstmt, /* in */ IntPtr bnd, UInt32 column, UInt32 offset)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual byte mysql_stmt_send_long_data(/* in */ object pstmt, UInt32 param_number, /* in */ string data, UInt32 length)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual object mysql_stmt_result_metadata(/* in */ object pstmt)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual object mysql_stmt_param_metadata(/* in */ object pstmt)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual long mysql_stmt_affected_rows(/* in */ object pstmt)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual byte mysql_more_results(/* in */ object pmysql)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual int mysql_next_result(/* in */ object pmysql)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		/// <summary>
		/// Defaults for library loading: the library is reported as loaded, and loading and freeing
		/// do nothing.
		/// </summary>
		public virtual bool LoadedMySQLLib()
		{
			bool result = default;
			result = true;
			return result;
		}
		
		public virtual void LoadMySQLLib()
		{
			
		}
		
		public virtual void FreeMySQLLib()
		{
			
		}
		
		/// <summary>
		/// Reads the client version and maps it to a field-record layout. Examples: 3.x gives cv3,
		/// 4.0.x gives cv4, 4.1.0 gives cv410, 4.1.2 gives cv411, and 5.x, 10.x and 11.x give
		/// cv411.
		/// </summary>
		public virtual void CheckMySQLLib()
		{
			this.FClientVer = this.mysql_get_client_info();
			
			int V;
			int R;
			int P;
			
			{
				MyCall.DecodeVersion(this.FClientVer, out V, out R, out P);
				switch ((int)V)
				
				{
					case 3:
						this.FClientStructVer = TClientStructVer.cv3;
						break;
					case 4:
						// Any minor version other than 0 with patch 0 maps to cv410. For example,
						// 4.2.0 also ends up here.
						if (R == 0)
						{
							this.FClientStructVer = TClientStructVer.cv4;
						}
						else if (P == 0)
						{
							this.FClientStructVer = TClientStructVer.cv410;
						}
						else
						{
							this.FClientStructVer = TClientStructVer.cv411;
						}
						break;
					case 5:
					case 10: // MariaDB's client and embedded libraries (10.x, 11.x) keep the 4.1 field layout
					case 11:
						this.FClientStructVer = TClientStructVer.cv411;
						break;
					default:
						// Any other major version is rejected, so ClientStructVer keeps its
						// earlier value.
						throw new Exception(Borland.Delphi.Units.System.LoadResString(typeof(MyConsts), MyConsts.SInvalidClientVersion));
				}
			}
		}
		
		/// <summary>
		/// Caps a reported field length at 65535. For example, 70000 becomes 65535 and 255 stays
		/// 255.
		/// </summary>
		public static UInt32 CorrectFieldLen(/* in */ UInt32 FieldLen)
		{
			UInt32 result = default;
			result = FieldLen;
			if (result > 65535)
			{
				result = 65535;
			}
			return result;
		}
		
		/// <summary>
		/// Reads the native field record for column fieldnr and copies it into a TMYSQL_FIELD,
		/// choosing the struct type by ClientStructVer.
		/// </summary>
		public virtual TMYSQL_FIELD _mysql_fetch_field_direct(/* in */ object pres, UInt32 fieldnr, /* in */ bool Unicode)
		{
			TMYSQL_FIELD result = default;
			object fld;
			IntPtr p;
			
			{
				fld = this.mysql_fetch_field_direct(pres, fieldnr);
				// The pointer is taken before the null check. The Debug.Fail below only reports a
				// null field in debug builds and does not stop the read.
				p = MySqlApi.ObjToIntPtr(fld);
				if (fld == null)
				{
					System.Diagnostics.Debug.Fail("Assertion failure", "D:\\Projects\\Delphi\\Mydac\\Source\\MySqlApi.pas" + ", line " + 1328);
				}
				switch (this.ClientStructVer)
				
				{
					case TClientStructVer.cv3:
						{
							TMYSQL_FIELD3 fld3 = (TMYSQL_FIELD3)Marshal.PtrToStructure(p, typeof(TMYSQL_FIELD3));
							result.Name = fld3.name;
							// The cv3 layout has no original name or table, so OrgName repeats the
							// name and OrgTable is left empty.
							result.OrgName = fld3.name;
							result.Table = fld3.table;
							result.OrgTable = "";
							result.Flags = fld3.flags;
							result._type = fld3._type;
							result.LengthInBytes = CorrectFieldLen(fld3.length);
							result.Decimals = fld3.decimals;
						}
						break;
					case TClientStructVer.cv4:
						{
							TMYSQL_FIELD4 fld4 = (TMYSQL_FIELD4)Marshal.PtrToStructure(p, typeof(TMYSQL_FIELD4));
							result.Name = fld4.name;
							result.OrgName = fld4.name;
							result.Table = fld4.table;
							// In this layout org_table is a raw pointer and is read as an ANSI
							// zero-terminated string.
							result.OrgTable = Marshal.PtrToStringAnsi(fld4.org_table);
							result.Flags = fld4.flags;
							result._type = fld4._type;
							result.LengthInBytes = CorrectFieldLen(fld4.length);
							result.Decimals = fld4.decimals;
						}
						break;
					case TClientStructVer.cv410:
						{
							TMYSQL_FIELD410 fld410 = (TMYSQL_FIELD410)Marshal.PtrToStructure(p, typeof(TMYSQL_FIELD410));
							result.Name = fld410.name;
							// cv410 has a separate org_name, unlike cv3 and cv4.
							result.OrgName = fld410.org_name;
							result.Table = fld410.table;
							result.OrgTable = fld410.org_table;
							result.Flags = fld410.flags;
							result._type = fld410._type;
							result.LengthInBytes = CorrectFieldLen(fld410.length);
							result.Decimals = fld410.decimals;
						}
						break;
					case TClientStructVer.cv411:
						{
							TMYSQL_FIELD411 fld411 = (TMYSQL_FIELD411)Marshal.PtrToStructure(p, typeof(TMYSQL_FIELD411));
							result.Name = fld411.name;
							result.OrgName = fld411.org_name;
							result.Table = fld411.table;
							result.OrgTable = Marshal.PtrToStringAnsi(fld411.org_table);
							result.Flags = fld411.flags;
							result._type = fld411._type;
							result.LengthInBytes = CorrectFieldLen(fld411.length);
							result.Decimals = fld411.decimals;
						}
						break;
					default:
						throw new Exception(Borland.Delphi.Units.System.LoadResString(typeof(MyConsts), MyConsts.SInvalidClientVersion));
				}
			}
			return result;
		}
		
		public virtual object _mysql_fetch_row(/* in */ object pres)
		{
			object result = default;
			result = this.mysql_fetch_row(pres);
			return result;
		}
		
		public virtual int _mysql_stmt_fetch(/* in */ object pstmt, out object row)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		/// <summary>
		/// Resizes Lens to the column count and fills it from the native lengths array, reading
		/// consecutive 32-bit ints. For example, 3 columns are read at byte offsets 0, 4 and 8.
		/// With 0 columns, Lens becomes empty and nothing is read.
		/// </summary>
		public virtual void _mysql_fetch_lengths(/* in */ object pres, /* in, out */ ref int[] Lens)
		{
			
			int i;
			int l;
			int p = (int)(this.mysql_num_fields(pres));
			Array.Resize(ref Lens, p);
			{
				object Value = this.mysql_fetch_lengths(pres);
				l = p - 1;
				i = 0;
				if (l >= i)
				{
					l++;
					do
					{
						Lens[i] = Marshal.ReadInt32(MySqlApi.ObjToIntPtr(Value), ( i ) * sizeof(Int32));
						// Move onto next
						++i;
					}
					while(!( i == l ));
				}
			}
		}
		
		/// <summary>
		/// A native row is an array of pointers, one per column. A zero pointer marks SQL NULL.
		/// Column n is at n * IntPtr.Size, so on a 64-bit process column 3 is at offset 24.
		/// </summary>
		public virtual bool _mysql_fetch_value_is_null(/* in */ object row, UInt32 fieldnr)
		{
			bool result = default;
			result = Marshal.ReadIntPtr(MySqlApi.ObjToIntPtr(row), (int)(fieldnr) * IntPtr.Size) == IntPtr.Zero;
			return result;
		}
		
		/// <summary>
		/// Returns the column's raw data pointer. pres is not used in the lookup, which is why the
		/// callers below pass null.
		/// </summary>
		public virtual IntPtr _mysql_fetch_value_ptr(/* in */ object pres, /* in */ object row, UInt32 fieldnr)
		{
			IntPtr result = default;
			result = Marshal.ReadIntPtr(MySqlApi.ObjToIntPtr(row), (int)(fieldnr) * IntPtr.Size);
			return result;
		}
		
		/// <summary>
		/// Copies Len bytes into Buff at Off, then writes a 0 at Off + Len. Buff must therefore
		/// hold at least Off + Len + 1 bytes.
		/// </summary>
		public virtual void _mysql_fetch_value_to_buff(/* in */ object row, UInt32 fieldnr, /* in, out */ byte[] Buff, /* in */ int Off, /* in */ int Len)
		{
			Marshal.Copy(Marshal.ReadIntPtr(MySqlApi.ObjToIntPtr(row), (int)(fieldnr) * IntPtr.Size), Buff, Off, Len);
			Buff[Off + Len] = 0;
		}
		
		/// <summary>
		/// Copies exactly Len bytes to unmanaged memory and adds no terminator.
		/// </summary>
		public virtual void _mysql_fetch_value_to_buff(/* in */ object row, UInt32 fieldnr, /* in */ IntPtr pBuff, /* in */ int Len)
		{
			IntPtr P = this._mysql_fetch_value_ptr(null, row, fieldnr);
			MemUtils.CopyBuffer(P, pBuff, (UInt32)Len);
		}
		
		/// <summary>
		/// Behaves the same as the byte[] overload of _mysql_fetch_value_to_buff, including the
		/// trailing 0 at Off + Len.
		/// </summary>
		public virtual void _mysql_fetch_value_to_str(/* in */ object row, UInt32 fieldnr, /* in, out */ byte[] Buff, /* in */ int Off, /* in */ int Len)
		{
			IntPtr P = this._mysql_fetch_value_ptr(null, row, fieldnr);
			Marshal.Copy(P, Buff, Off, Len);
			Buff[Off + Len] = 0;
		}
		
		/// <summary>
		/// Passes Len as the limit to MemUtils.StrLCopy instead of CopyBuffer.
		/// </summary>
		public virtual void _mysql_fetch_value_to_str(/* in */ object row, UInt32 fieldnr, /* in */ IntPtr pBuff, /* in */ int Len)
		{
			IntPtr P = this._mysql_fetch_value_ptr(null, row, fieldnr);
			MemUtils.StrLCopy(pBuff, P, (UInt32)Len);
		}
		
		/// <summary>
		/// Returns a fresh array of Len + 1 bytes copied from the column pointer, so the byte just
		/// past the value is included. Off is always 0. For example, Len 5 gives a 6-byte array.
		/// </summary>
		public virtual byte[] _mysql_fetch_value_arr(/* in */ object row, UInt32 fieldnr, out int Off, /* in */ int Len)
		{
			byte[] result = default;
			Off = 0;
			Array.Resize(ref result, Len + 1);
			Marshal.Copy(Marshal.ReadIntPtr(MySqlApi.ObjToIntPtr(row), (int)(fieldnr) * IntPtr.Size), result, 0, Len + 1);
			return result;
		}
		
		public virtual string _mysql_fetch_value_str(/* in */ object row, UInt32 fieldnr)
		{
			string result = default;
			// The string ends at the first zero byte in native memory, so binary data that
			// contains zero bytes comes back cut short.
			result = Marshal.PtrToStringAnsi(Marshal.ReadIntPtr(MySqlApi.ObjToIntPtr(row), (int)(fieldnr) * IntPtr.Size));
			return result;
		}
		
		public virtual int _mysql_stmt_execute(/* in */ object pstmt, /* in */ TParamDescs Params, /* in */ bool Unicode)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		/// <summary>
		/// The bind array stays pinned only for the duration of the native call. The finally block
		/// releases the pin even if the call throws.
		/// </summary>
		public virtual byte _mysql_stmt_bind_param(/* in */ object pstmt, /* in */ MYSQL_BIND[] bnds)
		{
			byte result = default;
			IntPtr pBnds = this.PinBinds(bnds);
			try
			{
				result = this.mysql_stmt_bind_param(pstmt, pBnds);
			}
			finally
			{
				this.UnPinBinds();
			}
			return result;
		}
		
		/// <summary>
		/// Follows the same pin, call and unpin sequence as _mysql_stmt_bind_param.
		/// </summary>
		public virtual byte _mysql_stmt_bind_result(/* in */ object pstmt, /* in */ MYSQL_BIND[] bnds)
		{
			byte result = default;
			IntPtr pBnds = this.PinBinds(bnds);
			try
			{
				result = this.mysql_stmt_bind_result(pstmt, pBnds);
			}
			finally
			{
				this.UnPinBinds();
			}
			return result;
		}
		
		public virtual int _mysql_stmt_fetch_column(/* in */ object pstmt, /* in, out */ ref MYSQL_BIND[] bnds, UInt32 column, UInt32 offset)
		{
			int result = default;
			IntPtr pBnds;
			
			{
				// The pointer passed to the client is moved forward by column times the native
				// size of the pinned bind layout. For example, column 2 with a 64-byte struct starts 128 bytes
				// past the first element.
				IntPtr pBase = this.PinBinds(bnds);
				// Fbnds == bnds is a reference check. It holds only when PinBinds used the older
				// layout and stored the caller's array itself, and that choice decides which
				// struct size sets the stride.
				pBnds = new IntPtr(pBase.ToInt64() + ( (long)column ) * ((this.Fbnds == bnds) ? Marshal.SizeOf(typeof(MYSQL_BIND)) : Marshal.SizeOf(typeof(MYSQL_BIND503))));
				try
				{
					result = this.mysql_stmt_fetch_column(pstmt, pBnds, column, offset);
				}
				finally
				{
					this.UnPinBinds();
				}
			}
			return result;
		}
		
		public virtual void _mysql_stmt_fetch_lengths(/* in */ object prow, /* in, out */ ref int[] Lens)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		public virtual IntPtr _mysql_stmt_fetch_value_ptr(/* in */ object pstmt, UInt32 fieldnr)
		{
			throw new Exception(SysConst.SAbstractError);
		}
		
		/// <summary>
		/// Applies the same timeout to reads and writes, but only when ClientStructVer is still
		/// zero (before CheckMySQLLib sets it) or is cv410 or cv411.
		/// </summary>
		public void SetTimeout(object pmysql, int Timeout)
		{
			if ((this.ClientStructVer == default(TClientStructVer)) || (this.ClientStructVer == TClientStructVer.cv410)
			    || (this.ClientStructVer == TClientStructVer.cv411))
			{
				if (Timeout == 0)
				{
					// A timeout of 0 is replaced with 31536000, which is 365 × 86400, the number
					// of seconds in 365 days.
					Timeout = 31536000;
				}
				// Timeout is passed by ref because mysql_options takes its argument by reference.
				this.mysql_options(pmysql, TMySqlOption.MYSQL_OPT_READ_TIMEOUT, ref Timeout);
				this.mysql_options(pmysql, TMySqlOption.MYSQL_OPT_WRITE_TIMEOUT, ref Timeout);
			}
		}
		
		/// <summary>
		/// Set only by CheckMySQLLib, and read by field decoding and SetTimeout.
		/// </summary>
		[Browsable(false)]
		public TClientStructVer ClientStructVer
		{
			get
			{
				TClientStructVer result = default;
				result = this.FClientStructVer;
				return result;
			}
		}
		
		/// <summary>
		/// Set only by CheckMySQLLib. PinBinds decodes it on every call.
		/// </summary>
		[Browsable(false)]
		public string ClientVer
		{
			get
			{
				string result = default;
				result = this.FClientVer;
				return result;
			}
		}
		
		public TMySQLAPI() { }
		
		
		/// <summary>
		/// These members forward object-model services such as class name, parent, method lookup
		/// and dispatch to TObjectHelper.
		/// </summary>
		public void Free() { TObjectHelper.Free(this); }
		[return: TAliasType(typeof(TClass))]
		public TClass ClassType() => TObjectHelper.ClassType(this); 
		[TMethod(4u)]
		public static string ClassName(TClass Self) => TObjectHelper.ClassName(Self);
		[TMethod(4u)]
		public static bool ClassNameIs(TClass Self, /* in */ string Name) => TObjectHelper.ClassNameIs(Self, Name);
		[TMethod(4u)]
		[return: TAliasType(typeof(TClass))]
		public static TClass ClassParent(TClass Self) => TObjectHelper.ClassParent(Self); 
		[TMethod(4u)]
		public static Type ClassInfo(TClass Self) => TObjectHelper.ClassInfo(Self); 
		[TMethod(4u)]
		public static bool InheritsFrom(TClass Self, TClass AClass) => TObjectHelper.InheritsFrom(Self, AClass);
		[TMethod(4u)]
		public static MemberInfo MethodAddress(TClass Self, /* in */ string AName) => TObjectHelper.MethodAddress(Self, AName);
		[TMethod(4u)]
		public static string MethodName(TClass Self, MemberInfo ACode) => TObjectHelper.MethodName(Self, ACode);
		public object FieldAddress(/* in */ string AName) => TObjectHelper.FieldAddress(this, AName);
		public void Dispatch(/* in, out */ ref object Message) => TObjectHelper.Dispatch(this, ref Message);
		/// <summary>
		/// Forces MySqlApi's static constructor to run first, so its static state is ready before
		/// any TMySQLAPI member is used.
		/// </summary>
		static TMySQLAPI()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(MySqlApi).TypeHandle);
		}
	}
}
