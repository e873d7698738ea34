/*
 * Wraps the Win32 GetSystemMetrics call from User32.dll in an instance method that forwards a
 * metric index and returns its value.
 */
using System.Runtime.InteropServices;

namespace API.CallAPI
{
	public class clsAPI
	{
        [System.Runtime.InteropServices.DllImport("User32.dll", EntryPoint = "GetSystemMetrics", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        public static extern int GetSystemMetrics(int iIndex);

		public clsAPI()
		{
		}

		/// <summary>
		/// Returns 0 if GetSystemMetrics fails, such as for an unrecognized index.
		/// </summary>
		public int getMetric(int Index)
		{
			return GetSystemMetrics(Index);
		}
	}
}
