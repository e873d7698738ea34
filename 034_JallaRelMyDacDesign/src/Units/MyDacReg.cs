/*
 * Registers the data access components with the design environment. Register first calls
 * DacReg.RegisterCRBatchMove. It then registers sixteen component types under the "MySQL Access"
 * category. Each type goes through its own RegisterComponents call, passing a one-element Type
 * array. The class holds no state, so a call does the same work each time.
 */
using Borland.Delphi;
using Borland.Delphi.Units;
using Borland.Vcl;
using Borland.Vcl.Design;
using Borland.Vcl.Design.DesignEditors;
using Borland.Vcl.Design.DesignIntf;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.Dac.Design;
using JallaRel.Dac.Design.Units;
using JallaRel.Dac.Units;
using JallaRel.MyDac;
using JallaRel.MyDac.Units;
using System;
using System.Configuration.Assemblies;
using System.Runtime.CompilerServices;
using System.Security;

namespace JallaRel.MyDac.Design.Units
{
    /// <summary>
    /// Sealed, with no instance members, so it only serves as a holder for the static Register
    /// entry point.
    /// </summary>
    public sealed class MyDacReg
    {
        /// <summary>
        /// Steps run in the order written, so the batch move registration comes before any
        /// component below.
        /// </summary>
        public static void Register()
        {
            // Shared registration from the Dac layer, run here so it happens with the rest of the
            // setup.
            DacReg.RegisterCRBatchMove();
            // Every call below uses the same category string, so changing the category means
            // editing each line.
            Classes.RegisterComponents("MySQL Access", new Type[1] { typeof(TMyConnection) });
            Classes.RegisterComponents("MySQL Access", new Type[1] { typeof(TMyQuery) });
            Classes.RegisterComponents("MySQL Access", new Type[1] { typeof(TMyTable) });
            Classes.RegisterComponents("MySQL Access", new Type[1] { typeof(TMyStoredProc) });
            Classes.RegisterComponents("MySQL Access", new Type[1] { typeof(TMyCommand) });
            Classes.RegisterComponents("MySQL Access", new Type[1] { typeof(TMyScript) });
            Classes.RegisterComponents("MySQL Access", new Type[1] { typeof(TMyUpdateSQL) });
            Classes.RegisterComponents("MySQL Access", new Type[1] { typeof(TMyDataSource) });
            Classes.RegisterComponents("MySQL Access", new Type[1] { typeof(TMyLoader) });
            Classes.RegisterComponents("MySQL Access", new Type[1] { typeof(TMyDump) });
            Classes.RegisterComponents("MySQL Access", new Type[1] { typeof(TMyBackup) });
            Classes.RegisterComponents("MySQL Access", new Type[1] { typeof(TMyServerControl) });
            // The embedded connection is registered here alongside the ordinary TMyConnection.
            Classes.RegisterComponents("MySQL Access", new Type[1] { typeof(TMyEmbConnection) });
            Classes.RegisterComponents("MySQL Access", new Type[1] { typeof(TMyBuilder) });
            Classes.RegisterComponents("MySQL Access", new Type[1] { typeof(TMySQLMonitor) });
            Classes.RegisterComponents("MySQL Access", new Type[1] { typeof(TMyConnectDialog) });
        }
    }
}
