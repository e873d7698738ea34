/*
 * Empty EventArgs subclass that carries no data beyond signalling the event.
 */
using System;

namespace JallaRel.Oracle
{
	public class OracleAlerterFinishEventArgs : EventArgs
	{
		public OracleAlerterFinishEventArgs ()
		{
		}
	}
}
