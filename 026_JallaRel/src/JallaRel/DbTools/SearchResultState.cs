/*
 * Three states a search result can be in; Exists comes first, so it is the default.
 */
namespace JallaRel.DbTools
{
	internal enum SearchResultState
	{
		Exists,
		LinePoint,
		Deleted
	}
}
