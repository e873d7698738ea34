using System.Drawing;
using VelneNo.Syntax;

namespace JallaRel.DbTools.IntelliSense
{
	/// <summary>
	/// Represents a parameter info that provides a tooltip for function arguments.
	/// </summary>
	public class SqlParameterInfo : ParameterInfo
	{
		Point m_dispPos;
		/// <summary>
		/// Defines a tip display position.
		/// </summary>
		public Point DisplayPosition
		{
			get { return m_dispPos; }
			set { m_dispPos = value; }
		}

		/// <inheritdoc cref="VelneNo.Syntax.ParameterInfo.GetColumnText"/>
		public override string GetColumnText(int index, int column)
		{
			// Only column 2 is changed; the other columns keep the base rendering.
			if (column != 2)
				return base.GetColumnText(index, column);

			CodeCompletion info = GetListMember(index) as CodeCompletion;
			string text = info.FullName;
			// A negative CurrentParamIndex shows the whole signature in bold, marked with the
			// default bold tags.
			if (info.CurrentParamIndex < 0)
				return string.Concat(SyntaxConsts.DefaultBoldTag, text, SyntaxConsts.DefaultBoldEndTag);
			return text;
		}
	}
}
