/*
 * Holds an IStackFrame passed in at construction and returns it unchanged through the read-only
 * Frame property; the stored reference cannot be replaced afterwards.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraBars;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using JallaRel.DbTools;
using JallaRel.DbTools.Debugging;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

class StackFrameWrapper
{
    private IStackFrame stackFrame;

    /// <summary>
    /// A null frame is stored as given; nothing here checks it.
    /// </summary>
    public StackFrameWrapper(IStackFrame stackFrame)
    {
        this.stackFrame = stackFrame;
    }

    public IStackFrame Frame
    {
        get { return stackFrame; }
    }

}
