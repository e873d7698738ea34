using System.EnterpriseServices;

namespace Dorbevel
{
    /// <summary>
    /// Simple middle tier component.
    /// We need System.EnterpriseServices for transactions.
    /// </summary>
    [Transaction(TransactionOption.RequiresNew)]
    public class BankVB: ServicedComponent
    {
        /// <summary>
        /// ServicedComponent requires a public parameterless constructor so the runtime can create
        /// instances.
        /// </summary>
        public BankVB()
        {

        }

        /// <summary>
        /// Transfers one account balance to another.
        /// </summary>
        public void Transfer(string FromAC, string ToAC, decimal Amt)
        {
            // The message is built and then discarded, and no balances change; the transaction is
            // voted complete regardless of the account names or amount.
            string s = "Transferring " + Amt.ToString() + " from " + FromAC + " to " + ToAC;
            // complete transaction
            ContextUtil.SetComplete();
        }
    }
}
