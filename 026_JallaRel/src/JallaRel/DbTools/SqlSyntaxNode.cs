/*
 * A node in a SQL syntax tree that also holds the state used for code completion. Every way of
 * adding children first creates a SqlSyntaxNodes collection bound to the node's tree, and only
 * then hands off to the base class. GetCodeCompletions builds its result from several places. A
 * type-8 node first asks its parent. The node then adds its own local completions whose type keys
 * fit the requested types. Program and subquery nodes can then continue up to their parent. The
 * owner list is created on first add, and stays null until then.
 */
using System;
using System.Collections;
using System.Drawing;
using VelneNo.Syntax;

namespace JallaRel.DbTools
{
	public class SqlSyntaxNode : SyntaxNode
	{
		#region Instance(s) Management

		/// <summary>
		/// The range starts empty, with its end point equal to its start. The node's name comes
		/// from SqlNodeType.GetName(type).
		/// </summary>
		public SqlSyntaxNode(int type, Point start, SqlSyntaxTree syntaxTree)
			: base(start, SqlNodeType.GetName(type), type, SyntaxNodeOptions.None)
		{
			this.Range.EndPoint = start;
			_syntaxTree = syntaxTree;
		}

		#endregion

		#region Properties(Public)

		public bool Closed
		{
			get { return _closed; }
			set { _closed = value; }
		}

		public ICodeCompletion Completion
		{
			get { return _completion; }
			set { _completion = value; }
		}

		public object CurrentContext
		{
			get { return _currentContext; }
			set { _currentContext = value; }
		}

		public string CurrentDatabase
		{
			get { return _currentDatabase; }
			set 
			{
				// An empty string is stored as null, so callers see one state for "no database".
				if (value == String.Empty)
				{
					_currentDatabase = null;
				}
				else
				{
					_currentDatabase = value;
				}
			}
		}

		public int FirstToken
		{
			get { return _firstToken; }
			set { _firstToken = value; }
		}

		public string FullName
		{
			get
			{
				SqlSyntaxNode parent = this.Parent as SqlSyntaxNode;

				if (parent != null && parent.Completion != null)
				{
					// The name is qualified only when the parent has a Completion and this node's
					// type is 4. For example, parent "t" and node "col" give "t.col".
					if (SqlNodeType.Equals(this.NodeType, 4))
					{
						return String.Format("{0}.{1}", parent.Name, this.Name);
					}
				}

				return this.Name;
			}
		}

		public bool IsNested
		{
			get
			{
				if (SqlNodeType.Equals(NodeType, 2))
				{
					// A type-2 node counts as nested unless its parent is of type 1 or 3.
					return !SqlNodeType.Equals(this.Parent.NodeType, 1, 3);
				}

				return false;
			}
		}

		public bool IsProgramNode
		{
			get { return SqlNodeOptions.CheckOption(NodeType, 524288); }
		}

		public bool IsSubQueryNode
		{
			get { return SqlNodeOptions.CheckOption(NodeType, 2097152); }
		}

		public Hashtable LocalCompletions
		{
			get { return _localCompletions; }
			set { _localCompletions = value; }
		}
	
		public SqlSyntaxNode Region
		{
			get { return _region; }
			set { _region = value; }
		}

		public int StackIndex
		{
			get { return _stackIndex; }
			set { _stackIndex = value; }
		}

		public SqlSyntaxTree SyntaxTree
		{
			get { return _syntaxTree; }
		}

		#endregion

		#region Properties(Overrides)

		public override ISyntaxNode[] Childs
		{
			set 
			{ 
				// A collection is created only for a non-empty array when none exists yet. A null
				// or empty array leaves the current collection unchanged.
				if (value != null && value.Length > 0 && this.childs == null)
				{
					this.childs = new SqlSyntaxNodes(_syntaxTree);
				}

				base.Childs = value; 
			}
		}

		#endregion

		#region Method(Public)

		public override ISyntaxNode AddChild()
		{
			// The collection is created before base.AddChild, so new children go into a
			// SqlSyntaxNodes tied to this tree.
			if (this.childs == null)
			{
				this.childs = new SqlSyntaxNodes(_syntaxTree);
			}

			return base.AddChild();
		}

		public override int AddChild(ISyntaxNode node)
		{
			if (this.childs == null)
			{
				this.childs = new SqlSyntaxNodes(_syntaxTree);
			}

			return base.AddChild(node);
		}

		public override void AddChildren(ISyntaxNodes nodes)
		{
			if (this.childs == null)
			{
				this.childs = new SqlSyntaxNodes(_syntaxTree);
			}
			base.AddChildren(nodes);
		}

		public void GetCodeCompletions(ICodeCompletionCollection completions, long types)
		{
			SqlSyntaxNode parent = this.Parent as SqlSyntaxNode;
			if (SqlNodeType.Equals(this.NodeType, 8))
			{
				(this.Parent as SqlSyntaxNode).GetCodeCompletions(completions, types);
			}

			if (_localCompletions != null && _localCompletions.Count > 0)
			{
				foreach (long type in _localCompletions.Keys)
				{
					// A key is used only if all of its bits are in types. With types 0b0110, key
					// 0b0010 matches but key 0b1010 does not.
					if ((types & type) == type)
					{
						completions.AddRange(_localCompletions[type] as ICodeCompletionCollection);
					}
				}
			}

			// Climbing stops at a type-1 parent and at any node that is neither a program node nor
			// a subquery node.
			if (this.Parent != null && !SqlNodeType.Equals(this.Parent.NodeType, 1) &&
				(this.IsProgramNode || this.IsSubQueryNode))
			{
				// The climb continues only if the parent has no completion, or if its completion
				// type shares no bit with 12582912L.
				if (parent.Completion == null || ((parent.Completion.Type & 12582912L) == 0))
				{
					parent.GetCodeCompletions(completions, types);
				}
			}
		}

		#region Method Member Owners

		public void AddMemberOwner(string owner)
		{
			if (_owners == null)
			{
				_owners = new ArrayList();
			}

			_owners.Add(owner);
		}

		public void AddMemberOwners(IList owners)
		{
			if (owners != null)
			{
				if (_owners == null)
				{
					_owners = new ArrayList();
				}

				_owners.AddRange(owners);
			}
		}

		public IList GetMemberOwners()
		{
			// Returns null if no owner has been added.
			return _owners;
		}

		#endregion
		#endregion

		#region Members

		SqlSyntaxTree _syntaxTree;

		ICodeCompletion _completion;

		Hashtable _localCompletions;

		object _currentContext;

		string _currentDatabase;

		/// <summary>
		/// Holds -1 until a token index is assigned.
		/// </summary>
		int _firstToken = -1;

		ArrayList _owners;
	
		bool _closed;

		SqlSyntaxNode _region;

		int _stackIndex;

		#endregion
	}
}
