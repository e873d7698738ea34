// Stands in for the designer interfaces of the Borland VCL for .NET design-time assembly (DesignIntf):
// the form designer the IDE hands to editors, its selection list and the design notifications.
// The IDE is the host: a designer is whatever the host (or a test) implements.
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Borland.Vcl.Design
{
    /// <summary>Receives one string of a list (property values, component names).</summary>
    public delegate void TGetStrProc(string S);

    /// <summary>What a property editor offers in the object inspector.</summary>
    [Flags]
    public enum TPropertyAttributes
    {
        paValueList = 1, paDialog = 4, paMultiSelect = 8, paSortList = 0x20, paReadOnly = 0x40, paRevertable = 0x80
    }

    /// <summary>The form designer of one module, as the IDE gives it to editors.</summary>
    public interface IDesigner60
    {
        void Modified();
        Component GetRoot();
        Component GetComponent(string Name);
        void GetComponentNames(object TypeData, TGetStrProc Proc);
        IDesigner GetAncestorDesigner();
        void GetSelections(IDesignerSelections List);
        void SetSelections(IDesignerSelections List);
        void SelectComponent(MarshalByRefObject Instance);
        void Activate();
        void ModuleFileNames(ref string ImplFileName, ref string IntfFileName, ref string FormFileName);
        Component CreateComponent(Borland.Delphi.TClass ComponentClass, Component Parent, int Left, int Top, int Width, int Height);
    }

    public interface IDesigner : IDesigner60 { }

    /// <summary>The designer's list of selected objects.</summary>
    public interface IDesignerSelections
    {
        int Add(MarshalByRefObject Item);
        MarshalByRefObject Get(int Index);
        int GetCount();
    }

    /// <summary>Told by the IDE of every designer event; registered through DesignIntf.RegisterDesignNotification.</summary>
    public interface IDesignNotification
    {
        void ItemDeleted(IDesigner ADesigner, MarshalByRefObject AItem);
        void ItemInserted(IDesigner ADesigner, MarshalByRefObject AItem);
        void ItemsModified(IDesigner ADesigner);
        void SelectionChanged(IDesigner ADesigner, IDesignerSelections ASelection);
        void DesignerOpened(IDesigner ADesigner, bool AResurrecting);
        void DesignerClosed(IDesigner ADesigner, bool AGoingDormant);
    }

    /// <summary>The selection list DesignIntf.CreateSelectionList hands out.</summary>
    public class TDesignerSelections : IDesignerSelections
    {
        readonly List<MarshalByRefObject> FList = new List<MarshalByRefObject>();
        public int Add(MarshalByRefObject Item) { FList.Add(Item); return FList.Count - 1; }
        public MarshalByRefObject Get(int Index) => FList[Index];
        public int GetCount() => FList.Count;
    }
}
