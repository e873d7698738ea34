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

  public delegate void NodeLabelEditEventHandler(object sender, NodeLabelEditEventArgs e);
}
