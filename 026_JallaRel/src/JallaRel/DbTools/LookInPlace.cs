/*
 * Search scope values; None comes first, so it is the default value.
 */
namespace JallaRel.DbTools
{
	internal enum LookInScope
	{	
		None,
		Document,
		Window,
		Selection,
		OpenDocuments,
		CurrentProject
	}
}
