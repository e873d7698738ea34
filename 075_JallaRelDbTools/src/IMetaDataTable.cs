/*
 * Table metadata with its column collection and a parameterless Describe operation.
 */
namespace JallaRel.DbTools
{
    public interface IMetaDataTable : IMetaDataObject
    {
        IMetaDataColumnCollection Columns { get ; }
	
        void Describe();
	
    }
}
