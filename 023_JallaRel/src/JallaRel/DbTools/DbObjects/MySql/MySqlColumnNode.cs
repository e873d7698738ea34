/*
 * Column node that lets a delete go ahead only when the column's owner is a MySqlTable; for any
 * other owner the request is ignored without a message.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;

namespace JallaRel.DbTools.DbObjects.MySql
{	
 internal class MySqlColumnNode : DbColumnNode
 {  
  MySqlColumn MySqlColumn { get { return (MySqlColumn)NodeObject; } }

  public MySqlColumnNode(object nodeObject) : base(nodeObject) {}

  public override void OnDelete()
  {
    if (!(MySqlColumn.OwnerObject is MySqlTable)) return;

    base.OnDelete();
  }
 }
}
