/*
 * Shows one large-object value from an ILobData in a tool window, as hex bytes, plain text, rich
 * text or an image, picked with four toggle buttons. BeginEdit attaches the data, and
 * UpdateControls presses the toggle matching the detected format. ManageViewerButtons then loads
 * that view into the shared editor or the picture box. Edits made in the text or RTF view go back
 * to the data through ApplyChanges, which runs before each view switch and before saving. Load,
 * save and clear use mLobData directly, so BeginEdit with real data must come first. The lobViewer
 * flag gives a slimmer viewer: no Load or Clear buttons, only Copy in the popup, and a fallback
 * from image to hex.
 */
using System;
using System.Data.OleDb;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Security;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using Microsoft.VisualStudio.Shell.Interop;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	internal class LobViewControl : JallaRel.DbTools.Controls.ToolWindowControl
	{

		private DevExpress.XtraBars.PopupMenu mPopupMenu;
		private DevExpress.XtraBars.BarManager mBarManager;
		private DevExpress.XtraBars.BarDockControl mBarDockControlTop;
		private DevExpress.XtraBars.BarDockControl mBarDockControlBottom;
		private DevExpress.XtraBars.BarDockControl mBarDockControlLeft;
		private DevExpress.XtraBars.BarDockControl mBarDockControlRight;
		private DevExpress.XtraBars.BarAndDockingController mBarAndDockingController;
		private DevExpress.XtraBars.BarButtonItem btClear;
		private DevExpress.XtraBars.BarButtonItem btHex;
		private DevExpress.XtraBars.BarButtonItem btImage;
		private DevExpress.XtraBars.BarButtonItem btLoad;
		private DevExpress.XtraBars.BarButtonItem btRtf;
		private DevExpress.XtraBars.BarButtonItem btSave;
		private DevExpress.XtraBars.BarButtonItem btText;
		private DevExpress.XtraBars.BarButtonItem miCopy;
		private DevExpress.XtraBars.BarButtonItem miCut;
		private DevExpress.XtraBars.BarButtonItem miPaste;
		private DevExpress.XtraBars.BarStaticItem lbSize;
		private System.ComponentModel.IContainer components;
		private DevExpress.XtraBars.Bar MainToolbar;
		private DevExpress.XtraBars.Bar statusBar;
		private PictureBox pbImage;
		private Panel imageBox;

		/// <summary>
		/// One editor serves the hex, text and RTF views; it is also used through its Control and
		/// IClipboardUser interfaces. The image view uses pbImage inside imageBox instead.
		/// </summary>
		private IHexEditor DataViewer;

		// DataViewer initializing flag
		private bool InitEnded = false;

		/// <summary>
		/// True for viewer mode: hides Load and Clear, leaves Cut and Paste out of the popup, never
		/// moves focus, suppresses image errors, and falls back to hex when no image can be shown.
		/// </summary>
		private bool mLobViewer = false;
		private ILobData mLobData;
		/// <summary>
		/// The view that was last loaded, set by ManageViewerButtons. ApplyChanges and
		/// CreateFilterString read it rather than the buttons' Down state.
		/// </summary>
		private DevExpress.XtraBars.BarButtonItem mCurrentButton;
		/// <summary>
		/// Kept as one delegate instance so EndEdit can remove exactly what BeginEdit added.
		/// </summary>
		private EventHandler mLobDataValueChanged;

		/// <summary>
		/// The editor is created and added before SetupViewer, because SetupViewer sets ReadOnly
		/// and loads the hex view through DataViewer.
		/// </summary>
		public LobViewControl(bool lobViewer)
		{
			int traceIndex = Tracer.Enter("LobViewControl");
			mLobViewer = lobViewer;
			InitializeComponent();
			SetResourceStrings();

			mBarManager.DockWindowTabFont = WinUtils.FontTahoma;
			this.Font = WinUtils.FontTahoma;
			lbSize.Caption = SR.LobViewControl_SizeEmpty;
			// HexMode starts on, to match btHex, which the designer code leaves pressed.
			DataViewer = (IHexEditor)ServiceManager.TextEditors.CreateEditor("HexEditor");
			DataViewer.HexMode = true;
			((Control)DataViewer).TabIndex = 0;
			((Control)DataViewer).Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			((Control)DataViewer).TextChanged += new EventHandler(DataViewer_TextChanged);
			((Control)DataViewer).MouseUp += new MouseEventHandler(DataViewer_MouseUp);
			((Control)DataViewer).KeyUp += new KeyEventHandler(DataViewer_KeyUp);
			this.Controls.Add((Control)DataViewer);
			
			SetupViewer();
			this.mLobDataValueChanged = new EventHandler(this.mLobData_ValueChanged);
			Tracer.Leave(traceIndex);
		}

		#region Public action methods

		/// <summary>
		/// Forwards to the editor. BeginEdit and EndEdit each read it at call time to decide
		/// whether to add or remove the ValueChanged handler.
		/// </summary>
		public bool ReadOnly
		{
			get
			{
				return DataViewer.ReadOnly;
			}
			set
			{
				DataViewer.ReadOnly = value;
			}
		}

		/// <summary>
		/// Null lobData is accepted: UpdateControls then clears the view and shows the empty size
		/// caption. Read-only editors get no ValueChanged subscription, so their size caption is
		/// not refreshed by data changes.
		/// </summary>
		public void BeginEdit(ILobData lobData)
		{
			this.mLobData = lobData;
			if (lobData != null && !this.ReadOnly)
				lobData.ValueChanged += mLobDataValueChanged;
			UpdateControls();
		}

		/// <summary>
		/// Leaves the current view contents in place and only re-evaluates Save and Clear. With
		/// mLobData null, HasData is true only when the text or RTF editor still holds text.
		/// </summary>
		public void EndEdit()
		{
			if (this.mLobData != null && !this.ReadOnly)
				this.mLobData.ValueChanged -= mLobDataValueChanged;
			this.mLobData = null;
			EnableActions();
		}

		public void LoadFromFile()
		{
			System.Windows.Forms.OpenFileDialog openFileDialog = new OpenFileDialog();
			// Four description|pattern pairs, so FilterIndex counts pairs from 1: image 1, text 2,
			// RTF 3, any file 4.
			openFileDialog.Filter = SR.ImageFileFilter + "|" + SR.PlainTextFileFilter + "|" + SR.RichTextFileFilter + "|" + GlossaryRes.AnyFileFilter;
			if (this.mCurrentButton == btImage)
				openFileDialog.FilterIndex = 1;
			else if (this.mCurrentButton == btText)
				openFileDialog.FilterIndex = 2;
			else if (this.mCurrentButton == btRtf)
				openFileDialog.FilterIndex = 3;
			else
				openFileDialog.FilterIndex = 4;
			openFileDialog.CheckFileExists = true;
			openFileDialog.RestoreDirectory = true;

			// Viewer mode skips the parent form; without a parent form the main window becomes the
			// owner.
			IWin32Window owner = null;
			if (!mLobViewer)
				owner = this.ParentForm;
			if (owner == null)
				owner = ServiceManager.MainWindow;
			if (openFileDialog.ShowDialog(owner) == System.Windows.Forms.DialogResult.OK)
			{
				// Unknown lets the data work out the format itself; UpdateControls then selects
				// the view from DetectedFormat.
				mLobData.Load(openFileDialog.FileName, LobFormat.Unknown);
				UpdateControls();
			}
		}

		public void SaveToFile()
		{
			System.Windows.Forms.SaveFileDialog saveFileDialog = new SaveFileDialog();
			string filterString;
			int filterIndex = 0;
			// filterIndex comes back as 0 when the current view has no matching filter entry.
			filterString = CreateFilterString(ref filterIndex);
			saveFileDialog.Filter = filterString;
			saveFileDialog.FilterIndex = filterIndex;
			saveFileDialog.AddExtension = true;
			saveFileDialog.CheckFileExists = false;
			saveFileDialog.CheckPathExists = true;
			saveFileDialog.OverwritePrompt = true;
			saveFileDialog.RestoreDirectory = true;
			if (saveFileDialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
			{
				// GetExtension keeps the dot, and the switch is case-sensitive, so ".PNG" or
				// ".jpg" take the default branch. That branch writes the same raw binary as
				// SaveAsImage.
				string ext = Path.GetExtension(saveFileDialog.FileName);
				try
				{
					switch (ext)
					{
						case ".bmp":
						case ".gif":
						case ".jpeg":
						case ".png":
						case ".ico":
							SaveAsImage(saveFileDialog.FileName, ext);
							break;
						case ".txt":
							mLobData.Save(saveFileDialog.FileName, LobFormat.Text);
							break;
						case ".rtf":
							SaveAsRichText(saveFileDialog.FileName);
							break;
						default:
							mLobData.Save(saveFileDialog.FileName, LobFormat.Binary);
							break;
					}
				}
				catch (Exception e)
				{
					// Save failures are reported to the user and not rethrown.
					ServiceManager.Messages.ShowError(this, e);
				}
			}
		}

		/// <summary>
		/// Sets the stored value to null first, then empties whichever view is showing.
		/// </summary>
		public void ClearData()
		{
			mLobData.Value = null;
			ClearView();
		}

		public void ClearView()
		{
			// The hex view is cleared through its byte buffer; the text and RTF views through
			// Text.
			if (btHex.Down)
				DataViewer.SetData(null);
			else
				DataViewer.Text = string.Empty;
			this.pbImage.Image = null;
		}

		#endregion


		#region Changes and focus

		public void ApplyChanges()
		{
			// Only text and RTF views write back, only when the editor reports a change, and never
			// while the editor is in hex mode. Modified is reset so a repeated call writes
			// nothing.
			if ((this.mCurrentButton == btRtf || this.mCurrentButton == btText) && this.DataViewer.Modified && this.mLobData != null && !this.DataViewer.HexMode)
			{
				this.mLobData.Value = (this.mCurrentButton == btRtf) ? this.DataViewer.Rtf : this.DataViewer.Text;
				this.DataViewer.Modified = false;
			}
		}

		public void UpdateFocus()
		{
			// Image view and viewer mode keep focus where it is.
			if(!this.mLobViewer && this.mCurrentButton != btImage)
				this.DataViewer.UpdateFocus();
		}
		#endregion

		#region Private methods

		/// <summary>
		/// Clears first so no content from the previous value survives a switch to a view that
		/// loads nothing. For example, LoadAsRichText returns early on null data.
		/// </summary>
		private void UpdateControls()
		{
			ClearView();
			EnableActions();
			if (mLobData == null)
			{
				lbSize.Caption = SR.LobViewControl_SizeEmpty;
				return;
			}
			lbSize.Caption = mLobData.Size.ToString(SR.LobViewControl_SizeFormat);

			// update toggle buttons
			if (LobFormatHelper.IsImageFormat(mLobData.DetectedFormat))
				btImage.Down = true;
			else if (mLobData.DetectedFormat == LobFormat.Text)
				btText.Down = true;
			else if (mLobData.DetectedFormat == LobFormat.Rtf)
				btRtf.Down = true;
			else
				btHex.Down = true;
			ManageViewerButtons();
		}

		/// <summary>
		/// Loads raw bytes into the editor; null data gives an empty buffer.
		/// </summary>
		private void LoadAsString()
		{
			this.DataViewer.RtfMode = false;
			byte[] dataBytes = null;
			if (this.mLobData != null)
				dataBytes = (byte[])mLobData.GetFormattedValue(LobFormat.Binary);
			this.DataViewer.SetData(dataBytes);
		}

		private void LoadAsText()
		{
			try
			{
				this.DataViewer.RtfMode = false;
				// Any conversion failure, such as binary data that is not text, leaves an empty
				// editor instead of an exception.
				this.DataViewer.Text = (this.mLobData == null) ? string.Empty : (string)mLobData.GetFormattedValue(LobFormat.Text);
			}
			catch (Exception)
			{
				this.DataViewer.Text = string.Empty;
			}
		}

		/// <summary>
		/// Only ArgumentException is handled here; other failures reach ManageViewerButtons, which
		/// wraps OutOfMemoryException.
		/// </summary>
		private void LoadAsRichText()
		{
			if (this.mLobData == null)
				return;
			this.DataViewer.HexMode = false;
			this.DataViewer.RtfMode = true;
			try
			{
				this.DataViewer.Rtf = (string)mLobData.GetFormattedValue(LobFormat.Rtf);
			}
			catch (ArgumentException)
			{
				this.DataViewer.Text = string.Empty;
			}
		}

		private void LoadAsImage()
		{
			Image img = null;
			try
			{
                if (this.mLobData != null)
                    img = (Image)mLobData.GetFormattedValue(LobFormat.Image);
			}
			catch (System.InvalidCastException)
			{
				if (!this.mLobViewer)
					ServiceManager.Messages.ShowMessage(this, SR.ClobImage);
			}
			catch (System.ArgumentException)
			{
				if (!this.mLobViewer)
					ServiceManager.Messages.ShowMessage(this, SR.ClobImage);
			}
			catch (Exception)
			{
				img = null;
			}
			finally
			{
				this.pbImage.Image = img;
				// pbImage auto-sizes to its image, so copying its size into AutoScrollMinSize
				// gives imageBox scroll bars for images larger than the panel.
				this.imageBox.AutoScrollMinSize = pbImage.Size;
			}
		}

		private void ManageViewerButtons()
		{
			// While the toggles are disabled, DataViewer_TextChanged does not overwrite the size
			// caption with character counts caused by the load itself.
			btHex.Enabled = false;
			btText.Enabled = false;
			btRtf.Enabled = false;
			btImage.Enabled = false;
			// Only the RTF view accepts formatted paste; the other views are restricted to plain
			// text.
			DataViewer.PasteTextOnly = true;
			SuspendLayout();
			try
			{
				if (btHex.Down)
				{
					LoadAsString();
					((Control)DataViewer).BringToFront();
					this.mCurrentButton = btHex;
				}
				else if (btText.Down)
				{
					LoadAsText();
					((Control)DataViewer).BringToFront();
					this.mCurrentButton = btText;
				}
				else if (btRtf.Down)
				{
					LoadAsRichText();
					((Control)DataViewer).BringToFront();
					DataViewer.PasteTextOnly = false;
					this.mCurrentButton = btRtf;
				}
				else
				{
					this.DataViewer.Text = string.Empty;
					LoadAsImage();
					// In viewer mode a missing image switches to hex and recurses once. That call
					// takes the hex branch, so the recursion stops there.
					if (!this.mLobViewer || pbImage.Image != null)
					{
						imageBox.BringToFront();
						if (!mLobViewer)
							imageBox.Focus();
					}
					else
					{
						btHex.Down = true;
						ManageViewerButtons();
					}

					this.mCurrentButton = btImage;
				}
			}
			catch (OutOfMemoryException e)
			{
				// Drops whatever was partly loaded before reporting the failure as a
				// DbToolsException. The finally block still re-enables the toggles.
				DataViewer.Text = DataViewer.Rtf = String.Empty;
				throw new DbToolsException(ErrorsRes.OutOfMemoryMessage, e);
			}
			finally
			{
				ResumeLayout();
				btHex.Enabled = true;
				btText.Enabled = true;
				btRtf.Enabled = true;
				btImage.Enabled = true;
				// Cancels the Modified flag that DataViewer_TextChanged set during loading, so
				// ApplyChanges does not write loaded content back as an edit.
				DataViewer.Modified = false;
			}
			UpdateFocus();
			// A full garbage collection runs after every view load, including each toggle click
			// and each BeginEdit.
			GC.Collect();
		}

		#endregion

		#region Form state (initialization, dispose and so on)

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Removes the ValueChanged handler before the menus and bar manager are released.
				EndEdit();
				if (this.mLobData != null)
					((IDisposable)this.mLobData).Dispose();
				if (this.mPopupMenu != null)
				{
					this.mPopupMenu.Dispose();
					this.mPopupMenu = null;
				}
				if (this.mBarManager != null)
				{
					this.mBarManager.Dispose();
					this.mBarManager = null;
				}
				if (this.components != null)
					this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			// Runs once, on the first time the control becomes visible. The editor is docked to
			// fill only then, and imageBox is nudged by one pixel after the shared layout helper.
			if (!this.InitEnded && this.Visible)
			{
				this.InitEnded = true;
				((Control)DataViewer).Dock = DockStyle.Fill;
				MiscUtils.SetToolWindowControlLayout(this, this.imageBox);
				if (mLobViewer)
					this.imageBox.Top = this.imageBox.Top - 1;
				this.imageBox.Height = this.imageBox.Height + 1;
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			// Applied before base.OnLoad, so the buttons are hidden from the first display.
			this.btLoad.Visibility = mLobViewer ? DevExpress.XtraBars.BarItemVisibility.Never : DevExpress.XtraBars.BarItemVisibility.Always;
			this.btClear.Visibility = mLobViewer ? DevExpress.XtraBars.BarItemVisibility.Never : DevExpress.XtraBars.BarItemVisibility.Always;
			this.lbSize.Border = mLobViewer ? DevExpress.XtraEditors.Controls.BorderStyles.NoBorder : DevExpress.XtraEditors.Controls.BorderStyles.Simple;
			base.OnLoad(e);
		}

		/// <summary>
		/// Designer creates our frame subitems.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.pbImage = new System.Windows.Forms.PictureBox();
			this.imageBox = new System.Windows.Forms.Panel();
			this.mBarManager = new DevExpress.XtraBars.BarManager();
			this.MainToolbar = new DevExpress.XtraBars.Bar();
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
			this.statusBar = new DevExpress.XtraBars.Bar();
			this.mBarAndDockingController = new DevExpress.XtraBars.BarAndDockingController(this.components);
			this.mBarDockControlTop = new DevExpress.XtraBars.BarDockControl();
			this.mBarDockControlBottom = new DevExpress.XtraBars.BarDockControl();
			this.mBarDockControlLeft = new DevExpress.XtraBars.BarDockControl();
			this.mBarDockControlRight = new DevExpress.XtraBars.BarDockControl();
			this.lbSize = new DevExpress.XtraBars.BarStaticItem();
			((System.ComponentModel.ISupportInitialize)(this.mBarManager)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.mBarAndDockingController)).BeginInit();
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
			this.imageBox.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.pbImage});
			this.imageBox.Location = new System.Drawing.Point(8, 24);
			this.imageBox.Name = "imageBox";
			this.imageBox.Size = new System.Drawing.Size(640, 392);
			// 
			// mBarManager
			// 
			this.mBarManager.AllowCustomization = false;
			this.mBarManager.AllowMoveBarOnToolbar = false;
			this.mBarManager.AllowQuickCustomization = false;
			this.mBarManager.AllowShowToolbarsPopup = false;
			this.mBarManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
																			 this.MainToolbar,
																			 this.statusBar});
			this.mBarManager.Controller = this.mBarAndDockingController;
			this.mBarManager.DockControls.Add(this.mBarDockControlTop);
			this.mBarManager.DockControls.Add(this.mBarDockControlBottom);
			this.mBarManager.DockControls.Add(this.mBarDockControlLeft);
			this.mBarManager.DockControls.Add(this.mBarDockControlRight);
			this.mBarManager.Form = this;
			this.mBarManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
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
			this.mBarManager.MaxItemId = 10;
			this.mBarManager.MenuAnimationType = DevExpress.XtraBars.AnimationType.System;
			this.mBarManager.ShowShortcutInScreenTips = false;
			this.mBarManager.StatusBar = this.statusBar;
			// 
			// MainToolbar
			// 
			this.MainToolbar.BarName = "LobEditorBar";
			this.MainToolbar.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
			this.MainToolbar.DockCol = 0;
			this.MainToolbar.DockRow = 0;
			this.MainToolbar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			this.MainToolbar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
																									 new DevExpress.XtraBars.LinkPersistInfo(this.btLoad),
																									 new DevExpress.XtraBars.LinkPersistInfo(this.btSave),
																									 new DevExpress.XtraBars.LinkPersistInfo(this.btClear),
																									 new DevExpress.XtraBars.LinkPersistInfo(this.btHex, true),
																									 new DevExpress.XtraBars.LinkPersistInfo(this.btText),
																									 new DevExpress.XtraBars.LinkPersistInfo(this.btRtf),
																									 new DevExpress.XtraBars.LinkPersistInfo(this.btImage)});
			this.MainToolbar.OptionsBar.AllowQuickCustomization = false;
			this.MainToolbar.OptionsBar.DrawDragBorder = false;
			this.MainToolbar.OptionsBar.UseWholeRow = true;
			this.MainToolbar.OptionsBar.DisableClose = true;
			this.MainToolbar.OptionsBar.DisableCustomization = true;
			// 
			// btLoad
			// 
			this.btLoad.Id = 0;
			this.btLoad.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.L));
			this.btLoad.Name = "btLoad";
			this.btLoad.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btLoad_ItemClick);
			// 
			// btSave
			// 
			this.btSave.Enabled = false;
			this.btSave.Id = 1;
			this.btSave.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.S));
			this.btSave.Name = "btSave";
			this.btSave.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btSave_ItemClick);
			// 
			// btClear
			// 
			this.btClear.Enabled = false;
			this.btClear.Id = 2;
			this.btClear.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.C));
			this.btClear.Name = "btClear";
			this.btClear.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btClear_ItemClick);
			// 
			// btHex
			// 
			this.btHex.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			this.btHex.Down = true;
			this.btHex.GroupIndex = 1;
			this.btHex.Id = 3;
			this.btHex.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.D1));
			this.btHex.Name = "btHex";
			this.btHex.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.SetViewButton_Click);
			// 
			// btText
			// 
			this.btText.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			this.btText.GroupIndex = 1;
			this.btText.Id = 4;
			this.btText.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.D2));
			this.btText.Name = "btText";
			this.btText.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.SetViewButton_Click);
			// 
			// btRtf
			// 
			this.btRtf.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			this.btRtf.GroupIndex = 1;
			this.btRtf.Id = 5;
			this.btRtf.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.D3));
			this.btRtf.Name = "btRtf";
			this.btRtf.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.SetViewButton_Click);
			// 
			// btImage
			// 
			this.btImage.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			this.btImage.GroupIndex = 1;
			this.btImage.Id = 6;
			this.btImage.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.D4));
			this.btImage.Name = "btImage";
			this.btImage.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.SetViewButton_Click);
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
			// statusBar
			// 
			this.statusBar.BarName = "statusBar";
			this.statusBar.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
			this.statusBar.DockCol = 0;
			this.statusBar.DockRow = 0;
			this.statusBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
			this.statusBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
																								   new DevExpress.XtraBars.LinkPersistInfo(this.lbSize)});
			this.statusBar.OptionsBar.AllowQuickCustomization = false;
			this.statusBar.OptionsBar.DrawDragBorder = false;
			this.statusBar.OptionsBar.UseWholeRow = true;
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
																		  this.mBarDockControlLeft,
																		  this.mBarDockControlRight,
																		  this.mBarDockControlBottom,
																		  this.mBarDockControlTop});
			this.Name = "LobViewControl";
			this.Size = new System.Drawing.Size(656, 432);
			((System.ComponentModel.ISupportInitialize)(this.mBarManager)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.mBarAndDockingController)).EndInit();
			this.imageBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private void SetResourceStrings()
		{
			this.btLoad.Hint = ServicesRes.LobViewControl_btLoadHint;
			this.btSave.Hint = ServicesRes.LobViewControl_btSaveHint;
			this.btClear.Hint = ServicesRes.LobViewControl_btClearHint;
			this.btHex.Hint = ServicesRes.LobViewControl_btHexHint;
			this.btText.Hint = ServicesRes.LobViewControl_btTextHint;
			this.btRtf.Hint = ServicesRes.LobViewControl_btRtfHint;
			this.btImage.Hint = ServicesRes.LobViewControl_btImageHint;
			this.MainToolbar.Text = ServicesRes.LobViewControl_toolBarText;
			this.btLoad.Caption = ServicesRes.LobViewControl_btLoadCaption;
			this.btSave.Caption = ServicesRes.LobViewControl_btSaveCaption;
			this.btClear.Caption = ServicesRes.LobViewControl_btClearCaption;
			this.btHex.Caption = ServicesRes.LobViewControl_btHexCaption;
			this.btText.Caption = ServicesRes.LobViewControl_btTextCaption;
			this.btRtf.Caption = ServicesRes.LobViewControl_btRtfCaption;
			this.btImage.Caption = ServicesRes.LobViewControl_btImageCaption;
			this.miCut.Caption = ServicesRes.LobViewControl_miCutCaption;
			this.miCopy.Caption = ServicesRes.LobViewControl_miCopyCaption;
			this.miPaste.Caption = ServicesRes.LobViewControl_miPasteCaption;
			this.statusBar.Text = ServicesRes.LobViewControl_statusBarText;
		}

		/// <summary>
		/// The first ManageViewerButtons call runs with no data and btHex pressed, so it loads an
		/// empty hex buffer. ReadOnly is on until a caller changes it.
		/// </summary>
		private void SetupViewer()
		{
			this.imageBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom
				| AnchorStyles.Left | AnchorStyles.Right;
			this.SuspendLayout();
			// The panel border
			this.BackColor = SystemColors.ControlDark;
			ReadOnly = true;
			this.ResumeLayout();
			ManageViewerButtons();
			SetupBarManager();
			SetupButtonImages();
			// Copy is always offered; Cut and Paste only outside viewer mode.
			this.mPopupMenu = new DevExpress.XtraBars.PopupMenu(this.mBarManager);
			if (!this.mLobViewer)
				this.mPopupMenu.AddItem(this.miCut);
			this.mPopupMenu.AddItem(this.miCopy);
			if(!mLobViewer)
				this.mPopupMenu.AddItem(this.miPaste);
		}

		private void SetupBarManager()
		{
			// The paint style follows the host's window style, but the look and feel is fixed at
			// Style3D.
			this.mBarAndDockingController.PaintStyleName = WinUtils.GetDevExpressStyle(ServiceManager.Windows.Style);
			this.mBarAndDockingController.LookAndFeel.UseDefaultLookAndFeel = false;
			this.mBarAndDockingController.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.mBarAndDockingController.PropertiesBar.ScaleIcons = false;
		}

		private void SetupButtonImages()
		{
			// Each button's image index is looked up by id in the shared image repository.
			this.mBarManager.Images = ServiceManager.ImageRepository.Images;
			this.btLoad.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(100);
			this.btSave.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(101);
			this.btClear.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(209);
			this.btHex.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1011);
			this.btText.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1010);
			this.btRtf.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1015);
			this.btImage.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(1012);
			this.miCut.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(106);
			this.miCopy.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(107);
			this.miPaste.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(108);
		}

		#endregion

		#region Popup menu ("Cut", "Copy", "Paste") methods

		private void ShowPopup(System.Drawing.Point point)
		{
			// Enablement is re-read from the editor on every popup, so it reflects the current
			// selection and clipboard.
			this.miCut.Enabled = ((IClipboardUser)DataViewer).CanCut;
			this.miCopy.Enabled = ((IClipboardUser)DataViewer).CanCopy;
			this.miPaste.Enabled = ((IClipboardUser)DataViewer).CanPaste;

			this.mPopupMenu.ShowPopup(point);
		}

		#endregion

		#region Save data methods

		/// <summary>
		/// Builds the save filter and returns the 1-based index of the entry for the current view.
		/// Binary data holding a PNG gives "Binary|PNG|Text|RTF" with binary 1, image 2, text 3 and
		/// rtf 4. Non-binary data without an image gives "Text|RTF|Binary" with text 1, rtf 2 and
		/// binary 3.
		/// </summary>
		private string CreateFilterString(ref int filterIndex)
		{
			StringBuilder sb = new StringBuilder();
			int rtfIndex = -1;
			int imageIndex = -1;
			int textIndex = -1;
			int binaryIndex = -1;

			sb.Append(SR.BinaryFileFilter);
			binaryIndex = 1;

			// Only BMP, GIF, JPEG and PNG get an image entry; any other image leaves imageIndex at
			// -1.
			if (this.pbImage.Image != null)
			{
				if (this.pbImage.Image.RawFormat.Equals(ImageFormat.Bmp))
				{
					sb.Append("|" + SR.BitmapFileFilter);
					imageIndex = 2;
				}
				else if (this.pbImage.Image.RawFormat.Equals(ImageFormat.Gif))
				{
					sb.Append("|GIF (*.gif)|*.gif");
					imageIndex = 2;
				}
				else if (this.pbImage.Image.RawFormat.Equals(ImageFormat.Jpeg))
				{
					sb.Append("|JPEG (*.jpeg)|*.jpeg");
					imageIndex = 2;
				}
				else if (this.pbImage.Image.RawFormat.Equals(ImageFormat.Png))
				{
					sb.Append("|PNG (*.png)|*.png");
					imageIndex = 2;
				}
			}

			// Non-binary data puts text and RTF first, which shifts the binary and image entries
			// down by two.
			if (!this.mLobData.Binary)
			{
				sb.Insert(0, SR.RichTextFileFilter + "|");
				sb.Insert(0, SR.PlainTextFileFilter + "|");
				textIndex = 1;
				rtfIndex = 2;
				binaryIndex += 2;
				if (imageIndex != -1)
					imageIndex += 2;
			}
			else
			{
				sb.AppendFormat("|{0}", SR.PlainTextFileFilter);
				sb.AppendFormat("|{0}", SR.RichTextFileFilter);
				if (imageIndex != -1)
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

			if (this.mCurrentButton == btHex)
				filterIndex = binaryIndex;
			else if (this.mCurrentButton == btImage)
				filterIndex = imageIndex;
			else if (this.mCurrentButton == btText)
				filterIndex = textIndex;
			else if (this.mCurrentButton == btRtf)
				filterIndex = rtfIndex;

			// The image view with no recognized image format maps to 0.
			if (filterIndex == -1)
				filterIndex = 0;
			return sb.ToString();
		}

		private void SaveAsRichText(string fileName)
		{
			// An empty editor or hex mode writes nothing, and no file is created.
			if (this.DataViewer.Text == string.Empty || this.DataViewer.HexMode)
				return;
			this.DataViewer.SaveFile(fileName);
		}

		/// <summary>
		/// The extension is not used; the stored bytes are written unchanged.
		/// </summary>
		private void SaveAsImage(string fileName, string extension)
		{
			this.mLobData.Save(fileName, LobFormat.Binary);
		}

		private bool HasData()
		{
			bool hasData = this.mLobData != null && this.mLobData.Size > 0;
			// In the text and RTF views, unapplied editor content counts as data even when the
			// stored value is empty.
			if (this.btText.Down || this.btRtf.Down)
			{
				if (DataViewer.IsEmpty)
					return hasData;
				return true;
			}
			return hasData;
		}

		#endregion

		#region Data View on UI


		private void EnableActions()
		{
			this.btSave.Enabled = this.HasData();
			// Clear is offered exactly when Save is.
			this.btClear.Enabled = this.btSave.Enabled;
		}
        
		#endregion

		#region BarManager events handlers

		private void SetViewButton_Click(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			// Runs while mCurrentButton still names the old view, so text or RTF edits are saved
			// into mLobData before the new view reloads from it.
			this.ApplyChanges();
			ManageViewerButtons();
		}
        
		#endregion

		#region DataViewer events handlers

		private void DataViewer_TextChanged(object sender, EventArgs e)
		{
			DataViewer.Modified = true;
			EnableActions();
			// The caption counts characters of the RTF markup or plain text, not stored bytes.
			// Disabled toggles, as during ManageViewerButtons, skip this update.
			if (btRtf.Down && btRtf.Enabled)
				lbSize.Caption = DataViewer.Rtf.Length.ToString(SR.LobViewControl_SizeFormat);
			else if (btText.Down && btText.Enabled)
				lbSize.Caption = DataViewer.Text.Length.ToString(SR.LobViewControl_SizeFormat);
		}

		private void DataViewer_MouseUp(object sender, MouseEventArgs e)
		{
			// The right button opens the popup at the mouse's screen position.
			if (e.Button == MouseButtons.Right)
				this.ShowPopup(System.Windows.Forms.Control.MousePosition);
		}

		private void DataViewer_KeyUp(object sender, KeyEventArgs e)
		{
			// The menu key opens the popup at the caret, converted to screen coordinates. It is
			// ignored in the image view.
			if (this.mCurrentButton != btImage && e.KeyCode == Keys.Apps)
				this.ShowPopup(((Control)DataViewer).PointToScreen(DataViewer.Position));
		}
		#endregion

		#region ToolStrip events handlers

		private void btClear_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			ClearData();
		}

		private void btLoad_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			LoadFromFile();
		}

		private void btSave_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			// Applies pending edits first, so the file holds what the editor shows.
			ApplyChanges();
			SaveToFile();
		}

		private void miCut_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			((IClipboardUser)DataViewer).Cut();
		}

		private void miCopy_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			((IClipboardUser)DataViewer).Copy();
		}

		private void miPaste_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			((IClipboardUser)DataViewer).Paste();
		}
		#endregion

		#region LobData events handlers

		private void mLobData_ValueChanged(object sender, EventArgs e)
		{
			// Only the size caption is refreshed; the view is not reloaded.
			lbSize.Caption = mLobData.Size.ToString(SR.LobViewControl_SizeFormat);
		}

		#endregion
	
	}
}
