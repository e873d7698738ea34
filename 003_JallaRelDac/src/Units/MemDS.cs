/*
 * Holds dataset-level helpers and defaults that sit between field types and MemData's data-type
 * codes. DataTypeMap is filled in the static constructor and indexed by the ordinal of a
 * TFieldType. GetDataType reads the map forward, and GetFieldType searches it backward. The
 * remaining helpers are small stateless conversions: separator replacement, XML escaping, and
 * mapping locate options. The one shared piece of state is a lazily created TDBBufferList.
 */
namespace JallaRel.Dac.Units {
    public sealed class MemDS {
        public const byte uaDefault = 10;
        public static bool SendDataSetChangeEventAfterOpen;
        public static bool DoNotRaiseExcetionOnUaFail;
        public static bool DefaultExpressionOldBehavior;
        /// <summary>
        /// It has 42 entries, indexed 0 to 41 by TFieldType ordinal. Several codes appear more than
        /// once: dtInteger at 3 and 14, dtString at 1 and 23, dtWideString at 24 and 38. dtUnknown
        /// fills many slots. Because of these repeats the reverse lookup cannot recover every field
        /// type.
        /// </summary>
        internal static ushort[] DataTypeMap;
        /// <summary>
        /// Created on first use by NativeBuffers and reused afterwards.
        /// </summary>
        internal static Borland.Vcl.TDBBufferList NativeDBBuffers;
        static MemDS() {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(MemDS).TypeHandle);
            SendDataSetChangeEventAfterOpen = true;
            DoNotRaiseExcetionOnUaFail = false;
            DefaultExpressionOldBehavior = false;
            // The order of the entries is the mapping itself. Inserting or removing one shifts
            // every later TFieldType ordinal onto a different code.
            DataTypeMap = new ushort[] {
                    MemData.dtUnknown,
                    MemData.dtString,
                    MemData.dtSmallint,
                    MemData.dtInteger,
                    MemData.dtWord,
                    MemData.dtBoolean,
                    MemData.dtFloat,
                    MemData.dtCurrency,
                    MemData.dtBCD,
                    MemData.dtDate,
                    MemData.dtTime,
                    MemData.dtDateTime,
                    MemData.dtBytes,
                    MemData.dtVarBytes,
                    MemData.dtInteger,
                    MemData.dtBlob,
                    MemData.dtMemo,
                    MemData.dtUnknown,
                    MemData.dtUnknown,
                    MemData.dtUnknown,
                    MemData.dtUnknown,
                    MemData.dtUnknown,
                    MemData.dtUnknown,
                    MemData.dtString,
                    MemData.dtWideString,
                    MemData.dtLargeint,
                    MemData.dtObject,
                    MemData.dtArray,
                    MemData.dtReference,
                    MemData.dtTable,
                    MemData.dtUnknown,
                    MemData.dtUnknown,
                    MemData.dtVariant,
                    MemData.dtUnknown,
                    MemData.dtUnknown,
                    MemData.dtGuid,
                    MemData.dtUnknown,
                    MemData.dtFMTBCD,
                    MemData.dtWideString,
                    MemData.dtWideMemo,
                    MemData.dtUnknown,
                    MemData.dtUnknown};
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Db).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Classes).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(MemData).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(MemUtils).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Variants).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.DateUtils).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.FMTBcd).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.DBConsts).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(DAConsts).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Math).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Windows).TypeHandle);
            // Runs only after the forced initializers above. Here it does nothing.
            Initialization();
        }

        /// <summary>
        /// When __n5c13c701d68c16d38d30a747 returns nonzero for the two separators, every
        /// occurrence of OldSeparator is replaced. Otherwise Value is returned as is. The whole
        /// string is affected, not just a decimal point.
        /// </summary>
        public static string ChangeDecimalSeparator([System.Runtime.InteropServices.In()] string Value, string OldSeparator, string NewSeparator) {
            string Result;
            if ((Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(OldSeparator, NewSeparator) != 0)) {
                Result = Borland.Vcl.Units.SysUtils.StringReplace(Value, OldSeparator, NewSeparator, Borland.Vcl.TReplaceFlags.rfReplaceAll);
            }
            else {
                Result = Value;
            }
            return Result;
        }

        public static string XMLEncode([System.Runtime.InteropServices.In()] string AStr) {
            global::System.Text.StringBuilder sb;
            // For a null AStr the builder starts empty with capacity 0, so the result is an empty
            // string, not null.
            sb = new System.Text.StringBuilder(AStr, (AStr?.Length ?? 0));
            try {
                // The ampersand must be escaped first. If it came later, the ampersands of
                // entities already written would be escaped again; for example, "<" would become
                // "&#x26;#x3c;" instead of "&#x3c;".
                sb.Replace("&", "&#x26;");
                sb.Replace("\'", "&#x27;");
                sb.Replace("\"", "&#x22;");
                sb.Replace("<", "&#x3c;");
                sb.Replace(">", "&#x3e;");
                return sb.ToString();
            }
            finally {
                Borland.Delphi.TObjectHelper.Free(sb);
            }
        }

        /// <summary>
        /// The first call creates the list and stores it. Every later call returns that same
        /// instance until NativeDBBuffers is replaced.
        /// </summary>
        internal static Borland.Vcl.TDBBufferList NativeBuffers() {
            Borland.Vcl.TDBBufferList result;
            if (((object)NativeDBBuffers != null)) {
                result = NativeDBBuffers;
            }
            else {
                result = new Borland.Vcl.TDBBufferList();
                NativeDBBuffers = result;
            }
            return result;
        }

        /// <summary>
        /// Only loCaseInsensitive and loPartialKey are carried over, to lxCaseInsensitive and
        /// lxPartialKey. Any other flag in Options is dropped, and an empty set maps to 0.
        /// </summary>
        internal static TLocateExOptions LocateExOptions(Borland.Vcl.TLocateOptions Options) {
            TLocateExOptions Result = ((TLocateExOptions)(0));
            if (((Options & Borland.Vcl.TLocateOptions.loCaseInsensitive) != ((Borland.Vcl.TLocateOptions)(0)))) {
                Result |= TLocateExOptions.lxCaseInsensitive;
            }
            if (((Options & Borland.Vcl.TLocateOptions.loPartialKey) != ((Borland.Vcl.TLocateOptions)(0)))) {
                Result |= TLocateExOptions.lxPartialKey;
            }
            return Result;
        }

        public static void Initialization() {
        }
        // The two directions of DataTypeMap (TCustomDASQL reads and writes parameter types through them).
        public static ushort GetDataType(Borland.Vcl.TFieldType FieldType) { return DataTypeMap[(int)FieldType]; }
        /// <summary>
        /// Array.IndexOf returns the first matching index, so duplicated codes resolve to the lower
        /// ordinal: dtInteger (4) gives field type 3, not 14. A code not in the map gives -1, which
        /// is turned into 0. Ordinal 0 is also what dtUnknown itself maps back to.
        /// </summary>
        public static Borland.Vcl.TFieldType GetFieldType(ushort DataType) {
            int i = global::System.Array.IndexOf(DataTypeMap, DataType);
            return (Borland.Vcl.TFieldType)(i < 0 ? 0 : i);
        }
    }
}
