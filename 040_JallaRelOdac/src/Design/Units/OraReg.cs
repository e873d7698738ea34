/*
 * Registers the Oracle design-time components with the VCL component palette. A single static
 * Register method first calls the shared DacReg batch-move registration. It then registers
 * twenty-three component types, one RegisterComponents call each, all on the page named "Oracle
 * Access". No state is kept: each call passes only a page name and a one-element type array.
 */
using Borland.Delphi;

namespace JallaRel.Odac.Design.Units
{
    public sealed class OraReg
    {
        /// <summary>
        /// Nothing here records that registration already ran, so a second call repeats every call
        /// below. The order of calls is the order in which types reach the palette page.
        /// </summary>
        public static void Register()
        {
            // The batch-move component from the common data-access layer is registered before any
            // Oracle-specific type, so it is already in place if a later call throws.
            JallaRel.Dac.Design.Units.DacReg.RegisterCRBatchMove();

            // The page name is repeated as a literal in every call below. A typo in any one of
            // them would put that component on a page of its own.
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                typeof(TOraSession) });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                typeof(TOraQuery) });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                typeof(TSmartQuery) });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                typeof(TOraTable) });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                typeof(TOraStoredProc) });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                typeof(TOraSQL) });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                typeof(TOraScript) });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                typeof(TOraUpdateSQL) });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                typeof(TOraNestedTable) });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                typeof(TOraDataSource) });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                typeof(TOraPackage) });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                typeof(TOraLoader) });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                typeof(TOraAlerter) });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                typeof(TOraTransaction) });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                typeof(TOraQueue) });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                typeof(TOraQueueTable) });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                typeof(TOraQueueAdmin) });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                typeof(TOraChangeNotification) });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                typeof(TOraTrace) });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                typeof(TOraErrorHandler) });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                typeof(TOraMetaData) });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                typeof(TOraSQLMonitor) });
            // TConnectDialog is the only type here without the Ora or Smart prefix, yet it goes on
            // the same page as the rest.
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                typeof(TConnectDialog) });
        } // Register
    } // OraReg
} // JallaRel.Odac.Design.Units
