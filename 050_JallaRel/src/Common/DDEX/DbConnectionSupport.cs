/*
 * When Open is called with doPromptCheck true and the base open throws, a dialog that the subclass
 * fills in decides the result; with false, open errors pass straight to the caller.
 */
namespace JallaRel.Common.DDEX
{
  using System;
  using System.Data.Common;
  using System.Windows.Forms;
  using JallaRel.UniDirect.DDEX;
  using Microsoft.VisualStudio.Data.AdoDotNet;

  abstract class DbConnectionSupport : AdoDotNetConnectionSupport
  {
    protected abstract void InitializeConnectForm(ConnectForm form);

    public DbConnectionSupport(string providerName)
      : base(providerName)
    {
    }

    public override bool Open(bool doPromptCheck)
    {
      if (doPromptCheck)
      {
        try
        {
          return base.Open(doPromptCheck);
        }
        catch (Exception e)
        {
          ConnectForm form = new ConnectForm();
          this.InitializeConnectForm(form);
          // OK reports an open connection and Abort reports failure. Cancel rethrows the original
          // open error, and any other dialog result raises NotSupportedException.
          switch (form.ShowDialog())
          {
            case DialogResult.OK:
              return true;
            case DialogResult.Abort:
              return false;
            case DialogResult.Cancel:
              throw e;
            default:
              throw new NotSupportedException();
          }
        }
      }

      return base.Open(doPromptCheck);
    }
  }
}
