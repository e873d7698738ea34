/*
 * Keeps data objects reachable both through the object itself and through an id, and drops entries
 * whose CacheItem is no longer alive when OnCollect runs for a generation. Each item sits in three
 * places at once: cachedObjects, objectIndex under its ObjectId, and one doubly linked list per
 * generation whose last element is held in tails. The public methods keep those three in step.
 * Every public method, the indexer and OnCollect lock cachedObjects.SyncRoot, so no list is
 * relinked while another thread walks it.
 */
#region using

using System;
using System.Collections;

#endregion

namespace JallaRel.Common
{
  internal class Cache : GCFinalizer
  {
    /// <summary>
    /// Each key and its value are the same CacheItem. Lookups elsewhere pass the raw data object,
    /// so a hit depends on CacheItemComparer, set in the constructor, matching that object against
    /// a stored item.
    /// </summary>
    private Hashtable cachedObjects;
    private IComparer comparer = new CacheItemComparer();
    private Hashtable objectIndex = new Hashtable();
    /// <summary>
    /// Holds the last item of each generation's list, one slot for each generation 0 to 2. Items
    /// link backward through Prev, and a generation outside that range throws
    /// IndexOutOfRangeException.
    /// </summary>
    private CacheItem[] tails = new CacheItem[3];

    #region Construction

    public Cache()
    {
      cachedObjects = new Hashtable( null, comparer );
    }

    #endregion Construction

    #region Properties

    /// <summary>
    /// Returns the mapped item without checking IsAlive, or null for an unknown id.
    /// </summary>
    public CacheItem this[ object objectId ]
    {
      get
      {
        lock ( cachedObjects.SyncRoot )
          return (CacheItem)objectIndex[objectId];
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Reports None both for an unknown id and for an item that is no longer alive.
    /// </summary>
    public DbTools.CacheItemState GetItemState( Object objectId )
    {
      lock ( cachedObjects.SyncRoot )
      {
        CacheItem cacheItem = (CacheItem)objectIndex[objectId];
        if ( cacheItem != null && cacheItem.IsAlive )
          return cacheItem.State;
        return DbTools.CacheItemState.None;
      }
    }

    public void SetItemState( Object objectId,
                              DbTools.CacheItemState state )
    {
      lock ( cachedObjects.SyncRoot )
      {
        CacheItem cacheItem = (CacheItem)objectIndex[objectId];
        if ( cacheItem != null && cacheItem.IsAlive )
          cacheItem.State = state;
      }
    }

    /// <summary>
    /// Hashtable.Add throws ArgumentException for a key already present, so settling an already
    /// cached object or id fails. New items start as Unchanged and join the list for their current
    /// DataGeneration.
    /// </summary>
    public void SettleObject( Object dataObject,
                              object objectId )
    {
      lock ( cachedObjects.SyncRoot )
      {
        CacheItem cacheItem = new CacheItem( dataObject );
        cacheItem.ObjectId = objectId;
        cacheItem.State = DbTools.CacheItemState.Unchanged;
        cachedObjects.Add( cacheItem, cacheItem );
        objectIndex.Add( objectId, cacheItem );
        AddToFinalizationList( cacheItem, cacheItem.DataGeneration );
      }
    }

    /// <summary>
    /// The replacement inherits the old id. The old item is unlinked before removal so tails never
    /// points at a discarded item, and the index entry is overwritten rather than added so the
    /// existing id does not collide.
    /// </summary>
    public void OverwriteObject( Object dataObject,
                                 CacheItem oldCacheItem )
    {
      lock ( cachedObjects.SyncRoot )
      {
        CacheItem cacheItem = new CacheItem( dataObject );
        cacheItem.ObjectId = oldCacheItem.ObjectId;
        cacheItem.State = DbTools.CacheItemState.Unchanged;
        RemoveFromFinalizationList( oldCacheItem,
                                    oldCacheItem.BelongToGeneration );
        cachedObjects.Remove( oldCacheItem );
        cachedObjects.Add( cacheItem, cacheItem );
        objectIndex[cacheItem.ObjectId] = cacheItem;
        AddToFinalizationList( cacheItem, cacheItem.DataGeneration );
      }
    }

    public void EvictObject( Object dataObject )
    {
      lock ( cachedObjects.SyncRoot )
      {
        CacheItem cacheItem = (CacheItem)cachedObjects[dataObject];
        if ( cacheItem != null )
        {
          RemoveFromFinalizationList( cacheItem,
                                      cacheItem.BelongToGeneration );
          cachedObjects.Remove( cacheItem );
          objectIndex.Remove( cacheItem.ObjectId );
        }
      }
    }

    /// <summary>
    /// Returns the previous id, or null when dataObject is not cached. If another item already held
    /// the new id, that item is dropped from the cache and from its list.
    /// </summary>
    public object SetObjectId( Object dataObject,
                               object objectId )
    {
      object oldObjectId = null;
      lock ( cachedObjects.SyncRoot )
      {
        CacheItem cacheItem = (CacheItem)cachedObjects[dataObject];
        if ( cacheItem != null )
        {
          // The current id is removed before the new one is looked up, so giving an object the id
          // it already has finds no other holder and does not evict the object itself.
          objectIndex.Remove( cacheItem.ObjectId );
          oldObjectId = cacheItem.ObjectId;
          CacheItem oldCacheItem = (CacheItem)objectIndex[objectId];
          if ( oldCacheItem != null )
          {
            RemoveFromFinalizationList( oldCacheItem,
                                        oldCacheItem.BelongToGeneration );
            cachedObjects.Remove( oldCacheItem );
          }
          cacheItem.ObjectId = objectId;
          objectIndex[objectId] = cacheItem;
        }
      }

      return oldObjectId;
    }

    protected override void OnCollect( int generation )
    {
      lock ( cachedObjects.SyncRoot )
      {
        CacheItem cacheItem = tails[generation];
        if ( cacheItem == null )
          return;

        CacheItem nextCacheItem;
        do
        {
          // Prev is saved first because both removal and the move to another list clear it, which
          // would end the walk early.
          nextCacheItem = cacheItem.Prev;
          if ( ! cacheItem.IsAlive )
          {
            RemoveFromFinalizationList( cacheItem, generation );
            cachedObjects.Remove( cacheItem );
            // The id is removed only while it still maps to this item, so an id already held by
            // another item keeps its mapping.
            if ( objectIndex[cacheItem.ObjectId] == cacheItem )
              objectIndex.Remove( cacheItem.ObjectId );
          }
          else
          {
            int dataGeneration = cacheItem.DataGeneration;
            // Only items whose DataGeneration differs from the list being walked are moved. For
            // example, an item listed under 0 that now reports 1 goes to tails[1].
            if ( generation != dataGeneration )
            {
              RemoveFromFinalizationList( cacheItem, generation );
              AddToFinalizationList( cacheItem, dataGeneration );
            }
          }
          cacheItem = nextCacheItem;
        }
        while ( cacheItem != null );
      }
    }

    /// <summary>
    /// Appends at the tail without resetting Next, so the item must already be unlinked, as new
    /// items and items just passed through RemoveFromFinalizationList are.
    /// </summary>
    private void AddToFinalizationList( CacheItem cacheItem,
                                        int generation )
    {
      if ( tails[generation] == null )
        tails[generation] = cacheItem;
      else
      {
        cacheItem.Prev = tails[generation];
        tails[generation].Next = cacheItem;
        tails[generation] = cacheItem;
      }
      cacheItem.BelongToGeneration = generation;
    }

    private void RemoveFromFinalizationList( CacheItem cacheItem,
                                             int generation )
    {
      // A negative BelongToGeneration marks an item that is in no list, so a second removal does
      // nothing.
      if ( cacheItem.BelongToGeneration < 0 )
        return;
      // If the item is the tail, its predecessor becomes the tail, or null when it was the only
      // item.
      if ( tails[generation] == cacheItem )
        tails[generation] = cacheItem.Prev;
      if ( cacheItem.Prev != null )
        cacheItem.Prev.Next = cacheItem.Next;
      if ( cacheItem.Next != null )
        cacheItem.Next.Prev = cacheItem.Prev;
      cacheItem.Next = null;
      cacheItem.Prev = null;
      cacheItem.BelongToGeneration = -1;
    }

    #endregion Methods
  }
}
