/*
 * Reads the Windows user name of the calling thread through advapi32's GetUserNameA and returns it
 * upper-cased.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace API
{
    public class clsAPI
    {
        [DllImport("advapi32.dll", EntryPoint = "GetUserNameA", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern long GetUserName(
            [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpBuffer, long
            nSize);

        [DllImport("advapi32.dll", EntryPoint = "GetUserNameA", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        private static extern bool GetUserNameAnsi(StringBuilder lpBuffer, ref int nSize);

        public object getUsers()
        {
            long lngRet = 0;
            string sUserName = "";
            string strTmp;

            int nSize = 0;
            // With no buffer, this call only writes the needed size, including the terminating
            // null, into nSize.
            GetUserNameAnsi(null, ref nSize);
            // Sizing the buffer from that count lets the second call fit the whole name.
            StringBuilder sbBuf = new StringBuilder(nSize);
            lngRet = GetUserNameAnsi(sbBuf, ref nSize) ? 1 : 0;
            strTmp = sbBuf.ToString();

            // For example, alice becomes ALICE, which is returned as an object.
            sUserName = strTmp.ToUpper();

            return sUserName;
        }
    }
}
