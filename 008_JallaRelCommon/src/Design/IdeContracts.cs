using System;
using System.Collections;
using System.ComponentModel.Design;

namespace JallaRel.Common.Design
{
  /// <summary>
  /// Language of a project or of a code file in the IDE.
  /// </summary>
  public enum DotNetLanguage
  {
    None,
    CSharp,
    Delphi
  }

  /// <summary>
  /// How the IDE builds a project item.
  /// </summary>
  public enum BuildAction
  {
    None,
    Compile
  }

  /// <summary>
  /// The IDE itself, as the design-time code sees it whatever IDE hosts it.
  /// </summary>
  public interface IIde
  {
    void DisplayHelpTopic(string url);
    object GetService(string designServiceId);
  }

  /// <summary>
  /// A project open in the IDE.
  /// </summary>
  public interface IIdeProject : IServiceProvider
  {
    string Name { get; }
    string Path { get; }
    void AddReference(string assemblyName);
    string[] GetReferencedAssembliesPaths();
    DotNetLanguage Language { get; }
    string DefaultNamespace { get; }
    IIdeProjectItemCollection Items { get; }
  }

  /// <summary>
  /// A file of a project.
  /// </summary>
  public interface IIdeProjectItem : IServiceProvider
  {
    void SaveIfDirty(string fileName);
    void RunCustomTool();
    bool Equals(IIdeProjectItem other);
    void RemoveFromProject();
    string Name { get; }
    string Path { get; }
    DotNetLanguage Language { get; }
    BuildAction BuildAction { get; set; }
    bool IsCodeFile { get; }
    string CustomTool { get; set; }
    string CustomToolNamespace { get; set; }
    IIdeProject Project { get; }
    IIdeProjectItemCollection SubItems { get; }
  }

  public interface IIdeProjectItemCollection : IEnumerable
  {
    IIdeProjectItem this[int index] { get; }
    int Count { get; }
    IIdeProjectItem AddFromFile(string fileName);
  }

  /// <summary>
  /// Walks an item collection by index, so any collection with an indexer and a count can hand it out.
  /// </summary>
  public class IdeProjectItemEnumerator : IEnumerator
  {
    private readonly IIdeProjectItemCollection collection;
    private int index = -1;

    public IdeProjectItemEnumerator(IIdeProjectItemCollection collection)
    {
      if (collection == null)
        throw new ArgumentNullException("collection");
      this.collection = collection;
    }

    public object Current
    {
      get { return collection[index]; }
    }

    public bool MoveNext()
    {
      return ++index < collection.Count;
    }

    public void Reset()
    {
      index = -1;
    }
  }

  /// <summary>
  /// Finds the project of a designer: the IDE (or a host) serves IIdeProject itself, or, in the Borland IDE, the
  /// JallaRel.Data.Bds adapter makes one from the IOTAProject that the designer host serves.
  /// </summary>
  public static class IdeFactory
  {
    private const string BdsProjectType = "JallaRel.Data.Bds.BdsIdeProject, JallaRel.Data.Bds";

    public static IIdeProject CreateProject(IDesignerHost designerHost)
    {
      if (designerHost == null)
        return null;

      IIdeProject project = designerHost.GetService(typeof(IIdeProject)) as IIdeProject;
      if (project != null)
        return project;

      Type bdsProjectType = Type.GetType(BdsProjectType, false);
      if (bdsProjectType == null)
        return null;
      return bdsProjectType.GetMethod("Create", new Type[] { typeof(IDesignerHost) })
          .Invoke(null, new object[] { designerHost }) as IIdeProject;
    }
  }
}
