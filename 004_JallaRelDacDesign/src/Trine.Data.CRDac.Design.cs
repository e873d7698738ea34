/*
 * Declares twelve stateless classes, each deriving from TAliasTypeBase and exposing one
 * System.Type through GetOriginalType. Each has an empty constructor and no fields, so instances
 * share nothing and can be created in any order. All but TCREditorClass carry a TClassRef
 * attribute naming an outer type, and in each of those GetOriginalType returns a type nested
 * inside that same outer type. No method here calls another.
 */
namespace JallaRel.Dac.Design {
    using Borland.Delphi;

    /// <summary>
    /// The attribute names TDADesignUtilsAlias, the same type whose nested member GetOriginalType
    /// below returns.
    /// </summary>
    [TClassRef(typeof(TDADesignUtilsAlias))]
    public class TDADesignUtilsClass : TAliasTypeBase {
        public TDADesignUtilsClass() {
        }

        /// <summary>
        /// typeof is resolved at compile time, so every call returns the same non-null Type object
        /// and does no work.
        /// </summary>
        public System.Type GetOriginalType() {
            return (typeof(TDADesignUtilsAlias.i));
        }
    }

    [TClassRef(typeof(TCustomDACSqlEditorFrame))]
    public class TCustomDACSqlEditorFrameClass : TAliasTypeBase {
        public TCustomDACSqlEditorFrameClass() {
        }

        public System.Type GetOriginalType() {
            return (typeof(TCustomDACSqlEditorFrame.l));
        }
    }

    [TClassRef(typeof(TCustomSourceNotifier))]
    public class TCustomSourceNotifierClass : TAliasTypeBase {
        public TCustomSourceNotifierClass() {
        }

        public System.Type GetOriginalType() {
            return (typeof(TCustomSourceNotifier.n));
        }
    }

    [TClassRef(typeof(TCustomSqlSource))]
    public class TCustomSqlSourceClass : TAliasTypeBase {
        public TCustomSqlSourceClass() {
        }

        public System.Type GetOriginalType() {
            return (typeof(TCustomSqlSource.m));
        }
    }

    [TClassRef(typeof(TCustomDBToolsService))]
    public class TCustomDBToolsServiceClass : TAliasTypeBase {
        public TCustomDBToolsServiceClass() {
        }

        public System.Type GetOriginalType() {
            return (typeof(TCustomDBToolsService.h));
        }
    }

    [TClassRef(typeof(TCRDesignUtilsAlias))]
    public class TCRDesignUtilsClass : TAliasTypeBase {
        public TCRDesignUtilsClass() {
        }

        public System.Type GetOriginalType() {
            return (typeof(TCRDesignUtilsAlias.k));
        }
    }

    /// <summary>
    /// Unlike the other classes here, this one has no TClassRef attribute, and the type it returns
    /// is nested in TCREditorForm.
    /// </summary>
    public class TCREditorClass : TAliasTypeBase {
        public TCREditorClass() {
        }

        public System.Type GetOriginalType() {
            return (typeof(TCREditorForm.ah));
        }
    }

    [TClassRef(typeof(TCRComponentEditor))]
    public class TCRComponentEditorClass : TAliasTypeBase {
        public TCRComponentEditorClass() {
        }

        public System.Type GetOriginalType() {
            return (typeof(TCRComponentEditor.ag));
        }
    }

    [TClassRef(typeof(TCustomDAConnection))]
    public class TCustomDAConnectionClass : TAliasTypeBase {
        public TCustomDAConnectionClass() {
        }

        public System.Type GetOriginalType() {
            // The nested type name is used as it stands; the method only returns its Type.
            return (typeof(TCustomDAConnection.__nca2a4b6048112cb43c0bcb91));
        }
    }

    [TClassRef(typeof(TDAConnectionList))]
    public class TDAConnectionListClass : TAliasTypeBase {
        public TDAConnectionListClass() {
        }

        public System.Type GetOriginalType() {
            return (typeof(TDAConnectionList.bc));
        }
    }

    [TClassRef(typeof(TCRFrame))]
    public class TCRFrameClass : TAliasTypeBase {
        public TCRFrameClass() {
        }

        public System.Type GetOriginalType() {
            return (typeof(TCRFrame.bv));
        }
    }

    [TClassRef(typeof(TDATableSQLFrame))]
    public class TDATableSQLFrameClass : TAliasTypeBase {
        public TDATableSQLFrameClass() {
        }

        public System.Type GetOriginalType() {
            // As in the classes above, the returned Type is nested in TDATableSQLFrame, the type
            // named by this class's attribute.
            return (typeof(TDATableSQLFrame.cj));
        }
    }
}
