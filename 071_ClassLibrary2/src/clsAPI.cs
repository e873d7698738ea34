/*
 * Reads the current Windows user name through GetUserNameA in advapi32.dll and returns it
 * upper-cased as an object, or an empty string if the call fails.
 */
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;

namespace ClassLibrary2
{
    public class clsAPI
    {
        [DllImport("advapi32.dll", EntryPoint = "GetUserNameA", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern long GetUserName([MarshalAs(UnmanagedType.VBByRefStr)] ref string lpBuffer, long nSize);

        [DllImport("advapi32.dll", EntryPoint = "GetUserNameA", CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern bool GetUserNameNative(System.Text.StringBuilder lpBuffer, ref int nSize);
        
        public object getUsers()
        {
            int retVal;
            System.Text.StringBuilder sbBuffer = new System.Text.StringBuilder(257);
            // nSize starts at the buffer's 257-character capacity, which tells the native call how
            // much it may write.
            int nSize = sbBuffer.Capacity;
            // A non-zero value means the lookup succeeded.
            retVal = GetUserNameNative(sbBuffer, ref nSize) ? 1 : 0;
            // On failure the buffer is ignored, so callers get an empty string rather than null.
            string strBuffer = retVal != 0 ? sbBuffer.ToString() : "";
            string qw = Strings.UCase(strBuffer);
            return qw;
        }
    }
}
