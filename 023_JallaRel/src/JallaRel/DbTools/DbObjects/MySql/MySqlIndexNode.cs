/*
 * Index node that refuses a confirmed delete when any indexed column is auto-increment, and shows
 * a warning naming the object type and full name.
 */
using System;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using MySqlSR = JallaRel.DbTools.MySql.MySqlSR;

namespace JallaRel.DbTools.DbObjects.MySql
{	
 internal class MySqlIndexNode : DbIndexNode
 {
  MySqlIndex MySqlIndex { get { return (MySqlIndex)NodeObject; } }
  
  public MySqlIndexNode(IContainerObject containerObject) : base(containerObject) {}   

  public override bool ConfirmDeleteNode()
  {
    bool result = base.ConfirmDeleteNode();
    if (result)
    {
      // Checked only after the user has confirmed. The first auto-increment column found shows one
      // warning and ends the loop.
      foreach (MySqlColumn column in MySqlIndex.Columns)
      {
        if (column.IsAutoIncrement)
        {
          ServiceManager.Messages.ShowWarning(null,
            string.Format(MySqlSR.MySqlIndex_UnableDelete, MySqlIndex.ObjectType.ToLower(),
            MySqlIndex.FullName));
          result = false;
          break;
        }
      }
    }
    return result;
  }
 }
}
