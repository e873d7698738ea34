/*
 * Orders DbObject instances by Name alone, using culture-sensitive string.Compare, for sorting
 * untyped collections.
 */
using System.Collections;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools.CommonRes;

namespace JallaRel.DbTools.DbObjects
{
    internal class DbObjectComparer: IComparer
    {
        public int Compare( object x, object y )
        {
            return string.Compare(((DbObject)x).Name, ((DbObject)y).Name);
        }

    }
}
