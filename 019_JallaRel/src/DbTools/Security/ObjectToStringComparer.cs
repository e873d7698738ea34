#region using

using System.Collections;

#endregion

namespace JallaRel.DbTools.Security
{
  /// <summary>
  /// Class for comparing objects by their ToString() result.
  /// </summary>
  internal class ObjectToStringComparer : IComparer
  {
    #region IComparer Members

    int IComparer.Compare( object x, object y )
    {
      // Also receives the search string from IndexOf, which is why both sides are compared by
      // ToString.
      string s1 = x.ToString();
      string s2 = y.ToString();

      if ( s1 != null && s2 != null )
        return string.Compare( s1, s2, true );

      return 0;
    }

    #endregion

  }
}
