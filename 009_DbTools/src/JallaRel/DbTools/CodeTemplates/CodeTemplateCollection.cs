/*
 * Represents one folder of snippet files as a tree node whose children are its subfolders followed
 * by its `.snippet` files, each group sorted with `ObjectToStringComparer`. The children come from
 * one of two sources: `RefreshChildren` scans the disk, and `ReadFromXmlWriter` rebuilds them from
 * the index XML that `WriteToXmlWriter` produces. Both paths recurse into subfolders and share the
 * owning `CodeTemplateHierarchy` through `ParentHierarchy`. `RefreshChildren` notifies that
 * hierarchy of each add and delete while a tree window is open. `CheckExists` runs before drag and
 * menu operations and marks a missing folder with an overlay icon.
 */
using System.Collections;
using System.ComponentModel;
using System.IO;
using JallaRel.DbTools.Utils;
using VelneNo.Syntax;
using System.Xml;
using System.Windows.Forms;

namespace JallaRel.DbTools.CodeTemplates
{
	#region > Class CodeTemplateCollection
	/// <summary>
	/// A CodeTemplateCollection represents a folder in the file system
	/// </summary>
	internal class CodeTemplateCollection 
		: FolderItem, ICodeSnippetMember
	{
		#region > Private Constants
		#endregion

		#region > Private Members
		/// <summary>
		/// Clipboard/drag format used by `CreateDataObject`; the hierarchy's `DragOver` and `Drop`
		/// look for data under the same `ConfigRes.CodeTemplateFormat` key.
		/// </summary>
		private string dataFormat;
		private const string NOT_EXISTS = "Corresponding folder doesn't exist or you don't have enough permition";
		#endregion

		#region > ICodeSnippetMember fields
		/// <summary>
		/// Backing store for the explicit `ICodeSnippetMember.Parent`; it is separate from
		/// `ParentNode`, and nothing in this class assigns it.
		/// </summary>
		private ICodeSnippetMembers parent;
		#endregion

		#region > Constructor
		public CodeTemplateCollection(string folder)
			: base(folder, false)
		{
			this.nodeType = "CodeTemplateCollection";
			this.dataFormat = ConfigRes.CodeTemplateFormat;
		}
		#endregion
		/***********************************************/
		/* Operation
		/***********************************************/
		#region > CreateDataObject
		public override IDataObject CreateDataObject()
		{
			// A missing folder yields no data object, so it cannot be dragged; `CheckExists` also
			// updates its overlay as a side effect.
			if (!CheckExists())
				return null;
			return new DataObject(this.dataFormat, this);
		}
		#endregion

		/***********************************************/
		/* Display
		/***********************************************/
		#region > ToString Override
		public override string ToString()
		{
			return this.Name;
		}
		#endregion

		#region > GetContextMenuItems Override
		public override void GetContextMenuItems(IList menuItems)
		{
			// A missing folder gets no context menu items at all, not even the base ones.
			if (!CheckExists())
				return;
			// Call the base routine
			base.GetContextMenuItems(menuItems);
		}
		#endregion
		/***********************************************/
		/* Child view
		/***********************************************/
		#region > CreateChildren Override
		public override void RefreshChildren(IList list)
		{
			// Only runs when called with null; every call in this code passes null, and any
			// non-null list makes it return at once.
			if (list != null)
				return;
			ArrayList ncs = new ArrayList();
			// Copy all child to a list
			ArrayList old = new ArrayList();
			// Snapshot of the current children, so matched entries can be struck off and the
			// leftovers treated as deleted.
			old.AddRange((ICollection)this);
			ObjectToStringComparer comparer = new ObjectToStringComparer();

			// Childs
			ArrayList childs = new ArrayList();
			foreach (string path in Directory.GetDirectories(this.Path))
			{
				CodeTemplateCollection cic = new CodeTemplateCollection(path);
				cic.ParentNode = this;
				cic.ParentHierarchy = this.ParentHierarchy;
				childs.Add(cic);
			}
			// Nodes
			ArrayList nodes = new ArrayList();
			// Only files with the `.snippet` extension become nodes, and each is parsed right away
			// through `ReadFile(true)`.
			foreach (string path in Directory.GetFiles(this.Path, "*.snippet"))
			{
				CodeTemplateNode nn = new CodeTemplateNode(path);
				nn.ParentNode = this;
				nn.ParentHierarchy = this.ParentHierarchy;
				nodes.Add(nn);
				nn.ReadFile(true);
			}
			// Do the add name
			if (childs.Count != 0)
			{
				// Folders are added to `ncs` before snippet files, so the new list keeps all
				// folders ahead of all snippets.
				childs.Sort(comparer);
				ncs.AddRange(childs);            
				childs.Clear();
			}
			if (nodes.Count != 0)
			{
				nodes.Sort(comparer);
				ncs.AddRange(nodes);
				nodes.Clear();
			}

			CodeTemplateHierarchy hier = (CodeTemplateHierarchy)ParentHierarchy;
			// Without a tree window, the children are simply replaced and no add or delete events
			// fire. Otherwise the new list is merged into the existing one so the view only sees
			// the differences.
			if (hier.HierarchyWindow == null)
			{
				Clear();
				AddRange(ncs);
			}
			else
			{
				// Remove all matched node from old
				for (int i = 0; i < ncs.Count; i ++)
				{
					object no1 = ncs[i];
					bool matched = false;
					for (int j = 0; j < old.Count; j ++)
					{
						object no2 = old[j];
						// On a match the existing child object stays in place and the freshly
						// built one is dropped; items still in `old` after this loop no longer
						// exist on disk and are removed with `OnNodeDeleted`.
						if (hier.IsSameNodeObject(no1, no2))
						{
							old.RemoveAt(j--);
							matched = true;
							break;
						}
					}
					if (!matched)
					{
						// Not found, let compare it with internal list
						int insertPos = this.InnerList.Count;
						for (int j = 0; j < this.InnerList.Count; j ++)
						{
							object no2 = this.InnerList[j];
							// A new snippet is never placed before a folder, and a new folder goes
							// before the first snippet or before a folder that sorts after it.
							// Example: with [A(folder), x(snippet)], a new folder B skips A and
							// lands at index 1, giving [A, B, x].
							if (!(no2 is CodeTemplateCollection && no1 is CodeTemplateNode) &&
								((no2 is CodeTemplateNode && no1 is CodeTemplateCollection) ||
								comparer.Compare(no1, no2) < 0))
							{
								insertPos = j;
								break;
							}
						}
						this.InnerList.Insert(insertPos, no1);
						hier.OnNodeAdded((INode)no1);
					}				
				}
				// Remove all old node 
				for (int i = 0; i < old.Count; hier.OnNodeDeleted((INode)old[i]), i ++)
					this.InnerList.Remove(old[i]);
			}
			// Recurses into every child folder, including kept old ones, so the whole subtree is
			// rescanned.
			for (int i = 0; i < this.InnerList.Count; i ++)
			{
				CodeTemplateCollection ctc = this.InnerList[i] as CodeTemplateCollection;
				if (ctc != null)
					ctc.RefreshChildren(null);
			}
			this.HasNodes = this.InnerList.Count != 0;
		}
		#endregion
		
		#region > CreateNewFolder Override
		protected override FolderItem CreateChild(string path)
		{
			return new CodeTemplateCollection(path);
		}
		#endregion
		/***********************************************/
		/* Interal stuff
		/***********************************************/
		#region > CheckExists
		internal bool CheckExists()
		{
			// Overlay -1 clears the marker and 215 sets it; `Drop` in the hierarchy refuses a
			// target whose overlay is 215.
			if (Exists)
			{
				OverlayIndex = -1;
				ParentHierarchy.UpdateNodeStatus(this);
				return true;
			}
			OverlayIndex = 215;
			ParentHierarchy.UpdateNodeStatus(this);
			Tracer.WriteInfoLine(NOT_EXISTS);
			return false;
		}
		#endregion

		#region > ReadIndexCollection
		internal void ReadFromXmlWriter(XmlTextReader reader)
		{
			// Must have a child item;
			reader.Read();
			// Expects the reader on a `SnippetDir`/`SnippetSubDir` start tag whose first child is
			// `DirPath`; any other layout throws, and `ReadIndexFile` catches that and falls back
			// to a disk scan.
			if (reader.Name != "DirPath")
				throw new System.Exception ("Invalid XML file data");
			// `DirPath` holds a path like `.\sub`; `GetFullPath` resolves it against the current
			// directory, which `ReadIndexFile` sets to the index file's folder.
			this.Path = System.IO.Path.GetFullPath(reader.ReadString().TrimEnd('\\', '/'));
			this.Name = System.IO.Path.GetFileName(this.Path);
			this.SetCanEditText(true); this.CanDeleteNode = true;
			this.OverlayIndex = -1;
			reader.ReadString();
			ArrayList dirList = new ArrayList();
			ArrayList fileList = new ArrayList();
			// Reads child elements until the end tag of this directory. Subdirectories recurse
			// into this method, and snippets are parsed by `CodeTemplateNode` followed by one
			// extra `Read`.
			while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType != XmlNodeType.Element)
					throw new System.Exception ("Invalid XML file data");
				if (reader.Name == "SnippetSubDir")
				{
					CodeTemplateCollection ncts = new CodeTemplateCollection("");
					ncts.ParentNode = this;
					ncts.ParentHierarchy = this.ParentHierarchy;
					ncts.ReadFromXmlWriter(reader);
					dirList.Add(ncts);
				}
				else if (reader.Name == "CodeSnippet")
				{
					CodeTemplateNode ncts = new CodeTemplateNode("");
					ncts.ParentNode = this;
					ncts.ParentHierarchy = this.ParentHierarchy;
					ncts.ReadFromXmlWriter(reader);
					fileList.Add(ncts);
					reader.Read();
				}
				else
					throw new System.Exception ("Invalid XML file data");
			}
			// Sorting the same way as `RefreshChildren` keeps the tree order identical whether it
			// came from the index or from a scan.
			if (dirList.Count != 0)
			{
				dirList.Sort(new ObjectToStringComparer());
				AddRange(dirList);
				dirList.Clear();
			}
			if (fileList.Count != 0)
			{
				fileList.Sort(new ObjectToStringComparer());
				AddRange(fileList);
				fileList.Clear();
			}
			HasNodes = this.InnerList.Count != 0;
		}
		#endregion

		#region > WriteIndexCollection
		internal void WriteToXmlWriter(XmlTextWriter writer)
		{
			bool isRoot = ((CodeTemplateHierarchy)this.ParentHierarchy).RootTemplateCollection == this;
			// Empty non-root folders are left out of the index; the root is always written so the
			// file keeps its `SnippetDir` element.
			if (this.InnerList.Count == 0 && !isRoot)
				return;
			writer.WriteStartElement(isRoot ? "SnippetDir" : "SnippetSubDir");
			writer.WriteStartElement("DirPath");
			// Stores a path relative to the hierarchy's root dir, e.g. `.\sub`, which
			// `ReadFromXmlWriter` later resolves.
			writer.WriteString(((CodeTemplateHierarchy)this.ParentHierarchy).GetReleativePath(this.Path));
			writer.WriteFullEndElement();
			// Write the subdir and files
			foreach (object nco in this.InnerList)
			{
				if (nco is CodeTemplateCollection)
					((CodeTemplateCollection)nco).WriteToXmlWriter(writer);
				else if (nco is CodeTemplateNode)
					((CodeTemplateNode)nco).WriteToXmlWriter(writer);
			}
			writer.WriteFullEndElement();
		}
		#endregion

		/************************************************/
		/* Properties
		/***********************************************/
		#region > Item
		[Browsable(false)]
		public int ImageIndex 
		{ 
			// The setter discards its value; the index always comes from the image repository
			// lookup of `iconIndex`.
			get { return ServiceManager.ImageRepository.GetImageIndex(iconIndex); } 
			set {}
		}
		[Browsable(false)]
		public ICodeSnippetMembers Members {	get { return null; }	}
		[Browsable(false)]
		public ICodeSnippets Snippets { get { return null; } }
		#endregion

		#region ICodeSnippetMember Members
		[Browsable(false)]
		ICodeSnippetMembers ICodeSnippetMember.Parent
		{
			get
			{
				return this.parent;
			}
			set
			{
				this.parent = value;
			}
		}

		[Browsable(false)]
		string ICodeSnippetMember.EditPath
		{
			get
			{
				string path = string.Empty;
				// Climbs two levels at a time (`Parent.Parent`), prepending each name and a
				// separator. Example: member `B` whose grandparent is `A` (with no parent) gives
				// `A<sep>B`, then the trailing separator gives `A<sep>B<sep>`.
				for (ICodeSnippetMember m = this; m != null; m = m.Parent != null ? m.Parent.Parent : null)
				{
					// Concatenate aditional MetadataPathDelimiter. Add it only for items having some parent, thus
					// code below also takes care of spliting check
					path = (string.Empty == path ? m.Name : m.Name + SyntaxConsts.DefaultSnippetPathSeparator + path);
				}
				// Append path separator if parentpath is nonempty, do nothing if its empty.
				// things are done to prevent starting separator
				if (path != string.Empty)
					path += SyntaxConsts.DefaultSnippetPathSeparator;

				return path;
			}
		}

		[Browsable(false)]
		public ICodeSnippetsProvider SnippetsAndMembers
		{
			get
			{
				return null;
			}
		}
		#endregion

		#region > CompareTo
		/***********************************************************************/
		/* IComparable.CompareTo()
		/***********************************************************************/
		/// <summary>This is a reference equal test.  There can be only one codesnippets instance for a full name</summary>
		/// <returns>1 if not equal, 0 if equal</returns>
		public int CompareTo(object obj) 
		{ 
			if (obj != this)
				return 1;
			return 0; 
		}
		#endregion
	}
	#endregion
}
