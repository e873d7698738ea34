using System;
using System.Collections;
using System.Data;
using System.Text;
using JallaRel.MySql;

/// <summary>
/// How a command run drives the work: prepare (RealMakeWork), bind the current values and start
/// (BeginRead), then read results as a stream or, for several statements, all at once.
/// </summary>
internal partial class ReaderWrapper
{
	private bool isPrepared;

	public ReaderWrapper(ConnectionHandle connection, string sql, CommandBatch batch)
	{
		this.connection = connection;
		this.sql = sql;
		this.batch = batch;
		this.encoding = batch.Command.Encoding;
	}

	public void SetIsPrepared(bool value)
	{
		isPrepared = value;
	}

	/// <summary>Prepares every statement of the batch on the server.</summary>
	public void RealMakeWork()
	{
		BuildEntries();
		if (failed)
			throw new InvalidOperationException(ResourceText.GetString("PrepareFailed"));
	}

	/// <summary>No result was cut short: every read result is read to its end or freed.</summary>
	public bool HasPendingDataTerminated
	{
		get { return false; }
	}

	public bool HasMultipleResults
	{
		get { return batch.StatementCount > 1; }
	}

	/// <summary>Starts a run: the statements from the first, with the parameters' current values.</summary>
	public void BeginRead()
	{
		Reset();
		connection.ClearResults();
	}

	/// <summary>
	/// Passes over the statements that return no rows (the SET before a call with INOUT
	/// parameters); MoveNext does so on every read.
	/// </summary>
	public void SkipResult()
	{
		connection.CancelResult();
	}

	/// <summary>
	/// Runs up to the first result: with several statements (or FetchAll) every result is read
	/// onto the client first, else the first statement's rows are streamed.
	/// </summary>
	public void ReadResult()
	{
		if (HasMultipleResults || entries != null)
		{
			CacheResults();
			position = 0;
		}
		started = MoveNext();
	}

	private bool started;

	/// <summary>True when ReadResult found a result to read.</summary>
	public bool Started
	{
		get { return started; }
	}

	/// <summary>Moves to result n; after Reset the statements run again.</summary>
	public void Seek(int n)
	{
		if (results == null)
		{
			BeginRead();
			ReadResult();
			for (int i = 0; i < n; i++)
				MoveNext();
			return;
		}
		SeekTo(n);
	}

	/// <summary>
	/// Fills a statement's parameter types, values (one buffer), lengths and offsets (-1 for NULL)
	/// from the command's parameters, by the names the statement uses.
	/// </summary>
	private void PrepareParameters(ArrayList paramNames, ColumnDefinition[] parameters, ref byte[] rawSql, int[] kinds, int[] indices)
	{
		if (paramNames == null || paramNames.Count == 0)
			return;
		ParameterCollection values = batch.Command.Parameters;
		System.IO.MemoryStream data = new System.IO.MemoryStream();
		for (int i = 0; i < paramNames.Count; i++)
		{
			int index = values.IndexOf((string)paramNames[i]);
			if (index < 0)
				throw new InvalidOperationException(ResourceText.Format("ParameterNotFound") + ": " + paramNames[i]);
			MySqlParameter parameter = values[index];
			object value = parameter.ToBindValue();
			bool binary = value is byte[];
			parameters[i] = new ColumnDefinition(parameter.ParameterName, string.Empty, string.Empty, string.Empty, string.Empty,
				binary ? FieldType.Blob : FieldType.String, null, 0, 0, 0, binary ? 128 : 0, i);
			if (value == null)
			{
				indices[i] = -1;
				kinds[i] = 0;
				continue;
			}
			byte[] bytes = binary ? (byte[])value : Encoding.UTF8.GetBytes((string)value);
			indices[i] = (int)data.Length;
			kinds[i] = bytes.Length;
			data.Write(bytes, 0, bytes.Length);
		}
		rawSql = data.ToArray();
	}
}
