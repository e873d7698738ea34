/*
 * Supplies the tree pieces for a search-results view. Each found CodeCompletion is shown by its
 * full name, with its description as the tooltip. A fixed placeholder node with an empty icon
 * stands for a search with no hits. A comparer orders the results case-insensitively by full name,
 * with empty names first.
 */
using System;
using System.Collections;
using Microsoft.Win32;
using JallaRel.DbTools;
using JallaRel.DbTools.Common;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbObjects;
using JallaRel.XUtils;
using JallaRel.DbTools.IntelliSense;

namespace JallaRel.DbTools {
  internal class ObjectViewFindItemNode : ObjectViewItemNodeBase {
    #region Конструкторы

    public ObjectViewFindItemNode(CodeCompletion member)
      : base(member) {
    }
    #endregion

    #region Свойства

    public override string ToolTip {
      get { return Object.Description; }
    }

    public override string Text {
      get { return Object.FullName; }
    }
    #endregion
  }

  internal class ObjectViewCodeFindNoResultsNode : Node {
    /// <summary>
    /// Passes a null object to the base, since the node carries only fixed text and an icon.
    /// </summary>
    public ObjectViewCodeFindNoResultsNode()
      : base(null) {
    }

    public override string Text {
      get { return "Search found no results"; }
    }

    public override int IconIndex {
      get { return (int)ICodeCompletionSupportImageIndex.CDF_Empty; }
    }
  }

  // Реализует интерфейс IComparer для объектов CodeCompletion.
  internal sealed class ObjectViewFindHierarchyComparer : IComparer {
    #region Интерфейс IComparer

    public int Compare(object x, object y) {
      CodeCompletion xCodeCompletion = x as CodeCompletion;
      CodeCompletion yCodeCompletion = y as CodeCompletion;

      string xText = xCodeCompletion.FullName;
      string yText = yCodeCompletion.FullName;

      // Null and empty names count as equal and sort before any named item, so an empty name
      // against "Emp" gives -1.
      if (xText == null || xText == String.Empty) {
        if (yText == null || yText == String.Empty) {
          return 0;
        }

        return -1;
      }

      if (yText == null || yText == String.Empty) {
        if (xText == null || xText == String.Empty) {
          return 0;
        }

        return 1;
      }

      // The final argument makes the compare ignore case, so "EMP" against "emp" gives 0 and "abc"
      // against "ABD" is negative.
      return String.Compare(xText, yText, true);
    }
    #endregion
  }
}
