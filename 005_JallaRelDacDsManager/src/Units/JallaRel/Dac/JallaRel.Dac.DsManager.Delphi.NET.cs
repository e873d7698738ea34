using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using Borland.Delphi;
using Borland.Vcl;
using Borland.Vcl.Design;

namespace JallaRel.Dac.DsManager.Units.JallaRel.Dac
{
    /// <summary>
    /// Static holder whose only job is to run the supporting units' class constructors in a fixed
    /// order before anything in this assembly uses them.
    /// </summary>
    public sealed class DsManager
    {
    /// <summary>
    /// The runtime runs each class constructor at most once, so repeated or overlapping requests
    /// from other units never re-initialize a type; they only make sure it has already run.
    /// </summary>
    static DsManager()
      {
      // The system unit comes first because every later unit depends on its runtime support being
      // ready.
      RuntimeHelpers.RunClassConstructor(typeof(Borland.Delphi.Units.System).TypeHandle);
      // The constants come before the utilities, classes and interfaces that read them. Moving a
      // line earlier than a unit it depends on can expose uninitialized static state.
      RuntimeHelpers.RunClassConstructor(typeof(DsmConst).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(DsmUtils).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(DsmClasses).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(DsmDataPreview).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(DsmIDECntrlList).TypeHandle);
      RuntimeHelpers.RunClassConstructor(typeof(DsmInteropServices).TypeHandle);
      // The interfaces unit comes last among the units here, after the classes that implement or
      // use its types.
      RuntimeHelpers.RunClassConstructor(typeof(DsmInterfaces).TypeHandle);
      //Initialization
      ReservedNoOp();
    }
    
	  /// <summary>
	  /// Empty on purpose. Calling it is a cheap way to make sure the static constructor above has
	  /// run.
	  /// </summary>
	  public static void ReservedNoOp()
	  {
	  }
	}
}

namespace JallaRel.Dac.DsManager
{
    /// <summary>
    /// The holder structs use LayoutKind.Auto, so the runtime picks the field layout. They are for
    /// managed use only and must not be passed where a fixed memory layout is needed.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    internal struct SelectionArgs
    {
        /// <summary>
        /// When true, the component is added to the current designer selection instead of replacing
        /// it.
        /// </summary>
        public bool AddToSelection;
        public IDesignerSelections DesignerSelections;
        public IDesigner Designer;
        public MarshalByRefObject Component;
    }
    
    [StructLayout(LayoutKind.Auto)]
    internal struct DataSetHolder
    {
        public Borland.Vcl.TDataSet DataSet;
    }
    
    [StructLayout(LayoutKind.Auto)]
    internal struct ComponentHolder
    {
        public System.ComponentModel.Component Component;
    }
    
    [StructLayout(LayoutKind.Auto)]
    internal struct ResultHolder
    {
        public bool Result;
    }
    
    /// <summary>
    /// The Guid is the COM identity of this interface. Changing it, or the order or signature of
    /// the members, breaks clients compiled against the existing layout, because IUnknown-based
    /// interfaces are called by vtable slot.
    /// </summary>
    [Guid("E486592A-4CEC-4DC4-8283-995AEF3B4802")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Borland.Delphi.TUnitName("JallaRel.Dac.DsManager.DsmInterfaces")]
    [ComVisible(true)]
    public interface IDsmBindableControlInfoList
    {
        /// <summary>
        /// PreserveSig keeps each signature exactly as declared, with no HRESULT rewriting, so
        /// failures are not turned into exceptions on either side.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void GetItem(int Index, out IDsmBindableControlInfo Item);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void GetDefaultItem(out IDsmBindableControlInfo Item);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void SetDefaultItem(IDsmBindableControlInfo Item);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void Assign(IDsmBindableControlInfoList Source);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int IndexOf(IDsmBindableControlInfo Item);
        
        /// <summary>
        /// The two IndexOf overloads take two separate vtable slots, in declaration order. Do not
        /// reorder or merge them.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int IndexOf(string ClassName);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetCount();
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Add(IDsmBindableControlInfo Item);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void Delete(string CtrlClassName);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void Clear();
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void ItemByClassName(string Name, out IDsmBindableControlInfo Item);
    }
    
    /// <summary>
    /// Guid, member order and signatures form a binary contract with COM callers, so they must stay
    /// as declared.
    /// </summary>
    [Guid("2D08AF96-C32F-41DB-B942-1DF121E12F69")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Borland.Delphi.TUnitName("JallaRel.Dac.DsManager.DsmInterfaces")]
    [ComVisible(true)]
    public interface IDsmBindableControlInfo
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void GetClassName(out string Name);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void GetCaption(out string Name);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void SetClassName(string Name);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void SetCaption(string Name);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void Assign(IDsmBindableControlInfo Source);
    }
    
    /// <summary>
    /// Same COM contract rules as the interfaces above.
    /// </summary>
    [Guid("B45E38A3-44FC-4514-80A1-82C912510BD6")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Borland.Delphi.TUnitName("JallaRel.Dac.DsManager.DsmInterfaces")]
    [ComVisible(true)]
    public interface IDsmConfigurationService
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void GetPreferences(out IDsmPreferences Preferences);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void GetCurrentPersonality(out IDsmPersonalityUISettings Personality);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void Load();
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void LoadDefault();
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void Save();
        
        /// <summary>
        /// WordBool is a 2-byte boolean rather than the 1-byte .NET bool, so the return value keeps
        /// the width that callers expect.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        WordBool Modified();
        
        /// <summary>
        /// The member name and parameter name are part of the published interface and are kept as
        /// they stand.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void SetAcitvePersonality(int Presonality);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetActivePersonality();
    }
    
    [StructLayout(LayoutKind.Auto)]
    internal struct FieldDefsAttrHolder
    {
        public TList FieldDefsAttrList;
    }
    
    /// <summary>
    /// Base attribute interface for design-time components. All members keep their slot positions
    /// for COM callers.
    /// </summary>
    [Guid("DBBF71C3-B6EE-44F3-8427-8165F265FF94")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Borland.Delphi.TUnitName("JallaRel.Dac.DsManager.DsmInterfaces")]
    [ComVisible(true)]
    public interface IDsmCustomComponentAttr
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        WordBool InheritsFrom(string ClassName);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void ComponentClassName(out string Value);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void ComponentName(WordBool AddFormName, out string Value);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void FormName(out string Value);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void UnitName(out string Value);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void GetOwner(out IDsmCustomComponentAttr Owner);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void Select(WordBool AddToSelection);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void GetCtrlMenu(IDsmMenu List);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void GetCtrlIndex(out int CtrlIndex);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void GetCurrentCtrlClassName(out string Name);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void SetCtrlIndex(int Index);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void SetCtrlCreationMode(TCtrlCreationMode Value);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void GetCtrlCreationMode(out TCtrlCreationMode Mode);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int CreateControl(string TargetName, string FormName, int X, int Y, WordBool CreateLabel);
        
        /// <summary>
        /// The handle is marshaled as a raw IntPtr tagged as a VCL handle, with no managed wrapper
        /// around it.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        WordBool DotNetAcceptedDragAndDrop([Borland.Vcl.THandle] IntPtr Handle);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int DotNetCreateControl([Borland.Vcl.THandle] IntPtr Handle, int X, int Y, WordBool CreateLabel);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetControlType();
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void GetMenu(IDsmMenu Menu);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void ExecuteVerb(int VerbId, int SubMenuIndex);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void Edit();
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void GetPersistent(out MarshalByRefObject Value);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void GetGuid(out int Value);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        WordBool GetSelected();
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        WordBool IsDeleted();
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        WordBool IsInserted();
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void SetIsInserted(WordBool Value);
    }
    
    /// <summary>
    /// Adds the session name to a connection. Same COM contract rules apply.
    /// </summary>
    [Guid("22F27F55-B982-4C67-AEA4-BCC117264CAF")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Borland.Delphi.TUnitName("JallaRel.Dac.DsManager.DsmInterfaces")]
    [ComVisible(true)]
    public interface IDsmConnectionAttr
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void GetSessionName(out string Name);
    }
    
    [Guid("9A2839E0-9074-4C83-BC52-AF8F078F4592")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Borland.Delphi.TUnitName("JallaRel.Dac.DsManager.DsmInterfaces")]
    [ComVisible(true)]
    public interface IDsmCommonFieldAttr
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetFieldType();
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        WordBool HasChild();
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        WordBool HasParent(out IDsmCommonFieldAttr Parent);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetChildCount();
        
        /// <summary>
        /// The In attribute makes Index an input only; it is never copied back to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void GetChild([In] int Index, out IDsmCommonFieldAttr Child);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void GetDataSet(out IDsmDataSetAttr DataSet);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int FieldNo();
    }
    
    /// <summary>
    /// Main design-time interface for a dataset. Its long member list is slot-ordered, so new
    /// members belong at the end.
    /// </summary>
    [Guid("05372C3E-4623-479C-AC56-55E391A0D6DF")]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Borland.Delphi.TUnitName("JallaRel.Dac.DsManager.DsmInterfaces")]
    [ComVisible(true)]
    public interface IDsmDataSetAttr
    {
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void GetSessionName(out string SessionName);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void FieldByName(string ChildName, TSearchMode SearchMode, out IDsmFieldAttr FieldAttr);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void FieldDefsByName(string FieldDefsName, out IDsmFieldDefAttr FieldDefAttr);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void GetFieldByIndex(int Index, out IDsmFieldAttr FieldAttr);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void CreateFieldComponent(string FieldDefName, out IDsmFieldAttr FieldAttr);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        WordBool AllowCreateField();
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int DeleteFieldComponent(string ComponentName);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void UpdateFieldDefs();
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void GetField(int Index, out IDsmFieldAttr FieldAttr);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetFieldCount();
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void GetFieldDef(int Index, out IDsmFieldDefAttr FieldDef);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetFieldDefCount();
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void PreviewData();
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void UpdateFields();
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void ShowForm();
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void SelectParent(WordBool Show);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void SelectConnection();
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void ExecuteConnectionVerb(int Index);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void GetConnectionMenu(IDsmMenu Menu);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void AddAllFields();
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void CreateNewField();
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void GetConnectionAttr(out IDsmConnectionAttr ConnectionAttr);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void GetFormAttr(out IDsmFormAttr FormAttr);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void GetFieldDefByFieldName(string FieldName, out IDsmFieldDefAttr FieldDefAttr);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void ForceUpdateFieldDefs();
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void SetConnection(string FormName, string ConnectionName);
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        WordBool IsSessionChanged();
        
        [MethodImpl(MethodImplOptions.PreserveSig)]
        void SetSessionChanged(WordBool Value);
    }
    
    [StructLayout(LayoutKind.Auto)]
    internal struct PersistentHolder
    {
        public System.MarshalByRefObject Persistent;
        public Borland.Vcl.Design.IDesigner ADesigner;
        /// <summary>
        /// Records whether an end-update callback is still owed for this persistent object.
        /// </summary>
        public bool NeedEndUpdateCallback;
    }
    
    [StructLayout(LayoutKind.Auto)]
    internal struct ComponentWrapper
    {
        public System.ComponentModel.Component Component;
    }
    [StructLayout(LayoutKind.Auto)]
    internal struct FormEditorHolder
    {
        public Borland.Studio.ToolsAPI.IOTAFormEditor FormEditor;
    }
}
