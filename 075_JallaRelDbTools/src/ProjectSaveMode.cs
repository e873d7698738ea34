namespace JallaRel.DbTools
{
	/// <summary>
	/// Silent is zero and therefore the default for an unset field; inserting a member ahead of
	/// others renumbers them.
	/// </summary>
	public enum ProjectSaveMode
	{
		Silent,
		PromptAlways,
		PromptForNew,
	}
}
