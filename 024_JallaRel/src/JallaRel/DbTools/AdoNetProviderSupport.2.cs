/*
 * Declares provider hooks that render a command as call text and make blank parameters for
 * copying.
 */
using System.Data;
using System.Windows.Forms;
using System.ComponentModel.Design;


namespace JallaRel.DbTools
{
    internal abstract partial class AdoNetProviderSupport
    {
        public abstract string CreateProcCall(IDbCommand command);
        protected abstract IDbDataParameter CreateParameter();
    }
}
