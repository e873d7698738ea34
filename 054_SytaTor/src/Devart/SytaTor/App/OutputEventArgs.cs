/*
 * Carries one piece of output as event data: a pane name, a text and a line number, all fixed at
 * construction and exposed through read-only properties.
 */
#region Using directives

using System;

#endregion

namespace Devart.SytaTor.App
{
    #region OutputEventArgs class

    public class OutputEventArgs : EventArgs
    {
        #region Fields

        private string _pane;
        private string _text;
        private int _line;

        #endregion

        #region Constructors

        /// <summary>
        /// Stores the arguments unchecked, so a null pane or text and any line value, negative
        /// included, reach the getters as given.
        /// </summary>
        public OutputEventArgs(string pane, string text, int line)
        {
            _pane = pane;
            _text = text;
            _line = line;
        }

        #endregion

        #region Properties

        public string Pane
        {
            get { return _pane; }
        }

        public string Text
        {
            get { return _text; }
        }

        public int Line
        {
            get { return _line; }
        }

        #endregion
    }

    #endregion
}
