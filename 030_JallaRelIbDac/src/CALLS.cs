/*
 * Declares delegate types whose signatures match entry points of a native client library, so those
 * functions can be bound to them and called with handles and buffers passed as raw nint pointers.
 * The types hold no state or logic; each is only a call signature, and every one carries the same
 * TUnitName attribute. Most return an int result, and the isc-prefixed calls mostly take a status
 * vector pointer first, then database, transaction or blob handles, then buffer lengths paired
 * with buffer pointers.
 */
using System;
using Borland.Vcl;

namespace JallaRel.IbDac
{
    using Borland.Delphi;

    [TUnitName("JallaRel.IbDac.IBCCall")]
    public delegate int TBLOB_close(nint blob_stream);
    [TUnitName("JallaRel.IbDac.IBCCall")]
    public delegate int TBLOB_display(nint blob_ID, nint db_handle, nint tran_handle, nint isc_arg4);
    [TUnitName("JallaRel.IbDac.IBCCall")]
    public delegate int TBLOB_dump(nint blob_ID, nint db_handle, nint tran_handle, nint isc_arg4);
    [TUnitName("JallaRel.IbDac.IBCCall")]
    public delegate int TBLOB_edit(nint blob_ID, nint db_handle, nint tran_handle, nint isc_arg4);
    [TUnitName("JallaRel.IbDac.IBCCall")]
    public delegate int TBLOB_get(nint blob_stream);
    [TUnitName("JallaRel.IbDac.IBCCall")]
    public delegate int TBLOB_load(nint blob_ID, nint db_handle, nint tran_handle, nint isc_arg4);
    [TUnitName("JallaRel.IbDac.IBCCall")]
    public delegate nint TBLOB_open(nint blob_handle, nint isc_arg2, int isc_arg3);
    [TUnitName("JallaRel.IbDac.IBCCall")]
    public delegate int TBLOB_put(char put_char, nint blob_stream);
    [TUnitName("JallaRel.IbDac.IBCCall")]
    public delegate int TBLOB_text_dump(nint blob_ID, nint db_handle, nint tran_handle, nint isc_arg4);
    [TUnitName("JallaRel.IbDac.IBCCall")]
    public delegate int TBLOB_text_load(nint blob_ID, nint db_handle, nint tran_handle, nint isc_arg4);
    [TUnitName("JallaRel.IbDac.IBCCall")]
    public delegate nint TBopen(nint blob_ID, nint db_handle, nint tran_handle, nint open_mode);
    [TUnitName("JallaRel.IbDac.IBCCall")]
    public delegate nint TBopen2(nint blob_ID, nint db_handle, nint tran_handle, nint isc_arg4, ushort isc_arg5);
    [TUnitName("JallaRel.IbDac.IBCCall")]
    public delegate int Tisc_array_gen_sdl(nint status_vector, nint isc_array_desc, nint isc_arg3, nint isc_arg4, nint isc_arg5);
    [TUnitName("JallaRel.IbDac.IBCCall")]
    public delegate int Tisc_array_get_slice(nint status_vector, nint db_handle, nint trans_handle, nint array_id, nint descriptor, nint dest_array, nint slice_length);
    [TUnitName("JallaRel.IbDac.IBCCall")]
    public delegate int Tisc_array_lookup_bounds(nint status_vector, nint db_handle, nint trans_handle, nint table_name, nint column_name, nint descriptor);
    [TUnitName("JallaRel.IbDac.IBCCall")]
    public delegate int Tisc_array_lookup_desc(nint status_vector, nint db_handle, nint trans_handle, nint table_name, nint column_name, nint descriptor);
    [TUnitName("JallaRel.IbDac.IBCCall")]
    public delegate int Tisc_array_put_slice(nint status_vector, nint db_handle, nint trans_handle, nint array_id, nint descriptor, nint source_array, nint slice_length);
    [TUnitName("JallaRel.IbDac.IBCCall")]
    public delegate int Tisc_array_set_desc(nint status_vector, nint table_name, nint column_name, nint sql_dtype, nint sql_length, nint sql_dimensions, nint descriptor);
    [TUnitName("JallaRel.IbDac.IBCCall")]
    public delegate int Tisc_attach_database(nint status_vector, short db_name_length, nint db_name, nint db_handle, short parm_buffer_length, byte[] parm_buffer);
    [TUnitName("JallaRel.IbDac.IBCCall")]
    public delegate void Tisc_blob_default_desc(nint descriptor, nint table_name, nint column_name);
    [TUnitName("JallaRel.IbDac.IBCCall")]
    public delegate void Tisc_blob_default_desc2(nint descriptor, nint table_name, nint column_name);
    [TUnitName("JallaRel.IbDac.IBCCall")]
    public delegate int Tisc_blob_gen_bpb(nint status_vector, nint to_descriptor, nint from_descriptor, ushort bpb_buffer_length, nint bpb_buffer, nint bpb_length);
    [TUnitName("JallaRel.IbDac.IBCCall")]
    public delegate int Tisc_blob_gen_bpb2(nint status_vector, nint to_descriptor, nint from_descriptor, ushort bpb_buffer_length, nint bpb_buffer, nint bpb_length);
    [TUnitName("JallaRel.IbDac.IBCCall")]
    public delegate int Tisc_blob_info(nint status_vector, nint blob_handle, short item_list_buffer_length, nint item_list_buffer, short result_buffer_length, nint result_buffer);
    [TUnitName("JallaRel.IbDac.IBCCall")]
    public delegate int Tisc_blob_lookup_desc(nint status_vector, nint db_handle, nint trans_handle, nint table_name, nint column_name, nint descriptor, nint global);
    [TUnitName("JallaRel.IbDac.IBCCall")]
    public delegate int Tisc_blob_lookup_desc2(nint status_vector, nint db_handle, nint trans_handle, nint table_name, nint column_name, nint descriptor, nint global);
    [TUnitName("JallaRel.IbDac.IBCCall")]
    public delegate int Tisc_blob_set_desc(nint status_vector, nint table_name, nint column_name, short subtype, short charset, short segment_size, nint descriptor);
    [TUnitName("JallaRel.IbDac.IBCCall")]
    public delegate int Tisc_blob_set_desc2(nint status_vector, nint table_name, nint column_name, short subtype, short charset, short segment_size, nint descriptor);
    [TUnitName("JallaRel.IbDac.IBCCall")]
    public delegate int Tisc_cancel_blob(nint status_vector, nint blob_handle);
    [TUnitName("JallaRel.IbDac.IBCCall")]
    public delegate int Tisc_cancel_events(nint status_vector, nint db_handle, nint event_id);
    [TUnitName("JallaRel.IbDac.IBCCall")]
    public delegate int Tisc_close_blob(nint status_vector, nint blob_handle);
    [TUnitName("JallaRel.IbDac.IBCCall")]
    public delegate int Tisc_commit_retaining(nint status_vector, nint tran_handle);
    [TUnitName("JallaRel.IbDac.IBCCall")]
    public delegate int Tisc_commit_transaction(nint status_vector, nint tran_handle);
    [TUnitName("JallaRel.IbDac.IBCCall")]
    public delegate int Tisc_create_blob2(nint status_vector, nint db_handle, nint tran_handle, nint blob_handle, nint blob_id, short bpb_length, byte[] bpb_address);
    [TUnitName("JallaRel.IbDac.IBCCall")]
    public delegate int Tisc_database_info(nint status_vector, nint db_handle, short item_list_buffer_length, nint item_list_buffer, short result_buffer_length, nint result_buffer);
    [TUnitName("JallaRel.IbDac.IBCCall")]
    public delegate void Tisc_decode_date(nint ib_date, ref TCTimeStructure tm_date);
    [TUnitName("JallaRel.IbDac.IBCCall")]
    public delegate void TISC_CALLBACK(nint P, short Length, nint Updated);
}
