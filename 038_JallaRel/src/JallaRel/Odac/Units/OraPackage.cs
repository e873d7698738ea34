/*
 * Holds resource keys for package-related messages and SQL formats, plus a helper that frees and
 * empties a list of objects. The static constructor forces its dependent units and then calls
 * InitializePackage, which does nothing.
 */
namespace JallaRel.Odac.Units {
    using Borland.Delphi;
    using Borland.Vcl;
    using Borland.Vcl.Units;
    using JallaRel.Dac.Units;
    
    
    public sealed class OraPackage {
        
        /// <summary>
        /// Each constant is a resource key of the form namespace:name, marked with
        /// TResourceKeyString, not the message or SQL text itself.
        /// </summary>
        [TResourceKeyString()]
        public const string sPackageNotDefined = "JallaRel.Odac.OraPackage:sPackageNotDefined";
        
        [TResourceKeyString()]
        public const string fmtGetVariableSQL = "JallaRel.Odac.OraPackage:fmtGetVariableSQL";
        
        [TResourceKeyString()]
        public const string fmtSetVariableSQL = "JallaRel.Odac.OraPackage:fmtSetVariableSQL";
        
        static OraPackage() {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraPackage).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Classes).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Db).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Ora).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(DBAccess).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(MemData).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraCall).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Variants).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(SysUtils).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(DAConsts).TypeHandle);
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(OraConsts).TypeHandle);
            JallaRel.Odac.Units.OraPackage.InitializePackage();
        }
        
        /// <summary>
        /// Frees every item from index 0 to Count - 1, then empties the list. With Count 3,
        /// __1dStop is 2 and __1dDiff is 2. The post-decrement do-while then runs three times, for
        /// I = 0, 1 and 2. With an empty list __1dStop is -1, so the check skips the loop.
        /// </summary>
        internal static void ClearObjectlist(TList List) {
            int I;
            TList Objectlist;
            {
                Objectlist = List;
                {
                    int __1dStop = (Objectlist.Count - 1);
                    I = 0;
                    if ((__1dStop >= I)) {
                        int __1dDiff = (__1dStop - I);
                        do {
                            TObjectHelper.Free(Objectlist.get_Items(I));
                            ++I;
                        }
                        while ((0 != __1dDiff--));
                    }
                }
            }
            // Clearing after the frees stops the list from keeping references to objects that were
            // just freed.
            Objectlist.Clear();
        }
        
        /// <summary>
        /// Empty body; the static constructor still calls it as its last step.
        /// </summary>
        public static void InitializePackage() {
        }
    }
}
