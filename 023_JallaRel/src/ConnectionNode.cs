/*
 * Represents one data connection as a node in a document's list and holds the object items that
 * belong to it. The constructor stores a state-change handler first and then calls SetConnection,
 * which moves that handler from the old connection's StateChange event to the new one. Each state
 * change then asks the y() hierarchy to refresh this node. Items are added in sorted position or
 * appended at the end, and are looked up by index or by type and full name. Delete and rename also
 * depend on a flag of the owning CodeDocument.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Projects;
using System;
using System.Collections;
using System.Windows.Forms;

/// <summary>
/// Class representing a connection node associated with some connection in connection list.
/// </summary>
internal class ConnectionNode : ContainerNodeBase
{
    /// <summary>
    /// One handler instance is reused, so SetConnection can remove it from one connection's
    /// StateChange event and add it to the next.
    /// </summary>
    private EventHandler stateChangeHandler;

    public ConnectionNode(IDataConnection connection) : base(null)
    {
        // This must be assigned before SetConnection runs, because SetConnection subscribes it.
        this.stateChangeHandler = new EventHandler(this.OnConnectionStateChanged);
        this.SetConnection(connection);
        this.bpq = 0xd3;
        this.b(false);
        this.c(true);
        this.b(new ArrayList(1));
    }

    /// <summary>
    /// Returns null when w() is null or when the entry at index is not an ObjectItem; an index
    /// outside the list is not caught here.
    /// </summary>
    public JallaRel.DbTools.Projects.ObjectItem this[int index]
    {
        get
        {
            if (this.w() == null)
            {
                return null;
            }
            return (this.w()[index] as JallaRel.DbTools.Projects.ObjectItem);
        }
    }

    /// <summary>
    /// Unsubscribes from the previous connection before base.SetConnection replaces it, so only the
    /// current connection raises updates for this node.
    /// </summary>
    public override void SetConnection(object tag)
    {
        if (this.z() != null)
        {
            ((IDataConnection) this.z()).ConnectionSupport.StateChange -= this.stateChangeHandler;
        }
        base.SetConnection(tag);
        if (this.z() != null)
        {
            ((IDataConnection) this.z()).ConnectionSupport.StateChange += this.stateChangeHandler;
        }
    }

    /// <summary>
    /// When sorted is true, this scans for the first existing item that compares greater than the
    /// new one and inserts before it, so equal items go after existing ones. Example: with [A, C],
    /// inserting B passes A, stops at C, and lands at index 1. Returns the index where the item was
    /// placed.
    /// </summary>
    public int AddItem(JallaRel.DbTools.Projects.ObjectItem item, bool sorted)
    {
        item.a(this.y());
        item.a((INode) this);
        int num = 0;
        if (sorted)
        {
            num = 0;
            while (num < this.w().Count)
            {
                JallaRel.DbTools.Projects.ObjectItem existing = this.w()[num] as JallaRel.DbTools.Projects.ObjectItem;
                if (item.CompareTo(existing) < 0)
                {
                    break;
                }
                num++;
            }
            this.w().Insert(num, item);
        }
        else
        {
            num = this.w().Add(item);
        }
        return num;
    }

    /// <summary>
    /// Sorts in place using each item's CompareTo; has no effect when w() is null.
    /// </summary>
    public void SortItems()
    {
        if (this.w() != null)
        {
            ((ArrayList) this.w()).Sort();
        }
    }

    /// <summary>
    /// Both Type and FullName are compared with case-sensitive ==. Each FullName is rebuilt through
    /// the provider's name converter.
    /// </summary>
    public bool ContainsItem(string type, string fullName)
    {
        if (this.w() != null)
        {
            foreach (JallaRel.DbTools.Projects.ObjectItem item in this.w())
            {
                if ((item.Type == type) && (item.FullName == fullName))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Matches by reference against the open connections. Selects and activates the explorer on the
    /// first match, and shows an error if none matches.
    /// </summary>
    private void OnLocateConnection(object sender, EventArgs e)
    {
        foreach (IDataConnection connection in ServiceManager.Connections)
        {
            if ((IDataConnection) this.z() == connection)
            {
                ServiceManager.Explorer.HierarchyWindow.SelectNode((INode) connection, true);
                ServiceManager.Explorer.Window.Activate();
                return;
            }
        }
        ServiceManager.Messages.ShowError(null, UiStrings.so());
    }

    private void OnConnectionStateChanged(object sender, EventArgs e)
    {
        this.y().UpdateNodeStatus(this);
    }

    public override bool CanDelete()
    {
        return (base.CanDelete() && !(this.y() as CodeDocument).y());
    }

    public override bool CanRename()
    {
        return (base.CanRename() && !(this.y() as CodeDocument).y());
    }

    /// <summary>
    /// One image index is used when the connection is valid and open, another in every other case.
    /// </summary>
    public override int GetStateImageIndex()
    {
        IDataConnection tag = (IDataConnection) this.z();
        if (tag.IsValid && tag.ConnectionSupport.IsOpen)
        {
            return 0xd9;
        }
        return 0xd8;
    }

    public override bool CanExpand()
    {
        return false;
    }

    public override void AddContextMenuItems(IList items)
    {
        items.Add(new ContextMenuItem(UiStrings.vh(), ImageLibrary.a().Images[ImageLibrary.a(0x6d)], false, new EventHandler(this.OnLocateConnection)));
    }

    public override object GetBrowseObject2()
    {
        return ((INode)(z() as IDataConnection)).GetBrowseObject();
    }

    public override bool ConfirmDelete()
    {
        return ServiceManager.Messages.AskQuestionFormatted(null, UiStrings.aiu(), new object[] { this.g(), this.ac().Text });
    }

    /// <summary>
    /// Does nothing unless the parent ac() is a FolderItem; in that case it passes this node to the
    /// folder's a().
    /// </summary>
    public override void Refresh()
    {
        if ((this.ac() != null) && (this.ac() is FolderItem))
        {
            ((FolderItem) this.ac()).a(this);
        }
    }
}
