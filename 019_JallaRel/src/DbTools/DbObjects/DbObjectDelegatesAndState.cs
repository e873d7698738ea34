using System.Collections;
using System.Data;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// Event handler signatures and the object state enum shared by the object model.
	/// </summary>
	public delegate void CollectionChangeEventHandler(object sender, CollectionChangeEventArgs e);

	/// <summary>
	/// Fills list with objects read through command; used to populate a collection lazily.
	/// </summary>
	public delegate void CreateObjectsDelegate(IList list, IDbCommandWrapper command, SchemaType schemaType, IAsyncOperation asyncOperation);

	public enum DbObjectState { Invalid, Current, Modified,
		// Names the MySQL model (020) and its package (023) give the same states: gone from the server, or found unchanged.
		Unknown = Invalid, NotExists = Invalid, Deleted = Invalid, Exists = Current, Existing = Current, NotModified = Current,
		// Names the Oracle model (021) gives them: not found, found as stored, found changed.
		Nonexistent = Invalid, NotExisted = Invalid, NotExisting = Invalid, NonExist = Invalid, NotCached = Invalid, None = Invalid,
		BrokenObject = Invalid, NotDefined = Invalid, Fresh = Current, Valid = Current, Actual = Current, Exist = Current,
		Alive = Current, NotChanged = Current, ActiveObject = Current, Existed = Current, Defined = Current,
		Expired = Modified, Changed = Modified, Dirty = Modified, Altered = Modified, Updated = Modified };

	public delegate void DbObjectRenamedEventHandler(object sender, DbObjectRenamedEventArgs e);
}
