/*
 * Drives one server-side cursor over a wire connection. N_288 scans the statement text to set the
 * statement kind in N_249 and collect named placeholders into N_245. N_289 describes the select
 * list into N_246, N_308 opens a cursor when needed and executes with binds, N_306 fetches into
 * the defines held in N_244, and N_310 closes the cursor. Each operation sets N_242 first, writes
 * a request through it, then loops over reply records keyed by a leading byte: 4 hands the rest to
 * N_260 or N_261 and returns, and 9 ends the loop. N_248, FStmtState and FStateParsed carry cursor
 * state between calls, so N_288 must run before N_308 fills and sends N_245.
 */
using Borland.Vcl;
using JallaRel.Odac;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;

namespace OraNet {
    /// <summary>
    /// Overrides N_190, N_195, N_197 and N_198 from N_143 so that attribute and column queries are
    /// answered from this cursor's own state, and every other code falls through to the base class.
    /// </summary>
    internal class N_150 : N_143 {
        /// <summary>
        /// Owning connection-side object. Its N_314 selects the wire layout (below or at least
        /// 8000), N_315 gates length prefixes on locator values, and N_316, N_317 and N_318 control
        /// string length caps and UTF-8 conversion. It also finishes replies through N_260/N_261
        /// and turns exceptions into result codes through N_340.
        /// </summary>
        internal N_152 N_241;
        internal N_26 N_242;
        internal N_180 N_243;
        /// <summary>
        /// N_244 holds defines (N_145, created by N_290), N_245 holds binds (N_144, created by
        /// N_288), and N_246 holds described columns (N_341, created by N_283/N_285). Each list
        /// owns its items, and N_258 frees them.
        /// </summary>
        internal TList N_244, N_245, N_246;
        internal string N_247;
        /// <summary>
        /// Server cursor number. Zero means no cursor is open, which makes N_289 and N_308 send an
        /// open request first and makes Dispose skip the close.
        /// </summary>
        internal int N_248;
        /// <summary>
        /// N_249 is the statement kind picked by N_288 (0 to 4, 8, 9 or 10) and read by N_280 and
        /// N_277. N_250 is compared with 3 and 47 in N_308 and used as an index into SQLCodeMap in
        /// N_195.
        /// </summary>
        internal ushort N_249, N_250;
        internal uint N_251;
        internal short N_252;
        /// <summary>
        /// N_253 is the row count for a fetch (set by N_306). N_254 is the iteration count for an
        /// execute, at least 1 (set by N_308). N_255 and N_256 are the output and input row
        /// counters that N_270 and N_268 advance, and N_277 resets both to 0 per round trip.
        /// </summary>
        internal uint N_253, N_254, N_255, N_256;
        internal TRowId81 N_257;

        /// <summary>
        /// False until the statement text has gone out with an execute. Once it is true, later
        /// executes send command 32 with empty text. N_288 and N_310 clear it.
        /// </summary>
        internal bool FStateParsed;
        /// <summary>
        /// Takes the value 1 after construction, close or a zero cursor number, FETCH_STARTED after
        /// a successful execute carrying bit 32, and FETCH_INITIAL when a fetch ends with 100 or
        /// throws. N_195 reports it for code 182.
        /// </summary>
        internal uint FStmtState;

        /// <summary>
        /// Frees every item, then empties the list so no freed item stays reachable. Each entry
        /// must be an N_143.
        /// </summary>
        internal void N_258(TList Items) {
            for (int i = 0; i < Items.Count; i++)
                (Items[i] as N_143).Free();
            Items.Clear();
        }

        /// <summary>
        /// Guards access to the network object. N_183 is handed out only when N_243.N_186 holds;
        /// otherwise N_418 is called with 12571 first.
        /// </summary>
        internal N_26 N_259() {
            if (!N_243.N_186)
                OraNet.Units.OraNet.N_417(12571);
            return N_243.N_183 as N_26;
        }

        /// <summary>
        /// Setting the number to 0 also resets FStmtState to 1. This way a cursor closed by the
        /// server (record 9 in N_265) or returned as null (N_270) drops back to its initial state.
        /// </summary>
        internal void SetCursorID(int Value) {
            N_248 = Value;
            if (N_248 == 0)
                FStmtState = 1;
        }

        internal N_26 Net => N_259();
        /// <summary>
        /// Both pass this cursor to N_241 to finish a reply. N_261 also hands back retCode, which
        /// N_277 checks to turn a no-data result into 100.
        /// </summary>
        protected internal int N_260(IntPtr N_194) => N_241.N_260(N_194, this);
        protected internal int N_261(IntPtr N_194, ref int retCode) => N_241.N_261(N_194, ref retCode, this);

        /// <summary>
        /// Open-cursor request: bytes 3, 2, 0, then N_57(true) and N_56(0). Its reply is read by
        /// N_263. The same 3, x, 0 prefix starts N_264, N_271, N_281, N_284 and N_286, with only
        /// the second byte differing.
        /// </summary>
        protected internal void N_262() {
            N_242.N_52(3);
            N_242.N_52(2);
            N_242.N_52(0);
            N_242.N_57(true);
            N_242.N_56(0);
        }

        /// <summary>
        /// Reads the open-cursor reply. Record 8 carries the new cursor number, record 4 returns
        /// the result of N_260, and record 9 ends the loop with 0. Any other byte is skipped, and
        /// reading continues.
        /// </summary>
        protected internal int N_263(IntPtr N_194) {
            bool l;
            int Result = 0;

            l = false;
            while (!l) {
                switch ((byte)N_242.N_67()) {
                    case 8:
                        // Goes through the property so that SetCursorID runs and a zero number
                        // also resets FStmtState.
                        CursorID = N_242.N_71();
                        break;
                    case 4:
                        Result = N_260(N_194);
                        return Result;
                    case 9:
                        l = true;
                        break;
                }
            }

            return Result;
        }

        /// <summary>
        /// Close request carrying the current cursor number. FStmtState is set to 1 before the
        /// reply is read, so it is already reset even if reading fails.
        /// </summary>
        protected internal void N_264() {
            N_242.N_52(3);
            N_242.N_52(8);
            N_242.N_52(0);
            N_242.N_55(N_248);

            FStmtState = 1;
        }

        /// <summary>
        /// Reads the close reply. Record 9 sets CursorID to 0 (and thus FStmtState to 1), record 4
        /// returns the result of N_260, and any other byte calls N_418(1).
        /// </summary>
        protected internal int N_265(IntPtr N_194) {
            byte k;
            bool x;
            int Result = 0;

            x = false;
            while (!x) {
                k = (byte)N_242.N_67();
                if (k == 4) {
                    Result = N_260(N_194);
                    break;
                } else if (k == 9) {
                    x = true;
                    CursorID = 0;
                } else
                    OraNet.Units.OraNet.N_418(1);
            }

            return Result;
        }

        /// <summary>
        /// Writes one column descriptor in the layout that N_267 reads: type code, flags, two zero
        /// bytes, length, array size and a zero, plus four extra fields when N_314 is at least
        /// 8000. N_280 calls it once per define and per bind before any row data.
        /// </summary>
        protected internal void N_266(N_201 Item) {
            byte Rec_Type = (byte)Item.N_203;
            int Length = Item.N_210;
            int ItemSize;

            // Flags start at 1. Type 0 replaces them with 128, type 23 adds 2, type 96 adds 32,
            // and any item with N_220 greater than 0 adds 64 (checked after this switch).
            byte flags = 1;
            switch (Rec_Type) {
                case 0:
                    flags = 128;
                    break;

                // Codes 2, 3 and 4 all go out as type 2 with a fixed length of 22.
                case 2:
                case 3:
                case 4:
                    Rec_Type = 2;
                    Length = 22;
                    break;

                // Goes out as type 1. For binds, the length comes from N_204 (set in N_308), is
                // reduced by one when above 1, and is capped at 65536. When N_316 is 871 or 873
                // and differs from N_317, it is also capped at N_318/3. Example: N_204 4001 gives
                // 4000, and with N_318 4000 the cap makes it 1333.
                case 5:
                    Rec_Type = 1;
                    if (Item is N_144)
                        Length = Item.N_204;
                    if (Length > 1)
                        Length--;
                    if (Item is N_144) {
                        if (Length > 65536)
                            Length = 65536;
                        if (N_241.N_316 == 871 ||
                        N_241.N_316 == 873) {
                            if (N_241.N_316 != N_241.N_317 &&
                            Length > N_241.N_318 / 3)
                                Length = N_241.N_318 / 3;
                        }
                    }
                    break;

                case 23:
                    flags |= 2;
                    break;

                case 96:
                    flags |= 32;
                    break;

                // Same steps as type 5 but sent as type 96, with caps of 65535 and N_318/3 minus
                // 1.
                case 97:
                    Rec_Type = 96;
                    if (Item is N_144)
                        Length = Item.N_204;
                    if (Length > 1)
                        Length--;
                    if (Item is N_144) {
                        if (Length > 65536)
                            Length = 65535;
                        if (N_241.N_316 == 871 ||
                        N_241.N_316 == 873) {
                            if (N_241.N_316 != N_241.N_317 &&
                            Length > N_241.N_318 / 3)
                                Length = N_241.N_318 / 3 - 1;
                        }
                    }
                    break;

                // Cursor-valued items go out as type 102 with length 1, whichever of the two codes
                // they carry.
                case 102:
                case 116:
                    Rec_Type = 102;
                    Length = 1;
                    break;

                case 112:
                case 113:
                    Length = 4;
                    break;

                // These codes go out under different type numbers with fixed lengths. N_267 maps
                // the received numbers back to the original codes.
                case 187:
                    Rec_Type = 180;
                    Length = 11;
                    break;

                case 188:
                    Rec_Type = 181;
                    Length = 13;
                    break;

                case 232:
                    Rec_Type = 231;
                    Length = 11;
                    break;

                case 189:
                    Rec_Type = 182;
                    Length = 5;
                    break;

                case 190:
                    Rec_Type = 183;
                    Length = 11;
                    break;
            }

            // N_220 is the bind array length. Any value above zero marks an array and is sent as
            // the item size.
            ItemSize = (int)Item.N_220;
            if (ItemSize > 0)
                flags |= 64;

            N_242.N_52(Rec_Type);
            N_242.N_52(flags);
            N_242.N_52(0);
            N_242.N_52(0);
            N_242.N_55(Length);
            N_242.N_55(ItemSize);
            N_242.N_55(0);
            // Servers at 8000 or above expect four more fields per descriptor. N_267 and N_277 use
            // the same threshold.
            if (N_241.N_314 >= 8000) {
                N_242.N_64(null);
                N_242.N_54(0);
                N_242.N_54(0);
                N_242.N_52(1);
            }
        }

        /// <summary>
        /// Reads one column descriptor in the layout N_266 writes and stores type, buffer size,
        /// flags, data length and scale on Item. Received type numbers 180, 181, 231, 182 and 183
        /// are mapped back to 187, 188, 232, 189 and 190. The result is 0 on every path shown.
        /// </summary>
        protected internal int N_267(N_201 Item) {
            byte Rec_Type = N_242.N_68();
            switch (Rec_Type) {
                case 180:
                    Rec_Type = 187;
                    break;
                case 181:
                    Rec_Type = 188;
                    break;
                case 231:
                    Rec_Type = 232;
                    break;
                case 182:
                    Rec_Type = 189;
                    break;
                case 183:
                    Rec_Type = 190;
                    break;
            }
            N_242.N_68();
            ushort data_len;
            byte scale;

            byte flags = N_242.N_68();
            // Type 2 carries its data length through N_70. Every other type uses a single N_68
            // read.
            if (Rec_Type == 2)
                data_len = N_242.N_70();
            else
                data_len = N_242.N_68();

            // A scale value follows only for the mapped codes 187, 188, 190 and 232, and only when
            // the data length is non-zero. Code 189 never reads one.
            if (Rec_Type >= 187 && Rec_Type < 189 || Rec_Type == 190 ||
            Rec_Type == 232) {
                if (data_len != 0)
                    scale = N_242.N_68();
                else
                    scale = 0;
            } else
                scale = 0;

            // Only the first of these three values is kept, as the item's buffer size in N_204.
            // The other two are read and dropped to stay aligned with the stream.
            int buf_size = N_242.N_71();
            N_242.N_71();
            N_242.N_71();

            if (N_241.N_314 >= 8000) {
                N_242.N_77();
                N_242.N_70();
                N_242.N_70();
                N_242.N_68();
            }

            Item.N_203 = Rec_Type;
            Item.N_204 = (ushort)buf_size;
            Item.N_205 = flags;
            Item.N_206 = (sbyte)data_len;
            Item.N_207 = scale;

            return 0;
        }

        /// <summary>
        /// Writes one input row, starting with byte 7. With no mask, every item is sent. With a
        /// mask, only positions whose byte has bit 32 set are sent, and positions index Items
        /// directly. N_256 selects the row for scalar items and advances once per call, so calling
        /// this N_254 times sends rows 0 through N_254-1.
        /// </summary>
        protected internal void N_268(TList Items, byte[] N_269) {
            int i, k, count, cursorId;
            ushort y;
            string StrValue;
            N_201 Item;
            e a = default(e);

            N_242.N_52(7);
            if (N_269 != null)
                k = N_269.Length;
            else
                k = Items.Count;
            for (i = 0; i < k; i++) {
                if (N_269 == null || (N_269[i] & 32) != 0) {
                    Item = Items[i] as N_201;
                    // Arrays write their element count and then that many values. A non-array item
                    // of type 0 writes nothing, and any other non-array item writes one value.
                    if (Item.N_220 > 0) {
                        N_242.N_55((int)Item.N_220);
                        count = (int)Item.N_220;
                    } else if (Item.N_203 == 0)
                        count = 0;
                    else
                        count = 1;

                    for (y = 0; y < count; y++) {
                        // Scalars step by the N_256 row using strides N_213 and N_214, while
                        // arrays step by element index. Example: N_256 2 and N_213 24 puts
                        // ValuePtr at N_209 plus 48.
                        if (Item.N_220 == 0) {
                            a.ValuePtr = Item.N_209 +
                                (int)(N_256 * Item.N_213);
                            a.IndPtr = Item.N_211 +
                                (int)(N_256 * Item.N_214);
                        } else {
                            a.ValuePtr = Item.N_209 + (int)(y * Item.N_213);
                            a.IndPtr = Item.N_211 + (int)(y * Item.N_214);
                        }
                        a.ItemSize = 0;

                        // The value is encoded when there is no indicator, when the indicator is
                        // 0, or when the type is 8, 24, 102 or 116 whatever the indicator says.
                        // Otherwise ItemData stays null and goes out with length 0.
                        if (a.IndPtr == IntPtr.Zero ||
                        Marshal.ReadInt16(a.IndPtr) == 0 ||
                        Item.N_203 == 8 || Item.N_203 == 24 ||
                        Item.N_203 == 102 || Item.N_203 == 116) {
                            switch (Item.N_203) {
                                case 1:
                                case 5:
                                case 96:
                                case 97:
                                    // When N_317 is 871, string values are re-encoded as UTF-8.
                                    // N_222 1000 reads UTF-16 with N_210/2 characters. Otherwise
                                    // ANSI text is read: types 1 and 96 take N_210 characters, and
                                    // types 5 and 97 read up to the terminator. Without 871, raw
                                    // bytes are taken up to the terminator and capped at N_210.
                                    if (N_241.N_317 == 871) {
                                        if (Item.N_222 == 1000) {
                                            StrValue = Marshal.PtrToStringUni(
                                                a.ValuePtr,
                                                Item.N_210 / 2);
                                            a.ItemData = Encoding.UTF8.GetBytes(
                                                StrValue);
                                            if (a.ItemData != null)
                                                a.ItemSize = a.ItemData.Length;
                                            else
                                                a.ItemSize = 0;
                                        } else {
                                            if (Item.N_203 == 1 ||
                                                    Item.N_203 == 96) {
                                                StrValue = Marshal
                                                    .PtrToStringAnsi(
                                                    a.ValuePtr, Item.N_210);
                                            } else {
                                                StrValue = Marshal
                                                    .PtrToStringAnsi(
                                                    a.ValuePtr);
                                            }
                                            a.ItemData = Encoding.UTF8.GetBytes(
                                                StrValue);
                                            if (a.ItemData != null)
                                                a.ItemSize = a.ItemData.Length;
                                            else
                                                a.ItemSize = 0;
                                        }
                                    } else {
                                        a.ItemSize = (int)JallaRel.Dac.Units.MemUtils.StrLen(
                                            a.ValuePtr);
                                        if (a.ItemSize > Item.N_210)
                                            a.ItemSize = Item.N_210;
                                        SetLength(ref a.ItemData, a.ItemSize);
                                        Marshal.Copy(a.ValuePtr,
                                            a.ItemData, 0, a.ItemSize);
                                    }
                                    break;

                                case 3:
                                    // Integers (4 bytes) and doubles (8 bytes) are converted to
                                    // wire form by the N_356 helpers.
                                    a.ItemData = N_356.N_358(N_356.bp.lp,
                                        Marshal.ReadInt32(a.ValuePtr), 4, 2);
                                    break;

                                case 4:
                                    a.ItemData = N_356.N_360(N_356.bp.lp,
                                        BitConverter.Int64BitsToDouble(
                                        Marshal.ReadInt64(a.ValuePtr)), 8);
                                    break;

                                case 6:
                                    // The first byte holds the length, and that many data bytes
                                    // follow it.
                                    a.ItemSize =
                                        Marshal.ReadByte(a.ValuePtr);
                                    SetLength(ref a.ItemData, a.ItemSize);
                                    Marshal.Copy(a.ValuePtr + 1,
                                        a.ItemData, 0, a.ItemSize);
                                    break;

                                case 102:
                                case 116:
                                    // The handle at N_209 leads to another N_150 whose cursor
                                    // number is sent as 0 alone, as 1 plus one byte below 256, or
                                    // as 2 plus a high and a low byte. Example: 300 becomes 2, 1,
                                    // 44. N_270 decodes the same form.
                                    cursorId = (JallaRel.Dac.Units.MemUtils
                                        .GetGCHandleTarget(Marshal.ReadIntPtr(
                                        Item.N_209)) as N_150).N_248;
                                    if (cursorId == 0) {
                                        SetLength(ref a.ItemData, 1);
                                        a.ItemData[0] = 0;    // NULL cursor
                                    } else if (cursorId < 256) {
                                        SetLength(ref a.ItemData, 2);
                                        a.ItemData[0] = 1;
                                        a.ItemData[1] = (byte)cursorId;
                                    } else {
                                        SetLength(ref a.ItemData, 3);
                                        a.ItemData[0] = 2;
                                        a.ItemData[1] = (byte)(cursorId >>
                                            8 & 0xFF);
                                        a.ItemData[2] = (byte)(cursorId &
                                            0xFF);
                                    }
                                    break;

                                case 8:
                                case 24:
                                    // Values of types 8 and 24 that fit in N_318 are streamed
                                    // here. Larger ones are sent by the second loop after every
                                    // other item in the row.
                                    if (Item.N_210 <= N_241.N_318) {
                                        WriteInBindData(this, ref a, Item);
                                    }
                                    break;

                                case 112:
                                case 113:
                                case 114:
                                    // The value handle leads to an N_344 whose N_345 bytes are
                                    // sent. An empty byte array becomes null. When N_315 is at
                                    // least 6, the length is written first, matching the length
                                    // prefix N_270 reads.
                                    a.ItemData = (JallaRel.Dac.Units.MemUtils
                                        .GetGCHandleTarget(Marshal
                                        .ReadIntPtr(a.ValuePtr))
                                        as N_344).N_345;
                                    if ((((a.ItemData != null) ?
                                    a.ItemData.Length : 0) == 0)) {
                                        a.ItemData = null;
                                    } else if (N_241.N_315 >= 6) {
                                        N_242.N_56((uint)a.ItemData.Length);
                                    }
                                    break;

                                case 187:
                                case 188:
                                case 232:
                                    a.ItemData = (JallaRel.Dac.Units.MemUtils
                                        .GetGCHandleTarget(Marshal
                                        .ReadIntPtr(a.ValuePtr))
                                        as N_364).N_365;
                                    break;

                                case 189:
                                case 190:
                                    a.ItemData = (JallaRel.Dac.Units.MemUtils
                                        .GetGCHandleTarget(Marshal
                                        .ReadIntPtr(a.ValuePtr))
                                        as N_404).N_365;
                                    break;

                                default:
                                    // A 16-bit actual length at N_212 takes priority, and the full
                                    // N_210 is used only when that pointer is zero.
                                    if (Item.N_212 != IntPtr.Zero) {
                                        a.ItemSize = Marshal.ReadInt16(
                                            Item.N_212);
                                    } else
                                        a.ItemSize = Item.N_210;
                                    SetLength(ref a.ItemData, a.ItemSize);
                                    Marshal.Copy(a.ValuePtr,
                                        a.ItemData,
                                        0, a.ItemSize);
                                    break;
                            }
                        } else
                            a.ItemData = null;

                        // Types 8 and 24 already wrote their own framing through WriteInBindData,
                        // so the generic write is skipped for them.
                        switch (Item.N_203) {
                            case 8:
                            case 24:
                                continue;
                        }

                        N_242.N_60(a.ItemData,
                            (a.ItemData != null)
                            ? a.ItemData.Length : 0);
                    }
                }
            }

            // Second pass that streams oversized values of types 8 and 24 after all other values
            // of the row.
            for (i = 0; i < k; i++) {
                if (N_269 == null || (N_269[i] & 32) != 0) {
                    if ((Items[i] as N_201).N_203 == 8 ||
                            (Items[i] as N_201).N_203 == 24) {
                        if ((Items[i] as N_201).N_210 > N_241.N_318) {
                            WriteInBindData(this, ref a, (Items[i] as N_201));
                        }
                    }
                }
            }

            N_256++;
        }

        /// <summary>
        /// Reads one output row into caller buffers. With a mask, only positions whose byte has bit
        /// 16 set are read. For arrays, an iteration count is read first, checked against N_220 and
        /// written to N_221. Scalars use the N_255 row, which advances once per call. Each value is
        /// clamped to its buffer, and its indicator and length are stored.
        /// </summary>
        protected internal bool N_270(TList Items, byte[] N_269) {
            IntPtr AlenPtr = IntPtr.Zero;
            IntPtr RCodePtr = IntPtr.Zero;
            IntPtr ValuePtr, IndPtr, LenPtr, StrPtr;
            string StrValue;
            N_201 Item;
            ushort i;
            int k, ItemNum, Iters, Size, Offset;
            short x;
            byte[] buf;
            byte Piece;
            uint Len;
            N_150 Cursor;
            N_344 Lob;

            if (N_269 != null)
                ItemNum = N_269.Length;
            else
                ItemNum = Items.Count;

            for (k = 0; k < ItemNum; k++) {
                if (N_269 == null || (N_269[k] & 16) != 0) {
                    Item = Items[k] as N_201;
                    if (Item.N_220 > 0) {
                        Iters = N_242.N_71();
                        // Counts outside 0 to N_220 call N_418(1), so no element is written past
                        // the caller's array.
                        if (Iters < 0 || (uint)Iters > Item.N_220)
                            OraNet.Units.OraNet.N_418(1);
                        if (Item.N_221 != IntPtr.Zero)
                            Marshal.WriteInt32(Item.N_221, Iters);
                    } else
                        Iters = 1;

                    i = 0;
                    while (i < Iters) {
                        if (Item.N_220 == 0) {
                            ValuePtr = Item.N_209 + (int)(N_255 * Item.N_213);
                            IndPtr = Item.N_211 + (int)(N_255 * Item.N_214);
                            LenPtr = Item.N_212 + (int)(N_255 * Item.N_215);
                        } else {
                            ValuePtr = Item.N_209 + (int)(i * Item.N_213);
                            IndPtr = Item.N_211 + (int)(i * Item.N_214);
                            LenPtr = Item.N_212 + (int)(i * Item.N_215);
                        }

                        // When N_315 is at least 6, locator types carry a length prefix. A zero
                        // length means only an indicator follows, so the element is finished
                        // without reading data.
                        if (Item.N_203 >= 112 && Item.N_203 < 115 &&
                        N_241.N_315 >= 6) {
                            Len = N_242.N_72();
                            if (Len == 0) {
                                x = N_242.N_69();
                                if (Item.N_211 != IntPtr.Zero)
                                    Marshal.WriteInt16(IndPtr, x);
                                i++;
                                continue;
                            }
                        }

                        buf = N_242.N_75(0, null);
                        Size = buf != null ? buf.Length : 0;
                        x = N_242.N_69();

                        // An empty value other than a long type gets indicator -1, unless the
                        // server sent 3105, which is kept.
                        if (Size <= 0 && Item.N_203 != 8 && Item.N_203 != 24) {
                            if (x != 3105)
                                x = -1;
                        } else {
                            switch (Item.N_203) {
                                case 1:
                                case 5:
                                case 96:
                                case 97:
                                    // UTF-8 from the server is copied as UTF-16, using two bytes
                                    // per character, capped at N_210, with two bytes kept for the
                                    // terminator on types 5 and 97. Example: N_210 20 and 15
                                    // characters gives 30, capped to 20, then 18, with the
                                    // terminator at byte 18.
                                    if (N_241.N_317 == 871) {
                                        if (Item.N_222 == 1000) {
                                            StrValue = Encoding.UTF8.GetString(buf);
                                            StrPtr = Marshal.StringToHGlobalUni(StrValue);
                                            Size = (StrValue != null ? StrValue.Length : 0) << 1;
                                            if (Size >= Item.N_210) {
                                                Size = Item.N_210;
                                                if (Item.N_203 == 5 || Item.N_203 == 97)
                                                    Size -= 2;
                                            }
                                            JallaRel.Dac.Units.MemUtils.CopyBuffer(StrPtr, ValuePtr, (uint)Size);
                                            if (Item.N_203 == 5 || Item.N_203 == 97)
                                                Marshal.WriteInt16(ValuePtr + Size, (short)0);
                                            Marshal.FreeHGlobal(StrPtr);
                                        } else {
                                            StrValue = Encoding.UTF8.GetString(buf);
                                            StrPtr = Marshal.StringToHGlobalAnsi(StrValue);
                                            Size = StrValue != null ? StrValue.Length : 0;
                                            if (Size >= Item.N_210) {
                                                Size = Item.N_210;
                                                if (Item.N_203 == 5 || Item.N_203 == 97)
                                                    Size--;
                                            }
                                            JallaRel.Dac.Units.MemUtils.CopyBuffer(StrPtr, ValuePtr, (uint)Size);
                                            if (Item.N_203 == 5 || Item.N_203 == 97)
                                                Marshal.WriteByte(ValuePtr + Size, (byte)0);
                                            Marshal.FreeHGlobal(StrPtr);
                                        }
                                    } else {
                                        // Raw bytes are capped at N_210, with one byte kept for
                                        // the terminator on types 5 and 97.
                                        if (Size >= Item.N_210) {
                                            Size = Item.N_210;
                                            if (Item.N_203 == 5 || Item.N_203 == 97)
                                                Size--;
                                        }
                                        Marshal.Copy(buf, 0, ValuePtr, Size);
                                        if (Item.N_203 == 5 || Item.N_203 == 97)
                                            Marshal.WriteByte(ValuePtr + Size, (byte)0);
                                    }
                                    break;

                                case 3:
                                    Marshal.WriteInt32(ValuePtr,
                                        (int)N_356.N_359(N_356.bp.lp, buf, 4, 2));
                                    break;

                                case 4:
                                    Marshal.WriteInt64(ValuePtr,
                                        BitConverter.DoubleToInt64Bits(
                                        N_356.N_361(N_356.bp.lp, buf, 8)));
                                    break;

                                case 6:
                                    // Capped at N_210 minus 1 so that the leading length byte
                                    // still fits. Example: N_210 10 and 12 received bytes stores 9
                                    // plus the length byte.
                                    if (Size >= Item.N_210)
                                        Size = Item.N_210 > 0 ? Item.N_210 - 1 : 0;
                                    Marshal.WriteByte(ValuePtr, (byte)Size);
                                    Marshal.Copy(buf, 0, ValuePtr + 1, Size);
                                    break;

                                case 102:
                                case 116:
                                    // Decodes the cursor number written in the N_268 form into the
                                    // N_150 behind the handle. A lone 0, or 0 followed by 0, means
                                    // a null cursor: its number becomes 0 and its indicator -1.
                                    // Other forms go to N_416. The returned cursor adopts N_241
                                    // and, when its number is non-zero, FETCH_STARTED.
                                    Cursor = JallaRel.Dac.Units.MemUtils.GetGCHandleTarget(
                                        Marshal.ReadIntPtr(ValuePtr)) as N_150;
                                    if (buf[0] == 1 && Size < 2 || buf[0] == 2 && Size < 3)
                                        OraNet.Units.OraNet.N_418(1);
                                    if (buf[0] == 1)
                                        Cursor.CursorID = buf[1];
                                    else if (buf[0] == 2)
                                        Cursor.CursorID = (buf[1] << 8) + buf[2];
                                    else if (Size == 2 && buf[0] == 0 && buf[1] == 0 ||
                                    Size == 1 && buf[0] == 0) {
                                        Cursor.CursorID = 0;
                                        x = -1;
                                    } else
                                        OraNet.Units.OraNet.N_416("Net error: maximum open cursors exceeded");
                                    Cursor.N_241 = N_241;
                                    if (Cursor.N_248 != 0)
                                        Cursor.FStmtState = FETCH_STARTED;
                                    break;

                                case 8:
                                case 24:
                                    // Long values go out through the callback in N_219:
                                    // TOCICallbackDefine for defines, TOCICallbackOutBind
                                    // otherwise. On each call the callback supplies a buffer and
                                    // its capacity via AlenPtr, and the copy is clamped to what
                                    // remains. The loop repeats until all Size bytes are
                                    // delivered. Under 871, type 8 is re-encoded first.
                                    if (Item.N_219 != null) {
                                        if (Item.N_203 == 8 && N_241.N_317 == 871) {
                                            StrValue = Encoding.UTF8.GetString(buf, 0, Size);
                                            if (Item.N_222 == 1000)
                                                buf = Encoding.Unicode.GetBytes(StrValue);
                                            else
                                                buf = Encoding.Default.GetBytes(StrValue);
                                            Size = buf != null ? buf.Length : 0;
                                        }
                                        Offset = 0;
                                        Piece = 0;
                                        do {
                                            if (Item is N_145)
                                                (Item.N_219 as TOCICallbackDefine).Invoke(Item.N_218,
                                                    Item.N_200, N_255, ref ValuePtr, ref AlenPtr,
                                                    ref Piece, ref IndPtr, ref RCodePtr);
                                            else
                                                (Item.N_219 as TOCICallbackOutBind).Invoke(Item.N_218,
                                                    Item.N_200, 0, 0, ref ValuePtr, ref AlenPtr,
                                                    ref Piece, ref IndPtr, ref RCodePtr);

                                            Len = (uint)Marshal.ReadInt32(AlenPtr);
                                            if ((int)Len > Size) {
                                                Len = (uint)Size;
                                                Marshal.WriteInt32(AlenPtr, (int)Len);
                                            }
                                            if (Len > 0) {
                                                Marshal.Copy(buf, Offset, ValuePtr, (int)Len);
                                                Size -= (int)Len;
                                                Offset += (int)Len;
                                            }
                                            Marshal.WriteInt16(IndPtr, x);
                                        } while (Size != 0);
                                    }
                                    break;

                                case 112:
                                case 113:
                                case 114:
                                    // Stores the locator bytes and type on the N_344. The first
                                    // two bytes give a big-endian length plus 2. The indicator
                                    // becomes 0 only if a byte from index 3 to that length is
                                    // non-zero. Example: 0, 5 gives length 7, and bytes 3 to 6 are
                                    // checked.
                                    Lob = JallaRel.Dac.Units.MemUtils.GetGCHandleTarget(
                                        Marshal.ReadIntPtr(ValuePtr)) as N_344;
                                    Lob.N_345 = buf;
                                    Lob.N_203 = Item.N_203;
                                    Len = Size >= 2 ? ((uint)buf[0] << 8) + buf[1] + 2 : 0;
                                    x = -1;
                                    if (Size > 3 && Size <= Len) {
                                        for (int j = 3; j < Len && j < Size; j++) {
                                            if (buf[j] != 0) {
                                                x = 0;
                                                break;
                                            }
                                        }
                                    }
                                    break;

                                case 187:
                                case 188:
                                case 232:
                                    (JallaRel.Dac.Units.MemUtils.GetGCHandleTarget(
                                        Marshal.ReadIntPtr(ValuePtr)) as N_364).N_365 = buf;
                                    break;

                                case 189:
                                case 190:
                                    (JallaRel.Dac.Units.MemUtils.GetGCHandleTarget(
                                        Marshal.ReadIntPtr(ValuePtr)) as N_404).N_365 = buf;
                                    break;

                                default:
                                    if (Size >= Item.N_210)
                                        Size = Item.N_210;
                                    Marshal.Copy(buf, 0, ValuePtr, Size);
                                    break;
                            }
                        }

                        // Indicator and length are written back only when the caller supplied
                        // their arrays. The length is Size after any clamping.
                        if (Item.N_211 != IntPtr.Zero)
                            Marshal.WriteInt16(IndPtr, x);
                        if (Item.N_212 != IntPtr.Zero)
                            Marshal.WriteInt16(LenPtr, (short)Size);
                        i++;
                    }
                }
            }

            N_255++;
            return false;
        }

        /// <summary>
        /// Builds the main execute request (second byte 71) with options and cursor number. For the
        /// text, an empty array and N_273, it writes a presence marker (N_66 when empty, N_65
        /// otherwise) and then the length. For N_274 only the length is written. The header count
        /// N_275 and bind count N_276 each get a marker and value, followed by the text, the empty
        /// array and the N_273 values.
        /// </summary>
        protected internal void N_271(int options, string N_272, int[] N_273, int[] N_274,
        ushort N_275, ushort N_276) {
            N_242.N_52(3);
            N_242.N_52(71);
            N_242.N_52(0);
            N_242.N_56((uint)options);
            N_242.N_55(CursorID);

            if ((N_272 != null ? N_272.Length : 0) == 0)
                N_242.N_66();
            else
                N_242.N_65();

            N_242.N_55(N_272 != null ? N_272.Length : 0);

            // This array is always empty, so its marker is N_66 and its length 0.
            byte[] array = new byte[0];

            if (array.Length == 0)
                N_242.N_66();
            else
                N_242.N_65();

            N_242.N_55(array.Length);

            if ((N_273 != null ? N_273.Length : 0) == 0)
                N_242.N_66();
            else
                N_242.N_65();

            N_242.N_55(N_273 != null ? N_273.Length : 0);
            N_242.N_57(true);

            N_242.N_55(N_274 != null ? N_274.Length : 0);
            N_242.N_57(false);

            if (N_275 > 0)
                N_242.N_65();
            else
                N_242.N_66();

            N_242.N_55(N_275);

            if (N_276 > 0)
                N_242.N_65();
            else
                N_242.N_66();

            N_242.N_55(N_276);
            N_242.N_59(N_272);
            N_242.N_58(array);
            N_242.N_63(N_273);
        }

        /// <summary>
        /// Reads an execute or fetch reply until record 4. Record 11 holds per-item flags: with no
        /// bit 32 present, a record 7 and one output row follow, and otherwise all N_254 input rows
        /// are sent again. Record 6 opens a fetch and must carry zero length, else N_418(40) is
        /// called. Record 7 reads one row, into defines when present and into binds otherwise.
        /// Record 8 may appear once, and any unknown record calls N_418(1).
        /// </summary>
        protected internal int N_277(IntPtr N_194, TList N_278, TList N_279) {
            byte[] buf = null;
            int bufLen, skipCount, i;
            byte t;
            int retCode = 0;
            int GeneralResult = 0;

            N_255 = 0;
            N_256 = 0;
            bool headersStarted = false;
            bool fetchStarted = false;
            bool havingStatus = false;
            while (true) {
                byte rtype = (byte)N_242.N_67();
                switch (rtype) {
                    case 11:
                        // Below 8000 the flag count is a single N_68 read, and from 8000 on it is
                        // an N_70 read. The other fields are read only to stay aligned.
                        if (N_241.N_314 < 8000) {
                            N_242.N_68();
                            bufLen = N_242.N_68();
                            N_242.N_70();
                            N_242.N_70();
                            N_242.N_70();
                        } else {
                            N_242.N_68();
                            bufLen = N_242.N_70();
                            N_242.N_70();
                            N_242.N_70();
                            N_242.N_70();
                        }
                        SetLength(ref buf, bufLen);
                        skipCount = 0;
                        for (i = 0; i < bufLen; i++) {
                            t = (byte)N_242.N_67();
                            // Every item needs at least one flag bit. A zero byte calls N_418(1).
                            if (t == 0)
                                OraNet.Units.OraNet.N_418(1);
                            if ((t & 32) > 0) {
                                buf[i] |= 32;
                                skipCount++;
                            }
                            if ((t & 16) > 0) {
                                buf[i] |= 16;
                            }
                        }

                        if ((buf != null ? buf.Length : 0) > 0) {
                            if (skipCount == 0) {
                                if (N_242.N_67() != 7)
                                    OraNet.Units.OraNet.N_418(1);

                                N_270(N_279, buf);
                            } else {
                                // N_256 was reset at the top of this method, so the resent rows
                                // start again from row 0.
                                for (i = 1; i <= (int)N_254; i++)
                                    N_268(N_279, buf);
                            }
                        }
                        headersStarted = true;
                        break;

                    case 6:
                        if (N_241.N_314 < 8000) {
                            N_242.N_68();
                            N_242.N_68();
                            N_242.N_70();
                            N_242.N_70();
                            bufLen = N_242.N_70();
                        } else {
                            N_242.N_68();
                            N_242.N_70();
                            N_242.N_70();
                            N_242.N_70();
                            bufLen = N_242.N_70();
                        }
                        if (bufLen > 0) {
                            OraNet.Units.OraNet.N_418(40);
                        }
                        fetchStarted = true;
                        break;

                    case 7:
                        // A data row is accepted only after record 6 or record 11 has been seen.
                        if (!fetchStarted && !headersStarted)
                            OraNet.Units.OraNet.N_418(1);

                        if (N_278 != null && N_278.Count > 0) {
                            if (N_270(N_278, null))
                                return GeneralResult;
                        } else if (N_279 != null && N_279.Count > 0) {
                            if (N_270(N_279, buf))
                                return GeneralResult;
                        }
                        break;

                    case 8:
                        if (havingStatus)
                            OraNet.Units.OraNet.N_418(1);

                        bufLen = N_242.N_70();
                        for (i = 0; i < bufLen; i++)
                            N_242.N_72();
                        havingStatus = true;
                        break;

                    case 4:
                        GeneralResult = N_261(N_194, ref retCode);
                        // Under the kind rules, kinds 8 and 9 keep -1, and every other kind
                        // reports 100 instead.
                        if (GeneralResult == -1 && retCode == 1403) // NO_DATA_FOUND
                        {
                            switch (N_249) {
                                case 8:
                                case 9:
                                    break;
                                default:
                                    GeneralResult = 100;
                                    break;
                            }
                        }
                        return GeneralResult;

                    default:
                        OraNet.Units.OraNet.N_418(1);
                        break;
                }
            }
        }

        /// <summary>
        /// Builds the command flags, sends the request, descriptors and any input rows, then reads
        /// the reply through N_277. Callers use 1 (N_289), 33 then 32 (N_308) and 0x40 (N_306).
        /// Example: a first execute of kind 1 with two binds sends 33 | 32768 | 8 = 32809.
        /// </summary>
        protected internal int N_280(int Command, string N_272, TList Headers,
        TList N_279, IntPtr N_194) {
            int Result;
            int Command1 = Command;
            int i;

            // For kinds 8 and 9, bit 32 adds 1024. Every other kind always gets 32768.
            if (N_249 >= 8 && N_249 < 10) {
                if ((Command1 & 32) > 0)
                    Command1 = Command1 | 1024;
            } else
                Command1 = Command1 | 32768;

            ushort headerCount, bindCount;
            // Bit 16 marks that defines follow, and bit 8 marks that binds follow. Binds are never
            // counted for kind 10.
            if ((Command1 & 64) > 0 && Headers != null) {
                headerCount = (ushort)Headers.Count;
                if (headerCount > 0)
                    Command1 = Command1 | 16;
            } else
                headerCount = 0;

            if ((Command1 & 32) > 0 && N_279 != null && N_249 != 10) {
                bindCount = (ushort)N_279.Count;
                if (bindCount > 0)
                    Command1 = Command1 | 8;
            } else
                bindCount = 0;

            int[] options = new int[7];
            options[0] = 1;

            // options[1] carries the row count: 1 for kind 34, N_254 for an execute without fetch,
            // and N_253 when fetching.
            if (N_249 == 34)
                options[1] = 1;
            else if ((Command1 & 32) > 0 && (Command1 & 64) == 0)
                options[1] = (int)N_254;
            else if ((Command1 & 64) > 0)
                options[1] = (int)N_253;

            int[] b = new int[2];

            N_271(Command1, N_272, options, b, headerCount, bindCount);

            // The descriptors come from N_244 and N_245, so Headers and N_279 only switch the
            // sending on.
            if (Headers != null) {
                for (i = 0; i < N_244.Count; i++)
                    N_266(N_244[i] as N_201);
            }

            if (N_279 != null && N_249 != 10) {
                for (i = 0; i < N_245.Count; i++)
                    N_266(N_245[i] as N_201);

                // Kinds 8 and 9 send no rows up front. Their values go out when N_277 sees record
                // 11.
                if (bindCount > 0) {
                    switch (N_249) {
                        case 8:
                        case 9:
                            break;
                        default:
                            N_256 = 0;
                            for (i = 1; i <= (int)N_254; i++)
                                N_268(N_279, null);
                            break;
                    }
                }
            }

            Result = N_277(N_194, Headers, N_279);
            // Tests the caller's Command, not Command1, so only commands with bit 32 mark the
            // fetch as started.
            if (Result == 0) {
                if ((Command & 32) > 0) {
                    FStmtState = FETCH_STARTED;
                }
            }

            return Result;
        }

        /// <summary>
        /// Describe request (second byte 43) for the column at 1-based position N_282, used by
        /// servers below 8000. Its reply is read by N_283.
        /// </summary>
        protected internal void N_281(string N_272, ushort N_282) {
            N_242.N_52(3);
            N_242.N_52(43);
            N_242.N_52(0);
            N_242.N_55(N_248);
            N_242.N_55(N_282);
            N_242.N_57(true);
            N_242.N_57(true);
            N_242.N_55(32);
            N_242.N_57(true);
            N_242.N_57(true);
            N_242.N_55(960);
            N_242.N_57(true);
        }

        /// <summary>
        /// Reads a describe reply from a server below 8000. Record 8 gives NameOff, NameLen and one
        /// N_341 per column, then a name block of at most 960 bytes, which must be non-empty when
        /// columns were sent. Names are assigned to N_246 starting at position Col. Col then
        /// advances, and it becomes 0 when NameOff equals the last position, which ends the
        /// caller's loop.
        /// </summary>
        protected internal int N_283(IntPtr N_194, ref ushort Col) {
            byte[] Name = null;
            int NameLen;
            N_341 Item;
            int i;
            int SomeNum;
            int GeneralResult = 0;
            byte t;
            bool a = false;
            int NameOff, Offset;
            byte DataType;
            byte[] buf = null;
            byte[] buf2 = null;

            while (!a) {
                t = (byte)N_242.N_67();
                switch (t) {
                    case 8:
                        NameOff = N_242.N_70();
                        NameLen = N_242.N_70();
                        SetLength(ref Name, NameLen);
                        for (i = 0; i < NameLen; i++) {
                            Item = new N_341(this);
                            N_246.Add(Item);
                            N_267(Item);
                            DataType = N_242.N_68();
                            Name[i] = N_242.N_68();

                            // Servers at 8000 or above also send a name per column here, and it is
                            // read straight into N_202.
                            if (N_241.N_314 >= 8000) {
                                buf = N_242.N_78(null);
                                N_242.N_77();
                                N_242.N_77();
                                Item.N_202 = buf != null ? Encoding.Default.GetString(buf) : "";
                            }
                            Item.N_208 = DataType;
                        }
                        SomeNum = N_242.N_70();

                        if (SomeNum > 960) {
                            OraNet.Units.OraNet.N_418(107);
                        }

                        if (SomeNum == 0) {
                            if (NameLen > 0 || NameOff > 0)
                                OraNet.Units.OraNet.N_418(112);
                        }

                        buf2 = N_242.N_75(SomeNum, null);
                        if (buf2 == null || SomeNum == 0) {
                            OraNet.Units.OraNet.N_418(210);
                        }
                        Offset = 0;
                        for (i = 0; i < NameLen; i++) {
                            // Bounds checks keep the column index inside N_246 and the name inside
                            // the block. A failure calls N_418(1).
                            if (Col + i - 1 < 0 || Col + i - 1 >= N_246.Count ||
                            Offset + Name[i] > buf2.Length)
                                OraNet.Units.OraNet.N_418(1);
                            Item = N_246[Col + i - 1] as N_341;
                            Item.N_202 = Encoding.Default.GetString(buf2,
                                Offset, Name[i]);
                            // Each name is followed by one separator byte. Example: lengths 2 and
                            // 3 start at offsets 0 and 3.
                            Offset += Name[i] + 1;
                        }
                        Col = (ushort)(Col + NameLen);
                        // Example: Col 1, NameLen 3 and NameOff 3 give Col 4. NameOff then equals
                        // 3, so Col becomes 0 and describing stops.
                        if (NameOff == Col - 1)
                            Col = 0;
                        break;

                    case 4:
                        GeneralResult = N_260(N_194);
                        return GeneralResult;

                    case 9:
                        a = true;
                        break;

                    default:
                        OraNet.Units.OraNet.N_418(1);
                        break;
                }
            }

            return GeneralResult;
        }

        /// <summary>
        /// Describe request (second byte 98) for servers at 8000 or above. It carries the cursor
        /// number and the statement text, and its reply is read by N_285.
        /// </summary>
        protected internal void N_284(string N_272) {
            N_242.N_52(3);
            N_242.N_52(98);
            N_242.N_52(0);
            N_242.N_52(7);
            N_242.N_55(N_248);

            if ((N_272 != null ? N_272.Length : 0) == 0)
                N_242.N_66();
            else
                N_242.N_65();

            N_242.N_55(N_272 != null ? N_272.Length : 0);

            N_242.N_56(2);
            N_242.N_57(true);
            N_242.N_57(true);
            N_242.N_59(N_272);
        }

        /// <summary>
        /// Reads the 8000-style describe reply. Each column's descriptor, data type and name arrive
        /// together in record 8, so one round trip suffices.
        /// </summary>
        protected internal int N_285(IntPtr N_194) {
            N_341 Item;
            int i;
            byte rtype;
            int GeneralResult = 0;
            ushort NameLen;
            bool a = false;
            byte[] buf;

            while (!a) {
                rtype = (byte)N_242.N_67();
                switch (rtype) {
                    case 8:
                        NameLen = N_242.N_70();
                        for (i = 0; i < NameLen; i++) {
                            Item = new N_341(this);
                            N_246.Add(Item);
                            N_267(Item);
                            byte DataType;
                            DataType = N_242.N_68();
                            N_242.N_68();
                            buf = N_242.N_78(null);
                            N_242.N_77();
                            N_242.N_77();
                            Item.N_202 = buf != null ? Encoding.Default.GetString(buf) : "";
                            Item.N_208 = DataType;
                        }
                        break;

                    case 4:
                        GeneralResult = N_260(N_194);
                        return GeneralResult;

                    case 9:
                        a = true;
                        break;

                    default:
                        OraNet.Units.OraNet.N_418(1);
                        break;
                }
            }
            return GeneralResult;
        }

        /// <summary>
        /// Sends only the text after the 3, 74, 0 prefix. N_287 then reads every record and
        /// discards them until record 4, whose result it returns.
        /// </summary>
        protected internal void N_286(string N_272) {
            N_242.N_52(3);
            N_242.N_52(74);
            N_242.N_52(0);
            N_242.N_59(N_272);
        }

        protected internal int N_287(IntPtr N_194) {
            byte rtype;
            int GeneralResult;

            while (true) {
                rtype = (byte)N_242.N_67();
                if (rtype == 4) {
                    GeneralResult = N_260(N_194);
                    break;
                }
            }
            return GeneralResult;
        }

        /// <summary>
        /// The private N_243 only serves until N_289 or N_308 replaces it with N_241's. FStmtState
        /// starts at 1.
        /// </summary>
        public N_150(N_143 Parent) : base(Parent) {
            N_247 = "";
            N_244 = new TList();
            N_245 = new TList();
            N_246 = new TList();
            N_243 = new N_180(null);
            FStmtState = 1;
        }

        /// <summary>
        /// Closes the server cursor only when a number is held, N_243 is ready and the link is
        /// connected. All item lists are then freed. Disposed_ makes later calls do nothing.
        /// </summary>
        public override void Dispose() {
            if (!Disposed_) {
                if (N_248 != 0 && N_243.N_186 && Net.Connected())
                    N_310(IntPtr.Zero);

                N_258(N_246);
                N_258(N_244);
                N_258(N_245);

                N_246.Free();
                N_244.Free();
                N_245.Free();
                N_243.Free();

                N_243 = null;
                N_242 = null;

                base.Dispose();
                Disposed_ = true;
            }
        }

        // Parses some information about query
        public int N_288(IntPtr N_194) {
            // Clears all items and FStateParsed so the next execute sends the new text again. It
            // then classifies the statement and creates one N_144 per accepted placeholder. Parser
            // errors go through N_340 as a result code.
            int Result;

            try {
                N_258(N_246);
                N_258(N_244);
                N_258(N_245);

                FStateParsed = false;

                TOraParser p = new TOraParser(N_247);
                p.DecSeparator = ".";
                p.OmitBlank = true;
                p.OmitComment = true;

                try {
                    string str;
                    int t;
                    N_144 Param;
                    int k;
                    int symbolCount, keywordCount;

                    // Opening parentheses are skipped so that the first keyword decides the kind.
                    do {
                        t = p.GetNext(out str);
                    } while (str == "(");

                    // The first lexeme code picks the kind, and any code not listed gives 0.
                    if (t == 50 || t == 59) {
                        N_249 = 1;
                    } else if (t == 57) {
                        N_249 = 2;
                    } else if (t == 17) {
                        N_249 = 3;
                    } else if (t == 30) {
                        N_249 = 4;
                    } else if (t == 10) {
                        N_249 = 8;
                    } else if (t == 15) {
                        N_249 = 9;
                    } else if (t == 22) {
                        N_249 = 10;
                    } else
                        N_249 = 0;

                    // Kinds 2 and 4 whose text contains lexeme 48 are wrapped in a block and
                    // reclassified as kind 8. The parser restarts on the wrapped text, so
                    // placeholders are scanned in the new text.
                    if (N_249 == 2 || N_249 == 4) {
                        if (p.ToLexem(48) != 0) {
                            N_247 = "begin " + N_247 + "; end;";
                            N_249 = 8;
                            p.SetText(N_247);
                        }
                    }

                    p.ToBegin();

                    do {
                        t = p.GetNext(out str);

                        // Lexeme 14 or 53 as the first token of a pass ends the scan. Inside the
                        // search for a colon, only 53 ends it.
                        if (t == 14 || t == 53)
                            t = 0;

                        while ((t != 0) && (str != ":")) {
                            t = p.GetNext(out str);
                            if (t == 53) t = 0;
                        }

                        if (str == ":") {
                            t = p.GetNext(out str);

                            symbolCount = ((TStrings)JallaRel.Odac.Units.OraParser.OraSymbolLexems).Count;
                            keywordCount = ((TStrings)JallaRel.Odac.Units.OraParser.OraKeywordLexems).Count;
                            // A name after a colon is accepted when its code is -103 or -105, or
                            // falls in the keyword range (symbolCount, symbolCount plus
                            // keywordCount]. This lets keyword-like words serve as names.
                            if (t == -103 || t == -105 ||
                             (t > symbolCount &&
                             t <= (symbolCount + keywordCount))) {
                                Param = null;
                                // Only kinds 8 and 9 merge repeated names, compared
                                // case-insensitively. Other kinds get one parameter per
                                // occurrence, so :a used twice yields two entries.
                                if (N_249 == 8 || N_249 == 9) {
                                    for (k = 0; k < N_245.Count; k++) {
                                        if (JallaRel.Dac.Units.MemUtils
                                        .AnsiCompareText(str,
                                        (N_245[k] as N_144).N_202) == 0) {
                                            Param = N_245[k] as N_144;
                                            break;
                                        }
                                    }
                                }

                                if (Param == null) {
                                    Param = new N_144(this);
                                    N_245.Add(Param);
                                    Param.N_202 = str;
                                }
                            }
                        }
                    } while (t != 0);
                } finally {
                    p.Free();
                }
                Result = 0;
            } catch (Exception exc) {
                Exception e;
                e = exc;
                Result = N_241.N_340(e, N_194, null);
            }

            return Result;
        }

        /// <summary>
        /// Describes the select list. N_243 and N_242 are taken from N_241, and old columns are
        /// freed. Below 8000, it opens a cursor if none is held, sends the text with command 1,
        /// then asks column by column from position 1 until N_283 returns Col 0 or a non-zero
        /// result. At 8000 or above, a single N_284/N_285 exchange is used.
        /// </summary>
        public int N_289(IntPtr N_194) {
            int Result;

            try {
                N_241.N_243.N_185();
                // From here on, N_243 refers to the same object as N_241.N_243.
                N_243.Free();
                N_243 = N_241.N_243;
                N_242 = N_241.Net;

                N_258(N_246);

                if (N_241.N_314 < 8000) {
                    if (N_248 == 0) {
                        N_262();

                        Result = N_263(N_194);
                        if (Result != 0)
                            return Result;
                    }

                    if (!string.IsNullOrEmpty(N_247)) {
                        Result = N_280(1, N_247, null, null, N_194);
                        if (Result != 0)
                            return Result;
                    }

                    ushort i = 1;
                    do {
                        N_281(N_247, i);
                        Result = N_283(N_194, ref i);
                    } while (i != 0 && Result == 0);
                } else {
                    N_284(N_247);
                    Result = N_285(N_194);
                }

            } catch (Exception exc) {
                Exception e;
                e = exc;
                Result = N_241.N_340(e, N_194, null);
            }

            return Result;
        }

        /// <summary>
        /// Sets a define at 1-based position N_292, growing the list when needed. When the list
        /// grows, every new slot gets a new item, and positions skipped in between keep that item
        /// until they are set.
        /// </summary>
        public int N_290(ref IntPtr N_291, IntPtr N_194, uint N_292, IntPtr N_293,
        int N_294, ushort N_295, IntPtr N_296, IntPtr N_297) {
            N_145 Result;
            // Example: with two defines and N_292 5, slots 2, 3 and 4 are created and slot 4 is
            // returned.
            if ((uint)N_244.Count < N_292) {
                int OldCount = N_244.Count;
                N_244.Count = (int)N_292;
                for (int n = OldCount; n < (int)N_292; n++)
                    N_244[n] = new N_145(this);
                Result = N_244[(int)(N_292 - 1)] as N_145;
            } else
                Result = N_244[(int)(N_292 - 1)] as N_145;

            N_291 = Result.N_200;
            Result.N_203 = N_295;
            Result.N_209 = N_293;
            Result.N_210 = N_294;
            Result.N_211 = N_296;
            Result.N_212 = N_297;

            return 0;
        }

        /// <summary>
        /// Binds by name, using the same case-insensitive comparison N_288 used to collect names. A
        /// match stores the buffers, array length N_220 and actual-count pointer N_221, and returns
        /// 0. A miss sets N_236 to 1036 on the N_148 behind N_194 and returns -1.
        /// </summary>
        public int N_298(ref IntPtr N_299, IntPtr N_194, string N_300,
        int N_301, IntPtr N_293, int N_294, ushort N_295, IntPtr N_296,
        IntPtr N_302, uint N_303, IntPtr N_304) {
            int k;
            N_144 Result;
            string Upper_Name;
            int Result2;

            Upper_Name = N_300;
            Result = null;

            for (k = 0; k < N_245.Count; k++) {
                if (JallaRel.Dac.Units.MemUtils.AnsiCompareText(Upper_Name,
                (N_245[k] as N_144).N_202) == 0) {
                    Result = N_245[k] as N_144;
                    break;
                }
            }

            if (Result != null) {
                N_299 = Result.N_200;
                Result.N_203 = N_295;
                Result.N_209 = N_293;
                Result.N_210 = N_294;
                Result.N_211 = N_296;
                Result.N_212 = N_302;
                Result.N_220 = N_303;
                Result.N_221 = N_304;
                Result2 = 0;
            } else {
                (JallaRel.Dac.Units.MemUtils.GetGCHandleTarget(N_194) as N_148).N_236 = 1036;
                Result2 = -1;
            }

            return Result2;
        }

        /// <summary>
        /// Binds by 1-based position in N_245, in the order N_288 found the names. Positions past
        /// the end report 1036 like a name miss.
        /// </summary>
        public int N_305(ref IntPtr N_299, IntPtr N_194, uint N_292, IntPtr N_293,
        int N_294, ushort N_295, IntPtr N_296, IntPtr N_302, uint N_303, IntPtr N_304) {
            N_144 Result;
            int Result2;

            if ((int)N_292 <= N_245.Count) {
                Result = N_245[(int)(N_292 - 1)] as N_144;
                N_299 = Result.N_200;
                Result.N_203 = N_295;
                Result.N_209 = N_293;
                Result.N_210 = N_294;
                Result.N_211 = N_296;
                Result.N_212 = N_302;
                Result.N_220 = N_303;
                Result.N_221 = N_304;
                Result2 = 0;
            } else {
                (JallaRel.Dac.Units.MemUtils.GetGCHandleTarget(N_194) as N_148).N_236 = 1036;
                Result2 = -1;
            }

            return Result2;
        }

        /// <summary>
        /// Fetches up to N_307 rows into the defines through command 0x40, with N_244 as headers. A
        /// result of 100, or any exception, puts the cursor in FETCH_INITIAL.
        /// </summary>
        public int N_306(IntPtr N_194, uint N_307) {
            int Result;

            try {
                N_253 = N_307;
                N_242 = Net;

                Result = N_280(0x40, "", N_244, null, N_194);
                if (Result == 100)
                    FStmtState = FETCH_INITIAL;
            } catch (Exception exc) {
                Exception e;
                e = exc;
                Result = N_241.N_340(e, N_194, null);
                FStmtState = FETCH_INITIAL;
            }

            return Result;
        }

        /// <summary>
        /// Executes the statement. It opens a cursor when none is held and sets N_254 from N_309 (0
        /// counts as 1). String binds are sized, then command 33 with text is sent the first time
        /// and 32 without text afterwards. It describes columns or returned cursors when N_250 asks
        /// for it, and sends the N_327/N_329 pair when MODE_AUTOCOMMIT is set in mode.
        /// </summary>
        public int N_308(IntPtr N_194, uint N_309, uint mode) {
            N_144 Param;
            N_150 Cursor;
            int k, j;
            ushort Col;
            int Size;
            IntPtr ValuePtr, IndPtr;
            string StrValue;
            byte[] buf;
            int ElSize;
            int Result;

            try {
                N_241.N_243.N_185();
                N_243.Free();
                N_243 = N_241.N_243;
                N_242 = N_241.Net;

                if (N_248 == 0) {
                    N_262();

                    Result = N_263(N_194);
                    if (Result != 0)
                        return Result;
                }

                if (N_309 == 0)
                    N_254 = 1;
                else
                    N_254 = N_309;

                // Only string bind types are resized here. Their N_204 then feeds the length that
                // N_266 sends.
                for (k = 0; k < N_245.Count; k++) {
                    Param = N_245[k] as N_144;
                    switch (Param.N_203) {
                        case 1:
                        case 5:
                        case 96:
                        case 97:
                            break;
                        default:
                            continue;
                    }

                    Size = Param.N_210;

                    // Non-array UTF-16 binds under 871 need room for the UTF-8 bytes plus 1,
                    // taking the largest across all N_254 rows. Example: N_210 10 with five
                    // two-byte characters gives 11. A null value in a single-row execute sets the
                    // size to 2.
                    if (N_241.N_317 == 871 &&
                    Param.N_222 == 1000 &&
                    Param.N_220 == 0) {
                        for (j = 0; j < N_254; j++) {
                            ValuePtr = Param.N_209 +
                                j * (int)Param.N_213;
                            IndPtr = Param.N_211 +
                                j * (int)Param.N_214;

                            if (IndPtr == IntPtr.Zero || Marshal.ReadInt16(
                            IndPtr) == 0) {
                                StrValue = Marshal.PtrToStringUni(ValuePtr,
                                    Param.N_210 / 2);

                                buf = Encoding.UTF8.GetBytes(StrValue);
                                ElSize = (buf != null ? buf.Length : 0) + 1;
                                if (ElSize > Size)
                                    Size = ElSize;
                            } else {
                                if (N_254 == 1)
                                    Size = 2;
                            }
                        }
                    }

                    (N_245[k] as N_144).N_204 = (ushort)Size;
                }

                Result = 0;
                // Text is sent only on the first execute after parsing. After that, the server
                // reuses the parsed cursor.
                if (!FStateParsed)
                    Result = N_280(33, N_247, null, N_245, N_194);

                if (Result == 0) {
                    if (FStateParsed)
                        Result = N_280(32, "", null, N_245, N_194);

                    FStateParsed = true;

                    if (Result == 0) {
                        // With N_250 3 and no columns known yet, the select list is described now,
                        // in the same form N_289 uses.
                        if (N_250 == 3 && N_246.Count == 0) {
                            if (N_241.N_314 < 8000) {
                                Col = 1;
                                do {
                                    N_281("", Col);
                                    Result = N_283(N_194, ref Col);
                                } while (Col != 0 && Result == 0);
                            } else {
                                N_284("");
                                Result = N_285(N_194);
                            }
                        }

                        if (Result != 0)
                            return Result;

                        // With N_250 47, each returned cursor that carries a number is described
                        // at once through its own N_289.
                        if (N_250 == 47) {
                            for (k = 0; k < N_245.Count; k++) {
                                if ((N_245[k] as N_144).N_203 == 102 ||
                                        (N_245[k] as N_144).N_203 == 116) {
                                    Cursor = JallaRel.Dac.Units.MemUtils
                                        .GetGCHandleTarget(Marshal
                                        .ReadIntPtr((N_245[k] as N_144)
                                        .N_209)) as N_150;
                                    if (Cursor.N_248 != 0) {
                                        Result = Cursor.N_289(N_194);

                                        if (Result != 0)
                                            return Result;
                                    }
                                }
                            }
                        }

                        if ((mode & MODE_AUTOCOMMIT) != 0) {
                            N_241.N_327(14);
                            Result = N_241.N_329(N_194);
                        }
                    }
                }
            } catch (Exception exc) {
                Exception e;
                e = exc;
                // Unlike the other entry points, this passes the cursor itself to N_340.
                Result = N_241.N_340(e, N_194, this);
            }

            return Result;
        }

        /// <summary>
        /// Closes the server cursor. The item lists and FStateParsed are cleared in finally, so
        /// they are reset even when the reply fails. Errors become a result code through N_340.
        /// </summary>
        public int N_310(IntPtr N_194) {
            int Result;
            try {
                N_264();
                try {
                    Result = N_265(N_194);
                } finally {
                    N_258(N_246);
                    N_258(N_244);
                    N_258(N_245);
                    FStateParsed = false;
                }
            } catch (Exception exc) {
                Exception e;
                e = exc;
                Result = N_241.N_340(e, N_194, null);
            }

            return Result;
        }

        /// <summary>
        /// Attribute 19 copies N_257 into the N_156 behind N_191. All others go to the base class.
        /// </summary>
        public override int N_190(IntPtr N_191, IntPtr N_192, uint N_193,
        IntPtr N_194) {
            N_156 A_188;
            int Result = 0;

            if (N_193 == 19) {
                A_188 = JallaRel.Dac.Units.MemUtils.GetGCHandleTarget(N_191) as N_156;
                A_188.N_257 = N_257;
            } else
                Result = base.N_190(N_191, N_192, N_193, N_194);

            return Result;
        }

        /// <summary>
        /// Answers integer attributes from cursor state: kind (24), mapped N_250 code (10), N_252
        /// (129), column count (18), N_251 (9) and FStmtState (182). Other codes go to the base
        /// class.
        /// </summary>
        public override int N_195(ref int N_191,
         IntPtr N_192, uint N_193, IntPtr N_194) {
            int Result = 0;

            switch (N_193) {
                case 24:
                    N_191 = N_249;
                    break;
                case 10:
                    N_191 = l.SQLCodeMap[N_250];
                    break;
                case 129:
                    N_191 = N_252;
                    break;
                case 18:
                    N_191 = N_246.Count;
                    break;
                case 9:
                    N_191 = (int)N_251;
                    break;
                case 182:
                    N_191 = (int)FStmtState;
                    break;
                default:
                    Result = base.N_195(ref N_191, N_192, N_193, N_194);
                    break;
            }

            return Result;
        }

        public override int N_197(ref int N_191,
         uint size, uint N_193, IntPtr N_194) {
            // Codes 11 and 13 are accepted and ignored, returning 0.
            int Result = 0;

            switch (N_193) {
                case 11:
                case 13:
                    break;
                default:
                    Result = base.N_197(ref N_191, size, N_193, N_194);
                    break;
            }

            return Result;
        }

        /// <summary>
        /// Returns the handle of the column at 1-based position pos. Past the last column, the
        /// handle is zero and the result is 100.
        /// </summary>
        public override int N_198(IntPtr N_194, ref IntPtr N_199, uint pos) {
            int Result;

            if (pos <= (uint)N_246.Count) {
                N_199 = (N_246[(int)(pos - 1)] as N_341).N_200;
                Result = 0;
            } else {
                N_199 = IntPtr.Zero;
                Result = 100;
            }

            return Result;
        }

        /// <summary>
        /// The setter goes through SetCursorID, so assigning 0 also resets FStmtState.
        /// </summary>
        [Browsable(false)]
        public int CursorID {
            get {
                int Result = N_248;
                return Result;
            }
            set {
                SetCursorID(value);
            }
        }

        /// <summary>
        /// Bit in the mode argument of N_308 that triggers the N_327/N_329 exchange after a
        /// successful execute.
        /// </summary>
        const int MODE_AUTOCOMMIT = 0x20;

        /// <summary>
        /// FStmtState values, alongside 1, which is set on construction and close.
        /// </summary>
        const uint FETCH_INITIAL = 3;
        const uint FETCH_STARTED = 2;

        /// <summary>
        /// Always allocates a new array, keeping the old prefix up to the new length. A negative
        /// length gives an empty array.
        /// </summary>
        private static void SetLength(ref byte[] data, int length) {
            if (length < 0)
                length = 0;
            byte[] result = new byte[length];
            if (data != null)
                Array.Copy(data, result, Math.Min(data.Length, length));
            data = result;
        }

        /// <summary>
        /// When N_217 is set, pieces are pulled through TOCICallbackInBind: the first call passes
        /// piece 1, later calls pass 2, and pulling stops when the callback returns 3. Pieces with
        /// a positive length and indicator 0 are appended. Collected data goes out as marker 254
        /// followed by chunks of at most 64 bytes, each preceded by its length, and a final 0 byte
        /// is always written.
        /// </summary>
        private static void WriteInBindData(N_150 Self, ref e a, N_201 Item) {
            a.ItemData = null;

            if (Item.N_217 != null) {
                a.ItemSize = 0;
                a.N_354 = 1;
                do {
                    (Item.N_217 as TOCICallbackInBind).Invoke(Item.N_216, Item.N_200, 0, 0,
                        ref a.ValuePtr, ref a.Len, ref a.N_354, ref a.IndPtr);

                    if (a.Len > 0 && Marshal.ReadInt16(a.IndPtr) == 0) {
                        SetLength(ref a.ItemData, a.ItemSize + (int)a.Len);
                        Marshal.Copy(a.ValuePtr, a.ItemData, a.ItemSize, (int)a.Len);
                        a.ItemSize = a.ItemSize + (int)a.Len;
                    }

                    if (a.N_354 == 1)
                        a.N_354 = 2;

                } while (a.N_354 != 3);
            }

            if ((((a.ItemData != null) ? a.ItemData.Length : 0) > 0)) {
                Self.N_242.N_52(254);
                a.Offset = 0;

                // Example: 150 bytes go out as chunks of 64, 64 and 22, then the closing 0.
                do {
                    a.Size = 64;

                    if (a.ItemSize < a.Size)
                        a.Size = (byte)a.ItemSize;

                    Self.N_242.N_52(a.Size);
                    Self.N_242.Write(a.ItemData, a.Offset, a.Size);

                    a.Offset = a.Offset + a.Size;
                    a.ItemSize = a.ItemSize - a.Size;
                } while (!(a.ItemSize == 0));
            }

            Self.N_242.N_51(0);
        }
    }
}
