/*
 * Value type pairing a UInt32 word array with an int length. __Initialize__ allocates 130 words,
 * and CloneData replaces the array with a copy so that struct copies no longer share one array.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Delphi;
using JallaRel.SecureBridge.Units;

namespace JallaRel.SecureBridge
{
    [StructLayout(LayoutKind.Auto)]
    [TUnitName("JallaRel.SecureBridge.ScBigInteger")]
    public struct RBigInteger
    {
        public UInt32[] Data;
        public int DataLength;
        
        public void __Initialize__()
        {
            Data = new UInt32[130];
        }

        public void CloneData()
        {
            Data = (UInt32[])Data.Clone();
        }
        
        static RBigInteger()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof (ScBigInteger).TypeHandle);
        }
    }
}
