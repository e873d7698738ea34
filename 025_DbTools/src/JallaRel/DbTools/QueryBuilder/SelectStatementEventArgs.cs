/*
 * Event data that carries one object, fixed by the constructor and exposed read-only.
 */
using System;

namespace JallaRel.DbTools.QueryBuilder
{
	internal class SelectStatementEventArgs: EventArgs
	{
		private object _value;
		
		public SelectStatementEventArgs(object value)
		{
			_value = value;
		}

		public object Value
		{
			get { return _value; }
		}
	}
}
