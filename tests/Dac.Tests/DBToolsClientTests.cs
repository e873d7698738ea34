using System;
using System.ComponentModel;
using Borland.Vcl.Design;
using JallaRel.Dac.Design;
using Xunit;

namespace Dac.Tests
{
    public class DBToolsClientTests
    {
        class ToolsServiceClass : TCustomDBToolsService.m { public string Namespace => GetNamespace(); }

        // A tools service class that does not name its own namespace gets the tools' one.
        [Fact]
        public void A_tools_service_class_without_its_own_namespace_names_the_tools_namespace()
        {
            Assert.Equal("JallaRel.DbTools", new ToolsServiceClass().Namespace);
        }

        class Notifier : TCustomSourceNotifier
        {
            public bool Freed, FreedWhenNotified, Notified;
            public override void OnSqlSourceDeleted() { Notified = true; FreedWhenNotified = Freed; }
        }

        class Source : TCustomSqlSource
        {
            public Source(Component component, Notifier notifier) { FComponent = component; FSqlSourceNotifier = notifier; }
            public override void CheckRename() { }
            public override void CheckConnectionChange(bool InternalCheck) { }
            public override void CheckChanges() { }
            protected override TCustomSourceNotifier.p GetSourceNotifierClass() => null;
            protected override void FreeSourceNotifier() => ((Notifier)FSqlSourceNotifier).Freed = true;
        }

        class Designer : IDesigner
        {
            public void Modified() { }
            public Component GetRoot() => null;
            public Component GetComponent(string Name) => null;
            public void GetComponentNames(object TypeData, TGetStrProc Proc) { }
            public IDesigner GetAncestorDesigner() => null;
            public void GetSelections(IDesignerSelections List) { }
            public void SetSelections(IDesignerSelections List) { }
            public void SelectComponent(MarshalByRefObject Instance) { }
            public void Activate() { }
            public void ModuleFileNames(ref string ImplFileName, ref string IntfFileName, ref string FormFileName) { }
            public Component CreateComponent(Borland.Delphi.TClass ComponentClass, Component Parent, int Left, int Top, int Width, int Height) => null;
        }

        // A SQL source deleted in the designer is reported through its notifier, which is still alive when it reports.
        [Fact]
        public void A_deleted_source_is_reported_through_its_notifier_before_the_notifier_is_freed()
        {
            var component = new Component();
            var notifier = new Notifier();
            var list = new TSqlSourceList();
            ((Borland.Vcl.TList)list).Add(new Source(component, notifier));
            list.Delete(component, true);
            list.CheckDeletedComponents(new Designer());
            Assert.True(notifier.Notified);
            Assert.False(notifier.FreedWhenNotified);
        }
    }
}
