using System;

namespace JallaRel.DbTools.Projects
{
  /// <summary>
  /// What the project's background parser hands on when it has parsed a file: the completion provider that holds the
  /// file's objects, and the file's path (its moniker).
  /// </summary>
  public class ParseTaskCompleteArgs : EventArgs
  {
    private IDbCompletionProvider completionProvider;
    private string moniker;

    public ParseTaskCompleteArgs(IDbCompletionProvider completionProvider, string moniker)
    {
      this.completionProvider = completionProvider;
      this.moniker = moniker;
    }

    public IDbCompletionProvider CompletionProvider
    {
      get { return completionProvider; }
    }

    public string Moniker
    {
      get { return moniker; }
    }
  }
}
