/*
 * Batches delete requests for a data-set list: AddItem flags an item as deleted and counts it, and
 * a later timer tick, when the count is positive, removes all flagged items from the owner in one
 * pass and raises its component-delete event. Failures are logged, and the nested p class creates
 * instances for a given owner.
 */
using Borland.Delphi;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace JallaRel.Dac.DsManager
{
  [TUnitName("JallaRel.Dac.DsManager.DsmClasses")]
  public class TDefferdDeleteDataSet : TDefferedCallback
  {
    protected internal  TDefferdDeleteDataSet(TDataSetList Owner)
        : base(Owner)
    {
      FTimer.Interval = 100u;
      FCount = 0;
    }

    protected internal override void OnTimer(object Sender)
    {
      FTimer.Enabled = false;
      try
      {
        try
        {
            if (FCount > 0)
            {
                // The marked items are deleted before listeners are notified, so a refresh no
                // longer shows them.
                FDataSetList.DeleteItems();
                FDataSetList.FEvents.OnComponentDelete();
            }
        }
        finally
        {
            // Clearing the count in finally means a failed batch is not retried; its count is
            // dropped.
            FCount = 0;
        }
      }
      catch (Exception E)
      {
        TDsmUtils.AddLogMessage(TDsmUtils.w.cc, "TDefferdDeleteDataSet.Timer - failed!");
        TDsmUtils.AddLogMessage(TDsmUtils.w.cc, "Exception.Message is '" + E.Message + "'");
      }
    }

    static TDefferdDeleteDataSet()
    {
        RuntimeHelpers.RunClassConstructor(typeof (JallaRel.Dac.DsManager.Units.DsmClasses).TypeHandle);
    }

    public override void AddItem(TCustomComponentAttr Item, [DefaultParameterValue(false)] [Optional] bool Immediate)
    {
      ResetTimer();
      Item.Deleted = true;
      // Three calls before a tick give FCount 3 but still only one DeleteItems pass.
      ++FCount;
    }

    [ComVisible(false)]
    [CLSCompliant(false)]
    public class p : TDefferedCallback.q
    {
        static p()
        {
            bv = new TDefferdDeleteDataSet.p();
            RuntimeHelpers.RunClassConstructor(typeof (TDefferdDeleteDataSet).TypeHandle);
        }

        /// <summary>
        /// Creates a new callback bound to Owner for callers holding this class reference.
        /// </summary>
        protected internal override object __n44d8890f883820620ec58307(TDataSetList Owner)
      {
        object instance = new TDefferdDeleteDataSet(Owner);
        return instance;
      }

      public p()
      {
          this.FInstanceTypeHandle = typeof (TDefferdDeleteDataSet).TypeHandle;
          this.FClassParent = TDefferedCallback.q.bw;
      }
    }
  }
}
