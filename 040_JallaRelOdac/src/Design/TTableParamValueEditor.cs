/*
 * Edits an array of parameter values in a string grid. Column 0 shows 1-based row numbers, column
 * 1 holds each value's text, and the parallel FNulls array marks null rows. Count sizes the grid
 * and FNulls together, and the indexer converts between cell text and Variants using DataType.
 * Each typed or dialog edit is recorded as pending and converted by Validate when the selection
 * moves, after a dialog edit and before saving; a failure puts focus back on that row.
 * AdjustButtons floats btNull and btEdit over the current row, and they are hidden when OK or
 * Cancel gets focus.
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
    // Unit JallaRel.Odac.Design.OraParamArrayValueEditor
    // D:\Projects\Delphi\Odac\Source\Design\OraParamArrayValueEditor.pas
    public partial class TTableParamValueEditor : TDAEditorForm {

        #region Factory support.
    
        /// <summary>
        /// Metaclass whose factory overrides create TTableParamValueEditor from either constructor.
        /// </summary>
        [CLSCompliant(false), ComVisible(false)]
        public class MetaClass : TDAEditorForm.MetaTDAEditorForm {
            public MetaClass() {
                FInstanceTypeHandle = typeof( TTableParamValueEditor ).TypeHandle;
                FClassParent = TDAEditorForm.MetaTDAEditorForm.__nb235c1e93c71e7796b98d39c;
            }
        
            static MetaClass() {
                TTableParamValueEditor.cg = new TTableParamValueEditor.MetaClass();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor( typeof( TTableParamValueEditor ).TypeHandle );
            }
            public override object __n44d8890f883820620ec58307(Component Owner, [TAliasType( typeof(TCRDesignUtilsAlias.h) )] TCRDesignUtilsAlias.h CRDesignUtilsClass) {
                object Result = new TTableParamValueEditor( Owner, CRDesignUtilsClass );
                return Result;
            }
            
            public override object __n031d950c2947446590b0e203(Component AOwner, [DefaultParameterValue(0)] int Dummy, [In, DefaultParameterValue((TCustomForm.__n0be0df517a220723ab663310) 0)] TCustomForm.__n0be0df517a220723ab663310 n) {
                object Result = new TTableParamValueEditor( AOwner, Dummy, n );
                return Result;
            }
        }               
                
        #endregion Factory support.
    
        #region Events.

        #region Event dispatch methods.
    
        // TListView.OnChange
        public void lvValuesChange(System.Object Sender, TListItem Item, TItemChange Change) {
                // A checked list item loses its caption; unchecked items are left as they are.
                if ( Item.Checked ) 
                  Item.Caption = "";
              }
        
        public void FormResize(System.Object Sender) {
                  {
                    TStringGrid Grid = this.sgValues;
                    // Column 1 fills the client width minus column 0 and 38 pixels, and the
                    // buttons sit 32 and 16 pixels from the right edge. For example, with
                    // ClientWidth 300 and column 0 at 20, column 1 is 242 wide and the buttons
                    // start 268 and 284 pixels from the grid's left.
                    Grid.set_ColWidths(1, Grid.ClientWidth-Grid.get_ColWidths(0)-38);

                    this.btNull.Left = Grid.Left+Grid.ClientWidth-32;
                    this.btEdit.Left = Grid.Left+Grid.ClientWidth-16;
                    // Resizing can move the current row, so the buttons are placed again.
                    AdjustButtons(Grid.Row);
                  }
              }
        
        public void sgValuesDrawCell(object Sender, int ACol, int ARow, TRect Rect, TGridDrawState State) {
                  {
                    TStringGrid Grid = this.sgValues;
                    TCanvas GridCanvas = Grid.Canvas;
                    // Only the value cells of null rows get '(null)'; the ARow bound skips the
                    // placeholder row the grid keeps when Count is 0.
                    if ( (ACol==1) && (ARow<this.GetCount()) && this.FNulls[ARow] ) 
                      GridCanvas.TextRect(Rect,Rect.Left+2,Rect.Top+2,"(null)");
                  }
              }
        #endregion Event dispatch methods.
    
        #region Event dispatcher implementation methods.
        #pragma warning disable 169, 219
    
        public void sgValuesSelectCell(object Sender, int ACol, int ARow, ref bool CanSelect) {
                    // Validating before the selection moves means a bad pending entry raises here,
                    // and Validate returns focus to its row; otherwise the buttons follow the
                    // newly selected row.
                    this.Validate();
                    this.AdjustButtons(ARow);
                }
        
        public void sgValuesTopLeftChanged(object Sender) {
                    // Scrolling can move or hide the current row, so the buttons are placed again.
                    this.AdjustButtons(this.sgValues.Row);
                }
        
        public void sgValuesEnter(object Sender) {
                    this.AdjustButtons(this.sgValues.Row);
                }
        
        public void btOkEnter(object Sender) {
                    // Focus leaving the grid for OK or Cancel hides the floating buttons.
                    this.HideButtons();
                }
        
        public void btCancelEnter(object Sender) {
                    this.HideButtons();
                }
        
        public void sgValuesSetEditText(object Sender, int ACol, int ARow, [In] string Value) {
                    // Records the text and row for Validate. Typing clears a row's null flag only
                    // once the text is non-empty, so an empty edit keeps the row null; any edit
                    // marks the form modified.
                    this.FLastEditText = Value;
                    this.FLastEditRow = ARow;
                    if ( this.FNulls[ARow] && !string.IsNullOrEmpty(Value) ) {
                      this.FNulls[ARow] = false;
                      this.AdjustButtons(ARow);
                    }
                    this.Modified = true;
                }
        
        public void btNullClick(object Sender) {
                    {
                      TStringGrid Grid = this.sgValues;
                      // Null is kept as a flag, not as text: the cell is emptied and the row
                      // flagged, and AdjustButtons then hides btNull for that row.
                      Grid.set_Cells(1,Grid.Row,"");
                      this.FNulls[Grid.Row] = true;
                      AdjustButtons(Grid.Row);
                    }
                }
        
        public void btEditClick(object Sender) {
                    {
                    // The dialog takes its design-utils class from the form that owns the
                    // TOraParamsFrame owning this editor, so this form must sit in that owner
                    // chain.
                    TDAParamValueEditor Editor = new TDAParamValueEditor((Component) this, (TCRDesignUtilsAlias.h) (TComponentHelper.get_Owner(TComponentHelper.get_Owner(this) as TOraParamsFrame) as TDAEditorForm).DADesignUtilsClass);
                    try {
                      Editor.Value = this.sgValues.get_Cells(1,sgValues.Row);
                      Editor.ShowModal();
                      if ( Editor.ModalResult==TModalResult.mrOk )
                        if ( string.CompareOrdinal(this.sgValues.get_Cells(1,sgValues.Row) ?? "",Editor.Value ?? "")!=0 ) {
                          this.Modified = true;
                          this.sgValues.set_Cells(1,sgValues.Row,Editor.Value);
                          // Goes through the edit-text handler so the null flag and pending-edit
                          // record update as for typing; the edit is then checked at once.
                          this.sgValuesSetEditText(null,1,sgValues.Row,Editor.Value);
                          this.Validate();
                        }
                    }
                    finally {
                      // Freed in finally, so a failing dialog or validation still releases it.
                      Editor.Free();
                    }
                    }
                }

        #endregion Event dispatcher implementation methods.
        #pragma warning restore 169, 219
        #endregion Events.
    
    
        protected internal override void DoSave() {
                  // The assertion routine is called when saving while ModalResult is mrCancel. A
                  // pending edit must then convert to DataType, or Validate's exception stops the
                  // inherited save.
                  if ( this.ModalResult== TModalResult.mrCancel ) 
                    Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure",@"D:\Projects\Delphi\Odac\Source\Design\OraParamArrayValueEditor.pas",138);
                  this.Validate();
                  base.DoSave();
                }
        
        protected internal int GetCount() {
                int Result;
                // A null array counts as zero rows; after SetCount(0) the array is empty rather
                // than null, which also gives zero.
                Result = (this.FNulls!=null) ? this.FNulls.Length : 0;
                return Result;
              }   
        protected internal void SetCount([In] int Value) {
                // Column 0 fits one more '8' than Value has digits: for Value 12, S becomes '888'.
                string S = "";
                for ( int I = 0, Len = Borland.Vcl.Units.SysUtils.IntToStr(Value).Length; I<=Len; I++ ) 
                  S = S+"8";
                {
                  TStringGrid Grid = this.sgValues;
                  Grid.set_ColWidths(0, Grid.Canvas.TextWidth(S));
                }
                // The grid keeps at least one row, so with Count 0 a single placeholder row
                // remains.
                if ( Value>0 )
                  this.sgValues.RowCount = Value;
                else 
                  this.sgValues.RowCount = 1;
                // Read before FNulls is replaced, so Prior is the old count.
                int Prior = this.GetCount();
                {
                bool[] OldNulls = this.FNulls;
                // Negative counts give an empty array. Flags are copied up to the smaller length:
                // growing from 3 to 5 keeps flags 0-2 and the loop below marks rows 3 and 4 null,
                // while shrinking from 5 to 2 keeps flags 0-1 and the loop does not run.
                this.FNulls = new bool[( Value>=0 ) ? Value : 0];
                if ( Value>0 && OldNulls!=null ) {
                  int CopyCount = ((OldNulls.Length<=Value) ? OldNulls.Length : Value);
                  if ( CopyCount>0 )
                    System.Array.Copy(OldNulls,this.FNulls,CopyCount);
                }
                }
                for ( int Last = Value-1, I = Prior; I<=Last; ++I ) 
                  this.FNulls[I] = true;
                for ( int Last = Value-1, I = 0; I<=Last; ++I ) 
                  sgValues.set_Cells(0,I,Borland.Vcl.Units.SysUtils.IntToStr(I+1));
                // Applies column widths and button placement for the new row count.
                this.FormResize(null);
              }
        
        [return: Borland.Vcl.Variant]
        protected internal object GetValue(int Index) {
                object Result;
                // Null rows yield a Null variant; otherwise the cell text is converted to
                // DataType, so text that cannot be converted raises here.
                if ( this.FNulls[Index] ) 
                  Result = Borland.Vcl.Units.Variants.Null();
                else 
                  Result = Borland.Vcl.Units.Variants.VarAsType(Borland.Vcl.VariantHelper.op_Implicit(sgValues.get_Cells(1,Index)),DataType);
                return Result;
              }
        
        protected internal void SetValue(int Index, [In, Borland.Vcl.Variant] object Value) {
                {
                  TStringGrid Grid = this.sgValues;
                  // A Null variant sets the flag and empties the cell; any other value is stored
                  // as its string form and clears the flag.
                  if ( Borland.Vcl.Units.Variants.VarIsNull(Value) ) {
                    this.FNulls[Index] = true;
                    Grid.set_Cells(1,Index,"");
                  }
                  else {
                    this.FNulls[Index] = false;
                    Grid.set_Cells(1,Index,Borland.Vcl.VariantHelper.op_Implicit(Value));
                  }
                }
              }
        
        protected internal override Component GetComponent() {
                // No component is bound; values go in and out through the indexer and Count
                // instead.
                Component Result = null;
                return Result;
              }
        
        protected internal override void SetComponent(Component Value) {
              }
        
        protected internal override void DoInit() {
        
                  // Starts unmodified, places the buttons on the current row and focuses the grid.
                  this.Modified = false;
                  AdjustButtons(this.sgValues.Row);
                  this.sgValues.SetFocus();
                }
        
        protected internal override void DoFinish() {
                  base.DoFinish();
                }
        
        protected internal void AdjustButtons(int GridRow) {
                  // Nothing happens when the row is outside the grid or RowCount exceeds Count.
                  // Through SetCount the latter occurs only with Count 0, where the placeholder
                  // row has no flag to read.
                  if ( (sgValues.RowCount>Count) || (GridRow<0) || (GridRow>=sgValues.RowCount) ) return;
                  {
                    TStringGrid Grid = this.sgValues;
                    int T;
                    TRect R = Grid.CellRect(1,GridRow);
                    // Only a non-empty cell rectangle ending above the client bottom, that is a
                    // fully visible row, gets the buttons; otherwise they are hidden.
                    if ( (R.Right>R.Left) && (R.Bottom>R.Top) && (R.Bottom<Grid.ClientHeight) ) 
                      T = R.Top;
                    else 
                      T = -1;
                    if ( T>=0 ) {
                      this.btNull.Top = Grid.Top+T+2;
                      this.btEdit.Top = this.btNull.Top;
                      this.btEdit.Visible = true;
                      // btEdit shows on every visible row, btNull only on rows not already null.
                      this.btNull.Visible = !this.FNulls[GridRow];
                    }
                    else 
                      this.HideButtons();
                  }
                }
        
        protected internal void HideButtons() {
                    this.btEdit.Visible = false;
                    this.btNull.Visible = false;
                }        
        protected internal void Validate() {
                  // FLastEditRow of -1 means no pending edit; while cancelling the check is
                  // skipped.
                  if ( this.ModalResult!=TModalResult.mrCancel &&     this.FLastEditRow>=0 )
                    try {
                      if (!this.FNulls[this.FLastEditRow] )
                        {
                          // The converted value is discarded; the call only raises when the text
                          // does not fit DataType. Null rows are not converted.
                          Borland.Vcl.Units.Variants.VarAsType(Borland.Vcl.VariantHelper.op_Implicit(this.FLastEditText),DataType);
                        }
                      // Cleared only after success, so a failing edit stays pending and is checked
                      // again next time.
                      this.FLastEditRow = -1;
                    }
                    catch (Exception) {
                      // Selects the failing row and focuses the grid before rethrowing, so the
                      // user is put back on the bad value.
                      this.sgValues.Row = FLastEditRow;
                      this.sgValues.SetFocus();
                      throw;
                    }
                }
        
        public TTableParamValueEditor(Component Owner, [TAliasType( typeof(TCRDesignUtilsAlias.h) )] TCRDesignUtilsAlias.h CRDesignUtilsClass )
            : base(Owner,CRDesignUtilsClass) {
              // -1 marks that Validate has no pending edit.
              this.FLastEditRow = -1;
            }
        
        public override void Destroy() {
              // The guard makes repeated Destroy calls tear down once; Clear empties the grid and
              // flags before the base form is destroyed.
              if (!this.Disposed_) {
                this.Clear();
                base.Destroy();
                this.Disposed_ = true;
              }
            }
        
        public void Clear() {
                  // Leaves one empty placeholder row and an empty flag array.
                  this.SetCount(0);
                }   
        
        #region Properties.
        [System.ComponentModel.Browsable(false)]
        [System.Runtime.CompilerServices.IndexerName("Value")]
        public object this[int Index] {
          [return: Borland.Vcl.Variant]
          get  {
            {
              object Result = this.GetValue(Index);
              return Result;
            }
          }
          [param: In]
          [param: Borland.Vcl.Variant]
          set  {
            this.SetValue(Index, value);
          }
        }
        
        [System.ComponentModel.Browsable(false)]
        public int Count {
          get  {
            {
              int Result = this.GetCount();
              return Result;
            }
          }
          [param: In]
          set  {
            this.SetCount(value);
          }
        }
        
        [System.ComponentModel.Browsable(false)]
        public ushort DataType {
          // Variant type code that GetValue and Validate convert cell text to.
          get  {
            {
              ushort Result = this.FDataType;
              return Result;
            }
          }
          set  {
            this.FDataType = value;
          }
        }
        #endregion Properties.

        
        #region Fields & constants.
        protected TStringGrid sgValues;
        protected TButton btNull;
        protected TButton btEdit;

        /// <summary>
        /// Row of the last text edit awaiting Validate, or -1 when none is pending.
        /// </summary>
        protected int FLastEditRow;
        #endregion Fields & constants.
    


        static TTableParamValueEditor() {
            // Forces the OraParamArrayValueEditor unit's static constructor to run before the form
            // type is first used.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor( typeof( JallaRel.Odac.Design.Units.OraParamArrayValueEditor ).TypeHandle );
        }

    
        [Borland.Delphi.TIdentifier("CreateNew")]
        public TTableParamValueEditor(Component AOwner, [DefaultParameterValue(0)] int Dummy, [In, DefaultParameterValue((TCustomForm.__n0be0df517a220723ab663310) 0)] TCustomForm.__n0be0df517a220723ab663310 n)
            : base(AOwner, Dummy, n) {
        }    
    }
} // JallaRel.Odac.Design.OraParamArrayValueEditor
