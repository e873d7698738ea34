/*
 * Forces the static initializers of the listed unit types, in list order, the first time
 * OraSessionEditor is touched, then calls initialization as a final hook. Besides that static
 * constructor, the class only nests EditorUtilsHolder, whose single private static field starts at
 * its default value.
 */
using System.Runtime.CompilerServices;
using Borland.Delphi.Units;
using Borland.Vcl.Units;
using JallaRel.Dac.Units;
using JallaRel.Dac.Design.Units;
using JallaRel.Odac.Units;

namespace JallaRel.Odac.Design.Units {
  public sealed class OraSessionEditor {
    static OraSessionEditor() {
      // This type is already being initialized on this thread, so this call returns immediately. A
      // type already initialized elsewhere is likewise skipped, so each call in the list runs its
      // initializer at most once.
      RuntimeHelpers.RunClassConstructor(typeof(OraSessionEditor).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Windows).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Messages).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(SysUtils).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Classes).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Graphics).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Controls).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Vcl.Units.Forms).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Dialogs).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(StdCtrls).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Mask).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(ExtCtrls).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(ComCtrls).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(DacVcl).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Buttons).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(DBToolsClient).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(DBAccess).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(DAConnectionEditor).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Ora).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(OraCall).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(CRDesignUtils).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Variants).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(OdacVcl).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(OraToolsClient).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(OraDesign).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(OraDesignUtils).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(MemData).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(OraClasses).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(Db).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(DAEditor).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(DADesignUtils).TypeHandle);
      // An exception from any type initializer above propagates as TypeInitializationException. It
      // also marks OraSessionEditor itself as failed, so later access rethrows instead of
      // retrying.
      initialization();
    }
    public static void initialization() {
    }
    /// <summary>
    /// Private nested holder: nothing outside OraSessionEditor can reach it, and being static it
    /// carries no instance state.
    /// </summary>
    static class EditorUtilsHolder {
      /// <summary>
      /// Named the same as its type, which C# allows and resolves by context. It keeps the type's
      /// default value until assigned.
      /// </summary>
      static TOraSessionEditorUtils TOraSessionEditorUtils;
    }
  }
}
