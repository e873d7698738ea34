/*
 * Reads saved connection choices from the registry and hooks the connect dialog into IBC. Servers
 * are stored as numbered keys Connect\Server 1, Server 2 and so on, each holding a Server string,
 * an optional Protocol integer and Database 1, Database 2 and so on. Every scan stops at the first
 * missing number, so a gap hides later entries. GetServerIndex maps a server name to its key
 * number, which GetIBCDatabaseList and GetIBCProtocol then use to open that server's key.
 */
using Borland.Vcl;

namespace JallaRel.IbDac.Units
{
    using System.Runtime.InteropServices;
    using Borland.Delphi;
    using Borland.Vcl.Units;

    public sealed class IbDacVcl
    {
        public static TClass DefConnectDialogClass()
        { return typeof(TIBCConnectDialog); }

        public static void GetIBCServerList(TStrings List, [DefaultParameterValue(false)] bool WithEmpties, [DefaultParameterValue(true)] bool RaiseErrors)
        {
            TRegistry Registry;
            int i;
            string Key;
            string cv;

            cv = "Server";
            // Key ends in \Connect\Server and the "%s %d" format appends a space and the index,
            // e.g. i = 2 opens \SOFTWARE\JallaRel\IBDAC\Connect\Server 2.
            Key = "\\SOFTWARE\\JallaRel\\IBDAC\\Connect\\"
                 + cv;

            Registry = new TRegistry();
            try
            {
                // If the Connect key is missing, List is left as it was rather than cleared.
                if (Registry.KeyExists("\\SOFTWARE\\JallaRel\\IBDAC\\Connect"))
                {
                    List.Clear();
                    i = 1;
                    while (Registry.OpenKey(SysUtils.Format("%s %d", new object[] { Key, i }), false))
                    {
                        // Empty Server values are skipped unless WithEmpties is true, so list
                        // positions then need not match key numbers, e.g. an empty Server 1 and a
                        // Server 2 of "a" put "a" at position 0.
                        if (!string.IsNullOrEmpty(Registry.ReadString(cv)) || WithEmpties)
                            List.Add(Registry.ReadString(cv));
                        ++i;
                        Registry.CloseKey();
                    }
                }
            }
            finally
            {
                Registry.Free();
            }
        }
        internal static int GetServerIndex(string Server)
        {
            TRegistry Registry;
            int i;
            // -1 means no key matched or the Connect key is missing; valid indexes start at 1.
            int Result = -1;
            string Key, cv;

            cv = "Server";
            Key = "\\SOFTWARE\\JallaRel\\IBDAC\\Connect\\"
                 + cv;

            Registry = new TRegistry();
            try
            {
                if (Registry.KeyExists("\\SOFTWARE\\JallaRel\\IBDAC\\Connect"))
                {
                    i = 1;
                    while (Registry.OpenKey(SysUtils.Format("%s %d", new object[] { Key, i }), false))
                    {
                        // Null and empty compare equal and the comparison is case-sensitive; since
                        // the loop keeps going, a name stored under several keys yields the last
                        // match, e.g. matches at 1 and 3 return 3.
                        if ((Server ?? "") == (Registry.ReadString(cv) ?? ""))
                            Result = i;
                        ++i;
                        Registry.CloseKey();
                    }
                }
            }
            finally
            {
                Registry.Free();
            }
            return Result;
        }

        public static void GetIBCDatabaseList(string Server, TStrings List, [DefaultParameterValue(true)] bool RaiseErrors)
        {
            int i;
            i = GetServerIndex(Server);
            // An unknown server (index -1) leaves List unchanged.
            if (i > 0)
                GetIBCDatabaseList(i, List, RaiseErrors);
        }

        public static void GetIBCDatabaseList(int ServerIndex, TStrings List, [DefaultParameterValue(true)] bool RaiseErrors)
        {
            TRegistry Registry;
            int i;
            string Key, st1;

            // For example, ServerIndex 3 gives Connect\Server 3, the same key GetServerIndex found
            // the name under.
            Key = SysUtils.Format("Connect\\Server %d", new object[] { ServerIndex });
            st1 = "Database";
            Registry = new TRegistry();
            try
            {
                if (Registry.OpenKey("\\SOFTWARE\\JallaRel\\IBDAC\\" + Key, false))
                {
                    List.Clear();
                    i = 1;
                    // Reading stops at the first missing number, so a missing Database 2 ends the
                    // list after Database 1 even if Database 3 exists.
                    while (Registry.ValueExists(SysUtils.Format("%s %d", new object[] { st1, i })))
                    {
                        List.Add(Registry.ReadString(SysUtils.Format("%s %d", new object[] { st1, i })));
                        ++i;
                    }
                    Registry.CloseKey();
                }
            }
            finally
            {
                Registry.Free();
            }
        }

        public static int GetIBCProtocol(string Server)
        {
            TRegistry Registry;
            int i;
            // -1 comes back both for an unknown server and for a server key without a Protocol
            // value, so callers cannot tell these apart.
            int Result = -1;
            i = GetServerIndex(Server);
            if (i > 0)
            {
                string Key = SysUtils.Format("Connect\\Server %d", new object[] { i });
                Registry = new TRegistry();
                try
                {
                    if (Registry.OpenKey("\\SOFTWARE\\JallaRel\\IBDAC\\" + Key, false))
                    {
                        if (Registry.ValueExists("Protocol"))
                            Result = Registry.ReadInteger("Protocol");
                        Registry.CloseKey();
                    }
                }
                finally
                {
                    Registry.Free();
                }
            }
            return Result;
        }
        public static void Initialize()
        {
            // Plain assignment replaces whatever procedure IBC held, so the last assignment
            // decides which dialog class IBC gets.
            IBC.DefConnectDialogClassProc = DefConnectDialogClass;
        }
        static IbDacVcl()
        {
            // The units it uses are initialized first: DacVcl installs the connect-form procedure the dialog calls.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Units.DacVcl).TypeHandle);
            Initialize();
        }
    }
}
