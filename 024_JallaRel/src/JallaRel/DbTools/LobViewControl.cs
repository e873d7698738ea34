/*
 * Hosts a tool-window control that shows and edits a large-object value (ILobData) as hex, plain
 * text, RTF or an image. BeginEdit attaches the data and calls DisplayData, which presses the
 * toolbar button for the detected format and hands off to EditFormatChanged. EditFormatChanged
 * renders through one of the ShowAs methods and records the pressed button in currentFormatValue.
 * Text and RTF edits in the shared editor reach the data only through ApplyChanges, which the
 * format buttons and Save call first. The lobViewer flag builds a viewer variant that hides Load
 * and Clear, leaves Cut and Paste out of the context menu and suppresses image error messages.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;
using JallaRel.DbTools.Controls;
using JallaRel.DbTools.Utils;
using System.Drawing.Design;
using System.Windows.Forms.VisualStyles;

namespace JallaRel.DbTools
{
	internal class LobViewControl : ToolWindowControl
	{
		#region Private Fields

		private PopupMenu curmenu;
		private BarManager barManager;
		private BarDockControl barDockControlTop;
		private BarDockControl barDockControlBottom;
		private BarDockControl barDockControlLeft;
		private BarDockControl barDockControlRight;
		private BarAndDockingController barAndDockingController;
		private BarButtonItem btLoad;
		private BarButtonItem btSave;
		private BarButtonItem btClear;
		private BarButtonItem btHex;
		private BarButtonItem btText;
		private BarButtonItem btImage;
		private BarButtonItem btRtf;
		private BarButtonItem miCut;
		private BarButtonItem miCopy;
		private BarButtonItem miPaste;
		private BarStaticItem lbSize;
		private IContainer components;
		private Bar toolBar;
		private Bar statusBar;
		private PictureBox pbImage;
		private Panel imageBox;
		/// <summary>
		/// One editor from the text-editor service serves the hex, text and RTF views; the image
		/// view uses pbImage inside imageBox instead.
		/// </summary>
		private IHexEditor hexViewerValue;
		/// <summary>
		/// Latches to true the first time the control becomes visible, so the layout in
		/// OnVisibleChanged runs only once.
		/// </summary>
		private bool visibleValue;
		private bool lobViewerValue;
		private ILobData valueValue;
		/// <summary>
		/// The button whose view was last rendered; LoadFromFile, SaveFileFilter, ApplyChanges,
		/// UpdateFocus and the key handler compare it by reference.
		/// </summary>
		private BarButtonItem currentFormatValue;
		/// <summary>
		/// Kept as one delegate instance so EndEdit can remove exactly the handler that BeginEdit
		/// added.
		/// </summary>
		private EventHandler dataChanged;

		#endregion

		#region Constructors

		/// <summary>
		/// The editor is created and added before InitializeControls, because that method sets
		/// ReadOnly and runs EditFormatChanged, and both go through hexViewerValue.
		/// </summary>
		public LobViewControl(bool lobViewer)
		{
			int enterId = Tracer.Enter("LobViewControl");
			
			lobViewerValue = lobViewer;

			InitializeComponent();
			InitializeResources();

            barManager.DockWindowTabFont = WinUtils.FontTahoma;
            this.Font = WinUtils.FontTahoma;

			lbSize.Caption = SR.LobViewControl_SizeEmpty;

			hexViewerValue = 
				(IHexEditor)ServiceManager.TextEditors.CreateEditor("HexEditor");
			hexViewerValue.HexMode = true;
			((Control)hexViewerValue).TabIndex = 0;
			((Control)hexViewerValue).Anchor = 
				AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			((Control)hexViewerValue).TextChanged += new EventHandler(HexViewer_TextChanged);
            ((Control)hexViewerValue).MouseUp += new MouseEventHandler(HexViewer_MouseUp);
			((Control)hexViewerValue).KeyUp += new KeyEventHandler(HexViewer_KeyUp);
			Controls.Add((Control)hexViewerValue);
			
			InitializeControls();

			dataChanged = new EventHandler(Value_ValueChanged);

			Tracer.Leave(enterId);
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// BeginEdit and EndEdit read this flag to decide whether to subscribe to or unsubscribe
		/// from the data's ValueChanged event.
		/// </summary>
		public bool ReadOnly 
		{
			get { return hexViewerValue.ReadOnly; }
			set { hexViewerValue.ReadOnly = value; }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// A null lobData is accepted; DisplayData then shows the empty size caption. The size
		/// caption only follows later changes to the value when the control is editable.
		/// </summary>
		public void BeginEdit(ILobData lobData)
		{
			valueValue = lobData;
			if (lobData != null && !this.ReadOnly)
			{
				lobData.ValueChanged += dataChanged;
			}
			DisplayData();
		}

		/// <summary>
		/// Only the Save and Clear state is refreshed here, so the current view keeps showing the
		/// old content.
		/// </summary>
		public void EndEdit()
		{
			if (valueValue != null && !this.ReadOnly)
			{
				valueValue.ValueChanged -= dataChanged;
			}
			valueValue = null;

			EnableControls();
		}

		/// <summary>
		/// The filter indexes are 1-based and follow the order the filters are appended: image 1,
		/// text 2, RTF 3, any file 4. The file is loaded with LobFormat.Unknown, and DisplayData
		/// then picks the view from the newly detected format.
		/// </summary>
		public void LoadFromFile()
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.Filter = 
				new StringBuilder().Append(
				SR.ImageFileFilter).Append("|").Append(
				SR.PlainTextFileFilter).Append("|").Append(
				SR.RichTextFileFilter).Append("|").Append(
				GlossaryRes.AnyFileFilter).ToString();
			if (currentFormatValue == btImage)
			{
				openFileDialog.FilterIndex = 1;
			}
			else if (currentFormatValue == btText)
			{
				openFileDialog.FilterIndex = 2;
			}
			else if (currentFormatValue == btRtf)
			{
				openFileDialog.FilterIndex = 3;
			}
			else
			{
				openFileDialog.FilterIndex = 4;
			}
			openFileDialog.CheckFileExists = true;
			openFileDialog.RestoreDirectory = true;

			// The editor variant parents the dialog to its own form; the viewer variant, or a
			// control with no form, falls back to the main window.
			IWin32Window parent = null;
			if (!lobViewerValue) parent = this.ParentForm;
			if (parent == null) parent = ServiceManager.MainWindow;

			if (openFileDialog.ShowDialog(parent) == DialogResult.OK)
			{
				valueValue.Load(openFileDialog.FileName, LobFormat.Unknown);
				DisplayData();
			}
		}

		/// <summary>
		/// The extension switch compares exact lower-case strings, so for example "photo.PNG" falls
		/// to the default branch and is saved as binary. Any error raised while saving is shown to
		/// the user rather than rethrown.
		/// </summary>
		public void SaveToFile()
		{
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			int filterIndex = 0;
			saveFileDialog.Filter = this.SaveFileFilter(ref filterIndex);
			saveFileDialog.FilterIndex = filterIndex;
			saveFileDialog.AddExtension = true;
			saveFileDialog.CheckFileExists = false;
			saveFileDialog.CheckPathExists = true;
			saveFileDialog.OverwritePrompt = true;
			saveFileDialog.RestoreDirectory = true;

			if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				string extension = Path.GetExtension(saveFileDialog.FileName);
				try
				{
					switch (extension)
					{
						case ".bmp":
						case ".gif":
						case ".jpeg":
						case ".png":
						case ".ico":
							// An image is written as the stored raw bytes; see SaveImageToFile.
							SaveImageToFile(saveFileDialog.FileName, extension);
							break;
						case ".txt":
							valueValue.Save(saveFileDialog.FileName, LobFormat.Ascii);
							break;
						case ".rtf":
							// RTF is saved from the editor's current content, not from the stored
							// value.
							this.SaveRtfToFile(saveFileDialog.FileName);
							break;
						default:
							valueValue.Save(saveFileDialog.FileName, LobFormat.Binary);
							break;
					}
				}
				catch (Exception ex)
				{
					ServiceManager.Messages.ShowError(this, ex);
				}
			}
		}

		public void ClearData()
		{
			valueValue.Value = null;
			ClearView();
		}

		/// <summary>
		/// Writes back only from the text or RTF view while the editor is not in hex mode and has
		/// been modified. The RTF view stores the markup string and the text view stores plain
		/// text. Modified is cleared afterward, so a second call does nothing.
		/// </summary>
		public void ApplyChanges()
		{
			if ((currentFormatValue == btRtf || currentFormatValue == btText) 
				&& hexViewerValue.Modified && valueValue != null
				&& !this.hexViewerValue.HexMode)
			{
				valueValue.Value = (currentFormatValue == btRtf) 
					? hexViewerValue.Rtf : (object)hexViewerValue.Text;
				hexViewerValue.Modified = false;
			}
		}

		public void UpdateFocus()
		{
			if (!lobViewerValue && currentFormatValue != btImage)
			{
				hexViewerValue.UpdateFocus();
			}
		}

		/// <summary>
		/// Hex content is cleared with SetData, and every other view by clearing Text; the picture
		/// is cleared in every case.
		/// </summary>
		public void ClearView()
		{
			if (btHex.Down)
				hexViewerValue.SetData(null);
			else
				hexViewerValue.Text = string.Empty;
			pbImage.Image = null;
		}

		#endregion

		#region Protected Methods

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// EndEdit runs first so the data's ValueChanged event no longer refers to this
				// control.
				EndEdit();
				if (valueValue != null)
					((IDisposable)valueValue).Dispose();
				if (curmenu != null)
				{
					curmenu.Dispose();
					curmenu = null;
				}
				if (barManager != null)
				{
					barManager.Dispose();
					barManager = null;
				}
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);

			// The first time the control becomes visible, both the editor and the image panel get
			// the tool-window layout, and the viewer variant then makes each one pixel shorter.
			if (!visibleValue && Visible)
			{
				visibleValue = true;
				MiscUtils.SetToolWindowControlLayout(this, 
					(Control)hexViewerValue);
				MiscUtils.SetToolWindowControlLayout(this, 
					imageBox);
				if (lobViewerValue)
				{
					((Control)hexViewerValue).Height = ((Control)hexViewerValue).Height - 1;
				    imageBox.Height = imageBox.Height - 1;
				}
			}
		}

        protected override void OnLoad(EventArgs e)
        {
            // The viewer variant hides Load and Clear and shows the size label without a border.
            btLoad.Visibility = 
                (lobViewerValue ? BarItemVisibility.Never : BarItemVisibility.Always);
			btClear.Visibility = 
				(lobViewerValue ? BarItemVisibility.Never : BarItemVisibility.Always);
			lbSize.Border = 
				lobViewerValue ? BorderStyles.NoBorder : BorderStyles.Simple;

			base.OnLoad(e);
		}

		#endregion
		
		#region Private Methods

		/// <summary>
		/// The view is cleared and Save and Clear are re-evaluated before the null check, so an
		/// empty value still leaves a blank view. Formats map to views in this order: any image
		/// format to btImage, Ascii to btText, Rtf to btRtf, and anything else to btHex.
		/// </summary>
		private void DisplayData()
		{
			ClearView();
			EnableControls();

			if (valueValue == null)
			{
				lbSize.Caption = SR.LobViewControl_SizeEmpty;
				return;
			}

			lbSize.Caption = valueValue.Size.ToString(SR.LobViewControl_SizeFormat);

			if (LobFormatDetector.IsImage(valueValue.DetectedFormat))
				btImage.Down = true;
			else if (valueValue.DetectedFormat == LobFormat.Ascii)
				btText.Down = true;
			else if (valueValue.DetectedFormat == LobFormat.Rtf)
				btRtf.Down = true;
			else
				btHex.Down = true;

			EditFormatChanged();
		}
		
		private void ShowAsHex()
		{
			hexViewerValue.RtfMode = false;
			byte[] buffer = null;
			if (valueValue != null)
				buffer = (byte[])valueValue.GetFormattedValue(LobFormat.Binary);
			// A null buffer is passed when there is no data, which empties the hex view.
			hexViewerValue.SetData(buffer);
		}

		/// <summary>
		/// Any failure to convert the value to text leaves the view blank instead of propagating.
		/// </summary>
		private void ShowAsText()
		{
			try
			{
				hexViewerValue.RtfMode = false;
				hexViewerValue.Text = valueValue == null 
					? string.Empty : (string)valueValue.GetFormattedValue(LobFormat.Ascii);
			}
			catch (Exception)
			{
				hexViewerValue.Text = string.Empty;
			}
		}

		private void ShowAsRtf()
		{
			// With no data the method returns before changing the editor's modes.
			if (valueValue == null) return;

			hexViewerValue.HexMode = false;
			hexViewerValue.RtfMode = true;
			try
			{
				hexViewerValue.Rtf = (string)valueValue.GetFormattedValue(LobFormat.Rtf);
			}
			catch (ArgumentException)
			{
				hexViewerValue.Text = string.Empty;
			}
		}

		/// <summary>
		/// A cast or argument failure tells the user in the editor variant; any other exception
		/// silently yields no image. The finally block always assigns the result, possibly null,
		/// and sets the scroll area to pbImage's size, which the designer set to AutoSize.
		/// </summary>
		private void ShowAsImage()
		{
			Image image = null;
			try
			{
				if (valueValue != null)
				{
					image = 
						(Image)valueValue.GetFormattedValue(LobFormat.Image);
				}
			}
			catch (InvalidCastException)
			{
				if (!lobViewerValue)
					ServiceManager.Messages.ShowMessage(this, SR.ClobImage);
            }
			catch (ArgumentException)
			{
				if (!lobViewerValue)
					ServiceManager.Messages.ShowMessage(this, SR.ClobImage);
            }
            catch (Exception)
			{
				image = null;
			}
			finally
			{
				pbImage.Image = image;
				imageBox.AutoScrollMinSize = pbImage.Size;
			}
		}

		private void EditFormatChanged()
		{
       		// The four format buttons are disabled while rendering runs. HexViewer_TextChanged
       		// checks Enabled, so text set here does not overwrite the size caption. The finally
       		// block turns the buttons back on.
       		btHex.Enabled = false;
			btText.Enabled = false;
			btRtf.Enabled = false;
			btImage.Enabled = false;
			hexViewerValue.PasteTextOnly = true;

			this.SuspendLayout();
			try
			{
				if (btHex.Down)
				{
					ShowAsHex();
					((Control)hexViewerValue).BringToFront();
					currentFormatValue = btHex;
				}
				else if (btText.Down)
				{
					ShowAsText();
					((Control)hexViewerValue).BringToFront();
					currentFormatValue = btText;
				}
				else if (btRtf.Down)
				{
					ShowAsRtf();
					((Control)hexViewerValue).BringToFront();
					hexViewerValue.PasteTextOnly = false;
					currentFormatValue = btRtf;
				}
				else
				{
					hexViewerValue.Text = string.Empty;
					ShowAsImage();
					// In the viewer variant, data that yields no image falls back to hex. The
					// recursive call runs once, because btHex.Down is true at that point.
					if (!lobViewerValue || (pbImage.Image != null))
					{
						imageBox.BringToFront();
						if (!lobViewerValue)
						    imageBox.Focus();
					}
					else
					{
						btHex.Down = true;
						EditFormatChanged();
					}
					currentFormatValue = btImage;
				}
			}
			catch (OutOfMemoryException ex)
			{
				hexViewerValue.Text = hexViewerValue.Rtf = string.Empty;
				throw new DbToolsException(ErrorsRes.OutOfMemoryMessage, ex);
			}
			finally
			{
				this.ResumeLayout();
				btHex.Enabled = true;
				btText.Enabled = true;
				btRtf.Enabled = true;
				btImage.Enabled = true;
				// Rendering fires TextChanged, which sets Modified; clearing it here keeps a
				// freshly rendered view from counting as a user edit.
				hexViewerValue.Modified = false;
			}

			UpdateFocus();

			// Forces a full garbage collection after every view switch, so large buffers or images
			// from the replaced view are released sooner.
			System.GC.Collect();
		}

		private void InitializeControls()
		{
			imageBox.Anchor = 
				AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			
			this.SuspendLayout();
			this.BackColor = SystemColors.ControlDark;
			// Controls start read-only. With no data yet and btHex down from the designer,
			// EditFormatChanged shows an empty hex view.
			ReadOnly = true;
			this.ResumeLayout();
            EditFormatChanged();
			InitializeControlLook();
			InitializeControlImages();

			// Copy is always in the context menu; Cut and Paste are added only for the editor
			// variant.
			curmenu = new PopupMenu(barManager);
			if (!lobViewerValue)
				curmenu.AddItem(miCut);
			curmenu.AddItem(miCopy);
			if (!lobViewerValue)
				curmenu.AddItem(miPaste);
		}

		private void InitializeControlLook()
		{
			barAndDockingController.PaintStyleName = 
				WinUtils.GetDevExpressStyle(ServiceManager.Windows.Style);
			barAndDockingController.LookAndFeel.UseDefaultLookAndFeel = false;
			barAndDockingController.LookAndFeel.Style = 
				DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			barAndDockingController.PropertiesBar.ScaleIcons = false;
		}

		private void InitializeControlImages()
		{
			barManager.Images = ServiceManager.ImageRepository.Images;

			btLoad.ImageIndex = 
				ServiceManager.ImageRepository.GetImageIndex(100);
			btSave.ImageIndex = 
				ServiceManager.ImageRepository.GetImageIndex(101);
			btClear.ImageIndex = 
				ServiceManager.ImageRepository.GetImageIndex(209);
			btHex.ImageIndex = 
				ServiceManager.ImageRepository.GetImageIndex(1011);
			btText.ImageIndex = 
				ServiceManager.ImageRepository.GetImageIndex(1010);
			btRtf.ImageIndex = 
				ServiceManager.ImageRepository.GetImageIndex(1015);
			btImage.ImageIndex = 
				ServiceManager.ImageRepository.GetImageIndex(1012);
			miCut.ImageIndex = 
				ServiceManager.ImageRepository.GetImageIndex(106);
			miCopy.ImageIndex = 
				ServiceManager.ImageRepository.GetImageIndex(107);
			miPaste.ImageIndex = ServiceManager.ImageRepository.GetImageIndex(108);
		}

		/// <summary>
		/// Each menu item is enabled from the editor's clipboard state at the moment the menu
		/// opens.
		/// </summary>
		private void PopupEditMenu(Point menuPosition)
		{
			miCut.Enabled = ((IClipboardUser)hexViewerValue).CanCut;
			miCopy.Enabled = ((IClipboardUser)hexViewerValue).CanCopy;
			miPaste.Enabled = ((IClipboardUser)hexViewerValue).CanPaste;
			curmenu.ShowPopup(menuPosition);
		}
	
		/// <summary>
		/// Returns the save filter and sets defaultIndex, a 1-based position, to the entry that
		/// matches the current view. For binary data showing a PNG, the filter is
		/// Binary|PNG|Text|RTF, and the text view gets index 3. For non-binary data with no
		/// recognised image, text and RTF are inserted at the front: Text|RTF|Binary, which gives
		/// small=1, tiny=2 and large=3.
		/// </summary>
		private string SaveFileFilter(ref int defaultIndex)
		{
			StringBuilder sb = new StringBuilder();
			int largeIndex = -1;
			int mediumIndex = -1;
			int smallIndex = -1;
			int tinyIndex = -1;
			sb.Append(SR.BinaryFileFilter);
			largeIndex = 1;

			// Only BMP, GIF, JPEG and PNG images add an image entry; any other image leaves
			// mediumIndex at -1.
			if (pbImage.Image != null)
			{
				if (pbImage.Image.RawFormat.Equals(ImageFormat.Bmp))
				{
					sb.Append("|" + SR.BitmapFileFilter);
					mediumIndex = 2;
				}
				else if (pbImage.Image.RawFormat.Equals(ImageFormat.Gif))
				{
					sb.Append("|GIF (*.gif)|*.gif");
					mediumIndex = 2;
				}
				else if (pbImage.Image.RawFormat.Equals(ImageFormat.Jpeg))
				{
					sb.Append("|JPEG (*.jpeg)|*.jpeg");
					mediumIndex = 2;
				}
				else if (pbImage.Image.RawFormat.Equals(ImageFormat.Png))
				{
					sb.Append("|PNG (*.png)|*.png");
					mediumIndex = 2;
				}
			}

			if (valueValue.Binary)
			{
				sb.AppendFormat("|{0}", SR.PlainTextFileFilter);
				sb.AppendFormat("|{0}", SR.RichTextFileFilter);

				if (mediumIndex != -1)
				{
					smallIndex = 3;
					tinyIndex = 4;
				}
				else
				{
					smallIndex = 2;
					tinyIndex = 3;
				}
			}
			else
			{
				sb.Insert(0, SR.RichTextFileFilter + "|");
				sb.Insert(0, SR.PlainTextFileFilter + "|");

				smallIndex = 1;
				tinyIndex = 2;
				largeIndex += 2;
				if (mediumIndex != -1)
					mediumIndex += 2;
			}

			if (currentFormatValue == btHex)
			{
				defaultIndex = largeIndex;
			}
			else if (currentFormatValue == btImage)
			{
				defaultIndex = mediumIndex;
			}
			else if (currentFormatValue == btText)
			{
				defaultIndex = smallIndex;
			}
			else if (currentFormatValue == btRtf)
			{
				defaultIndex = tinyIndex;
			}
			// An image view with no image entry leaves -1, which is turned into 0 here.
			if(defaultIndex == -1)
				defaultIndex = 0;

			return sb.ToString();
		}

		private void SaveRtfToFile(string file)
		{
			 // Nothing is written when the editor is empty or in hex mode.
			 if (hexViewerValue.Text == string.Empty || hexViewerValue.HexMode)
				 return;
			 hexViewerValue.SaveFile(file);
		}

		private void SaveImageToFile(string file, string extension)
		{
			// The stored bytes are written as they are, with no re-encoding to match the chosen
			// extension.
			valueValue.Save(file, LobFormat.Binary);
		}

		/// <summary>
		/// In the text or RTF view, a non-empty editor counts as data even if the stored size is 0.
		/// Text typed but not yet applied therefore enables Save; in the hex view the same state
		/// gives false.
		/// </summary>
		private bool HasDataToShow()
		{
			bool noSize = (valueValue == null || valueValue.Size <= 0);
			if (btText.Down || btRtf.Down)
				return (!hexViewerValue.IsEmpty) ? true : !noSize;
			else
				return !noSize;
		}

		private void EnableControls()
		{
			btSave.Enabled = HasDataToShow();
			// Clear always follows Save's enabled state.
			btClear.Enabled = btSave.Enabled;
		}

		#endregion

		#region Component Designer Generated Code

		/// <summary>
		/// btSave and btClear start disabled and btHex starts pressed; the four format buttons
		/// share GroupIndex 1.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.pbImage = new System.Windows.Forms.PictureBox();
			this.imageBox = new System.Windows.Forms.Panel();
			this.barManager = new DevExpress.XtraBars.BarManager();
			this.toolBar = new DevExpress.XtraBars.Bar();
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
			this.barAndDockingController = new DevExpress.XtraBars.BarAndDockingController(this.components);
			this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
			this.lbSize = new DevExpress.XtraBars.BarStaticItem();
			((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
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
			// 
			// barManager
			// 
			this.barManager.AllowCustomization = false;
			this.barManager.AllowMoveBarOnToolbar = false;
			this.barManager.AllowQuickCustomization = false;
			this.barManager.AllowShowToolbarsPopup = false;
			this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
				this.toolBar,
				this.statusBar});
			this.barManager.Controller = this.barAndDockingController;
			this.barManager.DockControls.Add(this.barDockControlTop);
			this.barManager.DockControls.Add(this.barDockControlBottom);
			this.barManager.DockControls.Add(this.barDockControlLeft);
			this.barManager.DockControls.Add(this.barDockControlRight);
			this.barManager.Form = this;
			this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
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
			this.barManager.MaxItemId = 10;
			this.barManager.MenuAnimationType = DevExpress.XtraBars.AnimationType.System;
			this.barManager.ShowShortcutInScreenTips = false;
			this.barManager.StatusBar = this.statusBar;
			// 
			// toolBar
			// 
			this.toolBar.BarName = "LobEditorBar";
			this.toolBar.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
			this.toolBar.DockCol = 0;
			this.toolBar.DockRow = 0;
			this.toolBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			this.toolBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
				new DevExpress.XtraBars.LinkPersistInfo(this.btLoad),
				new DevExpress.XtraBars.LinkPersistInfo(this.btSave),
				new DevExpress.XtraBars.LinkPersistInfo(this.btClear),
				new DevExpress.XtraBars.LinkPersistInfo(this.btHex, true),
				new DevExpress.XtraBars.LinkPersistInfo(this.btText),
				new DevExpress.XtraBars.LinkPersistInfo(this.btRtf),
				new DevExpress.XtraBars.LinkPersistInfo(this.btImage)});
			this.toolBar.OptionsBar.AllowQuickCustomization = false;
			this.toolBar.OptionsBar.DrawDragBorder = false;
			this.toolBar.OptionsBar.UseWholeRow = true;
			this.toolBar.OptionsBar.DisableClose = true;
			this.toolBar.OptionsBar.DisableCustomization = true;
			// 
			// btLoad
			// 
			this.btLoad.Id = 0;
			this.btLoad.ItemShortcut = new DevExpress.XtraBars.BarShortcut(System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.L);
			this.btLoad.Name = "btLoad";
			this.btLoad.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.load_ItemClick);
			// 
			// btSave
			// 
			this.btSave.Enabled = false;
			this.btSave.Id = 1;
			this.btSave.ItemShortcut = new DevExpress.XtraBars.BarShortcut(System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.S);
			this.btSave.Name = "btSave";
			this.btSave.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.save_ItemClick);
			// 
			// btClear
			// 
			this.btClear.Enabled = false;
			this.btClear.Id = 2;
			this.btClear.ItemShortcut = new DevExpress.XtraBars.BarShortcut(System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.C);
			this.btClear.Name = "btClear";
			this.btClear.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.clear_ItemClick);
			// 
			// btHex
			// 
			this.btHex.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			this.btHex.Down = true;
			this.btHex.GroupIndex = 1;
			this.btHex.Id = 3;
			this.btHex.ItemShortcut = new DevExpress.XtraBars.BarShortcut(System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift | System.Windows.Forms.Keys.D1);
			this.btHex.Name = "btHex";
			this.btHex.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.EditFormatChangedHandler);
			// 
			// btText
			// 
			this.btText.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			this.btText.GroupIndex = 1;
			this.btText.Id = 4;
			this.btText.ItemShortcut = new DevExpress.XtraBars.BarShortcut(System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.D2);
			this.btText.Name = "btText";
			this.btText.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.EditFormatChangedHandler);
			// 
			// btRtf
			// 
			this.btRtf.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			this.btRtf.GroupIndex = 1;
			this.btRtf.Id = 5;
			this.btRtf.ItemShortcut = new DevExpress.XtraBars.BarShortcut(System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.D3);
			this.btRtf.Name = "btRtf";
			this.btRtf.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.EditFormatChangedHandler);
			// 
			// btImage
			// 
			this.btImage.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
			this.btImage.GroupIndex = 1;
			this.btImage.Id = 6;
			this.btImage.ItemShortcut = new DevExpress.XtraBars.BarShortcut(System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.D4);
			this.btImage.Name = "btImage";
			this.btImage.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.EditFormatChangedHandler);
			// 
			// miCut
			// 
			this.miCut.Id = 7;
			this.miCut.Name = "miCut";
			this.miCut.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.cut_ItemClick);
			// 
			// miCopy
			// 
			this.miCopy.Id = 8;
			this.miCopy.Name = "miCopy";
			this.miCopy.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.copy_ItemClick);
			// 
			// miPaste
			// 
			this.miPaste.Id = 9;
			this.miPaste.Name = "miPaste";
			this.miPaste.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.paste_ItemClick);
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
				this.barDockControlLeft,
				this.barDockControlRight,
				this.barDockControlBottom,
				this.barDockControlTop});
			this.Name = "LobViewControl";
			this.Size = new System.Drawing.Size(656, 432);
			((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
			this.imageBox.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Must run after InitializeComponent, since the bar items it labels are created there.
		/// </summary>
		private void InitializeResources()
		{
			btLoad.Hint = ServicesRes.LobViewControl_btLoadHint;
			btSave.Hint = ServicesRes.LobViewControl_btSaveHint;
			btClear.Hint = ServicesRes.LobViewControl_btClearHint;
			btHex.Hint = ServicesRes.LobViewControl_btHexHint;
			btText.Hint = ServicesRes.LobViewControl_btTextHint;
			btRtf.Hint = ServicesRes.LobViewControl_btRtfHint;
			btImage.Hint = ServicesRes.LobViewControl_btImageHint;
			toolBar.Text = ServicesRes.LobViewControl_toolBarText;
			btLoad.Caption = ServicesRes.LobViewControl_btLoadCaption;
			btSave.Caption = ServicesRes.LobViewControl_btSaveCaption;
			btClear.Caption = ServicesRes.LobViewControl_btClearCaption;
			btHex.Caption = ServicesRes.LobViewControl_btHexCaption;
			btText.Caption = ServicesRes.LobViewControl_btTextCaption;
			btRtf.Caption = ServicesRes.LobViewControl_btRtfCaption;
			btImage.Caption = ServicesRes.LobViewControl_btImageCaption;
			miCut.Caption = ServicesRes.LobViewControl_miCutCaption;
			miCopy.Caption = ServicesRes.LobViewControl_miCopyCaption;
			miPaste.Caption = ServicesRes.LobViewControl_miPasteCaption;
			statusBar.Text = ServicesRes.LobViewControl_statusBarText;
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Refreshes the caption from the stored size whenever the subscribed value changes.
		/// </summary>
		private void Value_ValueChanged(object sender, EventArgs e)
		{
			lbSize.Caption = valueValue.Size.ToString(SR.LobViewControl_SizeFormat);
		}
		
		private void EditFormatChangedHandler(object sender, ItemClickEventArgs e)
		{
			// currentFormatValue still names the previous view at this point, so edits made there
			// are stored before the new view reads the value.
			ApplyChanges();
			EditFormatChanged();
		}

		/// <summary>
		/// The caption shows the character count of the RTF markup or the plain text, not the
		/// stored byte size. For example, typing "abc" into an empty text view shows 3.
		/// </summary>
		private void HexViewer_TextChanged(object sender, EventArgs e)
		{
			hexViewerValue.Modified = true;
			EnableControls();

			// The Enabled check skips changes made while EditFormatChanged is rendering, because
			// the buttons are disabled then.
			if (btRtf.Down && btRtf.Enabled)
			{
				lbSize.Caption = 
					hexViewerValue.Rtf.Length.ToString(SR.LobViewControl_SizeFormat);
			}
			else if (btText.Down && btText.Enabled)
			{
				lbSize.Caption = 
					hexViewerValue.Text.Length.ToString(SR.LobViewControl_SizeFormat);
			}
		}

		private void HexViewer_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// A right-click opens the edit menu at the cursor's screen position.
			if (e.Button == MouseButtons.Right)
				PopupEditMenu(MousePosition);
		}

		private void HexViewer_KeyUp(object sender, KeyEventArgs e)
		{
			// The context-menu key opens the menu at the editor's caret position, converted to
			// screen coordinates. It is ignored in the image view.
			if (currentFormatValue != btImage
				&& e.KeyCode == Keys.Apps)
			{
				PopupEditMenu(((Control)hexViewerValue).PointToScreen(hexViewerValue.Position));
			}
		}

		private void load_ItemClick(object sender, ItemClickEventArgs e)
		{
			LoadFromFile();
		}

		private void save_ItemClick(object sender, ItemClickEventArgs e)
		{
			// Pending text or RTF edits are stored before the save dialog decides on filters and
			// writes the file.
			ApplyChanges();
			SaveToFile();
		}

		private void clear_ItemClick(object sender, ItemClickEventArgs e)
		{
			ClearData();
		}

		private void cut_ItemClick(object sender, ItemClickEventArgs e)
		{
			((IClipboardUser)hexViewerValue).Cut();
		}

		private void copy_ItemClick(object sender, ItemClickEventArgs e)
		{
			((IClipboardUser)hexViewerValue).Copy();
		}

		private void paste_ItemClick(object sender, ItemClickEventArgs e)
		{
			((IClipboardUser)hexViewerValue).Paste();
		}

		#endregion
    }
}
