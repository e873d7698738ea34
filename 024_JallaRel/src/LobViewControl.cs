using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;

using JallaRel.DbTools;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;

internal class LobViewControl : ToolWindowControl
{
    public LobViewControl(bool isStandAlone)
    {
        int tracerId = Tracer.Enter("LobViewControl");

        _isStandAlone = isStandAlone;

        InitializeComponent();

        InitializeResources();

        // Sets the font to Tahoma to be compatible with other DevExpress windows
        _barManager.DockWindowTabFont = WinUtils.FontTahoma;
        Font = WinUtils.FontTahoma;

        lbSize.Caption = ResourceStrings2.LobSizeCaption();

        _editor = (IHexEditor)
            ServiceManager.TextEditors.CreateEditor("HexEditor");

        _editor.HexMode = true;
        ((Control)_editor).TabIndex = 0;
        ((Control)_editor).Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        ((Control)_editor).TextChanged += new EventHandler(OnEditorTextChanged);
        ((Control)_editor).MouseUp += new MouseEventHandler(OnEditorMouseUp);
        ((Control)_editor).KeyUp += new KeyEventHandler(OnEditorKeyUp);
        Controls.Add((Control)_editor);

        InitializeLayout();

        _valueChanged = new EventHandler(OnValueChanged);

        Tracer.Leave(tracerId);
    }


    #region Public properties & methods

    /// <summary>
    /// Gets whether the editor is in read-only mode.
    /// </summary>
    public bool IsReadOnly()
    {
        return _editor.ReadOnly;
    }

    /// <summary>
    /// Sets whether the editor is in read-only mode.
    /// </summary>
    public void SetReadOnly(bool value)
    {
        _editor.ReadOnly = value;
    }


    /// <summary>
    /// Sets the Lob object to be referenced by the object viewer.
    /// </summary>
    /// <param name="lob">Lob object to be referenced.</param>
    public void SetLob(ILobData lob)
    {
        _lob = lob;

        // The handler is attached only while the editor is editable, and ClearLob detaches under
        // the same test. Changing read-only state between SetLob and ClearLob leaves the handler
        // attached or tries to remove one that was never added.
        if (lob != null && !IsReadOnly())
            lob.ValueChanged += _valueChanged;

        // Loading a large value is deferred until the control is painted with a visible area;
        // OnPaint checks this flag and then calls UpdateInfo.
        if (IsOnScreen)
            UpdateInfo();
        else
            _shouldUpdateWhenOnScreen = true;
    }

    /// <summary>
    /// Disconnects the viewer from the Lob object and dereferences it.
    /// </summary>
    public void ClearLob()
    {
        // This must match the condition in SetLob. The stored _valueChanged instance is the one
        // that was added, so -= removes that exact subscription.
        if (_lob != null && !IsReadOnly())
            _lob.ValueChanged -= _valueChanged;

        // SetControlState runs after the reference is dropped, so Save and Clear are disabled
        // unless the editor still holds text in the Text or Rtf tab.
        _lob = null;
        SetControlState();
    }

    /// <summary>
    /// Load content into the object viewer from an OS file.
    /// </summary>
    public void OpenFile()
    {
        OpenFileDialog dlg = new OpenFileDialog();
        dlg.Filter = ResourceStrings2.FilterImageFiles() + "|" + ResourceStrings2.FilterTextFiles() + "|" +
            ResourceStrings2.FilterRtfFiles() + "|" + GlossaryRes.AnyFileFilter;

        // FileDialog.FilterIndex is 1-based and follows the order of the filter string above:
        // image, text, RTF, any file.
        if (_activeTab == btImage)
            dlg.FilterIndex = 1;
        else if (_activeTab == btText)
            dlg.FilterIndex = 2;
        else if (_activeTab == btRtf)
            dlg.FilterIndex = 3;
        else
            dlg.FilterIndex = 4;

        dlg.CheckFileExists = true;
        dlg.RestoreDirectory = true;

        // A stand-alone viewer uses the main window as the owner. When docked, it uses the hosting
        // form and falls back to the main window if there is no parent form.
        IWin32Window owner = null;
        if (!_isStandAlone)
            owner = ParentForm;

        if (owner == null)
            owner = ServiceManager.MainWindow;

        if (dlg.ShowDialog(owner) == DialogResult.OK)
        {
            // LobFormat.Common is always passed, whatever filter the user picked. The tab choice
            // is then left to UpdateInfo, which uses the detected format.
            _lob.Load(dlg.FileName, LobFormat.Common);
            UpdateInfo();
        }
    }

    /// <summary>
    /// Save content from the object viewer to an OS File.
    /// </summary>
    public void SaveFile()
    {
        SaveFileDialog dlg = new SaveFileDialog();

        int index = 0;
        // GetSaveFilter builds the filter list from the current image and the Binary flag, and
        // returns the 1-based index that matches the active tab.
        dlg.Filter = this.GetSaveFilter(ref index);
        dlg.FilterIndex = index;

        dlg.AddExtension = true;
        dlg.CheckFileExists = false;
        dlg.CheckPathExists = true;
        dlg.OverwritePrompt = true;
        dlg.RestoreDirectory = true;

        if (dlg.ShowDialog(this) == DialogResult.OK)
        {
            string extension = Path.GetExtension(dlg.FileName);
            try
            {
                // The chosen extension decides the format, not the selected filter entry. Any
                // extension not listed here is written as raw binary.
                switch (extension.ToLower())
                {

                    case ".bmp":
                    case ".gif":
                    case ".jpeg":
                    case ".png":
                    case ".ico":
                        // Image files are written as the stored bytes; no conversion to the
                        // extension's format happens.
                        this.SaveFormattedValueToFile(dlg.FileName, extension);
                        break;

                    case ".txt":
                        _lob.Save(dlg.FileName, LobFormat.Text);
                        break;

                    case ".rtf":
                        this.SaveRtfToFile(dlg.FileName);
                        break;

                    default:
                        _lob.Save(dlg.FileName, LobFormat.Binary);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Save failures are shown to the user and are not rethrown, so the button handler
                // always returns normally.
                ServiceManager.Messages.ShowError(this, ex);
            }
        }
    }

    public void ClearValue()
    {
        // Setting the value raises ValueChanged when subscribed, which refreshes the size caption
        // before the view is cleared.
        _lob.Value = null;
        ResetContent();
    }

    public void CommitEdits()
    {
        // Only the Text and Rtf tabs are edited as text. Hex edits and the image view are never
        // written back here, and unchanged content is skipped through Modified.
        if ((_activeTab == btRtf || _activeTab == btText) &&
            _editor.Modified && _lob != null && !_editor.HexMode)
        {
            _lob.Value = (_activeTab == btRtf ? _editor.Rtf : _editor.Text);
            // Reset so that a second commit, for example one from a tab switch followed by a save,
            // does not write the same value twice.
            _editor.Modified = false;
        }
    }

    public void FocusEditor()
    {
        // The image tab has no editor to focus, and the stand-alone viewer never takes focus.
        if (!_isStandAlone && _activeTab != btImage)
            _editor.UpdateFocus();
    }

    /// <summary>
    /// Clears the content shown in the editor and in the image viewer.
    /// </summary>
    public void ResetContent()
    {
        // The hex view holds binary data, so it is cleared through SetData. The other views are
        // cleared through Text.
        if (btHex.Down)
            _editor.SetData(null);
        else
            _editor.Text = String.Empty;

        pbImage.Image = null;
    }
    #endregion


    #region Private methods

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
    [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods")]
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // ClearLob detaches the ValueChanged handler before the disposal steps below.
            ClearLob();

            if (_lob != null)
                ((IDisposable)_lob).Dispose();

            if (_contextMenu != null)
            {
                _contextMenu.Dispose();
                _contextMenu = null;
            }

            if (_barManager != null)
            {
                _barManager.Dispose();
                _barManager = null;
            }

            if (_components != null)
                _components.Dispose();
        }
        base.Dispose(disposing);
    }


    #region Events

    /// <summary>
    /// This method is called when the control's visibility is changed
    /// </summary>
    /// <param name="e"></param>
    protected override void OnVisibleChanged(EventArgs e)
    {
        base.OnVisibleChanged(e);

        // The layout is measured only once, on the first time the control becomes visible. At that
        // point the editor is docked to fill the area, and the image panel is fitted to the tool
        // window.
        if (!_isLayoutMeasured && Visible)
        {
            _isLayoutMeasured = true;

            ((Control)_editor).Dock = DockStyle.Fill;

            MiscUtils.SetToolWindowControlLayout(this, imageBox);

            // The extra pixel adjustments align the image panel with the toolbar border, which
            // differs between the stand-alone and docked modes.
            if (_isStandAlone)
                imageBox.Top = imageBox.Top - 1;

            imageBox.Height = imageBox.Height + 1;
        }
    }


    /// <summary>
    /// This method is called when the control is being painted
    /// </summary>
    /// <param name="e"></param>
    protected override void OnPaint(PaintEventArgs e)
    {
        try
        {
            // Only a paint with a non-empty visible clip triggers the deferred load, so a hidden
            // or fully covered window does not load the value.
            if (!e.Graphics.IsVisibleClipEmpty)
            {
                // Loads the data into the editor (if there is any) when it is on screen
                if (_shouldUpdateWhenOnScreen)
                {
                    // The flag is cleared before UpdateInfo, so an exception or a repaint during
                    // the load does not start it again.
                    _shouldUpdateWhenOnScreen = false;
                    UpdateInfo();
                }
            }
        }
        catch (Exception ex)
        {
            // Exceptions are reported instead of thrown, because a throw from a paint handler
            // would break painting of the window.
            ServiceManager.HandleException(this, ex);
        }
        base.OnPaint(e);
    }


    protected override void OnLoad(EventArgs e)
    {
        // NOTE: The 'Load' and 'Clear' buttons visibility can not be
        // specified on the designer because setting the Visible property to false
        // do not preserve the link order and any others that comes after will be
        // placed at wrong locations when showed again.

        // Sets the visibility of the buttons depending on the mode (full editor or stand-alone viewer)
        this.btLoad.Visibility = (_isStandAlone ? BarItemVisibility.Never : BarItemVisibility.Always);
        this.btClear.Visibility = (_isStandAlone ? BarItemVisibility.Never : BarItemVisibility.Always);

        // Shows/Hides the border of the size bar item
        lbSize.Border = (_isStandAlone ? BorderStyles.Default : BorderStyles.NoBorder);

        base.OnLoad(e);
    }


    /// <summary>
    /// Event Handler for TextChanged event of the editor
    /// </summary>
    /// <param name="sender">The sender of the event</param>
    /// <param name="e">The arguments of the event</param>
    private void OnEditorTextChanged(object sender, EventArgs e)
    {
        // This also fires when content is loaded programmatically. UpdateTabVisibility resets
        // Modified afterwards, so only user edits stay marked.
        _editor.Modified = true;
        this.SetControlState();

        // The size caption shows the editor's character count while editing text or RTF. The
        // stored size is restored on the next UpdateInfo or ValueChanged.
        if (btRtf.Down && btRtf.Enabled)
            lbSize.Caption = _editor.Rtf.Length.ToString(ResourceStrings2.LengthFormat());
        else if (btText.Down && btText.Enabled)
            lbSize.Caption = _editor.Text.Length.ToString(ResourceStrings2.LengthFormat());
    }


    /// <summary>
    /// Event Handler for the mouse up event of the hex editor
    /// </summary>
    /// <param name="sender">The event sender</param>
    /// <param name="e">The event arguments</param>
    [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods")]
    private void OnEditorMouseUp(object sender, MouseEventArgs e)
    {
        if (e.Button == System.Windows.Forms.MouseButtons.Right)
        {
            ShowContextMenu(Control.MousePosition);
        }
    }

    /// <summary>
    /// Event Handler for the key up event of the hex editor
    /// </summary>
    /// <param name="sender">The event sender</param>
    /// <param name="e">The event arguments</param>
    [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods")]
    private void OnEditorKeyUp(object sender, KeyEventArgs e)
    {
        // The Apps (menu) key opens the context menu at the caret position instead of at the mouse
        // pointer.
        if (_activeTab != btImage && e.KeyCode == System.Windows.Forms.Keys.Apps)
        {
            ShowContextMenu(((Control)_editor).PointToScreen(_editor.Position));
        }
    }

    /// <summary>
    /// Event Handler for the Click event of the 'Load from File...' link in the toolbar
    /// </summary>
    /// <param name="sender">The event sender</param>
    /// <param name="e">The event arguments</param>
    private void btLoad_ItemClick(object sender, ItemClickEventArgs e)
    {
        OpenFile();
    }


    /// <summary>
    /// Event Handler for the Click event of the 'Save to File...' link in the toolbar
    /// </summary>
    /// <param name="sender">The event sender</param>
    /// <param name="e">The event arguments</param>
    private void btSave_ItemClick(object sender, ItemClickEventArgs e)
    {
        // Pending text edits are committed first so the saved file contains what is on screen.
        this.CommitEdits();
        SaveFile();
    }


    /// <summary>
    /// Event Handler for the Click event of the 'Clear' link in the toolbar
    /// </summary>
    /// <param name="sender">The event sender</param>
    /// <param name="e">The event arguments</param>
    private void btClear_ItemClick(object sender, ItemClickEventArgs e)
    {
        ClearValue();
    }


    /// <summary>
    /// Event Handler for the Click event of the tab buttons in the toolbar
    /// </summary>
    /// <param name="sender">The event sender</param>
    /// <param name="e">The event arguments</param>
    [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods")]
    private void btTab_ItemClick(object sender, ItemClickEventArgs e)
    {
        // Edits are committed before the tab changes, because switching tabs reloads the editor
        // from the stored value and would discard them.
        this.CommitEdits();
        UpdateTabVisibility();
    }


    /// <summary>
    /// Event Handler for the Click event of the Cut context menu item
    /// </summary>
    /// <param name="sender">The event sender</param>
    /// <param name="e">The event arguments</param>
    private void miCut_ItemClick(object sender, ItemClickEventArgs e)
    {
        ((IClipboardUser)_editor).Cut();
    }


    /// <summary>
    /// Event Handler for the Click event of the Copy context menu item
    /// </summary>
    /// <param name="sender">The event sender</param>
    /// <param name="e">The event arguments</param>
    private void miCopy_ItemClick(object sender, ItemClickEventArgs e)
    {
        ((IClipboardUser)_editor).Copy();
    }


    /// <summary>
    /// Event Handler for the Click event of the Paste context menu item
    /// </summary>
    /// <param name="sender">The event sender</param>
    /// <param name="e">The event arguments</param>
    private void miPaste_ItemClick(object sender, ItemClickEventArgs e)
    {
        ((IClipboardUser)_editor).Paste();
    }
    #endregion


    /// <summary>
    /// Updates the contents of the editor and relevant controls on the GUI
    /// based on the object set for viewing
    /// </summary>
    private void UpdateInfo()
    {
        // Clearing first ensures that a null value leaves no stale content, and the Save and Clear
        // state matches the empty view.
        this.ResetContent();
        this.SetControlState();

        if (_lob == null)
            lbSize.Caption = ResourceStrings2.LobSizeCaption();
        else
        {
            // Updates the size indicator
            lbSize.Caption = _lob.Size.ToString(ResourceStrings2.LengthFormat());

            // Defines the default tab to show based on the detected format
            if (LobFormatDetector.IsImage(_lob.DetectedFormat))
                btImage.Down = true;
            else if (_lob.DetectedFormat == LobFormat.Text)
                btText.Down = true;
            else if (_lob.DetectedFormat == LobFormat.Rtf)
                btRtf.Down = true;
            else
                btHex.Down = true;

            UpdateTabVisibility();
        }
    }


    /// <summary>
    /// Updates the content of the editor with the hex representation of the content.
    /// </summary>
    private void UpdateHexContent()
    {
        _editor.RtfMode = false;
        // A null value gives SetData(null), which shows an empty hex view.
        byte[] bin = null;
        if (_lob != null)
            bin = (byte[])_lob.GetFormattedValue(LobFormat.Binary);
        _editor.SetData(bin);
    }


    /// <summary>
    /// Updates the content of the editor with the text representation of the content.
    /// </summary>
    private void UpdateTextContent()
    {
        try
        {
            _editor.RtfMode = false;
            _editor.Text = (_lob == null ?
                String.Empty :
                (String)_lob.GetFormattedValue(LobFormat.Text));
        }
        catch (Exception)
        {
            _editor.Text = String.Empty;
        }
    }


    /// <summary>
    /// Updates the content of the editor with the RTF representation of the content.
    /// </summary>
    private void UpdateRtfContent()
    {
        if (_lob == null)
            return;

        // Hex mode is switched off here only. The text and hex paths leave HexMode as it is and
        // set only RtfMode.
        _editor.HexMode = false;
        _editor.RtfMode = true;
        try
        {
            _editor.Rtf = (String)_lob.GetFormattedValue(LobFormat.Rtf);
        }
        catch (ArgumentException)
        {
            _editor.Text = String.Empty;
        }
    }


    /// <summary>
    /// Updates the image viewer with the current image (if any and if in image mode).
    /// </summary>
    private void UpdateImageContent()
    {
        Image image = null;
        try
        {
            if (_lob != null)
                image = (Image)_lob.GetFormattedValue(LobFormat.Image);
        }
        catch (InvalidCastException)
        {
            if (!_isStandAlone)
                ServiceManager.Messages.ShowMessage(this, ResourceStrings2.InvalidLobImage());
        }
        catch (ArgumentException)
        {
            if (!_isStandAlone)
                ServiceManager.Messages.ShowMessage(this, ResourceStrings2.InvalidLobImage());
        }
        catch (Exception) { image = null; }
        finally
        {
            // This always runs, so a failed load clears any previous image. With AutoSize on
            // pbImage, AutoScrollMinSize makes the panel scroll to the full image size.
            pbImage.Image = image;
            imageBox.AutoScrollMinSize = pbImage.Size;
        }
    }


    /// <summary>
    /// Updates the active tab based on tab status of the editor.
    /// </summary>
    private void UpdateTabVisibility()
    {
        // The tab buttons are disabled while content loads, so the user cannot click another tab
        // and re-enter this method. They are re-enabled in finally.
        btHex.Enabled = false;
        btText.Enabled = false;
        btRtf.Enabled = false;
        btImage.Enabled = false;

        // Paste accepts plain text only, except in the RTF tab below.
        _editor.PasteTextOnly = true;

        SuspendLayout();
        try
        {
            if (btHex.Down)
            {
                UpdateHexContent();
                ((Control)_editor).BringToFront();
                _activeTab = btHex;
            }
            else if (btText.Down)
            {
                UpdateTextContent();
                ((Control)_editor).BringToFront();
                _activeTab = btText;
            }
            else if (btRtf.Down)
            {
                UpdateRtfContent();
                ((Control)_editor).BringToFront();
                _editor.PasteTextOnly = false;
                _activeTab = btRtf;
            }
            else
            {
                _editor.Text = String.Empty;
                UpdateImageContent();
                // In the stand-alone viewer, a value that is not an image falls back to the hex
                // tab. The recursive call runs once, because the hex branch never recurses.
                if (_isStandAlone && pbImage.Image == null)
                {
                    btHex.Down = true;
                    UpdateTabVisibility();
                }
                else
                {
                    imageBox.BringToFront();
                    if (!_isStandAlone)
                        imageBox.Focus();
                }
                // This is set after the recursive call, so after a hex fallback _activeTab reads
                // btImage even though btHex is down.
                _activeTab = btImage;

            }
        }
        catch (OutOfMemoryException e)
        {
            // Large content is dropped from the editor before the error is rethrown as
            // DbToolsException.
            _editor.Text = _editor.Rtf = String.Empty;
            throw new DbToolsException(ErrorsRes.OutOfMemoryMessage, e);
        }
        finally
        {
            ResumeLayout();

            btHex.Enabled = true;
            btText.Enabled = true;
            btRtf.Enabled = true;
            btImage.Enabled = true;
            // Loading content raised TextChanged and set Modified. Clearing it here keeps
            // CommitEdits from writing the just-loaded value back.
            _editor.Modified = false;
        }

        FocusEditor();

        // A full collection is forced after each tab switch to release the previous representation
        // of a possibly large value.
        System.GC.Collect();
    }


    /// <summary>
    /// Initializes the layout of the controls and the context menu.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    private void InitializeLayout()
    {
        imageBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        SuspendLayout();
        BackColor = SystemColors.ControlDark;
        // The control starts read-only. Callers must call SetReadOnly(false) before SetLob for
        // edits and value-change tracking to take effect.
        SetReadOnly(true);
        ResumeLayout();

        // Initialize the tab buttons
        UpdateTabVisibility();

        // Sets the appearance of the toolbar based on DevExpress property
        InitializeBarAppearance();

        // Initializes the bar item image lists with the buildin image indexes
        InitializeImageLists();

        // Constructs the context menu of the editor
        _contextMenu = new PopupMenu(_barManager);
        // The stand-alone viewer offers only Copy, because it cannot change the value.
        if (!_isStandAlone)
            _contextMenu.AddItem(miCut);

        _contextMenu.AddItem(miCopy);

        if (!_isStandAlone)
            _contextMenu.AddItem(miPaste);
    }


    /// <summary>
    /// Initializes the appearance of the bar control based on the current style option.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods")]
    private void InitializeBarAppearance()
    {
        _barAndDockingController.PaintStyleName = WinUtils.GetDevExpressStyle(ServiceManager.Windows.Style);
        _barAndDockingController.LookAndFeel.UseDefaultLookAndFeel = false;
        _barAndDockingController.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
        _barAndDockingController.PropertiesBar.ScaleIcons = false;
    }


    /// <summary>
    /// Initializes the image lists of the bar items.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods")]
    private void InitializeImageLists()
    {
        _barManager.Images = ServiceManager.ImageRepository.Images;

        btLoad.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(100);
        btSave.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(101);
        btClear.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(209);
        btHex.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1011);
        btText.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1010);
        btRtf.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1015);
        btImage.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1012);

        miCut.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(106);
        miCopy.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(107);
        miPaste.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(108);
    }

    /// <summary>
    /// Shows the context menu.
    /// </summary>
    /// <param name="position">The position where the context menu must be shown.</param>
    private void ShowContextMenu(Point position)
    {
        // Menu items are re-enabled from the editor's current clipboard state each time the menu
        // opens.
        miCut.Enabled = ((IClipboardUser)_editor).CanCut;
        miCopy.Enabled = ((IClipboardUser)_editor).CanCopy;
        miPaste.Enabled = ((IClipboardUser)_editor).CanPaste;

        _contextMenu.ShowPopup(position);
    }


    /// <summary>
    /// Builds the string with the filter to be used on the Save To File dialog
    /// </summary>
    /// <param name="index">The index of the default filter</param>
    /// <returns>The filter string</returns>
    private string GetSaveFilter(ref int index)
    {
        StringBuilder filter = new StringBuilder();

        // Each index is the 1-based position of a filter entry, or -1 when that entry is absent.
        // Example: a non-binary value holding a PNG gives "Text|RTF|Binary|PNG", with text=1,
        // rtf=2, binary=3 and png=4. A binary value without an image gives "Binary|Text|RTF", with
        // binary=1, text=2 and rtf=3.
        int dtIndex = -1;
        int formatIndex = -1;
        int textIndex = -1;
        int rtfIndex = -1;

        filter.Append(ResourceStrings2.FilterBinaryFiles());
        dtIndex = 1;
        // A filter entry is added only for BMP, GIF, JPEG and PNG. Other image formats leave
        // formatIndex at -1.
        if (pbImage.Image != null)
        {
            if (pbImage.Image.RawFormat.Equals(ImageFormat.Bmp))
            {
                filter.Append("|" + ResourceStrings2.FilterBmpFiles());
                formatIndex = 2;
            }
            else if (pbImage.Image.RawFormat.Equals(ImageFormat.Gif))
            {
                filter.Append("|GIF (*.gif)|*.gif");
                formatIndex = 2;
            }
            else if (pbImage.Image.RawFormat.Equals(ImageFormat.Jpeg))
            {
                filter.Append("|JPEG (*.jpeg)|*.jpeg");
                formatIndex = 2;
            }
            else if (pbImage.Image.RawFormat.Equals(ImageFormat.Png))
            {
                filter.Append("|PNG (*.png)|*.png");
                formatIndex = 2;
            }
        }

        if (!_lob.Binary)
        {
            // For a non-binary value, Text and RTF are placed before the existing entries, so
            // every earlier index moves up by 2.
            filter.Insert(0, ResourceStrings2.FilterRtfFiles() + "|");
            filter.Insert(0, ResourceStrings2.FilterTextFiles() + "|");
            textIndex = 1;
            rtfIndex = 2;
            dtIndex += 2;
            if (formatIndex != -1)
                formatIndex += 2;
        }
        else
        {
            filter.AppendFormat("|{0}", ResourceStrings2.FilterTextFiles());
            filter.AppendFormat("|{0}", ResourceStrings2.FilterRtfFiles());
            if (formatIndex != -1)
            {
                textIndex = 3;
                rtfIndex = 4;
            }
            else
            {
                textIndex = 2;
                rtfIndex = 3;
            }
        }

        if (_activeTab == btHex)
            index = dtIndex;
        else if (_activeTab == btImage)
            index = formatIndex;
        else if (_activeTab == btText)
            index = textIndex;
        else if (_activeTab == btRtf)
            index = rtfIndex;

        // An unmatched tab, or the image tab with no recognised format, leaves -1. This is mapped
        // to 0 for the dialog.
        if (index == -1)
            index = 0;

        return filter.ToString();
    }


    /// <summary>
    /// Saves the rtf formatted value of the object to an OS file.
    /// </summary>
    /// <param name="fileName">The file to save the value.</param>
    private void SaveRtfToFile(string fileName)
    {
        // Nothing is written when the editor is empty or shows hex data, so no RTF file is created
        // in those cases.
        if (_editor.Text == String.Empty || _editor.HexMode)
            return;

        _editor.SaveFile(fileName);
    }

    /// <summary>
    /// Saves the image value of the object to an OS file.
    /// </summary>
    /// <param name="fileName">The file to save the value.</param>
    /// <param name="extension">The file extension indicating the format of the data.</param>
    private void SaveFormattedValueToFile(string fileName, string extension)
    {
        // The extension is not used; the value is written as its raw bytes.
        _lob.Save(fileName, LobFormat.Binary);
    }

    /// <summary>
    /// Checks if there is currently some data in the editor
    /// based on the active tab.
    /// </summary>
    /// <returns>True of there is some content on screen. False otherwise.</returns>
    private bool SomeDataInView()
    {
        bool someData = (_lob != null && _lob.Size > 0);

        // In the Text and Rtf tabs, unsaved editor content counts as data even when the stored
        // value is empty.
        if (btText.Down || btRtf.Down)
            return (_editor.IsEmpty ? someData : true);

        return someData;
    }


    /// <summary>
    /// Enables and disables the available buttons on the toolbar based on the data available.
    /// </summary>
    private void SetControlState()
    {
        btSave.Enabled = SomeDataInView();
        btClear.Enabled = btSave.Enabled;
    }


    /// <summary>
    /// Initializes the resources for controls that should be localized.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods")]
    private void InitializeResources()
    {
        btLoad.Hint = UiStrings.LobLoadHint();
        btSave.Hint = UiStrings.LobSaveHint();
        btClear.Hint = UiStrings.LobClearHint();
        btHex.Hint = UiStrings.LobHexHint();
        btText.Hint = UiStrings.LobTextHint();
        btRtf.Hint = UiStrings.LobRtfHint();
        btImage.Hint = UiStrings.LobImageHint();
        barMain.Text = UiStrings.LobToolBarText();

        btLoad.Caption = UiStrings.LobLoadCaption();
        btSave.Caption = UiStrings.LobSaveCaption();
        btClear.Caption = UiStrings.LobClearCaption();
        btHex.Caption = UiStrings.LobHexCaption();
        btText.Caption = UiStrings.LobTextCaption();
        btRtf.Caption = UiStrings.LobRtfCaption();
        btImage.Caption = UiStrings.LobImageCaption();

        miCut.Caption = UiStrings.LobCutCaption();
        miCopy.Caption = UiStrings.LobCopyCaption();
        miPaste.Caption = UiStrings.LobPasteCaption();
        barStatus.Text = UiStrings.LobStatusBarText();
    }


    /// <summary>
    /// Event Handler for the value changed event of the lob;
    /// updates the size indicator.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The event arguments.</param>
    private void OnValueChanged(object sender, EventArgs e)
    {
        // A size caption that was set while typing in OnEditorTextChanged is replaced by the
        // stored size here.
        lbSize.Caption = _lob.Size.ToString(ResourceStrings2.LengthFormat());
    }


    #endregion


    #region Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    private void InitializeComponent()
    {
        this._components = new System.ComponentModel.Container();
        this.pbImage = new System.Windows.Forms.PictureBox();
        this.imageBox = new System.Windows.Forms.Panel();
        this._barManager = new DevExpress.XtraBars.BarManager();
        this.barMain = new DevExpress.XtraBars.Bar();
        this.btLoad = new DevExpress.XtraBars.BarButtonItem();
        this.btSave = new DevExpress.XtraBars.BarButtonItem();
        this.btClear = new DevExpress.XtraBars.BarButtonItem();
        this.btHex = new DevExpress.XtraBars.BarButtonItem();
        this.btText = new DevExpress.XtraBars.BarButtonItem();
        this.btRtf = new DevExpress.XtraBars.BarButtonItem();
        this.btImage = new DevExpress.XtraBars.BarButtonItem();
        this.miCut = new DevExpress.XtraBars.BarButtonItem();
        this.miCopy = new DevExpress.XtraBars.BarButtonItem();
        this.miPaste = new DevExpress.XtraBars.BarButtonItem();
        this.barStatus = new DevExpress.XtraBars.Bar();
        this._barAndDockingController = new DevExpress.XtraBars.BarAndDockingController(this._components);
        this._barDockFloat = new DevExpress.XtraBars.BarDockControl();
        this._barDockTop = new DevExpress.XtraBars.BarDockControl();
        this._barDockBottom = new DevExpress.XtraBars.BarDockControl();
        this._barDockRight = new DevExpress.XtraBars.BarDockControl();
        this.lbSize = new DevExpress.XtraBars.BarStaticItem();
        ((System.ComponentModel.ISupportInitialize)(this._barManager)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this._barAndDockingController)).BeginInit();
        this.SuspendLayout();
        this.imageBox.SuspendLayout();
        // 
        // pbImage
        // 
        this.pbImage.Name = "pbImage";
        this.pbImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
        this.pbImage.Size = new System.Drawing.Size(1, 1);
        this.pbImage.TabIndex = 0;
        this.pbImage.TabStop = false;
        // 
        // imageBox
        // 
        this.imageBox.BackColor = System.Drawing.SystemColors.Control;
        this.imageBox.Location = new System.Drawing.Point(8, 24);
        this.imageBox.Name = "imageBox";
        this.imageBox.Size = new System.Drawing.Size(640, 392);
        this.imageBox.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                              this.pbImage});
        this._barManager.AllowCustomization = false;
        this._barManager.AllowMoveBarOnToolbar = false;
        this._barManager.AllowQuickCustomization = false;
        this._barManager.AllowShowToolbarsPopup = false;
        this._barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
                                                                         this.barMain,
                                                                         this.barStatus});
        this._barManager.Controller = this._barAndDockingController;
        this._barManager.DockControls.Add(this._barDockFloat);
        this._barManager.DockControls.Add(this._barDockTop);
        this._barManager.DockControls.Add(this._barDockBottom);
        this._barManager.DockControls.Add(this._barDockRight);
        this._barManager.Form = this;
        this._barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
                                                                             this.btLoad,
                                                                             this.btSave,
                                                                             this.btClear,
                                                                             this.btHex,
                                                                             this.btText,
                                                                             this.btRtf,
                                                                             this.btImage,
                                                                             this.miCut,
                                                                             this.miCopy,
                                                                             this.miPaste,
                                                                             this.lbSize});
        this._barManager.MaxItemId = 10;
        this._barManager.MenuAnimationType = DevExpress.XtraBars.AnimationType.Unfold;
        this._barManager.ShowShortcutInScreenTips = false;
        this._barManager.StatusBar = this.barStatus;
        // 
        // barMain
        // 
        this.barMain.BarName = "LobEditorBar";
        this.barMain.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
        this.barMain.DockCol = 0;
        this.barMain.DockRow = 0;
        this.barMain.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
        this.barMain.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
                                                                                                new DevExpress.XtraBars.LinkPersistInfo(this.btLoad),
                                                                                                new DevExpress.XtraBars.LinkPersistInfo(this.btSave),
                                                                                                new DevExpress.XtraBars.LinkPersistInfo(this.btClear),
                                                                                                new DevExpress.XtraBars.LinkPersistInfo(this.btHex, true),
                                                                                                new DevExpress.XtraBars.LinkPersistInfo(this.btText),
                                                                                                new DevExpress.XtraBars.LinkPersistInfo(this.btRtf),
                                                                                                new DevExpress.XtraBars.LinkPersistInfo(this.btImage)});
        this.barMain.OptionsBar.AllowQuickCustomization = false;
        this.barMain.OptionsBar.DrawDragBorder = false;
        this.barMain.OptionsBar.UseWholeRow = true;
        this.barMain.OptionsBar.DisableClose = true;
        this.barMain.OptionsBar.DisableCustomization = true;
        // 
        // btLoad
        // 
        this.btLoad.Id = 0;
        this.btLoad.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.L | System.Windows.Forms.Keys.Alt));
        this.btLoad.Name = "btLoad";
        this.btLoad.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btLoad_ItemClick);
        // 
        // btSave
        // 
        this.btSave.Enabled = false;
        this.btSave.Id = 1;
        this.btSave.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.S | System.Windows.Forms.Keys.Alt));
        this.btSave.Name = "btSave";
        this.btSave.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btSave_ItemClick);
        //
        // btClear
        //
        this.btClear.Enabled = false;
        this.btClear.Id = 2;
        this.btClear.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.C | System.Windows.Forms.Keys.Alt));
        this.btClear.Name = "btClear";
        this.btClear.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btClear_ItemClick);
        // 
        // btHex
        // 
        this.btHex.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
        this.btHex.Down = true;
        this.btHex.GroupIndex = 1;
        this.btHex.Id = 3;
        this.btHex.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.LButton | System.Windows.Forms.Keys.ShiftKey | System.Windows.Forms.Keys.Space | System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Alt));
        this.btHex.Name = "btHex";
        this.btHex.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btTab_ItemClick);
        // 
        // btText
        // 
        this.btText.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
        this.btText.GroupIndex = 1;
        this.btText.Id = 4;
        this.btText.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.RButton | System.Windows.Forms.Keys.ShiftKey | System.Windows.Forms.Keys.Space | System.Windows.Forms.Keys.Alt));
        this.btText.Name = "btText";
        this.btText.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btTab_ItemClick);
        // 
        // btRtf
        // 
        this.btRtf.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
        this.btRtf.GroupIndex = 1;
        this.btRtf.Id = 5;
        this.btRtf.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.LButton | System.Windows.Forms.Keys.RButton | System.Windows.Forms.Keys.ShiftKey | System.Windows.Forms.Keys.Space | System.Windows.Forms.Keys.Alt));
        this.btRtf.Name = "btRtf";
        this.btRtf.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btTab_ItemClick);
        // 
        // btImage
        // 
        this.btImage.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
        this.btImage.GroupIndex = 1;
        this.btImage.Id = 6;
        this.btImage.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.MButton | System.Windows.Forms.Keys.ShiftKey | System.Windows.Forms.Keys.Space | System.Windows.Forms.Keys.Alt));
        this.btImage.Name = "btImage";
        this.btImage.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btTab_ItemClick);
        // 
        // miCut
        // 
        this.miCut.Id = 7;
        this.miCut.Name = "miCut";
        this.miCut.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miCut_ItemClick);
        // 
        // miCopy
        // 
        this.miCopy.Id = 8;
        this.miCopy.Name = "miCopy";
        this.miCopy.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miCopy_ItemClick);
        // 
        // miPaste
        // 
        this.miPaste.Id = 9;
        this.miPaste.Name = "miPaste";
        this.miPaste.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.miPaste_ItemClick);
        // 
        // barStatus
        // 
        this.barStatus.BarName = "statusBar";
        this.barStatus.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
        this.barStatus.DockCol = 0;
        this.barStatus.DockRow = 0;
        this.barStatus.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
        this.barStatus.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
                                                                                               new DevExpress.XtraBars.LinkPersistInfo(this.lbSize)});
        this.barStatus.OptionsBar.AllowQuickCustomization = false;
        this.barStatus.OptionsBar.DrawDragBorder = false;
        this.barStatus.OptionsBar.UseWholeRow = true;
        // 
        // lbSize
        // 
        this.lbSize.AutoSize = DevExpress.XtraBars.BarStaticItemSize.Spring;
        this.lbSize.Id = 10;
        this.lbSize.Name = "lbSize";
        this.lbSize.TextAlignment = System.Drawing.StringAlignment.Near;
        // 
        // LobViewControl
        // 
        this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                      this.imageBox,
                                                                      this._barDockBottom,
                                                                      this._barDockRight,
                                                                      this._barDockTop,
                                                                      this._barDockFloat});
        this.Name = "LobViewControl";
        this.Size = new System.Drawing.Size(656, 432);
        ((System.ComponentModel.ISupportInitialize)(this._barManager)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this._barAndDockingController)).EndInit();
        this.imageBox.ResumeLayout(false);
        this.ResumeLayout(false);
    }

    #endregion


    #region Fields

    private PopupMenu _contextMenu;

    private BarManager _barManager;

    private BarDockControl _barDockFloat;
    private BarDockControl _barDockTop;
    private BarDockControl _barDockBottom;
    private BarDockControl _barDockRight;
    private BarAndDockingController _barAndDockingController;

    private BarButtonItem btLoad;
    private BarButtonItem btSave;
    private BarButtonItem btClear;
    private BarButtonItem btHex;
    private BarButtonItem btText;
    private BarButtonItem btRtf;
    private BarButtonItem btImage;
    private BarButtonItem miCut;
    private BarButtonItem miCopy;
    private BarButtonItem miPaste;
    private BarStaticItem lbSize;
    private System.ComponentModel.IContainer _components;

    private Bar barMain;
    private Bar barStatus;

    private PictureBox pbImage;
    private Panel imageBox;

    private IHexEditor _editor;

    private bool _isLayoutMeasured;
    private bool _isStandAlone;

    private ILobData _lob;

    private BarButtonItem _activeTab;
    private bool _shouldUpdateWhenOnScreen;
    private EventHandler _valueChanged;
    #endregion
}
