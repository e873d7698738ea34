/*
 * Sets the scope of Oracle dictionary queries: the current user's views, or owner-filtered views.
 */
namespace JallaRel.DbTools.DbObjects.Oracle
{
	public enum SchemaType
	{
		CurrentUser = 0,
		AllObjects = 1,
		CustomUser = 2,
	}
}
