using System;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the methods used in a manager for database objects. It
	/// has been derived from IDisposable in order to provide easy connection
	/// cleanups.
	/// </summary>
	public interface IDbObjectManager : IDisposable
	{
		/// <summary>
		/// Adds a new object to the database cache.
		/// </summary>
		/// <exception cref="DbToolsError3">Object is already added to the list.</exception>
		void AddObject(IDbObject dbObject);

		/// <summary>
		/// Gets the cache state of an object in the list.
		/// </summary>
		/// <param name="dbObject">The database object.</param>
		/// <returns>The cache state of the specified database object.</returns>
		CacheItemState GetObjectCacheState(IDbObject dbObject);

		/// <summary>
		/// Sets the cache state of an object in the list.
		/// </summary>
		/// <exception cref="DbToolsError0">The specified object does not exist.</exception>
		void SetObjectCacheState(IDbObject dbObject, CacheItemState state);

		/// <summary>
		/// Renames an object in the cache, moving it to a different cache
		/// branch if necessary.
		/// </summary>
		/// <param name="dbObject">IDbObject whose name will be changed.</param>
		/// <param name="newFullName">New full name for the object.</param>
		/// <exception cref="DbToolsError0">The specified object does not exist.</exception>
		void RenameObject(IDbObject dbObject, string newFullName);

		/// <summary>
		/// Renames an object in the cache to ressemble the original name of
		/// the IDbObject object passed in the call and moves it to a different
		/// cache branch which the new object name specifies.
		/// </summary>
		/// <param name="dbObject">IDbObject whose name will be changed.</param>
		/// <param name="newFullName">New full name for the object.</param>
		/// <param name="oldFullName">Old full name for the object.</param>
		/// <exception cref="DbToolsError0">The specified object does not exist.</exception>
		void RenameObject(IDbObject dbObject, string newFullName, string oldFullName);

		/// <summary>
		/// Removes an object from the cache.
		/// </summary>
		/// <exception cref="DbToolsError0">The specified object does not exist.</exception>
		void RemoveObject(IDbObject dbObject);

		/// <summary>
		/// Returns a cached IDbObject by parsing the given object name and comparing it
		/// with cached instances. If no matching object is found, a new one is created
		/// using the specified object type. If the object could not be described for
		/// some reason (such as a permission denied error or an invalid parameter value)
		/// a null reference is returned instead.
		/// </summary>
		/// <param name="fullName">String containing a fully-qualified database object name.</param>
		/// <param name="dbObjectType">Object type to be cached and described.</param>
		/// <param name="args">Parameter list passed to the dynamically-created IDbObject object.</param>
		/// <returns>IDbObject object with the referenced database object.</returns>
		IDbObject GetObject(string fullName, Type dbObjectType, params object[] args);
	}
}
