/*
 * Windows Forms timer carrying an arbitrary object in its public Tag field.
 */
using System.Windows.Forms;
using VelneNo.Editor;
using JallaRel.DbTools.Utils;
using JallaRel.DbTools.Controls;

namespace JallaRel.DbTools {
    internal class InfoTipTimer : Timer {
        public object Tag;
    }
}
