/*
 * Declares only types for SSL, SSH, cryptography, common, security and shared caching, with no
 * methods or logic. The enums fix numeric codes, and the interfaces lay out a layered SSH design
 * in which channels, request channels, message handlers and loggers share the error contract of
 * IErrorSink. The structs hold integer and IntPtr fields in declaration order. SharedCaches
 * exposes five static Hashtable fields that any code in the assembly can read or replace.
 */
using System;
using System.IO;
using System.Data.Common;
using System.Security;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.IO.Compression;
using System.Data.SqlTypes;
using System.Data.SqlClient;

// ----- SSL
namespace JallaRel.Security.SSL {
	enum HandshakeState {
		Idle = 0,
		ClientHello = 1,
		ServerHello = 2,
		Finished = 3,
	}
	enum CipherMode {
		Null = 0,
		Stream = 1,
		Block = 2,
	}
	/// <summary>
	/// The underlying type is byte, so every member must fit in 0 to 255. A cast from a value that
	/// is not listed, such as 3, still gives a valid ProtocolCode that has no name.
	/// </summary>
	enum ProtocolCode : byte {
		Zero = 0,
		One = 1,
		Two = 2,
		Eleven = 11,
		Twelve = 12,
		Thirteen = 13,
		Fourteen = 14,
		Fifteen = 15,
		Sixteen = 16,
		Twenty = 20,
		TwoFiftyThree = 253,
		TwoFiftyFour = 254,
		TwoFiftyFive = 255,
	}
    
	enum Phase {
		Init = 0,
		Handshake = 1,
		Connected = 2,
		Closed = 3,
	}
	enum Role {
		Client = 0,
		Server = 1,
	}
	enum Direction {
		Inbound = 0,
		Outbound = 1,
	}
}
// ---- end SSL

// ----- SSH
namespace JallaRel.Security.Ssh {
	/// <summary>
	/// Declares its own Report but does not extend IErrorSink, so a channel cannot be passed where
	/// an IErrorSink is expected.
	/// </summary>
	interface IChannel {
		void SendBytes(byte[] buffer, int offset, int count);
		void OnRequest(int code, byte[] data);
		void Flush();
		void Close();
		void Report(System.Exception exception, string message);
		void Reset();
		void OnMessage(byte type, byte[] buffer, int offset, int count);
	}
	enum ChannelState {
		Open = 0,
		Closed = 1,
	}
	/// <summary>
	/// An implementer must supply Finish, Write from IBufferWriter, and Clear and Report from
	/// IErrorSink.
	/// </summary>
	interface IRequestChannel : IBufferWriter {
		void Finish();
	}
	/// <summary>
	/// Members start at 2, so default(KeyExchangeStep), which is 0, matches no named step.
	/// </summary>
	enum KeyExchangeStep {
		Init = 2,
		Reply = 3,
		Confirm = 4,
	}
	enum Placeholder {
		None = 0,
	}
	/// <summary>
	/// Extending IErrorSink means every handler must also implement Clear and Report alongside
	/// Handle.
	/// </summary>
	interface IMessageHandler : IErrorSink {
		void Handle(aq message);
	}
	enum Verbosity {
		Silent = 0,
		Error = 1,
		Warning = 2,
		Info = 3,
	}
	interface IErrorSink {
		void Clear();
		void Report(System.Exception exception, string message);
	}
	interface ISshSession {
		void SendFlagged(bool flag, byte[] data);
		void Receive(byte[] data);
		void SendPacket(byte type, byte[] data);
		void Report(System.Exception exception, string message);
		void Start();
		void Authenticate(string[] methods);
		ChannelSlot Connect(string host, int port, string originatorHost, int originatorPort);
		void Negotiate(IChannel channel, SshChannel sshChannel);
	}
	delegate bool PacketFilter(o packet);
	interface ISshLogger : IErrorSink {
		void Log(string message);
	}
	enum AuthMethod {
		Password = 0,
		PublicKey = 1,
		Keyboard = 2,
	}
	interface IBufferWriter : IErrorSink {
		void Write(byte[] buffer, int offset, int count);
	}
	enum ChannelType {
		Session = 0,
		Direct = 1,
		Forward = 2,
	}
	enum KexAlgorithm {
		DiffieHellman = 1,
		Ecdh = 2,
		RsaKex = 3,
		Curve25519 = 4,
	}
	/// <summary>
	/// The numbering has gaps. Casting a value that falls in one, such as 7, gives an unnamed
	/// member, so Enum.IsDefined is needed to tell listed codes from others.
	/// </summary>
	enum MessageCode {
		Disconnect = 1,
		Ignore = 2,
		Unimplemented = 3,
		Debug = 4,
		ServiceRequest = 5,
		ServiceAccept = 6,
		KexInit = 20,
		NewKeys = 21,
		KexDhInit = 30,
		KexDhReply = 31,
		UserAuthRequest = 50,
		UserAuthFailure = 51,
		UserAuthSuccess = 52,
		UserAuthBanner = 53,
		GlobalRequest = 60,
		RequestSuccess = 61,
		ChannelOpen = 80,
		ChannelOpenConfirm = 81,
		ChannelOpenFailure = 82,
		ChannelWindowAdjust = 90,
		ChannelData = 91,
		ChannelExtendedData = 92,
		ChannelEof = 93,
		ChannelClose = 94,
		ChannelRequest = 95,
		ChannelSuccess = 96,
		ChannelFailure = 97,
		Unknown98 = 98,
		Unknown99 = 99,
		Unknown100 = 100,
	}
	enum KeyBits {
		Small = 3,
		Medium = 6,
		Large = 10,
	}
}
// ----- end SSh

// ---- Cryptography
namespace JallaRel.Cryptography.PKI {
	interface IKeyImporter {
		void Import(KeyMaterial key);
	}
	interface ISignatureVerifier {
		void Verify(byte[] data, byte[] signature);
	}
	enum KeyFormat {
		Pem = 0,
		Der = 1,
	}
	interface IHashProvider {
		byte[] ComputeHash(byte[] data);
	}
}
namespace JallaRel.Cryptography {
	/// <summary>
	/// Struct fields lie in declaration order by default. Because this struct and the ones below
	/// hold IntPtr fields, their sizes differ between 32-bit and 64-bit processes.
	/// </summary>
	struct StreamHeader {
		public System.Int32 Version;
		public System.Int32 Flags;
		public System.Int32 Length;
		public System.Int32 Reserved;
		public System.IntPtr Handle;
	}
	enum KeySize {
		Small = 1,
		Large = 24,
	}
	struct NativeRecord {
		public System.Int32 Count;
		public System.IntPtr Handle;
	}
	struct NativeBuffer {
		public System.Int32 Size;
		public System.Int32 Offset;
		public System.Int32 Count;
		public System.IntPtr Handle;
	}
	struct NativeHeader {
		public System.Byte Major;
		public System.Byte Minor;
		public System.Int16 Flags;
		public System.Int32 Length;
	}
	struct NativeState {
		public System.Int32 Size;
		public System.Int32 Version;
		public System.IntPtr Input;
		public System.IntPtr Output;
		public System.Int32 InputLength;
		public System.IntPtr Dictionary;
		public System.Int32 DictionaryLength;
		public System.IntPtr Message;
		public System.Int64 TotalIn;
		public System.Int64 TotalOut;
		public System.Int32 Status;
		public System.IntPtr ZAlloc;
		public System.IntPtr ZFree;
		public System.Int32 DataType;
		public System.IntPtr Opaque;
		public System.Int32 Adler;
		public System.IntPtr Reserved;
		public System.Int32 ReservedTwo;
		public System.Int32 Level;
		public System.IntPtr Stack;
		public System.Int32 Method;
		public System.Int32 Window;
		public System.IntPtr Pending;
		public System.Int32 Bits;
		public System.Int32 Mode;
		public System.IntPtr Context;
	}
}
// ----- end Cryptography

// ----- Begin Common
namespace JallaRel.Common {
	delegate void ErrorLogHandler(string message, object state);
	/// <summary>
	/// Extends IDisposable, so an implementation can be used in a using block and released with
	/// Dispose.
	/// </summary>
	interface ICompressionStream : System.IDisposable {
		void SetLevel(System.Int32 level);
	}
	/// <summary>
	/// All = 63 is the sum 1+2+4+8+16+32 of the six flags. A new flag is left out of All unless All
	/// is raised to match.
	/// </summary>
	[System.FlagsAttribute]
	public enum ParserBehavior : int {
		None = 0,
		Columns = 1,
		Tables = 2,
		Where = 4,
		GroupBy = 8,
		Having = 16,
		OrderBy = 32,
		All = 63,
	}
}
namespace JallaRel.Common.ZLib {
	enum CompressionStrategy {
		Default = 0,
		Filtered = 1,
		HuffmanOnly = 2,
	}
}
// ----- End Common

// ----- Security
namespace JallaRel.Security {
	struct TokenHandle {
		public System.Int32 Access;
		public System.IntPtr Handle;
	}
	/// <summary>
	/// Write and WriteAlias both equal 65536 and compare equal, so Enum.ToString may return either
	/// name for that value.
	/// </summary>
	enum AccessMask {
		ReadControl = 262144,
		Write = 65536,
		ReadWrite = 458752,
		Execute = 131072,
		All = 589824,
		Owner = 524288,
		Query = 327680,
		None = 0,
		WriteAlias = 65536,
	}
	struct Credentials {
		public System.IntPtr Handle;
		public System.Int32 Flags;
		public System.Int32 Usage;
		public System.IntPtr Pointer;
	}
	struct SecureBuffer {
		public System.Int32 Length;
		public System.Int32 Type;
		public System.IntPtr Pointer;
	}
	struct KeyBlob {
		public System.Byte Type;
		public System.Byte Version;
		public System.Int16 Reserved;
		public System.Int32 AlgorithmId;
		public System.Int32 Flags;
		public System.Int32 KeyLength;
		public System.Int32 Checksum;
	}
	struct ContextHandle {
		public System.IntPtr Pointer;
		public System.Int32 Flags;
		public System.Int32 Count;
		public System.IntPtr Handle;
	}
	enum SecretKind {
		Symmetric = 1,
		Asymmetric = 2,
	}
	struct SecurityDescriptor {
		public System.Int32 Size;
		public System.Int32 Flags;
		public System.Int32 Count;
		public System.IntPtr Handle;
	}
	/// <summary>
	/// Rsa and RsaPss both equal 3 and compare equal, so a switch cannot carry case labels for
	/// both.
	/// </summary>
	enum Algorithm {
		Rsa = 3,
		Dsa = 4,
		RsaPss = 3,
	}
	/// <summary>
	/// AllAccess = 7 covers only Read, Write and Delete (1|2|4), not Append. Mask = 3840 is
	/// Sign|Verify|Export|Import (256+512+1024+2048). With FlagsAttribute, ToString lists the names
	/// of combined bits.
	/// </summary>
	[System.FlagsAttribute]
	enum Permissions : int {
		None = 0,
		Read = 1,
		Write = 2,
		Delete = 4,
		Append = 8,
		AllAccess = 7,
		Create = 16,
		Open = 32,
		Lock = 64,
		Seal = 128,
		Sign = 256,
		Verify = 512,
		Export = 1024,
		Import = 2048,
		Mask = 3840,
		Temporary = 32768,
		Encrypted = 16384,
	}
}
// ----- End security

// Begin Internal Types
internal class SharedCaches {
	/// <summary>
	/// None of the five fields has an initializer, so each is null until it is assigned. A
	/// Hashtable allows many readers alongside one writer, so concurrent writers need a lock.
	/// </summary>
	internal static Hashtable ConnectionCache;
	internal static Hashtable StatementCache;
	internal static Hashtable ResultCache;
	internal static Hashtable MetaCache;
	internal static Hashtable PoolCache;
}
// End Internal Types
