/*
 * Provides the behaviour that all editor forms share. Showing a form hooks Application.OnMessage,
 * restores window geometry from the registry, and runs the DoInit and DoActivate hooks. Hiding it
 * runs DoFinish and writes the geometry back. Derived forms plug in through the virtual DoInit,
 * DoSave, DoFinish, GetComponent and SetComponent methods. Save and the close check both call
 * DoSave, and the Modified flag decides whether closing asks to save. Keyboard messages for
 * windows that VCL does not own are dispatched straight to their window when a window of class
 * TDACSqlEditorFrame is among its parents.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using Borland.Vcl;
using Borland.Vcl.Units;
using Borland.Delphi;
using JallaRel.Dac;
using JallaRel.Dac.Design.Units;
using static Borland.Delphi.Units.System;
using static Borland.Vcl.Units.Forms;
using static Borland.Vcl.Units.SysUtils;
using static Borland.Vcl.Units.Windows;

namespace JallaRel.Dac.Design
{
  [Borland.Delphi.TUnitName("JallaRel.Dac.Design.CREditor")]
  public partial class TCREditorForm : TForm
  {
    /// <summary>
    /// Keeps the previous Application.OnMessage so MessageProcessing can chain to it and Destroy
    /// can restore it. LoadState runs before DoInit, so geometry is already set when the derived
    /// form initializes.
    /// </summary>
    public void FormShow(object Sender)
    {
      OldMessageProcessing = Application.OnMessage;
      Application.OnMessage = MessageProcessing;
      
      LoadState();

      try
      {
        DoInit();
      } 
      catch (EAbort)
      {
        PostMessage(Handle, 16, 0, 0);
      }

      DoActivate();
    }

    /// <summary>
    /// Mirrors FormShow: the derived DoFinish hook runs first, then SaveState writes the geometry
    /// to the registry.
    /// </summary>
    public void FormHide(object Sender)
    {
      DoFinish();
      
      SaveState();
    }

    public void SaveClick(object Sender)
    {
      // DoSave may raise EAbort through ExitActiveControl. In that case Modified stays set and no
      // modal result is assigned.
      DoSave();
      
      // Modified is cleared before the modal result is set. The close check that follows then
      // allows the close without prompting.
      Modified = false;
      ModalResult = TModalResult.mrOk;
    }

    public void CloseClick(object Sender)
    {
      // Only sets the modal result. If Modified is still true, FormCloseQuery asks whether to
      // save.
      ModalResult = TModalResult.mrCancel;
    }

    public void FormCloseQuery(object Sender, ref bool CanClose)
    {
      // Remembers the focused control, forces it to be left, and gives it focus back if it is
      // still visible and enabled. Any exception from ExitActiveControl, including its EAbort, is
      // swallowed, so the close check always goes on.
      DBToolsClient.DBTools.CheckDBToolsChanges(this);

      TWinControl ActiveControl = this.ActiveControl;

      try
      {
        ExitActiveControl();
      } 
      catch (Exception)
      {
      }
      
      if ((ActiveControl != null) && ActiveControl.Visible && ActiveControl.Enabled)
        this.ActiveControl=ActiveControl;

      if (Modified)
      {
        int Res;
        // With ConfirmCancel false the prompt is skipped and the changes are dropped as if No was
        // chosen. Cancel leaves CanClose false and the form stays open.
        if (ConfirmCancel)
          Res=Application.MessageBox("Save changes to component?",
            "Confirm", MB_ICONQUESTION | MB_YESNOCANCEL);
        else
          Res=IDNO;

        if (Res == IDYES)
        {
          // An mrYesToAll result set earlier is kept in both branches. Otherwise Yes forces mrOk
          // and No forces mrCancel.
          if (ModalResult != TModalResult.mrYesToAll)
            ModalResult=TModalResult.mrOk;
          DoSave();
          Modified=false;
          CanClose=true;
        } 
        else if (Res == IDNO) 
        {
          CanClose=true;
          if (ModalResult != TModalResult.mrYesToAll)
            ModalResult=TModalResult.mrCancel;
        } 
        else
          CanClose=false;
      } 
      else
        CanClose=true;
    }

    /// <summary>
    /// The matched key closes the form. Setting Key to '\0' stops the keystroke from reaching the
    /// focused control.
    /// </summary>
    public void FormKeyPress(object Sender, ref char Key)
    {
      if (Key == 27)
      {
        Close();
        Key='\0';
      }
    }
    
    /// <summary>
    /// Only keyboard messages aimed at a non-zero handle that FindControl cannot map to a VCL
    /// control are examined. The parent chain is walked with GetParent until a class name
    /// containing TDACSqlEditorFrame is found or the top is reached; Pos returns 0 when there is no
    /// match. If such a parent exists and IsDAAccelKey accepts the key, the message is translated
    /// and dispatched directly, Handled is set when DispatchMessage returns zero, and the old
    /// handler is skipped. Every other message goes on to the saved handler.
    /// </summary>
    protected internal void MessageProcessing(ref tagMSG Msg, ref bool Handled)
    {
      Handled=false;
      if ((Msg.message >= WM_KEYFIRST) && (Msg.message <= WM_KEYLAST))
      {      
        if ((Borland.Vcl.Units.Controls.FindControl(Msg.hwnd) == null) && (Msg.hwnd != IntPtr.Zero))
        {
          var IsSqlEditorAsParent = false;
          var hwndParent = Windows.GetParent(Msg.hwnd);
          var Buffer = new StringBuilder();
          Buffer.Capacity = 1024;
          while (!IsSqlEditorAsParent && (hwndParent != IntPtr.Zero))
          {
            // GetClassName writes at most 1024 characters into Buffer, which matches the capacity
            // set above.
            Windows.GetClassName(hwndParent, Buffer, 1024);
            IsSqlEditorAsParent = Pos("TDACSqlEditorFrame", Buffer.ToString()) != 0;
            hwndParent = Windows.GetParent(hwndParent);
          }
          TObjectHelper.Free(Buffer);

          if (IsSqlEditorAsParent && IsDAAccelKey((UInt16)Msg.wParam))
        {
          TranslateMessage(ref Msg);
          Handled = Windows.DispatchMessage(ref Msg) == IntPtr.Zero;
          return;
        }
        }
      }

      if (OldMessageProcessing != null)
        OldMessageProcessing(ref Msg, ref Handled);
    }

    /// <summary>
    /// Disposed_ keeps the body from running twice. The saved handler is put back when one was
    /// saved, or when OnMessage still targets this form, so the application stops calling into the
    /// destroyed form.
    /// </summary>
    public override void Destroy()
    {
      if (!Disposed_)
      {
        if ((OldMessageProcessing != null) || ((Application.OnMessage != null) && (Application.OnMessage.Target == this)))
          Application.OnMessage=OldMessageProcessing;

        base.Destroy();
        Disposed_ = true;
      }
    }

    internal void SetConfirmCancel([In] bool Value)
    {
      FConfirmCancel = Value;
    }

    [MessageMethod(Borland.Vcl.Units.Messages.WM_ACTIVATE)]
    public virtual void WMActivate(ref TWMActivate Message)
    {
      // When the form goes inactive, the frame returned by GetActiveDACSqlEditorFrame, if any,
      // becomes ActiveControl before the base handler runs.
      if (Message.Active == WA_INACTIVE)
      {
        var SqlEditor = DBToolsClient.DBTools.GetActiveDACSqlEditorFrame();
        if (SqlEditor != null)
          ActiveControl = SqlEditor;
      }

      base.WMActivate(ref Message);
    }

    protected internal virtual bool GetModified()
    {
      Boolean Result = default;

      Result = FModified;
      
      return Result;
    }

    protected internal virtual void SetModified(bool Value)
    {
      FModified = Value;
    }

    // non virtual

    protected internal void ReplaceMemos()
    {
      // Collects the memos found by FindAllMemos and replaces each one in place through
      // ReplaceControl with TDAMemo.x.fm. When none are found, MemoArr stays null and nothing is
      // replaced.
      FindAllMemosArgClass Context = default;

      TCREditorForm.FindAllMemos(ref Context, this);

      if (Context.MemoArr != null)
        for (var i = 0; i < Context.MemoArr.Length; i++)
          global::JallaRel.Dac.Design.Units.CREditor.ReplaceControl(ref Context.MemoArr[i], TDAMemo.x.fm);
    }

    // methods

    protected internal virtual void DoInit()
    {
      // Modified is reset on every init. The caption is set for any form that is not a
      // TDAParamValueEditor, and for that form only when it has a component. The caption is
      // OwnerName.ComponentName, for example Form1.Query1, or just the name when the component has
      // no owner.
      Modified=false;

      if ((Component != null) || !(this is TDAParamValueEditor))
      {
        if (TComponentHelper.get_Owner(Component) != null)
          Caption=TComponentHelper.get_Name(TComponentHelper.get_Owner(Component)) + "." + TComponentHelper.get_Name(Component);
        else
          Caption=TComponentHelper.get_Name(Component);
        
        ReplaceMemos();
      }
    }
    
    /// <summary>
    /// An empty hook, called at the end of FormShow even when DoInit was aborted.
    /// </summary>
    protected internal virtual void DoActivate()
    {
    }
    
    /// <summary>
    /// The base save only calls SaveControlData; derived forms override it to do more.
    /// </summary>
    protected internal virtual void DoSave()
    {
      SaveControlData();
    }
    
    /// <summary>
    /// An empty hook, called from FormHide before SaveState.
    /// </summary>
    protected internal virtual void DoFinish()
    {
    }

    /// <summary>
    /// Closes an open combo box drop-down, then clears ActiveControl. If focus is still set
    /// afterwards, Abort raises EAbort, which reaches callers such as DoSave; FormCloseQuery
    /// swallows it. Otherwise focus moves to the first visible and enabled control on the way from
    /// the old control up through its parents, or stays empty when none qualifies.
    /// </summary>
    protected internal virtual void ExitActiveControl()
    {
      var Control = ActiveControl;
      if (Control is TComboBox)
        (Control as TComboBox).DroppedDown=false;

      ActiveControl=null;

      if (ActiveControl != null)
        Abort();

      while (Control != null)
      {
        if (Control.Visible && Control.Enabled)
        {
          ActiveControl=Control;
          break;
        } 
        else
          Control=Control.Parent;
      }
    }

    protected internal virtual void SaveControlData()
    {
      ExitActiveControl();
    }

    /// <summary>
    /// Writes nothing and returns false for a dialog-style form that was centered when loaded. For
    /// sizeable styles it writes the maximized and minimized flags, plus width and height only in
    /// normal state. Left and Top are written only if the form was not centered and is in normal
    /// state. FOldPosition is set by LoadState, so LoadState must run first. OpenKey is passed
    /// true, so a missing key is created.
    /// </summary>
    protected internal virtual bool SaveState()
    {
      Boolean Result = default;
      
      if ((BorderStyle != TFormBorderStyle.bsDialog) || (FOldPosition != TPosition.poScreenCenter))
      {
        TRegistry Registry = new TRegistry();
        try
        {
          Registry.OpenKey(KeyPath() + "\\" + FolderName, true);

          switch (BorderStyle)
          {
            case TFormBorderStyle.bsSizeable:
            case TFormBorderStyle.bsSizeToolWin:
            {
              Registry.WriteBool("Maximized", WindowState == TWindowState.wsMaximized);
              Registry.WriteBool("Minimized", WindowState == TWindowState.wsMinimized);
              if (WindowState == TWindowState.wsNormal)
              {
                Registry.WriteInteger("Width", Width);
                Registry.WriteInteger("Height", Height);
              }
              
              break;
            }
          }
          
          if ((FOldPosition != TPosition.poScreenCenter) && (WindowState == TWindowState.wsNormal))
          {
            Registry.WriteInteger("Left", Left);
            Registry.WriteInteger("Top", Top);
          }
        } 
        finally
        {
          Registry.Free();
        }
        
        Result = true;
      } 
      else
        Result = false;

      return Result;
    }

    /// <summary>
    /// Opens the key without creating it. Position is restored only for forms that are not
    /// centered, and size and maximized state only for sizeable styles. A stored Minimized flag is
    /// not read, so such a form comes back in normal state. When the key is missing, the form is
    /// centered by hand: a 1024-pixel-wide screen and a 400-pixel-wide form give Left = 312.
    /// </summary>
    protected internal virtual bool LoadState()
    {
      Boolean Result = default;

      TRegistry Registry = new TRegistry();
      try
      {
        if (Registry.OpenKey(KeyPath() + "\\" + FolderName, false))
        {          
          if (Position != TPosition.poScreenCenter)
          {
            if (Registry.ValueExists("Left"))
              Left=Registry.ReadInteger("Left");
            
            if (Registry.ValueExists("Top"))
              Top=Registry.ReadInteger("Top");
          }

          switch (BorderStyle)
          {
            case TFormBorderStyle.bsSizeable:
            case TFormBorderStyle.bsSizeToolWin:
            {
              if (Registry.ValueExists("Width"))
                Width=Registry.ReadInteger("Width");
              
              if (Registry.ValueExists("Height"))
                Height=Registry.ReadInteger("Height");
              
              if (Registry.ValueExists("Maximized") && Registry.ReadBool("Maximized"))
                WindowState=TWindowState.wsMaximized;
              else
                WindowState=TWindowState.wsNormal;
              
              break;
            }
          }
          
          // A stored Visible flag shows and repaints the form right away, during FormShow's setup.
          if (Registry.ValueExists("Visible") && Registry.ReadBool("Visible"))
          {
            Show();
            Update();
          }
          
          Result = true;
        } 
        else
        {
          Left=(Screen.Width - Width) / 2;
          Top=(Screen.Height - Height) / 2;
          
          Result = false;
        }
      } 
      finally
      {
        Registry.Free();
      }
      
      // Records the Position as loaded; SaveState compares against it to decide whether to write
      // anything.
      FOldPosition=Position;
      
      return Result;
    }

    /// <summary>
    /// The base editor has no component. Forms that edit one override both GetComponent and
    /// SetComponent.
    /// </summary>
    protected internal virtual Component GetComponent()
    {
      Component Result = default;

      Result = null;
      
      return Result;
    }

    protected internal virtual void SetComponent(Component Value)
    {
    }

    protected internal virtual Component GetLocalComponent()
    {
      Component Result = default;

      Result = null;
      
      return Result;
    }

    /// <summary>
    /// Appends GetProjectName of the constructor's CRDesignUtilsClass. If it returns Proj, the path
    /// is \SOFTWARE\JallaRel\Proj\Editors, and LoadState and SaveState add \FolderName to it.
    /// </summary>
    protected internal string KeyPath()
    {
      string Result = default;

      Result = "\\SOFTWARE\\JallaRel\\" + FCRDesignUtilsClass.GetProjectName() + "\\" + "Editors";
      
      return Result;
    }

    protected internal override void ActiveChanged()
    {
      base.ActiveChanged();
      
      // if DBTools editor is opened focus is lost one or two times 
      // after opening and remains in Object Inspector
      // because there is a filter control in DBTools
      // this workaround fixes this problem
      
      if (ActiveControl is TCustomDACSqlEditorFrame)
        ActiveControl.SetFocus();
    }

    // properties

    protected internal bool Modified
    {
      get
      {
        Boolean Result = default;

        Result = GetModified();
        
        return Result;
      }
      set
      {
        SetModified(value);
      }
    }

    public TCREditorForm(Component Owner, TCRDesignUtilsAlias.h CRDesignUtilsClass)
      : base(Owner)
    {
      // FolderName is the runtime class name, so each derived editor type keeps its own registry
      // subkey. ConfirmCancel starts true, so closing with changes asks first.
      CreateFormControls();
      FCRDesignUtilsClass = CRDesignUtilsClass;
      FolderName = TControl.ClassName((TControl.__n4ca8c4fc9c8d6b046098b255)(TObjectHelper.ClassType(this) as MetaTCREditorForm));
      ConfirmCancel = true;
    }

    [System.ComponentModel.Browsable(false)]
    public bool ConfirmCancel
    {
      get
      {
        Boolean Result = default;

        Result = FConfirmCancel;
        
        return Result;
      }
      [param: In]
      set
      {
        SetConfirmCancel(value);
      }
    }

    [System.ComponentModel.Browsable(false)]
    public TCRDesignUtilsAlias.h CRDesignUtilsClass
    {
      get
      {
        TCRDesignUtilsAlias.h Result = default;

        Result = FCRDesignUtilsClass;
        
        return Result;
      }
    }

    [System.ComponentModel.Browsable(false)]
    public Component Component
    {
      get
      {
        Component Result = default;

        Result = GetComponent();
        
        return Result;
      }
      set
      {
        SetComponent(value);
      }
    }

    [System.ComponentModel.Browsable(false)]
    public Component LocalComponent
    {
      get
      {
        Component Result = default;

        Result = GetLocalComponent();
        
        return Result;
      }
    }

    [System.ComponentModel.Browsable(false)]
    public string InitialProperty
    {
      get
      {
        string Result = default;

        Result = FInitialProperty;
        
        return Result;
      }
      set
      {
        FInitialProperty = value;
      }
    }

    [System.ComponentModel.Browsable(true)]
    public bool OldCreateOrder
    {
      get
      {
        Boolean Result = default;

        Result = FOldCreateOrder;
        
        return Result;
      }
      set
      {
        FOldCreateOrder = value;
      }
    }

    static TCREditorForm()
    {
      global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::JallaRel.Dac.Design.Units.CREditor).TypeHandle);
    }

    [Borland.Delphi.TIdentifier("CreateNew")]
    public TCREditorForm(Component AOwner, [DefaultParameterValue(0)] int Dummy, [DefaultParameterValue(default(TCustomForm.__n42ae3995bb5a27f8201ec102)), In] TCustomForm.__n42ae3995bb5a27f8201ec102 Options)
      : base(AOwner, Dummy, Options)
    {
    }

    /// <summary>
    /// Looks only at the direct components of Component, recursing into TFrame children only.
    /// Context is passed by ref, so every level appends to the same array. Each match grows MemoArr
    /// by one slot, so n memos cause n resizes.
    /// </summary>
    static void FindAllMemos([In] ref FindAllMemosArgClass Context, Component Component)
    {
      int i = 0;
      Component CurComponent;
      for (int stop = TComponentHelper.get_ComponentCount(Component) - 1; i <= stop; i++)
      {
        CurComponent=TComponentHelper.get_Components(Component, i);
        if (object.Equals(TObjectHelper.ClassType(CurComponent), TMemo.__n89bab51e7b029a15624f0e55.__nb235c1e93c71e7796b98d39c))
        {
          int Length = Context.MemoArr != null ? Context.MemoArr.Length : 0;
          Array.Resize(ref Context.MemoArr, Length + 1);
          Context.MemoArr[Length]=CurComponent as TMemo;
        } 
        else if (CurComponent is TFrame)
          FindAllMemos(ref Context, CurComponent);
      }
    }

    /// <summary>
    /// Returns false for Alt+F4, plain Escape, Alt with a key from 65 to 90, and Tab alone or with
    /// Ctrl. Every other key returns true, including any wParam with bits set above the low byte.
    /// Shift gets bit 14 for a held Ctrl and bit 15 for Alt, so Ctrl+Alt equals neither value
    /// alone. Example: Alt+F4 gives Shift = 32768, which matches, so the result is false.
    /// </summary>
    static bool IsDAAccelKey(UInt16 Key)
    {
      bool Result = default;

      UInt16 Shift;
      Result = false;
      
      if ((Key & 0xFF00) == 0)
      {
        if (GetKeyState(VK_CONTROL) < 0)
          Shift = (UInt16)(1 << 14);
        else
          Shift = 0;

        if (GetKeyState(VK_MENU) < 0)
          Shift = (UInt16)(Shift | (1 << 15));
        
        if (((Key == VK_F4) && (Shift == (1 << 15))) || ((Key == VK_ESCAPE) && (Shift == 0)) || ((Key >= 65) && (Key <= 90) && (Shift == (1 << 15))) || ((Key == VK_TAB) && ((Shift == (1 << 14)) || (Shift == 0))))
          return Result;
      }

      Result=true;
      
      return Result;
    }

    [CLSCompliant(false)]
    [ComVisible(false)]
    public partial class MetaTCREditorForm : TForm.__n5b1e0a34e8ae09a62a0eb5a3
    {

      public MetaTCREditorForm()
      {
        FInstanceTypeHandle = typeof(TCREditorForm).TypeHandle;
        FClassParent = TForm.__n5b1e0a34e8ae09a62a0eb5a3.__nb235c1e93c71e7796b98d39c;
      }


      /// <summary>
      /// A factory for the two-argument constructor. Derived meta classes override it to build
      /// their own form type.
      /// </summary>
      public virtual object __n44d8890f883820620ec58307(Component Owner, TCRDesignUtilsAlias.h CRDesignUtilsClass)
      {
        object Result = new TCREditorForm(Owner, CRDesignUtilsClass);

        return Result;
      }

      public override object __n031d950c2947446590b0e203(Component AOwner, [DefaultParameterValue(0)] int Dummy, [DefaultParameterValue(default(TCustomForm.__n42ae3995bb5a27f8201ec102)), In] TCustomForm.__n42ae3995bb5a27f8201ec102 Options)
      {
        object Result = new TCREditorForm(AOwner, Dummy, Options);

        return Result;
      }

      static MetaTCREditorForm()
      {
        // Instance is assigned before the form's static constructor is forced. Derived meta
        // classes read it as their FClassParent.
        Instance = new MetaTCREditorForm();
        global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCREditorForm).TypeHandle);
      }

    }
  }

}
