using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;

using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.DbObjects;


namespace JallaRel.DbTools.Projects
{
	/// <summary>
	/// Provides an object item.
	/// </summary>
	internal class ObjectItem : Node, IProjectItem
	{
		#region Variables
		protected string objectType;
		private string _owner;
		private string _name;
		#endregion Variables
		/// <summary>
		/// Initializes a new instance of ObjectItem.
		/// </summary>
		public ObjectItem(string type, string owner, string name) : base(null)
		{
			objectType = type;
			_owner = owner;
			_name = name;

			// Sets the icon and type
			NodeObject = this;
			// Fixed overlay that marks database object references apart from file nodes.
			overlayIndex = 216;
		}

		/// <summary>
		/// Gets the object owner name.
		/// </summary>
		public string Owner
		{
			get { return _owner; }
		}

		/// <summary>
		/// Gets the full name of the object item. Includes the owner when provided.
		/// </summary>
		[Browsable(false)]
		public virtual string FullName
		{
			get
			{
				// Throws when the node is not yet in a DatabaseProjectHierarchy, since the
				// provider is read from that hierarchy.
				Guid providerRef = (ParentHierarchy as DatabaseProjectHierarchy).Factory.Provider;
				SchemaObjectNameConverter nameConverter = (SchemaObjectNameConverter) ServiceManager.Providers[providerRef].CreateObject("SchemaObjectNameConverter");
				string owner = "";

				// Owner validation
				if (Owner != null && Owner != "")
					owner = nameConverter.Validate(Owner, ValidateOptions.Forward | ValidateOptions.RemoveFormatting) + ".";

				return owner + nameConverter.Validate(_name, ValidateOptions.Forward | ValidateOptions.RemoveFormatting);
			}
		}

		/// <summary>
		/// Gets the Data Connection.
		/// </summary>
		[Browsable(false)]
		public IDataConnection DataConnection
		{
			// Assumes the parent is a ConnectionNode; a parent of another type throws.
			get { return ParentNode == null ? null : (ParentNode as ConnectionNode).NodeObject as IDataConnection; }
		}

		/// <summary>
		/// Compare when this is the owner (if provided) and name.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			// Owner is compared ignoring case and name with case, so two items differing only in
			// owner case are equal.
			return obj is ObjectItem && string.Compare(((ObjectItem) obj)._owner, _owner, true) == 0 && string.Compare(((ObjectItem) obj)._name, _name) == 0;
		}

		public override int GetHashCode()
		{
			// Uses the base hash, which may not agree with the field-based Equals above.
			return base.GetHashCode();
		}

		/// <summary>
		/// Copies the information to another ObjectItem
		/// </summary>
		/// <param name="newObjectItem"> Target object</param>
		public virtual void CopyTo(ObjectItem newObjectItem)
		{
			// Copies instance variables
			newObjectItem._name = _name;
			newObjectItem._owner = _owner;
			newObjectItem.objectType = objectType;
			newObjectItem.overlayIndex = overlayIndex;
			newObjectItem.ParentHierarchy = ParentHierarchy;
			// Takes the same parent and hierarchy, so the copy resolves the same connection and
			// provider.
			newObjectItem.ParentNode = ParentNode;
		}

		/// <summary>
		/// Returns the full name of the object item
		/// </summary>
		/// <returns>Full name of the object item</returns>
		public override string ToString()
		{
			return FullName;
		}

		private void Open(object sender, EventArgs e)
		{
			// Stopped in the outer finally, so the wait cursor ends even when an error is shown.
			ServiceManager.Wait.Start();

			try
			{
				try
				{
					// Check if object is valid
					if (DataConnection == null || !DataConnection.IsValid)
						throw new DbToolsException(string.Format(ResourceStrings2.UnknownConnection(), FullName));

					// Open database connection
					DataConnectionSupport support = DataConnection.ConnectionSupport as DataConnectionSupport;
					// The connection is opened before the object lookup, since CreateObjectByType
					// queries the database.
					support.Open();

					// Get database object instance
					DbObject dbObject = support.CreateObjectByType(FullName, false, true, new string[] { objectType }) as DbObject;
					dbObject.CheckObjectValid();
							
					// Select it in security manager or explorer
					if (objectType == "User" || objectType == "Profile" || objectType == "Role")
					{
						// Show security window and set connection
						IToolWindow win = ServiceManager.Windows.FindToolWindow(ObjectDuplicator.GetWindowId());
						((IConnectable)win.HostedControl).ConnectionSupport = support;
						((IConnectable)win.HostedControl).ConnectOnActivate = true;
						win.Activate();

						// Select node
						INode node = ((SecurityManagerBase) win.HostedControl).SelectPath(dbObject.GetPath());
						// A path that cannot be selected means the object is no longer in the
						// database.
						if (node == null)
							throw new DbToolsException( string.Format( ErrorsRes.ObjectNotExists, FullName ) );

						// Activate main window
						win.Activate();
					}
					else
					{
						INode node = ((HierarchyBase) support.Hierarchy).ExpandPath(dbObject.GetPath(), false, true);
						if (node == null)
							throw new DbToolsException( string.Format( ErrorsRes.ObjectNotExists, FullName ) );

						node.ParentHierarchy.HierarchyWindow.SelectNode(node, true);
						ServiceManager.Explorer.Window.Activate();
					}
				}
				catch(Exception ex)
				{
					ServiceManager.Messages.ShowError(null, ex);
				}
			}
			finally
			{
				ServiceManager.Wait.Stop();
			}
		}

		private void OpenObject(object sender, EventArgs e)
		{
			OnDoubleClick();
		}
		#region IProjectItem Members
		[Browsable(false)]
		public IProject Project
		{
			get { return ParentHierarchy as IProject; }
		}

		public string Name
		{
			get { return _name; }
		}

		[Browsable(false)]
		public string Type
		{
			get { return objectType; }
		}

		public object GetProperty(string propertyName)
		{
			if (propertyName == "FullName")
				return FullName;

			throw new NotSupportedException();
		}
		#endregion IProjectItem Members

		#region INode Members
		[Browsable(false)]
		public override bool CanDeleteNode
		{
			get { return !(ParentHierarchy as DatabaseProjectHierarchy).IsDeploying; }
		}

		[Browsable(false)]
		public override bool CanEditText
		{
			get { return false; }
		}

		[Browsable(false)]
		public override bool HasDataObject
		{
			get { return true; }
		}

		[Browsable(false)]
		public override int IconIndex
		{
			get
			{
				// Without a live connection the icon factory is not reachable, so a generic icon
				// is used.
				if (DataConnection != null && DataConnection.ConnectionSupport != null)
				   return ((DataConnectionSupport) DataConnection.ConnectionSupport).DbObjectNodeFactory.GetNodeImageIndex(objectType);
				
				// Default icon
				return 19;
			}
		}

		public override void GetContextMenuItems(IList menuItems)
		{
			if (objectType == "User" || objectType == "Profile" || objectType == "Role")
				menuItems.Add(new ContextMenuItem(ResourceStrings2.ShowSecurity(), 305, false, new EventHandler(Open)));
			else
				menuItems.Add(new ContextMenuItem(ResourceStrings2.ShowInExplorer(), 109, false, new EventHandler(Open)));

			menuItems.Add(new ContextMenuItem(ResourceStrings2.Open(), new EventHandler(OpenObject)));
		}

		public override bool ConfirmDeleteNode()
		{
			// Ask user if wants a node deleted
			return ServiceManager.Messages.AskQuestionFormatted(null, ResourceStrings2.ObjectDeleteQuestion(), FullName, (ParentHierarchy as DatabaseProjectHierarchy).Name);
		}

		public override IDataObject CreateDataObject()
		{
			IDataObject dataObject = base.CreateDataObject();

			// When draggin tables ou views in SQL Editor, include ObjectItem format
			if (objectType == "Table" ||
				 objectType == "View" ||
				 objectType == "Materialized View" ||
				 objectType == "Object Table" ||
				 objectType == "Xml Table")
				dataObject.SetData(ConfigRes.ObjectItemFormat, this);

			return dataObject;
		}

		public override object GetBrowseObject()
		{
			return BrowseComponentBuilder.GetBrowseComponent("ObjectItem", this, Name);
		}

		public override bool OnDoubleClick()
		{
			// Open dialog on User, Role or Profile or launch describe command for other objects
			if (objectType == "User" || objectType == "Profile" || objectType == "Role")
				Open(this, EventArgs.Empty);
			else
				try
				{
					if (DataConnection == null || !DataConnection.IsValid)
						throw new DbToolsException(string.Format(ResourceStrings2.UnknownConnection(), FullName));

					DataConnectionSupport support = (DataConnectionSupport) DataConnection.ConnectionSupport;
					DocumentHelper.OpenDbObjectDocument(null, support.DescribeDatabaseObject(FullName, true, new string[] { objectType }));
				}
				catch (Exception e)
				{
					ServiceManager.HandleException(this, e);
				}

			return true;
		}
		#endregion INode Members
	}
}
