/*
 * Declares a tree node that can check whether its database object is still valid.
 */
namespace JallaRel.DbTools
{
	public interface IDbObjectNode : INode
	{
		void CheckObjectValid();
	}
}
