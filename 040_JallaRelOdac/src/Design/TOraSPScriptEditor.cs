/*
 * Holds a SQL script in a design-time form and runs it against the Oracle session used by the
 * dataset in the owning query editor. DoInit finds that session through the owner's LocalComponent
 * and enables OK only when one is found. Writing the SQL property updates both FSQL and the
 * meScript memo, while reading it returns FSQL. DoSave executes FSQL through a short-lived
 * TOraScript bound to that session. No component is bound to the form.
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
    // Unit JallaRel.Odac.Design.OraSPScriptEditor
    // D:\Projects\Delphi\Odac\Source\Design\OraSPScriptEditor.pas
    public partial class TOraSPScriptEditor : TCREditorForm {

        #region Factory support.
    
        /// <summary>
        /// Class-reference object for the form: each factory override creates a TOraSPScriptEditor
        /// with the matching constructor, so callers holding only the metaclass get this type.
        /// </summary>
        [CLSCompliant(false), ComVisible(false)]
        public class MetaClass : TCREditorForm.__n0b3227215f930821141595b5 {
            public MetaClass() {
                FInstanceTypeHandle = typeof( TOraSPScriptEditor ).TypeHandle;
                FClassParent = TCREditorForm.__n0b3227215f930821141595b5.__nb235c1e93c71e7796b98d39c;
            }
        
            /// <summary>
            /// Runs once per type: creates the MetaClass instance held on the form type, then
            /// forces the form's own static constructor to run.
            /// </summary>
            static MetaClass() {
                TOraSPScriptEditor.co = new TOraSPScriptEditor.MetaClass();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor( typeof( TOraSPScriptEditor ).TypeHandle );
            }
            public override object __n44d8890f883820620ec58307(Component Owner, [TAliasType( typeof(TCRDesignUtilsAlias.h) )] TCRDesignUtilsAlias.h CRDesignUtilsClass) {
                object Result = new TOraSPScriptEditor( Owner, CRDesignUtilsClass );
                return Result;
            }
            
            public override object __n031d950c2947446590b0e203(Component AOwner, [DefaultParameterValue(0)] int Dummy, [In, DefaultParameterValue((TCustomForm.__n0be0df517a220723ab663310) 0)] TCustomForm.__n0be0df517a220723ab663310 n) {
                object Result = new TOraSPScriptEditor( AOwner, Dummy, n );
                return Result;
            }
        }               
                
        #endregion Factory support.
    
        /// <summary>
        /// Returns FSQL as stored by SetSQL; the memo text is not read here.
        /// </summary>
        protected internal string GetSQL() {
                string Result = FSQL;
                return Result;
              }   
        /// <summary>
        /// Writes both the backing field and the memo, so the script shown is the one DoSave
        /// executes.
        /// </summary>
        protected internal void SetSQL([In] string Value) {
                  FSQL = Value;
                  meScript.Lines.Text = Value;
                }
        
        /// <summary>
        /// No component is bound, so null is returned and SetComponent ignores its argument; the
        /// session comes from the owner in DoInit instead.
        /// </summary>
        protected internal override Component GetComponent() {
                Component Result = null;
                return Result;
              }
        
        protected internal override void SetComponent(Component Value) {
              }
        
        /// <summary>
        /// The owner must be a TOraQueryEditorForm; otherwise the 'Assertion failure' routine is
        /// called before the cast below.
        /// </summary>
        protected internal override void DoInit() {
                  if ( !(TComponentHelper.get_Owner(this) is TOraQueryEditorForm) ) 
                    Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure",@"D:\Projects\Delphi\Odac\Source\Design\OraSPScriptEditor.pas",67);
                  // Any LocalComponent that is not a TOraDataSet becomes null through 'as' and
                  // trips the second assertion check.
                  Component QueryComponent = ((TComponentHelper.get_Owner(this) as TOraQueryEditorForm).LocalComponent as TOraDataSet);
                  if ( QueryComponent==null ) 
                    Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure",@"D:\Projects\Delphi\Odac\Source\Design\OraSPScriptEditor.pas",69);
                  // A connection that is not a TOraSession yields null here.
                  FSession = TDBAccessUtils.UsedConnection(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c,QueryComponent as TCustomDADataSet) as TOraSession;
                  // With no session there is nothing to run the script on, so OK stays disabled.
                  btOk.Enabled = FSession!=null;
                  Modified = false;
                  ReplaceMemos();
                }
        
        protected internal override void DoSave() {
                  if ( FSession==null ) 
                    Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure",@"D:\Projects\Delphi\Odac\Source\Design\OraSPScriptEditor.pas",78);
                  // The script has no owner, so the finally block frees it even when Execute
                  // throws.
                  TOraScript Script = new TOraScript((Component) null);
                  try {
                    Script.Session = FSession;
                    Script.SQL.Text = FSQL;
                    Script.Execute();
                  }
                  finally {
                    Script.Free();
                  }
                }
        #region Properties.
        [System.ComponentModel.Browsable(false)]

        public string SQL {
          get  {
            {
              string Result = GetSQL();
              return Result;
            }
          }
          [param: In]
          set  {
            this.SetSQL(value);
          }
        }
        #endregion Properties.

        
        #region Fields & constants.
        protected TMemo meScript;

        #endregion Fields & constants.
    


        /// <summary>
        /// Forces the OraSPScriptEditor unit's static constructor to run before the form type is
        /// first used.
        /// </summary>
        static TOraSPScriptEditor() {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor( typeof( JallaRel.Odac.Design.Units.OraSPScriptEditor ).TypeHandle );
        }

    
        public TOraSPScriptEditor(Component Owner, [TAliasType( typeof(TCRDesignUtilsAlias.h) )] TCRDesignUtilsAlias.h CRDesignUtilsClass)
            : base(Owner,CRDesignUtilsClass) {
        }
    
        [Borland.Delphi.TIdentifier("CreateNew")]
        public TOraSPScriptEditor(Component AOwner, [DefaultParameterValue(0)] int Dummy, [In, DefaultParameterValue((TCustomForm.__n0be0df517a220723ab663310) 0)] TCustomForm.__n0be0df517a220723ab663310 n)
            : base(AOwner, Dummy, n) {
        }    
    }
} // JallaRel.Odac.Design.OraSPScriptEditor
