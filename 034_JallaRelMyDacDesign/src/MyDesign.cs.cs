/*
 * Supplies MySQL-specific design-time behaviour on top of the shared JallaRel.Dac.Design layer,
 * through meta classes that each pair with an outer design type. The meta class of
 * TMyDesignUtilsAlias answers design-time questions for four tool components (TMyBackup, TMyDump,
 * TMyBuilder, TMyServerControl) by chains of type tests, and hands every other component to its
 * base class. It also builds a DB tools service on first request and caches it, together with its
 * version, check state and a fault flag, in static fields of MyDesignUtils that later calls read
 * back. Every meta class uses one pattern: a static Instance built in the class constructor, which
 * then forces the outer type's class constructor; an instance constructor that records the outer
 * type handle and the parent meta object; and a factory member that returns a new outer instance.
 * The frame, property editor and component editor types get only this meta plumbing in the code
 * below.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace JallaRel.MyDac.Design {
  /// <summary>Unit MyDesignUtils</summary>
  [Borland.Delphi.TUnitName("JallaRel.MyDac.Design.MyDesignUtils")]
  public class TMyDesignUtilsAlias : JallaRel.Dac.Design.TDADesignUtilsAlias
  {
    /// <summary>
    /// Meta class of TMyDesignUtilsAlias; its overrides give MySQL answers for the four tool
    /// components and defer to the base meta class for anything no type test matches.
    /// </summary>
    [System.CLSCompliant(false)]
    [System.Runtime.InteropServices.ComVisible(false)]
    public new class MetaTMyDesignUtilsAlias : JallaRel.Dac.Design.TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f
    {
      /// <summary>
      /// The one shared meta object, set by the class constructor; DBToolsService passes it to
      /// CreateDBToolsService.
      /// </summary>
      public static MetaTMyDesignUtilsAlias Instance;

      public MetaTMyDesignUtilsAlias()
      {
        // Records the handle of the outer type this meta object describes.
        FInstanceTypeHandle = typeof(TMyDesignUtilsAlias).TypeHandle;
        // Links to the base design-utils meta object, read from its static
        // __nb235c1e93c71e7796b98d39c member, which forms the parent chain.
        FClassParent = JallaRel.Dac.Design.TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f.__nb235c1e93c71e7796b98d39c;
      }

      static MetaTMyDesignUtilsAlias()
      {
        // Instance is assigned before the outer class constructor is forced, so code run by that
        // constructor already sees a non-null Instance.
        Instance = new MetaTMyDesignUtilsAlias();
        // Forces the static constructor of TMyDesignUtilsAlias to run now, so its static setup is
        // done by the time this class constructor returns.
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyDesignUtilsAlias).TypeHandle);
      }

      public override System.String GetProjectName()
      {
        // Fixed name with no instance state; callers always get the same text.
        System.String result = "MyDAC";
        return result;
      }
      
      public override System.Object GetConnectionList()
      {
        // No caching: each call builds a new TMyConnectionList, so callers get a distinct object
        // every time.
        System.Object result = new JallaRel.MyDac.TMyConnectionList();
        return result;
      }
      
      /// <summary>
      /// Reads a component's design-create flag. Each of the four tool types goes to its own
      /// utility class, which gets that utility meta object's static __nb235c1e93c71e7796b98d39c
      /// member as the first argument. Any other component is resolved by the base class.
      /// </summary>
      public override System.Boolean GetDesignCreate(System.ComponentModel.Component Obj)
      {
        if (Obj == null)
        {
          // A null Obj is passed to the assertion routine with the message Assertion failure; if
          // that call returns, every is-test below fails for null and the base class receives it.
          Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Mydac\\Source\\Design\\MyDesignUtils.pas", 252);
        }
        // default(bool) is false, but every branch below overwrites it.
        System.Boolean result = default(System.Boolean);
        // The is-tests run in a fixed order and the first match wins, which matters only if one of
        // these types derives from another.
        if (Obj is JallaRel.MyDac.TMyBackup)
        {
          result = JallaRel.MyDac.TMyBackupUtils.GetDesignCreate(JallaRel.MyDac.TMyBackupUtils.MetaTMyBackupUtils.__nb235c1e93c71e7796b98d39c, Obj as JallaRel.MyDac.TMyBackup);
        } else if (Obj is JallaRel.MyDac.TMyDump)
        {
          // TMyDump uses the shared TDADumpUtils rather than a MySQL-specific utility; the object
          // is passed as TMyDump.
          result = JallaRel.Dac.TDADumpUtils.GetDesignCreate(JallaRel.Dac.TDADumpUtils.__n5188e62e245782e4c6775b44.__nb235c1e93c71e7796b98d39c, Obj as JallaRel.MyDac.TMyDump);
        } else if (Obj is JallaRel.MyDac.TMyBuilder)
        {
          result = JallaRel.MyDac.TMyBuilderUtils.GetDesignCreate(JallaRel.MyDac.TMyBuilderUtils.__na4010cf50c96a6494a164b6c.__nb235c1e93c71e7796b98d39c, Obj as JallaRel.MyDac.TMyBuilder);
        } else if (Obj is JallaRel.MyDac.TMyServerControl)
        {
          result = JallaRel.MyDac.TMyServerControlUtils.GetDesignCreate(JallaRel.MyDac.TMyServerControlUtils.__nde3847c0f6ebf175154238a1.__nb235c1e93c71e7796b98d39c, Obj as JallaRel.MyDac.TMyServerControl);
        } else
        {
          // Data sets, connections and every other component type fall through to the generic
          // answer.
          result = base.GetDesignCreate(Obj);
        }
        return result;
      }
      
      /// <summary>
      /// Counterpart of GetDesignCreate: the same null assertion, type order and utility classes,
      /// but it stores Value instead of reading it.
      /// </summary>
      public override void SetDesignCreate(System.ComponentModel.Component Obj, System.Boolean Value)
      {
        if (Obj == null)
        {
          Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Mydac\\Source\\Design\\MyDesignUtils.pas", 274);
        }
        if (Obj is JallaRel.MyDac.TMyBackup)
        {
          JallaRel.MyDac.TMyBackupUtils.SetDesignCreate(JallaRel.MyDac.TMyBackupUtils.MetaTMyBackupUtils.__nb235c1e93c71e7796b98d39c, Obj as JallaRel.MyDac.TMyBackup, Value);
        } else if (Obj is JallaRel.MyDac.TMyDump)
        {
          JallaRel.Dac.TDADumpUtils.SetDesignCreate(JallaRel.Dac.TDADumpUtils.__n5188e62e245782e4c6775b44.__nb235c1e93c71e7796b98d39c, Obj as JallaRel.MyDac.TMyDump, Value);
        } else if (Obj is JallaRel.MyDac.TMyBuilder)
        {
          JallaRel.MyDac.TMyBuilderUtils.SetDesignCreate(JallaRel.MyDac.TMyBuilderUtils.__na4010cf50c96a6494a164b6c.__nb235c1e93c71e7796b98d39c, Obj as JallaRel.MyDac.TMyBuilder, Value);
        } else if (Obj is JallaRel.MyDac.TMyServerControl)
        {
          JallaRel.MyDac.TMyServerControlUtils.SetDesignCreate(JallaRel.MyDac.TMyServerControlUtils.__nde3847c0f6ebf175154238a1.__nb235c1e93c71e7796b98d39c, Obj as JallaRel.MyDac.TMyServerControl, Value);
        } else
        {
          // Unmatched components go to the base setter. So does a null Obj if the assertion call
          // returns.
          base.SetDesignCreate(Obj, Value);
        }
      }
      
      /// <summary>
      /// Tells whether a component is one this class can give a Connection for. There is no null
      /// assertion here: for a null Obj every is-test is false, so the base class decides.
      /// </summary>
      public override System.Boolean HasConnection(System.ComponentModel.Component Obj)
      {
        System.Boolean result = default(System.Boolean);
        // Each of the four tool types answers true without looking at whether its Connection is
        // actually set.
        if (Obj is JallaRel.MyDac.TMyBackup)
        {
          result = true;
        } else if (Obj is JallaRel.MyDac.TMyDump)
        {
          result = true;
        } else if (Obj is JallaRel.MyDac.TMyBuilder)
        {
          result = true;
        } else if (Obj is JallaRel.MyDac.TMyServerControl)
        {
          result = true;
        } else
        {
          result = base.HasConnection(Obj);
        }
        return result;
      }
      
      /// <summary>
      /// Returns a tool component's Connection property read directly, typed as the shared
      /// TCustomDAConnection so callers need not know the MySQL type.
      /// </summary>
      public override JallaRel.Dac.TCustomDAConnection GetConnection(System.ComponentModel.Component Obj)
      {
        if (Obj == null)
        {
          Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Mydac\\Source\\Design\\MyDesignUtils.pas", 150);
        }
        JallaRel.Dac.TCustomDAConnection result = default(JallaRel.Dac.TCustomDAConnection);
        if (Obj is JallaRel.MyDac.TMyBackup)
        {
          // Each branch casts with as only after the matching is-test, so the cast here cannot
          // yield null.
          result = (Obj as JallaRel.MyDac.TMyBackup).Connection;
        } else if (Obj is JallaRel.MyDac.TMyDump)
        {
          result = (Obj as JallaRel.MyDac.TMyDump).Connection;
        } else if (Obj is JallaRel.MyDac.TMyBuilder)
        {
          result = (Obj as JallaRel.MyDac.TMyBuilder).Connection;
        } else if (Obj is JallaRel.MyDac.TMyServerControl)
        {
          result = (Obj as JallaRel.MyDac.TMyServerControl).Connection;
        } else
        {
          // Anything else, for example a MySQL data set, is resolved by the base class.
          result = base.GetConnection(Obj);
        }
        return result;
      }
      
      /// <summary>
      /// Stores Value as a tool component's connection. Each branch uses an explicit cast, so a
      /// Value of the wrong MySQL connection type raises InvalidCastException, while a null Value
      /// casts to null and is stored as is.
      /// </summary>
      public override void SetConnection(System.ComponentModel.Component Obj, JallaRel.Dac.TCustomDAConnection Value)
      {
        if (Obj == null)
        {
          Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Assertion failure", "D:\\Projects\\Delphi\\Mydac\\Source\\Design\\MyDesignUtils.pas", 172);
        }
        // TMyBuilder is the only branch that needs the concrete TMyConnection; the other three
        // accept any TCustomMyConnection.
        if (Obj is JallaRel.MyDac.TMyBackup)
        {
          (Obj as JallaRel.MyDac.TMyBackup).Connection = (JallaRel.MyDac.TCustomMyConnection)Value;
        } else if (Obj is JallaRel.MyDac.TMyDump)
        {
          (Obj as JallaRel.MyDac.TMyDump).Connection = (JallaRel.MyDac.TCustomMyConnection)Value;
        } else if (Obj is JallaRel.MyDac.TMyBuilder)
        {
          (Obj as JallaRel.MyDac.TMyBuilder).Connection = (JallaRel.MyDac.TMyConnection)Value;
        } else if (Obj is JallaRel.MyDac.TMyServerControl)
        {
          (Obj as JallaRel.MyDac.TMyServerControl).Connection = (JallaRel.MyDac.TCustomMyConnection)Value;
        } else
        {
          // Components without a MySQL-specific Connection property are handled by the base
          // setter.
          base.SetConnection(Obj, Value);
        }
      }
      
      /// <summary>
      /// Returns the shared DB tools service and creates it on the first call. The service, its
      /// version text, its check state and a fault flag are static fields of MyDesignUtils, so all
      /// callers share one service and one attempt history.
      /// </summary>
      public override System.Object DBToolsService()
      {
        // Creation is tried only while there is no service and no earlier attempt has failed. Once
        // MySqlServiceFault is set, later calls skip straight to returning null.
        if ((JallaRel.MyDac.Design.Units.MyDesignUtils.MySqlService == null) && !JallaRel.MyDac.Design.Units.MyDesignUtils.MySqlServiceFault)
        {
          // Passes Instance, the service class identifier, the provider name MySql and a default
          // connection string. Its keys (Host, User Id, Password, Database, Port=3306, the SSL
          // entries, Embedded, Direct, Unicode) are the names GetDBToolsConnectionList writes.
          // Version and check state return through out arguments into the shared fields.
          JallaRel.MyDac.Design.Units.MyDesignUtils.MySqlService = JallaRel.Dac.Design.Units.DBToolsClient.DBTools.CreateDBToolsService(Instance, JallaRel.MyDac.Design.Units.MyDesignUtils.MySqlServiceCLSID, ("MySql"), ("Host=;User Id=;Password=;Database=;Port=3306;SSL CA Cert=;SSL Cert=;SSL Key=;SSL Cipher List=;Embedded=False;Direct=True;Unicode=False;"), ("Bds4\\{59F90733-4D68-4fdf-82A7-F0FCBF5460AA}"), out JallaRel.MyDac.Design.Units.MyDesignUtils.MySqlServiceVersion, out JallaRel.MyDac.Design.Units.MyDesignUtils.MySqlServiceNeedToCheck);
          // A null result latches the fault flag, and that flag is what stops the guard above from
          // trying again.
          JallaRel.MyDac.Design.Units.MyDesignUtils.MySqlServiceFault = (JallaRel.MyDac.Design.Units.MyDesignUtils.MySqlService == null);
          if (!JallaRel.MyDac.Design.Units.MyDesignUtils.MySqlServiceFault)
          {
            {
              // The parameter type table is filled once, straight after a successful creation.
              var with1 = JallaRel.MyDac.Design.Units.MyDesignUtils.MySqlService as JallaRel.Dac.Design.TDBToolsService;
              // Each call pairs a field type with a numeric code. Both string field types share
              // code 15.
              with1.AddParamTypeMap(Borland.Vcl.TFieldType.ftString, 15);
              with1.AddParamTypeMap(Borland.Vcl.TFieldType.ftWideString, 15);
              with1.AddParamTypeMap(Borland.Vcl.TFieldType.ftBlob, 2);
              // Code 11 serves three field types: ftMemo, ftWideMemo and ftVarBytes.
              with1.AddParamTypeMap(Borland.Vcl.TFieldType.ftMemo, 11);
              with1.AddParamTypeMap(Borland.Vcl.TFieldType.ftWideMemo, 11);
              with1.AddParamTypeMap(Borland.Vcl.TFieldType.ftVarBytes, 11);
              with1.AddParamTypeMap(Borland.Vcl.TFieldType.ftDate, 4);
              // A field type can be added with more than one code: ftDateTime gets 5 and 13, and
              // below ftFloat, ftInteger, ftLargeint and ftSmallint each get two.
              with1.AddParamTypeMap(Borland.Vcl.TFieldType.ftDateTime, 5);
              with1.AddParamTypeMap(Borland.Vcl.TFieldType.ftDateTime, 13);
              with1.AddParamTypeMap(Borland.Vcl.TFieldType.ftTime, 12);
              with1.AddParamTypeMap(Borland.Vcl.TFieldType.ftFixedChar, 3);
              with1.AddParamTypeMap(Borland.Vcl.TFieldType.ftFloat, 8);
              with1.AddParamTypeMap(Borland.Vcl.TFieldType.ftFloat, 7);
              with1.AddParamTypeMap(Borland.Vcl.TFieldType.ftBCD, 6);
              with1.AddParamTypeMap(Borland.Vcl.TFieldType.ftInteger, 9);
              with1.AddParamTypeMap(Borland.Vcl.TFieldType.ftInteger, 16);
              // Codes also repeat across field types: 9 appears for both ftInteger and ftWord, and
              // 17 for both ftLargeint and ftBoolean.
              with1.AddParamTypeMap(Borland.Vcl.TFieldType.ftWord, 9);
              with1.AddParamTypeMap(Borland.Vcl.TFieldType.ftLargeint, 1);
              with1.AddParamTypeMap(Borland.Vcl.TFieldType.ftLargeint, 17);
              with1.AddParamTypeMap(Borland.Vcl.TFieldType.ftBoolean, 17);
              with1.AddParamTypeMap(Borland.Vcl.TFieldType.ftSmallint, 10);
              with1.AddParamTypeMap(Borland.Vcl.TFieldType.ftSmallint, 14);
            }
          }
        }
        // After a failed attempt the field is still null, so this returns null.
        System.Object result = JallaRel.MyDac.Design.Units.MyDesignUtils.MySqlService;
        return result;
      }
      
      public override JallaRel.Dac.Design.TNeedToCheckDbTools NeedToCheckDbTools()
      {
        // DBToolsAvailable is called with this meta object before the shared field is read, so
        // whatever that call does happens before the read.
        JallaRel.Dac.Design.TDADesignUtilsAlias.DBToolsAvailable(this);
        // The check state is whatever CreateDBToolsService last wrote through its out argument in
        // DBToolsService.
        JallaRel.Dac.Design.TNeedToCheckDbTools result = JallaRel.MyDac.Design.Units.MyDesignUtils.MySqlServiceNeedToCheck;
        return result;
      }
      
      public override System.String GetDBToolsServiceVersion()
      {
        // Same order as NeedToCheckDbTools: DBToolsAvailable first, then the cached field.
        JallaRel.Dac.Design.TDADesignUtilsAlias.DBToolsAvailable(this);
        // The version text comes from the other out argument of CreateDBToolsService.
        System.String result = JallaRel.MyDac.Design.Units.MyDesignUtils.MySqlServiceVersion;
        return result;
      }
      
      public override System.String GetDBToolsMenuCaption()
      {
        // Fixed caption text; it does not depend on whether the service exists.
        System.String result = "JallaRel MySQL Developer Tools";
        return result;
      }
      
      /// <summary>
      /// Writes name=value entries describing Connection into List, using the key names of the
      /// default connection string in DBToolsService. A null Connection leaves List unchanged.
      /// </summary>
      public override void GetDBToolsConnectionList(JallaRel.Dac.TCustomDAConnection Connection, Borland.Vcl.TStrings List)
      {
        if (Connection != null)
        {
          // User Id, Password and Database are read through the TCustomMyConnection view and
          // written for every non-null connection.
          JallaRel.MyDac.TCustomMyConnection LConnection = Connection as JallaRel.MyDac.TCustomMyConnection;
          
          {
            var with1 = List;
            with1.set_Values("User Id", LConnection.Username);
            with1.set_Values("Password", LConnection.Password);
            with1.set_Values("Database", LConnection.Database);
          }
          
          // Only a TMyConnection adds SSL settings, the Embedded and Direct flags and, when not
          // embedded, Host and Port.
          if (Connection is JallaRel.MyDac.TMyConnection)
          {
            JallaRel.MyDac.TMyConnectionSSLOptions SSLOptions = ((JallaRel.MyDac.TMyConnection)Connection).SSLOptions;
            {
              var with2 = List;
              with2.set_Values("SSL CA Cert", SSLOptions.CACert);
              with2.set_Values("SSL Cert", SSLOptions.Cert);
              with2.set_Values("SSL Key", SSLOptions.Key);
              with2.set_Values("SSL Cipher List", SSLOptions.ChipherList);
            }
            
            JallaRel.MyDac.TMyConnectionOptions Options = ((JallaRel.MyDac.TMyConnection)Connection).Options;
            {
              var with3 = List;
              // BoolToStr with true as its second argument gives the words True or False rather
              // than numeric text, matching the Embedded=False form of the default string.
              with3.set_Values("Embedded", Borland.Vcl.Units.SysUtils.BoolToStr(Options.Embedded, true));
              with3.set_Values("Direct", Borland.Vcl.Units.SysUtils.BoolToStr(Options.Direct, true));
              // Host and Port are written only for a non-embedded connection. For an embedded one,
              // any Host or Port already in List is left as it was.
              if (!Options.Embedded)
              {
                {
                  var with4 = List;
                  with4.set_Values("Host", ((JallaRel.Dac.TCustomDAConnection)LConnection).Server);
                  // Example: Embedded false, Server db1 and Port 3307 give the entries Host=db1
                  // and Port=3307; the port goes through IntToStr.
                  with4.set_Values("Port", Borland.Vcl.Units.SysUtils.IntToStr(((JallaRel.MyDac.TMyConnection)Connection).Port));
                }
                
              }
            }
            
          } else
          {
            // Any other MySQL connection type is always reported as embedded and gets no SSL,
            // Direct, Host or Port entries.
            List.set_Values("Embedded", "True");
          }
          
          // Unicode is written last for every non-null connection, from the shared
          // Options.UseUnicode flag.
          List.set_Values("Unicode", Borland.Vcl.Units.SysUtils.BoolToStr(LConnection.Options.UseUnicode, true));
        }
      }
      
      /// <summary>
      /// Tables get their name from GetTableName and stored procedures from GetStoredProcName, both
      /// called on this meta object with the component as TCustomDADataSet. Other components use
      /// the base result.
      /// </summary>
      public override System.String GetFullName(System.ComponentModel.Component Obj)
      {
        System.String result = default(System.String);
        if (Obj is JallaRel.MyDac.TCustomMyTable)
        {
          result = GetTableName(Obj as JallaRel.Dac.TCustomDADataSet);
        } else if (Obj is JallaRel.MyDac.TCustomMyStoredProc)
        {
          result = GetStoredProcName(Obj as JallaRel.Dac.TCustomDADataSet);
        } else
        {
          result = base.GetFullName(Obj);
        }
        return result;
      }
      
      /// <summary>
      /// Returns a comma-separated list of the database object kinds that suit the component.
      /// Tables allow Table or View; stored procedures allow Procedure, Function or Trigger.
      /// </summary>
      public override System.String GetObjectType(System.ComponentModel.Component Obj)
      {
        System.String result = default(System.String);
        if (Obj is JallaRel.MyDac.TCustomMyTable)
        {
          result = ("Table,View");
        } else if (Obj is JallaRel.MyDac.TCustomMyStoredProc)
        {
          result = ("Procedure,Function,Trigger");
        } else
        {
          result = base.GetObjectType(Obj);
        }
        return result;
      }
      
      /// <summary>
      /// Builds the twelve strings the download helper needs and passes them to
      /// SetToolsCheckingParams in one call. VerbCheck decides which of two parameter strings is
      /// non-empty.
      /// </summary>
      public override void SetDBToolsDownloadParams(System.Boolean VerbCheck)
      {
        System.String LCheckCommandLineParams;
        
        System.String LDownloadCommandLineParams;
        
        // With VerbCheck true, _Verb is added to the two prompt texts and the check parameters
        // stay empty. With false, the prompts are left as loaded and the check parameters become
        // CheckForMySqlDevTools atom.
        if (VerbCheck)
        {
          LDownloadCommandLineParams = ("_Verb");
          LCheckCommandLineParams = "";
        } else
        {
          LDownloadCommandLineParams = "";
          LCheckCommandLineParams = ("CheckForMySqlDevTools atom");
        }
        
        // Display texts are fetched by key through the Borland.Delphi.Units.System helper together
        // with the MyDesignUtils type, so they are looked up on each call rather than fixed here.
        System.String @sMydacDevToolsDownloadCaption = Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.MyDac.Design.Units.MyDesignUtils), "JallaRel.MyDac.Design.MyDesignUtils:sDevToolsDownloadCaption");
        System.String @sMydacDevToolsName = Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.MyDac.Design.Units.MyDesignUtils), "JallaRel.MyDac.Design.MyDesignUtils:sDevToolsName");
        System.String @sMydacVersion = Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.MyDac.Design.Units.MyDesignUtils), "JallaRel.MyDac.Design.MyDesignUtils:sMydacVersion");
        // Example: with VerbCheck true this is the loaded sDevAskIncompatible text followed
        // directly by _Verb, with no separator.
        System.String @sMydacDevAskIncompatible = Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.MyDac.Design.Units.MyDesignUtils), "JallaRel.MyDac.Design.MyDesignUtils:sDevAskIncompatible") + LDownloadCommandLineParams;
        System.String @sMydacDevAskNoAddin = Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(JallaRel.MyDac.Design.Units.MyDesignUtils), "JallaRel.MyDac.Design.MyDesignUtils:sDevAskNoAddin") + LDownloadCommandLineParams;
        // The values from here on are fixed literals; only the check parameters and the two prompt
        // suffixes change with VerbCheck.
        System.String @sMydacDevToolsRegistryKey = ("Software\\JallaRel\\mydac");
        System.String @sMydacDevProduct = ("Mydac");
        System.String @sMydacDevHistoryClass = ("MySQLDeveloper");
        System.String @sMydacDevURLWeb = ("www.toolvendor.example/mysqldevtools");
        System.String @sMydacDevDownloadFileName = ("mysqldevbds4dac.exe");
        System.String @sMydacChingParams = LCheckCommandLineParams;
        // Always empty; the only VerbCheck-dependent suffix goes into the two prompt texts.
        System.String @sMydacDownloadParams = "";
        // Arguments must follow the parameter order of SetToolsCheckingParams. Every argument is a
        // string, so a swap would not be caught at compile time.
        JallaRel.Dac.Design.Units.Download.SetToolsCheckingParams(@sMydacDevToolsDownloadCaption, @sMydacDevToolsName, @sMydacVersion, @sMydacDevAskIncompatible, @sMydacDevAskNoAddin, @sMydacDevToolsRegistryKey, @sMydacDevProduct, @sMydacDevHistoryClass, @sMydacDevURLWeb, @sMydacDevDownloadFileName, @sMydacChingParams, @sMydacDownloadParams);
      }

      /// <summary>
      /// Declared virtual rather than override, unlike the factory members of the other meta
      /// classes; it builds a TMyDesignUtilsAlias through its parameterless constructor.
      /// </summary>
      public virtual System.Object __n44d8890f883820620ec58307()
      {
        System.Object result = new TMyDesignUtilsAlias();
        return result;
      }
    }
  
  }
  
  /// <summary>Unit MySPCallFrame</summary>
  [Borland.Delphi.TUnitName("JallaRel.MyDac.Design.MySPCallFrame")]
  public partial class TMySPCallFrame : JallaRel.Dac.Design.TDASPCallFrame
  {
    /// <summary>
    /// Meta class of TMySPCallFrame. It follows the same pattern as above, with the TDASPCallFrame
    /// meta object as parent.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [System.CLSCompliant(false)]
    public new class MetaTMySPCallFrame : JallaRel.Dac.Design.TDASPCallFrame.__n9abb57621a7a9a1c89975021
    {
      /// <summary>
      /// Set once by the class constructor below and never reassigned in this code.
      /// </summary>
      public static MetaTMySPCallFrame Instance;

      public MetaTMySPCallFrame()
      {
        // Handle of the frame type that the factory below produces.
        FInstanceTypeHandle = typeof(TMySPCallFrame).TypeHandle;
        // Parent link taken from the TDASPCallFrame meta class's static
        // __nb235c1e93c71e7796b98d39c member.
        FClassParent = JallaRel.Dac.Design.TDASPCallFrame.__n9abb57621a7a9a1c89975021.__nb235c1e93c71e7796b98d39c;
      }

      static MetaTMySPCallFrame()
      {
        // Assigned first, so it is already set while the frame type's class constructor runs.
        Instance = new MetaTMySPCallFrame();
        // Makes sure TMySPCallFrame's static setup has run before this meta class is used.
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMySPCallFrame).TypeHandle);
      }

      /// <summary>
      /// Builds a new TMySPCallFrame for the given owner component on every call; nothing is
      /// cached.
      /// </summary>
      public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component AOwner)
      {
        System.Object result = new TMySPCallFrame(AOwner);
        return result;
      }
    }

  }
  
  /// <summary>Unit MyParamsFrame</summary>
  [Borland.Delphi.TUnitName("JallaRel.MyDac.Design.MyParamsFrame")]
  public partial class TMyParamsFrame : JallaRel.Dac.Design.TDAParamsFrame
  {
    /// <summary>
    /// Meta class of TMyParamsFrame; its parent is the TDAParamsFrame meta object.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [System.CLSCompliant(false)]
    public new class MetaTMyParamsFrame : JallaRel.Dac.Design.TDAParamsFrame.__n6612461db8282018ef4e69bf
    {
      /// <summary>
      /// Shared meta object, created in the class constructor.
      /// </summary>
      public static MetaTMyParamsFrame Instance;

      public MetaTMyParamsFrame()
      {
        FInstanceTypeHandle = typeof(TMyParamsFrame).TypeHandle;
        // Parent link comes from the TDAParamsFrame meta class's static
        // __nb235c1e93c71e7796b98d39c member.
        FClassParent = JallaRel.Dac.Design.TDAParamsFrame.__n6612461db8282018ef4e69bf.__nb235c1e93c71e7796b98d39c;
      }

      static MetaTMyParamsFrame()
      {
        Instance = new MetaTMyParamsFrame();
        // Runs TMyParamsFrame's class constructor right after Instance is set.
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyParamsFrame).TypeHandle);
      }

      /// <summary>
      /// Owner-based factory, the same shape as the call frame's: a new TMyParamsFrame per call.
      /// </summary>
      public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component AOwner)
      {
        System.Object result = new TMyParamsFrame(AOwner);
        return result;
      }
    }

  }

  /// <summary>Unit MyDesign</summary>
  [Borland.Delphi.TUnitName("JallaRel.MyDac.Design.MyDesign")]
  public partial class TMyConnectionOptionsCharsetEditor : Borland.Vcl.Design.TStringProperty
  {
    /// <summary>
    /// Meta class of the charset property editor; its parent is the TStringProperty meta object.
    /// </summary>
    [System.CLSCompliant(false)]
    [System.Runtime.InteropServices.ComVisible(false)]
    public new class MetaTMyConnectionOptionsCharsetEditor : Borland.Vcl.Design.TStringProperty.__n6641fd3fad43f804001c9f63
    {
      public static MetaTMyConnectionOptionsCharsetEditor Instance;

      public MetaTMyConnectionOptionsCharsetEditor()
      {
        FInstanceTypeHandle = typeof(TMyConnectionOptionsCharsetEditor).TypeHandle;
        // All the string property editors below use this same parent link.
        FClassParent = Borland.Vcl.Design.TStringProperty.__n6641fd3fad43f804001c9f63.__nb235c1e93c71e7796b98d39c;
      }

      static MetaTMyConnectionOptionsCharsetEditor()
      {
        Instance = new MetaTMyConnectionOptionsCharsetEditor();
        // Same ordering as the other meta classes: Instance first, then the outer class
        // constructor.
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyConnectionOptionsCharsetEditor).TypeHandle);
      }

      /// <summary>
      /// Property editor factory: the designer and property count go straight to the editor's
      /// constructor, giving a new editor per call.
      /// </summary>
      public override System.Object __n44d8890f883820620ec58307([System.Runtime.InteropServices.In] Borland.Vcl.Design.IDesigner ADesigner, System.Int32 APropCount)
      {
        System.Object result = new TMyConnectionOptionsCharsetEditor(ADesigner, APropCount);
        return result;
      }
    }

  }

  /// <summary>Unit MyDesign</summary>
  [Borland.Delphi.TUnitName("JallaRel.MyDac.Design.MyDesign")]
  public partial class TMyServerNamePropertyEditor : Borland.Vcl.Design.TStringProperty
  {
    /// <summary>
    /// Meta class of the server name property editor, with the same TStringProperty parent.
    /// </summary>
    [System.CLSCompliant(false)]
    [System.Runtime.InteropServices.ComVisible(false)]
    public new class MetaTMyServerNamePropertyEditor : Borland.Vcl.Design.TStringProperty.__n6641fd3fad43f804001c9f63
    {
      public static MetaTMyServerNamePropertyEditor Instance;

      public MetaTMyServerNamePropertyEditor()
      {
        FInstanceTypeHandle = typeof(TMyServerNamePropertyEditor).TypeHandle;
        FClassParent = Borland.Vcl.Design.TStringProperty.__n6641fd3fad43f804001c9f63.__nb235c1e93c71e7796b98d39c;
      }

      static MetaTMyServerNamePropertyEditor()
      {
        // Instance is ready before the outer class constructor runs.
        Instance = new MetaTMyServerNamePropertyEditor();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyServerNamePropertyEditor).TypeHandle);
      }

      /// <summary>
      /// Returns a new TMyServerNamePropertyEditor for the given designer and property count.
      /// </summary>
      public override System.Object __n44d8890f883820620ec58307([System.Runtime.InteropServices.In] Borland.Vcl.Design.IDesigner ADesigner, System.Int32 APropCount)
      {
        System.Object result = new TMyServerNamePropertyEditor(ADesigner, APropCount);
        return result;
      }
    }

  }
  
  /// <summary>Unit MyDesign</summary>
  [Borland.Delphi.TUnitName("JallaRel.MyDac.Design.MyDesign")]
  public partial class TPemFileNameProperty : Borland.Vcl.Design.TStringProperty
  {
    /// <summary>
    /// Meta class of the PEM file name property editor, again with a TStringProperty parent.
    /// </summary>
    [System.CLSCompliant(false)]
    [System.Runtime.InteropServices.ComVisible(false)]
    public new class MetaTPemFileNameProperty : Borland.Vcl.Design.TStringProperty.__n6641fd3fad43f804001c9f63
    {
      public static MetaTPemFileNameProperty Instance;

      public MetaTPemFileNameProperty()
      {
        FInstanceTypeHandle = typeof(TPemFileNameProperty).TypeHandle;
        FClassParent = Borland.Vcl.Design.TStringProperty.__n6641fd3fad43f804001c9f63.__nb235c1e93c71e7796b98d39c;
      }

      static MetaTPemFileNameProperty()
      {
        // Created once per application domain, on first use of this meta class.
        Instance = new MetaTPemFileNameProperty();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TPemFileNameProperty).TypeHandle);
      }

      /// <summary>
      /// Each call builds a separate TPemFileNameProperty.
      /// </summary>
      public override System.Object __n44d8890f883820620ec58307([System.Runtime.InteropServices.In] Borland.Vcl.Design.IDesigner ADesigner, System.Int32 APropCount)
      {
        System.Object result = new TPemFileNameProperty(ADesigner, APropCount);
        return result;
      }
    }

  }

  /// <summary>Unit MyDesign</summary>
  [Borland.Delphi.TUnitName("JallaRel.MyDac.Design.MyDesign")]
  public partial class TMyLoaderTableNameEditor : Borland.Vcl.Design.TStringProperty
  {
    /// <summary>
    /// Meta class of the loader table name editor, with a TStringProperty parent.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [System.CLSCompliant(false)]
    public new class MetaTMyLoaderTableNameEditor : Borland.Vcl.Design.TStringProperty.__n6641fd3fad43f804001c9f63
    {
      public static MetaTMyLoaderTableNameEditor Instance;

      public MetaTMyLoaderTableNameEditor()
      {
        FInstanceTypeHandle = typeof(TMyLoaderTableNameEditor).TypeHandle;
        FClassParent = Borland.Vcl.Design.TStringProperty.__n6641fd3fad43f804001c9f63.__nb235c1e93c71e7796b98d39c;
      }

      static MetaTMyLoaderTableNameEditor()
      {
        Instance = new MetaTMyLoaderTableNameEditor();
        // Forces the editor type's static constructor after Instance is set.
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyLoaderTableNameEditor).TypeHandle);
      }

      /// <summary>
      /// Factory with the same designer and property count signature as the other string editors.
      /// </summary>
      public override System.Object __n44d8890f883820620ec58307([System.Runtime.InteropServices.In] Borland.Vcl.Design.IDesigner ADesigner, System.Int32 APropCount)
      {
        System.Object result = new TMyLoaderTableNameEditor(ADesigner, APropCount);
        return result;
      }
    }

  }

  /// <summary>Unit MyDesign</summary>
  [Borland.Delphi.TUnitName("JallaRel.MyDac.Design.MyDesign")]
  public partial class TMyTableNamesEditor : Borland.Vcl.Design.TStringProperty
  {
    /// <summary>
    /// Meta class of the table names editor, with a TStringProperty parent.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [System.CLSCompliant(false)]
    public new class MetaTMyTableNamesEditor : Borland.Vcl.Design.TStringProperty.__n6641fd3fad43f804001c9f63
    {
      public static MetaTMyTableNamesEditor Instance;

      public MetaTMyTableNamesEditor()
      {
        FInstanceTypeHandle = typeof(TMyTableNamesEditor).TypeHandle;
        FClassParent = Borland.Vcl.Design.TStringProperty.__n6641fd3fad43f804001c9f63.__nb235c1e93c71e7796b98d39c;
      }

      static MetaTMyTableNamesEditor()
      {
        // Static instance shared by every user of this meta class.
        Instance = new MetaTMyTableNamesEditor();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyTableNamesEditor).TypeHandle);
      }

      /// <summary>
      /// Builds a new TMyTableNamesEditor per call.
      /// </summary>
      public override System.Object __n44d8890f883820620ec58307([System.Runtime.InteropServices.In] Borland.Vcl.Design.IDesigner ADesigner, System.Int32 APropCount)
      {
        System.Object result = new TMyTableNamesEditor(ADesigner, APropCount);
        return result;
      }
    }

  }

  /// <summary>Unit MyDesign</summary>
  [Borland.Delphi.TUnitName("JallaRel.MyDac.Design.MyDesign")]
  public partial class TMyStoredProcNamesEditor : Borland.Vcl.Design.TStringProperty
  {
    /// <summary>
    /// Meta class of the stored procedure names editor, with a TStringProperty parent.
    /// </summary>
    [System.CLSCompliant(false)]
    [System.Runtime.InteropServices.ComVisible(false)]
    public new class MetaTMyStoredProcNamesEditor : Borland.Vcl.Design.TStringProperty.__n6641fd3fad43f804001c9f63
    {
      public static MetaTMyStoredProcNamesEditor Instance;

      public MetaTMyStoredProcNamesEditor()
      {
        FInstanceTypeHandle = typeof(TMyStoredProcNamesEditor).TypeHandle;
        FClassParent = Borland.Vcl.Design.TStringProperty.__n6641fd3fad43f804001c9f63.__nb235c1e93c71e7796b98d39c;
      }

      static MetaTMyStoredProcNamesEditor()
      {
        // Same two-step static setup as the other meta classes.
        Instance = new MetaTMyStoredProcNamesEditor();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyStoredProcNamesEditor).TypeHandle);
      }

      /// <summary>
      /// Returns a fresh TMyStoredProcNamesEditor.
      /// </summary>
      public override System.Object __n44d8890f883820620ec58307([System.Runtime.InteropServices.In] Borland.Vcl.Design.IDesigner ADesigner, System.Int32 APropCount)
      {
        System.Object result = new TMyStoredProcNamesEditor(ADesigner, APropCount);
        return result;
      }
    }

  }

  /// <summary>Unit MyDesign</summary>
  [Borland.Delphi.TUnitName("JallaRel.MyDac.Design.MyDesign")]
  public partial class TMyTableOptionsHandlerIndexEditor : Borland.Vcl.Design.TStringProperty
  {
    /// <summary>
    /// Meta class of the table options handler index editor, with a TStringProperty parent.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [System.CLSCompliant(false)]
    public new class MetaTMyTableOptionsHandlerIndexEditor : Borland.Vcl.Design.TStringProperty.__n6641fd3fad43f804001c9f63
    {
      public static MetaTMyTableOptionsHandlerIndexEditor Instance;

      public MetaTMyTableOptionsHandlerIndexEditor()
      {
        FInstanceTypeHandle = typeof(TMyTableOptionsHandlerIndexEditor).TypeHandle;
        FClassParent = Borland.Vcl.Design.TStringProperty.__n6641fd3fad43f804001c9f63.__nb235c1e93c71e7796b98d39c;
      }

      static MetaTMyTableOptionsHandlerIndexEditor()
      {
        // Set before the editor's class constructor is forced.
        Instance = new MetaTMyTableOptionsHandlerIndexEditor();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyTableOptionsHandlerIndexEditor).TypeHandle);
      }

      /// <summary>
      /// New editor per call, built from the designer and property count.
      /// </summary>
      public override System.Object __n44d8890f883820620ec58307([System.Runtime.InteropServices.In] Borland.Vcl.Design.IDesigner ADesigner, System.Int32 APropCount)
      {
        System.Object result = new TMyTableOptionsHandlerIndexEditor(ADesigner, APropCount);
        return result;
      }
    }
  }
  
  /// <summary>Unit MyDesign</summary>
  [Borland.Delphi.TUnitName("JallaRel.MyDac.Design.MyDesign")]
  public partial class TMyConnectDialogPropertyEditor : Borland.Vcl.Design.TComponentProperty
  {
    /// <summary>
    /// Meta class of the connect dialog property editor. Unlike the string editors, its parent is
    /// the TComponentProperty meta object.
    /// </summary>
    [System.CLSCompliant(false)]
    [System.Runtime.InteropServices.ComVisible(false)]
    public new class MetaTMyConnectDialogPropertyEditor : Borland.Vcl.Design.TComponentProperty.__ncc4651bb5b82fe1977a8be62
    {
      public static MetaTMyConnectDialogPropertyEditor Instance;

      public MetaTMyConnectDialogPropertyEditor()
      {
        FInstanceTypeHandle = typeof(TMyConnectDialogPropertyEditor).TypeHandle;
        // Parent link comes from TComponentProperty's meta class rather than TStringProperty's.
        FClassParent = Borland.Vcl.Design.TComponentProperty.__ncc4651bb5b82fe1977a8be62.__nb235c1e93c71e7796b98d39c;
      }

      static MetaTMyConnectDialogPropertyEditor()
      {
        Instance = new MetaTMyConnectDialogPropertyEditor();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyConnectDialogPropertyEditor).TypeHandle);
      }

      /// <summary>
      /// Same factory signature as the string editors, producing a TMyConnectDialogPropertyEditor.
      /// </summary>
      public override System.Object __n44d8890f883820620ec58307([System.Runtime.InteropServices.In] Borland.Vcl.Design.IDesigner ADesigner, System.Int32 APropCount)
      {
        System.Object result = new TMyConnectDialogPropertyEditor(ADesigner, APropCount);
        return result;
      }
    }

  }
  
  /// <summary>Unit MyDesign</summary>
  [Borland.Delphi.TUnitName("JallaRel.MyDac.Design.MyDesign")]
  public partial class TMyConnectionEditor : JallaRel.Dac.Design.TDAConnectionEditor
  {
    /// <summary>
    /// Meta class of the connection component editor, with the TDAConnectionEditor meta object as
    /// parent.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [System.CLSCompliant(false)]
    public new class MetaTMyConnectionEditor : JallaRel.Dac.Design.TDAConnectionEditor.__n0daa8078b322c64f4b5bb2ef
    {
      public static MetaTMyConnectionEditor Instance;

      public MetaTMyConnectionEditor()
      {
        FInstanceTypeHandle = typeof(TMyConnectionEditor).TypeHandle;
        FClassParent = JallaRel.Dac.Design.TDAConnectionEditor.__n0daa8078b322c64f4b5bb2ef.__nb235c1e93c71e7796b98d39c;
      }

      static MetaTMyConnectionEditor()
      {
        Instance = new MetaTMyConnectionEditor();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyConnectionEditor).TypeHandle);
      }

      /// <summary>
      /// Component editor factories take the edited component and the designer, not a property
      /// count.
      /// </summary>
      public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner)
      {
        System.Object result = new TMyConnectionEditor(AComponent, ADesigner);
        return result;
      }
    }

  }

  /// <summary>Unit MyDesign</summary>
  [Borland.Delphi.TUnitName("JallaRel.MyDac.Design.MyDesign")]
  public partial class TMyCommandEditor : JallaRel.Dac.Design.TDASQLEditor
  {
    /// <summary>
    /// Meta class of the command editor; its parent is the TDASQLEditor meta object.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [System.CLSCompliant(false)]
    public new class MetaTMyCommandEditor : JallaRel.Dac.Design.TDASQLEditor.__n70c85409aa0a74fa862f86b4
    {
      public static MetaTMyCommandEditor Instance;

      public MetaTMyCommandEditor()
      {
        FInstanceTypeHandle = typeof(TMyCommandEditor).TypeHandle;
        FClassParent = JallaRel.Dac.Design.TDASQLEditor.__n70c85409aa0a74fa862f86b4.__nb235c1e93c71e7796b98d39c;
      }

      static MetaTMyCommandEditor()
      {
        Instance = new MetaTMyCommandEditor();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyCommandEditor).TypeHandle);
      }

      /// <summary>
      /// Builds a TMyCommandEditor for the given component and designer.
      /// </summary>
      public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner)
      {
        System.Object result = new TMyCommandEditor(AComponent, ADesigner);
        return result;
      }
    }

  }
  
  /// <summary>Unit MyDesign</summary>
  [Borland.Delphi.TUnitName("JallaRel.MyDac.Design.MyDesign")]
  public partial class TMyDataSetEditor : JallaRel.Dac.Design.TDADataSetEditor
  {
    /// <summary>
    /// Meta class of the data set editor. The query, table and stored procedure editor meta classes
    /// below derive from it.
    /// </summary>
    [System.CLSCompliant(false)]
    [System.Runtime.InteropServices.ComVisible(false)]
    public new class MetaTMyDataSetEditor : JallaRel.Dac.Design.TDADataSetEditor.__n996631667d4a9131ecb5a1e4
    {
      public static MetaTMyDataSetEditor Instance;

      public MetaTMyDataSetEditor()
      {
        FInstanceTypeHandle = typeof(TMyDataSetEditor).TypeHandle;
        FClassParent = JallaRel.Dac.Design.TDADataSetEditor.__n996631667d4a9131ecb5a1e4.__nb235c1e93c71e7796b98d39c;
      }

      static MetaTMyDataSetEditor()
      {
        // The derived meta classes read this field as their parent link.
        Instance = new MetaTMyDataSetEditor();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyDataSetEditor).TypeHandle);
      }

      /// <summary>
      /// Returns a new TMyDataSetEditor for the component and designer.
      /// </summary>
      public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner)
      {
        System.Object result = new TMyDataSetEditor(AComponent, ADesigner);
        return result;
      }
    }

  }
  
  /// <summary>Unit MyDesign</summary>
  [Borland.Delphi.TUnitName("JallaRel.MyDac.Design.MyDesign")]
  public partial class TMyQueryEditor : TMyDataSetEditor
  {
    /// <summary>
    /// Meta class of the query editor. It derives from the data set editor's meta class, so its
    /// parent link is that class's Instance.
    /// </summary>
    [System.CLSCompliant(false)]
    [System.Runtime.InteropServices.ComVisible(false)]
    public new class MetaTMyQueryEditor : TMyDataSetEditor.MetaTMyDataSetEditor
    {
      /// <summary>
      /// new hides the inherited Instance, so MetaTMyQueryEditor.Instance and
      /// MetaTMyDataSetEditor.Instance are separate objects.
      /// </summary>
      public static new MetaTMyQueryEditor Instance;

      public MetaTMyQueryEditor()
      {
        FInstanceTypeHandle = typeof(TMyQueryEditor).TypeHandle;
        // Reading MetaTMyDataSetEditor.Instance runs that class's constructor if it has not run
        // yet, so the parent exists when the link is taken.
        FClassParent = TMyDataSetEditor.MetaTMyDataSetEditor.Instance;
      }

      static MetaTMyQueryEditor()
      {
        Instance = new MetaTMyQueryEditor();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyQueryEditor).TypeHandle);
      }

      /// <summary>
      /// Overrides the data set editor's factory so the designer gets a TMyQueryEditor instead.
      /// </summary>
      public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner)
      {
        System.Object result = new TMyQueryEditor(AComponent, ADesigner);
        return result;
      }
    }

  }

  /// <summary>Unit MyDesign</summary>
  [Borland.Delphi.TUnitName("JallaRel.MyDac.Design.MyDesign")]
  public partial class TMyTableEditor : TMyDataSetEditor
  {
    /// <summary>
    /// Meta class of the table editor, with the same parent arrangement as the query editor.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [System.CLSCompliant(false)]
    public new class MetaTMyTableEditor : TMyDataSetEditor.MetaTMyDataSetEditor
    {
      /// <summary>
      /// Hides the base Instance; each derived meta class keeps its own.
      /// </summary>
      public static new MetaTMyTableEditor Instance;

      public MetaTMyTableEditor()
      {
        FInstanceTypeHandle = typeof(TMyTableEditor).TypeHandle;
        // Parent is the data set editor's meta object, which is set up on first access.
        FClassParent = TMyDataSetEditor.MetaTMyDataSetEditor.Instance;
      }

      static MetaTMyTableEditor()
      {
        Instance = new MetaTMyTableEditor();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyTableEditor).TypeHandle);
      }

      /// <summary>
      /// Returns a TMyTableEditor rather than the base data set editor.
      /// </summary>
      public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner)
      {
        System.Object result = new TMyTableEditor(AComponent, ADesigner);
        return result;
      }
    }
  }
  
  /// <summary>Unit MyDesign</summary>
  [Borland.Delphi.TUnitName("JallaRel.MyDac.Design.MyDesign")]
  public partial class TMyStoredProcEditor : TMyDataSetEditor
  {
    /// <summary>
    /// Meta class of the stored procedure editor, the third meta class derived from the data set
    /// editor's.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [System.CLSCompliant(false)]
    public new class MetaTMyStoredProcEditor : TMyDataSetEditor.MetaTMyDataSetEditor
    {
      /// <summary>
      /// A separate static field from MetaTMyDataSetEditor.Instance, created by this class's own
      /// constructor.
      /// </summary>
      public static new MetaTMyStoredProcEditor Instance;

      public MetaTMyStoredProcEditor()
      {
        FInstanceTypeHandle = typeof(TMyStoredProcEditor).TypeHandle;
        // Same parent link as the query and table editors.
        FClassParent = TMyDataSetEditor.MetaTMyDataSetEditor.Instance;
      }

      static MetaTMyStoredProcEditor()
      {
        Instance = new MetaTMyStoredProcEditor();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyStoredProcEditor).TypeHandle);
      }

      /// <summary>
      /// Produces a TMyStoredProcEditor for the given component and designer; a new editor on every
      /// call.
      /// </summary>
      public override System.Object __n44d8890f883820620ec58307(System.ComponentModel.Component AComponent, Borland.Vcl.Design.IDesigner ADesigner)
      {
        System.Object result = new TMyStoredProcEditor(AComponent, ADesigner);
        return result;
      }
    }

  }
}
