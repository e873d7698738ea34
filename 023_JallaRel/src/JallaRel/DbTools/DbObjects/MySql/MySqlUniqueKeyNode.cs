/*
 * Unique key node that refuses a confirmed delete when any key column is auto-increment, and warns
 * with the same text the index node uses.
 */
using System;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using MySqlSR = JallaRel.DbTools.MySql.MySqlSR;

namespace JallaRel.DbTools.DbObjects.MySql
{	
 internal class MySqlUniqueKeyNode : DbUniqueKeyNode
 {
   MySqlUniqueKey MySqlUniqueKey { get { return (MySqlUniqueKey)NodeObject; } }
	
   public MySqlUniqueKeyNode(IContainerObject containerObject) : base(containerObject) {}   

   public override bool ConfirmDeleteNode()
   {
     bool result = base.ConfirmDeleteNode();
     if (result)
     {
       // Checked only after the user has confirmed. The first auto-increment column shows one
       // warning and stops the scan.
       foreach (MySqlColumn column in MySqlUniqueKey.Columns)
       {
         if (column.IsAutoIncrement)
         {
           ServiceManager.Messages.ShowWarning(null,
             string.Format(MySqlSR.MySqlIndex_UnableDelete, MySqlUniqueKey.ObjectType.ToLower(),
             MySqlUniqueKey.FullName));
           result = false;
           break;
         }
       }
     }
     return result;
   }
 }
}
