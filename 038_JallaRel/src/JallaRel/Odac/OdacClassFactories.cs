/*
 * Supplies a factory object for each of these database-access classes, so code that holds only the
 * factory can create instances of the class. Every nested factory stores the target type's handle
 * in FInstanceTypeHandle. Most also set FClassParent to a base factory, which forms a parent chain
 * such as TSmartQuery, then TCustomSmartQuery, then TCustomOraQuery. A static constructor builds
 * one shared factory instance into a static field and then forces the target type's class
 * constructor to run. The SQL monitor factory also turns parameter types and values into text for
 * display.
 */
using System;
using System.ComponentModel;
using System.Timers;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.Dac;

namespace JallaRel.Odac
{
[TUnitName("JallaRel.Odac.Ora")]
public partial class TBFileStream : TBlobStream
{
  [ComVisible(false), CLSCompliant(false)] public partial class BFileStreamFactory : __n3a27107e06118df9a81100ca { public static BFileStreamFactory oz;public BFileStreamFactory() {FInstanceTypeHandle = typeof(TBFileStream).TypeHandle; FClassParent = __n3a27107e06118df9a81100ca.__nb235c1e93c71e7796b98d39c;}static BFileStreamFactory() {oz = new TBFileStream.BFileStreamFactory();
// The shared factory is stored in oz before the target type's static constructor is forced to run.
// RunClassConstructor runs a type's static constructor at most once, so repeating the call
// elsewhere is harmless.
RuntimeHelpers.RunClassConstructor(typeof(TBFileStream).TypeHandle);}
/// <summary>
/// Takes the blob field and stream mode and passes both directly to the TBFileStream constructor.
/// It is virtual rather than an override, so it adds a new creation entry at this level instead of
/// filling a component-owner slot.
/// </summary>
public virtual Object CreateInstance(TBlobField Field, TBlobStreamMode Mode)
{
  Object __result = new TBFileStream(Field, Mode);
  return __result;
}
}  /* class BFileStreamFactory */
}  /* class TBFileStream */
}  /* namespace JallaRel.Odac */

namespace JallaRel.Odac
{
[TUnitName("JallaRel.Odac.OraTransaction")]
public partial class TOraTransaction : TDATransaction
{
  [ComVisible(false), CLSCompliant(false)] public partial class TransactionFactory : __n5853cac9d178d42f860e3689 { public static TransactionFactory pa;public TransactionFactory() {FInstanceTypeHandle = typeof(TOraTransaction).TypeHandle; FClassParent = __n5853cac9d178d42f860e3689.__nb235c1e93c71e7796b98d39c;}static TransactionFactory() {pa = new TOraTransaction.TransactionFactory();
// Runs once, when TransactionFactory is first used. After that, pa is the single instance to pass
// around wherever a transaction factory is expected.
RuntimeHelpers.RunClassConstructor(typeof(TOraTransaction).TypeHandle);}
/// <summary>
/// Overrides the base factory's creation slot, so code working through the base type still gets a
/// TOraTransaction that is owned by the given component.
/// </summary>
public override Object __n44d8890f883820620ec58307(Component Owner)
{
  Object __result = new TOraTransaction(Owner);
  return __result;
}
}  /* class TransactionFactory */
}  /* class TOraTransaction */
}  /* namespace JallaRel.Odac */

namespace JallaRel.Odac
{
[TUnitName("JallaRel.Odac.Ora")]
public partial class TOraMetaData : TDAMetaData
{
  [ComVisible(false), CLSCompliant(false)] public partial class MetaDataFactory : __n27d151644ef9ceee81ff02ce { public static MetaDataFactory pb;public MetaDataFactory() {FInstanceTypeHandle = typeof(TOraMetaData).TypeHandle; FClassParent = __n27d151644ef9ceee81ff02ce.__nb235c1e93c71e7796b98d39c;}static MetaDataFactory() {pb = new TOraMetaData.MetaDataFactory();
// After this runs, pb holds the one MetaDataFactory instance.
RuntimeHelpers.RunClassConstructor(typeof(TOraMetaData).TypeHandle);}
/// <summary>
/// Creates a TOraMetaData owned by AOwner through the overridden base creation slot.
/// </summary>
public override Object __n44d8890f883820620ec58307(Component AOwner)
{
  Object __result = new TOraMetaData(AOwner);
  return __result;
}
}  /* class MetaDataFactory */
}  /* class TOraMetaData */
}  /* namespace JallaRel.Odac */

namespace JallaRel.Odac
{
[TUnitName("JallaRel.Odac.OraSQLMonitor")]
public partial class TOraSQLMonitor : TCustomDASQLMonitor
{
  [ComVisible(false), CLSCompliant(false)] public partial class SqlMonitorFactory : __n9dce901959942ea2cc607288 { public static SqlMonitorFactory pc;public SqlMonitorFactory() {FInstanceTypeHandle = typeof(TOraSQLMonitor).TypeHandle; FClassParent = __n9dce901959942ea2cc607288.__nb235c1e93c71e7796b98d39c;}static SqlMonitorFactory() {pc = new TOraSQLMonitor.SqlMonitorFactory();
// pc is assigned before TOraSQLMonitor's static constructor is forced to run.
RuntimeHelpers.RunClassConstructor(typeof(TOraSQLMonitor).TypeHandle);}
/// <summary>
/// These are field-type codes built by casting integers. GetParamDataType and GetParamValue compare
/// DataType against them alongside the named TFieldType members.
/// </summary>
private const TFieldType ftBFile = (TFieldType) 100;
private const TFieldType ftLabel = (TFieldType) 101;
private const TFieldType ftIntervalYM = (TFieldType) 103;
private const TFieldType ftIntervalDS = (TFieldType) 104;
private const TFieldType ftTimeStampTZ = (TFieldType) 105;
private const TFieldType ftTimeStampLTZ = (TFieldType) 106;
private const TFieldType ftNumber = (TFieldType) 107;
private const TFieldType ftOraXML = (TFieldType) 108;
/// <summary>
/// Returns the monitor object held by Units.OraSQLMonitor instead of creating one, so each call
/// returns whatever that unit holds at the time.
/// </summary>
protected override TCustomDASQLMonitor GetMonitor()
{
  TCustomDASQLMonitor __result = Units.OraSQLMonitor.OraMonitor;
  return __result;
}
public override Object __n44d8890f883820620ec58307(Component AOwner)
{
  Object __result = new TOraSQLMonitor(AOwner);
  return __result;
}
/// <summary>
/// Builds a type label in three passes over DataType. The first pass gives a base name from the
/// extra codes or the FieldTypeNames table. The second prepares an object-type suffix for
/// structured types. The third replaces the base name for strings, large objects, cursors and
/// structured types. For example, an ftString parameter with P.Length 1 and value abc ends as
/// VARCHAR[3].
/// </summary>
public override String GetParamDataType(TDAParam Param)
{
  TOraParam P;
  // Stays empty when no branch applies, for example for a code above ftFMTBcd that none of the
  // later checks name.
  String __result = "";
  P = Param as TOraParam;
  switch (Param.DataType)
  {
    case ftIntervalYM:
    __result = "INTERVAL_YM";
    break;  /* case */
    
    case TFieldType.ftTimeStamp:
    __result = "TIMESTAMP";
    break;  /* case */
    
    case ftIntervalDS:
    __result = "INTERVAL_DS";
    break;  /* case */
    
    case ftTimeStampTZ:
    __result = "TIMESTAMP_TZ";
    break;  /* case */
    
    case ftTimeStampLTZ:
    __result = "TIMESTAMP_LTZ";
    break;  /* case */
    
    case ftNumber:
    __result = "NUMBER";
    break;  /* case */
    
    // A standard code up to ftFMTBcd is looked up in FieldTypeNames by its ordinal. Codes past
    // that bound skip the lookup and stay empty unless the third switch names them.
    default:
    if (Param.DataType <= TFieldType.ftFMTBcd)
      __result = Units.OraSQLMonitor.FieldTypeNames[(int) Param.DataType];
    break;  /* case */
  }
  // Filled only for the four structured types. For every other type it stays empty and is never
  // appended.
  String ObjectTypeName = "";
  switch (Param.DataType)
  {
    case TFieldType.ftADT:
    case TFieldType.ftArray:
    case TFieldType.ftReference:
    case TFieldType.ftDataSet:
    // Uses the attached object's type name when both the object and its type are present, giving
    // for example :EMP_T. Otherwise the suffix is :unknown.
    if ((P.AsObject != null) && (P.AsObject.ObjectType != null))
      ObjectTypeName = ":" + P.AsObject.ObjectType.Name;
    else
      ObjectTypeName = ":unknown";
    break;  /* case */
  }
  switch (Param.DataType)
  {
    case TFieldType.ftString:
    case TFieldType.ftFixedChar:
    case TFieldType.ftWideString:
    // ftFixedChar becomes CHAR and the two variable-length string types become VARCHAR. The base
    // name from the first switch is discarded.
    if (Param.DataType == TFieldType.ftString || Param.DataType == TFieldType.ftWideString)
      __result = "VARCHAR";
    else
      __result = "CHAR";
    // A P.Length of 1 or less means a single value, so the bracket shows the current string's
    // length, with null counted as 0: the value abc gives VARCHAR[3]. For a larger P.Length, a
    // positive Size is used instead (Size 50 gives VARCHAR[50]). With Size 0, no bracket is added.
    if (P.Length <= 1)
      __result = __result + "[" + SysUtils.IntToStr((Param.AsString ?? "").Length) + "]";
    else if (P.Size > 0)
      __result = __result + "[" + SysUtils.IntToStr(P.Size) + "]";
    break;  /* case */
    
    // ftBlob and ftOraBlob both map to BLOB, while the two memo types map to LONG.
    case TFieldType.ftBlob:
    __result = "BLOB";
    break;  /* case */
    
    case TFieldType.ftMemo:
    case TFieldType.ftWideMemo:
    __result = "LONG";
    break;  /* case */
    
    case TFieldType.ftOraBlob:
    __result = "BLOB";
    break;  /* case */
    
    case TFieldType.ftOraClob:
    __result = "CLOB";
    break;  /* case */
    
    case TFieldType.ftCursor:
    __result = "CURSOR";
    break;  /* case */
    
    // Structured types join their keyword to the suffix from the second switch, for example
    // OBJECT:EMP_T or TABLE:unknown.
    case TFieldType.ftADT:
    __result = "OBJECT" + ObjectTypeName;
    break;  /* case */
    
    case TFieldType.ftReference:
    __result = "Ref" + ObjectTypeName;
    break;  /* case */
    
    case TFieldType.ftArray:
    __result = "ARRAY" + ObjectTypeName;
    break;  /* case */
    
    case TFieldType.ftDataSet:
    __result = "TABLE" + ObjectTypeName;
    break;  /* case */
    
    // ftBFile, ftLabel and ftOraXML get fixed names here. Other extra codes such as ftIntervalYM
    // or ftNumber match nothing in this switch, so they keep the name the first switch gave them.
    default:
    if (Param.DataType == ftBFile)
      __result = "BFILE";
    else if (Param.DataType == ftLabel)
      __result = "LABEL";
    else if (Param.DataType == ftOraXML)
      __result = "XMLTYPE";
    else if (Param.DataType == TFieldType.ftFixedWideChar)
    {
      // Wide fixed-length strings reuse the CHAR sizing rule from the string case above, so an
      // unsized single value xy gives CHAR[2].
      __result = "CHAR";
      if (P.Length <= 1)
        __result = __result + "[" + SysUtils.IntToStr((Param.AsString ?? "").Length) + "]";
      else if (P.Size > 0)
        __result = __result + "[" + SysUtils.IntToStr(P.Size) + "]";
    }
    break;  /* case */
  }
  return __result;
}
/// <summary>
/// Renders a parameter's value for display. Arrays and PL/SQL tables show only their element count,
/// and null shows &lt;NULL&gt;. Large and structured values show a size or a type tag, and
/// character values are wrapped in single quotes. Any other type falls back to AsString.
/// </summary>
public override String GetParamValue(TDAParam Param)
{
  String __result;
  // Built the same way as in GetParamDataType; only the OBJECT and REF tags below use it.
  String ObjectTypeName = "";
  TOraParam P = Param as TOraParam;
  switch (Param.DataType)
  {
    case TFieldType.ftADT:
    case TFieldType.ftArray:
    case TFieldType.ftReference:
    case TFieldType.ftDataSet:
    if ((P.AsObject != null) && (P.AsObject.ObjectType != null))
      ObjectTypeName = ":" + P.AsObject.ObjectType.Name;
    else
      ObjectTypeName = ":unknown";
    break;  /* case */
  }
  // The Table flag is checked before Length, so a table of 5 elements shows <PL/SQL TABLE[5]>,
  // while a non-table with Length 3 shows <ARRAY[3]>. Neither case reads the element values.
  if (P.Table)
    __result = "<PL/SQL TABLE[" + SysUtils.IntToStr(P.Length) + "]>";
  else if (P.Length > 1)
    __result = "<ARRAY[" + SysUtils.IntToStr(P.Length) + "]>";
  else
  {
    // Null is tested only for single values, so a null array still shows its count.
    if (P.IsNull)
      __result = "<NULL>";
    else
    {
      // Dates are formatted by DateTimeToStr from AsDate rather than being quoted.
      if (P.DataType == TFieldType.ftDate)
        __result = SysUtils.DateTimeToStr(((TParam) P).AsDate);
      else
      {
        switch (P.DataType)
        {
          case TFieldType.ftBlob:
          case TFieldType.ftMemo:
          case TFieldType.ftWideMemo:
          // Uses the length of the AsBlob string, with null counted as 0, so a 10-character blob
          // shows <BLOB:10>.
          __result = "<BLOB:" + SysUtils.IntToStr((P.AsBlob ?? "").Length) + ">";
          break;  /* case */
          
          case TFieldType.ftOraBlob:
          case TFieldType.ftOraClob:
          // LOB types report the Size of the referenced blob object without reading its content.
          __result = "<LOB:" + SysUtils.IntToStr(P.AsBlobRef.Size) + ">";
          break;  /* case */
          
          default:
          // Tags for the remaining non-scalar types. A BFILE shows its directory and file name,
          // for example <BFileName('DIR' ,'a.txt')>. OBJECT and REF tags include the suffix
          // together with its colon, giving <OBJECT of :EMP_T>. VARRAY and TABLE show the Size of
          // the attached array or table.
          if (P.DataType == ftBFile)
            __result = "<BFileName('" + P.AsBFile.FileDir + "' ,'" + P.AsBFile.FileName + "')>";
          else if (P.DataType == TFieldType.ftCursor)
            __result = "<CURSOR>";
          else if (P.DataType == TFieldType.ftADT)
            __result = "<OBJECT of " + ObjectTypeName + ">";
          else if (P.DataType == TFieldType.ftReference)
            __result = "<REF of " + ObjectTypeName + ">";
          else if (P.DataType == TFieldType.ftArray)
            __result = "<VARRAY[" + SysUtils.IntToStr(P.AsArray.Size) + "]>";
          else if (P.DataType == TFieldType.ftDataSet)
            __result = "<TABLE[" + SysUtils.IntToStr(P.AsTable.Size) + "]>";
          else
          {
            // Character and date-time types are quoted, so the value abc becomes 'abc'.
            switch (P.DataType)
            {
              case TFieldType.ftString:
              case TFieldType.ftDate:
              case TFieldType.ftDateTime:
              case TFieldType.ftFixedChar:
              case TFieldType.ftWideString:
              case TFieldType.ftFixedWideChar:
              __result = "'" + P.AsString + "'";
              break;  /* case */
              
              default:
              // Any type not caught above is rendered by the rules here, with AsString as the
              // final fallback for numbers and other scalars.
              switch (Param.DataType)
              {
                case TFieldType.ftDate:
                __result = SysUtils.DateToStr(((TParam) Param).AsDate);
                break;  /* case */
                
                case TFieldType.ftDateTime:
                __result = Param.AsString;
                break;  /* case */
                
                case TFieldType.ftBlob:
                case TFieldType.ftMemo:
                case TFieldType.ftWideMemo:
                __result = "<BLOB:" + SysUtils.IntToStr(Param.AsBlobRef.Size) + ">";
                break;  /* case */
                
                case TFieldType.ftCursor:
                __result = "<CURSOR>";
                break;  /* case */
                
                case TFieldType.ftString:
                case TFieldType.ftFixedChar:
                case TFieldType.ftWideString:
                __result = "'" + Param.AsString + "'";
                break;  /* case */
                
                case TFieldType.ftBytes:
                case TFieldType.ftVarBytes:
                __result = "<BLOB:" + SysUtils.IntToStr((Param.AsBlob ?? "").Length) + ">";
                break;  /* case */
                
                default:
                __result = Param.AsString;
                break;  /* case */
              }
              break;  /* case */
            }
          }
          break;  /* case */
        }
      }
    }
  }
  return __result;
}
/// <summary>
/// Returns a fixed caption string for this monitor.
/// </summary>
public override String GetCaption()
{
  String __result = "ODAC";
  return __result;
}
}  /* class SqlMonitorFactory */
}  /* class TOraSQLMonitor */
}  /* namespace JallaRel.Odac */

namespace JallaRel.Odac
{
[TUnitName("JallaRel.Odac.Ora")]
public partial class TOraStoredProc : TCustomOraQuery
{
  [ComVisible(false), CLSCompliant(false)] public partial class StoredProcFactory : TCustomOraQuery.MetaTCustomOraQuery { public static StoredProcFactory pd;public StoredProcFactory() {FInstanceTypeHandle = typeof(TOraStoredProc).TypeHandle; FClassParent = TCustomOraQuery.MetaTCustomOraQuery.oi;}static StoredProcFactory() {pd = new TOraStoredProc.StoredProcFactory();
// FClassParent is set to TCustomOraQuery.MetaTCustomOraQuery.oi, the same parent that
// CustomSmartQueryFactory uses.
RuntimeHelpers.RunClassConstructor(typeof(TOraStoredProc).TypeHandle);}
public override Object __n44d8890f883820620ec58307(Component Owner)
{
  // Creates a TOraStoredProc owned by Owner.
  Object __result = new TOraStoredProc(Owner);
  return __result;
}
}  /* class StoredProcFactory */
}  /* class TOraStoredProc */
}  /* namespace JallaRel.Odac */

namespace JallaRel.Odac
{
[TUnitName("JallaRel.Odac.Ora")]
public partial class TOraDataSource : TCRDataSource
{
  [ComVisible(false), CLSCompliant(false)] public partial class DataSourceFactory : __n7bc49f11b196065db38b22c7 { public static DataSourceFactory pe;public DataSourceFactory() {FInstanceTypeHandle = typeof(TOraDataSource).TypeHandle; FClassParent = __n7bc49f11b196065db38b22c7.__nb235c1e93c71e7796b98d39c;}static DataSourceFactory() {pe = new TOraDataSource.DataSourceFactory();
// pe is ready before TOraDataSource's static constructor is forced to run.
RuntimeHelpers.RunClassConstructor(typeof(TOraDataSource).TypeHandle);}
public override Object __n44d8890f883820620ec58307(Component Owner)
{
  // Creates a TOraDataSource owned by Owner.
  Object __result = new TOraDataSource(Owner);
  return __result;
}
}  /* class DataSourceFactory */
}  /* class TOraDataSource */
}  /* namespace JallaRel.Odac */

namespace JallaRel.Odac
{
[TUnitName("JallaRel.Odac.OraErrHand")]
public partial class TOraErrorHandlerUtils
{
  [ComVisible(false), CLSCompliant(false)] public partial class ErrorHandlerSelf : DelphiClassType { public static ErrorHandlerSelf pg;public ErrorHandlerSelf() {FInstanceTypeHandle = typeof(TOraErrorHandlerUtils).TypeHandle;}static ErrorHandlerSelf() {pg = new TOraErrorHandlerUtils.ErrorHandlerSelf();
// Derives directly from DelphiClassType and sets no FClassParent. pg holds the one instance
// created here.
RuntimeHelpers.RunClassConstructor(typeof(TOraErrorHandlerUtils).TypeHandle);}
/// <summary>
/// Takes no arguments, because TOraErrorHandlerUtils is constructed without an owner.
/// </summary>
public virtual Object CreateInstance()
{
  Object __result = new TOraErrorHandlerUtils();
  return __result;
}
}  /* class ErrorHandlerSelf */
}  /* class TOraErrorHandlerUtils */
}  /* namespace JallaRel.Odac */

namespace JallaRel.Odac
{
[TUnitName("JallaRel.Odac.OraAlerter")]
public partial class TOraAlerterUtils
{
  [ComVisible(false), CLSCompliant(false)] public partial class AlerterSelf : DelphiClassType { public static AlerterSelf pi;public AlerterSelf() {FInstanceTypeHandle = typeof(TOraAlerterUtils).TypeHandle;}static AlerterSelf() {pi = new TOraAlerterUtils.AlerterSelf();
// Like ErrorHandlerSelf, this sets no FClassParent. pi holds its single instance.
RuntimeHelpers.RunClassConstructor(typeof(TOraAlerterUtils).TypeHandle);}
/// <summary>
/// Takes no arguments and returns a new TOraAlerterUtils.
/// </summary>
public virtual Object CreateInstance()
{
  Object __result = new TOraAlerterUtils();
  return __result;
}
}  /* class AlerterSelf */
}  /* class TOraAlerterUtils */
}  /* namespace JallaRel.Odac */

namespace JallaRel.Odac
{
[TUnitName("JallaRel.Odac.ConnectForm")]
public partial class TConnectForm : TForm
{
  [ComVisible(false), CLSCompliant(false)] public partial class ConnectFormFactory : __n5b1e0a34e8ae09a62a0eb5a3 { public static ConnectFormFactory pj;public ConnectFormFactory() {FInstanceTypeHandle = typeof(TConnectForm).TypeHandle; FClassParent = __n5b1e0a34e8ae09a62a0eb5a3.__nb235c1e93c71e7796b98d39c;}static ConnectFormFactory() {pj = new TConnectForm.ConnectFormFactory();
// pj holds the shared ConnectFormFactory instance.
RuntimeHelpers.RunClassConstructor(typeof(TConnectForm).TypeHandle);}
public override Object __n44d8890f883820620ec58307(Component AOwner)
{
  // The plain owner-only creation path for the form.
  Object __result = new TConnectForm(AOwner);
  return __result;
}
/// <summary>
/// A second creation path that passes an extra Dummy integer, which defaults to 0, and a creation
/// option through to the form.
/// </summary>
public override Object __n031d950c2947446590b0e203(Component AOwner, [DefaultParameterValue(0)] int Dummy, [In, DefaultParameterValue(default(TCustomForm.__n0be0df517a220723ab663310))] TCustomForm.__n0be0df517a220723ab663310 Option)
{
  // Option is cast to TCustomForm.TCreateMode because that is the type the TConnectForm
  // constructor takes.
  Object __result = new TConnectForm(AOwner, Dummy, (TCustomForm.TCreateMode)Option);
  return __result;
}
}  /* class ConnectFormFactory */
}  /* class TConnectForm */
}  /* namespace JallaRel.Odac */

namespace JallaRel.Odac
{
[TUnitName("JallaRel.Odac.OdacVcl")]
public partial class TConnectDialog : TCustomConnectDialog
{
  [ComVisible(false), CLSCompliant(false)] public partial class ConnectDialogFactory : __n431dd71a9935110f98a6faec { public static ConnectDialogFactory pk;public ConnectDialogFactory() {FInstanceTypeHandle = typeof(TConnectDialog).TypeHandle; FClassParent = __n431dd71a9935110f98a6faec.__nb235c1e93c71e7796b98d39c;}static ConnectDialogFactory() {pk = new TConnectDialog.ConnectDialogFactory();
// pk holds the shared ConnectDialogFactory instance.
RuntimeHelpers.RunClassConstructor(typeof(TConnectDialog).TypeHandle);}
public override Object __n44d8890f883820620ec58307(Component Owner)
{
  // Creates a TConnectDialog owned by Owner.
  Object __result = new TConnectDialog(Owner);
  return __result;
}
}  /* class ConnectDialogFactory */
}  /* class TConnectDialog */
}  /* namespace JallaRel.Odac */

namespace JallaRel.Odac
{
[TUnitName("JallaRel.Odac.OraLoader")]
public partial class TDPColumn : TDAColumn
{
  [ComVisible(false), CLSCompliant(false)] public partial class DPColumnFactory : __n4cb6f185edfc411127b6b35a { public static DPColumnFactory pl;public DPColumnFactory() {FInstanceTypeHandle = typeof(TDPColumn).TypeHandle; FClassParent = __n4cb6f185edfc411127b6b35a.__nb235c1e93c71e7796b98d39c;}static DPColumnFactory() {pl = new TDPColumn.DPColumnFactory();
// pl holds the shared DPColumnFactory instance, which TOraLoader hands out below as its column
// factory.
RuntimeHelpers.RunClassConstructor(typeof(TDPColumn).TypeHandle);}
/// <summary>
/// Column items are created from the collection that will contain them rather than from a component
/// owner.
/// </summary>
public override Object __n44d8890f883820620ec58307(TCollection Collection)
{
  Object __result = new TDPColumn(Collection);
  return __result;
}
}  /* class DPColumnFactory */
}  /* class TDPColumn */
}  /* namespace JallaRel.Odac */

namespace JallaRel.Odac
{
[TUnitName("JallaRel.Odac.OraLoader")]
public partial class TOraLoader : TDALoader
{
  [ComVisible(false), CLSCompliant(false)] public partial class LoaderFactory : __n5dbb8e863f3217926cb77ed6 { public static LoaderFactory pm;public LoaderFactory() {FInstanceTypeHandle = typeof(TOraLoader).TypeHandle; FClassParent = __n5dbb8e863f3217926cb77ed6.__nb235c1e93c71e7796b98d39c;}static LoaderFactory() {pm = new TOraLoader.LoaderFactory();
RuntimeHelpers.RunClassConstructor(typeof(TOraLoader).TypeHandle);}
/// <summary>
/// Tells the loader base which factory makes its columns. Because it returns the shared
/// DPColumnFactory instance pl, columns added to a TOraLoader are created as TDPColumn by the
/// collection-based method above.
/// </summary>
[return: TAliasType(typeof(TDAColumn.__n4cb6f185edfc411127b6b35a))] protected override TDAColumn.ColumnClassKind DAColumnClass()
{
  TDAColumn.__n4cb6f185edfc411127b6b35a __result = TDPColumn.DPColumnFactory.pl;
  return __result;
}
public override Object __n44d8890f883820620ec58307(Component Owner)
{
  // Creates a TOraLoader owned by Owner.
  Object __result = new TOraLoader(Owner);
  return __result;
}
}  /* class LoaderFactory */
}  /* class TOraLoader */
}  /* namespace JallaRel.Odac */

namespace JallaRel.Odac
{
[TUnitName("JallaRel.Odac.OraPackage")]
public partial class TVariable
{
  [ComVisible(false), CLSCompliant(false)] public partial class VariableFactory : DelphiClassType { public static VariableFactory pn;public VariableFactory() {FInstanceTypeHandle = typeof(TVariable).TypeHandle;}static VariableFactory() {pn = new TVariable.VariableFactory();
// Sets no FClassParent. pn holds the single VariableFactory instance.
RuntimeHelpers.RunClassConstructor(typeof(TVariable).TypeHandle);}
/// <summary>
/// The new TVariable receives the package it belongs to.
/// </summary>
public virtual Object CreateInstance(TCustomOraPackage APackage)
{
  Object __result = new TVariable(APackage);
  return __result;
}
}  /* class VariableFactory */
}  /* class TVariable */
}  /* namespace JallaRel.Odac */

namespace JallaRel.Odac
{
[TUnitName("JallaRel.Odac.OraPackage")]
public partial class TCustomPlSqlRecord : TSharedObject
{
  [ComVisible(false), CLSCompliant(false)] public partial class PlSqlRecordFactory : __n0f4719e2c753ecf787c1e95b { public static PlSqlRecordFactory pp;public PlSqlRecordFactory() {FInstanceTypeHandle = typeof(TCustomPlSqlRecord).TypeHandle; FClassParent = __n0f4719e2c753ecf787c1e95b.__nb235c1e93c71e7796b98d39c;}static PlSqlRecordFactory() {pp = new TCustomPlSqlRecord.PlSqlRecordFactory();
// pp holds the single PlSqlRecordFactory instance.
RuntimeHelpers.RunClassConstructor(typeof(TCustomPlSqlRecord).TypeHandle);}
/// <summary>
/// Takes no arguments and returns a new TCustomPlSqlRecord.
/// </summary>
public virtual Object CreateInstance()
{
  Object __result = new TCustomPlSqlRecord();
  return __result;
}
}  /* class PlSqlRecordFactory */
}  /* class TCustomPlSqlRecord */
}  /* namespace JallaRel.Odac */

namespace JallaRel.Odac
{
[TUnitName("JallaRel.Odac.OraPackage")]
public partial class TOraPackageUtils
{
  [ComVisible(false), CLSCompliant(false)] public partial class PackageUtilsFactory : DelphiClassType { public static PackageUtilsFactory pr;public PackageUtilsFactory() {FInstanceTypeHandle = typeof(TOraPackageUtils).TypeHandle;}static PackageUtilsFactory() {pr = new TOraPackageUtils.PackageUtilsFactory();
// Sets no FClassParent. pr holds its single instance.
RuntimeHelpers.RunClassConstructor(typeof(TOraPackageUtils).TypeHandle);}
/// <summary>
/// Takes no arguments and returns a new TOraPackageUtils.
/// </summary>
public virtual Object CreateInstance()
{
  Object __result = new TOraPackageUtils();
  return __result;
}
}  /* class PackageUtilsFactory */
}  /* class TOraPackageUtils */
}  /* namespace JallaRel.Odac */

namespace JallaRel.Odac
{
[TUnitName("JallaRel.Odac.OraScriptProcessor")]
public partial class TOraScriptProcessor : TDAScriptProcessor
{
  [ComVisible(false), CLSCompliant(false)] public partial class ScriptProcessorFactory : __n76f899849937bfded546ffbd { public static ScriptProcessorFactory ps;public ScriptProcessorFactory() {FInstanceTypeHandle = typeof(TOraScriptProcessor).TypeHandle; FClassParent = __n76f899849937bfded546ffbd.__nb235c1e93c71e7796b98d39c;}static ScriptProcessorFactory() {ps = new TOraScriptProcessor.ScriptProcessorFactory();
// ps holds the single ScriptProcessorFactory instance.
RuntimeHelpers.RunClassConstructor(typeof(TOraScriptProcessor).TypeHandle);}
/// <summary>
/// The processor is owned by a TDAScript rather than by a general component.
/// </summary>
public override Object __n44d8890f883820620ec58307(TDAScript Owner)
{
  Object __result = new TOraScriptProcessor(Owner);
  return __result;
}
}  /* class ScriptProcessorFactory */
}  /* class TOraScriptProcessor */
}  /* namespace JallaRel.Odac */

namespace JallaRel.Odac
{
[TUnitName("JallaRel.Odac.OraScript")]
public partial class TOraStatement : TDAStatement
{
  [ComVisible(false), CLSCompliant(false)] public partial class StatementFactory : __n4ff37469a4aeddc56025055c { public static StatementFactory pt;public StatementFactory() {FInstanceTypeHandle = typeof(TOraStatement).TypeHandle; FClassParent = __n4ff37469a4aeddc56025055c.__nb235c1e93c71e7796b98d39c;}static StatementFactory() {pt = new TOraStatement.StatementFactory();
// pt holds the single StatementFactory instance.
RuntimeHelpers.RunClassConstructor(typeof(TOraStatement).TypeHandle);}
/// <summary>
/// Statements are created inside the collection passed in, as with the loader columns.
/// </summary>
public override Object __n44d8890f883820620ec58307(TCollection Collection)
{
  Object __result = new TOraStatement(Collection);
  return __result;
}
}  /* class StatementFactory */
}  /* class TOraStatement */
}  /* namespace JallaRel.Odac */

namespace JallaRel.Odac
{
[TUnitName("JallaRel.Odac.OraScript")]
public partial class TOraScript : TDAScript
{
  [ComVisible(false), CLSCompliant(false)] public partial class ScriptFactory : __nf841cd29179e54e5cce3856a { public static ScriptFactory pv;public ScriptFactory() {FInstanceTypeHandle = typeof(TOraScript).TypeHandle; FClassParent = __nf841cd29179e54e5cce3856a.__nb235c1e93c71e7796b98d39c;}static ScriptFactory() {pv = new TOraScript.ScriptFactory();
// pv holds the single ScriptFactory instance.
RuntimeHelpers.RunClassConstructor(typeof(TOraScript).TypeHandle);}
public override Object __n44d8890f883820620ec58307(Component Owner)
{
  // Creates a TOraScript owned by Owner.
  Object __result = new TOraScript(Owner);
  return __result;
}
}  /* class ScriptFactory */
}  /* class TOraScript */
}  /* namespace JallaRel.Odac */

namespace JallaRel.Odac
{
[TUnitName("JallaRel.Odac.OraSmart")]
public partial class TSmartQueryOptions : TOraDataSetOptions
{
  [ComVisible(false), CLSCompliant(false)] public partial class SmartQueryOptionsFactory : TOraDataSetOptions.MetaTOraDataSetOptions { public static SmartQueryOptionsFactory pw;public SmartQueryOptionsFactory() {FInstanceTypeHandle = typeof(TSmartQueryOptions).TypeHandle; FClassParent = TOraDataSetOptions.MetaTOraDataSetOptions.ny;}static SmartQueryOptionsFactory() {pw = new TSmartQueryOptions.SmartQueryOptionsFactory();
// FClassParent is set to TOraDataSetOptions.MetaTOraDataSetOptions.ny.
RuntimeHelpers.RunClassConstructor(typeof(TSmartQueryOptions).TypeHandle);}
/// <summary>
/// Options are created for a dataset owner. The method is virtual rather than an override, so it is
/// introduced at this level.
/// </summary>
public virtual Object __n44d8890f883820620ec58307(TCustomDADataSet Owner)
{
  Object __result = new TSmartQueryOptions(Owner);
  return __result;
}
}  /* class SmartQueryOptionsFactory */
}  /* class TSmartQueryOptions */
}  /* namespace JallaRel.Odac */

namespace JallaRel.Odac
{
[TUnitName("JallaRel.Odac.OraSmart")]
public partial class TSmartSQLGenerator : TOraSQLGenerator
{
  [ComVisible(false), CLSCompliant(false)] public partial class SmartSQLGeneratorFactory : TOraSQLGenerator.MetaTOraSQLGenerator { public static SmartSQLGeneratorFactory px;public SmartSQLGeneratorFactory() {FInstanceTypeHandle = typeof(TSmartSQLGenerator).TypeHandle; FClassParent = TOraSQLGenerator.MetaTOraSQLGenerator.og;}static SmartSQLGeneratorFactory() {px = new TSmartSQLGenerator.SmartSQLGeneratorFactory();
// FClassParent is set to TOraSQLGenerator.MetaTOraSQLGenerator.og.
RuntimeHelpers.RunClassConstructor(typeof(TSmartSQLGenerator).TypeHandle);}
/// <summary>
/// The generator is built for a TDADataSetService owner.
/// </summary>
public override Object __n44d8890f883820620ec58307(TDADataSetService Owner)
{
  Object __result = new TSmartSQLGenerator(Owner);
  return __result;
}
}  /* class SmartSQLGeneratorFactory */
}  /* class TSmartSQLGenerator */
}  /* namespace JallaRel.Odac */

namespace JallaRel.Odac
{
[TUnitName("JallaRel.Odac.OraSmart")]
public partial class TSmartQuery : TCustomSmartQuery
{
  [ComVisible(false), CLSCompliant(false)] public partial class SmartQueryFactory : TCustomSmartQuery.CustomSmartQueryFactory { public static SmartQueryFactory py;public SmartQueryFactory() {FInstanceTypeHandle = typeof(TSmartQuery).TypeHandle; FClassParent = TCustomSmartQuery.CustomSmartQueryFactory.pz;}static SmartQueryFactory() {py = new TSmartQuery.SmartQueryFactory();
// FClassParent is set to CustomSmartQueryFactory.pz, the instance created by the static
// constructor further down in this file. TSmartQuery's parent chain therefore runs through
// TCustomSmartQuery to the TCustomOraQuery factory.
RuntimeHelpers.RunClassConstructor(typeof(TSmartQuery).TypeHandle);}
public override Object __n44d8890f883820620ec58307(Component Owner)
{
  // Creates a TSmartQuery owned by Owner.
  Object __result = new TSmartQuery(Owner);
  return __result;
}
}  /* class SmartQueryFactory */
}  /* class TSmartQuery */
}  /* namespace JallaRel.Odac */

namespace JallaRel.Odac
{
[TUnitName("JallaRel.Odac.OraSmart")]
public partial class TCustomSmartQuery : TCustomOraQuery
{
  [ComVisible(false), CLSCompliant(false)] public partial class CustomSmartQueryFactory : TCustomOraQuery.MetaTCustomOraQuery { public static CustomSmartQueryFactory pz;public CustomSmartQueryFactory() {FInstanceTypeHandle = typeof(TCustomSmartQuery).TypeHandle; FClassParent = TCustomOraQuery.MetaTCustomOraQuery.oi;}static CustomSmartQueryFactory() {pz = new TCustomSmartQuery.CustomSmartQueryFactory();
// pz is assigned here and serves as SmartQueryFactory's parent entry.
RuntimeHelpers.RunClassConstructor(typeof(TCustomSmartQuery).TypeHandle);}
public override Object __n44d8890f883820620ec58307(Component Owner)
{
  // Creates a TCustomSmartQuery owned by Owner.
  Object __result = new TCustomSmartQuery(Owner);
  return __result;
}
}  /* class CustomSmartQueryFactory */
}  /* class TCustomSmartQuery */
}  /* namespace JallaRel.Odac */
