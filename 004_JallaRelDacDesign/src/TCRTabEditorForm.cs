/*
 * Hosts a set of editor frames, each placed on its own tab sheet of a PageControl, and forwards
 * form-level events to whichever frame's page is active. AddTab creates a frame and registers it
 * in FFramesList. Every lookup (active frame, frame by InitialProperty, modified state) is a
 * linear scan of that list. When the user switches pages, the frame being left is finished first
 * and the new one is activated. If finishing fails, the switch is cancelled. Saving finishes the
 * active frame before base saving, and the Modified flag is the OR of the form's own flag and
 * every frame's flag.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Units;
using JallaRel.Dac;
using JallaRel.Dac.Design.Units;

namespace JallaRel.Dac.Design
{
  /// <summary>
  /// Summary description for TCRTabEditorForm.
  /// </summary>
  [Borland.Delphi.TUnitName("JallaRel.Dac.Design.CRTabEditor")]
  public partial class TCRTabEditorForm : TDAEditorForm
  {
    #region Properties

    [System.ComponentModel.Browsable(false)]
    public TCRFrame ActiveFrame
    {
      get
      {
        // Computed on each read by scanning the frame list, so it returns null when the active
        // page has no registered frame.
        return GetActiveFrame();
      }
    }

    #endregion

    public void FormDestroy(object Sender)
    {
      // Frees the list only; the frames themselves are owned by the form because they are created
      // with it as owner.
      FFramesList.Free();
    }

    public void PageControlChange(object Sender)
    {
      DoPageControlChange(Sender);
    }

    public void PageControlChanging(object Sender, ref bool AllowChange)
    {
      DoPageControlChanging(Sender, ref AllowChange);
    }

    protected internal override void ExitActiveControl()
    {
      // Any pending database-tool changes on the active frame are checked before the base exit
      // logic runs.
      DBToolsClient.DBTools.CheckDBToolsChanges(GetActiveFrame());
      base.ExitActiveControl();
    }

    protected internal override void SaveControlData()
    {
      // Finishing the active frame first commits its edits, so the base save sees current values.
      TCRFrame ActiveFrame = GetActiveFrame();
      if (ActiveFrame != null)
      {
        ActiveFrame.Finish();
      }
      base.SaveControlData();
    }

    protected internal TCRFrame AddTab(TCRFrame.TCRFrameClass FrameClass, TTabSheet Page)
    {
      // The metaclass creates the frame with this form as owner, and the frame is then filled in
      // to fit the given tab sheet.
      TCRFrame Result = FrameClass.CreateInstance(this) as TCRFrame;
      Result.Parent = Page;
      Result.Align = TAlign.alClient;
      // The name is the page name followed by the frame's class name, so each name is unique as
      // long as each page gets one frame of each class.
      Result.Name = Page.Name + TControl.ClassName(FrameClass);
      Result.Editor = this;
      // Registering the frame here is what makes it visible to GetActiveFrame, GetModified and
      // SetModified.
      FFramesList.Add(Result);
      return Result;
    }

    protected internal virtual TCRFrame GetFrameByInitProp()
    {
      TCRFrame Result = null;
      // An empty or null InitialProperty skips the scan and returns null.
      if (!String.IsNullOrEmpty(InitialProperty))
      {
        int I;
        int __for_stop;
        __for_stop = (FFramesList.Count - 1);
        for (I = 0; I <= __for_stop; I++)
        {
          // Uses an ordinal, case-sensitive match against the tab caption, and the first frame
          // registered with that caption wins.
          if (String.CompareOrdinal((FFramesList[I] as TCRFrame).Page.Caption, InitialProperty) == 0)
          {
            Result = FFramesList[I] as TCRFrame;
            break;
          }
        }
      }
      return Result;
    }

    protected internal override bool GetModified()
    {
      bool Result = base.GetModified();
      int I;
      int __for_stop;
      __for_stop = (FFramesList.Count - 1);
      for (I = 0; I <= __for_stop; I++)
      {
        // Once Result is true it stays true. For example, with the base false and frames [false,
        // true, false], the value becomes true at the second frame and remains true.
        if (Result || (FFramesList[I] as TCRFrame).Modified)
          Result = true;
        else
          Result = false;
      }
      return Result;
    }

    protected internal override void SetModified(bool Value)
    {
      // The same value is pushed to the form and to every frame, so clearing it resets all of
      // them.
      base.SetModified(Value);
      int I;
      int __for_stop;
      __for_stop = (FFramesList.Count - 1);
      for (I = 0; I <= __for_stop; I++)
      {
        (FFramesList[I] as TCRFrame).Modified = Value;
      }
    }

    protected internal TCRFrame GetActiveFrame()
    {
      TCRFrame Result;
      int I;
      int __for_stop;
      __for_stop = (FFramesList.Count - 1);
      for (I = 0; I <= __for_stop; I++)
      {
        // Frames are matched by reference to their tab sheet against the page that is currently
        // active.
        if ((FFramesList[I] as TCRFrame).Page == PageControl.ActivePage)
        {
          Result = FFramesList[I] as TCRFrame;
          return Result;
        }
      }
      Result = null;
      return Result;
    }

    protected internal virtual void DoPageControlChange(object Sender)
    {
      TCRFrame ActiveFrame = GetActiveFrame();
      if (ActiveFrame != null)
      {
        // Lets the newly shown frame load or refresh its controls.
        ActiveFrame.Activate();
      }
    }

    protected internal virtual void DoPageControlChanging(object Sender, ref bool AllowChange)
    {
      try
      {
        TCRFrame ActiveFrame = GetActiveFrame();
        if (ActiveFrame != null)
        {
          // Finishing the frame that is being left can throw when its data does not validate.
          ActiveFrame.Finish();
        }
      }
      catch (Exception E)
      {
        // Cancelling the change keeps the user on the current page, and the exception is shown
        // through the application handler instead of being propagated.
        AllowChange = false;
        Classes.ApplicationHandleException.Invoke(E);
      }
    }

    #region Constructors

    public TCRTabEditorForm(Component Owner, TCRDesignUtilsAlias.h DADesignUtilsClass)
      : base(Owner, DADesignUtilsClass)
    {
      // Only this constructor creates the frame list that AddTab, the scans and FormDestroy depend
      // on.
      FFramesList = new TList();
    }

    [TIdentifier("CreateNew")]
    public TCRTabEditorForm(Component AOwner, [DefaultParameterValue(0)] int Dummy, [In] [DefaultParameterValue(TCustomForm.__n0be0df517a220723ab663310.fsNormal)] TCustomForm.__n0be0df517a220723ab663310 CreateMode)
      : base(AOwner, Dummy, CreateMode)
    {
    }

    #endregion

    public void ActivateFrame(TCRFrame Frame)
    {
      TCRFrame ActiveFrame = GetActiveFrame();
      if (ActiveFrame != null)
      {
        // The current frame is finished before the switch, in the same way as a user-driven page
        // change.
        ActiveFrame.Finish();
      }
      // The page is reassigned only when it differs from the active page, and the target frame is
      // activated either way.
      if (Frame.Page != PageControl.ActivePage)
        PageControl.ActivePage = Frame.Page;
      Frame.Activate();
    }

    #region Metaclass

    /// <exclude/>
    [System.CLSCompliant(false)]
    [ComVisible(false)]
    public partial class TCRTabEditorFormClass : TCREditorForm.TCREditorFormClass
    {
      #region Constructors

      public TCRTabEditorFormClass()
      {
        this.FInstanceTypeHandle = typeof(TCRTabEditorForm).TypeHandle;
        this.FClassParent = TCREditorFormClass.Instance;
      }

      #endregion

      static TCRTabEditorFormClass()
      {
        // Creates the shared metaclass Instance and then runs the form's static constructor.
        Instance = new TCRTabEditorFormClass();
        RuntimeHelpers.RunClassConstructor(typeof(TCRTabEditorForm).TypeHandle);
      }

      #region Instance methods

      public override object CreateInstance(Component Owner, TCRDesignUtilsAlias.h DADesignUtilsClass)
      {
        return new TCRTabEditorForm(Owner, DADesignUtilsClass);
      }

      public override object CreateNew(Component AOwner, [DefaultParameterValue(0)] int Dummy, [In] [DefaultParameterValue(TCustomForm.__n0be0df517a220723ab663310.fsNormal)] TCustomForm.__n0be0df517a220723ab663310 CreateMode)
      {
        return new TCRTabEditorForm(AOwner, Dummy, CreateMode);
      }

      #endregion

    }
    #endregion

    static TCRTabEditorForm()
    {
      // Forces the static initialisation of the CRTabEditor unit.
      RuntimeHelpers.RunClassConstructor(typeof(CRTabEditor).TypeHandle);
    }
  }
}
