/*
 * Has a static constructor that runs an empty initializer, and a nested class whose single field
 * names a hash algorithm type.
 */
using Borland.Delphi.Classes;
using Borland.Vcl.SysUtils;
using Borland.Delphi;
namespace JallaRel.SecureBridge.Units { 
public sealed class ScHashAlgorithm
{
    static ScHashAlgorithm()
    {
    InitHashAlgorithm();
}

    public static void InitHashAlgorithm()
    {
    }

     private static class HashTypeRefs
 {
	private static THashAlgorithm THashAlgorithm;
}
}
}
