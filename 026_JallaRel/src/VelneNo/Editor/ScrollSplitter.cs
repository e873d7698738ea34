/*
 * A scrolling button whose inner button uses a fixed 3D border.
 */
using System.ComponentModel;

using VelneNo.Common;

namespace VelneNo.Editor
{
    [ToolboxItem(false)]
    public class ScrollSplitter : ScrollingButton
    {
        public ScrollSplitter()
        {
            Button.BorderStyle = EditBorderStyle.Fixed3D;
        }
    }
}
