/*
 * Async UI operation whose DoWork calls the Manipulate delegate with the Service and Status set
 * beforehand. All three must be assigned before it runs, because a null delegate throws when
 * invoked.
 */
using JallaRel.DbTools.Utils;
using System.ServiceProcess;

namespace JallaRel.DbTools.MySql
{
	internal class ServiceManipulationOperation : AsyncUIOperation
	{


		ManipulateDelegate m_manipulateMethod;
		MySqlServiceInfo m_service;
		ServiceControllerStatus m_status;

		public ServiceManipulationOperation()
		{ }

		public ManipulateDelegate Manipulate
		{
			set { m_manipulateMethod = value; }
		}

		public MySqlServiceInfo Service
		{
			get { return m_service; }
			set { m_service = value; }
		}

		public ServiceControllerStatus Status
		{
			get { return m_status; }
			set { m_status = value; }
		}

		protected override void DoWork()
		{
			m_manipulateMethod(m_service, m_status);
		}
	}

}
