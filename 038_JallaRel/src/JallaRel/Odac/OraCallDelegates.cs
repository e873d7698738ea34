/*
 * Declares delegate types, one per OCI routine, each mirroring that routine's native parameter
 * list so a native entry point can be called through a typed .NET delegate. Handles, descriptors,
 * locators and caller-owned buffers travel as IntPtr. Out-parameters are ref values that the
 * native side writes back. Text is a string paired with an explicit length, because OCI takes
 * counted strings rather than relying on a terminator. Every delegate except _OCIClientVersion
 * returns the OCI int status, and details of a failure come from a separate _OCIErrorGet call on
 * the error handle passed in; the delegates share no state, so any required call order is the one
 * OCI itself imposes.
 */
namespace JallaRel.Odac;

using System;
using Borland.Delphi;

/// <summary>
/// Sets attribute attrtype on the handle trgthndlp, whose handle kind is trghndltyp, with the value
/// given as a string and size carrying its length; failures are recorded on errhp.
/// </summary>
public delegate int _OCIAttrSet3(IntPtr trgthndlp, uint trghndltyp, string attributep, uint size, uint attrtype, IntPtr errhp);
/// <summary>
/// Applies to a bind handle already produced by _OCIBindByName or _OCIBindByPos; each skip is the
/// byte stride between consecutive entries of the value, indicator, length and return-code arrays,
/// so binding an array of 24-byte structs uses 24 for pvskip.
/// </summary>
public delegate int _OCIBindArrayOfStruct(IntPtr bindp, IntPtr errhp, uint pvskip, uint indskip, uint alskip, uint rcskip);
/// <summary>
/// OCI binds by reference, so the memory behind valuep, indp, alenp and rcodep must stay valid and
/// unmoved until the statement executes; managed arrays need pinning or unmanaged copies. bindpp
/// receives the bind handle, and placeh_len is the length of placeholder.
/// </summary>
public delegate int _OCIBindByName(IntPtr stmtp, ref IntPtr bindpp, IntPtr errhp, string placeholder, int placeh_len, IntPtr valuep, int value_sz, ushort dty, IntPtr indp, IntPtr alenp, IntPtr rcodep, uint maxarr_len, IntPtr curelep, uint mode);
/// <summary>
/// Same contract as _OCIBindByName, but the placeholder is picked by position, counted from 1 in
/// statement order.
/// </summary>
public delegate int _OCIBindByPos(IntPtr stmtp, ref IntPtr bindpp, IntPtr errhp, uint position, IntPtr valuep, int value_sz, ushort dty, IntPtr indp, IntPtr alenp, IntPtr rcodep, uint maxarr_len, IntPtr curelep, uint mode);
/// <summary>
/// The callback pointers icbfp and ocbfp arrive as raw IntPtr values, so any delegate behind them
/// must be kept alive by the caller for as long as the statement can invoke them.
/// </summary>
public delegate int _OCIBindDynamic(IntPtr bindp, IntPtr errhp, IntPtr ictxp, IntPtr icbfp, IntPtr octxp, IntPtr ocbfp);
public delegate int _OCIBindObject(IntPtr bindp, IntPtr errhp, IntPtr otype, IntPtr pgvpp, IntPtr pvszsp, IntPtr indpp, IntPtr indszp);
public delegate int _OCIBreak(IntPtr hndlp, IntPtr errhp);
public delegate int _OCICacheFlush(IntPtr env, IntPtr err, IntPtr svc, IntPtr context, TGetFlushRef get, ref IntPtr @ref);
public delegate int _OCICacheFree(IntPtr env, IntPtr err, IntPtr svc);
public delegate int _OCICacheRefresh(IntPtr env, IntPtr err, IntPtr svc, int option, IntPtr context, TGetRefreshRef get, ref IntPtr @ref);
public delegate int _OCICacheUnmark(IntPtr env, IntPtr err, IntPtr svc);
public delegate int _OCICacheUnpin(IntPtr env, IntPtr err, IntPtr svc);
/// <summary>
/// Returns nothing and takes no error handle; the client library writes its five version components
/// straight into the ref integers.
/// </summary>
public delegate void _OCIClientVersion(ref int major_version, ref int minor_version, ref int update_num, ref int patch_num, ref int port_update_num);
public delegate int _OCICollAppend(IntPtr env, IntPtr err, IntPtr elem, IntPtr elemind, IntPtr coll);
public delegate int _OCICollAssign(IntPtr env, IntPtr err, IntPtr rhs, IntPtr lhs);
public delegate int _OCICollAssignElem(IntPtr env, IntPtr err, int index, IntPtr elem, IntPtr elemind, IntPtr coll);
/// <summary>
/// exists receives nonzero when an element is present at index; elem and elemind receive pointers
/// into the collection's own storage rather than copies.
/// </summary>
public delegate int _OCICollGetElem(IntPtr env, IntPtr err, IntPtr coll, int index, ref int exists, ref IntPtr elem, ref IntPtr elemind);
public delegate int _OCICollMax(IntPtr env, IntPtr coll);
public delegate int _OCICollSize(IntPtr env, IntPtr err, IntPtr coll, ref int size);
public delegate int _OCICollTrim(IntPtr env, IntPtr err, int trim_num, IntPtr coll);
public delegate int _OCIDOMFree(IntPtr errhp, IntPtr domdoc);
public delegate int _OCIDateAssign(IntPtr err, IntPtr from, IntPtr todate);
/// <summary>
/// fmt_length is a byte, so a format string longer than 255 characters cannot be described through
/// this delegate.
/// </summary>
public delegate int _OCIDateFromText(IntPtr err, string date_str, uint d_str_length, string fmt, byte fmt_length, string lang_name, uint lang_length, IntPtr date);
public delegate int _OCIDateGetDate(IntPtr date, IntPtr year, IntPtr month, IntPtr day);
public delegate int _OCIDateGetTime(IntPtr date, IntPtr hour, IntPtr min, IntPtr sec);
public delegate int _OCIDateSetDate(IntPtr date, short year, byte month, byte day);
public delegate int _OCIDateSetTime(IntPtr date, byte hour, byte min, byte sec);
public delegate int _OCIDateTimeAssign(IntPtr hndl, IntPtr err, IntPtr src, IntPtr dst);
public delegate int _OCIDateTimeCheck(IntPtr hndl, IntPtr err, IntPtr date, ref uint valid);
public delegate int _OCIDateTimeCompare(IntPtr hndl, IntPtr err, IntPtr date1, IntPtr date2, ref int result);
/// <summary>
/// Fills an already allocated datetime descriptor from parts; fsec carries fractional seconds and
/// timezone is a counted string whose length is timezone_length.
/// </summary>
public delegate int _OCIDateTimeConstruct(IntPtr hndl, IntPtr err, IntPtr datetime, short year, byte month, byte day, byte hour, byte min, byte sec, uint fsec, string timezone, int timezone_length);
public delegate int _OCIDateTimeFromText(IntPtr hndl, IntPtr err, string date_str, int d_str_length, string fmt, byte fmt_length, IntPtr lang_name, int lang_length, IntPtr date);
public delegate int _OCIDateTimeGetDate(IntPtr hndl, IntPtr err, IntPtr date, ref short year, ref byte month, ref byte day);
public delegate int _OCIDateTimeGetTime(IntPtr hndl, IntPtr err, IntPtr datetime, ref byte hour, ref byte minute, ref byte sec, ref uint fsec);
public delegate int _OCIDateTimeGetTimeZoneName(IntPtr hndl, IntPtr err, IntPtr datetime, IntPtr buf, ref uint buflen);
public delegate int _OCIDateTimeGetTimeZoneOffset(IntPtr hndl, IntPtr err, IntPtr datetime, ref sbyte hour, ref sbyte minute);
/// <summary>
/// buf_size is in-out: on entry the capacity of the unmanaged buffer buf, on return the number of
/// bytes written.
/// </summary>
public delegate int _OCIDateTimeToText(IntPtr hndl, IntPtr err, IntPtr date, string fmt, byte fmt_length, byte fsprec, IntPtr lang_name, int lang_length, ref uint buf_size, IntPtr buf);
public delegate int _OCIDateToText(IntPtr err, IntPtr date, string fmt, byte fmt_length, string lang_name, uint lang_length, IntPtr buf_size, string buf);
public delegate int _OCIDefineArrayOfStruct(IntPtr defnp, IntPtr errhp, uint pvskip, uint indskip, uint rlskip, uint rcskip);
/// <summary>
/// Like binds, define buffers are used by reference, so valuep, indp, rlenp and rcodep must remain
/// valid through every fetch that fills them.
/// </summary>
public delegate int _OCIDefineByPos(IntPtr stmtp, ref IntPtr defnpp, IntPtr errhp, uint position, IntPtr valuep, int value_sz, ushort dty, IntPtr indp, IntPtr rlenp, IntPtr rcodep, uint mode);
public delegate int _OCIDefineDynamic(IntPtr defnp, IntPtr errhp, IntPtr octxp, IntPtr ocbfp);
public delegate int _OCIDefineObject(IntPtr defnp, IntPtr errhp, IntPtr otype, IntPtr pgvpp, IntPtr pvszsp, IntPtr indpp, IntPtr indszp);
/// <summary>
/// The description is written into dschp, a describe handle that must already have been allocated
/// with _OCIHandleAlloc.
/// </summary>
public delegate int _OCIDescribeAny(IntPtr svchp, IntPtr errhp, IntPtr objptr, uint objnm_len, byte objptr_typ, byte info_level, byte objtyp, IntPtr dschp);
/// <summary>
/// descpp receives the new descriptor; it should be released with _OCIDescriptorFree using the same
/// dtype.
/// </summary>
public delegate int _OCIDescriptorAlloc(IntPtr parenth, ref IntPtr descpp, uint dtype, int xtramem_sz, IntPtr usrmempp);
public delegate int _OCIDescriptorFree(IntPtr descp, uint dtype);
public delegate int _OCIDirPathAbort(IntPtr dpctx, IntPtr errhp);
public delegate int _OCIDirPathColArrayEntryGet(IntPtr dpca, IntPtr errhp, uint rownum, ushort colIdx, ref IntPtr cvalpp, uint clenp, IntPtr cflgp);
/// <summary>
/// Stores one column entry of row rownum: clen bytes at cvalp, with cflg flagging that entry.
/// </summary>
public delegate int _OCIDirPathColArrayEntrySet(IntPtr dpca, IntPtr errhp, uint rownum, ushort colIdx, IntPtr cvalp, uint clen, byte cflg);
public delegate int _OCIDirPathColArrayReset(IntPtr dpca, IntPtr errhp);
public delegate int _OCIDirPathColArrayRowGet(IntPtr dpca, IntPtr errhp, uint rownum, ref IntPtr cvalppp, ref IntPtr clenpp, IntPtr cflgpp);
/// <summary>
/// Converts rowcnt rows starting at row rowoff of the column array into the stream, which is then
/// handed to _OCIDirPathLoadStream.
/// </summary>
public delegate int _OCIDirPathColArrayToStream(IntPtr dpca, IntPtr dpctx, IntPtr dpstr, IntPtr errhp, uint rowcnt, uint rowoff);
public delegate int _OCIDirPathFinish(IntPtr dpctx, IntPtr errhp);
public delegate int _OCIDirPathLoadStream(IntPtr dpctx, IntPtr dpstr, IntPtr errhp);
/// <summary>
/// Starts a direct path load on the prepared context; rows then go through
/// _OCIDirPathColArrayEntrySet, _OCIDirPathColArrayToStream and _OCIDirPathLoadStream, the Reset
/// calls make the arrays and stream reusable for the next batch, and the load ends with
/// _OCIDirPathFinish or _OCIDirPathAbort.
/// </summary>
public delegate int _OCIDirPathPrepare(IntPtr dpctx, IntPtr svchp, IntPtr errhp);
public delegate int _OCIDirPathStreamReset(IntPtr dpstr, IntPtr errhp);
/// <summary>
/// Creates the environment in one call; envhpp receives the handle, and the three allocator
/// pointers may be IntPtr.Zero to keep the library's own memory routines.
/// </summary>
public delegate int _OCIEnvCreate(ref IntPtr envhpp, uint mode, IntPtr ctxp, IntPtr malocfp, IntPtr ralocfp, IntPtr mfreefp, int xtramemsz, IntPtr usrmempp);
/// <summary>
/// Pairs with _OCIInitialize, which has to run first; _OCIEnvCreate performs both steps in one
/// call.
/// </summary>
public delegate int _OCIEnvInit(ref IntPtr envhpp, uint mode, int xtramemsz, IntPtr usrmempp);
/// <summary>
/// recordno counts from 1; errcodep receives the error number and bufp, an unmanaged buffer of
/// bufsiz bytes, receives the message text. htype tells whether hndlp is an error or an environment
/// handle.
/// </summary>
public delegate int _OCIErrorGet(IntPtr hndlp, uint recordno, IntPtr sqlstate, ref int errcodep, IntPtr bufp, uint bufsiz, uint htype);
public delegate int _OCIExtProcGetEnv(IntPtr with_context, ref IntPtr envh, ref IntPtr svch, ref IntPtr errh);
public delegate int _OCIExtProcRaiseExcpWithMsg(IntPtr with_context, int errnum, string errmsg, int msglen);
/// <summary>
/// hndlpp receives a handle of kind htype owned by parenth; it is released with _OCIHandleFree
/// passing the same htype.
/// </summary>
public delegate int _OCIHandleAlloc(IntPtr parenth, ref IntPtr hndlpp, uint htype, int xtramem_sz, IntPtr usrmempp);
public delegate int _OCIHandleFree(IntPtr hndlp, uint htype);
public delegate int _OCIInitialize(uint mode, IntPtr ctxp, IntPtr malocfp, IntPtr ralocfp, IntPtr mfreefp);
public delegate int _OCIIntervalAssign(IntPtr hndl, IntPtr err, IntPtr ininter, IntPtr outinter);
public delegate int _OCIIntervalCheck(IntPtr hndl, IntPtr err, IntPtr interval, ref uint valid);
public delegate int _OCIIntervalCompare(IntPtr hndl, IntPtr err, IntPtr inter1, IntPtr inter2, ref int result);
public delegate int _OCIIntervalFromNumber(IntPtr hndl, IntPtr err, IntPtr interval, IntPtr number);
public delegate int _OCIIntervalFromText(IntPtr hndl, IntPtr err, string inpstr, int str_len, IntPtr result);
/// <summary>
/// All five day-to-second parts are written back through the ref integers from the interval
/// descriptor result.
/// </summary>
public delegate int _OCIIntervalGetDaySecond(IntPtr hndl, IntPtr err, ref int dy, ref int hr, ref int mm, ref int ss, ref int fsec, IntPtr result);
public delegate int _OCIIntervalGetYearMonth(IntPtr hndl, IntPtr err, ref int yr, ref int mnth, IntPtr result);
public delegate int _OCIIntervalSetDaySecond(IntPtr hndl, IntPtr err, int dy, int hr, int mm, int ss, int fsec, IntPtr result);
public delegate int _OCIIntervalSetYearMonth(IntPtr hndl, IntPtr err, int yr, int mnth, IntPtr result);
/// <summary>
/// lfprec and fsprec set the leading-field and fractional-second precision of the text; resultlen
/// receives the length written into buffer.
/// </summary>
public delegate int _OCIIntervalToText(IntPtr hndl, IntPtr err, IntPtr inter, byte lfprec, byte fsprec, IntPtr buffer, int buflen, ref int resultlen);
public delegate int _OCILdaToSvcCtx(ref IntPtr svchpp, IntPtr errhp, IntPtr ldap);
public delegate int _OCILobAppend(IntPtr svchp, IntPtr errhp, IntPtr dst_locp, IntPtr src_locp);
public delegate int _OCILobAssign(IntPtr envhp, IntPtr errhp, IntPtr src_locp, ref IntPtr dst_locpp);
public delegate int _OCILobCharSetForm(IntPtr envhp, IntPtr errhp, IntPtr locp, ref byte csfrm);
public delegate int _OCILobCharSetId(IntPtr envhp, IntPtr errhp, IntPtr locp, IntPtr csid);
public delegate int _OCILobCopy(IntPtr svchp, IntPtr errhp, IntPtr dst_locp, IntPtr src_locp, uint amount, uint dst_offset, uint src_offset);
public delegate int _OCILobCreateTemporary(IntPtr svchp, IntPtr errhp, IntPtr locp, ushort csid, byte csfrm, byte lobtype, int cache, ushort duration);
public delegate int _OCILobDisableBuffering(IntPtr svchp, IntPtr errhp, IntPtr locp);
public delegate int _OCILobEnableBuffering(IntPtr svchp, IntPtr errhp, IntPtr locp);
public delegate int _OCILobErase(IntPtr svchp, IntPtr errhp, IntPtr locp, IntPtr amount, uint offset);
public delegate int _OCILobFileClose(IntPtr svchp, IntPtr errhp, IntPtr filep);
public delegate int _OCILobFileExists(IntPtr svchp, IntPtr errhp, IntPtr filep, ref int flag);
public delegate int _OCILobFileGetName(IntPtr envhp, IntPtr errhp, IntPtr filep, IntPtr dir_alias, IntPtr d_length, IntPtr filename, IntPtr f_length);
public delegate int _OCILobFileIsOpen(IntPtr svchp, IntPtr errhp, IntPtr filep, ref int flag);
public delegate int _OCILobFileOpen(IntPtr svchp, IntPtr errhp, IntPtr filep, byte mode);
public delegate int _OCILobFileSetName(IntPtr envhp, IntPtr errhp, IntPtr filepp, string dir_alias, ushort d_length, string filename, ushort f_length);
public delegate int _OCILobFlushBuffer(IntPtr svchp, IntPtr errhp, IntPtr locp, uint flag);
public delegate int _OCILobFreeTemporary(IntPtr svchp, IntPtr errhp, IntPtr locp);
/// <summary>
/// lenp receives the LOB length as a 32-bit value; _OCILobRead2 is the variant that uses 64-bit
/// amounts and offsets.
/// </summary>
public delegate int _OCILobGetLength(IntPtr svchp, IntPtr errhp, IntPtr locp, ref uint lenp);
public delegate int _OCILobIsEqual(IntPtr envhp, IntPtr x, IntPtr y, IntPtr is_equal);
/// <summary>
/// is_temporary is written back through the LongBool type that the Borland.Delphi import brings in.
/// </summary>
public delegate int _OCILobIsTemporary(IntPtr envhp, IntPtr errhp, IntPtr locp, ref LongBool is_temporary);
public delegate int _OCILobLoadFromFile(IntPtr svchp, IntPtr errhp, IntPtr dst_locp, IntPtr src_locp, uint amount, uint dst_offset, uint src_offset);
public delegate int _OCILobLocatorIsInit(IntPtr envhp, IntPtr errhp, IntPtr locp, ref int is_initialized);
/// <summary>
/// amtp is in-out: the amount requested on entry and the amount actually read on return; bufp is an
/// unmanaged buffer of bufl bytes.
/// </summary>
public delegate int _OCILobRead(IntPtr svchp, IntPtr errhp, IntPtr locp, ref uint amtp, uint offset, IntPtr bufp, uint bufl, IntPtr ctxp, IntPtr cbfp, ushort csid, byte csfrm);
/// <summary>
/// Carries byte and character amounts separately as 64-bit values, and piece selects whole or
/// piecewise reading.
/// </summary>
public delegate int _OCILobRead2(IntPtr svchp, IntPtr errhp, IntPtr locp, ref long byte_amtp, ref long char_amtp, long offset, IntPtr bufp, long bufl, byte piece, IntPtr ctxp, IntPtr cbfp, ushort csid, byte csfrm);
public delegate int _OCILobTrim(IntPtr svchp, IntPtr errhp, IntPtr locp, uint newlen);
/// <summary>
/// piece selects whole or piecewise writing, and amtp returns how much was written.
/// </summary>
public delegate int _OCILobWrite(IntPtr svchp, IntPtr errhp, IntPtr locp, ref uint amtp, uint offset, IntPtr bufp, uint bufl, byte piece, IntPtr ctxp, IntPtr cbfp, ushort csid, byte csfrm);
public delegate int _OCINumberAssign(IntPtr err, IntPtr from, IntPtr tonum);
public delegate int _OCINumberCmp(IntPtr err, IntPtr number1, IntPtr number2, ref int result);
/// <summary>
/// inum_length is how many bytes are read from inum, so 8 covers the whole long; inum_s_flag says
/// whether they are read as signed or unsigned.
/// </summary>
public delegate int _OCINumberFromInt(IntPtr err, ref long inum, uint inum_length, uint inum_s_flag, IntPtr number);
public delegate int _OCINumberFromReal(IntPtr err, ref double rnum, uint rnum_length, IntPtr number);
public delegate int _OCINumberFromText(IntPtr err, string str, uint str_length, string fmt, uint fmt_length, string nls_params, uint nls_p_length, IntPtr number);
/// <summary>
/// rsl_length must not exceed 8, since the result lands in a single long.
/// </summary>
public delegate int _OCINumberToInt(IntPtr err, IntPtr number, uint rsl_length, uint rsl_flag, ref long rsl);
public delegate int _OCINumberToReal(IntPtr err, IntPtr number, uint rsl_length, ref double rsl);
/// <summary>
/// buf_size is in-out: the capacity of buf on entry, the length of the formatted text on return.
/// </summary>
public delegate int _OCINumberToText(IntPtr err, IntPtr number, string fmt, uint fmt_length, string nls_params, uint nls_p_length, ref uint buf_size, IntPtr buf);
public delegate int _OCIObjectCopy(IntPtr env, IntPtr err, IntPtr svc, IntPtr source, IntPtr null_source, IntPtr target, IntPtr null_target, IntPtr tdo, ushort duration, byte option);
public delegate int _OCIObjectExists(IntPtr env, IntPtr err, IntPtr ins, ref int exist);
public delegate int _OCIObjectFlush(IntPtr env, IntPtr err, IntPtr pobject);
public delegate int _OCIObjectFree(IntPtr env, IntPtr err, IntPtr instance, ushort flags);
public delegate int _OCIObjectGetAttr(IntPtr env, IntPtr err, IntPtr instance, IntPtr null_struct, IntPtr tdo, IntPtr namesp, IntPtr lengths, uint name_count, IntPtr indexes, uint index_count, IntPtr attr_null_status, IntPtr attr_null_structp, IntPtr attr_valuep, IntPtr attr_tdop);
public delegate int _OCIObjectGetInd(IntPtr env, IntPtr err, IntPtr instance, IntPtr null_structp);
public delegate int _OCIObjectGetObjectRef(IntPtr env, IntPtr err, IntPtr pobject, IntPtr object_ref);
public delegate int _OCIObjectGetProperty(IntPtr env, IntPtr err, IntPtr obj, byte propertyId, byte prop, IntPtr size);
public delegate int _OCIObjectGetTypeRef(IntPtr env, IntPtr err, IntPtr instance, IntPtr type_ref);
public delegate int _OCIObjectIsDirty(IntPtr env, IntPtr err, IntPtr ins, ref int dirty);
public delegate int _OCIObjectIsLocked(IntPtr env, IntPtr err, IntPtr ins, ref int @lock);
public delegate int _OCIObjectLock(IntPtr env, IntPtr err, IntPtr pobject);
public delegate int _OCIObjectMarkDelete(IntPtr env, IntPtr err, IntPtr instance);
public delegate int _OCIObjectMarkDeleteByRef(IntPtr env, IntPtr err, IntPtr object_ref);
public delegate int _OCIObjectMarkUpdate(IntPtr env, IntPtr err, IntPtr pobject);
public delegate int _OCIObjectNew(IntPtr env, IntPtr err, IntPtr svc, ushort typecode, IntPtr tdo, IntPtr table, ushort duration, int value, ref IntPtr instance);
/// <summary>
/// pobjectp receives the pinned object; each successful pin should be balanced by _OCIObjectUnpin.
/// </summary>
public delegate int _OCIObjectPin(IntPtr env, IntPtr err, IntPtr object_ref, IntPtr corhdl, int pin_option, ushort pin_duration, int lock_option, IntPtr pobjectp);
public delegate int _OCIObjectPinCountReset(IntPtr env, IntPtr err, IntPtr pobject);
public delegate int _OCIObjectPinTable(IntPtr env, IntPtr err, IntPtr svc, string schema_name, uint s_n_length, string object_name, uint o_n_length, IntPtr not_used, ushort pin_duration, ref IntPtr pobject);
public delegate int _OCIObjectRefresh(IntPtr env, IntPtr err, IntPtr pobject);
public delegate int _OCIObjectSetAttr(IntPtr env, IntPtr err, IntPtr instance, IntPtr null_struct, IntPtr tdo, IntPtr namesp, IntPtr lengths, uint name_count, IntPtr indexes, uint index_count, short null_status, IntPtr attr_null_struct, IntPtr attr_value);
public delegate int _OCIObjectUnmark(IntPtr env, IntPtr err, IntPtr pobject);
public delegate int _OCIObjectUnmarkByRef(IntPtr env, IntPtr err, IntPtr @ref);
public delegate int _OCIObjectUnpin(IntPtr env, IntPtr err, IntPtr pobject);
public delegate int _OCIPStreamClose(IntPtr errhp, IntPtr phOCIDescriptor);
public delegate int _OCIPStreamFromXMLType(IntPtr errhp, IntPtr phOCIDescriptor, IntPtr pobject, int res);
public delegate int _OCIPStreamRead(IntPtr errhp, IntPtr phOCIDescriptor, IntPtr pStr, ref long Len, int res);
/// <summary>
/// parmdpp receives the parameter descriptor at position pos, which counts from 1.
/// </summary>
public delegate int _OCIParamGet(IntPtr hndlp, uint htype, IntPtr errhp, ref IntPtr parmdpp, uint pos);
public delegate int _OCIPasswordChange(IntPtr svchp, IntPtr errhp, string user_name, uint usernm_len, string opasswd, uint opasswd_len, string npasswd, int npasswd_len, uint mode);
public delegate int _OCIPing(IntPtr svchp, IntPtr errhp, uint mode);
public delegate int _OCIRefAssign(IntPtr env, IntPtr err, IntPtr source, ref IntPtr target);
public delegate int _OCIRefClear(IntPtr env, IntPtr @ref);
public delegate int _OCIRefIsEqual(IntPtr env, IntPtr x, IntPtr y);
public delegate int _OCIRefIsNull(IntPtr env, IntPtr @ref);
/// <summary>
/// hex_length is in-out: the capacity of hex on entry, the length of the text written on return.
/// </summary>
public delegate int _OCIRefToHex(IntPtr env, IntPtr err, IntPtr @ref, IntPtr hex, ref uint hex_length);
/// <summary>
/// outbflp is in-out: the capacity of outbfp on entry, the length of the rowid text on return.
/// </summary>
public delegate int _OCIRowidToChar(IntPtr rowidDesc, IntPtr outbfp, ref ushort outbflp, IntPtr errhp);
/// <summary>
/// Must succeed on the server handle before _OCISessionBegin can open a session over it.
/// </summary>
public delegate int _OCIServerAttach(IntPtr srvhp, IntPtr errhp, string dblink, int dblink_len, uint mode);
public delegate int _OCIServerDetach(IntPtr srvhp, IntPtr errhp, uint mode);
/// <summary>
/// bufsz is the capacity of bufp, and hndltype names the kind of hndlp, either a service context or
/// a server handle.
/// </summary>
public delegate int _OCIServerVersion(IntPtr hndlp, IntPtr errhp, IntPtr bufp, uint bufsz, byte hndltype);
/// <summary>
/// credt selects how usrhp supplies credentials; the session must be closed with _OCISessionEnd
/// before the server is detached with _OCIServerDetach.
/// </summary>
public delegate int _OCISessionBegin(IntPtr svchp, IntPtr errhp, IntPtr usrhp, uint credt, uint mode);
public delegate int _OCISessionEnd(IntPtr svchp, IntPtr errhp, IntPtr usrhp, uint mode);
