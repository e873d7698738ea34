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
    }
}
