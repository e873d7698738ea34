/*
 * Defines the in-memory data layer's numeric data-type codes, buffer sizes and marker bytes. It
 * also declares kernel32 heap P/Invokes and provides stateless helpers for raw memory and strings:
 * line-break conversion between LF and CR LF in ANSI and UTF-16 buffers, float rounding, ordinal
 * comparison, and navigation through piece headers. Optional host hooks (wait cursor, application
 * title) are plain static delegates that are skipped when null. Initialization builds the two
 * sorted lexeme tables for boolean expressions, and Finalization frees them. The static
 * constructor forces the listed units' initializers first, hands Finalization to
 * __na72c6c8fc57917a5275fac75, then runs Initialization.
 */
namespace JallaRel.Dac.Units {
    public sealed class MemData {
        /// <summary>
        /// btSign and flFree share the value 221, so a byte equal to 221 cannot be told apart by
        /// value alone.
        /// </summary>
        public const byte btSign = 221;
        public const byte flUsed = 238;
        public const byte flFree = 221;
        public const byte FlatBufferLimit = 32;
        public const byte dtUnknown = 0;
        public const byte dtString = 1;
        /// <summary>
        /// Several names are aliases of one code: dtInt16 and dtSmallint are both 3, dtInt32 and
        /// dtInteger are both 4, dtUInt16 and dtWord are both 9, dtInt64 and dtLargeint are both
        /// 11, dtUInt32 and dtLongword are both 24. Code that switches on these values can list
        /// only one name of each pair.
        /// </summary>
        public const byte dtInt8 = 2;
        public const byte dtInt16 = 3;
        public const byte dtSmallint = 3;
        public const byte dtInt32 = 4;
        public const byte dtInteger = 4;
        public const byte dtFloat = 5;
        public const byte dtDate = 6;
        public const byte dtTime = 7;
        public const byte dtDateTime = 8;
        public const byte dtUInt16 = 9;
        public const byte dtWord = 9;
        public const byte dtBoolean = 10;
        public const byte dtInt64 = 11;
        public const byte dtLargeint = 11;
        public const byte dtCurrency = 12;
        public const byte dtBlob = 13;
        public const byte dtMemo = 14;
        public const byte dtObject = 15;
        public const byte dtReference = 16;
        public const byte dtArray = 17;
        public const byte dtTable = 18;
        public const byte dtVariant = 19;
        public const byte dtExtString = 20;
        public const byte dtBytes = 21;
        public const byte dtVarBytes = 22;
        public const byte dtExtVarBytes = 23;
        public const byte dtUInt32 = 24;
        public const byte dtLongword = 24;
        public const byte dtWideString = 25;
        public const byte dtExtWideString = 26;
        public const byte dtBCD = 27;
        public const byte dtFMTBCD = 28;
        public const byte dtGuid = 29;
        public const byte dtWideMemo = 30;
        public const byte dtSQLTimeStamp = 31;
        /// <summary>
        /// SizeOf_TBlock equals BlockSize, and SizeOf_TStrData is 4 bytes less than it (16384 - 4 =
        /// 16380). SizeOf_TSmallTab is half of SmallSize.
        /// </summary>
        public const ushort BlockSize = 16384;
        public const ushort SmallSize = 2000;
        public const byte Align = 8;
        public const byte RefNull = 101;
        public const ushort SizeOf_TStrData = 16380;
        public const ushort SizeOf_TBlock = 16384;
        public const ushort SizeOf_TSmallTab = 1000;
        public static int DefaultPieceSize;
        public static int MaxArrayItem;
        public const byte varDecimal = 14;
        public const byte varLongWord = 19;
        public static StartWaitProc StartWaitProc;
        public static StopWaitProc StopWaitProc;
        public static ApplicationTitleProc ApplicationTitleProc;
        internal static Borland.Vcl.TStringList BoolSymbolLexems;
        internal static Borland.Vcl.TStringList BoolKeywordLexems;
        internal static int RefreshIteration;

        /// <summary>
        /// These are Win32 private-heap functions. HeapAlloc returns IntPtr.Zero on failure unless
        /// the heap was created to raise exceptions.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint="HeapAlloc", SetLastError=true, CharSet=System.Runtime.InteropServices.CharSet.Ansi)]
        internal static extern System.IntPtr HeapAlloc(
            [Borland.Vcl.THandle] System.IntPtr hHeap,
            uint dwFlags,
            uint dwBytes);

        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint="HeapFree", SetLastError=true, CharSet=System.Runtime.InteropServices.CharSet.Ansi)]
        internal static extern Borland.Delphi.LongBool HeapFree(
            [Borland.Vcl.THandle] System.IntPtr hHeap,
            uint dwFlags,
            System.IntPtr lpMem);

        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint="HeapCreate", SetLastError=true, CharSet=System.Runtime.InteropServices.CharSet.Ansi)]
        [return:Borland.Vcl.THandle()]
        internal static extern System.IntPtr HeapCreate(
            uint flOptions,
            uint dwInitialSize,
            uint dwMaximumSize);

        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint="HeapDestroy", SetLastError=true, CharSet=System.Runtime.InteropServices.CharSet.Ansi)]
        internal static extern Borland.Delphi.LongBool HeapDestroy(
            [Borland.Vcl.THandle] System.IntPtr hHeap);
        static MemData() {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(MemData).TypeHandle);
            DefaultPieceSize = 65514;
            MaxArrayItem = 100;
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Classes).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(CRParser).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(MemUtils).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SyncObjs).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Windows).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.FMTBcd).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SqlTimSt).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Variants).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(DAConsts).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Math).TypeHandle);
            Borland.Delphi.Units.System.__na72c6c8fc57917a5275fac75(new Borland.Delphi._FinalizeHandler(Finalization));
            Initialization();
        }

        /// <summary>
        /// It always throws a plain System.Exception carrying Msg, so a call to it never returns
        /// normally.
        /// </summary>
        public static void DataError(string Msg) {
            throw new global::System.Exception(Msg);
        }

        /// <summary>
        /// When no host has installed StartWaitProc, this does nothing. StopWait works the same
        /// way.
        /// </summary>
        public static void StartWait() {
            if ((StartWaitProc != null)) {
                StartWaitProc();
            }
        }

        public static void StopWait() {
            if ((StopWaitProc != null)) {
                StopWaitProc();
            }
        }

        /// <summary>
        /// Returns an empty string, never null, when no hook is installed. Otherwise it returns
        /// whatever the hook returns.
        /// </summary>
        public static string ApplicationTitle() {
            string Result;
            if ((ApplicationTitleProc != null)) {
                Result = ApplicationTitleProc();
            }
            else {
                Result = "";
            }
            return Result;
        }

        /// <summary>
        /// Used as a comparer for TFieldDesc objects. The same object gives 0. Otherwise names are
        /// compared case-insensitively with AnsiCompareText, and a name tie is broken by FieldNo.
        /// Both arguments must be non-null TFieldDesc, since the as casts would otherwise produce
        /// null and throw.
        /// </summary>
        internal static int CompareAlias(System.Object Field1, System.Object Field2) {
            int Result;
            if (System.Object.Equals(Field1, Field2)) {
                Result = 0;
            }
            else {
                Result = Borland.Vcl.Units.SysUtils.AnsiCompareText((Field1 as TFieldDesc).@Name, (Field2 as TFieldDesc).@Name);
                if ((Result == 0)) {
                    // On a name tie both descriptors are marked FReserved, so sorting also records
                    // duplicate names. For example, "ID" with FieldNo 2 against "id" with FieldNo
                    // 5 returns -3 and flags both.
                    Result = ((Field1 as TFieldDesc).@FieldNo - (Field2 as TFieldDesc).@FieldNo);
                    (Field1 as TFieldDesc).@FReserved = true;
                    (Field2 as TFieldDesc).@FReserved = true;
                }
            }
            return Result;
        }

        /// <summary>
        /// Copies Count ANSI bytes from Source to Dest, turning each lone LF into CR LF. Dest needs
        /// room for up to 2*Count+1 bytes: every byte may be an LF, plus the terminator. The result
        /// is Count plus one for each LF expanded, minus any bytes left after an early zero.
        /// </summary>
        public static int AddCRString(System.IntPtr Source, System.IntPtr Dest, int Count) {
            ushort W;
            byte B;
            int Result = Count;
            System.IntPtr SCEnd = ((System.IntPtr)((int)(Source) + Count));
            while (((int)(Source) < (int)(SCEnd))) {
                W = unchecked((ushort)(System.Runtime.InteropServices.Marshal.ReadInt16(Source)));
                // 2573 is 0x0A0D, which reads the bytes 13 then 10 (CR LF) in little-endian
                // memory. Such a pair is copied unchanged and not expanded again.
                if ((W == 2573)) {
                    System.Runtime.InteropServices.Marshal.WriteInt16(Dest, unchecked((short)(W)));
                    Source = ((System.IntPtr)((int)(Source) + 2));
                    Dest = ((System.IntPtr)((int)(Dest) + 2));
                }
                else {
                    B = unchecked((byte)(W));
                    if ((B == 0)) {
                        // A zero byte ends the copy early. The bytes not yet read are taken off
                        // the count: with Count 5 and a zero at offset 2, the result drops by 3.
                        Result -= ((int)(SCEnd) - (int)(Source));
                        break;
                    }
                    if ((B == 10)) {
                        System.Runtime.InteropServices.Marshal.WriteInt16(Dest, unchecked((short)(2573)));
                        Source = ((System.IntPtr)((int)(Source) + 1));
                        Dest = ((System.IntPtr)((int)(Dest) + 2));
                        // Tracing "a\nb" with Count 3: 'a' is copied, the LF becomes CR LF, and
                        // 'b' is copied. Dest holds "a\r\nb" plus a zero, and the result is 4.
                        Result++;
                    }
                    else {
                        System.Runtime.InteropServices.Marshal.WriteByte(Dest, B);
                        Source = ((System.IntPtr)((int)(Source) + 1));
                        Dest = ((System.IntPtr)((int)(Dest) + 1));
                    }
                }
            }
            // Dest now points just past the last byte written, so the terminator goes right after
            // the converted text.
            System.Runtime.InteropServices.Marshal.WriteByte(Dest, unchecked((byte)(0)));
            return Result;
        }

        /// <summary>
        /// This is the reverse of AddCRString: each CR LF pair collapses to a single LF, and all
        /// other bytes are copied. Copying stops at the end of the source or once DestLen bytes are
        /// written; a zero byte does not stop it. The terminator is written after that, so Dest
        /// needs DestLen+1 bytes.
        /// </summary>
        public static int RemoveCRString(System.IntPtr Source, System.IntPtr Dest, int DestLen, int Count) {
            ushort W;
            int Result = Count;
            System.IntPtr SCEnd = ((System.IntPtr)((int)(Source) + Count));
            System.IntPtr BEnd = Dest;
            while ((((int)(Source) < (int)(SCEnd)) && (((int)(Dest) - (int)(BEnd)) < DestLen))) {
                W = unchecked((ushort)(System.Runtime.InteropServices.Marshal.ReadInt16(Source)));
                if ((W == 2573)) {
                    System.Runtime.InteropServices.Marshal.WriteByte(Dest, unchecked((byte)(10)));
                    Source = ((System.IntPtr)((int)(Source) + 2));
                    // Each pair collapsed lowers the result by one. For example, "a\r\nb" with
                    // Count 4 gives "a\nb" and a result of 3.
                    Result--;
                    Dest = ((System.IntPtr)((int)(Dest) + 1));
                }
                else {
                    System.Runtime.InteropServices.Marshal.WriteByte(Dest, unchecked((byte)(W)));
                    Source = ((System.IntPtr)((int)(Source) + 1));
                    Dest = ((System.IntPtr)((int)(Dest) + 1));
                }
            }
            System.Runtime.InteropServices.Marshal.WriteByte(Dest, unchecked((byte)(0)));
            // The capped result never exceeds DestLen, even when the source was cut off before all
            // of its pairs were seen.
            if ((Result > DestLen)) {
                Result = DestLen;
            }
            return Result;
        }

        /// <summary>
        /// This is the UTF-16 form of AddCRString. Count and the result are in characters, not
        /// bytes, so the source spans Count*2 bytes. 655373 is 0x000A000D, the characters 13 and 10
        /// read as one 32-bit value. Dest needs room for up to 2*Count+1 characters.
        /// </summary>
        public static int AddCRUnicode(System.IntPtr Source, System.IntPtr Dest, int Count) {
            uint W;
            ushort B;
            int Result = Count;
            System.IntPtr SCEnd = ((System.IntPtr)((int)(Source) + (Count << 1)));
            while (((int)(Source) < (int)(SCEnd))) {
                W = unchecked((uint)(System.Runtime.InteropServices.Marshal.ReadInt32(Source)));
                if ((W == 655373U)) {
                    System.Runtime.InteropServices.Marshal.WriteInt32(Dest, unchecked((int)(W)));
                    Source = ((System.IntPtr)((int)(Source) + 4));
                    Dest = ((System.IntPtr)((int)(Dest) + 4));
                }
                else {
                    B = unchecked((ushort)(W));
                    if ((B == 0)) {
                        // The byte distance still unread is halved to convert it to characters
                        // before it is subtracted.
                        Result -= (((int)(SCEnd) - (int)(Source)) / 2);
                        break;
                    }
                    if ((B == 10)) {
                        System.Runtime.InteropServices.Marshal.WriteInt32(Dest, unchecked((int)(655373)));
                        Source = ((System.IntPtr)((int)(Source) + 2));
                        Dest = ((System.IntPtr)((int)(Dest) + 4));
                        Result++;
                    }
                    else {
                        System.Runtime.InteropServices.Marshal.WriteInt16(Dest, unchecked((short)(B)));
                        Source = ((System.IntPtr)((int)(Source) + 2));
                        Dest = ((System.IntPtr)((int)(Dest) + 2));
                    }
                }
            }
            System.Runtime.InteropServices.Marshal.WriteInt16(Dest, unchecked((short)(0)));
            return Result;
        }

        /// <summary>
        /// This is the UTF-16 form of RemoveCRString. DestLen is in characters, so the loop
        /// compares the bytes written against DestLen*2. Dest needs DestLen+1 characters because a
        /// zero character is appended after the loop.
        /// </summary>
        public static int RemoveCRUnicode(System.IntPtr Source, System.IntPtr Dest, int DestLen, int Count) {
            uint W;
            int Result = Count;
            System.IntPtr SCEnd = ((System.IntPtr)((int)(Source) + (Count << 1)));
            System.IntPtr BEnd = Dest;
            while ((((int)(Source) < (int)(SCEnd)) && (((int)(Dest) - (int)(BEnd)) < (DestLen << 1)))) {
                W = unchecked((uint)(System.Runtime.InteropServices.Marshal.ReadInt32(Source)));
                if ((W == 655373U)) {
                    System.Runtime.InteropServices.Marshal.WriteInt16(Dest, unchecked((short)(10)));
                    Source = ((System.IntPtr)((int)(Source) + 4));
                    Result--;
                    Dest = ((System.IntPtr)((int)(Dest) + 2));
                }
                else {
                    System.Runtime.InteropServices.Marshal.WriteInt16(Dest, unchecked((short)(unchecked((ushort)(W)))));
                    Source = ((System.IntPtr)((int)(Source) + 2));
                    Dest = ((System.IntPtr)((int)(Dest) + 2));
                }
            }
            System.Runtime.InteropServices.Marshal.WriteInt16(Dest, unchecked((short)(0)));
            if ((Result > DestLen)) {
                Result = DestLen;
            }
            return Result;
        }

        /// <summary>
        /// Rounds by formatting F to fixed notation with Scale decimals (precision 18), then
        /// parsing the text back. For example, 1.2345 with Scale 2 becomes 1.23. Scale of 0 or
        /// below returns F unchanged.
        /// </summary>
        internal static double SetScale(double F, int Scale) {
            double Result;
            if ((Scale > 0)) {
                Result = Borland.Vcl.Units.SysUtils.StrToFloat(Borland.Vcl.Units.SysUtils.FloatToStrF(F, Borland.Vcl.TFloatFormat.ffFixed, 18, Scale));
            }
            else {
                Result = F;
            }
            return Result;
        }

        /// <summary>
        /// Compares UTF-16 code units ordinally, so the result ignores culture and case rules,
        /// unlike CompareAlias.
        /// </summary>
        internal static int CompareStrW([System.Runtime.InteropServices.In()] string S1, [System.Runtime.InteropServices.In()] string S2) {
            return global::System.String.CompareOrdinal(S1, S2);
        }

        /// <summary>
        /// A null piece gives null instead of throwing, so a walk over the chain can end on a null
        /// result.
        /// </summary>
        public static PPieceHeader NextPiece(PPieceHeader Piece) {
            PPieceHeader Result;
            if (((System.IntPtr)(Piece) != System.IntPtr.Zero)) {
                Result = Piece.Next;
            }
            else {
                Result = ((PPieceHeader)(System.IntPtr.Zero));
            }
            return Result;
        }

        public unsafe static System.IntPtr PieceData(PPieceHeader Piece) {
            System.IntPtr Result;
            if (((System.IntPtr)(Piece) != System.IntPtr.Zero)) {
                // The data starts right after the TPieceHeader structure, so changing that
                // structure's size moves every piece's data.
                Result = ((System.IntPtr)((long)(Piece) + sizeof(TPieceHeader)));
            }
            else {
                Result = System.IntPtr.Zero;
            }
            return Result;
        }

        public static System.IntPtr PieceUsedPtr(PPieceHeader Piece) {
            System.IntPtr Result;
            if (((System.IntPtr)(Piece) != System.IntPtr.Zero)) {
                // Returns the address 8 bytes into the header, or null for a null piece.
                Result = ((System.IntPtr)((long)(Piece) + 8));
            }
            else {
                Result = System.IntPtr.Zero;
            }
            return Result;
        }

        /// <summary>
        /// Relies on Initialization having created both lists. Both are freed here.
        /// </summary>
        public static void Finalization() {
            BoolSymbolLexems.Free();
            BoolKeywordLexems.Free();
        }

        public static void Initialization() {
            StartWaitProc = null;
            StopWaitProc = null;
            ApplicationTitleProc = null;
            // Each lexeme carries its token code as the list item's object. Symbols use codes 1 to
            // 12 and keywords use 13 to 20.
            BoolSymbolLexems = new Borland.Vcl.TStringList();
            BoolKeywordLexems = new Borland.Vcl.TStringList();
            BoolSymbolLexems.AddObject("=", ((System.Object)(1)));
            BoolSymbolLexems.AddObject(">", ((System.Object)(2)));
            BoolSymbolLexems.AddObject("<", ((System.Object)(3)));
            BoolSymbolLexems.AddObject(">=", ((System.Object)(4)));
            BoolSymbolLexems.AddObject("<=", ((System.Object)(5)));
            BoolSymbolLexems.AddObject("<>", ((System.Object)(6)));
            BoolSymbolLexems.AddObject("(", ((System.Object)(7)));
            BoolSymbolLexems.AddObject(")", ((System.Object)(8)));
            BoolSymbolLexems.AddObject("-", ((System.Object)(9)));
            BoolSymbolLexems.AddObject("+", ((System.Object)(10)));
            BoolSymbolLexems.AddObject("[", ((System.Object)(11)));
            BoolSymbolLexems.AddObject("]", ((System.Object)(12)));
            // Sorting with CRParser.CRCmpStrings reorders the list after filling it. A lexeme's
            // position therefore does not match its code, and the code must be read from the
            // object.
            BoolSymbolLexems.CustomSort(new Borland.Vcl.TStringListSortCompare(CRParser.CRCmpStrings));
            BoolKeywordLexems.AddObject("AND", ((System.Object)(13)));
            BoolKeywordLexems.AddObject("FALSE", ((System.Object)(14)));
            BoolKeywordLexems.AddObject("IS", ((System.Object)(15)));
            BoolKeywordLexems.AddObject("NOT", ((System.Object)(17)));
            BoolKeywordLexems.AddObject("NULL", ((System.Object)(18)));
            BoolKeywordLexems.AddObject("OR", ((System.Object)(19)));
            BoolKeywordLexems.AddObject("TRUE", ((System.Object)(20)));
            // LIKE is added last with code 16. This is harmless because the sort that follows
            // decides the final order.
            BoolKeywordLexems.AddObject("LIKE", ((System.Object)(16)));
            BoolKeywordLexems.CustomSort(new Borland.Vcl.TStringListSortCompare(CRParser.CRCmpStrings));
            RefreshIteration = 1;
        }
    }
}
