/*
 * Holds one SQL statement along with its error flag, timestamp, run count and its own list of
 * parameter clones. Two items count as equal when their statements match after trailing whitespace
 * is trimmed; both Equals and the == and != operators compare only this text.
 */
using System;
using System.Collections;

namespace JallaRel.DbTools
{
    class SqlHistoryItem : ICloneable
	{
		#region FIELDS
		private string mStatement;
		private bool mWrong;
		private string mTimeStamp;
		private int mExecutionTimes;
		private ArrayList mParameters;
		#endregion

		#region CONSTRUCTORS
		/// <summary>
		/// A fresh item has an empty statement and is marked wrong.
		/// </summary>
		public SqlHistoryItem() : this(string.Empty, true, string.Empty )
		{
		}

        public SqlHistoryItem(string statement, bool wrong, string timeStamp)
		{
			mStatement = statement;
			mWrong = wrong;
            mTimeStamp = timeStamp;
		}
		#endregion

		#region PROPERTIES
		public string SqlStatement
		{
			set{ mStatement = value; }
			get{ return mStatement; }
		}

		public bool IsWrong
		{
			set{ mWrong = value; }
			get{ return mWrong; }
		}

		public IList Parameters
		{
			get{ return mParameters == null ? null : mParameters; }
		}

		/// <summary>
		/// Any old list is cleared first, so passing null leaves an existing list empty rather than
		/// removing it; each entry must implement ICloneable, and its Clone() result is what gets
		/// stored.
		/// </summary>
		public void SetParameters(IList parameters)
		{
			if( mParameters != null )
				mParameters.Clear();
			if( parameters == null )
				return;
			if( mParameters == null ) 
				mParameters = new ArrayList();
			for( int i = 0; i < parameters.Count; i++ )
				mParameters.Add( ((ICloneable)parameters[i]).Clone() );
		}
      
	  public string TimeStamp
	  {
		 get{ return mTimeStamp; }

		  set{ mTimeStamp = value; }
        }
	  
        
        public int ExecutionTimes
        {
          get{ return mExecutionTimes; }
				set{ mExecutionTimes = value;}
        }				 
		#endregion

		#region ICloneable Members
		object ICloneable.Clone()
		{
			// Statement, flag and timestamp are copied and the parameters cloned again, but
			// ExecutionTimes is not copied and starts at zero.
			SqlHistoryItem clone = new SqlHistoryItem(mStatement, mWrong, mTimeStamp);
			clone.SetParameters(mParameters);
			return clone;
		}
		#endregion

		public override int GetHashCode()
		{
			return mStatement.GetHashCode();
		}

		public override bool Equals(object o)
		{
			SqlHistoryItem item = o as SqlHistoryItem;
			if( item == null)
				return false;

			// "select 1 " equals "select 1", since trailing whitespace is removed on both sides.
			return mStatement.TrimEnd().Equals(item.mStatement.TrimEnd() );
		}

		public static bool operator==(SqlHistoryItem item1, SqlHistoryItem item2)
		{
			// object.Equals is true for two nulls or for the same reference, and otherwise calls
			// the Equals override above.
			if( object.Equals(item1, item2 ) )
				return true;
			if( object.Equals(item1, null ) || object.Equals(item2, null ) )
				return false;
			return item1.mStatement.TrimEnd() == item2.mStatement.TrimEnd();
		}

		public static bool operator!=(SqlHistoryItem item1, SqlHistoryItem item2)
		{
			if( object.Equals(item1, item2 ) )
				return false;
			if( object.Equals(item1, null ) || object.Equals(item2, null ) )
				return true;
			return item1.mStatement.TrimEnd() != item2.mStatement.TrimEnd();
		}
    }
}
