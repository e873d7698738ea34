using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Text;

namespace JallaRel.Common.Vs
{
  /// <summary>
  /// Helpers of the DataSet Manager's tool windows and of the data drop.
  /// </summary>
  internal static class ToolWindowHelper
  {
    private static readonly Hashtable allowedToolWindows = new Hashtable();

    /// <summary>
    /// A component name for the host's container made from baseName: characters that can't stand in an identifier
    /// become '_', and a number is added while the name is taken ("OrdersLink", "OrdersLink1", ...).
    /// </summary>
    internal static string UniqueComponentName(IDesignerHost host, string baseName)
    {
      StringBuilder sb = new StringBuilder(baseName.Length);
      foreach (char c in baseName)
        sb.Append(char.IsLetterOrDigit(c) || c == '_' ? c : '_');
      if (sb.Length == 0 || char.IsDigit(sb[0]))
        sb.Insert(0, '_');
      string name = sb.ToString();
      string result = name;
      for (int i = 1; host.Container.Components[result] != null; i++)
        result = name + i.ToString();
      return result;
    }

    /// <summary>
    /// Splits a lookup expression "Parent.Column" or "Parent(Relation).Column" into the parent column and the
    /// relation (null when the expression names none); strParent is null when the expression is not such a lookup.
    /// </summary>
    internal static void SplitParentLookup(string expression, out string strParent, out string strRelation)
    {
      strParent = null;
      strRelation = null;
      if (expression == null)
        return;
      string text = expression.Trim();
      if (!text.StartsWith("Parent", StringComparison.OrdinalIgnoreCase))
        return;
      text = text.Substring("Parent".Length).TrimStart();
      if (text.StartsWith("("))
      {
        int close = text.IndexOf(')');
        if (close < 0)
          return;
        strRelation = Unquote(text.Substring(1, close - 1));
        text = text.Substring(close + 1).TrimStart();
      }
      if (!text.StartsWith(".") || text.Length == 1)
      {
        strRelation = null;
        return;
      }
      strParent = Unquote(text.Substring(1));
    }

    private static string Unquote(string name)
    {
      name = name.Trim();
      if (name.Length > 1 && (name[0] == '[' && name[name.Length - 1] == ']' || name[0] == '`' && name[name.Length - 1] == '`'))
        name = name.Substring(1, name.Length - 2);
      return name;
    }

    /// <summary>
    /// Forgets which tool windows may show the property browser.
    /// </summary>
    internal static void AllowPropertyBrowser()
    {
      allowedToolWindows.Clear();
    }

    /// <summary>
    /// Records whether the tool window toolWindow may show the property browser.
    /// </summary>
    internal static void AllowPropertyBrowser(Guid toolWindow, bool allow)
    {
      allowedToolWindows[toolWindow] = allow;
    }
  }
}
