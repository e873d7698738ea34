/*
 * Base for execution plans. Generate picks the SQL to explain: either the top-level statement
 * under the caret in the text editor, or the whole document SQL. It then asks the subclass for
 * plan data through GetPlanData and turns the rows into items through GetPlanItems. The items stay
 * in an internal collection exposed by count and index, and a subclass supplies the static
 * resource manager that maps plan tokens to readable descriptions.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Resources;
using System.Text;

using JallaRel.DbTools.Utils;
using VelneNo.Syntax;

namespace JallaRel.DbTools
{
  /// <summary>
  /// Base class of execution plans.
  /// </summary>
  internal abstract class ExecutionPlan : IExecutionPlan
  {
    private string sqlText;
    protected ExecutionPlanControl planControl;
    /// <summary>
    /// Static on the base, so one value is shared by every subclass; it must be set before
    /// GetDescriptionString runs, as MySqlExecutionPlan's static constructor does.
    /// </summary>
    protected static ResourceManager resourceManager;
    protected PlanItemCollection items = new PlanItemCollection();

    protected ExecutionPlan()
    {
    }

    protected abstract IDataReader GetPlanData();

    protected abstract void GetPlanItems(IDataReader reader);

    #region Properties
    public ExecutionPlanControl PlanControl
    {
      get { return planControl; }
      set { planControl = value; }
    }

    public int Count
    {
      get { return items.Count; }
    }

    public IPlanItem this[int index]
    {
      get
      {
        // An index out of range gives null instead of throwing.
        if (index > -1 && index < items.Count)
          return items[index];
        return null;
      }
    }

    protected string SqlText
    {
      get { return sqlText; }
      set { sqlText = value; }
    }

    protected IDataConnectionSupport ConnectionSupport
    {
      get { return planControl.Document.ConnectionSupport; }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Builds a resource key from the tokens. Each word gets an upper-case first letter and a
    /// lower-case rest, words are run together, tokens are joined by underscores and empty tokens
    /// are skipped. For example, ("ALL", "using where") gives "All_UsingWhere". A missing or empty
    /// resource falls back to the default description.
    /// </summary>
    public static string GetDescriptionString(params string[] tokens)
    {
      StringBuilder builder = new StringBuilder();
      foreach (string token in tokens)
      {
        if (token.Length == 0)
          continue;

        string[] words = token.Split(new char[] { ' ' });
        foreach (string word in words)
          builder.AppendFormat("{0}{1}", char.ToUpper(word[0]), word.Substring(1).ToLower());

        builder.Append('_');
      }

      string description = resourceManager.GetString(builder.ToString(0, builder.Length - 1));
      if (description != null && description != string.Empty)
        return description;

      return SR.DefaultPlanItemDescription;
    }

    public static IComponent GetBrowseComponent(IPlanItem item)
    {
      return BrowseComponentBuilder.GetBrowseComponent(SR.ExecutionPlanItem, item, item.Name);
    }

    public int Generate()
    {
      if (ConnectionSupport == null)
        return 0;

      ITextEditor editor = PlanControl.Document.Views[ConfigRes.Text].Control as ITextEditor;
      if (editor != null)
      {
        ISyntaxNode node = editor.Parser.FindNode(editor.CaretPosition, false) as ISyntaxNode;
        // Climbs until the parent is the root, so the whole top-level statement holding the caret
        // is explained, not just the clause under it.
        while (node != null && node.Parent != null && node.Parent != node.Root)
          node = node.Parent;

        // Subclasses may reject statements they cannot explain. The base accepts any statement,
        // including a null node, which then ends in the empty-text error below.
        if (!CheckPlanStatement(node, editor))
          throw new DbToolsException(SR.ExecutionPlanWrongStatement);

        SqlText = string.Empty;
        if (node != null)
          SqlText = editor.GetText(new Rectangle(node.Range.StartPoint, node.Range.Size));
      }
      else
        SqlText = PlanControl.Document.Sql;

      if (SqlText == string.Empty)
        throw new DbToolsException(SR.CannotGenerateExecutionPlan);

      // A null reader counts as no plan and leaves the existing items as they were.
      IDataReader reader = GetPlanData();
      if (reader == null)
        return 0;

      // The reader is closed only after the subclass has read it, and the count returned is
      // whatever GetPlanItems left in the collection.
      GetPlanItems(reader);
      reader.Close();
      return items.Count;
    }

    protected virtual bool CheckPlanStatement(ISyntaxNode node, ITextEditor editor)
    {
      return true;
    }
    #endregion
  }
}
