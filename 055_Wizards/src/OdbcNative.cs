/*
 * Calls the ODBC driver manager in odbc32.dll and reads the registry. BuildConnectionString
 * allocates an environment handle, sets ODBC version 3 on it, allocates a connection handle and
 * calls SQLDriverConnect so the driver prompts the user. It then disconnects and frees the handles
 * in reverse order. ListDataSourceNames gathers the value names under the data-source key from the
 * current-user and local-machine hives.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;

/// <summary>
/// Native ODBC helpers.
/// </summary>
internal static class OdbcNative
{
    private const short SqlSuccess = 0;
    private const string DataSourcesKey = "SOFTWARE\\ODBC\\ODBC.INI\\ODBC Data Sources";

    private static short SqlHandleEnv = 1;
    private static short SqlHandleDbc = 2;
    private static short SqlSuccessWithInfo = 1;
    private static short SqlError = -1;
    private static int SqlAttrOdbcVersion = 200;
    private static long SqlOvOdbc3 = 3L;
    private static short SqlDriverCompleteRequired = 3;

    [DllImport("odbc32.dll", EntryPoint = "SQLAllocHandle", CharSet = CharSet.Auto)]
    private static extern short SQLAllocHandle(short handleType, IntPtr inputHandle, out IntPtr outputHandle);

    [DllImport("odbc32.dll", EntryPoint = "SQLFreeHandle", CharSet = CharSet.Auto)]
    private static extern short SQLFreeHandle(short handleType, IntPtr handle);

    [DllImport("odbc32.dll", EntryPoint = "SQLSetEnvAttr", CharSet = CharSet.Auto)]
    private static extern short SQLSetEnvAttr(IntPtr environmentHandle, int attribute, IntPtr value, int stringLength);

    [DllImport("odbc32.dll", EntryPoint = "SQLDisconnect", CharSet = CharSet.Auto)]
    private static extern short SQLDisconnect(IntPtr connectionHandle);

    [DllImport("odbc32.dll", EntryPoint = "SQLDriverConnect", CharSet = CharSet.Auto)]
    private static extern short SQLDriverConnect(IntPtr connectionHandle, IntPtr windowHandle, string inConnectionString,
        short inConnectionStringLength, StringBuilder outConnectionString, short bufferLength,
        out short outConnectionStringLength, short driverCompletion);

    /// <summary>
    /// Shows the driver's connection dialog and returns the resulting connection string,
    /// or null if an error occurred.
    /// </summary>
    public static string BuildConnectionString(IntPtr ownerHandle)
    {
        IntPtr environment = IntPtr.Zero;
        IntPtr connection = IntPtr.Zero;
        short resultLength = 0;
        // The capacity of 2048 matches the buffer length passed to SQLDriverConnect.
        StringBuilder connectionString = new StringBuilder(2048);
        short result = SqlError;

        result = SQLAllocHandle(SqlHandleEnv, IntPtr.Zero, out environment);
        // SQL_SUCCESS_WITH_INFO also counts as success, and each step runs only if the one before
        // it succeeded.
        if (result == SqlSuccess || result == SqlSuccessWithInfo)
        {
            // Version 3 is passed as the pointer value itself, the way integer attributes are
            // given, so the length is 0.
            result = SQLSetEnvAttr(environment, SqlAttrOdbcVersion, (IntPtr)SqlOvOdbc3, 0);
            if (result == SqlSuccess || result == SqlSuccessWithInfo)
            {
                result = SQLAllocHandle(SqlHandleDbc, environment, out connection);
                if (result == SqlSuccess || result == SqlSuccessWithInfo)
                {
                    // With a null input string and SQL_DRIVER_COMPLETE_REQUIRED, the driver shows
                    // its dialog as a child of ownerHandle. The completed string is written into
                    // the buffer, and resultLength is not used.
                    result = SQLDriverConnect(connection, ownerHandle, null, 0, connectionString, 2048,
                        out resultLength, SqlDriverCompleteRequired);
                    SQLDisconnect(connection);
                }
                SQLFreeHandle(SqlHandleDbc, connection);
            }
        }
        SQLFreeHandle(SqlHandleEnv, environment);

        // Only -1 is treated as failure. Other codes, such as SQL_NO_DATA when the dialog is
        // cancelled, return whatever is in the buffer, which is an empty string if nothing was
        // written.
        if (result == SqlError)
            return null;
        return connectionString.ToString();
    }

    /// <summary>
    /// Returns the names of the data sources registered for the current user and the machine.
    /// </summary>
    public static string[] ListDataSourceNames()
    {
        List<RegistryKey> keys = new List<RegistryKey>(2);
        // OpenSubKey returns null when the key is missing, which is why the loop checks each key
        // for null.
        keys.Add(Registry.CurrentUser.OpenSubKey(DataSourcesKey));
        keys.Add(Registry.LocalMachine.OpenSubKey(DataSourcesKey));

        List<string> names = new List<string>();
        foreach (RegistryKey key in keys)
        {
            if (key != null)
            {
                // Names found in both hives are kept twice, with the current user's names first.
                names.AddRange(key.GetValueNames());
                key.Close();
            }
        }
        return names.ToArray();
    }
}
