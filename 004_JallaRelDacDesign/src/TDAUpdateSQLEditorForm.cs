/*
 * Implements the tabbed editor for TCustomDAUpdateSQL components. It edits a local copy of the
 * update object and, when the object is bound to a dataset, a local copy of that dataset too.
 * DoInit clones both and shows the generator tab only when a dataset exists; DoSave assigns the
 * edited copy back onto the real update object, and DoFinish frees both copies. Property names
 * such as InsertSQL or ModifySQL choose the update frame and its statement type, and DoActivate
 * applies that choice again on each activation. The dataset copy is exposed through LocalDataSet
 * but is not assigned back anywhere in this file.
 */
using System;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.Dac;

namespace JallaRel.Dac.Design
{
    [TUnitName("JallaRel.Dac.Design.DAUpdateSQLEditor")]
    public partial class TDAUpdateSQLEditorForm : TCRTabEditorForm
    {
        protected internal override void DoInit( ) {
            base.DoInit();
            // The copy of the update object takes the real object's runtime class and property
            // values and has no owner, so DoFinish frees it.
            FLocalComponent = TComponentHelper.Create(UpdateSQL.ClassType(), null);
            TPersistentHelper.Assign(FLocalComponent, UpdateSQL);
            FCRDesignUtilsClass.SetDesignCreate(FLocalComponent, true);
            // With no bound dataset, no dataset copy is made and the generator tab is hidden.
            if (UpdateSQL.DataSet != null) {
                shGenerator.TabVisible = true;
                // The dataset copy takes the bound dataset's runtime class and values. It is
                // marked as designing when bit 16 of the bound dataset's ComponentState is set.
                FLocalDataSet = TComponentHelper.Create(((TDataSet)UpdateSQL.DataSet).ClassType(), null) as TCustomDADataSet;
                ((TDataSet)FLocalDataSet).Assign(UpdateSQL.DataSet);
                FCRDesignUtilsClass.SetDesignCreate(FLocalDataSet, true);
                TDBAccessUtils.SetDesigning((System.ComponentModel.Component)FLocalDataSet, ((int)TComponentHelper.get_ComponentState((System.ComponentModel.Component)UpdateSQL.DataSet) & 16) != 0, true);
            }
            else {
                shGenerator.TabVisible = false;
            }
            if (FUpdateSQLFrame == null) {
                throw new InvalidOperationException("Assertion failure");
            }
            if (FSQLGeneratorFrame == null) {
                throw new InvalidOperationException("Assertion failure");
            }
            // Cleared after cloning so both copies start out unmodified.
            Modified = false;
        }
        protected internal override void DoActivate( ) {
            base.DoActivate();
            // Called for its side effect: for the four update property names it sets the update
            // frame's statement type. The frame it returns is not used here.
            GetFrameByInitProp();
        }
        protected internal override void DoFinish( ) {
            // The dataset copy is freed before the update copy. FreeAndNil takes an object
            // variable, so each field is passed through a temporary and then read back from it,
            // which leaves both fields null.
            object FreeObjHelperResult = FLocalDataSet;
            SysUtils.FreeAndNil(ref FreeObjHelperResult);
            FLocalDataSet = FreeObjHelperResult as TCustomDADataSet;
            object FreeObjHelperResult1 = FLocalComponent;
            SysUtils.FreeAndNil(ref FreeObjHelperResult1);
            FLocalComponent = FreeObjHelperResult1 as System.ComponentModel.Component;
            base.DoFinish();
        }
        protected internal override void DoSave( ) {
            // Edits reach the real update object only here, after the base save.
            base.DoSave();
            TPersistentHelper.Assign(FComponent, FLocalComponent);
        }
        protected internal override System.ComponentModel.Component GetComponent( ) {
            return UpdateSQL;
        }
        protected internal override void SetComponent(System.ComponentModel.Component Value) {
            UpdateSQL = (TCustomDAUpdateSQL)(object)Value;
        }
        protected internal override System.ComponentModel.Component GetLocalComponent( ) {
            return FLocalComponent;
        }
        /// <summary>
        /// Matching is ordinal and case-sensitive: "ModifySQL" maps to stUpdate and "RefreshSQL" to
        /// stRefresh. There is no lock case, and any other name is resolved by TCRTabEditorForm.
        /// </summary>
        protected internal override TCRFrame GetFrameByInitProp( ) {
            TCRFrame Result;
            if (string.CompareOrdinal(InitialProperty, "DeleteSQL") == 0) {
                FUpdateSQLFrame.SetStatementType(TStatementType.stDelete);
                Result = FUpdateSQLFrame;
            }
            else  if (string.CompareOrdinal(InitialProperty, "InsertSQL") == 0) {
                FUpdateSQLFrame.SetStatementType(TStatementType.stInsert);
                Result = FUpdateSQLFrame;
            }
            else  if (string.CompareOrdinal(InitialProperty, "RefreshSQL") == 0) {
                FUpdateSQLFrame.SetStatementType(TStatementType.stRefresh);
                Result = FUpdateSQLFrame;
            }
            else  if (string.CompareOrdinal(InitialProperty, "ModifySQL") == 0) {
                FUpdateSQLFrame.SetStatementType(TStatementType.stUpdate);
                Result = FUpdateSQLFrame;
            }
            else {
                Result = base.GetFrameByInitProp();
            }
            return Result;
        }
        /// <summary>
        /// This is a direct cast of FComponent, so a non-null component of another type makes it
        /// throw.
        /// </summary>
        protected internal TCustomDAUpdateSQL GetUpdateSQL( ) {
            return (TCustomDAUpdateSQL)(object)FComponent;
        }
        protected internal void SetUpdateSQL(TCustomDAUpdateSQL Value) {
            FComponent = Value;
        }
        [System.ComponentModel.Browsable(false)]
        public TCustomDAUpdateSQL UpdateSQL {
            get {
                return GetUpdateSQL();
            }
            set {
                SetUpdateSQL(value);
            }
        }
        [System.ComponentModel.Browsable(false)]
        public TDAUpdateSQLFrame UpdateSQLFrame {
            get {
                return FUpdateSQLFrame;
            }
        }
        [System.ComponentModel.Browsable(false)]
        public TCustomDADataSet LocalDataSet {
            get {
                return FLocalDataSet;
            }
        }
        /// <summary>
        /// Forces the DAUpdateSQLEditor unit's type initializer to run before this form type is
        /// used.
        /// </summary>
        static TDAUpdateSQLEditorForm() {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Design.Units.DAUpdateSQLEditor).TypeHandle);
        }
        public TDAUpdateSQLEditorForm(System.ComponentModel.Component Owner, TCRDesignUtilsAlias.h CRDesignUtilsClass) : base(Owner, CRDesignUtilsClass) {
        }
        [TIdentifier("CreateNew")]
        public TDAUpdateSQLEditorForm(System.ComponentModel.Component AOwner, [System.Runtime.InteropServices.DefaultParameterValue((Int32)0)] Int32 Dummy, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.DefaultParameterValue((TCustomForm.__n0be0df517a220723ab663310)0)] TCustomForm.__n0be0df517a220723ab663310 e) : base(AOwner, Dummy, e) {
        }
        [System.CLSCompliant(false), System.Runtime.InteropServices.ComVisible(false)]
        public partial class TDAUpdateSQLEditorFormClass : TCRTabEditorForm.bu
        {
            /// <summary>
            /// Records the form type this class object creates and sets its parent from
            /// TCRTabEditorForm.bu.hc.
            /// </summary>
            public TDAUpdateSQLEditorFormClass() {
                FInstanceTypeHandle = typeof(TDAUpdateSQLEditorForm).TypeHandle;
                FClassParent = TCRTabEditorForm.bu.hc;
            }
            /// <summary>
            /// Stores this type's class object in ho and makes sure the form's static constructor
            /// has run.
            /// </summary>
            static TDAUpdateSQLEditorFormClass() {
                ho = new TDAUpdateSQLEditorForm.TDAUpdateSQLEditorFormClass();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TDAUpdateSQLEditorForm).TypeHandle);
            }
            /// <summary>
            /// Builds the form through the two-argument constructor; the next override builds it
            /// through the CreateNew constructor.
            /// </summary>
            public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component Owner,TCRDesignUtilsAlias.h CRDesignUtilsClass) {
                return new TDAUpdateSQLEditorForm(Owner, CRDesignUtilsClass);
            }
            public override System.Object __n031d950c2947446590b0e203(System.ComponentModel.Component AOwner,[System.Runtime.InteropServices.DefaultParameterValue((Int32)0)] Int32 Dummy,[System.Runtime.InteropServices.In, System.Runtime.InteropServices.DefaultParameterValue((TCustomForm.__n0be0df517a220723ab663310)0)] TCustomForm.__n0be0df517a220723ab663310 e) {
                return new TDAUpdateSQLEditorForm(AOwner, Dummy, e);
            }
        }
    }
}
