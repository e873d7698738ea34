/*
 * Declares eleven design-time editor classes, each a thin subclass of an editor from
 * JallaRel.Dac.Design. Every constructor passes the edited Component and the IDesigner to its base
 * unchanged and adds nothing else, so all behaviour comes from the base classes. The query, table
 * and stored-procedure editors derive from TMyDataSetEditor rather than directly from the shared
 * base. Every class carries the same TUnitName attribute value.
 */
using System;
using System.ComponentModel;
using Borland.Delphi;
using Borland.Vcl.Design;

namespace JallaRel.MyDac.Design
{
  [TUnitName("JallaRel.MyDac.Design.MyDesign")]
  public class TMyCommandEditor : JallaRel.Dac.Design.TDASQLEditor
  {
    public TMyCommandEditor(Component AComponent, IDesigner ADesigner) : base(AComponent, ADesigner)
    {
    }
  } // TMyCommandEditor

  /// <summary>
  /// TMyDataSetEditor is also the base of the query, table and stored-procedure editors below, so a
  /// member added or overridden here changes all four editors at once.
  /// </summary>
  [TUnitName("JallaRel.MyDac.Design.MyDesign")]
  public class TMyDataSetEditor : JallaRel.Dac.Design.TDADataSetEditor
  {
    public TMyDataSetEditor(Component AComponent, IDesigner ADesigner) : base(AComponent, ADesigner)
    {
    }
  } // TMyDataSetEditor

  /// <summary>
  /// TMyQueryEditor gets its behaviour only through TMyDataSetEditor, which adds nothing yet, so it
  /// currently acts exactly like TDADataSetEditor.
  /// </summary>
  [TUnitName("JallaRel.MyDac.Design.MyDesign")]
  public class TMyQueryEditor : TMyDataSetEditor
  {
    public TMyQueryEditor(Component AComponent, IDesigner ADesigner) : base(AComponent, ADesigner)
    {
    }
  } // TMyQueryEditor

  [TUnitName("JallaRel.MyDac.Design.MyDesign")]
  public class TMyTableEditor : TMyDataSetEditor
  {
    public TMyTableEditor(Component AComponent, IDesigner ADesigner) : base(AComponent, ADesigner)
    {
    }
  } // TMyTableEditor

  [TUnitName("JallaRel.MyDac.Design.MyDesign")]
  public class TMyStoredProcEditor : TMyDataSetEditor
  {
    public TMyStoredProcEditor(Component AComponent, IDesigner ADesigner) : base(AComponent, ADesigner)
    {
    }
  } // TMyStoredProcEditor

  [TUnitName("JallaRel.MyDac.Design.MyDesign")]
  public class TMyUpdateSQLEditor : JallaRel.Dac.Design.TDAUpdateSQLEditor
  {
    public TMyUpdateSQLEditor(Component AComponent, IDesigner ADesigner) : base(AComponent, ADesigner)
    {
    }
  } // TMyUpdateSQLEditor

  /// <summary>
  /// Besides deriving from TDAComponentEditor, this class also lists IDisposable. Inside the
  /// constructor, the parameter named Component shares its name with its type.
  /// </summary>
  [TUnitName("JallaRel.MyDac.Design.MyDesign")]
  public class TMyServerControlEditor : JallaRel.Dac.Design.TDAComponentEditor, IDisposable
  {
    public TMyServerControlEditor(Component Component, IDesigner aDesigner) : base(Component, aDesigner)
    {
    }
  } // TMyServerControlEditor

  [TUnitName("JallaRel.MyDac.Design.MyDesign")]
  public class TMyScriptEditor : JallaRel.Dac.Design.TDAScriptEditor
  {
    public TMyScriptEditor(Component AComponent, IDesigner ADesigner) : base(AComponent, ADesigner)
    {
    }
  } // TMyScriptEditor

  /// <summary>
  /// The dump, backup, loader and builder editors derive directly from TDAComponentEditor, like the
  /// server control editor, rather than from a SQL or data-set editor.
  /// </summary>
  [TUnitName("JallaRel.MyDac.Design.MyDesign")]
  public class TMyDumpEditor : JallaRel.Dac.Design.TDAComponentEditor
  {
    public TMyDumpEditor(Component AComponent, IDesigner ADesigner) : base(AComponent, ADesigner)
    {
    }
  } // TMyDumpEditor

  [TUnitName("JallaRel.MyDac.Design.MyDesign")]
  public class TMyBackupEditor : JallaRel.Dac.Design.TDAComponentEditor
  {
    public TMyBackupEditor(Component AComponent, IDesigner ADesigner) : base(AComponent, ADesigner)
    {
    }
  } // TMyBackupEditor

  [TUnitName("JallaRel.MyDac.Design.MyDesign")]
  public class TMyLoaderEditor : JallaRel.Dac.Design.TDAComponentEditor
  {
    public TMyLoaderEditor(Component AComponent, IDesigner ADesigner) : base(AComponent, ADesigner)
    {
    }
  } // TMyLoaderEditor

  [TUnitName("JallaRel.MyDac.Design.MyDesign")]
  public class TMyBuilderEditor : JallaRel.Dac.Design.TDAComponentEditor
  {
    public TMyBuilderEditor(Component AComponent, IDesigner ADesigner) : base(AComponent, ADesigner)
    {
    }
  } // TMyBuilderEditor
} // JallaRel.MyDac.Design
