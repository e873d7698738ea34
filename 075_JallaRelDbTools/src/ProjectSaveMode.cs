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
		// The project's own save commands (023, 024): save as it stands, save under a new name, save from its menu.
		Auto,
		SaveAs,
		RefreshFromRegistry,
	}
}
