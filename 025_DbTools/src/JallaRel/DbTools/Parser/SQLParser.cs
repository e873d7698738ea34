/*
 * Turns the parse tree built by the LL1Parser base into a SelectStatement model: FROM items,
 * select list, INTO targets, WHERE and HAVING criteria trees, joins, GROUP BY and ORDER BY.
 * AnalyzeParsingTree works through the clauses in a fixed order and hands each subtree to the
 * CreateParseStruct dispatcher, which picks a handler by ClauseType. Handlers can replace the
 * target object and clause type through ref parameters, so child nodes fill in whatever model
 * object their parent just created. Column and table names are resolved against the statement's
 * FROM list, and FROM items are described through the shared IDataConnectionSupport. Once the
 * clauses are built, join criteria are redistributed between joins and WHERE, and ORDER BY and
 * GROUP BY entries are linked to select-list items.
 */
using System;
using System.Collections.Generic;
using JallaRel.Common;
using JallaRel.DbTools.QueryBuilder;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Utils;
using System.Data;
using JallaRel.DbTools;
using JallaRel.DbTools.Interfaces;
using JallaRel.DbTools.CommonRes;

namespace JallaRel.DbTools.Parser
{
    /// <summary>
    /// Subclasses add dialect-specific behaviour by overriding InitNonterminals,
    /// CreateSpecificCompoundExpression and CreateSpecificCondition; everything else is shared.
    /// </summary>
    public abstract class SqlParser : LL1Parser
    {
        /// <summary>
        /// Pending NOT from the last ntNot node seen by the criterion handler. The next OR group,
        /// AND group or condition created takes it as Negation and clears it, so a NOT applies only
        /// to the node that follows it. Two NOTs in a row cancel out because each one toggles the
        /// flag.
        /// </summary>
        private bool negation;
        /// <summary>
        /// Grammar symbols looked up by name in InitNonterminals. Handlers compare
        /// ParsingNode.Symbol against these fields with == to decide which construct a node is.
        /// </summary>
        protected Nonterminal ntExpressionList;
        protected Nonterminal ntColumn;
        protected Nonterminal ntAlias;
        protected Nonterminal ntCompoundExpression;
        protected Nonterminal ntSimpleExpression;
        protected Nonterminal ntAggregateFunction;
        protected Nonterminal ntFunction;
        protected Nonterminal ntFunctionCountAll;
        protected Nonterminal ntArithmeticalOperand;
        protected Nonterminal ntVariableExpression;
        protected Nonterminal ntSelectList;
        protected Nonterminal ntSelectListItem;
        protected Nonterminal ntAllTablesCols;
        protected Nonterminal ntAllTableCols;
        protected Nonterminal ntInto;
        protected Nonterminal ntIntoList;
        protected Nonterminal ntIntoListItem;
        protected Nonterminal ntIntoModifier;
        protected Nonterminal ntIntoOption;
        protected Nonterminal ntTable;
        protected Nonterminal ntTableName;
        protected Nonterminal ntJoinExpression;
        protected Nonterminal ntJoinCondition;
        protected Nonterminal ntLeftJoin;
        protected Nonterminal ntRightJoin;
        protected Nonterminal ntCondition;
        protected Nonterminal ntCompareCondition;
        protected Nonterminal ntExistsCondition;
        protected Nonterminal ntRangeCondition;
        protected Nonterminal ntBtw_Expression;
        protected Nonterminal ntMembershipCondition;
        protected Nonterminal ntNullCondition;
        protected Nonterminal ntLikeCondition;
        protected Nonterminal ntWhereClause;
        protected Nonterminal ntLogicalExpression;
        protected Nonterminal ntOr_expression;
        protected Nonterminal ntNot;
        protected Nonterminal ntAnd_expression;
        protected Nonterminal ntGroupByClause;
        protected Nonterminal ntHavingClause;
        protected Nonterminal ntOrderByClause;
        protected Nonterminal ntOrderByItems;
        protected Nonterminal ntOrderByItem;
        protected Nonterminal ntSortOption;
        protected Nonterminal ntDistinct;
        protected Nonterminal ntFromClause;
        protected Nonterminal ntSubquery;
        protected Nonterminal ntName;
        protected Nonterminal ntSelectListOptions;
        protected Nonterminal ntCrossJoin;
        protected Nonterminal ntJoin;
        protected Nonterminal ntBetweenExpression;
        protected Nonterminal ntLikeExpression;
        protected Nonterminal ntInExpression;
        protected Nonterminal ntString;
        /// <summary>
        /// Static, so it is shared by every SqlParser instance: setting ConnectionSupport on one
        /// parser changes what all of them use to describe FROM tables.
        /// </summary>
        protected static IDataConnectionSupport connectionSupport;
        /// <summary>
        /// Model that AnalyzeParsingTree fills in. It must be assigned through SelectStatement
        /// before analysis, because Clear and the analysis dereference it directly.
        /// </summary>
        protected SelectStatement mainSelect;

        ///<summary>Default constructor</summary>
		public SqlParser()
		{
            // A virtual call from the constructor, so an override runs before any subclass
            // constructor body. Overrides must therefore not depend on fields that a subclass
            // constructor sets.
            InitNonterminals();
		}                
       
        /// <summary>
        /// Exposes the parsed model only when parsing succeeded.
        /// </summary>
        public SelectStatement SelectStatement 
        {
            get 
            {
                // errorInfo belongs to the base parser. If it reports an error, callers get null
                // instead of a half-built statement.
                if (!errorInfo.HasError())
                {
                    return mainSelect;
                }
                else
                {
                    return null;
                }
            }
            set 
            {
                // A null assignment is ignored, so the previously set statement stays in place.
                if (value != null)
                {
                    mainSelect = value;
                }
            }
        }      
              
        public IDataConnectionSupport ConnectionSupport
        {
            get { return connectionSupport; }
            set             
            {
                connectionSupport = value;
            }
        }

        /// <summary>
        /// Binds every nt field to its grammar entry. The field names do not always match the
        /// grammar names: ntTableName is "schema_object" and ntTable is "aliased_object". Keep
        /// these pairs in mind when comparing symbols.
        /// </summary>
        protected virtual void InitNonterminals()
		{
            ntName = Grammar.Nonterminals["name"];
            ntAlias = Grammar.Nonterminals["alias"];

            ntTableName = Grammar.Nonterminals["schema_object"];
            ntCompoundExpression = Grammar.Nonterminals["compound_expression"];
            ntSimpleExpression = Grammar.Nonterminals["simple_expression"];
            ntColumn = Grammar.Nonterminals["column"];
            ntAggregateFunction = Grammar.Nonterminals["aggregate_function"];
            ntExpressionList = Grammar.Nonterminals["expression_list"];
            ntFunction = Grammar.Nonterminals["function"];
            ntFunctionCountAll = Grammar.Nonterminals["count_all"];
            ntArithmeticalOperand = Grammar.Nonterminals["arithmetical_operand"];
            ntVariableExpression = Grammar.Nonterminals["variable_expression"];
            
            ntSelectListOptions = Grammar.Nonterminals["select_list_options"];
            ntSelectList = Grammar.Nonterminals["select_list"];
            ntSelectListItem = Grammar.Nonterminals["select_list_item"];
            ntAllTablesCols = Grammar.Nonterminals["all_tables_cols"];
            ntAllTableCols = Grammar.Nonterminals["all_table_cols"];  
            ntDistinct = Grammar.Nonterminals["distinct_option"];

            ntInto = Grammar.Nonterminals["into_clause"];
            ntIntoList = Grammar.Nonterminals["into_list"];
            ntIntoListItem = Grammar.Nonterminals["into_param"];
            ntIntoModifier = Grammar.Nonterminals["into_clause_modifier"];
            ntIntoOption = Grammar.Nonterminals["into_clause_option"];

            ntFromClause = Grammar.Nonterminals["from_clause"];
            ntTable = Grammar.Nonterminals["aliased_object"];

            ntJoinExpression = Grammar.Nonterminals["join_expression"];
            ntJoinCondition = Grammar.Nonterminals["join_condition"];
            ntLeftJoin = Grammar.Nonterminals["left_join"];
            ntRightJoin = Grammar.Nonterminals["right_join"];
            ntCrossJoin = Grammar.Nonterminals["cross_join"];
            ntJoin = Grammar.Nonterminals["cross_or_inner_join"];

            ntCondition = Grammar.Nonterminals["condition"];
            ntCompareCondition = Grammar.Nonterminals["simple_comparison_condition"];
            ntExistsCondition = Grammar.Nonterminals["EXISTS_condition"];
            ntMembershipCondition = Grammar.Nonterminals["membership_condition"];
            ntRangeCondition = Grammar.Nonterminals["range_condition"];
            ntBtw_Expression = Grammar.Nonterminals["btw_expression"];
            ntNullCondition = Grammar.Nonterminals["NULL_condition"];
            ntLikeCondition = Grammar.Nonterminals["LIKE_condition"];

            ntBetweenExpression = Grammar.Nonterminals["between_expression"];
            ntLikeExpression = Grammar.Nonterminals["like_expression"];
            ntInExpression = Grammar.Nonterminals["in_expression"];     
       
            ntWhereClause = Grammar.Nonterminals["where_clause"];
            ntLogicalExpression = Grammar.Nonterminals["logical_expression"];
            ntOr_expression = Grammar.Nonterminals["or_expression"];
            ntNot = Grammar.Nonterminals["not"];            
            ntAnd_expression = Grammar.Nonterminals["and_expression"];
            
            ntGroupByClause = Grammar.Nonterminals["group_by_clause"];
            ntHavingClause = Grammar.Nonterminals["having_clause"];
            ntOrderByClause = Grammar.Nonterminals["order_by_clause"];
            ntOrderByItems = Grammar.Nonterminals["order_by_items"];
            ntOrderByItem = Grammar.Nonterminals["order_by_item"];
            ntSortOption = Grammar.Nonterminals["sort_option"];
                      
            ntSubquery = Grammar.Nonterminals["subquery"];      
			ntString = Grammar.Nonterminals["string"];
		}

        /// <summary>
        /// Central dispatcher. It chooses a handler from the current clause type. A handler returns
        /// whether the dispatcher should still walk the node's children, and it can replace command
        /// and currenttype so that the children are built into a new object under a new clause
        /// type. For example, a select_list_item node arriving as Select switches the context to a
        /// fresh SelectListItem, so its children go to the SelectListItem handler.
        /// </summary>
        protected void CreateParseStruct(ParsingNode currentitem, object command,
            ClauseType currenttype, SelectStatement currentSelectStatement)
        {
            bool createchilds = true;
            // Node text is extracted from the source string on demand, only the first time the
            // node is visited, so handlers can rely on currentitem.Text.
            if (currentitem.Text == String.Empty)
            {
                currentitem.ExtractText(originalString, tokens);
            }
            switch (currenttype)
            {
                case ClauseType.Select:
                    createchilds = CreateParseStruct_Select(currentitem, ref command, ref currenttype, currentSelectStatement);
                    break;

                case ClauseType.SelectListItem:
                    createchilds = CreateParseStruct_SelectListItem(currentitem, ref command, ref currenttype, currentSelectStatement);
                    break;

                case ClauseType.Into:
                    createchilds = CreateParseStruct_Into(currentitem, ref command, ref currenttype, currentSelectStatement);
                    break;

                case ClauseType.Join:
                    createchilds = CreateParseStruct_Join(currentitem, ref command, ref currenttype, currentSelectStatement);
                    break;

                // WHERE, HAVING, join conditions (FromList) and nested criteria all build the same
                // CriterionCollection shape, so one handler serves them all. That handler always
                // returns false and recurses on its own.
                case ClauseType.Criterion:
                case ClauseType.Where:
                case ClauseType.Having:
                case ClauseType.FromList:
                    createchilds = CreateParseStruct_Criterion(currentitem, command, ref currenttype, currentSelectStatement);
                    break;

                case ClauseType.GroupBy:
                    // The handler starts at the expression_list directly under the GROUP BY node.
                    // If that node is missing, createchilds stays true and each child is
                    // dispatched again as GroupBy, repeating the search one level lower.
                    ParsingNode exprNode = FindNode(ntExpressionList, currentitem, 1);
                    if (exprNode != null)
                    {
                        createchilds = CreateParseStruct_GroupByList(exprNode, ref command, ref currenttype, currentSelectStatement);
                    }                    
                    break;

                case ClauseType.OrderBy:                    
                    // Same pattern as GROUP BY, but it starts at order_by_items.
                    ParsingNode orderNode = FindNode(ntOrderByItems, currentitem, 1);
                    if (orderNode != null)
                    {
                        createchilds = CreateParseStruct_OrderByList(orderNode, ref command, ref currenttype, currentSelectStatement);
                    }
                    break;
            }

            // Each child receives the possibly replaced command and clause type. Sibling nodes
            // after this one still see the values this call received, because the parameters are
            // passed by value here.
            if (createchilds)
            {
                for (int i = 0; i < currentitem.ChildItemList.Count; i++)
                {
                    CreateParseStruct(currentitem.ChildItemList[i], command, currenttype, currentSelectStatement);
                }
            }
        }

        /// <summary>
        /// Base-class hook. It resets the main statement, then analyses the whole tree from the
        /// root.
        /// </summary>
        protected override void AnalyzeParsingTree()
        {
            // Clears earlier results so that a repeated analysis does not add items twice.
            Clear();
            this.AnalyzeParsingTree(rootNode, mainSelect);
        }

        /// <summary>
        /// Also called for subqueries with a fresh SelectStatement, so it uses only the select
        /// passed in and never mainSelect.
        /// </summary>
        private void AnalyzeParsingTree(ParsingNode node, SelectStatement select)
        {            
            ParsingNode fromNode = null;

            // create FromList
            fromNode = FindNode(ntFromClause, node, 2);
            // FROM is built first on purpose: the select list, conditions, GROUP BY and ORDER BY
            // all resolve column names through select.FromList, and DescribeColumn finds nothing
            // until the FROM items exist.
            if (fromNode != null)
            {
                CreateParseStruct(fromNode, select, ClauseType.Select, select);
            }            

            // create SelectList            
            fromNode = FindNode(ntSelectListOptions, node, 2);
            if (fromNode != null)
            {
                // DISTINCT is detected only by an ntDistinct node within four levels under
                // select_list_options. Otherwise Distinct is set to false.
                select.Distinct = FindNode(ntDistinct, fromNode, 4) != null;
            }

            // The select list is dispatched as Select. That handler creates a SelectListItem for
            // each select_list_item node and expands ntAllTablesCols into "*" items.
            fromNode = FindNode(ntSelectList, node, 2);
            if (fromNode != null)
            {
                CreateParseStruct(fromNode, select, ClauseType.Select, select);
            }            

            //create Into list            	
	        fromNode = FindNode(ntInto, node, 2);
	        if (fromNode != null)
	        { 		        
		        // INTO targets go into select.Into, which the Into handler treats as an
		        // IntoClauseItemCollection.
		        CreateParseStruct(fromNode, select.Into, ClauseType.Into, select);                
	        }

            // where, having clauses

	        fromNode = FindNode(ntWhereClause, node, 2);
	        if (fromNode != null)
	        {
		        // Only the logical_expression under WHERE is dispatched, so the criteria tree
		        // starts directly at the OR/AND/condition nodes.
		        fromNode = FindNode(ntLogicalExpression, fromNode, 2);
		        CreateParseStruct(fromNode, select.Where.Criteria, ClauseType.Where, select);                
	        }

	        fromNode = FindNode(ntHavingClause, node, 2);
	        if (fromNode != null)
	        {
		        fromNode = FindNode(ntLogicalExpression, fromNode, 2);
		        CreateParseStruct(fromNode, select.Having.Criteria, ClauseType.Having, select);                
	        }
						          		
	        fromNode = FindNode(ntGroupByClause, node, 2);
	        if (fromNode != null) 
	        {		        
		        // GROUP BY entries are collected as OrderByItem objects in GroupByList, the same
		        // type ORDER BY uses.
		        CreateParseStruct(fromNode, select.GroupByList, ClauseType.GroupBy, select);			
	        }

	        fromNode = FindNode(ntOrderByClause, node, 2);
	        if (fromNode != null)
	        {		        
		        CreateParseStruct(fromNode, select.OrderByList, ClauseType.OrderBy, select);
	        }

            // transforming conditions to joins
            for (int i = 0; i < select.Joins.Count; i++)
            {
                // First pass over join criteria. Each ON clause was stored as one Criterion
                // wrapping a sub-collection. A wrapper that holds an AND group, or a single
                // condition with no operator, is replaced by its children. Anything else goes to
                // WHERE. Children are appended at the end and Count is read again on each pass, so
                // nested groups get unwrapped in turn.
                for (int j = 0; j < select.Joins[i].Criteria.Count; j++)
                {                    
                    Criterion c = select.Joins[i].Criteria[j];
                    c.Normalize();
                    c.Normalize();
                    // Only composite criteria that hold sub-criteria are unwrapped. A leaf with a
                    // left/right expression stays as it is.
                    if (c.Criteria.Count > 0) 
                    {
                         // The entry is removed before its children are appended, and j is stepped
                         // back, so the entry that moves into slot j is not skipped.
                         select.Joins[i].Criteria.RemoveAt(j);
                         j--;
                         // Example: ON a.id = b.id AND a.k = b.k yields an AND group, and both
                         // comparisons become criteria of this join. ON a.id = b.id OR a.k = b.k
                         // cannot be split into separate join conditions.
                         if (((c.Criteria.LogicalOperation == "AND") ||
                              ((c.Criteria.LogicalOperation == String.Empty) &&
                               (c.Criteria.Count == 1))))
                         {
                            select.Joins[i].Criteria.AddRange(c.Criteria);                            
                         }                         
                         else
                         {
                            // An OR group cannot be split into join criteria; it goes to WHERE.
                            select.Where.Criteria.AddAndCondition(c);
                         }
                    }
                }
            }

            // Second pass. Each join keeps only comparisons between columns of its own two tables.
            // Other conditions are moved to WHERE or to the join for the pair of tables they
            // actually use.
            for (int i = 0; i < select.Joins.Count; i++)
            {
                Join join = select.Joins[i];
                for (int j = 0; j < join.Criteria.Count; j++)
                {
                    Criterion criterion = join.Criteria[j];
                    // A side that is not a resolved column, such as the literal in ON a.x = 5,
                    // means this is a filter and not a join link, so it is moved to WHERE.
                    if (((criterion.LeftExpr != null) && (criterion.LeftExpr.Column == null)) ||
                        ((criterion.RightExpr != null) && (criterion.RightExpr.Column == null)))
                    {
                        select.Where.Criteria.AddAndCondition(criterion);
                        join.Criteria.RemoveAt(j);
                        j--;
                    }                    
                    else if ((criterion.LeftExpr != null) &&
                        (criterion.RightExpr != null))
                    {
                        // The criterion connects two columns, but neither orientation matches this
                        // join's LeftTable/RightTable pair. Example: FROM a JOIN b ON a.id = c.aid
                        // puts a.id = c.aid under the join between a and c.
                        if (((join.LeftTable != criterion.LeftExpr.FromListItem) ||
                             (join.RightTable != criterion.RightExpr.FromListItem)) &&
                            ((join.RightTable != criterion.LeftExpr.FromListItem) ||
                             (join.LeftTable != criterion.RightExpr.FromListItem)))
                        {
                            // An existing join between the two FROM items is reused if Joins.Find
                            // returns one. Otherwise a new AND join is created and appended, and
                            // this loop reaches it later.
                            Join newjoin = select.Joins.Find(criterion.LeftExpr.FromListItem, criterion.RightExpr.FromListItem);
                            if (newjoin == null)
                            {
                                newjoin = new Join();
                                newjoin.Criteria.LogicalOperation = "AND";
                                newjoin.LeftTable = criterion.LeftExpr.FromListItem;
                                newjoin.RightTable = criterion.RightExpr.FromListItem;
                                // The new join takes the outer-join flags of the join the
                                // condition came from.
                                newjoin.UnMatchedLeft = join.UnMatchedLeft;
                                newjoin.UnMatchedRight = join.UnMatchedRight;
                                select.Joins.Add(newjoin);
                            }
                            newjoin.Criteria.Add(criterion);
                            join.Criteria.RemoveAt(j);
                            j--;
                        }
                    }
                }
                // A join whose criteria were all moved away is dropped, and i is stepped back so
                // the next join is not skipped.
                if (join.Criteria.Count == 0)
                {
                    select.Joins.RemoveAt(i);
                    i--;
                }
            }

            // WHERE and HAVING are normalized, passed to AddJoinCondition as Criterion, and
            // normalized again. The criteria moved out of the joins above take part in this step.
            if (select.Where.Criteria != null)
            {
                select.Where.Normalize();
                select.AddJoinCondition(select.Where, ClauseType.Criterion);                
                select.Where.Normalize();
            }

            if (select.Having.Criteria != null)
            {
                select.Having.Normalize();
                select.AddJoinCondition(select.Having, ClauseType.Criterion);                
                select.Having.Normalize();
            }

            // linking OrderBy with SelectList
            for (int i = 0; i < select.OrderByList.Count; i++)
            {
                // ORDER BY entries that did not resolve to a table column are matched against the
                // select list: by 1-based position when the text is numeric, otherwise by
                // select-list name.
                if (select.OrderByList[i].Expression.FromListItem == null)
                {
                    // Numeric text is treated as a position. Example: ORDER BY 2 becomes index 1,
                    // the second select-list item.
                    if (JallaRel.Common.Utils.IsNumber(select.OrderByList[i].Expression.Text))
                    {
                        int colnum;
                        try
                        {
                            // Any numeric text that IsNumber accepts but int.Parse rejects is
                            // reported as a ParserException naming that text.
                            colnum = int.Parse(select.OrderByList[i].Expression.Text) - 1;
                        }
                        catch
                        {
                            throw new ParserException(1, String.Format(ErrorsRes.SqlParser_NonIntegerOrderByIndex, select.OrderByList[i].Expression.Text));
                        }
                        // Positions outside 1..SelectList.Count leave the entry unlinked without
                        // an error.
                        if ((colnum >= 0) && (colnum < select.SelectList.Count))
                        {
                            select.OrderByList[i].SelectListItem = select.SelectList[colnum];
                            select.SelectList[colnum].OrderByItem = select.OrderByList[i];
                            if (select.SelectList[colnum].Expression.IsSimple == false)
                            {
                                // For a computed item the expression text becomes the item's
                                // alias, or its position when there is no alias. Example: ORDER BY
                                // 2 on COUNT(*) AS cnt gives the text cnt; without the alias it
                                // stays "2".
                                select.OrderByList[i].Expression.Text = GetTextForOrderExpression(select, select.SelectList[colnum]);
                            }
                        }
                    }
                    else
                    {
                        // SelectList.Find by text. When it finds an item, the entry and the item
                        // are linked in both directions.
                        SelectListItem item = select.SelectList.Find(select.OrderByList[i].Expression.Text);
                        if (item != null)
                        {
                            item.OrderByItem = select.OrderByList[i];
                            select.OrderByList[i].SelectListItem = item;
                            if (item.Expression.IsSimple == false)
                            {
                                select.OrderByList[i].Expression.Text = GetTextForOrderExpression(select, item);
                            }
                        }
                    }
                }
                else
                {
                    // Column-resolved entries are linked to the select-list item showing the same
                    // FROM item and column, if there is one.
                    SelectListItem item = select.SelectList.Find(select.OrderByList[i].Expression.FromListItem,
                                                                   select.OrderByList[i].Expression.Column);
                    if (item != null)
                    {
                        item.OrderByItem = select.OrderByList[i];
                        select.OrderByList[i].SelectListItem = item;
                    }
                }
            }
       
            // linking GroupBy with SelectList
            for (int i = 0; i < select.GroupByList.Count; i++)
            {
                // GROUP BY linking follows the same rules as ORDER BY: numeric positions, text
                // lookup, then column lookup. It sets GroupByItem instead of OrderByItem.
                if (select.GroupByList[i].Expression.FromListItem == null)
                {
                    if (JallaRel.Common.Utils.IsNumber(select.GroupByList[i].Expression.Text))
                    {
                        int colnum;
                        try
                        {
                            colnum = int.Parse(select.GroupByList[i].Expression.Text) - 1;
                        }
                        catch
                        {
                            throw new ParserException(1, String.Format(ErrorsRes.SqlParser_NonIntegerGroupByIndex, select.GroupByList[i].Expression.Text));
                        }
                        if ((colnum >= 0) && (colnum < select.SelectList.Count))
                        {
                            select.GroupByList[i].SelectListItem = select.SelectList[colnum];
                            select.SelectList[colnum].GroupByItem = select.GroupByList[i];
                            if (select.SelectList[colnum].Expression.IsSimple == false)
                            {
                                // GROUP BY also uses GetTextForOrderExpression, so computed items
                                // are named by alias or 1-based position here too.
                                select.GroupByList[i].Expression.Text = GetTextForOrderExpression(select, select.SelectList[colnum]);
                            }
                        }
                    }
                    else
                    {
                        SelectListItem item = select.SelectList.Find(select.GroupByList[i].Expression.Text);
                        if (item != null)
                        {
                            item.GroupByItem = select.GroupByList[i];
                            select.GroupByList[i].SelectListItem = item;
                            if (item.Expression.IsSimple == false)
                            {
                                select.GroupByList[i].Expression.Text = GetTextForOrderExpression(select, item);
                            }
                        }
                    }
                }
                else
                {
                    SelectListItem item = select.SelectList.Find(select.GroupByList[i].Expression.FromListItem,
                                                                   select.GroupByList[i].Expression.Column);
                    if (item != null)
                    {
                        item.GroupByItem = select.GroupByList[i];
                        select.GroupByList[i].SelectListItem = item;
                    }
                }
            }
        }

        /// <summary>
        /// Resets only mainSelect. Subquery statements are created fresh for each analysis.
        /// </summary>
        protected void Clear()
        {
            mainSelect.Clear();
        }

        /// <summary>
        /// Handles nodes reached under the FROM and select-list subtrees. Table and join nodes are
        /// processed completely here and return false. A select_list_item node switches the context
        /// and returns true so that its children are built into the new item.
        /// </summary>
        private bool CreateParseStruct_Select(ParsingNode currentitem, ref object command,
            ref ClauseType currenttype, SelectStatement currentSelectStatement)
        {
            SelectStatement cmd = command as SelectStatement;
            // Each aliased_object becomes a FromListItem. The context switches to FromListItem,
            // and that is what makes GetFromListItemTable describe the table through
            // ConnectionSupport and not look it up in the FROM list.
            if (currentitem.Symbol == ntTable)
            {
                FromListItem fromitem = new FromListItem();
                cmd.FromList.Add(fromitem);
                command = fromitem;
                currenttype = ClauseType.FromListItem;
                
                // A FROM entry is either a schema_object name or, failing that, a subquery.
                ParsingNode tableName = FindNode(ntTableName, currentitem, 1);
                if (tableName == null)
                {
                    tableName = FindNode(ntSubquery, currentitem, 1);
                }                
                if (tableName != null)
                {
                    CreateParseStruct_FromListItem(tableName, ref command,
                        ref currenttype, currentSelectStatement);
                }
                ParsingNode fromAlias = FindNode(ntAlias, currentitem, 1);
                if (fromAlias != null)
                {
                    // The last child of the alias node holds the alias text.
                    fromitem.Alias = fromAlias.ChildItemList[fromAlias.ChildItemList.Count - 1].Text;                    
                }

                // Returning false keeps the dispatcher from walking the table's children a second
                // time.
                return false;
            }

            if (currentitem.Symbol == ntAllTablesCols)
            {
                // When the node sits directly under select_list, a single "*" item is added that
                // is not bound to any FROM item, and the loop stops after the first entry.
                // Otherwise each FROM item gets its own bound "*" item. An empty FROM list adds
                // nothing.
                bool all = currentitem.ParentItem.Symbol == ntSelectList;
                foreach (FromListItem item in cmd.FromList)
                {
                    SelectListItem selitem = new SelectListItem();
                    CreetaAllAllTablesColsItem(item, selitem, all);
                    cmd.SelectList.Add(selitem);
                    if (all)
                    {
                        break;
                    }
                }                
                return false;
            }

            // The new item becomes the command and the clause type changes, so the children of
            // this node are handled by CreateParseStruct_SelectListItem.
            if (currentitem.Symbol == ntSelectListItem)
            {                                
                SelectListItem selitem = new SelectListItem();                
                cmd.SelectList.Add(selitem);
                command = selitem;
                currenttype = ClauseType.SelectListItem;
                return true;
            }

            // The join node's children are handled in order: child 0 sets the join kind, child 1
            // is the right table, and the remaining children are ON conditions or further nodes.
            if (currentitem.Symbol == ntJoinExpression)
            {
                // The left table is the first aliased_object found anywhere under the join's
                // parent, searched without a depth limit.
                ParsingNode leftntTable = FindNode(ntTable, currentitem.ParentItem);
                if (leftntTable == null)
                {
                    throw new ParserException(1, ErrorsRes.SqlParser_UnresolvedLeftTable);
                }
                string leftTableName = null;
                // A one-child aliased_object is an unaliased name, so its full text is used. With
                // two children the alias is the last child. Any other shape cannot be resolved.
                if (leftntTable.ChildItemList.Count == 1)
                {
                    leftTableName = leftntTable.ExtractText(originalString, tokens);
                }
                else if (leftntTable.ChildItemList.Count == 2)
                {
                    leftTableName = leftntTable.ChildItemList[leftntTable.ChildItemList.Count - 1].Text;                    
                }
                else
                {
                    throw new ParserException(1, ErrorsRes.SqlParser_UnresolvedLeftTable);
                }
                
                Join join = new Join();
                join.Criteria.LogicalOperation = "AND";
                // The owner prefix is removed after the last dot, for example dbo.orders becomes
                // orders, before the FROM list lookup. A leading dot (pos 0) is left as it is.
                int pos = leftTableName.LastIndexOf('.');
                if (pos > 0)
                {
                    leftTableName = leftTableName.Substring(pos + 1, leftTableName.Length - pos - 1);
                }
                
                join.LeftTable = cmd.FromList[leftTableName];
                // The join-kind node is dispatched as Join so the outer-join flags can be set on
                // the new Join.
                CreateParseStruct(currentitem.ChildItemList[0].ChildItemList[0],
	                join, ClauseType.Join, currentSelectStatement);

                // The right table has to be added to the FROM list through the normal Select path
                // before it is looked up by name below.
                CreateParseStruct(currentitem.ChildItemList[1],
                    command, currenttype, currentSelectStatement);

                // The right table is searched only within child 1, with the same one-child or
                // two-child naming rules as the left side.
                ParsingNode rightntTable = FindNode(ntTable, currentitem.ChildItemList[1]);
                if (rightntTable == null)
                {
                    throw new ParserException(1, ErrorsRes.SqlParser_UnresolvedRightTable);
                }
                string rightTableName = null;
                if (rightntTable.ChildItemList.Count == 1)
                {
                    rightTableName = rightntTable.ExtractText(originalString, tokens);
                }
                else if (rightntTable.ChildItemList.Count == 2)
                {
                    rightTableName = rightntTable.ChildItemList[rightntTable.ChildItemList.Count - 1].Text;
                }
                else
                {
                    throw new ParserException(1, ErrorsRes.SqlParser_UnresolvedRightTable);
                }
                
                pos = rightTableName.LastIndexOf('.');
                if (pos > 0)
                {
                    rightTableName = rightTableName.Substring(pos + 1, rightTableName.Length - pos - 1);
                }
                join.RightTable = cmd.FromList[rightTableName];

                // Each join_condition gets its own AND Criterion. Its sub-collection is filled as
                // FromList criteria and later flattened by the passes in AnalyzeParsingTree.
                for (int i = 2; i < currentitem.ChildItemList.Count; i++)
                {
                    if (currentitem.ChildItemList[i].Symbol == ntJoinCondition)
                    {
                        Criterion crit = new Criterion();
                        crit.Criteria.LogicalOperation = "AND";
                        join.Criteria.Add(crit);
                        CreateParseStruct(currentitem.ChildItemList[i],
                            crit.Criteria, ClauseType.FromList, currentSelectStatement);
                    }
                    else
                    {
                        CreateParseStruct(currentitem.ChildItemList[i],
                            command, currenttype, currentSelectStatement);
                    }
                }
                // The join is added only after its tables and conditions are set.
                cmd.Joins.Add(join);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Fills one SelectListItem. Handled nodes set create to false. Otherwise the method
        /// recurses into the children with the same item, and the last child's result is returned.
        /// </summary>
        private bool CreateParseStruct_SelectListItem(ParsingNode currentitem, ref object command,
            ref ClauseType currenttype, SelectStatement currentSelectStatement)
        {
            bool create = true;
            SelectListItem cmd = command as SelectListItem;
            // t.* is bound to the FROM item found by the schema_object text. If there is no such
            // node, the item is null and the "*" stays unbound.
            if (currentitem.Symbol == ntAllTableCols)
            {
                ParsingNode table = FindNode(ntTableName, currentitem, 1);
                FromListItem item = null;
                if (table != null)
                {                    
                    item = currentSelectStatement.FromList[table.Text];
                }
                CreetaAllAllTablesColsItem(item, cmd, false);
                return false;
            }

            if (currentitem.Symbol == ntCompoundExpression)
            {
                Expression exp = new Expression();
                cmd.Expression = exp;

                // HasFunction looks for aggregate_function as the only child along a chain of up
                // to three single-child levels. A direct aggregate is stored as function plus
                // argument instead of being walked as a general expression.
                ParsingNode aggregateFunction = HasFunction(ntAggregateFunction, currentitem, 3);
                if (aggregateFunction != null)
                {
                    // Ordinary aggregate: child 0 gives the function name and child 2 the argument
                    // text, which is resolved to a column using the FromList clause type.
                    if (aggregateFunction.ChildItemList[0].Symbol != ntFunctionCountAll)
                    {
                        exp.Function = aggregateFunction.ChildItemList[0].Text;
                        IDbTable table;
                        FromListItem item;
                        exp.Column = DescribeColumn(aggregateFunction.ChildItemList[2].Text,
                            ClauseType.FromList, out table, currentSelectStatement, -1, out item);
                        if (exp.Column != null)
                        {
                            exp.FromListItem = item;
                        }
                        exp.Text = aggregateFunction.ChildItemList[2].Text;                        
                        create = false;
                    }
                    else
                    {
                        // count_all: the function name and argument text come from child 0's own
                        // children 0 and 2.
                        exp.Function = aggregateFunction.ChildItemList[0].ChildItemList[0].Text;
                        exp.Text = aggregateFunction.ChildItemList[0].ChildItemList[2].Text;                        
                        create = false;                        
                    }
                }
                else
                {
                    CreateCompoundExpression(currentitem, ref exp, currentSelectStatement);
                }
                // A compound expression is always consumed completely here, so its children are
                // not revisited.
                create = false;
            }

            if (currentitem.Symbol == ntLogicalExpression)
            {
                // A logical expression that is just a single-child chain down to a compound
                // expression is left to the recursion. Any other logical expression, such as a
                // comparison, is stored as raw text.
                if (!IsColumn(currentitem))
                {
                    Expression exp = new Expression();
                    cmd.Expression = exp;
                    exp.Text = currentitem.Text;
                    create = false;
                }                
            }
            
            // The alias comes from a name node or, if there is none, a string node within two
            // levels. If neither is found, the children are still walked.
            if (currentitem.Symbol == ntAlias)
            {
                ParsingNode alias = FindNode(ntName, currentitem, 2);
                if(alias == null)
                {
                    alias = FindNode(ntString, currentitem, 2);
                }
                if (alias != null)
                {
                    cmd.Alias = alias.Text;
                    create = false;
                }
            }

            if (create)
            {
                for (int i = 0; i < currentitem.ChildItemList.Count; i++)
                {
                    create = CreateParseStruct_SelectListItem(currentitem.ChildItemList[i],
                            ref command, ref currenttype, currentSelectStatement);
                }
            }
            return create;
        }

        /// <summary>
        /// Fills one FromListItem from its name, alias or subquery node. Handled nodes return
        /// false.
        /// </summary>
        private bool CreateParseStruct_FromListItem(ParsingNode currentitem, ref object command,
            ref ClauseType currenttype, SelectStatement currentSelectStatement)
        {            
            FromListItem cmd = command as FromListItem;

            // GeneratedAlias defaults to the written name when there is no alias, and is replaced
            // by the described table's Name once one is found.
            if (currentitem.Symbol == ntTableName)
            {
                cmd.TableName = currentitem.Text;
                if(MiscUtils.IsEmpty(cmd.Alias))
                {
                    cmd.GeneratedAlias = cmd.TableName;
                }                
                FromListItem fromListItem = null;                                    
                // currenttype is FromListItem here, so GetFromListItemTable asks ConnectionSupport
                // to describe the object, and an unknown name raises a ParserException.
                cmd.Table = GetFromListItemTable(cmd.TableName, currenttype, currentSelectStatement, out fromListItem, currentitem.Token.StartPosition);                
                if (cmd.Table != null)
                {
                    cmd.GeneratedAlias = cmd.Table.Name;
                }
                return false;
            }

            // The alias must contain a schema_object. If it does not, the error position is taken
            // from the token at the node's start.
            if (currentitem.Symbol == ntAlias)
            {
                ParsingNode fromText = FindNode(ntTableName, currentitem, 2);                
                if (fromText == null)
                {
                    throw new ParserException(tokens[currentitem.StartPosition].StartPosition, ErrorsRes.SqlParser_UnresolvedAlias);
                }
                cmd.Alias = fromText.ExtractText(originalString, tokens);                
                return false;
            }
                       
            // A derived table is analysed recursively into its own SelectStatement and exposed as
            // a synthetic table.
            if (currentitem.Symbol == ntSubquery)
            {
                SelectStatement subquery = new SelectStatement();
                cmd.SelectQuery = subquery;
                AnalyzeParsingTree(currentitem, subquery);
                // The subquery must have at least one FROM item with a described table, because
                // its columns form the synthetic table.
                if((subquery.FromList.Count == 0) || (subquery.FromList[0].Table == null))
                {
                    throw new ParserException(0, ErrorsRes.FailedToParseSubquery);
                }
                // The synthetic table is a clone of the first FROM table, with clones of every
                // column of the remaining FROM tables appended. Example: a subquery over a (2
                // columns) and b (3 columns) yields 5 columns.
                IDbTable dbTable = (IDbTable)subquery.FromList[0].Table.Clone();
                for (int i = 1; i < subquery.FromList.Count; i++)
                {
                    IDbTable table = subquery.FromList[i].Table;
                    for (int j = 0; j < table.Columns.Count; j++)
                    {
                        dbTable.Columns.Add((IDbColumn)table.Columns[j].Clone());
                    }
                }
                
                // The alias is the first table's name joined by "_" to the node's Name. It is set
                // before the table is renamed to the subquery text and the owner is cleared.
                cmd.GeneratedAlias = dbTable.Name + "_" + currentitem.Name;
                cmd.Alias = cmd.GeneratedAlias;
                dbTable.Name = currentitem.Text;
                dbTable.Owner = "";
                cmd.Table = dbTable;
                return false;
            }            
            return true;
        }

        /// <summary>
        /// Copies the INTO modifier, option and target names into the IntoClauseItemCollection.
        /// Always returns false, since the whole INTO subtree is handled here.
        /// </summary>
        private bool CreateParseStruct_Into(ParsingNode currentitem, ref object command,
            ref ClauseType currenttype, SelectStatement currentSelectStatement)
        {
            IntoClauseItemCollection cmd = command as IntoClauseItemCollection;
            ParsingNode node = null;
            if (currentitem.Symbol == ntInto)
            {   
                node = FindNode(ntIntoModifier, currentitem);
                if (node != null)
                {
                    cmd.Modifier = node.Text;
                }
                node = FindNode(ntIntoOption, currentitem);
                if (node != null)
                {
                    cmd.Option = node.Text;
                }

                // Into lists are nested. Each pass searches for the next into_list below the
                // previous one, adds the into_param text under it, and stops when no deeper list
                // exists.
                ParsingNode cur = currentitem;
	            while(true)
	            {
		            cur = FindNode(ntIntoList, cur);
		            if (cur == null)
			            break;                    
                    ParsingNode item = FindNode(ntIntoListItem, cur);
                    if (item != null)
                    {
                        cmd.Add(item.Text);
                    }                    
                }
            }
            return false;
        }
        /// <summary>
        /// Translates the join-kind node into the UnMatchedLeft/UnMatchedRight flags. CROSS sets
        /// both.
        /// </summary>
        private bool CreateParseStruct_Join(ParsingNode currentitem, ref object command,
            ref ClauseType currenttype, SelectStatement currentSelectStatement)
        {
            Join cmd = command as Join;
            if (currentitem.Symbol == ntRightJoin)
            {
                cmd.UnMatchedRight = true;
                return false;
            }
            if (currentitem.Symbol == ntLeftJoin)
            {
                cmd.UnMatchedLeft = true;
                return false;
            }

            if (currentitem.Symbol == ntCrossJoin)
            {
                cmd.UnMatchedLeft = true;
                cmd.UnMatchedRight = true;
                return false;
            }

            // For cross_or_inner_join, a sibling of the parent named cross_or_inner_join_content
            // marks a plain inner join, and the flags stay false. Without it both flags are set,
            // the same as CROSS.
            if (currentitem.Symbol == ntJoin)
            {
                ParsingNodeCollection nodes = currentitem.ParentItem.ParentItem.ChildItemList;
                foreach(ParsingNode node in nodes)
                {
                    if(node.Name == "cross_or_inner_join_content")
                    {
                        return false;
                    }
                }
                cmd.UnMatchedLeft = true;
                cmd.UnMatchedRight = true;
                return false;
            }
            return false;
        }        
                
        /// <summary>
        /// Builds the criteria tree. OR and AND nodes become nested Criterion groups, condition
        /// nodes become leaves, and NOT nodes toggle the pending negation. It recurses itself and
        /// always returns false, so the dispatcher never revisits the children.
        /// </summary>
        private bool CreateParseStruct_Criterion(ParsingNode currentitem, object command,
            ref ClauseType currenttype, SelectStatement currentSelectStatement)
        {
            bool create = true;
            CriterionCollection cmd = command as CriterionCollection;
            
            // The group is added and its Criteria collection becomes the command, so all
            // descendants are added inside this group.
            if (currentitem.Symbol == ntOr_expression)
            {
                Criterion newcriterion = new Criterion();
                cmd.Add(newcriterion);
                newcriterion.Criteria.LogicalOperation = "OR";
                if (negation)
                {
                    newcriterion.Negation = true;
                    negation = false;
                }
                command = newcriterion.Criteria;
            }
            else if (currentitem.Symbol == ntAnd_expression)
            {
                Criterion newcriterion = new Criterion();
                newcriterion.Criteria.LogicalOperation = "AND";
                if (negation)
                {
                    newcriterion.Negation = true;
                    negation = false;
                }
                cmd.Add(newcriterion);                
                command = newcriterion.Criteria;
            }
            else if (currentitem.Symbol == ntCondition)
            {
                // The leaf is added before delegating, because CreateParseStruct_Condition fills
                // it through cmd.Last.
                Criterion newcriterion = new Criterion();
                cmd.Add(newcriterion);
                if (negation)
                {
                    newcriterion.Negation = true;
                    negation = false;
                }
                CreateParseStruct_Condition(currentitem, ref command,
                    ref currenttype, currentSelectStatement);
                create = false;
            }
            // NOT creates nothing. It only flips the pending flag for the next node built.
            if (currentitem.Symbol == ntNot)
            {
                negation = !negation;
                create = false;
            }
            // All children receive the same command, so siblings land in the same collection.
            // Negation state carries from one sibling to the next through the field.
            if (create)
            {
                for (int i = 0; i < currentitem.ChildItemList.Count; i++)
                {                    
                    create = CreateParseStruct_Criterion(currentitem.ChildItemList[i],
                            command, ref currenttype, currentSelectStatement);
                }
            }
            return false;
        }
        
        /// <summary>
        /// Builds GROUP BY entries. Condition nodes without a compound expression become text-only
        /// items, and compound expressions are resolved to columns. Always returns false.
        /// </summary>
        private bool CreateParseStruct_GroupByList(ParsingNode currentitem, ref object command,
            ref ClauseType currenttype, SelectStatement currentSelectStatement)
        {
            bool create = true;
            OrderByItemCollection cmd = command as OrderByItemCollection;
            if (currentitem.Symbol == ntCondition)
            {
                ParsingNode cond = FindNode(ntCompoundExpression, currentitem, 1);
                if (cond == null)
                {
                    OrderByItem newitem = new OrderByItem();
                    cmd.Add(newitem);
                    newitem.Expression.Text = currentitem.Text;
                    create = false;
                }
            }
            else if (currentitem.Symbol == ntCompoundExpression)
            {
                OrderByItem newitem = new OrderByItem();
                cmd.Add(newitem);
                newitem.Expression.Text = currentitem.Text;
                IDbTable table;
                FromListItem item;
                // Resolution uses the GroupBy clause type, so table prefixes are looked up in the
                // FROM list.
                newitem.Expression.Column = DescribeColumn(newitem.Expression.Text, currenttype,
                    out table, currentSelectStatement, currentitem.Token.StartPosition, out item);
                newitem.Expression.FromListItem = item;
                if (newitem.Expression.Column != null)
                {
                    // When the column resolves, the entry is linked to the matching select-list
                    // entry and its text is reduced to the bare column name, for example o.total
                    // becomes total.
                    newitem.SelectListItem = currentSelectStatement.SelectList[newitem.Expression.Column];
                    newitem.Expression.Text = newitem.Expression.Column.Name;
                }
                create = false;
            }

            if (create)
            {
                for (int i = 0; i < currentitem.ChildItemList.Count; i++)
                {                    
                    create = CreateParseStruct_GroupByList(currentitem.ChildItemList[i],
                            ref command, ref currenttype, currentSelectStatement);
                }
            }
            return false;
        }
        
        /// <summary>
        /// Builds ORDER BY entries. Each order_by_item yields one OrderByItem with a resolved
        /// column where possible, plus the sort direction.
        /// </summary>
        private bool CreateParseStruct_OrderByList(ParsingNode currentitem, ref object command,
            ref ClauseType currenttype, SelectStatement currentSelectStatement)
        {            
            bool create = true;
            OrderByItemCollection cmd = command as OrderByItemCollection;
            if (currentitem.Symbol == ntOrderByItem)
            {
                ParsingNode col = FindNode(ntCompoundExpression, currentitem, 1);
                if (col != null)
                {
                    OrderByItem newitem = new OrderByItem();
                    cmd.Add(newitem);                                       
                    newitem.Expression.Text = col.Text;
                    IDbTable table;
                    FromListItem item;
                    newitem.Expression.Column = DescribeColumn(newitem.Expression.Text, currenttype,
                        out table, currentSelectStatement, currentitem.Token.StartPosition, out item);
                    newitem.Expression.FromListItem = item;
                    if(newitem.Expression.Column != null)
                    {
                        newitem.SelectListItem = currentSelectStatement.SelectList[newitem.Expression.Column];                        
                        newitem.Expression.Text = newitem.Expression.Column.Name;
                    }
                }
                // The sort option is searched at any depth. DESC as its first child marks the last
                // added entry as descending.
                col = FindNode(ntSortOption, currentitem);
                if (col != null)
                {
                    // If the item had no compound expression, nothing was added, and cmd.Last
                    // refers to an earlier entry.
                    if (col.ChildItemList[0].Name == "DESC")
                    {
                        cmd.Last.Descending = true;
                    }
                }
                create = false;
            }

            if (create)
            {
                for (int i = 0; i < currentitem.ChildItemList.Count; i++)
                {                    
                    create = CreateParseStruct_OrderByList(currentitem.ChildItemList[i],
                            ref command, ref currenttype, currentSelectStatement);
                }
            }
            return false;
        }

        /// <summary>
        /// Fills a single Expression from an expression subtree. Recognised nodes set Function,
        /// Column, FromListItem and Text and stop. Unrecognised nodes go to
        /// CreateSpecificCompoundExpression. If that returns true, all children are visited with
        /// the same Expression, so later children overwrite fields set by earlier ones.
        /// </summary>
        protected bool CreateCompoundExpression(ParsingNode currentitem, ref Expression command,
            SelectStatement currentSelectStatement)
        {
            bool create = true;

            Expression cmd = command;

                        
            if (currentitem.Symbol == ntAggregateFunction)
            {
                // Without count_all, child 0 is the function name and child 2 the argument,
                // resolved as an Expression clause with no position.
                if (FindNode(ntFunctionCountAll, currentitem, 1) == null)
                {
                    cmd.Function = currentitem.ChildItemList[0].Text;
                    IDbTable table;
                    FromListItem item;
                    cmd.Column = DescribeColumn(currentitem.ChildItemList[2].Text,
                        ClauseType.Expression, out table, currentSelectStatement,
                        -1, out item);
                    cmd.FromListItem = item;
                    cmd.Text = currentitem.ChildItemList[2].Text;
                }
                else
                {
                    // COUNT(*) is stored as SqlKeywords.COUNT followed by "(*)", and the text is
                    // taken from child 0.
                    cmd.Function = SqlKeywords.COUNT + "(*)";
                    cmd.Text = currentitem.ChildItemList[0].Text;
                }                
                create = false;
            }
            else if (currentitem.Symbol == ntSimpleExpression)
            {
                ParsingNode column = null;
                // A column reference within two levels is resolved. On success the text becomes
                // the bare column name. Any other simple expression, such as a literal, keeps its
                // raw text.
                column = FindNode(ntColumn, currentitem, 2);
                if (column != null)
                {
                    cmd.Text = currentitem.Text;

                    IDbTable table;
                    FromListItem item;
                    cmd.Column = DescribeColumn(currentitem.Text,
                        ClauseType.Expression, out table, currentSelectStatement,
                        currentitem.Token.StartPosition, out item);
                    cmd.FromListItem = item;
                    if (cmd.Column != null)
                    {
                        cmd.Text = cmd.Column.Name;
                    }
                }
                else
                {
                    cmd.Text = currentitem.Text;
                }
                create = false;
            }
            else if (currentitem.Symbol == ntVariableExpression)
            {
                cmd.Text = currentitem.Text;
                create = false;
            }
            else if (currentitem.Symbol == ntFunction)
            {
                cmd.Function = currentitem.ChildItemList[0].Text;

                ParsingNode paramsList = FindNode(ntExpressionList, currentitem, 1);
                if (paramsList != null)
                {                    
                    cmd.Text = paramsList.Text;
                }
                create = false;
            }
            else if (((currentitem.Symbol == ntArithmeticalOperand) &&
                (currentitem.ChildItemList.Count != 1)) ||
                (currentitem.Symbol == ntSubquery))
            {
                cmd.Text = currentitem.Text;
                create = false;
            }
            else
            {
                // Dialect hook. The base version returns true, which makes the children get
                // walked.
                create = CreateSpecificCompoundExpression(currentitem, ref command, currentSelectStatement);
            }

            if (create)
            {
                for (int i = 0; i < currentitem.ChildItemList.Count; i++ )
                {
                    create = CreateCompoundExpression(currentitem.ChildItemList[i],
                        ref command, currentSelectStatement);                    
                }
            }
            return create;
        }

        /// <summary>
        /// Fills the Criterion just added by the criterion handler (cmd.Last) according to the
        /// condition kind. Unknown nodes go to CreateSpecificCondition and may recurse into the
        /// children.
        /// </summary>
        private bool CreateParseStruct_Condition(ParsingNode currentitem, ref object command,
            ref ClauseType currenttype, SelectStatement currentSelectStatement)
        {            
            bool create = true;
            CriterionCollection cmd = command as CriterionCollection;
            Criterion parent = cmd.Last;
            
            // Comparison: children 0 and 2 are the operands and child 1 is the operator, whose
            // text is extracted first because it may not have been read yet.
            if (currentitem.Symbol == ntCompareCondition)
            {
                Expression left = new Expression();
                Expression right = new Expression();
                CreateCompoundExpression(currentitem.ChildItemList[0], ref left,
                    currentSelectStatement);
                
                parent.LeftExpr = left;
                
                CreateCompoundExpression(currentitem.ChildItemList[2], ref right,
                    currentSelectStatement);
                parent.RightExpr = right;
                currentitem.ChildItemList[1].ExtractText(originalString, tokens);
                parent.Relation = currentitem.ChildItemList[1].Text;
                return false;
            }
            else if (currentitem.Symbol == ntExistsCondition)
            {
                // NOT inside EXISTS, BETWEEN, LIKE, IS NULL or IN flips the criterion's Negation,
                // so a NOT before the condition combined with one inside it cancel out.
                ParsingNode node = FindNode(ntNot, currentitem, 1);
                if (node != null)
                {
                    parent.Negation = !parent.Negation;
                }

                // EXISTS has only a right side, the subquery text from child 2.
                parent.RightExpr = new Expression();                
                parent.RightExpr.Text = currentitem.ChildItemList[2].Text;
                parent.Relation = Criterion.Exists;
                return false;
            }
            else if (currentitem.Symbol == ntRangeCondition)
            {
                parent.Relation = Criterion.Between;
                
                ParsingNode notnode = FindNode(ntNot, currentitem, 1);
                if(notnode != null)
                {
                    parent.Negation = !parent.Negation;
                }

                // BETWEEN sets a left expression only when child 0 contains a column. The bounds
                // are kept as the raw btw_expression text.
                notnode = FindNode(ntColumn, currentitem.ChildItemList[0]);
                if (notnode != null)
                {
                    Expression left = new Expression();
                    parent.LeftExpr = left;                                        
                    CreateCompoundExpression(currentitem.ChildItemList[0], ref left,
                        currentSelectStatement);
                }
                notnode = FindNode(ntBtw_Expression, currentitem, 1);
                if(notnode != null)
                {
                    parent.RightExpr = new Expression();
                    parent.RightExpr.Text = notnode.Text;
                }
                return false;
            }
            else if (currentitem.Symbol == ntLikeCondition)
            {
                // LIKE: child 0 is the tested value and the last child is the pattern, both built
                // as expressions.
                parent.Relation = Criterion.Like;

                ParsingNode notnode = FindNode(ntNot, currentitem, 1);
                if (notnode != null)
                {
                    parent.Negation = !parent.Negation;
                }

                Expression left = new Expression();                
                parent.LeftExpr = left;
                CreateCompoundExpression(currentitem.ChildItemList[0], ref left,
                    currentSelectStatement);

                parent.RightExpr = new Expression();                                
                left = new Expression();
                parent.RightExpr = left;                
                CreateCompoundExpression(currentitem.ChildItemList[currentitem.ChildItemList.Count-1], ref left,
                    currentSelectStatement);
                                                
                return false;
            }
            else if (currentitem.Symbol == ntNullCondition)
            {
                // IS NULL has only a left expression.
                parent.Relation = Criterion.IsNull;

                ParsingNode notnode = FindNode(ntNot, currentitem, 1);
                if (notnode != null)
                {
                    parent.Negation = !parent.Negation;
                }

                Expression left = new Expression();
                parent.LeftExpr = left;
                CreateCompoundExpression(currentitem.ChildItemList[0], ref left,
                    currentSelectStatement);
                return false;
            }
            else if (currentitem.Symbol == ntMembershipCondition)
            {
                parent.Relation = Criterion.In;

                ParsingNode notnode = FindNode(ntNot, currentitem, 1);
                if (notnode != null)
                {
                    parent.Negation = !parent.Negation;
                }

                Expression left = new Expression();
                parent.LeftExpr = left;
                CreateCompoundExpression(currentitem.ChildItemList[0], ref left,
                    currentSelectStatement);

                parent.RightExpr = new Expression();
                // IN keeps its right side as raw text, either the value list or the subquery.
                notnode = FindNode(ntExpressionList, currentitem, 1);
                if (notnode != null)
                {
                    parent.RightExpr.Text = notnode.Text;
                }
                else
                {
                    notnode = FindNode(ntSubquery, currentitem, 1);
                    if (notnode != null)
                    {
                        parent.RightExpr.Text = notnode.Text;
                    }
                }
                return false;
            }

            // Dialect hook for other condition kinds. When it returns true the children are tried
            // in turn.
            create = CreateSpecificCondition(currentitem, ref command, ref currenttype, currentSelectStatement);

            if (create)
            {
                for (int i = 0; i < currentitem.ChildItemList.Count; i++)
                {                    
                    create = CreateParseStruct_Condition(currentitem.ChildItemList[i],
                            ref command, ref currenttype, currentSelectStatement);
                }
            }
            return true;
        }

        /// <summary>
        /// True when the node leads to a compound_expression through single-child nodes only, so
        /// the node is just a wrapped plain expression. Any branching on the way gives false.
        /// </summary>
        private bool IsColumn(ParsingNode node)
        {
            while (node.Symbol != ntCompoundExpression)
            {
                if (node.ChildItemList.Count != 1)
                {
                    return false;
                }
                node = node.ChildItemList[0];                
            }

            return true;
        }

        /// <summary>
        /// Makes ListItem a "*" expression. When all is false it is bound to the given FROM item,
        /// which may be null.
        /// </summary>
        private void CreetaAllAllTablesColsItem(FromListItem fromitem, SelectListItem ListItem, bool all)
        {            
            ListItem.Expression = new Expression();
            if (!all)
            {
                ListItem.Expression.FromListItem = fromitem;
            }
            ListItem.Expression.Text = "*";          
        }

        /// <summary>
        /// The item is looked up in the select list of the given statement, the one being analysed.
        /// </summary>
        private string GetTextForOrderExpression(SelectStatement select, SelectListItem listItem)
        {
            {
                string result = "";
                // The whole list is scanned and the last identity match wins. The result is the
                // alias, or the 1-based position as text. It is empty when the item is not in the
                // list.
                for (int i = 0; i < select.SelectList.Count; i++)
                {
                    SelectListItem item = select.SelectList[i];                    
                    if (item == listItem)
                    {
                        if (!MiscUtils.IsEmpty(listItem.Alias))
                        {
                            result = listItem.Alias;
                        }
                        else
                        {
                            result = (i + 1).ToString();
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Extension point for dialect expressions. Returning true lets the base walk the node's
        /// children.
        /// </summary>
        protected virtual bool CreateSpecificCompoundExpression(ParsingNode currentitem, ref Expression command,
            SelectStatement currentSelectStatement)
        {
            return true;
        }

        /// <summary>
        /// Extension point for dialect conditions, with the same return contract.
        /// </summary>
        protected virtual bool CreateSpecificCondition(ParsingNode currentitem, ref object command,
                ref ClauseType currenttype, SelectStatement currentSelectStatement)
        {
            return true;
        }

        /// <summary>
        /// Follows the first child downwards, but only while each node has exactly one child, and
        /// returns the first node carrying the symbol. deepness limits how many levels are checked.
        /// Example: with 3, the children, grandchildren and great-grandchildren along the chain are
        /// tested. A negative value removes the limit.
        /// </summary>
        protected ParsingNode HasFunction(Nonterminal nonterminal, ParsingNode parentNode, int deepness)
        {
            if (deepness == 0) return null;
            if(parentNode.ChildItemList.Count == 1)
            {
                if (parentNode.ChildItemList[0].Symbol == nonterminal)
                {
                    return parentNode.ChildItemList[0];
                }
            }
            else
            {
                return null;
            }
            if (deepness > 0)
            {
                deepness--;
            }
            return HasFunction(nonterminal, parentNode.ChildItemList[0], deepness);
        }

        /// <summary>
        /// Find node with selected Nonterminal in ChildItemList
        /// </summary>
        protected ParsingNode FindNode(Nonterminal nonterminal, ParsingNode parentNode)
        {
            // -1 means the search has no depth limit.
            return FindNode(nonterminal, parentNode, -1);
        }

        /// <summary>
        /// Finds parsetree node.
        /// </summary>
        /// <param name="nonterminal">Tested Nonterminal.</param>
        /// <param name="parentNode">Parent </param>
        /// <param name="deepness">Depth in parse tree - for performance optimisation
        /// 0 or 1 - only parentNode.ChildItemList
        /// 2 - also the ChildItemList of each child.
        /// etc.; negative - unlimited</param>
        protected ParsingNode FindNode(Nonterminal nonterminal, ParsingNode parentNode, int deepness)
        {
            for (int i = 0; i < parentNode.ChildItemList.Count; i++)
            {
                if (parentNode.ChildItemList[i].Symbol == nonterminal)
                {
                    return parentNode.ChildItemList[i];
                }
            }
            // Direct children are always checked first. deepness 0 or 1 then stops. 2 recurses
            // once with 1, so grandchildren are checked. Negative values never reach 0, so the
            // search continues through the whole subtree depth-first.
            if (deepness > 0)
            {
                deepness--;
            }
            if (deepness == 0)
            {
                return null;
            }
            
            ParsingNode foundNode = null;

            for (int i = 0; i < parentNode.ChildItemList.Count; i++)
            {
                foundNode = FindNode(nonterminal, parentNode.ChildItemList[i], deepness);
                if (foundNode != null)
                {
                    return foundNode;
                }                
            }

            return null;
        }

        /// <summary>
        /// Resolves a column reference against the statement and returns the column, with the FROM
        /// item through resultItem and the table through dbtable when there is a prefix. Unresolved
        /// names return null. An ambiguous or unknown qualified column throws.
        /// </summary>
        protected IDbColumn DescribeColumn(string name, ClauseType clause,
            out IDbTable dbtable, SelectStatement select, int position, out FromListItem resultItem)
        {      
            resultItem = null;
            IDbColumn result = null;
            dbtable = null;
                        
            int dotpos = name.LastIndexOf('.');
            // Without a statement nothing can be resolved. The out parameters have already been
            // set to null.
            if (select == null)
                    return null;
                    
            if (dotpos < 0)
            {                
                if (select != null)
                {
                    name = name.Trim();
                    // An unqualified name first matches select-list aliases, returning that item's
                    // column, which is null for computed items.
                    for (int i = 0; i < select.SelectList.Count; i++)
                    {
                        SelectListItem item = select.SelectList[i];
                        if (item.Alias == name)
                        {
                            return item.Expression.Column;
                        }
                    }

                    IDbColumn column = null;
                    // A name wrapped in identifier quotes is unquoted before the table column
                    // lookup.
                    if ((name[0] == Lexer.IdentQuote[0]) && (name[name.Length - 1] == Lexer.IdentQuote[0]))
                    {
                        name = name.Substring(1, name.Length - 2);                        
                    }
                    // Every FROM table with a description is searched. A second match raises an
                    // ambiguity error, so an unqualified column must be unique across the FROM
                    // list.
                    for (int i = 0; i < select.FromList.Count; i++)
                    {
                        FromListItem item = select.FromList[i];
                        if (item.Table != null)
                        {
                            column = item.Table.Columns[name];
                            if (column != null)
                            {
                                if (result != null)
                                {
                                    throw new ParserException(1, String.Format(ErrorsRes.SqlParser_AmbiguousColumnName, result.Name));
                                }
                                else
                                {
                                    result = column;
                                    resultItem = item;
                                }
                            }
                        }
                    }
                }                
            }
            else
            {                
                
                // For a qualified name such as o."total", the column becomes total (quotes
                // removed) and the prefix o is resolved through the FROM list.
                String columnname = name.Substring(dotpos + 1, name.Length - dotpos - 1).Trim().Replace(Lexer.IdentQuote, "");
                name = name.Remove(dotpos, name.Length - dotpos).Trim();
                dbtable = GetFromListItemTable(name, clause, select, out resultItem, position);

                // A select-list entry with the same column name takes priority over the table's
                // own column.
                SelectListItem selectItem = select.SelectList[columnname];
                if (selectItem != null)
                {
                    return selectItem.Expression.Column;
                }
                else
                {
                    // If the prefix does not resolve to a table, null is returned without an
                    // error. An unknown column on a known table throws, naming the table.
                    if (dbtable != null)
                    {
                        result = dbtable.Columns[columnname];
                        if (result == null)
                        {
                            throw new ParserException(1, String.Format(ErrorsRes.SqlParser_UnknownColumnName, columnname, dbtable.FullName));
                        }
                    }                         
                }
            }
            return result;
        }

        /// <summary>
        /// Resolves a possibly owner-qualified table name. When building FROM items it describes
        /// the object through ConnectionSupport. In all other clauses it looks the name up among
        /// the statement's FROM items.
        /// </summary>
        protected IDbTable GetFromListItemTable(string name, ClauseType clause,
            SelectStatement select, out FromListItem fromListItem, int position)
        {
            fromListItem = null;
            int dotpos = name.LastIndexOf('.');
            string owner = null;
            string tablename = null;
            // The owner is everything before the last dot. Example: db.dbo.t gives owner db.dbo
            // and table t.
            if (dotpos != -1)
            {
                owner = name.Substring(0, dotpos);
                tablename = name.Remove(0, dotpos + 1);
                name = owner + "." + tablename;
            }
            else
            {
                tablename = name;
            }
            // A name starting with a dot leaves an empty owner, which is rejected.
            if (owner == String.Empty)
            {
                throw new ParserException(1, ErrorsRes.SqlParser_UnknownDatabase);
            }

            // Outside FROM building, the full name is tried first and then the table name without
            // identifier quotes, so an alias or an unqualified table name matches.
            if (clause != ClauseType.FromListItem)
            {
                if (select != null)
                {
                    fromListItem = select.FromList[name];

                    // searching in select without identifier quotes
                    if (fromListItem == null)
                    {
                        fromListItem = select.FromList[tablename.Replace(Lexer.IdentQuote, "")];
                    }
                    if (fromListItem != null)
                    {
                        return fromListItem.Table;
                    }
                }
            }
            // Only FROM items are described from the database, as a Table or View. A missing
            // object raises an error naming the table and owner.
            if (clause == ClauseType.FromListItem)
            {
                IDbTable newdbtable = (IDbTable)ConnectionSupport.DescribeDatabaseObject(name, false, "Table", "View");
                if (newdbtable == null)
                {
                    throw new ParserException(1,
                        String.Format(ErrorsRes.SqlParser_UnknownTable, tablename, owner));
                }
                else
                {
                    return newdbtable;
                }
            }
            // Non-FROM clauses whose name matches no FROM item return null.
            return null;
        }        
    }
}
