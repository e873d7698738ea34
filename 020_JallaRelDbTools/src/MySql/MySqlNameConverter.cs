using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	/// <summary>
	/// Names as MySQL writes them: parts quoted with backquotes when they need it (or always, with
	/// ValidateOptions.ForceQuote), case kept as written.
	/// </summary>
	public class MySqlNameConverter : SchemaObjectNameConverter
	{
		public static readonly MySqlNameConverter Instance = new MySqlNameConverter();

		public MySqlNameConverter()
		{
			identQuote = identQuoteBegin = identQuoteEnd = '`';
		}

		/// <summary>Doubles single quotes; with escapeBackslash also doubles backslashes (MySQL string literals).</summary>
		public string DoubleStringQuote(string name, bool escapeBackslash)
		{
			if (escapeBackslash && name != null)
				name = name.Replace("\\", "\\\\");
			return DoubleStringQuote(name);
		}

		public override string Validate(string name, ValidateOptions options)
		{
			if (name == null || name == "")
				return name;
			if ((options & ValidateOptions.LowerCase) > 0)
				name = name.ToLower();
			if ((options & ValidateOptions.ForceQuote) == 0)
				return base.Validate(name, options);
			string[] parts = (options & ValidateOptions.SingleElement) > 0 ? new string[] { ClearQuotes(name) } : Split(name, true);
			for (int i = 0; i < parts.Length; i++)
				parts[i] = BuildPartName(parts[i].Replace("`", "``"));
			return Build(parts);
		}

		protected override bool IsCharValid(char c, int position, bool ignoreCase)
		{
			return char.IsLetterOrDigit(c) || c == '_' || c == '$';
		}

		protected override string ToDefaultCase(string text)
		{
			return text;
		}
	}
}
