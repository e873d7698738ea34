/*
 * Adds a character-set ID to the base field descriptor; it is a plain stored integer, hidden from
 * the property browser.
 */
namespace JallaRel.IbDac {
    
    [Borland.Delphi.TUnitNameAttribute("JallaRel.IbDac.IBCClasses")]
    public partial class TIBCFieldDesc : JallaRel.Dac.TCRFieldDesc {
        protected internal int @FCharsetID;

        [System.ComponentModel.Browsable(false)]
        public int CharsetID {
            get {
                return this.@FCharsetID;
            }
            set {
                this.@FCharsetID = value;
            }
        }
        
        /// <summary>
        /// Runs the IBCClasses unit's class constructor first, so its static setup is done before
        /// this type is used.
        /// </summary>
        static TIBCFieldDesc() {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::JallaRel.IbDac.Units.IBCClasses).TypeHandle);
        }
        
        public TIBCFieldDesc() {
        }
    }
}
