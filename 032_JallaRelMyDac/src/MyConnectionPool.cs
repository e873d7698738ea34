/*
 * Builds MySQL connection pooling on top of the generic pool manager. One shared manager is
 * created lazily on the first GetConnection, under a lock, and each pool it makes is a
 * TMyLocalConnectionPool. TMyConnectionParameters holds the MySQL settings for a pool. Its
 * AssignTo copies them, and its Equals compares them field by field on top of the base comparison.
 */
using System;
using Borland.Delphi;
using JallaRel.MyDac;
using JallaRel.Dac;
using JallaRel.Dac.Utils;
namespace JallaRel.MyDac
{
[Borland.Delphi.TUnitNameAttribute("JallaRel.MyDac.MyConnectionPool")]
public partial class TMyConnectionPoolManager : JallaRel.Dac.TCRConnectionPoolManager
	{
		/// <summary>
		/// Override that makes every new pool of this manager a TMyLocalConnectionPool bound to
		/// this manager and the given parameters.
		/// </summary>
		protected override JallaRel.Dac.TCRConnectionPool CreateCRConnectionPool(JallaRel.Dac.TCRConnectionParameters ConnectionParameters)
		{
			JallaRel.Dac.TCRConnectionPool result;

			result = new JallaRel.MyDac.TMyLocalConnectionPool(this, ConnectionParameters);

			return result;
		}

		public static void Clear()
		{
			// With no manager created yet there is nothing to clear, so the call does nothing;
			// unlike GetConnection, this path takes no lock.
			if (JallaRel.MyDac.Units.MyConnectionPool.ConnectionPoolManager != null)
				JallaRel.MyDac.Units.MyConnectionPool.ConnectionPoolManager.InternalClear();
		}

		public static JallaRel.Dac.TCRConnection GetConnection(JallaRel.Dac.TCRConnectionParameters ConnectionParameters)
		{
			JallaRel.Dac.TCRConnection result;

			// The lock covers only the null check and the creation, so concurrent first callers
			// end up sharing one manager.
			JallaRel.MyDac.Units.MyConnectionPool.LockPoolManagerCreate.Enter();
			try
			{
				if (JallaRel.MyDac.Units.MyConnectionPool.ConnectionPoolManager == null)
					JallaRel.MyDac.Units.MyConnectionPool.ConnectionPoolManager = new JallaRel.MyDac.TMyConnectionPoolManager();
			}
			finally
			{
				// Leaving in finally releases the lock even if the manager constructor throws.
				JallaRel.MyDac.Units.MyConnectionPool.LockPoolManagerCreate.Leave();
			}

			// The request itself runs outside the creation lock, against whichever manager is now
			// stored.
			result = JallaRel.MyDac.Units.MyConnectionPool.ConnectionPoolManager.InternalGetConnection(ConnectionParameters);

			return result;
		}

    }

[Borland.Delphi.TUnitNameAttribute("JallaRel.MyDac.MyConnectionPool")]
public partial class TMyConnectionParameters : JallaRel.Dac.TCRConnectionParameters
	{
		public string Database;

		public int Port;

		public int ConnectionTimeout;

		public TMyIsolationLevel IsolationLevel;

		public bool Compress;

		public bool UseUnicode;

		public string Charset;

		public TMyProtocol Protocol;

		public bool Embedded;

		public JallaRel.Dac.TDANumericType NumericType;

		public bool Direct;

		public string SSL_Chipher;

		public string SSL_CA;

		public string SSL_Key;

		public string SSL_Cert;


		/// <summary>
		/// Copies all fields declared here plus IOHandler, but only when Dest is this same type;
		/// base.AssignTo runs for any Dest.
		/// </summary>
		protected override void AssignTo(System.MarshalByRefObject Dest)
		{
			if (Dest is JallaRel.MyDac.TMyConnectionParameters)
			{
				(Dest as JallaRel.MyDac.TMyConnectionParameters).Database = this.Database;
				(Dest as JallaRel.MyDac.TMyConnectionParameters).Port = this.Port;
				(Dest as JallaRel.MyDac.TMyConnectionParameters).IOHandler = this.IOHandler;
				(Dest as JallaRel.MyDac.TMyConnectionParameters).ConnectionTimeout = this.ConnectionTimeout;
				(Dest as JallaRel.MyDac.TMyConnectionParameters).IsolationLevel = this.IsolationLevel;
				(Dest as JallaRel.MyDac.TMyConnectionParameters).Compress = this.Compress;
				(Dest as JallaRel.MyDac.TMyConnectionParameters).UseUnicode = this.UseUnicode;
				(Dest as JallaRel.MyDac.TMyConnectionParameters).Charset = this.Charset;
				(Dest as JallaRel.MyDac.TMyConnectionParameters).Protocol = this.Protocol;
				(Dest as JallaRel.MyDac.TMyConnectionParameters).Embedded = this.Embedded;
				(Dest as JallaRel.MyDac.TMyConnectionParameters).NumericType = this.NumericType;
				(Dest as JallaRel.MyDac.TMyConnectionParameters).Direct = this.Direct;
				(Dest as JallaRel.MyDac.TMyConnectionParameters).SSL_Chipher = this.SSL_Chipher;
				(Dest as JallaRel.MyDac.TMyConnectionParameters).SSL_CA = this.SSL_CA;
				(Dest as JallaRel.MyDac.TMyConnectionParameters).SSL_Key = this.SSL_Key;
				(Dest as JallaRel.MyDac.TMyConnectionParameters).SSL_Cert = this.SSL_Cert;
			}

			base.AssignTo(Dest);
		}

		public override bool Equals(JallaRel.Dac.TCRConnectionParameters Obj)
		{
			bool result;
			JallaRel.MyDac.TMyConnectionParameters P;

			// The base comparison must succeed first; if Obj is not a TMyConnectionParameters, the
			// base result is returned unchanged.
			result = base.Equals(Obj);
			if (result && (Obj is JallaRel.MyDac.TMyConnectionParameters))
			{
				P = Obj as JallaRel.MyDac.TMyConnectionParameters;
				// Database is compared case-insensitively, so "mydb" and "MyDB" match, while
				// Charset and the SSL strings are case-sensitive and IOHandler uses object.Equals.
				// Because && binds tighter than ||, the four SSL fields count only when this
				// instance's Protocol is mpSSL: two mpSSL sets differing only in SSL_CA are
				// unequal, but with another protocol the same difference is ignored.
				result = !((Borland.Vcl.Units.SysUtils.AnsiCompareText(P.Database, Database) != 0) || (P.Port != Port) || (!object.Equals(P.IOHandler, IOHandler)) || (P.ConnectionTimeout != ConnectionTimeout) || (P.IsolationLevel != IsolationLevel) || (P.Compress != Compress) || (P.UseUnicode != UseUnicode) || (String.Compare(P.Charset, Charset) != 0) || (P.Protocol != Protocol) || (P.Embedded != Embedded) || (P.NumericType != NumericType) || (P.Direct != Direct) || (Protocol == JallaRel.MyDac.TMyProtocol.mpSSL) && ((String.Compare(P.SSL_Chipher, SSL_Chipher) != 0) || (String.Compare(P.SSL_CA, SSL_CA) != 0) || (String.Compare(P.SSL_Key, SSL_Key) != 0) || (String.Compare(P.SSL_Cert, SSL_Cert) != 0)));
			}

			return result;
		}

    }

}
