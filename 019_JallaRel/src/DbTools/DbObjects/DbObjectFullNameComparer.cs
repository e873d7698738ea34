/*
 * Orders IDbObject instances by Owner first and, only when the owners compare equal, by Name, so
 * objects group by schema.
 */
using System.Collections;

namespace JallaRel.DbTools.DbObjects
{
    public class DbObjectFullNameComparer: IComparer
    {
        public int Compare( object x, object y )
        {
            int result = string.Compare(((IDbObject)x).Owner, ((IDbObject)y).Owner);
            if(result == 0)
            {
                result = string.Compare(((IDbObject)x).Name, ((IDbObject)y).Name);
            }
            return result;
        }

    }
}
