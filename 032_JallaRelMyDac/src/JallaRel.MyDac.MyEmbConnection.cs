/*
 * Sets up a MySQL connection's options for the embedded MySQL API. TMyEmbConnectionOptions exposes
 * four inherited options with its own designer attributes. In SetAPI it points the owner's MySQL
 * connection object at MySqlApi.MyAPIEmbedded. Its static constructor first runs the
 * MyEmbConnection class constructor.
 */
using Borland.Delphi;
using JallaRel.Dac;
using JallaRel.MyDac.Units;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace JallaRel.MyDac;

[TUnitName("JallaRel.MyDac.MyEmbConnection")]
public class TMyEmbConnectionOptions : TCustomMyConnectionOptions
{
    protected override void AssignTo(MarshalByRefObject Dest)
    {
        base.AssignTo(Dest);
    }

    /// <summary>
    /// Gets FOwner's connection object through TDBAccessUtils and, if one exists, switches it to
    /// the embedded API via TMyAccessUtils.SetIntAPI. Before a connection object exists, nothing
    /// happens. The explicit cast throws InvalidCastException for a non-null object of another
    /// type.
    /// </summary>
    protected internal override void SetAPI()
    {
        TMySQLConnection tMySQLConnection = (TMySQLConnection)TDBAccessUtils.GetIConnection(TDBAccessUtils.__n3be3c5c1dc3c5f452da7413a.__nb235c1e93c71e7796b98d39c, FOwner);
        if (tMySQLConnection != null)
        {
            TMyAccessUtils.SetIntAPI(TMyAccessUtils.cp.lr, tMySQLConnection, MySqlApi.MyAPIEmbedded);
        }
    }

    public TMyEmbConnectionOptions(TMyEmbConnection Owner)
        : base(Owner)
    {
    }

    /// <summary>
    /// Declared with new only to attach Browsable and DefaultValue attributes. Reads and writes
    /// pass straight to the base option, as do Charset, KeepDesignConnected and NumericType below.
    /// </summary>
    [Browsable(true)]
    [DefaultValue((short)0)]
    public new bool UseUnicode
    {
        get
        {
            return base.UseUnicode;
        }

        [param: In]
        set
        {
            base.UseUnicode = value;
        }
    }

    [Browsable(true)]
    public new string Charset
    {
        get
        {
            return base.Charset;
        }

        [param: In]
        set
        {
            base.Charset = value;
        }
    }

    [DefaultValue((short)(-1))]
    [Browsable(true)]
    public new bool KeepDesignConnected
    {
        get
        {
            return base.KeepDesignConnected;
        }

        set
        {
            base.KeepDesignConnected = value;
        }
    }

    [Browsable(true)]
    [DefaultValue((short)0)]
    public new TDANumericType NumericType
    {
        get
        {
            return base.NumericType;
        }

        set
        {
            base.NumericType = value;
        }
    }

    static TMyEmbConnectionOptions()
    {
        RuntimeHelpers.RunClassConstructor(typeof(MyEmbConnection).TypeHandle);
    }
}
