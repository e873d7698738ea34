/*
 * Event argument types for the editor: one carries the painting context (painter, stage, state,
 * rectangle, info) with a Handled flag, the other wraps a window message.
 */
using System;
using VelneNo.Common;
using System.Drawing;
using System.Windows.Forms;

namespace VelneNo.Editor
{
    /// <summary>
    /// 自定义绘制事件参数
    /// </summary>
    public class CustomDrawEventArgs : EventArgs
    {
        public IPainter Painter;
        public DrawStage DrawStage;
        public DrawState DrawState;
        public Rectangle Rect;
        public DrawInfo DrawInfo;
        public bool Handled;
    }

    /// <summary>
    /// 获取前，先处理一次键盘事件
    /// </summary>
    public class KeyPreviewEventArgs : EventArgs
    {
        public Message Message;
        /// <summary>
        /// Starts false; the constructor sets only Message.
        /// </summary>
        public bool Handled;

        public KeyPreviewEventArgs(Message m)
        {
            this.Message = m;
        }
    }
}
