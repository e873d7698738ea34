using JallaRel.DbTools;

/// <summary>
/// The connectable (a document or tool window that holds a connection) the user works in: the active tool window's
/// control first, then the active document window's control or document; written from its callers (the connection
/// service asks whether the active document will open a new connection itself), as the providers' DocumentHelper does.
/// </summary>
internal static class ActiveConnectableProvider
{
	public static IConnectable GetActiveConnectable()
	{
		IConnectable connectable = null;
		IToolWindow toolWindow = ServiceManager.Windows.ActiveWindow as IToolWindow;
		if (toolWindow != null)
			connectable = toolWindow.HostedControl as IConnectable;
		if (connectable == null)
		{
			IWindow documentWindow = ServiceManager.Windows.ActiveDocumentWindow;
			if (documentWindow != null)
			{
				toolWindow = documentWindow as IToolWindow;
				if (toolWindow != null)
					connectable = toolWindow.HostedControl as IConnectable;
				else
					connectable = ((IDocumentWindow)documentWindow).Document as IConnectable;
			}
		}
		return connectable;
	}
}
