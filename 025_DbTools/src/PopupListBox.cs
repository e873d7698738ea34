/*
 * A list box that starts hidden and is created as a bordered top-level popup window, so it can
 * float over other controls.
 */
using System.Windows.Forms;

class PopupListBox : ListBox
{
    public PopupListBox()
    {
        this.Visible = false;
        BorderStyle = BorderStyle.FixedSingle;
    }

    protected override CreateParams CreateParams
    {
        get
        {
            CreateParams res = base.CreateParams;
            res.Style |= unchecked((int)0x80000000);//WS_POPUP
            // Clearing the app-window flag and setting the tool-window flag keeps this popup off
            // the taskbar.
            res.ExStyle &= (int)~0x00040000;//WS_EX_APPWINDOW
            res.ExStyle |= 0x00000080;//WS_EX_TOOLWINDOW
            return res;
        }
    }

}
