/*
 * Keeps a tree of Criterion objects flattened into DataTable rows so that a grid can show it as an
 * indented, collapsible list. LoadCriteria writes the tree depth-first, and each row holds a
 * CriterionNode with an indent level and an expand state. Every scan that finds a parent, a
 * subtree end or a sibling relies on that order. rowStartIndexInCollection maps visible positions
 * to row indices, and the public methods take visible positions and translate them through it.
 * After a structural edit, CollapseData rebuilds that map, the collapsed summaries and the Visible
 * flags, and the RowFilter is toggled so DefaultView shows only the visible rows.
 */
namespace JallaRel.DbTools.QueryBuilder{
	using System ;
	using System.Data;
	using JallaRel.DbTools.Utils ;
	using System.Collections;
	using System.Text ;
	
	
	/// <summary>
	/// Table of criterion nodes shown by the criteria editor.
	/// </summary>
	internal class CriteriaTable:DataTable
	{
		#region Private Members

		/// <summary>
		/// Holds each row's CriterionNode in column 0, which GetContent and the indexer read.
		/// </summary>
		private System.Data.DataColumn columnCriterion;
		/// <summary>
		/// Rewritten by CollapseData from the visible map; DefaultView filters on it.
		/// </summary>
		private System.Data.DataColumn columnVisible;
		/// <summary>
		/// Root of the tree; row 0 wraps it after RefreshContents or InitData.
		/// </summary>
		private JallaRel.DbTools.QueryBuilder.Criterion criterion;
		/// <summary>
		/// Row indices of the visible rows in ascending order, so entry k is the row shown at
		/// position k; entries are added only by CollapseRow.
		/// </summary>
		private ArrayList rowStartIndexInCollection;
		/// <summary>
		/// Supplies the one-line text for Closed nodes; it must be set before any node is Closed
		/// and collapsed, since UpdateCollapsible calls it without a null check.
		/// </summary>
		private SqlGenerator m_sqlGenerator;

		#endregion

		#region Constructors

		public CriteriaTable() : base("CriteriaTable")
		{
			InitializeComponent();
			columnCriterion.ColumnName = "Criterion";
			columnVisible.ColumnName = "Visible";
			rowStartIndexInCollection = new ArrayList();
		}
		#endregion

		#region Properties

		public Criterion Criterion
		{
			get { return criterion; }
			set { criterion = value; }
		}

		/// <summary>
		/// Number of visible rows
		/// </summary>
		public int RowCount
		{
			get
			{
				// Counts visible rows only, so this is smaller than Rows.Count when a Closed node
				// hides its subtree.
				return rowStartIndexInCollection.Count;
			}
		}
		public SqlGenerator SqlGenerator
		{
			get{ return m_sqlGenerator;}
			set{m_sqlGenerator=value;}
		}
		/// <summary>
		/// Takes a visible position, not a row index; GetContent is the row-index counterpart.
		/// </summary>
		internal CriterionNode this[int rowIndex]
		{
			get
			{
				return (CriterionNode)( Rows[(int)rowStartIndexInCollection[rowIndex]][0]);
			}
		}
		#endregion
		
		#region Column's declarations

		/// <summary>
		/// Initializes the columns
		/// </summary>
		private void InitializeComponent()
		{
			this.columnCriterion = new DataColumn();
			this.columnVisible = new DataColumn();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();

			// 
			// columnCriterion
			// 
			this.columnCriterion.DataType = System.Type.GetType("System.Object");
			// 
			// columnVisible
			//
			this.columnVisible.DataType = System.Type.GetType("System.Boolean");
			this.columnVisible.DefaultValue=true ;
			//
			// Add the columns to the data table
			//
			this.Columns.AddRange(new DataColumn[] {columnCriterion, 
													   columnVisible});            
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}

		#endregion

		#region Public Methods
		/// <summary>
		/// Refresh all data in Criteria table
		/// </summary>
		public void RefreshContents()
		{
			// Rebuilds every row from the root Criterion; LoadCriteria marks each group Opened, so
			// Closed states set earlier are lost.
			this.Clear();
			LoadCriteria(this.criterion,0);
			// The visible map still holds positions from before the reload, so it must be rebuilt
			// here before any position is used.
			CollapseData(0);
			this.AcceptChanges();
		}

		private CriterionNode GetContent(int rowIndex)
		{
			return (CriterionNode)this.Rows[rowIndex][0];
		}

		/// <summary>
		/// Add a compound criterion to the collection
		/// </summary>
		/// <param name="pos">Contextual Location</param>
		public void AddCompoundCriterion(int pos, int operationType)
		{
			// Negative positions clamp to 0; a position past the visible rows, which includes any
			// position on an empty table, makes this a no-op.
			if (pos < 0)
				pos = 0;
			if (pos >= this.rowStartIndexInCollection.Count)
				return;
			if (this.rowStartIndexInCollection.Count > 0)
			{
				// Converts the visible position to a row index.
				pos = (int)rowStartIndexInCollection[pos];
			}
			else
				pos = 0;
			//
			// Verify if newRow is expanded, so we collapse it !
			//
			CriterionNode newRow = GetContent(pos);
			if (newRow.ExpandState != CriterionNodeState.NoChildren && newRow.ExpandState == CriterionNodeState.Closed )
				CollapseData(pos);
			//
			// Creates new Criteria
			//
			CriterionNode criteriaLevel = new CriterionNode();
			// Turns the selected row into a group: its condition moves into a new child node one
			// level deeper, which is inserted directly after it.
			criteriaLevel.IndentLevel = newRow.IndentLevel + 1;
			//
			// Copy the rowIndex content that will be moved to the inside
			//
			criteriaLevel.Criterion.LeftExpr = newRow.Criterion.LeftExpr;
			criteriaLevel.Criterion.Relation = newRow.Criterion.Relation;
			criteriaLevel.Criterion.RightExpr = newRow.Criterion.RightExpr;
			criteriaLevel.Criterion.Criteria.LogicalOperation = newRow.Criterion.Criteria.LogicalOperation;
			// Clear rowIndex content, we are moving
			newRow.Criterion.LeftExpr = null;
			newRow.Criterion.RightExpr = null;
			// Add new content in rowIndex
			newRow.Criterion.Criteria.Add(criteriaLevel.Criterion);
			// Add to collection
			AddRow(pos+1, criteriaLevel);
			//
			// Changes operation type
			//
			switch (operationType)
			{
				// Codes 0 to 3 set the group's negation and joining operator; any other code
				// leaves the row's negation and operator as they were.
				case 0:  //antecedent - contains all
					newRow.Criterion.Negation = false;
					newRow.Criterion.Criteria.LogicalOperation = "AND";
					break;
				case 1:  //antecedent - contains any
					newRow.Criterion.Negation = false;
					newRow.Criterion.Criteria.LogicalOperation = "OR";
					break;
				case 2: //antecedent - contains not all
					newRow.Criterion.Negation = true;
					newRow.Criterion.Criteria.LogicalOperation = "OR";
					break;
				case 3: //antecedent - contains none
					newRow.Criterion.Negation = true;
					newRow.Criterion.Criteria.LogicalOperation = "AND";
					break;
			}
			this.AcceptChanges();
			//
			this.CollapseData(0);
			//
			this.DefaultView.RowFilter = "Visible = false";
			this.DefaultView.RowFilter = "Visible = true";
		}
		/// <summary>
		/// Change the root node operation type
		/// </summary>
		/// <param name="pos">Row to change</param>
		/// <param name="operationType">New operation type</param>
		public void ChangeCompoundType(int pos, int operationType)
		{
			if (pos < 0)
				pos = 0;
			if (pos >= rowStartIndexInCollection.Count)
				return;
			if (this.rowStartIndexInCollection.Count > 0)
			{
				pos = (int)rowStartIndexInCollection[pos];
			}
			else
				pos = 0;
			//
			// Verify if newRow is expanded, so we collapse it !
			//
			CriterionNode newRow = GetContent(pos);
			if (newRow.ExpandState != CriterionNodeState.NoChildren && newRow.ExpandState == CriterionNodeState.Closed )
				CollapseData(0);
			
			// A "null" operator marks a plain leaf condition, which AddCriterion creates, so only
			// groups can change type.
			if (newRow.Criterion.Criteria.LogicalOperation != "null")
			{
				switch (operationType)
				{
					case 0:  //antecedent - contains all
						newRow.Criterion.Negation = false;
						newRow.Criterion.Criteria.LogicalOperation = "AND";
						break;
					case 1:  //antecedent - contains any
						newRow.Criterion.Negation = false;
						newRow.Criterion.Criteria.LogicalOperation = "OR";
						break;
					case 2: //antecedent - contains not all
						newRow.Criterion.Negation = true;
						newRow.Criterion.Criteria.LogicalOperation = "OR";
						break;
					case 3: //antecedent - contains none
						newRow.Criterion.Negation = true;
						newRow.Criterion.Criteria.LogicalOperation = "AND";
						break;
				}
				// UpdateCollapsible takes a visible position, so the row index is mapped back with
				// IndexOf; the summary text changes only if the row is Closed.
				UpdateCollapsible(rowStartIndexInCollection.IndexOf(pos));
			}
		}


		/// <summary>
		/// Add a new criterion, expading if necessary
		/// </summary>
		/// <param name="pos">Row to add on</param>
		public int AddCriterion(int pos)
		{
			// Out-of-range positions return 0 without adding anything.
			if (pos < 0 || pos >= this.rowStartIndexInCollection.Count)
				return 0;
			if (this.rowStartIndexInCollection.Count > 0)
			{
				pos = (int)rowStartIndexInCollection[pos];
			}
			else
				pos = 0;
			CriterionNode newRow = this.GetContent(pos) ;
			// A Closed target is opened first so that the new row is visible after the rebuild.
			if ( newRow.ExpandState == CriterionNodeState.Closed )
			{
				newRow.ExpandState = CriterionNodeState.Opened;
				CollapseData(pos);
			}
			//
			int i = pos;
			CriterionNode temp;
			// When the target is a leaf, the new condition goes to its parent instead: the loop
			// walks up to the nearest earlier row with a smaller indent. Example: with indents
			// [0,1,1] and target row 2, pos ends at 0, the root.
			if (newRow.Criterion.Criteria.LogicalOperation == "null")
			{
				i = pos;
				temp = newRow;
				while (temp.IndentLevel >= newRow.IndentLevel && i > -1)
				{
					pos = i;
					temp = this.GetContent(pos);
					i--;
				}
				newRow = temp;
			}
			int insertPos =pos;
			//
			for (int j=pos+1; j < this.Rows.Count; j++)
			{
				if (newRow.IndentLevel >= this.GetContent(j).IndentLevel)
				{
					insertPos = j;
					break;
				}
			}
			// If no such row exists, the subtree runs to the end of the table and the row is
			// appended.
			if (insertPos == pos && this.Rows.Count > 0) // still not assigned
				// If last position
				insertPos = this.Rows.Count ;

			CriterionNode newCriterion = new CriterionNode();
			
			newCriterion.IndentLevel = newRow.IndentLevel+1;
			// The "null" operator marks the new node as a leaf for later AddCriterion and
			// ChangeCompoundType calls.
			newCriterion.Criterion.Criteria.LogicalOperation = "null";
			newRow.Criterion.Criteria.Add(newCriterion.Criterion);
			
			// Add to collection
			AddRow(insertPos, newCriterion);
			
			this.AcceptChanges();
			//
			CollapseData(0);
			//
			this.DefaultView.RowFilter = "Visible = false";
			this.DefaultView.RowFilter = "Visible = true";
			
			// Returns a row index in Rows, not a visible position.
			return insertPos;
		}
		/// <summary>
		/// Remove the current row
		/// </summary>
		/// <param name="pos">RowIndex</param>
		public void RemoveRow(int pos)
		{
			// The visible position is checked against the visible count before being mapped to a
			// row index.
			if (pos >= this.rowStartIndexInCollection.Count)
				return;
			pos = (int)rowStartIndexInCollection[pos];

			if (pos >= this.Rows.Count)
				return ;
			CriterionNode newRow = GetContent(pos);
			// The root row is never deleted: its criteria are cleared and every row below it is
			// removed.
			if (pos == 0)  //never remove first
			{
				this.criterion.Clear(); // clear criteria
				while(this.Rows.Count > 1)
					this.Rows.RemoveAt(1) ;
				newRow.ExpandState = CriterionNodeState.NoChildren;
			}
			else
			{
				int i = pos;
				CriterionNode parentRow = newRow;
				// Walks up from the row itself to the nearest earlier row with a smaller indent,
				// which is its parent.
				while ( parentRow.IndentLevel >= newRow.IndentLevel && i > -1)
				{
					parentRow = GetContent(i);
					i--;
				}
				//
				if (parentRow != null && parentRow != newRow) 
					parentRow .Criterion.Criteria.Remove(newRow.Criterion);
				//
				if ( newRow.ExpandState != CriterionNodeState.NoChildren)
				{
					// The first pass removes the row itself; later passes remove its descendants
					// and stop at the first row no deeper than it.
					bool first = false;
					for (i=pos; i < this.Rows.Count; )
					{
						if (newRow.IndentLevel >= GetContent(i).IndentLevel && first )
							break;
						if (!first)
							first = true;
						//

						this.Rows.RemoveAt(i) ;
					}
				}
				else
				{
					this.Rows.RemoveAt(pos) ;
					bool hasNext = false;
					if (pos < this.Rows.Count)
						hasNext = GetContent(pos).IndentLevel == newRow.IndentLevel;
					// With no sibling right after it, the parent is marked NoChildren; if an
					// earlier sibling remains, the CollapseData(0) pass below sets the parent back
					// to Opened when it reaches that sibling.
					if (parentRow.IndentLevel < newRow.IndentLevel && !hasNext)
						parentRow.ExpandState = CriterionNodeState.NoChildren;
				}
			}
			this.AcceptChanges();
			//
			CollapseData(0);
			//
			this.DefaultView.RowFilter = "Visible = false";
			this.DefaultView.RowFilter = "Visible = true";
		}
		#endregion
		
		#region Private Methods

		/// <summary>
		/// Walks rows recursively from startIndex and appends each leaf row at the current level to
		/// aux, joined by crNode's logical operation once aux has text; it returns on reaching a
		/// row shallower than the one before it.
		/// </summary>
		private void GetWhereClause(int startIndex,CriterionNode crNode,ref string aux)
		{
			CriterionNode temp = null;
			CriterionNode auxNode = crNode;
			for (int rowIndex = startIndex ; rowIndex < Rows.Count; rowIndex ++)
			{
				temp = this.GetContent(rowIndex);
				if (rowIndex == startIndex)
					auxNode = temp;
				if (auxNode.IndentLevel < temp.IndentLevel)
				{
					GetWhereClause(rowIndex, auxNode,ref aux);
				}
				if (auxNode.IndentLevel == temp.IndentLevel)
				{
					if (temp.Criterion.Criteria.Count == 0) 
					{
						if (!MiscUtils.IsEmpty(aux))
							aux += " "+crNode.Criterion.Criteria.LogicalOperation+ " ";
						aux += temp.Criterion.ToString();
					}
				}
				if (auxNode.IndentLevel > temp.IndentLevel)
					return;
				else
					auxNode = temp;
			}
		}

		/// <summary>
		/// Updates the crNode collapsed description
		/// </summary>
		/// <param name="rowIndex">CriterionNode to update</param>
		internal void UpdateCollapsible(int rowIndex)
		{
			// rowIndex is a visible position; only Closed nodes get a summary, taken from the
			// generator's criterion text with line breaks stripped so it fits one row.
			CriterionNode newRow =  this[rowIndex];

			if (newRow.ExpandState != CriterionNodeState.Closed)
				return;
			StringBuilder aux = new StringBuilder() ;
			//
			aux.Append(m_sqlGenerator.GetCriteriaText(newRow.Criterion,ClauseType.Criterion,0,false));
           //
			newRow.CollapsibleName = aux.ToString( ).Replace( "\r\n" ,"").Replace("\n","");
		}
		
		/// <summary>
		/// Update all criteria
		/// </summary>
		private void UpdateCollapsibles(int start)
		{
			// For each visible row from start, recomputes its summary and two layout values from
			// the visible rows after it.
			for (int i = start; i < this.rowStartIndexInCollection.Count; i++)
			{
				UpdateCollapsible(i);
				CriterionNode row = this[i];
				row.NestingSequence.Clear();
				//
				row.LastVisible = true;
				// NestingSequence collects each successively smaller indent found below the row,
				// and LastVisible turns false when a later visible row has the same indent before
				// any shallower one. Example: visible indents [0,1,2,1] give position 2 the
				// sequence [1] and set LastVisible false at position 1.
				int topIndent = row.IndentLevel;
				for (int j = i+1 ; j < this.rowStartIndexInCollection.Count; j++)
				{
					CriterionNode nextRow = GetContent((int)this.rowStartIndexInCollection[j]);
					if (nextRow.IndentLevel < topIndent)
					{
						row.NestingSequence.Add(nextRow.IndentLevel) ;
						topIndent = nextRow.IndentLevel;
					}
					else if (nextRow.IndentLevel == row.IndentLevel && row.IndentLevel == topIndent)
						row.LastVisible = false;
				}
			}
		}
	
		#endregion
		
		#region Expand and Collapsed members
		/// <summary>
		/// Open or closes a collapsed row
		/// </summary>
		/// <param name="start">Contextual Location</param>
		public void RowClick(int start)
		{
			// start is a visible position; rows in the NoChildren state are left unchanged.
			if (start < 0 || start >= rowStartIndexInCollection.Count)
				return ;
			CriterionNode newRow = this[start];
			if ( newRow.ExpandState == CriterionNodeState.Closed )
			{
				newRow.ExpandState = CriterionNodeState.Opened;
				// Rebuilding from 0 recomputes every row, since opening or closing shifts the
				// positions of all rows after this one.
				CollapseData(0);
				this.DefaultView.RowFilter = "Visible = false";
				this.DefaultView.RowFilter = "Visible = true";
				}
			else if(newRow.ExpandState == CriterionNodeState.Opened)
			{
				newRow.ExpandState = CriterionNodeState.Closed ;
				CollapseData(0);
				this.DefaultView.RowFilter = "Visible = false";
				this.DefaultView.RowFilter = "Visible = true";
			}
		}
		/// <summary>
		/// Collapses all content, as criterion, in table
		/// </summary>
		public void CollapseData(int start)
		{
			// Collapsed All itens
			if (start > 0 && rowStartIndexInCollection.Count-start > 0)
			{
				// Drops map entries from start onward; a start of 0, or a start at or past the
				// end, clears the whole map instead.
				rowStartIndexInCollection.RemoveRange(start,rowStartIndexInCollection.Count-start);
			}
			else
				rowStartIndexInCollection.Clear();
			int i = start;
			// CollapseRow returns the next row to visit and skips the subtrees of Closed nodes.
			while ( i < this.Rows.Count)
				i = this.CollapseRow(i);
			// Summaries and layout values read visible positions, so they must follow the map
			// rebuild.
			this.UpdateCollapsibles(start);
           // Visible
			for (i = 0; i < this.Rows.Count; i++)
				this.Rows[i]["Visible"] = false;
			
			// Every row is hidden first, and then only the rows in the map are shown again.
			for (i=0; i<rowStartIndexInCollection.Count;i++)
				this.Rows[(int)this.rowStartIndexInCollection[i]]["Visible"] = true;
		}
		/// <summary>
		/// Collapses all content, as criterion, in table
		/// </summary>
		public void CollapseData()
		{
			// Collapsed All itens
			rowStartIndexInCollection.Clear();
			// Unlike CollapseData(int), this only rebuilds the map and reapplies the filter; the
			// Visible column and the summaries keep their current values.
			for (int i=0 ;i < this.Rows.Count;)
				i = this.CollapseRow(i);
			this.DefaultView.RowFilter = "Visible = false";
			this.DefaultView.RowFilter = "Visible = true";
		}
		/// <summary>
		/// Recursive function to collapse all rows into one
		/// </summary>
		/// <param name="start"></param>
		/// <returns></returns>
		private int CollapseRow(int start)
		{
			if ( start >= this.Rows.Count)
				return start;
			// Marks the row NoChildren when the next row is not deeper or when it is the last row;
			// a row that has children keeps its state.
			int startIndent = GetContent(start).IndentLevel; 
			//
			if (start + 1 < this.Rows.Count)
			{
				if (GetContent(start+1).IndentLevel <= startIndent)
					GetContent(start).ExpandState = CriterionNodeState.NoChildren;
			}
			else
				GetContent(start).ExpandState = CriterionNodeState.NoChildren;

			bool treeClosed = GetContent(start).ExpandState == CriterionNodeState.Closed;
			//
			rowStartIndexInCollection.Add(start);
			// If the previous visible row was NoChildren but this row is deeper, that row has
			// gained a child and is set back to Opened.
			if (rowStartIndexInCollection.Count > 1)
			{
				int index = (int)rowStartIndexInCollection[rowStartIndexInCollection.Count-2];
				if (GetContent(index).ExpandState == CriterionNodeState.NoChildren && startIndent > GetContent(index).IndentLevel)
					GetContent(index).ExpandState = CriterionNodeState.Opened;
			}
			start++;
			// A Closed row hides its subtree: every following deeper row is skipped, and the
			// caller resumes at the next row that is not deeper.
			if ( treeClosed )
			{
				while(start < this.Rows.Count && 
					GetContent(start).IndentLevel > startIndent)
					start++;
				return start ;
			}
			// A following sibling is handled by recursion, while a deeper next row is returned for
			// the caller's loop. Example: indents [0,1,1,2,1] with row 2 Closed give visible rows
			// 0, 1, 2 and 4.
			if(start <this.Rows.Count && 
				GetContent(start).IndentLevel == startIndent)
				start = this.CollapseRow(start);
			//
			return start;
		}
		#endregion
		
		#region Load Members
		/// <summary>
		/// Reset table
		/// </summary>
		public void InitData()
		{
			this.Rows.Clear();
			// Resets the table to a single root row; CollapseRow then finds no next row and marks
			// it NoChildren, and the Visible column keeps its default of true.
			CriterionNode node = new CriterionNode(0,CriterionNodeState.Opened,criterion);
			AddRow(node);
			rowStartIndexInCollection.Clear();
			CollapseRow(0);
		}

		/// <summary>
		/// Add a node at end
		/// </summary>
		/// <param name="newRowContent">value to add</param>
		private void AddRow(CriterionNode newRowContent)
		{
			DataRow newRow = NewRow();
			newRow[0] = newRowContent;
			Rows.Add(newRow);
		}

		private void AddRow(int pos,CriterionNode newRowContent)
		{
			DataRow newRow = NewRow();
			newRow[0] = newRowContent;
			// Inserting shifts every later row index, so the visible map is stale until
			// CollapseData runs.
			Rows.InsertAt(newRow,pos);
		}
		
		/// <summary>
		/// AND gives the NotAll or All caption, and any other operator gives the None or Any
		/// caption, depending on Negation; null input returns null, and a space is appended to the
		/// caption.
		/// </summary>
		public static string GetHeaderString(Criterion criterion)
		{
			string value = "";
			if (criterion == null)
				return null;
			if (criterion.Criteria.LogicalOperation == "AND" )
			{
				if (criterion.Negation)
					value = QueryBuilderRes.CriteriaEditor_btNotAllCaption;
				else
					value = QueryBuilderRes.CriteriaEditor_btAllCaption;
			}
			else
				if (criterion.Negation)
				value = QueryBuilderRes.CriteriaEditor_btNoneCaption;
			else
				value = QueryBuilderRes.CriteriaEditor_btAnyCaption;
			return value+" ";
		}
		/// <summary>
		/// Transverses the crit collection and shows all criteria
		/// </summary>
		/// <param name="criterion"></param>
		public void LoadCriteria(Criterion criterion, int indentLevel)
		{
			// Rows are written parent first, with each child one indent deeper; a criterion with
			// sub-criteria starts Opened, otherwise NoChildren.
			if (criterion == null)
				return;
			CriterionNodeState newStateIndent;
			if (criterion.Criteria.Count > 0)
				newStateIndent = CriterionNodeState.Opened ;
			else 
				newStateIndent = CriterionNodeState.NoChildren ;
			CriterionNode crNode = new CriterionNode(indentLevel,newStateIndent,criterion);
		
			AddRow(crNode);
			indentLevel ++;
			if (criterion.Criteria != null)
			{
				for (int i=0; i<criterion.Criteria.Count; i++)
				{
					LoadCriteria(criterion.Criteria[i], indentLevel);
				}
			}
		}
		#endregion

		/// <summary>
		/// Expand all collapsed nodes
		/// </summary>
		public void ExpandAll()
		{
			// Changes states only; the visible map and the Visible flags change on the next
			// CollapseData call.
			for (int i = 0; i < this.Rows.Count; i++)
			{
				if (GetContent(i).ExpandState == CriterionNodeState.Closed )
					GetContent(i).ExpandState = CriterionNodeState.Opened;
			}
		}

		/// <summary>
		/// Collapse all nodes
		/// </summary>
		public void CloseAll()
		{
			// Takes effect only after CollapseData rebuilds the map; with the root closed, only
			// row 0 stays visible.
			for (int i = 0; i < this.Rows.Count; i++)
			{
				if (GetContent(i).ExpandState == CriterionNodeState.Opened )
					GetContent(i).ExpandState = CriterionNodeState.Closed;
			}
		}
	}
}
