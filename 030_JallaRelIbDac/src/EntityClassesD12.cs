/*
 * Declares public enums and event delegate types, each tagged with the unit it belongs to through
 * TUnitName. Every enum is byte-backed, so its values fit in one byte.
 */
namespace JallaRel.IbDac
{
    using System;
    using Borland.Delphi;

    [TUnitName("JallaRel.IbDac.IBC")]
    public enum TGeneratorMode : byte
    {
        gmInsert = 0,
        gmPost = 1,
    }
    [TUnitName("JallaRel.IbDac.IBC")]
    public enum TLockMode : byte
    {
        lmNone = 0,
        lmLockImmediate = 1,
        lmLockDelayed = 2,
    }
    [TUnitName("JallaRel.IbDac.IBC")]
    public enum TIBCTransactionAction : byte
    {
        taCommit = 0,
        taRollback = 1,
        taCommitRetaining = 2,
        taRollbackRetaining = 3,
    }
    [TUnitName("JallaRel.IbDac.IBC")]
    public enum TIBCProtocol : byte { TCP = 0, NetBEUI = 1, SPX = 2, }
    [TUnitName("JallaRel.IbDac.IBCArray")]
    public enum TARRAYDESCType : byte
    {
        adGDS = 0,
        adGDS7 = 1,
        /// <summary>
        /// adGDS6 aliases adGDS with value 0, so the two compare equal and a switch cannot list
        /// both as separate cases.
        /// </summary>
        adGDS6 = adGDS,
    }
    [TUnitName("JallaRel.IbDac.IBCClasses")]
    public enum TIBCIsolationLevel : byte
    {
        iblSnapshot = 0,
        iblReadCommitted = 1,
        iblReadOnlyReadCommitted = 2,
        iblTableStability = 3,
        iblReadOnlyTableStability = 4,
        iblCustom = 5,
    }
    [TUnitName("JallaRel.IbDac.IBCClasses")]
    public enum TXSQLVARType : byte
    {
        vtGDS = 0,
        vtGDS7 = 1,
        /// <summary>
        /// vtGDS6 aliases vtGDS with value 0, just like adGDS6.
        /// </summary>
        vtGDS6 = vtGDS,
    }
    [TUnitName("JallaRel.IbDac.IBCAlerter")]
    public delegate void TIBCAlertEvent(object Sender, string EventName, int EventCount);
    [TUnitName("JallaRel.IbDac.IBC")]
    public delegate void TIBCTransactionErrorEvent(object Sender, EIBCError E);
    /// <summary>
    /// Takes any Exception, unlike TIBCTransactionErrorEvent, which receives an EIBCError plus a
    /// sender.
    /// </summary>
    [TUnitName("JallaRel.IbDac.IBCClasses")]
    public delegate void TTransactionErrorProc(Exception E);
}
