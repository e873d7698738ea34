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

        [Fact]
        public void A_cancelled_change_gives_back_the_long_text_and_its_pieces_stay_usable()
        {
            var text = new string('x', 70000);
            var blob = new TBlob(false);
            blob.AsString = text;
            blob.EnableRollback();
            blob.AsString = "new";
            blob.Cancel();
            blob.Defrag();
            Assert.Equal(text, blob.AsString);
            blob.Free();
        }
    }
}
