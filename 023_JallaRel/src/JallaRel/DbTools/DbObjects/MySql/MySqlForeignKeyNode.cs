/*
 * Foreign key node that adds only a typed accessor over the wrapped object; all other behaviour
 * comes from the base node.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;

namespace JallaRel.DbTools.DbObjects.MySql
{	
 internal class MySqlForeignKeyNode : DbForeignKeyNode
 {
  MySqlForeignKey MySqlForeignKey { get { return (MySqlForeignKey)NodeObject; } }

  public MySqlForeignKeyNode(IContainerObject containerObject) : base(containerObject) {}
 }
}
