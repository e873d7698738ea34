/*
 * Typed list of history items in which Insert places the newest entry at index 0. IndexOf relies
 * on the items' own Equals, so it matches statement text rather than object identity.
 */
using System;

namespace JallaRel.DbTools
{
    class SqlHistoryCollection : System.Collections.CollectionBase
    {
        #region CONSTRUCTORS
        public SqlHistoryCollection()
        {
        }
        #endregion

        #region INDEXER
        public SqlHistoryItem this[int index]
        {
            get { return List[index] as SqlHistoryItem; }
        }
        #endregion

        #region METHODS
        public int IndexOf(SqlHistoryItem item) { return List.IndexOf(item); }
        public void CopyTo(SqlHistoryCollection dest)
        {
            // Adds the same item objects, so both collections share them rather than holding
            // copies.
            foreach( object o in List )
                dest.Add(o as SqlHistoryItem);
        }
        public void Add(SqlHistoryItem item) { List.Add(item); }
        public void Insert(SqlHistoryItem item) { List.Insert(0, item); }
        #endregion
    }
}
