/*
 * Small records that each wrap one to four fields: a string, a native handle, connection
 * parameters, a length, key and data field lists, or saved read-only flags. Being structs, they
 * are copied whenever passed by value.
 */
namespace JallaRel.Odac {
    internal struct StringValueRec {
        public string Value;
    }
    internal struct SvcCtxRec {
        public nint SvcCtx;
    }
    internal struct ConnectParamsRec {
        public uint Credt;
        public uint Mode;
        public int CharsetId;
        public string ConnectString;
    }
    internal struct StringVariantRec {
        public string S;
        public object Value;
    }
    internal struct LengthRec {
        public int Len;
    }
    internal struct KeyAndDataFieldsRec {
        public JallaRel.Dac.TKeyAndDataFields KeyAndDataFields;
    }
    internal struct ReadOnlyStateRec {
        public bool[] SaveReadOnly;
    }
}
