/*
 * Declares a struct whose fields hold safe array header values, along with oleaut32 functions that
 * create, lock, access, copy and destroy COM safe arrays. The functions work on raw IntPtr
 * handles, so callers own each array's lifetime and must pair creation with destruction. Empty is
 * a static instance with every field zeroed.
 */
using System;
using System.Runtime.InteropServices;

struct SafeArrayDescriptor
{
    public static SafeArrayDescriptor Empty;

    /// <summary>
    /// Field order and widths decide the layout when the struct is marshaled to or from native
    /// memory. Reordering or widening a field shifts every later one.
    /// </summary>
    public short Dimensions;
    public short Features;
    public int ElementSize;
    public int LockCount;
    public IntPtr Data;
    public IntPtr Bounds;

    [DllImport("oleaut32.dll")]
    public static extern IntPtr SafeArrayCreate(short vt, int cDims, 
		IntPtr rgsaBound);
    [DllImport("oleaut32.dll")]
    public static extern int SafeArrayDestroy(IntPtr psa);

    [DllImport("oleaut32.dll")]
    public static extern int SafeArrayAllocData(IntPtr psa);
    [DllImport("oleaut32.dll")]
    public static extern int SafeArrayDestroyData(IntPtr psa);
    /// <summary>
    /// Parameters typed IntPtr[] receive their output pointer in element 0, so callers pass a
    /// one-element array.
    /// </summary>
    [DllImport("oleaut32.dll")]
    public static extern int SafeArrayCopy(IntPtr psa, IntPtr[] ppaDest);

    [DllImport("oleaut32.dll")]
    public static extern int SafeArrayCopyData(IntPtr saSource, IntPtr saDest);
    /// <summary>
    /// SafeArrayAccessData locks the array, and each successful call needs a matching
    /// SafeArrayUnaccessData to unlock it.
    /// </summary>
    [DllImport("oleaut32.dll")]
    public static extern int SafeArrayAccessData(IntPtr psa, IntPtr[] ppvData);
    [DllImport("oleaut32.dll")]
    public static extern int SafeArrayUnaccessData(IntPtr psa);
    [DllImport("oleaut32.dll")]
    public static extern int SafeArrayPtrOfIndex(IntPtr psa, IntPtr rgIndices, 
		IntPtr[] ppvData);
    [DllImport("oleaut32.dll")]
    public static extern int SafeArrayPutElement(IntPtr psa, IntPtr rgIndices, 
		IntPtr pvData);
    [DllImport("oleaut32.dll")]
    public static extern int SafeArrayAllocDescriptor(int cDims, IntPtr[] ppsaOut);
    [DllImport("oleaut32.dll")]
    public static extern int SafeArrayAllocDescriptorEx(short vt, int cDims, 
		IntPtr[] ppsaOut);
    [DllImport("oleaut32.dll")]
    public static extern int SafeArrayDestroyDescriptor(IntPtr psa);
    [DllImport("oleaut32.dll")]
    public static extern int SafeArrayLock(IntPtr psa);
    [DllImport("oleaut32.dll")]
    public static extern int SafeArrayUnlock(IntPtr psa);
    [DllImport("oleaut32.dll")]
    public static extern int SafeArrayGetElemsize(IntPtr psa);

    /// <summary>
    /// The static constructor spells out the zero values that default initialization already gives
    /// Empty.
    /// </summary>
    static SafeArrayDescriptor()
    {
        Empty.Dimensions = 0;
        Empty.Features = 0;
        Empty.ElementSize = 0;
        Empty.LockCount = 0;
        Empty.Data = IntPtr.Zero;
        Empty.Bounds = IntPtr.Zero;
    }
}
