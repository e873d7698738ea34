using VelneNo.Syntax;
using VelneNo.LanguageService;

using JallaRel.DbTools.Utils;
namespace JallaRel.DbTools
{
  /// <summary>
  /// Representing parser state (used for inner purposes)
  /// </summary>
  public enum ParserState
  {
    /// <summary>
    /// Normal state
    /// </summary>
    Normal = 0,
    /// <summary>
    /// Site of a region
    /// </summary>
    Region = 1,
    /// <summary>
    /// Site of an end region
    /// </summary>
    EndRegion = 0x2,
    /// <summary>
    /// Site of a comment
    /// </summary>
    Comment = 3
  }

  public enum CaretPlace
  {
    /// <summary>
    /// Caret position relative to a token, ordered from before it to after it.
    /// </summary>
    BeforeToken, OnTokenStart, OnToken, AfterToken, Unknown
  }
}
