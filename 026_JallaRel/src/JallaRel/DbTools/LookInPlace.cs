namespace JallaRel.DbTools
{
	/// <summary>
	/// Scope of a find or replace operation.
	/// </summary>
	internal enum LookInPlace
	{	
		None,
		CurrentDocument,
		CurrentWindow,
		Selection,
		AllOpenDocuments,
		CurrentProject
	}
}
