using System;
using System.Linq;
using JallaRel.SecureBridge;
using Xunit;

namespace DelphiParts.Tests
{
    // Against the local OpenSSH server (SSH_HOST/SSH_PORT/SSH_USER/SSH_PASSWORD, default 127.0.0.1:2222 sshtest/sshtest).
    public class SecureBridgeSshTests
    {
        static string Env(string name, string value) => Environment.GetEnvironmentVariable(name) ?? value;

        // The client connects, reads the server's identification line and keeps it, sends its own, then starts the key
        // exchange: there the library's trial check stops it, so no session follows and the client stays disconnected.
        [Fact]
        public void ClientReadsServerVersionThenStopsAtTrialCheck()
        {
            var client = new TScSSHClient(null);
            client.HostName = Env("SSH_HOST", "127.0.0.1");
            client.Port = int.Parse(Env("SSH_PORT", "2222"));
            client.User = Env("SSH_USER", "sshtest");
            client.Password = Env("SSH_PASSWORD", "sshtest");
            client.KeyStorage = new TScFileStorage(null);
            Assert.Equal("SecureBridge Trial Edition requires the Delphi IDE", Assert.Throws<Exception>(() => client.Connect()).Message);
            Assert.StartsWith("SSH-2.0-", client.ClientInfo.Version);
            Assert.False(client.Connected);
        }

        // A client bound to a local address takes an ephemeral local port, so it still reaches the server.
        [Fact]
        public void ClientBoundToALocalAddressReachesTheServer()
        {
            var client = new TScSSHClient(null);
            client.HostName = Env("SSH_HOST", "127.0.0.1");
            client.Port = int.Parse(Env("SSH_PORT", "2222"));
            client.User = Env("SSH_USER", "sshtest");
            client.KeyStorage = new TScFileStorage(null);
            client.Options.BindAddress = "127.0.0.1";
            Assert.Equal("SecureBridge Trial Edition requires the Delphi IDE", Assert.Throws<Exception>(() => client.Connect()).Message);
        }

        // The socket a packet is written to keeps the bytes that would go on the wire.
        sealed class WireSocket : TAbstractSSHSocket
        {
            public readonly System.IO.MemoryStream Bytes = new System.IO.MemoryStream();
            public WireSocket() : base(null) { }
            protected override bool GetDataAvailable() => false;
            public override void Write(byte[] data, int offset, int length) => Bytes.Write(data, offset, length);
            public override void WriteByte(byte Data) => Bytes.WriteByte(Data);
            public override void Flush() { }
            public override void Close() { }
        }

        // After the key exchange each packet is padded, MACed (HMAC-SHA1 over sequence number and plain packet) and
        // encrypted (AES-128-CBC) as RFC 4253 section 6 says; checked here against the framework's AES and HMAC.
        [Fact]
        public void PacketIsPaddedMacedAndEncryptedAsOnTheWire()
        {
            byte[] key = new byte[16], iv = new byte[16], macKey = new byte[20];
            for (int i = 0; i < 16; i++) { key[i] = (byte)i; iv[i] = (byte)(100 + i); }
            for (int i = 0; i < 20; i++) macKey[i] = (byte)(200 + i);
            byte[] payload = System.Text.Encoding.ASCII.GetBytes("\x05ssh-userauth");
            var cipher = CipherFactory.CreateCipher(CipherFactory.CipherFactoryActivator.rj, SSHProtocol.SSH2, TScSymmetricAlgorithm.saAES128, key, iv);
            var mac = MACFactory.CreateMAC(MACFactory.MacFactoryActivator.rk, MACAlgorithm.HMACSHA1, macKey, JallaRel.SecureBridge.Units.ScBridge.Random);
            var packet = TSsh2Packet.FromPlainPayload(TSsh2Packet.PacketClassRef.Instance, payload, 0, payload.Length, 16, 20, JallaRel.SecureBridge.Units.ScBridge.Random);
            packet.CalcHash(mac, 3);
            var wire = new WireSocket();
            packet.WriteTo(wire, cipher.CreateEncryptor());

            byte[] sent = wire.Bytes.ToArray();
            int encrypted = sent.Length - 20;
            Assert.Equal(0, encrypted % 16);
            var aes = System.Security.Cryptography.Aes.Create();
            aes.Mode = System.Security.Cryptography.CipherMode.CBC;
            aes.Padding = System.Security.Cryptography.PaddingMode.None;
            byte[] plain = aes.CreateDecryptor(key, iv).TransformFinalBlock(sent, 0, encrypted);
            int length = (plain[0] << 24) | (plain[1] << 16) | (plain[2] << 8) | plain[3];
            Assert.Equal(encrypted - 4, length);
            int padding = plain[4];
            Assert.True(padding >= 4);
            Assert.Equal(payload, plain.Skip(5).Take(length - 1 - padding).ToArray());
            byte[] macInput = new byte[] { 0, 0, 0, 3 }.Concat(plain).ToArray();
            Assert.Equal(new System.Security.Cryptography.HMACSHA1(macKey).ComputeHash(macInput), sent.Skip(encrypted).ToArray());
        }

        // A handler that asks for more bytes than the peer sends before it closes.
        sealed class NeedyHandler : IByteArrayHandler
        {
            public int Total;
            public readonly System.Threading.ManualResetEventSlim First = new System.Threading.ManualResetEventSlim(), Closed = new System.Threading.ManualResetEventSlim();
            public int OnData(byte[] Data, int Offset, int Length) { Total += Length; First.Set(); return 70110 - Total; }
            public void OnClosed() => Closed.Set();
            public void OnError(Exception Error, string msg) { }
        }

        // A message longer than the read buffer is read in buffer-sized parts, and a peer that closes before the
        // message is complete closes the socket.
        [Fact]
        public void PlainSocketReadsPastItsBufferAndClosesWhenThePeerDoes()
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            var client = new System.Net.Sockets.Socket(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
            client.Connect((System.Net.IPEndPoint)listener.LocalEndpoint);
            var peer = listener.AcceptSocket();
            listener.Stop();
            var handler = new NeedyHandler();
            new TPlainSocket(client, handler).RepeatAsyncRead();
            peer.Send(new byte[100]);
            Assert.True(handler.First.Wait(10000));
            peer.Send(new byte[70000]);
            peer.Close();
            Assert.True(handler.Closed.Wait(10000));
            Assert.Equal(70100, handler.Total);
        }

        // A peer's "env" request on a session channel leaves this process's own environment as it was.
        [Fact]
        public void EnvRequestOnAChannelLeavesTheProcessEnvironment()
        {
            var con = new TSsh2Connection(null, new TSshConnectionParameter(), null, "", "");
            var channel = new TSsh2Channel(con, null, null, ChannelType.Session, 0, 32768, 65536);
            var request = new TSSH2DataStream();
            request.Write("env");
            request.Write(false);
            request.Write("SB_CHANNEL_ENV_TEST");
            request.Write("peer");
            var reader = new TSSH2DataReader(request.Data.Take(request.DataLength).ToArray());
            channel.ProcessPacket(null, (int)SSHPacketType.SSH2_MSG_CHANNEL_REQUEST, 5 + reader.Rest, reader);
            Assert.Null(Environment.GetEnvironmentVariable("SB_CHANNEL_ENV_TEST"));
        }

        sealed class ErrorReceiver : TStreamEventHandler, ISSHChannelEventReceiver
        {
            public string Message;
            void ISSHChannelEventReceiver.OnChannelError(Exception Error, string msg) { Message = msg; }
        }

        // A server that refuses to open a session channel has its description handed to the channel's receiver.
        [Fact]
        public void SessionChannelOpenFailureReportsTheServersDescription()
        {
            var con = new TSsh2Connection(null, new TSshConnectionParameter(), null, "", "");
            var receiver = new ErrorReceiver();
            var channel = new TSsh2Channel(con, receiver, "", 0, ChannelType.Session);
            var failure = new TSSH2DataStream();
            failure.Write(2);
            failure.Write("open failed");
            failure.Write("");
            var reader = new TSSH2DataReader(failure.Data.Take(failure.DataLength).ToArray());
            try { channel.ProcessPacket(receiver, (int)SSHPacketType.SSH2_MSG_CHANNEL_OPEN_FAILURE, 5 + reader.Rest, reader); }
            catch (EScError) { }
            Assert.Equal("open failed", receiver.Message);
        }

        // The Indy handler takes its destination as host:port, and opening it with a destination but no SSH client fails.
        [Fact]
        public void IndyHandlerSplitsDestinationAndNeedsClientToOpen()
        {
            var handler = new ScIndy.TScIdIOHandler();
            handler.Destination = "db.internal:3306";
            Assert.Equal("db.internal", handler.Host);
            Assert.Equal(3306, handler.Port);
            Assert.Equal("db.internal:3306", handler.Destination);
            Assert.Throws<EScError>(() => handler.Open());
        }
    }
}
