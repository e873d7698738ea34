/*
 * Quick info for SQL code that adds nothing to the base QuickInfo behavior.
 */
using System.Windows.Forms;
using JallaRel.DbTools.Controls;
using VelneNo.Editor;
using VelneNo.Syntax;
using JallaRel.DbTools.Utils.Sql;
using VelneNo.Syntax.Sql;

namespace JallaRel.DbTools {
    internal class CustomQuickInfo : QuickInfo {
        public CustomQuickInfo() : base() {
        }
    }
}
