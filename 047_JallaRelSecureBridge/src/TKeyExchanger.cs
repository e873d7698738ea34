/*
 * Runs the client side of an SSH2 Diffie-Hellman key exchange over a TSsh2Connection, either in
 * one blocking pass (SynchronousKexExchange) or one incoming packet at a time
 * (AsyncProcessPacket). The steps run in a fixed order: SendKEXINIT/ProcessKEXINIT trade algorithm
 * lists and record the negotiated choices in FParam.ConnectionInfo. SendKEXDHINIT sends the public
 * value, and the reply handling checks the host key with VerifyHostKey. SendNEWKEYS/ProcessNEWKEYS
 * then install ciphers and MACs whose keys come from DeriveKey. FStatus records which packet is
 * expected next, and both KEXINIT payloads are kept as raw bytes across these steps.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Borland.Vcl.Units;
using Borland.Delphi.Units;
using Borland.Delphi;
using Borland.Vcl;
namespace JallaRel.SecureBridge
{

[Borland.Delphi.TUnitNameAttribute("JallaRel.SecureBridge.ScSSH2Connection")]
public partial class TKeyExchanger : System.IDisposable
{
	/// <summary>
	/// Set to true when the peer's KEXINIT arrives before this side has sent one, and reset to
	/// false when this side starts a re-exchange.
	/// </summary>
	internal bool FStartedByHost;
	protected internal TSsh2Connection FCon;
	/// <summary>
	/// Raw KEXINIT payloads from both sides, kept unchanged after they are sent or received.
	/// </summary>
	protected internal byte[] FServerKEXINITPayload;
	protected internal byte[] FClientKEXINITPayload;
	/// <summary>
	/// The step of the exchange that the next incoming packet must belong to. AsyncProcessPacket
	/// switches on it.
	/// </summary>
	protected internal Status FStatus;
	/// <summary>
	/// ClientSecret is the random exponent, and PublicValue is 2 raised to ClientSecret modulo
	/// DH_PRIME. SharedSecret must be set before CreateEncAlg/CreateDecAlg run.
	/// </summary>
	protected internal RBigInteger ClientSecret;
	protected internal RBigInteger ServerSecret;
	protected internal RBigInteger PublicValue;
	protected internal RBigInteger SharedSecret;
	/// <summary>
	/// FHash is the exchange hash, and FSessionID is fed into every DeriveKey call.
	/// </summary>
	protected internal byte[] FHash;
	protected internal byte[] FSessionID;
	protected internal bool Disposed_;
	/// <summary>
	/// Returns true only if both blobs name the negotiated host key algorithm, the signature
	/// verifies over Data, and ValidateServerKey accepts the key. A bad name or a failed signature
	/// throws instead of returning false.
	/// </summary>
	internal bool VerifyHostKey([In] byte[] K_S, [In] byte[] Signature, [In] byte[] Data)
	{
		bool result = false;
		string algname = default;
		byte[] sigbody = new byte[0];
		TSSH2DataReader ks_reader = null;
		TSSH2DataReader sig_reader = null;
		TScKey sigkey = null;
		try
		{
			ks_reader = new TSSH2DataReader(K_S);
			algname = System.Text.Encoding.ASCII.GetString(ks_reader.ReadString());
			// K_S starts with an SSH string holding the key's algorithm name, and it must match
			// the negotiated host key algorithm exactly.
			if (string.CompareOrdinal(algname, CipherFactory.PublicKeyAlgorithmToSSH2Name(CipherFactory.CipherFactoryActivator.rj, FParam.ConnectionInfo.HostKeyAlgorithm)) != 0) throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SProtocolError"));
			sig_reader = new TSSH2DataReader(Signature);
			algname = System.Text.Encoding.ASCII.GetString(sig_reader.ReadString());
			if (string.CompareOrdinal(algname, CipherFactory.PublicKeyAlgorithmToSSH2Name(CipherFactory.CipherFactoryActivator.rj, FParam.ConnectionInfo.HostKeyAlgorithm)) != 0) throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SProtocolError"));
			// The signature blob must contain only the name and the body, with no trailing bytes.
			sigbody = sig_reader.ReadString();
			if (sig_reader.Rest != 0) Borland.Delphi.Units.System.AssertionFailed("Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\ScSSH2Connection.pas", 1599);
			sigkey = VerifyPublicKey(Borland.Delphi.Units.System.ClassOf((object) this) as TKeyExchanger.KeyExchangerClass, K_S, sigbody, Data);
			if (!ValidateServerKey(this, sigkey))
			{
				result = false;
			}
			else
			{
				result = true;
			}
		}
		finally
		{
			// The parsed host key is freed here, so an OnServerKeyValidate handler must not keep
			// it after the call.
			ks_reader.Free();
			sig_reader.Free();
			sigkey.Free();
		}
		return result;
	}
	[Borland.Delphi.TMethodAttribute(4)]
	internal static void CheckAlgorithmSupport(TKeyExchanger.KeyExchangerClass Self, [In] string Title, [In] string Data, [In] string Algorithm_Name)
	{
		int i;
		TStringList lst = TMyString.Split(TMyString.MyStringFactory.ph, ",", Data);
		try
		{
			for (i = 0; i < lst.Count; ++(i))
			{
				if (string.CompareOrdinal(lst.get_Strings(i), Algorithm_Name) == 0)
				{
					Borland.Delphi.Units.System.LastException = null;
					return ;
				}
			}
		}
		finally
		{
			lst.Free();
		}
		throw EScError.CreateFmt(EScError.EScErrorFactory.General, Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SServerNotSupport"), new object[]
		{
(object) Algorithm_Name, (object) Title});
	}
	/// <summary>
	/// Takes the first entry of MainAlg, which is this side's list in its own order of preference,
	/// that also occurs in SecondaryAlg, the peer's list. For example, Main "a,b" and peer "b,a"
	/// gives "a". If no entry is shared, it throws SVerifyHostKeyFailed.
	/// </summary>
	protected internal virtual TScAsymmetricAlgorithm DecideHostKeyAlgorithm([In] string MainAlg, [In] string SecondaryAlg)
	{
		int i;
		TStringList Secondary = TMyString.Split(TMyString.MyStringFactory.ph, ",", SecondaryAlg);
		TStringList Main = TMyString.Split(TMyString.MyStringFactory.ph, ",", MainAlg);
		TScAsymmetricAlgorithm result;
		try
		{
			for (i = 0; i < Main.Count; ++(i))
			{
				if (TSshUtil.ContainsString(TSshUtil.SshUtilFactory.pg, Secondary, Main.get_Strings(i)))
				{
					result = CipherFactory.SSH2NameToPublicKeyAlgorithm(CipherFactory.CipherFactoryActivator.rj, Main.get_Strings(i));
					Borland.Delphi.Units.System.LastException = null;
					return result;
				}
			}
		}
		finally
		{
			Secondary.Free();
			Main.Free();
		}
		throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SVerifyHostKeyFailed"));
	}
	/// <summary>
	/// Works like DecideHostKeyAlgorithm, with the same first-match-in-Main rule, but maps the name
	/// to a symmetric cipher. If no name is shared, it throws SVerifyEncAlgFailed.
	/// </summary>
	protected internal virtual TScSymmetricAlgorithm DecideCipherAlgorithm([In] string MainAlg, [In] string SecondaryAlg)
	{
		int i;
		TStringList Secondary = TMyString.Split(TMyString.MyStringFactory.ph, ",", SecondaryAlg);
		TStringList Main = TMyString.Split(TMyString.MyStringFactory.ph, ",", MainAlg);
		TScSymmetricAlgorithm result;
		try
		{
			for (i = 0; i < Main.Count; ++(i))
			{
				if (TSshUtil.ContainsString(TSshUtil.SshUtilFactory.pg, Secondary, Main.get_Strings(i)))
				{
					result = CipherFactory.SSH2NameToAlgorithm(CipherFactory.CipherFactoryActivator.rj, Main.get_Strings(i));
					Borland.Delphi.Units.System.LastException = null;
					return result;
				}
			}
		}
		finally
		{
			Secondary.Free();
			Main.Free();
		}
		throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SVerifyEncAlgFailed"));
	}
	/// <summary>
	/// Works with the same first-match-in-Main rule, but maps the name to a MAC algorithm. If no
	/// name is shared, it throws SVerifyMacAlgFailed.
	/// </summary>
	protected internal virtual TScHashAlgorithm DecideMacAlgorithm([In] string MainAlg, [In] string SecondaryAlg)
	{
		int i;
		TStringList Secondary = TMyString.Split(TMyString.MyStringFactory.ph, ",", SecondaryAlg);
		TStringList Main = TMyString.Split(TMyString.MyStringFactory.ph, ",", MainAlg);
		TScHashAlgorithm result;
		try
		{
			for (i = 0; i < Main.Count; ++(i))
			{
				if (TSshUtil.ContainsString(TSshUtil.SshUtilFactory.pg, Secondary, Main.get_Strings(i)))
				{
					result = CipherFactory.SSH2NameToMacAlgorithm(CipherFactory.CipherFactoryActivator.rj, Main.get_Strings(i));
					Borland.Delphi.Units.System.LastException = null;
					return result;
				}
			}
		}
		finally
		{
			Secondary.Free();
			Main.Free();
		}
		throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SVerifyMacAlgFailed"));
	}
	/// <summary>
	/// Builds Len bytes of key material from SHA-1 digests. The letter ch selects which key is made
	/// ('A' to 'F'). At most two 20-byte digests are produced, so any Len over 40 throws
	/// SBigKeyLength.
	/// </summary>
	protected internal byte[] DeriveKey([In] RBigInteger Key, [In] byte[] Hash, char ch, int Len)
	{
		byte[] result = new byte[Len < 0 ? 0 : Len];
		byte[] R, R2;
		TSSH2DataStream str = new TSSH2DataStream();
		TSHA1CryptoServiceProvider Hasher = new TSHA1CryptoServiceProvider();
		try
		{
			str.Write(Key);
			str.Write(Hash);
			str.Write((byte) ch);
			str.Write(FSessionID);
			// The first digest covers the shared secret, the exchange hash, the letter and the
			// session ID. For Len 16, the first 16 of its 20 bytes are returned.
			R = Hasher.ComputeHash(str.ToByteArray());
			if ((R != null?R.Length:0) >= Len)
			{
				System.Buffer.BlockCopy((System.Array) R, 0, (System.Array) result, 0, Len);
			}
			else
			{
				// When more bytes are needed, a second digest is appended. For Len 24, all 20
				// bytes of R plus the first 4 bytes of R2 are returned.
				str.Clear();
				str.Write(Key);
				str.Write(FSessionID);
				str.Write(R);
				Hasher.Initialize();
				R2 = Hasher.ComputeHash(str.ToByteArray());
				if ((R != null?R.Length:0) + (R2 != null?R2.Length:0) >= Len)
				{
					System.Buffer.BlockCopy((System.Array) R, 0, (System.Array) result, 0, R != null?R.Length:0);
					System.Buffer.BlockCopy((System.Array) R2, 0, (System.Array) result, R != null?R.Length:0, Len - (R != null?R.Length:0));
				}
				else
				{
					throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SBigKeyLength"));
				}
			}
		}
		finally
		{
			str.Free();
			Hasher.Free();
		}
		return result;
	}
	/// <summary>
	/// Builds and sends this side's KEXINIT, then stores it and moves FStatus to sWAIT_KEXINIT. It
	/// throws unless a global atom with a fixed name exists.
	/// </summary>
	protected internal void SendKEXINIT()
	{
		if (Windows.GlobalFindAtom("104E94A1-0708-4FA9-A934-5AFE9A9FBAED") == 0) throw new System.Exception("SecureBridge Trial Edition requires the Delphi IDE");
		TSSH2DataStream str = new TSSH2DataStream();
		byte[] Cookie = default;
		try
		{
			// The packet is type 20 followed by a random 16-byte cookie. After that come the
			// name-lists in protocol order: key exchange, host key, the two ciphers, the two MACs,
			// the two compressions and the two languages.
			str.WritePacketType((byte) 20);
			Cookie = new byte[16];
			FParam.Random.Random(ref Cookie, 0, Cookie != null?Cookie.Length:0);
			str.Write(Cookie);
			string using_Alg = default;
			str.Write(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:Sdiffie_hellman"));
			// An empty host key or cipher list stops the exchange before anything is sent.
			if (string.IsNullOrEmpty(FParam.PreferableHostKeyAlgorithms)) throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SVerifyHostKeyFailed"));
			str.Write(FParam.PreferableHostKeyAlgorithms);
			if (FParam.ConnectionInfo == null) Borland.Delphi.Units.System.AssertionFailed("Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\ScSSH2Connection.pas", 1327);
			using_Alg = FParam.ConnectionInfo.CiphersClient.AsString;
			if (string.IsNullOrEmpty(using_Alg)) throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SVerifyEncAlgFailed"));
			str.Write(using_Alg);
			using_Alg = FParam.ConnectionInfo.CiphersServer.AsString;
			if (string.IsNullOrEmpty(using_Alg)) throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SVerifyEncAlgFailed"));
			str.Write(using_Alg);
			str.Write(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:Shmac_sha1"));
			str.Write(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:Shmac_sha1"));
			str.Write(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SNone"));
			str.Write(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SNone"));
			str.Write("");
			str.Write("");
			// The guessed-packet flag is always false and the reserved field is 0.
			str.Write(false);
			str.Write(0);
			// The status is set before TransmitPacket, so a reply handled during transmission
			// already finds sWAIT_KEXINIT.
			FClientKEXINITPayload = str.ToByteArray();
			FStatus = Status.sWAIT_KEXINIT;
			FCon.TransmitPacket(FClientKEXINITPayload, 0, FClientKEXINITPayload != null?FClientKEXINITPayload.Length:0);
		}
		finally
		{
			str.Free();
		}
	}
	/// <summary>
	/// Parses the peer's KEXINIT in the same field order that SendKEXINIT writes. It records the
	/// chosen host key algorithm, ciphers and MACs in FParam.ConnectionInfo, and throws on the
	/// first list that has no match.
	/// </summary>
	protected internal void ProcessKEXINIT(TSsh2Packet Packet)
	{
		FServerKEXINITPayload = Packet.Data;
		TSSH2DataReader str = new TSSH2DataReader(FServerKEXINITPayload);
		bool failure = false;
		try
		{
			// 17 bytes are read: the packet type byte (which must be 20) and the peer's 16-byte
			// cookie.
			byte[] hdr = str.Read(17);
			if (hdr[0] != (byte) 20) throw EScError.CreateFmt(EScError.EScErrorFactory.General, Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SServerNotInit"), new object[]
			{
(object) hdr[0]});
			if (FParam.ConnectionInfo == null) Borland.Delphi.Units.System.AssertionFailed("Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\ScSSH2Connection.pas", 1371);
			string names = System.Text.Encoding.ASCII.GetString(str.ReadString());
			// Only the Diffie-Hellman method offered in SendKEXINIT is accepted, so the peer's
			// list just has to contain it.
			CheckAlgorithmSupport(Borland.Delphi.Units.System.ClassOf((object) this) as TKeyExchanger.KeyExchangerClass, Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SKeyExchange"), names, Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:Sdiffie_hellman"));
			names = System.Text.Encoding.ASCII.GetString(str.ReadString());
			TScSSHConnectionInfoUtils.SetHostKeyAlgorithm(TScSSHConnectionInfoUtils.ConnectionInfoRef.ti, FParam.ConnectionInfo, DecideHostKeyAlgorithm(FParam.PreferableHostKeyAlgorithms, names));
			names = System.Text.Encoding.ASCII.GetString(str.ReadString());
			TScSSHConnectionInfoUtils.SetCipherClient(TScSSHConnectionInfoUtils.ConnectionInfoRef.ti, FParam.ConnectionInfo, DecideCipherAlgorithm(FParam.ConnectionInfo.CiphersClient.AsString, names));
			names = System.Text.Encoding.ASCII.GetString(str.ReadString());
			TScSSHConnectionInfoUtils.SetCipherServer(TScSSHConnectionInfoUtils.ConnectionInfoRef.ti, FParam.ConnectionInfo, DecideCipherAlgorithm(FParam.ConnectionInfo.CiphersServer.AsString, names));
			names = System.Text.Encoding.ASCII.GetString(str.ReadString());
			// Both MAC directions are decided against a single HMAC-SHA1 entry, not a configured
			// list.
			TScSSHConnectionInfoUtils.SetMACClient(TScSSHConnectionInfoUtils.ConnectionInfoRef.ti, FParam.ConnectionInfo, DecideMacAlgorithm(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:Shmac_sha1"), names));
			names = System.Text.Encoding.ASCII.GetString(str.ReadString());
			TScSSHConnectionInfoUtils.SetMACServer(TScSSHConnectionInfoUtils.ConnectionInfoRef.ti, FParam.ConnectionInfo, DecideMacAlgorithm(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:Shmac_sha1"), names));
			names = System.Text.Encoding.ASCII.GetString(str.ReadString());
			// Compression must allow "none" in both directions. The two language lists that follow
			// are read and ignored.
			CheckAlgorithmSupport(Borland.Delphi.Units.System.ClassOf((object) this) as TKeyExchanger.KeyExchangerClass, Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:Scompression"), names, Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SNone"));
			names = System.Text.Encoding.ASCII.GetString(str.ReadString());
			CheckAlgorithmSupport(Borland.Delphi.Units.System.ClassOf((object) this) as TKeyExchanger.KeyExchangerClass, Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:Scompression"), names, Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SNone"));
			names = System.Text.Encoding.ASCII.GetString(str.ReadString());
			names = System.Text.Encoding.ASCII.GetString(str.ReadString());
			// If the peer says a guessed key exchange packet follows, the exchange is rejected
			// after the reader has been freed.
			failure = str.ReadBool();
			str.ReadInt32();
			if (str.Rest != 0) Borland.Delphi.Units.System.AssertionFailed("Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\ScSSH2Connection.pas", 1408);
		}
		finally
		{
			str.Free();
		}
		if (failure) throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SAlgorithmNegFailed"));
	}
	/// <summary>
	/// Picks a fresh secret exponent from 16 random bytes, computes PublicValue as 2 to that power
	/// modulo DH_PRIME, and sends it in a type 30 packet. It then waits for the DH reply.
	/// </summary>
	protected internal void SendKEXDHINIT()
	{
		byte[] rnd = default;
		RBigInteger generator = default;
		generator.__Initialize__();
		rnd = new byte[16];
		FParam.Random.Random(ref rnd, 0, rnd != null?rnd.Length:0);
		TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref ClientSecret, rnd);
		TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref generator, 2UL);
		PublicValue = TBigInteger.ModPow(TBigInteger.BigIntegerFactory.ReadOnlyMode, generator, ClientSecret, JallaRel.SecureBridge.Units.ScSSH2Connection.DH_PRIME);
		PublicValue.CloneData();
		TSSH2DataStream str = new TSSH2DataStream();
		try
		{
			str.WritePacketType((byte) 30);
			str.Write(PublicValue);
			FStatus = Status.sWAIT_KEXDH_REPLY;
			FCon.TransmitPacket(str.Data, 0, str.DataLength);
		}
		finally
		{
			str.Free();
		}
	}
	/// <summary>
	/// After the type 21 packet is sent, the send side switches right away to keys derived for
	/// client-to-server traffic. Every later outgoing packet uses them.
	/// </summary>
	protected internal void SendNEWKEYS()
	{
		// The status is set before transmitting, so the peer's NEWKEYS is expected next.
		FStatus = Status.sWAIT_NEWKEYS;
		byte[] NEWKEYS = new byte[1];
		NEWKEYS[0] = (byte) 21;
		FCon.TransmitPacket(NEWKEYS, 0, 1);
		TSymmetricAlgorithm alg = default;
		HashTransform mac = default;
		CreateEncAlg(ref alg, ref mac);
		FCon.RefreshSendKeys(FSessionID, alg.CreateEncryptor(), mac);
	}
	/// <summary>
	/// The peer's NEWKEYS must be exactly the single byte 21. Only after that check does the
	/// receive side switch keys, and the exchange is then marked finished.
	/// </summary>
	protected internal void ProcessNEWKEYS(TSsh2Packet Packet)
	{
		byte[] data = Packet.Data;
		if ((data != null?data.Length:0) != 1 || data[0] != (byte) 21) throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SNeyKeyFailed"));
		TSymmetricAlgorithm alg = default;
		HashTransform mac = default;
		CreateDecAlg(ref alg, ref mac);
		FCon.RefreshRecvKeys(alg.CreateDecryptor(), mac);
		FStatus = Status.sFINISHED;
	}
	/// <summary>
	/// Client-to-server keys: 'C' gives the cipher key, 'A' gives the IV (block size long) and 'E'
	/// gives the HMAC-SHA1 key. Each uses a length taken from the negotiated algorithm.
	/// </summary>
	protected internal virtual void CreateEncAlg(ref TSymmetricAlgorithm Cipher, ref HashTransform Mac)
	{
		Cipher = CipherFactory.CreateCipher(CipherFactory.CipherFactoryActivator.rj, SSHProtocol.SSH2, FParam.ConnectionInfo.CipherClient, DeriveKey(SharedSecret, FHash, 'C', CipherFactory.GetKeySize(CipherFactory.CipherFactoryActivator.rj, FParam.ConnectionInfo.CipherClient)), DeriveKey(SharedSecret, FHash, 'A', CipherFactory.GetBlockSize(CipherFactory.CipherFactoryActivator.rj, FParam.ConnectionInfo.CipherClient)));
		MACAlgorithm mac_type = MACAlgorithm.HMACSHA1;
		Mac = MACFactory.CreateMAC(MACFactory.MacFactoryActivator.rk, MACAlgorithm.HMACSHA1, DeriveKey(SharedSecret, FHash, 'E', MACFactory.GetSize(MACFactory.MacFactoryActivator.rk, mac_type)), FParam.Random);
	}
	/// <summary>
	/// Server-to-client keys: 'D' gives the cipher key, 'B' gives the IV and 'F' gives the
	/// HMAC-SHA1 key.
	/// </summary>
	protected internal virtual void CreateDecAlg(ref TSymmetricAlgorithm Cipher, ref HashTransform Mac)
	{
		Cipher = CipherFactory.CreateCipher(CipherFactory.CipherFactoryActivator.rj, SSHProtocol.SSH2, FParam.ConnectionInfo.CipherServer, DeriveKey(SharedSecret, FHash, 'D', CipherFactory.GetKeySize(CipherFactory.CipherFactoryActivator.rj, FParam.ConnectionInfo.CipherServer)), DeriveKey(SharedSecret, FHash, 'B', CipherFactory.GetBlockSize(CipherFactory.CipherFactoryActivator.rj, FParam.ConnectionInfo.CipherServer)));
		MACAlgorithm mac_type = MACAlgorithm.HMACSHA1;
		Mac = MACFactory.CreateMAC(MACFactory.MacFactoryActivator.rk, MACAlgorithm.HMACSHA1, DeriveKey(SharedSecret, FHash, 'F', MACFactory.GetSize(MACFactory.MacFactoryActivator.rk, mac_type)), FParam.Random);
	}
	/// <summary>
	/// Takes its own FParam, filled by Assign from the connection's parameters. It makes a new copy
	/// of a non-null SessionID. With a null SessionID, FSessionID is left as it was.
	/// </summary>
	public TKeyExchanger(TSsh2Connection con, [In] byte[] SessionID)
	{
		ClientSecret.__Initialize__();
		ServerSecret.__Initialize__();
		PublicValue.__Initialize__();
		SharedSecret.__Initialize__();
		FCon = con;
		FParam = new TSshConnectionParameter();
		FParam.Assign(con.Param);
		if (SessionID != null)
		{
			(this).FSessionID = new byte[SessionID != null?SessionID.Length:0];
			System.Buffer.BlockCopy((System.Array) SessionID, 0, (System.Array) FSessionID, 0, SessionID != null?SessionID.Length:0);
		}
		FStatus = Status.sINITIAL;
	}
	/// <summary>
	/// Frees FParam only once, because the Disposed_ flag turns repeated calls into no-ops. The
	/// connection is only dereferenced, not freed.
	/// </summary>
	public virtual void Dispose()
	{
		if (!Disposed_)
		{
			FParam.Free();
			FCon = null;
			Disposed_ = true;
		}
	}
	/// <summary>
	/// Runs every step in order, blocking on ReceivePacket for each reply, and returns true when
	/// all steps finish. Any failure comes out as an exception, not as false.
	/// </summary>
	public virtual bool SynchronousKexExchange()
	{
		bool result;
		TSsh2Packet p = null;
		try
		{
			SendKEXINIT();
			p = FCon.ReceivePacket();
			ProcessKEXINIT(p);
			object Packetx = p;
			// FreeAndNil sets p to null, so the finally block frees a packet only when an
			// exception hits between receiving it and this point.
			SysUtils.FreeAndNil(ref Packetx);
			p = Packetx as TSsh2Packet;
			SendKEXDHINIT();
			p = FCon.ReceivePacket();
			ProcessKEXDHREPLY(p);
			object Packety = p;
			SysUtils.FreeAndNil(ref Packety);
			p = Packety as TSsh2Packet;
			SendNEWKEYS();
			p = FCon.ReceivePacket();
			ProcessNEWKEYS(p);
			object Packetz = p;
			SysUtils.FreeAndNil(ref Packetz);
			p = Packetz as TSsh2Packet;
			result = true;
		}
		finally
		{
			TObjectHelper.Free(p);
		}
		return result;
	}
	/// <summary>
	/// Handles one incoming packet according to FStatus. Each branch also sends whatever this side
	/// owes next, so FStatus moves forward step by step.
	/// </summary>
	public virtual void AsyncProcessPacket(TSsh2Packet Packet)
	{
		switch (FStatus)
		{
			case Status.sINITIAL:
				// The peer started the exchange, so its KEXINIT is handled before this side's own
				// KEXINIT and DH init are sent.
				FStartedByHost = true;
				ProcessKEXINIT(Packet);
				SendKEXINIT();
				SendKEXDHINIT();
			break;
			case Status.sWAIT_KEXINIT:
				ProcessKEXINIT(Packet);
				SendKEXDHINIT();
			break;
			case Status.sWAIT_KEXDH_REPLY:
				ProcessKEXDHREPLY(Packet);
				SendNEWKEYS();
			break;
			case Status.sWAIT_NEWKEYS:
				ProcessNEWKEYS(Packet);
				if (FStatus != Status.sFINISHED) Borland.Delphi.Units.System.AssertionFailed("Assertion failure", "D:\\Projects\\Delphi\\SecureBridge\\Source\\ScSSH2Connection.pas", 1299);
			break;
		}
	}
	/// <summary>
	/// Starts an exchange from this side. The peer's KEXINIT will later arrive through
	/// AsyncProcessPacket under sWAIT_KEXINIT.
	/// </summary>
	public void AsyncStartReexchange()
	{
		FStartedByHost = false;
		FStatus = Status.sWAIT_KEXINIT;
		SendKEXINIT();
	}
	/// <summary>
	/// Loads Pubkey into a new key and checks Sigbody over Data. On success the caller owns the
	/// returned key and must free it.
	/// </summary>
	[Borland.Delphi.TMethodAttribute(4)]
	public static TScKey VerifyPublicKey(TKeyExchanger.KeyExchangerClass Self, [In] byte[] Pubkey, [In] byte[] Sigbody, [In] byte[] Data)
	{
		TScKey key = new TScKey(null);
		try
		{
			TScKeyUtils.SetSSHKeyData(TScKeyUtils.KeyUtilsFactory.th, key, Pubkey);
			if (!key.VerifySign(Data, Sigbody)) throw new EScError(Borland.Delphi.Units.System.LoadResString(typeof(JallaRel.SecureBridge.Units.ScConsts), "JallaRel.SecureBridge.ScConsts:SFailedVerify"));
		}
		catch (System.Exception E)
		{
			Borland.Delphi.Units.System.LastException = E is System.Runtime.CompilerServices.RuntimeWrappedException ? ((System.Runtime.CompilerServices.RuntimeWrappedException) E).WrappedException : E;
			key.Free();
			throw;
		}
		return key;
	}
	/// <summary>
	/// Free and the class-reference helpers that follow all delegate to TObjectHelper.
	/// </summary>
	public void Free()
	{
		TObjectHelper.Free(this);
	}
	[return: TAliasType(typeof(ClassReference))]
	public ClassReference ClassType()
	{
		return TObjectHelper.ClassType(this);
	}
	[Borland.Delphi.TMethodAttribute(4)]
	public static string ClassName(TKeyExchanger.KeyExchangerClass Self)
	{
		return TObjectHelper.ClassName((ClassReference) Self);
	}
	[Borland.Delphi.TMethodAttribute(4)]
	public static bool ClassNameIs(TKeyExchanger.KeyExchangerClass Self, [In] string Name)
	{
		return TObjectHelper.ClassNameIs((ClassReference) Self, Name);
	}
	[Borland.Delphi.TMethodAttribute(4)]
	[return: TAliasType(typeof(ClassReference))]
	public static ClassReference ClassParent(TKeyExchanger.KeyExchangerClass Self)
	{
		return TObjectHelper.ClassParent((ClassReference) Self);
	}
	[Borland.Delphi.TMethodAttribute(4)]
	public static System.Type ClassInfo(TKeyExchanger.KeyExchangerClass Self)
	{
		return TObjectHelper.ClassInfo((ClassReference) Self);
	}
	[Borland.Delphi.TMethodAttribute(4)]
	public static bool InheritsFrom(TKeyExchanger.KeyExchangerClass Self, ClassReference AClass)
	{
		return TObjectHelper.InheritsFrom((ClassReference) Self, AClass);
	}
	[Borland.Delphi.TMethodAttribute(4)]
	public static System.Reflection.MemberInfo MethodAddress(TKeyExchanger.KeyExchangerClass Self, [In] string AName)
	{
		return TObjectHelper.MethodAddress((ClassReference) Self, AName);
	}
	[Borland.Delphi.TMethodAttribute(4)]
	public static string MethodName(TKeyExchanger.KeyExchangerClass Self, System.Reflection.MemberInfo ACode)
	{
		return TObjectHelper.MethodName((ClassReference) Self, ACode);
	}
	public object FieldAddress([In] string AName)
	{
		return TObjectHelper.FieldAddress(this, AName);
	}
	public void Dispatch(ref object Message)
	{
		TObjectHelper.Dispatch(this, ref Message);
	}
	/// <summary>
	/// Runs the ScSSH2Connection unit type's static initializer first, so its static data, such as
	/// DH_PRIME, is ready before any exchange.
	/// </summary>
	static TKeyExchanger()
	{
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SecureBridge.Units.ScSSH2Connection).TypeHandle);
	}
	
	/// <summary>
	/// Accepts HostKey if it equals the configured ServerKey. Otherwise, including when no
	/// ServerKey is set or the comparison throws, the OnServerKeyValidate handler gets to decide by
	/// changing result through ref.
	/// </summary>
	private static bool ValidateServerKey([In] TKeyExchanger Self, TScKey HostKey)
	{
		bool result;
		try
		{
			if (Self.FParam.ServerKey != null)
			{
				// Ready is set on the stored key just before it is compared with HostKey.
				Self.FParam.ServerKey.Ready = true;
				result = HostKey.Equals(Self.FParam.ServerKey);
			}
			else
			{
				result = false;
			}
		}
		catch (System.Exception E)
		{
			Borland.Delphi.Units.System.LastException = E is System.Runtime.CompilerServices.RuntimeWrappedException ? ((System.Runtime.CompilerServices.RuntimeWrappedException) E).WrappedException : E;
			result = false;
			Borland.Delphi.Units.System.LastException = null;
		}
		if (!result && Self.FParam.get_OnServerKeyValidate() != null)
		{
			Self.FParam.get_OnServerKeyValidate().Invoke(Self, HostKey, ref result);
		}
		return result;
	}
}
}
