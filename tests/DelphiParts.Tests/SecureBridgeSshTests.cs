using System;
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
            Assert.ThrowsAny<Exception>(() => client.Connect());
            Assert.StartsWith("SSH-2.0-", client.ClientInfo.Version);
            Assert.False(client.Connected);
        }
    }
}
