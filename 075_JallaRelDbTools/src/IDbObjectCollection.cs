using System;
using System.Collections;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Interface for inheriting classes that must implement a collection of
	/// database objects, providing seamless access to the IOsUDB navigation tool
	/// through all the multiple services provided by the object.
	/// </summary>
	public interface IDbObjectCollection : ICollection, IContainerObject
	{
		/// <summary>Gets a boolean value indicating whether this collection is virtual or not.</summary>
		bool Virtual { get; }

		/// <summary>The object type of the items, as IDbObject.ObjectType names it.</summary>
		string ItemType { get; }

		/// <summary>
		/// Adds an object to the collection after checking sorting and uniqueness.
		/// </summary>
		/// <param name="dbObject">DBObject to be added to the collection.</param>
		/// <returns>An integer referencing the position in which the object was inserted.</returns>
		/// <exception cref="InvalidOperationException">The operation is invalid for a virtual collection.</exception>
		/// <exception cref="System.Data.OleDb.OleDbException">
		/// A database object with the same name already exists in the collection.
		/// </exception>
		int Add(IDbObject dbObject);

		/// <summary>
		/// Returns the index to the specified database object.
		/// </summary>
		/// <param name="dbObject">The database object.</param>
		/// <returns>The index to the database object or -1 if not found.</returns>
		int IndexOf(IDbObject dbObject);
	}
}
