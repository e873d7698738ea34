/*
 * Wraps an existing window handle so that, while any registered completion popup is visible, the
 * window does not process losing its active state. Add and Remove maintain the popup list that
 * WndProc checks.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace VelneNo.Editor
{
    internal class PopupNativeWindow : NativeWindow
    {
        public PopupNativeWindow(IntPtr handle)
        {
            _popupList = new List<ICodeCompletionWindow>(); ;
            AssignHandle(handle);
        }

        ~PopupNativeWindow()
        {
            _popupList.Clear();
        }

        protected override void WndProc(ref Message m)
        {
            int nMessageId = m.Msg;

            // Winmessages.WM_NCACTIVATE == 0x86
            if ((nMessageId == 0x86) && (m.WParam == IntPtr.Zero))
            {
                foreach (ICodeCompletionWindow popup in _popupList)
                {
                    if (popup.Visible)
                    {
                        // For a non-client deactivation (wParam zero) it returns 1 and skips base
                        // processing, so the window is not redrawn as inactive.
                        m.Result = (IntPtr)1;
                        return;
                    }
                }
            }

            base.WndProc(ref m);
        }

        public void Add(ICodeCompletionWindow popup)
        {
            _popupList.Add(popup);
        }

        public void Remove(ICodeCompletionWindow popup)
        {
            _popupList.Remove(popup);
        }

        private List<ICodeCompletionWindow> _popupList;
    }



}
