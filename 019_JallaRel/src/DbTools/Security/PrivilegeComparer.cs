/*
 * Orders positions of one PrivilegeCollection, passed as boxed ints, by looking up each privilege.
 * It compares Group, then ObjectOwner, then ObjectName, then Column, all case-insensitively; Name
 * and AdminOption play no part.
 */
#region using

using System.Collections;

#endregion

namespace JallaRel.DbTools.Security
{
  /// <summary>
  /// Used internally sort the <see cref="PrivilegeCollection"/>'s index.
  /// </summary>
  internal class PrivilegeComparer : IComparer
  {
    #region Fields

    /// <summary>
    /// Each comparer is bound to a single collection, which is why PrivilegeCollection.CopyTo
    /// creates a new one for the target.
    /// </summary>
    private PrivilegeCollection collection;

    #endregion

    public PrivilegeComparer( PrivilegeCollection collection )
    {
      this.collection = collection;
    }

    #region IComparer Members

    int IComparer.Compare( object x, object y )
    {
      int result = 0;
      // A null argument makes the pair compare equal. Positions must be valid for the collection,
      // whose indexer throws otherwise.
      if ( x != null && y != null )
      {
        int index1 = (int)x;
        int index2 = (int)y;
        Privilege privilege1 = collection[index1];
        Privilege privilege2 = collection[index2];

        // Each field is compared only when all earlier ones tie; for example, groups "A" and "a"
        // tie, so the owners decide next.
        result = string.Compare( privilege1.Group,
                                 privilege2.Group,
                                 true );
        if ( result == 0 )
        {
          result = string.Compare( privilege1.ObjectOwner,
                                   privilege2.ObjectOwner,
                                   true );
          if ( result == 0 )
          {
            result = string.Compare( privilege1.ObjectName,
                                     privilege2.ObjectName,
                                     true );
            if ( result == 0 )
              result = string.Compare( privilege1.Column,
                                       privilege2.Column,
                                       true );
          }
        }
      }
      return result;
    }

    #endregion
  }
}
