/*
 * Wraps a ServiceController and exposes its name, machine, display name and status as text for a
 * property grid, with every member locking on the instance. When a controller call throws
 * InvalidOperationException, skipGettingStatus is set, and DisplayName, Status and GetName then
 * fall back to the service name and unknown status without querying again. A lazily created list
 * of associated connections is written to registry values by SaveOptions and rebuilt by
 * LoadOptions, which matches the stored names against ServiceManager.Connections. LoadOptions also
 * retargets the controller from a "machine:service" or "service" name, the form GetName(true)
 * produces.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ServiceProcess;
using System.Windows.Forms;
using Microsoft.Win32;

namespace JallaRel.DbTools.MySql
{
	internal class MySqlServiceInfo
	{
		ServiceController serviceController;
		ArrayList associatedConnections;
		/// <summary>
		/// Once set after a failed query, this stays set until SkipGettingStatus is assigned false.
		/// </summary>
		bool skipGettingStatus = false;
		/// <summary>
		/// When set, GetName(false) drops the machine prefix for remote services.
		/// </summary>
		bool shortName = false;

		public MySqlServiceInfo(ServiceController serviceController)
		{
			this.serviceController = serviceController;
		}

		public MySqlServiceInfo(ServiceController serviceController, bool shortName)
			: this(serviceController)
		{
			this.shortName = shortName;
		}

		/// <summary>
		/// Each listed status maps to localized text, and any other value gives the unknown text.
		/// </summary>
		public static string GetStatusText(ServiceControllerStatus status)
		{
			if (status == ServiceControllerStatus.Running)
				return MySqlSR.ServiceControllerStatusRunning;
			if (status == ServiceControllerStatus.StartPending)
				return MySqlSR.ServiceControllerStatusStartPending;
			if (status == ServiceControllerStatus.Stopped)
				return MySqlSR.ServiceControllerStatusStopped;
			if (status == ServiceControllerStatus.StopPending)
				return MySqlSR.ServiceControllerStatusStopPending;
			if (status == ServiceControllerStatus.Paused)
				return MySqlSR.ServiceControllerStatusPaused;
			if (status == ServiceControllerStatus.PausePending)
				return MySqlSR.ServiceControllerStatusPausePending;
			if (status == ServiceControllerStatus.ContinuePending)
				return MySqlSR.ServiceControllerStatusContinuePending;

			return MySqlSR.ServiceControllerStatusUnknown;
		}

		/// <summary>
		/// Returns the label of the action that brings the service to the given target status (Running
		/// gives start), and empty for any status not listed.
		/// </summary>
		public static string GetStatusAction(ServiceControllerStatus status)
		{
			if (status == ServiceControllerStatus.Running)
				return MySqlSR.ServiceStart;
			if (status == ServiceControllerStatus.Stopped)
				return MySqlSR.ServiceStop;
			if (status == ServiceControllerStatus.PausePending)
				return MySqlSR.ServiceRestart;

			return string.Empty;
		}

		[Browsable(false)]
		public bool SkipGettingStatus
		{
			get
			{
				lock (this)
				{
					return skipGettingStatus;
				}
			}
			set
			{
				lock (this)
				{
					skipGettingStatus = value;
				}
			}
		}

		[Browsable(false)]
		public ServiceController ServiceController
		{
			get
			{
				lock (this)
				{
					return serviceController;
				}
			}
		}

		[Browsable(true), ReadOnly(true)]
		public string ServiceName
		{
			get
			{
				lock (this)
				{
					return serviceController.ServiceName;
				}
			}
		}

		[Browsable(true), ReadOnly(true)]
		public string MachineName
		{
			get
			{
				lock (this)
				{
					// "." means the local machine, so the grid shows an empty machine name for it.
					if (serviceController.MachineName == ".")
						return string.Empty;
					return serviceController.MachineName;
				}
			}
		}

		[Browsable(true), ReadOnly(true)]
		public string DisplayName
		{
			get
			{
				lock (this)
				{
					// ServiceName takes the same monitor again, which works because Monitor locks
					// are re-entrant for the thread that holds them.
					string name = ServiceName;
					if (!skipGettingStatus)
					{
						try
						{
							name = serviceController.DisplayName;
						}
						catch (InvalidOperationException exception)
						{
							Utils.Tracer.WriteException(exception);
							skipGettingStatus = true;
						}
					}
					return name;
				}
			}
		}

		[Browsable(false)]
		public ArrayList AssociatedConnections
		{
			get
			{
				lock (this)
				{
					if (associatedConnections == null)
						associatedConnections = new ArrayList();

					return associatedConnections;
				}
			}
		}

		[Browsable(true), ReadOnly(true)]
		public string Status
		{
			get
			{
				lock (this)
				{
					// The controller is queried only when there is a non-empty service name and no
					// earlier failure.
					if (ServiceName != null && ServiceName != string.Empty && !skipGettingStatus)
					{
						try
						{
							return GetStatusText(serviceController.Status);
						}
						catch (InvalidOperationException exception)
						{
							Utils.Tracer.WriteException(exception);
							skipGettingStatus = true;
						}
					}

					return MySqlSR.ServiceControllerStatusUnknown;
				}
			}
		}

		[Browsable(false)]
		public bool IsMysqlService
		{
			get
			{
				lock (this)
				{
					// This is a case-insensitive substring test, so "WinMySqlSvc" lowers to
					// "winmysqlsvc" and matches.
					return ServiceName.ToLower().IndexOf("mysql") >= 0;
				}
			}
		}

		[Browsable(false)]
		public bool ShortName
		{
			set { shortName = value; }
		}

		public object GetBrowsableObject()
		{
			lock (this)
			{
				// DisplayName can query the controller here and may set the skip flag.
				return Utils.BrowseComponentBuilder.GetBrowseComponent("Service", this, DisplayName);
			}
		}

		public void Close()
		{
			lock (this)
			{
				serviceController.Close();
			}
		}

		public ServiceControllerStatus GetStatus()
		{
			lock (this)
			{
				return serviceController.Status;
			}
		}

		public void SaveOptions(RegistryKey nodeKey)
		{
			lock (this)
			{
				int count = 0;
				if (associatedConnections != null)
				{
					foreach (object connection in associatedConnections)
					{
						// Values are named connection0, connection1 and so on; LoadOptions reads
						// every value under the key; the caller writes into a key it has just
						// created, so no older values remain.
						nodeKey.SetValue("connection" + count++, connection.ToString());
					}
				}
			}
		}

		public void LoadOptions(RegistryKey nodeKey, string name)
		{
			lock (this)
			{
				// One part means a local service and two parts mean machine and service, so
				// "srv1:Db" targets service Db on srv1. Three or more parts throw.
				string[] serviceName = (name).Split(':');

				if (serviceName.Length == 1)
				{
					serviceController.MachineName = ".";
					serviceController.ServiceName = serviceName[0];
				}
				else if (serviceName.Length == 2)
				{
					serviceController.MachineName = serviceName[0];
					serviceController.ServiceName = serviceName[1];
				}
				else
					throw new Exception(string.Format(MySqlSR.CannotLoadService, nodeKey.Name));
				// Every value under the key is taken as a connection name. Names that match no
				// current connection are skipped, and matches are added to whatever the list
				// already holds.
				string[] valueNames = nodeKey.GetValueNames();
				foreach (string valueName in valueNames)
				{
					string connection = (string)nodeKey.GetValue(valueName);
					foreach (IDataConnection testconn in ServiceManager.Connections)
					{
						if (testconn.Name == connection)
							AssociatedConnections.Add(testconn);
					}
				}
			}
		}

		public override string ToString()
		{
			lock (this)
			{
				return GetName(false);
			}
		}

		public bool IsEqualTo(MySqlServiceInfo si)
		{
			lock (this)
			{
				// Equality uses the machine name, which is empty for local, and the technical
				// service name, not the display name.
				return si != null && si.MachineName == MachineName && si.ServiceName == ServiceName;
			}
		}

		public string GetName(bool technical)
		{
			lock (this)
			{
				string serviceName = serviceController.ServiceName;
				// technical returns the service key; otherwise the display name is tried unless an
				// earlier query failed.
				if (!technical && !skipGettingStatus)
				{
					try
					{
						serviceName = serviceController.DisplayName;
					}
					catch (InvalidOperationException exception)
					{
						Utils.Tracer.WriteException(exception);
						skipGettingStatus = true;
					}
				}
				if (serviceController.MachineName != ".")
				{
					// For machine "srv1" and display name "Db", this gives "srv1:Db", or just "Db"
					// when shortName is set and technical is false.
					if (technical || !shortName)
					{
						return serviceController.MachineName + ":" + serviceName;
					}
					else
					{
						return serviceName;
					}
				}
				else
				{
					return serviceName;
				}
			}
		}
	}
}
