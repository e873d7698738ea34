/*
 * Stores Privilege items with two separate orderings. A name order comes from Sort, which makes
 * IndexOf use a case-insensitive binary search. An optional index of list positions is kept in
 * group, owner, object and column order by PrivilegeComparer. The isSorted flag guards the binary
 * search and is cleared by every addition or removal; the index is rebuilt after bulk changes and
 * removals. The filled flag is set by additions and reset by clearing, and Equals requires it to
 * match. Most members lock List.SyncRoot.
 */
#region using

using System;
using System.Collections;

#endregion

namespace JallaRel.DbTools.Security
{
  /// <summary>
  /// Represents a collection of <see cref="Privilege"/>s which can be indexed and
  /// sorted.
  /// </summary>
  public class PrivilegeCollection : CollectionBase
  {
    #region Fields

    /// <summary>
    /// The comparer which is used when sorting the collection or determining if
    /// it's <see cref="isSorted">sorted</see>.
    /// </summary>
    private IComparer comparer;

    /// <summary>
    /// Determines if the collection is sorted.
    /// </summary>
    private bool isSorted;

    /// <summary>
    /// Used internally to sort the index.
    /// </summary>
    private PrivilegeComparer privilegeComparer;

    /// <summary>
    /// Holds the index of the collection.
    /// </summary>
    private ArrayList privilegeIndex;

    private bool filled;

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="PrivilegeCollection"/>
    /// class.
    /// </summary>
    public PrivilegeCollection()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PrivilegeCollection"/>
    /// class.
    /// </summary>
    /// <param name="createIndex">Determines whether an index containing all
    /// privileges should be created.</param>
    public PrivilegeCollection( bool createIndex )
    {
      // Only collections built with true keep the position index, so GetItemByIndex and
      // index-order comparison in Equals work only for them.
      if ( createIndex )
      {
        privilegeComparer = new PrivilegeComparer( this );
        privilegeIndex = new ArrayList();
      }
    }

    #region Properties

    /// <summary>
    /// Gets the <see cref="Privilege"/> at a certain index.
    /// </summary>
    public Privilege this[int index]
    {
      get
      {
        lock ( List.SyncRoot )
          return (Privilege)InnerList[index];
      }
    }

    /// <summary>
    /// Gets the <see cref="Privilege"/> with a certain name.
    /// </summary>
    public Privilege this[string privilegeName]
    {
      // Relies on the binary search in IndexOf, so the collection must be sorted. A missing name
      // gives -1, and the lookup then throws ArgumentOutOfRangeException.
      get
      {
        lock ( List.SyncRoot )
          return (Privilege)InnerList[IndexOf( privilegeName )];
      }
    }

    public bool Filled
    {
      get
      {
        return filled;
      }
      set
      {
        filled = value;
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Clears isSorted because the new item may break name order. The new position is appended to
    /// the index without re-sorting it, so index order is right again only after Sort, AddRange or
    /// Remove.
    /// </summary>
    public int Add( Privilege item )
    {
      lock ( List.SyncRoot )
      {
        isSorted = false;
        int index = InnerList.Add( item );
        filled = true;
        if ( privilegeIndex != null )
          privilegeIndex.Add( index );
        return index;
      }
    }

    /// <summary>
    /// Copies references from collection, not clones, then rebuilds the whole index.
    /// </summary>
    public void AddRange( PrivilegeCollection collection )
    {
      lock ( List.SyncRoot )
      {
        InnerList.AddRange( collection.InnerList );
        filled = true;
        isSorted = false;
        FillIndex();
      }
    }

    /// <summary>
    /// Replaces the target's contents with clones sorted by name, then overwrites the target's
    /// isSorted and filled flags with the source's, so an empty source leaves the target unfilled.
    /// The target gets a new index, with a comparer bound to the target, only when the source has
    /// one.
    /// </summary>
    public void CopyTo( PrivilegeCollection collection )
    {
      collection.Clear();
      for ( int i = 0; i < Count; i++ )
        collection.Add( (Privilege) this[i].Clone() );
      collection.Sort();
      collection.isSorted = isSorted;
      // Sort above has already given the target a comparer; this replaces it with a fresh one of
      // the same kind.
      if ( comparer != null )
        collection.comparer = new ObjectToStringComparer();
      if ( privilegeIndex != null )
      {
        collection.privilegeComparer = new PrivilegeComparer( collection );
        collection.privilegeIndex = new ArrayList();
        collection.FillIndex();
      }
      collection.Filled = filled;
    }

    public void CopyTo( Array array )
    {
      InnerList.CopyTo( array );
    }

    /// <summary>
    /// index is a rank in index order, not a list position; returns null when no index is kept.
    /// </summary>
    public Privilege GetItemByIndex( int index )
    {
      if ( privilegeIndex != null )
        return this[(int)privilegeIndex[index]];

      return null;
    }

    public int IndexOf( string privilegeName )
    {
      lock ( List.SyncRoot )
      {
        // An unsorted collection reports -1 even when the name is present.
        if ( ! isSorted || List.Count == 0 || privilegeName == null )
          return -1;

        int index = InnerList.BinarySearch( privilegeName,
                                            comparer );
        // BinarySearch returns the complement of the insertion point for an absent name, and every
        // negative result becomes -1. For example, a name that belongs at position 2 yields -3,
        // reported as -1.
        return index >= -1 ? index : -1;
      }
    }

    /// <summary>
    /// When sorted, this matches on name alone and may return any item with that name; otherwise
    /// Find compares five fields.
    /// </summary>
    public int IndexOf( Privilege privilege )
    {
      if ( isSorted )
        return IndexOf( privilege.Name );
      return Find( privilege );
    }

    /// <summary>
    /// Linear search that ignores AdminOption; == on strings treats two nulls as equal.
    /// </summary>
    public int Find( Privilege privilege )
    {
      for ( int i = 0; i < Count; i++ )
      {
        Privilege dbPrivilege = this[i];
        if ( dbPrivilege.Name == privilege.Name &&
             dbPrivilege.Group == privilege.Group &&
             dbPrivilege.ObjectName == privilege.ObjectName &&
             dbPrivilege.ObjectOwner == privilege.ObjectOwner &&
             dbPrivilege.Column == privilege.Column )
          return i;
      }
      return -1;
    }

    /// <summary>
    /// Clearing InnerList bypasses the CollectionBase hooks, so filled is reset here by hand.
    /// isSorted is left as it was.
    /// </summary>
    public void Clear()
    {
      InnerList.Clear();
      if ( privilegeIndex != null )
        privilegeIndex.Clear();
      filled = false;
    }

    /// <summary>
    /// Every later position shifts down, so the index is rebuilt instead of patched.
    /// </summary>
    public void Remove( Privilege privilege )
    {
      lock ( List.SyncRoot )
      {
        int index = Find( privilege );
        if ( index > -1 )
        {
          InnerList.RemoveAt( index );
          isSorted = false;
          FillIndex();
        }
      }
    }

    /// <summary>
    /// Removes the first element Find matches with the one at index, which is an earlier element
    /// when two share all five compared fields.
    /// </summary>
    public void RemoveAt( int index )
    {
      Remove( this[index] );
    }

    private void FillIndex()
    {
      if ( privilegeIndex != null )
      {
        privilegeIndex.Clear();
        for ( int i = 0; i < Count; i++ )
          privilegeIndex.Add( i );

        privilegeIndex.Sort( privilegeComparer );
      }
    }

    /// <summary>
    /// After the list is reordered, the index still holds each position once, so sorting it again
    /// re-applies group, owner, object and column order to the new positions.
    /// </summary>
    public void Sort()
    {
      lock ( List.SyncRoot )
      {
        if ( comparer == null )
          comparer = new ObjectToStringComparer();
        InnerList.Sort( comparer );
        isSorted = true;
        if ( privilegeIndex != null )
          privilegeIndex.Sort( privilegeComparer );
      }
    }

    public override bool Equals( object obj )
    {
      if ( this == obj )
        return true;
      if ( obj == null || !this.GetType().Equals( obj.GetType() ) )
        return false;

      PrivilegeCollection collection = (PrivilegeCollection)obj;
      if ( Count != collection.Count )
        return false;
      if ( filled != collection.Filled )
        return false;

      bool result = true;
      // With an index, items are paired rank by rank. If the other collection has no index,
      // GetItemByIndex returns null and the result is false.
      if ( privilegeIndex != null )
      {
        for ( int i = 0; i < privilegeIndex.Count && result != false; i++ )
        {
          Privilege myPrivilege = GetItemByIndex( i );
          Privilege hisPrivilege = collection.GetItemByIndex( i );

          result = hisPrivilege != null && myPrivilege.Equals( hisPrivilege );
        }
      }
      else
      {
        // Without an index, each item here is searched for anywhere in collection.
        for ( int i = 0; i < Count && result != false; i++ )
        {
          Privilege myPrivilege = this[i];

          Privilege hisPrivilege = null;
          for ( int j = 0; j < collection.Count; j++ )
          {
            hisPrivilege = collection[j];
            // Matching is by full equality; if nothing matches, hisPrivilege is left as the last
            // item and Equals then decides.
            if ( myPrivilege.Equals( hisPrivilege ) )
              break;
          }

          result = hisPrivilege != null && myPrivilege.Equals( hisPrivilege );
        }
      }

      return result;

    }

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    /// <summary>
    /// Keeps filled in step when clearing goes through CollectionBase rather than through Clear
    /// above.
    /// </summary>
    protected override void OnClearComplete()
    {
      base.OnClearComplete();
      filled = false;
    }

    /// <summary>
    /// Marks the collection filled when an item is inserted through List instead of Add.
    /// </summary>
    protected override void OnInsertComplete( int index, object value )
    {
      base.OnInsertComplete( index, value );
      filled = true;
    }
    #endregion
  }
}
