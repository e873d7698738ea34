/*
 * Session that talks to the server over its own TNS connection. Open performs the whole handshake
 * in a fixed order: connect, protocol negotiation, mapping the protocol version to a server
 * version number, choosing the client charset, data type negotiation and two-step authentication.
 * Commit, rollback, logoff and break each begin a request with the session timeout and then
 * exchange a packet while holding a lock on the connection. The server version text is queried
 * with a small PL/SQL statement and cached until Close.
 */
using System;

namespace JallaRel.Oracle
{
	internal class DirectSession : ClientSession
	{
		/// <summary>
		/// Created in the constructor; its client charset is preset to 1000 for a unicode provider,
		/// otherwise to the connection's default.
		/// </summary>
		public TnsConnection connection;
		
		/// <summary>
		/// Set only after the full handshake succeeds; repeated Open calls then just record user
		/// and mode again.
		/// </summary>
		private bool opened;
		
		private byte protocolVersion;
		
		private int timeout;
		
		private string serverVersionString;
		
		public DirectSession(ClientProvider provider) : base(provider)
		{
			connection = new  TnsConnection();
			if (provider.IsUnicode())
			{
				connection.SetClientCharsetId((ushort)(1000));
			}
			else
			{
				connection.SetClientCharsetId(TnsConnection.GetDefaultCharsetId());
			}
		}
		
		private void CheckOpen()
		{
			if (!connection.IsConnected())
			{
				ErrorHelper.Throw(200);
			}
		}
		
		public override void Open(string user, string password, string host, string serviceName, int port, OracleConnectMode mode)
		{
			// Runs before the opened check, so user and mode are updated even when the connection
			// is already open.
			base.Open(user, password, host, serviceName, port, mode);
			if (!opened)
			{
				lock (connection)
				{
					// The four connect flag bytes must be in place before Connect uses them.
					connection.GetConnectFlags()[0] = (byte)(0);
					connection.GetConnectFlags()[1] = (byte)(2);
					connection.GetConnectFlags()[2] = (byte)(1);
					connection.GetConnectFlags()[3] = (byte)(1);
					connection.Connect(host, port, serviceName);
					ProtocolNegotiation protocol = new  ProtocolNegotiation(connection);
					protocol.Send();
					protocol.Receive();
					protocolVersion = protocol.GetProtocolVersion();
					connection.SetServerCharsetId(protocol.GetServerCharsetId());
					// Protocol 4, 5 and 6 map to server version numbers 7230, 8030 and 8100; any
					// other value raises internal error 444.
					switch (protocolVersion)
					{
						case 4 :
							connection.SetServerVersion((ushort)(7230));
							break;
						case 5 :
							connection.SetServerVersion((ushort)(8030));
							break;
						case 6 :
							connection.SetServerVersion((ushort)(8100));
							break;
						default:
							ErrorHelper.ThrowInternal(444);
							break;
					}
					// A client charset of 0 means none was chosen, so the server's is adopted,
					// except that server 873 is paired with client 871.
					if (connection.GetClientCharsetId() == 0)
					{
						if (connection.GetServerCharsetId() == 873)
						{
							connection.SetClientCharsetId((ushort)(871));
						}
						else
						{
							connection.SetClientCharsetId(connection.GetServerCharsetId());
						}
					}
					// Conversion is switched on only when client and server charset ids differ.
					connection.SetCharsetConversion(connection.GetClientCharsetId() != connection.GetServerCharsetId());
					// Only protocol 4 (7230) falls below 8000 and gets a 2000 limit; protocols 5
					// and 6 get 4000.
					if (connection.GetServerVersion() < 8000)
					{
						connection.SetMaxStringSize(2000);
					}
					else
					{
						connection.SetMaxStringSize(4000);
					}
					DataTypeNegotiation dataTypes = new  DataTypeNegotiation(connection);
					// The protocol version must be on the connection before the data type
					// negotiation is sent.
					connection.SetProtocolVersion(protocolVersion);
					dataTypes.Send();
					dataTypes.Receive();
					// Authentication runs twice: first in its initial phase, then again with that
					// phase cleared.
					Authentication authentication = new  Authentication(user, password, mode, connection)
						;
					authentication.Send();
					authentication.Receive();
					authentication.SetInitialPhase(false);
					authentication.Send();
					authentication.Receive();
					// If any step above throws, opened stays false and the next Open restarts from
					// Connect.
					opened = true;
				}
			}
		}
		
		public override void Close()
		{
			// Clears the base class's formatted version before logging off.
			base.Close();
			if (opened)
			{
				// Logoff (function code 9) is sent only when the session opened and the connection
				// is still up; the socket itself is closed below in either case.
				if (connection.IsConnected())
				{
					connection.BeginRequest(timeout);
					lock (connection)
					{
						FunctionCall call = new  FunctionCall(connection);
						call.SetFunctionCode((byte)(9));
						call.Send();
						call.Receive();
					}
				}
				serverVersionString = "";
				opened = false;
			}
			if (connection.IsConnected())
			{
				connection.Close();
			}
		}
		
		public override void Commit()
		{
			CheckOpen();
			connection.BeginRequest(timeout);
			lock (connection)
			{
				FunctionCall call = new  FunctionCall(connection);
				// Commit is function code 14 and Rollback below is 15; both check the connection
				// first and raise error 200 when it is down.
				call.SetFunctionCode((byte)(14));
				call.Send();
				call.Receive();
			}
		}
		
		public override void Rollback()
		{
			CheckOpen();
			connection.BeginRequest(timeout);
			lock (connection)
			{
				FunctionCall call = new  FunctionCall(connection);
				call.SetFunctionCode((byte)(15));
				call.Send();
				call.Receive();
			}
		}
		
		public override void Break()
		{
			CheckOpen();
			connection.BeginRequest(timeout);
			lock (connection)
			{
				// Sends a marker packet of type 1 and waits for no reply.
				MarkerPacket marker = new  MarkerPacket(1, connection);
				marker.Send();
			}
		}
		
		public override void Open(string user, string password, string host, string serviceName, int port, string connectAs)
		{
			throw new  NotSupportedException();
		}
		
		public override BindInfo[] DescribeParameters(string text, int count)
		{
			return base.DescribeParameters(text, count);
		}
		
		public override TypeHandler CreateTypeHandler(int dataType, int charsetForm)
		{
			return new  DirectTypeHandler(this, dataType, charsetForm);
		}
		
		internal override void SetConnection(OracleConnection owner)
		{
		}
		
		public override bool IsClosed()
		{
			return !connection.IsConnected();
		}
		
		public override int GetTimeout()
		{
			return timeout;
		}
		
		/// <summary>
		/// The stored value is also what Commit, Rollback, Break and Close pass to BeginRequest.
		/// </summary>
		public override void SetTimeout(int value)
		{
			timeout = value;
			connection.SetTimeout(timeout);
		}
		
		public override int GetCharsetId()
		{
			CheckOpen();
			return connection.GetClientCharsetId();
		}
		
		public override void SetCharsetId(int value)
		{
		}
		
		/// <summary>
		/// Returns the cached text when present; otherwise binds :Result as type 5, offset 2 and
		/// size 66 in a 100-byte buffer, runs the query and decodes the value from that offset with
		/// a new type handler for type 5 and charset form 0, leaving the GetTypeHandler cache
		/// unused. The statement is closed even if execution fails.
		/// </summary>
		public override string GetServerVersionString()
		{
			if (serverVersionString != null && serverVersionString != "")
			{
				return serverVersionString;
			}
			CheckOpen();
			BindInfo [] binds = new  BindInfo[1];
			byte[] buffer = new  byte[100];
			DirectStatement statement = new  DirectStatement(this);
			try
			{
				statement.SetCommandText("begin SELECT Version INTO :Result FROM SYS.PRODUCT_COMPONENT_VERSION WHERE Upper(Product) LIKE '%ORACLE%'; end;"
					);
				binds[0].Name = "Result";
				binds[0].DataType = 5;
				binds[0].Flags = 0;
				binds[0].Offset = (short)(2);
				binds[0].Size = 66;
				statement.Bind(binds, buffer);
				statement.Execute(1, ExecuteMode.Default);
			}
			finally
			{
				statement.Close();
			}
			TypeHandler handler = CreateTypeHandler((int)(binds[0].DataType), 0);
			return serverVersionString = handler.GetString(buffer, binds[0].Offset, -1);
		}
		
		internal ushort GetServerCharsetId()
		{
			return connection.GetServerCharsetId();
		}
		
		/// <summary>
		/// Returns the number chosen from the protocol version during Open, e.g. 8100 for protocol
		/// 6.
		/// </summary>
		public ushort GetServerVersionNumber()
		{
			return connection.GetServerVersion();
		}
	}
}
