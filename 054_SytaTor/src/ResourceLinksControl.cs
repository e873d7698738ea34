/*
 * A start page section that shows a borderless list of four resource links taken from the shell's
 * product info. The list is filled on demand and painted over a background supplied through Frame.
 * It fills the control, shows each link's Key as hover status text, and hands every item's
 * background to the frame painter.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Devart.SytaTor;
using Devart.SytaTor.Utils;
using JallaRel.DbTools;

internal sealed class ResourceLinksControl : Control, IStartPageSection
{
    private IBackgroundPainter _frame = null;
    private ActionListBox _resourcesList = null;

    #region Constructor

	public ResourceLinksControl()
	{
		InitializeComponent();
	}

    #endregion

    #region Properties

    public Size MinimalSize
    {
        get
        {
            // Height fits every row plus 10 pixels; four 18-pixel items give 190 by 82.
            return new Size(190, _resourcesList.ItemHeight * _resourcesList.Items.Count + 10); }
    }

    public IBackgroundPainter Frame
    {
        get { return _frame; }
        set { _frame = value; }
    }

    #endregion

    #region Utility

    public void Fill()
    {
        // The emptiness check means repeated Fill calls add the links only once.
        if (_resourcesList.Items.Count == 0)
        {
            IProductInfo resources = ServiceManager.Shell.ProductInfo;
            _resourcesList.Items.Add(new ActionItem(SR.StartPageResource_Devart, resources.CompanyWebSite, 152));
            _resourcesList.Items.Add(new ActionItem(SR.StartPageResource_ProductHome, resources.WebAddress, 905));
            _resourcesList.Items.Add(new ActionItem(SR.StartPageResource_Forum, resources.Forum, 154));
            _resourcesList.Items.Add(new ActionItem(SR.StartPageResource_Support, resources.Email, 153));
        }
    }

    #endregion

    #region Eventss

    protected override void OnSizeChanged(EventArgs e)
    {
        base.OnSizeChanged(e);
        _resourcesList.Invalidate();
    }

    #endregion

    #region Design view

    private void InitializeComponent()
    {
        this._resourcesList = new ActionListBox();
        this.SuspendLayout();

        this._resourcesList.Name = @"lbxResources";
        this._resourcesList.BorderStyle = BorderStyle.None;
        this._resourcesList.IntegralHeight = false;
        this._resourcesList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom;
        this._resourcesList.Dock = DockStyle.Fill;
        this._resourcesList.Location = new Point(0, 0);
        this._resourcesList.BackColor = Color.White;
        this._resourcesList.SetLinksEnabled(true);
        this._resourcesList.SetShowsStatusOnHover(true);
        this._resourcesList.ItemHeight = 18;
        this._resourcesList.SetItemTextColor(Color.FromArgb(82, 127, 189));
        this._resourcesList.AddStatusTextRequested(new ItemTextHandler(this.lbxResources_RetrieveItemText));
        this._resourcesList.AddOwnerDraw(new ItemDrawHandler(this.lbxResources_DrawBackground));

        this.Name = @"ResourceControl";
        this.BackColor = Color.White;
        this.Size = new Size(190, 70);
        this.TabStop = false;
        this.Controls.Add(this._resourcesList);
        this.ResumeLayout(false);
    }

    private void lbxResources_RetrieveItemText(int index, ref string text)
    {
        text = ((ActionItem)_resourcesList.Items[index]).Key;
    }

    private bool lbxResources_DrawBackground(ActionListBox listBox, DrawItemEventArgs e, 
        ref bool doNotDrawBackground)
    {
        // Frame must be set before the list paints, because it is used here without a null check.
        _frame.DrawBackground(listBox, e.Graphics, e.Bounds, Point.Empty);
        // Keeps the list from painting its own background over the one the frame just drew.
        doNotDrawBackground = true;
        // Returns true only when e.Index is negative, meaning there is no item at this position.
        return (e.Index < 0);
    }

    #endregion
}
