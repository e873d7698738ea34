/*
 * Shows a modal dialog that offers the database tools, using the names, URLs and help settings
 * held by the Download unit. FormShow fills in the captions and picks the OK button's behaviour.
 * With the developer-edition notice, which only the two-argument constructor turns on, it rewrites
 * the label text and lines the labels up end to end. Without the notice, the question moves into
 * the wrap label's place. OKBtnClick acts on the modal result that FormShow chose. The mouse and
 * click handlers make the product label act as a link only while the don't-ask box is visible.
 */
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.Dac.Design.Units;
using System;

namespace JallaRel.Dac.Design
{
	[TUnitNameAttribute("JallaRel.Dac.Design.Download")]
	public partial class TDownloadForm : TForm
	{

		public TButton OKBtn;
		public TButton CancelBtn;
		public TBevel Bevel1;
		public TCheckBox chkDontAsk;
		public TImage Image;
		public TLabel lblQuestion;
		public TButton btHelp;
		public TLabel lblText1;
		public TLabel lblText3;
    public TLabel lblProduct;
    public TLabel lblText2;
    public TLabel lblText3Wrap;
		internal bool FProVersionNotice;
		/// <summary>The question the Download unit passes: the one for incompatible tools or the one for missing tools.</summary>
		internal string FQuestion = "";

		public void FormShow(object Sender)
		{
			Caption = JallaRel.Dac.Design.Units.Download.DialogCaptionStr;
			Image.Picture.Icon.Handle = Windows.LoadIcon(IntPtr.Zero, 32514);
			// With a developer project name and a visible don't-ask box, mrNone keeps the dialog
			// open after OK so OKBtnClick can try the download. In every other case mrYes lets the
			// click close the modal form.
			if (JallaRel.Dac.Design.Units.Download.DeveloperProjectNameStr != "" && chkDontAsk.Visible)
				OKBtn.ModalResult = TModalResult.mrNone;
			else
				OKBtn.ModalResult = TModalResult.mrYes;
			// The offer: the tools' name, and the question about them that the product set.
			lblProduct.Caption = JallaRel.Dac.Design.Units.Download.ToolsNameStr;
			// FQuestion's format placeholders are filled in order: first the tools' name, then the
			// product name.
			lblQuestion.Caption = SysUtils.Format(FQuestion, new object[]{JallaRel.Dac.Design.Units.Download.ToolsNameStr, JallaRel.Dac.Design.Units.Download.ProductNameStr});
			if (FProVersionNotice)
			{
				lblText3.Visible = false;
				lblText3Wrap.Visible = true;
				lblProduct.ParentFont = true;
				lblProduct.Font.Style = TFontStyles.fsBold;
				// Adds 26 pixels to the form height to make room for the wrapped third line shown
				// in this branch.
				Height = Height + 26;
				lblText1.Caption = LangTable.LoadResString("JallaRel.Dac.Design.Download:sDeveloperEdition1");
        lblProduct.Cursor = TCursor.crDefault;
				// The horizontal layout follows caption order. Each label's Left is read from the
				// previous label's Left plus Width after that label's caption is set. The line
				// then runs lblText1, lblProduct, lblText2 with no gaps.
				lblProduct.Left = lblText1.Left + lblText1.Width;
        lblProduct.Caption = JallaRel.Dac.Design.Units.Download.DeveloperProjectNameStr;
				lblText2.Caption = LangTable.LoadResString("JallaRel.Dac.Design.Download:sDeveloperEdition2");
				lblText2.Left = lblProduct.Left + lblProduct.Width;
				lblText3Wrap.Caption = SysUtils.Format(LangTable.LoadResString("JallaRel.Dac.Design.Download:sDeveloperEdition3"), new object[]{JallaRel.Dac.Design.Units.Download.ToolsNameStr});
				lblQuestion.Caption = SysUtils.Format(LangTable.LoadResString("JallaRel.Dac.Design.Download:sDeveloperEditionQuestion"), new object[]{JallaRel.Dac.Design.Units.Download.ToolsNameStr});
			}
			else
			{
				// The question wraps below the tools' name, where the notice's third line stands.
				lblText3.Visible = false;
				lblQuestion.AutoSize = false;
				lblQuestion.BoundsRect = lblText3Wrap.BoundsRect;
			}
		}

		public void OKBtnClick(object Sender)
		{
			// With mrYes the form opens UrlExeStr and then closes through the modal result.
			// Otherwise it tries DownloadTools(true) and closes only if that returns true. A
			// failed download leaves the dialog open.
			if (OKBtn.ModalResult == TModalResult.mrYes)
				JallaRel.Dac.Design.Units.HelpUtils.OpenUrl(JallaRel.Dac.Design.Units.Download.UrlExeStr);
			else
				if (JallaRel.Dac.Design.Units.Download.DownloadTools(true))
					Close();
		}

		public void btHelpClick(object Sender)
		{
			// Does nothing unless a help topic is set. The help URL is built from HelpProjectStr,
			// used twice, and HelpTopicStr.
			if (JallaRel.Dac.Design.Units.Download.HelpTopicStr != "")
        JallaRel.Dac.Design.Units.HelpUtils.ShowHelp("ms-help://JallaRel." + JallaRel.Dac.Design.Units.Download.HelpProjectStr, SysUtils.Format("ms-help://JallaRel.%s/%s/%s.htm", new object[]{JallaRel.Dac.Design.Units.Download.HelpProjectStr, JallaRel.Dac.Design.Units.Download.HelpProjectStr, JallaRel.Dac.Design.Units.Download.HelpTopicStr}));
		}

		public void FormMouseMove(object Sender, TShiftState Shift, int X, int Y)
		{
			// This handler and lblProductMouseMove give a hover effect. Over the label the colour
			// changes, and moving back onto the form resets it to blue. Both act only while
			// chkDontAsk is visible.
			if (chkDontAsk.Visible)
				lblProduct.Font.Color = TColor.clBlue;
		}

		public void lblProductMouseMove(object Sender, TShiftState Shift, int X, int Y)
		{
			if (chkDontAsk.Visible)
				lblProduct.Font.Color = (TColor)0x4080FF;
		}

		public void lblProductClick(object Sender)
		{
			// Opens UrlStr with an http prefix, then restores the label's resting colour.
			if (chkDontAsk.Visible)
			{
				JallaRel.Dac.Design.Units.HelpUtils.OpenUrl("http://" + JallaRel.Dac.Design.Units.Download.UrlStr);
				lblProduct.Font.Color = TColor.clBlue;
			}
		}

		public TDownloadForm(System.ComponentModel.Component AOwner, bool ProVersionNotice) : base(AOwner )
		{
			// The flag is stored before CreateFormControls runs, so it is in place when FormShow
			// reads it later. The other constructors leave it false.
			FProVersionNotice = ProVersionNotice;
			CreateFormControls();
		}

		static TDownloadForm()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Design.Units.Download).TypeHandle);
		}

/// <summary>
/// Builds the controls without the developer-edition notice. The CreateNew overload below passes
/// its arguments to the base constructor and does not call CreateFormControls.
/// </summary>
public TDownloadForm(System.ComponentModel.Component AOwner) : base(AOwner){ CreateFormControls(); }
[TIdentifierAttribute("CreateNew")]
public TDownloadForm(System.ComponentModel.Component AOwner, [System.Runtime.InteropServices.DefaultParameterValueAttribute(0)] int Dummy, [System.Runtime.InteropServices.InAttribute][System.Runtime.InteropServices.DefaultParameterValueAttribute((TCustomForm.__n0be0df517a220723ab663310)0)] TCustomForm.__n0be0df517a220723ab663310 ACreateNew) : base(AOwner, Dummy, ACreateNew){}
}
}
