/*
 * Tab editor that owns a list of TScFrame pages created by AddTab and treats the frame on
 * PageControl's active page as current. Before a page switch the current frame is saved and
 * finished, and after it the new frame is activated; the form's DoSave and DoFinish act on the
 * current frame only. Modified reads true if the form or any frame is modified, and setting it
 * pushes the value to every frame. Frames are found by active page or by InitialProperty caption
 * through linear scans of the list.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Vcl;
using Borland.Delphi;
using Borland.Vcl.Units;
using Borland.Delphi.Units;

namespace JallaRel.SecureBridge.Design
{
	[Borland.Delphi.TUnitName("JallaRel.SecureBridge.Design.ScTabEditor")]
	public partial class TScTabEditorForm : TScEditorForm
	{
		public TPageControl PageControl;
		/// <summary>
		/// Created with the form and freed in FormDestroy; only AddTab adds frames to it.
		/// </summary>
		protected internal TList FFramesList = new TList();
		public void FormDestroy(System.Object Sender)
		{
			FFramesList.Free();
		}

		public void PageControlChange(System.Object Sender)
		{
			// Runs after the switch, so GetActiveFrame now returns the frame on the new page.
			GetActiveFrame().Activate();
		}
		
		public void PageControlChanging(System.Object Sender, ref bool AllowChange)
		{
			// A page can be left only if the current frame saves, and only then is it finished; an
			// exception blocks the change and goes to ApplicationHandleException instead of
			// propagating.
			try
			{
				AllowChange = GetActiveFrame().Save();
				if (AllowChange)
				{
					GetActiveFrame().Finish();
				}
			}
			catch (Exception E)
			{
				Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = E;
				AllowChange = false;
				Borland.Vcl.Units.Classes.ApplicationHandleException(E);
				Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = null;
			}
		}

		protected internal override bool DoSave()
		{
			// Only the active frame is saved; the base result is ignored, so the frame's answer
			// decides whether the form closes.
			bool Result = GetActiveFrame().Save();
			base.DoSave();
			
			return Result;
		}

		protected internal override void DoFinish()
		{
			GetActiveFrame().Finish();
			base.DoFinish();
		}

		public TScTabEditorForm(System.ComponentModel.Component Owner) : base(Owner)
		{
		}
		
		protected internal TScFrame AddTab(TScFrame.g FrameClass, TTabSheet Page)
		{
			// The frame is created from FrameClass with this form passed in, then docked to fill
			// Page. Its name joins the page name and the frame class name; for example, page
			// "tsMain" and class "TMainFrame" give "tsMainTMainFrame".
			TScFrame Result = FrameClass.__n44d8890f883820620ec58307(this) as TScFrame;
			Result.Parent = Page;
			Result.Align = TAlign.alClient;
			Result.Name = Page.Name + Borland.Vcl.TControl.ClassName((Borland.Vcl.TControl.__n4ca8c4fc9c8d6b046098b255)FrameClass);
			Result.Editor = this;
			FFramesList.Add(Result);
			return Result;
		}
		
		public void ActivateFrame(TScFrame Frame)
		{
			// The current frame is finished before switching, so passing the frame that is already
			// current finishes it and then activates it again.
			GetActiveFrame().Finish();
			
			if (! object.Equals(Frame.Page, PageControl.ActivePage))
			{
				PageControl.ActivePage = Frame.Page;
			}
			Frame.Activate();
		}
		
		protected internal virtual TScFrame GetFrameByInitProp()
		{
			int I;
			TScFrame Result = null;
			// An empty InitialProperty returns null. Otherwise the first frame whose page caption
			// matches by ordinal, case-sensitive comparison is returned; with no match, "Unknown
			// frame" is passed to the helper and null is returned.
			if (! System.String.IsNullOrEmpty(InitialProperty))
			{
				var AfterI = FFramesList.Count - 1;
				I = 0;
				if (AfterI >= I)
				{
					AfterI += 1;
					do
					{
						if (System.String.CompareOrdinal((FFramesList[I] as TScFrame).Page.Caption, InitialProperty) == 0)
						{
							Result = FFramesList[I] as TScFrame;
							break;
						}
						I += 1;
					} while (! (I == AfterI));
				}
				if (Result == null)
				{
					Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Unknown frame " + InitialProperty, "D:\\Projects\\Delphi\\SecureBridge\\Source\\Design\\ScTabEditor.pas", 190);
				}
			}
			return Result;
		}
		
		protected internal override bool GetModified()
		{
			int I;
			bool Result = base.GetModified();
			var AfterI = FFramesList.Count - 1;
			I = 0;
			if (AfterI >= I)
			{
				AfterI += 1;
				do
				{
					// Ors the flags together; for example, a base value of false with frames
					// false, true, false gives true from the second frame on.
					if (! Result && ! (FFramesList[I] as TScFrame).Modified)
					{
						Result = false;
					}
					else
					{
						Result = true;
					}
					I += 1;
				} while (! (I == AfterI));
			}
			
			return Result;
		}
		
		protected internal override void SetModified(bool Value)
		{
			// Sets the form's flag, then every frame's, so clearing Modified after a save clears
			// all pages.
			base.SetModified(Value);
			var AfterI = FFramesList.Count - 1;
			{
				var I = 0;
				if (AfterI >= I)
				{
					AfterI += 1;
					do
					{
						(FFramesList[I] as TScFrame).Modified = Value;
						I += 1;
					} while (! (I == AfterI));
				}
			}
		}
		
		protected internal TScFrame GetActiveFrame()
		{
			int I;
			TScFrame Result = null;
			var AfterI = FFramesList.Count - 1;
			I = 0;
			if (AfterI >= I)
			{
				AfterI += 1;
				do
				{
					// Finds the frame whose Page is PageControl.ActivePage; with none, "No active
					// frame!" is passed to the helper and null is returned.
					if (object.Equals((FFramesList[I] as TScFrame).Page, PageControl.ActivePage))
					{
						Result = FFramesList[I] as TScFrame;
						break;
					}
					I += 1;
				} while (! (I == AfterI));
			}
			if (Result == null)
			{
				Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("No active frame!", "D:\\Projects\\Delphi\\SecureBridge\\Source\\Design\\ScTabEditor.pas", 149);
			}
			
			return Result;
		}

		static TScTabEditorForm()
		{
			// Runs the unit type's class constructor before this form type is first used.
			RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SecureBridge.Design.Units.ScTabEditor).TypeHandle);
		}

		[TIdentifier("CreateNew")]
		public TScTabEditorForm(System.ComponentModel.Component AOwner, [DefaultParameterValue(0)] int Dummy, [In, DefaultParameterValue(default(TCustomForm.__n0be0df517a220723ab663310))] TCustomForm.__n0be0df517a220723ab663310 Isn): base(AOwner, Dummy, Isn)
		{
		}
	}
}
