/*
 * Provides the design-time editor form for Oracle tables, built on TDATableEditorForm. It adds a
 * key fields combo and an all-tables checkbox. On drop-down the combo is filled from the table's
 * key list. When it loses focus, its text is written back to KeyFields and the form is marked
 * modified. The checkbox feeds GetTableNames, and a nested class reference creates forms of this
 * type.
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
  // TOraTableEditorForm
  ///////////////////////////////////////////////////////////////////////
  [TUnitName("JallaRel.Odac.Design.OraTableEditor")]
  public partial class TOraTableEditorForm : TDATableEditorForm
  {
    #region nested types
    [ComVisible(false)]
    [CLSCompliant(false)]
    public partial class TOraTableEditorFormMeta : TDATableEditorForm.__n8c65062d1fca1ddca4927de2
    {
      #region Constructors
      /// <summary>
      /// Ties the class reference to this form type and to the base editor's class reference.
      /// </summary>
      public TOraTableEditorFormMeta()
      {
        FInstanceTypeHandle = typeof(TOraTableEditorForm).TypeHandle;
        FClassParent = TDATableEditorForm.__n8c65062d1fca1ddca4927de2.__nb235c1e93c71e7796b98d39c;
      }
      static TOraTableEditorFormMeta()
      {
        // Creates the shared ClassRef, then forces the form's static constructor.
        ClassRef = new TOraTableEditorForm.TOraTableEditorFormMeta();
        RuntimeHelpers.RunClassConstructor(typeof(TOraTableEditorForm).TypeHandle);
      }
      #endregion

      #region Methods
      public override object __n44d8890f883820620ec58307(Component Owner, [TAliasType(typeof(TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))] TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass)
      {
        object result = new TOraTableEditorForm(Owner, DADesignUtilsClass);
        return result;
      }

      public override object __n031d950c2947446590b0e203(Component AOwner, [DefaultParameterValue(0)] Int32 Dummy, [In] [DefaultParameterValue(default(TCustomForm.__n42ae3995bb5a27f8201ec102))] TCustomForm.__n42ae3995bb5a27f8201ec102 Options)
      {
        object result = new TOraTableEditorForm(AOwner, Dummy, Options);
        return result;
      }
      #endregion
    }
    #endregion

    #region Methods
    public void cbAllTablesClick(object Sender)
    {
      // Clearing FListGot marks the table list as not fetched, so a later fetch can use the new
      // cbAllTables setting.
      FListGot = false;
    }

    public void cbKeyFieldsExit(object Sender)
    {
      // Write-back happens only when the call returns non-zero for the combo text and KeyFields,
      // so leaving the combo unchanged does not set Modified.
      if (Borland.Delphi.Units.System.__n5c13c701d68c16d38d30a747(cbKeyFields.Text, (FLocalTable as TOraTable).KeyFields) != 0)
      {
        (FLocalTable as TOraTable).KeyFields = cbKeyFields.Text;
        Modified = true;
      }
    }

    public void cbKeyFieldsDropDown(object Sender)
    {
      // Nothing is loaded when no connection is in use for Table.
      if (TDBAccessUtils.UsedConnection(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, Table) != null)
      {
        try
        {
          cbKeyFields.Clear();
          (Table as TOraTable).GetKeyList(DADesignUtilsClass.GetTableName(FLocalTable), cbKeyFields.Items);
          // ROWID is appended after the key list, so it is offered for every table.
          cbKeyFields.Items.Add("ROWID");
        }
        catch(Exception E)
        {
          // A RuntimeWrappedException is unwrapped to the object actually thrown. That object is
          // stored in __n27183e02080b4dd4d85181a9 while Application.HandleException reports it,
          // then reset to null.
          object ExceptionObject = E is RuntimeWrappedException ? (E as RuntimeWrappedException).WrappedException : E;
          Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = ExceptionObject;
          // Clearing before reporting leaves no partial list in the combo.
          cbKeyFields.Clear();
          Borland.Vcl.Units.Forms.Application.HandleException(this);
          Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = null;
        }
      }
    }

    protected internal override void DoInit()
    {
      base.DoInit();
      // Runs after base.DoInit; the combo starts with the table's KeyFields, the value
      // cbKeyFieldsExit compares against.
      cbKeyFields.Text = (FLocalTable as TOraTable).KeyFields;
    }

    /// <summary>
    /// Asks the Oracle session for table names, passing cbAllTables.Checked as its flag.
    /// </summary>
    protected internal override void GetTableNames(TCustomDAConnection Connection, TStrings Items)
    {
      (Connection as TOraSession).GetTableNames(Items, cbAllTables.Checked);
    }
    #endregion

    #region Constructors
    static TOraTableEditorForm()
    {
      // Runs the Units.OraTableEditor class constructor before the form is first used.
      RuntimeHelpers.RunClassConstructor(typeof(Units.OraTableEditor).TypeHandle);
    }

    public TOraTableEditorForm(Component Owner, [TAliasType(typeof(TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f))] TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f DADesignUtilsClass) : base(Owner, DADesignUtilsClass)
    {
    }

    [TIdentifier("CreateNew")]
    public TOraTableEditorForm(Component AOwner, [DefaultParameterValue(0)] Int32 Dummy, [In] [DefaultParameterValue(default(TCustomForm.__n42ae3995bb5a27f8201ec102))] TCustomForm.__n42ae3995bb5a27f8201ec102 Options) : base(AOwner, Dummy, (TCustomForm.__n0be0df517a220723ab663310)Options)
    {
    }
    #endregion
  }
}
