/*
 * A label that acts as a clickable link. It keeps three settable colors, with the plain link color
 * starting as an opaque blue, and raises LinkClicked each time a mouse button is released over it.
 */
#region Using Directives

using System;
using System.Windows.Forms;
using System.Drawing;

#endregion

namespace Devart.SytaTor.App.StartPage
{
	#region CustomLinkLabel

	public class CustomLinkLabel : CustomLabel
	{
		#region Fields

		private Color _linkColor;
		private Color _focusedLinkColor;
        private Color _pressedLinkColor;
        /// <summary>
        /// Backing delegate for LinkClicked. The explicit add and remove accessors combine handlers
        /// here, and it stays null until one is attached.
        /// </summary>
        private EventHandler _linkClicked = null;

        #endregion

        #region Constructors

        public CustomLinkLabel()
		{
			_linkColor = Color.FromArgb(82, 127, 189);
		}

		#endregion

		#region Properties

		public Color LinkColor
		{
			get { return _linkColor; }
			set { _linkColor = value; }
		}

		public Color FocusedLinkColor
		{
			get { return _focusedLinkColor; }
			set { _focusedLinkColor = value; }
		}

		public Color PressedLinkColor
		{
			get { return _pressedLinkColor; }
			set { _pressedLinkColor = value; }
		}
		#endregion

		#region Methods

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            // Runs after the base handling, so MouseUp subscribers see the release first. It fires
            // for any button and does not check the pointer's position.
            if (_linkClicked != null)
                _linkClicked(this, EventArgs.Empty);
        }

        #endregion

        #region Events

        public event EventHandler LinkClicked
        {
            add { _linkClicked += value; }
            remove { _linkClicked -= value; }
        }

        #endregion
    }

	#endregion
}
