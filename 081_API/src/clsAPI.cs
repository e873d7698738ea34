using System;
using System.Runtime.InteropServices;

namespace API
{
    public class clsAPI
    {
        [DllImport("advapi32.dll", EntryPoint = "GetUserNameA", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern long GetUserName(
            [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpBuffer, long
            nSize);

        /// <summary>
        /// Returns the current Windows login name as a string typed as object, so callers must cast
        /// it.
        /// </summary>
        public object getUsers()
        {
            long lngRet = 0;
            string sUserName = "";
            string strTmp;

            strTmp = "";
            lngRet = GetUserName(ref strTmp, 10);

            // Upper-casing gives callers the name in one fixed case.
            sUserName = strTmp.ToUpper();

            return sUserName;
        }
    }
}
