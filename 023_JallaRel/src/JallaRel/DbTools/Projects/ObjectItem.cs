/*
 * Project tree entry that refers to a database object by type, owner and name, and resolves it
 * through the connection node it sits under. Its node object is itself, so the displayed text is
 * the quoted FullName, built with the name converter of the project hierarchy's provider.
 * Double-click and the context menu either open the object's description or locate it, in the
 * database explorer or, for users, profiles and roles, in the security manager. Errors in these
 * paths are reported rather than thrown, and deletion is blocked while the project is deploying.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data.Common;
using System.Drawing.Design;
using System.Windows.Forms;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Security;

namespace JallaRel.DbTools.Projects
{
  internal class ObjectItem : Node, IProjectItem
  {
    private string name;
    private string owner;
    protected string type;

    public ObjectItem(string type, string owner, string name) : base(null)
    {
      this.type = type;
      this.owner = owner;
      this.name = name;
      // Pointing the node object at itself makes Text and sorting use ToString, which returns
      // FullName.
      NodeObject = this;
      overlayIndex = (int)DatabaseImage.Segment;
    }

    #region Override methods

      /// <summary>
      /// Owners match ignoring case but names must match exactly. Owners "HR" and "hr" with name
      /// "emp" are equal, while names "emp" and "EMP" are not. The type is not compared.
      /// </summary>
      public override bool Equals(object obj)
      {
        return (obj is ObjectItem) &&
               (string.Compare(((ObjectItem)obj).owner, this.owner, true) == 0) &&
               (string.Compare(((ObjectItem)obj).name, this.name) == 0);
      }

      public override int GetHashCode()
      {
        return base.GetHashCode ();
      }

      public override string ToString()
      {
        return FullName;
      }

    #endregion Override methods

    #region Virtual methods

      /// <summary>
      /// Copies identity, overlay and tree links, but not child nodes, expansion state or the node
      /// object, which a new item already sets to itself.
      /// </summary>
      public virtual void CopyTo(ObjectItem newObjectItem)
      {
        newObjectItem.name = name;
        newObjectItem.owner = owner;
        newObjectItem.type = type;
        newObjectItem.overlayIndex = overlayIndex;
        newObjectItem.ParentHierarchy = ParentHierarchy;
        newObjectItem.ParentNode = ParentNode;
      }

    #endregion ///Virtual methods

    #region Properties

      [Browsable(false)]
      public virtual string FullName
      {
        get
        {
          // ParentHierarchy must be a ProjectHierarchy; its factory's provider id selects the name
          // converter that quotes the identifiers.
          Guid providerId = ((ProjectHierarchy)ParentHierarchy).Factory.Provider;
          SchemaObjectNameConverter nameConverter =
            (SchemaObjectNameConverter)ServiceManager.Providers[providerId].CreateObject("SchemaObjectNameConverter");

          string ownerStr = "";

          // For owner "hr" and name "emp", the result is the quoted owner, a dot and the quoted
          // name. A null or empty owner gives just the quoted name.
          if (Owner != null && Owner != String.Empty)
            ownerStr = nameConverter.Validate(Owner, ValidateOptions.Quote) + ".";

          return ownerStr + nameConverter.Validate(name, ValidateOptions.Quote);
        }
      }

      public string Owner
      {
        get
        {
          return owner;
        }
      }     

      [Browsable(false)]
      public IDataConnection DataConnection
      {
        get
        {
          // This works only under a ConnectionItem: any other parent makes the as-cast yield null
          // and the property access then throws.
          if (ParentNode == null)
            return null;
          else
            return (ParentNode as ConnectionItem).NodeObject as IDataConnection;
        }
      }

    #endregion Properties

    #region Overrides

      #region Overrides. Properties   

      [Browsable(false)]
      public override bool HasNestedHierarchy
      {
        get
        {
          return false;
        }
      }

      #endregion Overrides. Properties

      #region Overrides. Methods

        public override void GetContextMenuItems(IList menuItems)
        {
          // Security principals are looked up in the security manager and other types in the
          // database explorer. Both items use the same handler, which branches on type again.
          // Unlike the base method, this does not clear existing items.
          if (type == "User" || type == "Profile" || type == "Role")
            menuItems.Add(new ContextMenuItem(SR.FindInSecurityManager, ServiceManager.ImageRepository.GetImage(305), false, new
              EventHandler(FindInDbExplorer_Click)));
          else
            menuItems.Add(new ContextMenuItem(SR.FindInDbExplorer, ServiceManager.ImageRepository.GetImage(109), false, new
              EventHandler(FindInDbExplorer_Click)));

          menuItems.Add(new ContextMenuItem(SR.Open, new EventHandler(Open_Click)));
        }

        public override bool ConfirmDeleteNode()
        {
          return ServiceManager.Messages.AskQuestionFormatted(null, SR.ConfirmRemoveObjectItem,
            this.FullName, ((ProjectHierarchy)ParentHierarchy).Name);
        }

        public override IDataObject CreateDataObject()
        {
          IDataObject result = base.CreateDataObject();

          // Only table-like types also carry the item itself in the object-item format, so drop
          // targets that read that format receive the project item.
          if (type == "Table" || type == "View" || type == "Materialized View" ||
              type == "Object Table" || type == "Xml Table")
            result.SetData(ConfigRes.ObjectItemFormat, this);              

          return result;
        }

        public override object GetBrowseObject()
        {
          return BrowseComponentBuilder.GetBrowseComponent("ObjectItem", this, this.Name);
        }

        /// <summary>
        /// Always reports the double-click as handled. Users, profiles and roles are located
        /// instead of opened. Other objects are described from the live connection and shown, and
        /// any failure goes to the exception handler.
        /// </summary>
        public override bool OnDoubleClick()
        {
          if (type == "User" || type == "Profile" || type == "Role")
          {
            FindInDbExplorer_Click(this, EventArgs.Empty);
            return true;
          }

          try
          {
            if (DataConnection == null || !DataConnection.IsValid)
              throw new DbToolsException(string.Format(SR.InvalidObjectLink, FullName));
            DataConnectionSupport support = ((DataConnectionSupport)DataConnection.ConnectionSupport);
            IDbObject obj;
            obj = support.DescribeDatabaseObject(FullName, true, type);
            DocumentUtils.ShowDbObject((IDbObjectNode)null, obj);
          }
          catch (Exception e)
          {
            ServiceManager.HandleException(this, e);
          }          
          return true;
        }

      #endregion Overrides. Methods

    #endregion ///Overrides

    #region Interface IProjectItem Implementation        

      [Browsable(false)]
      public IProject Project
      {
        get
        {
          return this.ParentHierarchy as IProject;
        }
      }

      public string Name
      {
        get
        {
          return name;
        }
      }

      [Browsable(false)]
      public string Type
      {
        get
        {
          return type;
        }
      }

      /// <summary>
      /// Only "FullName" is supported; any other name throws NotSupportedException.
      /// </summary>
      public object GetProperty(string propertyName)
      {
        switch (propertyName)
        {
          case "FullName":
            return this.FullName;
        }

        throw new NotSupportedException();
      }

      [Browsable(false)]
      public override bool CanDeleteNode
      {
        get
        {
          return !((ProjectHierarchy)ParentHierarchy).IsDeploying;
        }
      }

      [Browsable(false)]
      public override bool CanEditText
      {
        get
        {
          return false;
        }
      }

      [Browsable(false)]
      public override bool HasDataObject
      {
        get
        {
          return true;
        }
      }

      [Browsable(false)]
      public override int IconIndex
      {
        get
        {
          // Without a connection or its support object, the generic text-file image is used.
          // Otherwise the connection's node factory picks the image for this object type.
          if (DataConnection == null || DataConnection.ConnectionSupport == null)
            return (int)DatabaseImage.TextFile;

          return ((DataConnectionSupport)DataConnection.ConnectionSupport).DbObjectNodeFactory.GetNodeImageIndex(type);
        }
      }

    #endregion ///Interface IProjectItem Implementation

    #region Private implementation

      private void FindInDbExplorer_Click(object sender, EventArgs e)
      {
        // The wait indicator is stopped in the finally block, so it ends even when the lookup
        // fails and the error is shown.
        ServiceManager.Wait.Start();

        try
        {
          if (DataConnection == null || !DataConnection.IsValid)
            throw new DbToolsException(string.Format(SR.InvalidObjectLink, FullName));

          DataConnectionSupport support = ((DataConnectionSupport)DataConnection.ConnectionSupport);
          support.Open();

          DbObject obj = support.CreateObjectByType(FullName, false, true, type) as DbObject;
          obj.CheckObjectValid();

          if (type == "User" || type == "Profile" || type == "Role")
          {
            // The tool window is pointed at this connection, with connect-on-activate set, before
            // Activate and the path selection.
            IToolWindow toolWindow = ServiceManager.Windows.FindToolWindow(DbSecurityNode.SecurityManagerId);
            ((IConnectable)toolWindow.HostedControl).ConnectionSupport = support;
            ((IConnectable)toolWindow.HostedControl).ConnectOnActivate = true;
            toolWindow.Activate();
            INode resultNode = ((DbSecurityManager)toolWindow.HostedControl).SelectNodeByPath(obj.GetPath());

            if (resultNode == null)
              throw new DbToolsException(string.Format(ErrorsRes.ObjectNotExists, FullName));

            toolWindow.Activate();
          }
          else
          {
            // Expands the explorer tree along the object's path. A null result means no node
            // exists there and becomes an ObjectNotExists error.
            INode resultNode = ((HierarchyBase)support.Hierarchy).ExpandPath(obj.GetPath(), false, true);

            if (resultNode == null)
              throw new DbToolsException(string.Format(ErrorsRes.ObjectNotExists, FullName));

            resultNode.ParentHierarchy.HierarchyWindow.SelectNode(resultNode, true);
            ServiceManager.Explorer.Window.Activate();
          }
        }
        catch (Exception ex)
        {
          ServiceManager.Messages.ShowError(null, ex);
        }
        finally
        {
          ServiceManager.Wait.Stop();
        }
      }      

      /// <summary>
      /// Open takes the double-click path, including the redirect for security principals.
      /// </summary>
      private void Open_Click(object sender, EventArgs e)
      {
        OnDoubleClick();
      }

    #endregion Private implementation
  }
}
