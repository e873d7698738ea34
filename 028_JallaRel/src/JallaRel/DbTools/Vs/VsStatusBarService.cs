/*
 * Forwards status bar requests to the shell's status bar, converting colors to the shell's byte
 * order and keeping one progress cookie across calls. The animation bitmap is only stored, for
 * callers to read back.
 */
using System;
namespace JallaRel.DbTools.Vs
{
    using System.Drawing;
    using Microsoft.VisualStudio.Shell.Interop;
    using D = System.Diagnostics;

    /// <summary>
    /// DbTools status bar implementation.
    /// </summary>
    internal class VsStatusBarService : IStatusBarService
    {
        private IVsStatusbar _statusBar;
        /// <summary>
        /// Passed by reference to every Progress call, so the shell can keep tracking the same
        /// progress bar across calls.
        /// </summary>
        private uint _cookie;
        private Bitmap _animation;

        public VsStatusBarService(DbToolsPackage package)
        {
            if (package == null)
                throw new ArgumentNullException("package");

            _statusBar = (IVsStatusbar)package.GetVsService(typeof(SVsStatusbar), typeof(IVsStatusbar));
        }

        #region IStatusBar Members
        public void SetText(string text)
        {
            _statusBar.SetText(text);
        }

        public void SetText(string text, Color foreColor, Color backColor)
        {
            _statusBar.SetColorText(text, ColorBGR(foreColor), ColorBGR(backColor));
        }

        // convert the RGB color to BGR color
        private static uint ColorBGR(Color color)
        {
            // Swaps the red and blue bytes and drops alpha. For example, red (ARGB 0xFFFF0000)
            // gives r 0xFF, g 0 and b 0, so the result is 0x000000FF.
            uint rgb = (uint)color.ToArgb();
            uint r = (rgb & 0x00ff0000) >> 16;
            uint g = (rgb & 0x0000ff00);
            uint b = (rgb & 0x000000ff) << 16;

            return b + g + r;
        }

        public Bitmap Animation
        {
            get
            {
                return _animation;
            }
            set
            {
                _animation = value;
            }
        }

        public void SetLineColumnChar(int line, int column, int character)
        {
            // Boxed, because the shell call takes these values by reference as objects.
            object l = line;
            object c = column;
            object h = character;
            _statusBar.SetLineColChar(ref l, ref c, ref h);
            _statusBar.SetLineColChar(ref l, ref c, ref h);
        }

        public void Progress(bool inProgress, string label, int complete, int total)
        {
            _statusBar.Progress(ref _cookie, inProgress ? 1 : 0, label, (uint)complete, (uint)total);
        }

        public void Clear()
        {
            _statusBar.Clear();
        }
        #endregion
    }
}
