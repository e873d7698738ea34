namespace JallaRel.DbTools.QueryBuilder
{
	using JallaRel.DbTools.Utils;

	/// <summary>
	/// One expression of a statement: a column of a FROM item (Column and FromListItem set, Text the
	/// column's name), "*" of one FROM item or of all, or free text; Function wraps it in a call.
	/// </summary>
	public class Expression
	{
		public string Text = string.Empty;
		public string Function = string.Empty;
		public IDbColumn Column;
		public FromListItem FromListItem;

		public Expression()
		{
		}

		/// <summary>A column of a FROM item, or its "*" when column is null.</summary>
		public Expression(FromListItem fromListItem, IDbColumn column)
		{
			FromListItem = fromListItem;
			Column = column;
			Text = column == null ? "*" : column.Name;
		}

		/// <summary>A bare column or "*", with no function around it.</summary>
		public bool IsSimple
		{
			get { return MiscUtils.IsEmpty(Function) && (Column != null || Text == "*"); }
		}

		public Expression Clone()
		{
			return (Expression)MemberwiseClone();
		}

		public override string ToString()
		{
			return Text;
		}
	}
}
