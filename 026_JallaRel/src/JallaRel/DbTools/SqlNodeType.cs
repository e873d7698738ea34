namespace JallaRel.DbTools
{
    /// <summary>
    /// SqlNode的类型
    /// </summary>
    public class SqlNodeType
    {
        /// <summary>
        /// 未知
        /// </summary>
        public const int Unknown = 0;

        /// <summary>
        /// 根节点
        /// </summary>
        public const int Root = 1;

        /// <summary>
        /// 语句单元
        /// </summary>
        public const int Statement = 2;

        /// <summary>
        /// 复合单元
        /// </summary>
        public const int Compound = 3;

        /// <summary>
        /// 库/表/别名
        /// </summary>
        public const int Object = 4;

        /// <summary>
        /// 成员
        /// </summary>
        public const int Member = 5;

        /// <summary>
        /// 注释
        /// </summary>
        public const int Comment = 6;

        /// <summary>
        /// 代码范围
        /// </summary>
        public const int Region = 7;

        /// <summary>
        /// 语句/关键字
        /// </summary>
        public const int Clause = 8;

        public const int Statements = 9;

        public const int SelectExpression = 10;

        public const int SelectColumn = 11;

        /// <summary>
        /// 改变节点类型
        /// </summary>
        /// <param name="node"></param>
        /// <param name="type"></param>
        public static void ChangeType(SqlSyntaxNode node, int type)
        {
            // Keeps whatever option bits GetOptions finds in the current value and ORs the new
            // type onto them.
            int option = SqlNodeOptions.GetOptions(node.NodeType);

            // type should stay within the low 16 bits; OR-ing cannot clear option bits it
            // overlaps.
            node.NodeType = type | option;
        }

        /// <summary>
        /// 指定类型相同时返回true
        /// </summary>
        /// <param name="type"></param>
        /// <param name="types"></param>
        /// <returns></returns>
        public static bool Equals(int type, params int[] types)
        {
            // Only the low 16 bits are compared, so 0x10004 matches Object (4).
            type = (type & 0xFFFF);

            // An empty types list returns false.
            foreach (int t in types)
            {
                if (type == t)
                {
                    return true;
                }
            }

            return false;
        }

        public static string GetName(int type)
        {
            // The value is not masked here, so a type carrying option bits falls to the
            // empty-string default.
            switch (type)
            {
                case Unknown:
                    return "Unknown";

                case Comment:
                    return "/**/";

                default:
                    return string.Empty;
            }
        }
    }
}
