namespace JallaRel.DbTools
{
	/// <summary>
	/// What the Find and Replace window does: search or replace, in the current text or in files.
	/// </summary>
	internal enum SearchMode
	{
		Find,
		Replace,
		FindInFiles,
		ReplaceInFiles
	}
}
