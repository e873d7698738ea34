namespace JallaRel.DbTools
{
	/// <summary>
	/// Yes is zero and so the default; reordering members shifts any stored numeric values.
	/// </summary>
	public enum SaveChanges
	{
		Yes,
		No,
		Prompt,
		// The explorer nodes (023) close a deleted object's documents saving them only if they were changed.
		SaveIfNecessary = Yes,
		// The Delphi side's name (023's DbToolsService closes a design-time SQL document unsaved).
		scDiscardChanges = No,
	}
}
