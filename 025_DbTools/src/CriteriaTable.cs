/*
 * Presents a tree of Criterion objects as a flat DataTable for a grid. Each row holds a
 * CriteriaNode in its first column, and rows are laid out in pre-order, so a node's descendants
 * follow it at higher levels. Each node's JoinKind serves as its display state: Inner for an
 * expanded parent, LeftOuter for a collapsed one, RightOuter for a row with nothing beneath it.
 * The editing methods take positions among visible rows and translate them through visibleRows
 * into row indices. They edit the Criterion tree and the rows together, then mostly call
 * ShowRowsFrom to recompute visibility and re-apply the DefaultView filter on the Visible column.
 */
using JallaRel.DbTools.QueryBuilder;
using System;
using System.Data;
using System.Collections;

internal class CriteriaTable : DataTable
{
    /// <summary>
    /// Column 0. NodeAt, AppendRow and InsertRow read and write it by ordinal, so it must stay the
    /// first column added.
    /// </summary>
    private DataColumn criterionColumn;
    /// <summary>
    /// ShowRowsFrom rewrites this column and DefaultView filters on it. New rows default to true
    /// until that rewrite.
    /// </summary>
    private DataColumn visibleColumn;
    private Criterion rootCriterion;
    /// <summary>
    /// Holds the row indices of the rows currently shown, in ascending row order. A public index
    /// argument is usually a position in this list, not a row index.
    /// </summary>
    private ArrayList visibleRows;
    /// <summary>
    /// Must be set before any collapsed row is refreshed, because RefreshRowText calls it for those
    /// rows.
    /// </summary>
    private SqlGenerator generator;

    private void InitializeColumns()
    {
        this.criterionColumn = new DataColumn();
        this.visibleColumn = new DataColumn();
        this.BeginInit();
        this.criterionColumn.DataType = typeof(object);
        this.visibleColumn.DataType = typeof(bool);
        this.visibleColumn.DefaultValue = true;
        this.Columns.AddRange(new DataColumn[] { this.criterionColumn, this.visibleColumn});
        this.EndInit();
    }

    public CriteriaTable() : base("CriteriaTable")
    {
        this.InitializeColumns();
        this.criterionColumn.ColumnName = "Criterion";
        this.visibleColumn.ColumnName = "Visible";
        this.visibleRows = new ArrayList();
    }

    public Criterion RootCriterion
    {
        get
        {
            return this.rootCriterion;
        }
        set
        {
            this.rootCriterion = value;
        }
    }

    /// <summary>
    /// Rows are regenerated from rootCriterion and then committed, so they all end up in the
    /// Unchanged state.
    /// </summary>
    public void Rebuild()
    {
        this.Clear();
        this.AddCriterionRows(this.rootCriterion, 0);
        this.ShowRowsFrom(0);
        this.AcceptChanges();
    }

    private CriteriaNode NodeAt(int rowIndex)
    {
        // Column 0 holds the CriteriaNode that AppendRow or InsertRow placed there.
        return (CriteriaNode) this.Rows[rowIndex][0];
    }

    /// <summary>
    /// Sets the connector of the node at a visible position. Operation 0 gives AND, 1 gives OR, 2
    /// gives negated OR and 3 gives negated AND, which GetConnectorLabel shows as all, any, none
    /// and not all; any other value leaves the connector unchanged.
    /// </summary>
    public void SetRowOperator(int index, int operation)
    {
        if (index < 0)
        {
            index = 0;
        }
        if (index >= this.visibleRows.Count)
        {
            return;
        }
        if (this.visibleRows.Count > 0)
        {
            // Translates the visible position into a row index.
            index = (int) this.visibleRows[index];
        }
        else
        {
            index = 0;
        }
        CriteriaNode node = this.NodeAt(index);
        // The first test is implied by the second, so this only reacts to LeftOuter (collapsed)
        // nodes, recomputing visibility from the first row.
        if (node.GetKind() != JoinKind.RightOuter && node.GetKind() == JoinKind.LeftOuter)
        {
            this.ShowRowsFrom(0);
        }
        // Rows created by AddChildRow carry the literal "null" operation and are excluded here.
        if (node.GetCriterion().Criteria.LogicalOperation != "null")
        {
            int op = operation;
            switch (op)
            {
                case 0:
                    node.GetCriterion().Negation = false;
                    node.GetCriterion().Criteria.LogicalOperation = "AND";
                    break;
                case 1:
                    node.GetCriterion().Negation = false;
                    node.GetCriterion().Criteria.LogicalOperation = "OR";
                    break;
                case 2:
                    node.GetCriterion().Negation = true;
                    node.GetCriterion().Criteria.LogicalOperation = "OR";
                    break;
                case 3:
                    node.GetCriterion().Negation = true;
                    node.GetCriterion().Criteria.LogicalOperation = "AND";
                    break;
            }
            // index is now a row index, so IndexOf maps it back to the visible position that
            // RefreshRowText expects; the text changes only if the node is collapsed.
            this.RefreshRowText(this.visibleRows.IndexOf(index));
        }
    }

    /// <summary>
    /// Turns the condition at a visible position into a group. Its expressions, relation and
    /// connector move into a new child criterion one level deeper, which is appended to its
    /// Criteria. The original then takes the connector chosen by operation, using the same codes as
    /// SetRowOperator.
    /// </summary>
    public void SplitRow(int index, int operation)
    {
        if (index < 0)
        {
            index = 0;
        }
        if (index >= this.visibleRows.Count)
        {
            return;
        }
        if (this.visibleRows.Count > 0)
        {
            index = (int) this.visibleRows[index];
        }
        else
        {
            index = 0;
        }
        CriteriaNode j8Temp = this.NodeAt(index);
        if (j8Temp.GetKind() != JoinKind.RightOuter && j8Temp.GetKind() == JoinKind.LeftOuter)
        {
            this.ShowRowsFrom(index);
        }
        CriteriaNode expNode = new CriteriaNode();
        expNode.SetLevel(j8Temp.GetLevel() + 1);
        expNode.GetCriterion().LeftExpr = j8Temp.GetCriterion().LeftExpr;
        expNode.GetCriterion().Relation = j8Temp.GetCriterion().Relation;
        expNode.GetCriterion().RightExpr = j8Temp.GetCriterion().RightExpr;
        expNode.GetCriterion().Criteria.LogicalOperation = j8Temp.GetCriterion().Criteria.LogicalOperation;

        // Clearing both sides means the original no longer carries a condition of its own.
        j8Temp.GetCriterion().LeftExpr = null;
        j8Temp.GetCriterion().RightExpr = null;
        j8Temp.GetCriterion().Criteria.Add(expNode.GetCriterion());

        // The new row is inserted directly below the original, so it sits inside that node's
        // subtree in the pre-order layout.
        this.InsertRow(index + 1, expNode);
        int op = operation;
        switch (op)
        {
            case 0:
                j8Temp.GetCriterion().Negation = false;
                j8Temp.GetCriterion().Criteria.LogicalOperation = "AND";
                break;
            case 1:
                j8Temp.GetCriterion().Negation = false;
                j8Temp.GetCriterion().Criteria.LogicalOperation = "OR";
                break;
            case 2:
                j8Temp.GetCriterion().Negation = true;
                j8Temp.GetCriterion().Criteria.LogicalOperation = "OR";
                break;
            case 3:
                j8Temp.GetCriterion().Negation = true;
                j8Temp.GetCriterion().Criteria.LogicalOperation = "AND";
                break;
        }
        this.AcceptChanges();
        this.ShowRowsFrom(0);
        // Switching the filter away and back makes DefaultView re-apply it to the rewritten
        // Visible flags.
        this.DefaultView.RowFilter = "Visible = false";
        this.DefaultView.RowFilter = "Visible = true";
    }

    /// <summary>
    /// Adds an empty child criterion with operation "null" and returns its row index, not its
    /// visible position. An out-of-range position returns 0 and changes nothing.
    /// </summary>
    public int AddChildRow(int index)
    {
        if (index < 0 || index >= this.visibleRows.Count)
        {
            return 0;
        }
        if (this.visibleRows.Count > 0)
        {
            index = (int) this.visibleRows[index];
        }
        else
        {
            index = 0;
        }

        CriteriaNode expNode = this.NodeAt(index);
        // A collapsed target is expanded first so that the new row becomes visible.
        if (expNode.GetKind() == JoinKind.LeftOuter)
        {
            expNode.SetKind(JoinKind.Inner);
            this.ShowRowsFrom(index);
        }
        // A "null" node gets a sibling instead of a child. The loop walks upward to the nearest
        // earlier row with a smaller level, which is its parent. For example, with levels [0,1,1]
        // and row 2, the walk passes row 1 and stops at row 0, so index becomes 0.
        if (expNode.GetCriterion().Criteria.LogicalOperation == "null")
        {
            int n = index;
            CriteriaNode str = expNode;
            for (; str.GetLevel() >= expNode.GetLevel() && n > -1; str = this.NodeAt(index))
            {
                index = n;
                n--;
            }
            expNode = str;
        }

        // The child goes after the parent's whole subtree, which ends at the first later row at
        // the parent's level or above. For example, levels [0,1,2,1] with the parent at row 1 give
        // RowIndex 3; if no such row exists, the child is appended at the end.
        int RowIndex = index;
        for (int NextRow = index + 1; NextRow < Rows.Count; NextRow++)
        {
            if (expNode.GetLevel() >= this.NodeAt(NextRow).GetLevel())
            {
                RowIndex = NextRow;
                break;
            }
        }
        if (RowIndex == index && Rows.Count > 0)
        {
            RowIndex = Rows.Count;
        }

        CriteriaNode n2 = new CriteriaNode();
        n2.SetLevel(expNode.GetLevel() + 1);
        n2.GetCriterion().Criteria.LogicalOperation = "null";
        // It is added last to the parent's Criteria, matching its place as the last row of that
        // subtree.
        expNode.GetCriterion().Criteria.Add(n2.GetCriterion());
        this.InsertRow(RowIndex, n2);
        this.AcceptChanges();
        this.ShowRowsFrom(0);
        this.DefaultView.RowFilter = "Visible = false";
        this.DefaultView.RowFilter = "Visible = true";
        return RowIndex;
    }

    /// <summary>
    /// Removes the row at a visible position together with its subtree and detaches its Criterion
    /// from the parent. Removing row 0 instead empties the root criterion and keeps its row as a
    /// leaf.
    /// </summary>
    public void RemoveRow(int index)
    {
        if (index < this.visibleRows.Count)
        {
            index = (int) this.visibleRows[index];
            if (index < this.Rows.Count)
            {
                CriteriaNode expNode = this.NodeAt(index);
                if (index == 0)
                {
                    this.rootCriterion.Clear();
                    while (this.Rows.Count > 1)
                    {
                        this.Rows.RemoveAt(1);
                    }
                    expNode.SetKind(JoinKind.RightOuter);
                }
                else
                {
                    /* Remove criterion node from placement in the criteria tree and 
                     * remove all his children */
                    int n = index;
                    // The loop walks back to the nearest earlier row with a smaller level, which
                    // is the parent. For example, levels [0,1,2] and row 2 stop at row 1.
                    CriteriaNode str = expNode;
                    for (; str.GetLevel() >= expNode.GetLevel() && n > -1; str = this.NodeAt(n), n--)
                    {
                    }
                    if (str != null)
                    {
                        if (str != expNode)
                        {
                            str.GetCriterion().Criteria.Remove(expNode.GetCriterion());
                        }
                    }
                    // A parent row, expanded or collapsed, is deleted along with every following
                    // deeper row. The first pass always removes the node itself, and the loop
                    // stops at the first later row at its level or above.
                    if (expNode.GetKind() != JoinKind.RightOuter)
                    {
                        bool IsFirstChild = false;
                        int RowIndex = index;
                        while (RowIndex < this.Rows.Count)
                        {
                            if (expNode.GetLevel() >= this.NodeAt(RowIndex).GetLevel())
                            {
                                if (IsFirstChild)
                                    break;
                            }
                            if (!IsFirstChild)
                            {
                                IsFirstChild = true;
                            }
                            this.Rows.RemoveAt(RowIndex);
                        }
                    }
                    else
                    {
                        // A leaf occupies a single row.
                        this.Rows.RemoveAt(index);

                        bool IsLastChild = false;
                        /* Verify if another criterion follows at the same level */
                        if (index < this.Rows.Count)
                        {
                            IsLastChild = (this.NodeAt(index).GetLevel() == expNode.GetLevel());
                        }

                        // If no sibling at the same level follows, the parent is marked as a leaf.
                        // ShowRowsFrom below turns a visible parent back to Inner if a child row
                        // still follows it.
                        if (str.GetLevel() < expNode.GetLevel() && !IsLastChild)
                        {
                            str.SetKind(JoinKind.RightOuter);
                        }
                    }
                }
                this.AcceptChanges();
                this.ShowRowsFrom(0);
                this.DefaultView.RowFilter = "Visible = false";
                this.DefaultView.RowFilter = "Visible = true";
            }
        }
    }

    public int VisibleCount
    {
        get
        {
            return this.visibleRows.Count;
        }
    }

    public SqlGenerator Generator
    {
        get
        {
            return this.generator;
        }
        set
        {
            this.generator = value;
        }
    }

    /// <summary>
    /// Only collapsed rows get text: the generator's criterion text for the whole group, flattened
    /// to one line. index is a visible position.
    /// </summary>
    internal void RefreshRowText(int index)
    {
        CriteriaNode j8Temp = this.GetNode(index);
        if (j8Temp.GetKind() == JoinKind.LeftOuter)
        {
            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
            strBuilder.Append(this.generator.GetCriteriaText(j8Temp.GetCriterion(), ClauseType.Criterion, 0, false));
            j8Temp.SetText(strBuilder.ToString().Replace("\r\n", "").Replace("\n", ""));
        }
    }

    /// <summary>
    /// For each visible row from startIndex, records ClosingLevels, the levels at which later
    /// visible rows step back up. It also sets LastSibling, which stays true unless another visible
    /// row at the same level follows before any shallower one. For example, with visible levels
    /// [0,1,2,1], the level-2 row gets ClosingLevels [1] and stays last, while the first level-1
    /// row is not last.
    /// </summary>
    private void UpdateRowInfo(int startIndex)
    {
        for (int RowIndex = startIndex; RowIndex < this.visibleRows.Count; RowIndex++)
        {
            this.RefreshRowText(RowIndex);

            CriteriaNode expNode = this.GetNode(RowIndex);
            expNode.GetClosingLevels().Clear();
            expNode.SetLastSibling(true);
            int exprLevel = expNode.GetLevel();

            for (int NextRow = RowIndex + 1; NextRow < this.visibleRows.Count; NextRow++)
            {
                CriteriaNode linkNode = this.NodeAt((int) this.visibleRows[NextRow]);
                if (linkNode.GetLevel() < exprLevel)
                {
                    expNode.GetClosingLevels().Add(linkNode.GetLevel());
                    exprLevel = linkNode.GetLevel();
                }
                else if (linkNode.GetLevel() == expNode.GetLevel() && expNode.GetLevel() == exprLevel)
                {
                    expNode.SetLastSibling(false);
                }
            }
        }
    }

    /// <summary>
    /// Flips a visible row between expanded and collapsed. A leaf row is left as it is and nothing
    /// is refreshed.
    /// </summary>
    public void ToggleExpanded(int index)
    {
        if (index < 0 || index >= this.visibleRows.Count)
        {
            return;
        }

        CriteriaNode parentNode = this.GetNode(index);
        if (parentNode.GetKind() == JoinKind.LeftOuter)
        {
            parentNode.SetKind(JoinKind.Inner);
            this.ShowRowsFrom(0);
            this.DefaultView.RowFilter = "Visible = false";
            this.DefaultView.RowFilter = "Visible = true";
            return;
        }
        else if (parentNode.GetKind() == JoinKind.Inner)
        {
            parentNode.SetKind(JoinKind.LeftOuter);
            this.ShowRowsFrom(0);
            this.DefaultView.RowFilter = "Visible = false";
            this.DefaultView.RowFilter = "Visible = true";
        }
    }

    /// <summary>
    /// Recomputes which rows are shown and writes the Visible column. startIndex is used both as a
    /// position in visibleRows to trim and as the row index to collect from; the two agree when it
    /// is 0.
    /// </summary>
    public void ShowRowsFrom(int startIndex)
    {
        if (startIndex > 0 && (this.visibleRows.Count - startIndex) > 0)
        {
            this.visibleRows.RemoveRange(startIndex, this.visibleRows.Count - startIndex);
        }
        else
        {
            this.visibleRows.Clear();
        }

        // Each CollectVisibleRows call returns the next row to process, skipping rows under
        // collapsed nodes.
        for (int RowIndex = startIndex; RowIndex < this.Rows.Count; RowIndex = this.CollectVisibleRows(RowIndex))
        {
        }

        this.UpdateRowInfo(startIndex);
        
        // Every row is reset to hidden before the visible ones are set, so rows under collapsed
        // nodes end up hidden.
        for (int n = 0; n < this.Rows.Count; n++)
        {
            this.Rows[n]["Visible"] = false;
        }

        for (int n = 0; n < this.visibleRows.Count; n++)
        {
            this.Rows[(int) this.visibleRows[n]]["Visible"] = true;
        }
    }

    /// <summary>
    /// Rebuilds visibleRows from the first row without refreshing row text, sibling info or the
    /// Visible column, then re-applies the filter.
    /// </summary>
    public void ShowNodesOnly()
    {
        this.visibleRows.Clear();

        for (int RowIndex = 0; RowIndex < this.Rows.Count; RowIndex = this.CollectVisibleRows(RowIndex))
        {
        }
        this.DefaultView.RowFilter = "Visible = false";
        this.DefaultView.RowFilter = "Visible = true";
    }

    /// <summary>
    /// Adds rowIndex to visibleRows, corrects node kinds, and returns the next row index to
    /// examine.
    /// </summary>
    private int CollectVisibleRows(int rowIndex)
    {
        if (rowIndex >= this.Rows.Count)
        {
            return rowIndex;
        }
        
        int exprLevel = NodeAt(rowIndex).GetLevel();
        // A row with no deeper row directly after it is a leaf.
        if ((rowIndex + 1) < this.Rows.Count)
        {
            CriteriaNode linkNode = this.NodeAt(rowIndex + 1);
            if (linkNode.GetLevel() <= exprLevel)
            {
                NodeAt(rowIndex).SetKind(JoinKind.RightOuter);
            }
        }
        else
        {
            NodeAt(rowIndex).SetKind(JoinKind.RightOuter);
        }

        bool isHandle = this.NodeAt(rowIndex).GetKind() == JoinKind.LeftOuter;

        this.visibleRows.Add(rowIndex);
        // The previous visible row may have been taken as a leaf. If a deeper row follows it, it
        // has children, so it becomes expanded.
        if (this.visibleRows.Count > 1)
        {
            int n = (int) visibleRows[visibleRows.Count - 2];
            CriteriaNode criteriaNode = this.NodeAt(n);

            if (criteriaNode.GetKind() == JoinKind.RightOuter && exprLevel > criteriaNode.GetLevel())
            {
                criteriaNode.SetKind(JoinKind.Inner);
            }
        }

        rowIndex++;

        // A collapsed row hides its subtree, so every following deeper row is skipped. Otherwise,
        // recursion collects a directly following sibling at the same level, and deeper rows are
        // left to the caller's loop. For example, with levels [0,1,2,1] and row 1 collapsed, row 1
        // is added, row 2 is skipped, and 3 is returned.
        if (isHandle)
        {
            while (rowIndex < Rows.Count && this.NodeAt(rowIndex).GetLevel() > exprLevel)
            {
                rowIndex++;
            }
        }
        else
        {
            if (rowIndex < Rows.Count && this.NodeAt(rowIndex).GetLevel() == exprLevel)
            {
                rowIndex = CollectVisibleRows(rowIndex);
            }
        }
        return rowIndex;
    }

    /// <summary>
    /// index is a visible position.
    /// </summary>
    internal CriteriaNode GetNode(int index)
    {
        return this.NodeAt((int)this.visibleRows[index]);
    }

    /// <summary>
    /// Replaces all rows with a single root row, which CollectVisibleRows then marks as a leaf
    /// because no row follows it. The root Criterion's own criteria are not cleared.
    /// </summary>
    public void ResetRows()
    {
        this.Rows.Clear();
        CriteriaNode expNode = new CriteriaNode(0, JoinKind.Inner, this.rootCriterion);
        this.AppendRow(expNode);
        this.visibleRows.Clear();
        this.CollectVisibleRows(0);
    }

    private void AppendRow(CriteriaNode node)
    {
        DataRow row = this.NewRow();
        row[0] = node;
        this.Rows.Add(row);
    }

    /// <summary>
    /// Like AppendRow, the new row takes the default Visible value of true until the next
    /// ShowRowsFrom.
    /// </summary>
    private void InsertRow(int rowIndex, CriteriaNode node)
    {
        DataRow row = this.NewRow();
        row[0] = node;
        this.Rows.InsertAt(row, rowIndex);
    }

    /// <summary>
    /// Maps the connector to a caption. AND gives the not-all caption when negated and the all
    /// caption otherwise; anything else gives the none or any caption. A space is appended, and
    /// null input returns null.
    /// </summary>
    public static string GetConnectorLabel(Criterion criterion)
    {
        string str = "";
        if (criterion == null)
        {
            return null;
        }
        if (criterion.Criteria.LogicalOperation == "AND")
        {
            if (criterion.Negation)
            {
                str = EditorStrings.CriteriaNotAllCaption();
            }
            else
            {
                str = EditorStrings.CriteriaAllCaption();
            }
        }
        else if (criterion.Negation)
        {
            str = EditorStrings.CriteriaNoneCaption();
        }
        else
        {
            str = EditorStrings.CriteriaAnyCaption();
        }
        return (str + ' ');
    }

    /// <summary>
    /// Appends the criterion and then, recursively, each child one level deeper, producing the
    /// pre-order layout the other methods rely on. Groups start expanded and childless criteria
    /// start as leaves.
    /// </summary>
    public void AddCriterionRows(Criterion criterion, int level)
    {
        if (criterion == null)
        {
            return;
        }
        JoinKind booleanExpression;
        if (criterion.Criteria.Count > 0)
        {
            booleanExpression = JoinKind.Inner;
        }
        else
        {
            booleanExpression = JoinKind.RightOuter;
        }
        CriteriaNode expNode = new CriteriaNode(level, booleanExpression, criterion);
        this.AppendRow(expNode);
        level++;

        if (criterion.Criteria != null)
        {
            for (int n = 0; n < criterion.Criteria.Count; n++)
            {
                this.AddCriterionRows(criterion.Criteria[n], level);
            }
        }
    }

    /// <summary>
    /// Only the kinds change; visibleRows and the Visible column stay as they were until
    /// ShowRowsFrom runs.
    /// </summary>
    public void ExpandAll()
    {
        for (int RowIndex = 0; RowIndex < this.Rows.Count; RowIndex++)
        {
            if (this.NodeAt(RowIndex).GetKind() == JoinKind.LeftOuter)
            {
                this.NodeAt(RowIndex).SetKind(JoinKind.Inner);
            }
        }
    }

    /// <summary>
    /// As with ExpandAll, nothing shown changes until ShowRowsFrom runs.
    /// </summary>
    public void CollapseAll()
    {
        for (int RowIndex = 0; RowIndex < this.Rows.Count; RowIndex++)
        {
            if (this.NodeAt(RowIndex).GetKind() == JoinKind.Inner)
            {
                this.NodeAt(RowIndex).SetKind(JoinKind.LeftOuter);
            }
        }
    }
}
