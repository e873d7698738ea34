/*
 * Holds the nodes of a parsed select statement together with a SQL prefix and a list of text spans
 * to delete. AddDeleted turns the removal of a bound node into such a span, stretched toward the
 * next or previous bound node.
 */
using System.Collections;

namespace JallaRel.Common
{
    public sealed class SelectStatementCollection
    {
        private string m_sqlPrefix;
        private readonly IList m_list;
        private readonly ArrayList m_removedList = new ArrayList();
        private readonly SelectStatementNode m_node = new SelectStatementNode();

        /// <summary>
        /// The list reference is stored as given; AddDeleted expects every item in it to be a
        /// SelectStatementNode.
        /// </summary>
        public SelectStatementCollection(IList collection, string sqlPrefix)
        {
            m_list = collection;
            m_sqlPrefix = sqlPrefix;
        }

        public IList List
        {
            get
            {
                return m_list;
            }
        }

        public SelectStatementNode Node
        {
            get
            {
                return m_node;
            }
        }

        public IList Removed
        {
            get
            {
                return m_removedList;
            }
        }

        public string SqlPrefix
        {
            get
            {
                return m_sqlPrefix;
            }
        }

        public void ResetSqlPrefix()
        {
            m_sqlPrefix = string.Empty;
        }

        public void AddDeleted(int index)
        {
            // An unbound node has no position in the text, so removing it records nothing.
            if (!((SelectStatementNode)m_list[index]).Binded)
            {
                return;
            }

            var node = new SelectStatementNode();
            var nextIndex = -1;
            var backIndex = -1;
            // Looks for the nearest bound node after index and the nearest one before it; unbound
            // nodes in between are skipped.
            for (var i = index + 1; i < m_list.Count; i++)
            {
                if (((SelectStatementNode) m_list[i]).Binded)
                {
                    nextIndex = i;
                    break;
                }
            }
            for (var i = index - 1; i > -1; i--)
            {
                if (((SelectStatementNode) m_list[i]).Binded)
                {
                    backIndex = i;
                    break;
                }
            }
            // Span examples with the node at 10..14: a next bound node starting at 16 gives
            // 10..16; with only a previous node ending at 8 the span is 9..15; with neither it is
            // 10..15.
            if (nextIndex != -1)
            {
                node.startPosition = ((SelectStatementNode)m_list[index]).startPosition;
                node.endPosition = ((SelectStatementNode)m_list[nextIndex]).startPosition;
            }
            else if (backIndex != -1)
            {
                node.startPosition = ((SelectStatementNode)m_list[backIndex]).endPosition + 1;
                node.endPosition = ((SelectStatementNode)m_list[index]).endPosition + 1;
            }
            else
            {
                node.startPosition = ((SelectStatementNode)m_list[index]).startPosition;
                node.endPosition = ((SelectStatementNode)m_list[index]).endPosition + 1;
            }
            m_removedList.Add(node);
        }
    }
}
