namespace JallaRel.DbTools
{
	/// <summary>
	/// CurrentUser is zero and is the default when nothing is set.
	/// </summary>
	public enum SchemaType
	{
		CurrentUser,
		AllObjects,
		CustomUser,
	}
}
