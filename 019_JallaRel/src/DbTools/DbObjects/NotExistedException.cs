/*
 * Signals that a database object no longer exists, with the object's name formatted into a
 * resource message.
 */
using JallaRel.DbTools.CommonRes;

namespace JallaRel.DbTools.DbObjects
{
	public class NotExistedException : DbToolsException
	{
		public NotExistedException(string objectName) : 
			base(string.Format(ErrorsRes.ObjectNotExists, objectName))
		{			
		}
	}
}
