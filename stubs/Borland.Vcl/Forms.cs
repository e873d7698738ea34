// Stands in for the VCL for .NET Controls, Forms, StdCtrls, ExtCtrls, ComCtrls, Grids, Graphics and Dialogs units
// (Borland.Vcl.dll), built on Windows Forms: each VCL control owns a Windows Forms control and maps its properties on it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using WF = System.Windows.Forms;
using Borland.Delphi;

namespace Borland.Vcl
{
    public enum TAlign { alNone, alTop, alBottom, alLeft, alRight, alClient, alCustom }
    /// <summary>A modal result: an integer with the mr* names (0 means none).</summary>
    public struct TModalResult
    {
        public readonly int Value;
        public TModalResult(int v) { Value = v; }
        public static readonly TModalResult mrOK = 1;
        public static readonly TModalResult mrNone = 0, mrOk = 1, mrCancel = 2, mrAbort = 3, mrRetry = 4, mrIgnore = 5, mrYes = 6, mrNo = 7, mrAll = 8, mrNoToAll = 9, mrYesToAll = 10;
        public static implicit operator int(TModalResult m) => m.Value;
        public static implicit operator TModalResult(int v) => new TModalResult(v);
        public static bool operator ==(TModalResult a, TModalResult b) => a.Value == b.Value;
        public static bool operator !=(TModalResult a, TModalResult b) => a.Value != b.Value;
        public override bool Equals(object o) => o is TModalResult m && m.Value == Value;
        public override int GetHashCode() => Value;
    }
    public enum TCursor : short { crDefault = 0, crArrow = -2, crIBeam = -4, crHourGlass = -11, crSQLWait = -17, crHandPoint = -21 }
    public enum TColor { clBlack = 0, clMaroon = 0x80, clGreen = 0x8000, clNavy = 0x800000, clGray = 0x808080, clRed = 0xFF, clBlue = 0xFF0000, clYellow = 0xFFFF, clLime = 0xFF00, clSilver = 0xC0C0C0, clWhite = 0xFFFFFF,
        clBtnFace = unchecked((int)0xFF00000F), clWindow = unchecked((int)0xFF000005), clWindowText = unchecked((int)0xFF000008), clNone = 0x1FFFFFFF }
    [Flags] public enum TFontStyles { fsBold = 1, fsItalic = 2, fsUnderline = 4, fsStrikeOut = 8 }
    public enum TFontStyle { fsBold, fsItalic, fsUnderline, fsStrikeOut }
    public enum TBevelCut { bvNone, bvLowered, bvRaised, bvSpace }
    public enum TFormBorderStyle { bsNone, bsSingle, bsSizeable, bsDialog, bsToolWindow, bsSizeToolWin }
    public enum TPosition { poDesigned, poDefault, poDefaultPosOnly, poDefaultSizeOnly, poScreenCenter, poDesktopCenter, poMainFormCenter, poOwnerFormCenter }
    public enum TComboBoxStyle { csDropDown, csSimple, csDropDownList, csOwnerDrawFixed, csOwnerDrawVariable }
    public enum TScrollStyle { ssNone, ssHorizontal, ssVertical, ssBoth }
    [Flags] public enum TShiftState { ssShift = 1, ssAlt = 2, ssCtrl = 4, ssLeft = 8, ssRight = 16, ssMiddle = 32, ssDouble = 64 }
    public enum TMsgDlgType { mtWarning, mtError, mtInformation, mtConfirmation, mtCustom }
    [Flags] public enum TMsgDlgButtons { mbYes = 1, mbNo = 2, mbOK = 4, mbCancel = 8, mbAbort = 16, mbRetry = 32, mbIgnore = 64, mbAll = 128, mbNoToAll = 256, mbYesToAll = 512, mbHelp = 1024 }
    public delegate void TKeyEvent(object Sender, ref ushort Key, TShiftState Shift);
    public delegate void TKeyPressEvent(object Sender, ref char Key);
    public delegate void TMouseMoveEvent(object Sender, TShiftState Shift, int X, int Y);
    public delegate void TCloseEvent(object Sender, ref TCloseAction Action);
    public delegate void TCloseQueryEvent(object Sender, ref bool CanClose);
    public delegate void TTabChangingEvent(object Sender, ref bool AllowChange);
    public enum TWindowState { wsNormal, wsMinimized, wsMaximized }
    [Flags] public enum TAnchors { akLeft = 1, akTop = 2, akRight = 4, akBottom = 8 }
    public enum TBrushStyle { bsSolid, bsClear, bsHorizontal, bsVertical, bsFDiagonal, bsBDiagonal, bsCross, bsDiagCross }
    public class TBrush : TPersistent { public TColor Color { get; set; } = TColor.clWhite; public TBrushStyle Style { get; set; } }
    public class TPen : TPersistent { public TColor Color { get; set; } = TColor.clBlack; public int Width { get; set; } = 1; }
    public enum TCloseAction { caNone, caHide, caFree, caMinimize }

    public class TFont : TPersistent
    {
        public string Name { get; set; } = "Tahoma";
        public int Size { get; set; } = 8;
        public TFontStyles Style { get; set; }
        public TColor Color { get; set; } = TColor.clWindowText;
        public byte Charset { get; set; } = 1;
        public event Action Changed;
        internal void Change() => Changed?.Invoke();
        internal System.Drawing.Font ToFont() => new System.Drawing.Font(Name, Size, (System.Drawing.FontStyle)(int)Style);
        public override void Assign(MarshalByRefObject Source)
        {
            if (Source is TFont f) { Name = f.Name; Size = f.Size; Style = f.Style; Color = f.Color; Charset = f.Charset; Change(); }
            else base.Assign(Source);
        }
    }
    public class TBitmap : TPersistent
    {
        public System.Drawing.Bitmap Image { get; set; }
        public int Width => Image?.Width ?? 0;
        public int Height => Image?.Height ?? 0;
        public void LoadFromFile(string FileName) => Image = new System.Drawing.Bitmap(FileName);
        public IntPtr Handle { get => Image?.GetHbitmap() ?? IntPtr.Zero; set => Image = value == IntPtr.Zero ? null : System.Drawing.Image.FromHbitmap(value); }
        public IntPtr ReleaseHandle() { var h = Handle; Image = null; return h; }
        public override void Destroy() => Image?.Dispose();
    }
    public class TCanvas : TPersistent
    {
        public TFont Font { get; } = new TFont();
        /// <summary>Width of a text in pixels, in the canvas font.</summary>
        public int TextWidth(string Text) { using (var f = Font.ToFont()) return WF.TextRenderer.MeasureText(Text ?? "", f).Width; }
        /// <summary>Draws text clipped to a rectangle, when the canvas has a surface to draw on.</summary>
        public void TextRect(TRect Rect, int X, int Y, string Text)
        {
            if (Graphics == null) return;
            using (var f = Font.ToFont()) WF.TextRenderer.DrawText(Graphics, Text ?? "", f, new System.Drawing.Rectangle(X, Y, Rect.Right - X, Rect.Bottom - Y), System.Drawing.Color.Black);
        }
        public System.Drawing.Graphics Graphics { get; set; }
        public TBrush Brush { get; } = new TBrush();
        public TPen Pen { get; } = new TPen();
        public void TextOut(int X, int Y, string Text) { if (Graphics == null) return; using (var f = Font.ToFont()) WF.TextRenderer.DrawText(Graphics, Text ?? "", f, new System.Drawing.Point(X, Y), System.Drawing.Color.Black); }
        public void FillRect(TRect Rect) { if (Graphics == null) return; using (var b = new System.Drawing.SolidBrush(System.Drawing.ColorTranslator.FromWin32((int)Brush.Color & 0xFFFFFF))) Graphics.FillRectangle(b, Rect.Left, Rect.Top, Rect.Right - Rect.Left, Rect.Bottom - Rect.Top); }
        public int TextHeight(string Text) { using (var f = Font.ToFont()) return WF.TextRenderer.MeasureText(Text ?? "", f).Height; }
    }

    /// <summary>A VCL control over a Windows Forms control.</summary>
    public class TControl : TComponent
    {
        protected internal WF.Control FControl;
        TWinControl parent; TFont font; TAlign align;
        internal static readonly System.Runtime.CompilerServices.ConditionalWeakTable<WF.Control, TControl> Owners = new System.Runtime.CompilerServices.ConditionalWeakTable<WF.Control, TControl>();
        public TControl(Component AOwner) : base(AOwner) { FControl = CreateNative(); Owners.Add(FControl, this); FControl.Click += (s, e) => Click(); FControl.DoubleClick += (s, e) => OnDblClick?.Invoke(this);
            FControl.MouseMove += (s, e) => OnMouseMove?.Invoke(this, (e.Button == WF.MouseButtons.Left ? TShiftState.ssLeft : 0) | (e.Button == WF.MouseButtons.Right ? TShiftState.ssRight : 0), e.X, e.Y); }
        protected internal virtual WF.Control CreateNative() => new WF.Control();
        public WF.Control NativeControl => FControl;
        protected internal override void SetName(string NewName) { base.SetName(NewName); FControl.Name = NewName ?? ""; }
        public TWinControl Parent { get => parent; set { parent = value; FControl.Parent = value?.FControl; KeepAlignOrder(); } }
        public virtual string Caption { get => FControl.Text; set => FControl.Text = value ?? ""; }
        public virtual string Text { get => FControl.Text; set => FControl.Text = value ?? ""; }
        public int Left { get => FControl.Left; set => FControl.Left = value; }
        public int Top { get => FControl.Top; set => FControl.Top = value; }
        public int Width { get => FControl.Width; set => FControl.Width = value; }
        public int Height { get => FControl.Height; set => FControl.Height = value; }
        public int ClientWidth { get => FControl.ClientSize.Width; set => FControl.ClientSize = new System.Drawing.Size(value, FControl.ClientSize.Height); }
        public int ClientHeight { get => FControl.ClientSize.Height; set => FControl.ClientSize = new System.Drawing.Size(FControl.ClientSize.Width, value); }
        public bool Visible { get => FControl.Visible; set => FControl.Visible = value; }
        public bool Enabled { get => FControl.Enabled; set => FControl.Enabled = value; }
        public string Hint { get; set; } = "";
        public bool ShowHint { get; set; }
        public TCursor Cursor { get; set; }
        public TColor Color { get; set; } = TColor.clBtnFace;
        public bool ParentFont { get; set; } = true;
        public TFont Font { get { if (font == null) { font = new TFont(); font.Changed += () => FControl.Font = font.ToFont(); } return font; } set => Font.Assign(value); }
        public TAlign Align
        {
            get => align;
            set { align = value; FControl.Dock = value == TAlign.alTop ? WF.DockStyle.Top : value == TAlign.alBottom ? WF.DockStyle.Bottom : value == TAlign.alLeft ? WF.DockStyle.Left : value == TAlign.alRight ? WF.DockStyle.Right : value == TAlign.alClient ? WF.DockStyle.Fill : WF.DockStyle.None; KeepAlignOrder(); }
        }
        /// <summary>
        /// Places an aligned control among its aligned siblings as the VCL aligns them: top and bottom first, then left
        /// and right, then the client, each kind in the order the controls came. Windows Forms docks from the last child
        /// to the first, so the docking order is kept in reverse at the end of the parent's list.
        /// </summary>
        void KeepAlignOrder()
        {
            var Parent = FControl.Parent;
            if (Parent == null || FControl.Dock == WF.DockStyle.None) return;
            int Rank(WF.Control c) => c.Dock == WF.DockStyle.Fill ? 2 : c.Dock == WF.DockStyle.Left || c.Dock == WF.DockStyle.Right ? 1 : 0;
            var Order = new List<WF.Control>();
            for (int i = Parent.Controls.Count - 1; i >= 0; i--)
                if (Parent.Controls[i] != FControl && Parent.Controls[i].Dock != WF.DockStyle.None) Order.Add(Parent.Controls[i]);
            Order.Insert(Order.FindLastIndex(c => Rank(c) <= Rank(FControl)) + 1, FControl);
            for (int i = 0; i < Order.Count; i++)
                Parent.Controls.SetChildIndex(Order[i], Parent.Controls.Count - 1 - i);
        }
        public TNotifyEvent OnClick, OnDblClick;
        public TMouseMoveEvent OnMouseMove;
        protected internal virtual void Click() => OnClick?.Invoke(this);
        TSizeConstraints constraints;
        public TSizeConstraints Constraints => constraints ??= new TSizeConstraints(FControl);
        public int HelpContext { get; set; }
        TAnchors anchors = TAnchors.akLeft | TAnchors.akTop;
        /// <summary>The parent's edges the control keeps its distance to as the parent is resized (an aligned control follows its Align).</summary>
        public TAnchors Anchors
        {
            get => anchors;
            set { anchors = value; if (align == TAlign.alNone) FControl.Anchor = (value.HasFlag(TAnchors.akLeft) ? WF.AnchorStyles.Left : 0) | (value.HasFlag(TAnchors.akTop) ? WF.AnchorStyles.Top : 0) | (value.HasFlag(TAnchors.akRight) ? WF.AnchorStyles.Right : 0) | (value.HasFlag(TAnchors.akBottom) ? WF.AnchorStyles.Bottom : 0); }
        }
        public TRect BoundsRect { get => new TRect(Left, Top, Left + Width, Top + Height); set => FControl.SetBounds(value.Left, value.Top, value.Right - value.Left, value.Bottom - value.Top); }
        public TPoint ClientToScreen(TPoint Point) { var p = FControl.PointToScreen(new System.Drawing.Point(Point.X, Point.Y)); return new TPoint(p.X, p.Y); }
        public TPoint ScreenToClient(TPoint Point) { var p = FControl.PointToClient(new System.Drawing.Point(Point.X, Point.Y)); return new TPoint(p.X, p.Y); }
        public virtual void Update() => FControl.Update();
        public void Repaint() => FControl.Refresh();
        public void Invalidate() => FControl.Invalidate();
        public void Show() => Visible = true;
        public void Hide() => Visible = false;
        public void Refresh() => FControl.Refresh();
        public void BringToFront() => FControl.BringToFront();
        public override bool HasParent() => true;
        public override Component GetParentComponent() => parent;
        public override void SetParentComponent(Component Value) => Parent = Value as TWinControl;
        public static string ClassName(TClass Self) => TObjectHelper.ClassName(Self);
        public static Type ClassInfo(TClass Self) => TObjectHelper.ClassInfo(Self);
        public override void Destroy() { FControl.Dispose(); base.Destroy(); }
        public class __n4ca8c4fc9c8d6b046098b255 : __na21253d601aa31a4612b438b
        {
            public static __n4ca8c4fc9c8d6b046098b255 __nb235c1e93c71e7796b98d39c = new __n4ca8c4fc9c8d6b046098b255();
            public __n4ca8c4fc9c8d6b046098b255() : base(typeof(TControl)) { }
            public __n4ca8c4fc9c8d6b046098b255(Type t) : base(t) { }
            public virtual object __n44d8890f883820620ec58307(Component AOwner) => Activator.CreateInstance(InstanceType(), AOwner);
        }
    }
    public class TGraphicControl : TControl { public TGraphicControl(Component AOwner) : base(AOwner) { } public TCanvas Canvas { get; } = new TCanvas(); }
    public class TWinControl : TControl
    {
        public TWinControl(Component AOwner) : base(AOwner)
        {
            FControl.KeyPress += (s, e) => { var k = e.KeyChar; KeyPress(ref k); if (k == '\0') e.Handled = true; else e.KeyChar = k; };
            FControl.KeyDown += (s, e) => { var k = (ushort)e.KeyCode; KeyDown(ref k, (e.Shift ? TShiftState.ssShift : 0) | (e.Alt ? TShiftState.ssAlt : 0) | (e.Control ? TShiftState.ssCtrl : 0)); if (k == 0) e.Handled = true; };
        }
        public TKeyPressEvent OnKeyPress;
        protected internal virtual void KeyDown(ref ushort Key, TShiftState Shift) { if (OnKeyDown != null) OnKeyDown(this, ref Key, Shift); }
        protected internal virtual void KeyPress(ref char Key) { if (OnKeyPress != null) OnKeyPress(this, ref Key); }
        public IntPtr Handle => FControl.Handle;
        public bool HandleAllocated() => FControl.IsHandleCreated;
        public int ControlCount => FControl.Controls.Count;
        public TControl get_Controls(int Index) => TControl.Owners.TryGetValue(FControl.Controls[Index], out var c) ? c : null;
        public bool TabStop { get => FControl.TabStop; set => FControl.TabStop = value; }
        public int TabOrder { get => FControl.TabIndex; set => FControl.TabIndex = value; }
        public bool Focused() => FControl.Focused;
        public bool CanFocus() => FControl.CanFocus;
        public virtual void SetFocus() => FControl.Focus();
        public TBevelCut BevelInner { get; set; }
        public class __n5ba6374a88a2a02f3be7817a : TControl.__n4ca8c4fc9c8d6b046098b255
        {
            public static new __n5ba6374a88a2a02f3be7817a __nb235c1e93c71e7796b98d39c = new __n5ba6374a88a2a02f3be7817a();
            public __n5ba6374a88a2a02f3be7817a() : base(typeof(TWinControl)) { }
            public __n5ba6374a88a2a02f3be7817a(Type t) : base(t) { }
        }
        public TBevelCut BevelOuter { get; set; }
        public TNotifyEvent OnEnter, OnExit;
        public TKeyEvent OnKeyDown;
    }
    public class TCustomControl : TWinControl { public TCustomControl(Component AOwner) : base(AOwner) { } public TCanvas Canvas { get; } = new TCanvas(); }

    /// <summary>A form: a Windows Forms Form shown modeless or modal.</summary>
    public class TCustomForm : TWinControl
    {
        // The form-creation mode / border style argument of the (owner, dummy, mode) constructor, under each name the parts give it.
        public enum __n0be0df517a220723ab663310 { fsNormal, fsMDIChild, fsMDIForm, fsStayOnTop, bsNone = 0, bsSingle, bsSizeable, bsDialog, bsToolWindow, bsSizeToolWin }
        public enum __n42ae3995bb5a27f8201ec102 { fsNormal, fsMDIChild, fsMDIForm, fsStayOnTop, bsNone = 0, bsSingle, bsSizeable, bsDialog, bsToolWindow, bsSizeToolWin }
        public enum FormStyleKind { fsNormal, fsMDIChild, fsMDIForm, fsStayOnTop, bsNone = 0, bsSingle, bsSizeable, bsDialog, bsToolWindow, bsSizeToolWin }
        public enum CreateMode { fsNormal, fsMDIChild, fsMDIForm, fsStayOnTop, bsNone = 0, bsSingle, bsSizeable, bsDialog, bsToolWindow, bsSizeToolWin }
        public enum TBorderStyle { fsNormal, fsMDIChild, fsMDIForm, fsStayOnTop, bsNone = 0, bsSingle, bsSizeable, bsDialog, bsToolWindow, bsSizeToolWin }
        public enum __BorderStyleDefault { fsNormal, fsMDIChild, fsMDIForm, fsStayOnTop, bsNone = 0, bsSingle, bsSizeable, bsDialog, bsToolWindow, bsSizeToolWin }
        public enum TCreateNew { fsNormal, fsMDIChild, fsMDIForm, fsStayOnTop, bsNone = 0, bsSingle, bsSizeable, bsDialog, bsToolWindow, bsSizeToolWin }
        public enum TCreateMode { fsNormal, fsMDIChild, fsMDIForm, fsStayOnTop, bsNone = 0, bsSingle, bsSizeable, bsDialog, bsToolWindow, bsSizeToolWin, cmNormal = 0 }
        public enum TFormStyle { fsNormal, fsMDIChild, fsMDIForm, fsStayOnTop, bsNone = 0, bsSingle, bsSizeable, bsDialog, bsToolWindow, bsSizeToolWin }
        public enum TCreateNewKind { fsNormal, fsMDIChild, fsMDIForm, fsStayOnTop, bsNone = 0, bsSingle, bsSizeable, bsDialog, bsToolWindow, bsSizeToolWin }
        public enum TCreateNewMarker { fsNormal, fsMDIChild, fsMDIForm, fsStayOnTop, bsNone = 0, bsSingle, bsSizeable, bsDialog, bsToolWindow, bsSizeToolWin }
        TModalResult modalResult;
        public TCustomForm() : this(null) { }
        public TCustomForm(Component AOwner) : base(AOwner) { Form.FormClosing += (s, e) => DoClosing(e); Form.Shown += (s, e) => OnShow?.Invoke(this); Form.VisibleChanged += (s, e) => { if (!Form.Visible) OnHide?.Invoke(this); }; }
        public TCloseQueryEvent OnCloseQuery;
        public TNotifyEvent OnHide;
        public TCustomForm(Component AOwner, int Dummy) : this(AOwner) { }
        public TCustomForm(Component AOwner, int Dummy, __n0be0df517a220723ab663310 Mode) : this(AOwner) { }
        public TCustomForm(Component AOwner, int Dummy, __n42ae3995bb5a27f8201ec102 Mode) : this(AOwner) { }
        public TCustomForm(Component AOwner, int Dummy, FormStyleKind Mode) : this(AOwner) { }
        public TCustomForm(Component AOwner, int Dummy, CreateMode Mode) : this(AOwner) { }
        public TCustomForm(Component AOwner, int Dummy, TBorderStyle Mode) : this(AOwner) { }
        public TCustomForm(Component AOwner, int Dummy, __BorderStyleDefault Mode) : this(AOwner) { }
        public TCustomForm(Component AOwner, int Dummy, TCreateNew Mode) : this(AOwner) { }
        public TCustomForm(Component AOwner, int Dummy, TCreateMode Mode) : this(AOwner) { }
        public TCustomForm(Component AOwner, int Dummy, TFormStyle Mode) : this(AOwner) { }
        public TCustomForm(Component AOwner, int Dummy, TCreateNewKind Mode) : this(AOwner) { }
        public TCustomForm(Component AOwner, int Dummy, TCreateNewMarker Mode) : this(AOwner) { }
        protected internal override WF.Control CreateNative() => new WF.Form { StartPosition = WF.FormStartPosition.CenterScreen };
        protected internal WF.Form Form => (WF.Form)FControl;
        public TNotifyEvent OnShow, OnCreate, OnDestroy, OnActivate;
        public TCloseEvent OnClose;
        public bool KeyPreview { get => Form.KeyPreview; set => Form.KeyPreview = value; }
        TWinControl activeControl;
        /// <summary>The focused control; moving the focus away runs the exit handler of the control that had it.</summary>
        public TWinControl ActiveControl
        {
            get => activeControl;
            set { var old = activeControl; activeControl = value; if (old != null && old != value) old.OnExit?.Invoke(old); }
        }
        public TPosition Position { get; set; } = TPosition.poScreenCenter;
        public TFormBorderStyle BorderStyle
        {
            get => (TFormBorderStyle)(int)Form.FormBorderStyle;
            set => Form.FormBorderStyle = value == TFormBorderStyle.bsNone ? WF.FormBorderStyle.None : value == TFormBorderStyle.bsDialog ? WF.FormBorderStyle.FixedDialog : value == TFormBorderStyle.bsSingle ? WF.FormBorderStyle.FixedSingle : value == TFormBorderStyle.bsToolWindow ? WF.FormBorderStyle.FixedToolWindow : value == TFormBorderStyle.bsSizeToolWin ? WF.FormBorderStyle.SizableToolWindow : WF.FormBorderStyle.Sizable;
        }
        /// <summary>Setting a result other than mrNone closes a modal form.</summary>
        public TModalResult ModalResult
        {
            get => modalResult;
            set { modalResult = value; if (value != TModalResult.mrNone && Form.Modal) Form.DialogResult = value == TModalResult.mrCancel ? WF.DialogResult.Cancel : WF.DialogResult.OK; }
        }
        public TWindowState WindowState { get => (TWindowState)(int)Form.WindowState; set => Form.WindowState = (WF.FormWindowState)(int)value; }
        protected internal virtual void WMActivate(ref TMessage Message) { }
        protected internal virtual void WMActivate(ref TWMActivate Message) { }
        protected internal virtual void ActiveChanged() { }
        public void InsertControl(TControl AControl) => AControl.Parent = this;
        public void RemoveControl(TControl AControl) { if (AControl.Parent == this) AControl.Parent = null; }
        /// <summary>Shows the form modally and returns its ModalResult.</summary>
        public virtual TModalResult ShowModal()
        {
            modalResult = TModalResult.mrNone;
            if (ActiveControl != null) Form.ActiveControl = ActiveControl.FControl;
            Form.ShowDialog();
            if (modalResult == TModalResult.mrNone) modalResult = TModalResult.mrCancel;
            return modalResult;
        }
        void DoClosing(WF.FormClosingEventArgs e)
        {
            // OnCloseQuery may refuse the close before OnClose is asked.
            bool canClose = true;
            OnCloseQuery?.Invoke(this, ref canClose);
            if (!canClose) { e.Cancel = true; return; }
            var action = TCloseAction.caHide;
            OnClose?.Invoke(this, ref action);
            if (action == TCloseAction.caNone) e.Cancel = true;
        }
        public void Close() => Form.Close();
        public void Release() => Form.BeginInvoke((Action)Dispose);
        public class __n26bf162959209fe75a5608a7 : TControl.__n4ca8c4fc9c8d6b046098b255
        {
            public static new __n26bf162959209fe75a5608a7 __nb235c1e93c71e7796b98d39c = new __n26bf162959209fe75a5608a7();
            public __n26bf162959209fe75a5608a7() : base(typeof(TCustomForm)) { }
            public __n26bf162959209fe75a5608a7(Type t) : base(t) { }
            public virtual object __n031d950c2947446590b0e203(Component AOwner, int Dummy = 0, __n0be0df517a220723ab663310 AFormClass = default) =>
                Activator.CreateInstance(InstanceType(), AOwner, Dummy, AFormClass);
            public virtual object __n031d950c2947446590b0e203(Component AOwner, int Dummy, __n42ae3995bb5a27f8201ec102 Options) =>
                Activator.CreateInstance(InstanceType(), AOwner, Dummy, Options);
        }
    }
    /// <summary>Class of TForm: creates a form of the class it stands for.</summary>
    public class TFormClass : TCustomForm.__n26bf162959209fe75a5608a7
    {
        public TFormClass() : base(typeof(TForm)) { }
        public TFormClass(Type t) : base(t) { }
        public virtual object Create(Component AOwner) => __n44d8890f883820620ec58307(AOwner);
    }
    public class TForm : TCustomForm
    {
        public TForm(Component AOwner) : base(AOwner) { }
        public TForm(Component AOwner, int Dummy) : base(AOwner) { }
        public TForm(Component AOwner, int Dummy, __n0be0df517a220723ab663310 Mode) : base(AOwner, Dummy, Mode) { }
        public TForm(Component AOwner, int Dummy, __n42ae3995bb5a27f8201ec102 Mode) : base(AOwner, Dummy, Mode) { }
        public TForm(Component AOwner, int Dummy, FormStyleKind Mode) : base(AOwner, Dummy, Mode) { }
        public TForm(Component AOwner, int Dummy, CreateMode Mode) : base(AOwner, Dummy, Mode) { }
        public TForm(Component AOwner, int Dummy, TBorderStyle Mode) : base(AOwner, Dummy, Mode) { }
        public TForm(Component AOwner, int Dummy, __BorderStyleDefault Mode) : base(AOwner, Dummy, Mode) { }
        public TForm(Component AOwner, int Dummy, TCreateNew Mode) : base(AOwner, Dummy, Mode) { }
        public TForm(Component AOwner, int Dummy, TCreateMode Mode) : base(AOwner, Dummy, Mode) { }
        public TForm(Component AOwner, int Dummy, TFormStyle Mode) : base(AOwner, Dummy, Mode) { }
        public TForm(Component AOwner, int Dummy, TCreateNewKind Mode) : base(AOwner, Dummy, Mode) { }
        public TForm(Component AOwner, int Dummy, TCreateNewMarker Mode) : base(AOwner, Dummy, Mode) { }
        /// <summary>The form class reference: creates the form through its (owner) or (owner, dummy, style) constructor.</summary>
        public class __n5b1e0a34e8ae09a62a0eb5a3 : TFormClass
        {
            public static new __n5b1e0a34e8ae09a62a0eb5a3 __nb235c1e93c71e7796b98d39c = new __n5b1e0a34e8ae09a62a0eb5a3();
            public __n5b1e0a34e8ae09a62a0eb5a3() : base(typeof(TForm)) { }
            public __n5b1e0a34e8ae09a62a0eb5a3(Type t) : base(t) { }
        }
        public class _Class : __n5b1e0a34e8ae09a62a0eb5a3
        {
            public static _Class fContainer = new _Class();
            public _Class() : base(typeof(TForm)) { }
            public virtual object Create(Component AOwner, int Dummy, TBorderStyle _BorderStyle) => Activator.CreateInstance(InstanceType(), AOwner, Dummy, _BorderStyle);
        }
    }
    public class TFrame : TWinControl { public TFrame(Component AOwner) : base(AOwner) { } protected internal override WF.Control CreateNative() => new WF.UserControl(); }
    public class TScrollBox : TWinControl { public TScrollBox(Component AOwner) : base(AOwner) { } protected internal override WF.Control CreateNative() => new WF.Panel { AutoScroll = true }; }

    // ---- standard controls ----
    public class TCustomStaticText : TWinControl
    {
        public TCustomStaticText() : this(null) { }
        public TCustomStaticText(Component AOwner) : base(AOwner) { }
        protected internal override WF.Control CreateNative() => new WF.Label { AutoSize = true };
        public TAlignment Alignment { get; set; }
        public class __n099ba22332f3e4659fffb8bf : TControl.__n4ca8c4fc9c8d6b046098b255
        {
            public static new __n099ba22332f3e4659fffb8bf __nb235c1e93c71e7796b98d39c = new __n099ba22332f3e4659fffb8bf();
            public __n099ba22332f3e4659fffb8bf() : base(typeof(TCustomStaticText)) { }
        }
    }
    public class TStaticText : TCustomStaticText { public TStaticText(Component AOwner) : base(AOwner) { } }
    public class TLabel : TGraphicControl
    {
        public TLabel(Component AOwner) : base(AOwner) { }
        protected internal override WF.Control CreateNative() => new WF.Label { AutoSize = true };
        public TWinControl FocusControl { get; set; }
        public bool WordWrap { get; set; }
        public bool Transparent { get; set; }
        public bool AutoSize { get => ((WF.Label)FControl).AutoSize; set => ((WF.Label)FControl).AutoSize = value; }
        public TAlignment Alignment { get; set; }
    }
    public class TBevel : TGraphicControl { public TBevel(Component AOwner) : base(AOwner) { } protected internal override WF.Control CreateNative() => new WF.Label { BorderStyle = WF.BorderStyle.Fixed3D }; }
    public class TShape : TGraphicControl { public TShape(Component AOwner) : base(AOwner) { } public TBrush Brush { get; } = new TBrush(); public TPen Pen { get; } = new TPen(); }
    public class TIcon : TPersistent
    {
        public System.Drawing.Icon Icon { get; set; }
        public IntPtr Handle { get => Icon?.Handle ?? IntPtr.Zero; set => Icon = value == IntPtr.Zero ? null : System.Drawing.Icon.FromHandle(value); }
    }
    /// <summary>A picture: a bitmap or an icon.</summary>
    public class TPicture : TPersistent
    {
        public TBitmap Bitmap { get; } = new TBitmap();
        public TIcon Icon { get; } = new TIcon();
        public void LoadFromFile(string FileName) => Bitmap.LoadFromFile(FileName);
    }
    public class TImage : TGraphicControl
    {
        public TImage(Component AOwner) : base(AOwner) { }
        protected internal override WF.Control CreateNative() => new WF.PictureBox();
        public TPicture Picture { get; } = new TPicture();
    }
    public class TCustomEdit : TWinControl
    {
        public TCustomEdit(Component AOwner) : base(AOwner) { FControl.TextChanged += (s, e) => OnChange?.Invoke(this); }
        protected internal override WF.Control CreateNative() => new WF.TextBox();
        protected WF.TextBoxBase Box => (WF.TextBoxBase)FControl;
        public TNotifyEvent OnChange;
        public bool ReadOnly { get => Box.ReadOnly; set => Box.ReadOnly = value; }
        public int SelStart { get => Box.SelectionStart; set => Box.SelectionStart = value; }
        public int SelLength { get => Box.SelectionLength; set => Box.SelectionLength = value; }
        public string SelText { get => Box.SelectedText; set => Box.SelectedText = value ?? ""; }
        public int MaxLength { get => Box.MaxLength; set => Box.MaxLength = value <= 0 ? 32767 : value; }
        public char PasswordChar { get => (Box as WF.TextBox)?.PasswordChar ?? '\0'; set { if (Box is WF.TextBox t) t.PasswordChar = value; } }
        public void SelectAll() => Box.SelectAll();
        public void Clear() => Box.Clear();
    }
    public class TEdit : TCustomEdit { public TEdit(Component AOwner) : base(AOwner) { } }
    public class TCustomMemo : TCustomEdit
    {
        public TCustomMemo(Component AOwner) : base(AOwner) { Lines = new TControlStrings(() => ((WF.TextBox)FControl).Lines, v => ((WF.TextBox)FControl).Lines = v); }
        protected internal override WF.Control CreateNative() => new WF.TextBox { Multiline = true, AcceptsReturn = true };
        public TStrings Lines { get; }
        public bool WordWrap { get => ((WF.TextBox)FControl).WordWrap; set => ((WF.TextBox)FControl).WordWrap = value; }
        public TScrollStyle ScrollBars { get; set; }
    }
    public class TMemo : TCustomMemo
    {
        public TMemo(Component AOwner) : base(AOwner) { }
        public class __n89bab51e7b029a15624f0e55 : TControl.__n4ca8c4fc9c8d6b046098b255
        {
            public static new __n89bab51e7b029a15624f0e55 __nb235c1e93c71e7796b98d39c = new __n89bab51e7b029a15624f0e55();
            public __n89bab51e7b029a15624f0e55() : base(typeof(TMemo)) { }
        }
    }
    /// <summary>Lines of a multi-line text box as TStrings.</summary>
    public class TControlStrings : TStrings
    {
        readonly Func<string[]> get; readonly Action<string[]> set;
        public TControlStrings(Func<string[]> get, Action<string[]> set) { this.get = get; this.set = set; }
        List<string> L => new List<string>(get());
        public override int Count => get().Length;
        public override string Get(int Index) => get()[Index];
        public override void Put(int Index, string S) { var l = L; l[Index] = S; set(l.ToArray()); }
        public override void Insert(int Index, string S) { var l = L; l.Insert(Index, S); set(l.ToArray()); }
        public override void Delete(int Index) { var l = L; l.RemoveAt(Index); set(l.ToArray()); }
        public override void Clear() => set(new string[0]);
    }
    /// <summary>Items of a list or combo box as TStrings (with an object per item).</summary>
    public class TListStrings : TStrings
    {
        readonly IList items; readonly List<object> objects = new List<object>();
        public TListStrings(IList items) { this.items = items; }
        public override int Count => items.Count;
        public override string Get(int Index) => Convert.ToString(items[Index]);
        public override object GetObject(int Index) => objects[Index];
        public override void PutObject(int Index, object AObject) => objects[Index] = AObject;
        public override void Put(int Index, string S) => items[Index] = S;
        public override void Insert(int Index, string S) { items.Insert(Index, S ?? ""); objects.Insert(Index, null); }
        public override int Add(string S) { int i = items.Add(S ?? ""); objects.Insert(i, null); return i; }
        public override void Delete(int Index) { items.RemoveAt(Index); objects.RemoveAt(Index); }
        public override void Clear() { items.Clear(); objects.Clear(); }
    }
    public class TButtonControl : TWinControl { public TButtonControl(Component AOwner) : base(AOwner) { } }
    /// <summary>A push button; its ModalResult closes the modal form it is on.</summary>
    public class TButton : TButtonControl
    {
        public TButton(Component AOwner) : base(AOwner) { }
        protected internal override WF.Control CreateNative() => new WF.Button();
        public TModalResult ModalResult { get; set; }
        public bool Default { get; set; }
        public bool Cancel { get; set; }
        protected internal override void Click()
        {
            base.Click();
            if (ModalResult != TModalResult.mrNone) for (var p = Parent; p != null; p = p.Parent) if (p is TCustomForm f) { f.ModalResult = ModalResult; break; }
        }
    }
    public class TSpeedButton : TGraphicControl { public TSpeedButton(Component AOwner) : base(AOwner) { } protected internal override WF.Control CreateNative() => new WF.Button(); public bool Flat { get; set; } public bool Down { get; set; } public TBitmap Glyph { get; } = new TBitmap(); }
    public class TCheckBox : TButtonControl
    {
        public TCheckBox(Component AOwner) : base(AOwner) { }
        protected internal override WF.Control CreateNative() => new WF.CheckBox();
        public bool Checked { get => ((WF.CheckBox)FControl).Checked; set => ((WF.CheckBox)FControl).Checked = value; }
    }
    public class TRadioButton : TButtonControl
    {
        public TRadioButton(Component AOwner) : base(AOwner) { }
        protected internal override WF.Control CreateNative() => new WF.RadioButton();
        public bool Checked { get => ((WF.RadioButton)FControl).Checked; set => ((WF.RadioButton)FControl).Checked = value; }
    }
    public class TCustomComboBox : TWinControl
    {
        public TCustomComboBox(Component AOwner) : base(AOwner) { Items = new TListStrings(((WF.ComboBox)FControl).Items); FControl.TextChanged += (s, e) => OnChange?.Invoke(this); ((WF.ComboBox)FControl).DropDown += (s, e) => OnDropDown?.Invoke(this); }
        protected internal override WF.Control CreateNative() => new WF.ComboBox();
        public TStrings Items { get; }
        public void Clear() { Items.Clear(); FControl.Text = ""; }
        public bool DroppedDown { get => ((WF.ComboBox)FControl).DroppedDown; set => ((WF.ComboBox)FControl).DroppedDown = value; }
        public TNotifyEvent OnChange, OnDropDown;
        public void SelectAll() => ((WF.ComboBox)FControl).SelectAll();
        public int ItemIndex { get => ((WF.ComboBox)FControl).SelectedIndex; set => ((WF.ComboBox)FControl).SelectedIndex = value; }
        public int DropDownCount { get => ((WF.ComboBox)FControl).MaxDropDownItems; set => ((WF.ComboBox)FControl).MaxDropDownItems = Math.Max(1, value); }
        public bool Sorted { get => ((WF.ComboBox)FControl).Sorted; set => ((WF.ComboBox)FControl).Sorted = value; }
        public TComboBoxStyle Style { get => ((WF.ComboBox)FControl).DropDownStyle == WF.ComboBoxStyle.DropDownList ? TComboBoxStyle.csDropDownList : TComboBoxStyle.csDropDown; set => ((WF.ComboBox)FControl).DropDownStyle = value == TComboBoxStyle.csDropDownList ? WF.ComboBoxStyle.DropDownList : value == TComboBoxStyle.csSimple ? WF.ComboBoxStyle.Simple : WF.ComboBoxStyle.DropDown; }
    }
    public class TComboBox : TCustomComboBox { public TComboBox(Component AOwner) : base(AOwner) { } }
    public class TListBox : TCustomListBox { public TListBox(Component AOwner) : base(AOwner) { } }
    public class TCustomListBox : TWinControl
    {
        public TCustomListBox(Component AOwner) : base(AOwner) { Items = new TListStrings(((WF.ListBox)FControl).Items); }
        /// <summary>The item at a point of the list; past the last item -1 when Existing, else the item count.</summary>
        public int ItemAtPos(TPoint Pos, bool Existing) { int i = ((WF.ListBox)FControl).IndexFromPoint(Pos.X, Pos.Y); return i >= 0 || Existing ? i : Items.Count; }
        protected internal override WF.Control CreateNative() => new WF.ListBox();
        public TStrings Items { get; }
        public int ItemIndex { get => ((WF.ListBox)FControl).SelectedIndex; set => ((WF.ListBox)FControl).SelectedIndex = value; }
        public bool MultiSelect { get => ((WF.ListBox)FControl).SelectionMode != WF.SelectionMode.One; set => ((WF.ListBox)FControl).SelectionMode = value ? WF.SelectionMode.MultiExtended : WF.SelectionMode.One; }
        public bool get_Selected(int Index) => ((WF.ListBox)FControl).GetSelected(Index);
        public void set_Selected(int Index, bool Value) => ((WF.ListBox)FControl).SetSelected(Index, Value);
        public int SelCount => ((WF.ListBox)FControl).SelectedIndices.Count;
        public bool Sorted { get => ((WF.ListBox)FControl).Sorted; set => ((WF.ListBox)FControl).Sorted = value; }
        public TCanvas Canvas { get; } = new TCanvas();
    }
    public class TCustomPanel : TCustomControl { public TCustomPanel(Component AOwner) : base(AOwner) { } protected internal override WF.Control CreateNative() => new WF.Panel(); }
    public class TPanel : TCustomPanel { public TPanel(Component AOwner) : base(AOwner) { } }
    public class TGroupBox : TWinControl { public TGroupBox(Component AOwner) : base(AOwner) { } protected internal override WF.Control CreateNative() => new WF.GroupBox(); }
    public class TUpDown : TWinControl
    {
        public TUpDown(Component AOwner) : base(AOwner) { }
        protected internal override WF.Control CreateNative() => new WF.NumericUpDown();
        WF.NumericUpDown N => (WF.NumericUpDown)FControl;
        public int Min { get => (int)N.Minimum; set => N.Minimum = value; }
        public int Max { get => (int)N.Maximum; set => N.Maximum = value; }
        public int Position { get => (int)N.Value; set => N.Value = Math.Max(N.Minimum, Math.Min(N.Maximum, value)); }
        public TWinControl Associate { get; set; }
    }
    public class TPageControl : TWinControl
    {
        public TPageControl(Component AOwner) : base(AOwner)
        {
            var tabs = (WF.TabControl)FControl;
            tabs.Selecting += (s, e) => { if (syncing) return; bool allow = true; OnChanging?.Invoke(this, ref allow); e.Cancel = !allow; };
            tabs.SelectedIndexChanged += (s, e) => { if (syncing) return; activePage = TControl.Owners.TryGetValue(tabs.SelectedTab, out var c) ? c as TTabSheet : null; OnChange?.Invoke(this); };
        }
        protected internal override WF.Control CreateNative() => new WF.TabControl();
        TTabSheet activePage; bool syncing;
        /// <summary>The shown page; setting it from code selects the tab without the change events (as in the VCL).</summary>
        public TTabSheet ActivePage
        {
            get => activePage;
            set { activePage = value; syncing = true; try { if (value != null) ((WF.TabControl)FControl).SelectedTab = (WF.TabPage)value.FControl; } finally { syncing = false; } }
        }
        public TNotifyEvent OnChange;
        public TTabChangingEvent OnChanging;
        public int PageCount => ((WF.TabControl)FControl).TabPages.Count;
    }
    public class TTabSheet : TWinControl
    {
        public TTabSheet(Component AOwner) : base(AOwner) { }
        protected internal override WF.Control CreateNative() => new WF.TabPage();
        public bool TabVisible { get; set; } = true;
        public TPageControl PageControl { get => Parent as TPageControl; set => Parent = value; }
    }
    public enum TGridOption { goFixedVertLine, goFixedHorzLine, goVertLine, goHorzLine, goRangeSelect, goDrawFocusSelected, goRowSizing, goColSizing, goRowMoving, goColMoving, goEditing, goTabs, goRowSelect, goAlwaysShowEditor, goThumbTracking }
    [Flags] public enum TGridOptions { goFixedVertLine = 1, goFixedHorzLine = 2, goVertLine = 4, goHorzLine = 8, goRangeSelect = 16, goDrawFocusSelected = 32, goRowSizing = 64, goColSizing = 128, goRowMoving = 256, goColMoving = 512, goEditing = 1024, goTabs = 2048, goRowSelect = 4096, goAlwaysShowEditor = 8192, goThumbTracking = 16384 }
    /// <summary>A grid of strings (cells addressed [column, row]).</summary>
    public class TStringGrid : TCustomControl
    {
        readonly List<List<string>> rows = new List<List<string>>(); int colCount = 5;
        public TStringGrid(Component AOwner) : base(AOwner) { RowCount = 5; }
        protected internal override WF.Control CreateNative() => new WF.DataGridView { AllowUserToAddRows = false, RowHeadersVisible = false, ColumnHeadersVisible = false };
        public TGridOptions Options { get; set; }
        public int FixedRows { get; set; } = 1;
        public int FixedCols { get; set; } = 1;
        public int Row { get; set; }
        public int Col { get; set; }
        public int ColCount { get => colCount; set { colCount = value; foreach (var r in rows) Fit(r); } }
        public int RowCount { get => rows.Count; set { while (rows.Count < value) rows.Add(Fit(new List<string>())); while (rows.Count > value) rows.RemoveAt(rows.Count - 1); } }
        List<string> Fit(List<string> r) { while (r.Count < colCount) r.Add(""); while (r.Count > colCount) r.RemoveAt(r.Count - 1); return r; }
        public string get_Cells(int ACol, int ARow) => rows[ARow][ACol];
        public void set_Cells(int ACol, int ARow, string Value) => rows[ARow][ACol] = Value ?? "";
        public void set_Cells(int ACol, int ARow, object Value) => set_Cells(ACol, ARow, Value?.ToString());
        readonly Dictionary<int, int> widths = new Dictionary<int, int>();
        public int get_ColWidths(int Index) => widths.TryGetValue(Index, out var w) ? w : 64;
        public void set_ColWidths(int Index, int Value) => widths[Index] = Value;
        public int DefaultRowHeight { get; set; } = 24;
        /// <summary>The screen rectangle of a cell (from the column widths and the row height).</summary>
        public TRect CellRect(int ACol, int ARow) { int x = 0; for (int i = 0; i < ACol; i++) x += get_ColWidths(i) + 1; int y = ARow * (DefaultRowHeight + 1); return new TRect(x, y, x + get_ColWidths(ACol), y + DefaultRowHeight); }
    }
    public enum TItemChange { ctText, ctImage, ctState }
    [Flags] public enum TGridDrawState { gdSelected = 1, gdFocused = 2, gdFixed = 4 }
    public delegate void TLVChangeEvent(object Sender, TListItem Item, TItemChange Change);
    public class TListItem : TPersistent
    {
        public string Caption { get; set; } = "";
        public TStrings SubItems { get; } = new TStringList();
        public object Data { get; set; }
        public bool Selected { get; set; }
        public bool Checked { get; set; }
        public int Index { get; internal set; }
    }
    public class TListView : TWinControl
    {
        public TListView(Component AOwner) : base(AOwner) { }
        protected internal override WF.Control CreateNative() => new WF.ListView { View = WF.View.Details };
        public TLVChangeEvent OnChange;
    }

    [Flags] public enum TSelectDirOpts { sdAllowCreate = 1, sdPerformCreate = 2, sdPrompt = 4 }
    [Flags] public enum TOpenOptions { ofReadOnly = 1, ofOverwritePrompt = 2, ofHideReadOnly = 4, ofNoChangeDir = 8, ofShowHelp = 16, ofNoValidate = 32, ofAllowMultiSelect = 64, ofExtensionDifferent = 128, ofPathMustExist = 256, ofFileMustExist = 512, ofCreatePrompt = 1024, ofShareAware = 2048, ofNoReadOnlyReturn = 4096, ofNoTestFileCreate = 8192, ofEnableSizing = 16384 }
    public enum TOpenOption { ofReadOnly, ofOverwritePrompt, ofHideReadOnly, ofNoChangeDir, ofShowHelp, ofNoValidate, ofAllowMultiSelect, ofExtensionDifferent, ofPathMustExist, ofFileMustExist, ofCreatePrompt, ofShareAware, ofNoReadOnlyReturn, ofNoTestFileCreate, ofEnableSizing }
    /// <summary>A file-open dialog over the Windows Forms one.</summary>
    public class TOpenDialog : TComponent
    {
        public TOpenDialog(Component AOwner) : base(AOwner) { }
        public string FileName { get; set; } = "";
        public string Filter { get; set; } = "";
        public int FilterIndex { get; set; } = 1;
        public string DefaultExt { get; set; } = "";
        public string InitialDir { get; set; } = "";
        public string Title { get; set; } = "";
        public TOpenOptions Options { get; set; } = TOpenOptions.ofHideReadOnly | TOpenOptions.ofEnableSizing;
        public TStrings Files { get; } = new TStringList();
        protected internal virtual WF.FileDialog CreateDialog() => new WF.OpenFileDialog { Multiselect = (Options & TOpenOptions.ofAllowMultiSelect) != 0, CheckFileExists = (Options & TOpenOptions.ofFileMustExist) != 0 };
        /// <summary>Shows the dialog; true when the user chose a file (FileName and Files then hold it).</summary>
        public virtual bool Execute()
        {
            using (var d = CreateDialog())
            {
                d.FileName = FileName; d.Filter = Filter; d.FilterIndex = FilterIndex; d.DefaultExt = DefaultExt; d.InitialDirectory = InitialDir; d.Title = Title;
                if (d.ShowDialog() != WF.DialogResult.OK) return false;
                FileName = d.FileName; FilterIndex = d.FilterIndex; Files.Clear(); foreach (var f in d.FileNames) Files.Add(f);
                return true;
            }
        }
    }
    public class TSaveDialog : TOpenDialog
    {
        public TSaveDialog(Component AOwner) : base(AOwner) { }
        protected internal override WF.FileDialog CreateDialog() => new WF.SaveFileDialog { OverwritePrompt = (Options & TOpenOptions.ofOverwritePrompt) != 0 };
    }
    public class TBitBtn : TButton { public TBitBtn(Component AOwner) : base(AOwner) { } public TBitmap Glyph { get; } = new TBitmap(); }
    /// <summary>A container of non-visual components.</summary>
    public class TDataModule : TComponent { public TDataModule(Component AOwner) : base(AOwner) { } public TNotifyEvent OnCreate, OnDestroy; }
    /// <summary>An action: a named command with its enabled/checked state.</summary>
    public class TAction : TBasicAction
    {
        public TAction(Component AOwner) : base(AOwner) { }
        public string Caption { get; set; } = "";
        public string Category { get; set; } = "";
        public string Hint { get; set; } = "";
        public bool Enabled { get; set; } = true;
        public bool Checked { get; set; }
        public bool Visible { get; set; } = true;
        public int ShortCut { get; set; }
        public int ImageIndex { get; set; } = -1;
        public TNotifyEvent OnUpdate;
        public override bool Update() { if (OnUpdate == null) return false; OnUpdate(this); return true; }
    }
    public class TActionList : TComponent { public TActionList(Component AOwner) : base(AOwner) { } }
    public class TActionManager : TActionList { public TActionManager(Component AOwner) : base(AOwner) { } }

    /// <summary>A timer component: OnTimer every Interval milliseconds while Enabled.</summary>
    public class TTimer : TComponent
    {
        readonly WF.Timer timer = new WF.Timer { Interval = 1000 };
        public TTimer(Component AOwner) : base(AOwner) { timer.Tick += (s, e) => OnTimer?.Invoke(this); Enabled = true; }
        public TNotifyEvent OnTimer;
        public bool Enabled { get => timer.Enabled; set => timer.Enabled = value; }
        public int Interval { get => timer.Interval; set => timer.Interval = Math.Max(1, value); }
        public override void Destroy() { timer.Dispose(); base.Destroy(); }
    }

    public class TScreen : TComponent
    {
        TCursor cursor;
        public TScreen() : base(null) { }
        /// <summary>The global cursor (crHourGlass/crSQLWait show the wait cursor).</summary>
        public TCursor Cursor { get => cursor; set { cursor = value; WF.Cursor.Current = value == TCursor.crDefault ? WF.Cursors.Default : WF.Cursors.WaitCursor; } }
        public int Width => WF.Screen.PrimaryScreen?.Bounds.Width ?? 1024;
        public int Height => WF.Screen.PrimaryScreen?.Bounds.Height ?? 768;
        public TCustomForm ActiveForm { get; set; }
    }
    public class TApplication : TComponent
    {
        public TMessageEvent OnMessage { get; set; }
        public TApplication() : base(null) { }
        /// <summary>Whether the formats follow a change of the system's settings; the hooks see the main window's messages first.</summary>
        public bool UpdateFormatSettings { get; set; } = true;
        readonly System.Collections.Generic.List<TWindowHook> FWindowHooks = new System.Collections.Generic.List<TWindowHook>();
        public void HookMainWindow(TWindowHook Hook) => FWindowHooks.Add(Hook);
        public void UnhookMainWindow(TWindowHook Hook) => FWindowHooks.Remove(Hook);
        public string Title { get; set; } = "";
        public IntPtr Handle { get; set; }
        public string ExeName => System.Reflection.Assembly.GetEntryAssembly()?.Location ?? "";
        public bool Terminated { get; private set; }
        public TCustomForm MainForm { get; set; }
        public void ProcessMessages() => WF.Application.DoEvents();
        public void Terminate() { Terminated = true; WF.Application.Exit(); }
        /// <summary>Shows an exception that nobody handled (an EAbort stays silent).</summary>
        public void HandleException(object Sender)
        {
            var e = Borland.Delphi.Units.System.ExceptObject;
            if (e is EAbort) return;
            if (e is Exception x) ShowException(x);
        }
        public void ShowException(Exception E) => Units.Dialogs.ShowMessage(E.Message);
        public int MessageBox(string Text, string Caption, int Flags) => (int)WF.MessageBox.Show(Text, Caption);
    }
}

namespace Borland.Vcl.Units
{
    public static class Forms
    {
        public static readonly TScreen Screen = new TScreen();
        public static readonly TApplication Application = new TApplication();
    }
    public static class Controls
    {
        public const TCursor crDefault = TCursor.crDefault, crHourGlass = TCursor.crHourGlass, crSQLWait = TCursor.crSQLWait, crArrow = TCursor.crArrow;
        public const int mrNone = 0, mrOk = 1, mrCancel = 2, mrAbort = 3, mrRetry = 4, mrIgnore = 5, mrYes = 6, mrNo = 7, mrAll = 8, mrNoToAll = 9, mrYesToAll = 10;
        /// <summary>The VCL control whose window handle this is.</summary>
        public static TWinControl FindControl(IntPtr Handle) => WF.Control.FromHandle(Handle) is WF.Control c && TControl.Owners.TryGetValue(c, out var v) ? v as TWinControl : null;
    }
    public static class Graphics
    {
        public const TColor clBtnFace = TColor.clBtnFace, clWindow = TColor.clWindow, clWhite = TColor.clWhite, clNavy = TColor.clNavy, clBlack = TColor.clBlack, clRed = TColor.clRed, clWindowText = TColor.clWindowText, clGray = TColor.clGray;
        public static byte GetDefFontCharSet() => 1;
    }
    public static class Dialogs
    {
        /// <summary>A message box with the given buttons; returns the pressed button as a modal result.</summary>
        public static TModalResult MessageDlg(string Msg, TMsgDlgType DlgType, TMsgDlgButtons Buttons, int HelpCtx)
        {
            var b = (Buttons & TMsgDlgButtons.mbYes) != 0 ? ((Buttons & TMsgDlgButtons.mbCancel) != 0 ? WF.MessageBoxButtons.YesNoCancel : WF.MessageBoxButtons.YesNo)
                : (Buttons & TMsgDlgButtons.mbCancel) != 0 ? WF.MessageBoxButtons.OKCancel : WF.MessageBoxButtons.OK;
            var icon = DlgType == TMsgDlgType.mtError ? WF.MessageBoxIcon.Error : DlgType == TMsgDlgType.mtWarning ? WF.MessageBoxIcon.Warning : DlgType == TMsgDlgType.mtConfirmation ? WF.MessageBoxIcon.Question : WF.MessageBoxIcon.Information;
            switch (WF.MessageBox.Show(Msg, Forms.Application.Title, b, icon))
            {
                case WF.DialogResult.Yes: return TModalResult.mrYes; case WF.DialogResult.No: return TModalResult.mrNo;
                case WF.DialogResult.Cancel: return TModalResult.mrCancel; default: return TModalResult.mrOk;
            }
        }
        public static void ShowMessage(string Msg) => WF.MessageBox.Show(Msg, Forms.Application.Title);
    }
}
