/*
 * Extends IToolWindow with a read-only UniqueName string that implementers must supply.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors;

namespace Devart.SytaTor
{
    public interface IAppToolWindow : IToolWindow
    {
        string UniqueName { get; }
    }
}
