/*
 * Supplies a two-combo navigation bar from the SQL parser: combo 0 lists commands and combo 1
 * lists the tables of the selected command. Each reparse fetches a new command list from the
 * parser's local completion provider and raises SynchRequired. Synchronize only stores the caret
 * position and marks both selections unresolved. The first later query resolves them:
 * EnsureCommand walks up from the node at that position to find the command and its table list,
 * and EnsureTable matches the Select or block nodes collected on that walk against the table list.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using VelneNo.Syntax;
using JallaRel.DbTools;

/// <summary>
/// Represents Code Navigation Bar.
/// </summary>
internal class NavigationBarImpl : ICodeNavigationBar
{
	/// <summary>
	/// NotResolved means the cached index must be recomputed after Synchronize; NotFound is kept
	/// once resolution has run without a match.
	/// </summary>
	const int NotResolved = -2;
	const int NotFound = -1;

	SqlSyntaxParser m_parser;
	CompletionList m_cmdList;
	CompletionList m_tableList;

	Point m_pos;
	/// <summary>
	/// Select and PL/SQL block nodes passed while climbing from the caret, innermost first, kept
	/// for EnsureTable.
	/// </summary>
	ArrayList m_cmdNodes = new ArrayList();
	int m_cmdIndex = NotResolved;
	int m_tableIndex = NotResolved;

	/// <summary>
	/// Creates a NavigationBarImpl instance.
	/// </summary>
	public NavigationBarImpl(SqlSyntaxParser parser)
	{
		m_parser = parser;
		// Detached again in Dispose so the parser does not keep calling this bar.
		m_parser.TextReparsed += new EventHandler(OnReparse);
	}

	/// <inheritdoc cref="ICodeNavigationBar.SynchRequired"/>
	public event EventHandler SynchRequired;

	/// <inheritdoc cref="ICodeNavigationBar.Parser"/>
	public ICodeSyntaxParser Parser
	{
		get { return m_parser; }
	}

	/// <summary>
	/// ImageList for commands and tables.
	/// </summary>
	public ImageList ImageList
	{
		get { return CompletionHelper.ImageList; }
	}

	/// <inheritdoc cref="ICodeNavigationBar.Synchronize"/>
	public void Synchronize(Point posInText)
	{
		if (m_parser == null)
			return;
		m_pos = posInText;

		// Lookup is deferred, so a later GetSelectedIndex call reflects the new position.
		m_cmdIndex = m_tableIndex = NotResolved;
		m_cmdNodes.Clear();
	}

	/// <inheritdoc cref="ICodeNavigationBar.GetItemsNumber"/>
	public int GetItemsNumber(int combo)
	{
		CompletionList list = GetList(combo);
		return list == null ? 0 : list.Count;
	}

	/// <inheritdoc cref="ICodeNavigationBar.GetSelectedIndex"/>
	public int GetSelectedIndex(int combo)
	{
		if (combo == 0)
		{
			EnsureCommand();
			return m_cmdIndex;
		}
		if (combo == 1)
		{
			EnsureTable();
			return m_tableIndex;
		}
		return NotFound;
	}

	/// <inheritdoc cref="ICodeNavigationBar.GetItemText"/>
	public string GetItemText(int combo, int item)
	{
		CompletionItem member = GetMember(combo, item);
		if (member == null)
			return string.Empty;
		return member.Name + member.ParamText;
	}

	/// <inheritdoc cref="ICodeNavigationBar.GetItemImageIndex"/>
	public int GetItemImageIndex(int combo, int item)
	{
		CompletionItem member = GetMember(combo, item);
		if (member == null)
			return -1;
		return member.ImageIndex;
	}

	/// <inheritdoc cref="ICodeNavigationBar.GetItemTextSpan"/>
	public Rectangle GetItemTextSpan(int combo, int item)
	{
		Rectangle span = new Rectangle();
		CompletionItem info = GetMember(combo, item);
		if (info != null)
		{
			var node = info.SyntaxNode as ISyntaxNode;
			if (node != null)
			{
				span.Location = node.Range.StartPoint;
				Point size = node.Range.EndPoint;
				// The size is the end point minus the start point; for example, start (4,2) and
				// end (10,3) give width 6 and height 1.
				span.Width = size.X - span.X;
				span.Height = size.Y - span.Y;
			}
			else span.Location = info.GetPoint();
		}
		return span;
	}

	/// <inheritdoc cref="ICodeNavigationBar.Dispose"/>
	public void Dispose()
	{
		if (m_parser != null)
		{
			m_parser.TextReparsed -= new EventHandler(OnReparse);
			m_parser = null;
		}
		if (m_cmdNodes != null)
		{
			m_cmdNodes.Clear();
			m_cmdNodes = null;
		}

		m_cmdList = null;
		m_tableList = null;
	}

	CompletionList GetList(int combo)
	{
		if (combo == 0)
			return m_cmdList;
		if (combo == 1)
			return m_tableList;
		return null;
	}

	CompletionItem GetMember(int combo, int item)
	{
		// Called for its side effect: resolving the command sets m_tableList, so combo 1 items
		// belong to the command at the current position.
		GetSelectedIndex(combo);

		CompletionList list = GetList(combo);
		if (list == null || item < 0 || item >= list.Count)
			return null;
		return list[item] as CompletionItem;
	}

	void EnsureCommand()
	{
		if (m_cmdIndex != NotResolved)
			return;

		SqlSyntaxNode node = (SqlSyntaxNode)m_parser.FindNode(m_pos, false);
		if (node != null)
		{
			// Climbing stops at the root, at a direct child of a Query node, or at an Expression
			// node that carries a completion item.
			while (node.Parent != null && node.Parent.NodeType != (int)SqlNodeType.Query &&
				(!SqlNodeType.Equals(node.NodeType, SqlNodeType.Expression) || node.Completion == null))
			{
				if (SqlNodeType.Equals(node.NodeType, SqlNodeType.Select, SqlNodeType.PlSqlBlock))
					m_cmdNodes.Add(node);
				node = (SqlSyntaxNode)node.Parent;
			}
			// Without a completion item on the final node or without a command list, the index
			// falls through to NotFound.
			if (node.Completion != null && m_cmdList != null)
			{
				m_cmdIndex = m_cmdList.IndexOf((CompletionItem)node.Completion);
				if (m_cmdIndex >= 0)
					m_tableList = m_cmdList[m_cmdIndex].Members as CompletionList;
				return;
			}
		}
		else
		{
			// With no node at the position, no table list applies.
			m_tableList = null;
			if (m_cmdNodes != null) m_cmdNodes.Clear();
		}
		m_cmdIndex = NotFound;
	}

	void EnsureTable()
	{
		if (m_tableIndex != NotResolved)
			return;

		EnsureCommand();
		m_tableIndex = NotFound;
		if (m_tableList != null)
		{
			// The innermost collected node whose completion item appears in the table list decides
			// the selection.
			foreach (SqlSyntaxNode cmdNode in m_cmdNodes)
			{
				if (cmdNode.Completion != null)
				{
					m_tableIndex = m_tableList.IndexOf((CompletionItem)cmdNode.Completion);
					if (m_tableIndex >= 0)
						break;
				}
			}
		}
	}

	void OnSynchRequired()
	{
		if (SynchRequired != null)
			SynchRequired(this, EventArgs.Empty);
	}

	void OnReparse(object sender, EventArgs e)
	{
		if (m_parser == null) return;
		IDbCompletionProvider cp = m_parser.LocalCompletionProvider;
		if (cp == null)
			return;

		// This runs on every reparse and replaces the whole list.
		m_cmdList = cp.Search("*", 0xFFFFFFE7FF80L, false) as CompletionList;
		if (m_cmdList != null)
		{
			// exclude items of this type that are not defined in the text
			for (int i = m_cmdList.Count - 1; i >= 0; i--)
			{
				// The loop runs from the end, so each Remove shifts only items that have already
				// been checked.
				if (m_cmdList[i].Type == 16384L && m_cmdList[i].SyntaxNode == null)
					m_cmdList.Remove(m_cmdList[i]);
			}
		}
		OnSynchRequired();
	}
}
