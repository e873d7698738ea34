/*
 * Memo editor that adds Ctrl+A for select all and Ctrl+Backspace for deleting the previous word.
 * KeyDown only sets a flag, and the next KeyPress clears it, deletes the word and zeroes the key.
 */
using System;
using System.ComponentModel;

using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Design;
using Variant = System.Object;
namespace JallaRel
{
  namespace Dac
  {
    namespace Design
    {
      [TUnitName("JallaRel.Dac.Design.CREditor")]
      public partial class TDAMemo : TMemo
      {
        protected internal bool BackSpacePressed;
        protected internal override void KeyDown(ref ushort Key, TShiftState Shift)
        {
          const ushort VK_BACK = 8;
          base.KeyDown(ref Key, Shift);
          // Only Ctrl exactly, with no other modifier, is matched.
          if (Shift == TShiftState.ssCtrl)
          {
            if (Key == ((ushort)'A'))
              SelectAll();
            else
              if (Key == VK_BACK)
              BackSpacePressed = true;
          }
        }
        protected internal override void KeyPress(ref char Key)
        {
          base.KeyPress(ref Key);
          if (BackSpacePressed)
          {
            BackSpacePressed = false;
            int I_;
            string aStr = Lines.Text;
            I_ = SelStart;
            int start = SelStart;
            // First skips blanks and control characters, then the word before them. With "ab cd  "
            // and the caret at 7, the first loop stops at 5 and the second at 3, so "cd  " is
            // removed.
            while (I_ > 0 && (aStr[I_ - 1] <= (char)32))
              I_--;
            while (I_ > 0 && (aStr[I_ - 1] > (char)32))
              I_--;
            if (start > I_)
            {
              SelStart = I_;
              SelLength = start - I_;
              SelText = "";
            }
            // Zeroed so the control does not process the backspace character as well.
            Key = ((char)0);
          }
        }
        public TDAMemo(Component AOwner)
          : base(AOwner)
        {
        }
      }
    }
  }
}
