// What the key exchange of the SSH2 connection reads that no file of the part declares: its settings, the class
// reference a connection makes its key exchanger from (the client's or the server's), written from their callers.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using JallaRel.SecureBridge.Units;

namespace JallaRel.SecureBridge
{
	public partial class TKeyExchanger
	{
		/// <summary>The settings of the connection being keyed.</summary>
		internal TSshConnectionParameter FParam;

		/// <summary>
		/// The server's KEXDH_REPLY (type 31): host key K_S, its public value f and the signature of the exchange hash.
		/// K = f^x mod p; H = SHA-1 of V_C, V_S, I_C, I_S, K_S, e, f, K (RFC 4253 8), the order SendKEXDHREPLY hashes.
		/// The signature and the host key go to VerifyHostKey; the first H becomes the session id.
		/// </summary>
		protected internal void ProcessKEXDHREPLY(TSsh2Packet Packet)
		{
			TSSH2DataReader Reader = new TSSH2DataReader(Packet.Data);
			TSSH2DataStream HashStream = new TSSH2DataStream();
			try
			{
				if (Reader.ReadPacketType() != 31)
					throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SProtocolError"));
				byte[] K_S = Reader.ReadString();
				RBigInteger ServerValue = default(RBigInteger);
				ServerValue.__Initialize__();
				TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref ServerValue, Reader.ReadAsBigInteger());
				byte[] Signature = Reader.ReadString();
				SharedSecret = TBigInteger.ModPow(TBigInteger.BigIntegerFactory.ReadOnlyMode, ServerValue, ClientSecret, ScSSH2Connection.DH_PRIME);
				SharedSecret.CloneData();
				HashStream.Write(FCon.ConnectionInfo.ClientVersionString);
				HashStream.Write(FCon.ConnectionInfo.ServerVersionString);
				HashStream.WriteAsString(FClientKEXINITPayload);
				HashStream.WriteAsString(FServerKEXINITPayload);
				HashStream.WriteAsString(K_S);
				HashStream.Write(PublicValue);
				HashStream.Write(ServerValue);
				HashStream.Write(SharedSecret);
				TSHA1CryptoServiceProvider Sha1 = new TSHA1CryptoServiceProvider();
				try
				{
					FHash = Sha1.ComputeHash(HashStream.ToByteArray());
				}
				finally
				{
					Sha1.Free();
				}
				if (!VerifyHostKey(K_S, Signature, FHash))
					throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(ScConsts), "JallaRel.SecureBridge.ScConsts:SHostKeyNotVerifed"));
				if (FSessionID == null)
					FSessionID = FHash;
			}
			finally
			{
				HashStream.Free();
				Reader.Free();
			}
		}

		public partial class KeyExchangerClass
		{
			/// <summary>A new key exchanger of the referenced class for the connection (SessionID null on the first exchange).</summary>
			public virtual object Create(TSsh2Connection con, [In] byte[] SessionID)
			{
				return new TKeyExchanger(con, SessionID);
			}
		}
	}

	public partial class TKeyExchangerServer
	{
		/// <summary>The reference a server connection makes its (server-side) key exchanger from.</summary>
		[CLSCompliant(false)]
		[ComVisible(false)]
		public partial class KeyExchangerRegistry : KeyExchangerClass
		{
			public static new KeyExchangerRegistry Instance = new KeyExchangerRegistry();
			public KeyExchangerRegistry() { this.FInstanceTypeHandle = typeof(TKeyExchangerServer).TypeHandle; }

			public override object Create(TSsh2Connection con, [In] byte[] SessionID)
			{
				return new TKeyExchangerServer(con, SessionID);
			}
		}
	}

	public partial class TSsh2Connection
	{
		/// <summary>Makes this connection's key exchangers: the client's, unless a server connection sets its own.</summary>
		internal TKeyExchanger.KeyExchangerClass FKeyExchangerClass;
	}
}
