/*
 * Edits a TOraSQL component at design time in a tabbed form. DoInit adds the SQL, parameters,
 * macros and stored-procedure-call tabs before the inherited setup, using Oracle frame classes for
 * parameters and calls. The designer button is enabled only when the Oracle tools are available.
 * btDesignerClick saves the form's controls to the local component and opens the external designer
 * on it. It then reloads the memo from the component's SQL and returns to the SQL tab. DoError
 * sends Oracle errors to a unit-level handler.
 */
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.Dac.Design;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;

namespace JallaRel.Odac.Design
{
    // Unit JallaRel.Odac.Design.OraSQLEditor
    // D:\Projects\Delphi\Odac\Source\Design\OraSQLEditor.pas
    public partial class TOraSQLEditorForm : TDASQLEditorForm {

        #region Factory support.
    
        /// <summary>
        /// Metaclass whose factory overrides build TOraSQLEditorForm from either constructor, so
        /// code holding only the metaclass gets the Oracle form.
        /// </summary>
        [CLSCompliant(false), ComVisible(false)]
        public class MetaClass : TDASQLEditorForm.__n442d365ebfb2ff409c9b6e33 {
            public MetaClass() {
                FInstanceTypeHandle = typeof( TOraSQLEditorForm ).TypeHandle;
                FClassParent = TDASQLEditorForm.__n442d365ebfb2ff409c9b6e33.__nb235c1e93c71e7796b98d39c;
            }
        
            /// <summary>
            /// Creates the metaclass instance held on the form type, then forces the form's static
            /// constructor to run.
            /// </summary>
            static MetaClass() {
                TOraSQLEditorForm.cn = new TOraSQLEditorForm.MetaClass();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor( typeof( TOraSQLEditorForm ).TypeHandle );
            }
            public override object __n44d8890f883820620ec58307(Component Owner, [TAliasType( typeof(TCRDesignUtilsAlias.h) )] TCRDesignUtilsAlias.h CRDesignUtilsClass) {
                object Result = new TOraSQLEditorForm( Owner, CRDesignUtilsClass );
                return Result;
            }
            
            public override object __n031d950c2947446590b0e203(Component AOwner, [DefaultParameterValue(0)] int Dummy, [In, DefaultParameterValue((TCustomForm.__n0be0df517a220723ab663310) 0)] TCustomForm.__n0be0df517a220723ab663310 n) {
                object Result = new TOraSQLEditorForm( AOwner, Dummy, n );
                return Result;
            }
        }               
                
        #endregion Factory support.
    
        #region Events.
        #region Event dispatcher implementation methods.
        #pragma warning disable 169, 219
    
        /// <summary>
        /// Pending control edits are saved to the local component first, so the external designer
        /// works on the current SQL.
        /// </summary>
        public void btDesignerClick(object Sender) {
                    this.SaveControlData();
                    try {
                      int ModifiedFlag;
                      // Modified becomes true if the designer reports a change or the form was
                      // already modified; a designer result of false never clears an earlier
                      // modification.
                      if ( JallaRel.Odac.Design.Units.OraToolsClient.ShowOraDesigner(this.FLocalComponent as TOraSQL,true) || this.Modified )
                        ModifiedFlag = 1;
                      else 
                        ModifiedFlag = 0;
                      this.Modified = ModifiedFlag!=0;
                      {
                      // Keeps the caret where it was unless that is past the position after
                      // reloading. For example, an old position of 40 with 120 after reloading
                      // restores 40, while 10 after reloading is left as it is.
                      int SelStart = JallaRel.Dac.Design.Units.CREditor.GetSelStart(this.SQLFrame.meSQL);
                      JallaRel.Dac.Design.Units.CREditor.SetMemoText(this.SQLFrame.meSQL,(this.FLocalComponent as TOraSQL).SQL.Text);
                      if ( SelStart<=JallaRel.Dac.Design.Units.CREditor.GetSelStart(this.SQLFrame.meSQL) )
                        JallaRel.Dac.Design.Units.CREditor.SetSelStart(this.SQLFrame.meSQL,SelStart);
                      }
                    }
                    finally {
                      // Runs even if the designer throws, so the SQL tab is shown afterwards.
                      this.ActivateFrame(this.SQLFrame);
                    }
                }

        #endregion Event dispatcher implementation methods.
        #pragma warning restore 169, 219
        #endregion Events.
    
        protected internal override void DoInit() {
                    // The frame fields are assigned before base.DoInit runs. Parameters and stored
                    // procedure calls use the Oracle frame classes; SQL and macros use the generic
                    // ones.
                    this.FSQLFrame = (TDASQLFrame) this.AddTab((TDASQLFrame.__nfc7782fb4ca98d44f467d424) TDASQLFrame.__nfc7782fb4ca98d44f467d424.__nb235c1e93c71e7796b98d39c,this.shSQL);
                    this.FParamsFrame = (TDAParamsFrame) this.AddTab((TOraParamsFrame.d) TOraParamsFrame.d.ch,this.shParameters);
                    this.FMacrosFrame = (TDAMacrosFrame) this.AddTab((TDAMacrosFrame.__n412e6e4cdd6128658e18f6d9) TDAMacrosFrame.__n412e6e4cdd6128658e18f6d9.__nb235c1e93c71e7796b98d39c,this.shMacros);
                    this.FSPCallFrame = (TDASPCallFrame) this.AddTab((TOraSPCallFrame.b) TOraSPCallFrame.b.cf,this.shGeneratorSPC);
                    base.DoInit();
                    // The external designer is offered only when the Oracle tools are reported
                    // available.
                    btDesigner.Enabled = JallaRel.Odac.Design.Units.OraDesign.OraToolsAvailable();
                }
        
        protected internal override void DoError(Exception E) {
                    // Oracle errors go to the unit-level OraSQLEditor.DoError with this form;
                    // every other exception takes the inherited path.
                    if ( (E as EOraError)!=null )
                      JallaRel.Odac.Design.Units.OraSQLEditor.DoError(this,(E as EOraError));
                    else 
                      base.DoError(E);
                }  
        #region Properties.
        [System.ComponentModel.Browsable(false)]

        public TCustomDASQL SQL {
          get  {
            {
              TCustomDASQL Result = base.SQL;
              return Result;
            }
          }
          set  {
            base.SQL = value;
          }
        }
        #endregion Properties.

        
        #region Fields & constants.
        protected TButton btDesigner;

        #endregion Fields & constants.
    


        /// <summary>
        /// Forces the OraSQLEditor unit's static constructor to run before the form type is first
        /// used.
        /// </summary>
        static TOraSQLEditorForm() {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor( typeof( JallaRel.Odac.Design.Units.OraSQLEditor ).TypeHandle );
        }

    
        public TOraSQLEditorForm(Component Owner, [TAliasType( typeof(TCRDesignUtilsAlias.h) )] TCRDesignUtilsAlias.h CRDesignUtilsClass)
            : base(Owner,CRDesignUtilsClass) {
        }
    
        [Borland.Delphi.TIdentifier("CreateNew")]
        public TOraSQLEditorForm(Component AOwner, [DefaultParameterValue(0)] int Dummy, [In, DefaultParameterValue((TCustomForm.__n0be0df517a220723ab663310) 0)] TCustomForm.__n0be0df517a220723ab663310 n)
            : base(AOwner, Dummy, n) {
        }    
    }
} // JallaRel.Odac.Design.OraSQLEditor
