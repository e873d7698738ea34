using JallaRel.Dac;
using Xunit;

namespace Dac.Tests
{
    public class BlobTests
    {
        [Fact]
        public void Blob_keeps_a_long_text_in_pieces_and_gives_it_back_whole()
        {
            var text = new string('x', 70000) + "end";
            var blob = new TBlob(false);
            blob.AsString = text;
            Assert.Equal((uint)text.Length, blob.Size);
            Assert.Equal(text, blob.AsString);
            blob.Free();
        }
    }
}
