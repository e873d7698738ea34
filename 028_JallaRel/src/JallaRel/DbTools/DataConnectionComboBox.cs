/*
 * Keeps one shared toolbar combo box that lists the data connections usable by the active document
 * or tool window and lets the user switch that target's connection. CreateInstance builds the
 * combo once and subscribes to connection-tree and window-activation events. Those handlers mostly
 * just set fillComboBox, and the list is rebuilt lazily in OnCommandIDUpdate. OnCommandIDExec
 * compares the selection with oldSelectedIndex to apply a change and rolls back on failure. All
 * state is static, so every caller shares the same combo and flags.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.Utils;
using System;

namespace JallaRel.DbTools
{
	internal class DataConnectionComboBox
	{
		/// <summary>
		/// Index of the item for the target's current connection, or -1 when none is selected. Exec
		/// uses it to tell a real change from a repeat and to restore the selection when applying
		/// fails.
		/// </summary>
		static int oldSelectedIndex = -1;
		static ICommandBarComboBox toolWindowComboBox;
		/// <summary>
		/// Starts true so that the first update query fills the list.
		/// </summary>
		static bool fillComboBox = true;

		public static void CreateInstance(ICommandBar commandBar)
		{
			// Guard so that repeated calls create one combo and subscribe the event handlers only
			// once.
			if (toolWindowComboBox == null)
			{
				ICommand command = ServiceManager.Commands.AddCommand(ConfigRes.CmdConnectionsCombo,
					  ConfigRes.GroupStandard, ConfigRes.CategoryDocument, string.Empty, string.Empty, -1, true, false);
				CommandTargetHelper.RegisterHandlers(ConfigRes.CmdConnectionsCombo,
					ConfigRes.GroupStandard, new CommandHandler(OnCommandIDExec), new CommandHandler(OnCommandIDUpdate));
				toolWindowComboBox = (ICommandBarComboBox)commandBar.AddControl(
					command, CommandBarControlType.ComboBox, -1);
				toolWindowComboBox.Caption = SR.DocumentsService_Connection;
				toolWindowComboBox.Enabled = false;
				toolWindowComboBox.ToolTip = SR.DocumentsService_DocumentConnection;
				toolWindowComboBox.Width = 150;

				// Connection-tree changes and window activation mark the list stale; the refill
				// itself waits for the next update query.
				ServiceManager.Connections.NodeAdded += new NodeAddedEventHandler(OnConnectionAdded);
				ServiceManager.Connections.NodeChanged += new NodeEventHandler(OnConnectionChanged);
				ServiceManager.Connections.NodeDeleted += new NodeEventHandler(OnConnectionDeleted);
				ServiceManager.Connections.NodeMoved += new NodeAddedEventHandler(OnConnectionMoved);
				ServiceManager.Windows.WindowActivated += new WindowEventHandler(OnActiveWindowChanged);
			}
		}

        /// <summary>
        /// Fire OnConnectionChanging for each tool window having this connection
        /// </summary>
        /// <param name="dataConnection"></param>
        /// <param name="deleting"></param>
        public static void ToolWindowsConnectionChanging(IDataConnection dataConnection, bool deleting)
		{
			foreach (IWindow window in ServiceManager.Windows)
			{
				if (window is IToolWindow)
				{
					IToolWindow toolWindow = (IToolWindow)window;
					// Only tool windows whose control already exists are considered, so no hosted
					// control is created just to notify it.
					if (toolWindow.IsControlCreated && (toolWindow.HostedControl is IConnectable))
					{
						IConnectable connectable = (IConnectable)toolWindow.HostedControl;
						if (connectable.ConnectionSupport != null)
						{
							// A null dataConnection acts as a wildcard, so every connectable tool
							// window is notified.
							if (dataConnection == null ||
								connectable.ConnectionSupport.DataConnection == dataConnection)
							{
								connectable.OnConnectionChanging(deleting);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Fire OnClosing for each tool window
		/// </summary>
		public static void ToolWindowsClosing()
		{
			foreach (IWindow window in ServiceManager.Windows)
			{
				if (window is IToolWindow)
				{
					IToolWindow toolWindow = (IToolWindow)window;
					if (toolWindow.IsControlCreated && (toolWindow.HostedControl is IConnectable))
					{
						((IConnectable)toolWindow.HostedControl).OnClosing();
					}
				}
			}
		}

		#region Command Handling

		private static void OnCommandIDExec(ICommand command, ref CommandStatus status)
		{
            IConnectable docConnectable = DocumentUtils.GetConnectable();
			if (docConnectable == null)
				return;

			// An unchanged index means the user picked the item already in effect, so nothing is
			// done.
			if (toolWindowComboBox.SelectedIndex != oldSelectedIndex)
			{
				// Connections are matched by display name; if two share a name, the first in
				// enumeration order is used.
				string name = toolWindowComboBox[toolWindowComboBox.SelectedIndex];
				foreach (IDataConnection dataConnection in ServiceManager.Connections)
				{
					if (name == dataConnection.Name && docConnectable.AllowChangeConnection)
					{
						try
						{
							// The target is warned before its connection support is swapped. If
							// either step throws, the combo is reset to the previous index and the
							// exception propagates.
							docConnectable.OnConnectionChanging(false);
							docConnectable.ConnectionSupport = dataConnection.ConnectionSupport;
							// Recorded only after both steps succeed, so a failed switch leaves
							// the old index as the baseline.
							oldSelectedIndex = toolWindowComboBox.SelectedIndex;
						}
						catch
						{
							toolWindowComboBox.SelectedIndex = oldSelectedIndex;
							throw;
						}
						break;
					}
				}
			}
		}

		private static void OnConnectionAdded(object sender, NodeAddedEventArgs e)
		{

            if (e.NewNode is IDataConnection)
			{
				fillComboBox = true;
				IDataConnection connection = (IDataConnection)e.NewNode;
				IWindowService windows = ServiceManager.Windows;
				for (int i = 0; i < windows.Count; i++)
				{
					IConnectable connectable = null;
					// Windows that are not tool windows are cast to IDocumentWindow, so any other
					// window kind would fail here.
					if (windows[i] is IToolWindow)
					{
						IToolWindow toolWindow = (IToolWindow)windows[i];
						if (toolWindow.IsControlCreated)
						{
							connectable = toolWindow.HostedControl as IConnectable;
						}
					}
					else
					{
						connectable = ((IDocumentWindow)windows[i]).Document as IConnectable;
					}
					if (connectable != null)
					{
						// A Guid.Empty provider accepts any connection. Only targets without a
						// connection receive the new one; existing assignments are kept. Example:
						// an open document with an empty provider and no connection gets the newly
						// added connection.
						if (connectable.Provider == Guid.Empty || connectable.Provider == connection.Provider)
						{
							if (connectable.ConnectionSupport == null)
							{
								connectable.ConnectionSupport = connection.ConnectionSupport;
							}
						}
					}
				}
			}
		}

		private static void OnConnectionChanged(object sender, NodeEventArgs e)
		{
			if (e.Node is IDataConnection)
			{
				fillComboBox = true;
			}
		}

		private static void OnConnectionDeleted(object sender, NodeEventArgs e)
		{
			if (e.Node is IDataConnection)
			{
				fillComboBox = true;
				IDataConnection connection = (IDataConnection)e.Node;
				// The window scan runs only when the deleted connection has created its support
				// object.
				if (((DataConnection)connection).IsConnectionSupportCreated)
				{
					IWindowService windows = ServiceManager.Windows;
					for (int i = 0; i < windows.Count; i++)
					{
						IConnectable connectable = null;
						if (windows[i] is IToolWindow)
						{
							IToolWindow toolWindow = (IToolWindow)windows[i];
							if (toolWindow.IsControlCreated)
							{
								connectable = toolWindow.HostedControl as IConnectable;
							}
						}
						else
						{
							connectable = ((IDocumentWindow)windows[i]).Document as IConnectable;
						}
						if (connectable != null)
						{
							// Every target holding that same support instance is detached by
							// setting its connection support to null.
							if (connectable.ConnectionSupport == connection.ConnectionSupport)
							{
								connectable.ConnectionSupport = null;
							}
						}
					}
				}
			}
		}

		private static void OnConnectionMoved(object sender, NodeAddedEventArgs e)
		{
			if (e.NewNode is IDataConnection)
			{
				fillComboBox = true;
			}
		}

		private static void FillConnectionCombo(IConnectable connectable)
		{
			// Each refill starts from an empty list with no selection.
			toolWindowComboBox.ClearItems();
			oldSelectedIndex = -1;
			SetEnable(true);
			if (connectable != null)
			{
				IDataConnection sessionConnection = null;
				if (connectable.ConnectionSupport != null)
				{
					sessionConnection = connectable.ConnectionSupport.DataConnection;
				}
				foreach (IDataConnection dataConnection in ServiceManager.Connections)
				{
					if (connectable.Provider == dataConnection.Provider || connectable.Provider == Guid.Empty)
					{
						// The current connection is always listed and selected; other connections
						// appear only when the target allows a change. Example: three matching
						// connections, current one second, AllowChangeConnection false: one item,
						// index 0 selected.
						if (dataConnection == sessionConnection)
						{
							int index = toolWindowComboBox.AddItem(dataConnection.Name);
							toolWindowComboBox.SelectedIndex = index;
							oldSelectedIndex = index;
						}
						else if (connectable.AllowChangeConnection)
						{
							toolWindowComboBox.AddItem(dataConnection.Name);
						}
					}
				}
			}
			SetEnable(false);
		}

		private static void SetEnable(bool enable)
		{
		}

		private static void OnCommandIDUpdate(ICommand command, ref CommandStatus status)
		{
			IConnectable connectable = DocumentUtils.GetConnectable();
			// The command is usable only while a connectable target exists.
			command.Enabled = connectable != null;
			if (fillComboBox)
			{
				// The flag is cleared before filling, so one refill happens per stale event.
				fillComboBox = false;
				FillConnectionCombo(connectable);
			}
			else if (connectable == null || (connectable != null && connectable.ConnectionSupport == null))
			{
				SetEnable(true);
			}
			status = CommandStatus.Ok;
		}

		#endregion

		#region Event Handling

		private static void OnActiveWindowChanged(IWindow window)
		{
			// Any activation can change the target, so the list is marked stale.
			fillComboBox = true;
		}

		#endregion
	}
}
