/*
 * Component, persistent and object plumbing for TDALoader: every member forwards to
 * TComponentHelper, TPersistentHelper or TObjectHelper, passing this loader, or for class-level
 * methods a LoaderMetaclass, as the first argument. The explicit implementations of
 * __n540d45434920155a96117943 and __n55dcf512b8b3d981086a5e3e call the protected virtual methods
 * rather than the helpers. An override in a derived loader therefore also takes effect when the
 * method is reached through those interfaces.
 */
namespace JallaRel.Dac
{
  using Borland.Delphi;
  using Borland.Vcl;
  using System;
  using System.ComponentModel;
  using System.Reflection;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;

  public partial class TDALoader
  {
    #region Methods
    /// <summary>
    /// get_Name and other code read the name through this single method.
    /// </summary>
    [return: TComponentName]
    protected internal string GetName()
    {
      return TComponentHelper.GetName(this);
    }

    [SpecialName]
    [return: TComponentName]
    public string get_Name()
    {
      return GetName();
    }

    /// <summary>
    /// Virtual so a derived loader can intercept renames; set_Name and the interface SetName both
    /// route here.
    /// </summary>
    protected internal virtual void SetName([In, TComponentName] string NewName)
    {
      TComponentHelper.SetName(this, NewName);
    }

    void __n540d45434920155a96117943.SetName(string NewName)
    {
      this.SetName(NewName);
    }

    [SpecialName]
    public void set_Name([In, TComponentName] string NewName)
    {
      SetName(NewName);
    }

    /// <summary>
    /// Whether Name is stored is decided by TComponentHelper.
    /// </summary>
    public bool stored_Name()
    {
      return TComponentHelper.stored_Name(this);
    }

    [return: Variant]
    protected internal object GetTag()
    {
      return TComponentHelper.GetTag(this);
    }

    /// <summary>
    /// Tag accepts any value typed as a Variant and is kept by TComponentHelper, not in a field of
    /// this part.
    /// </summary>
    [Variant]
    [Browsable(true)]
    public object Tag
    {
      [return: Variant]
      get
      {
        return GetTag();
      }
      [param: Variant]
      set
      {
        SetTag(value);
      }
    }

    protected internal void SetTag([Variant] object Value)
    {
      TComponentHelper.SetTag(this, Value);
    }

    /// <summary>
    /// Unlike SetName, ChangeName is not virtual, so derived loaders cannot intercept it.
    /// </summary>
    protected internal void ChangeName([In, TComponentName] string NewName)
    {
      TComponentHelper.ChangeName(this, NewName);
    }

    /// <summary>
    /// DefineProperties, GetOwner and AssignTo are forwarded through __n55dcf512b8b3d981086a5e3e;
    /// the other explicit members here go through __n540d45434920155a96117943.
    /// </summary>
    protected internal virtual void DefineProperties(TFiler Filer)
    {
      TComponentHelper.DefineProperties(this, Filer);
    }

    void __n55dcf512b8b3d981086a5e3e.DefineProperties(TFiler Filer)
    {
      this.DefineProperties(Filer);
    }

    /// <summary>
    /// Virtual so a derived loader can change which children are reported to Proc.
    /// </summary>
    protected internal virtual void GetChildren(TGetChildProc Proc, Component Root)
    {
      TComponentHelper.GetChildren(this, Proc, Root);
    }

    void __n540d45434920155a96117943.GetChildren(TGetChildProc Proc, Component Root)
    {
      this.GetChildren(Proc, Root);
    }

    protected internal virtual Component GetChildOwner()
    {
      return TComponentHelper.GetChildOwner(this);
    }

    Component __n540d45434920155a96117943.GetChildOwner()
    {
      return this.GetChildOwner();
    }

    protected internal virtual Component GetChildParent()
    {
      return TComponentHelper.GetChildParent(this);
    }

    Component __n540d45434920155a96117943.GetChildParent()
    {
      return this.GetChildParent();
    }

    protected internal virtual MarshalByRefObject GetOwner()
    {
      return TComponentHelper.GetOwner(this);
    }

    MarshalByRefObject __n55dcf512b8b3d981086a5e3e.GetOwner()
    {
      return this.GetOwner();
    }

    /// <summary>
    /// GetSiteObject, HandleDisposed and the Set state switches below are not virtual and have no
    /// interface forwarder here.
    /// </summary>
    protected internal TComponentSite GetSiteObject()
    {
      return TComponentHelper.GetSiteObject(this);
    }

    protected internal void HandleDisposed(object Sender, EventArgs Args)
    {
      TComponentHelper.HandleDisposed(this, Sender, Args);
    }

    protected internal virtual void PaletteCreated()
    {
      TComponentHelper.PaletteCreated(this);
    }

    void __n540d45434920155a96117943.PaletteCreated()
    {
      this.PaletteCreated();
    }

    /// <summary>
    /// ReadState and WriteState are paired hooks; an override of one usually needs its counterpart
    /// for a loader to round-trip.
    /// </summary>
    protected internal virtual void ReadState(TReader Reader)
    {
      TComponentHelper.ReadState(this, Reader);
    }

    void __n540d45434920155a96117943.ReadState(TReader Reader)
    {
      this.ReadState(Reader);
    }

    protected internal void SetAncestor(bool Value)
    {
      TComponentHelper.SetAncestor(this, Value);
    }

    /// <summary>
    /// SetChildren is true when the caller omits it.
    /// </summary>
    protected internal void SetDesigning(bool Value, [Optional, DefaultParameterValue(true)] bool SetChildren)
    {
      TComponentHelper.SetDesigning(this, Value, SetChildren);
    }

    protected internal void SetInline(bool Value)
    {
      TComponentHelper.SetInline(this, Value);
    }

    protected internal void SetDesignInstance(bool Value)
    {
      TComponentHelper.SetDesignInstance(this, Value);
    }

    protected internal virtual void SetChildOrder(Component Child, int Order)
    {
      TComponentHelper.SetChildOrder(this, Child, Order);
    }

    void __n540d45434920155a96117943.SetChildOrder(Component Child, int Order)
    {
      this.SetChildOrder(Child, Order);
    }

    /// <summary>
    /// Updating and Updated form a pair around a change; overrides should keep both calls balanced.
    /// </summary>
    protected internal virtual void Updating()
    {
      TComponentHelper.Updating(this);
    }

    void __n540d45434920155a96117943.Updating()
    {
      this.Updating();
    }

    protected internal virtual void Updated()
    {
      TComponentHelper.Updated(this);
    }

    void __n540d45434920155a96117943.Updated()
    {
      this.Updated();
    }

    /// <summary>
    /// The three Validate hooks are virtual so a derived loader can reject a rename, container or
    /// insert.
    /// </summary>
    protected internal virtual void ValidateRename(Component AComponent, [In] string CurName, [In] string NewName)
    {
      TComponentHelper.ValidateRename(this, AComponent, CurName, NewName);
    }

    void __n540d45434920155a96117943.ValidateRename(Component AComponent, string CurName, string NewName)
    {
      this.ValidateRename(AComponent, CurName, NewName);
    }

    protected internal virtual void ValidateContainer(Component AComponent)
    {
      TComponentHelper.ValidateContainer(this, AComponent);
    }

    void __n540d45434920155a96117943.ValidateContainer(Component AComponent)
    {
      this.ValidateContainer(AComponent);
    }

    protected internal virtual void ValidateInsert(Component AComponent)
    {
      TComponentHelper.ValidateInsert(this, AComponent);
    }

    void __n540d45434920155a96117943.ValidateInsert(Component AComponent)
    {
      this.ValidateInsert(AComponent);
    }

    protected internal virtual void WriteState(TWriter Writer)
    {
      TComponentHelper.WriteState(this, Writer);
    }

    void __n540d45434920155a96117943.WriteState(TWriter Writer)
    {
      this.WriteState(Writer);
    }

    /// <summary>
    /// The public operations below are non-virtual delegations, except ExecuteAction,
    /// GetParentComponent, GetNamePath, HasParent, SetParentComponent and UpdateAction, which
    /// derived loaders may override.
    /// </summary>
    public void DestroyComponents()
    {
      TComponentHelper.DestroyComponents(this);
    }

    public void Destroying()
    {
      TComponentHelper.Destroying(this);
    }

    public virtual bool ExecuteAction(TBasicAction Action)
    {
      return TComponentHelper.ExecuteAction(this, Action);
    }

    public Component FindComponent([In] string AName)
    {
      return TComponentHelper.FindComponent(this, AName);
    }

    /// <summary>
    /// SetConnection calls this pair whenever the connection changes.
    /// </summary>
    public void FreeNotification(Component AComponent)
    {
      TComponentHelper.FreeNotification(this, AComponent);
    }

    public void RemoveFreeNotification(Component AComponent)
    {
      TComponentHelper.RemoveFreeNotification(this, AComponent);
    }

    public TComponentEnumerator GetEnumerator()
    {
      return TComponentHelper.GetEnumerator(this);
    }

    public virtual Component GetParentComponent()
    {
      return TComponentHelper.GetParentComponent(this);
    }

    public virtual string GetNamePath()
    {
      return TComponentHelper.GetNamePath(this);
    }

    public virtual bool HasParent()
    {
      return TComponentHelper.HasParent(this);
    }

    public void InsertComponent(Component AComponent)
    {
      TComponentHelper.InsertComponent(this, AComponent);
    }

    public void RemoveComponent(Component AComponent)
    {
      TComponentHelper.RemoveComponent(this, AComponent);
    }

    public virtual void SetParentComponent(Component Value)
    {
      TComponentHelper.SetParentComponent(this, Value);
    }

    public void SetSubComponent(bool IsSubComponent)
    {
      TComponentHelper.SetSubComponent(this, IsSubComponent);
    }

    public virtual bool UpdateAction(TBasicAction Action)
    {
      return TComponentHelper.UpdateAction(this, Action);
    }

    public bool IsImplementorOf([In, IInterface] object I)
    {
      return TComponentHelper.IsImplementorOf(this, I);
    }

    public bool ReferenceInterface([In, IInterface] object I, TOperation Operation)
    {
      return TComponentHelper.ReferenceInterface(this, I, Operation);
    }

    /// <summary>
    /// Static helpers take the target component explicitly instead of using this loader.
    /// </summary>
    public static void ChangeComponentName(Component Instance, [In] string NewName)
    {
      TComponentHelper.ChangeComponentName(Instance, NewName);
    }

    public static void SetComponentParent(Component Instance, Component Parent)
    {
      TComponentHelper.SetComponentParent(Instance, Parent);
    }

    protected internal virtual void AssignTo(MarshalByRefObject Dest)
    {
      TPersistentHelper.AssignTo(this, Dest);
    }

    void __n55dcf512b8b3d981086a5e3e.AssignTo(MarshalByRefObject Dest)
    {
      this.AssignTo(Dest);
    }

    /// <summary>
    /// Virtual so a derived loader can take over copying from another object.
    /// </summary>
    public virtual void Assign(MarshalByRefObject Source)
    {
      TPersistentHelper.Assign(this, Source);
    }

    public virtual IDesignerNotify GetRootDesigner()
    {
      return TPersistentHelper.GetRootDesigner(this);
    }

    public void Free()
    {
      TObjectHelper.Free(this);
    }

    /// <summary>
    /// The result is typed as the metaclass base, which LoaderMetaclass derives from.
    /// </summary>
    [return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
    public __na21253d601aa31a4612b438b ClassType()
    {
      return TObjectHelper.ClassType(this);
    }

    /// <summary>
    /// Class-level methods take the metaclass as Self instead of an instance, so they can be called
    /// with a LoaderMetaclass before any loader exists.
    /// </summary>
    [TMethod(4u)]
    public static string ClassName(TDALoader.LoaderMetaclass Self)
    {
      return TObjectHelper.ClassName(Self);
    }

    [TMethod(4u)]
    public static bool ClassNameIs(TDALoader.LoaderMetaclass Self, [In] string Name)
    {
      return TObjectHelper.ClassNameIs(Self, Name);
    }

    [TMethod(4u)]
    [return: TAliasType(typeof(__na21253d601aa31a4612b438b))]
    public static __na21253d601aa31a4612b438b ClassParent(TDALoader.LoaderMetaclass Self)
    {
      return TObjectHelper.ClassParent(Self);
    }

    [TMethod(4u)]
    public static Type ClassInfo(TDALoader.LoaderMetaclass Self)
    {
      return TObjectHelper.ClassInfo(Self);
    }

    [TMethod(4u)]
    public static bool InheritsFrom(TDALoader.LoaderMetaclass Self, __na21253d601aa31a4612b438b AClass)
    {
      return TObjectHelper.InheritsFrom(Self, AClass);
    }

    [TMethod(4u)]
    public static MemberInfo MethodAddress(TDALoader.LoaderMetaclass Self, [In] string AName)
    {
      return TObjectHelper.MethodAddress(Self, AName);
    }

    [TMethod(4u)]
    public static string MethodName(TDALoader.LoaderMetaclass Self, MemberInfo ACode)
    {
      return TObjectHelper.MethodName(Self, ACode);
    }

    /// <summary>
    /// The field is looked up by name through TObjectHelper.
    /// </summary>
    public object FieldAddress([In] string AName)
    {
      return TObjectHelper.FieldAddress(this, AName);
    }

    /// <summary>
    /// Message is passed by ref, so the dispatched handler can replace the caller's object.
    /// </summary>
    public void Dispatch(ref object Message)
    {
      TObjectHelper.Dispatch(this, ref Message);
    }
    #endregion
  }
}
