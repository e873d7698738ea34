/*
 * Declares EditHistoryResult, a three-value choice with no explicit numbers, so Append is 0,
 * Replace 1 and Cancel 2.
 */
using System.Windows.Forms;
using System.Drawing.Design;


using VelneNo.Editor;

using JallaRel.DbTools.CommonRes;
using JallaRel.DbTools.Data;
using JallaRel.DbTools.Utils;

using JallaRel.DbTools.Security;


using JallaRel.XEditors;
using JallaRel.XUtils;
using JallaRel.DbTools.Controls;

using JallaRel.XData;
namespace JallaRel.DbTools
{
  internal enum EditHistoryResult
  {
    Append, Replace, Cancel
  }
}
