/*
 * Column metadata, giving the column's data type and the object that owns it.
 */
namespace JallaRel.DbTools
{
    public interface IMetaDataColumn : IMetaDataObject
    {
        string DataType { get ; }
        IMetaDataObject OwnerObject { get ; }
    }
    
}
