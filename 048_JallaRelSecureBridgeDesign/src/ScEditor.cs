/*
 * Base editor form for a component. On show it restores window placement from the registry, then
 * runs DoInit, which titles the form after the component and hands its memos to ReplaceControl
 * with TDAMemo, then runs DoActivate. On hide it runs DoFinish and writes the placement back. The
 * Save button and the close query first run SaveControlData, then either call DoSave and close
 * with mrOk or close with mrCancel, depending on Modified and ConfirmCancel. The Modified and
 * Component properties reach their state only through virtual accessors that subclasses can
 * override.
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
	[Borland.Delphi.TUnitName("JallaRel.SecureBridge.Design.ScEditor")]
	public partial class TScEditorForm : TForm
	{
		/// <summary>
		/// Message and MessageBox codes: IDYES and IDNO are the MessageBox results checked in
		/// FormCloseQuery, and VK_ESCAPE is compared with the character passed to FormKeyPress.
		/// </summary>
		private const uint WM_CLOSE = 0x0010;
		private const int MB_YESNOCANCEL = 0x0003;
		private const int MB_ICONQUESTION = 0x0020;
		private const int IDYES = 6;
		private const int IDNO = 7;
		private const int VK_ESCAPE = 0x1B;

		public TPanel BtnPanel;
		public TBitBtn btOk;
		public TBitBtn btCancel;
		public TImage imCorner;
		/// <summary>
		/// Only stored and read back by the OldCreateOrder property.
		/// </summary>
		internal bool FOldCreateOrder;
		/// <summary>
		/// Position captured at the end of LoadState; SaveState checks this value, not the current
		/// Position, to decide whether Left and Top are stored.
		/// </summary>
		internal TPosition FOldPosition;
		/// <summary>
		/// When false, FormCloseQuery treats pending changes as declined without asking.
		/// </summary>
		internal bool FConfirmCancel;
		protected internal bool FModified;
		/// <summary>
		/// Registry subkey, set to the runtime class name in the constructor so each editor
		/// subclass keeps its own placement.
		/// </summary>
		protected internal string FolderName;
		/// <summary>
		/// Page caption to open first; matched by TScTabEditorForm.GetFrameByInitProp.
		/// </summary>
		protected internal string FInitialProperty;
		public void FormShow(System.Object Sender)
		{
			// Placement is restored before DoInit, so the form appears at its saved size and
			// position.
			LoadState();
			try
			{
				DoInit();
			}
			catch (Borland.Vcl.EAbort E)
			{
				Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = E;
				// Posting the close lets the show finish; the form closes when the message is
				// handled, and DoActivate below still runs first.
				Borland.Vcl.Units.Windows.PostMessage(Handle, WM_CLOSE, System.IntPtr.Zero, System.IntPtr.Zero);
				Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = null;
			}
      
			DoActivate();
		}

		public void FormHide(System.Object Sender)
		{
			// The subclass hook runs first, then placement is written while Width, Height and
			// WindowState still hold the shown values.
			DoFinish();
			SaveState();
		}

		public void SaveClick(System.Object Sender)
		{
			// Moves focus off the current control so its pending edit is committed; if focus
			// cannot move, SaveControlData raises EAbort and nothing below runs.
			SaveControlData();
			if (DoSave())
			{
				// Clearing Modified keeps the close query that follows from asking again; mrOk
				// then closes a modal form.
				Modified = false;
				ModalResult = TModalResult.mrOk;
			}
		}

		public void CloseClick(System.Object Sender)
		{
			// Setting ModalResult closes a modal form, which runs FormCloseQuery to decide about
			// unsaved changes.
			ModalResult = TModalResult.mrCancel;
		}
		public void FormCloseQuery(System.Object Sender, ref bool CanClose)
		{
			int Save;
			// Commits the focused control's edit so that Modified reflects it.
			SaveControlData();
			if (Modified)
			{
				if (ConfirmCancel)
				{
					Save = Borland.Vcl.Units.Forms.Application.MessageBox("Save changes to component?", "Confirm", MB_YESNOCANCEL | MB_ICONQUESTION);
				}
				else
				{
					// With ConfirmCancel off, unsaved changes are dropped as if the user answered
					// No.
					Save = IDNO;
				}
				if (Save == IDYES)
				{
					// On Yes the form closes with OK only when DoSave succeeds; otherwise it stays
					// open with its changes.
					if (DoSave())
					{
						ModalResult = TModalResult.mrOk;
						Modified = false;
						CanClose = true;
					}
					else
					{
						CanClose = false;
					}
				}
				else if (Save == IDNO)
				{
					// No closes with mrCancel and leaves the changes unsaved.
					CanClose = true;
					ModalResult = TModalResult.mrCancel;
				}
				else
				{
					// Any other answer, such as Cancel, keeps the form open.
					CanClose = false;
				}
			}
			else
			{
				CanClose = true;
			}
		}

		public void FormKeyPress(System.Object Sender, ref char Key)
		{
			if (Key == VK_ESCAPE)
			{
				// Close runs FormCloseQuery; clearing Key stops the focused control from also
				// handling Escape.
				Close();
				Key = '\0';
			}
		}
		
		internal void SetConfirmCancel([In] bool Value)
		{
			FConfirmCancel = Value;
		}
		
		protected internal virtual bool GetModified()
		{
			bool Result = FModified;			
			return Result;
		}
		
		protected internal virtual void SetModified(bool Value)
		{
			FModified = Value;
		}
		protected internal void ReplaceMemos()
		{
			int I;
			int AfterI;
			TWinControl[] MemoArr = null;
			SearchMemos(ref MemoArr, this);
			AfterI = ((MemoArr != null) ? MemoArr.Length : 0) - 1;
			I = 0;
			if (AfterI >= I)
			{
				AfterI += 1;
				do
				{
					JallaRel.SecureBridge.Design.Units.ScEditor.ReplaceControl(ref MemoArr[I], TDAMemo.MetaTDAMemo.Instance);
					I += 1;
				} while (! (I == AfterI));
			}
		}

		#region Nested Routines
		private static void SearchMemos([In] ref TWinControl[] MemoArr, System.ComponentModel.Component Component)
		{
			int I;
			int AfterI;
			System.ComponentModel.Component TempComponent;
			// Walks the components that Component owns; a frame owns its own controls, so
			// recursing into TFrame reaches memos the form does not own directly.
			AfterI = Borland.Vcl.TComponentHelper.get_ComponentCount(Component) - 1;
			I = 0;
			if (AfterI >= I)
			{
				AfterI += 1;
				do
				{
					TempComponent = Borland.Vcl.TComponentHelper.get_Components(Component, I);
					// Matches on exact class equality with a class reference taken from TMemo, not
					// on an 'is' test like the frame branch below.
					if (Equals(Borland.Delphi.TObjectHelper.ClassType(TempComponent), TMemo.__n89bab51e7b029a15624f0e55.__nb235c1e93c71e7796b98d39c))
					{
						// Grows the array by one for each match; for example, a null array becomes
						// length 1 and the memo lands at index 0.
						System.Array.Resize(ref MemoArr, ((MemoArr != null) ? MemoArr.Length : 0) + 1);
						MemoArr[((MemoArr != null) ? MemoArr.Length : 0) - 1] = TempComponent as TMemo;
					}
					else if (TempComponent is TFrame)
					{
						SearchMemos(ref MemoArr, TempComponent);
					}
					I += 1;
				} while (! (I == AfterI));
			}
		}
		#endregion

    protected internal virtual void DoInit()
    {
      // Starts each session unmodified; on the tab editor this also clears every frame's flag.
      Modified = false;
      if (Component == null)
      {
        // A null Component is passed to the helper together with this form's class name.
        Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669(Borland.Vcl.TControl.ClassName((Borland.Vcl.TControl.__n4ca8c4fc9c8d6b046098b255)(Borland.Delphi.Units.System.__nef0726f7190bd53527b35cfc(this) as TScEditorForm.MetaTScEditorForm)), "D:\\Projects\\Delphi\\SecureBridge\\Source\\Design\\ScEditor.pas", 514);
      }
      if (Borland.Vcl.TComponentHelper.get_Owner(Component) != null)
      {
        // For example, owner "Form1" and component "Client1" give the caption "Form1.Client1"; an
        // ownerless component shows only its own name.
        Caption = Borland.Vcl.TComponentHelper.get_Name(Borland.Vcl.TComponentHelper.get_Owner(Component)) + "." + Borland.Vcl.TComponentHelper.get_Name(Component);
      }
      else
      {
        Caption = Borland.Vcl.TComponentHelper.get_Name(Component);
      }
      // Runs last, after Modified is reset and the caption is set.
      ReplaceMemos();
    }

		/// <summary>
		/// Called after DoInit on every show, even when DoInit raised EAbort.
		/// </summary>
		protected internal virtual void DoActivate()
		{
		}
		
		/// <summary>
		/// The base save has nothing to write and reports success; returning false keeps the form
		/// open in both SaveClick and FormCloseQuery.
		/// </summary>
		protected internal virtual bool DoSave()
		{
			return true;
		}

		/// <summary>
		/// Called from FormHide before the placement is saved.
		/// </summary>
		protected internal virtual void DoFinish()
		{
		}
		
		protected internal virtual void SaveControlData()
		{
			TWinControl ActiveContainer;
			// Remembers the focused control so focus can return to it or an ancestor afterwards.
			ActiveContainer = ActiveControl;
			// Clearing ActiveControl takes focus from the focused control, which commits its
			// pending edit.
			ActiveControl = null;
			// If ActiveControl is still set, focus did not leave the control; Abort raises EAbort
			// so the save or close stops.
			if (ActiveControl != null)
			{
				Borland.Vcl.Units.SysUtils.Abort();
			}
			// Climbs to the nearest visible, enabled ancestor; for example, a disabled edit inside
			// a visible panel hands focus to the panel, and with no such ancestor ActiveControl
			// ends up null.
			while (ActiveContainer != null && (! ActiveContainer.Visible || ! ActiveContainer.Enabled))
			{
				ActiveContainer = ActiveContainer.Parent;
			}
			ActiveControl = ActiveContainer;
		}
		
		protected internal virtual bool SaveState()
		{
			bool Result;
			TRegistry Reg;
			// A dialog that opened centered has nothing to store, so this returns false without
			// touching the registry; any other form creates its key if it is missing.
			if (BorderStyle != TFormBorderStyle.bsDialog || FOldPosition != TPosition.poScreenCenter)
			{
				Reg = new TRegistry();
				try
				{
					Reg.OpenKey(KeyPath() + "\\" + FolderName, true);
					// Size and window state are stored only for resizable styles; Width and Height
					// are written only in the normal state, so a maximized size never replaces the
					// restored size.
					switch (BorderStyle)
					{
						case TFormBorderStyle.bsSizeable:
						case TFormBorderStyle.bsSizeToolWin:
							Reg.WriteBool("Maximized", WindowState == TWindowState.wsMaximized);
							Reg.WriteBool("Minimized", WindowState == TWindowState.wsMinimized);
							if (WindowState == TWindowState.wsNormal)
							{
								Reg.WriteInteger("Width", Width);
								Reg.WriteInteger("Height", Height);
							}
							break;
					}
					// Position is stored only when the form was not centered at load and is in the
					// normal state.
					if (FOldPosition != TPosition.poScreenCenter && WindowState == TWindowState.wsNormal)
					{
						Reg.WriteInteger("Left", Left);
						Reg.WriteInteger("Top", Top);
					}
					Result = true;
				}
				finally
				{
					Reg.Free();
				}
			}
			else
			{
				Result = false;
			}
			
			return Result;
		}
		
		protected internal virtual bool LoadState()
		{
			bool Result;
			TRegistry Reg = new TRegistry();
			try
			{
				// Opens without creating the key, so a first run goes to the centering branch.
				if (Reg.OpenKey(KeyPath() + "\\" + FolderName, false))
				{
					// Saved Left and Top are ignored for a centered form.
					if (Position != TPosition.poScreenCenter)
					{
						if (Reg.ValueExists("Left"))
						{
							Left = Reg.ReadInteger("Left");
						}
						if (Reg.ValueExists("Top"))
						{
							Top = Reg.ReadInteger("Top");
						}
					}
					
					switch (BorderStyle)
					{
						case TFormBorderStyle.bsSizeable:
						case TFormBorderStyle.bsSizeToolWin:
							if (Reg.ValueExists("Width"))
							{
								Width = Reg.ReadInteger("Width");
							}
							if (Reg.ValueExists("Height"))
							{
								Height = Reg.ReadInteger("Height");
							}
							// A missing or false Maximized value forces wsNormal; the stored
							// Minimized value is not read.
							if (Reg.ValueExists("Maximized") && Reg.ReadBool("Maximized"))
							{
								WindowState = TWindowState.wsMaximized;
							}
							else
							{
								WindowState = TWindowState.wsNormal;
							}
							break;
					}
					
					// A true Visible value shows and repaints the form at once.
					if (Reg.ValueExists("Visible") && Reg.ReadBool("Visible"))
					{
						Show();
						Update();
					}
					
					Result = true;
				}
				else
				{
					// Without a saved key the form is centered; for example, a 1920x1080 screen
					// and a 600x400 form give Left 660 and Top 340.
					Left = (Borland.Vcl.Units.Forms.Screen.Width - Width) / 2;
					Top = (Borland.Vcl.Units.Forms.Screen.Height - Height) / 2;
					
					Result = false;
				}
			}
			finally
			{
				Reg.Free();
			}
			// Recorded in both branches after loading; SaveState reads it.
			FOldPosition = Position;
			return Result;
		}
		
		/// <summary>
		/// The base accessors pass a "Must be overriden" message to the helper and return null; the
		/// Component and LocalComponent properties read only through these virtual methods.
		/// </summary>
		protected internal virtual System.ComponentModel.Component GetComponent()
		{
			Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Must be overriden", "D:\\Projects\\Delphi\\SecureBridge\\Source\\Design\\ScEditor.pas", 668);
			return null;
		}
		
		protected internal virtual void SetComponent(System.ComponentModel.Component Value)
		{
			Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Must be overriden", "D:\\Projects\\Delphi\\SecureBridge\\Source\\Design\\ScEditor.pas", 674);
		}
		
		protected internal virtual System.ComponentModel.Component GetLocalComponent()
		{
			Borland.Delphi.Units.System.__na9e2653a6652c9751c5e0669("Must be overriden", "D:\\Projects\\Delphi\\SecureBridge\\Source\\Design\\ScEditor.pas", 679);
			return null;
		}
		
		/// <summary>
		/// Root path shared by all editors; LoadState and SaveState append a backslash and
		/// FolderName to it.
		/// </summary>
		protected internal string KeyPath()
		{
			return "\\SOFTWARE\\JallaRel\\" + GetAppName() + "\\Editors";
		}
		
		/// <summary>
		/// Goes through the virtual GetModified and SetModified, so TScTabEditorForm can fold its
		/// frames' flags in.
		/// </summary>
		protected internal bool Modified
		{
			get
			{
				return GetModified();
			}
			set
			{
				SetModified(value);
			}
		}
		private static string GetAppName()
		{
			return "SecureBridge";
		}

		public TScEditorForm(System.ComponentModel.Component Owner) : base(Owner)
		{
			// Controls are built before FolderName is set; ConfirmCancel starts off, so closing
			// drops changes silently until a caller turns it on.
			CreateFormControls();
			FolderName = Borland.Vcl.TControl.ClassName((Borland.Vcl.TControl.__n4ca8c4fc9c8d6b046098b255)(Borland.Delphi.Units.System.__nef0726f7190bd53527b35cfc(this) as TScEditorForm.MetaTScEditorForm));
			ConfirmCancel = false;
		}
		
		/// <summary>
		/// Runs the unit type's class constructor before this form type is first used.
		/// </summary>
		static TScEditorForm()
		{
			RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SecureBridge.Design.Units.ScEditor).TypeHandle);
		}
		
		/// <summary>
		/// Forwards to the base constructor with no extra setup, so FolderName stays null on this
		/// path.
		/// </summary>
		[TIdentifier("CreateNew")]
		public TScEditorForm(System.ComponentModel.Component AOwner, [DefaultParameterValue(0)] int Dummy, [In, DefaultParameterValue(default(TCustomForm.__n0be0df517a220723ab663310))] TCustomForm.__n0be0df517a220723ab663310 Isn): base(AOwner, Dummy, Isn)
		{
		}
		
		[Browsable(false)]
		public bool ConfirmCancel
		{
			get
			{
				return FConfirmCancel;
			}
			[param: In]
			set
			{
				// The setter goes through SetConfirmCancel, which only stores the value.
				SetConfirmCancel(value);
			}
		}
		
		[Browsable(false)]
		public System.ComponentModel.Component Component
		{
			get
			{
				return GetComponent();
			}
			set
			{
				SetComponent(value);
			}
		}
		
		[Browsable(false)]
		public System.ComponentModel.Component LocalComponent
		{
			get
			{
				return GetLocalComponent();
			}
		}
		
		/// <summary>
		/// Only stored here; tab editors use it to pick the first frame.
		/// </summary>
		[Browsable(false)]
		public string InitialProperty
		{
			get
			{
				return FInitialProperty;
			}
			set
			{
				FInitialProperty = value;
				
			}
		}
		
		[Browsable(true)]
		public bool OldCreateOrder
		{
			get
			{
				return FOldCreateOrder;
			}
			set
			{
				FOldCreateOrder = value;
			}
		}
	}
	
	[Borland.Delphi.TUnitName("JallaRel.SecureBridge.Design.ScEditor")]
  public partial class TDAMemo : TMemo
	{
		/// <summary>
		/// Base handling runs first. Shift must equal ssCtrl exactly, so Ctrl+Shift+A does not
		/// match, and Key is compared with the virtual-key code of 'A', which is 65.
		/// </summary>
		protected internal override void KeyDown(ref ushort Key, TShiftState Shift)
		{
			base.KeyDown(ref Key, Shift);
			if (Shift == TShiftState.ssCtrl && Key == 'A')
			{
				SelectAll();
			}
		}

		static TDAMemo()
		{
			RuntimeHelpers.RunClassConstructor(typeof(JallaRel.SecureBridge.Design.Units.ScEditor).TypeHandle);
		}

		public TDAMemo(System.ComponentModel.Component AOwner) :
			base(AOwner)
		{
		}
	}
}
