/*
 * Provides the design-time editor form for Oracle query datasets, built on TDAQueryEditorForm.
 * DoInit fills the tabs with SQL, parameter, macro, stored-procedure call, update SQL, generator
 * and options frames. It then enables the two tool buttons when OraDesign reports the tools
 * available. Both button handlers save the form's data, open an external tool on FLocalComponent,
 * then reload the SQL memo from the dataset. A nested class reference creates forms of this type
 * through its two factory methods.
 */
namespace JallaRel.Odac.Design
{
  using System;
  using System.ComponentModel;
  using System.Runtime.InteropServices;
  using System.Runtime.CompilerServices;
  using Borland.Delphi;
  using Borland.Vcl;
  using JallaRel.Dac;
  using JallaRel.Dac.Design;
  using TStatementType = JallaRel.Dac.Design.TStatementType;
  using JallaRel.Dac.Design.Units;
  using JallaRel.Odac;
  using JallaRel.Odac.Design.Units;
  
  ///////////////////////////////////////////////////////////////////////
  // TOraQueryEditorForm
  ///////////////////////////////////////////////////////////////////////
  [TUnitName("JallaRel.Odac.Design.OraQueryEditor")]
  public partial class TOraQueryEditorForm : TDAQueryEditorForm
  {
    #region nested types
    [ComVisible(false)]
    [CLSCompliant(false)]
    public partial class TOraQueryEditorFormMeta : TDAQueryEditorForm.__nd7b94f933ea8d546b9ea7d2f
    {
      #region Constructors
      /// <summary>
      /// Records the form type this class reference creates and links it to the parent editor's
      /// class reference, forming a chain of class references.
      /// </summary>
      public TOraQueryEditorFormMeta()
      {
        FInstanceTypeHandle = typeof(TOraQueryEditorForm).TypeHandle;
        FClassParent = TDAQueryEditorForm.__nd7b94f933ea8d546b9ea7d2f.__nb235c1e93c71e7796b98d39c;
      }
      static TOraQueryEditorFormMeta()
      {
        // Creates the single shared ClassRef, then forces the form's static constructor so its
        // unit is initialised before the reference is used.
        ClassRef = new TOraQueryEditorForm.TOraQueryEditorFormMeta();
        RuntimeHelpers.RunClassConstructor(typeof(TOraQueryEditorForm).TypeHandle);
      }
      #endregion

      #region Methods
      /// <summary>
      /// Factory used through the class reference; it builds the form with the design-utility
      /// class.
      /// </summary>
      public override object __n44d8890f883820620ec58307(Component Owner, [TAliasType(typeof(TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))] TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass)
      {
        object result = new TOraQueryEditorForm(Owner, DADesignUtilsClass);
        return result;
      }

      /// <summary>
      /// Second factory, matching the CreateNew constructor.
      /// </summary>
      public override object __n031d950c2947446590b0e203(Component AOwner, [DefaultParameterValue(0)] Int32 Dummy, [In] [DefaultParameterValue(default(TCustomForm.__n42ae3995bb5a27f8201ec102))] TCustomForm.__n42ae3995bb5a27f8201ec102 Options)
      {
        object result = new TOraQueryEditorForm(AOwner, Dummy, Options);
        return result;
      }
      #endregion
    }
    #endregion

    #region Methods
    public void btDesignerClick(object Sender)
    {
      SaveControlData();
      // Debug is switched off while the designer runs and restored in finally, even if the
      // designer throws.
      bool Debug = (FLocalComponent as TCustomDADataSet).Debug;
      (FLocalComponent as TCustomDADataSet).Debug = false;
      try
      {
        // The designer call sits left of ||, so it always runs, and Modified stays true if it
        // already was.
        Modified = OraToolsClient.ShowOraDesigner((FLocalComponent as TCustomDADataSet), true) || Modified;
        int StartPos = CREditor.GetSelStart(SQLFrame.meSQL);
        CREditor.SetMemoText(SQLFrame.meSQL, (FLocalComponent as TCustomDADataSet).SQL.Text);
        // The caret is put back only if the saved position is not past the selection start after
        // reload. A saved 40 with a new start of 120 returns to 40, while a new start of 20 is
        // left at 20.
        if (StartPos <= CREditor.GetSelStart(SQLFrame.meSQL))
          CREditor.SetSelStart(SQLFrame.meSQL, StartPos);
      }
      finally
      {
        (FLocalComponent as TCustomDADataSet).Debug = Debug;
        // Runs even on failure, returning the user to the SQL tab.
        ActivateFrame(SQLFrame);
      }
    }

    public void btBuilderClick(object Sender)
    {
      SaveControlData();
      try
      {
        // Same flow as btDesignerClick, but the dataset is cast to TOraDataSet and Debug is not
        // touched.
        Modified = OraToolsClient.ShowOraBuilder((FLocalComponent as TOraDataSet), true) || Modified;
        int StartPos = CREditor.GetSelStart(SQLFrame.meSQL);
        CREditor.SetMemoText(SQLFrame.meSQL, (FLocalComponent as TOraDataSet).SQL.Text);
        if (StartPos <= CREditor.GetSelStart(SQLFrame.meSQL))
          CREditor.SetSelStart(SQLFrame.meSQL, StartPos);
      }
      finally
      {
        ActivateFrame(SQLFrame);
      }
    }

    /// <summary>
    /// Virtual so subclasses can choose the options frame; DoInit passes the result to AddTab for
    /// shOptions.
    /// </summary>
    [return: TAliasType(typeof(TCRFrame.__nc7acfba27065a07c3158605c))]
    protected internal virtual TCRFrame.__nc7acfba27065a07c3158605c OptionsFrameClass()
    {
      TCRFrame.__nc7acfba27065a07c3158605c result = TOraQueryOptionsFrame.TOraQueryOptionsFrameMeta.ClassRef;
      return result;
    }

    protected internal override void DoInit()
    {
      // Tab frames are created before base.DoInit, and the typed fields are filled from the AddTab
      // results.
      FSQLFrame = (TDASQLFrame)AddTab(TDASQLFrame.__nfc7782fb4ca98d44f467d424.__nb235c1e93c71e7796b98d39c, shSQL);
      FParamsFrame = (TDAParamsFrame)AddTab(TOraParamsFrame.TOraParamsFrameMeta.ClassRef, shParameters);
      FMacrosFrame = (TDAMacrosFrame)AddTab(TDAMacrosFrame.__n412e6e4cdd6128658e18f6d9.__nb235c1e93c71e7796b98d39c, shMacros);
      FSPCallFrame = (TDASPCallFrame)AddTab(TOraSPCallFrame.TOraSPCallFrameMeta.ClassRef, shGeneratorSPC);
      FUpdateSQLFrame = (TDAUpdateSQLFrame)AddTab(TDAUpdateSQLFrame.__n96eade12fc363fce869dc461.__nb235c1e93c71e7796b98d39c, shEditSQL);
      FSQLGeneratorFrame = (TDASQLGeneratorFrame)AddTab(TOraSQLGeneratorFrame.TOraSQLGeneratorFrameMeta.ClassRef, shGenerator);
      AddTab(OptionsFrameClass(), shOptions);
      base.DoInit();
      btDesigner.Enabled = OraDesign.OraToolsAvailable();
      btBuilder.Enabled = OraDesign.OraToolsAvailable();
    }

    protected internal override void DoError(Exception E)
    {
      // Oracle errors go to OraSQLEditor.DoError with this form; every other exception goes to the
      // base handler.
      if (E is EOraError)
        OraSQLEditor.DoError(this, (E as EOraError));
      else
        base.DoError(E);
    }

    protected internal override TCRFrame GetFrameByInitProp()
    {
      TCRFrame result;
      // When the call returns 0 for InitialProperty and "SQLLock", the update SQL frame is
      // switched to the lock statement and opened; otherwise the base picks the frame.
      if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(InitialProperty, "SQLLock") == 0)
      {
        FUpdateSQLFrame.SetStatementType(TStatementType.stLock);
        result = FUpdateSQLFrame;
      }
      else
        result = base.GetFrameByInitProp();
      return result;
    }
    #endregion

    #region Properties
    /// <summary>
    /// Hides the base Query with the same type and forwards both accessors; Browsable(false) keeps
    /// it out of the property grid.
    /// </summary>
    [Browsable(false)]
    new public TCustomDADataSet Query
    {
      get
      {
        TCustomDADataSet result = base.Query;
        return result;
      }
      set
      {
        base.Query = value;
      }
    }
    #endregion
    #region Constructors
    static TOraQueryEditorForm()
    {
      // Forces the Units.OraQueryEditor class constructor to run before any instance of this form
      // exists.
      RuntimeHelpers.RunClassConstructor(typeof(Units.OraQueryEditor).TypeHandle);
    }

    public TOraQueryEditorForm(Component Owner, [TAliasType(typeof(TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))] TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass) : base(Owner, DADesignUtilsClass)
    {
    }

    /// <summary>
    /// CreateNew form; Options is cast to the base constructor's parameter type.
    /// </summary>
    [TIdentifier("CreateNew")]
    public TOraQueryEditorForm(Component AOwner, [DefaultParameterValue(0)] Int32 Dummy, [In] [DefaultParameterValue(default(TCustomForm.__n42ae3995bb5a27f8201ec102))] TCustomForm.__n42ae3995bb5a27f8201ec102 Options) : base(AOwner, Dummy, (TCustomForm.__n0be0df517a220723ab663310)Options)
    {
    }
    #endregion
  }
}
