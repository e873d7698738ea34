/*
 * A tree node wrapping one completion entry. It exposes the entry's name, parent, data type and
 * source file to the properties view and offers navigation. Double-click and the definition menu
 * item run OnGoToDefinition, and the declaration item runs OnRefDefinition. Both map the entry's
 * type onto a paired type, search the hierarchy's repository for an entry with the same FullName,
 * and navigate to it, falling back to the entry itself. The hierarchy's AllowRefresh is off during
 * navigation.
 */
using JallaRel.DbTools.IntelliSense;
using JallaRel.DbTools.Utils;
using VelneNo.Syntax;
using System;
using System.Collections;
using System.ComponentModel;
namespace JallaRel.DbTools
{
	internal class ObjectViewItemNodeBase : Node
	{
		[Browsable(false)]
		public JallaRel.DbTools.IntelliSense.CodeCompletion Object
		{
			get
			{
				return this.NodeObject as JallaRel.DbTools.IntelliSense.CodeCompletion;
			}
			set
			{
				this.NodeObject = value;
			}
		}
		[Browsable(false)]
		public override int IconIndex
		{
			get
			{
				return CompletionHelper.GetGlobalImageIndex(this.Object.Type);
			}
		}
		public string Name
		{
			get
			{
				if (this.Object == null)
				{
					return null;
				}
				return this.Object.Name;
			}
		}
		public string Parent
		{
			get
			{
				if (this.Object == null)
				{
					return null;
				}
				return this.Object.Parent;
			}
		}
		public string ObjectType
		{
			get
			{
				if (this.Object == null)
				{
					return null;
				}
				return this.Object.DataType;
			}
		}
		public string FileName
		{
			get
			{
				string result = null;
				// Only entries parsed from a SQL syntax tree have a document moniker; all others
				// return null.
				if (this.Object != null && this.Object.SyntaxNode is SqlSyntaxNode)
				{
					result = (this.Object.SyntaxNode as SqlSyntaxNode).SyntaxTree.DocumentMoniker;
				}
				return result;
			}
		}
		private JallaRel.DbTools.IntelliSense.SqlCompletionRepository Repository
		{
			get
			{
				// Assumes the node belongs to an ObjectViewHierarchyBase.
				ObjectViewHierarchyBase hierarchy = this.ParentHierarchy as ObjectViewHierarchyBase;
				return hierarchy.Repository;
			}
		}
		public ObjectViewItemNodeBase(object nodeObject): base(nodeObject)
		{
		}
		public override object GetBrowseObject()
		{
			return BrowseComponentBuilder.GetBrowseComponent("ObjectViewItem", this, this.Name);
		}
		public override bool OnDoubleClick()
		{
			this.OnGoToDefinition(this, EventArgs.Empty);
			return true;
		}
		public override void GetContextMenuItems(IList menuItems)
		{
			(menuItems as ArrayList).AddRange(this.ParentHierarchy.GetContextMenuItems(null));
			// The last item taken from the hierarchy gets BeginGroup set.
			if (menuItems.Count > 0)
			{
				(menuItems[menuItems.Count - 1] as ContextMenuItem).BeginGroup = true;
			}
			long types = 16384L;
			// Entries of type 16384 get no navigation items.
			if (this.Object != null && this.Object.Type != 16384L)
			{
				SqlSyntaxNode sqlSyntaxNode = this.Object.SyntaxNode as SqlSyntaxNode;
				// A declaration item is offered for types 4096, 65536, 8388608 and 4194304, and
				// for 2048 or 1024 entries whose SQL syntax node has node type 5.
				bool hasDeclaration = this.Object.Type == 4096L || this.Object.Type == 65536L || this.Object.Type == 8388608L || this.Object.Type == 4194304L
					|| ((this.Object.Type == 2048L || this.Object.Type == 1024L) && sqlSyntaxNode != null && SqlNodeType.Equals(((VelneNo.Syntax.SyntaxNode)sqlSyntaxNode).NodeType, new int[]
					{
						5
					}));
				if (hasDeclaration)
				{
					ContextMenuItem contextMenuItem = new ContextMenuItem(SR.ObjectView_GoToDeclaration, ServiceManager.ImageRepository.GetImage(431), new EventHandler(this.OnRefDefinition));
					if (this.Object.Type == 8388608L)
					{
						types |= 4096L;
					}
					if (this.Object.Type == 4194304L)
					{
						types |= 65536L;
					}
					// The mask changes only for 8388608 and 4194304 entries; for the other types
					// the declaration item stays enabled without a search.
					if (types != 16384L)
					{
						contextMenuItem.Enabled = (this.Repository.SearchCompletion(this.Object.FullName, types) != null);
					}
					menuItems.Add(contextMenuItem);
				}
				// The definition item's mask is rebuilt as 16384, plus 8388608 for 4096 and
				// 8388608 entries, or plus 4194304 for 65536 and 4194304 entries. The item is
				// enabled only if the repository finds a match.
				types = 16384L;
				if (this.Object.Type == 4096L || this.Object.Type == 8388608L)
				{
					types |= 8388608L;
				}
				else
				{
					if (this.Object.Type == 65536L || this.Object.Type == 4194304L)
					{
						types |= 4194304L;
					}
				}
				ContextMenuItem definitionMenuItem = new ContextMenuItem(SR.ObjectView_GoToDefinition, ServiceManager.ImageRepository.GetImage(430), new EventHandler(this.OnGoToDefinition));
				definitionMenuItem.Enabled = (this.Repository.SearchCompletion(this.Object.FullName, types) != null);
				menuItems.Add(definitionMenuItem);
			}
		}
		/// <summary>
		/// Maps 8388608 to 4096 and 4194304 to 65536 for the lookup.
		/// </summary>
		private void OnRefDefinition(object sender, EventArgs e)
		{
			(this.ParentHierarchy as ObjectViewHierarchyBase).AllowRefresh = false;
			long types = 0L;
			if (this.Object.Type == 8388608L)
			{
				types |= 4096L;
			}
			if (this.Object.Type == 4194304L)
			{
				types |= 65536L;
			}
			// For a 2048 or 1024 entry that has a parent completion, the grandparent decides the
			// mapping when the parent is itself 2048 or 1024, and the entry's own type is always
			// added. Example: a 2048 member under a 2048 member under an 8388608 entry searches
			// with 4096 | 2048 | 16384.
			if (this.Object.Type == 2048L || this.Object.Type == 1024L)
			{
				JallaRel.DbTools.IntelliSense.CodeCompletion codeCompletion = null;
				if (this.Object.ParentCompletion != null)
				{
					if (this.Object.ParentCompletion.Type == 2048L || this.Object.ParentCompletion.Type == 1024L)
					{
						codeCompletion = this.Object.ParentCompletion.ParentCompletion;
					}
					if (codeCompletion != null)
					{
						if (codeCompletion.Type == 8388608L)
						{
							types |= 4096L;
						}
						else
						{
							if (codeCompletion.Type == 4194304L)
							{
								types |= 65536L;
							}
						}
					}
					types |= this.Object.Type;
				}
			}
			// An empty mask means there is no paired type, so the entry navigates to itself.
			if (types == 0L)
			{
				this.Object.Navigate(null);
			}
			else
			{
				ICodeCompletion found = null;
				types |= 16384L;
				found = this.Repository.SearchCompletion(this.Object.FullName, types);
				if (found != null)
				{
					found.Navigate(null);
				}
				else
				{
					this.Object.Navigate(null);
				}
			}
			(this.ParentHierarchy as ObjectViewHierarchyBase).AllowRefresh = true;
		}
		/// <summary>
		/// Mirrors OnRefDefinition with the mapping reversed, 4096 to 8388608 and 65536 to 4194304.
		/// Example: a 4096 entry searches by FullName with 8388608 | 16384 and navigates to the
		/// hit, or to itself when nothing is found.
		/// </summary>
		private void OnGoToDefinition(object sender, EventArgs e)
		{
			(this.ParentHierarchy as ObjectViewHierarchyBase).AllowRefresh = false;
			long types = 0L;
			if (this.Object.Type == 4096L)
			{
				types |= 8388608L;
			}
			if (this.Object.Type == 65536L)
			{
				types |= 4194304L;
			}
			if (this.Object.Type == 2048L || this.Object.Type == 1024L)
			{
				JallaRel.DbTools.IntelliSense.CodeCompletion codeCompletion = null;
				if (this.Object.ParentCompletion != null)
				{
					if (this.Object.ParentCompletion.Type == 2048L || this.Object.ParentCompletion.Type == 1024L)
					{
						codeCompletion = this.Object.ParentCompletion.ParentCompletion;
					}
					if (codeCompletion != null)
					{
						if (codeCompletion.Type == 4096L)
						{
							types |= 8388608L;
						}
						else
						{
							if (codeCompletion.Type == 65536L)
							{
								types |= 4194304L;
							}
						}
					}
					types |= this.Object.Type;
				}
			}
			if (types == 0L)
			{
				this.Object.Navigate(null);
			}
			else
			{
				ICodeCompletion found = null;
				types |= 16384L;
				found = this.Repository.SearchCompletion(this.Object.FullName, types);
				if (found != null)
				{
					found.Navigate(null);
				}
				else
				{
					this.Object.Navigate(null);
				}
			}
			(this.ParentHierarchy as ObjectViewHierarchyBase).AllowRefresh = true;
		}
	}
}
