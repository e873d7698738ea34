/*
 * Edits a table-style dataset through a working copy, FLocalTable, which is created in DoInit by
 * building a new instance of Table's runtime class and assigning Table to it. The table-name,
 * order-fields and filter controls each update the copy on exit, rebuild the SQL preview through
 * InitSQL and mark the form modified. DoSave copies the working copy back onto Table and tries to
 * restore its previous Active state, and DoFinish frees the copy. The data-editor button saves
 * first and then browses the working copy in a modal TDADataEditorForm.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.Dac.Design.Units;

namespace JallaRel.Dac.Design
{
  /// <summary>
  /// Summary description for TDATableEditorForm.
  /// </summary>
  [Borland.Delphi.TUnitName("JallaRel.Dac.Design.DATableEditor")]
  public partial class TDATableEditorForm : TDAEditorForm
  {
    #region Properties

    [System.ComponentModel.Browsable(false)]
    public TCustomDADataSet Table
    {
      get
      {
        // Table is the component being edited, and the Component property uses the same field.
        return FTable;
      }

      set
      {
        FTable = value;
      }
    }

    #endregion

    public void cbTableNameDropDown(object Sender)
    {
      // The connection can be null, in which case nothing is listed.
      TCustomDAConnection Connection = TDBAccessUtils.UsedConnection(TDBAccessUtils.TAccessKey.Default, Table);
      if (TDBAccessUtils.UsedConnection(TDBAccessUtils.TAccessKey.Default, Table) != null)
      {
        try
        {
          // Table names are fetched only once per DoInit, because FListGot is reset there, and
          // later drop-downs reuse the filled list.
          if (!FListGot)
          {
            GetTableNames(Connection, cbTableName.Items);
            FListGot = true;
          }
        }
        catch (Exception)
        {
          // Errors while listing names are shown to the user and do not propagate.
          Forms.Application.HandleException(this);
        }
      }
    }

    public void cbTableNameExit(object Sender)
    {
      try
      {
        // The typed name is trimmed and unquoted before it is compared, so a quoted form of the
        // current name does not count as a change.
        string S = TDBAccessUtils.UnQuoteName(TDBAccessUtils.TAccessKey.Default, FLocalTable, SysUtils.Trim(cbTableName.Text));
        if (String.CompareOrdinal(S, DADesignUtilsClass.GetTableName(FLocalTable)) != 0)
        {
          // The raw combo text, not the unquoted S, is stored as the table name.
          DADesignUtilsClass.SetTableName(FLocalTable, cbTableName.Text);
          InitSQL();
          Modified = true;
        }
      }
      catch (Exception)
      {
        // On failure, focus goes back to the combo and the exception is rethrown.
        cbTableName.SetFocus();
        throw;
      }
    }

    public void edOrderFieldsExit(object Sender)
    {
      // Exact ordinal comparison, so a change in case alone counts as a change.
      if (String.CompareOrdinal(edOrderFields.Text, DADesignUtilsClass.GetOrderFields(FLocalTable)) != 0)
      {
        DADesignUtilsClass.SetOrderFields(FLocalTable, edOrderFields.Text);
        InitSQL();
        Modified = true;
      }
    }

    public void edFilterExit(object Sender)
    {
      if (String.CompareOrdinal(edFilter.Text, FLocalTable.FilterSQL) != 0)
      {
        FLocalTable.FilterSQL = edFilter.Text;
        InitSQL();
        Modified = true;
      }
    }

    public void btnDataEditorClick(object Sender)
    {
      // Pending control values are moved into the working copy and then written to Table before
      // the data editor opens.
      SaveControlData();
      DoSave();
      TDADataEditorForm DataEditor = new TDADataEditorForm(null, DADesignUtilsClass);
      try
      {
        // The data editor works on the working copy, not on Table itself.
        DataEditor.Component = FLocalTable;
        DataEditor.ShowModal();
      }
      finally
      {
        // The data editor is freed even when ShowModal throws.
        DataEditor.Free();
      }
    }

    protected internal override void DoInit()
    {
      base.DoInit();
      // Creates an unowned instance of Table's own runtime class, so provider-specific properties
      // survive Assign.
      FLocalTable = ((TCustomDADataSet)(TComponentHelper.Create(Table.ClassType(), null)));
      FLocalTable.Assign(Table);
      // Marks the copy as created at design time.
      TDBAccessUtils.SetDesignCreate(TDBAccessUtils.TAccessKey.Default, FLocalTable, true);
      // The preview is built before the controls are filled, using the copied table name.
      InitSQL();
      FListGot = false;
      cbTableName.Text = DADesignUtilsClass.GetTableName(FLocalTable);
      edFilter.Text = FLocalTable.FilterSQL;
      edOrderFields.Text = DADesignUtilsClass.GetOrderFields(FLocalTable);
    }

    protected internal override void DoFinish()
    {
      // The copy is unowned, so this form must free it, and the field is set to null afterwards.
      FLocalTable.Free();
      FLocalTable = null;
      base.DoFinish();
    }

    protected internal override void DoSave()
    {
      // The active and debug states are captured before Assign, which may change them.
      bool OldActive = Table.Active;
      bool OldDebug = Table.Debug;
      try
      {
        Table.Assign(FLocalTable);
        base.DoSave();
        // Debug is turned off while the table is reopened, and it is restored in finally whatever
        // happens.
        Table.Debug = false;
        try
        {
          // Errors from reopening are ignored, so a table that cannot open is still saved.
          Table.Active = OldActive;
        }
        catch (Exception)
        {
        }

      }
      finally
      {
        Table.Debug = OldDebug;
      }
    }

    protected internal void InitSQL()
    {
      // The preview is cleared first, so it stays empty when no table name is set or when building
      // the SQL fails.
      meSQL.Lines.Text = "";
      try
      {
        if (!String.IsNullOrEmpty(DADesignUtilsClass.GetTableName(FLocalTable)))
        {
          DADesignUtilsClass.PrepareSQL(FLocalTable);
          meSQL.Lines.Text = FLocalTable.FinalSQL;
        }
      }
      catch (Exception E)
      {
        // Only EOutOfResources is swallowed; any other exception propagates to the caller.
        if (!(E is EOutOfResources))
        {
          throw;
        }
      }
    }

    protected internal override Component GetComponent()
    {
      return FTable;
    }

    protected internal override void SetComponent(Component Value)
    {
      FTable = (TCustomDADataSet)(Value);
    }

    /// <summary>
    /// Exposes the working copy as the local component for base-class logic.
    /// </summary>
    protected internal override Component GetLocalComponent()
    {
      return FLocalTable;
    }

    /// <summary>
    /// Virtual so that a subclass can list table names another way.
    /// </summary>
    protected internal virtual void GetTableNames(TCustomDAConnection Connection, TStrings Items)
    {
      Connection.GetTableNames(Items);
    }

    #region Constructors

    public TDATableEditorForm(Component Owner, TCRDesignUtilsAlias.h DADesignUtilsClass)
      : base(Owner, DADesignUtilsClass)
    {
    }

    [TIdentifier("CreateNew")]
    public TDATableEditorForm(Component AOwner, [DefaultParameterValue(0)] int Dummy, [In] [DefaultParameterValue(TCustomForm.__n0be0df517a220723ab663310.fsNormal)] TCustomForm.__n0be0df517a220723ab663310 CreateMode)
      : base(AOwner, Dummy, CreateMode)
    {
    }

    #endregion

    #region Metaclass

    /// <exclude/>
    [System.CLSCompliant(false)]
    [ComVisible(false)]
    public partial class TDATableEditorFormClass : TCREditorForm.TCREditorFormClass
    {
      #region Constructors

      public TDATableEditorFormClass()
      {
        this.FInstanceTypeHandle = typeof(TDATableEditorForm).TypeHandle;
        // The parent metaclass is the generic editor metaclass.
        this.FClassParent = TCREditorFormClass.Instance;
      }

      #endregion

      static TDATableEditorFormClass()
      {
        Instance = new TDATableEditorFormClass();
        RuntimeHelpers.RunClassConstructor(typeof(TDATableEditorForm).TypeHandle);
      }

      #region Instance methods

      public override object CreateInstance(Component Owner, TCRDesignUtilsAlias.h DADesignUtilsClass)
      {
        return new TDATableEditorForm(Owner, DADesignUtilsClass);
      }

      public override object CreateNew(Component AOwner, [DefaultParameterValue(0)] int Dummy, [In] [DefaultParameterValue(TCustomForm.__n0be0df517a220723ab663310.fsNormal)] TCustomForm.__n0be0df517a220723ab663310 CreateMode)
      {
        return new TDATableEditorForm(AOwner, Dummy, CreateMode);
      }

      #endregion

    }
    #endregion

    static TDATableEditorForm()
    {
      // Forces the static initialisation of the DATableEditor unit.
      RuntimeHelpers.RunClassConstructor(typeof(DATableEditor).TypeHandle);
    }
  }
}
