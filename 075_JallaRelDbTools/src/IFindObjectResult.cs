namespace JallaRel.DbTools
{
	/// <summary>
	/// One found object (FindObjectResult), as the find-object results window lists and opens it.
	/// </summary>
	public interface IFindObjectResult
	{
		string Name { get; }
		string Owner { get; }
		string OwnerObject { get; }
		string ObjectType { get; }
		int Location { get; }
		string MatchData { get; }
		int ImageIndex { get; }
		bool Drop();
		void Navigate();
		void Edit();
	}

	/// <summary>
	/// The find-object results window, which the object-find providers fill and the results read.
	/// </summary>
	public interface IFindObjectResultsControl
	{
		IFindObjectResult this[int index] { get; }
		int ResultCount { get; }
		string SearchMode { get; set; }
		string DataMask { get; set; }
		string DataMaskConverted { get; set; }
		void AddResult(IFindObjectResult findResult);
		void Clear();
	}
}
