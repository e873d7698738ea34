/*
 * Generates SQL for MySQL datasets and exposes internal dataset and command members to other code
 * through static helpers. TMySQLGenerator specializes the base generator: it builds row-lock
 * statements, writes a literal condition for null timestamp fields on refresh, and records where
 * each parameter lands. AddParam notes the builder and position of each parameter in a
 * TMySQLParamInfo, so that GetParamOffset can later turn it into a position in the assembled
 * statement. TMyAccessUtils forwards to members of TCustomMyDataSet, TMyCommand and TCRConnection,
 * and to TObjectHelper.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Runtime.InteropServices;
using System.Reflection;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.Dac.Units;
using JallaRel.MyDac.Units;

namespace JallaRel.MyDac
{
[TUnitName("JallaRel.MyDac.MyAccess")]
public partial class TMySQLGenerator : TDASQLGenerator
{
  /// <summary>
  /// Chooses the trailing clause in GenerateLockSQL. With lrImmediately the clause is FOR UPDATE,
  /// with lrDelayed it is LOCK IN SHARE MODE, and any other value adds only the line break.
  /// </summary>
  protected internal TLockRecordType FLockType;

  protected override TDAParamInfo.MetaClass GetParamInfoClass()
  {
    // AddParam casts each parameter info entry to TMySQLParamInfo, so this factory must keep
    // returning that class.
    return TMySQLParamInfo.MetaClass.Instance;
  }

  protected override void AddFieldToCondition(StringBuilder SB, TCRFieldDesc FieldDesc, [In] TStatementType StatementType, [In] bool ModifiedFieldsOnly, [In, DefaultParameterValue(-1)] int Index)
  {
    if (!(FieldDesc is TMySQLFieldDesc))
      Borland.Delphi.Units.System._Assert("Assertion failure", "D:\\Projects\\Delphi\\Mydac\\Source\\MyAccess.pas", 2046);
    if (!(FDataSet is TCustomMyDataSet))
      Borland.Delphi.Units.System._Assert("Assertion failure", "D:\\Projects\\Delphi\\Mydac\\Source\\MyAccess.pas", 2047);
    // A refresh of modified fields where a timestamp field is null compares the column with the
    // literal '00000000' instead of a bound parameter. Every other case goes to the base
    // implementation.
    if (ModifiedFieldsOnly && StatementType == TStatementType.stRefresh && FieldIsNull(FieldDesc, true) && (FieldDesc as TMySQLFieldDesc).MySQLType == TMySqlFieldType.ftTimestamp)
    {
      string actualFieldName = GetActualFieldName(FieldDesc, StatementType == TStatementType.stRefresh);
      // Conditions already present in SB are joined with AND, while the first condition gets no
      // prefix.
      if (SB.Length > 0)
        SB.Append(" AND ");
      SB.Append(actualFieldName);
      SB.Append(" = '00000000'");
    }
    else
      base.AddFieldToCondition(SB, FieldDesc, StatementType, ModifiedFieldsOnly, Index);
  }

  protected override void AddParam(StringBuilder SB, TFieldDesc FieldDesc, [In] TStatementType StatementType, [In] TParamType ParamType, [DefaultParameterValue(-1)] int Index, [DefaultParameterValue(false)] bool Old)
  {
    base.AddParam(SB, FieldDesc, StatementType, ParamType, Index, Old);
    // Only runs when parameters are being collected. At that point the last entry is the one the
    // base call just added.
    if (FParams != null)
    {
      TMySQLParamInfo paramInfo = FParamsInfo[FParamsInfo.Count - 1] as TMySQLParamInfo;
      // Offset is the index of the last character the base call wrote into SB, and GetParamOffset
      // later adds 1 to it.
      paramInfo.Offset = SB.Length - 1;
      paramInfo.SB = SB;
    }
  }

  protected override void GenerateLockSQL([In] TKeyAndDataFields KeyAndDataFields, [In, DefaultParameterValue(-1)] int Index)
  {
    // Produces SELECT NULL FROM table, then WHERE and the lock conditions, then the clause chosen
    // by FLockType. FFldSB and FFldParamSB are not written here.
    FHeaderSB.Append("SELECT NULL FROM ");
    FHeaderSB.Append(FTableInfo.TableName);
    FMiddleSB.Append("\r\n");
    FMiddleSB.Append("WHERE");
    FMiddleSB.Append("\r\n");
    FMiddleSB.Append("  ");
    GenerateConditions(FCondSB, TStatementType.stLock, false, KeyAndDataFields, Index);
    FFooterSB.Append("\r\n");
    switch (FLockType)
    {
      case TLockRecordType.lrImmediately:
        FFooterSB.Append("FOR UPDATE");
        break;
      case TLockRecordType.lrDelayed:
        FFooterSB.Append("LOCK IN SHARE MODE");
        break;
    }
  }

  protected override string GetActualFieldName(TCRFieldDesc FldDesc, bool IsRefresh)
  {
    return (FDataSet as TCustomMyDataSet).GetActualFieldName(FldDesc, IsRefresh);
  }

  public int GetParamOffset([In] int Index)
  {
	int result;
	TMySQLParamInfo paramInfo = ParamsInfo[Index] as TMySQLParamInfo;
	result = 0;
	// The sum assumes the statement is joined in the order header, fields, middle, field params,
	// conditions. For example, with header 20, fields 10, middle 7, field params 15 and a
	// condition param at Offset 4, the result is 20+10+7+15+4+1 = 57.
	if (StringBuilder.Equals(paramInfo.SB, FFldSB))
		result = FHeaderSB.Length;
	else if (StringBuilder.Equals(paramInfo.SB, FFldParamSB))
		result = FHeaderSB.Length + FFldSB.Length + FMiddleSB.Length;
	else if (StringBuilder.Equals(paramInfo.SB, FCondSB))
		result = FHeaderSB.Length + FFldSB.Length + FMiddleSB.Length + FFldParamSB.Length;
	else
		Borland.Delphi.Units.System._Assert("Assertion failure", "D:\\Projects\\Delphi\\Mydac\\Source\\MyAccess.pas", 2177);
	result = result + paramInfo.Offset + 1;
	return result;
  }

  public TMySQLGenerator(TDADataSetService Owner) : 
    base(Owner)
  {
  }


  private static TCRFieldDesc FindTimestampFieldDesc([In] ref TRefreshQuickFrame FNestedR)
  {
	TCRFieldDesc result = null;
	int first = 0;
	TCRFieldDesc[] descs = FNestedR.KeyAndDataFields.DataFieldDescs;
	int last;
	int i;
	// When descs is null or empty, last is -1, the loop is skipped and null is returned.
	last = (descs != null ? descs.Length : 0) - 1;
	i = first;
	if (last >= i)
	{
		last++;
		do
		{
			// Returns the first data field whose MySQL type is timestamp. Each entry is cast to
			// TMySQLFieldDesc.
			if ((FNestedR.KeyAndDataFields.DataFieldDescs[i] as TMySQLFieldDesc).MySQLType == TMySqlFieldType.ftTimestamp)
			{
				result = FNestedR.KeyAndDataFields.DataFieldDescs[i];
				return result;
			}
			i++;
		}
		while (i != last);
	}
	return result;
  }

  private static void AddTimestampCondition([In] ref TRefreshQuickFrame FNestedR, [In] TMySQLGenerator Self, TFieldDesc TimestampFieldDesc)
  {
    // Raises a database error when no timestamp field was found or when the dataset has no TField
    // for it.
    if (TimestampFieldDesc == null)
      Db.DatabaseError(Borland.Delphi.Units.System.LoadResString(typeof(MyConsts), "JallaRel.MyDac.MyConsts:STimestampFieldRequired"), (Component)null);
    TField field = Self.FDataSet.GetField(TimestampFieldDesc);
    if (field == null)
      Db.DatabaseError(Borland.Delphi.Units.System.LoadResString(typeof(MyConsts), "JallaRel.MyDac.MyConsts:STimestampFieldRequired"), (Component)null);
    // Appends "name >= value" to FCondSB without adding an AND prefix. The value is the table
    // info's MaxTimestamp, rendered as a datetime literal with FNestedR.Major passed to
    // ValueToSQL.
    Self.FCondSB.Append(Self.GetActualFieldName((TCRFieldDesc)((TMemDataSet)Self.FDataSet).GetFieldDesc(field), true) + " >= " + MyClasses.ValueToSQL(MemData.dtDateTime, ((TimestampFieldDesc as TMySQLFieldDesc).TableInfo as TMyTableInfo).MaxTimestamp, false, false, FNestedR.Major));
  }
}

internal partial class TMySQLParamInfo : TDAParamInfo
{
  /// <summary>
  /// SB and Offset are set only by TMySQLGenerator.AddParam and are read by GetParamOffset.
  /// </summary>
  public StringBuilder SB;
  public int Offset;

  public TMySQLParamInfo(TCollection Collection) : 
    base(Collection)
  {
  }
}

[TUnitName("JallaRel.MyDac.MyAccess")]
public partial class TMyAccessUtils
{
  [TMethod(4u)]
  public static void SetDesigning(TMyAccessUtilsClass Self, TCustomMyDataSet Obj, bool Value, [DefaultParameterValue(true)] bool SetChildren)
  {
    TComponentHelper.SetDesigning((Component)Obj, Value, SetChildren);
  }

  [TMethod(4u)]
  public static TMySQLRecordset FIRecordSet(TMyAccessUtilsClass Self, TCustomMyDataSet Obj)
  {
    return Obj.FIRecordSet;
  }

  [TMethod(4u)]
  public static TMySQLCommand FICommand(TMyAccessUtilsClass Self, Component Obj)
  {
	TMySQLCommand result = null;
	// A TCustomMyDataSet takes the first branch. An object that is neither class fails the
	// assertion and null is returned.
	if (MemUtils.IsClass(Obj, TCustomMyDataSet.MetaClass.Instance))
		result = (Obj as TCustomMyDataSet).FICommand;
	else if (MemUtils.IsClass(Obj, TMyCommand.cg.li))
		result = (Obj as TMyCommand).FICommand;
	else
		Borland.Delphi.Units.System._Assert("Assertion failure", "D:\\Projects\\Delphi\\Mydac\\Source\\MyAccess.pas", 4199);
	return result;
  }

  [TMethod(4u)]
  public static void SetIntAPI(TMyAccessUtilsClass Self, TCRConnection CRConnection, TMySQLAPI MySQLAPI)
  {
    // Hands the API object to the connection under property id 1010.
    CRConnection.SetProp(1010, MySQLAPI);
  }

  /// <summary>
  /// This member and the ones after it forward unchanged to TObjectHelper, passing this or Self.
  /// </summary>
  public void Free()
  {
    TObjectHelper.Free(this);
  }

  [return: TAliasType(typeof(TClass))]
  public TClass ClassType()
  {
    return TObjectHelper.ClassType(this);
  }

  [TMethod(4u)]
  public static string ClassName(TMyAccessUtilsClass Self)
  {
    return TObjectHelper.ClassName(Self);
  }

  [TMethod(4u)]
  public static bool ClassNameIs(TMyAccessUtilsClass Self, [In] string Name)
  {
    return TObjectHelper.ClassNameIs(Self, Name);
  }

  [TMethod(4u)]
  [return: TAliasType(typeof(TClass))]
  public static TClass ClassParent(TMyAccessUtilsClass Self)
  {
    return TObjectHelper.ClassParent(Self);
  }

  [TMethod(4u)]
  public static Type ClassInfo(TMyAccessUtilsClass Self)
  {
    return TObjectHelper.ClassInfo(Self);
  }

  [TMethod(4u)]
  public static bool InheritsFrom(TMyAccessUtilsClass Self, TClass AClass)
  {
    return TObjectHelper.InheritsFrom(Self, AClass);
  }

  [TMethod(4u)]
  public static MemberInfo MethodAddress(TMyAccessUtilsClass Self, [In] string AName)
  {
    return TObjectHelper.MethodAddress(Self, AName);
  }

  [TMethod(4u)]
  public static string MethodName(TMyAccessUtilsClass Self, MemberInfo ACode)
  {
    return TObjectHelper.MethodName(Self, ACode);
  }

  public object FieldAddress([In] string AName)
  {
    return TObjectHelper.FieldAddress(this, AName);
  }

  public void Dispatch(ref object Message)
  {
    TObjectHelper.Dispatch(this, ref Message);
  }
}
}
