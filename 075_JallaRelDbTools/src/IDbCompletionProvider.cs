/*
 * Holds the database metadata behind editor completion. Collections and single entries are added
 * under a long type value. Create, alter and drop calls keep the list in step with database
 * objects. Completions are read back by full name, pattern or schema.
 */
using System;
using System.Collections;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines the object that supplies database metadata to the code
	/// completion services of the editor.
	/// </summary>
	public interface IDbCompletionProvider
	{
		string CurrentDatabase { get; set; }

		ICodeCompletion CurrentOwner { get; }

		bool Empty { get; }

		string LocalDatabase { get; set; }

		Hashtable Rules { get; set; }

		object SoleMember { get; }

		void AddCollection(long collectionType, ICodeCompletionCollection collection);

		/// <summary>
		/// The name is passed by ref, so the provider can hand back a changed form of it.
		/// </summary>
		void AddDatabase(ref string name);

		void AddCompletion(long collectionType, ICodeCompletion completion);

		/// <summary>
		/// Alter, Create and Drop each name an object by its name, owner and object type.
		/// </summary>
		void AlterListMember(string name, string owner, string objectType);

		void Clear();

		void CreateListMember(string name, string owner, string objectType);

		void DropListMember(string name, string owner, string objectType);

		ICodeCompletionCollection GetCodeCompletions(string fullName, long allowedTypes);

		ICodeCompletionCollection GetParameterInfo(string fullName);

		ICodeCompletionCollection GetSchemas(bool showDefaultSchema);

		ICodeCompletionCollection Search(string pattern, long allowedTypes, bool fullSearch);

		ICodeCompletion SearchCompletion(string name, long allowedTypes);

		void Validate();

		/// <summary>Occurs when the current database has changed.</summary>
		event EventHandler CurrentDatabaseChanged;
	}
}
