/*
 * Hands out SQL result readers one at a time from a batch of statements, in one of three modes:
 * cached results, pre-bound parameterized entries, or live streaming from the batch. BuildEntries
 * binds each statement into a StatementEntry list, and CacheResults either binds plain statements
 * eagerly into ResultEntry items or calls FillFromEntries when entries exist. MoveNext checks the
 * sources in that order: results first, then entries, then the live batch. The connection's
 * SkipResultsDqb flag is shared state that most steps save, clear and restore around binding. Each
 * result's recorded offset and length let CurrentSql cut its text out of sql.
 */
using System;
using System.Collections;
using System.Text;

internal partial class ReaderWrapper : IDisposable
{
	private ConnectionHandle connection;
	private string sql;
	private CommandBatch batch;
	private Encoding encoding;
	/// <summary>
	/// Null until CacheResults runs; once set, MoveNext and SeekTo read only from this list.
	/// </summary>
	private ArrayList results;
	/// <summary>
	/// StatementEntry list from BuildEntries; when null, statements are read from batch as MoveNext
	/// goes.
	/// </summary>
	private ArrayList entries;
	private RowReader record;
	private Command statement;
	/// <summary>
	/// Running maximum of RowsAffected over every bind; Reset sets it back to zero.
	/// </summary>
	private int maxWidth;
	/// <summary>
	/// Index into results or entries, depending on which mode is active.
	/// </summary>
	private int position;
	private bool failed;
	/// <summary>
	/// Start and length in sql of the current statement, measured with batch.GetPosition.
	/// </summary>
	private int sqlOffset;
	private int sqlLength;

	//if set we need not to dispose because was used deep copy 
	private bool skipDispose;
	/// <summary>
	/// Set when a final entry produced a record, so more results may follow from the same
	/// statement.
	/// </summary>
	private bool pending;

	~ReaderWrapper()
	{
		// Runs Shutdown with false, so each statement's Dispose receives false.
		Shutdown(false);
	}

	// Implement IDisposable.  
	public void Dispose()
	{
		Dispose(true);
	}

	private void Dispose(bool disposing)
	{
		// After Reset, the next Dispose only clears this flag and returns, leaving the entries
		// alive; a later call disposes them.
		if (skipDispose)
		{
			skipDispose = false;
			return;
		}

		if (entries != null)
		{
			foreach (StatementEntry entry in entries)
				entry.Statement.Dispose(disposing);

			entries = null;
		}
		GC.SuppressFinalize(this);
	}

	//Clears query execution environment
	public void Shutdown(bool disposing)
	{
		// In cached mode every cached reader is reset; with entries, the connection's pending
		// result is also cancelled once per cached entry.
		if (results != null)
		{
			if (entries != null)
			{
				foreach (StatementEntry entry in results)
				{
					if (entry.Statement != null && entry.Record != null)
						entry.Record.Reset();

					if (connection != null)
						connection.CancelResult();
				}
			}
			else
			{
				foreach (ResultEntry entry in results)
					entry.Record.Reset();
			}

			results = null;
			record = null;
		}
		else
			ReleaseCurrent();

		Dispose(disposing);
	}

	//Removes a statement from results 
	internal void RemoveLastResult()
	{
		// Valid only after CacheResults; drops the most recently cached result.
		if (results == null)
			throw new InvalidOperationException(ResourceText.GetText("NoResultsCached"));

		results.RemoveAt(results.Count - 1);
	}

	public void ReleaseCurrent()
	{
		// The live reader is released only outside cached mode, because Shutdown resets cached
		// readers itself.
		if (results == null && record != null)
		{
			if (statement != null)
			{
				if (statement != null && record != null)
				{
					record.Reset();
					record = null;
				}

				if (connection != null)
					connection.CancelResult();
			}
			else
			{
				record.Reset();
				record = null;
			}
		}

		// Marks the entry at the current position as ready, which MoveNext reads back before
		// rebinding it.
		if (entries != null && position < entries.Count)
			((StatementEntry)entries[position]).Ready = true;
	}

	public bool MoveNext()
	{
		if (results != null)
		{
			if (position < results.Count)
			{
				ResultEntry si = (ResultEntry)results[position];
				record = si.Record;
				sqlOffset = si.Offset;
				sqlLength = si.Length;
				maxWidth = Math.Max(maxWidth, si.Width);
				if (entries != null)
					statement = ((StatementEntry)si).Statement;
				position++;
				return true;
			}

			return false;
		}

		if (entries != null)
		{
			while (position < entries.Count)
			{
				StatementEntry si = (StatementEntry)entries[position];
				bool ready = si.Ready;
				// The flag is saved and cleared so the release runs with it off; it is restored as
				// saved only on the failure path.
				bool skipResults = connection.SkipResultsDqb();
				connection.SkipResultsDqb(false);

				lock (connection.VirtualMemoryHandle)
				{
					ReleaseCurrent();
					connection.SetStatus(ConnectionStatus.Cancelling);
				}

				si.Ready = ready;
				// A final entry does not advance position, so the same statement is bound again on
				// the next call; position moves past it only once Bind yields no record.
				if (!si.isFinal)
					position++;

				statement = si.Statement;
				sqlOffset = si.Offset;
				sqlLength = si.Length;
				if (statement == null)
				{
					failed = true;
					connection.SkipResultsDqb(skipResults);
					return false;
				}

				// Before binding, the flag is on only for a final entry that is not ready.
				connection.SkipResultsDqb(!si.Ready && si.isFinal);
				record = statement.Bind(false);
				si.Ready = false;
				maxWidth = Math.Max(maxWidth, (int)statement.RowsAffected);
				connection.SkipResultsDqb(pending = record != null && si.isFinal);

				// An entry that gives no reader is skipped by looping; for example, a non-final
				// insert followed by a select returns the select's reader.
				if (record == null)
				{
					if (si.isFinal)
					{
						position++;
						si.Ready = true;
						if (si.isFinal)
						{
							connection.SkipResultsDqb(true);
							connection.CancelResult();
							connection.SkipResultsDqb(false);
						}
					}
				}
				else
					return true;
			}

			return false;
		}

		// Streaming mode: the flag is cleared for ReleaseCurrent, then restored.
		bool skipResultsDqb = connection.SkipResultsDqb();
		connection.SkipResultsDqb(false);
		ReleaseCurrent();
		connection.SkipResultsDqb(skipResultsDqb);

		int parameters = 0;
		sqlOffset = batch.GetPosition();
		bool skipNext = false;
		ArrayList arrayParameters;
		// While the flag is set, no new statement is read; the loop then binds null data to fetch
		// a further result of the previous statement.
		byte[] packData = skipResultsDqb ? null : batch.GetQueryStatement(out parameters, out arrayParameters, out skipNext);

		while (packData != null || connection.SkipResultsDqb())
		{
			// The length is measured after GetQueryStatement moved the batch position; for
			// example, offset 0 and position 25 give length 25.
			sqlLength = batch.GetPosition() - sqlOffset;
			record = connection.BindArray(packData, parameters, false);
			maxWidth = Math.Max(maxWidth, (int)connection.RowsAffected);

			if (record != null)
			{
				// The flag stays on if the statement asked to skip the next result or this was a
				// continuation.
				connection.SkipResultsDqb(skipNext || skipResultsDqb);
				return true;
			}

			connection.SkipResultsDqb(false);
			sqlOffset = batch.GetPosition();
			packData = batch.GetQueryStatement(out parameters, out arrayParameters, out skipNext);
		}

		return false;
	}

	//Position is used after cached results restoring 
	public void SeekTo(int position)
	{
		// For example, SeekTo(2) loads results[2] through MoveNext and leaves position at 3.
		if (results == null)
			throw new InvalidOperationException(ResourceText.GetText("NoResultsCached"));

		this.position = position;
		MoveNext();
	}

	public void CacheResults()
	{
		results = new ArrayList();

		//Non parameterized queries can go directly to 
		//Statement queue 
		if (entries == null)
		{
			int currentPos = 0;
			int parameters;
			ArrayList arrayParameters;
			bool skipResultsDqb = false;
			byte[] packData = batch.GetQueryStatement(out parameters, out arrayParameters, out skipResultsDqb);

			if (skipResultsDqb)
				connection.SkipResultsDqb(skipResultsDqb);

			// On the first bind of each statement, the flag is saved in lastResultsDqb and
			// cleared, then restored only if that bind gave a record.
			bool firstOne = true;
			bool lastResultsDqb = false;

			while (packData != null || connection.SkipResultsDqb())
			{
				if (firstOne)
				{
					lastResultsDqb = connection.SkipResultsDqb();
					connection.SkipResultsDqb(false);
				}

				record = connection.BindArray(packData, parameters, true);
				maxWidth = Math.Max(maxWidth, (int)connection.RowsAffected);

				if (record != null)
				{
					// The stored width is the running maxWidth at this point, not this statement's
					// count alone.
					results.Add(new ResultEntry(record, currentPos, batch.GetPosition() - currentPos, maxWidth));
					if (packData == null)
						connection.SkipResultsDqb(true);
				}

				if (firstOne)
				{
					if (record != null)
					{
						connection.SkipResultsDqb(lastResultsDqb);
						lastResultsDqb = false;
					}
					firstOne = false;
				}

				currentPos = batch.GetPosition();
				skipResultsDqb = false;

				// While the flag stays on after a record, the same statement is bound again with
				// null data to collect further result sets; otherwise the next statement is read.
				if (connection.SkipResultsDqb() && record != null)
					packData = null;
				else
				{
					packData = batch.GetQueryStatement(out parameters, out arrayParameters, out skipResultsDqb);
					firstOne = true;
				}

				if (skipResultsDqb)
					connection.SkipResultsDqb(lastResultsDqb = skipResultsDqb);

				pending = skipResultsDqb;
			}

			// If the last statement left the flag set, its leftover result is cancelled.
			if (lastResultsDqb)
			{
				connection.SkipResultsDqb(true);
				connection.CancelResult();
			}
		}
		else
			//This queries go to parameterized queue 
			FillFromEntries();
	}

	/// <summary>
	/// Binds every entry eagerly; a final entry is bound again through copies until no record comes
	/// back, and each record is kept in its own copy.
	/// </summary>
	public void FillFromEntries()
	{
		connection.ClearResults();

		int index = 0;
		foreach (StatementEntry si in entries)
		{
			statement = si.Statement;
			if (statement == null)
			{
				failed = true;
				return;
			}

			bool isFinal = si.isFinal;
			connection.SkipResultsDqb(false);
			record = statement.Bind(true);
			connection.SkipResultsDqb(isFinal);
			maxWidth = Math.Max(maxWidth, (int)statement.RowsAffected);

			if (record != null)
			{
				si.Record = record;
				si.Width = maxWidth;
				results.Add(si);
			}

			if (isFinal)
			{
				while (isFinal && record != null)
				{
					// index counts loop steps, so this copies the same entry as si.
					StatementEntry copy = ((StatementEntry)entries[index]).Copy();
					statement = copy.Statement;
					sqlOffset = copy.Offset;
					sqlLength = copy.Length;
					if (statement == null)
					{
						failed = true;
						return;
					}

					connection.SetStatus(ConnectionStatus.Cancelling);
					record = statement.Bind(true);
					maxWidth = Math.Max(maxWidth, (int)statement.RowsAffected);

					if (record == null)
						pending = false;
					else
						connection.SkipResultsDqb(isFinal);

					if (record != null)
					{
						copy.Record = record;
						copy.Width = maxWidth;
						results.Add(copy);
					}
				}
			}
			else
				connection.SetStatus(ConnectionStatus.Idle);

			index++;
		}

		pending = false;
	}

	public void Reset()
	{
		// Makes the next Dispose a no-op so the entries survive for another run.
		skipDispose = true;

		if (entries != null)
		{
			foreach (StatementEntry si in entries)
			{
				// Parameters are prepared for each entry and applied to its statement only when it
				// has parameter names.
				PrepareParameters(si.ParamNames, si.Parameters, ref si.RawSql, si.Kinds, si.Indices);
				if (si.ParamNames != null && si.ParamNames.Count > 0)
					si.Statement.SetParameters(si.Parameters, si.RawSql, si.Kinds, si.Indices);
			}
		}

		results = null;
		position = 0;
		maxWidth = 0;
		failed = false;
		batch.ClearBuffer();
	}

	/// <summary>
	/// Throws when a statement's ParameterCount differs from the number of names read for it.
	/// </summary>
	public void BuildEntries()
	{
		entries = new ArrayList();
		batch.ClearBuffer();

		int currentIndex = 0;
		int parameters;
		ArrayList paramNames;
		bool skipResultsDqb = false;
		byte[] packData = batch.GetQueryStatement(out parameters, out paramNames, out skipResultsDqb);
		connection.SkipResultsDqb(skipResultsDqb);

		while (packData != null)
		{
			statement = connection.BindData(packData, parameters);
			if (statement == null)
			{
				failed = true;
				return;
			}

			int count = statement.ParameterCount;
			if (count > paramNames.Count)
				throw new ArgumentException("Not all parameters bound.");
			if (count < paramNames.Count)
				throw new ArgumentException("To many parameters bound.");

			ColumnDefinition[] columns = null;
			int[] indices = null;
			int[] kinds = null;
			// Parameter arrays exist only when the statement has parameters; otherwise they stay
			// null.
			if (count > 0)
			{
				columns = new ColumnDefinition[count];
				indices = new int[count];
				kinds = new int[count];
			}

			// isFinal is the connection flag as set for this statement by GetQueryStatement.
			entries.Add(new StatementEntry(statement, paramNames, columns, kinds, indices,
				currentIndex, batch.GetPosition() - currentIndex, connection.SkipResultsDqb()));

			currentIndex = batch.GetPosition();
			skipResultsDqb = false;
			packData = batch.GetQueryStatement(out parameters, out paramNames, out skipResultsDqb);
			connection.SkipResultsDqb(skipResultsDqb);
		}

		connection.SkipResultsDqb(false);
	}

	public int ResultCount
	{
		get
		{
			// Without cached results the live stream counts as one result.
			if (results == null)
				return 1;

			return results.Count;
		}
	}

	public int Position
	{
		get
		{
			if (results == null)
				return 0;

			return position;
		}
	}

	public bool HasCurrentRow
	{
		get{return record != null;}
	}

	public bool Failed
	{
		get{return failed;}
	}

	public RowReader Record
	{
		get{return record;}
	}

	public Command Statement
	{
		get{return statement;}
	}

	public string CurrentSql
	{
		get
		{
			// Throws when the stored span runs past the end of sql.
			if (sql.Length < sqlOffset + sqlLength)
				throw new ArgumentOutOfRangeException("SQL position exceeds string length.");

			return sql.Substring(sqlOffset, sqlLength);
		}
	}

	public int MaxWidth
	{
		get{return maxWidth;}
	}

	public bool IsPending
	{
		get{return pending;}
		set{pending = value;}
	}

	//Statement queue item
	private partial class ResultEntry
	{
		private RowReader record;
		private int offset;
		private int length;
		private int width;

		public int Width
		{
			get{return width;}
			set{width = value;}
		}

		public RowReader Record
		{
			get{return record;}
			set{record = value;}
		}

		public int Offset
		{
			get{return offset;}
		}

		public int Length
		{
			get{return length;}
		}
	}

	//Used for parameterized queries
	private class StatementEntry : ResultEntry
	{
		private Command statement;
		private ArrayList paramNames;
		private ColumnDefinition[] parameters;
		public readonly bool isFinal;
		private int[] indices;
		private int[] kinds;
		public byte[] RawSql;
		public bool Ready;

		public StatementEntry(Command statement, ArrayList paramNames, ColumnDefinition[] parameters, int[] kinds, int[] indices, int offset, int length, bool isFinal) : base(null, offset, length, 0)
		{
			Ready = true;
			this.statement = statement;
			this.paramNames = paramNames;
			this.isFinal = isFinal;
			this.parameters = parameters;
			this.indices = indices;
			this.kinds = kinds;
			RawSql = null;
		}

		public StatementEntry Copy()
		{
			// The copy shares the statement, name list and arrays with its source.
			StatementEntry copy = new StatementEntry(statement, paramNames, parameters, kinds, indices, Offset, Length, isFinal);
			copy.RawSql = RawSql;
			copy.Width = Width;
			copy.Record = Record;
			return copy;
		}

		public Command Statement
		{
			get{return statement;}
		}

		public ArrayList ParamNames
		{
			get{return paramNames;}
		}

		public ColumnDefinition[] Parameters
		{
			get{return parameters;}
		}

		public int[] Kinds
		{
			get{return kinds;}
		}

		public int[] Indices
		{
			get{return indices;}
		}
	}
}
