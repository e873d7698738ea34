/*
 * Design-time property editors for data-access components in the Borland VCL object inspector:
 * each one gives a property a dialog, a masked display or a drop-down list of names. The list
 * editors fill that drop-down by calling the supplied TGetStrProc once per name. They get the
 * names from the connection used by the first selected component, or from that dataset's field
 * lists. Editors that must open a dataset to get field or table metadata save its state and
 * restore it in a finally block, so the designer's SQL text and Active flag are left as they were.
 * The two component-reference editors wrap the base lister in a CheckComponent filter that reads
 * the caller's callback from the FCheckProc field, so GetValues must store that field before it
 * starts the base enumeration.
 */
using System;
using System.ComponentModel;
using JallaRel.Dac.Design.Units;

namespace JallaRel.Dac.Design
{
using System.Reflection;
using Borland.Vcl;
using Borland.Vcl.Design;
using QStringList = Borland.Vcl.TStringList;

public partial class TDAPropertyEditor // : TPropertyEditor
{
  /// <summary>
  /// Marks the property as read-only in the inspector with an ellipsis button, so it can only be
  /// changed through the dialog that Edit opens.
  /// </summary>
  public override TPropertyAttributes GetAttributes()
  {
    TPropertyAttributes Result = TPropertyAttributes.paDialog | TPropertyAttributes.paReadOnly;

    return Result;
  }

  /// <summary>
  /// Shows "(TypeName)" when the property is class-typed and holds an object on the first selected
  /// component; in every other case, including a nil object, it falls back to the base text.
  /// </summary>
  public override string GetValue()
  {
    MemberInfo PropInfo;
    MarshalByRefObject Instance = null;

    PropInfo = GetPropInfo();
    // The type-kind test comes before GetObjectProp, so the object is only read from properties
    // whose type is a class.
    if (PropInfo != null && Borland.Vcl.TTypeInfoHelper.Kind(Borland.Vcl.TPropInfoHelper.PropType(PropInfo)) == TTypeKind.tkClass)
      Instance = (MarshalByRefObject)Borland.Vcl.Units.TypInfo.GetObjectProp(GetComponent(0), PropInfo);
    if (Instance != null)
      return "(" + GetPropType().Name + ")";
    return base.GetValue();
  }

  /// <summary>
  /// Edits only the first selected component: it asks CRDesign for a matching editor form class and
  /// value, and opens the editor only when one is found.
  /// </summary>
  public override void Edit()
  {
    Component Instance = (Component)GetComponent(0);
    TCREditorForm.MetaTCREditorForm CREditorClass = null;
    TCRDesignUtilsAlias.h CREditorValue = null;
    if (CRDesign.FindComponentEditor(Instance, ref CREditorClass, ref CREditorValue))
      CRDesign.ShowEditor(CREditorClass, CREditorValue, Instance, Designer, GetName());
  }
}

public partial class TDAPasswordProperty // : TStringProperty
{
  /// <summary>
  /// Set by Activate and cleared by the next GetValue, so exactly one read after activation sees
  /// the plain text.
  /// </summary>
  protected internal bool FActivated; // Boolean

  protected internal override void Initialize()
  {
    base.Initialize();
    FActivated = false;
  }

  /// <summary>
  /// The inspector activates the editor before it reads the value for in-place editing; the flag
  /// lets that one read return the real text.
  /// </summary>
  public override void Activate()
  {
    base.Activate();
    FActivated = true;
  }

  /// <summary>
  /// Returns asterisks of the same length as the stored string (for example "secret" gives
  /// "******"), unless Activate ran just before, in which case it returns the plain value once and
  /// then turns masking back on.
  /// </summary>
  public override string GetValue()
  {
    string Result = base.GetValue();

    if (!FActivated)
    {
      // An empty or null value is returned unchanged, so an unset password shows as blank rather
      // than as asterisks.
      if (!string.IsNullOrEmpty(Result))
        Result = new string('*', Result.Length);
    }
    else
      FActivated = false;
    return Result;
  }
}

public partial class TDATableNameEditor // : TStringProperty
{
  /// <summary>
  /// Turns the property into a drop-down; the names come from GetValues.
  /// </summary>
  public override TPropertyAttributes GetAttributes()
  {
    TPropertyAttributes Result = TPropertyAttributes.paValueList;

    return Result;
  }

  /// <summary>
  /// Lists the table names of the connection used by the first selected component, in the order the
  /// connection returns them. Nothing is listed when that component is not a TCustomDADataSet with
  /// a usable connection.
  /// </summary>
  public override void GetValues(TGetStrProc Proc)
  {
    int i;
    QStringList TableList;
    Component Instance = (Component)GetComponent(0);
    TCustomDAConnection Connection = TDBAccessUtils.UsedConnection(Instance as TCustomDADataSet);

    if (Connection != null)
    {
      TableList = new QStringList();
      try
      {
        // The list is freed in finally, so it is released even if GetTableNames or the callback
        // throws.
        Connection.GetTableNames(TableList, false);
        for (i = 0; i <= TableList.Count - 1; i++)
          Proc(TableList[i]);
      }
      finally
      {
        TableList.Free();
      }
    }
  }

  /// <summary>
  /// Returning false turns off type-ahead completion from the value list.
  /// </summary>
  public override bool AutoFill()
  {
    bool Result = false;

    return Result;
  }
}

public partial class TDAUpdatingTableEditor //TStringProperty
{
  public override TPropertyAttributes GetAttributes()
  {
    TPropertyAttributes Result = TPropertyAttributes.paValueList;

    return Result;
  }

  /// <summary>
  /// Lists the tables behind the dataset's query, which needs a connected connection. When no table
  /// info is available yet, it adds a WHERE clause and opens the dataset to get it.
  /// </summary>
  public override void GetValues(TGetStrProc Proc)
  {
    TCustomDADataSet DataSet = GetComponent(0) as TCustomDADataSet;
    if (DataSet != null)
    {
      TCustomDAConnection Conn = TDBAccessUtils.UsedConnection(DataSet);
      // No list is built for a disconnected connection, so opening the dataset never triggers a
      // connect.
      if (Conn != null && Conn.Connected == true)
      {
        // SQL text and Active state are saved here and restored in the finally block below.
        string SQL = DataSet.SQL.Text;
        bool Active = DataSet.Active;
        int i;
        try
        {
          TCRTablesInfo TablesInfo = TDBAccessUtils.GetTablesInfo(DataSet);
          try
          {
            // An empty table list means the query has not been parsed or opened yet. The condition
            // 0=1 is always false, so opening the dataset reads metadata but no rows.
            if (TablesInfo.Count == 0)
            {
              DataSet.AddWhere("0=1");
              DataSet.Active = true;
              TablesInfo = TDBAccessUtils.GetTablesInfo(DataSet);
            }
            // The catch below swallows any failure while opening or reading metadata. The
            // drop-down then holds whatever names were already passed to Proc, possibly none.
            for (i = 0; i <= TablesInfo.Count - 1; i++)
              Proc(TablesInfo[i].TableName);
          }
          catch
          {
          }
        }
        finally
        {
          // State is written back only when it differs, so an unchanged dataset is not reassigned
          // or reopened.
          if (DataSet.SQL.Text != SQL)
            DataSet.SQL.Text = SQL;
          if (DataSet.Active != Active)
            DataSet.Active = Active;
        }
      }
    }
  }
}

public partial class TDADatabaseNameEditor // : TStringProperty
{
  public override TPropertyAttributes GetAttributes()
  {
    TPropertyAttributes Result = TPropertyAttributes.paValueList;

    return Result;
  }

  /// <summary>
  /// Lists database names from the first selected component, treated as a TCustomDAConnection,
  /// sorted alphabetically.
  /// </summary>
  public override void GetValues(TGetStrProc Proc)
  {
    int i;
    QStringList DatabaseList;
    Component Instance = (Component)GetComponent(0);

    DatabaseList = new QStringList();
    try
    {
      (Instance as TCustomDAConnection).GetDatabaseNames(DatabaseList);
      // Sorted in place before listing, so the drop-down order does not depend on the server's
      // order.
      DatabaseList.Sort();
      for (i = 0; i <= DatabaseList.Count - 1; i++)
        Proc(DatabaseList[i]);
    }
    finally
    {
      DatabaseList.Free();
    }
  }

  public override bool AutoFill()
  {
    bool Result = false;

    return Result;
  }
}

public partial class TDASPNameEditor // : TStringProperty
{
  public override TPropertyAttributes GetAttributes()
  {
    TPropertyAttributes Result = TPropertyAttributes.paValueList;

    return Result;
  }

  /// <summary>
  /// Lists stored procedure names from the connection of the first selected dataset, sorted.
  /// Nothing is listed when there is no connection.
  /// </summary>
  public override void GetValues(TGetStrProc Proc)
  {
    int i;
    QStringList ProcList;
    Component Instance = (Component)GetComponent(0);
    TCustomDAConnection Conn = TDBAccessUtils.UsedConnection(Instance as TCustomDADataSet);

    if (Conn != null)
    {
      ProcList = new QStringList();
      try
      {
        Conn.GetStoredProcNames(ProcList, false);
        ProcList.Sort();
        for (i = 0; i <= ProcList.Count - 1; i++)
          Proc(ProcList[i]);
      }
      finally
      {
        ProcList.Free();
      }
    }
  }

  public override bool AutoFill()
  {
    bool Result = false;

    return Result;
  }
}

public partial class TDAFieldDefsListEditor // : TStringProperty
{
  public override TPropertyAttributes GetAttributes()
  {
    TPropertyAttributes Result = TPropertyAttributes.paValueList;

    return Result;
  }

  /// <summary>
  /// Opens the dataset in a quick mode to read its field definitions and lists their names. Restore
  /// puts the dataset back using the state saved in OpenInfo.
  /// </summary>
  public override void GetValues(TGetStrProc Proc)
  {
    int i;
    Component Instance = (Component)GetComponent(0);
    TCustomDADataSet DataSet = GetComponent(0) as TCustomDADataSet;

    TQuickOpenInfo OpenInfo = new TQuickOpenInfo();
    // OpenInfo is passed by ref so QuickOpen can record the prior state that Restore needs.
    TDBAccessUtils.QuickOpen(DataSet, ref OpenInfo);
    try
    {
      for (i = 0; i <= DataSet.FieldDefs.Count - 1; i++)
        Proc(DataSet.FieldDefs[i].Name);
    }
    finally
    {
      // Runs even if reading the field definitions or the callback throws, so the dataset always
      // returns to its saved state.
      TDBAccessUtils.Restore(DataSet, OpenInfo);
    }
  }

  public override bool AutoFill()
  {
    bool Result = false;

    return Result;
  }
}

public partial class TDAFieldsListEditor // : TStringProperty
{
  public override TPropertyAttributes GetAttributes()
  {
    TPropertyAttributes Result = TPropertyAttributes.paValueList;

    return Result;
  }

  /// <summary>
  /// Same open-list-restore sequence as the field-definition editor, but it lists the names of the
  /// created Fields rather than the FieldDefs.
  /// </summary>
  public override void GetValues(TGetStrProc Proc)
  {
    int i;
    Component Instance = (Component)GetComponent(0);
    TCustomDADataSet DataSet = GetComponent(0) as TCustomDADataSet;

    TQuickOpenInfo OpenInfo = new TQuickOpenInfo();
    TDBAccessUtils.QuickOpen(DataSet, ref OpenInfo);
    try
    {
      for (i = 0; i <= DataSet.Fields.Count - 1; i++)
        Proc(DataSet.Fields[i].FieldName);
    }
    finally
    {
      TDBAccessUtils.Restore(DataSet, OpenInfo);
    }
  }

  public override bool AutoFill()
  {
    bool Result = false;

    return Result;
  }
}

public partial class TDALoaderTableNameEditor // : TStringProperty
{
  public override TPropertyAttributes GetAttributes()
  {
    TPropertyAttributes Result = TPropertyAttributes.paValueList;

    return Result;
  }

  /// <summary>
  /// Lists table names for a loader component from the connection that TDALoaderUtils reports for
  /// it.
  /// </summary>
  public override void GetValues(TGetStrProc Proc)
  {
    int i;
    QStringList TableList = new QStringList();

    try
    {
      TCustomDAConnection Connection = TDALoaderUtils.UsedConnection(GetComponent(0) as TDALoader);
      // Returning from inside try still runs finally, so the string list is freed on this early
      // exit too.
      if (Connection == null)
        return;

      Connection.GetTableNames(TableList, false);
      for (i = 0; i <= TableList.Count - 1; i++)
        Proc(TableList[i]);
    }
    finally
    {
      TableList.Free();
    }
  }

  public override bool AutoFill()
  {
    bool Result = false;

    return Result;
  }
}

public partial class TDADataSetMasterFieldsEditor // : TFieldLinkProperty
{
  /// <summary>
  /// Maps the standard master/detail link editor onto this dataset type: master fields come from
  /// MasterFields.
  /// </summary>
  protected internal override string GetMasterFields()
  {
    string Result = ((TCustomDADataSet)DataSet).MasterFields;

    return Result;
  }

  protected internal override void SetMasterFields(string Value)
  {
    ((TCustomDADataSet)DataSet).MasterFields = Value;
  }

  /// <summary>
  /// The link editor's "index field names" side is stored in DetailFields, so picking detail fields
  /// in the dialog writes that property.
  /// </summary>
  protected internal override string GetIndexFieldNames()
  {
    string Result = ((TCustomDADataSet)DataSet).DetailFields;

    return Result;
  }

  protected internal override void SetIndexFieldNames(string Value)
  {
    ((TCustomDADataSet)DataSet).DetailFields = Value;
  }
}

public partial class TVariantEditor // : TStringProperty
{
  /// <summary>
  /// Array variants cannot be shown or typed as one string, so they are made read-only; every other
  /// value keeps the base string-editor attributes.
  /// </summary>
  public override TPropertyAttributes GetAttributes()
  {
    TPropertyAttributes Result;

    if (Borland.Vcl.Units.Variants.VarIsArray(GetVarValue()))
      Result = TPropertyAttributes.paReadOnly;
    else
      Result = base.GetAttributes();
    return Result;
  }

  public override string GetValue()
  {
    string Result;

    // Arrays show the fixed text "<Array>"; other values are converted to a string through the
    // implicit variant conversion.
    if (Borland.Vcl.Units.Variants.VarIsArray(GetVarValue()))
      Result = "<Array>";
    else
      Result = System.Convert.ToString(Borland.Vcl.VariantHelper.op_Implicit(GetVarValue()));
    return Result;
  }

  /// <summary>
  /// Stores the typed text as a string variant, so a value entered here is a string even if it
  /// looks numeric.
  /// </summary>
  public override void SetValue(string Value)
  {
    SetVarValue(Value);
  }
}

public partial class TDADatasetOrSQLProperty // : TComponentProperty
{
  /// <summary>
  /// Holds the callback from the current GetValues call; CheckComponent forwards accepted names to
  /// it.
  /// </summary>
  internal TGetStrProc FCheckProc;

  /// <summary>
  /// Filter for each candidate name. It rejects a component already set as the DataSet of any
  /// selected update object. It also requires the component to match the SQL class or dataset class
  /// that all selected update objects share. A name with no matching designer component passes
  /// through unchecked.
  /// </summary>
  internal void CheckComponent(string Value)
  {
    int i;
    TCustomDAUpdateSQL UpdateSQL;
    TCustomDADataSet.DataSetClassType DataSetClass = null;
    TCustomDASQL.SqlClassType SQLClass = null;
    Borland.Delphi.ClassReference CurrClass;

    Component SelectedComponent = Designer.GetComponent(Value);
    if (SelectedComponent != null)
    {
      // The loop works out one shared class per kind across the selection: once two selected
      // objects disagree, that class becomes null and is no longer checked.
      for (i = 0; i <= PropCount - 1; i++)
      {
        UpdateSQL = GetComponent(i) as TCustomDAUpdateSQL;
        if (UpdateSQL.DataSet == SelectedComponent)
          return;

        // Example: objects A and B both report dataset class X, so DataSetClass stays X; if B
        // reported Y, it would become null and any later objects would be skipped.
        if ((i == 0) || (DataSetClass != null))
        {
          CurrClass = TDBAccessUtils.GetDataSetClass(UpdateSQL);
          if ((i > 0) && (!object.Equals(CurrClass, DataSetClass)))
            DataSetClass = null;
          else
            DataSetClass = (TCustomDADataSet.DataSetClassType)CurrClass;
        }

        if ((i == 0) || (SQLClass != null))
        {
          CurrClass = TDBAccessUtils.GetSQLClass(UpdateSQL);
          if ((i > 0) && (!object.Equals(CurrClass, SQLClass)))
            SQLClass = null;
          else
            SQLClass = (TCustomDASQL.SqlClassType)CurrClass;
        }
      }

      // The candidate is accepted if it is an instance of either surviving shared class; when both
      // classes are null, every existing component is rejected.
      if (!(SQLClass != null && SQLClass.InstanceType().IsInstanceOfType(SelectedComponent))
        && !(DataSetClass != null && DataSetClass.InstanceType().IsInstanceOfType(SelectedComponent)))
        return;
    }

    FCheckProc(Value);
  }

  /// <summary>
  /// Stores the caller's callback first, then lets the base class enumerate components through
  /// CheckComponent, which decides which names reach Proc.
  /// </summary>
  public override void GetValues(TGetStrProc Proc)
  {
    FCheckProc = Proc;
    base.GetValues(CheckComponent);
  }
}

public partial class TDAUpdateSQLProperty // : TComponentProperty
{
  internal TGetStrProc FCheckProc;

  /// <summary>
  /// Filters candidate update-SQL components for the selected datasets: each selected component
  /// must be an instance of the candidate's dataset class, and none of them may already be one of
  /// the candidate's own update objects.
  /// </summary>
  internal void CheckComponent(string Value)
  {
    int i, j;
    Component Component;
    TCustomDAUpdateSQL SelectedUpdateSQL = Designer.GetComponent(Value) as TCustomDAUpdateSQL;
    TCustomDADataSet.DataSetClassType dsClass = TDBAccessUtils.GetDataSetClass(SelectedUpdateSQL);
    // A single selected component of the wrong class rejects the candidate.
    for (i = 0; i <= PropCount - 1; i++)
      if (!dsClass.InstanceType().IsInstanceOfType(GetComponent(i)))
        return;

    // Walks the ordinals from 0 up to uoLock; the switch maps each named ordinal to the
    // candidate's matching Insert, Delete, Modify, Refresh or Lock object.
    for (i = 0; i <= (int)TUpdateObject.uoLock; i++)
    {
      Component = null;
      switch (i)
      {
        case (int)TUpdateObject.uoInsert: Component = SelectedUpdateSQL.InsertObject; break;
        case (int)TUpdateObject.uoDelete: Component = SelectedUpdateSQL.DeleteObject; break;
        case (int)TUpdateObject.uoModify: Component = SelectedUpdateSQL.ModifyObject; break;
        case (int)TUpdateObject.uoRefresh: Component = SelectedUpdateSQL.RefreshObject; break;
        case (int)TUpdateObject.uoLock: Component = SelectedUpdateSQL.LockObject; break;
      }
      // Rejects the candidate when one of its update objects is itself a selected dataset; unset
      // objects are skipped.
      if (Component != null)
        for (j = 0; j <= PropCount - 1; j++)
          if (object.Equals(GetComponent(j) as TCustomDADataSet, Component))
            return;
    }

    FCheckProc(Value);
  }

  /// <summary>
  /// Same callback hand-off as the dataset-or-SQL property: FCheckProc must be set before
  /// base.GetValues invokes CheckComponent.
  /// </summary>
  public override void GetValues(TGetStrProc Proc)
  {
    FCheckProc = Proc;
    base.GetValues(CheckComponent);
  }
}

public partial class TDAMetaDataKindEditor // : TStringProperty
{
  public override TPropertyAttributes GetAttributes()
  {
    TPropertyAttributes Result = TPropertyAttributes.paValueList;

    return Result;
  }

  /// <summary>
  /// Lists the metadata kinds that the first selected metadata component reports. Nothing is listed
  /// when it has no connection; the list is freed in finally on every path.
  /// </summary>
  public override void GetValues(TGetStrProc Proc)
  {
    int i;
    QStringList MetaDataKindsList = new QStringList();
    try
    {
      TCustomDAConnection Conn = TDBAccessUtils.UsedConnection(GetComponent(0) as TDAMetaData);
      if (Conn == null)
        return;

      (GetComponent(0) as TDAMetaData).GetMetaDataKinds(MetaDataKindsList);
      for (i = 0; i <= MetaDataKindsList.Count - 1; i++)
        Proc(MetaDataKindsList[i]);
    }
    finally
    {
      MetaDataKindsList.Free();
    }
  }
}

} // JallaRel.Dac.Design


namespace JallaRel.Dac.Design {
using System;
using System.ComponentModel;
using JallaRel.Dac.Design.Units;

[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DADesign")]
public partial class TDAPropertyEditor : Borland.Vcl.Design.TPropertyEditor
{
  /// <summary>
  /// Creates an instance of TDAPropertyEditor, with the specified parameters.
  /// </summary>
  /// <param name="ADesigner">Borland.Vcl.Design.IDesigner</param>
  /// <param name="APropCount">System.Int32</param>
  public TDAPropertyEditor([System.Runtime.InteropServices.In] Borland.Vcl.Design.IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount) { }
}

[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DADesign")]
public partial class TDAPasswordProperty : Borland.Vcl.Design.TStringProperty
{
  /// <summary>
  /// Creates an instance of TDAPasswordProperty, with the specified parameters.
  /// </summary>
  /// <param name="ADesigner">Borland.Vcl.Design.IDesigner</param>
  /// <param name="APropCount">System.Int32</param>
  public TDAPasswordProperty([System.Runtime.InteropServices.In] Borland.Vcl.Design.IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount) { }
}

[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DADesign")]
public partial class TDATableNameEditor : Borland.Vcl.Design.TStringProperty
{
  /// <summary>
  /// Creates an instance of TDATableNameEditor, with the specified parameters.
  /// </summary>
  /// <param name="ADesigner">Borland.Vcl.Design.IDesigner</param>
  /// <param name="APropCount">System.Int32</param>
  public TDATableNameEditor([System.Runtime.InteropServices.In] Borland.Vcl.Design.IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount) { }
}

[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DADesign")]
public partial class TDAUpdatingTableEditor : Borland.Vcl.Design.TStringProperty
{
  /// <summary>
  /// Creates an instance of TDAUpdatingTableEditor, with the specified parameters.
  /// </summary>
  /// <param name="ADesigner">Borland.Vcl.Design.IDesigner</param>
  /// <param name="APropCount">System.Int32</param>
  public TDAUpdatingTableEditor([System.Runtime.InteropServices.In] Borland.Vcl.Design.IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount) { }
}

[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DADesign")]
public partial class TDADatabaseNameEditor : Borland.Vcl.Design.TStringProperty
{
  /// <summary>
  /// Creates an instance of TDADatabaseNameEditor, with the specified parameters.
  /// </summary>
  /// <param name="ADesigner">Borland.Vcl.Design.IDesigner</param>
  /// <param name="APropCount">System.Int32</param>
  public TDADatabaseNameEditor([System.Runtime.InteropServices.In] Borland.Vcl.Design.IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount) { }
}

[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DADesign")]
public partial class TDASPNameEditor : Borland.Vcl.Design.TStringProperty
{
  /// <summary>
  /// Creates an instance of TDASPNameEditor, with the specified parameters.
  /// </summary>
  /// <param name="ADesigner">Borland.Vcl.Design.IDesigner</param>
  /// <param name="APropCount">System.Int32</param>
  public TDASPNameEditor([System.Runtime.InteropServices.In] Borland.Vcl.Design.IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount) { }
}

[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DADesign")]
public partial class TDAFieldDefsListEditor : Borland.Vcl.Design.TStringProperty
{
  /// <summary>
  /// Creates an instance of TDAFieldDefsListEditor, with the specified parameters.
  /// </summary>
  /// <param name="ADesigner">Borland.Vcl.Design.IDesigner</param>
  /// <param name="APropCount">System.Int32</param>
  public TDAFieldDefsListEditor([System.Runtime.InteropServices.In] Borland.Vcl.Design.IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount) { }
}

[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DADesign")]
public partial class TDAFieldsListEditor : Borland.Vcl.Design.TStringProperty
{
  /// <summary>
  /// Creates an instance of TDAFieldsListEditor, with the specified parameters.
  /// </summary>
  /// <param name="ADesigner">Borland.Vcl.Design.IDesigner</param>
  /// <param name="APropCount">System.Int32</param>
  public TDAFieldsListEditor([System.Runtime.InteropServices.In] Borland.Vcl.Design.IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount) { }
}

[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DADesign")]
public partial class TDALoaderTableNameEditor : Borland.Vcl.Design.TStringProperty
{
  /// <summary>
  /// Creates an instance of TDALoaderTableNameEditor, with the specified parameters.
  /// </summary>
  /// <param name="ADesigner">Borland.Vcl.Design.IDesigner</param>
  /// <param name="APropCount">System.Int32</param>
  public TDALoaderTableNameEditor([System.Runtime.InteropServices.In] Borland.Vcl.Design.IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount) { }
}

[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DADesign")]
public partial class TDADataSetMasterFieldsEditor : Borland.Vcl.Design.TFieldLinkProperty
{
  /// <summary>
  /// Creates an instance of TDADataSetMasterFieldsEditor, with the specified parameters.
  /// </summary>
  /// <param name="ADesigner">Borland.Vcl.Design.IDesigner</param>
  /// <param name="APropCount">System.Int32</param>
  public TDADataSetMasterFieldsEditor([System.Runtime.InteropServices.In] Borland.Vcl.Design.IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount) { }
}

[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DADesign")]
public partial class TVariantEditor : Borland.Vcl.Design.TStringProperty
{
  /// <summary>
  /// Creates an instance of TVariantEditor, with the specified parameters.
  /// </summary>
  /// <param name="ADesigner">Borland.Vcl.Design.IDesigner</param>
  /// <param name="APropCount">System.Int32</param>
  public TVariantEditor([System.Runtime.InteropServices.In] Borland.Vcl.Design.IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount) { }
}

[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DADesign")]
public partial class TDADatasetOrSQLProperty : Borland.Vcl.Design.TComponentProperty
{
  /// <summary>
  /// Creates an instance of TDADatasetOrSQLProperty, with the specified parameters.
  /// </summary>
  /// <param name="ADesigner">Borland.Vcl.Design.IDesigner</param>
  /// <param name="APropCount">System.Int32</param>
  public TDADatasetOrSQLProperty([System.Runtime.InteropServices.In] Borland.Vcl.Design.IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount) { }
}

[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DADesign")]
public partial class TDAUpdateSQLProperty : Borland.Vcl.Design.TComponentProperty
{
  /// <summary>
  /// Creates an instance of TDAUpdateSQLProperty, with the specified parameters.
  /// </summary>
  /// <param name="ADesigner">Borland.Vcl.Design.IDesigner</param>
  /// <param name="APropCount">System.Int32</param>
  public TDAUpdateSQLProperty([System.Runtime.InteropServices.In] Borland.Vcl.Design.IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount) { }
}

[Borland.Delphi.TUnitNameAttribute("JallaRel.Dac.Design.DADesign")]
public partial class TDAMetaDataKindEditor : Borland.Vcl.Design.TStringProperty
{
  /// <summary>
  /// Creates an instance of TDAMetaDataKindEditor, with the specified parameters.
  /// </summary>
  /// <param name="ADesigner">Borland.Vcl.Design.IDesigner</param>
  /// <param name="APropCount">System.Int32</param>
  public TDAMetaDataKindEditor([System.Runtime.InteropServices.In] Borland.Vcl.Design.IDesigner ADesigner, int APropCount) : base(ADesigner, APropCount) { }
}
}
