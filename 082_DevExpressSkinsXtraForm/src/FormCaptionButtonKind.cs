/*
 * Bit flags naming caption buttons, combinable with bitwise OR.
 */
namespace DevExpress.Skins.XtraForm
{
    using System;

    [Flags]
    public enum FormCaptionButtonKind
    {
        Close = 8,
        Help = 4,
        Maximize = 2,
        Minimize = 1,
        None = 0,
        Restore = 0x10,
        /// <summary>
        /// Equals 8+4+2+1, so Restore (16) is not included.
        /// </summary>
        All = 15,
    }
}
