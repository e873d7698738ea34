/*
 * Gives design-time code one way to reach params, macros, execution and the after-execute event on
 * different component classes. Each static method tests the component against TCustomDASQL first,
 * then TCustomDADataSet, and for macros also TDAScript. It then acts on the first match. A
 * component of any other type makes a getter return null, and a setter or Execute does nothing.
 */
using System.ComponentModel;
using JallaRel.Dac;

namespace JallaRel.Dac.Design {
  using Borland.Delphi;
  using Borland.Vcl;

[TUnitNameAttribute("JallaRel.Dac.Design.DADesignUtils")]
public partial class TDADesignUtilsAlias : TCRDesignUtilsAlias {
  [TMethodAttribute(4u)]
  public static TDAParams GetParams(TDADesignUtilsAlias.k Self, Component Obj) {
    TDAParams Result = default(TDAParams);
    
    Result = null;
    // A TDAScript falls through both tests and gets null here, although GetMacros below does serve
    // it.
    if (Obj is TCustomDASQL) Result = (Obj as TCustomDASQL).Params;
    else if (Obj is TCustomDADataSet) Result = (Obj as TCustomDADataSet).Params;
    return Result;
  }
  
  [TMethodAttribute(4u)]
  public static void SetParams(TDADesignUtilsAlias.k Self, Component Obj, TDAParams Value) {
    if (Obj is TCustomDASQL) (Obj as TCustomDASQL).Params = Value;
    else if (Obj is TCustomDADataSet) (Obj as TCustomDADataSet).Params = Value;
  }
  
  [TMethodAttribute(4u)]
  public static TMacros GetMacros(TDADesignUtilsAlias.k Self, Component Obj) {
    TMacros Result = default(TMacros);
    
    Result = null;
    if (Obj is TCustomDASQL) Result = (Obj as TCustomDASQL).Macros;
    else if (Obj is TCustomDADataSet) Result = (Obj as TCustomDADataSet).Macros;
    else if (Obj is TDAScript) Result = (Obj as TDAScript).Macros;
    return Result;
  }
  
  [TMethodAttribute(4u)]
  public static void SetMacros(TDADesignUtilsAlias.k Self, Component Obj, TMacros Value) {
    if (Obj is TCustomDASQL) (Obj as TCustomDASQL).Macros = Value;
    else if (Obj is TCustomDADataSet) (Obj as TCustomDADataSet).Macros = Value;
    else if (Obj is TDAScript) (Obj as TDAScript).Macros = Value;
  }
  
  [TMethodAttribute(4u)]
  public static void Execute(TDADesignUtilsAlias.k Self, Component Obj) {
    if (Obj is TCustomDASQL) (Obj as TCustomDASQL).Execute();
    else if (Obj is TCustomDADataSet) (Obj as TCustomDADataSet).Execute();
  }
  
  [TMethodAttribute(4u)]
  public static TAfterExecuteEvent GetAfterExecute(TDADesignUtilsAlias.k Self, Component Obj) {
    TAfterExecuteEvent Result = default(TAfterExecuteEvent);
    
    Result = null;
    if (Obj is TCustomDASQL) Result = (Obj as TCustomDASQL).get_AfterExecute();
    else if (Obj is TCustomDADataSet) Result = (Obj as TCustomDADataSet).get_AfterExecute();
    return Result;
  }
  
  [TMethodAttribute(4u)]
  public static void SetAfterExecute(TDADesignUtilsAlias.k Self, Component Obj, TAfterExecuteEvent Value) {
    if (Obj is TCustomDASQL) (Obj as TCustomDASQL).set_AfterExecute(Value);
    else if (Obj is TCustomDADataSet) (Obj as TCustomDADataSet).set_AfterExecute(Value);
  }
  
  [TMethodAttribute(4u)]
  public static bool HasParams(TDADesignUtilsAlias.k Self, Component Obj) {
    bool Result = default(bool);
    
    // Accepts exactly the types GetParams reads. A TDAScript gives false even though it has
    // macros.
    Result = Obj is TCustomDASQL || Obj is TCustomDADataSet;
    return Result;
  }

  static TDADesignUtilsAlias() {
    // Makes the DADesignUtils unit type's class constructor run before these helpers are first
    // used.
    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Dac.Design.Units.DADesignUtils).TypeHandle);
  }

  public TDADesignUtilsAlias() {
  }
}
}
