using System;

namespace VelneNo.Editor
{
    /// <summary>
    /// 超链接时间的参数
    /// </summary>
    public class HyperTextEventArgs : EventArgs
    {
        /// <summary>
        /// 带超链接的字符串
        /// </summary>
        public string Text;
        /// <summary>
        /// 字符串是否是TextHyperlink
        /// </summary>
        public bool IsHyperText;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="text">带超链接的字符串</param>
        /// <param name="isHyperText">字符串是否是TextHyperlink</param>
        public HyperTextEventArgs(string text, bool isHyperText)
        {
            // Both fields are public and writable, so a handler can change Text or IsHyperText
            // after construction.
            this.Text = text;
            this.IsHyperText = isHyperText;
        }
    }
}
