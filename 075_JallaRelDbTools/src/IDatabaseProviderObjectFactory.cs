using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the factory used by a database provider to create
	/// the objects it supports.
	/// </summary>
	public interface IDatabaseProviderObjectFactory
	{
		/// <summary>Gets the unique identifier of the database provider.</summary>
		Guid Guid { get; }

		/// <summary>Creates an object of the specified type.</summary>
		/// <param name="objectType">Type of the object to be instantiated.</param>
		/// <returns>An instance of the specified object.</returns>
		object CreateObject(string objectType);
	}
}
