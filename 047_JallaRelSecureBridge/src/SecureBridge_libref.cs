/*
 * Receives raw bytes in arbitrary chunks, gathers them in a growable buffer, splits them into SSH2
 * packets and hands each packet to a replaceable packet handler. OnData appends the bytes, calls
 * ConstructPacket until it returns null, passes each packet to the handler's OnPacket, then moves
 * leftover bytes to the buffer's front. After SetCipher is called, framing switches from plain
 * length-prefixed packets to block-decrypted packets followed by a MAC. SetSignal can hold framing
 * behind an event that must be set within ten seconds. Framing errors go to the handler's OnError
 * instead of reaching the caller.
 */
using System;
using System.ComponentModel;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Borland.Delphi;
using Borland.Vcl.Units;

namespace JallaRel.SecureBridge {

[TUnitName("JallaRel.SecureBridge.ScChannel")]
public partial class TChannelEntry {
	/// <summary>
	/// ClassType and the static Self-taking members below pass each call to TObjectHelper, casting
	/// the nested factory argument to ClassReference.
	/// </summary>
	[return: TAliasType( typeof( ClassReference ) )]
	public ClassReference ClassType() {
		return TObjectHelper.ClassType( this );
	}
	
	[TMethod( 4u )]
	public static string ClassName( TChannelEntry.ChannelEntryFactory Self ) {
		return TObjectHelper.ClassName( (ClassReference) Self );
	}
	
	[TMethod( 4u )]
	public static bool ClassNameIs( TChannelEntry.ChannelEntryFactory Self, [ In ] string Name ) {
		return TObjectHelper.ClassNameIs( (ClassReference) Self, Name );
	}
	
	[TMethod( 4u )]
	[return: TAliasType( typeof( ClassReference ) )]
	public static ClassReference ClassParent( TChannelEntry.ChannelEntryFactory Self ) {
		return TObjectHelper.ClassParent( (ClassReference) Self );
	}
	
	[TMethod( 4u )]
	public static System.Type ClassInfo( TChannelEntry.ChannelEntryFactory Self ) {
		return TObjectHelper.ClassInfo( (ClassReference) Self );
	}
	
	[TMethod( 4u )]
	public static bool InheritsFrom( TChannelEntry.ChannelEntryFactory Self, ClassReference AClass ) {
		return TObjectHelper.InheritsFrom( (ClassReference) Self, AClass );
	}
	
	[TMethod( 4u )]
	public static MemberInfo MethodAddress( TChannelEntry.ChannelEntryFactory Self, [ In ] string AName ) {
		return TObjectHelper.MethodAddress( (ClassReference) Self, AName );
	}
	
	[TMethod( 4u )]
	public static string MethodName( TChannelEntry.ChannelEntryFactory Self, MemberInfo ACode ) {
		return TObjectHelper.MethodName( (ClassReference) Self, ACode );
	}

	public object FieldAddress( [ In ] string AName ) {
		return TObjectHelper.FieldAddress( this, AName );
	}
	
	public void Dispatch( ref object Message ) {
		TObjectHelper.Dispatch( this, ref Message );
	}
	/// <summary>
	/// Pairs an integer local identifier with a TSshChannel; both can be replaced later through the
	/// properties below.
	/// </summary>
	internal int FLocalID;
	internal TSshChannel FChannel;
	
	public TChannelEntry( int LocalID, TSshChannel Channel ) {
		this.FLocalID = LocalID;
		this.FChannel = Channel;
	}
	
	[ Browsable( false ) ]
	public int LocalID {
		get {
			return FLocalID;
		}
		set {
			FLocalID = value;
		}
	}
	[ Browsable( false ) ]
	public TSshChannel Channel {
		get {
			return FChannel;
		}
		set {
			FChannel = value;
		}
	}
	
	public void Free() {
		TObjectHelper.Free( this );
	}
	
	/// <summary>
	/// Runs the ScChannel unit's class constructor before this type is first used, so unit-level
	/// setup always comes first.
	/// </summary>
	static TChannelEntry() {
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor( typeof( JallaRel.SecureBridge.Units.ScChannel ).TypeHandle );
	}
}

[ StructLayout( LayoutKind.Auto ) ]
[TUnitName("JallaRel.SecureBridge.ScChannel")]
public struct TForwardedPort {
	public int ListenPort;
	public string ToHost;
	public int ToPort;
	
	/// <summary>
	/// Same unit setup as TChannelEntry, here for this plain record of a listen port and a target
	/// host and port.
	/// </summary>
	static TForwardedPort() {
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor( typeof( JallaRel.SecureBridge.Units.ScChannel ).TypeHandle );
	}
}

[ StructLayout( LayoutKind.Auto ) ]
[TUnitName("JallaRel.SecureBridge.ScChannel")]
public struct TSshConnectionInfo {
	public string ServerVersionString;
	public string ClientVersionString;
	
	static TSshConnectionInfo() {
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor( typeof( JallaRel.SecureBridge.Units.ScChannel ).TypeHandle );
	}
}

[TUnitName("JallaRel.SecureBridge.ScSSH2DataHandler")]
public partial class TSsh2DataHandler : IByteArrayHandler, IHandlerBase, IDisposable {
	[return: TAliasType( typeof( ClassReference ) )]
	public ClassReference ClassType() {
		return TObjectHelper.ClassType( this );
	}
	
	[TMethod( 4u )]
	public static string ClassName( TSsh2DataHandler.DataHandlerFactory Self ) {
		return TObjectHelper.ClassName( (ClassReference) Self );
	}
	
	[TMethod( 4u )]
	public static bool ClassNameIs( TSsh2DataHandler.DataHandlerFactory Self, [ In ] string Name ) {
		return TObjectHelper.ClassNameIs( (ClassReference) Self, Name );
	}
	
	[TMethod( 4u )]
	[return: TAliasType( typeof( ClassReference ) )]
	public static ClassReference ClassParent( TSsh2DataHandler.DataHandlerFactory Self ) {
		return TObjectHelper.ClassParent( (ClassReference) Self );
	}
	
	[TMethod( 4u )]
	public static System.Type ClassInfo( TSsh2DataHandler.DataHandlerFactory Self ) {
		return TObjectHelper.ClassInfo( (ClassReference) Self );
	}
	
	[TMethod( 4u )]
	public static bool InheritsFrom( TSsh2DataHandler.DataHandlerFactory Self, ClassReference AClass ) {
		return TObjectHelper.InheritsFrom( (ClassReference) Self, AClass );
	}
	
	[TMethod( 4u )]
	public static MemberInfo MethodAddress( TSsh2DataHandler.DataHandlerFactory Self, [ In ] string AName ) {
		return TObjectHelper.MethodAddress( (ClassReference) Self, AName );
	}
	
	[TMethod( 4u )]
	public static string MethodName( TSsh2DataHandler.DataHandlerFactory Self, MemberInfo ACode ) {
		return TObjectHelper.MethodName( (ClassReference) Self, ACode );
	}

	public object FieldAddress( [ In ] string AName ) {
		return TObjectHelper.FieldAddress( this, AName );
	}
	
	public void Dispatch( ref object Message ) {
		TObjectHelper.Dispatch( this, ref Message );
	}
	internal TSsh2PacketHandler FHandler;
	/// <summary>
	/// Bytes from FReadOffset up to FWriteOffset have been received but not yet taken into a
	/// packet.
	/// </summary>
	internal byte[] FBuffer;
	/// <summary>
	/// Decrypted first cipher block of the packet being built, kept between calls so that block is
	/// decrypted only once while the rest arrives.
	/// </summary>
	internal byte[] FHead;
	internal int FReadOffset;
	internal int FWriteOffset;
	/// <summary>
	/// Goes up by one for every framed packet, plain or encrypted; each encrypted packet passes it
	/// to FromDecryptedHead.
	/// </summary>
	internal int FSequence;
	internal ICryptoTransform FCipher;
	internal JallaRel.SecureBridge.HashTransform FMac;
	/// <summary>
	/// When not null, ConstructPacket waits on this event before framing; null means framing is not
	/// held back.
	/// </summary>
	internal ManualResetEvent FevSynch;
	internal Socket FSocket;
	protected internal bool Disposed_;
	
	/// <summary>
	/// Returns one complete packet, or null when too few bytes are buffered; Need_Len reports how
	/// many more bytes the current packet needs, and stays 0 when even its length is not yet
	/// readable.
	/// </summary>
	internal TSsh2Packet ConstructPacket( ref int Need_Len ) {
		int PacketLen;
		TSsh2Packet result;
		PacketLen = 0;
		result = null;
		Need_Len = 0;
		// Manual-reset event: once set it lets every later call through until Reset; after 10000
		// ms unset the EScError thrown here reaches OnData's catch.
		if (FevSynch != null && !FevSynch.WaitOne( 10000, false )) {
			throw new EScError( Borland.Delphi.Units.System.LoadResString( typeof( JallaRel.SecureBridge.Units.ScConsts ), "JallaRel.SecureBridge.ScConsts:SWaitTimedOut" ) );
		}
		if (FCipher == null) {
			if (FWriteOffset - FReadOffset >= 4) {
				PacketLen = TSshUtil.ReadInt32( TSshUtil.SshUtilFactory.Instance, FBuffer, FReadOffset );
				if (PacketLen < 0 || PacketLen > int.MaxValue - 4) {
					throw new EScError( "Invalid packet length" );
				}
				// Example: 10 bytes buffered and a length of 20 give 4+20-10 = 14 bytes still
				// needed.
				Need_Len = 4 + PacketLen - (FWriteOffset - FReadOffset);
				if (Need_Len <= 0) {
					// Skips the 4-byte length prefix, so FromPlainStream reads only the PacketLen
					// body bytes.
					FReadOffset += 4;
					result = TSsh2Packet.FromPlainStream( TSsh2Packet.PacketClassRef.Instance, FBuffer, FReadOffset, PacketLen );
					FReadOffset += PacketLen;
					FSequence++;
				}
			} else {
				return result;
			}
		}
		else {
			// Decrypts the first block only once a whole block is buffered, and only for the first
			// try at this packet.
			if (FHead == null) {
				if (FCipher.OutputBlockSize > FWriteOffset - FReadOffset) {
					return result;
				}
				FHead = new byte[FCipher.OutputBlockSize];
				FCipher.TransformBlock( FBuffer, FReadOffset, FCipher.OutputBlockSize, ref FHead, 0 );
				FReadOffset += FCipher.OutputBlockSize;
			}
			PacketLen = TSshUtil.ReadInt32( TSshUtil.SshUtilFactory.Instance, FHead, 0 );
			// The decrypted first block, minus the 4-byte length, has to fit inside the packet, so
			// shorter lengths are rejected.
			if (PacketLen < FHead.Length - 4 || PacketLen > int.MaxValue - 4 - FMac.Size) {
				throw new EScError( "Invalid packet length" );
			}
			// The head is already consumed, so the count is the packet's rest plus the MAC;
			// example with a 16-byte block, PacketLen 28, MAC 20 and 10 bytes buffered:
			// 4+28+(20-16)-10 = 26.
			Need_Len = 4 + PacketLen + (FMac.Size - (FHead == null ? 0 : FHead.Length)) - (FWriteOffset - FReadOffset);
			if (Need_Len <= 0) {
				result = TSsh2Packet.FromDecryptedHead( TSsh2Packet.PacketClassRef.Instance, FHead, ref FBuffer, FReadOffset, FCipher, FSequence, FMac );
				FSequence++;
				// Same example: the offset moves on by 4+28-16+20 = 36 bytes, past the body's rest
				// and the MAC; FHead is cleared so the next packet decrypts a new head.
				FReadOffset = FReadOffset + 4 + PacketLen - (FHead == null ? 0 : FHead.Length) + FMac.Size;
				FHead = null;
			}
		}
		return result;
	}
	
	/// <summary>
	/// Doubles capacity, keeping its content; example: 65536 becomes 131072.
	/// </summary>
	internal void ExpandBuffer() {
		int len;
		len = (FBuffer == null ? 0 : FBuffer.Length);
		Array.Resize( ref FBuffer, len << 1 );
	}
	
	/// <summary>
	/// Moves unread bytes to index 0 so later writes reuse the space already consumed; an empty
	/// range just resets both offsets.
	/// </summary>
	internal void ReduceBuffer() {
		int data_len;
		if (FReadOffset == FWriteOffset) {
			FReadOffset = 0;
			FWriteOffset = 0;
		}
		else {
			data_len = FWriteOffset - FReadOffset;
			Buffer.BlockCopy( FBuffer, FReadOffset, FBuffer, 0, data_len );
			FReadOffset = 0;
			FWriteOffset = data_len;
		}
	}
	
	/// <summary>
	/// The data handler owns its packet handler: replacing it frees the old one first.
	/// </summary>
	internal void SetHandler( TSsh2PacketHandler Value ) {
		TObjectHelper.Free( FHandler );
		FHandler = Value;
	}
	
	public TSsh2DataHandler( TSsh2PacketHandler Handler, Socket Sock ) {
		this.FHandler = Handler;
		this.FSocket = Sock;
		// Starts with 64 KiB in plain mode with no signal; OnData grows the buffer as needed.
		FBuffer = new byte[65536];
		FHead = null;
		FReadOffset = 0;
		FWriteOffset = 0;
		FSequence = 0;
		FCipher = null;
		FMac = null;
		FevSynch = null;
	}
	
	/// <summary>
	/// Frees the packet handler and the signal event once; later calls do nothing because of
	/// Disposed_.
	/// </summary>
	public virtual void Dispose() {
		if (!Disposed_) {
			FHandler.Free();
			TObjectHelper.Free( FevSynch );
			FCipher = null;
			FMac = null;
				Disposed_ = true;
		}
	}
	
	[ Browsable( false ) ]
	public TSsh2PacketHandler Handler {
		get {
			return FHandler;
		}
		set {
			SetHandler( value );
		}
	}
	
	/// <summary>
	/// Creates the event on first use, so from then on ConstructPacket waits on it.
	/// </summary>
	public void SetSignal( bool Value ) {
		if (FevSynch == null) {
			FevSynch = new ManualResetEvent( false );
		}
		if (Value) {
			FevSynch.Set();
		}
		else {
			FevSynch.Reset();
		}
	}
	
	/// <summary>
	/// Changes framing for every packet built after this call; a packet whose head is already
	/// decrypted is still finished with the new pair.
	/// </summary>
	public void SetCipher( ICryptoTransform c, HashTransform m ) {
		FCipher = c;
		FMac = m;
	}
	
	/// <summary>
	/// Returns Need_len from the last ConstructPacket call, so the caller learns how many more
	/// bytes the pending packet needs.
	/// </summary>
	public int OnData( [ In ] byte[] data, int offset, int len ) {
		int Need_len;
		TSsh2Packet Packet;
		Need_len = 0;
		try {
            // Example: write offset 60000, 10000 new bytes and a 65536 buffer leave 5536 free, so
            // the buffer is doubled once to 131072.
            while ((FBuffer == null ? 0 : FBuffer.Length) - FWriteOffset < len) {
				ExpandBuffer();
			}
			Buffer.BlockCopy( data, offset, FBuffer, FWriteOffset, len );
			FWriteOffset += len;
			// Keeps framing until no complete packet is left, so one chunk holding several packets
			// delivers them all in order.
			Packet = ConstructPacket( ref Need_len );
			while (Packet != null) {
				FHandler.OnPacket( Packet );
				Packet = ConstructPacket( ref Need_len );
			}
			// Skipped when an EScError is caught, so the unread bytes stay where they are.
			ReduceBuffer();
		}
		catch (EScError E) {
			// LastException holds the error only while the handler's OnError runs.
			Borland.Delphi.Units.System.LastException = E;
				OnError(E,E.Message);
			Borland.Delphi.Units.System.LastException = null;
		}
		return Need_len;
	}
	
	public void OnError( Exception Error, [ In ] string msg ) {
		FHandler.OnError( Error, msg );
	}
	
	/// <summary>
	/// Tells the handler first, then frees the event and sets it to null, so later framing is not
	/// held back unless SetSignal is called again.
	/// </summary>
	public void OnClosed() {
		FHandler.OnClosed();
		object Synch = FevSynch;
		SysUtils.FreeAndNil( ref Synch );
		FevSynch = Synch as ManualResetEvent;
	}
	
	public void Free() {
		TObjectHelper.Free( this );
	}
	
	static TSsh2DataHandler() {
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor( typeof( JallaRel.SecureBridge.Units.ScSSH2DataHandler ).TypeHandle );
	}
}

[TUnitName("JallaRel.SecureBridge.ScSSH2Packet")]
public abstract partial class TSsh2PacketHandler : IHandlerBase {
	[return: TAliasType( typeof( ClassReference ) )]
	public ClassReference ClassType() {
		return TObjectHelper.ClassType( this );
	}
	
	[TMethod( 4u )]
	public static string ClassName( TSsh2PacketHandler.PacketHandlerFactory Self ) {
		return TObjectHelper.ClassName( (ClassReference) Self );
	}
	
	[TMethod( 4u )]
	public static bool ClassNameIs( TSsh2PacketHandler.PacketHandlerFactory Self, [ In ] string Name ) {
		return TObjectHelper.ClassNameIs( (ClassReference) Self, Name );
	}
	
	[TMethod( 4u )]
	[return: TAliasType( typeof( ClassReference ) )]
	public static ClassReference ClassParent( TSsh2PacketHandler.PacketHandlerFactory Self ) {
		return TObjectHelper.ClassParent( (ClassReference) Self );
	}
	
	[TMethod( 4u )]
	public static System.Type ClassInfo( TSsh2PacketHandler.PacketHandlerFactory Self ) {
		return TObjectHelper.ClassInfo( (ClassReference) Self );
	}
	
	[TMethod( 4u )]
	public static bool InheritsFrom( TSsh2PacketHandler.PacketHandlerFactory Self, ClassReference AClass ) {
		return TObjectHelper.InheritsFrom( (ClassReference) Self, AClass );
	}
	
	[TMethod( 4u )]
	public static MemberInfo MethodAddress( TSsh2PacketHandler.PacketHandlerFactory Self, [ In ] string AName ) {
		return TObjectHelper.MethodAddress( (ClassReference) Self, AName );
	}
	
	[TMethod( 4u )]
	public static string MethodName( TSsh2PacketHandler.PacketHandlerFactory Self, MemberInfo ACode ) {
		return TObjectHelper.MethodName( (ClassReference) Self, ACode );
	}

	public object FieldAddress( [ In ] string AName ) {
		return TObjectHelper.FieldAddress( this, AName );
	}
	
	public void Dispatch( ref object Message ) {
		TObjectHelper.Dispatch( this, ref Message );
	}
	/// <summary>
	/// Receives the data handler's callbacks: OnPacket for each framed packet in order, OnError for
	/// framing errors caught in OnData, OnClosed when the connection ends.
	/// </summary>
	public abstract void OnClosed();
	
	public abstract void OnError( Exception Error, [ In ] string msg );
	
	public abstract void OnPacket( TSsh2Packet Packet );
	
	public void Free() {
		TObjectHelper.Free( this );
	}
	
	static TSsh2PacketHandler() {
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor( typeof( JallaRel.SecureBridge.Units.ScSSH2Packet ).TypeHandle );
	}
}

}
