/*
 * Design-time editor forms for the IBC components: one edits a transaction, and four edit SQL
 * statements, queries, tables and stored procedures. The transaction editor loads the component's
 * isolation level and parameters in DoInit and shows either a read-only list of parameter names
 * for a preset level or an editable memo for the custom level. Change handlers set Modified, and
 * DoSave writes any differences back. The statement editors build their tabs from shared and
 * IBC-specific frames before base initialization, route EIBCError to the unit's error handler, and
 * let "SQLLock" open the update-SQL frame in lock mode. Each form's static constructor first runs
 * its companion unit's class constructor, and each nested MetaClass keeps a shared Instance and
 * builds forms through either constructor.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.Dac.Design;
// The design package's statement kinds (its SQL editors and design rules take these), not the runtime's.
using TStatementType = JallaRel.Dac.Design.TStatementType;
using TStatementTypes = JallaRel.Dac.Design.TStatementTypes;
using JallaRel.IbDac.Design.Units;

namespace JallaRel.IbDac.Design
{
  [TUnitName(@"JallaRel.IbDac.Design.IBCTransactionEditor")]
  public partial class TIBCTransactionEditorForm : TCREditorForm
  {
    /// <summary>
    /// Runs the companion unit's class constructor first, so its static tables, including ILConsts
    /// and ParamConstNames used below, are initialized before this form uses them.
    /// </summary>
    static TIBCTransactionEditorForm()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Units.IBCTransactionEditor).TypeHandle);
    }
    
    /// <summary>
    /// Once Modified is true it stays true. While it is false, it stays false only if the edit
    /// comes during DoInit or the memo is disabled, so filling the memo in code does not mark the
    /// form changed.
    /// </summary>
    public void meParamsChange(object Sender)
    {
      if (!Modified && (FInInit || !meParams.Enabled))
        Modified = false;
      else
        Modified = true;
    }

    /// <summary>
    /// Unlike the memo handler, only DoInit suppresses Modified here; any later selection marks the
    /// form changed even if it selects the original level again.
    /// </summary>
    public void edIsolationLevelChange(object Sender)
    {
      if (!Modified && FInInit)
        Modified = false;
      else
        Modified = true;

      // DoInit adds one item for every level from 0 to iblCustom, so the last item is the custom
      // level and only that choice makes the memo editable.
      meParams.ReadOnly = edIsolationLevel.ItemIndex != edIsolationLevel.Items.Count - 1;

      if (!meParams.ReadOnly)
        meParams.Color = TColor.clWindow;
      else
      {
        // For a preset level the memo is rebuilt from a bit mask. Example: a mask of 5 has bits 0
        // and 2 set, so the memo gets ParamConstNames[0] and ParamConstNames[2]. Only the low 8
        // bits are tested. Switching to custom does not clear the memo, so the preset names stay
        // there as text the user can edit.
        meParams.Color = TColor.clBtnFace;
        // BeginUpdate and EndUpdate wrap the Clear and Add calls so the memo is redrawn once
        // rather than once for each line.
        meParams.Lines.BeginUpdate();
        int pc = (int)Units.IBCTransactionEditor.ILConsts[(int)edIsolationLevel.ItemIndex];
        meParams.Clear();
        for (int i = 0; i < 8; i++)
        {
          if ((pc & (1 << i)) != 0)
            meParams.Lines.Add(Units.IBCTransactionEditor.ParamConstNames[i]);
        }
        meParams.Lines.EndUpdate();
      }
    }

    /// <summary>
    /// GetComponent and SetComponent let the base editor read and assign the edited component, and
    /// both use the same FTransaction field as the Transaction property.
    /// </summary>
    protected internal override System.ComponentModel.Component GetComponent()
    {
      return FTransaction;
    }

    protected internal override void SetComponent(System.ComponentModel.Component Value)
    {
      // The cast throws if Value is some other component type; null passes through as null.
      FTransaction = (TIBCTransaction)Value;
    }

    protected internal override void DoInit()
    {
      int ilvl;
      
      // FInInit stays true through the whole setup, so the change handlers called below leave
      // Modified false.
      FInInit = true;

      base.DoInit();

      // Item index equals the enum value, and DoInit, edIsolationLevelChange and DoSave all rely
      // on this when they convert between ItemIndex and TIBCIsolationLevel.
      for (ilvl = 0; ilvl <= (int)TIBCIsolationLevel.iblCustom; ilvl++)
        edIsolationLevel.Items.Add(Borland.Vcl.Units.TypInfo.GetEnumName(typeof(TIBCIsolationLevel), ilvl));

      // Caption examples: a transaction owned by a connection named Conn1 shows
      // "Conn1.DefaultTransaction"; one named Tr1 owned by Form1 shows "Form1.Tr1"; one with no
      // owner shows just "Tr1".
      if (TComponentHelper.get_Owner(FTransaction) != null)
      {
        if (TComponentHelper.get_Owner(FTransaction) is TIBCConnection)
          Caption = TComponentHelper.get_Name(TComponentHelper.get_Owner(FTransaction)) + ".DefaultTransaction";
        else
          Caption = TComponentHelper.get_Name(TComponentHelper.get_Owner(FTransaction)) + "." + FTransaction.Name;
      }
      else
        Caption = FTransaction.Name;

      // Stored Params text is loaded only for the custom level; for preset levels the memo is
      // filled from the level's mask by edIsolationLevelChange.
      if (FTransaction.IsolationLevel == TIBCIsolationLevel.iblCustom)
        meParams.Text = FTransaction.Params.Text;

      edIsolationLevel.ItemIndex = (int)FTransaction.IsolationLevel;
      // Called directly so the memo's read-only state, color and preset lines match the loaded
      // level before FInInit is reset.
      edIsolationLevelChange(null);

      FInInit = false;
    }

    protected internal override void DoSave()
    {
      base.DoSave();
      
      // Params count as changed only when the selected level is custom, because for preset levels
      // the memo holds generated names that are not saved.
      bool ParamsChanged = (FTransaction.Params.Text != meParams.Text) && (edIsolationLevel.ItemIndex == (int)TIBCIsolationLevel.iblCustom);
      bool ILChanged = ((int)FTransaction.IsolationLevel != edIsolationLevel.ItemIndex);
      if (ParamsChanged || ILChanged)
      {
        // The transaction is deactivated before either property is written.
        FTransaction.Active = false;
        if (ILChanged)
        {
          // The level is set before Params are written. Example: with a preset level stored, if
          // the user picks custom and edits the memo, both flags are true; the level becomes
          // custom, Params are not cleared, and the memo text is then stored.
          FTransaction.IsolationLevel = (TIBCIsolationLevel)edIsolationLevel.ItemIndex;
          // Choosing a preset level drops any custom parameter list, so a later switch back to
          // custom starts empty unless the memo text is saved.
          if (FTransaction.IsolationLevel != TIBCIsolationLevel.iblCustom)
            FTransaction.Params.Clear();
        }
        if (ParamsChanged)
          FTransaction.Params.Text = meParams.Text;
      }
    }

    protected internal override void DoActivate()
    {
      base.DoActivate();

      // "Params" moves focus to the memo only if it is enabled, since a disabled control cannot
      // take focus.
      if (InitialProperty == "Params")
      {
        if (meParams.Enabled)
          meParams.SetFocus();
      }
      else
      if (InitialProperty != "")
        Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669(InitialProperty, @"D:\Projects\Delphi\IBDAC\Source\Design\IBCTransactionEditor.pas", 184);
    }

    /// <summary>
    /// Browsable(false) keeps this property out of the property grid; it reads and writes the same
    /// field as GetComponent and SetComponent.
    /// </summary>
    [Browsable(false)]
    public TIBCTransaction Transaction
    {
      get
      {
        return FTransaction;
      }
      set
      {
        FTransaction = value;
      }
    }

    /// <summary>
    /// Both constructors pass their arguments to the base form unchanged; the MetaClass overrides
    /// below call them.
    /// </summary>
    public TIBCTransactionEditorForm(
      System.ComponentModel.Component Owner, 
      [TAliasType(typeof(TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))]TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass
    ) : 
      base(Owner, DADesignUtilsClass)
    {
    }

    [TIdentifier(@"CreateNew")]
    public TIBCTransactionEditorForm(System.ComponentModel.Component AOwner, [DefaultParameterValue(0)]int Dummy, [In, DefaultParameterValue(default(TCustomForm.__n0be0df517a220723ab663310))]TCustomForm.__n0be0df517a220723ab663310 Unused)
      : base(AOwner, Dummy, Unused)
    {
    }

    /// <summary>
    /// Class reference for the form. The constructor records the form's type handle and its parent
    /// metaclass. The static constructor creates the shared Instance and then runs the form's class
    /// constructor. The two overrides create a form through each constructor overload, and the
    /// other editors' MetaClass types follow the same pattern.
    /// </summary>
    [System.CLSCompliant(false)]
    [ComVisible(false)]
    public class MetaClass : TCREditorForm.__n0b3227215f930821141595b5
    {
      public static MetaClass Instance;

      public MetaClass()
      {
        this.FInstanceTypeHandle = typeof(TIBCTransactionEditorForm).TypeHandle;
        this.FClassParent = TCREditorForm.__n0b3227215f930821141595b5.__nb235c1e93c71e7796b98d39c;
      }
      
      static MetaClass()
      {
        Instance = new TIBCTransactionEditorForm.MetaClass();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCTransactionEditorForm).TypeHandle);
      }
      
      public override object __n44d8890f883820620ec58307(System.ComponentModel.Component Owner, [TAliasType(typeof(TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))]TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass)
      {
        return new TIBCTransactionEditorForm(Owner, DADesignUtilsClass);
      }

      public override object __n031d950c2947446590b0e203(System.ComponentModel.Component AOwner, [DefaultParameterValue(0)]int Dummy, [In, DefaultParameterValue(default(TCustomForm.__n0be0df517a220723ab663310))]TCustomForm.__n0be0df517a220723ab663310 Unused)
      {
        return new TIBCTransactionEditorForm(AOwner, Dummy, Unused);
      }
    }
  }

  [TUnitName(@"JallaRel.IbDac.Design.IBCSQLEditor")]
  public partial class TIBCSQLEditorForm : TDASQLEditorForm
  {
    static TIBCSQLEditorForm()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Units.IBCSQLEditor).TypeHandle);
    }
    
    /// <summary>
    /// Assigns every frame field before base.DoInit runs, using IBC-specific frames for the
    /// parameters and stored-procedure-call tabs and shared frames for SQL and macros.
    /// </summary>
    protected internal override void DoInit()
    {
      FSQLFrame = (TDASQLFrame)AddTab(TDASQLFrame.__nfc7782fb4ca98d44f467d424.__nb235c1e93c71e7796b98d39c, shSQL);
      FParamsFrame = (TDAParamsFrame)AddTab(TIBCParamsFrame.g.bi, shParameters);
      FMacrosFrame = (TDAMacrosFrame)AddTab(TDAMacrosFrame.__n412e6e4cdd6128658e18f6d9.__nb235c1e93c71e7796b98d39c, shMacros);
      FSPCallFrame = (TDASPCallFrame)AddTab(TIBCSPCallFrame.f.bh, shGeneratorSPC);
      
      base.DoInit();
    }

    /// <summary>
    /// InterBase-family errors go to the unit's DoError with this form; all other exceptions fall
    /// back to the base handling.
    /// </summary>
    protected internal override void DoError(System.Exception E)
    {
      if (E is EIBCError)
        IBCSQLEditor.DoError(this, E as EIBCError);
      else
        base.DoError(E);
    }
    
    /// <summary>
    /// Re-exposes the base SQL property unchanged but hides it from the property grid.
    /// </summary>
    [Browsable(false)]
    public TCustomDASQL SQL
    {
      get
      {
        return base.SQL;
      }
      set
      {
        base.SQL = value;
      }
    }
    
    public TIBCSQLEditorForm(
      System.ComponentModel.Component Owner, 
      [TAliasType(typeof(TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))]TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass
    ) : 
      base(Owner, DADesignUtilsClass)
    {
    }
    
    [TIdentifier(@"CreateNew")]
    public TIBCSQLEditorForm(System.ComponentModel.Component AOwner, [DefaultParameterValue(0)]int Dummy, [In, DefaultParameterValue(default(TCustomForm.__n0be0df517a220723ab663310))]TCustomForm.__n0be0df517a220723ab663310 Unused)
      : base(AOwner, Dummy, Unused)
    {
    }

    [System.CLSCompliant(false)]
    [ComVisible(false)]
    public class MetaClass : TDASQLEditorForm.__n442d365ebfb2ff409c9b6e33
    {
      public static MetaClass Instance;

      public MetaClass()
      {
        this.FInstanceTypeHandle = typeof(TIBCSQLEditorForm).TypeHandle;
        this.FClassParent = TDASQLEditorForm.__n442d365ebfb2ff409c9b6e33.__nb235c1e93c71e7796b98d39c;
      }
      
      static MetaClass()
      {
        Instance = new TIBCSQLEditorForm.MetaClass();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCSQLEditorForm).TypeHandle);
      }
      
      public override object __n44d8890f883820620ec58307(System.ComponentModel.Component Owner, [TAliasType(typeof(TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))]TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass)
      {
        return new TIBCSQLEditorForm(Owner, DADesignUtilsClass);
      }

      public override object __n031d950c2947446590b0e203(System.ComponentModel.Component AOwner, [DefaultParameterValue(0)]int Dummy, [In, DefaultParameterValue(default(TCustomForm.__n0be0df517a220723ab663310))]TCustomForm.__n0be0df517a220723ab663310 Unused)
      {
        return new TIBCSQLEditorForm(AOwner, Dummy, Unused);
      }
    }
  }

  [TUnitName(@"JallaRel.IbDac.Design.IBCQueryEditor")]
  public partial class TIBCQueryEditorForm : TDAQueryEditorForm
  {
    static TIBCQueryEditorForm()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Units.IBCQueryEditor).TypeHandle);
    }

    /// <summary>
    /// Builds the same four tabs as the SQL editor plus an update-SQL tab and an IBC-specific SQL
    /// generator tab, all before base.DoInit.
    /// </summary>
    protected internal override void DoInit()
    {
      FSQLFrame = (TDASQLFrame)AddTab(TDASQLFrame.__nfc7782fb4ca98d44f467d424.__nb235c1e93c71e7796b98d39c, shSQL);
      FParamsFrame = (TDAParamsFrame)AddTab(TIBCParamsFrame.g.bi, shParameters);
      FMacrosFrame = (TDAMacrosFrame)AddTab(TDAMacrosFrame.__n412e6e4cdd6128658e18f6d9.__nb235c1e93c71e7796b98d39c, shMacros);
      FSPCallFrame = (TDASPCallFrame)AddTab(TIBCSPCallFrame.f.bh, shGeneratorSPC);
      FUpdateSQLFrame = (TDAUpdateSQLFrame)AddTab(TDAUpdateSQLFrame.__n96eade12fc363fce869dc461.__nb235c1e93c71e7796b98d39c, shEditSQL);
      FSQLGeneratorFrame = (TDASQLGeneratorFrame)AddTab(TIBCSQLGeneratorFrame.i.bk, shGenerator);

      base.DoInit();
    }

    protected internal override void DoError(System.Exception E)
    {
      if (E is EIBCError)
        IBCSQLEditor.DoError(this, E as EIBCError);
      else
        base.DoError(E);
    }

    /// <summary>
    /// "SQLLock" opens the update-SQL frame already switched to the lock statement, using the
    /// design package's TStatementType. Any other property name is resolved by the base editor.
    /// </summary>
    protected internal override TCRFrame GetFrameByInitProp()
    {
      TCRFrame result;
      if (InitialProperty == "SQLLock")
      {
        FUpdateSQLFrame.SetStatementType(TStatementType.stLock);
        result = FUpdateSQLFrame;
      }
      else
        result = base.GetFrameByInitProp();
      return result;
    }

    /// <summary>
    /// Re-exposes the base Query property unchanged but hides it from the property grid.
    /// </summary>
    [Browsable(false)]
    public TCustomDADataSet Query
    {
      get
      {
        return base.Query;
      }
      set
      {
        base.Query = value;
      }
    }

    public TIBCQueryEditorForm(
      System.ComponentModel.Component Owner, 
      [TAliasType(typeof(TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))]TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass
    ) : 
      base(Owner, DADesignUtilsClass)
    {
    }

    [TIdentifier(@"CreateNew")]
    public TIBCQueryEditorForm(System.ComponentModel.Component AOwner, [DefaultParameterValue(0)]int Dummy, [In, DefaultParameterValue(default(TCustomForm.__n0be0df517a220723ab663310))]TCustomForm.__n0be0df517a220723ab663310 Unused)
      : base(AOwner, Dummy, Unused)
    {
    }

    [System.CLSCompliant(false)]
    [ComVisible(false)]
    public class MetaClass : TDAQueryEditorForm.__nd7b94f933ea8d546b9ea7d2f
    {
      public static MetaClass Instance;

      public MetaClass()
      {
        this.FInstanceTypeHandle = typeof(TIBCQueryEditorForm).TypeHandle;
        this.FClassParent = TDAQueryEditorForm.__nd7b94f933ea8d546b9ea7d2f.__nb235c1e93c71e7796b98d39c;
      }
      
      static MetaClass()
      {
        Instance = new TIBCQueryEditorForm.MetaClass();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCQueryEditorForm).TypeHandle);
      }
      
      public override object __n44d8890f883820620ec58307(System.ComponentModel.Component Owner, [TAliasType(typeof(TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))]TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass)
      {
        return new TIBCQueryEditorForm(Owner, DADesignUtilsClass);
      }

      public override object __n031d950c2947446590b0e203(System.ComponentModel.Component AOwner, [DefaultParameterValue(0)]int Dummy, [In, DefaultParameterValue(default(TCustomForm.__n0be0df517a220723ab663310))]TCustomForm.__n0be0df517a220723ab663310 Unused)
      {
        return new TIBCQueryEditorForm(AOwner, Dummy, Unused);
      }
    }
  }

  [TUnitName(@"JallaRel.IbDac.Design.IBCTableEditor")]
  public partial class TIBCTableEditorForm : TDATableEditorForm
  {
    static TIBCTableEditorForm()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Units.IBCTableEditor).TypeHandle);
    }

    /// <summary>
    /// The table list is fetched once and cached through FListGot. chbSystem decides whether system
    /// tables are included, and nothing is fetched while the table has no connection.
    /// </summary>
    public void cbTableNameDropDown(object Sender)
    {
      if (Table.Connection != null)
      {
        try 
        {
          if (!FListGot)
          {
            (Table.Connection as TIBCConnection).GetTableNames(cbTableName.Items, chbSystem.Checked);
            // FListGot is set only after a successful fetch, so a failed fetch is tried again on
            // the next drop-down.
            FListGot = true;
          }
        }
        catch (System.Exception E)
        {
          // Non-Exception objects thrown from other languages arrive wrapped in
          // RuntimeWrappedException and are unwrapped here. The object is kept in the shared field
          // while Application.HandleException reports it, and the field is then cleared.
          object ExceptObj = E is System.Runtime.CompilerServices.RuntimeWrappedException ? ((System.Runtime.CompilerServices.RuntimeWrappedException)E).WrappedException : E;
          Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = ExceptObj;
          Borland.Vcl.Units.Forms.Application.HandleException(this);
          Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = null;
        }
      }
    }

    /// <summary>
    /// Resetting the cache flag makes the next drop-down reload the table names with the new
    /// system-table setting.
    /// </summary>
    public void chbSystemClick(object Sender)
    {
      FListGot = false;
    }

    /// <summary>
    /// Unlike the table names, key fields are cleared and queried again on every drop-down, using
    /// the table name of the editor's local copy FLocalTable.
    /// </summary>
    public void edKeyFieldsDropDown(object Sender)
    {
      if (Table.Connection != null)
      {
        try 
        {
          edKeyFields.Clear();
          (Table as TIBCTable).QueryKeyFields(DADesignUtilsClass.GetTableName(FLocalTable), edKeyFields.Items);
        }
        catch (System.Exception E)
        {
          object ExceptObj = E is System.Runtime.CompilerServices.RuntimeWrappedException ? ((System.Runtime.CompilerServices.RuntimeWrappedException)E).WrappedException : E;
          Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = ExceptObj;
          Borland.Vcl.Units.Forms.Application.HandleException(this);
          Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = null;
        }
      }
    }

    /// <summary>
    /// Only a changed value is written to the local copy and marks the form Modified, so leaving
    /// the box without edits changes nothing.
    /// </summary>
    public void edKeyFieldsExit(object Sender)
    {
      if (edKeyFields.Text != (FLocalTable as TIBCTable).KeyFields)
      {
        (FLocalTable as TIBCTable).KeyFields = edKeyFields.Text;
        Modified = true;
      }
    }

    /// <summary>
    /// Runs base.DoInit first, then shows the local copy's KeyFields in the box.
    /// </summary>
    protected internal override void DoInit()
    {
      base.DoInit();

      edKeyFields.Text = (FLocalTable as TIBCTable).KeyFields;
    }

    public TIBCTableEditorForm(
      System.ComponentModel.Component Owner, 
      [TAliasType(typeof(TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))]TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass
    ) : 
      base(Owner, DADesignUtilsClass)
    {
    }

    [TIdentifier(@"CreateNew")]
    public TIBCTableEditorForm(System.ComponentModel.Component AOwner, [DefaultParameterValue(0)]int Dummy, [In, DefaultParameterValue(default(TCustomForm.__n0be0df517a220723ab663310))]TCustomForm.__n0be0df517a220723ab663310 Unused)
      : base(AOwner, Dummy, Unused)
    {
    }

    [System.CLSCompliant(false)]
    [ComVisible(false)]
    public class MetaClass : TDATableEditorForm.__n8c65062d1fca1ddca4927de2
    {
      public static MetaClass Instance;

      public MetaClass()
      {
        this.FInstanceTypeHandle = typeof(TIBCTableEditorForm).TypeHandle;
        this.FClassParent = TDATableEditorForm.__n8c65062d1fca1ddca4927de2.__nb235c1e93c71e7796b98d39c;
      }
      
      static MetaClass()
      {
        Instance = new TIBCTableEditorForm.MetaClass();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCTableEditorForm).TypeHandle);
      }
      
      public override object __n44d8890f883820620ec58307(System.ComponentModel.Component Owner, [TAliasType(typeof(TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))]TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass)
      {
        return new TIBCTableEditorForm(Owner, DADesignUtilsClass);
      }

      public override object __n031d950c2947446590b0e203(System.ComponentModel.Component AOwner, [DefaultParameterValue(0)]int Dummy, [In, DefaultParameterValue(default(TCustomForm.__n0be0df517a220723ab663310))]TCustomForm.__n0be0df517a220723ab663310 Unused)
      {
        return new TIBCTableEditorForm(AOwner, Dummy, Unused);
      }
    }
  }

  [TUnitName(@"JallaRel.IbDac.Design.IBCStoredProcEditor")]
  public partial class TIBCStoredProcEditorForm : TDAStoredProcEditorForm
  {
    static TIBCStoredProcEditorForm()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Units.IBCStoredProcEditor).TypeHandle);
    }

    /// <summary>
    /// Here the SQL tab uses the IBC stored-procedure-call frame, the same class as the
    /// call-generator tab. The generic SQL generator tab is still created but hidden.
    /// </summary>
    protected internal override void DoInit()
    {
      FSQLFrame = (TDASQLFrame)AddTab(TIBCSPCallFrame.f.bh, shSQL);
      FParamsFrame = (TDAParamsFrame)AddTab(TIBCParamsFrame.g.bi, shParameters);
      FMacrosFrame = (TDAMacrosFrame)AddTab(TDAMacrosFrame.__n412e6e4cdd6128658e18f6d9.__nb235c1e93c71e7796b98d39c, shMacros);
      FSPCallFrame = (TDASPCallFrame)AddTab(TIBCSPCallFrame.f.bh, shGeneratorSPC);
      FUpdateSQLFrame = (TDAUpdateSQLFrame)AddTab(TDAUpdateSQLFrame.__n96eade12fc363fce869dc461.__nb235c1e93c71e7796b98d39c, shEditSQL);
      FSQLGeneratorFrame = (TDASQLGeneratorFrame)AddTab(TDASQLGeneratorFrame.__n9102cc6a3a036c8bf33002e4.__nb235c1e93c71e7796b98d39c, shGenerator);
      shGenerator.TabVisible = false;

      base.DoInit();
    }

    /// <summary>
    /// Same as the query editor: "SQLLock" opens the update-SQL frame in lock mode, and other names
    /// go to the base editor.
    /// </summary>
    protected internal override TCRFrame GetFrameByInitProp()
    {
      TCRFrame result;
      if (InitialProperty == "SQLLock")
      {
        FUpdateSQLFrame.SetStatementType(TStatementType.stLock);
        result = FUpdateSQLFrame;
      }
      else
        result = base.GetFrameByInitProp();
      return result;
    }

    /// <summary>
    /// Re-exposes the base StoredProc property unchanged but hides it from the property grid.
    /// </summary>
    [Browsable(false)]
    public TCustomDADataSet StoredProc
    {
      get
      {
        return base.StoredProc;
      }
      set
      {
        base.StoredProc = value;
      }
    }

    public TIBCStoredProcEditorForm(
      System.ComponentModel.Component Owner, 
      [TAliasType(typeof(TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))]TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass
    ) : 
      base(Owner, DADesignUtilsClass)
    {
    }

    [TIdentifier(@"CreateNew")]
    public TIBCStoredProcEditorForm(System.ComponentModel.Component AOwner, [DefaultParameterValue(0)]int Dummy, [In, DefaultParameterValue(default(TCustomForm.__n0be0df517a220723ab663310))]TCustomForm.__n0be0df517a220723ab663310 Unused)
      : base(AOwner, Dummy, Unused)
    {
    }

    [System.CLSCompliant(false)]
    [ComVisible(false)]
    public class MetaClass : TDAStoredProcEditorForm.__n4dc92755ee3af840efc1a1da
    {
      public static MetaClass Instance;

      public MetaClass()
      {
        this.FInstanceTypeHandle = typeof(TIBCStoredProcEditorForm).TypeHandle;
        this.FClassParent = TDAStoredProcEditorForm.__n4dc92755ee3af840efc1a1da.__nb235c1e93c71e7796b98d39c;
      }
      
      static MetaClass()
      {
        Instance = new TIBCStoredProcEditorForm.MetaClass();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TIBCStoredProcEditorForm).TypeHandle);
      }
      
      public override object __n44d8890f883820620ec58307(System.ComponentModel.Component Owner, [TAliasType(typeof(TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))]TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass)
      {
        return new TIBCStoredProcEditorForm(Owner, DADesignUtilsClass);
      }

      public override object __n031d950c2947446590b0e203(System.ComponentModel.Component AOwner, [DefaultParameterValue(0)]int Dummy, [In, DefaultParameterValue(default(TCustomForm.__n0be0df517a220723ab663310))]TCustomForm.__n0be0df517a220723ab663310 Unused)
      {
        return new TIBCStoredProcEditorForm(AOwner, Dummy, Unused);
      }
    }
  }

}
