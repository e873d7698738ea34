/*
 * Design-time editors for the table and stored-procedure components. Each one builds its
 * context-menu verbs when the designer calls InitVerbs. The stored-procedure editor also takes
 * over the verb at the highest index and uses it to convert the component into a TMSQuery. Both
 * classes force the MSDesign unit's class constructor to run first, so whatever that unit sets up
 * exists before any verb is created. Verb order matters here, because ExecuteVerb recognises the
 * conversion verb only by its position.
 */
using System; using System.ComponentModel; using System.Drawing; using System.Drawing.Design; 
  using System.ComponentModel.Design; using System.Data; using System.Windows.Forms; using System.Collections; 
  using Borland.Vcl; using Borland.Delphi; using Borland.Vcl.Design.DesignWindows; using Borland.Vcl.Design.VCLDesignerServices; using JallaRel.Dac;
  using JallaRel.Dac.Design; using Borland.Studio.ToolsAPI; using System.Runtime.CompilerServices; using System.Runtime.InteropServices;
  using Microsoft.Win32;
  using Borland.Vcl.Design;
  using JallaRel.Sdac;
  using JallaRel.Sdac.Design.Units;
  using JallaRel.Sdac.Design;
  
  namespace JallaRel.Sdac.Design
  {
    [TUnitName("JallaRel.Sdac.Design.MSDesign")]
    public partial class TMSTableEditor : TMSDataSetEditor
    {
      
    
      static TMSTableEditor() 
      {
          // The runtime runs a class constructor at most once, so forcing MSDesign here and again
          // in other classes costs nothing after the first call.
          System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Sdac.Design.Units.MSDesign).TypeHandle);
      }
      
      public TMSTableEditor(Component AComponent, Borland.Vcl.Design.IDesigner ADesigner) : base(AComponent, ADesigner)
      {
      }
      
      /// <summary>
      /// The editor's own verbs are added before the base class runs its setup, in the order
      /// written here.
      /// </summary>
      protected internal override void InitVerbs()
      {
          base.AddVerb("Fields &Editor...", new TVerbMethod(this.ShowFieldsEditor));
          // Unlike the verbs next to it, this one is given two values from shared design code
          // rather than a TVerbMethod bound to this editor.
          base.AddVerb("MSTable E&ditor...", JallaRel.Dac.Design.TDATableEditorForm.__n8c65062d1fca1ddca4927de2.__nb235c1e93c71e7796b98d39c, TMSDesignUtilsAlias.h.bl);
          base.AddVerb("Data Editor...", new TVerbMethod(this.ShowDataEditor));
          base.InitVerbs();
        }
    }
    
    [TUnitName("JallaRel.Sdac.Design.MSDesign")]
    public partial class TMSStoredProcEditor : TMSDataSetEditor
    {
      
      static TMSStoredProcEditor() 
      {
          System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(JallaRel.Sdac.Design.Units.MSDesign).TypeHandle);
      }
      
      public TMSStoredProcEditor(Component AComponent, Borland.Vcl.Design.IDesigner ADesigner) : base(AComponent, ADesigner)
      {
      }
      
      protected internal override void InitVerbs()
      {
          base.AddVerb("Fields &Editor...", new TVerbMethod(this.ShowFieldsEditor));
          base.AddVerb("MSStoredProc E&ditor...", JallaRel.SDac.Design.TMSStoredProcEditorForm.n.br, TMSDesignUtilsAlias.h.bl);
          base.AddVerb("Data Editor...", new TVerbMethod(this.ShowDataEditor));
          // It is bound to the data-editor handler, but ExecuteVerb handles the highest index
          // itself and never passes it to the base class.
          base.AddVerb("Convert to TMSQuery", new TVerbMethod(this.ShowDataEditor));
          base.InitVerbs();
        }
        
        /// <summary>
        /// Example: if exactly these four verbs exist, the count is 4, so index 3 converts the
        /// component and indices 0 to 2 go to the base class. Any verb added after this one would
        /// take index count minus 1 and lose its own action.
        /// </summary>
        public override void ExecuteVerb(int Index)
        {
            if (Index == this.GetVerbCount() - 1) {
                // Passes the designer, this component and the TMSQuery class value to the shared
                // converter in DADesign.
                JallaRel.Dac.Design.Units.DADesign.ConvertToClass(this.Designer, this.Component, TMSQuery.__nf0d5b503bfe1e6da321b4f87.__nb235c1e93c71e7796b98d39c);
          }
          else {
                base.ExecuteVerb(Index);
            }
        }
    }
  }
