/*
 * Marks TSslAlgorithms as an alias of int; GetImplType reports int as its underlying type.
 */
namespace JallaRel.SecureBridge {
    using System;
    using Borland.Delphi;
    using JallaRel.SecureBridge.Units;
    
    
    [TAliasAttribute(typeof(int))]
    public class TSslAlgorithms : TUniqueTypeModifier {
        
        public static System.Type GetImplType() {
            return typeof(int);
        }
    }
}
