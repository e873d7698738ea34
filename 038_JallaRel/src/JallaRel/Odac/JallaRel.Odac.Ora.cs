/*
 * Extends the custom data types map so that its first use runs the Units.Ora static constructor.
 */
namespace JallaRel.Odac
{
    [global::Borland.Delphi.TUnitNameAttribute("JallaRel.Odac.Ora")]
    public partial class TOraDataTypesMap : TCustomOraDataTypesMap
    {
        static TOraDataTypesMap()
        {
            // RunClassConstructor runs that constructor at most once, so the Ora type's static
            // state is set up before any instance exists.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(
                typeof(global::JallaRel.Odac.Units.Ora).TypeHandle);
        }
    
        public TOraDataTypesMap()
            : base()
        {
        }
    }
}
