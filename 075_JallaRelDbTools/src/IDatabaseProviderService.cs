using System.Collections;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the collection of database providers registered in the environment.
	/// </summary>
	[System.Runtime.InteropServices.Guid("95A22459-3D5E-4D4B-B547-87B3D52C1DA8")]
	public interface IDatabaseProviderService : ICollection
	{
		/// <summary>
		/// The index is typed object, so the kind of lookup key is left to implementations.
		/// </summary>
		IDatabaseProvider this[object index] { get; }
	}
}
