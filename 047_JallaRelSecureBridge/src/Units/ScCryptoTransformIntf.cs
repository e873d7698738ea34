/*
 * Holds a static constructor that calls an empty initializer, plus a private nested class whose
 * one field names a crypto transform type.
 */
using Borland.Delphi.Classes;
using Borland.Delphi;
namespace JallaRel.SecureBridge.Units { 
public sealed class ScCryptoTransformIntf
{
    static ScCryptoTransformIntf()
    {
    InitCryptoTransform();
}

    public static void InitCryptoTransform()
    {
    }

     private static class CryptoTypeRefs
 {
	private static ICryptoTransform ICryptoTransform;
}
}
}
