/*
 * Specializes the SQL editor dialog for dataset components. The edited component is treated as a
 * TCustomDADataSet, the stored-procedure call frame is switched to query mode, and the
 * update-statement property names open the update SQL frame with the matching statement type.
 * Edits still happen on the local copy kept by TDASQLEditorForm. DoSave first copies the real
 * dataset's master/detail links onto that copy, so the base save leaves those links as they were
 * when it assigns the copy back, and then reopens the dataset if it was open. The data editor
 * button opens a data editor on the same local copy.
 */
using System;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;

namespace JallaRel.Dac.Design
{
    [TUnitName("JallaRel.Dac.Design.DAQueryEditor")]
    public partial class TDAQueryEditorForm : TDASQLEditorForm
    {
        /// <summary>
        /// Pending control edits are written into the local copy and its connection is checked
        /// before the data editor sees it, so the editor works on the copy and not on the real
        /// dataset.
        /// </summary>
        public void btnDataEditorClick(object Sender) {
            TCRTabEditorForm TCRTabEditorFormResult = this;
            TCRTabEditorFormResult.SaveControlData();
            CheckConnection(LocalComponent);
            // The editor is created with no owner, so this handler frees it in finally, even when
            // ShowModal throws.
            TDADataEditorForm TDADataEditorFormResult = new TDADataEditorForm(null, FCRDesignUtilsClass);
            try {
                TDADataEditorFormResult.Component = LocalComponent;
                TDADataEditorFormResult.ShowModal();
            }
            finally {
                TDADataEditorFormResult.Free();
            }
        }
        /// <summary>
        /// This runs after TDASQLEditorForm.DoInit, which sets the call frame to spSQL in its own
        /// finally, so the spQuery value set here is the one that remains. The frame checks and the
        /// mode change run whether or not base.DoInit completes.
        /// </summary>
        protected internal override void DoInit( ) {
            try {
                base.DoInit();
            }
            finally {
                if (FUpdateSQLFrame == null) {
                    throw new InvalidOperationException("Assertion failure");
                }
                if (FSQLGeneratorFrame == null) {
                    throw new InvalidOperationException("Assertion failure");
                }
                FSPCallFrame.Mode = TDASPCallFrameMode.spQuery;
            }
        }
        protected internal override void DoActivate( ) {
            base.DoActivate();
            // Focus moves into the update SQL frame only when its page is the active one;
            // otherwise the focus chosen by the base activation stays.
            if (Object.Equals(PageControl.ActivePage, FUpdateSQLFrame.Page)) {
                ActiveControl = FUpdateSQLFrame.ActiveControl();
            }
        }
        protected internal override void DoSave( ) {
            // Active and Debug are read from the real dataset before saving, because the base save
            // assigns the local copy over it.
            bool Active = ((TDataSet)(FComponent as TCustomDADataSet)).Active;
            bool Debug = (FComponent as TCustomDADataSet).Debug;
            // The local copy takes the real dataset's master/detail settings, so the assignment in
            // the base save writes back the values the real dataset already had, and edits to
            // these three properties made in the editor do not reach it.
            try {
                (FLocalComponent as TCustomDADataSet).MasterSource = (FComponent as TCustomDADataSet).MasterSource;
                (FLocalComponent as TCustomDADataSet).MasterFields = (FComponent as TCustomDADataSet).MasterFields;
                (FLocalComponent as TCustomDADataSet).DetailFields = (FComponent as TCustomDADataSet).DetailFields;
                base.DoSave();
                (FComponent as TCustomDADataSet).Debug = false;
                // Debug is off while the earlier open state is put back, and a failure to reopen
                // is ignored so the save still completes. The finally block restores Debug in
                // every case.
                try {
                    ((TDataSet)(FComponent as TCustomDADataSet)).Active = Active;
                }
                catch (Exception) {
                }
            } finally
{
                (FComponent as TCustomDADataSet).Debug = Debug;
            }
        }
        /// <summary>
        /// This is a direct cast, so a non-null component of another type makes it throw. The query
        /// form keeps its dataset in the same FComponent field that the SQL form uses for
        /// TCustomDASQL.
        /// </summary>
        protected internal TCustomDADataSet GetQuery( ) {
            return (TCustomDADataSet)(object)FComponent;
        }
        protected internal void SetQuery(TCustomDADataSet Value) {
            FComponent = Value;
        }
        /// <summary>
        /// Overrides the SQL form's mapping so the shared editor code sees the dataset rather than
        /// a TCustomDASQL.
        /// </summary>
        protected internal override System.ComponentModel.Component GetComponent( ) {
            return Query;
        }
        protected internal override void SetComponent(System.ComponentModel.Component Value) {
            Query = (TCustomDADataSet)(object)Value;
        }
        /// <summary>
        /// Names are compared ordinally, so matching is case-sensitive. For example, "SQLInsert"
        /// selects the update frame set to stInsert, while "sqlinsert" falls through to
        /// TDASQLEditorForm, which handles SQL, Params and Macros.
        /// </summary>
        protected internal override TCRFrame GetFrameByInitProp( ) {
            TCRFrame Result;
            if (string.CompareOrdinal(InitialProperty, "SQLDelete") == 0) {
                FUpdateSQLFrame.SetStatementType(TStatementType.stDelete);
                Result = FUpdateSQLFrame;
            }
            else  if (string.CompareOrdinal(InitialProperty, "SQLInsert") == 0) {
                FUpdateSQLFrame.SetStatementType(TStatementType.stInsert);
                Result = FUpdateSQLFrame;
            }
            else  if (string.CompareOrdinal(InitialProperty, "SQLRefresh") == 0) {
                FUpdateSQLFrame.SetStatementType(TStatementType.stRefresh);
                Result = FUpdateSQLFrame;
            }
            else  if (string.CompareOrdinal(InitialProperty, "SQLUpdate") == 0) {
                FUpdateSQLFrame.SetStatementType(TStatementType.stUpdate);
                Result = FUpdateSQLFrame;
            }
            else  if (string.CompareOrdinal(InitialProperty, "SQLLock") == 0) {
                FUpdateSQLFrame.SetStatementType(TStatementType.stLock);
                Result = FUpdateSQLFrame;
            }
            else {
                Result = base.GetFrameByInitProp();
            }
            return Result;
        }
        protected internal TCustomDADataSet Query {
            get {
                return GetQuery();
            }
            set {
                SetQuery(value);
            }
        }
        [System.ComponentModel.Browsable(false)]
        public TDAUpdateSQLFrame UpdateSQLFrame {
            get {
                return FUpdateSQLFrame;
            }
        }
        /// <summary>
        /// Forces the DAQueryEditor unit's type initializer to run before this form type is used.
        /// </summary>
        static TDAQueryEditorForm() {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Design.Units.DAQueryEditor).TypeHandle);
        }
        public TDAQueryEditorForm(System.ComponentModel.Component Owner, TCRDesignUtilsAlias.h CRDesignUtilsClass) : base(Owner, CRDesignUtilsClass) {
        }
        /// <summary>
        /// Passes AOwner, Dummy and e unchanged to the base constructor; Dummy and e default to
        /// zero.
        /// </summary>
        [TIdentifier("CreateNew")]
        public TDAQueryEditorForm(System.ComponentModel.Component AOwner, [System.Runtime.InteropServices.DefaultParameterValue((Int32)0)] Int32 Dummy, [System.Runtime.InteropServices.In, System.Runtime.InteropServices.DefaultParameterValue((TCustomForm.__n0be0df517a220723ab663310)0)] TCustomForm.__n0be0df517a220723ab663310 e) : base(AOwner, Dummy, e) {
        }
        [System.Runtime.InteropServices.ComVisible(false), System.CLSCompliant(false)]
        public partial class TDAQueryEditorFormClass : TDASQLEditorForm.TDASQLEditorFormClass
        {
            /// <summary>
            /// Records the form type this class object creates and sets its parent to the object
            /// that TDASQLEditorFormClass's static constructor stores in hj.
            /// </summary>
            public TDAQueryEditorFormClass() {
                FInstanceTypeHandle = typeof(TDAQueryEditorForm).TypeHandle;
                FClassParent = TDASQLEditorForm.TDASQLEditorFormClass.hj;
            }
            /// <summary>
            /// Stores one new class object in hi when this nested type is first used, then makes
            /// sure the form's own static constructor has run.
            /// </summary>
            static TDAQueryEditorFormClass() {
                hi = new TDAQueryEditorForm.TDAQueryEditorFormClass();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TDAQueryEditorForm).TypeHandle);
            }
            /// <summary>
            /// Builds the form through the two-argument constructor; the next override builds it
            /// through the CreateNew constructor.
            /// </summary>
            public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component Owner,TCRDesignUtilsAlias.h CRDesignUtilsClass) {
                return new TDAQueryEditorForm(Owner, CRDesignUtilsClass);
            }
            public override System.Object __n031d950c2947446590b0e203(System.ComponentModel.Component AOwner,[System.Runtime.InteropServices.DefaultParameterValue((Int32)0)] Int32 Dummy,[System.Runtime.InteropServices.In, System.Runtime.InteropServices.DefaultParameterValue((TCustomForm.__n0be0df517a220723ab663310)0)] TCustomForm.__n0be0df517a220723ab663310 e) {
                return new TDAQueryEditorForm(AOwner, Dummy, e);
            }
        }
    }
}
