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

        // A storage freed before its keys, users or certificates were ever read frees without error.
        [Fact]
        public void StorageFreedBeforeItsListsWereReadDisposes()
        {
            new TScFileStorage(null).Dispose();
        }

        // A user who logs in by password only has no key; freeing it frees no key.
        [Fact]
        public void UserWithoutKeyDisposes()
        {
            new TScUser(null).Dispose();
        }

        // A PKCS#1 block whose message starts with a zero byte keeps that byte.
        [Fact]
        public void Pkcs1UnpaddingKeepsLeadingZeroBytesOfTheMessage()
        {
            RBigInteger block = default(RBigInteger);
            TBigInteger.Create(TBigInteger.BigIntegerFactory.ReadOnlyMode, ref block, new byte[] { 0, 2, 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88, 0, 0, 0xAB });
            var strip = typeof(TBigInteger).Assembly.GetType("JallaRel.SecureBridge.DefaultHelper").GetMethod("StripPKCS1Pad");
            Assert.Equal(new byte[] { 0, 0xAB }, (byte[])strip.Invoke(null, new object[] { null, block, 2 }));
        }

        // Terminating a worker created suspended and never resumed returns instead of waiting for it to start.
        [Fact]
        public void TerminatingANeverResumedThreadWrapperReturns()
        {
            var wrapper = new TCRThreadWrapper(TCRThread.TCRThreadFactory.Instance, true);
            Assert.True(System.Threading.Tasks.Task.Run(() => wrapper.Terminate()).Wait(5000));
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

        [Fact]
        public void BlowfishWithItsPiTablesGivesThePublishedVector()
        {
            byte[] key = { 0xF0, 0xE1, 0xD2, 0xC3, 0xB4, 0xA5, 0x96, 0x87, 0x78, 0x69, 0x5A, 0x4B, 0x3C, 0x2D, 0x1E, 0x0F };
            byte[] data = { 0xFE, 0xDC, 0xBA, 0x98, 0x76, 0x54, 0x32, 0x10 };
            var cipher = CipherFactory.CreateCipher(CipherFactory.CipherFactoryActivator.Instance, SSHProtocol.SSH1, TScSymmetricAlgorithm.saBlowfish, key);
            cipher.CreateEncryptor().TransformBlock(data, 0, 8, ref data, 0);
            Assert.Equal("93142887ee3be15c", Hex(data));
            cipher.CreateDecryptor().TransformBlock(data, 0, 8, ref data, 0);
            Assert.Equal("fedcba9876543210", Hex(data));
        }

        // cast128-cbc as the SSH client makes it: openssl's CAST5-CBC gives the same cipher text, and it deciphers back.
        [Fact]
        public void Cast128CbcCipherFromTheFactoryEncryptsAsOpensslAndDecryptsBack()
        {
            byte[] key = { 0x01, 0x23, 0x45, 0x67, 0x12, 0x34, 0x56, 0x78, 0x23, 0x45, 0x67, 0x89, 0x34, 0x56, 0x78, 0x9A };
            byte[] iv = { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };
            byte[] plain = Encoding.ASCII.GetBytes("an SSH packet of 24 byte");
            string file = System.IO.Path.GetTempFileName();
            try
            {
                System.IO.File.WriteAllBytes(file, plain);
                var start = new System.Diagnostics.ProcessStartInfo("openssl", "enc -cast5-cbc -provider legacy -provider default -K " + Hex(key) + " -iv " + Hex(iv) + " -nopad -in " + file) { UseShellExecute = false, RedirectStandardOutput = true };
                var expected = new System.IO.MemoryStream();
                using (var p = System.Diagnostics.Process.Start(start))
                {
                    p.StandardOutput.BaseStream.CopyTo(expected);
                    p.WaitForExit();
                    Assert.Equal(0, p.ExitCode);
                }
                Assert.Equal(plain.Length, expected.Length);

                byte[] data = (byte[])plain.Clone();
                var enc = CipherFactory.CreateCipher(CipherFactory.CipherFactoryActivator.Instance, SSHProtocol.pSSH2, TScSymmetricAlgorithm.saCast128, key, iv);
                enc.CreateEncryptor().TransformBlock(data, 0, data.Length, ref data, 0);
                Assert.Equal(Hex(expected.ToArray()), Hex(data));

                var dec = CipherFactory.CreateCipher(CipherFactory.CipherFactoryActivator.Instance, SSHProtocol.pSSH2, TScSymmetricAlgorithm.saCast128, key, iv);
                dec.CreateDecryptor().TransformBlock(data, 0, data.Length, ref data, 0);
                Assert.Equal(plain, data);
            }
            finally
            {
                System.IO.File.Delete(file);
            }
        }

        static byte[] PHash(System.Security.Cryptography.HMAC hmac, byte[] seed, int length)
        {
            var output = new System.Collections.Generic.List<byte>();
            byte[] a = hmac.ComputeHash(seed);
            while (output.Count < length)
            {
                byte[] ai = new byte[a.Length + seed.Length];
                a.CopyTo(ai, 0);
                seed.CopyTo(ai, a.Length);
                output.AddRange(hmac.ComputeHash(ai));
                a = hmac.ComputeHash(a);
            }
            return output.GetRange(0, length).ToArray();
        }

        [Fact]
        public void TlsPseudoRandomFunctionXorsTheMd5AndSha1Expansions()
        {
            byte[] secret = Encoding.ASCII.GetBytes("pre-master secret of odd size.");
            byte[] seed = Encoding.ASCII.GetBytes("client random + server random");
            byte[] labelSeed = Encoding.ASCII.GetBytes("master secret" + "client random + server random");
            int half = (secret.Length + 1) / 2;
            byte[] s1 = new byte[half], s2 = new byte[half];
            Array.Copy(secret, 0, s1, 0, half);
            Array.Copy(secret, secret.Length - half, s2, 0, half);
            byte[] md5 = PHash(new System.Security.Cryptography.HMACMD5(s1), labelSeed, 48);
            byte[] sha1 = PHash(new System.Security.Cryptography.HMACSHA1(s2), labelSeed, 48);
            for (int i = 0; i < 48; i++)
                md5[i] ^= sha1[i];

            var prf = new TPseudoRandomDeriveBytes(secret, "master secret", seed);
            byte[] first = prf.GetBytes(20), rest = prf.GetBytes(28);
            Assert.Equal(Hex(md5), Hex(first) + Hex(rest));
        }
    }
}
