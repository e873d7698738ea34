/*
 * Base frame for the editor's tab pages. Activate runs the page's load step, DoActivate, once. The
 * page is not loaded again until Finish has run the save step, DoFinish. ReActivate forces a
 * reload. FActivated is the shared flag that keeps the two steps paired.
 */
namespace JallaRel.Dac.Design
{
	using System.ComponentModel;
	using Borland.Delphi;
	using Borland.Vcl;
	using JallaRel.Dac.Design.Units;

	[TUnitNameAttribute("JallaRel.Dac.Design.CRFrame")]
	public partial class TCRFrame : TFrame // , IUnknown
	{
		
		protected internal bool FModified;
		
		protected internal bool FActivated;
		
		public void FrameEnter(object Sender)
		{
			Activate();
		}

		protected internal TTabSheet GetPage()
		{
			TTabSheet tsparent;
			// Throws an invalid cast when the frame's parent is not a tab sheet.
			tsparent = (TTabSheet)(Parent);
			return tsparent;
		}

		protected internal virtual void DoActivate()
		{
		}

		protected internal virtual void DoFinish()
		{
			DBToolsClient.DBTools.CheckDBToolsChanges(this);
		}

		public virtual TWinControl ActiveControl()
		{
			return null;
		}

		public void Activate()
		{
			if (!FActivated)
				ReActivate();
		}
		
		public void Finish()
		{
			// DoFinish runs only for a page that was activated. The flag is cleared in both cases,
			// so the next Activate loads the page again.
			if (FActivated)
				DoFinish();
			FActivated = false;
		}
		
		public void ReActivate()
		{
			DoActivate();
			FActivated = true;
		}

		[Browsable(false)]
		public TTabSheet Page
		{
			get
			{
				TTabSheet result;
				result = GetPage();
				return result;
			}
		}
		
		[Browsable(false)]
		public TDAEditorForm Editor
		{
			get
			{
				TDAEditorForm result;
				result = FEditor;
				return result;
			}
			set
			{
				FEditor = value;
			}
		}
		
		[Browsable(false)]
		public bool Modified
		{
			get
			{
				bool result;
				result = FModified;
				return result;
			}
			set
			{
				FModified = value;
			}
		}

		public TCRFrame(Component AOwner) : base(AOwner)
		{
			CreateFormControls();
		}
	}
}
