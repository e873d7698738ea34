using System;
using System.IO;

namespace CustomStreams
{
    /// <summary>
    /// Wraps another stream and upper-cases the ASCII letters of every byte read from or written to it.
    /// </summary>
    public class UpperCaseStream : Stream
    {
        private readonly Stream inner;

        public UpperCaseStream(Stream inner)
        {
            this.inner = inner;
        }

        public override bool CanRead { get { return inner.CanRead; } }
        public override bool CanSeek { get { return inner.CanSeek; } }
        public override bool CanWrite { get { return inner.CanWrite; } }
        public override long Length { get { return inner.Length; } }
        public override long Position { get { return inner.Position; } set { inner.Position = value; } }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int read = inner.Read(buffer, offset, count);
            ToUpper(buffer, offset, read);
            return read;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            byte[] upper = new byte[count];
            Array.Copy(buffer, offset, upper, 0, count);
            ToUpper(upper, 0, count);
            inner.Write(upper, 0, count);
        }

        public override void Flush() { inner.Flush(); }
        public override long Seek(long offset, SeekOrigin origin) { return inner.Seek(offset, origin); }
        public override void SetLength(long value) { inner.SetLength(value); }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                inner.Dispose();
            base.Dispose(disposing);
        }

        private static void ToUpper(byte[] buffer, int offset, int count)
        {
            for (int i = offset; i < offset + count; i++)
                if (buffer[i] >= 'a' && buffer[i] <= 'z')
                    buffer[i] -= 'a' - 'A';
        }
    }
}
