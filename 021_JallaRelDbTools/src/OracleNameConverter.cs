using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Names as Oracle writes them: a part is quoted with double quotes when it holds a character an
	/// unquoted Oracle name can't hold (lower-case letters included, as Oracle upper-cases unquoted
	/// names), starts with a digit or is a keyword; unquoted parts are upper case.
	/// </summary>
	public class OracleNameConverter : SchemaObjectNameConverter
	{
		public static readonly OracleNameConverter Instance = new OracleNameConverter();

		public OracleNameConverter()
		{
			identQuote = identQuoteBegin = identQuoteEnd = '"';
		}

		protected override bool IsCharValid(char c, int position, bool ignoreCase)
		{
			if (char.IsLetter(c))
				return ignoreCase || !char.IsLower(c);
			return char.IsDigit(c) || c == '_' || c == '$' || c == '#';
		}

		protected override string ToDefaultCase(string text)
		{
			return text.ToUpper();
		}
	}
}
