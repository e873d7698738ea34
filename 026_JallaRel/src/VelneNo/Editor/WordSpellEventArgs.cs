using System;

namespace VelneNo.Editor
{
    /// <summary>
    /// 单词拼写试验的事件参数
    /// </summary>
    public class WordSpellEventArgs : EventArgs
    {
        /// <summary>
        /// 需要拼写检查的单词
        /// </summary>
        public String Text;
        /// <summary>
        /// 检查结果是否正确
        /// </summary>
        public Boolean Correct = true;
        /// <summary>
        /// 需要设置的颜色样式，为-1表示不存在颜色样式，为0表示正确单词，为1表示错误的单词
        /// </summary>
        public int ColorStyle = 0;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="text">需要拼写检查的单词</param>
        /// <param name="correct">检查的结果是否正确</param>
        /// <param name="colorStyle">需要设置的颜色样式</param>
        public WordSpellEventArgs(String text, Boolean correct, int colorStyle)
        {
            // The constructor arguments replace the field initialisers, so Correct and ColorStyle
            // start at true and 0 only when a handler sets them that way.
            this.Text = text;
            this.Correct = correct;
            // The colorStyle value is stored without any range check.
            this.ColorStyle = colorStyle;
        }

    }
}
