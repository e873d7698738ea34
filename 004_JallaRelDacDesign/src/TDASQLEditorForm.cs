/*
 * Implements the tabbed SQL editor dialog for TCustomDASQL components around an editable copy.
 * DoInit clones the real component into FLocalComponent with the same runtime class, design flag
 * and property values. The SQL, Params and Macros frames and the execute button all work on that
 * copy; DoSave assigns it back onto the real component and DoFinish frees it. Executing swaps the
 * copy's after-execute handler for AfterExecute during the run, so the button is re-enabled and
 * the earlier handler comes back afterward. Derived editors reuse this flow and override the
 * component accessors and the frame selection.
 */
using System;
using JallaRel.Dac;
using Borland.Vcl;
using Borland.Delphi;
using Borland.Vcl.Units;
using Borland.Delphi.Units;

namespace JallaRel.Dac.Design
{
    [TUnitName("JallaRel.Dac.Design.DASQLEditor")]
    public partial class TDASQLEditorForm : TCRTabEditorForm
    {
        /// <summary>
        /// Control edits are written into the local copy and its connection is checked before
        /// anything runs. The copy's current after-execute handler is kept in FOldAfterExecute so
        /// AfterExecute can put it back.
        /// </summary>
        public void btExecuteClick(object Sender) {
            TCRTabEditorForm TCRTabEditorFormResult = this;
            TCRTabEditorFormResult.SaveControlData();
            CheckConnection(FLocalComponent);
            FOldAfterExecute = TDADesignUtilsAlias.GetAfterExecute(DADesignUtilsClass, FLocalComponent);
            TDADesignUtilsAlias.SetAfterExecute(DADesignUtilsClass, FLocalComponent, AfterExecute);
            // The button stays disabled until AfterExecute runs, either as the installed handler
            // after a successful execute or directly from the catch block.
            btExecute.Enabled = false;
            try {
                TDADesignUtilsAlias.Execute(DADesignUtilsClass, FLocalComponent);
                FParamsFrame.SelectItem();
            }
            catch (Exception LocEX ) {
                Exception E = LocEX;
                DoError(E);
                AfterExecute(FLocalComponent, false);
                throw;
            }
        }
        /// <summary>
        /// Sender and Result are ignored. The method only reverses btExecuteClick's setup: it
        /// enables the button and reinstalls the handler saved in FOldAfterExecute.
        /// </summary>
        protected internal void AfterExecute(Object Sender, Boolean Result) {
            btExecute.Enabled = true;
            TDADesignUtilsAlias.SetAfterExecute(DADesignUtilsClass, FLocalComponent, FOldAfterExecute);
        }
        protected internal override void DoInit( ) {
            base.DoInit();
            try {
                // The copy has the real component's runtime class and no owner, which is why
                // DoFinish frees it explicitly.
                FLocalComponent = TComponentHelper.Create(TObjectHelper.ClassType(FComponent), null);
                // The copy is marked as designing when bit 16 of the real component's
                // ComponentState is set, and the Assign that follows copies the real component's
                // values onto it.
                TDBAccessUtils.SetDesigning((System.ComponentModel.Component)FLocalComponent, ((int)TComponentHelper.get_ComponentState(FComponent) & 16) != 0, true);
                TPersistentHelper.Assign(FLocalComponent, FComponent);
                FCRDesignUtilsClass.SetDesignCreate(FLocalComponent, true);
            }
            finally {
                // These checks run even when creating or copying the local component throws.
                // Modified is cleared last, so the cloning is not counted as an unsaved edit.
                if (FSQLFrame == null) {
                    throw new InvalidOperationException("Assertion failure");
                }
                if (FParamsFrame == null) {
                    throw new InvalidOperationException("Assertion failure");
                }
                if (FMacrosFrame == null) {
                    throw new InvalidOperationException("Assertion failure");
                }
                if (FSPCallFrame == null) {
                    throw new InvalidOperationException("Assertion failure");
                }
                FSPCallFrame.Mode = TDASPCallFrameMode.spSQL;
                Modified = false;
            }
        }
        protected internal override void DoActivate( ) {
            base.DoActivate();
            // Focus goes into the SQL frame only when its page is the one shown.
            if (Object.Equals(PageControl.ActivePage, FSQLFrame.Page)) {
                ActiveControl = FSQLFrame.ActiveControl();
            }
        }
        protected internal override void DoFinish( ) {
            // Frees the copy and clears the field before the base finish, so GetLocalComponent
            // returns null from then on.
            TObjectHelper.Free(FLocalComponent);
            FLocalComponent = null;
            base.DoFinish();
        }
        protected internal override void DoSave( ) {
            // After the base save, the real component takes the local copy's values; this is the
            // only point where edits made in this form reach it.
            base.DoSave();
            TPersistentHelper.Assign(FComponent, FLocalComponent);
        }
        /// <summary>
        /// Switches to the SQL page and focuses the editor. It prefers the DBTools editor frame for
        /// meSQL when HasDACSqlEditorFrame reports one, and otherwise uses meSQL itself. Derived
        /// forms may override this.
        /// </summary>
        protected internal virtual void DoError(Exception E) {
            PageControl.ActivePage = FSQLFrame.Page;
            if (Units.DBToolsClient.DBTools.HasDACSqlEditorFrame(FSQLFrame.meSQL)) {
                ActiveControl = (TWinControl)Units.DBToolsClient.DBTools.GetDACSqlEditorFrame(FSQLFrame.meSQL);
            }
            else {
                ActiveControl = (TWinControl)FSQLFrame.meSQL;
            }
        }
        /// <summary>
        /// This is a direct cast of FComponent, so a non-null component that is not a TCustomDASQL
        /// makes it throw.
        /// </summary>
        protected internal TCustomDASQL GetSQL( ) {
            return (TCustomDASQL)(object)FComponent;
        }
        protected internal void SetSQL(TCustomDASQL Value) {
            FComponent = Value;
        }
        protected internal override System.ComponentModel.Component GetComponent( ) {
            return SQL;
        }
        protected internal override void SetComponent(System.ComponentModel.Component Value) {
            SQL = (TCustomDASQL)(object)Value;
        }
        protected internal override System.ComponentModel.Component GetLocalComponent( ) {
            return FLocalComponent;
        }
        /// <summary>
        /// An exact ordinal match on SQL, Params or Macros picks that frame; any other name,
        /// including the same word in other casing, is resolved by TCRTabEditorForm.
        /// </summary>
        protected internal override TCRFrame GetFrameByInitProp( ) {
            TCRFrame Result;
            if (string.CompareOrdinal(InitialProperty, "SQL") == 0) {
                Result = FSQLFrame;
            }
            else  if (string.CompareOrdinal(InitialProperty, "Params") == 0) {
                Result = FParamsFrame;
            }
            else  if (string.CompareOrdinal(InitialProperty, "Macros") == 0) {
                Result = FMacrosFrame;
            }
            else {
                Result = base.GetFrameByInitProp();
            }
            return Result;
        }
        protected internal TCustomDASQL SQL {
            get {
                return GetSQL();
            }
            set {
                SetSQL(value);
            }
        }
        [System.ComponentModel.Browsable(false)]
        public TDASQLFrame SQLFrame {
            get {
                return FSQLFrame;
            }
        }
        [System.ComponentModel.Browsable(false)]
        public TDAParamsFrame ParamsFrame {
            get {
                return FParamsFrame;
            }
        }
        [System.ComponentModel.Browsable(false)]
        public TDAMacrosFrame MacrosFrame {
            get {
                return FMacrosFrame;
            }
        }
        /// <summary>
        /// Forces the DASQLEditor unit's type initializer to run before this form type is used.
        /// </summary>
        static TDASQLEditorForm() {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Design.Units.DASQLEditor).TypeHandle);
        }
        public TDASQLEditorForm(System.ComponentModel.Component Owner, TCRDesignUtilsAlias.h CRDesignUtilsClass) : base(Owner, CRDesignUtilsClass) {
        }
        /// <summary>
        /// Passes AOwner, Dummy and e unchanged to TCRTabEditorForm; Dummy and e default to zero.
        /// </summary>
        [TIdentifier("CreateNew")]
        public TDASQLEditorForm(System.ComponentModel.Component AOwner, [System.Runtime.InteropServices.DefaultParameterValue((Int32)0)] Int32 Dummy, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.DefaultParameterValue((TCustomForm.__n0be0df517a220723ab663310)0)] TCustomForm.__n0be0df517a220723ab663310 e) : base(AOwner, Dummy, e) {
        }
        [System.Runtime.InteropServices.ComVisible(false), System.CLSCompliant(false)]
        public partial class TDASQLEditorFormClass : TCRTabEditorForm.bu
        {
            /// <summary>
            /// Records the form type this class object creates and sets its parent from
            /// TCRTabEditorForm.bu.hc.
            /// </summary>
            public TDASQLEditorFormClass() {
                FInstanceTypeHandle = typeof(TDASQLEditorForm).TypeHandle;
                FClassParent = TCRTabEditorForm.bu.hc;
            }
            /// <summary>
            /// Stores this type's class object in hj, which TDAQueryEditorFormClass then uses as
            /// its parent, and makes sure the form's static constructor has run.
            /// </summary>
            static TDASQLEditorFormClass() {
                hj = new TDASQLEditorForm.TDASQLEditorFormClass();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TDASQLEditorForm).TypeHandle);
            }
            /// <summary>
            /// Builds the form through the two-argument constructor; the next override builds it
            /// through the CreateNew constructor.
            /// </summary>
            public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component Owner,TCRDesignUtilsAlias.h CRDesignUtilsClass) {
                return new TDASQLEditorForm(Owner, CRDesignUtilsClass);
            }
            public override System.Object __n031d950c2947446590b0e203(System.ComponentModel.Component AOwner,[System.Runtime.InteropServices.DefaultParameterValue((Int32)0)] Int32 Dummy,[System.Runtime.InteropServices.In, System.Runtime.InteropServices.DefaultParameterValue((TCustomForm.__n0be0df517a220723ab663310)0)] TCustomForm.__n0be0df517a220723ab663310 e) {
                return new TDASQLEditorForm(AOwner, Dummy, e);
            }
        }
    }
}
