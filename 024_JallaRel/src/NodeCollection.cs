/*
 * Holds the database objects under one tree category and implements INode so the tree can expand,
 * refresh and fill it. LoadObjects disposes and clears the old contents, lets the ListLoader
 * delegate fill the list, sorts it, then matches open object documents to the fresh entries. The
 * insert and remove hooks keep each object's Collection back-reference, and the subclasses' owner
 * links, in step with membership. DbColumnCollection and DbIndexCollection add lookup by name and
 * disable their menus while their parent object is not yet created.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Drawing;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;

internal partial class DbObjectCollection : CollectionBase, INode
{
	protected string _TextString = string.Empty;
	/// <summary>
	/// Nesting depth from BeginUpdate/EndUpdate; while above zero, OnRemove raises no removal
	/// event.
	/// </summary>
	int _NoEventsCounter;
	ListLoader _dbObjectSetter;
	/// <summary>
	/// Optional sort order. When it is null, LoadObjects does not sort, but an explicit SortObjects
	/// call falls back to NameComparer.
	/// </summary>
	IComparer _collectionComparer;
	/// <summary>
	/// Set when AddNewObject adds to an empty list; CreateChildren then runs one Refresh and clears
	/// it.
	/// </summary>
	protected bool _isNewList = false;
	string _categoryName = string.Empty;
	CollectionChangedHandler _collectionRemove;
	EventHandler _changed;
	bool _AddAllNode = true;
	ContextMenuItem[] _CollectionContextMenu;
	INodeSite _NodeSite;

	static IComparer myComparer = new NameComparer();

	public DbObjectCollection(string name, ListLoader objectSetter) : this(name, objectSetter, null){}

	public DbObjectCollection(string name, ListLoader objectSetter, IComparer comparer)
	{
		_TextString = name;
		_dbObjectSetter = objectSetter;
		_collectionComparer = comparer;
	}

	public JallaRel.DbTools.DbObjects.DbObject this[int index]
	{
		get 
		{
			return ((JallaRel.DbTools.DbObjects.DbObject)List[index]); 
		}
		// Assignment through List goes through CollectionBase's set hooks, not OnInsertComplete,
		// so the back-reference has to be set here.
		set
		{
			List[index] = value;
			((JallaRel.DbTools.DbObjects.DbObject)List[index]).Collection = this;
		}
	}

	public ContextMenuItem[] GetMenuItems()
	{
		return this._CollectionContextMenu;
	}

	/// <summary>
	/// The show-refresh flag is read at call time, so SetShowRefreshItem must come first. A null
	/// value gives a lone Add item, or an empty menu when the flag is off. A given array gets an
	/// Add item appended after its items, e.g. 2 items become 3. With the flag off the caller's
	/// array is stored as-is.
	/// </summary>
	public void SetMenuItems(ContextMenuItem[] value)
	{ 
		if (value == null)
		{
			if (this.ShowRefreshItem())
			{
				this._CollectionContextMenu = new ContextMenuItem[1];
				this._CollectionContextMenu[0] = new ContextMenuItem(ResourceStrings.Add, new EventHandler(this.onAddAll));
			}
			else
			{
				this._CollectionContextMenu = new ContextMenuItem[0];
			}
		}
		else
		{
			if (this.ShowRefreshItem())
			{
				this._CollectionContextMenu = new ContextMenuItem[value.Length + 1];
				value.CopyTo(this._CollectionContextMenu, 0);
				this._CollectionContextMenu[value.Length] = new ContextMenuItem(ResourceStrings.Add, null, true, new EventHandler(this.onAddAll));
			}
			else
			{
				this._CollectionContextMenu = value;
			}
		}
	}

	public bool ShowRefreshItem()
	{
		return this._AddAllNode;
	}

	public void SetShowRefreshItem(bool value)
	{
		this._AddAllNode = value;
	}

	public string GetKey()
	{
		return this._categoryName;
	}

	public void SetKey(string value)
	{
		this._categoryName = value;
	}

	public int AddObject( JallaRel.DbTools.DbObjects.DbObject addObject )
	{
		return List.Add( addObject);
	}

	public int AddNewObject(JallaRel.DbTools.DbObjects.DbObject addObject)
	{
		// Only marks the list new when it was empty; later adds never clear the flag.
		_isNewList |= (this.Count == 0);
		return this.AddObject(addObject);
	}

	public void CopyToArray( Array array )
	{
		this.InnerList.CopyTo(array);
	}

	/// <summary>
	/// Does nothing without a loader. Old items are disposed before Clear drops them, and Clear
	/// raises no removal handlers. The loader adds through List, so OnInsertComplete sets each new
	/// object's Collection.
	/// </summary>
	public void LoadObjects()
	{
		if ( _dbObjectSetter != null )
		{
			for(int i = 0; i < List.Count; i++)
			{
				if (List[i] is IDisposable)
				{
					((IDisposable)List[i]).Dispose();
				}
			}

			this.Clear();
			_dbObjectSetter(this.List);

			if (_collectionComparer != null)
			{
				this.SortObjects();
			}

			// For each open object document, the first entry decides whether this list can hold
			// its object: connection, type and owner must match, or the scan stops at once. On a
			// FullName match, the fresh object is described, copied into the document's object,
			// and replaced in the list by that instance, so the editor and the tree share one
			// object. A compatible list without a match marks the document's object as not
			// created.
			if (this.Count > 0 && this.List[0] is DbObject)
			{
				for(int i = 0; i < ServiceManager.Documents.Count; i++)
				{
					if (ServiceManager.Documents[i] is DbObjectDocument)
					{
						DbObject dbObject = ((DbObjectDocument)ServiceManager.Documents[i]).GetDbObject();
						bool foundObject = false;
						bool testObject = true;
						
						for(int j = 0; j < this.Count; j++)
						{
							// Test to see if this is the same type of object as the document
							if (testObject)
							{
								if ((dbObject.ConnectionSupport != this[j].ConnectionSupport) || (dbObject.GetType() != this[j].GetType()) || (dbObject.Owner != this[j].Owner))
								{
									break;
								}
								else
								{
									testObject = false;
								}
							}
							
							if (this[j].FullName == dbObject.FullName)
							{
								foundObject = true;
								this[j].Describe();
								this[j].CopyTo2(dbObject);
								ServiceManager.DbObjectEvents.OnDbObjectChanged(dbObject);
								this[j] = dbObject;
								break;
							}
						}

						if (testObject == false)
						{
							dbObject.IsNotCreated = !foundObject;
						}
					}
				}
			}
		}
	}

	public int IndexOfObject(JallaRel.DbTools.DbObjects.DbObject addObject)
	{
		return List.IndexOf(addObject);
	}

	/// <summary>
	/// Case-insensitive match returning the first hit; a null name gives -1.
	/// </summary>
	public  int IndexOf(string objectName)
	{
		if (objectName != null)
		{
			string lwrName = objectName.ToLower();
			for(int i = 0; i < List.Count; i++)
			{
				if (this[i].Name.ToLower() == lwrName)
				{
					return i;
				}
			}
		}
		return -1;
	}

	public void InsertObject(int index, JallaRel.DbTools.DbObjects.DbObject Object)
	{
		// Any index past the end appends, e.g. Count 3 and index 5 adds at position 3.
		if (Count == 0 || index > Count)
		{
			List.Add(Object);
		}
		else
		{
			List.Insert(index, Object);
		}
	}

	/// <summary>
	/// Works on InnerList, so no hooks or removal events fire. Example: [A,B,C] moved 0→2 becomes
	/// [B,C] after removal, then [B,C,A].
	/// </summary>
	public void MoveObject(int oldIndex, int newIndex)
	{
		if (oldIndex != newIndex) 
		{
			object temp;
			temp = InnerList[oldIndex];
			InnerList.RemoveAt(oldIndex);
			InnerList.Insert(newIndex, temp);
		}
	}

	public void RemoveObject(JallaRel.DbTools.DbObjects.DbObject removeObject)
	{
		List.Remove(removeObject);
	}

	public void SortObjects()
	{
		if (_collectionComparer != null)
		{
			// InnerList sorting also bypasses the collection hooks.
			this.InnerList.Sort(_collectionComparer);
		}
		else
		{
			this.InnerList.Sort(myComparer);
		}
	}
	
	public void BeginUpdate()
	{
		this._NoEventsCounter++; 
	}

	public void EndUpdate()
	{
		// Never drops below zero, so an extra EndUpdate cannot leave events off.
		if (_NoEventsCounter > 0)
		{
			_NoEventsCounter--;
		}
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddItemRemovedHandler(CollectionChangedHandler value)
	{
		this._collectionRemove += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveItemRemovedHandler(CollectionChangedHandler value)
	{
		this._collectionRemove -= value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddRefreshedHandler(EventHandler value)
	{
		this._changed += value;
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveRefreshedHandler(EventHandler value)
	{
		this._changed -= value;
	}

	protected override void OnInsertComplete(int index, object value)
	{
		base.OnInsertComplete(index, value);
		if (value is JallaRel.DbTools.DbObjects.DbObject)
		{
			((JallaRel.DbTools.DbObjects.DbObject)value).Collection = this;
		}
	}

	protected override void OnRemove(int index, object value)
	{
		base.OnRemove(index, value);
		// Raised before the item leaves the list, and only outside Begin/EndUpdate.
		if (this._collectionRemove != null && this._NoEventsCounter == 0)
		{
			this._collectionRemove(this, new CollectionChangedEventArgs(index, value));
		}
	}

	protected override void OnRemoveComplete(int index, object value)
	{
		base.OnRemoveComplete(index, value);
		if (value is JallaRel.DbTools.DbObjects.DbObject)
		{
			((JallaRel.DbTools.DbObjects.DbObject)value).Collection = null;
		}
	}

	private void onAddAll(Object sender, EventArgs e)
	{
		try
		{
			// Uses the current connection, not one taken from these objects, and roots the
			// creation dialog at this collection.
			IDataConnectionSupport tempConnection = ServiceManager.Connections.CurrentConnection.ConnectionSupport;

			DetailsDialog action = (DetailsDialog)tempConnection.Factory.CreateObject(ObjectTypes.CreateDbObjectPropsType);
			action.SetRootNode(this);
			TaskRunner.Execute(action);
		}
		catch (Exception ex)
		{
			ServiceManager.Messages.ShowError(null, ex);
		}
	}

	#region INode Members

	Image INode.Icon
	{
		get { return IconProvider.GetIcon(0); }
	}

	INodeSite INode.NodeSite
	{
		get { return this._NodeSite; }
		set { this._NodeSite = value; }
	}


	int INode.OverlayIndex
	{
		get { return -1; }
		set {}
	}


	string INode.Text
	{
		get { return _TextString; }
		set
		{
			if (value == null)
			{
				_TextString = string.Empty;
			}
			else
			{
				_TextString = value;
			}
		}
	}

	public bool CanEditText()
	{
		return false;
	}

	public bool CanDeleteNode()
	{
		return false;
	}

	public bool ConfirmDeleteNode()
	{
		return true;
	}

	/// <summary>
	/// The first expansion of an empty collection loads it; a list marked new is refreshed once
	/// instead. The array is typed INode[], so every element must implement INode or the copy
	/// throws.
	/// </summary>
	public INode[] CreateChildren()
	{
		if (Count == 0)
		{
			LoadObjects();
		}
		else if (_isNewList)
		{
			Refresh();
		}
		_isNewList = false;
		object[] list = new INode[Count];
		this.CopyToArray(list);
		return (INode[])list;
	}

	public object GetBrowseObject()
	{
		return null;
	}

	public virtual ContextMenuItem[] GetContextMenuItems()
	{
		return GetMenuItems();
	}

	public IDataObject CreateDataObject()
	{
		return null;
	}

	public virtual bool HasDataObject()
	{
		return false;
	}

	public bool IsAlwaysLeaf()
	{
		return false;
	}

	public void OnDelete()
	{
	}

	public void OnDoubleClick()
	{
		if (GetNodeSite().IsExpanded())
		{
			GetNodeSite().Collapse();
		}
		else
		{
			GetNodeSite().Expand();
		}
	}

	/// <summary>
	/// Reloads only a collection that already has items, so an unexpanded one stays unloaded until
	/// CreateChildren; refreshed handlers fire either way.
	/// </summary>
	public virtual void Refresh()
	{
		if (this.Count > 0)
		{
			LoadObjects();
		}
		if (this._changed != null)
		{
			this._changed(this, EventArgs.Empty);
		}
	}
	
	public bool UIEquals(INode value)
	{
		return (this.ToString() == value.Text);
	}
	#endregion

	public override string ToString()
	{
		return GetText();
	}
}

internal class DbColumnCollection : DbObjectCollection, IMetaDataColumnCollection
{
	JallaRel.DbTools.DbObjects.DbObject _dbObject;

	public DbColumnCollection(JallaRel.DbTools.DbObjects.DbObject dbObject, ListLoader setter) : base(ResourceStrings.Columns, setter)
	{
		_dbObject = dbObject;
	}

	public new DbColumn this[int index]
	{
		get 
		{
			return ((DbColumn)List[index]); 
		}
		set
		{
			List[index] = value;
		}
	}

	/// <summary>
	/// Case-insensitive lookup returning null when absent; a null name throws at ToLower.
	/// </summary>
	public DbColumn this[string colName]
	{
		get 
		{
			string lName = colName.ToLower();
			for(int i = 0; i < List.Count; i++)
			{
				if (this[i].Name.ToLower() == lName)
				{
					return ((DbColumn)List[i]); 
				}
			}
			return null;
		}
	}

	public int FindIndexById(int id)
	{
		for(int i = 0; i < List.Count; i++)
		{
			if (this[i].Id == id)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Runs after the base hook has set Collection, then links the column to its owning object.
	/// </summary>
	protected override void OnInsertComplete(int index, object value)
	{
		base.OnInsertComplete (index, value);
		((DbColumn)value).OwnerObject = this._dbObject;
	}

	#region IMetaDataColumnCollection Members

	IMetaDataColumn IMetaDataColumnCollection.this[int index]
	{
		get {return this[index]; }
	}

	IMetaDataColumn IMetaDataColumnCollection.this[string colName]
	{
		get {return this[colName]; }
	}

	#endregion

	/// <summary>
	/// The items are the stored menu's own instances, so their Enabled state is rewritten on every
	/// call to match whether the owner exists.
	/// </summary>
	public override ContextMenuItem[] GetContextMenuItems()
	{
		ContextMenuItem[] contextMenu = base.GetContextMenuItems ();
		foreach(ContextMenuItem curItem in contextMenu)
		{
			curItem.Enabled = !this._dbObject.IsNotCreated;
		}
		return contextMenu;
	}
}

internal class DbIndexCollection : DbObjectCollection
{
	DbTable _TableObject;

	public DbIndexCollection( DbTable obj, ListLoader setter) : base(ResourceStrings.Indexes, setter)
	{
		this._TableObject = obj;
	}

	public new JallaRel.DbTools.DbObjects.DbIndex this[int index]
	{
		get
		{
			return (JallaRel.DbTools.DbObjects.DbIndex)this.InnerList[index];
		}
	}

	public JallaRel.DbTools.DbObjects.DbIndex this[string indexName]
	{
		get
		{
			// Uses the base case-insensitive name search, so "IX_A" and "ix_a" find the same
			// index.
			int ix = this.IndexOf(indexName);
			return (ix == -1) ? null : ((DbIndex)this.InnerList[ix]);
		}
	}

	protected override void OnInsertComplete(int index, object value)
	{
		base.OnInsertComplete (index, value);
		((DbIndex)value).Table = this._TableObject;
	}

	public override ContextMenuItem[] GetContextMenuItems()
	{
		ContextMenuItem[] contextMenu = base.GetContextMenuItems ();
		foreach(ContextMenuItem curItem in contextMenu)
		{
			curItem.Enabled = !this._TableObject.IsNotCreated;
		}
		return contextMenu;
	}
}
