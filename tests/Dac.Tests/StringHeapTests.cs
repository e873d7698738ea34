using System;
using System.Runtime.InteropServices;
using JallaRel.Dac;
using Xunit;

namespace Dac.Tests
{
    public class StringHeapTests
    {
        [Fact]
        public void String_heap_copies_strings_into_its_blocks_trimmed_and_frees_them_for_reuse()
        {
            var heap = new TStringHeap();
            IntPtr src = Marshal.StringToHGlobalAnsi("value   ");
            var copies = new IntPtr[3000];
            for (int i = 0; i < copies.Length; i++)
                copies[i] = heap.AllocStr(src, true);
            Marshal.FreeHGlobal(src);

            Assert.Equal("value", Marshal.PtrToStringAnsi(copies[0]));
            Assert.Equal("value", Marshal.PtrToStringAnsi(copies[copies.Length - 1]));
            heap.DisposeBuf(copies[7]);
            Assert.Equal("value", Marshal.PtrToStringAnsi(copies[8]));
            heap.Free();
        }
    }
}
