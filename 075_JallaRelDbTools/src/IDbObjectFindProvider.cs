/*
 * Declares a database object search. The caller sets the search text, filters, options and
 * connection, then calls StartSearch and can stop it with CancelOperation.
 */
using System;

namespace JallaRel.DbTools
{
	public interface IDbObjectFindProvider
	{
		string FindWhat { get; set; }

		string NameFilter { get; set; }

		string[] OwnerObjects { get; set; }

		FindOptions FindOptions { get; set; }

		int FindTypes { get; set; }

		IDataConnectionSupport ConnectionSupport { get; set; }

		FindObjectType GetSearchObjectTypes();

		string[] GetAvailableDatabases();

		void StartSearch(string searchMode);

		void CancelOperation();

		event EventHandler OperationStart;

		event EventHandler OperationStop;
	}
}
