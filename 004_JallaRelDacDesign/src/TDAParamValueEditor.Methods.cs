/*
 * Edits a parameter value as text in a memo. Value reads and writes Memo.Lines.Text, MemoChange
 * marks the form modified, and assigning Value clears that flag. The form has no component:
 * GetComponent returns null and SetComponent ignores its argument. Because of this, the base
 * DoInit skips the caption and memo replacement for this form. The nested meta class creates this
 * form through either constructor.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Borland.Vcl;
using Borland.Delphi;
using JallaRel.Dac.Design.Units;

namespace JallaRel.Dac.Design
{
  [Borland.Delphi.TUnitName("JallaRel.Dac.Design.DAParamValueEditor")]
  public partial class TDAParamValueEditor : TCREditorForm
  {
    /// <summary>
    /// Any edit sets Modified, so closing asks to save when ConfirmCancel is true.
    /// </summary>
    public void MemoChange(object Sender)
    {
      Modified = true;
    }

    protected internal string GetValue()
    {
      string Result = default;

      Result = Memo.Lines.Text;
      
      return Result;
    }

    /// <summary>
    /// Modified is cleared after the text is set, so a value assigned in code starts unmodified
    /// even if the assignment fires the change handler.
    /// </summary>
    protected internal void SetValue(string Value)
    {
      Memo.Lines.Text = Value;
      
      Modified = false;
    }

    protected internal override Component GetComponent()
    {
      Component Result = default;

      Result = null;
      
      return Result;
    }

    /// <summary>
    /// Ignores its argument, which keeps Component null as the base DoInit expects for this form.
    /// </summary>
    protected internal override void SetComponent(Component Value)
    {
    }

    [System.ComponentModel.Browsable(false)]
    public string Value
    {
      get
      {
        string Result = default;

        Result = GetValue();
        
        return Result;
      }
      set
      {
        SetValue(value);
      }
    }

    static TDAParamValueEditor()
    {
      global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::JallaRel.Dac.Design.Units.DAParamValueEditor).TypeHandle);
    }

    public TDAParamValueEditor(Component Owner, TCRDesignUtilsAlias.h CRDesignUtilsClass)
      : base(Owner, CRDesignUtilsClass)
    {
    }

    [Borland.Delphi.TIdentifier("CreateNew")]
    public TDAParamValueEditor(Component AOwner, [DefaultParameterValue(0)] int Dummy, [DefaultParameterValue(default(TCustomForm.__n42ae3995bb5a27f8201ec102)), In] TCustomForm.__n42ae3995bb5a27f8201ec102 Options)
      : base(AOwner, Dummy, Options)
    {
    }

    [ComVisible(false)]
    [CLSCompliant(false)]
    public partial class MetaTDAParamValueEditor : TCREditorForm.MetaTCREditorForm
    {

      public MetaTDAParamValueEditor()
      {
        FInstanceTypeHandle = typeof(TDAParamValueEditor).TypeHandle;
        FClassParent = TCREditorForm.MetaTCREditorForm.Instance;
      }


      /// <summary>
      /// Builds a TDAParamValueEditor, so creation through this meta class yields the value editor.
      /// </summary>
      public override object __n44d8890f883820620ec58307(Component Owner, TCRDesignUtilsAlias.h CRDesignUtilsClass)
      {
        object Result = new TDAParamValueEditor(Owner, CRDesignUtilsClass);

        return Result;
      }

      public override object __n031d950c2947446590b0e203(Component AOwner, [DefaultParameterValue(0)] int Dummy, [DefaultParameterValue(default(TCustomForm.__n42ae3995bb5a27f8201ec102)), In] TCustomForm.__n42ae3995bb5a27f8201ec102 Options)
      {
        object Result = new TDAParamValueEditor(AOwner, Dummy, Options);

        return Result;
      }

      static MetaTDAParamValueEditor()
      {
        Instance = new MetaTDAParamValueEditor();
        global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TDAParamValueEditor).TypeHandle);
      }

    }

  }

}
