/*
 * Provides string helpers for the virtual table along with the VTOldBehavior switch. XMLDecode
 * reverses the entity escaping written by MemDS.XMLEncode. StrLen and StrLenW measure
 * zero-terminated ANSI and UTF-16 buffers in unmanaged memory. The static constructor forces the
 * listed units' initializers, including MemDS and MemData, before Initialization resets the
 * switch.
 */
namespace JallaRel.Dac.Units {
    public sealed class VirtualTable {
        public static bool VTOldBehavior;
        static VirtualTable() {
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(VirtualTable).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.StrUtils).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Variants).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Windows).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Classes).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Db).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(MemDS).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(MemData).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(CRParser).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(DAConsts).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(MemUtils).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.FMTBcd).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.DateUtils).TypeHandle);
            global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.RTLConsts).TypeHandle);
            Initialization();
        }

        /// <summary>
        /// Only the five lowercase hex entities that XMLEncode writes are recognized. Named forms
        /// such as "&amp;lt;", or uppercase hex such as "&amp;#x3C;", are left as they are. A null
        /// AStr gives an empty string.
        /// </summary>
        internal static string XMLDecode([System.Runtime.InteropServices.In()] string AStr) {
            global::System.Text.StringBuilder sb;
            sb = new System.Text.StringBuilder(AStr, (AStr?.Length ?? 0));
            try {
                sb.Replace("&#x27;", "\'");
                sb.Replace("&#x22;", "\"");
                sb.Replace("&#x3c;", "<");
                sb.Replace("&#x3e;", ">");
                // The ampersand is decoded last, so the text "&#x26;#x3c;" becomes the literal
                // "&#x3c;" instead of "<". This mirrors the encode order.
                sb.Replace("&#x26;", "&");
                return sb.ToString();
            }
            finally {
                Borland.Delphi.TObjectHelper.Free(sb);
            }
        }

        /// <summary>
        /// Counts bytes up to the first zero, so the result for an immediate zero is 0. There is no
        /// upper bound: S must point to memory that actually contains a terminator.
        /// </summary>
        internal static int StrLen(System.IntPtr S) {
            int i = 0;
            while ((System.Runtime.InteropServices.Marshal.ReadByte(S, i) != 0U)) {
                i++;
            }
            return i;
        }

        internal static int StrLenW(System.IntPtr S) {
            int i = 0;
            // The offset i<<1 steps by 2 bytes per character. The result is a length in
            // characters, not bytes.
            while ((System.Runtime.InteropServices.Marshal.ReadInt16(S, (i << 1)) != 0)) {
                i++;
            }
            return i;
        }

        public static void Initialization() {
            VTOldBehavior = false;
        }
    }
}
