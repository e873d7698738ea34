/*
 * Sets four numeric values as static state, then forces the class constructors of the network,
 * transport, error, result-set and helper units. InitializeUnit does nothing further, and no
 * finalization handler is registered.
 */
using System;
using System.Runtime.CompilerServices;
using Borland.Vcl;
using Borland.Delphi;
using Borland.Vcl.Units;
namespace JallaRel.MyDac.Units{
    public sealed class MySqlSession {
        public const byte ScrambleLength = 8;
        /// <summary>
        /// Equals SHA1HashSize below, since a SHA-1 digest is 20 bytes.
        /// </summary>
        public const byte Scramble41Length = 20;
        public static int SHA1HashSize;
        public static int ConnectTimeout;
        static MySqlSession(){
            // These are assigned before the RunClassConstructor calls, so code run from those
            // constructors that reads these fields already sees 20 rather than 0.
            SHA1HashSize = 20;
            ConnectTimeout = 20;
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Types).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(MySqlNet).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(MySqlVio).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(MyCall).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.SysUtils).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(MySqlVioPipe).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(MySqlVioTcpSSL).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(MySqlErrors).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(MySqlResultSet).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Math).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(MySqlVioTcp).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Classes).TypeHandle);
            InitializeUnit();
        }
        public static void InitializeUnit(){
        }
    }
}
