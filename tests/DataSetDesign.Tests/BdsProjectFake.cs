using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using Borland.Studio.ToolsAPI;

namespace DataSetDesign.Tests
{
  // A Borland IDE project as the Open Tools API shows it to JallaRel.Data.Bds: its files, options and schema compiler.
  class FakeOtaProject : IOTAProject, IOTAProjectOptions, IOTASchemaCompiler, IOTADotNetProject, IOTAReferences
  {
    public readonly List<string> References = new List<string>();
    public readonly List<string> Files = new List<string>();
    public readonly List<string> Compiled = new List<string>();
    public string DefaultNamespace = "DataSetDesign.Tests";

    public string Personality { get { return "CSharp.Personality"; } }
    public IOTAProjectOptions ProjectOptions { get { return this; } }
    public int ModuleCount { get { return Files.Count; } }
    public IOTAModuleInfo GetModuleInfo(int index) { return new ModuleInfo(Files[index]); }
    public string GetModuleFileName(int index) { return Files[index]; }
    public void AddFile(string fileName) { Files.Add(fileName); }
    public void RemoveFile(string fileName) { Files.Remove(fileName); }
    public object GetOptionValue(string name) { return name == "DefaultNamespace" ? DefaultNamespace : null; }
    public void AddSchemaAndGenerate(string fileName, IOTAProject project) { Compiled.Add(fileName); }
    public object GetService(Type serviceType)
    {
      return serviceType == typeof(IOTASchemaCompiler) || serviceType == typeof(IOTADotNetProject) ? this : null;
    }
    IOTAReferences IOTADotNetProject.References { get { return this; } }
    int IOTAReferences.Count { get { return References.Count; } }
    IOTAReference IOTAReferences.this[int index] { get { return new Reference(References[index]); } }
    void IOTAReferences.AddReference(string path) { References.Add(path); }
    bool IOTAReferences.Contains(string name) { return References.Contains(name); }

    public string FileName { get; set; }
    public IOTAEditor CurrentEditor { get { return null; } }
    public event EventHandler BeforeSave { add { } remove { } }
    public void GetCurrentEditor(out IOTAEditor editor) { editor = null; }
    public int AddNotifier(object notifier) { return 0; }
    public void RemoveNotifier(int index) { }
    public bool Save(bool changeName, bool forceSave) { return true; }
    public void Show() { }
    public bool CloseModule(bool forceClosed) { return true; }
    public void MarkModified() { }

    class Reference : IOTAReference
    {
      public Reference(string path) { Path = path; }
      public string Path { get; private set; }
    }

    class ModuleInfo : IOTAModuleInfo
    {
      private readonly string fileName;
      public ModuleInfo(string fileName) { this.fileName = fileName; }
      public string Name { get { return Path.GetFileName(fileName); } }
      public string FileName { get { return fileName; } }
      public IOTAModule OpenModule() { return null; }
    }
  }
}
