using Devart.SytaTor;

namespace JallaRel.DbTools
{
  /// <summary>
  /// Formats SQL text with a provider's parser: its keywords and identifiers take the case the formatting options
  /// (FormatKeywordCase, FormatIdentifierCase) give.
  /// </summary>
  public class SqlFormatter : ICodeFormatter
  {
    private SqlSyntaxParser parser;

    internal SqlFormatter(SqlSyntaxParser parser)
    {
      this.parser = parser;
    }

    public string FormatText(string text)
    {
      return parser.FormatTextCase(text);
    }
  }
}
