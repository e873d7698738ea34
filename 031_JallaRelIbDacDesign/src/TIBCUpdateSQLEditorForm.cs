/*
 * Defines the update-SQL editor form for IBC components on top of TDAUpdateSQLEditorForm. DoInit
 * adds two tabs, the shared update-SQL frame and the IBC SQL generator frame, before the base
 * initialization runs. The two constructors forward to the base, and the nested metaclass can
 * create the form through either constructor shape.
 */
namespace JallaRel.IbDac.Design {
    using Borland.Delphi;
    using Borland.Vcl;
    using JallaRel.Dac.Design;
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [TUnitNameAttribute("JallaRel.IbDac.Design.IBCUpdateSQLEditor")]
    public partial class TIBCUpdateSQLEditorForm : TDAUpdateSQLEditorForm {
        
        /// <summary>
        /// Both frame fields are set before base.DoInit, so the base initialization runs with them
        /// in place. Each AddTab result is cast, which throws InvalidCastException if the returned
        /// object is not of the field's type.
        /// </summary>
        protected internal override void DoInit() {
            // The edit-SQL sheet gets the generic TDAUpdateSQLFrame, while the generator sheet
            // below gets the IBC frame through the bk metaclass instance.
            this.FUpdateSQLFrame = ((TDAUpdateSQLFrame)(this.AddTab(TDAUpdateSQLFrame.__n96eade12fc363fce869dc461.__nb235c1e93c71e7796b98d39c, this.shEditSQL)));
            this.FSQLGeneratorFrame = ((TIBCSQLGeneratorFrame)(this.AddTab(TIBCSQLGeneratorFrame.MetaTIBCSQLGeneratorFrame.bk, this.shGenerator)));
            base.DoInit();
        }
        /// <summary>
        /// Forces the IBCUpdateSQLEditor unit class's static constructor before this form type is
        /// used.
        /// </summary>
        static TIBCUpdateSQLEditorForm() {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Design.Units.IBCUpdateSQLEditor).TypeHandle);
        }
        
        /// <summary>
        /// Forwards Owner and the design-utilities metaclass to the base form.
        /// </summary>
        public TIBCUpdateSQLEditorForm(System.ComponentModel.Component Owner, [TAliasTypeAttribute(typeof(TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))] TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass) : 
                base(Owner, DADesignUtilsClass) {
        }
        
        /// <summary>
        /// Constructor exposed under the identifier CreateNew. Dummy defaults to 0, and all three
        /// arguments go to the base unchanged.
        /// </summary>
        [TIdentifierAttribute("CreateNew")]
        public TIBCUpdateSQLEditorForm(System.ComponentModel.Component AOwner, [DefaultParameterValueAttribute(0)] int Dummy, [InAttribute()] [DefaultParameterValueAttribute(((TCustomForm.__n0be0df517a220723ab663310)(0)))] TCustomForm.__n0be0df517a220723ab663310 @as) : 
                base(AOwner, Dummy, @as) {
        }
        
        [CLSCompliantAttribute(false)]
        [ComVisibleAttribute(false)]
        new public partial class MetaTIBCUpdateSQLEditorForm : TDAUpdateSQLEditorForm.__n6c14c6888b6313789db104e4 {
            
            /// <summary>
            /// Ties the metaclass to the form type, with the TDAUpdateSQLEditorForm metaclass as
            /// parent.
            /// </summary>
            public MetaTIBCUpdateSQLEditorForm() {
                this.FInstanceTypeHandle = typeof(TIBCUpdateSQLEditorForm).TypeHandle;
                this.FClassParent = TDAUpdateSQLEditorForm.__n6c14c6888b6313789db104e4.__nb235c1e93c71e7796b98d39c;
            }
            
            static MetaTIBCUpdateSQLEditorForm() {
                JallaRel.IbDac.Design.TIBCUpdateSQLEditorForm.MetaTIBCUpdateSQLEditorForm.bo = new JallaRel.IbDac.Design.TIBCUpdateSQLEditorForm.MetaTIBCUpdateSQLEditorForm();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Design.TIBCUpdateSQLEditorForm).TypeHandle);
            }
            
            /// <summary>
            /// Builds the form from an owner and a design-utilities metaclass.
            /// </summary>
            public override object __n44d8890f883820620ec58307(System.ComponentModel.Component Owner, [TAliasTypeAttribute(typeof(TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))] TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass) {
                object @as = new JallaRel.IbDac.Design.TIBCUpdateSQLEditorForm(Owner, DADesignUtilsClass);
                return @as;
            }
            
            /// <summary>
            /// Builds the form through the CreateNew-shaped constructor.
            /// </summary>
            public override object __n031d950c2947446590b0e203(System.ComponentModel.Component AOwner, [DefaultParameterValueAttribute(0)] int Dummy, [InAttribute()] [DefaultParameterValueAttribute(((Borland.Vcl.TCustomForm.__n0be0df517a220723ab663310)(0)))] Borland.Vcl.TCustomForm.__n0be0df517a220723ab663310 @as) {
                return new JallaRel.IbDac.Design.TIBCUpdateSQLEditorForm(AOwner, Dummy, @as);
            }
        }
    }
}
