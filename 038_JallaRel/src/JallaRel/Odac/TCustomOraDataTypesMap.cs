/*
 * Forces the OraServices unit's type initializer to run before this otherwise empty TDataTypesMap
 * subclass is used.
 */
namespace JallaRel.Odac
{
    public partial class TCustomOraDataTypesMap : JallaRel.Dac.TDataTypesMap
    {
        static TCustomOraDataTypesMap()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.OraServices).TypeHandle); 
        }
        
        public TCustomOraDataTypesMap()
        {
        }
    }
}
