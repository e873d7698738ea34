/*
 * Array view over an Oracle table that lets callers add new elements.
 */
using System.ComponentModel;

namespace JallaRel.Oracle
{
    internal class OracleTableView : OracleArrayView
	{
		public OracleTableView(OracleTable table, IEditableObject component, PropertyDescriptor pd)
			: base(table, component, pd)
		{
		}

        /// <summary>
        /// New items always allowed.
        /// </summary>
        protected override bool GetAllowNew()
        {
            return true;
        }
    }
}
