/*
 * Provides the design-time editor form for stored procedure datasets, built on
 * TDAStoredProcEditorForm. DoInit uses the Oracle stored-procedure call frame for the SQL tab as
 * well as for the call-generator tab. It also hides the generator tab before running the base
 * initialisation. A nested class reference creates forms of this type. GetFrameByInitProp opens
 * the update SQL frame in lock mode when asked for "SQLLock".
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
  using JallaRel.Odac;
  using JallaRel.Odac.Design.Units;
  
  ///////////////////////////////////////////////////////////////////////
  // TOraStoredProcEditorForm
  ///////////////////////////////////////////////////////////////////////
  [TUnitName("JallaRel.Odac.Design.OraStoredProcEditor")]
  public partial class TOraStoredProcEditorForm : TDAStoredProcEditorForm
  {
    #region nested types
    [ComVisible(false)]
    [CLSCompliant(false)]
    public partial class TOraStoredProcEditorFormMeta : TDAStoredProcEditorForm.__n4dc92755ee3af840efc1a1da
    {
      #region Constructors
      /// <summary>
      /// Points the class reference at this form type and chains it to the base editor's class
      /// reference.
      /// </summary>
      public TOraStoredProcEditorFormMeta()
      {
        FInstanceTypeHandle = typeof(TOraStoredProcEditorForm).TypeHandle;
        FClassParent = TDAStoredProcEditorForm.__n4dc92755ee3af840efc1a1da.__nb235c1e93c71e7796b98d39c;
      }
      static TOraStoredProcEditorFormMeta()
      {
        // Builds the shared ClassRef once and forces the form's static constructor to run.
        ClassRef = new TOraStoredProcEditorForm.TOraStoredProcEditorFormMeta();
        RuntimeHelpers.RunClassConstructor(typeof(TOraStoredProcEditorForm).TypeHandle);
      }
      #endregion

      #region Methods
      /// <summary>
      /// Factories behind the class reference; each maps to one of the two form constructors.
      /// </summary>
      public override object __n44d8890f883820620ec58307(Component Owner, [TAliasType(typeof(TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))] TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass)
      {
        object result = new TOraStoredProcEditorForm(Owner, DADesignUtilsClass);
        return result;
      }

      public override object __n031d950c2947446590b0e203(Component AOwner, [DefaultParameterValue(0)] Int32 Dummy, [In] [DefaultParameterValue(default(TCustomForm.__n42ae3995bb5a27f8201ec102))] TCustomForm.__n42ae3995bb5a27f8201ec102 Options)
      {
        object result = new TOraStoredProcEditorForm(AOwner, Dummy, Options);
        return result;
      }
      #endregion
    }
    #endregion

    #region Methods
    protected internal override void DoInit()
    {
      // The SQL tab gets a TOraSPCallFrame, the same frame class as shGeneratorSPC, yet it is
      // stored in FSQLFrame as a TDASQLFrame.
      FSQLFrame = (TDASQLFrame)AddTab(TOraSPCallFrame.TOraSPCallFrameMeta.ClassRef, shSQL);
      FParamsFrame = (TDAParamsFrame)AddTab(TOraParamsFrame.TOraParamsFrameMeta.ClassRef, shParameters);
      FMacrosFrame = (TDAMacrosFrame)AddTab(TDAMacrosFrame.__n412e6e4cdd6128658e18f6d9.__nb235c1e93c71e7796b98d39c, shMacros);
      FSPCallFrame = (TDASPCallFrame)AddTab(TOraSPCallFrame.TOraSPCallFrameMeta.ClassRef, shGeneratorSPC);
      FUpdateSQLFrame = (TDAUpdateSQLFrame)AddTab(TDAUpdateSQLFrame.__n96eade12fc363fce869dc461.__nb235c1e93c71e7796b98d39c, shEditSQL);
      // The generator frame is still created and stored, but its tab is hidden before base.DoInit
      // runs.
      FSQLGeneratorFrame = (TDASQLGeneratorFrame)AddTab(TDASQLGeneratorFrame.__n9102cc6a3a036c8bf33002e4.__nb235c1e93c71e7796b98d39c, shGenerator);
      shGenerator.TabVisible = false;
      base.DoInit();
    }

    protected internal override TCRFrame GetFrameByInitProp()
    {
      TCRFrame result;
      // A 0 result for InitialProperty and "SQLLock" selects the update SQL frame set to stLock;
      // anything else defers to the base.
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
    /// Redeclares StoredProc with the same type, forwarding both accessors to the base, and keeps
    /// it hidden from the property grid.
    /// </summary>
    [Browsable(false)]
    new public TCustomDADataSet StoredProc
    {
      get
      {
        TCustomDADataSet result = base.StoredProc;
        return result;
      }
      set
      {
        base.StoredProc = value;
      }
    }
    #endregion
    #region Constructors
    static TOraStoredProcEditorForm()
    {
      // Runs the Units.OraStoredProcEditor class constructor before the form is first used.
      RuntimeHelpers.RunClassConstructor(typeof(Units.OraStoredProcEditor).TypeHandle);
    }

    public TOraStoredProcEditorForm(Component Owner, [TAliasType(typeof(TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))] TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass) : base(Owner, DADesignUtilsClass)
    {
    }

    /// <summary>
    /// CreateNew form; Options is cast to the base constructor's parameter type.
    /// </summary>
    [TIdentifier("CreateNew")]
    public TOraStoredProcEditorForm(Component AOwner, [DefaultParameterValue(0)] Int32 Dummy, [In] [DefaultParameterValue(default(TCustomForm.__n42ae3995bb5a27f8201ec102))] TCustomForm.__n42ae3995bb5a27f8201ec102 Options) : base(AOwner, Dummy, (TCustomForm.__n0be0df517a220723ab663310)Options)
    {
    }
    #endregion
  }
}
