/*
 * A base dialog form for component editors that manages the edit lifecycle and restores window
 * geometry from the registry. FormShow loads the saved state, runs the virtual DoInit and then
 * DoActivate. FormHide runs DoFinish and saves the state. FormCloseQuery and SaveClick decide,
 * using Modified and ConfirmCancel, whether DoSave runs before closing. The form installs
 * MessageProcessing as the application's OnMessage handler while it is shown, and Destroy puts the
 * previous handler back. Subclasses supply the edited object through GetComponent and
 * SetComponent. Each subclass keeps its own registry subkey, named after its class.
 */
using System;
using System.Runtime.InteropServices;

namespace JallaRel.Dac.Design
{
    using System.ComponentModel;
    using Borland.Delphi;
    using Borland.Vcl;
    using JallaRel.Dac.Design.Units;
    using Borland.Delphi.Units;
    using Borland.Vcl.Design;
    using Borland.Vcl.Units;

    [TUnitName("JallaRel.Dac.Design.CREditor")]
    public partial class TCREditorForm : TForm
    {
        /// <summary>
        /// These are the standard Win32 message, message-box, button-result and virtual-key values,
        /// plus the VCL shortcut modifier flags used by NotFormShortCut.
        /// </summary>
        private const uint WM_CLOSE = 0x0010;
        private const int WM_ACTIVATE = 0x0006;
        private const int MB_YESNOCANCEL = 0x0003;
        private const int MB_ICONQUESTION = 0x0020;
        private const int IDYES = 6;
        private const int IDNO = 7;
        private const int VK_TAB = 9;
        private const int VK_CONTROL = 17;
        private const int VK_MENU = 18;
        private const int VK_ESCAPE = 27;
        private const int VK_F4 = 115;
        private const ushort scCtrl = 0x4000;
        private const ushort scAlt = 0x8000;

        /// <summary>
        /// Collects the memos found during the recursive walk, so they can be replaced after the
        /// walk finishes.
        /// </summary>
        private struct TReplaceMemoProcData
        {
            public TWinControl[] MemoArr;
        }

        /// <summary>
        /// The previous OnMessage handler is saved so Destroy can restore it. LoadState runs before
        /// DoInit, so subclasses see the restored geometry. If DoInit aborts, WM_CLOSE is posted
        /// rather than sent, so the form closes after showing completes; DoActivate still runs in
        /// that case.
        /// </summary>
        public void FormShow(object Sender)
        {
            OldMessageProcessing = Forms.Application.OnMessage;
            Forms.Application.OnMessage = MessageProcessing;
            LoadState();
            try
            {
                DoInit();
            }
            catch (EAbort)
            {
                Windows.PostMessage(Handle, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
            }
            DoActivate();
        }
        /// <summary>
        /// DoFinish runs before SaveState, so subclasses can finish their work while the geometry
        /// is still the one being saved.
        /// </summary>
        public void FormHide(object Sender)
        {
            DoFinish();
            SaveState();
        }

        /// <summary>
        /// Modified is cleared before ModalResult is set, so the close query that follows does not
        /// prompt again.
        /// </summary>
        public void SaveClick(object Sender)
        {
            DoSave();
            Modified = false;
            this.ModalResult = TModalResult.mrOk;
        }
        public void CloseClick(object Sender)
        {
            this.ModalResult = TModalResult.mrCancel;
        }

        /// <summary>
        /// Exceptions from ExitActiveControl, including the EAbort it raises when focus cannot
        /// leave a control, are swallowed here. The previous control is refocused if it is still
        /// visible and enabled. Unsaved changes are then handled: Yes saves and closes, No discards
        /// and closes, and Cancel keeps the form open. When ConfirmCancel is false, No is chosen
        /// without asking. A ModalResult of mrYesToAll is never overwritten.
        /// </summary>
        public void FormCloseQuery(object Sender, ref bool CanClose)
        {
            DBToolsClient.DBTools.CheckDBToolsChanges(this);
            TWinControl OldActiveControl = ActiveControl;
            try
            {
                ExitActiveControl();
            }
            catch
            {
            }

            if ((OldActiveControl is TControl) && ((TControl)(OldActiveControl)).Visible && ((TControl)(OldActiveControl)).Enabled)
                ActiveControl = OldActiveControl;

            if (Modified)
            {
                int Confirmed;
                if (ConfirmCancel)
                    Confirmed = Forms.Application.MessageBox("Save changes to component?", "Confirm", MB_ICONQUESTION | MB_YESNOCANCEL);
                else
                    Confirmed = IDNO;

                if (Confirmed == IDYES)
                {
                    if (ModalResult != TModalResult.mrYesToAll)
                        ModalResult = TModalResult.mrOk;
                    DoSave();
                    Modified = false;
                    CanClose = true;
                }
                else
                    if (Confirmed == IDNO)
                    {
                        CanClose = true;
                        if (ModalResult != TModalResult.mrYesToAll)
                            ModalResult = TModalResult.mrCancel;
                    }
                    else
                    {
                        CanClose = false;
                    }
            }
            else
                CanClose = true;
        }

        /// <summary>
        /// Char 27 is Escape. The key is zeroed after Close so no other handler sees it.
        /// </summary>
        public void FormKeyPress(object Sender, ref char Key)
        {
            if (Key == 27)
            {
                Close();
                Key = '\0';
            }
        }

        /// <summary>
        /// Disposed_ makes repeated calls harmless. The handler is restored when one was saved, or
        /// when the current handler still belongs to this form; in the second case a null saved
        /// value clears OnMessage.
        /// </summary>
        public override void Destroy()
        {
            if (!Disposed_)
            {
                if ((OldMessageProcessing != null) || ((Forms.Application.OnMessage != null) && (Forms.Application.OnMessage.Target == this)))
                    Forms.Application.OnMessage = OldMessageProcessing;

                base.Destroy();
                Disposed_ = true;
            }
        }

        internal void SetConfirmCancel([In] bool Value)
        {
            FConfirmCancel = Value;
        }
        /// <summary>
        /// When the form is deactivated (Active is 0), the active SQL editor frame, if DBTools
        /// reports one, becomes ActiveControl, so focus returns to it on reactivation.
        /// </summary>
        [MessageMethod(WM_ACTIVATE)]
        public virtual void WMActivate(ref TWMActivate Message)
        {
            if (Message.Active == 0)
            {
                TWinControl ActiveDACSqlEditorFrame = DBToolsClient.DBTools.GetActiveDACSqlEditorFrame();
                if (ActiveDACSqlEditorFrame != null)
                    ActiveControl = ActiveDACSqlEditorFrame;
            }
            base.WMActivate(ref Message);
        }
        protected internal virtual bool GetModified()
        {
            bool result = FModified;
            return result;
        }
        protected internal virtual void SetModified(bool Value)
        {
            FModified = Value;
        }
        /// <summary>
        /// Memos are collected first and then each one is replaced with a TDAMemo in a separate
        /// pass. A null array means no plain TMemo was found.
        /// </summary>
        protected internal void ReplaceMemos()
        {
            TReplaceMemoProcData proc_data = new TReplaceMemoProcData();

            ReplaceMemosProc(ref proc_data, this);

            if (proc_data.MemoArr != null)
                for (int S = 0; S < proc_data.MemoArr.Length; S++)
                    CREditor.ReplaceControl(ref proc_data.MemoArr[S], typeof(TDAMemo));
        }
        /// <summary>
        /// Modified is reset first. Caption and memo replacement are skipped only for a
        /// TDAParamValueEditor with no component. Example: Query1 owned by Form1 gives the caption
        /// "Form1.Query1"; with no owner the caption is just "Query1".
        /// </summary>
        protected internal virtual void DoInit()
        {
            Modified = false;
            if ((Component != null) || (!(this is TDAParamValueEditor)))
            {
                if (TComponentHelper.get_Owner(Component) != null)
                    this.Caption = TComponentHelper.get_Name(TComponentHelper.get_Owner(Component)) + "." + TComponentHelper.get_Name(Component);
                else
                    this.Caption = TComponentHelper.get_Name(Component);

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
        /// <summary>
        /// An open combo drop-down is closed first. Clearing ActiveControl triggers the control's
        /// exit handling; if focus stays put, the exit was refused and Abort raises EAbort. Focus
        /// then goes to the nearest visible and enabled ancestor, or to none.
        /// </summary>
        protected internal virtual void ExitActiveControl()
        {
            TWinControl OldActiveControl = ActiveControl;

            if (OldActiveControl is TComboBox)
                ((TComboBox)OldActiveControl).DroppedDown = false;

            ActiveControl = null;
            if (ActiveControl != null)
                SysUtils.Abort();

            TWinControl c = OldActiveControl;
            while ((c != null) && ((!(c.Visible)) || (!(c.Enabled))))
                c = c.Parent;

            ActiveControl = c;
        }
        protected internal virtual void SaveControlData()
        {
            ExitActiveControl();
        }
        /// <summary>
        /// Nothing is written, and false is returned, for a dialog whose position was
        /// screen-centred. Size and the maximized and minimized flags are written only for sizeable
        /// borders, width and height only in the normal state, and Left and Top only when the form
        /// is not centred and is in the normal state.
        /// </summary>
        protected internal virtual bool SaveState()
        {
            TRegistry reg = null;
            bool result = false;
            if ((BorderStyle != TFormBorderStyle.bsDialog) || (FOldPosition != TPosition.poScreenCenter))
            {
                reg = new TRegistry();
                try
                {
                    reg.OpenKey(this.KeyPath() + "\\" + FolderName, true);
                    TFormBorderStyle Temp1 = BorderStyle;
                    if ((Temp1 == TFormBorderStyle.bsSizeable) || (Temp1 == TFormBorderStyle.bsSizeToolWin))
                    {
                        reg.WriteBool("Maximized", WindowState == TWindowState.wsMaximized);
                        reg.WriteBool("Minimized", WindowState == TWindowState.wsMinimized);
                        if (WindowState == TWindowState.wsNormal)
                        {
                            reg.WriteInteger("Width", Width);
                            reg.WriteInteger("Height", Height);
                        }
                    }
                    if ((FOldPosition != TPosition.poScreenCenter) && (WindowState == TWindowState.wsNormal))
                    {
                        reg.WriteInteger("Left", Left);
                        reg.WriteInteger("Top", Top);
                    }
                    result = true;
                }
                finally
                {
                    reg.Free();
                }
            }
            else
                result = false;
            return result;
        }
        /// <summary>
        /// Returns whether the registry key existed. Each value is applied only if it is present.
        /// When the key is missing, the form is centred by hand; for example, a 1920-wide screen
        /// and a 600-wide form give Left = 660. FOldPosition is recorded last, for SaveState to
        /// use.
        /// </summary>
        protected internal virtual bool LoadState()
        {
            bool Result = false;
            TRegistry reg = new TRegistry();
            try
            {
                Result = reg.OpenKey(this.KeyPath() + "\\" + FolderName, false);
                if (Result)
                {
                    if (Position != TPosition.poScreenCenter)
                    {
                        if (reg.ValueExists("Left"))
                            Left = reg.ReadInteger("Left");
                        if (reg.ValueExists("Top"))
                            Top = reg.ReadInteger("Top");
                    }
                    TFormBorderStyle Temp1 = BorderStyle;
                    if ((Temp1 == TFormBorderStyle.bsSizeable) || (Temp1 == TFormBorderStyle.bsSizeToolWin))
                    {
                        if (reg.ValueExists("Width"))
                            Width = reg.ReadInteger("Width");
                        if (reg.ValueExists("Height"))
                            Height = reg.ReadInteger("Height");

                        if (reg.ValueExists("Maximized") && reg.ReadBool("Maximized"))
                            WindowState = TWindowState.wsMaximized;
                        else
                            WindowState = TWindowState.wsNormal;
                    }
                    if (reg.ValueExists("Visible") && reg.ReadBool("Visible"))
                    {
                        Show();
                        this.Update();
                    }
                }
                else
                {
                    Left = (Forms.Screen.Width - Width) / 2;
                    Top = (Forms.Screen.Height - Height) / 2;
                }
            }
            finally
            {
                reg.Free();
            }
            FOldPosition = base.Position;
            return Result;
        }
        protected internal virtual Component GetComponent()
        {
            Component result = null;
            return result;
        }
        protected internal virtual void SetComponent(Component Value)
        {
        }
        protected internal virtual Component GetLocalComponent()
        {
            Component result = null;
            return result;
        }
        /// <summary>
        /// For a project name P this gives \SOFTWARE\JallaRel\P\Editors, and LoadState and
        /// SaveState append FolderName to it.
        /// </summary>
        protected internal string KeyPath()
        {
            string result = "\\SOFTWARE\\JallaRel\\" + CRDesignUtilsClass.GetProjectName() + "\\Editors";
            return result;
        }
        /// <summary>
        /// Whenever the active state changes, a SQL editor frame that is the active control gets
        /// keyboard focus back explicitly.
        /// </summary>
        protected internal override void ActiveChanged()
        {
            base.ActiveChanged();
            if (ActiveControl is TCustomDACSqlEditorFrame)
                ActiveControl.SetFocus();
        }
        /// <summary>
        /// Both accessors go through virtual methods, so a subclass can derive the flag from its
        /// own state.
        /// </summary>
        protected internal bool Modified
        {
            get
            {
                bool result = GetModified();
                return result;
            }
            set
            {
                SetModified(value);
            }
        }

        /// <summary>
        /// The type must match TMemo exactly, so subclasses such as TDAMemo are skipped. The walk
        /// recurses only into TFrame children, and the array grows by one element per match.
        /// </summary>
        private static void ReplaceMemosProc(ref TReplaceMemoProcData proc_data, Component AComponent)
        {
            int count = TComponentHelper.get_ComponentCount(AComponent);
            for (int i = 0; i < count; i++)
            {
                Component c = TComponentHelper.get_Components(AComponent, i);
                if (c.GetType() == typeof(TMemo))
                {
                    Array.Resize(ref proc_data.MemoArr, (proc_data.MemoArr != null ? proc_data.MemoArr.Length : 0) + 1);
                    proc_data.MemoArr[proc_data.MemoArr.Length - 1] = c as TMemo;
                }
                else
                    if (c is TFrame)
                        ReplaceMemosProc(ref proc_data, c);
            }
        }

        /// <summary>
        /// Returns false for the keys the form handles itself: Alt+F4, plain Esc, Alt+letter, and
        /// Tab or Ctrl+Tab. The shift value is rebuilt from the live key state; for example,
        /// Ctrl+Alt gives 0xC000, which matches no rule, so true is returned. Keys with the high
        /// byte already set always return true.
        /// </summary>
        private static bool NotFormShortCut(ushort Key)
        {
            if ((Key & 0xFF00) == 0)
            {
                ushort Shift;
                if (Windows.GetKeyState(VK_CONTROL) < 0)
                    Shift = scCtrl;
                else
                    Shift = 0;
                if (Windows.GetKeyState(VK_MENU) < 0)
                    Shift = (ushort)(Shift + scAlt);

                if ((Key == VK_F4 && Shift == scAlt)
                    || (Key == VK_ESCAPE && Shift == 0)
                    || (Key >= 'A' && Key <= 'Z' && Shift == scAlt)
                    || (Key == VK_TAB && (Shift == scCtrl || Shift == 0)))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// FolderName is the runtime class name, so each editor subclass stores its state under its
        /// own subkey. ConfirmCancel defaults to true, so closing with unsaved changes asks the
        /// user.
        /// </summary>
        public TCREditorForm(Component Owner, TCRDesignUtilsClass CRDesignUtilsClass) : base(Owner)
        {
            FCRDesignUtilsClass = CRDesignUtilsClass;
            FolderName = ClassName(GetType());
            ConfirmCancel = true;
        }

        #region Properties

        [Browsable(false)]
        public bool ConfirmCancel
        {
            get
            {
                bool result = FConfirmCancel;
                return result;
            }
            [param: In]
            set
            {
                SetConfirmCancel(value);
            }
        }
        [Browsable(false)]
        public TCRDesignUtilsClass CRDesignUtilsClass
        {
            get
            {
                TCRDesignUtilsClass result = FCRDesignUtilsClass;
                return result;
            }
        }
        /// <summary>
        /// Routed through virtual accessors; in the base form the getter returns null and the
        /// setter ignores the value.
        /// </summary>
        [Browsable(false)]
        public Component Component
        {
            get
            {
                Component result = GetComponent();
                return result;
            }
            set
            {
                SetComponent(value);
            }
        }
        [Browsable(false)]
        public Component LocalComponent
        {
            get
            {
                Component result = GetLocalComponent();
                return result;
            }
        }
        [Browsable(false)]
        public string InitialProperty
        {
            get
            {
                string result = FInitialProperty;
                return result;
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
                bool result = FOldCreateOrder;
                return result;
            }
            set
            {
                FOldCreateOrder = value;
            }
        }
        #endregion
    }

}
