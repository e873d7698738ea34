/*
 * Base class for a piece of SQL text held by a start and an end position, where -1 means unset. A
 * node is Binded once it has a start, a Marker when it has a start but no end, and Current when it
 * is bound and not marked dirty. Length uses the stored span while the node is Current and the
 * length of the ToString text otherwise.
 */
namespace JallaRel.Common
{
    public class SelectStatementNode
    {
        internal int startPosition = -1;
        internal int endPosition = -1;
        private bool m_changed;

        internal void MarkDirty()
        {
            m_changed = true;
        }

        internal void MarkClean()
        {
            m_changed = false;
        }

        internal void ShiftPositions(int offsetStep)
        {
            // Unset positions stay at -1, so a shift never turns them into real positions.
            if (startPosition != -1)
            {
                startPosition += offsetStep;
            }
            if (endPosition != -1)
            {
                endPosition += offsetStep;
            }
        }

        /// <summary>
        /// The argument is ignored; subclasses render through ToString.
        /// </summary>
        internal virtual string ToSql(string value)
        {
            return ToString();
        }

        internal int Length
        {
            get
            {
                if (Current)
                {
                    // Positions are inclusive: start 5 and end 9 give a length of 5.
                    return endPosition - startPosition + 1;
                }
                return ToString().Length;
            }
        }

        internal bool Current
        {
            get
            {
                return !m_changed && Binded;
            }
        }

        internal bool Binded
        {
            get
            {
                return !(startPosition == -1);
            }
        }

        internal bool Marker
        {
            get
            {
                return startPosition != -1 && endPosition == -1;
            }
        }
    }
}
