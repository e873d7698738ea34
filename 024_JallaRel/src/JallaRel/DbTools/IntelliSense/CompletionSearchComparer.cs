using System;

namespace JallaRel.DbTools.IntelliSense
{
    /// <summary>
    /// Compares completion items with searched text.
    /// </summary>
    /// <remarks>It searches a match between the sorted list items
    /// and the searched text. Every list item that starts with searched text
    /// is a match. The comparer returns the last match.
    /// Example: search for <c>da</c> gives <c>DataColumnCollection</c>  
    /// as result.
    /// </remarks>
    public class CompletionSearchComparer
    {
        private int _matchCount = 0;
        private int _length = 0;
		private bool _fullMatch;
		private bool _maxMatch;

        private bool _strongMatch = false;
        

        /// <summary>
        /// Gets the second value of the last successful compared list items (x,y).
        /// </summary>
        /// <value>Length. Either the searched text or the item text.</value>
        public int MatchCount
        {
            get { return _matchCount; }
        }

		public bool FullMatch
		{
			get {return _fullMatch; }
		}

		public bool MaxMatch
		{
			get {return _maxMatch; }
		}

		///<summary>
		///Setting the StrongMatch = FALSE enables the comparer to validate all 
		///items up to the end. Use this if you need to get the item with the deepest match.
		///</summary>

		public bool StrongMatch
		{
			get {return _strongMatch; }
			set {_strongMatch = value; }
		}


        /// <summary>
        /// Gets the value TRUE if the next comparition was valid, else <c>False</c>.
        /// </summary>
        /// <value><c>True</c> for valid next comparition.</value>
        public bool IsNextMatch
        {
            get { return (_length == _matchCount && _matchCount > 0); }
        }

		/// <summary>
		/// Compares the item's DisplayText with y.ToString(), character by character and ignoring
		/// case. x must be a CompletionItem. The result depends on the _matchCount left by earlier
		/// calls, so one instance serves one search. If either string is empty, the loop never runs
		/// and the result is 0.
		/// </summary>
		public int Compare(Object x, Object y)
		{
			string dt = (x as CompletionItem).DisplayText;
			string s = y.ToString();

			_length = 0;
			int ret = 0;

			for(int i =0, l = dt.Length < s.Length ? dt.Length : s.Length; i < l ; i++)
			{
				ret = String.Compare(dt, i, s, i , 1, true);
				if (ret != 0)
				{
					break;
				}
 
				_length++;
				_maxMatch = _length == s.Length;
				_fullMatch = _length == dt.Length && _maxMatch;
				
				// With StrongMatch on, an item is accepted as soon as its prefix is as deep as the
				// best match found so far.
				if (_maxMatch || (_strongMatch && _matchCount == _length))
				{
					_matchCount = _length;
					break;
				}

				// Reached only when the item runs out before the text. It then sorts before the
				// text unless it beats the previous depth below.
				ret = -1;
			}
			if (ret != 0)
			{
				// A partial prefix still counts as a match if it is deeper than any before. With
				// the text "dat", "Dx" scores 1 and returns 0, but a later "Db" also scores 1 and
				// returns nonzero.
				if (_matchCount < _length)
				{
					_matchCount = _length;
					ret = 0;
				}
				
			}

			return ret;
		
		}
    }

    /// <summary>
    /// Completion list source kind.
    /// </summary>
    public class CompletionListSource
    {
        /// <summary>
        /// Repository completion list.
        /// </summary>
        public const int Repository = 0;
        /// <summary>
        /// Previous typed statement.
        /// </summary>
        public const int Statement = 1;
        /// <summary>
        /// Predefined completion list.
        /// </summary>
        public const int Completion = 2;

    }
}
