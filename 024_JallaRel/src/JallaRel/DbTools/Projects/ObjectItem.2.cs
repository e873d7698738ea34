/*
 * Project tree leaf naming a database object by type, owner and name, placed under a
 * DataConnectionNode. The real object is looked up on demand: FullName quotes owner and name with
 * the provider's identifier quoter, and opening or finding in the explorer searches by that name
 * and type through the parent node's connection. Equality compares owner and name, the icon comes
 * from the connection's node factory, and table-like types put the item itself into drag data.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using JallaRel.DbTools.DbObjects;

namespace JallaRel.DbTools.Projects
{
	/// <summary>
	/// Project item that refers to a database object.
	/// </summary>
	internal class ObjectItem : Node
	{
		string _type;
		string _owner;
		string _name;

		public ObjectItem(string type, string owner, string name)
			: base(null)
		{
			_type = type;
			_owner = owner;
			_name = name;
			// The item is its own node object.
			NodeObject = this;
			stateImageIndex = 216;
		}

		public string Type
		{
			get
			{
				return _type;
			}
		}

		public string Name
		{
			get
			{
				return _name;
			}
		}

		public string Owner
		{
			get
			{
				return _owner;
			}
		}

		[Browsable(false)]
		public string FullName
		{
			get
			{
				// Built on each call from the provider of the hierarchy's connection: an owner
				// that is neither null nor empty is quoted and joined to the quoted name with a
				// dot, otherwise only the quoted name is returned. ParentHierarchy must be a
				// CompletionProvider.
				Guid provider = (ParentHierarchy as CompletionProvider).GetConnectionSupport().Provider;
				IdentifierQuoter quoter = (IdentifierQuoter)ServiceManager.Providers[provider].CreateObject("SchemaObjectNameConverter");
				string prefix = "";
				if (Owner != null && Owner != "")
					prefix = quoter.Quote(Owner, IdentifierQuoteStyle.Default) + ".";
				return prefix + quoter.Quote(_name, IdentifierQuoteStyle.Default);
			}
		}

		[Browsable(false)]
		public IDataConnection DataConnection
		{
			get
			{
				// Null before the item is attached; otherwise the parent must be a
				// DataConnectionNode.
				if (ParentNode == null)
					return null;
				return (ParentNode as DataConnectionNode).NodeObject as IDataConnection;
			}
		}

		public override bool Equals(object obj)
		{
			// Owner matches ignoring case, name only with exact case; type is not compared.
			return obj is ObjectItem
				&& string.Compare(((ObjectItem)obj)._owner, _owner, true) == 0
				&& string.Compare(((ObjectItem)obj)._name, _name) == 0;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public virtual void CopyTo(ObjectItem target)
		{
			// Copies identity, icon index and parent links, but no child nodes.
			target._name = _name;
			target._owner = _owner;
			target._type = _type;
			target.stateImageIndex = stateImageIndex;
			target.ParentHierarchy = ParentHierarchy;
			target.ParentNode = ParentNode;
		}

		public override string GetToolTipText()
		{
			return FullName;
		}

		private void OnFindInExplorer(object sender, EventArgs e)
		{
			// The wait indicator is stopped in finally, so it ends even when a step below fails;
			// every failure is shown as an error message.
			ServiceManager.Wait.Start();
			try
			{
				try
				{
					if (DataConnection == null || !DataConnection.IsValid)
						throw new Exception(string.Format(ResourceStrings.ConnectionNotAvailable(), FullName));

					DataConnectionSupport support = DataConnection.ConnectionSupport as DataConnectionSupport;
					// Opens the connection before searching, then looks the object up by its
					// quoted full name limited to this item's type and refreshes it before
					// expanding its explorer path.
					support.Open();

					DbObject dbObject = support.FindObject(FullName, false, true, new string[] { _type }) as DbObject;
					if (dbObject == null)
						throw new Exception(string.Format(ResourceStrings.ObjectNotFound(), FullName));

					dbObject.Refresh();
					INode node = ((ExplorerHierarchy)((IDataConnectionSupport)support).Hierarchy).ExpandPath(dbObject.GetPath(), false);
					if (node == null)
						throw new Exception(string.Format(ResourceStrings.ObjectNotFound(), FullName));

					node.ParentHierarchy.HierarchyWindow.SelectNode(node, true);
					ServiceManager.Explorer.Window.Activate();
				}
				catch (Exception ex)
				{
					ServiceManager.Messages.ShowError((IWin32Window)null, ex);
				}
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}

		private void OnOpen(object sender, EventArgs e)
		{
			OnDoubleClick();
		}

		public override bool CanDeleteNode
		{
			get
			{
				return !(ParentHierarchy as CompletionProvider).IsReadOnly();
			}
		}

		public override bool CanEditText
		{
			get
			{
				return false;
			}
		}

		public override bool IsAlwaysLeaf
		{
			get
			{
				return true;
			}
		}

		public override int StateImageIndex
		{
			get
			{
				// Without a connection a fixed index is returned; otherwise the connection's node
				// factory picks the image by object type.
				if (DataConnection == null || DataConnection.ConnectionSupport == null)
					return 19;
				return ((DataConnectionSupport)DataConnection.ConnectionSupport).DbObjectNodeFactory.GetImageIndex(_type);
			}
		}

		public override void AddContextMenuItems(IList items)
		{
			items.Add(new ContextMenuItem(ResourceStrings.FindInExplorer(), ImageCatalog.GetDefault().Images[ImageCatalog.GetIndex(109)], false, new EventHandler(OnFindInExplorer)));
			items.Add(new ContextMenuItem(ResourceStrings.Open(), new EventHandler(OnOpen)));
		}

		public override bool ConfirmRemove()
		{
			return ServiceManager.Messages.AskQuestionFormatted((IWin32Window)null, ResourceStrings.ConfirmRemoveObjectItem(),
				FullName, (ParentHierarchy as CompletionProvider).GetTitle());
		}

		public override IDataObject CreateDataObject()
		{
			IDataObject dataObject = base.CreateDataObject();
			// Only these table-like types, compared with exact case, attach the item itself to the
			// drag data under the object item format.
			if (_type == "Table" || _type == "View" || _type == "Materialized View" || _type == "Object Table" || _type == "Xml Table")
				dataObject.SetData(AppKeys.ObjectItemFormat, this);
			return dataObject;
		}

		public override object GetBrowseObject()
		{
			return BrowseObjects.Create("ObjectItem", this, Name);
		}

		public override bool OnDoubleClick()
		{
			try
			{
				// Unlike OnFindInExplorer, this does not call Open itself; errors are shown and
				// true is returned in every case.
				if (DataConnection == null || !DataConnection.IsValid)
					throw new ApplicationException(string.Format(ResourceStrings.ConnectionNotAvailable(), FullName));

				DataConnectionSupport support = (DataConnectionSupport)DataConnection.ConnectionSupport;
				IDbObject dbObject = support.FindObject(FullName, true, new string[] { _type });
				DocumentManager.OpenDocument((IDbObjectNode)null, dbObject);
			}
			catch (Exception ex)
			{
				ServiceManager.Messages.ShowError((IWin32Window)null, ex);
			}
			return true;
		}
	}
}
