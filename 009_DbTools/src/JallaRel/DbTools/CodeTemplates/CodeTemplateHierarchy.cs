/*
 * Owns the snippet folder tree for one database provider and keeps an on-disk index,
 * `SnippetsIndex.xml`, in the root folder. On construction it loads that index, or rescans the
 * folders and rewrites the index if loading fails. Snippet shortcuts are collected into a word
 * trie by `AddToShortcuts`. `ProcessShortcuts` then flattens the trie into the `templates` lookup
 * that `FindTemplates` searches. Tree changes set `isDirty`, so `Save` rewrites the index only
 * when needed. Drag-and-drop support moves snippet files and folders on disk and then re-parents
 * their nodes.
 */
namespace JallaRel.DbTools.CodeTemplates
{
	using System;
	using System.Collections;
	using System.IO;
	using System.Text;
	using System.Xml;
	using System.Windows.Forms;
	using JallaRel.DbTools.Utils;
	using VelneNo.Syntax;
	#region > Class CodeTemplateHierarchy
	internal class CodeTemplateHierarchy 
		: HierarchyBase, IHierarchyDropTarget
	{
		/// <summary>
		/// Root folder node; it is created even when the root directory is invalid, so the tree
		/// always has a root.
		/// </summary>
		private CodeTemplateCollection rootCollection = null;
		/// <summary>
		/// Set by every add, delete and move notification; cleared only after a successful
		/// `WriteIndexFile`.
		/// </summary>
		private bool isDirty = false;
		/// <summary>
		/// Full path of the index file; stays empty when the root dir is missing, which turns off
		/// index reading, rescans and `StartRefresh`.
		/// </summary>
		private string fileName = string.Empty;
		private IDatabaseProvider provider;
		private string rootDir = string.Empty;
		/// <summary>
		/// Maps a lowercase shortcut phrase to one `CodeTemplate`, or to an `ArrayList` when
		/// several templates share the phrase.
		/// </summary>
		private Hashtable templates = new Hashtable();
		/// <summary>
		/// Word trie built by `AddToShortcuts`: each word maps to a two-item `ArrayList` of [child
		/// `Hashtable`, list of templates ending at that word]. `ProcessShortcuts` empties it.
		/// </summary>
		private Hashtable shortcuts = new Hashtable();
		// Draging only
		private INode lastDragTarget;
		/************************************************************************/
		/* Constructor
		/************************************************************************/
		#region > Constructor
		public CodeTemplateHierarchy(IDatabaseProvider provider, string rootDir, ImageList images)
			: base(images, false)
		{
			this.rootCollection = new CodeTemplateCollection(rootDir);
			this.rootCollection.ParentHierarchy = this;
			this.provider = provider;
			if (rootDir != string.Empty)
			{
				try
				{
					// Trailing separators are trimmed so `GetReleativePath` can cut exactly
					// `rootDir.Length` characters.
					this.rootDir = Path.GetFullPath(rootDir.TrimEnd('\\', '/'));
					this.fileName = Path.Combine(this.rootDir, "SnippetsIndex.xml");
					if (!Directory.Exists(this.rootDir))
						throw new Exception("Snippets directory '" + this.rootDir + "' does not exist.");
				}
				catch (Exception ex)
				{
					Tracer.WriteException(ex);
					this.rootDir = string.Empty;
					this.fileName = string.Empty;
				}
			}
			// Falls back to a full disk scan, which also writes a fresh index, whenever the index
			// is absent or fails to parse.
			if (fileName != string.Empty && !ReadIndexFile())
				ScanForSnippets();
		}
		#endregion

		public override string ToString()
		{
			return this.provider.DisplayName;
		}
		/***********************************************/
		/* Properties
		/***********************************************/
		#region > Properties
		public IDatabaseProvider Provider { get { return this.provider; } }
		public CodeTemplateCollection RootTemplateCollection { get { return this.rootCollection; } }
		#endregion
		/************************************************/
		/* Deleting index file
		/***********************************************/
		#region > Deleting index file
		private bool ShowIndexFile()
		{
			// Clears the read-only attribute, then deletes the index so `WriteIndexFile` can
			// recreate it. It returns true when there was no file, and false only when the delete
			// fails.
			if (!File.Exists(fileName))
				return true;
			try
			{
				FileAttributes attrs = File.GetAttributes(fileName);
				attrs &= ~FileAttributes.ReadOnly; // unset read-only attribute
				File.SetAttributes(fileName, attrs);
				File.Delete(fileName);
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
				return false;
			}
			return true;
		}
		#endregion

		/************************************************/
		/* Reading and writing index file
		/***********************************************/
		#region > Reading index file
		private bool ReadIndexFile()
		{
			long startTime = MiscUtils.StartTiming();
			// The tables and root are cleared before the existence check, so a false return always
			// leaves an empty tree for `ScanForSnippets` to refill.
			this.templates.Clear();
			this.shortcuts.Clear();
			this.rootCollection.Clear();
			if (!File.Exists(fileName))
				return false;
			string oldCurrDir = Directory.GetCurrentDirectory();
			// Relative `DirPath` values in the index are resolved against the current directory,
			// so the directory is switched here and restored in `finally`.
			Directory.SetCurrentDirectory(Path.GetDirectoryName(fileName));
			XmlTextReader reader = null;
			try
			{
				reader = new XmlTextReader(fileName);
				reader.XmlResolver = null;
				// With whitespace ignored, each `Read` lands directly on the next element, which
				// the fixed sequence of name checks below depends on.
				reader.WhitespaceHandling = WhitespaceHandling.None;
				reader.MoveToContent();
				if (reader.Name != "SnippetCollection")
					throw new Exception ("Invalid XML data");
				// Language content
				reader.Read();
				if (reader.Name != "Language")
					throw new Exception ("Invalid XML data");
				if (reader.GetAttribute("Lang") != "SQL (JallaRel)")
					throw new Exception("Invalid language service specified");
				// The language name and GUID must match the values `WriteIndexFile` writes, or the
				// index is rejected and rescanned.
				if (new Guid(reader.GetAttribute("Guid")) != new Guid("BB06776F-62A1-44a6-A969-F2C8E1B84207"))
					throw new Exception("Invalid language service specified");
				// `SnippetDir` is nested inside `Language`, matching the order in which
				// `WriteIndexFile` opens these elements.
				reader.Read();
				if (reader.Name != "SnippetDir")
					throw new Exception ("Invalid XML data");
				rootCollection.ReadFromXmlWriter(reader);
				// Nested folders read from the index are editable and deletable, but the root is
				// locked after loading.
				rootCollection.SetCanEditText(false);
				rootCollection.CanDeleteNode = false;
				rootCollection.IsExpanded = true;
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
				return false;
			}
			finally
			{
				if (reader != null)
				{
					reader.Close();
					reader = null;
				}
				Directory.SetCurrentDirectory(oldCurrDir);
			}
			Tracer.WriteInfoLine(string.Format("ReadIndexFile: {0} s", MiscUtils.FinishTiming(startTime)));
			// Runs only after a successful read, turning the trie filled during parsing into the
			// `templates` lookup.
			ProcessShortcuts();
			return true;
		}
		#endregion

		#region > Writing index file
		private bool WriteIndexFile()
		{
			long startTime = MiscUtils.StartTiming();
			// Stops without writing if the old index cannot be removed.
			if (!ShowIndexFile())
				return false;
			XmlTextWriter writer = null;
			try
			{
				writer = new XmlTextWriter(fileName, Encoding.UTF8);
				writer.Formatting = Formatting.Indented;
				writer.Indentation = 2;
				writer.IndentChar = ' ';
				writer.Namespaces = false;
				writer.WriteStartDocument();
				writer.WriteStartElement("SnippetCollection");
				writer.WriteStartElement("Language");
				writer.WriteAttributeString("Lang", "SQL (JallaRel)");
				// The GUID is written in braced `B` format; `ReadIndexFile` parses it back with
				// `new Guid`, which accepts that form.
				writer.WriteAttributeString("Guid", new Guid("BB06776F-62A1-44a6-A969-F2C8E1B84207").ToString("B"));
				rootCollection.WriteToXmlWriter(writer);
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
				return false;
			}
			finally
			{
				if (writer != null)
				{
					writer.Close();
					writer = null;
				}
			}
			// Reached only when writing succeeded, so a failed write leaves the hierarchy dirty
			// for the next `Save`.
			this.isDirty = false;
			Tracer.WriteInfoLine(string.Format("WriteIndexFile: {0} s", MiscUtils.FinishTiming(startTime)));
			return true;
		}
		#endregion

		#region > ReleativePath
		internal string GetReleativePath(string path)
		{
			// Assumes `path` lies under `rootDir`. Example: root `C:\s` and path `C:\s\a\` give
			// `.\a`; the root itself gives `.`.
			return "." + Path.GetFullPath(path.TrimEnd('\\', '/')).Substring(this.rootDir.Length);
		}
		#endregion

		/************************************************/
		/* Load template group from file system
		/***********************************************/
		#region > ScanForSnippets
		private void ScanForSnippets()
		{
			long startTime = MiscUtils.StartTiming();
			templates.Clear();
			shortcuts.Clear();
			rootCollection.RefreshChildren(null);
			Tracer.WriteInfoLine(string.Format("ScanForSnippets: {0} s", MiscUtils.FinishTiming(startTime)));
			// The index is written before the shortcuts are processed, right after each scan.
			WriteIndexFile();
			ProcessShortcuts();
		}
		#endregion


		/************************************************/
		/* Add template to collection by shortcuts
		/***********************************************/
		#region > AddToShortcuts
		internal void AddToShortcuts(CodeTemplate template)
		{
			string shortcut = template.Shortcut;
			if (MiscUtils.IsEmpty(shortcut))
				return;
			// Matching is case-insensitive: phrases are lowercased here, and `FindTemplates`
			// lowercases its lookup key.
			shortcut = shortcut.ToLower();
			// Empty words from repeated spaces are skipped. Example: `sel  top` walks `sel` then
			// `top` and stores the template at the `top` node.
			string[] items = shortcut.Split(' ');

			Hashtable table = this.shortcuts;
			ArrayList al = null;
			for (int i = 0; i < items.Length; i++)
			{
				if (items[i] != "")
				{
					ArrayList data = table[items[i]] as ArrayList;
					if (data == null)
					{
						data = new ArrayList(2);
						data.Add(new Hashtable());
						data.Add(new ArrayList());
						table[items[i]] = data;
					}
					table = (Hashtable)data[0];
					al = (ArrayList)data[1];
				}
			}
			// A shortcut made only of spaces leaves `al` null, so the template is not registered.
			if (al != null)
				al.Add(template);
		}

		private void AddShortcut(string key, CodeTemplate template)
		{
			// The first template under a key is stored alone; a second one turns the entry into a
			// list holding both.
			object o = this.templates[key];
			if (o is CodeTemplate)
			{
				ArrayList al = new ArrayList();
				al.Add(o);
				al.Add(template);
				this.templates[key] = al;
			}
			else if (o is IList)
			{
				((IList)o).Add(template);
			}
			else
			{
				this.templates[key] = template;
			}
		}

		private void ProcessShortcuts()
		{
			long start = MiscUtils.StartTiming();
			// The trie is first compacted, then flattened into `templates` and emptied.
			this.TidyUpShortcuts(null, null, this.shortcuts, null);
			this.TidyAlShortcuts(new ArrayList(), string.Empty, this.shortcuts, null);
			Tracer.WriteInfoLine(string.Format("ProcessShortcuts: {0} s", MiscUtils.FinishTiming(start)));
		}

		private string TidyUpShortcuts(Hashtable parent, string parentKey, Hashtable table, IList al)
		{
			string key = parentKey;
			// The recursive call can add and remove keys in this table, so its keys and values are
			// copied first.
			ArrayList keysArray = new ArrayList(table.Keys);
			ArrayList dataArray = new ArrayList(table.Values);
			for (int i = 0; i < dataArray.Count; i++)
			{
				string childKey = (string)keysArray[i];
				ArrayList data = (ArrayList)dataArray[i];
				Hashtable ht = (Hashtable)data[0];
				IList l = (IList)data[1];
				childKey = TidyUpShortcuts(table, childKey, ht, l);
			}
			keysArray.Clear(); dataArray.Clear(); keysArray = null; dataArray = null;

			// if parent exists and has only one elem and has no defined template, merge
			if (parent != null && table != null && table.Count == 1 && al != null && al.Count == 0)
			{
				// let parent have this node's table
				IEnumerator eParentKeys = table.Keys.GetEnumerator();
				IEnumerator eParentValues = table.Values.GetEnumerator();
				eParentKeys.Reset(); eParentValues.Reset();
				eParentKeys.MoveNext(); eParentValues.MoveNext();
				// A node with exactly one child and no templates of its own is folded into its
				// parent under the joined key. Example: root{sel:{top:[T]}} becomes root{"sel
				// top":[T]}.
				key = parentKey + " " + (string)eParentKeys.Current;
				parent[key] = eParentValues.Current;
				// delete this node
				parent.Remove(parentKey);
			}
			return key;
		}

		private void TidyAlShortcuts(ArrayList prefixes, string lastKey, Hashtable table, IList al)
		{
			if (al != null)
			{
				// Each template is registered under its full phrase and under every ancestor
				// phrase in `prefixes`. Example: `sel` with A and `sel top` with B give
				// `templates["sel"] = [A, B]` and `templates["sel top"] = B`.
				foreach (CodeTemplate template in al)
				{
					this.AddShortcut(lastKey, template);
					foreach (string w in prefixes)
						this.AddShortcut(w, template);
				}
				al.Clear();
			}

			// Keys and values are paired by walking both `Hashtable` enumerators in step, which
			// relies on them yielding entries in the same order.
			IEnumerator eKeys = table.Keys.GetEnumerator();
			IEnumerator eValues = table.Values.GetEnumerator();
			eKeys.Reset(); eValues.Reset();
			while (eKeys.MoveNext() && eValues.MoveNext())
			{
				string key = (string)eKeys.Current;
				ArrayList data = (ArrayList)eValues.Current;
				Hashtable ht = (Hashtable)data[0];
				IList l = (IList)data[1];
				if (lastKey != string.Empty)
					prefixes.Add(lastKey);
				// Child phrases are built by appending the child word to `lastKey`; the top-level
				// phrase is pushed onto `prefixes` only while its children are visited.
				this.TidyAlShortcuts(prefixes, lastKey == string.Empty ? key : lastKey + " " + key, ht, l);
				if (lastKey != string.Empty)
					prefixes.RemoveAt(prefixes.Count - 1);
				data.Clear();
			}
			table.Clear();
		}

		internal object FindTemplates(IList words, out int matchedLevel)
		{
			matchedLevel = 0;
			// Requires at least one word. It tries the whole phrase first and then drops leading
			// words one at a time. Example: [x, sel, top] tries `x sel top`, then `sel top`, and a
			// hit sets `matchedLevel` to 2.
			string key = (string)words[0];
			for (int i = 1; i < words.Count; i++)
				key = key + " " + (string)words[i];
			for (int l = 0; l < words.Count; l++)
			{
				object o = this.templates[key.ToLower()];
				if (o is CodeTemplate)
				{
					matchedLevel = words.Count - l;
					return o;
				}
				else if (o is IList)
				{
					matchedLevel = words.Count - l;
					return o;
				}
				if (l < words.Count - 1)
					key = key.Substring(((string)words[l]).Length + 1);
			}
			return null;
		}
		#endregion

		/************************************************/
		/* Save collection
		/***********************************************/
		#region > Save
		internal void Save()
		{
			// Writes only after a tree change; a write that fails leaves `isDirty` set.
			if (this.isDirty)
				WriteIndexFile();
		}
		#endregion

		/************************************************/
		/* Helper
		/***********************************************/
		#region > IsSameNodeObject
		internal bool IsSameNodeObject(object newObject, object oldObject)
		{
			return IsSameObject(newObject, oldObject);
		}

		#endregion

		#region > OnNodeAdded
		internal void OnNodeAdded(INode node)
		{
			CodeTemplateCollection parent = (CodeTemplateCollection)node.ParentNode;
			// The prior sibling is null when the node is first, and the parent is passed as null
			// for children of the root, which the tree shows at top level.
			int pos = ((IList)parent).IndexOf(node) - 1;
			OnNodeAdded(false, parent == rootCollection ? null : parent, pos < 0 ? null : (INode)parent[pos], node);
		}
		#endregion

		#region > OnNodeDeleted
		internal void OnNodeDeleted(INode node)
		{
			OnNodeDeleted(new NodeEventArgs(this, node));
		}
		#endregion

		#region > HandleMove
		private int HandleMove(IFileSystemObject object1, IFileSystemObject object2)
		{
			// With no target folder, the first child of the root collection is used as the
			// destination.
			if (object2 == null)
				object2 = (IFileSystemObject)this.rootCollection[0];
			// Do 'move'
			string destPath = object2.Path + Path.DirectorySeparatorChar + object1.Name;
			// The disk move happens first; if it throws, the tree is left unchanged and `Drop`
			// reports the error.
			if (object1 is CodeTemplateNode)
				File.Move(object1.Path, destPath);
			else
				Directory.Move(object1.Path, destPath);
			// The insert position is computed before the old parent is updated; the returned
			// position lets `Drop` find the prior sibling.
			int pos = ((CodeTemplateCollection)object2).FindInsertIndex(object1);
			((CodeTemplateCollection)object2).InsertItem(pos, object1);
			if (object1.Parent != null)
				((CodeTemplateCollection)object1.Parent).Remove(object1);
			else
				rootCollection.Remove(object1);
			object1.Parent = object2;
			object1.Path = destPath;
			// A moved folder also runs `ChangePath` on itself after its `Path` is updated.
			if (object1 is CodeTemplateCollection)
				(object1 as CodeTemplateCollection).ChangePath((CodeTemplateCollection)object1);
			return pos;
		}
		#endregion

		/***********************************************/
		/* Override methods
		/***********************************************/
		#region > AddObject
		public override INode AddObject(object nodeObject)
		{
			CodeTemplateCollection folder = (CodeTemplateCollection)nodeObject;
			// Calculate the position
			CodeTemplateCollection parent = (CodeTemplateCollection)folder.ParentNode;
			// The folder goes into its parent at the sorted position, and the parent is expanded
			// so the new node is visible.
			int pos = parent.FindInsertIndex(folder);
			// Add item
			parent.InsertItem(pos, folder);
			folder.ParentHierarchy = this;
			folder.ParentNode.IsExpanded = true;
			UpdateNodeStatus(folder.ParentNode);
			INode priorNode = null;
			if (pos != 0)
				priorNode = (INode)parent[pos - 1];
			OnNodeAdded(false, folder.ParentNode == this.rootCollection ? null : folder.ParentNode, priorNode, folder);
			// isDirty stays set after OnNodeAdded: the new folder is on disk but not yet in the index,
			// so Save rewrites the index.
			this.isDirty = true;
			return (INode)nodeObject;
		}
		#endregion

		#region > ChangeNodeObject
		protected override void ChangeNodeObject(INode node, object newObject)
		{
		}
		#endregion
			
		#region > GetNodes
		protected override IList GetNodes(INode node)
		{
			IList arr = null;
			if (node == null)
				node = this.rootCollection;
			// Only folders with `HasNodes` return children; before returning them, each child's
			// status is refreshed (existence overlay for folders, dependency state for snippets).
			if (node is CodeTemplateCollection && ((CodeTemplateCollection)node).HasNodes)
				arr = (IList)node;
			if (arr != null)
			{
				foreach (object nodeObject in arr)
				{
					if (nodeObject is CodeTemplateCollection)
						((CodeTemplateCollection)nodeObject).CheckExists();
					else if (nodeObject is CodeTemplateNode)
						((CodeTemplateNode)nodeObject).UpdateDependencyNode();
				}
			}
			if (arr != null) return arr;
			return new ArrayList();
		}
		#endregion

		#region > CreateChildren
		protected override IList CreateChildren(object nodeObject, bool force, IAsyncOperation asyncOperation)
		{
			// Returns an empty list; children come from the collections themselves through
			// `GetNodes`.
			return new ArrayList();
		}
		#endregion

		#region > BeforeStartRefresh
		protected override void BeforeStartRefresh(ref INode node)
		{
			// Any refresh request is redirected to the root, since a refresh rescans the whole
			// tree.
			node = this.rootCollection;
		}
		#endregion

		#region > StartRefresh
		public override void StartRefresh(INode node)
		{
			// Does nothing when the root dir was invalid.
			if (this.fileName != string.Empty)
				this.ScanForSnippets();
		}
		#endregion

		#region > CreateNode
		protected override INode CreateNode(INode parentNode, object nodeObject)
		{
			// A null node object stands for the root collection.
			if (nodeObject == null)
				return this.rootCollection;
			return (INode)nodeObject;
		}
		#endregion
		
		#region > IsSameObject
		protected override bool IsSameObject(object newObject, object oldObject)
		{
			if (newObject == null || oldObject == null)
				return false;
			// Folders match by path. Snippets and templates match when path, title, description
			// and shortcut are all equal, so editing any of these counts as delete-plus-add. A
			// folder never matches a snippet.
			if ((newObject is CodeTemplateCollection) && (oldObject is CodeTemplateCollection))
				return ((CodeTemplateCollection)newObject).Path == ((CodeTemplateCollection)oldObject).Path;
			CodeTemplate ct1 = null;
			CodeTemplate ct2 = null;
			if (newObject is CodeTemplateNode)
				ct1 = ((CodeTemplateNode)newObject).Template;
			else if (newObject is CodeTemplate)
				ct1 = (CodeTemplate)newObject;
			if (oldObject is CodeTemplateNode)
				ct2 = ((CodeTemplateNode)oldObject).Template;
			else if (oldObject is CodeTemplate)
				ct2 = (CodeTemplate)oldObject;
			return ct1 != null && ct2 != null && 
				(ct1.Path == ct2.Path) && 
				(ct1.Title == ct2.Title) && 
				(ct1.Description == ct2.Description) && 
				(ct1.Shortcut == ct2.Shortcut);
		}
		#endregion

		#region > GetContextMenuItems
		public override IList GetContextMenuItems(INode node)
		{
			IList list = base.GetContextMenuItems(node);
			// Adds the extra items from the code templates tool window's control; it expects that
			// window to be registered.
			CodeTemplatesControl control = (CodeTemplatesControl)ServiceManager.Windows
				.FindToolWindow(ConfigRes.CodeTemplatesWindowId).HostedControl;
			control.AddContextMenuItems(list);
			return list;
		}
		#endregion

		#region > OnNodeAdded Override
		protected override void OnNodeAdded(bool delayed, INode parentNode, INode prevSiblingNode, INode node)
		{
			// Every tree add, delete or move marks the index as needing a rewrite on `Save`.
			this.isDirty = true;
			base.OnNodeAdded(delayed, parentNode, prevSiblingNode, node);
		}
		#endregion

		#region > OnNodeDeleted Override
		protected override void OnNodeDeleted(NodeEventArgs e)
		{
			this.isDirty = true;
			base.OnNodeDeleted(e);
		}
		#endregion

		#region > OnNodeMoved Override
		public override void OnNodeMoved(INode parentNode, INode prevSiblingNode, INode node)
		{
			this.isDirty = true;
			base.OnNodeMoved(parentNode, prevSiblingNode, node);
		}
		#endregion


		/***********************************************/
		/* IHierarchyDropTarget operations
		/***********************************************/
		#region > DragEnter
		public int DragEnter(IDataObject dataObject, int keyState, INode node, out DragDropEffects effect)
		{
			effect = DragDropEffects.None;
			return 0;
		}		
		#endregion

		#region > DragLeave
		public int DragLeave()
		{
			return 0;
		}		
		#endregion

		#region > DragOver
		public int DragOver(IDataObject dataObject, int keyState, INode node, out DragDropEffects effect)
		{
			effect = DragDropEffects.None;
			// Only objects from `CreateDataObject` are accepted. Dropping into their current
			// folder, or onto a sibling snippet, shows no effect.
			if (dataObject.GetDataPresent(ConfigRes.CodeTemplateFormat) && node != null)
			{
				INode backup = (INode)dataObject.GetData(ConfigRes.CodeTemplateFormat);
				// Drop it to it self parent
				if (node == backup.ParentNode)
					return 0;
				// Dragging onto a snippet in the same folder is also invalid
				if (node.ParentNode == backup.ParentNode && node is CodeTemplateNode)
					return 0;
				// `Drop` uses this saved target rather than its own arguments to choose the
				// destination folder.
				this.lastDragTarget = node;
				effect = DragDropEffects.Move;
			}
			return 0;
		}		
		#endregion

		#region > Drop
		public int Drop(IDataObject dataObject, int keyState, INode parentNode, INode node, out DragDropEffects effect)
		{
			effect = DragDropEffects.None;
			if (!dataObject.GetDataPresent(ConfigRes.CodeTemplateFormat))
				return 0;
			// Drops to self folder
			IFileSystemObject backup = (IFileSystemObject)dataObject.GetData(ConfigRes.CodeTemplateFormat, false);
			// Dropping onto the current parent folder, or onto empty space when the item already
			// sits in the root, does nothing.
			if ((node is CodeTemplateCollection && node == ((INode)backup).ParentNode) || 
				(node == null && ((INode)backup).ParentNode == this.rootCollection))
				return 0;

			try
			{
				// Refuses a target folder that `CheckExists` marked as missing.
				if (this.lastDragTarget.OverlayIndex == 215)
					throw new ArgumentException(string.Format(SR.CodeTemplates_Target_Invalid, 
						((IFileSystemObject)this.lastDragTarget).Path));

				// Check dragged object
				if (!backup.Exists)
					throw new ArgumentException(string.Format(SR.CodeTemplates_Draging_Not_Exists, backup.Path));
				// node argument is not null only when it is dragging to a folder
				if (node == null && parentNode == null)
					parentNode = this.rootCollection;
				else if (this.lastDragTarget is CodeTemplateCollection)
					parentNode = this.lastDragTarget;
				else
					parentNode = this.lastDragTarget.ParentNode;
				// The destination is expanded before the move so the moved node shows up under it.
				if (!parentNode.IsExpanded)
				{
					parentNode.IsExpanded = true;
					UpdateNodeStatus(parentNode);
				}
				// A snippet target resolves to its parent folder above, so `HandleMove` always
				// receives a folder.
				int pos = this.HandleMove(backup, (IFileSystemObject)parentNode);
				INode priorNode;
				if (pos == 0)
					priorNode = null;
				else
					priorNode = (INode)((CodeTemplateCollection)parentNode)[pos - 1];
				// Tree view handles UI update
				OnNodeMoved(parentNode, priorNode, (INode)backup);
				effect = DragDropEffects.Move;
			}
			catch (DirectoryNotFoundException)
			{
				// A missing target or source folder surfaces as this specific message; any other
				// failure shows the exception text.
				ServiceManager.Messages.ShowError(null, string.Format(SR.CodeTemplates_Target_Folder_Not_Exists));
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError(null, ex.Message);
			}
			return 0;
		}
		#endregion
	}
	#endregion
}
