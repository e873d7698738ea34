/*
 * Declares one nested factory per type, across the OLE DB access, connection pool, MS access and
 * SQL monitor units. Every factory has the same shape. A static constructor creates the single
 * Instance once and then forces the outer type's static constructor to run. The instance
 * constructor stores the outer type's handle in FInstanceTypeHandle and, when the base is a typed
 * factory, stores that factory's Instance in FClassParent. CreateInstance methods pass their
 * arguments straight to a matching constructor of the outer type. Factories deriving from
 * ObjectFactoryBase set no parent.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac;

namespace JallaRel.Sdac
{
  [TUnitNameAttribute("JallaRel.Sdac.OLEDBAccess")]
  public partial class TOLEDBParamDesc: TParamDesc
  {
    /// <summary>
    /// Builds TOLEDBParamDesc objects through the parameterless constructor, with the base
    /// TParamDesc factory as parent.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [CLSCompliant(false)]
  public class ParamDescFactory: TParamDesc.ParamDescFactoryBase
    {
      /// <summary>
      /// Hides the inherited Instance field, so code that reads Instance through
      /// TParamDesc.ParamDescFactoryBase gets the base factory, not this one.
      /// </summary>
      public static new ParamDescFactory Instance;

      public ParamDescFactory()
      {
        FInstanceTypeHandle = typeof(TOLEDBParamDesc).TypeHandle;
        // The base factory's Instance is read while this factory's static constructor is running,
        // so the parent stored is whatever that field holds at that moment.
        FClassParent = TParamDesc.ParamDescFactoryBase.Instance;
      }
      
      static ParamDescFactory()
      {
        Instance = new ParamDescFactory();
        // This comes after the assignment above, so any static code in TOLEDBParamDesc that reads
        // ParamDescFactory.Instance sees it already set.
        RuntimeHelpers.RunClassConstructor(typeof(TOLEDBParamDesc).TypeHandle);
      }
      
      public override System.Object CreateInstance()
      {
        return new TOLEDBParamDesc();
      }
    }
  }

  [TUnitNameAttribute("JallaRel.Sdac.OLEDBAccess")]
  public partial class EOLEDBError: EDAError, System.IDisposable
  {
    /// <summary>
    /// Builds EOLEDBError exceptions from an error code and a message; MSErrorFactory below derives
    /// from this factory and takes its Instance as parent.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [CLSCompliant(false)]
  public class OLEDBErrorFactory: EDAError.ErrorFactoryBase
    {
      public static new OLEDBErrorFactory Instance;

      public OLEDBErrorFactory()
      {
        FInstanceTypeHandle = typeof(EOLEDBError).TypeHandle;
        FClassParent = EDAError.ErrorFactoryBase.Instance;
      }
      
      static OLEDBErrorFactory()
      {
        Instance = new OLEDBErrorFactory();
        RuntimeHelpers.RunClassConstructor(typeof(EOLEDBError).TypeHandle);
      }
      
      /// <summary>
      /// MSErrorFactory hides this method with new, so a call through an OLEDBErrorFactory
      /// reference builds an EOLEDBError even when the object is an MSErrorFactory.
      /// </summary>
      public virtual System.Object CreateInstance(System.Int32 ErrorCode, string Msg)
      {
        System.Object Result = new EOLEDBError(ErrorCode, Msg);
        return Result;
      }
    }
  }

  [TUnitNameAttribute("JallaRel.Sdac.OLEDBAccess")]
  public partial class TOLEDBErrors: System.IDisposable
  {
    /// <summary>
    /// Builds TOLEDBErrors through the parameterless constructor; as an ObjectFactoryBase
    /// descendant it records only the type handle and links to no parent factory.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [CLSCompliant(false)]
  public class OLEDBErrorsFactory: ObjectFactoryBase
    {
      public static new OLEDBErrorsFactory Instance;

      public OLEDBErrorsFactory()
      {
        FInstanceTypeHandle = typeof(TOLEDBErrors).TypeHandle;
      }
      
      static OLEDBErrorsFactory()
      {
        Instance = new OLEDBErrorsFactory();
        RuntimeHelpers.RunClassConstructor(typeof(TOLEDBErrors).TypeHandle);
      }
      
      public virtual System.Object CreateInstance()
      {
        return new TOLEDBErrors();
      }
    }
  }

  [TUnitNameAttribute("JallaRel.Sdac.OLEDBAccess")]
  public partial class EMSError: EOLEDBError
  {
    /// <summary>
    /// Builds EMSError exceptions either from server error details plus an OLE DB code and message,
    /// or from a code and message alone; its parent is OLEDBErrorFactory.Instance.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [CLSCompliant(false)]
  public class MSErrorFactory: EOLEDBError.OLEDBErrorFactory
    {
      public static new MSErrorFactory Instance;

      public MSErrorFactory()
      {
        FInstanceTypeHandle = typeof(EMSError).TypeHandle;
        FClassParent = EOLEDBError.OLEDBErrorFactory.Instance;
      }
      
      static MSErrorFactory()
      {
        Instance = new MSErrorFactory();
        RuntimeHelpers.RunClassConstructor(typeof(EMSError).TypeHandle);
      }
      
      /// <summary>
      /// Passes the SSERRORINFO value, OLEDBErrorCode and Msg unchanged to EMSError's
      /// three-argument constructor; OLEDBErrorFactory has no overload with this signature.
      /// </summary>
      public virtual System.Object CreateInstance([In] SSERRORINFO pServerErrorInfo, System.Int32 OLEDBErrorCode, string Msg)
      {
        System.Object Result = new EMSError(pServerErrorInfo, OLEDBErrorCode, Msg);
        return Result;
      }
      
      /// <summary>
      /// Reached only through an MSErrorFactory-typed reference, because new hides the parent's
      /// two-argument version instead of overriding it.
      /// </summary>
      public new virtual System.Object CreateInstance(System.Int32 ErrorCode, string Msg)
      {
        System.Object Result = new EMSError(ErrorCode, Msg);
        return Result;
      }
    }
  }

  [TUnitNameAttribute("JallaRel.Sdac.OLEDBAccess")]
  public partial class TExecuteThread: TCRThread
  {
    /// <summary>
    /// Builds TExecuteThread objects bound to a TCRThreadWrapper owner, with the base TCRThread
    /// factory as parent.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [CLSCompliant(false)]
  public class ExecuteThreadFactory: TCRThread.ThreadFactoryBase
    {
      public static new ExecuteThreadFactory Instance;

      public ExecuteThreadFactory()
      {
        FInstanceTypeHandle = typeof(TExecuteThread).TypeHandle;
        FClassParent = TCRThread.ThreadFactoryBase.Instance;
      }
      
      static ExecuteThreadFactory()
      {
        Instance = new ExecuteThreadFactory();
        RuntimeHelpers.RunClassConstructor(typeof(TExecuteThread).TypeHandle);
      }
      
      /// <summary>
      /// Because this is an override, a call through a TCRThread.ThreadFactoryBase reference that
      /// holds this factory still produces a TExecuteThread.
      /// </summary>
      public override System.Object CreateInstance(TCRThreadWrapper Owner)
      {
        System.Object Result = new TExecuteThread(Owner);
        return Result;
      }
    }
  }

  [TUnitNameAttribute("JallaRel.Sdac.OLEDBAccess")]
  public partial class TOLEDBConnection: TCRConnection
  {
    /// <summary>
    /// Builds TOLEDBConnection objects through the parameterless constructor; its parent is
    /// TCRConnection.OLEDBConnectionFactoryBase.Instance.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [CLSCompliant(false)]
  public class OLEDBConnectionFactory: TCRConnection.OLEDBConnectionFactoryBase
    {
      public static new OLEDBConnectionFactory Instance;

      public OLEDBConnectionFactory()
      {
        FInstanceTypeHandle = typeof(TOLEDBConnection).TypeHandle;
        FClassParent = TCRConnection.OLEDBConnectionFactoryBase.Instance;
      }
      
      static OLEDBConnectionFactory()
      {
        Instance = new OLEDBConnectionFactory();
        RuntimeHelpers.RunClassConstructor(typeof(TOLEDBConnection).TypeHandle);
      }
      
      public override System.Object CreateInstance()
      {
        return new TOLEDBConnection();
      }
    }
  }

  [TUnitNameAttribute("JallaRel.Sdac.OLEDBAccess")]
  public partial class TOLEDBTableInfo: TCRTableInfo
  {
    /// <summary>
    /// Builds TOLEDBTableInfo objects for a TCRTablesInfo owner, and also reports the pair of
    /// characters that enclose identifiers.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [CLSCompliant(false)]
  public class TableInfoFactory: TCRTableInfo.TableInfoFactoryBase
    {
      public static new TableInfoFactory Instance;

      public TableInfoFactory()
      {
        FInstanceTypeHandle = typeof(TOLEDBTableInfo).TypeHandle;
        FClassParent = TCRTableInfo.TableInfoFactoryBase.Instance;
      }
      
      static TableInfoFactory()
      {
        Instance = new TableInfoFactory();
        RuntimeHelpers.RunClassConstructor(typeof(TOLEDBTableInfo).TypeHandle);
      }
      
      /// <summary>
      /// The left and right characters differ, so they cannot be swapped. For example, the name
      /// Order Details is framed as [Order Details], the bracket form SQL Server uses for
      /// identifiers.
      /// </summary>
      public override System.Char LeftQuote()
      {
        System.Char Result = '[';
        return Result;
      }
      
      public override System.Char RightQuote()
      {
        System.Char Result = ']';
        return Result;
      }
      
      /// <summary>
      /// Overridden, so the owner-taking creation call made through the base TCRTableInfo factory
      /// also yields the OLE DB table info.
      /// </summary>
      public override System.Object CreateInstance(TCRTablesInfo Owner)
      {
        System.Object Result = new TOLEDBTableInfo(Owner);
        return Result;
      }
    }
  }

  [TUnitNameAttribute("JallaRel.Sdac.OLEDBAccess")]
  public partial class TOLEDBCommand: TCRCommand
  {
    /// <summary>
    /// Builds TOLEDBCommand objects through the parameterless constructor, with the TCRCommand
    /// factory as parent.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [CLSCompliant(false)]
  public class CommandFactory: TCRCommand.CommandFactoryBase
    {
      public static new CommandFactory Instance;

      public CommandFactory()
      {
        FInstanceTypeHandle = typeof(TOLEDBCommand).TypeHandle;
        FClassParent = TCRCommand.CommandFactoryBase.Instance;
      }
      
      static CommandFactory()
      {
        Instance = new CommandFactory();
        RuntimeHelpers.RunClassConstructor(typeof(TOLEDBCommand).TypeHandle);
      }
      
      public override System.Object CreateInstance()
      {
        return new TOLEDBCommand();
      }
    }
  }
  
  [TUnitNameAttribute("JallaRel.Sdac.OLEDBAccess")]
  public partial class TOLEDBPropertiesSet: System.IDisposable
  {
    /// <summary>
    /// Builds TOLEDBPropertiesSet objects for one connection and one property-set GUID; as an
    /// ObjectFactoryBase descendant it sets no parent.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [CLSCompliant(false)]
  public class PropertiesSetFactory: ObjectFactoryBase
    {
      public static new PropertiesSetFactory Instance;

      public PropertiesSetFactory()
      {
        FInstanceTypeHandle = typeof(TOLEDBPropertiesSet).TypeHandle;
      }
      
      static PropertiesSetFactory()
      {
        Instance = new PropertiesSetFactory();
        RuntimeHelpers.RunClassConstructor(typeof(TOLEDBPropertiesSet).TypeHandle);
      }
      
      /// <summary>
      /// Connection and GuidPropertySet go to the constructor exactly as given; the factory does no
      /// checks of its own on either value.
      /// </summary>
      public virtual System.Object CreateInstance(TOLEDBConnection Connection, [In] Guid GuidPropertySet)
      {
        System.Object Result = new TOLEDBPropertiesSet(Connection, GuidPropertySet);
        return Result;
      }
    }
  }

  internal partial class BlobStream: ISequentialStream, System.IDisposable
  {
    /// <summary>
    /// Builds BlobStream objects, which implement ISequentialStream and are constructed from a
    /// TBlob together with the StreamList passed in.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [CLSCompliant(false)]
  public class BlobStreamFactory: ObjectFactoryBase
    {
      public static new BlobStreamFactory Instance;

      public BlobStreamFactory()
      {
        FInstanceTypeHandle = typeof(BlobStream).TypeHandle;
      }
      
      static BlobStreamFactory()
      {
        Instance = new BlobStreamFactory();
        RuntimeHelpers.RunClassConstructor(typeof(BlobStream).TypeHandle);
      }
      
      public virtual System.Object CreateInstance(TBlob Blob, TList StreamList)
      {
        System.Object Result = new BlobStream(Blob, StreamList);
        return Result;
      }
    }
  }
  
  internal partial class BigIntegerHandle: System.IDisposable
  {
    /// <summary>
    /// Builds BigIntegerHandle objects from a raw pointer and an Allocate flag; both are forwarded
    /// unchanged, and the factory neither reads the pointer nor acts on the flag.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [CLSCompliant(false)]
  public class BigIntegerHandleFactory: ObjectFactoryBase
    {
      public static new BigIntegerHandleFactory Instance;

      public BigIntegerHandleFactory()
      {
        FInstanceTypeHandle = typeof(BigIntegerHandle).TypeHandle;
      }
      
      static BigIntegerHandleFactory()
      {
        Instance = new BigIntegerHandleFactory();
        RuntimeHelpers.RunClassConstructor(typeof(BigIntegerHandle).TypeHandle);
      }
      
      public virtual System.Object CreateInstance(IntPtr BigIntegerPtr, System.Boolean Allocate)
      {
        System.Object Result = new BigIntegerHandle(BigIntegerPtr, Allocate);
        return Result;
      }
    }
  }

  internal partial class SupportObject
  {
    /// <summary>
    /// Builds SupportObject instances through the parameterless constructor; it records the type
    /// handle only and links to no parent.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [CLSCompliant(false)]
  public class SupportObjectFactory: ObjectFactoryBase
    {
      public static new SupportObjectFactory Instance;

      public SupportObjectFactory()
      {
        FInstanceTypeHandle = typeof(SupportObject).TypeHandle;
      }
      
      static SupportObjectFactory()
      {
        Instance = new SupportObjectFactory();
        RuntimeHelpers.RunClassConstructor(typeof(SupportObject).TypeHandle);
      }
      
      public virtual System.Object CreateInstance()
      {
        return new SupportObject();
      }
    }
  }
  
  [TUnitNameAttribute("JallaRel.Sdac.OLEDBAccess")]
  public partial class TOLEDBFieldDesc: TCRFieldDesc
  {
    /// <summary>
    /// Builds TOLEDBFieldDesc objects; the override lets the parameterless call on the base
    /// TCRFieldDesc factory produce the OLE DB field description.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [CLSCompliant(false)]
  public class FieldDescFactory: TCRFieldDesc.FieldDescFactoryBase
    {
      public static new FieldDescFactory Instance;

      public FieldDescFactory()
      {
        FInstanceTypeHandle = typeof(TOLEDBFieldDesc).TypeHandle;
        FClassParent = TCRFieldDesc.FieldDescFactoryBase.Instance;
      }
      
      static FieldDescFactory()
      {
        Instance = new FieldDescFactory();
        RuntimeHelpers.RunClassConstructor(typeof(TOLEDBFieldDesc).TypeHandle);
      }
      
      public override System.Object CreateInstance()
      {
        return new TOLEDBFieldDesc();
      }
    }
  }

  [TUnitNameAttribute("JallaRel.Sdac.OLEDBAccess")]
  public partial class TOLEDBPropertiesGet: System.IDisposable
  {
    /// <summary>
    /// Same shape as PropertiesSetFactory: it builds TOLEDBPropertiesGet from a connection and a
    /// property-set GUID and links to no parent factory.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [CLSCompliant(false)]
  public class PropertiesGetFactory: ObjectFactoryBase
    {
      public static new PropertiesGetFactory Instance;

      public PropertiesGetFactory()
      {
        FInstanceTypeHandle = typeof(TOLEDBPropertiesGet).TypeHandle;
      }
      
      static PropertiesGetFactory()
      {
        Instance = new PropertiesGetFactory();
        RuntimeHelpers.RunClassConstructor(typeof(TOLEDBPropertiesGet).TypeHandle);
      }
      
      public virtual System.Object CreateInstance(TOLEDBConnection Connection, [In] Guid GuidPropertySet)
      {
        System.Object Result = new TOLEDBPropertiesGet(Connection, GuidPropertySet);
        return Result;
      }
    }
  }

  [TUnitNameAttribute("JallaRel.Sdac.MSConnectionPool")]
  public partial class TMSConnectionPoolManager: TCRConnectionPoolManager
  {
    /// <summary>
    /// Builds TMSConnectionPoolManager objects with TCRConnectionPoolManager's factory as parent.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [CLSCompliant(false)]
  public class PoolManagerFactory: TCRConnectionPoolManager.PoolManagerFactoryBase
    {
      public static new PoolManagerFactory Instance;

      public PoolManagerFactory()
      {
        FInstanceTypeHandle = typeof(TMSConnectionPoolManager).TypeHandle;
        FClassParent = TCRConnectionPoolManager.PoolManagerFactoryBase.Instance;
      }
      
      static PoolManagerFactory()
      {
        Instance = new PoolManagerFactory();
        RuntimeHelpers.RunClassConstructor(typeof(TMSConnectionPoolManager).TypeHandle);
      }
      
      /// <summary>
      /// This is new virtual, so a call through a TCRConnectionPoolManager.PoolManagerFactoryBase
      /// reference runs the base version, not this one.
      /// </summary>
      public new virtual System.Object CreateInstance()
      {
        return new TMSConnectionPoolManager();
      }
    }
  }

  [TUnitNameAttribute("JallaRel.Sdac.MSConnectionPool")]
  public partial class TMSLocalConnectionPool: TCRLocalConnectionPool
  {
    /// <summary>
    /// Builds a TMSLocalConnectionPool for a given pool manager and set of connection parameters,
    /// forwarding both unchanged.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [CLSCompliant(false)]
  public class LocalConnectionPoolFactory: TCRLocalConnectionPool.LocalConnectionPoolFactoryBase
    {
      public static new LocalConnectionPoolFactory Instance;

      public LocalConnectionPoolFactory()
      {
        FInstanceTypeHandle = typeof(TMSLocalConnectionPool).TypeHandle;
        FClassParent = TCRLocalConnectionPool.LocalConnectionPoolFactoryBase.Instance;
      }
      
      static LocalConnectionPoolFactory()
      {
        Instance = new LocalConnectionPoolFactory();
        RuntimeHelpers.RunClassConstructor(typeof(TMSLocalConnectionPool).TypeHandle);
      }
      
      /// <summary>
      /// As an override, the base factory's two-argument call also yields this pool type when made
      /// on this factory.
      /// </summary>
      public override System.Object CreateInstance(TCRConnectionPoolManager Manager, TCRConnectionParameters ConnectionParameters)
      {
        System.Object Result = new TMSLocalConnectionPool(Manager, ConnectionParameters);
        return Result;
      }
    }
  }

  [TUnitNameAttribute("JallaRel.Sdac.MSConnectionPool")]
  public partial class TMSConnectionParameters: TCRConnectionParameters
  {
    /// <summary>
    /// Builds TMSConnectionParameters through the parameterless constructor, with the base
    /// TCRConnectionParameters factory as parent.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [CLSCompliant(false)]
  public class ConnectionParametersFactory: TCRConnectionParameters.ConnectionParametersFactoryBase
    {
      public static new ConnectionParametersFactory Instance;

      public ConnectionParametersFactory()
      {
        FInstanceTypeHandle = typeof(TMSConnectionParameters).TypeHandle;
        FClassParent = TCRConnectionParameters.ConnectionParametersFactoryBase.Instance;
      }
      
      static ConnectionParametersFactory()
      {
        Instance = new ConnectionParametersFactory();
        RuntimeHelpers.RunClassConstructor(typeof(TMSConnectionParameters).TypeHandle);
      }
      
      public override System.Object CreateInstance()
      {
        return new TMSConnectionParameters();
      }
    }
  }

  [TUnitNameAttribute("JallaRel.Sdac.MSAccess")]
  public partial class TMSXMLField
  {
    /// <summary>
    /// Builds TMSXMLField components owned by AOwner. It derives from the memo field factory and
    /// takes TMemoField's factory Instance as parent, though TMSXMLField lists no base type here.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [CLSCompliant(false)]
  public class XmlFieldFactory: TMemoField.MemoFieldFactoryBase
    {
      public static new XmlFieldFactory Instance;

      public XmlFieldFactory()
      {
        FInstanceTypeHandle = typeof(TMSXMLField).TypeHandle;
        FClassParent = TMemoField.MemoFieldFactoryBase.Instance;
      }
      
      static XmlFieldFactory()
      {
        Instance = new XmlFieldFactory();
        RuntimeHelpers.RunClassConstructor(typeof(TMSXMLField).TypeHandle);
      }
      
      public override System.Object CreateInstance(System.ComponentModel.Component AOwner)
      {
        System.Object Result = new TMSXMLField(AOwner);
        return Result;
      }
    }
  }

  [TUnitNameAttribute("JallaRel.Sdac.MSSQLMonitor")]
  public partial class TMSSQLMonitor: TCustomDASQLMonitor
  {
    /// <summary>
    /// Supplies TMSSQLMonitor components, the shared monitor object, the caption text and the text
    /// shown for a parameter's data type.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [CLSCompliant(false)]
  public class SqlMonitorFactory: TCustomDASQLMonitor.SqlMonitorFactoryBase
    {
      /// <summary>
      /// Compared with each parameter's DataType in GetParamDataType; a parameter that matches is
      /// labelled XML.
      /// </summary>
      private const TFieldType XmlFieldType = (TFieldType)50;

      public static new SqlMonitorFactory Instance;

      public SqlMonitorFactory()
      {
        FInstanceTypeHandle = typeof(TMSSQLMonitor).TypeHandle;
        FClassParent = TCustomDASQLMonitor.SqlMonitorFactoryBase.Instance;
      }
      
      static SqlMonitorFactory()
      {
        Instance = new SqlMonitorFactory();
        RuntimeHelpers.RunClassConstructor(typeof(TMSSQLMonitor).TypeHandle);
      }
      
      /// <summary>
      /// Returns the unit-level MSMonitor field rather than creating a monitor, so every call
      /// yields whatever that field currently holds.
      /// </summary>
      protected override TCustomDASQLMonitor GetMonitor()
      {
        TCustomDASQLMonitor Result;
        try
        {
          Result = JallaRel.Sdac.Units.MSSQLMonitor.MSMonitor;
        }	finally {}
        return Result;
      }
      
      public override System.Object CreateInstance(System.ComponentModel.Component AOwner)
      {
        System.Object Result = new TMSSQLMonitor(AOwner);
        return Result;
      }
      
      /// <summary>
      /// Only one type is handled here: a parameter whose DataType equals XmlFieldType gets the
      /// text XML, and every other type falls through to the base class's naming.
      /// </summary>
      public override System.String GetParamDataType(TDAParam Param)
      {
        System.String Result;
        try
        {
          if (Param.DataType == XmlFieldType)
            Result = "XML";
          else
          {
            Result = base.GetParamDataType(Param);
          }
        }	finally {}
        return Result;
      }
      
      /// <summary>
      /// Returns the fixed text MS SQL on every call.
      /// </summary>
      public override System.String GetCaption()
      {
        System.String Result = "MS SQL";
        return Result;
      }
    }
  }

  [TUnitNameAttribute("JallaRel.Sdac.MSAccess")]
  public partial class TMSParam: TDAParam
  {
    /// <summary>
    /// Builds TMSParam objects, either for a TCollection or for a TParams owner with a given
    /// parameter type.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [CLSCompliant(false)]
  public class ParamFactory: TDAParam.ParamFactoryBase
    {
      public static new ParamFactory Instance;

      public ParamFactory()
      {
        FInstanceTypeHandle = typeof(TMSParam).TypeHandle;
        FClassParent = TDAParam.ParamFactoryBase.Instance;
      }
      
      static ParamFactory()
      {
        Instance = new ParamFactory();
        RuntimeHelpers.RunClassConstructor(typeof(TMSParam).TypeHandle);
      }
      
      /// <summary>
      /// Overrides the collection-based creation call, so the base TDAParam factory's version
      /// yields a TMSParam when made on this factory.
      /// </summary>
      public override System.Object CreateInstance(TCollection Collection)
      {
        System.Object Result = new TMSParam(Collection);
        return Result;
      }
      
      /// <summary>
      /// Declared virtual rather than override; AParams and AParamType go straight to TMSParam's
      /// two-argument constructor.
      /// </summary>
      public virtual System.Object CreateInstance(TParams AParams, TParamType AParamType)
      {
        System.Object Result = new TMSParam(AParams, AParamType);
        return Result;
      }
    }
  }

  [TUnitNameAttribute("JallaRel.Sdac.MSAccess")]
  public partial class TMSParams: TDAParams
  {
    /// <summary>
    /// Builds TMSParams for a MarshalByRefObject owner, with the TDAParams factory as parent.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [CLSCompliant(false)]
  public class ParamsFactory: TDAParams.ParamsFactoryBase
    {
      public static new ParamsFactory Instance;

      public ParamsFactory()
      {
        FInstanceTypeHandle = typeof(TMSParams).TypeHandle;
        FClassParent = TDAParams.ParamsFactoryBase.Instance;
      }
      
      static ParamsFactory()
      {
        Instance = new ParamsFactory();
        RuntimeHelpers.RunClassConstructor(typeof(TMSParams).TypeHandle);
      }
      
      public virtual System.Object CreateInstance(MarshalByRefObject Owner)
      {
        System.Object Result = new TMSParams(Owner);
        return Result;
      }
    }
  }

  [TUnitNameAttribute("JallaRel.Sdac.MSAccess")]
  public partial class TMSConnectionOptions
  {
    /// <summary>
    /// Builds TMSConnectionOptions for an owner typed as TMSConnection, so this factory only
    /// accepts that connection class as owner.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [CLSCompliant(false)]
  public class ConnectionOptionsFactory: TDAConnectionOptions.ConnectionOptionsFactoryBase
    {
      public static new ConnectionOptionsFactory Instance;

      public ConnectionOptionsFactory()
      {
        FInstanceTypeHandle = typeof(TMSConnectionOptions).TypeHandle;
        FClassParent = TDAConnectionOptions.ConnectionOptionsFactoryBase.Instance;
      }
      
      static ConnectionOptionsFactory()
      {
        Instance = new ConnectionOptionsFactory();
        RuntimeHelpers.RunClassConstructor(typeof(TMSConnectionOptions).TypeHandle);
      }
      
      public virtual System.Object CreateInstance(TMSConnection Owner)
      {
        System.Object Result = new TMSConnectionOptions(Owner);
        return Result;
      }
    }
  }

  [TUnitNameAttribute("JallaRel.Sdac.MSAccess")]
  public partial class TMSConnection
  {
    /// <summary>
    /// Builds TMSConnection components for a Component owner, with the generic TCustomDAConnection
    /// factory as parent.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [CLSCompliant(false)]
  public class MSConnectionFactory: TCustomDAConnection.ConnectionFactoryBase
    {
      public static new MSConnectionFactory Instance;

      public MSConnectionFactory()
      {
        FInstanceTypeHandle = typeof(TMSConnection).TypeHandle;
        FClassParent = TCustomDAConnection.ConnectionFactoryBase.Instance;
      }
      
      static MSConnectionFactory()
      {
        Instance = new MSConnectionFactory();
        RuntimeHelpers.RunClassConstructor(typeof(TMSConnection).TypeHandle);
      }
      
      public override System.Object CreateInstance(System.ComponentModel.Component Owner)
      {
        System.Object Result = new TMSConnection(Owner);
        return Result;
      }
    }
  }

  [TUnitNameAttribute("JallaRel.Sdac.MSAccess")]
  public partial class TMSSQL: TCustomDASQL
  {
    /// <summary>
    /// Builds TMSSQL components for a Component owner, with the TCustomDASQL factory as parent.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [CLSCompliant(false)]
  public class SqlFactory: TCustomDASQL.SqlFactoryBase
    {
      public static new SqlFactory Instance;

      public SqlFactory()
      {
        FInstanceTypeHandle = typeof(TMSSQL).TypeHandle;
        FClassParent = TCustomDASQL.SqlFactoryBase.Instance;
      }
      
      static SqlFactory()
      {
        Instance = new SqlFactory();
        RuntimeHelpers.RunClassConstructor(typeof(TMSSQL).TypeHandle);
      }
      
      public override System.Object CreateInstance(System.ComponentModel.Component Owner)
      {
        System.Object Result = new TMSSQL(Owner);
        return Result;
      }
    }
  }

  [TUnitNameAttribute("JallaRel.Sdac.MSAccess")]
  public partial class TCustomMSDataSet: TCustomDADataSet
  {
    /// <summary>
    /// Builds TCustomMSDataSet components. It is also the base class of TableFactory and
    /// MetadataFactory below, whose FClassParent is this factory's Instance.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [CLSCompliant(false)]
  public class DataSetFactory: TCustomDADataSet.DataSetFactoryBase
    {
      public static new DataSetFactory Instance;

      public DataSetFactory()
      {
        FInstanceTypeHandle = typeof(TCustomMSDataSet).TypeHandle;
        FClassParent = TCustomDADataSet.DataSetFactoryBase.Instance;
      }
      
      /// <summary>
      /// TableFactory and MetadataFactory read DataSetFactory.Instance in their constructors, and
      /// that read makes this static constructor run first, so the value they get is set.
      /// </summary>
      static DataSetFactory()
      {
        Instance = new DataSetFactory();
        RuntimeHelpers.RunClassConstructor(typeof(TCustomMSDataSet).TypeHandle);
      }
      
      public override System.Object CreateInstance(System.ComponentModel.Component Owner)
      {
        System.Object Result = new TCustomMSDataSet(Owner);
        return Result;
      }
    }
  }

  [TUnitNameAttribute("JallaRel.Sdac.MSAccess")]
  public partial class TMSUpdateSQL: TCustomDAUpdateSQL
  {
    /// <summary>
    /// Builds TMSUpdateSQL components for a Component owner, with the TCustomDAUpdateSQL factory as
    /// parent.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [CLSCompliant(false)]
  public class UpdateSqlFactory: TCustomDAUpdateSQL.UpdateSqlFactoryBase
    {
      public static new UpdateSqlFactory Instance;

      public UpdateSqlFactory()
      {
        FInstanceTypeHandle = typeof(TMSUpdateSQL).TypeHandle;
        FClassParent = TCustomDAUpdateSQL.UpdateSqlFactoryBase.Instance;
      }
      
      static UpdateSqlFactory()
      {
        Instance = new UpdateSqlFactory();
        RuntimeHelpers.RunClassConstructor(typeof(TMSUpdateSQL).TypeHandle);
      }
      
      public override System.Object CreateInstance(System.ComponentModel.Component Owner)
      {
        System.Object Result = new TMSUpdateSQL(Owner);
        return Result;
      }
    }
  }

  [TUnitNameAttribute("JallaRel.Sdac.MSAccess")]
  public partial class TMSDataSetOptions: TDADataSetOptions
  {
    /// <summary>
    /// Builds TMSDataSetOptions for an owner typed as the general TCustomDADataSet rather than
    /// TCustomMSDataSet, so any dataset of that base type is accepted.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [CLSCompliant(false)]
  public class DataSetOptionsFactory: TDADataSetOptions.DataSetOptionsFactoryBase
    {
      public static new DataSetOptionsFactory Instance;

      public DataSetOptionsFactory()
      {
        FInstanceTypeHandle = typeof(TMSDataSetOptions).TypeHandle;
        FClassParent = TDADataSetOptions.DataSetOptionsFactoryBase.Instance;
      }
      
      static DataSetOptionsFactory()
      {
        Instance = new DataSetOptionsFactory();
        RuntimeHelpers.RunClassConstructor(typeof(TMSDataSetOptions).TypeHandle);
      }
      
      public virtual System.Object CreateInstance(TCustomDADataSet Owner)
      {
        System.Object Result = new TMSDataSetOptions(Owner);
        return Result;
      }
    }
  }

  [TUnitNameAttribute("JallaRel.Sdac.MSAccess")]
  public partial class TCustomMSTable: TCustomMSDataSet
  {
    /// <summary>
    /// Extends DataSetFactory, inheriting its members and replacing only the Component-owner
    /// creation call so that it builds TCustomMSTable.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [CLSCompliant(false)]
  public class TableFactory: TCustomMSDataSet.DataSetFactory
    {
      /// <summary>
      /// Hides DataSetFactory.Instance; reading Instance through DataSetFactory still returns the
      /// dataset factory, not this table factory.
      /// </summary>
      public static new TableFactory Instance;

      public TableFactory()
      {
        FInstanceTypeHandle = typeof(TCustomMSTable).TypeHandle;
        FClassParent = TCustomMSDataSet.DataSetFactory.Instance;
      }
      
      static TableFactory()
      {
        Instance = new TableFactory();
        RuntimeHelpers.RunClassConstructor(typeof(TCustomMSTable).TypeHandle);
      }
      
      /// <summary>
      /// Overrides the same method DataSetFactory overrides, so a call through a DataSetFactory
      /// reference that holds a TableFactory builds a TCustomMSTable.
      /// </summary>
      public override System.Object CreateInstance(System.ComponentModel.Component Owner)
      {
        System.Object Result = new TCustomMSTable(Owner);
        return Result;
      }
    }
  }

  [TUnitNameAttribute("JallaRel.Sdac.MSAccess")]
  public partial class TMSMetadata: TCustomMSDataSet
  {
    /// <summary>
    /// Same shape as TableFactory, but builds TMSMetadata. It inherits from DataSetFactory rather
    /// than TableFactory, so its parent is the dataset factory.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [CLSCompliant(false)]
  public class MetadataFactory: TCustomMSDataSet.DataSetFactory
    {
      public static new MetadataFactory Instance;

      public MetadataFactory()
      {
        FInstanceTypeHandle = typeof(TMSMetadata).TypeHandle;
        FClassParent = TCustomMSDataSet.DataSetFactory.Instance;
      }
      
      static MetadataFactory()
      {
        Instance = new MetadataFactory();
        RuntimeHelpers.RunClassConstructor(typeof(TMSMetadata).TypeHandle);
      }
      
      /// <summary>
      /// As an override, a DataSetFactory-typed reference that holds this factory yields
      /// TMSMetadata from the Component-owner call.
      /// </summary>
      public override System.Object CreateInstance(System.ComponentModel.Component Owner)
      {
        System.Object Result = new TMSMetadata(Owner);
        return Result;
      }
    }
  }
}
