using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the properties and methods that must be implemented
	///	in order to provide a list of forms for making a new database
	/// connections for a provider.
	/// </summary>
	public interface IDatabaseProvider
	{
		/// <summary>Gets the unique identifier of the database provider.</summary>
		Guid Guid { get; }

		/// <summary>Gets the unique identifier of the module to which this provider is associated.</summary>
		Guid ModuleId { get; }

		/// <summary>Gets a display name for the current database provider.</summary>
		string DisplayName { get; }

		/// <summary>Creates the specified database object and returns its' reference.</summary>
		/// <param name="objectType">Type of database object to be instantiated.</param>
		/// <returns>An instance of the specified database object.</returns>
		object CreateObject(string objectType);
	}
}
