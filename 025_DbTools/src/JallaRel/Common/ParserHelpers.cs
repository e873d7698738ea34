namespace JallaRel.Common
{
	using System.Globalization;

	// The two helpers of JallaRel.Common the query parser (SqlParser) calls and that no built part of
	// this assembly's references holds.

	internal static class SqlKeywords
	{
		public const string COUNT = "COUNT";
	}

	internal static class Utils
	{
		/// <summary>True when text is a number: digits with an optional sign and decimal point.</summary>
		public static bool IsNumber(string text)
		{
			double value;
			return text != null && text.Trim().Length > 0 &&
				double.TryParse(text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite,
					CultureInfo.InvariantCulture, out value);
		}
	}
}
