/*
 * Ties database alerts to smart refresh. SmartRefreshAlerter extends TOraAlerter, and for each
 * incoming event it scans RefreshInfoList, a static list kept in the OraSmart unit. It calls
 * DoSmartRefresh on each dataset whose dependency events contain the event name. Because the list
 * is shared, one alerter covers every registered dataset. A nested factory creates alerters for a
 * given owner.
 */
namespace JallaRel.Odac
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Borland.Delphi.Units;
    using JallaRel.Odac.Units;

    class SmartRefreshAlerter : TOraAlerter
    {
        static SmartRefreshAlerter()
        {
            RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Odac.Units.OraSmart).TypeHandle);
        }

        public SmartRefreshAlerter(Component Owner) : base(Owner)
        {
        }

        /// <summary>
        /// Message is not used. Pos returns a 1-based position, or 0 when not found. So Event
        /// "ORDERS" against DependEvents "ORDERS;ITEMS" gives 1 and the dataset refreshes, while
        /// against "CUSTOMERS" it gives 0 and the entry is skipped. Entries with a null DataSet are
        /// also skipped.
        /// </summary>
        protected internal override void DoOnEvent(object Sender, string Event, string Message)
        {
            int i = 0;
            // Count is read again on every pass, and an empty list runs no iterations.
            for (i = 0; (i <= (JallaRel.Odac.Units.OraSmart.RefreshInfoList.Count - 1)); i++)
            {
                if (((Borland.Delphi.Units.System.Pos(Event, (JallaRel.Odac.Units.OraSmart.RefreshInfoList.get_Items(i) as ap).DependEvents) > 0) && ((JallaRel.Odac.Units.OraSmart.RefreshInfoList.get_Items(i) as ap).DataSet != null)))
                {
                    (JallaRel.Odac.Units.OraSmart.RefreshInfoList.get_Items(i) as ap).DataSet.DoSmartRefresh();
                }
            }
        }

        [ComVisible(false), CLSCompliant(false)]
        public class SmartRefreshAlerterFactory : TOraAlerter.OraAlerterMetaclass
        { public static SmartRefreshAlerterFactory qb;
            static SmartRefreshAlerterFactory()
            {
                // The shared factory instance is stored in qb before SmartRefreshAlerter's static
                // constructor is forced to run.
                qb = new SmartRefreshAlerter.SmartRefreshAlerterFactory();
                RuntimeHelpers.RunClassConstructor(typeof(SmartRefreshAlerter).TypeHandle);
            }

            public SmartRefreshAlerterFactory()
            {
                this.FInstanceTypeHandle = typeof(SmartRefreshAlerter).TypeHandle;
                this.FClassParent = TOraAlerter.OraAlerterMetaclass.prototype;
            }

            /// <summary>
            /// Creates an alerter owned by Owner, so callers holding only the factory get the
            /// smart-refresh behaviour.
            /// </summary>
            public override object CreateInstance(Component Owner)
            {
                return new SmartRefreshAlerter(Owner);
            }
        }

		#region Exported Metadata
		#endregion
    }
}
