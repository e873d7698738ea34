namespace JallaRel.DbTools.Wizards
{
	/// <summary>
	/// The objects of one type chosen in a wizard's object page (ObjectFilterCollection holds one per type);
	/// written from its callers, the project and schema export wizards.
	/// </summary>
	public class ObjectFilter
	{
		public string ObjectType;
		public string[] ObjectNames = new string[0];
	}
}
