/*
 * Registers class metadata for nine types: each has a nested meta class that records the described
 * type's handle in FInstanceTypeHandle and, except for the three utils types, links to its
 * parent's meta object through FClassParent. Each meta class keeps a single static MetaInstance,
 * built in its static constructor. That constructor then forces the described type's static
 * constructor to run, so both are ready once either is touched. The __n44d8890f883820620ec58307
 * methods act as factories that construct the described type with the given arguments and return
 * it as object. TOraLoaderMeta reaches TDPColumnMeta to name the column type that loaders use.
 */
using System;
using System.ComponentModel;

using Borland.Vcl;
using Borland.Delphi;
using IntPtr = System.IntPtr;
using JallaRel.Dac;

namespace JallaRel.Odac
{
  #region TOraPackageUtils

  [TUnitName("JallaRel.Odac.OraPackage")]
  public partial class TOraPackageUtils
  {
    static TOraPackageUtilsMeta MetaInstance;
    /// <summary>
    /// Derives straight from Borland.Delphi.__na21253d601aa31a4612b438b, so it sets only the
    /// instance type handle and has no FClassParent link.
    /// </summary>
    [System.CLSCompliant(false)]
    [System.Runtime.InteropServices.ComVisible(false)]
    public class TOraPackageUtilsMeta : Borland.Delphi.__na21253d601aa31a4612b438b
    { public static TOraPackageUtilsMeta MetaInstance;
      public TOraPackageUtilsMeta ()
      {
        FInstanceTypeHandle = typeof ( TOraPackageUtils ).TypeHandle ;
      }
      /// <summary>
      /// A static constructor that is written out (not implied) runs on first access to
      /// MetaInstance or first construction. So MetaInstance is set before any caller can read it.
      /// </summary>
      static TOraPackageUtilsMeta ()
      {
        MetaInstance = new TOraPackageUtilsMeta ();
        // RunClassConstructor runs TOraPackageUtils's type initializer if it has not run yet and
        // does nothing otherwise, so repeated calls are harmless.
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor ( typeof ( TOraPackageUtils ).TypeHandle ) ;
      }

      /// <summary>
      /// Declared virtual here because this root has no base factory to override; it takes no
      /// arguments and returns a fresh TOraPackageUtils typed as object.
      /// </summary>
      public virtual object __n44d8890f883820620ec58307 ()
      {
        object __result = default ( object );
        __result = new TOraPackageUtils () as object;
        return __result;
      }

    }

  }
  #endregion TOraPackageUtils

  #region TDPColumn

  [TUnitName("JallaRel.Odac.OraLoader")]
  public partial class TDPColumn : TDAColumn
  {
    /// <summary>
    /// Meta class for the column type; TOraLoaderMeta hands out its MetaInstance as the loader's
    /// column class.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [System.CLSCompliant(false)]
    public new class TDPColumnMeta : TDAColumn.__n4cb6f185edfc411127b6b35a
    {
      internal static TDPColumnMeta MetaInstance;

      public TDPColumnMeta ()
      {
        FInstanceTypeHandle = typeof ( TDPColumn ).TypeHandle ;
        // Chains to the parent meta object held in
        // TDAColumn.__n4cb6f185edfc411127b6b35a.__nb235c1e93c71e7796b98d39c. Each derived meta
        // class in this file builds its FClassParent link this same way.
        FClassParent = TDAColumn.__n4cb6f185edfc411127b6b35a.__nb235c1e93c71e7796b98d39c ;
      }
      static TDPColumnMeta ()
      {
        MetaInstance = new TDPColumnMeta ();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor ( typeof ( TDPColumn ).TypeHandle ) ;
      }

      /// <summary>
      /// Overrides the parent's factory with the same Collection parameter and passes it unchanged
      /// to the TDPColumn constructor.
      /// </summary>
      public override object __n44d8890f883820620ec58307 ( TCollection Collection )
      {
        object __result = default ( object );
        __result = new TDPColumn ( Collection) as object;
        return __result;
      }
    }
  }
  #endregion TDPColumn

  #region TOraLoader

  [TUnitName("JallaRel.Odac.OraLoader")]
  public partial class TOraLoader : TDALoader
  {
    [System.Runtime.InteropServices.ComVisible(false)]
    [System.CLSCompliant(false)]
    public new class TOraLoaderMeta : TDALoader.__n5dbb8e863f3217926cb77ed6
    {
      internal static TOraLoaderMeta MetaInstance;

      public TOraLoaderMeta ()
      {
        FInstanceTypeHandle = typeof ( TOraLoader ).TypeHandle ;
        FClassParent = TDALoader.__n5dbb8e863f3217926cb77ed6.__nb235c1e93c71e7796b98d39c ;
      }
      static TOraLoaderMeta ()
      {
        MetaInstance = new TOraLoaderMeta ();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor ( typeof ( TOraLoader ).TypeHandle ) ;
      }

      /// <summary>
      /// The TAliasType attribute records the meta class type behind the ColumnClassKind return
      /// type.
      /// </summary>
      [return: TAliasType(typeof(TDAColumn.__n4cb6f185edfc411127b6b35a))]
      protected override TDAColumn.ColumnClassKind DAColumnClass ()
      {
        // Reading TDPColumnMeta.MetaInstance triggers TDPColumnMeta's static constructor first, so
        // the value is already built here. The `as` cast yields null instead of throwing if the
        // object is not a TDAColumn.__n4cb6f185edfc411127b6b35a.
        return TDPColumn.TDPColumnMeta.MetaInstance as TDAColumn.__n4cb6f185edfc411127b6b35a;
      }

      /// <summary>
      /// Owner goes straight to the TOraLoader constructor; this method adds no checks of its own.
      /// </summary>
      public override object __n44d8890f883820620ec58307 ( Component Owner )
      {
        object __result = default ( object );
        __result = new TOraLoader ( Owner) as object;
        return __result;
      }
    }
  }
  #endregion TOraLoader

  #region TConnectDialog

  [TUnitName("JallaRel.Odac.OdacVcl")]
  public partial class TConnectDialog : JallaRel.Dac.TCustomConnectDialog
  {
    [System.CLSCompliant(false)]
    [System.Runtime.InteropServices.ComVisible(false)]
    public new class TConnectDialogMeta : JallaRel.Dac.TCustomConnectDialog.__n431dd71a9935110f98a6faec
    {
      internal static TConnectDialogMeta MetaInstance;

      public TConnectDialogMeta ()
      {
        FInstanceTypeHandle = typeof ( TConnectDialog ).TypeHandle ;
        FClassParent = JallaRel.Dac.TCustomConnectDialog.__n431dd71a9935110f98a6faec.__nb235c1e93c71e7796b98d39c ;
      }
      static TConnectDialogMeta ()
      {
        MetaInstance = new TConnectDialogMeta ();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor ( typeof ( TConnectDialog ).TypeHandle ) ;
      }

      /// <summary>
      /// Builds a TConnectDialog for the given Owner, in the same way the loader factory works.
      /// </summary>
      public override object __n44d8890f883820620ec58307 ( Component Owner )
      {
        object __result = default ( object );
        __result = new TConnectDialog ( Owner) as object;
        return __result;
      }
    }
  }
  #endregion TConnectDialog

  #region TOraServerEnumerator

  [TUnitName("JallaRel.Odac.OraServices")]
  public partial class TOraServerEnumerator : TCRServerEnumerator
  {
    [System.CLSCompliant(false)]
    [System.Runtime.InteropServices.ComVisible(false)]
    public new class TOraServerEnumeratorMeta : TCRServerEnumerator.__n034ef829da5dfc445c8af38e
    {
      internal static TOraServerEnumeratorMeta MetaInstance;

      public TOraServerEnumeratorMeta ()
      {
        FInstanceTypeHandle = typeof ( TOraServerEnumerator ).TypeHandle ;
        FClassParent = TCRServerEnumerator.__n034ef829da5dfc445c8af38e.__nb235c1e93c71e7796b98d39c ;
      }
      static TOraServerEnumeratorMeta ()
      {
        MetaInstance = new TOraServerEnumeratorMeta ();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor ( typeof ( TOraServerEnumerator ).TypeHandle ) ;
      }

      /// <summary>
      /// The parent factory it overrides takes no arguments, so the enumerator is built with its
      /// parameterless constructor.
      /// </summary>
      public override object __n44d8890f883820620ec58307 ()
      {
        object __result = default ( object );
        __result = new TOraServerEnumerator () as object;
        return __result;
      }
    }
  }
  #endregion TOraServerEnumerator

  #region TOraPackageParser

  internal partial class TOraPackageParser : TParser
  {
    /// <summary>
    /// Declared protected internal, which lets it match an internal parser class while still
    /// overriding the parent's meta members.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [System.CLSCompliant(false)]
    protected internal new class TOraPackageParserMeta : TParser.__n73a5d83052b67db37e7d5dc5
    {
      internal static TOraPackageParserMeta MetaInstance;

      public TOraPackageParserMeta ()
      {
        FInstanceTypeHandle = typeof ( TOraPackageParser ).TypeHandle ;
        FClassParent = TParser.__n73a5d83052b67db37e7d5dc5.__nb235c1e93c71e7796b98d39c ;
      }
      static TOraPackageParserMeta ()
      {
        MetaInstance = new TOraPackageParserMeta ();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor ( typeof ( TOraPackageParser ).TypeHandle ) ;
      }

      /// <summary>
      /// One of three overloads, chosen at compile time by argument type: a string goes here, a
      /// TStream goes to the next one, and no arguments goes to the last. An untyped null literal
      /// matches both the string and the TStream overloads, so the call is ambiguous and will not
      /// compile.
      /// </summary>
      public override object __n44d8890f883820620ec58307 ( [System.Runtime.InteropServices.In] string Text )
      {
        object __result = default ( object );
        __result = new TOraPackageParser ( Text ) as object;
        return __result;
      }

      /// <summary>
      /// Passes the stream object itself to the TOraPackageParser constructor, which reads from it
      /// from then on.
      /// </summary>
      public override object __n44d8890f883820620ec58307 ( [System.Runtime.InteropServices.In] TStream Stream )
      {
        object __result = default ( object );
        __result = new TOraPackageParser ( Stream ) as object;
        return __result;
      }

      /// <summary>
      /// Builds a parser with no source text or stream.
      /// </summary>
      public override object __n44d8890f883820620ec58307 ()
      {
        object __result = default ( object );
        __result = new TOraPackageParser () as object;
        return __result;
      }
    }
  }
  #endregion TOraPackageParser

  #region TConnectForm

  [TUnitName("JallaRel.Odac.ConnectForm")]
  public partial class TConnectForm : Borland.Vcl.TForm
  {
    [System.CLSCompliant(false)]
    [System.Runtime.InteropServices.ComVisible(false)]
    public new class TConnectFormMeta : Borland.Vcl.TForm.__n5b1e0a34e8ae09a62a0eb5a3
    {
      internal static TConnectFormMeta MetaInstance;

      public TConnectFormMeta ()
      {
        FInstanceTypeHandle = typeof ( TConnectForm ).TypeHandle ;
        FClassParent = TForm.__n5b1e0a34e8ae09a62a0eb5a3.__nb235c1e93c71e7796b98d39c ;
      }
      static TConnectFormMeta ()
      {
        MetaInstance = new TConnectFormMeta ();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor ( typeof ( TConnectForm ).TypeHandle ) ;
      }

      /// <summary>
      /// The one-argument form builds the form from AOwner alone.
      /// </summary>
      public override object __n44d8890f883820620ec58307 ( Component AOwner )
      {
        object __result = default ( object );
        __result = new TConnectForm ( AOwner) as object;
        return __result;
      }

      /// <summary>
      /// The default-value attributes record 0 for both Dummy and DummyInDefaults.
      /// </summary>
      public override object __n031d950c2947446590b0e203 ( Component AOwner, [System.Runtime.InteropServices.DefaultParameterValue(0)] int Dummy, [System.Runtime.InteropServices.In] [System.Runtime.InteropServices.DefaultParameterValue((__n0be0df517a220723ab663310)0)] __n0be0df517a220723ab663310 DummyInDefaults )
      {
        object __result = default ( object );
        // DummyInDefaults is cast to TCustomForm.TCreateMode, so only its number carries over: a
        // value of 0 arrives as (TCreateMode)0, and Dummy is passed through unchanged.
        __result = new TConnectForm ( AOwner, Dummy, (TCustomForm.TCreateMode)DummyInDefaults) as object;
        return __result;
      }
    }
  }
  #endregion TConnectForm

  #region TOraAlerterUtils

  [TUnitName("JallaRel.Odac.OraAlerter")]
  public partial class TOraAlerterUtils
  {
    static TOraAlerterUtilsMeta MetaInstance;
    /// <summary>
    /// Like the other utils meta classes, it sets only the type handle and has a parameterless
    /// virtual factory.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    [System.CLSCompliant(false)]
    public class TOraAlerterUtilsMeta : Borland.Delphi.__na21253d601aa31a4612b438b
    { public static TOraAlerterUtilsMeta MetaInstance;
      public TOraAlerterUtilsMeta ()
      {
        FInstanceTypeHandle = typeof ( TOraAlerterUtils ).TypeHandle ;
      }
      static TOraAlerterUtilsMeta ()
      {
        MetaInstance = new TOraAlerterUtilsMeta ();
        // Makes sure TOraAlerterUtils's static setup has run once this meta instance exists.
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor ( typeof ( TOraAlerterUtils ).TypeHandle ) ;
      }

      public virtual object __n44d8890f883820620ec58307 ()
      {
        object __result = default ( object );
        __result = new TOraAlerterUtils () as object;
        return __result;
      }
    }
  }
  #endregion TOraAlerterUtils

  #region TOraErrorHandlerUtils

  [TUnitName("JallaRel.Odac.OraErrHand")]
  public partial class TOraErrorHandlerUtils
  {
    static TOraErrorHandlerUtilsMeta MetaInstance;
    /// <summary>
    /// Same pattern as the other utils meta classes: no parent link, one static instance, and a
    /// parameterless factory.
    /// </summary>
    [System.CLSCompliant(false)]
    [System.Runtime.InteropServices.ComVisible(false)]
    public class TOraErrorHandlerUtilsMeta : Borland.Delphi.__na21253d601aa31a4612b438b
    { public static TOraErrorHandlerUtilsMeta MetaInstance;
      public TOraErrorHandlerUtilsMeta ()
      {
        FInstanceTypeHandle = typeof ( TOraErrorHandlerUtils ).TypeHandle ;
      }
      static TOraErrorHandlerUtilsMeta ()
      {
        MetaInstance = new TOraErrorHandlerUtilsMeta ();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor ( typeof ( TOraErrorHandlerUtils ).TypeHandle ) ;
      }

      /// <summary>
      /// Returns a new TOraErrorHandlerUtils on each call; nothing is cached between calls.
      /// </summary>
      public virtual object __n44d8890f883820620ec58307 ()
      {
        object __result = default ( object );
        __result = new TOraErrorHandlerUtils () as object;
        return __result;
      }
    }
  }
  #endregion TOraErrorHandlerUtils
}
