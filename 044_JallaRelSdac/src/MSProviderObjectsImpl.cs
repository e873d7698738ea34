using System;
using System.ComponentModel;
using Borland.Vcl;
using JallaRel.Dac;
using JallaRel.Sdac.Units;

namespace JallaRel.Sdac
{
  #region TMSLoaderOptions

  public partial class TMSLoaderOptions : MarshalByRefObject
  {
    public TMSLoaderOptions(TMSLoader Owner)
    {
      // The helper is set up before any field so that persistence support exists from the start.
      TPersistentHelper.Create(this);
      FOwner = Owner;
      // Zero batch sizes and false flags match the DefaultValue attributes on the properties. If
      // one changes without the other, designer serialization will not match.
      FRowsPerBatch = 0;
      FKilobytesPerBatch = 0;
      FLockTable = false;
      FCheckConstraints = false;
    }

    [Browsable(true), DefaultValue(0)]
    public int RowsPerBatch
    {
      get { return FRowsPerBatch; }
      set { FRowsPerBatch = value; }
    }

    [Browsable(true), DefaultValue(0)]
    public int KilobytesPerBatch
    {
      get { return FKilobytesPerBatch; }
      set { FKilobytesPerBatch = value; }
    }

    /// <summary>
    /// The default is written as (short)0 for a bool property. Changing how it is written can
    /// change how the default is compared during serialization.
    /// </summary>
    [Browsable(true), DefaultValue((short)0)]
    public bool LockTable
    {
      get { return FLockTable; }
      set { FLockTable = value; }
    }

    [Browsable(true), DefaultValue((short)0)]
    public bool CheckConstraints
    {
      get { return FCheckConstraints; }
      set { FCheckConstraints = value; }
    }

    protected internal virtual void AssignTo(MarshalByRefObject Dest)
    {
      // When the target is another loader-options object, all four settings are copied directly.
      // Any other target falls through to the TPersistentHelper assignment below.
      if (Dest is TMSLoaderOptions)
      {
        (Dest as TMSLoaderOptions).RowsPerBatch = RowsPerBatch;
        (Dest as TMSLoaderOptions).KilobytesPerBatch = KilobytesPerBatch;
        (Dest as TMSLoaderOptions).LockTable = LockTable;
        (Dest as TMSLoaderOptions).CheckConstraints = CheckConstraints;
        // Returning here keeps the helper's generic assignment from running after the direct copy.
        return;
      }

      TPersistentHelper.AssignTo(this, Dest);
    }
  }

  #endregion

#if SDAC_STUB_REPEATS // Left out: stub repeats of classes whose full bodies stand in their own files (CS0111/CS0260).
  #region TMSParser

  public partial class TMSParser : TParser
  {
    public TMSParser(string Text) :
      base(Text)
    {
    }

    public TMSParser(TStream Stream) :
      base(Stream)
    {
    }

    public TMSParser()
    {
    }
  }

  #endregion

  #region TOLEDBParamDesc

  public class TOLEDBParamDesc : TParamDesc
  {
    public TOLEDBParamDesc() :
      base()
    {
    }
  }

  #endregion

  #region EOLEDBError

  public partial class EOLEDBError : EDAError, IDisposable
  {
    public EOLEDBError(int ErrorCode, string Msg) :
      base(ErrorCode, Msg)
    {
    }
  }

  #endregion

  #region TOLEDBErrors

  public partial class TOLEDBErrors : IDisposable
  {
  }

  #endregion

  #region EMSError

  public class EMSError : EOLEDBError
  {
    /// <summary>
    /// The server error info is accepted but not kept. Only the OLE DB error code and the message
    /// reach the base exception.
    /// </summary>
    public EMSError(SSERRORINFO pServerErrorInfo, int OLEDBErrorCode, string Msg) :
      base(OLEDBErrorCode, Msg)
    {
    }

    public EMSError(int ErrorCode, string Msg) :
      base(ErrorCode, Msg)
    {
    }
  }

  #endregion

  #region TExecuteThread

  public class TExecuteThread : TCRThread
  {
    public TExecuteThread(TCRThreadWrapper Owner) : base(Owner)
    {
    }
  }

  #endregion

  #region TOLEDBConnection

  public class TOLEDBConnection : TCRConnection
  {
    public TOLEDBConnection() :
      base()
    {
    }
  }

  #endregion

  #region TOLEDBTableInfo

  public class TOLEDBTableInfo : TCRTableInfo
  {
    public TOLEDBTableInfo(TCRTablesInfo Owner) :
      base(Owner)
    {
    }

    /// <summary>
    /// Square brackets are the identifier quotes for SQL Server. LeftQuote and RightQuote must stay
    /// a matching pair for IsQuoted to work.
    /// </summary>
    public override char LeftQuote()
    {
      return '[';
    }
    public override char RightQuote()
    {
      return ']';
    }
    public override bool IsQuoted(string Value)
    {
      // Needs at least two characters, so a lone bracket or quote is not taken as quoted. Both
      // square brackets and double quotes count, e.g. "[Order Details]" and "\"Order Details\""
      // are quoted, "[Order" is not. Null and empty return false.
      return (Value?.Length ?? 0) > 1 && ((Value[0] == LeftQuote() && Value[Value.Length - 1] == RightQuote()) ||
        (Value[0] == '"' && Value[Value.Length - 1] == '"'));
    }
  }

  #endregion

  #region TOLEDBCommand

  public class TOLEDBCommand : TCRCommand
  {
    public TOLEDBCommand() :
      base()
    {
    }
  }

  #endregion

  #region TOLEDBStream

  public partial class TOLEDBStream : ISequentialStream, IDisposable
  {
    /// <summary>
    /// The stream is tied to a blob and to a shared stream list.
    /// </summary>
    public TOLEDBStream(TBlob Blob, TList StreamList)
    {
    }

    /// <summary>
    /// The stream is tied to a TStream and to a shared stream list.
    /// </summary>
    public TOLEDBStream(TStream Stream, TList StreamList)
    {
    }

    public TOLEDBStream()
    {
    }
  }

  #endregion

  #region TOLEDBPropertiesSet

  public partial class TOLEDBPropertiesSet : IDisposable
  {
    public TOLEDBPropertiesSet(TOLEDBConnection Connection, global::System.Guid GuidPropertySet)
    {
    }
  }

  #endregion

  #region TOLEDBPropertiesGet

  public partial class TOLEDBPropertiesGet : IDisposable
  {
    public TOLEDBPropertiesGet(TOLEDBConnection Connection, global::System.Guid GuidPropertySet)
    {
    }
  }

  #endregion

  #region TBigIntegerHolder

  internal partial class TBigIntegerHolder : IDisposable
  {
    /// <summary>
    /// Allocate chooses whether the holder allocates the big-integer storage or uses the existing
    /// pointer.
    /// </summary>
    public TBigIntegerHolder(IntPtr BigIntegerPtr, bool Allocate)
    {
    }
  }

  #endregion

  #region TOLEDBInternal

  internal class TOLEDBInternal
  {
  }

  #endregion

  #region TOLEDBFieldDesc

  public class TOLEDBFieldDesc : TCRFieldDesc
  {
    public TOLEDBFieldDesc() :
      base()
    {
    }
  }

  #endregion

  #region TOLEDBTransaction

  public class TOLEDBTransaction : TCRTransaction
  {
    public TOLEDBTransaction() :
      base()
    {
    }
  }

  #endregion

  #region TMSConnectionPoolManager

  public class TMSConnectionPoolManager : TCRConnectionPoolManager
  {
    public TMSConnectionPoolManager() :
      base()
    {
    }
  }

  #endregion

  #region TMSLocalConnectionPool

  public class TMSLocalConnectionPool : TCRLocalConnectionPool
  {
    public TMSLocalConnectionPool(TCRConnectionPoolManager Manager, TCRConnectionParameters ConnectionParameters)
      : base(Manager, ConnectionParameters)
    {
    }
  }

  #endregion

  #region TMSConnectionParameters

  public class TMSConnectionParameters : TCRConnectionParameters
  {
    public TMSConnectionParameters() : 
      base()
    {
    }
  }

  #endregion

  #region TMSXMLField

  public class TMSXMLField : TField
  {
    public TMSXMLField(System.ComponentModel.Component AOwner) : 
      base(AOwner)
    {
    }

    /// <summary>
    /// Reporting the field as a blob makes XML data take the blob handling path instead of
    /// fixed-size buffers.
    /// </summary>
    public override bool IsBlob() { return true; }
  }

  #endregion

  #region TMSUDTField

  public class TMSUDTField : TVarBytesField
  {
    public TMSUDTField(System.ComponentModel.Component AOwner) :
      base(AOwner)
    {
    }
  }

  #endregion
#endif
}
