using System;

namespace VelneNo.Editor
{
    /// <summary>
    /// 用于撤销数据存储的一个小类
    /// </summary>
    public class UndoData
    {
        /// <summary>
        /// 具体操作的类型
        /// </summary>
        public UndoOperation Operation;

        /// <summary>
        /// 文字被操作的原因，一般默认表示系统操作
        /// </summary>
        public VelneNo.Syntax.UpdateReason Reason;

        /// <summary>
        /// 合并记录数
        /// </summary>
        public int UpdateCount;

        /// <summary>
        /// 具体的标记
        /// </summary>
        public UndoFlags UndoFlag;

        /// <summary>
        /// 被改变的字符串
        /// </summary>
        public Object Data;

        /// <summary>
        /// 被改变的字符串在Buffer中的位置
        /// </summary>
        public System.Drawing.Point Position;

        /// <summary>
        /// 实例化一个数据类
        /// </summary>
        /// <param name="operation">具体操作的类型，是Insert,Remove或其他</param>
        /// <param name="data">具体操作的数据</param>
        public UndoData(UndoOperation operation, Object data)
        {
            // Data is held as Object, so whoever reads it back must cast it to whatever type the
            // operation stored.
            this.Operation = operation;
            this.Data = data;
            // Reason starts as Other; UpdateCount, UndoFlag and Position keep their default values
            // until the caller sets them.
            this.Reason = VelneNo.Syntax.UpdateReason.Other;
        }
    }
}
