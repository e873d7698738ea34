/*
 * Tree node for a database parameter whose icon follows the parameter's direction. The direction
 * is read from the wrapped object each time the icon is requested.
 */
using System.Data;
using JallaRel.DbTools;

namespace JallaRel.DbTools.DbObjects
{
  internal class DbParameterNode : DbObjectNode
  {
    public DbParameterNode(object nodeObject) : base(nodeObject) {}

    public override int IconIndex
    {
      get
      {
        ParameterDirection direction = ((DbParameter)NodeObject).Direction;
        if (direction == ParameterDirection.Input)
        {
          iconIndex = (int)DbExplorerControl.DbIconIndex.ParameterIn;
        }
        else if (direction == ParameterDirection.ReturnValue)
        {
          iconIndex = (int)DbExplorerControl.DbIconIndex.ParameterReturn;
        }
        else
        {
          // Every direction other than Input and ReturnValue lands here and gets the out icon,
          // including Output and InputOutput.
          iconIndex = (int)DbExplorerControl.DbIconIndex.ParameterOut;
        }
        return iconIndex;
      }
    }
  }
}
