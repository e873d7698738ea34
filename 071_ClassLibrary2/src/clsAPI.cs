using System.Runtime.InteropServices;
using Microsoft.VisualBasic;

namespace ClassLibrary2
{
    public class clsAPI
    {
        /// <summary>
        /// Binds the ANSI entry point explicitly, so the Windows user name lookup goes to
        /// GetUserNameA whatever CharSet says.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "GetUserNameA", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern long GetUserName([MarshalAs(UnmanagedType.VBByRefStr)] ref string lpBuffer, long nSize);
        
        public object getUsers()
        {
            int retVal;
            string strBuffer = "";
            // The checked cast throws OverflowException if the returned value falls outside int
            // range.
            retVal = checked((int)GetUserName(ref strBuffer, 10L));
            // The name is returned upper-cased, so callers should compare against upper-case text.
            string qw = Strings.UCase(strBuffer);
            return qw;
        }
    }
}
