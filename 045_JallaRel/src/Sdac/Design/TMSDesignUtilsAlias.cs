/*
 * Supplies SDAC-specific design-time values by overriding members of the base class's nested type:
 * a fixed project name, a connection list and a factory for TMSDesignUtilsAlias. The static
 * constructor stores one instance in bl before running the outer class's constructor.
 */
using System;
using Borland.Delphi;
using Borland.Delphi.Classes;
using JallaRel.Dac;
using JallaRel.Dac.Design;
namespace JallaRel.Sdac.Design
{
    [TUnitName("JallaRel.Sdac.Design.MSDesignUtils")]
    public partial class TMSDesignUtilsAlias : TDADesignUtilsAlias
    {
        [global::System.Runtime.InteropServices.ComVisible(false)]
        [CLSCompliant(false)]
        new public partial class h : TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f
        {
            public h()
            {
                // Binds this nested instance to TMSDesignUtilsAlias, so instances it describes are
                // of that type.
                FInstanceTypeHandle = typeof(TMSDesignUtilsAlias).TypeHandle;
                FClassParent = TDADesignUtilsAlias.__n4de4d4d89b3c32c55de11d1f.__nb235c1e93c71e7796b98d39c;
            }

            static h()
            {
                bl = new TMSDesignUtilsAlias.h();
                // Runs after bl is assigned, so TMSDesignUtilsAlias's static initialization sees
                // it set.
                global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMSDesignUtilsAlias).TypeHandle);
            }

            public override string GetProjectName()
            {
                return "SDAC";
            }

            public override object GetConnectionList()
            {
                // Each call builds a new list; nothing is cached between calls.
                return new TMSConnectionList();
            }

            public virtual object __n44d8890f883820620ec58307()
            {
                return new TMSDesignUtilsAlias();
            }
        }
    }
}
