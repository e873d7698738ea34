/*
 * Groups design-time helpers: a record pairing key and data field info with origin lists and a
 * forced flag, a holder that creates one shared TDBTools on first use and frees it at
 * finalization, editor registration for TVirtualTable, and a caption cleaner that strips menu
 * ampersands. The other classes only run empty initialization from their static constructors.
 */
using Borland.Delphi;
using JallaRel.Dac.Design;
using JallaRel.Dac.Design.Units;
using JallaRel.Dac.Units;
using Borland.Delphi.Units;
using Borland.Vcl;
using Borland.Vcl.Design.Units;
using Borland.Vcl.Units;
namespace JallaRel.Dac.Design
{
  struct KeyDataOrigin
  {
    public TKeyAndDataFields KeyAndDataFields;
    public TStringList OriginKeyList;
    public TStringList OriginDataList;
    public bool Forced;
  }
}
namespace JallaRel.Dac.Design.Units
{
  public sealed class DBToolsClient
  {
    public static TCustomDBToolsService GetDBToolsService(TDADesignUtilsAlias.k DADesignUtilsClass)
    {
      // The "as" cast yields null when the returned service is not a TCustomDBToolsService.
      TCustomDBToolsService RESULT = DADesignUtilsClass.DBToolsService() as TCustomDBToolsService;
      return RESULT;
    }
    public static TDBTools DBTools; 
    public static void Finalization() 
    {
        DBTools.Free();
    }
    static DBToolsClient()
    {
        // The finalizer is registered before DBTools exists, so DBTools.Free relies on
        // CreateDBTools having run.
        Borland.Delphi.Units.System.AddFinalization(new Borland.Delphi._FinalizeHandler(Finalization));
    CreateDBTools();
    }
    public static void CreateDBTools() 
    {
      DBTools = new TDBTools();
    }
  } // type DBToolsClient
  public sealed class DADesignUtils
  {
    public static void Finalization() {}
    static DADesignUtils()
    {
        Borland.Delphi.Units.System.AddFinalization(new Borland.Delphi._FinalizeHandler(Finalization));
    InitializeUnits();
    }
    public static void InitializeUnits() {}
  } // type DADesignUtils
  public sealed class VTDesign
  {
    public static void Register()
    {
        // Applies the fields editor only to the "Fields" property of type TFields on
        // TVirtualTable.
        DesignIntf.RegisterPropertyEditor(typeof(TFields), TVirtualTable.MetaClass.Instance, "Fields", TVTFieldsEditor.FieldsEditorMembers.EditorClass);
        DesignIntf.RegisterComponentEditor(TVirtualTable.MetaClass.Instance, TVirtualTableEditor.VirtualTableEditorMembers.EditorClass);
    }
    public static void InitializeDesign() {}
    static VTDesign()
    {
    InitializeDesign();
    }
  } // type VTDesign
  public sealed class DAMenu
  {
    public static string RemoveAmpersands(string RawCaption)
    {
      int I;
      string RESULT = "";
      // A null caption gives zero length and returns "".
      for (I = 1; I <= (RawCaption?.Length ?? 0); ++I)
      {
        if (RawCaption[I - 1] == '&')
        {
          // Skips the ampersand and keeps the next character, so "&File" becomes "File" and "a&&b"
          // becomes "a&b".
          ++I;
          if (I > (RawCaption?.Length ?? 0))
          {
            // A trailing ampersand has nothing after it and is dropped.
            break;
          }
        }
        RESULT += RawCaption[I - 1];
      } 
      return RESULT;
    }
    public static void InitializeMenu() {}
    static DAMenu()
    {
    InitializeMenu();
    }
  } // type DAMenu
  public sealed class DBToolsClientImp
  {
    public static void InitializeClientImp() {}
    static DBToolsClientImp()
    {
    InitializeClientImp();
    }
  } // type DBToolsClientImp
}
