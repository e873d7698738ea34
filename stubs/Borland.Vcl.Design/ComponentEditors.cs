// Stands in for the component editors of the Borland VCL for .NET design-time assembly (DesignEditors):
// TComponentEditor, which the IDE creates for a component to give its context-menu verbs and its Edit.
using System;
using System.ComponentModel;
using Borland.Delphi;

namespace Borland.Vcl.Design
{
    public class TComponentEditor : MarshalByRefObject
    {
        /// <summary>Class reference of TComponentEditor; its virtual constructor is (AComponent, ADesigner).</summary>
        public class __nfce92e2b12d353066a465689 : __na21253d601aa31a4612b438b
        {
            public static __na21253d601aa31a4612b438b ClassInstance;
            static readonly __nfce92e2b12d353066a465689 FInstance = new __nfce92e2b12d353066a465689();
            public static __nfce92e2b12d353066a465689 __nb235c1e93c71e7796b98d39c => FInstance;
            public __nfce92e2b12d353066a465689() { FInstanceTypeHandle = typeof(TComponentEditor).TypeHandle; }
            public virtual object __n44d8890f883820620ec58307(Component AComponent, IDesigner ADesigner) =>
                Activator.CreateInstance(TObjectHelper.ClassInfo(this), AComponent, ADesigner);
        }

        readonly Component FComponent;
        readonly IDesigner FDesigner;
        public TComponentEditor(Component AComponent, IDesigner ADesigner) { FComponent = AComponent; FDesigner = ADesigner; }
        protected TComponentEditor() { }

        public Component Component => FComponent;
        public IDesigner Designer => FDesigner;
        public virtual int GetVerbCount() => 0;
        public virtual string GetVerb(int Index) => "";
        public virtual void ExecuteVerb(int Index) { }
        /// <summary>Double-click in the designer: runs the first verb when there is one.</summary>
        public virtual void Edit() { if (GetVerbCount() > 0) ExecuteVerb(0); }
    }
}
