using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using JallaRel.SecureBridge;
using JallaRel.SecureBridge.Units;
using Xunit;

namespace DelphiParts.Tests
{
    public class SecureBridgeSsl3Tests
    {
        // SSL 3.0's expansion: MD5(secret + SHA1("A" + secret + randoms)) + MD5(secret + SHA1("BB" + ...)) + ...
        static byte[] Expand(byte[] secret, byte[] randoms, int length)
        {
            var output = new byte[0];
            for (int i = 1; output.Length < length; i++)
            {
                byte[] salt = Enumerable.Repeat((byte)('A' + i - 1), i).ToArray();
                byte[] inner = SHA1.Create().ComputeHash(salt.Concat(secret).Concat(randoms).ToArray());
                output = output.Concat(MD5.Create().ComputeHash(secret.Concat(inner).ToArray())).ToArray();
            }
            return output.Take(length).ToArray();
        }

        // The master secret comes from the premaster secret and the client then server randoms; the cipher suite of
        // AES-128/SHA takes its keys from the key block (server random first): MAC secrets, then keys, then IVs, and
        // its encryptor is AES in CBC mode with the first key and IV.
        [Fact]
        public void MasterSecretAndCipherSuiteKeysFollowSsl3()
        {
            byte[] premaster = Enumerable.Range(0, 48).Select(i => (byte)i).ToArray();
            byte[] client = Enumerable.Range(100, 32).Select(i => (byte)i).ToArray();
            byte[] server = Enumerable.Range(200, 32).Select(i => (byte)i).ToArray();
            byte[] master = TSsl3CipherSuites.GenerateMasterSecret(TSsl3CipherSuites.ObjectInstance.wi, premaster, client, server);
            Assert.Equal(Expand(premaster, client.Concat(server).ToArray(), 48), master);

            TCipherDefinition aes = ScCipherSuites.Definitions.Single(d => d.Scheme == TScSSLCipherAlgorithm.caRSA_AES_128_SHA);
            TCipherSuite suite = TSsl3CipherSuites.InitializeCipherSuite(TSsl3CipherSuites.ObjectInstance.wi, master, client, server, aes, TConnectionEnd.ceClient);
            byte[] keyBlock = Expand(master, server.Concat(client).ToArray(), 104);
            byte[] block = Encoding.ASCII.GetBytes("sixteen byte msg"), output = new byte[16];
            suite.Encryptor.TransformBlock(block, 0, 16, ref output, 0);
            using (var expected = new AesManaged { Mode = CipherMode.CBC, Padding = PaddingMode.None, Key = keyBlock.Skip(40).Take(16).ToArray(), IV = keyBlock.Skip(72).Take(16).ToArray() })
                Assert.Equal(expected.CreateEncryptor().TransformFinalBlock(block, 0, 16), output);
        }

        // The server writes with the server's secrets: it deciphers and MACs the client's records as the client made them.
        [Fact]
        public void ServerCipherSuiteReadsWhatTheClientWrites()
        {
            byte[] master = Enumerable.Range(0, 48).Select(i => (byte)i).ToArray();
            byte[] client = Enumerable.Range(100, 32).Select(i => (byte)i).ToArray();
            byte[] server = Enumerable.Range(200, 32).Select(i => (byte)i).ToArray();
            TCipherDefinition aes = ScCipherSuites.Definitions.Single(d => d.Scheme == TScSSLCipherAlgorithm.caRSA_AES_128_SHA);
            TCipherSuite c = TSsl3CipherSuites.InitializeCipherSuite(TSsl3CipherSuites.ObjectInstance.wi, master, client, server, aes, TConnectionEnd.ceClient);
            TCipherSuite s = TSsl3CipherSuites.InitializeCipherSuite(TSsl3CipherSuites.ObjectInstance.wi, master, client, server, aes, TConnectionEnd.ceServer);
            byte[] block = Encoding.ASCII.GetBytes("sixteen byte msg"), wire = new byte[16], back = new byte[16];
            c.Encryptor.TransformBlock(block, 0, 16, ref wire, 0);
            s.Decryptor.TransformBlock(wire, 0, 16, ref back, 0);
            Assert.Equal(block, back);
            Assert.Equal(c.LocalHasher.ComputeHash(block), s.RemoteHasher.ComputeHash(block));
        }
    }
}
