/*
 * Adds connection handling to the editor base. GetDADesignUtilsClass reads the stored
 * FCRDesignUtilsClass as TDADesignUtilsAlias.k, and CheckConnection uses that value to find the
 * connection for a component and opens the connection if it is closed. The nested meta class
 * creates this form through either constructor and links to the base editor's meta class.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Borland.Vcl;
using Borland.Delphi;
using JallaRel.Dac;
using JallaRel.Dac.Design.Units;
using static Borland.Vcl.Units.Db;

namespace JallaRel.Dac.Design
{
  [Borland.Delphi.TUnitName("JallaRel.Dac.Design.DAEditor")]
  public partial class TDAEditorForm : TCREditorForm
  {
    protected internal TDADesignUtilsAlias.k GetDADesignUtilsClass()
    {
      TDADesignUtilsAlias.k Result = default;

      // The as cast yields null when the stored value is not of that type, so DADesignUtilsClass
      // can be null.
      Result=FCRDesignUtilsClass as TDADesignUtilsAlias.k;
      
      return Result;
    }

    /// <summary>
    /// A connection component is used directly. Any other component is resolved through
    /// UsedConnection, and a null result raises a database error with the SConnectionNotDefined
    /// resource string, so the code below never sees null. An already connected connection is left
    /// as it is, and no change is reported.
    /// </summary>
    public void CheckConnection([In] Component Component)
    {
      TCustomDAConnection Connection;
      if (Component is TCustomDAConnection)
        Connection=Component as TCustomDAConnection;
      else
      {
        Connection=DADesignUtilsClass.UsedConnection(Component);
        if (Connection == null)
          DatabaseError(Borland.Delphi.Units.System.__n1ed976cf218efd4876055e6d(typeof(global::JallaRel.Dac.Units.DAConsts), "JallaRel.Dac.DAConsts:SConnectionNotDefined"), null);
      }
      
      if (!Connection.Connected)
      {
        Connection.Connect();
        // DBTools is told about the change only after a connect made by this call.
        DBToolsClient.DBTools.CheckConnectionChanges();
      }
    }

    [System.ComponentModel.Browsable(false)]
    public TDADesignUtilsAlias.k DADesignUtilsClass
    {
      get
      {
        TDADesignUtilsAlias.k Result = default;

        Result = GetDADesignUtilsClass();
        
        return Result;
      }
    }

    static TDAEditorForm()
    {
      global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(global::JallaRel.Dac.Design.Units.DAEditor).TypeHandle);
    }

    public TDAEditorForm(Component Owner, TCRDesignUtilsAlias.h CRDesignUtilsClass)
      : base(Owner, CRDesignUtilsClass)
    {
    }

    [Borland.Delphi.TIdentifier("CreateNew")]
    public TDAEditorForm(Component AOwner, [DefaultParameterValue(0)] int Dummy, [DefaultParameterValue(default(TCustomForm.__n42ae3995bb5a27f8201ec102)), In] TCustomForm.__n42ae3995bb5a27f8201ec102 Options)
      : base(AOwner, Dummy, Options)
    {
    }

    [ComVisible(false)]
    [CLSCompliant(false)]
    public partial class MetaTDAEditorForm : TCREditorForm.MetaTCREditorForm
    {

      public MetaTDAEditorForm()
      {
        FInstanceTypeHandle = typeof(TDAEditorForm).TypeHandle;
        FClassParent = TCREditorForm.MetaTCREditorForm.Instance;
      }


      /// <summary>
      /// Builds a TDAEditorForm, so creation through this meta class yields the derived form.
      /// </summary>
      public override object __n44d8890f883820620ec58307(Component Owner, TCRDesignUtilsAlias.h CRDesignUtilsClass)
      {
        object Result = new TDAEditorForm(Owner, CRDesignUtilsClass);

        return Result;
      }

      public override object __n031d950c2947446590b0e203(Component AOwner, [DefaultParameterValue(0)] int Dummy, [DefaultParameterValue(default(TCustomForm.__n42ae3995bb5a27f8201ec102)), In] TCustomForm.__n42ae3995bb5a27f8201ec102 Options)
      {
        object Result = new TDAEditorForm(AOwner, Dummy, Options);

        return Result;
      }

      static MetaTDAEditorForm()
      {
        Instance = new MetaTDAEditorForm();
        global::System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TDAEditorForm).TypeHandle);
      }

    }

  }

}
