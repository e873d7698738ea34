/*
 * Holds a public static flag for cipher key size checking, set false on type initialization, and a
 * nested class naming key size, cipher mode, padding and algorithm types.
 */
using Borland.Delphi.Classes;
using Borland.Vcl.SysUtils;
using Borland.Delphi;
namespace JallaRel.SecureBridge.Units { 
public sealed class ScSymmetricAlgorithm
{
    public static bool CheckCipherKeySize;
    static ScSymmetricAlgorithm()
    {
// The flag is set before InitSymmetricAlgorithm runs; nothing in this file reads it.
CheckCipherKeySize = false;
    InitSymmetricAlgorithm();
}

    public static void InitSymmetricAlgorithm()
    {
    }

     private static class SymmetricTypeRefs
 {
	private static TKeySizes TKeySizes;
	private static TKeySizes[] TArrayKeySizes;
	private static TCipherMode TCipherMode;
	private static TPaddingMode TPaddingMode;
	private static TSymmetricAlgorithm TSymmetricAlgorithm;
}
}
}
