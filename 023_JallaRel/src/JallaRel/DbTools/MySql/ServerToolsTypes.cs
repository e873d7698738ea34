using System;
using System.ServiceProcess;
using System.Threading;

namespace JallaRel.DbTools.MySql
{
	/// <summary>The variables MySqlVariablesControl lists: the server's system variables or its status counters.</summary>
	public enum ServerVariablesType
	{
		System,
		Status
	}

	/// <summary>Callbacks the service manager window and its connection dialog marshal to the UI thread.</summary>
	internal delegate void RefreshListDelegate();
	internal delegate void SetSelectedObjectDelagate(MySqlServiceInfo service);
	internal delegate void ManipulateDelegate(MySqlServiceInfo service, ServiceControllerStatus status);
	internal delegate void ThreadEndHandler(Thread thread);
	internal delegate void ThreadExceptionHandler(Thread thread, Exception e);
}

namespace JallaRel.DbTools
{
	/// <summary>The images of the document commands in the shell's image repository (the ids 026's ImageConsts gives).</summary>
	internal enum DocumentImage
	{
		Copy = 107
	}
}
