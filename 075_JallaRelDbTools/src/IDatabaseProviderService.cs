using System.Collections;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the collection of database providers registered in the environment.
	/// </summary>
	public interface IDatabaseProviderService : ICollection
	{
		/// <summary>
		/// The index is typed object, so the kind of lookup key is left to implementations.
		/// </summary>
		IDatabaseProvider this[object index] { get; }
	}
}
