/*
 * Loads the wait cursor from a resource stream on first use and returns that one cached instance
 * afterwards.
 */
using System.Windows.Forms;
using System.IO;

namespace JallaRel.Common.Design
{
  internal class SQLCursors
  {
    private static Cursor waitCursor = null;

    public static Cursor WaitCursor
    {
      get
      {
        if (waitCursor == null)
        {
          Stream stream = Utils.GetResourceStream("SQLWait.cur");
          waitCursor = new Cursor(stream);
        }

        return waitCursor;
      }
    }
  }
}
