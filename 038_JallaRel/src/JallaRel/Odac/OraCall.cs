/*
 * Declares delegate types whose signatures fix how each argument crosses into native code, and
 * every one carries TUnitName for the OraCall unit. Pointer arguments are plain IntPtr, so the
 * caller allocates, owns and keeps alive any memory they point to for as long as the native side
 * may use it. String parameters without a marshalling attribute use the default ANSI delegate
 * marshalling and go in as null-terminated copies. Ref parameters are copied in and then written
 * back after the call. Most string arguments sit next to an explicit length argument, which the
 * caller must keep consistent with the string.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Delphi;
using JallaRel.Dac;

namespace JallaRel.Odac;

/// <summary>
/// Differs from _obndra by a leading byte opcode, a context pointer pvctx in place of progv, and
/// four skip ints; maxsiz is unsigned while the other sizes are signed ints.
/// </summary>
[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _obindps(IntPtr cursor, byte opcode, string sqlvar, int sqlvl, IntPtr pvctx, int progvl, int ftype,
    int scale, IntPtr indp, IntPtr alen, IntPtr arcode, int pv_skip, int ind_skip, int alen_skip, int rc_skip,
    uint maxsiz, IntPtr cursiz, IntPtr fmt, int fmtl, int fmtt);

/// <summary>
/// cursiz is a raw pointer rather than a ref, so any value stored there lands straight in
/// caller-owned memory with no marshaller copy-back.
/// </summary>
[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _obndra(IntPtr cursor, string sqlvar, int sqlvl, IntPtr progv, int progvl, int ftype, int scale,
    IntPtr indp, IntPtr alen, IntPtr arcode, uint maxsiz, IntPtr cursiz, IntPtr fmt, int fmtl, int fmtt);

/// <summary>
/// Selects the target by number sqlvn instead of by name, and here fmt is a marshalled string,
/// while _obndra and _obndrv take fmt as a raw IntPtr.
/// </summary>
[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _obndrn(IntPtr cursor, int sqlvn, IntPtr progv, int progvl, int ftype, int scale, IntPtr indp,
    string fmt, int fmtl, int fmtt);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _obndrv(IntPtr cursor, string sqlvar, int sqlvl, IntPtr progv, int progvl, int ftype, int scale,
    IntPtr indp, IntPtr fmt, int fmtl, int fmtt);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _obreak(IntPtr lda);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _ocan(IntPtr cursor);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _oclose(IntPtr cursor);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _ocof(IntPtr lda);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _ocom(IntPtr lda);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _ocon(IntPtr lda);

/// <summary>
/// rlen and rcode are raw pointers, so the caller supplies writable memory behind them; bufl is a
/// signed int, so a buffer size above int.MaxValue cannot be expressed.
/// </summary>
[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _odefin(IntPtr cursor, int pos, IntPtr buf, int bufl, int ftype, int scale, IntPtr indp,
    IntPtr fmt, int fmtl, int fmtt, IntPtr rlen, IntPtr rcode);

/// <summary>
/// The byte opcode and bufctx replace buf, and the four skip ints follow rlen and rcode in the same
/// order as in _obindps.
/// </summary>
[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _odefinps(IntPtr cursor, byte opcode, int pos, IntPtr bufctx, int bufl, int ftype, int scale,
    IntPtr indp, IntPtr fmt, int fmtl, int fmtt, IntPtr rlen, IntPtr rcode, int pv_skip, int ind_skip, int alen_skip,
    int rc_skip);

/// <summary>
/// Each descriptive output is a ref, copied back after the call; dbtype, prec, scale and nullok
/// come back as 16-bit shorts, and cbufl passes in whatever the caller set before taking the native
/// value.
/// </summary>
[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _odescr(IntPtr cursor, int pos, ref int dbsize, ref short dbtype, IntPtr cbuf, ref int cbufl,
    ref int dsize, ref short prec, ref short scale, ref short nullok);

/// <summary>
/// Every per-argument output array is a raw IntPtr whose memory the caller supplies, and only
/// arrsiz is a ref, so its value goes in with the call and the native result is copied back.
/// </summary>
[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _odessp(IntPtr lda, string objnam, int onlen, IntPtr rsv1, int rsv1ln, IntPtr rsv2,
    int rsv2ln, IntPtr ovrld, IntPtr pos, IntPtr level, IntPtr argnam, IntPtr arnlen, IntPtr dtype, IntPtr defsup,
    IntPtr mode, IntPtr dtsiz, IntPtr prec, IntPtr scale, IntPtr radix, IntPtr spare, ref uint arrsiz);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _oerhms(IntPtr lda, short rcode, IntPtr buf, int bufsiz);

/// <summary>
/// Unlike _oerhms, no buffer size is passed, so buf must already be large enough for whatever the
/// native side writes.
/// </summary>
[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _oermsg(short rcode, IntPtr buf);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _oexec(IntPtr cursor);

/// <summary>
/// nrows is unsigned, while the neighbouring _oexn and _ofen take signed counts; cancel and exact
/// are plain ints, so no bool marshalling applies.
/// </summary>
[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _oexfet(IntPtr cursor, uint nrows, int cancel, int exact);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _oexn(IntPtr cursor, int iters, int rowoff);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _ofen(IntPtr cursor, int nrows);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _ofetch(IntPtr cursor);

/// <summary>
/// retl is a raw pointer, so the returned length is written into caller memory instead of being
/// copied back like a ref.
/// </summary>
[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _oflng(IntPtr cursor, int pos, IntPtr buf, int bufl, int dtype, IntPtr retl, int offset);

/// <summary>
/// All four outputs are ref, so piecep, ctxpp, iterp and indexp are copied back into the caller's
/// variables after the call returns.
/// </summary>
[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _ogetpi(IntPtr cursor, ref byte piecep, ref IntPtr ctxpp, ref uint iterp, ref uint indexp);

/// <summary>
/// retTagInfo comes back as a native pointer owned by the session, and the ref LongBool output is
/// marshalled back by the runtime; retTagInfo_len gives the length of the returned text.
/// </summary>
[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCISessionGet(IntPtr envhp, IntPtr errhp, ref IntPtr svchp, IntPtr authhp, string poolName, uint poolName_len, string tagInfo,
    uint tagInfo_len, ref IntPtr retTagInfo, ref uint retTagInfo_len, ref LongBool found, uint mode);

/// <summary>
/// poolName and poolNameLen are ref outputs that hand back a pointer and a length instead of a
/// managed string, so the caller reads the text from poolName using poolNameLen itself.
/// </summary>
[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCISessionPoolCreate(IntPtr envhp, IntPtr errhp, IntPtr spoolhp, ref IntPtr poolName,
    ref uint poolNameLen, string connStr, uint connStrLen, uint sessMin, uint sessMax, uint sessIncr, string userid, uint useridLen,
    string password, uint passwordLen, uint mode);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCISessionPoolDestroy(IntPtr spoolhp, IntPtr errhp, uint mode);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCISessionRelease(IntPtr svchp, IntPtr errhp, string tag, uint tag_len, uint mode);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _ognfd(IntPtr lda, IntPtr fdp);

/// <summary>
/// iters and rowoff are unsigned here, unlike the signed iters and rowoff of _oexn.
/// </summary>
[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCIStmtExecute(IntPtr svchp, IntPtr stmtp, IntPtr errhp, uint iters, uint rowoff, IntPtr snap_in,
    IntPtr snap_out, uint mode);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCIStmtFetch(IntPtr stmtp, IntPtr errhp, uint nrows, ushort orientation, uint mode);

/// <summary>
/// Same shape as _OCIStmtFetch plus scrollOffset, the only signed count among its arguments.
/// </summary>
[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCIStmtFetch2(IntPtr stmtp, IntPtr errhp, uint nrows, ushort orientation, int scrollOffset,
    uint mode);

/// <summary>
/// Only hndlpp is a ref; htypep, in_outp, iterp, idxp and piecep are raw pointers into caller
/// memory.
/// </summary>
[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCIStmtGetPieceInfo(IntPtr stmtp, IntPtr errhp, ref IntPtr hndlpp, IntPtr htypep, IntPtr in_outp, IntPtr iterp,
    IntPtr idxp, IntPtr piecep);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCIStmtPrepare(IntPtr stmtp, IntPtr errhp, string stmt, uint stmt_len, uint language, uint mode);

/// <summary>
/// stmtp is ref, so the handle produced natively is copied back into the caller's variable; key and
/// key_len form the same string and length pair that _OCIStmtRelease takes.
/// </summary>
[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCIStmtPrepare2(IntPtr svchp, ref IntPtr stmtp, IntPtr errhp, string stmt, uint stmt_len, string key, uint key_len,
    uint language, uint mode);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCIStmtRelease(IntPtr stmtp, IntPtr errhp, string key, uint key_len, uint mode);

/// <summary>
/// htype is passed explicitly because hndlp is an untyped pointer; piece is a single byte, like the
/// piece of _osetpi and _ogetpi.
/// </summary>
[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCIStmtSetPieceInfo(IntPtr hndlp, uint htype, IntPtr errhp, IntPtr bufp, IntPtr alenp,
    byte piece, IntPtr indp, IntPtr rcodep);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCIStringAllocSize(IntPtr env, IntPtr err, IntPtr vs, IntPtr allocsize);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCIStringAssign(IntPtr env, IntPtr err, IntPtr rhs, ref IntPtr lhs);

/// <summary>
/// Unlike _OCIStringAssign, which takes rhs as a pointer and lhs by ref, this takes rhs as a
/// marshalled string with rhs_len and lhs as a raw pointer.
/// </summary>
[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCIStringAssignText(IntPtr env, IntPtr err, string rhs, uint rhs_len, IntPtr lhs);

/// <summary>
/// Returns the pointer itself instead of an int result and takes no error handle.
/// </summary>
[TUnitName("JallaRel.Odac.OraCall")]
public delegate IntPtr _OCIStringPtr(IntPtr env, IntPtr vs);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCIStringResize(IntPtr env, IntPtr err, uint new_size, IntPtr str);

/// <summary>
/// Returns the size directly as uint and, like _OCIStringPtr, takes no error handle.
/// </summary>
[TUnitName("JallaRel.Odac.OraCall")]
public delegate uint _OCIStringSize(IntPtr env, IntPtr vs);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCISubscriptionDisable(IntPtr subscrhp, IntPtr errhp, uint mode);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCISubscriptionEnable(IntPtr subscrhp, IntPtr errhp, uint mode);

/// <summary>
/// subscrhpp is ref so the handle comes back to the caller; count is a ushort, so it cannot exceed
/// 65535.
/// </summary>
[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCISubscriptionRegister(IntPtr svchp, ref IntPtr subscrhpp, ushort count, IntPtr errhp, uint mode);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCISubscriptionUnRegister(IntPtr svchp, IntPtr subscrhp, IntPtr errhp, uint mode);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCISvcCtxToLda(IntPtr srvhp, IntPtr errhp, IntPtr ldap);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCITableDelete(IntPtr env, IntPtr err, int index, IntPtr tbl);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCITableExists(IntPtr env, IntPtr err, IntPtr tbl, int index, IntPtr exists);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCITableFirst(IntPtr env, IntPtr err, IntPtr tbl, IntPtr index);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCITableLast(IntPtr env, IntPtr err, IntPtr tbl, IntPtr index);

/// <summary>
/// next_index and exists come back through ref, while _OCITablePrev below takes its matching
/// outputs as raw pointers, so the two neighbours are called differently.
/// </summary>
[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCITableNext(IntPtr env, IntPtr err, int index, IntPtr tbl, ref int next_index, ref int exists);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCITablePrev(IntPtr env, IntPtr err, int index, IntPtr tbl, IntPtr prev_index, IntPtr exists);

/// <summary>
/// size is a ref, copied back as an int after the call.
/// </summary>
[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCITableSize(IntPtr env, IntPtr err, IntPtr tbl, ref int size);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCITransCommit(IntPtr svchp, IntPtr errhp, uint flags);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCITransDetach(IntPtr svchp, IntPtr errhp, uint flags);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCITransForget(IntPtr svchp, IntPtr errhp, uint flags);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCITransPrepare(IntPtr svchp, IntPtr errhp, uint flags);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCITransRollback(IntPtr svchp, IntPtr errhp, uint flags);

/// <summary>
/// timeout is a ushort, so it tops out at 65535.
/// </summary>
[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCITransStart(IntPtr svchp, IntPtr errhp, ushort timeout, uint flags);

/// <summary>
/// schema_name and type_name go in as marshalled strings with their lengths, but version_name is a
/// raw pointer paired with v_length; tdo is ref, so the result pointer is copied back.
/// </summary>
[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCITypeByName(IntPtr env, IntPtr err, IntPtr svc, string schema_name, uint s_length,
    string type_name, uint t_length, IntPtr version_name, uint v_length, ushort pin_duration, int get_option, ref IntPtr tdo);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCITypeByRef(IntPtr env, IntPtr err, IntPtr type_ref, ushort pin_duration,
    int get_option, IntPtr tdo);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCIXMLTypeCreateFromSrc(IntPtr svchp, IntPtr errhp, ushort dur, byte src_type, IntPtr src_ptr,
    int ind, ref IntPtr retInstance);

/// <summary>
/// retval is a ref uint, so that result comes back separately from the int the call returns.
/// </summary>
[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCIXMLTypeExists(IntPtr errhp, IntPtr doc, string xpathexpr, uint xpathexpr_Len, string nsmap,
    uint nsmap_Len, ref uint retval);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCIXMLTypeExtract(IntPtr errhp, IntPtr doc, ushort dur, string xpathexpr, uint xpathexpr_Len,
    string nsmap, uint nsmap_Len, ref IntPtr retDoc);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCIXMLTypeGetDOM(IntPtr errhp, IntPtr doc, ushort dur, ref IntPtr retDom);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCIXMLTypeGetFromDOM(IntPtr errhp, IntPtr domdoc, ref IntPtr retXMLType);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCIXMLTypeGetSchema(IntPtr errhp, IntPtr doc, ref IntPtr schemadoc,
    ref IntPtr schemaURL, ref uint schemaURL_Len, ref IntPtr rootelem, ref uint rootelem_Len);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCIXMLTypeIsSchemaBased(IntPtr errhp, IntPtr doc, ref uint retval);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCIXMLTypeNew(IntPtr svchp, IntPtr errhp, ushort dur, string elname,
    uint elname_Len, string schemaURL, uint schemaURL_Len, ref IntPtr retInstance);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCIXMLTypeTransform(IntPtr errhp, ushort dur, IntPtr doc, IntPtr xsldoc,
    ref IntPtr retDoc);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OCIXMLTypeValidate(IntPtr errhp, IntPtr doc, string schemaURL, uint schemaURL_Len, ref uint retval);

/// <summary>
/// The three strings carry explicit LPStr marshalling with no length arguments, so each goes in as
/// a null-terminated ANSI copy; pCtxt is ref, so the native context pointer is copied back.
/// </summary>
[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OraMTSEnlCtxGet([MarshalAs(UnmanagedType.LPStr)] string lpUName, [MarshalAs(UnmanagedType.LPStr)] string lpPsswd,
    [MarshalAs(UnmanagedType.LPStr)] string lpDbnam, IntPtr pOCISvc, IntPtr errhp, uint dwFlags, ref IntPtr pCtxt);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OraMTSEnlCtxRel(IntPtr pCtxt);

/// <summary>
/// lpTrans is a managed interface, which the interop marshaller passes as an interface pointer by
/// default, so the object behind it must be reachable through COM interop.
/// </summary>
[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OraMTSJoinTxn(IntPtr svchp, ICRTransactionSC lpTrans);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OraMTSSvcEnlist(IntPtr OCISvc, IntPtr OCIErr, ICRTransactionSC lpTrans, int dwFlags);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OraMTSSvcGet([MarshalAs(UnmanagedType.LPStr)] string lpUName, [MarshalAs(UnmanagedType.LPStr)] string lpPsswd,
    [MarshalAs(UnmanagedType.LPStr)] string lpDbnam, ref IntPtr pOCISvc, ref IntPtr pOCIEnv, uint ConFlg);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _OraMTSSvcRel(IntPtr OCISvc);

/// <summary>
/// Unlike _olog, dbn and uid are raw pointers with separate lengths dbnl and uidl, so the caller
/// prepares that text in native memory itself.
/// </summary>
[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _oopen(IntPtr cursor, IntPtr lda, IntPtr dbn, int dbnl, int arsize, IntPtr uid, int uidl);

/// <summary>
/// cname is a marshalled string, but its length cnlen is a raw pointer, not an int as elsewhere.
/// </summary>
[TUnitName("JallaRel.Odac.OraCall")]
public delegate void _sqlld2(IntPtr lda, string cname, IntPtr cnlen);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate void _sqllda(IntPtr lda);

/// <summary>
/// uid, pswd and conn are each a marshalled string with its own int length; mode is the only
/// unsigned argument.
/// </summary>
[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _olog(IntPtr lda, IntPtr hda, string uid, int uidl,
    string pswd, int pswdl, string conn, int connl, uint mode);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _ologof(IntPtr lda);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _onbclr(IntPtr lda);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _onbset(IntPtr lda);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _onbtst(IntPtr lda);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _oopt(IntPtr cursor, int rbopt, int waitopt);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _oparse(IntPtr cursor, string sqlstm, int sqllen, int defflg, uint lngflg);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _opinit(uint mode);

[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _orol(IntPtr lda);

/// <summary>
/// lenp is ref uint, so the caller's length goes in and the value set natively is copied back after
/// the call.
/// </summary>
[TUnitName("JallaRel.Odac.OraCall")]
public delegate int _osetpi(IntPtr cursor, byte piece, IntPtr bufp, ref uint lenp);
