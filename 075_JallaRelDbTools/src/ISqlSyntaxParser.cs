/*
 * Contract for a cloneable SQL parser that gives contours, tip text, token styles, breakpoint
 * checks and navigation objects.
 */
using System;
using System.Collections;
using System.Drawing;

namespace JallaRel.DbTools{

  public interface ISqlSyntaxParser : ICloneable {
    IList Contours{ get; }

    string DocumentMoniker { get; set; }

    Guid GetLanguageId(Point position);

    /// <summary>
    /// Returns the tip text and passes back its start and end positions through the out points.
    /// </summary>
    string GetTipText(int line, int column, out Point startPos, out Point endPos);

    int GetTokenStyle(int token);

    /// <summary>
    /// textSpan is passed by ref, so the call can read it and replace it.
    /// </summary>
    bool IsBreakpointValid(Point position, Guid engineId, ref Rectangle textSpan);

    INavigationProvider CreateNavigationObject();

    event EventHandler TextReparsed;
  }
}
