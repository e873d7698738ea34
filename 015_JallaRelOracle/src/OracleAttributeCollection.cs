/*
 * Stores OracleAttribute objects in the CollectionBase inner list, filled through the internal Add
 * and read by position or by name. Name lookup scans the list in order and retries with an
 * invariant-culture upper-case name before failing.
 */
using System;
using System.Globalization;
using System.Collections;

namespace JallaRel.Oracle
{
	public sealed class OracleAttributeCollection : CollectionBase
	{
        #region Construction/Destruction

        internal OracleAttributeCollection()
		{
		}

        #endregion

        #region Methods

        public OracleAttribute this[string name]
        {
            get
            {
                OracleAttribute attr = InternalIndexOf(name);
                if (attr == null)
                    attr = InternalIndexOf(name.ToUpper(CultureInfo.InvariantCulture));
                if (attr == null)
                    throw new InvalidOperationException();
                return attr;
            }
        }

        internal OracleAttribute InternalIndexOf(string name)
        {
            // Case-sensitive string equality; the first match wins, so duplicate names hide later
            // entries.
            foreach (OracleAttribute attribute in InnerList)
                if (attribute.Name == name)
                    return attribute;
            return null;
        }

        internal void Add(OracleAttribute attr)
        {
            InnerList.Add(attr);
        }

        #endregion

        #region Properties

        public OracleAttribute this[int index]
        {
            get { return (OracleAttribute)InnerList[index]; }
        }

        #endregion
	}
}
