namespace JallaRel.DbTools
{
  public interface IDataConnectionEditorForm
  {
    IDataConnection CreateConnection();
    /// <summary>
    /// The connection is passed by ref, so the caller's variable may end up holding another
    /// instance.
    /// </summary>
    bool ModifyConnection(ref IDataConnection connection);
  }

  // NodeLabelEditEventHandler stands with NodeLabelEditEventArgs in 009's TreeViewControl.cs.
}
