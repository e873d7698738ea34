/*
 * About dialog for the product, showing version, IDE, edition and monitor version, with clickable
 * web, mail and forum labels. Each link label takes a hover colour while the mouse moves over it.
 * A click opens the target and restores the normal colour. FormMouseMove resets all three labels
 * together, which is what restores them once the mouse leaves a label for the form.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using JallaRel.Dac.Design.Units;
using JallaRel.Dac.Units;

namespace JallaRel.IbDac.Design
{
	[TUnitName("JallaRel.IbDac.Design.IBCAbout")]
	public partial class TIbDacAboutForm : TForm
	{
		public TButton OKBtn;
		public TImage Image1;
		public TLabel Label1;
		public TLabel Label2;
		public TLabel lbVersion;
		public TLabel lbIDE;
		public TLabel Label3;
		public TLabel Label5;
		public TLabel Label6;
		public TLabel lbMail;
		public TLabel lbWeb;
		public TLabel Label4;
		public TBevel Bevel1;
		public TLabel Label8;
		public TLabel lblDBMonitorVer;
		public TLabel lbForum;
		public TLabel Label10;
		public TLabel lbEdition;
		public TBevel Bevel2;
		public void FormShow(object Sender)
		{
			string s;
			s = "RAD Studio 2007";
			lbVersion.Caption = "2.20.0.12 ";
			lbIDE.Caption = " for " + s;
			// lbIDE is placed where lbVersion ends, using lbVersion's width after its caption has
			// been assigned just above.
			this.lbIDE.Left = this.lbVersion.Left + this.lbVersion.Width;
			lbEdition.Caption = "Trial Edition";
			// Shows whatever version string the monitor client returns.
			lblDBMonitorVer.Caption = DBMonitorClient.GetDBMonitorVersion();
		}
		public void lbWebClick(object Sender)
		{
			HelpUtils.OpenUrl("http://www.vendor.example/ibdac");
			lbWeb.Font.Color = (TColor)0xFF0000;
		}
		public void lbMailClick(object Sender)
		{
			HelpUtils.MailTo("ibdac@vendor.example");
			lbMail.Font.Color = (TColor)0xFF0000;
		}
		public void lbWebMouseMove(object Sender, TShiftState Shift, int X, int Y)
		{
			lbWeb.Font.Color = (TColor)0x4080FF;
		}
		public void lbMailMouseMove(object Sender, TShiftState Shift, int X, int Y)
		{
			lbMail.Font.Color = (TColor)0x4080FF;
		}
		public void FormMouseMove(object Sender, TShiftState Shift, int X, int Y)
		{
			lbWeb.Font.Color = (TColor)0xFF0000;
			lbMail.Font.Color = (TColor)0xFF0000;
			lbForum.Font.Color = (TColor)0xFF0000;
		}
		public void lbForumClick(object Sender)
		{
			HelpUtils.OpenUrl("http://vendor.example/forums/viewforum.php?f=7");
			lbForum.Font.Color = (TColor)0xFF0000;
		}
		public void lbForumMouseMove(object Sender, TShiftState Shift, int X, int Y)
		{
			lbForum.Font.Color = (TColor)0x4080FF;
		}
 
		public TIbDacAboutForm(Component AOwner) : base(AOwner)
		{
		}
		/// <summary>
		/// CreateNew-style constructor, which builds the form without loading its designed layout.
		/// </summary>
		[TIdentifier("CreateNew")]
		public TIbDacAboutForm(Component AOwner, [DefaultParameterValue(0)] int Dummy, [In, DefaultParameterValue(TCustomForm.TCreateMode.cmNormal)] TCustomForm.TCreateMode CreateMode) : base(AOwner, Dummy, CreateMode)
		{
		}
			static TIbDacAboutForm()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.IbDac.Design.Units.IBCAbout).TypeHandle);
		}
	} 
} 
