/*
 * Common shape of metadata items: a name, a full name and connection support.
 */
namespace JallaRel.DbTools
{
	public interface IMetaDataObject
	{
		string Name { get; }
		string FullName { get; }
        IDataConnectionSupport ConnectionSupport { get ; }
    }
}
