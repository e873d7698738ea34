/*
 * Gathers public constants, interface ID strings, a class GUID and a static flag under one sealed
 * class that has no methods. The byte codes fall into groups by prefix (HT_, PT_, DT_, MR_, DA_),
 * and other code reads them directly. A nested private class declares one field for each of eight
 * types.
 */
using Borland.Delphi;

namespace JallaRel.Odac.Design.Units
{
    public sealed class OraToolsIntf
    {
        /// <summary>
        /// Public and static with no initializer, so it starts as false and any code may set it.
        /// Nothing in this class reads it.
        /// </summary>
        public static bool NoOraTools;
        /// <summary>
        /// Each prefix group counts up from 0 within its own range, so a value means something only
        /// within its group. For example, HT_NET, PT_OUTPUT and MR_CANCEL all equal 2.
        /// </summary>
        public const byte HT_SVC_CTX = 0;
        public const byte HT_LDA = 1;
        public const byte HT_NET = 2;
        public const byte PT_UNKNOWN = 0;
        public const byte PT_INPUT = 1;
        public const byte PT_OUTPUT = 2;
        public const byte PT_INOUT = 3;
        public const byte PT_RESULT = 4;
        public const byte DT_UNKNOWN = 0;
        public const byte DT_STRING = 1;
        public const byte DT_INT8 = 2;
        public const byte DT_INT16 = 3;
        /// <summary>
        /// Aliases share codes: DT_SMALLINT equals DT_INT16 (3), DT_INTEGER equals DT_INT32 (4),
        /// and DT_LARGEINT equals DT_INT64 (9). A C# switch over these codes therefore cannot list
        /// both names of a pair as separate cases.
        /// </summary>
        public const byte DT_SMALLINT = 3;
        public const byte DT_INT32 = 4;
        public const byte DT_INTEGER = 4;
        public const byte DT_FLOAT = 5;
        public const byte DT_DATE = 6;
        public const byte DT_WORD = 7;
        public const byte DT_BOOLEAN = 8;
        public const byte DT_INT64 = 9;
        public const byte DT_LARGEINT = 9;
        public const byte DT_CURRENCY = 10;
        public const byte DT_BLOB = 11;
        public const byte DT_MEMO = 12;
        /// <summary>
        /// Codes 13 and 18 are not assigned in the DT_ group, so the sequence jumps from 12 to 14
        /// and from 17 to 19.
        /// </summary>
        public const byte DT_CURSOR = 14;
        public const byte DT_ORABLOB = 15;
        public const byte DT_ORACLOB = 16;
        public const byte DT_BFILE = 17;
        public const byte DT_LABEL = 19;
        public const byte DT_FIXEDCHAR = 20;
        public const byte DT_TABLE = 21;
        public const byte DT_OBJECT = 22;
        public const byte MR_NONE = 0;
        public const byte MR_OK = 1;
        public const byte MR_CANCEL = 2;
        public const byte MR_ABORT = 3;
        public const byte MR_RETRY = 4;
        public const byte MR_IGNORE = 5;
        public const byte MR_YES = 6;
        public const byte MR_NO = 7;
        public const byte MR_ALL = 8;
        public const byte MR_NOTOALL = 9;
        public const byte MR_YESTOALL = 10;
        public const byte DA_NONE = 0;
        public const byte DA_RUN = 1;
        public const byte DA_STEP_INTO = 2;
        public const byte DA_STEP_OVER = 3;
        public const byte DA_STEP_OUT = 4;
        public const byte DA_ABORT = 5;
        /// <summary>
        /// Interface IDs are kept as braced GUID strings, while Class_OraTools below is a parsed
        /// System.Guid.
        /// </summary>
        public const string IID_IOraTool = "{2BEB3208-CD0A-11D5-9781-00C0262D009B}";
        public const string IID_IOraDesigner = "{2BEB3209-CD0A-11D5-9781-00C0262D009B}";
        public const string IID_IOraExplorer = "{2BEB320A-CD0A-11D5-9781-00C0262D009B}";
        public const string IID_IOraBuilder = "{DA27C02C-3A3E-4B39-AE6A-91BB9C9D4178}";
        public const string IID_IOraTools = "{682908C3-1523-4D58-8985-8F5D867E7DF1}";
        /// <summary>
        /// Static but not readonly, so it is built once when the type initializes yet can still be
        /// reassigned.
        /// </summary>
        public static System.Guid Class_OraTools = new System.Guid("{95699C42-D73D-11D5-978F-00C0262D009B}");

        private sealed class TypeReferences
        {
            /// <summary>
            /// Each field takes the name of its own type.
            /// </summary>
            private TConnection TConnection;
            private TParameter TParameter;
            private IOraTool IOraTool;
            private IOraDesigner IOraDesigner;
            private IOraExplorer IOraExplorer;
            private IOraDebugger IOraDebugger;
            private IOraBuilder IOraBuilder;
            private IOraTools IOraTools;
        } // TypeReferences

    } // OraToolsIntf
} // JallaRel.Odac.Design.Units
