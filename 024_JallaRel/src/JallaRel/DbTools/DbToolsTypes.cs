/*
 * Declares shared delegates and enums for the DB tools. The delegates cover column naming,
 * connection opening, error and text output. The enums select DDL categories, history edits,
 * object view layout and timing mode.
 */
using System;
using System.Data;

namespace JallaRel.DbTools
{
	internal delegate string ColumnNameHandler(string fieldName);

	internal delegate void ConnectionOpenDelegate();

	[Flags]
	internal enum DdlCategory
	{
		General = 1,
		Tables = 2,
		Partitions = 4,
		Users = 8,
		Data = 16,
		Global = 32,
		/// <summary>
		/// 1+2+4+8 combines the four lowest categories, so Data and Global are not part of All.
		/// </summary>
		All = 15,
	}

	internal enum EditHistoryResult
	{
		Append = 0,
		Replace = 1,
		Cancel = 2,
	}

	internal delegate bool ExceptionHandlerDelegate(Exception e);

	internal enum ObjectViewNodesKind
	{
		SortAlphabetically = 2,
		SortByObjectType = 1,
		GroupByType = 0,
	}

	internal delegate void ShowErrorListDelegate(IError error, bool canContinue);

	internal delegate int ShowTextDataDelegate(IAsyncOperation operation, IDataReader reader);

	internal enum TimingMode
	{
		Execute = 0,
		Fetch = 1,
	}

	internal delegate void UnlockIDbConnectionHandler(bool isFatal);
}
