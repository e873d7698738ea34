/*
 * Opens and wraps an Oracle connection object as this layer's internal connection. The constructor
 * picks a Unicode or non-Unicode factory from the options, gets an object from it, sets its
 * timeout and connects with the options' credentials. On failure it traces the error, passes it to
 * a(e), closes any created object and rethrows. Most other members forward to aat.
 */
using System;
using System.Data;
using System.Security;

namespace JallaRel.Oracle
{
  internal class JallaRel1Oracleaa : JallaRel.Common.DbConnectionInternal
	{
    public JallaRel1Oracleaa(OracleConnectionOptions options)
      : base()
    {
      string connectionString = options.UsersConnectionString(true);

      OracleMonitor.a(JallaRel.Common.MonitorTracePoint.BeforeEvent, this, connectionString);

      try
      {
        // Options are stored first so they are already set if a later step throws.
        aas = options;

        JallaRel1Oracleam connection;
        if (options.Unicode)
          connection = JallaRel1Oraclee.e();
        else
          connection = JallaRel1Oraclee.f();
        aat = connection.c();
        aat.b(options.ConnectionTimeout);
        aat.a(options.UserId, options.Password, options.Server, options.Sid, options.Port, options.ConnectMode);
      }
      // Make sure that we close the connection when an exception occurs.
      catch(Exception e)
      {
        OracleMonitor.a(e, this);
        a(e);

        if (aat != null)
          aat.a();

        // A bare throw rethrows the original exception with its stack trace.
        throw;
      }

      OracleMonitor.a(JallaRel.Common.MonitorTracePoint.AfterEvent, this, connectionString);
    }

    protected override void a(bool disposing)
    {
      // aat is closed only on explicit disposal, not on the finalizer path.
      if (disposing)
      {
        OracleMonitor.a(JallaRel.Common.MonitorTracePoint.BeforeEvent, this);

        try
        {
          aat.a();
        }
        catch (Exception ex)
        {
          OracleMonitor.a(ex, this);
          throw;
        }

        OracleMonitor.a(JallaRel.Common.MonitorTracePoint.AfterEvent, this);
      }
    }

    public void l()
    {
      aat.e();
    }

    public void f()
    {
      aat.c();
    }

    public override string e()
    {
      return aat.d();
    }

    public string d()
    {
      int v = aat.o().a();
      // Splits the packed number into two-digit parts, so 110203 gives 11.2.3.
      return String.Format("{0}.{1}.{2}", v / 10000 % 100, v / 100 % 100, v % 100);
    }

    public override string g()
    {
      return OracleUtils.a(ServerVersion);
    }

    private OracleConnection GetOwnerConnection()
    {
      OracleConnection owner = (OracleConnection)Owner;
      // Transactions need the owning OracleConnection, so a missing owner is an error.
      if (owner == null)
        throw new InvalidOperationException(JallaRel.Common.JallaRel1Oracler.a("InternalConnectionWithoutProxy"));
      return owner;
    }

    override protected void b()
    {
    }

    override public JallaRel.Common.DbTransaction BeginTransaction(IsolationLevel il)
    {
      return new OracleTransaction(GetOwnerConnection(), il);
    }

    override protected void a()
    {
    }

    override public void EnlistTransaction()
    {
    }

    internal void a(Exception e)
    {
      OracleException oe = e as OracleException;
      // x() runs only for an OracleException that OracleUtils.a accepts.
      if (oe != null && OracleUtils.a(oe))
        x();
    }

    public JallaRel1Oracleam k()
    {
      return aat.o();
    }

    public JallaRel1Oraclef i()
    {
      return aat;
    }

    public override ConnectionState j()
    {
      // Reports Open whatever state aat is in.
      return ConnectionState.Open;
    }
  }
}
