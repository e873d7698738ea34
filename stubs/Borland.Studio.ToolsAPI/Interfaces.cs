// Stands in for the interfaces of the Borland Developer Studio Open Tools API (Borland.Studio.ToolsAPI) that the
// add-ins call: modules, projects, the module/package/action services and their notification codes. The IDE
// implements them; here a host program or a test does.
using System;
using System.Drawing;

namespace Borland.Studio.ToolsAPI
{
    /// <summary>Handle of a component on a form in the IDE's form designer.</summary>
    public struct TOTAHandle
    {
        public IntPtr Value;
        public TOTAHandle(IntPtr v) { Value = v; }
    }

    public enum OTAFileNotification { ofnFileOpening, ofnFileOpened, ofnFileClosing }

    public enum OTAComponentImageSize { ImageSize16x16 }

    public interface IOTAService { }

    public interface IOTAModule : IServiceProvider
    {
        string FileName { get; set; }
        IOTAEditor CurrentEditor { get; }
        event EventHandler BeforeSave;
        void GetCurrentEditor(out IOTAEditor Editor);
        int AddNotifier(object Notifier);
        void RemoveNotifier(int Index);
        bool Save(bool ChangeName, bool ForceSave);
        void Show();
        bool CloseModule(bool ForceClosed);
        void MarkModified();
    }

    /// <summary>One editor (source or form) of a module.</summary>
    public interface IOTAEditor
    {
        IOTAModule Module { get; }
        event EventHandler Closed;
        int AddNotifier(object Notifier);
        void RemoveNotifier(int Index);
        void Dismiss();
    }

    /// <summary>The module of a .NET project, with the designer host of its form.</summary>
    public interface IOTADotNetModule
    {
        bool DesignerActive { get; }
        System.ComponentModel.Design.IDesignerHost DesignerHost { get; }
    }

    /// <summary>Window flags of the IDE's native document windows.</summary>
    public static class IOTANativeWindowConstants
    {
        public const int wfDisableHorzPageScroll = 1, wfDisableVertPageScroll = 2;
    }

    public enum OTAMenuItemLocation { otamlBefore, otamlAfter, otamlChild }

    /// <summary>Creates a module through IOTAModuleServices.CreateModule; the add-ins implement these.</summary>
    public interface ICreatorBase { }
    public interface ISourceCreator { }
    /// <summary>Source text handed to the IDE by a creator.</summary>
    public interface SourceBase { }
    /// <summary>The form editor of a newly created module.</summary>
    public interface FormEditor { }
    /// <summary>A module as the IDE's hierarchy service creates it.</summary>
    public interface DocumentModule : IOTAModule { }

    /// <summary>Notifications the IDE sends to an add-in's module or editor notifier; the add-ins implement these.</summary>
    public interface IOTANotifier { }
    public interface IOTAModuleNotifier : IOTANotifier { }
    public interface IOTAModuleNotifier90 : IOTAModuleNotifier { }
    public interface IOTAModuleNotifier110 : IOTAModuleNotifier90 { }
    public interface IOTANotifier120 : IOTANotifier { }
    public interface IOTAEditView { }

    /// <summary>A group (tab) of the IDE's message view.</summary>
    public interface IOTAMessageGroup
    {
        string Name { get; }
        bool AutoScroll { get; set; }
    }

    public class MessageGroupEventArgs : EventArgs
    {
        public MessageGroupEventArgs(IOTAMessageGroup Group) { this.Group = Group; }
        public IOTAMessageGroup Group { get; }
    }
    public delegate void MessageGroupHandler(object sender, MessageGroupEventArgs e);

    /// <summary>The IDE's message view.</summary>
    public interface IOTAMessageService
    {
        event MessageGroupHandler MessageGroupDeleted;
        IOTAMessageGroup AddMessageGroup(string GroupName);
        void RemoveMessageGroup(IOTAMessageGroup Group);
        void ClearMessageGroup(IOTAMessageGroup Group);
        void ShowMessageView(IOTAMessageGroup Group);
        void AddToolMessage(string FileName, string MessageStr, string PrefixStr, int LineNumber, int ColumnNumber,
            IntPtr Parent, out IntPtr LineRef, IOTAMessageGroup Group);
    }

    public interface IOTADotNetObjectInspectorService
    {
        void SelectObjects(object[] Objects);
    }

    /// <summary>The IDE's main window services.</summary>
    public interface IOTAUIService
    {
        System.Windows.Forms.IWin32Window GetDialogOwnerWindow();
    }

    public interface IOTAModuleInfo
    {
        string Name { get; }
        string FileName { get; }
        IOTAModule OpenModule();
    }

    public interface IOTAProjectOptions
    {
        object GetOptionValue(string ValueName);
    }

    public interface IOTAProject : IOTAModule
    {
        string Personality { get; }
        IOTAProjectOptions ProjectOptions { get; }
        int ModuleCount { get; }
        IOTAModuleInfo GetModuleInfo(int Index);
        string GetModuleFileName(int Index);
        void AddFile(string FileName);
        void RemoveFile(string FileName);
    }

    public interface IOTAModuleServices
    {
        IOTAProject ActiveProject { get; }
        IOTAModule CurrentModule { get; }
        int ModuleCount { get; }
        IOTAModule CreateModule(ICreatorBase Creator);
        IOTAModule GetModule(int Index);
        IOTAModule FindModule(string FileName);
    }

    public interface IOTAFormEditor { }

    public interface IOTAMainMenuService { }

    public interface IOTAReference
    {
        string Path { get; }
    }

    public interface IOTAReferences
    {
        int Count { get; }
        IOTAReference this[int Index] { get; }
        void AddReference(string Path);
        bool Contains(string Name);
    }

    public interface IOTADotNetProject
    {
        IOTAReferences References { get; }
    }

    public interface IOTAActionService
    {
        bool SaveFile(string FileName);
    }

    public interface IOTASchemaCompiler
    {
        void AddSchemaAndGenerate(string FileName, IOTAProject Project);
    }

    public interface IOTACodeDomFile
    {
        System.CodeDom.CodeCompileUnit GetDom();
    }

    public interface IOTACodeDomProvider
    {
        IOTACodeDomFile CodeDomFile { get; }
    }

    public interface IOTAPackageComponent
    {
        string Name { get; }
        Bitmap ComponentImage(OTAComponentImageSize Size);
    }

    public interface IOTAPackageInformation
    {
        bool Enabled { get; }
        string DisplayName { get; }
        IOTAPackageComponent[] Components { get; }
    }

    public interface IOTAPackageInstallService
    {
        IOTAPackageInformation[] InstalledPackages { get; }
    }
}
