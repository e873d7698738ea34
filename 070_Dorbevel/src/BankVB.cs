using System;
using System.EnterpriseServices;

namespace Dorbevel
{
    /// <summary>
    /// Required makes every Transfer call run inside a COM+ transaction.
    /// </summary>
    [Transaction( TransactionOption.Required)]
    public class BankVB : ServicedComponent
    {
        public void Transfer(string FromAC, string ToAC, Decimal Amt)
        {
            // Amt.ToString() formats with the current culture, so the decimal separator in this
            // text depends on the thread's culture; the string is built but never passed on.
            string DebugString = "Transferring " + Amt.ToString()
                + " from " + FromAC + " to " + ToAC;

            // Tell MTS unconditionally to set the transaction to 
            // completion (i.e. to vote for the transaction to be committed 
            // when it completes.)
            // Automatic transactions will be committed if and 
            // only if all participants vote to commit, so in this
            // case the transaction will be committed only if
            // all the other participants vote to commit.
            ContextUtil.SetComplete();
        }
    }
}
