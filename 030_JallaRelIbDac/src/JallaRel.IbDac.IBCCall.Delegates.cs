/*
 * Declares managed delegate types that match the shapes of the InterBase client library's isc_
 * functions, so native function pointers with these signatures can be called from .NET code. Each
 * delegate carries a Delphi unit-name attribute that places it in the IBCCall unit. Handles,
 * status vectors, descriptor areas and most buffers are passed as nint. The caller therefore
 * allocates that unmanaged memory, keeps it alive and fills it. C unsigned short parameters become
 * ushort. The date and time encoders and decoders, event_counts, get_client_version and
 * sql_interprete return nothing, and the others return an int status.
 */
using System;
using Borland.Delphi;
using JallaRel.Dac;


namespace JallaRel.IbDac
{
	/// <summary>
	/// The date is read from the address in ib_date, and the result is written into the caller's
	/// TCTimeStructure through the ref. The struct's field layout must match what the native side
	/// writes.
	/// </summary>
	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate void Tisc_decode_sql_date(nint ib_date, ref TCTimeStructure tm_date);

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate void Tisc_decode_sql_time(nint ib_time, ref TCTimeStructure tm_date);

     /// <summary>
     /// db_handle is the address of the memory that holds the handle, not the handle value. The
     /// same holds for every other handle parameter in these delegates.
     /// </summary>
     [Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_detach_database(nint status_vector, nint db_handle);

     [Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_drop_database(nint status_vector, nint db_handle);

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_dsql_alloc_statement2(nint status_vector,
	nint db_handle,
	nint stmt_handle);

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_dsql_describe(nint status_vector,
	nint stmt_handle,
	/*unsigned*/ ushort dialect,
	nint xsqlda);

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_dsql_describe_bind(nint status_vector,
	nint stmt_handle,
	/*unsigned*/ ushort dialect,
	nint xsqlda);

	/// <summary>
	/// Delegates marshal arguments by position. The numbered isc_arg parameters must keep this
	/// exact order and these widths, or every later argument lands in the wrong native slot.
	/// </summary>
	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_dsql_exec_immed3_m(nint status_vector,
	nint db_handle,
	nint tran_handle,
	/*unsigned*/ ushort isc_arg4,
	nint isc_arg5,
	/*unsigned*/ ushort isc_arg6,
	/*unsigned*/ ushort isc_arg7,
	nint isc_arg8,
	/*unsigned*/ ushort isc_arg9,
	/*unsigned*/ ushort isc_arg10,
	nint isc_arg11,
	/*unsigned*/ ushort isc_arg12,
	nint isc_arg13,
	/*unsigned*/ ushort isc_arg14,
	/*unsigned*/ ushort isc_arg15,
	nint isc_arg16);
		
	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_dsql_execute(nint status_vector,
	nint tran_handle,
	nint stmt_handle,
	/*unsigned*/ ushort dialect,
	nint xsqlda);

	/// <summary>
	/// in_xsqlda and out_xsqlda are separate descriptor pointers, so one call can supply input
	/// parameters and receive output values.
	/// </summary>
	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_dsql_execute2(nint status_vector,
	nint tran_handle,
	nint stmt_handle,
	/*unsigned*/ ushort dialect,
	nint in_xsqlda,
	nint out_xsqlda);

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_dsql_execute2_m(nint status_vector,
	nint tran_handle,
	nint statement_handle,
	/*unsigned*/ ushort isc_arg4,
	nint isc_arg5,
	/*unsigned*/ ushort isc_arg6,
	/*unsigned*/ ushort isc_arg7,
	nint isc_arg8,
	/*unsigned*/ ushort isc_arg9,
	nint isc_arg10,
	/*unsigned*/ ushort isc_arg11,
	/*unsigned*/ ushort isc_arg12,
	nint isc_arg13);

     /// <summary>
     /// length is a ushort, so a statement passed this way is at most 65535 bytes. statement points
     /// at unmanaged text, not at a managed string.
     /// </summary>
     [Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_dsql_execute_immediate(nint status_vector,
	nint db_handle,
	nint tran_handle,
	/*unsigned*/ ushort length,
	nint statement,
	/*unsigned*/ ushort dialect,
	nint xsqlda);

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_dsql_fetch(nint status_vector,
	nint stmt_handle,
	/*unsigned*/ ushort dialect,
	nint xsqlda);

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_dsql_fetch_m(nint status_vector,
	nint statement_handle,
	/*unsigned*/ ushort isc_arg3,
	nint isc_arg4,
	/*unsigned*/ ushort isc_arg5,
	/*unsigned*/ ushort isc_arg6,
	nint isc_arg7);

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_dsql_free_statement(nint status_vector,
	nint stmt_handle,
	/*unsigned*/ ushort options);

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_dsql_insert_m(nint status_vector,
	nint statement_handle,
	/*unsigned*/ ushort isc_arg3,
	nint isc_arg4,
	/*unsigned*/ ushort isc_arg5,
	/*unsigned*/ ushort isc_arg6,
	nint isc_arg7);

     [Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_dsql_prepare(nint status_vector,
	nint tran_handle,
	nint stmt_handle,
	/*unsigned*/ ushort length,
	nint statement,
	/*unsigned*/ ushort dialect,
	nint xsqlda);

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_dsql_prepare_m(nint status_vector,
	nint tran_handle,
	nint statement_handle,
	/*unsigned*/ ushort isc_arg4,
	nint isc_arg5,
	/*unsigned*/ ushort isc_arg6,
	/*unsigned*/ ushort isc_arg7,
	nint isc_arg8,
	/*unsigned*/ ushort isc_arg9,
	nint isc_arg10);

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_dsql_set_cursor_name(nint status_vector,
	nint stmt_handle,
	nint cursor_name,
	/*unsigned*/ ushort _type);

	/// <summary>
	/// Both lengths are short, which limits the item and result buffers to 32767 bytes each.
	/// Casting a larger managed length would wrap to a negative value.
	/// </summary>
	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_dsql_sql_info(nint status_vector,
	nint stmt_handle,
	short item_length,
	nint items,
	short buffer_length,
	nint buffer);

	/// <summary>
	/// ib_xmlda goes by ref, so changes the native side makes to the Tib_xmlda struct are visible
	/// to the caller after the call. buffer_size is a signed int, unlike the ushort lengths
	/// elsewhere.
	/// </summary>
	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_dsql_xml_buffer_fetch(nint status,
	nint stmt,
	nint buffer,
	int buffer_size,
	/*unsigned*/ ushort da_version,
	nint sqlda,
	ref Tib_xmlda ib_xmlda);

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_dsql_xml_fetch(nint status,
	nint stmt,
	/*unsigned*/ ushort da_version,
	nint sqlda,
	ref Tib_xmlda ib_xmlda);

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_dsql_xml_fetch_all(nint status,
	nint stmt,
	/*unsigned*/ ushort da_version,
	nint sqlda,
	ref Tib_xmlda ib_xmlda);

	/// <summary>
	/// The encoders reverse the decoders. They read the time structure through the ref and write
	/// the encoded value to the memory at ib_date.
	/// </summary>
	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate void Tisc_encode_date(ref TCTimeStructure tm_date,
	nint ib_date);

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate void Tisc_encode_sql_date(ref TCTimeStructure tm_date,
	nint ib_date);

     [Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate void Tisc_encode_sql_time(ref TCTimeStructure tm_date,
	nint ib_time);

	/// <summary>
	/// The native call takes a variable list of event names. Here that list is fixed at fifteen
	/// nint slots, and id_count gives how many of them are in use. Both buffers are ref, so the
	/// call can hand back the addresses of the buffers it fills.
	/// </summary>
	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_event_block(ref nint event_buffer,
	ref nint result_buffer,
	/*unsigned*/ ushort id_count,
	nint event_1,
	nint event_2,
	nint event_3,
	nint event_4,
	nint event_5,
	nint event_6,
	nint event_7,
	nint event_8,
	nint event_9,
	nint event_10,
	nint event_11,
	nint event_12,
	nint event_13,
	nint event_14,
	nint event_15);

	/// <summary>
	/// buffer_length is short, which caps the event buffers at 32767 bytes.
	/// </summary>
	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate void Tisc_event_counts(nint status_vector,
	short buffer_length,
	nint event_buffer,
	nint result_buffer);

     /// <summary>
     /// Buffer is the address of native memory to release, such as the buffers handed back through
     /// Tisc_event_block.
     /// </summary>
     [Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_free(nint Buffer);

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_get_client_major_version();

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_get_client_minor_version();

	/// <summary>
	/// The client writes its version text into the memory at buffer. The caller must provide room
	/// for it.
	/// </summary>
	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate void Tisc_get_client_version(nint buffer);

	/// <summary>
	/// seg_buffer_length is a ushort, so one read fills at most 65535 bytes. The number of bytes
	/// actually read comes back through the actual_seg_length pointer.
	/// </summary>
	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_get_segment(nint status_vector,
	nint blob_handle,
	nint actual_seg_length,
	/*unsigned*/ ushort seg_buffer_length,
	nint seg_buffer);

     [Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_interprete(nint buffer,
	nint status_vector);

	/// <summary>
	/// bpb_buffer is a managed byte array that is marshaled for the call, unlike the raw buffer
	/// pointers elsewhere. bpb_length is a short that tells the native side how many of its bytes
	/// to read.
	/// </summary>
	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_open_blob2(nint status_vector,
	nint db_handle,
	nint tran_handle,
	nint blob_handle,
	nint blob_id,
	short bpb_length,
	byte[] bpb_buffer);

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_prepare_transaction(nint status_vector,
	nint tran_handle);

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_prepare_transaction2(nint status_vector,
	nint tran_handle,
	short msg_length,
	nint msg);

	/// <summary>
	/// seg_buffer_len is a ushort, so one write sends at most 65535 bytes from the memory at
	/// seg_buffer.
	/// </summary>
	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_put_segment(nint status_vector,
	nint blob_handle,
	/*unsigned*/ ushort seg_buffer_len,
	nint seg_buffer);

	/// <summary>
	/// event_function is a raw pointer. If it is made from a managed delegate, that delegate must
	/// stay reachable until the callback has run, or the pointer refers to code that may have been
	/// collected.
	/// </summary>
	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_que_events(nint status_vector,
	nint db_handle,
	nint event_id,
	short length,
	nint event_buffer,
	nint event_function,
	nint event_function_arg);

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_release_savepoint(nint status_vector,
	nint tran_handle,
	nint tran_name);

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_rollback_retaining(nint status_vector,
	nint tran_handle);

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_rollback_savepoint(nint status_vector,
	nint tran_handle,
	nint tran_name,
	/*unsigned*/ ushort Option);

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_rollback_transaction(nint status_vector,
	nint tran_handle);

	/// <summary>
	/// offset is a signed 32-bit value interpreted according to mode. The resulting position is
	/// written to the memory at actual_offset.
	/// </summary>
	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_seek_blob(nint status_vector,
	nint blob_handle,
	short mode,
	int offset,
	nint actual_offset);

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate void Tisc_sql_interprete(short sqlcode,
	nint buffer,
	short buffer_length);

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_sqlcode(nint status_vector);

	/// <summary>
	/// teb_vector_address points to an array of db_handle_count entries, one for each database that
	/// joins the transaction.
	/// </summary>
	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_start_multiple(nint status_vector,
	nint tran_handle,
	short db_handle_count,
	nint teb_vector_address);

	[Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_start_savepoint(nint status_vector,
	nint tran_handle,
	nint tran_name);

     /// <summary>
     /// This uses the same short-length layout as Tisc_dsql_sql_info, so both buffers are limited
     /// to 32767 bytes.
     /// </summary>
     [Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCCall")]
	public delegate int Tisc_transaction_info(nint status_vector,
	nint tran_handle,
	short item_list_buffer_length,
	nint item_list_buffer,
	short result_buffer_length,
	nint result_buffer);
}
