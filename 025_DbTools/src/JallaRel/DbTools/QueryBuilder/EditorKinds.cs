namespace JallaRel.DbTools.QueryBuilder
{
	/// <summary>Which list a GroupEditor edits.</summary>
	internal enum GroupEditorStyle
	{
		GroupBy,
		OrderBy
	}

	/// <summary>Which clause a CriteriaEditor edits.</summary>
	internal enum CriteriaType
	{
		Where,
		Having
	}

	/// <summary>The expander state of a criteria grid row: a condition, or an open or closed group.</summary>
	internal enum CriterionNodeState
	{
		NoChildren,
		Opened,
		Closed
	}
}
