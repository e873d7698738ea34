// Stands in for the VCL's TRadioGroup (ExtCtrls unit) and a control's size constraints (Controls unit), over Windows Forms.
using System.ComponentModel;
using WF = System.Windows.Forms;

namespace Borland.Vcl
{
    /// <summary>A group box of radio buttons, one per item; ItemIndex is the checked one (-1: none).</summary>
    public class TRadioGroup : TWinControl
    {
        readonly TStringList items = new TStringList();
        int itemIndex = -1;
        public TRadioGroup(Component AOwner) : base(AOwner) { items.OnChange = s => Rebuild(); }
        protected internal override WF.Control CreateNative() => new WF.GroupBox();
        public TStrings Items { get => items; set => items.Assign(value); }
        public int ItemIndex
        {
            get => itemIndex;
            set { itemIndex = value; for (int i = 0; i < FControl.Controls.Count; i++) ((WF.RadioButton)FControl.Controls[i]).Checked = i == value; }
        }
        void Rebuild()
        {
            FControl.Controls.Clear();
            for (int i = 0; i < items.Count; i++)
            {
                var b = new WF.RadioButton { Text = items[i], Left = 8, Top = 16 + 20 * i, AutoSize = true, Checked = i == itemIndex, Tag = i };
                b.Click += (s, e) => { itemIndex = (int)((WF.RadioButton)s).Tag; Click(); };
                FControl.Controls.Add(b);
            }
        }
    }

    /// <summary>The smallest and largest size a control may take.</summary>
    public class TSizeConstraints
    {
        readonly WF.Control control;
        public TSizeConstraints(WF.Control Control) { control = Control; }
        public int MinWidth { get => control.MinimumSize.Width; set => control.MinimumSize = new System.Drawing.Size(value, control.MinimumSize.Height); }
        public int MinHeight { get => control.MinimumSize.Height; set => control.MinimumSize = new System.Drawing.Size(control.MinimumSize.Width, value); }
    }
}
