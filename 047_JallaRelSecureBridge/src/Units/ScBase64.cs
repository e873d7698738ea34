// The ScBase64 unit's tables and TBase64's class reference, which TBase64's Encode/Decode and their callers
// (key, certificate and storage PEM reading and writing) use but the part declares nowhere: written from those callers.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;

namespace JallaRel.SecureBridge.Units
{
    [TUnitName("JallaRel.SecureBridge.ScBase64")]
    public sealed class ScBase64
    {
        /// <summary>The index of the padding character in _toBase64.</summary>
        public const int PAD = 64;

        /// <summary>The 64 digits, then the padding character at index PAD.</summary>
        public static readonly byte[] _toBase64 =
            System.Text.Encoding.ASCII.GetBytes("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/=");

        /// <summary>The digit value of each byte; -1 for bytes that are no digit (the padding character included).</summary>
        public static readonly int[] _fromBase64 = new int[256];

        static ScBase64()
        {
            for (int i = 0; i < _fromBase64.Length; i++)
                _fromBase64[i] = -1;
            for (int i = 0; i < PAD; i++)
                _fromBase64[_toBase64[i]] = i;
        }
    }
}

namespace JallaRel.SecureBridge
{
    public partial class TBase64
    {
        [CLSCompliant(false)]
        [ComVisible(false)]
        public partial class Base64Factory : ClassReference
        {
            public static Base64Factory Mime;

            public Base64Factory()
            {
                this.FInstanceTypeHandle = typeof(TBase64).TypeHandle;
            }

            static Base64Factory()
            {
                Base64Factory.Mime = new TBase64.Base64Factory();
                RuntimeHelpers.RunClassConstructor(typeof(TBase64).TypeHandle);
            }
        }
    }
}
