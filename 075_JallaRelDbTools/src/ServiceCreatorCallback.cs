/*
 * Given a service Guid, returns the created service as object; callers cast it.
 */
namespace JallaRel.DbTools
{
	using System;

	public delegate object ServiceCreatorCallback(Guid serviceId);
}
