/*
 * A transaction component for MS SQL connections. It supplies the base class with its SQL monitor
 * class and its internal transaction class, and it redeclares three inherited members to attach
 * designer attributes.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Borland.Delphi;
using JallaRel.Dac;
using JallaRel.Sdac.Units;

namespace JallaRel.Sdac
{
  [TUnitName("JallaRel.Sdac.MSTransaction")]
  public partial class TMSTransaction : TDATransaction
  {
    /// <summary>
    /// These overrides return meta-class instances, not objects; the base class uses them to pick
    /// the classes it works with.
    /// </summary>
    [return: TAliasType(typeof(Borland.Delphi.TClass))]
    protected override Borland.Delphi.TClass SQLMonitorClass()
    {
      return TMSSQLMonitor.MetaTMSSQLMonitor.Instance;
    }

    [return: TAliasType(typeof(TCRTransaction.MetaTCRTransaction))]
    protected override TCRTransaction.MetaTCRTransaction GetITransactionClass()
    {
      return TOLEDBTransaction.MetaTOLEDBTransaction.Instance;
    }

    /// <summary>
    /// The defaults declared here are read committed isolation and commit as the close action.
    /// </summary>
    [DefaultValue(TCRIsolationLevel.ilReadCommitted)]
    [Browsable(true)]
    public new TCRIsolationLevel IsolationLevel
    {
      get
      {
        return base.IsolationLevel;
      }
      set
      {
        base.IsolationLevel = value;
      }
    }

    [Browsable(true)]
    [DefaultValue(TCRTransactionAction.taCommit)]
    public new TCRTransactionAction DefaultCloseAction
    {
      get
      {
        return base.DefaultCloseAction;
      }
      set
      {
        base.DefaultCloseAction = value;
      }
    }

    public new TDATransactionErrorEvent OnError
    {
      // Synchronized makes each accessor lock the instance while reading or writing the handler.
      [MethodImpl(MethodImplOptions.Synchronized)]
      get
      {
        return base.OnError;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      set
      {
        base.OnError = value;
      }
    }

    static TMSTransaction()
    {
      // Runs MSTransaction's static constructor before this type is first used.
      RuntimeHelpers.RunClassConstructor(typeof(MSTransaction).TypeHandle);
    }

    public TMSTransaction(Component Owner) : base(Owner)
    {
    }
  }
}
