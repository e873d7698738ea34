/*
 * Deployment configuration that does no real work. Callers register status callbacks under
 * increasing cookies. StartDeploy tells each callback that deployment started, writes a success
 * line to the output pane and reports the end of deployment, and the query methods report
 * supported, ready and done.
 */
using System.Collections;
using System.Collections.Generic;

using Microsoft.VisualStudio.Shell.Interop;

namespace JallaRel.DbTools.Vs
{
	public class VsDeployableCfg : IVsDeployableProjectCfg2
	{
		private IVsProjectCfg f_ProjCfg;
		private Hashtable f_DeployCallbacks;
		/// <summary>
		/// Cookies start at 1 and grow by one per Advise, so the first callback gets 1 and the next
		/// gets 2.
		/// </summary>
		private uint f_LastCookie = 1;

		public VsDeployableCfg(IVsProjectCfg projCfg)
		{
			this.f_ProjCfg = projCfg;
			this.f_DeployCallbacks = new Hashtable();
		}

		#region IVsDeployableProjectCfg2 Members

		public int AdviseDeployStatusCallback(IVsDeployStatusCallback pIVsDeployStatusCallback, out uint pdwCookie)
		{
			pdwCookie = this.f_LastCookie++;
			this.f_DeployCallbacks.Add(pdwCookie, pIVsDeployStatusCallback);
			return 0;
		}

		public int UnadviseDeployStatusCallback(uint dwCookie)
		{
			// Removing an unknown cookie leaves the table unchanged and still returns 0.
			this.f_DeployCallbacks.Remove(dwCookie);
			return 0;
		}

		public int Commit(uint dwReserved)
		{
			return 0;
		}

		public int QueryStartDeploy(uint dwOptions, int[] pfSupported, int[] pfReady)
		{
			pfReady[0] = 1;
			pfSupported[0] = 1;
			return 0;
		}

		public int QueryStatusDeploy(out int pfDeployDone)
		{
			pfDeployDone = 1;
			return 0;
		}

		public int Rollback(uint dwReserved)
		{
			return 0;
		}

		public int StartCleanDeploy(IVsOutputWindowPane pIVsOutputWindowPane, uint dwOptions)
		{
			return 0;
		}

		public int StartDeploy(IVsOutputWindowPane pIVsOutputWindowPane, uint dwOptions)
		{
			try
			{
				// All callbacks share this one flag by ref. If a callback throws, the remaining
				// notifications are skipped and the method still returns 0.
				int errorReported = 1;
				foreach (DictionaryEntry de in this.f_DeployCallbacks)
					(de.Value as IVsDeployStatusCallback).OnStartDeploy(ref errorReported);
				
				pIVsOutputWindowPane.OutputString("Deploy succeeded!\r\n");

				foreach (DictionaryEntry de in this.f_DeployCallbacks)
					(de.Value as IVsDeployStatusCallback).OnEndDeploy(1);
			}
			catch { }

			return 0;
		}

		public int StopDeploy(int fSync)
		{
			return 0;
		}

		public int WaitDeploy(uint dwMilliseconds, int fTickWhenMessageQNotEmpty)
		{
			return 0;
		}

		#endregion
	}
}
