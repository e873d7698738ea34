/*
 * Tree nodes for an index and a foreign key. They pick an image from uniqueness or saved state,
 * and their menu item and default action open a constraint editor. If the editor accepts a change,
 * a changed name is renamed through the object manager and the owning table's node is refreshed,
 * and on any failure or cancel the table is refreshed in finally. ForeignKeyNode keeps IndexNode's
 * image logic but replaces the edit handler.
 */
using System;
using System.Collections;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;

class IndexNode : DbObjectNodeBase
{
    private string msgIndexDescribed;

    public IndexNode(IContainerObject owner)
        : base(owner)
    {
        this.msgIndexDescribed = UiStrings.IndexDescribed;
        this.imgIndex = UiStrings.IndexImage;
        this.HasChildren = false;
        this.AllowRename = true;
    }

    /// <summary>
    /// iImage is set before the base call so the base can use it: 7 for a unique index, otherwise
    /// 8.
    /// </summary>
    public override int GetImageIndex()
    {
        if (this.Index.Unique)
            this.iImage = 7;
        else
            this.iImage = 8;

        return base.GetImageIndex();
    }

    private DbIndex Index
    {
        get { return (DbIndex)Data; }
    }

    public override bool CanRename
    {
        get { return true; }
    }

    public override void AddContextMenuItems(IList contextMenu)
    {
        contextMenu.Add(new ContextMenuItem(UiStrings.ModifyIndexMenu, new EventHandler(OnRename)));
    }

    public override bool ExecuteDefault()
    {
        OnRename(Data, new EventArgs());
        return true;
    }

    /// <summary>
    /// The node is populated before the summary is shown. The output's last argument is true unless
    /// the active pane is "SQL Log".
    /// </summary>
    public override void ShowSummary()
    {
        Populate();
        base.ShowSummary();
        ServiceManager.Output.OutputString("General", String.Format(msgIndexDescribed, Index.OwnerObject.FullName), ServiceManager.Output.ActivePane != "SQL Log");
    }

    protected void OnRename(object sender, EventArgs e)
    {
        // Refreshed starts true, so a failure in CheckObjectValid skips the refresh. Once the
        // object is valid it is false, so an exception or an editor that returns false triggers
        // the refresh in finally.
        bool Refreshed = true;

        try
        {
            Index.CheckObjectValid();
            DbObject dbTable = Index.OwnerObject;

            Refreshed = false;

            dbTable.Describe(false);
            // The name is captured before editing so a rename can be detected, and RenameObject
            // then receives the new and the old name.
            string sIndex = Index.FullName;

            if (ConstraintValidator.Edit(Index, dbTable))
            {
                if (sIndex != Index.FullName)
                {
                    Index.ConnectionSupport.DbObjectManager.RenameObject(Index, Index.FullName, sIndex);
                }

                ((HierarchyAdapter)TreeView).RefreshObject(dbTable);
                Refreshed = true;
                TreeView.UpdateNodeStatus(this);
                ServiceManager.Output.OutputString("General", String.Format(msgIndexDescribed, dbTable.FullName), ServiceManager.Output.ActivePane != "SQL Log");
            }
        }
        catch (Exception ex)
        {
            ServiceManager.Messages.ShowError(DbObjectNodeBase.Message, ex);
        }
        finally
        {
            if (Refreshed == false)
            {
                ((HierarchyAdapter)TreeView).RefreshObject(Index.OwnerObject);
            }
        }

    }
}

class ForeignKeyNode : IndexNode
{
    public ForeignKeyNode(IContainerObject owner)
        : base(owner)
    {
        this.imgIndex = UiStrings.ForeignKeyImage;
    }

    /// <summary>
    /// A saved foreign key returns image 6 straight away, and otherwise IndexNode's uniqueness rule
    /// applies.
    /// </summary>
    public override int GetImageIndex()
    {
        if (this.SavedFlag)
        {
            this.iImage = 6;
            return this.iImage;
        }

        return base.GetImageIndex();
    }

    private DbForeignKey ForeignKey
    {
        get { return (DbForeignKey)Data; }
    }

    public override void AddContextMenuItems(IList contextMenu)
    {
        contextMenu.Add(new ContextMenuItem(UiStrings.ModifyForeignKeyMenu, new EventHandler(OnForeignKeyRename)));
    }

    public override bool ExecuteDefault()
    {
        OnForeignKeyRename(Data, new EventArgs());
        return true;
    }

    protected void OnForeignKeyRename(object sender, EventArgs e)
    {
        string sForeignKey;
        bool Refreshed = true;

        try
        {
            ForeignKey.CheckObjectValid();
            DbTable dbTable = ForeignKey.OwnerObject as DbTable;

            Refreshed = false;

            dbTable.Describe(false);
            sForeignKey = this.ForeignKey.FullName;

            if (ConstraintValidator.Edit(ForeignKey, ForeignKey.OwnerObject))
            {
                if (sForeignKey != ForeignKey.FullName)
                {
                    ForeignKey.ConnectionSupport.DbObjectManager.RenameObject(ForeignKey, ForeignKey.FullName, sForeignKey);
                }

                ((HierarchyAdapter)TreeView).RefreshObject(ForeignKey.OwnerObject);
                Refreshed = true;
                TreeView.UpdateNodeStatus(this);
                // The message is read from UiStrings, because IndexNode's message field is
                // private.
                ServiceManager.Output.OutputString("General", String.Format(UiStrings.IndexDescribed, ForeignKey.OwnerObject.FullName), ServiceManager.Output.ActivePane != "SQL Log");
            }
        }
        catch (Exception ex)
        {
            ServiceManager.Messages.ShowError(DbObjectNodeBase.Message, ex);
        }
        finally
        {
            if (Refreshed == false)
            {
                ((HierarchyAdapter)TreeView).RefreshObject(ForeignKey.OwnerObject);
            }
        }

    }
}
