/*
 * Declares the contracts for DDL wizards. A generator is given a connection, schema type and
 * options, and collects objects through AddObjectInfo. GenerateDDL then returns a collection whose
 * entries expose owner, type, name and DDL text. Progress and failures reach listeners through the
 * ObjectProcessed and Error events.
 */
using System;
using System.Data;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;

namespace JallaRel.DbTools.Wizards
{
	/// <summary>
	/// Each value is a separate bit, so actions combine with bitwise OR and None means no bit is
	/// set.
	/// </summary>
	[Flags]
	internal enum Actions
	{
		None = 0,
		Execute = 1,
		LoadTemplate = 2,
		SaveTemplate = 4,
		Close = 8,
		Restart = 16,
	}

	internal enum DdlErrorDialogResult
	{
		IgnoreAll = 0,
		Abort = 1,
		Retry = 2,
		Ignore = 3,
	}

	internal delegate void DdlErrorEventHandler(object sender, DdlErrorEventArgs e);

	internal interface IDdlCollection
	{
		string this[int index] { get; }

		int Count { get; }

		string Script { get; }

		void GetObjectInfo(int index, out string owner, out string objectType, out string name);

		string GetObjectDdl(string owner, string objectType, string name);

		void AddObject(string owner, string objectType, string name, string ddl);
	}

	internal interface IDdlGenerator
	{
		IDataConnectionSupport ConnectionSupport { get; set; }

		SchemaType SchemaType { get; set; }

		IDbConnection Connection { get; set; }

		bool AnalyseDependencies { get; set; }

		IOptionGroup Options { get; set; }

		void AddObjectInfo(string owner, string objectType, string[] names);

		/// <summary>
		/// This overload takes already loaded objects instead of names.
		/// </summary>
		void AddObjectInfo(string owner, string objectType, IDbObject[] dbObjects);

		void ClearObjectInfo();

		IDdlCollection GenerateDDL();

		void Abort();

		event ObjectProcessedEventHandler ObjectProcessed;

		event DdlErrorEventHandler Error;
	}

	internal delegate void ObjectEnumerator(ObjectInfo info, IDbObject dbObject);

	internal delegate void ObjectProcessedEventHandler(string ownerName, string objectName, string groupName, string subGroupName, int position, int indexFrom, int indexTo);
}
