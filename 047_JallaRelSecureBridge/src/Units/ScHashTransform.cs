/*
 * Runs an empty initializer from its static constructor and keeps a nested class with fields
 * naming a hash transform type and its adapter.
 */
using Borland.Delphi.Classes;
using Borland.Delphi;
using Borland.Vcl.SysUtils;
namespace JallaRel.SecureBridge.Units { 
public sealed class ScHashTransform
{
    static ScHashTransform()
    {
    InitHashTransform();
}

    public static void InitHashTransform()
    {
    }

     private static class HashTransformTypeRefs
 {
	private static HashTransform HashTransform;
	private static HashTransformAdapter HashTransformAdapter;
}
}
}
