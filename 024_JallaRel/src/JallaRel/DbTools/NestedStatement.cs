/*
 * Describes one nested SQL statement kind loaded from an XML element: its start keyword with its
 * chain of parent keywords, and the set of tokens that end it. The shared comparer orders
 * statements by that keyword path and can also compare a statement against a syntax node by
 * walking the node's parent chain, so a statement can be matched against the node where parsing
 * currently is. CheckEnd then tests whether a token closes the statement.
 */
namespace JallaRel.DbTools
{
    using System;
    using System.Collections;
    using System.Xml;

    public class NestedStatement
    {
        private const string EndAttribute = "end";
        private const string ParentAttribute = "parent";
        private const string StartAttribute = "start";
        /// <summary>
        /// Holds the start keyword first, followed by the parent keywords in attribute order.
        /// </summary>
        private int[] pathTokens;
        private int[] endTokens;
        public static IComparer Comparer = new NestedStatementComparer();

        private int CompareWith(object objectValue)
        {
            if (objectValue is NestedStatement)
            {
                return this.CompareWith(objectValue as NestedStatement);
            }
            return this.CompareWith(objectValue as SqlSyntaxNode);
        }

        /// <summary>
        /// Compares paths element by element until one differs; if one path is a prefix of the
        /// other they compare as equal, e.g. [5,9] against [5,9,3] gives 0 while [5,9] against
        /// [5,12] gives -3.
        /// </summary>
        private int CompareWith(NestedStatement value)
        {
            int index = 0;
            int num2 = 0;
            while ((num2 == 0) && ((index < this.pathTokens.Length) && (index < value.pathTokens.Length)))
            {
                num2 = this.pathTokens[index] - value.pathTokens[index];
                index++;
            }
            return num2;
        }

        /// <summary>
        /// Matches pathTokens[0] against the node's FirstToken, pathTokens[1] against its parent's,
        /// and so on, returning the first difference or the last difference once the path is
        /// exhausted; a chain shorter than the path stops early with the last result.
        /// </summary>
        private int CompareWith(SqlSyntaxNode node)
        {
            int index = 0;
            int num2 = 0;
            while ((node != null) && (index < this.pathTokens.Length))
            {
                num2 = this.pathTokens[index++] - node.FirstToken;
                if ((num2 != 0) || (index == this.pathTokens.Length))
                {
                    return num2;
                }
                node = node.Parent as SqlSyntaxNode;
            }
            return num2;
        }

        public NestedStatement(XmlTextReader reader)
        {
            string attribute = reader.GetAttribute("parent");
            char[] separator = new char[] { ' ' };
            string[] strArray = attribute.Split(separator);
            this.pathTokens = new int[strArray.Length + 1];
            int index = 0;
            this.pathTokens[index] = (int) SqlKeywords.Keywords[reader.GetAttribute("start")];
            foreach (string text1 in strArray)
            {
                this.pathTokens[++index] = (int) SqlKeywords.Keywords[text1];
            }
            string[] strArray2 = reader.GetAttribute("end").Split(separator);
            this.endTokens = new int[strArray2.Length];
            index = 0;
            // Each end entry is looked up as a delimiter by its first character, and only if that
            // gives null, as a keyword by its full text.
            foreach (string text2 in strArray2)
            {
                object obj2 = SqlKeywords.Delimiters[text2[0]];
                if (obj2 == null)
                {
                    obj2 = SqlKeywords.Keywords[text2];
                }
                this.endTokens[index++] = (int) obj2;
            }
            // Sorted so CheckEnd can use binary search.
            Array.Sort(this.endTokens);
        }

        public bool CheckEnd(int token)
        {
            return (Array.BinarySearch(this.endTokens, token) > -1);
        }

        /// <summary>
        /// Expects x to be a NestedStatement; y may be another statement or a syntax node.
        /// </summary>
        private class NestedStatementComparer : IComparer
        {
            public int Compare(object x, object y)
            {
                NestedStatement statement = x as NestedStatement;
                return statement.CompareWith(y);
            }
        }
    }
}
