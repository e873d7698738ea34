/*
 * Supplies shared class-reference objects for the grid unit's types, plus a column collection
 * typed for TCRColumn. Each nested Meta class keeps one Instance, built in its static constructor,
 * which then forces the outer type's static constructor. Its instance constructor records the
 * outer type's handle and, in all but TSortColInfoMeta, a parent Meta read from the base Meta's
 * static member. Each Meta's factory method builds a new outer-type object from the same arguments
 * the matching constructor takes and returns it as object. TCRDBGridColumns reads and writes the
 * base collection through a TCRColumn-typed Items indexer, and ColumnAdded makes the owning grid
 * recalculate its table space percent.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;

namespace JallaRel.Vcl
{
    [TUnitNameAttribute("JallaRel.Vcl.CRGrid")]
    public partial class TCRColumnTitle : TColumnTitle
    {
        /// <summary>
        /// Meta object describing TCRColumnTitle, reached through its static Instance rather than
        /// built by callers.
        /// </summary>
        [CLSCompliant(false), ComVisible(false)]
        public class TCRColumnTitleMeta : TColumnTitle.__nfb6bbfdeb66bacf72b5650de
        {
            /// <summary>
            /// Single shared Meta object, assigned once by the static constructor below.
            /// </summary>
            public static TCRColumnTitleMeta Instance;

            public TCRColumnTitleMeta()
            {
                // Records which runtime type this Meta object describes, here TCRColumnTitle.
                FInstanceTypeHandle = typeof(TCRColumnTitle).TypeHandle;
                // Chains this Meta to its base type's Meta, matching TCRColumnTitle deriving from
                // TColumnTitle.
                FClassParent = TColumnTitle.__nfb6bbfdeb66bacf72b5650de.__nb235c1e93c71e7796b98d39c;
            }
            
            static TCRColumnTitleMeta()
            {
                // Instance is assigned before the outer type's static constructor is forced to
                // run, so any code in that static initialization already finds a non-null
                // Instance.
                Instance = new TCRColumnTitleMeta();
                RuntimeHelpers.RunClassConstructor(typeof(TCRColumnTitle).TypeHandle);
            }
            
            public virtual object __n44d8890f883820620ec58307(TColumn Column)
            {
                // Each call returns a fresh TCRColumnTitle built for Column, typed as object so
                // the caller must cast it.
                object result = new TCRColumnTitle(Column);
                return result;
            }
            
        }
        
    }
    
    [TUnitNameAttribute("JallaRel.Vcl.CRGrid")]
    public partial class TCRColumn : TColumn
    {
        /// <summary>
        /// Meta object for TCRColumn, following the same Instance and parent-link pattern as the
        /// title Meta above.
        /// </summary>
        [CLSCompliant(false), ComVisible(false)]
        public class TCRColumnMeta : TColumn.__n350dc5e1f551c26702c5f2bc
        {
            public static TCRColumnMeta Instance;

            public TCRColumnMeta()
            {
                FInstanceTypeHandle = typeof(TCRColumn).TypeHandle;
                FClassParent = TColumn.__n350dc5e1f551c26702c5f2bc.__nb235c1e93c71e7796b98d39c;
            }
            
            static TCRColumnMeta()
            {
                Instance = new TCRColumnMeta();
                // Same order as the title Meta: Instance first, then the outer type's static
                // constructor.
                RuntimeHelpers.RunClassConstructor(typeof(TCRColumn).TypeHandle);
            }
            
            /// <summary>
            /// Overrides the base column Meta's factory, so creation through this Meta yields a
            /// TCRColumn built with Collection.
            /// </summary>
            public override object __n44d8890f883820620ec58307(TCollection Collection)
            {
                object result = new TCRColumn(Collection);
                return result;
            }
            
        }
        
    }
    
    [TUnitNameAttribute("JallaRel.Vcl.CRGrid")]
    public partial class TCRDBGrid : TCustomDBGrid
    {
        /// <summary>
        /// Meta object for the grid itself, chained to TCustomDBGrid's Meta.
        /// </summary>
        [CLSCompliant(false), ComVisible(false)]
        public class TCRDBGridMeta : TCustomDBGrid.__n52750580a5ebd5a018771f00
        {
            public static TCRDBGridMeta Instance;

            public TCRDBGridMeta()
            {
                FInstanceTypeHandle = typeof(TCRDBGrid).TypeHandle;
                FClassParent = TCustomDBGrid.__n52750580a5ebd5a018771f00.__nb235c1e93c71e7796b98d39c;
            }
            
            static TCRDBGridMeta()
            {
                Instance = new TCRDBGridMeta();
                RuntimeHelpers.RunClassConstructor(typeof(TCRDBGrid).TypeHandle);
            }
            
            /// <summary>
            /// Creates a grid owned by Owner; the object result must be cast to TCRDBGrid by the
            /// caller.
            /// </summary>
            public override object __n44d8890f883820620ec58307(Component Owner)
            {
                object result = new TCRDBGrid(Owner);
                return result;
            }
            
        }
        
    }
    
    [TUnitNameAttribute("JallaRel.Vcl.CRGrid")]
    public partial class TCRGridTitleEdit : TCustomStaticText
    {
        /// <summary>
        /// Meta object for the title editor, chained to TCustomStaticText's Meta.
        /// </summary>
        [CLSCompliant(false), ComVisible(false)]
        public class TCRGridTitleEditMeta : TCustomStaticText.__n099ba22332f3e4659fffb8bf
        {
            public static TCRGridTitleEditMeta Instance;

            public TCRGridTitleEditMeta()
            {
                FInstanceTypeHandle = typeof(TCRGridTitleEdit).TypeHandle;
                FClassParent = TCustomStaticText.__n099ba22332f3e4659fffb8bf.__nb235c1e93c71e7796b98d39c;
            }
            
            static TCRGridTitleEditMeta()
            {
                Instance = new TCRGridTitleEditMeta();
                RuntimeHelpers.RunClassConstructor(typeof(TCRGridTitleEdit).TypeHandle);
            }
            
            /// <summary>
            /// Builds a title editor owned by AOwner through the one-argument constructor.
            /// </summary>
            public override object __n44d8890f883820620ec58307(Component AOwner)
            {
                object result = new TCRGridTitleEdit(AOwner);
                return result;
            }
            
        }
        
    }
    
    [TUnitNameAttribute("JallaRel.Vcl.CRGrid")]
    public partial class TMemoEditorForm : TCustomForm
    {
        /// <summary>
        /// Meta object for the memo editor form; unlike the other Meta classes here it offers two
        /// factories.
        /// </summary>
        [CLSCompliant(false), ComVisible(false)]
        public class TMemoEditorFormMeta : TCustomForm.__n26bf162959209fe75a5608a7
        {
            public static TMemoEditorFormMeta Instance;

            public TMemoEditorFormMeta()
            {
                FInstanceTypeHandle = typeof(TMemoEditorForm).TypeHandle;
                FClassParent = TCustomForm.__n26bf162959209fe75a5608a7.__nb235c1e93c71e7796b98d39c;
            }
            
            static TMemoEditorFormMeta()
            {
                Instance = new TMemoEditorFormMeta();
                RuntimeHelpers.RunClassConstructor(typeof(TMemoEditorForm).TypeHandle);
            }
            
            /// <summary>
            /// One-argument factory, matching the plain owner constructor.
            /// </summary>
            public override object __n44d8890f883820620ec58307(Component AOwner)
            {
                object result = new TMemoEditorForm(AOwner);
                return result;
            }
            
            /// <summary>
            /// Forwards AOwner, Dummy and Mode to the three-argument constructor; omitted arguments
            /// become 0 and the default value of Mode's type.
            /// </summary>
            public override object __n031d950c2947446590b0e203(Component AOwner, int Dummy = 0, [In] TCustomForm.__n0be0df517a220723ab663310 Mode = default(TCustomForm.__n0be0df517a220723ab663310))
            {
                object result = new TMemoEditorForm(AOwner, Dummy, Mode);
                return result;
            }
            
        }
        
    }
    
    [TUnitNameAttribute("JallaRel.Vcl.CRGrid")]
    public partial class TCRGridDataLink : TGridDataLink
    {
        /// <summary>
        /// Meta object for the grid's data link, chained to TGridDataLink's Meta.
        /// </summary>
        [CLSCompliant(false), ComVisible(false)]
        public class TCRGridDataLinkMeta : TGridDataLink.__n40ef932366511200354cb3aa
        {
            public static TCRGridDataLinkMeta Instance;

            public TCRGridDataLinkMeta()
            {
                FInstanceTypeHandle = typeof(TCRGridDataLink).TypeHandle;
                FClassParent = TGridDataLink.__n40ef932366511200354cb3aa.__nb235c1e93c71e7796b98d39c;
            }
            
            static TCRGridDataLinkMeta()
            {
                Instance = new TCRGridDataLinkMeta();
                RuntimeHelpers.RunClassConstructor(typeof(TCRGridDataLink).TypeHandle);
            }
            
            /// <summary>
            /// Builds a data link bound to AGrid through the constructor that takes the grid.
            /// </summary>
            public virtual object __n44d8890f883820620ec58307(TCustomDBGrid AGrid)
            {
                object result = new TCRGridDataLink(AGrid);
                return result;
            }
            
        }
        
    }
    
    /// <summary>
    /// Its Meta below sets no parent link, and its factory takes no arguments.
    /// </summary>
    [TUnitNameAttribute("JallaRel.Vcl.CRGrid")]
    public class TSortColInfo
    {
        [CLSCompliant(false), ComVisible(false)]
        public class TSortColInfoMeta : Borland.Delphi.__na21253d601aa31a4612b438b
        {
            public static TSortColInfoMeta Instance;

            public TSortColInfoMeta()
            {
                // Only the type handle is recorded; FClassParent is not assigned here.
                FInstanceTypeHandle = typeof(TSortColInfo).TypeHandle;
            }
            
            static TSortColInfoMeta()
            {
                Instance = new TSortColInfoMeta();
                RuntimeHelpers.RunClassConstructor(typeof(TSortColInfo).TypeHandle);
            }
            
            public virtual object __n44d8890f883820620ec58307()
            {
                // Returns a new TSortColInfo from the parameterless constructor.
                object result = new TSortColInfo();
                return result;
            }
            
        }
        
    }
    
    [TUnitNameAttribute("JallaRel.Vcl.CRGrid")]
    public class TCRDBGridColumns : TDBGridColumns
    {
        /// <summary>
        /// Reads through the base indexer and casts with as, so an entry that is not a TCRColumn
        /// yields null instead of throwing.
        /// </summary>
        internal TCRColumn GetColumn(int Index)
        {
            TCRColumn result = base[Index] as TCRColumn;
            return result;
        }
        
        /// <summary>
        /// Stores Value through the base indexer, so the base collection's own rules on assignment
        /// still apply.
        /// </summary>
        internal void SetColumn(int Index, TCRColumn Value)
        {
            base[Index] = Value;
        }
        
        /// <summary>
        /// Requires Grid to be a TCRDBGrid: for any other grid the as cast gives null and the call
        /// throws NullReferenceException.
        /// </summary>
        internal void ColumnAdded()
        {
            (Grid as TCRDBGrid).CalcTableSpacePercent();
        }
        
        static TCRDBGridColumns()
        {
            // Forces the CRGrid unit's static initialization to run before this collection type is
            // first used.
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Vcl.Units.CRGrid).TypeHandle);
        }
        
        /// <summary>
        /// IndexerName exposes this indexer as Items in metadata and Browsable(false) hides it from
        /// property browsers; it hides the base indexer with one typed as TCRColumn.
        /// </summary>
        [IndexerName("Items"), Browsable(false)]
        public TCRColumn this[int Index]
        {
            get {
                TCRColumn result = GetColumn(Index);
                return result;
            }
            set {
                SetColumn(Index, value);
            }
        }
        
        /// <summary>
        /// Meta object for the typed column collection, chained to TDBGridColumns' Meta.
        /// </summary>
        [CLSCompliant(false), ComVisible(false)]
        public class TCRDBGridColumnsMeta : TDBGridColumns.__n7c83a95eff7f418b6e2cf290
        {
            public static TCRDBGridColumnsMeta Instance;

            public TCRDBGridColumnsMeta()
            {
                FInstanceTypeHandle = typeof(TCRDBGridColumns).TypeHandle;
                FClassParent = TDBGridColumns.__n7c83a95eff7f418b6e2cf290.__nb235c1e93c71e7796b98d39c;
            }
            
            static TCRDBGridColumnsMeta()
            {
                Instance = new TCRDBGridColumnsMeta();
                RuntimeHelpers.RunClassConstructor(typeof(TCRDBGridColumns).TypeHandle);
            }
            
            /// <summary>
            /// Factory matching the public constructor: the owning grid and the column class passed
            /// on to the base collection.
            /// </summary>
            public virtual object __n44d8890f883820620ec58307(TCustomDBGrid Grid, [TAliasType(typeof(TColumn.__n350dc5e1f551c26702c5f2bc))] TColumn.__n350dc5e1f551c26702c5f2bc ColumnClass)
            {
                object result = new TCRDBGridColumns(Grid, ColumnClass);
                return result;
            }
            
        }
        
        /// <summary>
        /// Adds nothing beyond the base constructor; the Grid given here is what ColumnAdded later
        /// casts to TCRDBGrid.
        /// </summary>
        public TCRDBGridColumns(TCustomDBGrid Grid, [TAliasType(typeof(TColumn.__n350dc5e1f551c26702c5f2bc))] TColumn.__n350dc5e1f551c26702c5f2bc ColumnClass)
            : base(Grid, ColumnClass)
        {
        }

    }
    
}
