/*
 * Makes first use of the cipher-definition struct trigger the static initialization of the
 * ScCipherSuites unit class.
 */
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Delphi.System;

namespace JallaRel.SecureBridge {
[StructLayout(LayoutKind.Auto)]
[Borland.Delphi.TUnitName("JallaRel.SecureBridge.ScCipherSuites")]
public partial struct TCipherDefinition 
{
    static TCipherDefinition()
    {
        // RunClassConstructor runs that initializer at most once, so repeated triggers are
        // harmless.
        RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SecureBridge.Units.ScCipherSuites).TypeHandle);
    }
}

} // end of namespace JallaRel.SecureBridge
