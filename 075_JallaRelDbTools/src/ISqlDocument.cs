namespace JallaRel.DbTools
{
	/// <summary>
	/// A document that holds SQL text and runs it on its connection.
	/// </summary>
	public interface ISqlDocument : IDocument, IConnectable
	{
		/// <summary>Gets the operation that runs the document's SQL.</summary>
		IAsyncSqlOperation AsyncSqlOperation { get; }

		/// <summary>Gets or sets the document's SQL text.</summary>
		string Sql { get; set; }

		/// <summary>Starts running the document's SQL.</summary>
		void StartExecution();
	}
}
