/*
 * Feeds a two-combo navigation bar from a SQL parser. After each reparse it loads the global
 * members from the parser's local completion provider, drops Block members that have no syntax
 * node, and raises SynchRequired. Synchronize only records the caret and resets the selection
 * caches. The selection is then worked out lazily on the next query: it walks up from the node at
 * the caret to the enclosing method and matches the function or procedure nodes passed on the way
 * against that method's locals.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using ToolsIF;
using Borland.Studio.ToolsAPI;
using Borland.Studio.ToolsAPI.Design;
using Borland.Studio.VCL.Design;

using VelneNo.Editor;
using VelneNo.Syntax;
using VelneNo.Common;
using VelneNo.Syntax.Controls;

using JallaRel.DbTools.IntelliSense;
using JallaRel.DbTools.LocalRes;

namespace JallaRel.DbTools
{
	internal class CodeNavigationBar : ICodeNavigationBar
	{
		#region Variables
		private SqlSyntaxParser parser;
		/// <summary>
		/// -2 means not computed since the last Synchronize, and -1 means computed with no match;
		/// both selection fields follow this rule.
		/// </summary>
		private int selectedMember = -2;
		private int selectInMember = -2;
		private DbListMemberCollection members;
		private DbListMemberCollection locals;
		/// <summary>
		/// Holds the Function and Procedure nodes met while walking up from the caret, innermost
		/// first; it is emptied on each Synchronize so a later walk does not add duplicates.
		/// </summary>
		private IList nodes = new ArrayList();
		private Point posInText;
		private EventHandler synchReq;
		#endregion

		#region Constructors
		public CodeNavigationBar(SqlSyntaxParser parser)
		{
			//assign
			this.parser = parser;
			//event handlers
			parser.TextReparsed += new EventHandler(OnReparsed);
		}
		#endregion

		#region ICodeNavigationBar Members

		public ImageList ImageList
		{
			get
			{
				return CompletionHelper.ImageList;
			}
		}

		public ICodeSyntaxParser Parser
		{
			get
			{
				return this.parser;
			}
		}

		public void Synchronize(Point posInText)
		{
			if (this.parser == null)
			{
				return;
			}
			this.posInText = posInText;
			// Resetting both to -2 makes the next GetSelectedIndex or item query recompute the
			// selection for the new caret.
			this.selectedMember = -2;
			this.selectInMember = -2;
			this.nodes.Clear();
		}

		public int GetItemsNumber(int combo)
		{
			DbListMemberCollection listMembers = GetCollectionByComboIndex(combo);
			return listMembers == null ? 0 : listMembers.Count;
		}

        public int GetSelectedIndex(int combo)
        {
            if (combo == (int)CodeNavigationBarControlIndex.Members)
            {
                // Computing the member also sets locals, which the Locals combo then reads.
                this.GetSelectedMember();
                return this.selectedMember;
            }
            else if (combo == (int)CodeNavigationBarControlIndex.Locals)
            {
                this.GetSelectedLocal();
                return this.selectInMember;
            }
            return -1;
        }

		public string GetItemText(int combo, int item)
		{
			CodeCompletion member = GetCompletion(combo, item);
			return member == null ? string.Empty : member.Name + member.ParamText;
		}

		public int GetItemImageIndex(int combo, int item)
		{
			CodeCompletion member = GetCompletion(combo, item);
			return member == null ? -1 : member.ImageIndex;
		}

		public Rectangle GetItemTextSpan(int combo, int item)
		{
			Rectangle rect = new Rectangle();
			CodeCompletion member = GetCompletion(combo, item);
			if (member != null)
			{
				ISyntaxNode node = member.SyntaxNode as ISyntaxNode;
				if (node != null)
				{
					rect.Location = node.Range.StartPoint;
					Point endPos = node.Range.EndPoint;
					// Width and Height are deltas of the end point from the start; a node from
					// (4,10) to (12,12) gives a rectangle at (4,10) with Width 8 and Height 2.
					rect.Width = endPos.X - rect.X;
					rect.Height = endPos.Y - rect.Y;
				}
				else
				{
					// Without a syntax node the span is a zero-size rectangle at the member's
					// position.
					rect.Location = member.Position;
				}
			}
			return rect;
		}

		public void Dispose()
		{
			if (this.parser != null)
			{
				//decrement references
				this.parser.TextReparsed -= new EventHandler(OnReparsed);
				this.parser = null;
			}
			//free list
			if (this.nodes != null)
			{
				this.nodes.Clear();
				this.nodes = null;
			}
			this.members = null;
			this.locals = null;
		} //Dispose

		public event EventHandler SynchRequired
		{
			// Synchronized locks the instance, so concurrent subscribers cannot lose an update to
			// synchReq.
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			add
			{
				this.synchReq += value;
			}
			[MethodImplAttribute(MethodImplOptions.Synchronized)]
			remove
			{
				this.synchReq -= value;
			}
		} //SynchRequired

		#endregion

		#region Get Method

		private DbListMemberCollection GetCollectionByComboIndex(int combo)
		{
			if (combo == (int)CodeNavigationBarControlIndex.Members)
			{
				return this.members;
			}
			else if (combo == (int)CodeNavigationBarControlIndex.Locals)
			{
				return this.locals;
			}
			return null;
		}

		/// <summary>
		/// Refreshes the lazy selection first, so locals matches the member at the caret; an
		/// out-of-range index or a non-CodeCompletion item gives null.
		/// </summary>
		private CodeCompletion GetCompletion(int combo, int item)
		{
			//get selected items
			GetSelectedIndex(combo);
			//cast to collection
			DbListMemberCollection collMembers = this.GetCollectionByComboIndex(combo);
			//validate index
			if (collMembers == null ||
				item < 0 || item >= collMembers.Count)
			{
				//invalid
				return null;
			}
			object member = collMembers[item];
			return member is CodeCompletion ? member as CodeCompletion : null;
		}
		#endregion //GetItems

		#region Select methods
		private void GetSelectedMember()
		{
			if (this.selectedMember != -2)
			{
				return;
			}

			SqlSyntaxNode baseNode = (SqlSyntaxNode)this.parser.FindNode(
				this.posInText, false);
			if (baseNode != null)
			{
				// Stops below the root's children or at a Methods node that has a completion.
				while (baseNode != null && baseNode.Parent != null && 
					   baseNode.Parent.NodeType != SqlNodeType.Root &&
					   (!SqlNodeType.Equals(baseNode.NodeType, CodeType.Methods) || baseNode.Completion == null))
				{
					if (SqlNodeType.Equals(baseNode.NodeType, CodeType.Function, CodeType.Procedure))
					{
						this.nodes.Add(baseNode);
					}
					baseNode = (SqlSyntaxNode)baseNode.Parent;
				}
				//validate
				if (baseNode.Completion != null && this.members != null)
				{
					// If the completion is not among the members, the index is -1 and locals keeps
					// its previous value.
					this.selectedMember =
						this.members.IndexOf((CodeCompletion)baseNode.Completion);
					if (this.selectedMember >= 0)
					{
						//get selected in member
						this.locals =
							this.members[selectedMember].Members as DbListMemberCollection;
					}
					return;
				}
			}
			else
			{
				//set null
				this.locals = null;
				if (this.nodes != null)
				{
					this.nodes.Clear();
				}
			}
			// Reached when no node is at the caret or the reached node has no completion.
			this.selectedMember = -1;
		}

		private void GetSelectedLocal()
		{
			if (this.selectInMember != -2)
			{
				return;
			}
			// Locals depend on the selected member, so it must be resolved first.
			this.GetSelectedMember();
			this.selectInMember = -1;
			//check locals
			if (this.locals != null)
			{
				// The innermost collected node whose completion appears in locals wins.
				foreach (SqlSyntaxNode node in this.nodes)
				{
					if (node.Completion != null)
					{
						this.selectInMember =
							locals.IndexOf((CodeCompletion)node.Completion);
						if (this.selectInMember >= 0)
						{
							break;
						}
					}
				}
			}
		}
		#endregion //select

		#region Events

		private void Synchronize()
		{
			if (this.synchReq != null)
			{
				this.synchReq(this, EventArgs.Empty);
			}
		}

		private void OnReparsed(object sender, EventArgs e)
		{
			if (this.parser == null)
			{
				return;
			}
			IDbCompletionProvider completionProvider =
				this.parser.LocalCompletionProvider;
			if (completionProvider == null)
			{
				return;
			}
			// The as-cast leaves members null if the provider returns another collection type, and
			// the loop below then does nothing.
			members = completionProvider.Search("*", DbMemberType.Global,
				false) as DbListMemberCollection;

			if (members != null)
			{
				// Iterating backwards keeps unvisited indices valid while items are removed.
				for (int index = members.Count - 1; index >= 0; index--)
				{
					if (members[index].Type == DbMemberType.Block &&
						members[index].SyntaxNode == null)
					{
						members.Remove(members[index]);
					}
				}
			}
			// Tells the host to query the bar again with the new members.
			Synchronize();
		} //OnReparsed
		#endregion

	} //class CodeNavigationBar
} //JallaRel.DbTools
