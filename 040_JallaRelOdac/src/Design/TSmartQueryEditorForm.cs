/*
 * Provides the editor form for smart queries by reusing the whole Oracle query editor and changing
 * only the options tab. Its class reference chains to TOraQueryEditorFormMeta. OptionsFrameClass
 * returns the smart query options frame, which the inherited DoInit places on shOptions.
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
  using JallaRel.Odac;
  using JallaRel.Odac.Design.Units;
  
  ///////////////////////////////////////////////////////////////////////
  // TSmartQueryEditorForm
  ///////////////////////////////////////////////////////////////////////
  [TUnitName("JallaRel.Odac.Design.SmartQueryEditor")]
  public partial class TSmartQueryEditorForm : TOraQueryEditorForm
  {
    #region nested types
    [ComVisible(false)]
    [CLSCompliant(false)]
    public partial class TSmartQueryEditorFormMeta : TOraQueryEditorForm.TOraQueryEditorFormMeta
    {
      #region Constructors
      /// <summary>
      /// The parent link is TOraQueryEditorFormMeta.ClassRef, making this form a child of the
      /// Oracle query editor in the class-reference chain.
      /// </summary>
      public TSmartQueryEditorFormMeta()
      {
        FInstanceTypeHandle = typeof(TSmartQueryEditorForm).TypeHandle;
        FClassParent = TOraQueryEditorForm.TOraQueryEditorFormMeta.ClassRef;
      }
      static TSmartQueryEditorFormMeta()
      {
        // Builds the shared ClassRef and forces the form's static constructor to run.
        ClassRef = new TSmartQueryEditorForm.TSmartQueryEditorFormMeta();
        RuntimeHelpers.RunClassConstructor(typeof(TSmartQueryEditorForm).TypeHandle);
      }
      #endregion

      #region Methods
      /// <summary>
      /// Factories used through the class reference; each calls the matching constructor.
      /// </summary>
      public override object __n44d8890f883820620ec58307(Component Owner, [TAliasType(typeof(TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))] TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass)
      {
        object result = new TSmartQueryEditorForm(Owner, DADesignUtilsClass);
        return result;
      }

      public override object __n031d950c2947446590b0e203(Component AOwner, [DefaultParameterValue(0)] Int32 Dummy, [In] [DefaultParameterValue(default(TCustomForm.__n42ae3995bb5a27f8201ec102))] TCustomForm.__n42ae3995bb5a27f8201ec102 Options)
      {
        object result = new TSmartQueryEditorForm(AOwner, Dummy, Options);
        return result;
      }
      #endregion
    }
    #endregion

    #region Methods
    /// <summary>
    /// Overrides the virtual hook so the inherited DoInit adds TSmartQueryOptionsFrame instead of
    /// TOraQueryOptionsFrame; every other tab stays as in the parent.
    /// </summary>
    [return: TAliasType(typeof(TCRFrame.__nc7acfba27065a07c3158605c))]
    protected internal override TCRFrame.__nc7acfba27065a07c3158605c OptionsFrameClass()
    {
      TCRFrame.__nc7acfba27065a07c3158605c result = TSmartQueryOptionsFrame.TSmartQueryOptionsFrameMeta.ClassRef;
      return result;
    }
    #endregion

    #region Constructors
    static TSmartQueryEditorForm()
    {
      // Runs the Units.SmartQueryEditor class constructor before the form is first used.
      RuntimeHelpers.RunClassConstructor(typeof(Units.SmartQueryEditor).TypeHandle);
    }

    public TSmartQueryEditorForm(Component Owner, [TAliasType(typeof(TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))] TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass) : base(Owner, DADesignUtilsClass)
    {
    }

    /// <summary>
    /// Options goes to the parent unchanged, since TOraQueryEditorForm's CreateNew constructor
    /// takes the same type and does the cast itself.
    /// </summary>
    [TIdentifier("CreateNew")]
    public TSmartQueryEditorForm(Component AOwner, [DefaultParameterValue(0)] Int32 Dummy, [In] [DefaultParameterValue(default(TCustomForm.__n42ae3995bb5a27f8201ec102))] TCustomForm.__n42ae3995bb5a27f8201ec102 Options) : base(AOwner, Dummy, Options)
    {
    }
    #endregion
  }
}
