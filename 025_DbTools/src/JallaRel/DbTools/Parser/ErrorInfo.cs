#region Using directives


#endregion

namespace JallaRel.DbTools.Parser {
/// <summary>
/// The ErrorInfo class provides information on a syntax error in the text being analyzed.
/// </summary>
public class ErrorInfo {
  protected string errorString;
  /// <summary>
  /// -1 means no error; any value of 0 or more counts as an error by HasError.
  /// </summary>
  protected int errorPosition=-1;

  internal void SetError(int errorPosition, string errorString) {
    this.errorString = errorString;
    this.errorPosition = errorPosition;
  }

  /// <summary>
  /// Determines whether an error occurred in the parsed text.
  /// </summary>
  public bool HasError() {
    // Depends only on the position, so an error with position 0 is still reported.
    return errorPosition>=0;
  }

  internal void ClearError() {
    errorString = null;
    errorPosition=-1;
  }

  /// <summary>
  /// An error described in the ErrorInfo object.
  /// </summary>
  public string ErrorString {
    get { return errorString;}
  }

  /// <summary>The position in the parsed text in which the error occurred.</summary>
  public int ErrorPosition {
    get { return errorPosition;}
  }
}
}
