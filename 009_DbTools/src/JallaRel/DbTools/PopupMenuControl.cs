/*
 * Pairs a command with the bar button that shows it and its position in a popup menu. The
 * BarItemLink is not set by the constructor and has to be assigned separately once the button has
 * been linked into a menu.
 */
using DevExpress.XtraBars;

namespace JallaRel.DbTools
{
    internal class PopupMenuControl
    {
        private ICommand m_Command;
        private BarButtonItem m_Control;
        private BarItemLink m_Link;
        private int m_Position;

        public PopupMenuControl(ICommand command, BarButtonItem control, int position)
        {
            m_Command = command;
            m_Control = control;
            m_Position = position;
        }

        /// <summary>
        /// Link must be set before BeginGroup is read or written; the setter writes only when the
        /// value actually changes.
        /// </summary>
        public bool BeginGroup
        {
            get
            {
                return m_Link.BeginGroup;
            }
            set
            {
                if (m_Link.BeginGroup != value)
                    m_Link.BeginGroup = value;
            }
        }

        public ICommand Command
        {
            get { return m_Command; }
        }

        public BarButtonItem Control
        {
            get { return m_Control; }
        }

        public BarItemLink Link
        {
            get { return m_Link; }
            set { m_Link = value; }
        }

        public int Position
        {
            get { return m_Position; }
        }
    }
}
