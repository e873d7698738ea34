/*
 * Declares how completion contexts activate, how sub-items are fetched for a parent completion,
 * and the states of required content.
 */
namespace JallaRel.DbTools.IntelliSense
{
	internal enum ActivateMode
	{
		OnParentStart = 0,
		OnParentEnd = 1,
		ByStartSigns = 2,
	}

	internal delegate DbListMemberCollection GetSubItemsDelegate(CodeCompletion parentItem);

	internal enum RequiredContentState
	{
		Matched = 0,
		Waiting = 1,
		CheckIdentifier = 2,
		// The 023 completion's name: the context requires nothing.
		Undefined = 3,
	}
}
