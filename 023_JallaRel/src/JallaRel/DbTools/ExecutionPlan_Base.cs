/*
 * Declares the two-value TimingMode and ShowTextDataDelegate, a callback taking an operation and a
 * data reader and returning int.
 */
using System.Data;
using System.Windows.Forms;

using JallaRel.DbTools.Data;
using JallaRel.DbTools.DbObjects;

namespace JallaRel.DbTools
{
  internal enum TimingMode
  {
    Execute = 0,
    Fetch = 1
  }

  internal delegate int ShowTextDataDelegate(IAsyncOperation operation, IDataReader reader);
}
