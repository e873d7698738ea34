/*
 * Base editor window for design-time components, a form whose show, hide, save and close events
 * drive virtual hooks that subclasses override: DoInit, DoActivate, DoSave and DoFinish. FormShow
 * installs the form's message handler, restores window size and position from the registry through
 * LoadState, then initializes. FormHide finalizes and writes the layout back through SaveState.
 * Closing goes through FormCloseQuery, which commits the focused control and, when Modified is
 * set, asks whether to save. A nested meta class builds instances through either constructor, so
 * the framework can create the right subclass.
 */
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.Dac.Design.Units;
using JallaRel.Dac.Units;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace JallaRel.Dac.Design
{
	[TUnitName("JallaRel.Dac.Design.CREditor")]
	public partial class TCREditorForm : TForm
	{
		/// <summary>
		/// Singleton class-reference object for the form; its two overrides build a form with the
		/// matching constructor, and subclass meta classes chain to it through FClassParent.
		/// </summary>
		[CLSCompliant(false)]
		[ComVisible(false)]
		public class MetaTCREditorForm : TForm.__n5b1e0a34e8ae09a62a0eb5a3
		{
			public static MetaTCREditorForm Instance;

			public MetaTCREditorForm()
			{
				base.FInstanceTypeHandle = typeof(TCREditorForm).TypeHandle;
				base.FClassParent = TForm.__n5b1e0a34e8ae09a62a0eb5a3.__nb235c1e93c71e7796b98d39c;
			}

			/// <summary>
			/// Creates the singleton and then forces TCREditorForm's static constructor, so the
			/// form type is initialized as soon as its meta class is.
			/// </summary>
			static MetaTCREditorForm()
			{
				Instance = new MetaTCREditorForm();
				RuntimeHelpers.RunClassConstructor(typeof(TCREditorForm).TypeHandle);
			}

			public override object __n44d8890f883820620ec58307(Component Owner, TDADesignUtilsAlias.h DADesignUtilsClass)
			{
				return new TCREditorForm(Owner, DADesignUtilsClass);
			}

			public override object __n031d950c2947446590b0e203(Component AOwner, [DefaultParameterValue(0)] int Dummy, [DefaultParameterValue(default(TCustomForm.__n0be0df517a220723ab663310))] [In] TCustomForm.__n0be0df517a220723ab663310 Command)
			{
				return new TCREditorForm(AOwner, Dummy, Command);
			}
		}

		/// <summary>
		/// Accumulator passed by reference through the recursive memo search; MemoArr stays null
		/// until the first memo is found.
		/// </summary>
		public struct TControlCollector
		{
			public TWinControl[] MemoArr;
		}

		protected internal bool Disposed_;
		private bool FConfirmCancel;
		protected internal TDADesignUtilsAlias.h FDADesignUtilsClass;
		protected TWndMethod OldMessageProcessing;
		/// <summary>
		/// Form Position captured at the end of LoadState; SaveState reads it to decide whether
		/// anything should be stored.
		/// </summary>
		private TPosition FOldPosition;
		/// <summary>
		/// Name of the registry subkey below KeyPath where this editor's layout is stored.
		/// </summary>
		protected internal string FolderName;
		protected string FInitialProperty;
		private bool FOldCreateOrder;
		protected internal bool FModified;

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
				SetConfirmCancel(value);
			}
		}

		[Browsable(false)]
		public TDADesignUtilsAlias.h DADesignUtilsClass => FDADesignUtilsClass;

		[Browsable(false)]
		public Component Component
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
		public Component LocalComponent => GetLocalComponent();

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

		static TCREditorForm()
		{
			RuntimeHelpers.RunClassConstructor(typeof(CREditor).TypeHandle);
		}

		public TCREditorForm(Component Owner, TDADesignUtilsAlias.h DADesignUtilsClass)
			: base(Owner)
		{
			FDADesignUtilsClass = DADesignUtilsClass;
			// The key name is the class name obtained from this form's meta class, so each editor
			// class keeps its own saved layout.
			FolderName = TControl.ClassName((TControl.__n4ca8c4fc9c8d6b046098b255)(Borland.Delphi.Units.System.__nef0726f7190bd53527b35cfc(this) as MetaTCREditorForm));
			ConfirmCancel = true;
		}

		[TIdentifier("CreateNew")]
		public TCREditorForm(Component AOwner, [DefaultParameterValue(0)] int Dummy, [In] [DefaultParameterValue(default(TCustomForm.__n0be0df517a220723ab663310))] TCustomForm.__n0be0df517a220723ab663310 Command)
			: base(AOwner, Dummy, Command)
		{
		}

		public void FormShow(object Sender)
		{
			// The previous application message handler is kept so Destroy can put it back.
			OldMessageProcessing = Forms.Application.OnMessage;
			Forms.Application.OnMessage = new TMessageEvent(MessageProcessing);
			// Layout is restored before DoInit, so initialization sees the final size and
			// position.
			LoadState();
			try
			{
				DoInit();
			}
			catch (EAbort e)
			{
				Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = e;
				// An EAbort from DoInit does not escape; message 0x10 is posted to the form's own
				// window instead, and DoActivate still runs.
				Windows.PostMessage(base.Handle, 0x10u, IntPtr.Zero, IntPtr.Zero);
				Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = null;
			}
			DoActivate();
		}

		public void FormHide(object Sender)
		{
			DoFinish();
			SaveState();
		}

		public void SaveClick(object Sender)
		{
			DoSave();
			// Modified is cleared before closing so FormCloseQuery does not ask about the changes
			// just saved.
			Modified = false;
			base.ModalResult = TModalResult.mrOk;
		}

		public void CloseClick(object Sender)
		{
			base.ModalResult = TModalResult.mrCancel;
		}

		public void FormCloseQuery(object Sender, ref bool CanClose)
		{
			DBToolsClient.DBTools.CheckDBToolsChanges(this);
			TWinControl activeControl = ActiveControl;
			try
			{
				// Leaving the active control commits its pending edit; any error, including the
				// EAbort that ExitActiveControl can raise, is swallowed so closing can go on.
				ExitActiveControl();
			}
			catch (Exception exception)
			{
				Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = (exception is RuntimeWrappedException) ? ((RuntimeWrappedException)exception).WrappedException : exception;
				Borland.Delphi.Units.System.__n27183e02080b4dd4d85181a9 = null;
			}
			// Focus returns to the original control only if that control can still take it.
			if (activeControl != null && activeControl.Visible && activeControl.Enabled)
			{
				ActiveControl = activeControl;
			}
			if (Modified)
			{
				int num;
				// With ConfirmCancel off, the answer is taken as 7, so unsaved changes are dropped
				// without a prompt.
				if (ConfirmCancel)
				{
					num = Forms.Application.MessageBox("Save changes to component?", "Confirm", 35);
				}
				else
				{
					num = 7;
				}
				// Answer 6 saves and closes with mrOk, and 7 closes with mrCancel. Any other
				// answer sets CanClose false and keeps the form open.
				switch (num)
				{
				case 6:
					base.ModalResult = TModalResult.mrOk;
					DoSave();
					Modified = false;
					CanClose = true;
					break;
				case 7:
					CanClose = true;
					base.ModalResult = TModalResult.mrCancel;
					break;
				default:
					CanClose = false;
					break;
				}
			}
			else
			{
				CanClose = true;
			}
		}

		public void FormKeyPress(object Sender, ref char Key)
		{
			// Key 27 closes the form; Key is then zeroed so the keystroke is not handled further.
			if (Key == '\x001b')
			{
				Close();
				Key = '\0';
			}
		}

		public override void Destroy()
		{
			// Disposed_ turns repeated Destroy calls into no-ops.
			if (!Disposed_)
			{
				if ((OldMessageProcessing != null) || ((Forms.Application.OnMessage != null) && (Forms.Application.OnMessage.Target == this)))
				{
					Forms.Application.OnMessage = OldMessageProcessing;
				}
				base.Destroy();
				Disposed_ = true;
			}
		}

		internal void SetConfirmCancel([In] bool Value)
		{
			FConfirmCancel = Value;
		}

		[MessageMethod(6)]
		public virtual void WMActivate(ref TWMActivate Message)
		{
			// Only when Message.Active is 0 is focus moved to the SQL editor frame reported by
			// DBTools, and this happens before the base handler runs.
			if (Message.Active == 0)
			{
				TWinControl val = DBToolsClient.DBTools.GetActiveDACSqlEditorFrame();
				if (val != null)
				{
					ActiveControl = val;
				}
			}
			base.WMActivate(ref Message);
		}

		protected internal virtual bool GetModified()
		{
			return FModified;
		}

		protected internal virtual void SetModified(bool Value)
		{
			FModified = Value;
		}

		/// <summary>
		/// Every plain TMemo on the form, including those inside frames, is swapped for a TDAMemo;
		/// ReplaceControl receives the array slot by reference, so it can replace the control in
		/// place.
		/// </summary>
		protected internal void ReplaceMemos()
		{
			var collectors = default(TControlCollector);
			MemoArrCollect(ref collectors, this);
			int count = collectors.MemoArr != null ? collectors.MemoArr.Length : 0;
			for (int i = 0; i <= count - 1; i++)
			{
				CREditor.ReplaceControl(ref collectors.MemoArr[i], TDAMemo.MetaTDAMemo.Instance);
			}
		}

		protected internal virtual void DoInit()
		{
			Modified = false;
			// Skipped only for a TDAParamValueEditor that has no component. When the component has
			// an owner, the caption becomes "Owner.Name": owner Form1 and component Query1 give
			// "Form1.Query1".
			if (Component != null || !(this is TDAParamValueEditor))
			{
				if (TComponentHelper.get_Owner(Component) != null)
				{
					base.Caption = TComponentHelper.get_Name(TComponentHelper.get_Owner(Component)) + "." + TComponentHelper.get_Name(Component);
				}
				else
				{
					base.Caption = TComponentHelper.get_Name(Component);
				}
				ReplaceMemos();
			}
		}

		protected internal virtual void DoActivate()
		{
		}

		protected internal virtual void DoSave()
		{
			SaveControlData();
		}

		protected internal virtual void DoFinish()
		{
		}

		protected internal virtual void ExitActiveControl()
		{
			TWinControl activeControl = ActiveControl;
			// An open combo box list is collapsed before focus leaves it.
			if (activeControl is TComboBox)
			{
				((TComboBox)activeControl).DroppedDown = false;
			}
			// Clearing ActiveControl runs the control's exit handling. If a control is still
			// active afterwards, that handling kept focus, and Abort raises a silent EAbort.
			ActiveControl = null;
			if (ActiveControl != null)
			{
				SysUtils.Abort();
			}
			// Focus then goes to the nearest visible and enabled control found by walking up
			// through parents; if none is found, ActiveControl stays null.
			while (activeControl != null && (!activeControl.Visible || !activeControl.Enabled))
			{
				activeControl = activeControl.Parent;
			}
			ActiveControl = activeControl;
		}

		/// <summary>
		/// DoSave calls this; in this class it only commits the focused control's pending edit.
		/// </summary>
		protected internal virtual void SaveControlData()
		{
			ExitActiveControl();
		}

		protected internal virtual bool SaveState()
		{
			// Nothing is stored for a bsDialog form whose Position was poScreenCenter when loaded.
			// The result tells whether the registry was written.
			if ((base.BorderStyle != TFormBorderStyle.bsDialog) || FOldPosition != TPosition.poScreenCenter)
			{
				TRegistry val = new TRegistry();
				try
				{
					val.OpenKey(KeyPath() + "\\" + FolderName, true);
					switch (base.BorderStyle)
					{
					case TFormBorderStyle.bsSizeable:
					case TFormBorderStyle.bsSizeToolWin:
						// Width and Height are written only in the normal window state, so
						// maximized bounds never replace the stored size.
						val.WriteBool("Maximized", base.WindowState == TWindowState.wsMaximized);
						val.WriteBool("Minimized", base.WindowState == TWindowState.wsMinimized);
						if (base.WindowState == TWindowState.wsNormal)
						{
							val.WriteInteger("Width", base.Width);
							val.WriteInteger("Height", base.Height);
						}
						break;
					}
					// Coordinates are skipped for centered forms and for maximized or minimized
					// windows.
					if (FOldPosition != TPosition.poScreenCenter && base.WindowState == TWindowState.wsNormal)
					{
						val.WriteInteger("Left", base.Left);
						val.WriteInteger("Top", base.Top);
					}
				}
				finally
				{
					val.Free();
				}
				return true;
			}
			return false;
		}

		protected internal virtual bool LoadState()
		{
			TRegistry val = new TRegistry();
			bool result;
			try
			{
				if (val.OpenKey(KeyPath() + "\\" + FolderName, false))
				{
					// Saved coordinates are ignored when the form centers itself on screen.
					if (base.Position != TPosition.poScreenCenter)
					{
						if (val.ValueExists("Left"))
						{
							base.Left = val.ReadInteger("Left");
						}
						if (val.ValueExists("Top"))
						{
							base.Top = val.ReadInteger("Top");
						}
					}
					switch (base.BorderStyle)
					{
					case TFormBorderStyle.bsSizeable:
					case TFormBorderStyle.bsSizeToolWin:
						if (val.ValueExists("Width"))
						{
							base.Width = val.ReadInteger("Width");
						}
						if (val.ValueExists("Height"))
						{
							base.Height = val.ReadInteger("Height");
						}
						// A missing or false Maximized value puts the form in the normal state.
						if (val.ValueExists("Maximized") && val.ReadBool("Maximized"))
						{
							base.WindowState = TWindowState.wsMaximized;
						}
						else
						{
							base.WindowState = TWindowState.wsNormal;
						}
						break;
					}
					// If a stored Visible value is true, the form is shown and painted right away.
					if (val.ValueExists("Visible") && val.ReadBool("Visible"))
					{
						Show();
						((TWinControl)this).Update();
					}
					result = true;
				}
				else
				{
					// With no saved key, the form is centered by hand. For example, a
					// 400-pixel-wide form on a 1280-pixel screen gets Left (1280 - 400) / 2 = 440.
					base.Left = (Forms.Screen.Width - base.Width) / 2;
					base.Top = (Forms.Screen.Height - base.Height) / 2;
					result = false;
				}
			}
			finally
			{
				val.Free();
			}
			// Recorded after every load, whether or not a key existed, for SaveState's check.
			FOldPosition = base.Position;
			return result;
		}

		/// <summary>
		/// The base editor has no component; TDAConnectionEditorForm overrides this and
		/// SetComponent to expose the connection it edits.
		/// </summary>
		protected internal virtual Component GetComponent()
		{
			Component result = null;
			return result;
		}

		protected internal virtual void SetComponent([In] Component Value)
		{
		}

		protected internal virtual Component GetLocalComponent()
		{
			Component result = null;
			return result;
		}

		/// <summary>
		/// Registry path for layouts, built from the project name reported by the design utils
		/// class; FolderName is appended below it.
		/// </summary>
		protected internal string KeyPath()
		{
			return "\\SOFTWARE\\JallaRel\\" + FDADesignUtilsClass.GetProjectName() + "\\Editors";
		}

		protected internal override void ActiveChanged()
		{
			base.ActiveChanged();
			// A newly active SQL editor frame is given input focus explicitly.
			if (base.ActiveControl is TDACSqlEditorFrame)
			{
				base.ActiveControl.SetFocus();
			}
		}

		/// <summary>
		/// The connection is the component itself if it is one, otherwise whatever UsedConnection
		/// reports. With none found, DatabaseError raises the connection-not-defined message. A
		/// closed connection is opened and DBTools is told about the change.
		/// </summary>
		public void CheckConnection([In] Component Component)
		{
			TCustomDAConnection val;
			if (Component is TCustomDAConnection)
			{
				val = Component as TCustomDAConnection;
			}
			else
			{
				val = FDADesignUtilsClass.UsedConnection(Component);
				if (val == null)
				{
					Db.DatabaseError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(DAConsts), "JallaRel.Dac.DAConsts:SConnectionNotDefined"), (Component)null);
				}
			}
			if (!((TCustomConnection)val).Connected)
			{
				val.Connect();
				DBToolsClient.DBTools.CheckConnectionChanges();
			}
		}

		/// <summary>
		/// Collects each owned component whose class is exactly TMemo, so descendant classes are
		/// not matched, and recurses into frames. The array grows by one element per hit: three
		/// memos resize it to 1, 2 and then 3.
		/// </summary>
		private static void MemoArrCollect(ref TControlCollector Collector, Component Component)
		{
			for (int i = 0; i <= TComponentHelper.get_ComponentCount(Component) - 1; i++)
			{
				Component child = TComponentHelper.get_Components(Component, i);
				if (object.Equals(TObjectHelper.ClassType(child), TMemo.__n89bab51e7b029a15624f0e55.__nb235c1e93c71e7796b98d39c))
				{
					int count = Collector.MemoArr != null ? Collector.MemoArr.Length : 0;
					Array.Resize(ref Collector.MemoArr, count + 1);
					Collector.MemoArr[count] = child as TMemo;
				}
				else if (child is TFrame)
				{
					MemoArrCollect(ref Collector, child);
				}
			}
		}

		/// <summary>
		/// Returns false for the key combinations the form handles itself, and keys with a non-zero
		/// high byte are always editor keys. The two key states add 0x4000 and 0x8000, so Tab with
		/// both held gives 0xC000 and returns true, while plain Tab with 0 returns false.
		/// </summary>
		private static bool IsEditorKey(ushort Key)
		{
			if ((Key & 0xFF00) == 0)
			{
				ushort shift;
				if (Windows.GetKeyState(17) < 0)
				{
					shift = 0x4000;
				}
				else
				{
					shift = 0;
				}
				if (Windows.GetKeyState(18) < 0)
				{
					shift = (ushort)(shift + 0x8000);
				}
				// Alt+F4, a bare Escape, Alt with codes 65 to 90, and Tab or Ctrl+Tab are left to
				// the form instead of the editor.
				if ((Key == 115 && shift == 0x8000) || (Key == 27 && shift == 0) || (Key >= 65 && Key <= 90 && shift == 0x8000) || (Key == 9 && (shift == 0x4000 || shift == 0)))
				{
					return false;
				}
			}
			return true;
		}
	}
}
