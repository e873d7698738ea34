/*
 * An about dialog for the design-time package. FormShow fills the labels with the package version,
 * the edition, and the versions of three helper tools, showing "not available" where a tool is
 * absent. Three link labels change to a hover color while the pointer is over them. FormMouseMove,
 * on the form background, returns all of them to the resting color. Clicking a link opens a web
 * page or a mail message and also restores that label's resting color.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using Borland.Vcl;
using Borland.Vcl.Design.DesignEditors;
using Borland.Delphi;
using Borland.Delphi.System;
using JallaRel.Dac;
using JallaRel.Dac.Design;
using Borland.Delphi.System.TP;
using Borland.Vcl.Design.DesignIntf;
using Borland.Vcl.Design.VCLEditors;
using JallaRel.Odac;
using JallaRel.Dac.Units;
using JallaRel.Odac.Design.Units;

namespace JallaRel.Odac.Design
{
	[Borland.Delphi.TUnitNameAttribute("JallaRel.Odac.Design.OdacAbout")]
	public partial class TOdacAboutForm : Borland.Vcl.TForm
	{
		public Borland.Vcl.TButton OKBtn;
		public Borland.Vcl.TImage Image1;
		public Borland.Vcl.TLabel Label1;
		public Borland.Vcl.TLabel lbEdition;
		public Borland.Vcl.TLabel Label2;
		public Borland.Vcl.TLabel lbVersion;
		public Borland.Vcl.TLabel lbIDE;
		public Borland.Vcl.TLabel Label3;
		public Borland.Vcl.TLabel Label5;
		public Borland.Vcl.TLabel Label6;
		public Borland.Vcl.TLabel lbMail;
		public Borland.Vcl.TLabel lbWeb;
		public Borland.Vcl.TLabel Label4;
		public Borland.Vcl.TBevel Bevel1;
		public Borland.Vcl.TLabel Label7;
		public Borland.Vcl.TLabel lbOraToolsVer;
		public Borland.Vcl.TLabel Label8;
		public Borland.Vcl.TLabel lblDBMonitorVer;
		public Borland.Vcl.TLabel Label10;
		public Borland.Vcl.TLabel lbForum;
		public Borland.Vcl.TBevel Bevel2;
		public Borland.Vcl.TLabel lblDeveloperTools;
		public Borland.Vcl.TLabel lblDeveloperToolsVer;
		
		public void FormShow(System.Object Sender)
		{
			string IDEName = "RAD Studio 2007";
			
			lbVersion.Caption = "6.50.0.37 ";
			lbIDE.Caption = " for " + IDEName;
			// Positions lbIDE at lbVersion's right edge, so the two captions read as one line;
			// Width is read after lbVersion's caption is assigned.
			lbIDE.Left = lbVersion.Left + lbVersion.Width;
			
			// A null client skips the GetVersion call entirely and shows the fallback text
			// instead.
			if (Units.OraToolsClient.OraTools == null)
				lbOraToolsVer.Caption = "not available";
			else
			{
				string VersionBuild;
				// The version string comes back only through the out parameter.
				Units.OraToolsClient.OraTools.GetVersion(out VersionBuild);
				lbOraToolsVer.Caption = VersionBuild;
			}
			
			lblDBMonitorVer.Caption = DBMonitorClient.GetDBMonitorVersion();
			
			lbEdition.Caption = "Professional Edition";
			
			// A service version of zero counts as absent; any other value is formatted into a
			// string by the shared design helper.
			if (TOraDesignUtilsAlias.e.ci.GetDBToolsServiceVersion() != 0)
				lblDeveloperToolsVer.Caption = TCRDesignUtilsAlias.GetDBToolsServiceVersionStr(TOraDesignUtilsAlias.e.ci);
			else
				lblDeveloperToolsVer.Caption = "not available";
		}
		
		public void lbWebClick(System.Object Sender)
		{
			JallaRel.Dac.Design.Units.HelpUtils.OpenUrl("http://www.vendor.example/odac");
			// The click restores the resting color, because the mouse-move handler left the label
			// in its hover color.
			lbWeb.Font.Color = (Borland.Vcl.TColor)0xFF0000;
		}
		
		public void lbMailClick(System.Object Sender)
		{
			JallaRel.Dac.Design.Units.HelpUtils.MailTo("odac@vendor.example");
			lbMail.Font.Color = (Borland.Vcl.TColor)0xFF0000;
		}
		
		public void lbWebMouseMove(System.Object Sender, Borland.Vcl.TShiftState Shift, int X, int Y)
		{
			// Nothing on the label itself clears this hover color; it lasts until FormMouseMove
			// fires or the label is clicked.
			lbWeb.Font.Color = (Borland.Vcl.TColor)0x4080FF;
		}
		
		public void lbMailMouseMove(System.Object Sender, Borland.Vcl.TShiftState Shift, int X, int Y)
		{
			lbMail.Font.Color = (Borland.Vcl.TColor)0x4080FF;
		}
		
		/// <summary>
		/// Resets all three link labels together, because the form does not track which one was
		/// last highlighted.
		/// </summary>
		public void FormMouseMove(System.Object Sender, Borland.Vcl.TShiftState Shift, int X, int Y)
		{
			lbWeb.Font.Color = (Borland.Vcl.TColor)0xFF0000;
			lbMail.Font.Color = (Borland.Vcl.TColor)0xFF0000;
			lbForum.Font.Color = (Borland.Vcl.TColor)0xFF0000;
		}
		
		public void lbForumMouseMove(System.Object Sender, Borland.Vcl.TShiftState Shift, int X, int Y)
		{
			lbForum.Font.Color = (Borland.Vcl.TColor)0x4080FF;
		}
		
		public void lbForumClick(System.Object Sender)
		{
			JallaRel.Dac.Design.Units.HelpUtils.OpenUrl("http://www.vendor.example/forum");
			lbForum.Font.Color = (Borland.Vcl.TColor)0xFF0000;
		}
		
		static TOdacAboutForm()
		{
			// Forces the OdacAbout type's static constructor to run before this form type is first
			// used.
			RuntimeHelpers.RunClassConstructor(typeof(OdacAbout).TypeHandle);
		}
		
		public TOdacAboutForm(System.ComponentModel.Component AOwner)	: base(AOwner)
		{
		}
		
		/// <summary>
		/// The CreateNew overload forwards Dummy and the border style unchanged to the base form
		/// constructor.
		/// </summary>
		[Borland.Delphi.TIdentifierAttribute("CreateNew")]
		public TOdacAboutForm(System.ComponentModel.Component AOwner, [DefaultParameterValue(0)] int Dummy, [In, DefaultParameterValue(TCustomForm.TBorderStyle.bsNone)] Borland.Vcl.TCustomForm.TBorderStyle ABorderStyle) :
			base(AOwner, Dummy, ABorderStyle)
		{
		}
	}
}
