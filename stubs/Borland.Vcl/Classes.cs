// Stands in for the VCL for .NET Classes unit (Borland.Vcl.dll): the component model over System.ComponentModel.Component
// (TComponentHelper, owner/children/free-notifications), TPersistent, the filer classes, streams, lists, string lists,
// collections and threads. Written from the calls the parts make.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Borland.Delphi;

namespace Borland.Vcl
{
    public enum TOperation { opInsert, opRemove }
    [Flags] public enum TComponentState { csLoading = 1, csReading = 2, csWriting = 4, csDestroying = 8, csDesigning = 16, csAncestor = 32, csUpdating = 64, csFixups = 128, csFreeNotification = 256, csInline = 512, csDesignInstance = 1024 }
    /// <summary>The component states as bit positions (1 &lt;&lt; value is the TComponentState flag).</summary>
    public enum TComponentStateType { csLoading, csReading, csWriting, csDestroying, csDesigning, csAncestor, csUpdating, csFixups, csFreeNotification, csInline, csDesignInstance }
    /// <summary>The TComponentState values under the other name the parts use.</summary>
    public static class TComponentStateValues
    {
        public const TComponentState csLoading = TComponentState.csLoading, csReading = TComponentState.csReading, csWriting = TComponentState.csWriting,
            csDestroying = TComponentState.csDestroying, csDesigning = TComponentState.csDesigning, csAncestor = TComponentState.csAncestor,
            csUpdating = TComponentState.csUpdating, csFixups = TComponentState.csFixups, csFreeNotification = TComponentState.csFreeNotification,
            csInline = TComponentState.csInline, csDesignInstance = TComponentState.csDesignInstance;
    }
    [Flags] public enum TComponentStyle { csInheritable = 1, csCheckPropAvail = 2, csSubComponent = 4, csTransient = 8 }
    public enum TSeekOrigin { soBeginning, soCurrent, soEnd }
    public enum TDuplicates { dupIgnore, dupAccept, dupError }
    public enum TListNotification { lnAdded, lnExtracted, lnDeleted }
    public enum TAlignment { taLeftJustify, taRightJustify, taCenter }
    public delegate void TGetChildProc(Component Child);
    public delegate void TNotifyEvent(object Sender);
    public delegate void TReaderProc(TReader Reader);
    public delegate void TWriterProc(TWriter Writer);
    public delegate void TStreamProc(TStream Stream);
    public delegate int TListSortCompare(object Item1, object Item2);
    public delegate int TStringListSortCompare(TStringList List, int Index1, int Index2);
    public delegate void TThreadMethod();

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public class TComponentNameAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public class THandleAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public class VariantAttribute : Attribute { }

    /// <summary>The protected virtual methods of a component, as the runtime calls them (under each name the parts implement).</summary>
    public interface __n540d45434920155a96117943
    {
        void Loaded(); void SetName(string NewName); void GetChildren(TGetChildProc Proc, Component Root);
        Component GetChildOwner(); Component GetChildParent(); void Notification(Component AComponent, TOperation Operation);
        void PaletteCreated(); void ReadState(TReader Reader); void SetChildOrder(Component Child, int Order);
        void Updating(); void Updated(); void ValidateRename(Component AComponent, string CurName, string NewName);
        void ValidateContainer(Component AComponent); void ValidateInsert(Component AComponent); void WriteState(TWriter Writer);
    }
    // The same component methods under the other names the parts implement (the runtime calls the component's own methods).
    public interface IComponent
    {
        void Loaded(); void SetName(string NewName); void GetChildren(TGetChildProc Proc, Component Root);
        Component GetChildOwner(); Component GetChildParent(); void Notification(Component AComponent, TOperation Operation);
        void PaletteCreated(); void ReadState(TReader Reader); void SetChildOrder(Component Child, int Order);
        void Updating(); void Updated(); void ValidateRename(Component AComponent, string CurName, string NewName);
        void ValidateContainer(Component AComponent); void ValidateInsert(Component AComponent); void WriteState(TWriter Writer);
    }
    public interface IVclComponent
    {
        void Loaded(); void SetName(string NewName); void GetChildren(TGetChildProc Proc, Component Root);
        Component GetChildOwner(); Component GetChildParent(); void Notification(Component AComponent, TOperation Operation);
        void PaletteCreated(); void ReadState(TReader Reader); void SetChildOrder(Component Child, int Order);
        void Updating(); void Updated(); void ValidateRename(Component AComponent, string CurName, string NewName);
        void ValidateContainer(Component AComponent); void ValidateInsert(Component AComponent); void WriteState(TWriter Writer);
    }
    public interface IComponentLifecycle
    {
        void Loaded(); void SetName(string NewName); void GetChildren(TGetChildProc Proc, Component Root);
        Component GetChildOwner(); Component GetChildParent(); void Notification(Component AComponent, TOperation Operation);
        void PaletteCreated(); void ReadState(TReader Reader); void SetChildOrder(Component Child, int Order);
        void Updating(); void Updated(); void ValidateRename(Component AComponent, string CurName, string NewName);
        void ValidateContainer(Component AComponent); void ValidateInsert(Component AComponent); void WriteState(TWriter Writer);
    }
    public interface IComponentProtected
    {
        void Loaded(); void SetName(string NewName); void GetChildren(TGetChildProc Proc, Component Root);
        Component GetChildOwner(); Component GetChildParent(); void Notification(Component AComponent, TOperation Operation);
        void PaletteCreated(); void ReadState(TReader Reader); void SetChildOrder(Component Child, int Order);
        void Updating(); void Updated(); void ValidateRename(Component AComponent, string CurName, string NewName);
        void ValidateContainer(Component AComponent); void ValidateInsert(Component AComponent); void WriteState(TWriter Writer);
    }
    public interface IComponentMethods
    {
        void Loaded(); void SetName(string NewName); void GetChildren(TGetChildProc Proc, Component Root);
        Component GetChildOwner(); Component GetChildParent(); void Notification(Component AComponent, TOperation Operation);
        void PaletteCreated(); void ReadState(TReader Reader); void SetChildOrder(Component Child, int Order);
        void Updating(); void Updated(); void ValidateRename(Component AComponent, string CurName, string NewName);
        void ValidateContainer(Component AComponent); void ValidateInsert(Component AComponent); void WriteState(TWriter Writer);
    }
    public interface IComponentIDesignerNotify
    {
        void Loaded(); void SetName(string NewName); void GetChildren(TGetChildProc Proc, Component Root);
        Component GetChildOwner(); Component GetChildParent(); void Notification(Component AComponent, TOperation Operation);
        void PaletteCreated(); void ReadState(TReader Reader); void SetChildOrder(Component Child, int Order);
        void Updating(); void Updated(); void ValidateRename(Component AComponent, string CurName, string NewName);
        void ValidateContainer(Component AComponent); void ValidateInsert(Component AComponent); void WriteState(TWriter Writer);
    }
    public interface IComponentVirtuals
    {
        void Loaded(); void SetName(string NewName); void GetChildren(TGetChildProc Proc, Component Root);
        Component GetChildOwner(); Component GetChildParent(); void Notification(Component AComponent, TOperation Operation);
        void PaletteCreated(); void ReadState(TReader Reader); void SetChildOrder(Component Child, int Order);
        void Updating(); void Updated(); void ValidateRename(Component AComponent, string CurName, string NewName);
        void ValidateContainer(Component AComponent); void ValidateInsert(Component AComponent); void WriteState(TWriter Writer);
    }
    /// <summary>The protected virtual methods of a persistent object.</summary>
    public interface __n55dcf512b8b3d981086a5e3e { void AssignTo(MarshalByRefObject Dest); void DefineProperties(TFiler Filer); MarshalByRefObject GetOwner(); }
    public interface IPersistentProtected { void AssignTo(MarshalByRefObject Dest); void DefineProperties(TFiler Filer); MarshalByRefObject GetOwner(); }
    public interface IPersistentComponent { void AssignTo(MarshalByRefObject Dest); void DefineProperties(TFiler Filer); MarshalByRefObject GetOwner(); }
    public interface IPersistentMethods { void AssignTo(MarshalByRefObject Dest); void DefineProperties(TFiler Filer); MarshalByRefObject GetOwner(); }
    public interface IPersistentVirtuals { void AssignTo(MarshalByRefObject Dest); void DefineProperties(TFiler Filer); MarshalByRefObject GetOwner(); }
    public interface IPersistentDesignerNotify { void AssignTo(MarshalByRefObject Dest); void DefineProperties(TFiler Filer); MarshalByRefObject GetOwner(); }
    public interface IPersistent { void AssignTo(MarshalByRefObject Dest); void DefineProperties(TFiler Filer); MarshalByRefObject GetOwner(); }
    public interface IDesignerNotify { void Modified(); void Notification(MarshalByRefObject AnObject, TOperation Operation); }
    public interface IStreamPersist { void LoadFromStream(TStream Stream); void SaveToStream(TStream Stream); }

    public class TComponentSite : ISite
    {
        public TComponentSite(Component c) { Component = c; }
        public System.ComponentModel.IComponent Component { get; }
        public IContainer Container => null;
        public bool DesignMode => (TComponentHelper.get_ComponentState((Component)Component) & TComponentState.csDesigning) != 0;
        public string Name { get => TComponentHelper.get_Name((Component)Component); set => TComponentHelper.SetName((Component)Component, value); }
        public object GetService(Type serviceType) => null;
    }

    public class TComponentEnumerator : IEnumerator
    {
        readonly Component owner; int index = -1;
        public TComponentEnumerator(Component AComponent) { owner = AComponent; }
        public object Current => GetCurrent();
        public Component GetCurrent() => TComponentHelper.get_Components(owner, index);
        public bool MoveNext() => ++index < TComponentHelper.get_ComponentCount(owner);
        public void Reset() { index = -1; }
    }

    /// <summary>TComponent's state and behaviour for any System.ComponentModel.Component: owner, owned components, name,
    /// free notifications, component state. Virtual calls go through the component's own methods when it has them.</summary>
    public static partial class TComponentHelper
    {
        internal sealed class Data
        {
            public Component Owner; public string Name = ""; public object Tag; public int DesignInfo;
            public TComponentState State; public TComponentStyle Style = TComponentStyle.csInheritable;
            public List<Component> Components; public List<Component> FreeNotifies; public bool Hooked; public object Designer;
        }
        static readonly ConditionalWeakTable<Component, Data> table = new ConditionalWeakTable<Component, Data>();
        internal static Data D(Component c) => table.GetValue(c, _ => new Data());

        static readonly string[] compIntf = { "__n540d45434920155a96117943", "IComponent", "IVclComponent", "IComponentLifecycle", "IComponentProtected", "IComponentMethods", "IComponentIDesignerNotify", "IComponentVirtuals" };
        /// <summary>Calls the component's override of a TComponent virtual: its own method first, else the default here.</summary>
        internal static object Virtual(object c, string name, object[] args, Func<object> dflt)
        {
            var m = FindOverride(c.GetType(), name, args.Length);
            if (m == null) return dflt();
            try { return m.Invoke(c, args); } catch (TargetInvocationException e) { ExceptionHelper.Rethrow(e.InnerException); throw; }
        }
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();
        static MethodInfo FindOverride(Type t, string name, int argc)
        {
            lock (cache)
            {
                if (cache.TryGetValue((t, name), out var mi)) return mi;
                for (var x = t; x != null && x != typeof(Component) && x != typeof(object) && mi == null; x = x.BaseType)
                    foreach (var m in x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && m.GetParameters().Length == argc && !m.IsAbstract) { mi = m; break; }
                if (mi == null)
                    foreach (var i in t.GetInterfaces())
                        if (i.Namespace == "Borland.Vcl" && (Array.IndexOf(compIntf, i.Name) >= 0 || i.Name.StartsWith("IPersistent") || i == typeof(__n55dcf512b8b3d981086a5e3e)) && i.GetMethod(name) is MethodInfo im)
                        { mi = im; break; }
                cache[(t, name)] = mi;
                return mi;
            }
        }
        static void Hook(Component c)
        {
            var d = D(c);
            if (d.Hooked) return;
            d.Hooked = true;
            c.Disposed += (s, e) => HandleDisposed(c, s, e);
        }

        public static void Create(Component Self, Component AOwner)
        {
            Hook(Self);
            if (AOwner != null) InsertComponent(AOwner, Self);
        }
        public static TComponentState get_ComponentState(Component Self) => D(Self).State;
        public static TComponentStyle get_ComponentStyle(Component Self) => D(Self).Style;
        public static string get_Name(Component Self) => D(Self).Name;
        public static Component get_Owner(Component Self) => D(Self).Owner;
        public static int get_ComponentCount(Component Self) => D(Self).Components?.Count ?? 0;
        public static Component get_Components(Component Self, int Index) => D(Self).Components[Index];
        public static int get_ComponentIndex(Component Self) => D(Self).Owner == null ? -1 : D(D(Self).Owner).Components.IndexOf(Self);
        public static int get_DesignInfo(Component Self) => D(Self).DesignInfo;
        public static void set_DesignInfo(Component Self, int Value) { D(Self).DesignInfo = Value; }
        public static string GetName(Component Self) => D(Self).Name;
        /// <summary>The designer a host attaches to a root component (form, data module).</summary>
        public static void SetDesigner(Component Self, IDesignerNotify Designer) { D(Self).Designer = Designer; }
        public static object GetTag(Component Self) => D(Self).Tag;
        public static void SetTag(Component Self, object Value) { D(Self).Tag = Value; }
        public static bool stored_Name(Component Self) => !string.IsNullOrEmpty(D(Self).Name);
        internal static void SetState(Component Self, TComponentState s, bool on) { var d = D(Self); d.State = on ? d.State | s : d.State & ~s; }

        public static void SetName(Component Self, string NewName)
        {
            var d = D(Self);
            if (d.Name == NewName) return;
            if (!string.IsNullOrEmpty(NewName) && !Units.SysUtils.IsValidIdent(NewName))
                throw new EComponentError($"'{NewName}' is not a valid component name");
            if (d.Owner != null) Virtual(d.Owner, "ValidateRename", new object[] { Self, d.Name, NewName }, () => { ValidateRename(d.Owner, Self, d.Name, NewName); return null; });
            else ValidateRename(Self, null, d.Name, NewName);
            ChangeName(Self, NewName);
        }
        public static void ChangeName(Component Self, string NewName) { D(Self).Name = NewName ?? ""; }
        public static void ChangeComponentName(Component Instance, string NewName) => ChangeName(Instance, NewName);
        public static void ValidateRename(Component Self, Component AComponent, string CurName, string NewName)
        {
            if (AComponent != null && !string.Equals(CurName, NewName, StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(NewName)
                && FindComponent(Self, NewName) != null)
                throw new EComponentError($"A component named {NewName} already exists");
        }
        public static void ValidateContainer(Component Self, Component AComponent)
        {
            Virtual(AComponent, "ValidateInsert", new object[] { Self }, () => { ValidateInsert(AComponent, Self); return null; });
        }
        public static void ValidateInsert(Component Self, Component AComponent) { }

        public static Component FindComponent(Component Self, string AName)
        {
            if (string.IsNullOrEmpty(AName)) return null;
            var l = D(Self).Components;
            if (l != null) foreach (var c in l) if (string.Equals(D(c).Name, AName, StringComparison.OrdinalIgnoreCase)) return c;
            return null;
        }
        /// <summary>Makes Self the owner of AComponent and tells both sides (opInsert).</summary>
        public static void InsertComponent(Component Self, Component AComponent)
        {
            Hook(Self); Hook(AComponent);
            var cd = D(AComponent);
            Virtual(AComponent, "ValidateContainer", new object[] { Self }, () => { ValidateContainer(AComponent, Self); return null; });
            if (!string.IsNullOrEmpty(cd.Name)) ValidateRename(Self, AComponent, null, cd.Name);
            if (cd.Owner != null) RemoveComponent(cd.Owner, AComponent);
            var d = D(Self);
            (d.Components ??= new List<Component>()).Add(AComponent);
            cd.Owner = Self;
            if ((d.State & TComponentState.csDesigning) != 0) SetDesigning(AComponent, true);
            Notify(Self, AComponent, TOperation.opInsert);
        }
        /// <summary>Tells every component of the owner tree (opRemove), then takes AComponent out of Self's list.</summary>
        public static void RemoveComponent(Component Self, Component AComponent)
        {
            var d = D(Self);
            Notify(Self, AComponent, TOperation.opRemove);
            d.Components?.Remove(AComponent);
            D(AComponent).Owner = null;
        }
        static void Notify(Component root, Component AComponent, TOperation op)
        {
            CallNotification(root, AComponent, op);
            var l = D(root).Components;
            if (l != null) foreach (var c in l.ToArray()) if (c != AComponent) CallNotification(c, AComponent, op);
        }
        internal static void CallNotification(Component target, Component AComponent, TOperation op) =>
            Virtual(target, "Notification", new object[] { AComponent, op }, () => { Notification(target, AComponent, op); return null; });
        /// <summary>Default: drops AComponent from the free-notification list and the owned list when it goes away.</summary>
        public static void Notification(Component Self, Component AComponent, TOperation Operation)
        {
            if (Operation != TOperation.opRemove || AComponent == null) return;
            D(Self).FreeNotifies?.Remove(AComponent);
        }
        public static void FreeNotification(Component Self, Component AComponent)
        {
            if (AComponent == null || AComponent == Self) return;
            Hook(Self); Hook(AComponent);
            var d = D(Self); var a = D(AComponent);
            d.FreeNotifies ??= new List<Component>(); a.FreeNotifies ??= new List<Component>();
            if (!d.FreeNotifies.Contains(AComponent)) d.FreeNotifies.Add(AComponent);
            if (!a.FreeNotifies.Contains(Self)) a.FreeNotifies.Add(Self);
            d.State |= TComponentState.csFreeNotification;
        }
        public static void RemoveFreeNotification(Component Self, Component AComponent)
        {
            if (AComponent == null) return;
            D(Self).FreeNotifies?.Remove(AComponent);
            D(AComponent).FreeNotifies?.Remove(Self);
        }
        public static void Destroying(Component Self)
        {
            var d = D(Self);
            if ((d.State & TComponentState.csDestroying) != 0) return;
            d.State |= TComponentState.csDestroying;
            if (d.Components != null) foreach (var c in d.Components.ToArray()) Destroying(c);
        }
        public static void DestroyComponents(Component Self)
        {
            var d = D(Self);
            while (d.Components != null && d.Components.Count > 0)
            {
                var c = d.Components[d.Components.Count - 1];
                RemoveComponent(Self, c);
                c.Dispose();
            }
        }
        /// <summary>The TComponent destructor: frees owned components, tells free-notification partners, leaves the owner.</summary>
        public static void HandleDisposed(Component Self, object Sender, EventArgs Args)
        {
            var d = D(Self);
            Destroying(Self);
            if (d.FreeNotifies != null)
                foreach (var c in d.FreeNotifies.ToArray())
                {
                    d.FreeNotifies.Remove(c);
                    D(c).FreeNotifies?.Remove(Self);
                    CallNotification(c, Self, TOperation.opRemove);
                }
            DestroyComponents(Self);
            if (d.Owner != null) RemoveComponent(d.Owner, Self);
        }
        public static void SetDesigning(Component Self, bool Value, bool SetChildren = true)
        {
            SetState(Self, TComponentState.csDesigning, Value);
            if (SetChildren && D(Self).Components != null) foreach (var c in D(Self).Components) SetDesigning(c, Value, true);
        }
        public static void SetAncestor(Component Self, bool Value) => SetState(Self, TComponentState.csAncestor, Value);
        public static void SetInline(Component Self, bool Value) => SetState(Self, TComponentState.csInline, Value);
        public static void SetDesignInstance(Component Self, bool Value) => SetState(Self, TComponentState.csDesignInstance, Value);
        public static void SetSubComponent(Component Self, bool IsSubComponent)
        { var d = D(Self); d.Style = IsSubComponent ? d.Style | TComponentStyle.csSubComponent : d.Style & ~TComponentStyle.csSubComponent; }
        public static void Loaded(Component Self) => SetState(Self, TComponentState.csLoading, false);
        public static void Updating(Component Self) => SetState(Self, TComponentState.csUpdating, true);
        public static void Updated(Component Self) => SetState(Self, TComponentState.csUpdating, false);
        public static void PaletteCreated(Component Self) { }
        public static void ReadState(Component Self, TReader Reader) => Reader.ReadData(Self);
        public static void WriteState(Component Self, TWriter Writer) => Writer.WriteDescendent(Self, null);
        public static void GetChildren(Component Self, TGetChildProc Proc, Component Root) { }
        public static Component GetChildOwner(Component Self) => null;
        public static Component GetChildParent(Component Self) => null;
        public static void SetChildOrder(Component Self, Component Child, int Order) { }
        public static void DefineProperties(Component Self, TFiler Filer) { }
        public static MarshalByRefObject GetOwner(Component Self) => D(Self).Owner;
        public static TComponentSite GetSiteObject(Component Self) => new TComponentSite(Self);
        public static Component GetParentComponent(Component Self) => null;
        public static void SetParentComponent(Component Self, Component Value) { }
        public static void SetComponentParent(Component Instance, Component Parent) =>
            Virtual(Instance, "SetParentComponent", new object[] { Parent }, () => null);
        public static bool HasParent(Component Self) => false;
        public static string GetNamePath(Component Self) => D(Self).Name;
        public static TComponentEnumerator GetEnumerator(Component Self) => new TComponentEnumerator(Self);
        public static bool ExecuteAction(Component Self, TBasicAction Action) => Action != null && Action.HandlesTarget(Self) && Action.ExecuteTarget(Self);
        public static bool UpdateAction(Component Self, TBasicAction Action) => Action != null && Action.HandlesTarget(Self) && Action.UpdateTarget(Self);
        public static bool IsImplementorOf(Component Self, object I) => I == (object)Self;
        public static bool ReferenceInterface(Component Self, object I, TOperation Operation)
        {
            if (I is Component c) { if (Operation == TOperation.opInsert) FreeNotification(c, Self); else RemoveFreeNotification(c, Self); return true; }
            return false;
        }
        /// <summary>COM registration of a component class: nothing is registered here.</summary>
        public static void UpdateRegistry(TClass Self, bool Register, string ClassID, string ProgID) { }
    }

    /// <summary>TPersistent's methods for objects that do not derive from TPersistent (components).</summary>
    public static class TPersistentHelper
    {
        /// <summary>Asks Source to copy itself into Self (its AssignTo); an error when it cannot.</summary>
        public static void Assign(object Self, MarshalByRefObject Source)
        {
            if (Source == null) AssignError(Self, null);
            TComponentHelper.Virtual(Source, "AssignTo", new object[] { Self }, () => { AssignError(Self, Source); return null; });
        }
        public static void AssignTo(object Self, MarshalByRefObject Dest) => AssignError(Dest, Self);
        internal static void AssignError(object Dest, object Source) =>
            throw new EConvertError($"Cannot assign a {(Source == null ? "nil" : Source.GetType().Name)} to a {Dest?.GetType().Name}");
        public static void DefineProperties(object Self, TFiler Filer) { }
        /// <summary>The TPersistent constructor: nothing to set up.</summary>
        public static void Create(object Self) { }
        public static MarshalByRefObject GetOwner(object Self) => null;
        public static string GetNamePath(object Self) => Self?.GetType().Name;
        public static IDesignerNotify GetRootDesigner(object Self) => null;
    }

    /// <summary>Base of the persistent (streamable, assignable) classes.</summary>
    public class TPersistent : MarshalByRefObject, IDisposable, __n55dcf512b8b3d981086a5e3e
    {
        public virtual void Assign(MarshalByRefObject Source)
        {
            if (Source is TPersistent p) p.AssignTo(this);
            else TPersistentHelper.Assign(this, Source);
        }
        protected internal virtual void AssignTo(MarshalByRefObject Dest) => TPersistentHelper.AssignError(Dest, this);
        protected internal virtual void DefineProperties(TFiler Filer) { }
        protected internal virtual MarshalByRefObject GetOwner() => null;
        public virtual string GetNamePath() => GetType().Name;
        bool destroyed;
        /// <summary>Frees the object once: runs its Destroy chain.</summary>
        public virtual void Dispose() { if (destroyed) return; destroyed = true; Destroy(); }
        /// <summary>The destructor; descendants override it and call the inherited one.</summary>
        public virtual void Destroy() { }
        public void Free() => Dispose();
        public __na21253d601aa31a4612b438b ClassType() => TObjectHelper.ClassType(this);
        void __n55dcf512b8b3d981086a5e3e.AssignTo(MarshalByRefObject Dest) => AssignTo(Dest);
        void __n55dcf512b8b3d981086a5e3e.DefineProperties(TFiler Filer) => DefineProperties(Filer);
        MarshalByRefObject __n55dcf512b8b3d981086a5e3e.GetOwner() => GetOwner();
    }

    /// <summary>Base of the runtime's own components; parts' components also reach the same behaviour through TComponentHelper.</summary>
    public class TComponent : Component, __n540d45434920155a96117943, __n55dcf512b8b3d981086a5e3e
    {
        public TComponent() : this(null) { }
        public TComponent(Component AOwner) { TComponentHelper.Create(this, AOwner); }
        [Browsable(false)] public Component Owner => TComponentHelper.get_Owner(this);
        public string Name { get => TComponentHelper.get_Name(this); set => SetName(value); }
        public object Tag { get => TComponentHelper.GetTag(this); set => TComponentHelper.SetTag(this, value); }
        [Browsable(false)] public TComponentState ComponentState => TComponentHelper.get_ComponentState(this);
        [Browsable(false)] public int ComponentCount => TComponentHelper.get_ComponentCount(this);
        [Browsable(false)] public int ComponentIndex => TComponentHelper.get_ComponentIndex(this);
        public Component get_Components(int Index) => TComponentHelper.get_Components(this, Index);
        public int DesignInfo { get => TComponentHelper.get_DesignInfo(this); set => TComponentHelper.set_DesignInfo(this, value); }
        protected internal virtual void Loaded() => TComponentHelper.Loaded(this);
        protected internal virtual void SetName(string NewName) => TComponentHelper.SetName(this, NewName);
        protected internal virtual void GetChildren(TGetChildProc Proc, Component Root) => TComponentHelper.GetChildren(this, Proc, Root);
        protected internal virtual Component GetChildOwner() => TComponentHelper.GetChildOwner(this);
        protected internal virtual Component GetChildParent() => TComponentHelper.GetChildParent(this);
        protected internal virtual void Notification(Component AComponent, TOperation Operation) => TComponentHelper.Notification(this, AComponent, Operation);
        protected internal virtual void PaletteCreated() { }
        protected internal virtual void ReadState(TReader Reader) => TComponentHelper.ReadState(this, Reader);
        protected internal virtual void SetChildOrder(Component Child, int Order) { }
        protected internal virtual void Updating() => TComponentHelper.Updating(this);
        protected internal virtual void Updated() => TComponentHelper.Updated(this);
        protected internal virtual void ValidateRename(Component AComponent, string CurName, string NewName) => TComponentHelper.ValidateRename(this, AComponent, CurName, NewName);
        protected internal virtual void ValidateContainer(Component AComponent) => TComponentHelper.ValidateContainer(this, AComponent);
        protected internal virtual void ValidateInsert(Component AComponent) { }
        protected internal virtual void WriteState(TWriter Writer) => TComponentHelper.WriteState(this, Writer);
        protected internal virtual void AssignTo(MarshalByRefObject Dest) => TPersistentHelper.AssignError(Dest, this);
        protected internal virtual void DefineProperties(TFiler Filer) { }
        protected internal virtual MarshalByRefObject GetOwner() => Owner;
        protected internal void SetDesigning(bool Value, bool SetChildren = true) => TComponentHelper.SetDesigning(this, Value, SetChildren);
        protected internal void SetSubComponent(bool Value) => TComponentHelper.SetSubComponent(this, Value);
        public virtual void Assign(MarshalByRefObject Source) => TPersistentHelper.Assign(this, Source);
        public Component FindComponent(string AName) => TComponentHelper.FindComponent(this, AName);
        public void FreeNotification(Component AComponent) => TComponentHelper.FreeNotification(this, AComponent);
        public void RemoveFreeNotification(Component AComponent) => TComponentHelper.RemoveFreeNotification(this, AComponent);
        public void InsertComponent(Component AComponent) => TComponentHelper.InsertComponent(this, AComponent);
        public void RemoveComponent(Component AComponent) => TComponentHelper.RemoveComponent(this, AComponent);
        public void DestroyComponents() => TComponentHelper.DestroyComponents(this);
        public void Destroying() => TComponentHelper.Destroying(this);
        public virtual string GetNamePath() => Name;
        public virtual bool HasParent() => false;
        public virtual Component GetParentComponent() => null;
        public virtual void SetParentComponent(Component Value) { }
        public virtual bool ExecuteAction(TBasicAction Action) => TComponentHelper.ExecuteAction(this, Action);
        public virtual bool UpdateAction(TBasicAction Action) => TComponentHelper.UpdateAction(this, Action);
        public TComponentEnumerator GetEnumerator() => new TComponentEnumerator(this);
        public void Free() => Dispose();
        bool destroyed;
        /// <summary>The destructor; descendants override it and call the inherited one. Dispose runs it once.</summary>
        public virtual void Destroy() { }
        protected override void Dispose(bool disposing)
        {
            if (disposing && !destroyed) { destroyed = true; TComponentHelper.Destroying(this); Destroy(); }
            base.Dispose(disposing);
        }
        public __na21253d601aa31a4612b438b ClassType() => TObjectHelper.ClassType(this);
        public static string ClassName(object Self) => TObjectHelper.ClassName(Self);
        public static TClass Class => typeof(TComponent);
        void __n540d45434920155a96117943.Loaded() => Loaded();
        void __n540d45434920155a96117943.SetName(string NewName) => SetName(NewName);
        void __n540d45434920155a96117943.GetChildren(TGetChildProc Proc, Component Root) => GetChildren(Proc, Root);
        Component __n540d45434920155a96117943.GetChildOwner() => GetChildOwner();
        Component __n540d45434920155a96117943.GetChildParent() => GetChildParent();
        void __n540d45434920155a96117943.Notification(Component AComponent, TOperation Operation) => Notification(AComponent, Operation);
        void __n540d45434920155a96117943.PaletteCreated() => PaletteCreated();
        void __n540d45434920155a96117943.ReadState(TReader Reader) => ReadState(Reader);
        void __n540d45434920155a96117943.SetChildOrder(Component Child, int Order) => SetChildOrder(Child, Order);
        void __n540d45434920155a96117943.Updating() => Updating();
        void __n540d45434920155a96117943.Updated() => Updated();
        void __n540d45434920155a96117943.ValidateRename(Component AComponent, string CurName, string NewName) => ValidateRename(AComponent, CurName, NewName);
        void __n540d45434920155a96117943.ValidateContainer(Component AComponent) => ValidateContainer(AComponent);
        void __n540d45434920155a96117943.ValidateInsert(Component AComponent) => ValidateInsert(AComponent);
        void __n540d45434920155a96117943.WriteState(TWriter Writer) => WriteState(Writer);
        void __n55dcf512b8b3d981086a5e3e.AssignTo(MarshalByRefObject Dest) => AssignTo(Dest);
        void __n55dcf512b8b3d981086a5e3e.DefineProperties(TFiler Filer) => DefineProperties(Filer);
        MarshalByRefObject __n55dcf512b8b3d981086a5e3e.GetOwner() => GetOwner();
    }

    public class TBasicAction : TComponent
    {
        public TBasicAction(Component AOwner) : base(AOwner) { }
        public TNotifyEvent OnExecute;
        public virtual bool HandlesTarget(object Target) => false;
        public virtual bool ExecuteTarget(object Target) => false;
        public virtual bool UpdateTarget(object Target) => false;
        public virtual bool Execute() { if (OnExecute == null) return false; OnExecute(this); return true; }
        public virtual bool Update() => false;
    }

    // ---- streaming ----
    public enum TValueType { vaNull, vaList, vaInt8, vaInt16, vaInt32, vaExtended, vaString, vaIdent, vaFalse, vaTrue, vaBinary, vaSet, vaLString, vaNil, vaCollection, vaSingle, vaCurrency, vaDate, vaWString, vaInt64, vaUTF8String }

    /// <summary>Base of TReader and TWriter: the stream, the root and the ancestor, and the custom-property hook.</summary>
    public class TFiler : TPersistent
    {
        protected internal TStream FStream;
        public TFiler(TStream Stream, int BufSize = 4096) { FStream = Stream; }
        public Component Root { get; set; }
        public Component LookupRoot { get; set; }
        public object Ancestor { get; set; }
        public bool IgnoreChildren { get; set; }
        public virtual void DefineProperty(string Name, TReaderProc ReadData, TWriterProc WriteData, bool HasData) { }
        public virtual void DefineBinaryProperty(string Name, TStreamProc ReadData, TStreamProc WriteData, bool HasData) { }
        public virtual void FlushBuffer() { }
    }

    /// <summary>Writes typed values (a one-byte type tag before each) and the custom properties that objects define.</summary>
    public class TWriter : TFiler
    {
        readonly BinaryWriter w;
        public TWriter(TStream Stream, int BufSize = 4096) : base(Stream, BufSize) { w = new BinaryWriter(Stream, System.Text.Encoding.UTF8); }
        void Tag(TValueType t) => w.Write((byte)t);
        public void WriteValue(TValueType Value) => Tag(Value);
        public void WriteInteger(long Value) { Tag(TValueType.vaInt64); w.Write(Value); }
        public void WriteBoolean(bool Value) => Tag(Value ? TValueType.vaTrue : TValueType.vaFalse);
        public void WriteString(string Value) { Tag(TValueType.vaWString); w.Write(Value ?? ""); }
        public void WriteFloat(double Value) { Tag(TValueType.vaExtended); w.Write(Value); }
        public void WriteDate(DateTime Value) { Tag(TValueType.vaDate); w.Write(Value.ToOADate()); }
        public void WriteIdent(string Ident) { Tag(TValueType.vaIdent); w.Write(Ident ?? ""); }
        public void WriteListBegin() => Tag(TValueType.vaList);
        public void WriteListEnd() => Tag(TValueType.vaNull);
        public void WriteVariant(object Value)
        {
            switch (Value)
            {
                case null: case DBNull _: Tag(TValueType.vaNil); break;
                case bool b: WriteBoolean(b); break;
                case string s: WriteString(s); break;
                case DateTime d: WriteDate(d); break;
                case double _: case float _: case decimal _: WriteFloat(Convert.ToDouble(Value)); break;
                case byte[] a: Tag(TValueType.vaBinary); w.Write(a.Length); w.Write(a); break;
                default: WriteInteger(Convert.ToInt64(Value)); break;
            }
        }
        /// <summary>Writes a collection as a list of items, each a list of the custom properties the item defines.</summary>
        public void WriteCollection(TCollection Value)
        {
            Tag(TValueType.vaCollection);
            if (Value != null)
                for (int i = 0; i < Value.Count; i++) { WriteListBegin(); var it = Value.get_Items(i); it.DefineProperties(this); WriteListEnd(); }
            WriteListEnd();
        }
        public override void DefineProperty(string Name, TReaderProc ReadData, TWriterProc WriteData, bool HasData)
        {
            if (!HasData || WriteData == null) return;
            WriteString(Name); WriteData(this);
        }
        public override void DefineBinaryProperty(string Name, TStreamProc ReadData, TStreamProc WriteData, bool HasData)
        {
            if (!HasData || WriteData == null) return;
            WriteString(Name);
            var ms = new TMemoryStream(); WriteData(ms);
            Tag(TValueType.vaBinary); w.Write((int)ms.Size); w.Write(ms.Memory, 0, (int)ms.Size);
        }
        /// <summary>Writes a component: its class name, name and the custom properties it defines.</summary>
        public void WriteDescendent(Component Root, Component AAncestor)
        {
            Ancestor = AAncestor;
            WriteString(Root.GetType().Name); WriteString(TComponentHelper.get_Name(Root));
            TComponentHelper.Virtual(Root, "DefineProperties", new object[] { this }, () => null);
            WriteListEnd();
        }
        public void WriteComponent(Component Component) => WriteDescendent(Component, null);
        public override void FlushBuffer() => w.Flush();
        public override void Destroy() { w.Flush(); base.Destroy(); }
    }

    /// <summary>Reads what TWriter wrote.</summary>
    public class TReader : TFiler
    {
        readonly BinaryReader r;
        public TReader(TStream Stream, int BufSize = 4096) : base(Stream, BufSize) { r = new BinaryReader(Stream, System.Text.Encoding.UTF8); }
        public TValueType NextValue() { var p = FStream.Position; var t = (TValueType)r.ReadByte(); FStream.Position = p; return t; }
        public TValueType ReadValue() => (TValueType)r.ReadByte();
        public bool EndOfList() => NextValue() == TValueType.vaNull;
        public void ReadListBegin() => Expect(TValueType.vaList);
        public void ReadListEnd() => Expect(TValueType.vaNull);
        void Expect(TValueType t) { var v = ReadValue(); if (v != t) throw new EReadError("Invalid property value"); }
        public long ReadInt64() => Convert.ToInt64(ReadVariant());
        public int ReadInteger() => Convert.ToInt32(ReadVariant());
        public bool ReadBoolean() => Convert.ToBoolean(ReadVariant());
        public double ReadFloat() => Convert.ToDouble(ReadVariant());
        public string ReadString() => Convert.ToString(ReadVariant());
        public string ReadIdent() => ReadString();
        public DateTime ReadDate() => Convert.ToDateTime(ReadVariant());
        public object ReadVariant()
        {
            switch (ReadValue())
            {
                case TValueType.vaNil: case TValueType.vaNull: return null;
                case TValueType.vaTrue: return true;
                case TValueType.vaFalse: return false;
                case TValueType.vaInt64: return r.ReadInt64();
                case TValueType.vaExtended: return r.ReadDouble();
                case TValueType.vaDate: return DateTime.FromOADate(r.ReadDouble());
                case TValueType.vaBinary: return r.ReadBytes(r.ReadInt32());
                case TValueType.vaWString: case TValueType.vaIdent: return r.ReadString();
                default: throw new EReadError("Invalid property value");
            }
        }
        /// <summary>Reads the items of a collection written by TWriter.WriteCollection (after ReadValue took the marker).</summary>
        public void ReadCollection(TCollection Collection)
        {
            Collection.BeginUpdate();
            try
            {
                Collection.Clear();
                while (!EndOfList())
                {
                    ReadListBegin();
                    var it = Collection.Add();
                    pending = new Dictionary<string, object>();
                    ReadProperties();
                    it.DefineProperties(this);
                    pending = null;
                }
                ReadListEnd();
            }
            finally { Collection.EndUpdate(); }
        }
        Dictionary<string, long> propPos; Dictionary<string, object> pending;
        void ReadProperties()
        {
            propPos = new Dictionary<string, long>();
            while (!EndOfList()) { var n = ReadString(); propPos[n] = FStream.Position; SkipValue(); }
            ReadListEnd(); pending["\0end"] = FStream.Position;
        }
        void SkipValue()
        {
            var t = NextValue();
            if (t == TValueType.vaCollection) { ReadValue(); while (!EndOfList()) { ReadListBegin(); while (!EndOfList()) { ReadString(); SkipValue(); } ReadListEnd(); } ReadListEnd(); }
            else ReadVariant();
        }
        public override void DefineProperty(string Name, TReaderProc ReadData, TWriterProc WriteData, bool HasData)
        {
            if (ReadData == null || propPos == null || !propPos.TryGetValue(Name, out var p)) return;
            var keep = FStream.Position; FStream.Position = p; ReadData(this); FStream.Position = keep;
            if (pending != null && pending.TryGetValue("\0end", out var e)) FStream.Position = (long)e;
        }
        public override void DefineBinaryProperty(string Name, TStreamProc ReadData, TStreamProc WriteData, bool HasData)
        {
            if (ReadData == null || propPos == null || !propPos.TryGetValue(Name, out var p)) return;
            var keep = FStream.Position; FStream.Position = p;
            var ms = new TMemoryStream(); var b = (byte[])ReadVariant(); ms.Write(b, 0, b.Length); ms.Position = 0; ReadData(ms);
            FStream.Position = keep;
            if (pending != null && pending.TryGetValue("\0end", out var e)) FStream.Position = (long)e;
        }
        /// <summary>Reads a component written by TWriter.WriteDescendent into Instance.</summary>
        public void ReadData(Component Instance)
        {
            ReadString(); TComponentHelper.ChangeName(Instance, ReadString());
            pending = new Dictionary<string, object>();
            ReadProperties();
            TComponentHelper.Virtual(Instance, "DefineProperties", new object[] { this }, () => null);
            pending = null;
        }
        public Component ReadComponent(Component Component) { ReadData(Component); return Component; }
    }

    // ---- streams ----
    /// <summary>Delphi stream: a System.IO.Stream with the Delphi names (Size, Seek with TSeekOrigin, Read/WriteBuffer, CopyFrom).</summary>
    /// <summary>Seals System.IO.Stream's void Write onto TStream's Write, which returns the count as the VCL's does.</summary>
    public abstract class TStreamBase : Stream
    {
        public sealed override void Write(byte[] buffer, int offset, int count) => WriteCount(buffer, offset, count);
        protected abstract int WriteCount(byte[] buffer, int offset, int count);
    }
    public abstract class TStream : TStreamBase
    {
        protected TStream() { }
        public new abstract int Write(byte[] Buffer, int Offset, int Count);
        protected sealed override int WriteCount(byte[] buffer, int offset, int count) => Write(buffer, offset, count);
        /// <summary>The VCL's Read and Seek; a stream overrides these or System.IO.Stream's.</summary>
        public virtual int Read(ref byte[] Buffer, int Offset, int Count) => Read(Buffer, Offset, Count);
        public override int Read(byte[] buffer, int offset, int count) => Read(ref buffer, offset, count);
        public override long Seek(long offset, SeekOrigin origin) => Seek(offset, (TSeekOrigin)(int)origin);
        public override bool CanRead => true;
        public override bool CanSeek => true;
        public override bool CanWrite => true;
        public override void Flush() { }
        public override long Length => Size;
        public virtual long Size
        {
            get { var p = Position; var s = Seek(0, SeekOrigin.End); Position = p; return s; }
            set => SetSize(value);
        }
        public override void SetLength(long value) => SetSize(value);
        protected internal virtual void SetSize(long NewSize) { }
        public override long Position { get => Seek(0, SeekOrigin.Current); set => Seek(value, SeekOrigin.Begin); }
        public virtual long Seek(long Offset, TSeekOrigin Origin) => Seek(Offset, (SeekOrigin)(int)Origin);
        public int Seek(int Offset, ushort Origin) => (int)Seek(Offset, (SeekOrigin)Origin);
        public int Read(byte[] Buffer, int Count) => Read(Buffer, 0, Count);
        public int Write(byte[] Buffer, int Count) { Write(Buffer, 0, Count); return Count; }
        public void ReadBuffer(byte[] Buffer, int Count) { if (Read(Buffer, 0, Count) != Count) throw new EReadError("Stream read error"); }
        public void ReadBuffer(byte[] Buffer, int Offset, int Count) { if (Read(Buffer, Offset, Count) != Count) throw new EReadError("Stream read error"); }
        /// <summary>Reads Count bytes (little-endian) into a value; Count may be smaller than the value's size.</summary>
        ulong ReadRawValue(int Count) { var b = new byte[8]; ReadBuffer(b, Math.Min(Count, 8)); if (Count > 8) Seek(Count - 8, SeekOrigin.Current); return BitConverter.ToUInt64(b, 0); }
        public void ReadBuffer(ref byte Buffer, int Count) => Buffer = (byte)ReadRawValue(Count);
        public void ReadBuffer(ref bool Buffer, int Count) => Buffer = ReadRawValue(Count) != 0;
        public void ReadBuffer(ref char Buffer, int Count) => Buffer = (char)ReadRawValue(Count);
        public void ReadBuffer(ref short Buffer, int Count) => Buffer = (short)ReadRawValue(Count);
        public void ReadBuffer(ref ushort Buffer, int Count) => Buffer = (ushort)ReadRawValue(Count);
        public void ReadBuffer(ref int Buffer, int Count) => Buffer = (int)ReadRawValue(Count);
        public void ReadBuffer(ref uint Buffer, int Count) => Buffer = (uint)ReadRawValue(Count);
        public void ReadBuffer(ref long Buffer, int Count) => Buffer = (long)ReadRawValue(Count);
        public void ReadBuffer(ref double Buffer, int Count) => Buffer = BitConverter.Int64BitsToDouble((long)ReadRawValue(Count));
        public void ReadBuffer(ref byte[] Buffer, int Count) => ReadBuffer(Buffer, Count);
        public int Read(ref byte[] Buffer, int Count) => Read(Buffer, 0, Count);
        public void WriteBuffer(byte[] Buffer, int Count) => Write(Buffer, 0, Count);
        public void WriteBuffer(byte[] Buffer, int Offset, int Count) => Write(Buffer, Offset, Count);
        /// <summary>Copies Count bytes from Source (all of it from the start when Count is 0).</summary>
        public long CopyFrom(Stream Source, long Count)
        {
            if (Count == 0) { Source.Position = 0; Count = Source.Length; }
            var buf = new byte[Math.Min(Count, 65536)]; long done = 0;
            while (done < Count) { int n = Source.Read(buf, 0, (int)Math.Min(buf.Length, Count - done)); if (n <= 0) throw new EReadError("Stream read error"); Write(buf, 0, n); done += n; }
            return done;
        }
        public void Free() => Dispose();
    }
    /// <summary>A stream over another System.IO.Stream.</summary>
    public class THandleStream : TStream
    {
        protected Stream Inner;
        public THandleStream(Stream inner) { Inner = inner; }
        public override int Read(byte[] buffer, int offset, int count) => Inner.Read(buffer, offset, count);
        public override int Write(byte[] buffer, int offset, int count) { Inner.Write(buffer, offset, count); return count; }
        public override long Seek(long offset, SeekOrigin origin) => Inner.Seek(offset, origin);
        protected internal override void SetSize(long NewSize) => Inner.SetLength(NewSize);
        protected override void Dispose(bool disposing) { if (disposing) Inner.Dispose(); base.Dispose(disposing); }
    }
    public class TFileStream : THandleStream
    {
        public string FileName { get; }
        public TFileStream(string FileName, ushort Mode) : base(Open(FileName, Mode)) { this.FileName = FileName; }
        public TFileStream(string FileName, int Mode) : this(FileName, (ushort)Mode) { }
        static Stream Open(string f, ushort mode)
        {
            if ((mode & 0xFF00) == Units.Classes.fmCreate) return new FileStream(f, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
            var acc = (mode & 3) == 0 ? FileAccess.Read : (mode & 3) == 1 ? FileAccess.Write : FileAccess.ReadWrite;
            var share = (mode & 0xF0) == 0x10 ? FileShare.None : (mode & 0xF0) == 0x20 ? FileShare.Read : (mode & 0xF0) == 0x30 ? FileShare.Write : FileShare.ReadWrite;
            return new FileStream(f, FileMode.Open, acc, share);
        }
    }
    public class TMemoryStream : TStream
    {
        readonly MemoryStream ms = new MemoryStream();
        public byte[] Memory => ms.GetBuffer();
        public override int Read(byte[] buffer, int offset, int count) => ms.Read(buffer, offset, count);
        public override int Write(byte[] buffer, int offset, int count) { ms.Write(buffer, offset, count); return count; }
        public override long Seek(long offset, SeekOrigin origin) => ms.Seek(offset, origin);
        public override long Size { get => ms.Length; set => ms.SetLength(value); }
        protected internal override void SetSize(long NewSize) => ms.SetLength(NewSize);
        public void Clear() => ms.SetLength(0);
        public void LoadFromStream(Stream Stream) { ms.SetLength(0); Stream.Position = 0; Stream.CopyTo(ms); ms.Position = 0; }
        public void SaveToStream(Stream Stream) => Stream.Write(ms.GetBuffer(), 0, (int)ms.Length);
        public void LoadFromFile(string FileName) { using (var f = File.OpenRead(FileName)) LoadFromStream(f); }
        public void SaveToFile(string FileName) { using (var f = File.Create(FileName)) SaveToStream(f); }
        public byte[] ToArray() => ms.ToArray();
    }
    public class TStringStream : TMemoryStream
    {
        public TStringStream(string s) { var b = System.Text.Encoding.Default.GetBytes(s ?? ""); Write(b, 0, b.Length); Position = 0; }
        public string DataString => System.Text.Encoding.Default.GetString(ToArray());
    }

    // ---- lists ----
    /// <summary>A list of object references.</summary>
    public class TList : TPersistent, IEnumerable
    {
        protected internal readonly List<object> FList = new List<object>();
        public int Count { get => FList.Count; set { while (FList.Count > value) Delete(FList.Count - 1); while (FList.Count < value) FList.Add(null); } }
        public int Capacity { get => FList.Capacity; set { if (value >= FList.Count) FList.Capacity = value; } }
        public object this[int Index] { get => get_Items(Index); set => set_Items(Index, value); }
        public object get_Items(int Index) { Check(Index); return FList[Index]; }
        public void set_Items(int Index, object Item)
        {
            Check(Index); var old = FList[Index];
            if (old == Item) return;
            FList[Index] = Item;
            if (old != null) Notify(old, TListNotification.lnDeleted);
            if (Item != null) Notify(Item, TListNotification.lnAdded);
        }
        protected void Check(int Index) { if (Index < 0 || Index >= FList.Count) throw new EListError($"List index out of bounds ({Index})"); }
        public int Add(object Item) { FList.Add(Item); if (Item != null) Notify(Item, TListNotification.lnAdded); return FList.Count - 1; }
        public void Insert(int Index, object Item) { if (Index < 0 || Index > FList.Count) Check(Index); FList.Insert(Index, Item); if (Item != null) Notify(Item, TListNotification.lnAdded); }
        public void Delete(int Index) { Check(Index); var o = FList[Index]; FList.RemoveAt(Index); if (o != null) Notify(o, TListNotification.lnDeleted); }
        public int Remove(object Item) { int i = IndexOf(Item); if (i >= 0) Delete(i); return i; }
        public object Extract(object Item) { int i = IndexOf(Item); if (i < 0) return null; FList.RemoveAt(i); Notify(Item, TListNotification.lnExtracted); return Item; }
        public int IndexOf(object Item) => FList.IndexOf(Item);
        public virtual void Clear() { while (FList.Count > 0) Delete(FList.Count - 1); }
        public void Exchange(int Index1, int Index2) { Check(Index1); Check(Index2); var t = FList[Index1]; FList[Index1] = FList[Index2]; FList[Index2] = t; }
        public void Move(int CurIndex, int NewIndex) { Check(CurIndex); var o = FList[CurIndex]; FList.RemoveAt(CurIndex); FList.Insert(NewIndex, o); }
        public object First() => get_Items(0);
        public object Last() => get_Items(FList.Count - 1);
        public void Pack() => FList.RemoveAll(o => o == null);
        public void Sort(TListSortCompare Compare) => FList.Sort((a, b) => Compare(a, b));
        public TList Expand() => this;
        public void Assign(TList ListA) { Clear(); foreach (var o in ListA.FList) Add(o); }
        protected internal virtual void Notify(object Ptr, TListNotification Action) { }
        public override void Destroy() { Clear(); }
        public IEnumerator GetEnumerator() => FList.GetEnumerator();
        public class __n0e4d4525bb9617f3d90c531d : __na21253d601aa31a4612b438b
        {
            public static __n0e4d4525bb9617f3d90c531d __nb235c1e93c71e7796b98d39c = new __n0e4d4525bb9617f3d90c531d();
            public __n0e4d4525bb9617f3d90c531d() : base(typeof(TList)) { }
        }
    }
    /// <summary>A TList with a lock.</summary>
    public class TThreadList : TPersistent
    {
        readonly TList list = new TList();
        public TDuplicates Duplicates { get; set; } = TDuplicates.dupIgnore;
        public TList LockList() { Monitor.Enter(list); return list; }
        public void UnlockList() => Monitor.Exit(list);
        public void Add(object Item)
        {
            lock (list)
            {
                if (Duplicates == TDuplicates.dupAccept || list.IndexOf(Item) < 0) list.Add(Item);
                else if (Duplicates == TDuplicates.dupError) throw new EListError("List does not allow duplicates");
            }
        }
        public void Remove(object Item) { lock (list) list.Remove(Item); }
        public void Clear() { lock (list) list.Clear(); }
        public class __n5713730ce5b3e8d9e5f6d7e3 : __na21253d601aa31a4612b438b
        {
            public static __n5713730ce5b3e8d9e5f6d7e3 __nb235c1e93c71e7796b98d39c = new __n5713730ce5b3e8d9e5f6d7e3();
            public __n5713730ce5b3e8d9e5f6d7e3() : base(typeof(TThreadList)) { }
        }
    }
    public class TInterfaceList : TList { }

    // ---- collections ----
    public class TCollectionItem : TPersistent
    {
        protected internal TCollection FCollection;
        int id;
        public TCollectionItem(TCollection Collection) { this.Collection = Collection; }
        public TCollection Collection
        {
            get => FCollection;
            set { if (FCollection == value) return; FCollection?.RemoveItem(this); value?.InsertItem(this); }
        }
        public int ID => id;
        internal void SetId(int v) { id = v; }
        public int Index
        {
            get => FCollection == null ? -1 : FCollection.FItems.IndexOf(this);
            set { int cur = Index; if (cur >= 0 && cur != value) { FCollection.FItems.RemoveAt(cur); FCollection.FItems.Insert(value, this); Changed(true); } }
        }
        public virtual string DisplayName { get => GetDisplayName(); set => SetDisplayName(value); }
        protected internal virtual string GetDisplayName() => GetType().Name;
        protected internal virtual void SetDisplayName(string Value) => Changed(false);
        protected internal virtual void SetIndex(int Value) => Index = Value;
        protected internal void Changed(bool AllItems) { if (FCollection != null && FCollection.UpdateCount == 0) FCollection.Update(AllItems ? null : this); }
        protected internal override MarshalByRefObject GetOwner() => FCollection;
        public override string GetNamePath() => FCollection == null ? GetType().Name : $"{FCollection.GetNamePath()}[{Index}]";
        public override void Destroy() { Collection = null; }
        public class __n60825413b35711fca7359582 : __na21253d601aa31a4612b438b
        {
            public static __n60825413b35711fca7359582 __nb235c1e93c71e7796b98d39c = new __n60825413b35711fca7359582();
            public __n60825413b35711fca7359582() : base(typeof(TCollectionItem)) { }
            public __n60825413b35711fca7359582(Type t) : base(t) { }
            public virtual object __n44d8890f883820620ec58307(TCollection Collection) => Activator.CreateInstance(InstanceType(), Collection);
        }
        /// <summary>The collection item class reference under its other name.</summary>
        public class CollectionItemClass : __n60825413b35711fca7359582
        {
            public static CollectionItemClass Prototype = new CollectionItemClass();
            public CollectionItemClass() : base(typeof(TCollectionItem)) { }
            public CollectionItemClass(Type t) : base(t) { }
        }
    }
    /// <summary>An owned, ordered list of items of one class.</summary>
    public class TCollection : TPersistent, IEnumerable
    {
        protected internal readonly List<TCollectionItem> FItems = new List<TCollectionItem>();
        readonly Type itemType; int nextId; protected internal int UpdateCount;
        public TCollection(TClass ItemClass) : this(ItemClass?.InstanceType()) { }
        public class CollectionClass : __na21253d601aa31a4612b438b
        {
            public static CollectionClass Prototype = new CollectionClass();
            public CollectionClass() : base(typeof(TCollection)) { }
            public CollectionClass(Type t) : base(t) { }
        }
        public TCollection(Type ItemClass) { itemType = ItemClass ?? typeof(TCollectionItem); }
        /// <summary>The persistent that owns the collection (its GetOwner).</summary>
        public MarshalByRefObject Owner() => GetOwner();
        public Type ItemClass => itemType;
        public int Count => FItems.Count;
        public TCollectionItem this[int Index] { get => get_Items(Index); set => set_Items(Index, value); }
        public TCollectionItem get_Items(int Index)
        {
            if (Index < 0 || Index >= FItems.Count) throw new EListError($"List index out of bounds ({Index})");
            return FItems[Index];
        }
        public void set_Items(int Index, TCollectionItem Value) => SetItem(Index, Value);
        protected internal void SetItem(int Index, TCollectionItem Value) => get_Items(Index).Assign(Value);
        public TCollectionItem Add() { var it = CreateItem(); Added(ref it); return it; }
        protected virtual TCollectionItem CreateItem() =>
            (TCollectionItem)Activator.CreateInstance(itemType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { this }, null);
        protected internal virtual void Added(ref TCollectionItem Item) { }
        public TCollectionItem Insert(int Index) { var it = Add(); it.Index = Index; return it; }
        public void Delete(int Index) => get_Items(Index).Dispose();
        public TCollectionItem FindItemID(int ID) => FItems.Find(i => i.ID == ID);
        public virtual void Clear()
        {
            if (FItems.Count == 0) return;
            BeginUpdate();
            try { while (FItems.Count > 0) FItems[FItems.Count - 1].Dispose(); }
            finally { EndUpdate(); }
        }
        public virtual void BeginUpdate() => UpdateCount++;
        public virtual void EndUpdate() { if (--UpdateCount == 0) Changed(); }
        protected internal void Changed() { if (UpdateCount == 0) Update(null); }
        protected internal virtual void Update(TCollectionItem Item) { }
        protected internal virtual void Notify(TCollectionItem Item, TCollectionNotification Action) { }
        internal void InsertItem(TCollectionItem Item)
        {
            FItems.Add(Item); Item.FCollection = this; Item.SetId(nextId++);
            Notify(Item, TCollectionNotification.cnAdded); Changed();
        }
        internal void RemoveItem(TCollectionItem Item)
        {
            Notify(Item, TCollectionNotification.cnExtracting);
            FItems.Remove(Item); Item.FCollection = null;
            Notify(Item, TCollectionNotification.cnDeleting); Changed();
        }
        /// <summary>Copies another collection item by item.</summary>
        public override void Assign(MarshalByRefObject Source)
        {
            if (Source is TCollection c)
            {
                BeginUpdate();
                try { Clear(); foreach (var it in c.FItems) Add().Assign(it); }
                finally { EndUpdate(); }
            }
            else base.Assign(Source);
        }
        public override void Destroy() { UpdateCount = 1; Clear(); }
        public IEnumerator GetEnumerator() => FItems.GetEnumerator();
        public class __n9b6f30f05d18bef4c68d63d9 : __na21253d601aa31a4612b438b
        {
            public static __n9b6f30f05d18bef4c68d63d9 __nb235c1e93c71e7796b98d39c = new __n9b6f30f05d18bef4c68d63d9();
            public __n9b6f30f05d18bef4c68d63d9() : base(typeof(TCollection)) { }
        }
    }
    public enum TCollectionNotification { cnAdded, cnExtracting, cnDeleting }
    public class TOwnedCollection : TCollection
    {
        readonly MarshalByRefObject owner;
        public TOwnedCollection(MarshalByRefObject AOwner, TClass ItemClass) : base(ItemClass) { owner = AOwner; }
        public TOwnedCollection(MarshalByRefObject AOwner, Type ItemClass) : base(ItemClass) { owner = AOwner; }
        protected internal override MarshalByRefObject GetOwner() => owner;
        public class OwnedCollectionClass : TCollection.CollectionClass
        {
            public static new OwnedCollectionClass Prototype = new OwnedCollectionClass();
            public OwnedCollectionClass() : base(typeof(TOwnedCollection)) { }
            public OwnedCollectionClass(Type t) : base(t) { }
        }
        public class __n8a68af197ef94bce945cea73 : __na21253d601aa31a4612b438b
        {
            public static __n8a68af197ef94bce945cea73 __nb235c1e93c71e7796b98d39c = new __n8a68af197ef94bce945cea73();
            public __n8a68af197ef94bce945cea73() : base(typeof(TOwnedCollection)) { }
        }
    }

    // ---- threads ----
    /// <summary>A thread object: Execute runs on a new thread once started (at once unless created suspended).</summary>
    public class TThread : TPersistent
    {
        Thread thread; readonly ManualResetEvent done = new ManualResetEvent(false);
        volatile bool terminated; bool started; Exception fatal;
        public bool FreeOnTerminate { get; set; }
        public int ReturnValue { get; set; }
        public TNotifyEvent OnTerminate;
        /// <summary>A thread object that starts suspended.</summary>
        public TThread() : this(true) { }
        public TThread(bool CreateSuspended)
        {
            thread = new Thread(Run) { IsBackground = true };
            if (!CreateSuspended) Start();
        }
        protected internal virtual void Execute() { }
        void Run()
        {
            try { Execute(); } catch (Exception e) { fatal = e; }
            finally
            {
                try { if (OnTerminate != null) Synchronize(() => OnTerminate(this)); } catch (Exception) { }
                done.Set();
                if (FreeOnTerminate) Dispose();
            }
        }
        public void Start() { lock (done) { if (started) return; started = true; } thread.Start(); }
        public void Resume() => Start();
        public void Suspend() { if (started) thread.Suspend(); }
        public bool Suspended { get => !started; set { if (!value) Start(); } }
        public bool Terminated => terminated;
        public bool Finished => done.WaitOne(0);
        public Exception FatalException => fatal;
        public virtual void Terminate() => terminated = true;
        public int WaitFor() { if (started) done.WaitOne(); return ReturnValue; }
        public uint ThreadID => (uint)thread.ManagedThreadId;
        public Thread Handle => thread;
        public System.Threading.ThreadPriority Priority { get => thread.Priority; set => thread.Priority = value; }
        /// <summary>Runs Method on the main thread's synchronization context when there is one, else directly.</summary>
        public void Synchronize(TThreadMethod Method) => Synchronize(this, Method);
        public static void Synchronize(TThread AThread, TThreadMethod Method)
        {
            var ctx = Units.Classes.MainContext;
            if (ctx == null || SynchronizationContext.Current == ctx) Method(); else ctx.Send(_ => Method(), null);
        }
        public void Queue(TThreadMethod Method) { var ctx = Units.Classes.MainContext; if (ctx == null) Method(); else ctx.Post(_ => Method(), null); }
        public override void Destroy()
        {
            if (started && !done.WaitOne(0) && Thread.CurrentThread != thread) { Terminate(); done.WaitOne(); }
        }
        public class __n91075248e8f09c5a3bfe1d5a : __na21253d601aa31a4612b438b
        {
            public static __n91075248e8f09c5a3bfe1d5a __nb235c1e93c71e7796b98d39c = new __n91075248e8f09c5a3bfe1d5a();
            public __n91075248e8f09c5a3bfe1d5a() : base(typeof(TThread)) { }
            public __n91075248e8f09c5a3bfe1d5a(Type t) : base(t) { }
        }
    }

    // ---- exceptions of the Classes unit ----
    public class EStreamError : Exception { public EStreamError(string m) : base(m) { } }
    public class EReadError : EStreamError { public EReadError(string m) : base(m) { } }
    public class EWriteError : EStreamError { public EWriteError(string m) : base(m) { } }
    public class EFOpenError : EStreamError { public EFOpenError(string m) : base(m) { } }
    public class EFCreateError : EStreamError { public EFCreateError(string m) : base(m) { } }
    public class EListError : Exception { public EListError(string m) : base(m) { } }
    public class EStringListError : EListError { public EStringListError(string m) : base(m) { } }
    public class EComponentError : Exception { public EComponentError(string m) : base(m) { } }
    public class EThread : Exception { public EThread(string m) : base(m) { } }
    public class EClassNotFound : Exception { public EClassNotFound(string m) : base(m) { } }
    public class EInvalidOperation : Exception { public EInvalidOperation(string m) : base(m) { } }
}

namespace Borland.Vcl.Units
{
    /// <summary>The Classes unit's routines: class registration, file-mode constants, the main-thread context.</summary>
    public static class Classes
    {
        public const ushort fmCreate = 0xFF00;
        public delegate void THandleExceptionProc(object Sender);
        /// <summary>Called for exceptions that a component cannot pass on (the application's handler; shows the current exception).</summary>
        public static THandleExceptionProc ApplicationHandleException = s => Forms.Application.HandleException(s);
        internal static SynchronizationContext MainContext;
        static readonly Dictionary<string, TClass> registered = new Dictionary<string, TClass>(StringComparer.OrdinalIgnoreCase);
        public static void RegisterClass(TClass AClass) { lock (registered) registered[AClass.InstanceType().Name] = AClass; }
        public static void RegisterClass(Type AClass) => RegisterClass((TClass)AClass);
        public static void RegisterClasses(TClass[] AClasses) { foreach (var c in AClasses) RegisterClass(c); }
        public static void UnRegisterClass(TClass AClass) { lock (registered) registered.Remove(AClass.InstanceType().Name); }
        /// <summary>The component palette: page name to the component classes registered on it.</summary>
        public static readonly Dictionary<string, List<TClass>> Palette = new Dictionary<string, List<TClass>>(StringComparer.OrdinalIgnoreCase);
        public static void RegisterComponents(string Page, TClass[] ComponentClasses)
        {
            lock (Palette)
            {
                if (!Palette.TryGetValue(Page ?? "", out var l)) Palette[Page ?? ""] = l = new List<TClass>();
                foreach (var c in ComponentClasses) if (c != null) { l.Add(c); RegisterClass(c); }
            }
        }
        public static void RegisterComponents(string Page, Type[] ComponentClasses) => RegisterComponents(Page, Array.ConvertAll(ComponentClasses, t => (TClass)t));
        public static TClass GetClass(string AClassName) { lock (registered) return registered.TryGetValue(AClassName ?? "", out var c) ? c : null; }
        public static TClass FindClass(string ClassName) => GetClass(ClassName) ?? throw new EClassNotFound($"Class {ClassName} not found");
        /// <summary>Marks the calling thread as the main thread: TThread.Synchronize then runs there.</summary>
        public static void SetMainThread() { MainContext = SynchronizationContext.Current; }
        public static TPoint Point(int X, int Y) => new TPoint(X, Y);
        /// <summary>The designer of the form or data module that (through its owners) holds Obj, if any.</summary>
        public static IDesignerNotify FindRootDesigner(object Obj)
        {
            for (var c = Obj as Component; c != null; c = TComponentHelper.get_Owner(c))
                if (TComponentHelper.D(c).Designer is IDesignerNotify d) return d;
            return null;
        }
        public static TRect Rect(int Left, int Top, int Right, int Bottom) => new TRect(Left, Top, Right, Bottom);
    }
}
