// Stand-in for DevExpress.XtraBars.Customization and .Localization of the DevExpress WinForms library (not to be had
// here): the bar customization dialog (a list of the manager's toolbars with new/delete/close buttons, and the
// labels, buttons and options that a derived control may re-text), the bar texts, and the popup control container.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraBars.Customization;
using DevExpress.XtraBars.Localization;
using DevExpress.XtraEditors;

namespace DevExpress.XtraBars.Localization
{
    public enum BarString { None, CustomizeToolbars, NewToolbarCaption, ToolbarNameCaption, ResetBar, DeleteBar, RenameBar, Close }

    /// <summary>The texts of the bars (English) and the control the customization dialog shows.</summary>
    public class BarLocalizer
    {
        public static BarLocalizer Active { get; set; } = new BarLocalizer();
        public virtual string GetLocalizedString(BarString id) { return id.ToString(); }
        protected internal virtual CustomizationControl CreateCustomizationControl() { return new CustomizationControl(); }
    }
}

namespace DevExpress.XtraBars.Customization
{
    /// <summary>The pages and controls of the customization dialog.</summary>
    public class CustomizationControl : UserControl
    {
        public TabControl tabControl = new TabControl { Dock = DockStyle.Fill };
        public TabPage tpToolbars = new TabPage("Toolbars"), tpCommands = new TabPage("Commands"), tpOptions = new TabPage("Options");
        public Panel pnlNBDlg = new Panel { Dock = DockStyle.Bottom, Height = 0, Visible = false };
        public ListBox lbToolbars = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
        public Label lbToolbarCaption = new Label(), lbCommandsCaption = new Label(), lbCategoriesCaption = new Label(), lbDescCaption = new Label(),
            lbOptions_PCaption = new Label(), lbOptions_Other = new Label(), lbOptions_MenuAnimation = new Label(), lbNBDlgCaption = new Label(),
            lbDivider1 = new Label(), lbDivider2 = new Label(), lbDivider3 = new Label(), lbDescription = new Label(), lCommands = new Label(), lCategories = new Label();
        public SimpleButton btNewBar = new SimpleButton { Text = "New..." }, btDeleteBar = new SimpleButton { Text = "Delete" }, btRenameBar = new SimpleButton { Text = "Rename..." },
            btResetBar = new SimpleButton { Text = "Reset" }, btClose = new SimpleButton { Text = "Close" }, btOptions_Reset = new SimpleButton { Text = "Reset" },
            btNBDlgOk = new SimpleButton { Text = "OK" }, btNBDlgCancel = new SimpleButton { Text = "Cancel" };
        public CheckEdit cbOptionsShowFullMenus = new CheckEdit(), cbOptions_showFullMenusAfterDelay = new CheckEdit(), cbOptions_showTips = new CheckEdit(),
            cbOptions_ShowShortcutInTips = new CheckEdit(), cbOptions_largeIcons = new CheckEdit();
        public CustomizationControl()
        {
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Right, Width = 110, FlowDirection = FlowDirection.TopDown };
            buttons.Controls.AddRange(new Control[] { btNewBar, btRenameBar, btDeleteBar, btResetBar });
            tpToolbars.Controls.Add(lbToolbars); tpToolbars.Controls.Add(buttons);
            FlowLayoutPanel options = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            options.Controls.AddRange(new Control[] { cbOptionsShowFullMenus, cbOptions_showFullMenusAfterDelay, cbOptions_showTips, cbOptions_ShowShortcutInTips, cbOptions_largeIcons, btOptions_Reset });
            tpOptions.Controls.Add(options);
            tabControl.TabPages.AddRange(new[] { tpToolbars, tpCommands, tpOptions });
            btClose.Dock = DockStyle.Bottom;
            Controls.Add(tabControl); Controls.Add(pnlNBDlg); Controls.Add(btClose);
            Size = new Size(400, 320);
        }
        public virtual CustomizationControl Clone() { return new CustomizationControl(); }
    }

    /// <summary>The customization dialog of a bar manager: its toolbars, which can be added and deleted.</summary>
    public class CustomizationForm : XtraForm
    {
        protected CustomizationControl localizationManager;
        public CustomizationForm() : this(BarLocalizer.Active.CreateCustomizationControl(), UserLookAndFeel.Default) { }
        public CustomizationForm(CustomizationControl control, UserLookAndFeel lookAndFeel)
        {
            localizationManager = control ?? new CustomizationControl();
            localizationManager.Dock = DockStyle.Fill;
            Controls.Add(localizationManager);
            ClientSize = localizationManager.Size;
            Text = BarLocalizer.Active.GetLocalizedString(BarString.CustomizeToolbars);
            HandleEvents();
        }
        public CustomizationControl LManager { get { return localizationManager; } }
        public BarManager Manager { get; set; }
        /// <summary>Binds the form to the bar manager whose bars it customizes.</summary>
        public virtual void Init(BarManager manager) { Manager = manager; }
        protected virtual void HandleEvents()
        {
            LManager.btDeleteBar.Click += new EventHandler(btDeleteBar_Click);
            LManager.btNewBar.Click += delegate { if (Manager != null) { Bar b = new Bar(Manager, "Custom " + (Manager.Bars.Count + 1)) { Text = "Custom " + Manager.Bars.Count }; InitToolbarsBox(b); } };
            LManager.btClose.Click += delegate { Close(); };
        }
        protected void btDeleteBar_Click(object sender, EventArgs e)
        {
            Bar bar = GetSelectedToolBar();
            if (bar == null) return;
            Manager.Bars.Remove(bar);
            bar.Dispose();
            InitToolbarsBox(Manager.Bars.Count > 0 ? Manager.Bars[0] : null);
        }
        protected Bar GetSelectedToolBar() { return LManager.lbToolbars.SelectedItem as Bar; }
        protected void InitToolbarsBox(Bar selected)
        {
            ListBox l = LManager.lbToolbars;
            l.Items.Clear();
            if (Manager != null) foreach (Bar b in Manager.Bars) l.Items.Add(b);
            l.SelectedItem = selected;
        }
        protected void UpdateLookAndFeel(UserLookAndFeel lookAndFeel, Control control) { }
        protected override void OnLoad(EventArgs e) { base.OnLoad(e); InitToolbarsBox(Manager != null && Manager.Bars.Count > 0 ? Manager.Bars[0] : null); }
    }
}

namespace DevExpress.XtraBars
{
    /// <summary>A panel shown as the drop-down of a bar button (any controls put in it).</summary>
    public class PopupControlContainer : PopupControl
    {
        readonly Panel panel = new Panel { Size = new Size(200, 150) };
        ToolStripDropDown dropDown;
        public Control.ControlCollection Controls { get { return panel.Controls; } }
        public int Height { get { return panel.Height; } set { panel.Height = value; } }
        public int Width { get { return panel.Width; } set { panel.Width = value; } }
        public Size Size { get { return panel.Size; } set { panel.Size = value; } }
        public XtraEditors.Controls.BorderStyles BorderStyle { get; set; }
        public bool Visible { get { return dropDown != null && dropDown.Visible; } }
        public event EventHandler Popup;
        public event EventHandler CloseUp;
        public void ShowPopup(Point screenPoint)
        {
            if (dropDown == null)
            {
                dropDown = new ToolStripDropDown { Padding = Padding.Empty };
                dropDown.Items.Add(new ToolStripControlHost(panel) { Margin = Padding.Empty, Padding = Padding.Empty, AutoSize = false, Size = panel.Size });
                dropDown.Closed += delegate { CloseUp?.Invoke(this, EventArgs.Empty); };
            }
            Popup?.Invoke(this, EventArgs.Empty);
            dropDown.Show(screenPoint);
        }
        public void HidePopup() { dropDown?.Close(); }
        protected override void Dispose(bool disposing) { if (disposing) { dropDown?.Dispose(); panel.Dispose(); } base.Dispose(disposing); }
    }
}
