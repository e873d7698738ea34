using Borland.Delphi;

namespace JallaRel.Odac.Design.Units
{
    /// <summary>
    /// Design-time registration unit that puts every Oracle access component on one IDE palette
    /// page.
    /// </summary>
    public sealed class OraReg
    {
        /// <summary>
        /// Called by the IDE when the package loads; each component is registered on its own, so
        /// the palette order follows the order of these calls.
        /// </summary>
        public static void Register()
        {
            // Shared batch-move registration runs first, before any Oracle component is added.
            JallaRel.Dac.Design.Units.DacReg.RegisterCRBatchMove();

            // Every call passes the same page name, so all components share one palette page;
            // changing the text in one call would split that component onto a separate page.
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                TOraSession.__Global.Class });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                TOraQuery.__Global.Class });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                TSmartQuery.__Global.Class });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                TOraTable.__Global.Class });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                TOraStoredProc.__Global.Class });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                TOraSQL.__Global.Class });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                TOraScript.__Global.Class });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                TOraUpdateSQL.__Global.Class });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                TOraNestedTable.__Global.Class });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                TOraDataSource.__Global.Class });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                TOraPackage.__Global.Class });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                TOraLoader.__Global.Class });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                TOraAlerter.__Global.Class });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                TOraTransaction.__Global.Class });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                TOraQueue.__Global.Class });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                TOraQueueTable.__Global.Class });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                TOraQueueAdmin.__Global.Class });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                TOraChangeNotification.__Global.Class });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                TOraTrace.__Global.Class });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                TOraErrorHandler.__Global.Class });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                TOraMetaData.__Global.Class });
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                TOraSQLMonitor.__Global.Class });
            // The connect dialog is registered last, after the session and data components.
            Borland.Vcl.Units.Classes.RegisterComponents("Oracle Access", new System.Type[] {
                TConnectDialog.__Global.Class });
        } // Register
    } // OraReg
} // JallaRel.Odac.Design.Units
