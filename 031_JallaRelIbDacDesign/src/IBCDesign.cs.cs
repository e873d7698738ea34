/*
 * Declares the nested metaclasses for a set of design-time helper classes built on the shared DA
 * base types. Each metaclass records the outer type's handle, points FClassParent at its parent's
 * metaclass, and has a creation method that returns a new instance of the outer type. Its static
 * constructor stores one metaclass instance in a field, then runs the outer class's static
 * constructor. MetaTIBCDesignUtils holds the working logic: it answers connection and
 * design-create questions itself for TIBCTransaction and TIBCAlerter, reads and writes SQLLock for
 * lock statements on TCustomIBCDataSet, and passes every other case to its base class.
 */
namespace JallaRel.IbDac.Design {
    using Borland.Delphi;
    using Borland.Vcl;
    using Borland.Vcl.Design;
    using JallaRel.Dac;
    using JallaRel.Dac.Design;
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [TUnitNameAttribute("JallaRel.IbDac.Design.IBCDesign")]
    public partial class TIBCDesignNotification : TDADesignNotification {
        
        [ComVisibleAttribute(false)]
        [CLSCompliantAttribute(false)]
        new public partial class MetaTIBCDesignNotification : TDADesignNotification.__n0d6b54de4f8e70ad5fd0fdd4 {
            
            /// <summary>
            /// Records TIBCDesignNotification's type handle as the instance type and sets
            /// FClassParent from the TDADesignNotification metaclass, which links this metaclass
            /// into its parent's chain.
            /// </summary>
            public MetaTIBCDesignNotification() {
                this.FInstanceTypeHandle = typeof(TIBCDesignNotification).TypeHandle;
                this.FClassParent = TDADesignNotification.__n0d6b54de4f8e70ad5fd0fdd4.__nb235c1e93c71e7796b98d39c;
            }
            
            /// <summary>
            /// Runs once, before the metaclass is first used. It stores a new metaclass in bp and
            /// only then runs the TIBCDesignNotification static constructor, which
            /// RunClassConstructor skips if it has already run.
            /// </summary>
            static MetaTIBCDesignNotification() {
                JallaRel.IbDac.Design.TIBCDesignNotification.MetaTIBCDesignNotification.bp = new JallaRel.IbDac.Design.TIBCDesignNotification.MetaTIBCDesignNotification();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Design.TIBCDesignNotification).TypeHandle);
            }
            
            /// <summary>
            /// Returns a new TIBCDesignNotification made with its parameterless constructor.
            /// Because it is declared new virtual rather than override, calls reach it through this
            /// metaclass type or a subclass, not through a reference typed as the parent metaclass.
            /// </summary>
            public new virtual object __n44d8890f883820620ec58307() {
                object @as = new JallaRel.IbDac.Design.TIBCDesignNotification();
                return @as;
            }
        }
    }
    
    [TUnitNameAttribute("JallaRel.IbDac.Design.IBCDesign")]
    public partial class TIBCConnectionList : TDAConnectionList {
        
        [ComVisibleAttribute(false)]
        [CLSCompliantAttribute(false)]
        new public partial class MetaTIBCConnectionList : TDAConnectionList.__na2d2096e29c09b4fc56acda8 {
            
            /// <summary>
            /// Points the metaclass at TIBCConnectionList and takes FClassParent from the
            /// TDAConnectionList metaclass.
            /// </summary>
            public MetaTIBCConnectionList() {
                this.FInstanceTypeHandle = typeof(TIBCConnectionList).TypeHandle;
                this.FClassParent = TDAConnectionList.__na2d2096e29c09b4fc56acda8.__nb235c1e93c71e7796b98d39c;
            }
            
            /// <summary>
            /// Assigns bq before forcing TIBCConnectionList's static constructor, so the field is
            /// already set when the outer class initializes.
            /// </summary>
            static MetaTIBCConnectionList() {
                JallaRel.IbDac.Design.TIBCConnectionList.MetaTIBCConnectionList.bq = new JallaRel.IbDac.Design.TIBCConnectionList.MetaTIBCConnectionList();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Design.TIBCConnectionList).TypeHandle);
            }
            
            /// <summary>
            /// Creates a TIBCConnectionList with no arguments. GetConnectionList in
            /// MetaTIBCDesignUtils builds the same type directly rather than through this method.
            /// </summary>
            public new virtual object __n44d8890f883820620ec58307() {
                object @as = new JallaRel.IbDac.Design.TIBCConnectionList();
                return @as;
            }
        }
    }
    
    [TUnitNameAttribute("JallaRel.IbDac.Design.IBCDesignUtils")]
    public partial class TIBCDesignUtils : TDADesignUtilsAlias {
        
        [CLSCompliantAttribute(false)]
        [ComVisibleAttribute(false)]
        new public partial class MetaTIBCDesignUtils : TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f {
            
            /// <summary>
            /// Binds the metaclass to TIBCDesignUtils and chains FClassParent to the
            /// TDADesignUtilsAlias metaclass.
            /// </summary>
            public MetaTIBCDesignUtils() {
                this.FInstanceTypeHandle = typeof(TIBCDesignUtils).TypeHandle;
                this.FClassParent = TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f.__nb235c1e93c71e7796b98d39c;
            }
            
            /// <summary>
            /// Stores one MetaTIBCDesignUtils in br, then makes sure TIBCDesignUtils' static
            /// constructor has run.
            /// </summary>
            static MetaTIBCDesignUtils() {
                JallaRel.IbDac.Design.TIBCDesignUtils.MetaTIBCDesignUtils.br = new JallaRel.IbDac.Design.TIBCDesignUtils.MetaTIBCDesignUtils();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Design.TIBCDesignUtils).TypeHandle);
            }
            
            /// <summary>
            /// Returns the same constant product name on every call, whatever component is
            /// involved.
            /// </summary>
            public override string GetProjectName() {
                string @as = "IBDAC";
                return @as;
            }
            
            /// <summary>
            /// Chooses where the design-create flag comes from by component type. Transactions and
            /// alerters each ask their own utility class, and anything else, such as a data set,
            /// gets the base answer.
            /// </summary>
            public override bool GetDesignCreate(System.ComponentModel.Component Obj) {
                // A null Obj is reported through the assertion routine. The type tests below are
                // false for null, so if that routine returns, the base class is asked.
                if ((Obj == null)) {
                    Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\IBDAC\\Source\\Design\\IBCDesignUtils.pas", 169);
                }
                bool @as;
                if ((Obj is TIBCTransaction)) {
                    // The utility class's metaclass value goes in as the first argument. The
                    // second is the object cast to TIBCTransaction, which the is test above
                    // guarantees is not null.
                    @as = TIBCTransactionUtils.GetDesignCreate(TIBCTransactionUtils.MetaTIBCTransactionUtils.__nb235c1e93c71e7796b98d39c, (Obj as TIBCTransaction));
                }
                else {
                    if ((Obj is TIBCAlerter)) {
                        @as = TIBCAlerterUtils.GetDesignCreate(TIBCAlerterUtils.MetaTIBCAlerterUtils.__nb235c1e93c71e7796b98d39c, (Obj as TIBCAlerter));
                    }
                    else {
                        @as = base.GetDesignCreate(Obj);
                    }
                }
                return @as;
            }
            
            /// <summary>
            /// Writes the flag along the same type branches that GetDesignCreate reads, so a value
            /// set for a transaction or alerter is read back by the same utility class.
            /// </summary>
            public override void SetDesignCreate(System.ComponentModel.Component Obj, bool Value) {
                if ((Obj == null)) {
                    Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\IBDAC\\Source\\Design\\IBCDesignUtils.pas", 184);
                }
                if ((Obj is TIBCTransaction)) {
                    TIBCTransactionUtils.SetDesignCreate(TIBCTransactionUtils.MetaTIBCTransactionUtils.__nb235c1e93c71e7796b98d39c, (Obj as TIBCTransaction), Value);
                }
                else {
                    if ((Obj is TIBCAlerter)) {
                        TIBCAlerterUtils.SetDesignCreate(TIBCAlerterUtils.MetaTIBCAlerterUtils.__nb235c1e93c71e7796b98d39c, (Obj as TIBCAlerter), Value);
                    }
                    else {
                        base.SetDesignCreate(Obj, Value);
                    }
                }
            }
            
            /// <summary>
            /// Each call hands back a new TIBCConnectionList. Nothing is cached, so two calls give
            /// two separate lists.
            /// </summary>
            public override object GetConnectionList() {
                object @as = new TIBCConnectionList();
                return @as;
            }
            
            /// <summary>
            /// Answers true for every TIBCTransaction or TIBCAlerter without checking whether a
            /// connection is assigned. Other types, and also null because this method has no
            /// assertion, go to the base class.
            /// </summary>
            public override bool HasConnection(System.ComponentModel.Component Obj) {
                bool @as;
                if ((Obj is TIBCTransaction)) {
                    @as = true;
                }
                else {
                    if ((Obj is TIBCAlerter)) {
                        @as = true;
                    }
                    else {
                        @as = base.HasConnection(Obj);
                    }
                }
                return @as;
            }
            
            /// <summary>
            /// Reads the connection from the property each type exposes: DefaultConnection on a
            /// transaction, Connection on an alerter, and the base lookup for anything else.
            /// </summary>
            public override TCustomDAConnection GetConnection(System.ComponentModel.Component Obj) {
                if ((Obj == null)) {
                    Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\IBDAC\\Source\\Design\\IBCDesignUtils.pas", 82);
                }
                TCustomDAConnection @as;
                if ((Obj is TIBCTransaction)) {
                    @as = (Obj as TIBCTransaction).DefaultConnection;
                }
                else {
                    if ((Obj is TIBCAlerter)) {
                        @as = (Obj as TIBCAlerter).Connection;
                    }
                    else {
                        @as = base.GetConnection(Obj);
                    }
                }
                return @as;
            }
            
            /// <summary>
            /// Mirrors GetConnection, writing DefaultConnection on a transaction and Connection on
            /// an alerter.
            /// </summary>
            public override void SetConnection(System.ComponentModel.Component Obj, TCustomDAConnection Value) {
                if ((Obj == null)) {
                    Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\IBDAC\\Source\\Design\\IBCDesignUtils.pas", 96);
                }
                // Both branches cast Value to TIBCConnection. Null passes through, but any other
                // TCustomDAConnection subtype raises InvalidCastException before the property is
                // written.
                if ((Obj is TIBCTransaction)) {
                    (Obj as TIBCTransaction).DefaultConnection = ((TIBCConnection)(Value));
                }
                else {
                    if ((Obj is TIBCAlerter)) {
                        (Obj as TIBCAlerter).Connection = ((TIBCConnection)(Value));
                    }
                    else {
                        base.SetConnection(Obj, Value);
                    }
                }
            }
            
            /// <summary>
            /// Only the lock statement of an IBC data set is served here. Every other pairing of
            /// object and statement type comes from the base class.
            /// </summary>
            public override Borland.Vcl.TStrings GetSQL(System.ComponentModel.Component Obj, [DefaultParameterValueAttribute(TStatementType.stQuery)] TStatementType StatementType) {
                if ((Obj == null)) {
                    Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\IBDAC\\Source\\Design\\IBCDesignUtils.pas", 124);
                }
                // Any statement type other than stQuery is allowed only for DA data sets and
                // update-SQL components. For example, stInsert on a plain component fails this
                // check, while stQuery on the same component passes.
                if (((!((StatementType == TStatementType.stQuery)) 
                            && (!((Obj is TCustomDADataSet)) 
                                && !((Obj is TCustomDAUpdateSQL)))))) {
                    Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\IBDAC\\Source\\Design\\IBCDesignUtils.pas", 125);
                }
                Borland.Vcl.TStrings @as;
                // Worked cases: stLock on a TCustomIBCDataSet returns its SQLLock. stLock on a
                // data set of another DA type, or stRefresh on an IBC data set, goes to
                // base.GetSQL.
                if (((Obj is TCustomIBCDataSet) 
                            && (StatementType == TStatementType.stLock))) {
                    @as = (Obj as TCustomIBCDataSet).SQLLock;
                }
                else {
                    @as = base.GetSQL(Obj, StatementType);
                }
                return @as;
            }
            
            /// <summary>
            /// Counterpart of GetSQL, with the same assertions. Only stLock on a TCustomIBCDataSet
            /// is written here, into SQLLock.
            /// </summary>
            public override void SetSQL(System.ComponentModel.Component Obj, Borland.Vcl.TStrings Value, [DefaultParameterValueAttribute(TStatementType.stQuery)] TStatementType StatementType) {
                if ((Obj == null)) {
                    Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\IBDAC\\Source\\Design\\IBCDesignUtils.pas", 134);
                }
                if (((!((StatementType == TStatementType.stQuery)) 
                            && (!((Obj is TCustomDADataSet)) 
                                && !((Obj is TCustomDAUpdateSQL)))))) {
                    Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\IBDAC\\Source\\Design\\IBCDesignUtils.pas", 135);
                }
                // Value is handed to the SQLLock setter as given. For any other statement type or
                // object, the base class stores it.
                if (((Obj is TCustomIBCDataSet) 
                            && (StatementType == TStatementType.stLock))) {
                    (Obj as TCustomIBCDataSet).SQLLock = Value;
                }
                else {
                    base.SetSQL(Obj, Value, StatementType);
                }
            }
            
            /// <summary>
            /// Reports six statement kinds. stLock is among them, which matches the SQLLock
            /// branches in GetSQL and SetSQL.
            /// </summary>
            public override TStatementTypes GetStatementTypes() {
                TStatementTypes @as = (TStatementTypes.stQuery 
                            | (TStatementTypes.stInsert 
                            | (TStatementTypes.stUpdate 
                            | (TStatementTypes.stDelete 
                            | (TStatementTypes.stLock 
                            | TStatementTypes.stRefresh)))));
                return @as;
            }
            
            /// <summary>
            /// Returns a new TIBCDesignUtils. It is declared new virtual, so calls typed against
            /// the parent metaclass do not reach it.
            /// </summary>
            public new virtual object __n44d8890f883820620ec58307() {
                object @as = new TIBCDesignUtils();
                return @as;
            }
        }
    }
    
    [TUnitNameAttribute("JallaRel.IbDac.Design.IBCDesign")]
    public partial class TIBFileNameProperty : TStringProperty {
        
        [CLSCompliantAttribute(false)]
        [ComVisibleAttribute(false)]
        new public partial class MetaTIBFileNameProperty : TStringProperty.__n6641fd3fad43f804001c9f63 {
            
            /// <summary>
            /// Links the metaclass to TIBFileNameProperty and takes the TStringProperty metaclass
            /// as its parent.
            /// </summary>
            public MetaTIBFileNameProperty() {
                this.FInstanceTypeHandle = typeof(TIBFileNameProperty).TypeHandle;
                this.FClassParent = TStringProperty.__n6641fd3fad43f804001c9f63.__nb235c1e93c71e7796b98d39c;
            }
            
            /// <summary>
            /// Sets bs first, then runs TIBFileNameProperty's static constructor if it has not run
            /// yet.
            /// </summary>
            static MetaTIBFileNameProperty() {
                JallaRel.IbDac.Design.TIBFileNameProperty.MetaTIBFileNameProperty.bs = new JallaRel.IbDac.Design.TIBFileNameProperty.MetaTIBFileNameProperty();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Design.TIBFileNameProperty).TypeHandle);
            }
            
            /// <summary>
            /// Overrides the parent's creation method, so a property editor requested through a
            /// TStringProperty metaclass reference that holds this metaclass comes out as
            /// TIBFileNameProperty. The designer and property count pass straight to the
            /// constructor.
            /// </summary>
            public override object __n44d8890f883820620ec58307([InAttribute()] IDesigner ADesigner, int APropCount) {
                object @as = new TIBFileNameProperty(ADesigner, APropCount);
                return @as;
            }
        }
    }
    
    [TUnitNameAttribute("JallaRel.IbDac.Design.IBCDesign")]
    public partial class TIBCClientLibraryProperty : TStringProperty {
        
        [CLSCompliantAttribute(false)]
        [ComVisibleAttribute(false)]
        new public partial class MetaTIBCClientLibraryProperty : TStringProperty.__n6641fd3fad43f804001c9f63 {
            
            /// <summary>
            /// Same pattern for TIBCClientLibraryProperty: its type handle, with the
            /// TStringProperty metaclass as parent.
            /// </summary>
            public MetaTIBCClientLibraryProperty() {
                this.FInstanceTypeHandle = typeof(TIBCClientLibraryProperty).TypeHandle;
                this.FClassParent = TStringProperty.__n6641fd3fad43f804001c9f63.__nb235c1e93c71e7796b98d39c;
            }
            
            /// <summary>
            /// Fills bt, then triggers the outer class's static constructor.
            /// </summary>
            static MetaTIBCClientLibraryProperty() {
                JallaRel.IbDac.Design.TIBCClientLibraryProperty.MetaTIBCClientLibraryProperty.bt = new JallaRel.IbDac.Design.TIBCClientLibraryProperty.MetaTIBCClientLibraryProperty();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Design.TIBCClientLibraryProperty).TypeHandle);
            }
            
            /// <summary>
            /// Passes ADesigner and APropCount unchanged into a new TIBCClientLibraryProperty.
            /// </summary>
            public override object __n44d8890f883820620ec58307([InAttribute()] IDesigner ADesigner, int APropCount) {
                object @as = new TIBCClientLibraryProperty(ADesigner, APropCount);
                return @as;
            }
        }
    }
    
    [TUnitNameAttribute("JallaRel.IbDac.Design.IBCDesign")]
    public partial class TIBCConnectionOptionsCharsetProperty : TStringProperty {
        
        [CLSCompliantAttribute(false)]
        [ComVisibleAttribute(false)]
        new public partial class MetaTIBCConnectionOptionsCharsetProperty : TStringProperty.__n6641fd3fad43f804001c9f63 {
            
            /// <summary>
            /// Connects this metaclass to TIBCConnectionOptionsCharsetProperty and to the
            /// TStringProperty metaclass.
            /// </summary>
            public MetaTIBCConnectionOptionsCharsetProperty() {
                this.FInstanceTypeHandle = typeof(TIBCConnectionOptionsCharsetProperty).TypeHandle;
                this.FClassParent = TStringProperty.__n6641fd3fad43f804001c9f63.__nb235c1e93c71e7796b98d39c;
            }
            
            /// <summary>
            /// Creates the bu instance before running the outer type's static constructor.
            /// </summary>
            static MetaTIBCConnectionOptionsCharsetProperty() {
                JallaRel.IbDac.Design.TIBCConnectionOptionsCharsetProperty.MetaTIBCConnectionOptionsCharsetProperty.bu = new JallaRel.IbDac.Design.TIBCConnectionOptionsCharsetProperty.MetaTIBCConnectionOptionsCharsetProperty();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Design.TIBCConnectionOptionsCharsetProperty).TypeHandle);
            }
            
            /// <summary>
            /// Builds the charset property editor with the caller's designer and property count.
            /// </summary>
            public override object __n44d8890f883820620ec58307([InAttribute()] IDesigner ADesigner, int APropCount) {
                object @as = new TIBCConnectionOptionsCharsetProperty(ADesigner, APropCount);
                return @as;
            }
        }
    }
    
    [TUnitNameAttribute("JallaRel.IbDac.Design.IBCDesign")]
    public partial class TIBCTransactionProperty : TComponentProperty {
        
        [ComVisibleAttribute(false)]
        [CLSCompliantAttribute(false)]
        new public partial class MetaTIBCTransactionProperty : TComponentProperty.__ncc4651bb5b82fe1977a8be62 {
            
            /// <summary>
            /// Unlike the string-based editors here, TIBCTransactionProperty derives from
            /// TComponentProperty, so its parent link comes from that metaclass.
            /// </summary>
            public MetaTIBCTransactionProperty() {
                this.FInstanceTypeHandle = typeof(TIBCTransactionProperty).TypeHandle;
                this.FClassParent = TComponentProperty.__ncc4651bb5b82fe1977a8be62.__nb235c1e93c71e7796b98d39c;
            }
            
            /// <summary>
            /// Stores bv, then forces TIBCTransactionProperty's type initializer.
            /// </summary>
            static MetaTIBCTransactionProperty() {
                JallaRel.IbDac.Design.TIBCTransactionProperty.MetaTIBCTransactionProperty.bv = new JallaRel.IbDac.Design.TIBCTransactionProperty.MetaTIBCTransactionProperty();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Design.TIBCTransactionProperty).TypeHandle);
            }
            
            /// <summary>
            /// Overrides TComponentProperty's creation method to construct the transaction property
            /// editor.
            /// </summary>
            public override object __n44d8890f883820620ec58307([InAttribute()] IDesigner ADesigner, int APropCount) {
                object @as = new TIBCTransactionProperty(ADesigner, APropCount);
                return @as;
            }
        }
    }
    
    [TUnitNameAttribute("JallaRel.IbDac.Design.IBCDesign")]
    public partial class TIBCKeyGeneratorProperty : TStringProperty {
        
        [ComVisibleAttribute(false)]
        [CLSCompliantAttribute(false)]
        new public partial class MetaTIBCKeyGeneratorProperty : TStringProperty.__n6641fd3fad43f804001c9f63 {
            
            /// <summary>
            /// Binds to TIBCKeyGeneratorProperty, with TStringProperty's metaclass as parent.
            /// </summary>
            public MetaTIBCKeyGeneratorProperty() {
                this.FInstanceTypeHandle = typeof(TIBCKeyGeneratorProperty).TypeHandle;
                this.FClassParent = TStringProperty.__n6641fd3fad43f804001c9f63.__nb235c1e93c71e7796b98d39c;
            }
            
            /// <summary>
            /// Assigns bw before the outer class's static constructor runs.
            /// </summary>
            static MetaTIBCKeyGeneratorProperty() {
                JallaRel.IbDac.Design.TIBCKeyGeneratorProperty.MetaTIBCKeyGeneratorProperty.bw = new JallaRel.IbDac.Design.TIBCKeyGeneratorProperty.MetaTIBCKeyGeneratorProperty();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Design.TIBCKeyGeneratorProperty).TypeHandle);
            }
            
            /// <summary>
            /// Returns a new TIBCKeyGeneratorProperty for the given designer and property count.
            /// </summary>
            public override object __n44d8890f883820620ec58307([InAttribute()] IDesigner ADesigner, int APropCount) {
                object @as = new TIBCKeyGeneratorProperty(ADesigner, APropCount);
                return @as;
            }
        }
    }
    
    [TUnitNameAttribute("JallaRel.IbDac.Design.IBCDesign")]
    public partial class TIBCConnectionEditor : TDAConnectionEditor {
        
        [ComVisibleAttribute(false)]
        [CLSCompliantAttribute(false)]
        new public partial class MetaTIBCConnectionEditor : TDAConnectionEditor.__n0daa8078b322c64f4b5bb2ef {
            
            /// <summary>
            /// Records TIBCConnectionEditor and chains to the TDAConnectionEditor metaclass.
            /// </summary>
            public MetaTIBCConnectionEditor() {
                this.FInstanceTypeHandle = typeof(TIBCConnectionEditor).TypeHandle;
                this.FClassParent = TDAConnectionEditor.__n0daa8078b322c64f4b5bb2ef.__nb235c1e93c71e7796b98d39c;
            }
            
            /// <summary>
            /// Sets bx, then runs TIBCConnectionEditor's static constructor.
            /// </summary>
            static MetaTIBCConnectionEditor() {
                JallaRel.IbDac.Design.TIBCConnectionEditor.MetaTIBCConnectionEditor.bx = new JallaRel.IbDac.Design.TIBCConnectionEditor.MetaTIBCConnectionEditor();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Design.TIBCConnectionEditor).TypeHandle);
            }
            
            /// <summary>
            /// Component editors are built from the edited component and the designer, and both are
            /// forwarded unchanged.
            /// </summary>
            public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, [InAttribute()] IDesigner ADesigner) {
                object @as = new TIBCConnectionEditor(AComponent, ADesigner);
                return @as;
            }
        }
    }
    
    [TUnitNameAttribute("JallaRel.IbDac.Design.IBCDesign")]
    public partial class TIBCTransactionEditor : TDAComponentEditor {
        
        [CLSCompliantAttribute(false)]
        [ComVisibleAttribute(false)]
        new public partial class MetaTIBCTransactionEditor : TDAComponentEditor.__neebaf2e732f23238ad4cd2c6 {
            
            /// <summary>
            /// Chains TIBCTransactionEditor to the generic TDAComponentEditor metaclass rather than
            /// to a connection or data set editor.
            /// </summary>
            public MetaTIBCTransactionEditor() {
                this.FInstanceTypeHandle = typeof(TIBCTransactionEditor).TypeHandle;
                this.FClassParent = TDAComponentEditor.__neebaf2e732f23238ad4cd2c6.__nb235c1e93c71e7796b98d39c;
            }
            
            /// <summary>
            /// Fills bz, then triggers the outer type's static constructor.
            /// </summary>
            static MetaTIBCTransactionEditor() {
                JallaRel.IbDac.Design.TIBCTransactionEditor.MetaTIBCTransactionEditor.bz = new JallaRel.IbDac.Design.TIBCTransactionEditor.MetaTIBCTransactionEditor();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Design.TIBCTransactionEditor).TypeHandle);
            }
            
            /// <summary>
            /// Creates the transaction editor for AComponent under ADesigner.
            /// </summary>
            public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, [InAttribute()] IDesigner ADesigner) {
                object @as = new TIBCTransactionEditor(AComponent, ADesigner);
                return @as;
            }
        }
    }
    
    [TUnitNameAttribute("JallaRel.IbDac.Design.IBCDesign")]
    public partial class TIBCSQLEditor : TDASQLEditor {
        
        [CLSCompliantAttribute(false)]
        [ComVisibleAttribute(false)]
        new public partial class MetaTIBCSQLEditor : TDASQLEditor.__n70c85409aa0a74fa862f86b4 {
            
            /// <summary>
            /// Ties the metaclass to TIBCSQLEditor, with the TDASQLEditor metaclass as parent.
            /// </summary>
            public MetaTIBCSQLEditor() {
                this.FInstanceTypeHandle = typeof(TIBCSQLEditor).TypeHandle;
                this.FClassParent = TDASQLEditor.__n70c85409aa0a74fa862f86b4.__nb235c1e93c71e7796b98d39c;
            }
            
            /// <summary>
            /// Stores ca, then forces TIBCSQLEditor's static constructor.
            /// </summary>
            static MetaTIBCSQLEditor() {
                JallaRel.IbDac.Design.TIBCSQLEditor.MetaTIBCSQLEditor.ca = new JallaRel.IbDac.Design.TIBCSQLEditor.MetaTIBCSQLEditor();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Design.TIBCSQLEditor).TypeHandle);
            }
            
            /// <summary>
            /// Returns a new TIBCSQLEditor for the given component and designer.
            /// </summary>
            public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, [InAttribute()] IDesigner ADesigner) {
                object @as = new TIBCSQLEditor(AComponent, ADesigner);
                return @as;
            }
        }
    }
    
    [TUnitNameAttribute("JallaRel.IbDac.Design.IBCDesign")]
    public partial class TIBCDataSetEditor : TDADataSetEditor {
        
        [CLSCompliantAttribute(false)]
        [ComVisibleAttribute(false)]
        new public partial class MetaTIBCDataSetEditor : TDADataSetEditor.__n996631667d4a9131ecb5a1e4 {
            
            /// <summary>
            /// Links TIBCDataSetEditor to the TDADataSetEditor metaclass. This metaclass in turn
            /// serves as the parent of MetaTIBCQueryEditor.
            /// </summary>
            public MetaTIBCDataSetEditor() {
                this.FInstanceTypeHandle = typeof(TIBCDataSetEditor).TypeHandle;
                this.FClassParent = TDADataSetEditor.__n996631667d4a9131ecb5a1e4.__nb235c1e93c71e7796b98d39c;
            }
            
            /// <summary>
            /// Sets cb, the field that MetaTIBCQueryEditor's constructor later reads as its
            /// FClassParent.
            /// </summary>
            static MetaTIBCDataSetEditor() {
                JallaRel.IbDac.Design.TIBCDataSetEditor.MetaTIBCDataSetEditor.cb = new JallaRel.IbDac.Design.TIBCDataSetEditor.MetaTIBCDataSetEditor();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Design.TIBCDataSetEditor).TypeHandle);
            }
            
            /// <summary>
            /// Builds the data set editor for a component and designer.
            /// </summary>
            public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, [InAttribute()] IDesigner ADesigner) {
                object @as = new TIBCDataSetEditor(AComponent, ADesigner);
                return @as;
            }
        }
    }
    
    [TUnitNameAttribute("JallaRel.IbDac.Design.IBCDesign")]
    public partial class TIBCQueryEditor : TIBCDataSetEditor {
        
        [ComVisibleAttribute(false)]
        [CLSCompliantAttribute(false)]
        new public partial class MetaTIBCQueryEditor : TIBCDataSetEditor.MetaTIBCDataSetEditor {
            
            /// <summary>
            /// The parent link comes from cb. Reading it makes sure MetaTIBCDataSetEditor's static
            /// constructor has run, so the value is set. The chain runs from the query editor
            /// metaclass to the data set editor metaclass to the TDADataSetEditor metaclass.
            /// </summary>
            public MetaTIBCQueryEditor() {
                this.FInstanceTypeHandle = typeof(TIBCQueryEditor).TypeHandle;
                this.FClassParent = TIBCDataSetEditor.MetaTIBCDataSetEditor.cb;
            }
            
            /// <summary>
            /// Stores cc, then runs TIBCQueryEditor's static constructor.
            /// </summary>
            static MetaTIBCQueryEditor() {
                JallaRel.IbDac.Design.TIBCQueryEditor.MetaTIBCQueryEditor.cc = new JallaRel.IbDac.Design.TIBCQueryEditor.MetaTIBCQueryEditor();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Design.TIBCQueryEditor).TypeHandle);
            }
            
            /// <summary>
            /// Overrides the inherited MetaTIBCDataSetEditor creation method, so calls through that
            /// metaclass type on this instance yield a TIBCQueryEditor instead.
            /// </summary>
            public override object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, [InAttribute()] IDesigner ADesigner) {
                object @as = new JallaRel.IbDac.Design.TIBCQueryEditor(AComponent, ADesigner);
                return @as;
            }
        }
    }
}
