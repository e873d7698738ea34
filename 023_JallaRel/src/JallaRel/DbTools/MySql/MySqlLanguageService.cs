using Devart.SytaTor;
using VelneNo.Editor;

namespace JallaRel.DbTools.MySql
{
  /// <summary>
  /// The MySQL module's language support (its factory's "LanguageService"): the SQL formatter the formatting wizard
  /// uses, and a text source the MySQL parser colours.
  /// </summary>
  internal class MySqlLanguageService : ILanguageService
  {
    public ICodeFormatter CreateFormatter()
    {
      return new SqlFormatter(new MySqlSyntaxParser());
    }

    public object CreateSource()
    {
      TextSource source = new TextSource();
      source.Lexer = new MySqlSyntaxParser();
      return source;
    }
  }
}
