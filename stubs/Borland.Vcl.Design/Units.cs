// Stands in for the unit classes of the Borland VCL for .NET design-time assembly: DesignIntf (the editor and
// notification registry the IDE reads) and the units whose initialization the parts run.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Borland.Delphi;

namespace Borland.Vcl.Design.Units
{
    public static class DesignIntf
    {
        /// <summary>A property editor registration: the editor class for a property type, owner class and name.</summary>
        public sealed class TPropertyEditorEntry
        {
            public Type PropertyType; public TClass ComponentClass; public string PropertyName; public TClass EditorClass;
        }
        public static readonly List<TPropertyEditorEntry> PropertyEditors = new List<TPropertyEditorEntry>();
        public static readonly Dictionary<TClass, TClass> ComponentEditors = new Dictionary<TClass, TClass>();
        public static readonly List<IDesignNotification> DesignNotifications = new List<IDesignNotification>();

        public static void RegisterPropertyEditor(Type PropertyType, TClass ComponentClass, string PropertyName, TClass EditorClass) =>
            PropertyEditors.Add(new TPropertyEditorEntry { PropertyType = PropertyType, ComponentClass = ComponentClass, PropertyName = PropertyName, EditorClass = EditorClass });
        public static void RegisterComponentEditor(TClass ComponentClass, TClass ComponentEditor) => ComponentEditors[ComponentClass] = ComponentEditor;
        public static void RegisterDesignNotification(IDesignNotification DesignNotification) => DesignNotifications.Add(DesignNotification);
        public static void UnregisterDesignNotification(IDesignNotification DesignNotification) => DesignNotifications.Remove(DesignNotification);
        public static IDesignerSelections CreateSelectionList() => new TDesignerSelections();
    }

    /// <summary>Design-time units whose initialization the parts run and of which they call nothing.</summary>
    public static class ComponentDesigner { }
    public static class DesignEditors { }
    public static class FldLinks { }
}
