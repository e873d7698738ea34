using System;
using System.Text;
using JallaRel.SecureBridge;
using Xunit;

namespace DelphiParts.Tests
{
    public class SecureBridgeTests
    {
        [Fact]
        public void Base64WritesPemTextAndReadsItBack()
        {
            byte[] data = Encoding.ASCII.GetBytes("ssh-rsa key!");
            foreach (int n in new[] { 12, 11, 10 })
            {
                byte[] part = new byte[n];
                Array.Copy(data, part, n);
                byte[] text = TBase64.Encode(TBase64.Base64Factory.Mime, part);
                Assert.Equal(Convert.ToBase64String(part), Encoding.ASCII.GetString(text));
                // A reader of PEM blocks meets line breaks inside the text: they are skipped.
                string broken = Encoding.ASCII.GetString(text).Insert(4, "\r\n");
                Assert.Equal(part, TBase64.Decode(TBase64.Base64Factory.Mime, Encoding.ASCII.GetBytes(broken)));
            }
        }

        [Fact]
        public void ReceiveBufferHandsBackWrittenBytesInOrderAcrossChunks()
        {
            var buffer = new TReceiveBuffer(0, 4);
            byte[] data = Encoding.ASCII.GetBytes("0123456789");
            buffer.Write(data, 0, data.Length);
            Assert.Equal(10, buffer.DataLength);
            Assert.Null(buffer.WaitDataHandle(10));

            byte[] first = new byte[6], rest = new byte[10];
            Assert.Equal(6, buffer.Read(first, 0, 6));
            Assert.Equal(4, buffer.Read(rest, 0, 10));
            Assert.Equal("012345", Encoding.ASCII.GetString(first));
            Assert.Equal("6789", Encoding.ASCII.GetString(rest, 0, 4));
            Assert.Equal(0, buffer.DataLength);
            Assert.NotNull(buffer.WaitDataHandle(1));
            buffer.Free();
        }

        static string Hex(byte[] b) => BitConverter.ToString(b).Replace("-", "").ToLowerInvariant();

        [Fact]
        public void HashProvidersGiveTheStandardDigests()
        {
            byte[] abc = Encoding.ASCII.GetBytes("abc");
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Hex(new TMD5CryptoServiceProvider().ComputeHash(abc)));
            var sha1 = new TSHA1CryptoServiceProvider();
            Assert.Equal("a9993e364706816aba3e25717850c26c9cd0d89d", Hex(sha1.ComputeHash(abc)));
            Assert.Equal(160, sha1.HashSize);
        }

        [Fact]
        public void HmacOverSha1MatchesRfc2202AndStreamsAcrossBlocks()
        {
            var hmac = new THMAC(new TSHA1CryptoServiceProvider(), Encoding.ASCII.GetBytes("Jefe"), new TScRandom());
            byte[] text = Encoding.ASCII.GetBytes("what do ya want for nothing?");
            Assert.Equal("effcdf6ae5eb2fa2d27416d5f184df9c259a7c79", Hex(hmac.ComputeHash(text)));
            // The key derivation feeds the HMAC in two parts; the digest must not change.
            byte[] copy = new byte[10];
            hmac.TransformBlock(text, 0, 10, ref copy, 0);
            hmac.TransformFinalBlock(text, 10, text.Length - 10);
            Assert.Equal("effcdf6ae5eb2fa2d27416d5f184df9c259a7c79", Hex(hmac.Hash));
        }

        [Fact]
        public void TripleDesCbcCipherFromTheFactoryEncryptsAsTheStandardAndDecryptsBack()
        {
            byte[] key = Encoding.ASCII.GetBytes("0123456789abcdefghijklmn"), iv = Encoding.ASCII.GetBytes("ivivivi!");
            byte[] plain = Encoding.ASCII.GetBytes("sixteen byte msg");
            byte[] data = (byte[])plain.Clone();
            var enc = CipherFactory.CreateCipher(CipherFactory.CipherFactoryActivator.Instance, SSHProtocol.pSSH2, TScSymmetricAlgorithm.saTripleDES, key, iv);
            enc.CreateEncryptor().TransformBlock(data, 0, data.Length, ref data, 0);

            var std = System.Security.Cryptography.TripleDES.Create();
            std.Padding = System.Security.Cryptography.PaddingMode.None;
            Assert.Equal(std.CreateEncryptor(key, iv).TransformFinalBlock(plain, 0, plain.Length), data);

            var dec = CipherFactory.CreateCipher(CipherFactory.CipherFactoryActivator.Instance, SSHProtocol.pSSH2, TScSymmetricAlgorithm.saTripleDES, key, iv);
            dec.CreateDecryptor().TransformBlock(data, 0, data.Length, ref data, 0);
            Assert.Equal(plain, data);
        }

        const string RsaPem =
            "-----BEGIN RSA PRIVATE KEY-----\n" +
            "MIICXQIBAAKBgQCZ0xRa3TB8EHVHLxQaK3ejIs24iVCtLT6qZ4NNXPtDZ2LKRjuD\n" +
            "/tr1sBetnYezWOgejUtkHvSSmgyhu1ffnapOrUt7zDMEzRHJh29HndkSiQC64+wx\n" +
            "66RwnPsZ4gVVY2nxvwbckTraoOMsBz/CALIyaSY5FphxKZpYAncFub/tQwIDAQAB\n" +
            "AoGAAhdfkHivXxBuN8CJGm3622nuuBKN2TzjPDfaDiQ0ek8ehbd8uaeuXGa/e6nH\n" +
            "nYWY6klre/n7wz5663v7jtu64/+LuipKetiCUjdrmg8isOd84zxLphetfIIa7f0B\n" +
            "cxjzMTCwsePVfBPqzrH7rDEQH5sbnjLocqujclqN8ch4ZQECQQDInhUWCXLDzM8t\n" +
            "utMjunmtwm5JF6W3kOpvmtkAQyCssFHZxKwkSP5UgH8yWecR1k+OnswgOPmxdmjw\n" +
            "Wp5EA07DAkEAxEoShbUq5HHg2nm0VkbPZTcyHnR42/2ic6SbsV0KXP+wmADNJigw\n" +
            "XfHe4pVbJxUoUWoH9nlyRdN8t867PMv/gQJAPvYd+ASPGBQ3EUsI6LWlansS0a2y\n" +
            "PKImcVBPul1W69uKVKX8wIaIC00onkzI0DhKT6BWv+YhtyhKVuSZtw6ysQJBAJaC\n" +
            "Zal4vSbl2xAq+gidyzFFHX0UugeVeBdMRMW/Hc8pj/M9yhBUCKJAcDM1auuQ4ZVr\n" +
            "xCdOAD1iaONX9WIs2gECQQCE1UiyyqWxULntjHjZ3jxrC15g1NXb83kbOSxx+Wyx\n" +
            "ncJK+DAJiHMYuleCrN5i2jnpZQKxJHAZMpspK3vMR6Hl\n" +
            "-----END RSA PRIVATE KEY-----\n" +
            "";

        [Fact]
        public void RsaKeyIsReadFromPemWithItsFingerprint()
        {
            var key = new TScKey();
            var stream = new Borland.Vcl.TMemoryStream();
            byte[] pem = Encoding.ASCII.GetBytes(RsaPem);
            stream.Write(pem, 0, pem.Length);
            stream.Position = 0;
            key.ImportFrom(stream, "");
            Assert.Equal(TScAsymmetricAlgorithm.aaRSA, key.Algorithm);
            Assert.Equal(1024, key.BitCount);
            Assert.True(key.IsPrivate);
            string fingerprint;
            key.GetFingerprint(TScHashAlgorithm.haMD5, out fingerprint);
            Assert.Equal("c3:b0:5d:89:ad:27:ac:1d:30:52:78:66:90:8e:c2:fe", fingerprint.ToLowerInvariant());
        }
    }
}
