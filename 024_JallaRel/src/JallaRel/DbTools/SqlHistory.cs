using System;
using System.Data;

namespace JallaRel.DbTools
{
    /// <summary>
    /// Holds executed statements newest first, together with one edit buffer for text not yet
    /// executed, and a cursor for stepping through them.
    /// </summary>
    class SqlHistory : ICloneable
    {
        #region FIELDS
        private SqlHistoryCollection mCol = new SqlHistoryCollection();
        private SqlHistoryItem mCurrentEdit = new SqlHistoryItem();

        /// <summary>
        ///  items's index
        /// -1 -> current edit
        /// 0-n -> history item
        /// </summary>
        private int mCurIndex = -1;
        #endregion

        #region CONSTRUCTORS
        public SqlHistory()
        {
        }
        #endregion

        #region PROPERTIES
        public SqlHistoryItem this[int index]
        {
            get { return mCol[index]; }
        }

        public int Count
        {
            get { return mCol.Count; }
        }

        public bool IsEmpty
        {
            get { return mCol.Count == 0; }
        }

        /// <summary>
        /// get current item in sql history
        /// </summary>
        public SqlHistoryItem Current
        {
            // Throws ArgumentOutOfRangeException if mCurIndex has been left past the end of the
            // collection.
            get { return mCurIndex == -1 ? mCurrentEdit : mCol[mCurIndex]; }
        }

        /// <summary>
        /// get/set current edit object's statement. set operation
        /// also resets mCurIndex to -1.
        /// </summary>
        public string EditingItem
        {
            get { return mCurrentEdit.SqlStatement; }
            set
            {
                // Stores an empty string in place of null, so RemoveAt's empty-string test can
                // detect an unused edit buffer.
                mCurrentEdit.SqlStatement = value != null ? value : string.Empty;
                mCurIndex = -1;
            }
        }

        /// <summary>
        /// move index item out of history
        /// </summary>
        public void EditItem(int index)
        {
            // Works on a clone so that editing the buffer does not change the entry still kept in
            // the history.
            mCurrentEdit = (SqlHistoryItem)((ICloneable)mCol[index]).Clone();
            mCurIndex = -1;
        }

        /// <summary>
        /// moved current edit/selected statement into history
        /// </summary>
        public void Flush(bool executeSuccess, IDataParameterCollection parameters)
        {
            // While the edit buffer is current, a history entry with the same trimmed text is
            // reused, so running a statement again updates its entry instead of adding a
            // duplicate.
            int index = mCurIndex == -1 ? mCol.IndexOf(mCurrentEdit) : mCurIndex;
            SqlHistoryItem theItem =  index == -1 ? mCurrentEdit : mCol[index];

            theItem.IsWrong = !executeSuccess;
            theItem.SetParameters(parameters);
            theItem.ExecutionTimes = theItem.ExecutionTimes + 1;
            theItem.TimeStamp = DateTime.Now.ToString();

            // The edit buffer was either moved into the history or matched an entry, so a new
            // empty buffer takes its place.
            if( mCurIndex == -1 )
                mCurrentEdit = new SqlHistoryItem();

            // After a run the cursor always points to the entry just executed, which ends up at
            // position 0.
            mCurIndex = 0;
            // The entry is already first, so there is nothing to move.
            if( index == 0 )
                return;

            // Removing before inserting keeps each statement once; for example, when index is 3
            // the entry is taken out and put back at 0, and entries 0 to 2 move down to 1 to 3.
            if( index > -1 )
                mCol.RemoveAt(index);

            mCol.Insert(theItem);
        }


        /// <summary>
        /// returns true if there are items on the back
        /// </summary>
        public bool HasPrev
        {
            // The cursor can go up to Count - 1; with an empty history HasPrev is false because -1
            // < -1 fails.
            get { return mCurIndex < (mCol.Count - 1); }                
        }

        /// <summary>
        /// returns true if ther are items on the forward
        /// </summary>
        public bool HasNext
        {
            // At -1 the edit buffer is shown, which is the newest position, so nothing lies beyond
            // it.
            get { return mCurIndex > -1; }
        }

        /// <summary>
        /// move current item to the back of the list
        /// </summary>
        public SqlHistoryItem MovePrev()
        {
            if( HasPrev )
                return mCol[++mCurIndex];
            else
                return null;
        }

        /// <summary>
        /// move current item to the forward of the list
        /// </summary>
        public SqlHistoryItem MoveNext()
        {
            // Stepping back to -1 returns the edit buffer through Current instead of a history
            // entry.
            if( HasNext )
            {
                --mCurIndex;
                return Current;
            }
            else
                return null;
            
        }

        public void Clear()
        {
            // Keeps the selected statement visible after clearing by making that entry the edit
            // buffer; the instance is shared, not cloned.
            if( mCurIndex >= 0 )
                mCurrentEdit = mCol[mCurIndex];

            mCol.Clear();
            mCurIndex = -1;
        }

        public void RemoveAt(int index)
        {
            // Keeps the text of a removed selected entry only when the edit buffer is empty, so
            // text the user typed is not overwritten.
            if( mCurIndex == index && mCurrentEdit.SqlStatement == string.Empty )
                mCurrentEdit = mCol[index];

            mCol.RemoveAt(index);
            // When the last entry is removed while selected, the cursor steps back one so it stays
            // in range; removing earlier entries leaves the cursor in place, so it then points at
            // the next entry.
            if( mCurIndex == mCol.Count )
                --mCurIndex;
        }

        #endregion

        #region ICloneable Members
        public object Clone()
        {
            SqlHistory theClone = new SqlHistory();
            // Entries are shared between the two histories, so a Flush on one updates counts and
            // timestamps seen by the other.
            mCol.CopyTo(theClone.mCol);
            // The edit buffer is shared as well; setting EditingItem on either history changes
            // both.
            theClone.mCurrentEdit = mCurrentEdit;
            theClone.mCurIndex = mCurIndex;
            return theClone;
        }
        #endregion
    }
}
