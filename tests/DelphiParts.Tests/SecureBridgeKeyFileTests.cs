using System;
using System.Diagnostics;
using System.IO;
using JallaRel.SecureBridge;
using Xunit;

namespace DelphiParts.Tests
{
    // Key files go both ways between the part and OpenSSH's ssh-keygen and OpenSSL.
    public class SecureBridgeKeyFileTests
    {
        internal static string Run(string tool, string args)
        {
            var start = new ProcessStartInfo(tool, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (var p = Process.Start(start))
            {
                string output = p.StandardOutput.ReadToEnd(), error = p.StandardError.ReadToEnd();
                p.WaitForExit();
                Assert.True(p.ExitCode == 0, tool + " " + args + ": " + error);
                return output.Trim();
            }
        }

        static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "sbkeys_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // A key that ssh-keygen made is read; its public key is written as the OpenSSH line and as the SSH2 file
        // (RFC 4716), and its private key as PEM: OpenSSH and OpenSSL read each back as the same key.
        [Fact]
        public void KeyFromSshKeygenExportsPublicAndPrivateKeyFilesTheToolsRead()
        {
            string dir = TempDir(), original = Path.Combine(dir, "id_rsa");
            try
            {
                Run("ssh-keygen", "-q -t rsa -b 2048 -m PEM -N \"\" -C user@host -f " + original);
                var key = new TScKey();
                key.ImportFrom(original, "");
                Assert.Equal(TScAsymmetricAlgorithm.aaRSA, key.Algorithm);

                string openSsh = Path.Combine(dir, "exported.pub"), ssh2 = Path.Combine(dir, "exported_ssh2.pub"), priv = Path.Combine(dir, "exported.pem");
                key.ExportTo(openSsh, true, "");
                key.ExportTo(ssh2, true, "", TScSymmetricAlgorithm.saTripleDES, TScKeyFormat.kfIETF);
                key.ExportTo(priv, false, "");

                string fingerprint = Run("ssh-keygen", "-l -f " + original + ".pub").Split(' ')[1];
                Assert.StartsWith("ssh-rsa AAAA", File.ReadAllText(openSsh));
                Assert.Equal(fingerprint, Run("ssh-keygen", "-l -f " + openSsh).Split(' ')[1]);
                Assert.StartsWith("---- BEGIN SSH2 PUBLIC KEY ----\r\n", File.ReadAllText(ssh2));
                string[] originalLine = File.ReadAllText(original + ".pub").Split(' ');
                Assert.Equal(originalLine[0] + " " + originalLine[1], Run("ssh-keygen", "-i -m RFC4716 -f " + ssh2));
                Assert.StartsWith("-----BEGIN RSA PRIVATE KEY-----\r\n", File.ReadAllText(priv));
                Assert.Equal(Run("openssl", "pkey -pubout -in " + original), Run("openssl", "pkey -pubout -in " + priv));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        // Generated RSA keys have a modulus of the bit count asked for: ssh-keygen reads each exported public key as
        // 1024 bits (it refuses an RSA key of fewer).
        [Fact]
        public void GeneratedRsaKeysHaveTheFullBitCount()
        {
            string dir = TempDir();
            try
            {
                for (int i = 0; i < 20; i++)
                {
                    var key = new TScKey();
                    key.Generate(TScAsymmetricAlgorithm.aaRSA, 1024);
                    string file = Path.Combine(dir, "key" + i + ".pub");
                    key.ExportTo(file, true, "");
                    Assert.Equal("1024", Run("ssh-keygen", "-l -f " + file).Split(' ')[0]);
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        // A certificate that openssl made is read from PEM and written as PEM and as DER: openssl reads both as the
        // same certificate.
        [Fact]
        public void CertificateFromOpensslExportsAsPemAndDerThatOpensslReads()
        {
            string dir = TempDir(), original = Path.Combine(dir, "cert.pem");
            try
            {
                Run("openssl", "req -x509 -newkey rsa:2048 -nodes -days 2 -subj /CN=host.example -keyout " + Path.Combine(dir, "key.pem") + " -out " + original);
                var certificate = new TScCertificate(null);
                certificate.ImportFrom(original);

                string pem = Path.Combine(dir, "exported.pem"), der = Path.Combine(dir, "exported.cer");
                certificate.ExportTo(pem, TScCertificateFormat.cfPEM);
                certificate.ExportTo(der, TScCertificateFormat.cfCER);

                string fingerprint = Run("openssl", "x509 -noout -fingerprint -sha256 -in " + original);
                Assert.StartsWith("-----BEGIN CERTIFICATE-----\r\n", File.ReadAllText(pem));
                Assert.Equal(fingerprint, Run("openssl", "x509 -noout -fingerprint -sha256 -in " + pem));
                Assert.Equal(fingerprint, Run("openssl", "x509 -noout -fingerprint -sha256 -inform DER -in " + der));
                certificate.Dispose();
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
