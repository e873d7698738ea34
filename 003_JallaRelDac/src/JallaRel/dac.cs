/*
 * Declares the shared data shapes used by the data-access code: a callback type that takes one
 * integer, a byte-sized record state enumeration, and a set of internal structs that only group
 * fields, with no methods or logic of their own.
 */
using System;
using Borland.Vcl;
namespace JallaRel
{
    namespace Dac
    {
        public delegate void CursorHandler(int Value);
        /// <summary>
        /// The enum is backed by a byte and each member has an explicit value from 0 to 3, so
        /// reordering the members does not change any stored or compared number.
        /// </summary>
        public enum RecordState : byte
        {
            rtModified = 0,
            rtInserted = 1,
            rtDeleted = 2,
            rtUnmodified = 3,
        }
        /// <summary>
        /// Internal struct that groups the inputs and working values of one locate operation.
        /// </summary>
        internal struct LocateState
        {
            public bool CalcKeyFields;
            public int FieldCount;
            public TDAList KeyFields;
            /// <summary>
            /// Values and RecBuf are raw IntPtr handles, so copying this struct copies the pointers
            /// and both copies refer to the same memory.
            /// </summary>
            public IntPtr[] Values;
            public int IndexedFieldCount;
            public TLocateExOptions Options;
            public TFieldDesc FieldDesc;
            public object KeyValues;
            public int[] Types;
            public IntPtr RecBuf;
            public TCompareOptions CompareOptions;
            public int FirstRecNo;
            public int LastRecNo;
        }
        /// <summary>
        /// This struct, ComponentFilerHolder and StreamFilerHolder each wrap exactly one TFiler
        /// field.
        /// </summary>
        internal struct ObjectFilerHolder
        {
            public Borland.Vcl.TFiler Filer;
        }
        internal struct StatementInfo
        {
            public TStatementType StatementType;
        }
        internal struct SqlCommandArgs
        {
            public string ASQL;
            public Borland.Vcl.TParams AParams;
        }
        internal struct ParserState
        {
            public TDAList FieldList;
            public TParser Parser;
        }
        internal struct ComponentFilerHolder
        {
            public Borland.Vcl.TFiler Filer;
        }
        internal struct MasterDetailLink
        {
            public Borland.Vcl.TField MasterField;
            public Borland.Vcl.TDataSet DataSet;
            public Borland.Vcl.TField DetailField;
        }
        internal struct KeyValueSet
        {
            public object[] KeyValues;
        }
        internal struct IndexPosition
        {
            public int Index;
        }
        internal struct ColumnMapping
        {
            public Borland.Vcl.TDataSet DataSet;
            public int[] ColNo;
        }
        internal struct StreamFilerHolder
        {
            public Borland.Vcl.TFiler Filer;
        }
        internal delegate void ActionCallback();
        internal struct FieldMappingEntry
        {
            public ushort DestFieldCount;
            public string DestName;
            public string SourceName;
        }
        internal struct FieldNumberHolder
        {
            public int fieldNo;
        }
    }
}
