using System.Data;
using System.Windows.Forms;

namespace JallaRel.Common.Design
{
  /// <summary>
  /// Offers only Closed and Open, the two states a user can pick at design time.
  /// </summary>
  public class ConnectionStateEditor : ListEditor
  {
    protected override void GetValues(object instance, ListBox.ObjectCollection values)
    {
      values.Add(ConnectionState.Closed);
      values.Add(ConnectionState.Open);
    }
  }
}
