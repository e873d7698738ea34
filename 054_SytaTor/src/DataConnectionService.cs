using System;
using System.Collections;
using System.Windows.Forms;
using Microsoft.Win32;

using Devart.SytaTor;

/// <summary>
/// The database connections of the explorer: kept under the shell's registry root
/// ("Connections\0", "Connections\1" ...), listed as the root level of the explorer's hierarchy,
/// added through the connection editor.
/// </summary>
internal sealed class DataConnectionService : IDataConnectionService
{
	private const string ConnectionsKey = "Connections";
	private readonly ArrayList connections = new ArrayList();
	private IDataConnection currentConnection;
	private bool loaded;

	public event EventHandler CurrentConnectionChanged;
	public event NodeAddedEventHandler NodeAdded;
	public event NodeAddedEventHandler NodeMoved;
	public event NodeEventHandler NodeChanged;
	public event NodeEventHandler NodeChildrenInvalidated;
	public event NodeEventHandler NodeChildrenRemoved;
	public event NodeEventHandler NodeDeleted;
	public event NodeEventHandler RefreshStarted;
	public event EventHandler Refreshed;
	public event AsyncErrorHandler AsyncError;

	private ArrayList Connections
	{
		get
		{
			if (!loaded)
			{
				loaded = true;
				LoadConnections();
			}
			return connections;
		}
	}

	private void LoadConnections()
	{
		using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ServiceManager.Shell.RegistryRoot + ConnectionsKey))
		{
			if (key == null)
				return;
			string[] names = key.GetSubKeyNames();
			Array.Sort(names, delegate(string a, string b) { return int.Parse(a).CompareTo(int.Parse(b)); });
			foreach (string name in names)
				using (RegistryKey connectionKey = key.OpenSubKey(name))
					connections.Add(new DataConnection(this, connectionKey));
		}
	}

	public IDataConnection this[int index]
	{
		get { return (IDataConnection)Connections[index]; }
	}

	public int Count
	{
		get { return Connections.Count; }
	}

	public bool IsSynchronized
	{
		get { return false; }
	}

	public object SyncRoot
	{
		get { return connections; }
	}

	public void CopyTo(Array array, int index)
	{
		Connections.CopyTo(array, index);
	}

	public IEnumerator GetEnumerator()
	{
		return Connections.GetEnumerator();
	}

	public IDataConnection CurrentConnection
	{
		get { return currentConnection; }
	}

	/// <summary>The provider of the current connection, or null.</summary>
	public IDatabaseProvider CurrentProvider
	{
		get { return currentConnection == null ? null : ServiceManager.Providers[currentConnection.Provider]; }
	}

	/// <summary>Makes the connection of the explorer's selection current.</summary>
	public void SetCurrentConnection(IDataConnection connection)
	{
		if (connection == currentConnection)
			return;
		currentConnection = connection;
		if (CurrentConnectionChanged != null)
			CurrentConnectionChanged(this, EventArgs.Empty);
	}

	/// <summary>Drops a current connection that is no longer in the list.</summary>
	public void UpdateCurrentConnection()
	{
		if (currentConnection != null && !Connections.Contains(currentConnection))
			SetCurrentConnection(Connections.Count > 0 ? (IDataConnection)Connections[0] : null);
	}

	/// <summary>Reports the connection as changed, keeping or dropping its open and expanded state.</summary>
	/// <summary>The explorer knows its connections as IDataConnection; each is a DataConnection.</summary>
	public void SmartRefresh(IDataConnection connection, bool reopen, bool expand)
	{
		SmartRefresh((DataConnection)connection, reopen, expand);
	}

	public void SmartRefresh(DataConnection connection, bool reopen, bool expand)
	{
		DataConnection.FBlackNotifications = true;
		try
		{
			if (!reopen && connection.IsOpen)
				connection.Close();
			OnNodeChanged(connection);
			if (NodeChildrenInvalidated != null)
				NodeChildrenInvalidated(this, new NodeEventArgs(this, connection));
		}
		finally
		{
			DataConnection.FBlackNotifications = false;
		}
	}

	public IDataConnection AddConnection(IDataConnectionSupport connectionSupport)
	{
		DataConnection connection = new DataConnection(this, connectionSupport);
		Add(connection);
		return connection;
	}

	private void Add(IDataConnection connection)
	{
		INode previous = Connections.Count > 0 ? (INode)Connections[Connections.Count - 1] : null;
		Connections.Add(connection);
		SaveConnections();
		if (NodeAdded != null)
			NodeAdded(this, new NodeAddedEventArgs(this, null, previous, (INode)connection));
		SetCurrentConnection(connection);
	}

	/// <summary>Asks for a new connection of the provider (any provider when empty) and adds it.</summary>
	public IDataConnection PromptAndAddConnection(Guid provider)
	{
		using (ConnectionEditorForm form = new ConnectionEditorForm())
		{
			IDataConnection connection = form.CreateConnection(provider);
			if (connection != null)
				Add(connection);
			return connection;
		}
	}

	public IDataConnection PromptAndAddConnection()
	{
		return PromptAndAddConnection(Guid.Empty);
	}

	public void ModifyConnection(IDataConnection connection)
	{
		using (ConnectionEditorForm form = new ConnectionEditorForm())
			if (form.ModifyConnection(ref connection))
			{
				SaveConnections();
				OnNodeChanged((INode)connection);
			}
	}

	public void RemoveConnection(IDataConnection connection)
	{
		if (!Connections.Contains(connection))
			return;
		if (connection.IsOpen)
			connection.Close();
		Connections.Remove(connection);
		SaveConnections();
		if (NodeDeleted != null)
			NodeDeleted(this, new NodeEventArgs(this, (INode)connection));
		UpdateCurrentConnection();
	}

	/// <summary>Rewrites the connections key from the list.</summary>
	public void SaveConnections()
	{
		string root = ServiceManager.Shell.RegistryRoot + ConnectionsKey;
		Registry.CurrentUser.DeleteSubKeyTree(root, false);
		using (RegistryKey key = Registry.CurrentUser.CreateSubKey(root))
			for (int i = 0; i < Connections.Count; i++)
				using (RegistryKey connectionKey = key.CreateSubKey(i.ToString()))
					((IDataConnection)Connections[i]).SaveOptions(connectionKey);
	}

	private void OnNodeChanged(INode node)
	{
		if (NodeChanged != null)
		{
			// Handlers run on the shell's thread, as HierarchyBase calls them: a connection that a
			// worker opens or closes (a SQL run, the debugger) posts its change.
			NodeEventArgs e = new NodeEventArgs(this, node);
			Control marshal = ServiceManager.MarshalingControl;
			if (marshal != null && marshal.InvokeRequired)
				marshal.BeginInvoke(NodeChanged, new object[] { this, e });
			else
				NodeChanged(this, e);
		}
	}

	#region IHierarchy (the root level of the explorer: the connections)

	public ImageList Images
	{
		get { return ServiceManager.Images.ImageList; }
	}

	public IHierarchyWindow HierarchyWindow { get; set; }

	public bool IsRefreshing
	{
		get { return false; }
	}

	public void StartRefresh(INode node)
	{
		if (RefreshStarted != null)
			RefreshStarted(this, new NodeEventArgs(this, node));
		if (node != null)
			OnNodeChanged(node);
		if (Refreshed != null)
			Refreshed(this, EventArgs.Empty);
	}

	public void StopRefresh()
	{
	}

	public IList GetChildren(INode parentNode)
	{
		return parentNode == null ? (IList)Connections.Clone() : new ArrayList();
	}

	public INode GetChild(INode parentNode, int childIndex)
	{
		return parentNode == null ? (INode)Connections[childIndex] : null;
	}

	public int GetChildCount(INode parentNode)
	{
		return parentNode == null ? Connections.Count : 0;
	}

	/// <summary>The path's first step ('\x0001'-separated) names a connection; the rest is expanded by its own hierarchy.</summary>
	public INode ExpandPath(string path, bool expand, bool exactPath)
	{
		int separator = path.IndexOf('\x0001');
		string name = separator < 0 ? path : path.Substring(0, separator);
		foreach (IDataConnection connection in Connections)
			if (connection.Name == name)
			{
				INode node = (INode)connection;
				if (separator < 0 || !node.HasNestedHierarchy)
					return node;
				return node.GetNestedHierarchy().ExpandPath(path.Substring(separator + 1), expand, exactPath);
			}
		return null;
	}

	public IList GetContextMenuItems(INode node)
	{
		return new ArrayList();
	}

	public void DeleteNode(INode node)
	{
		if (node is IDataConnection && node.ConfirmDeleteNode())
			RemoveConnection((IDataConnection)node);
	}

	/// <summary>A connection is removed once its node has confirmed it.</summary>
	public bool DeleteObject(object nodeObject)
	{
		IDataConnection connection = nodeObject as IDataConnection;
		if (connection == null || !((INode)connection).ConfirmDeleteNode())
			return false;
		RemoveConnection(connection);
		return true;
	}

	public void ClearHierarchy()
	{
		foreach (IDataConnection connection in Connections)
			if (connection.IsOpen)
				connection.Close();
	}

	public void UpdateNodeStatus(INode node)
	{
		OnNodeChanged(node);
	}

	public object GetProperty(string propertyName)
	{
		return null;
	}

	public void SetProperty(string propertyName, object propertyValue)
	{
	}

	#endregion

	public void Unload()
	{
		ClearHierarchy();
	}
}
