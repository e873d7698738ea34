namespace JallaRel.DbTools
{
	/// <summary>
	/// Defines options for Find/Replace dialog.
	/// </summary>
	public struct FindOptions
	{
		/// <summary>
		/// All options default to false.
		/// </summary>
		public bool MatchCase;
		public bool MatchWholeWord;
		public bool UseWildCards;
		public bool OutputAsText;
		public bool CheckAllOwners;
	}
}
