/*
 * Node for a user-defined function that can be deleted but not edited as text. Its Edit menu item
 * and a double-click both open the function as a document. On delete, a dropped message is written
 * to the General output pane.
 */
using System;
using System.Collections;
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.Controls;
using MySqlSR = JallaRel.DbTools.MySql.MySqlSR;

namespace JallaRel.DbTools.DbObjects.MySql
{
	internal class MySqlUdfNode : DbObjectNode
  {
    MySqlUdf MySqlUdf { get { return (MySqlUdf)NodeObject; } }

    public override bool CanDeleteNode { get { return true; } }
    public override bool CanEditText { get { return false; } }

    public override void GetContextMenuItems(IList menuItems)
    {
      base.GetContextMenuItems(menuItems);

      menuItems.Add(new ContextMenuItem(MySqlSR.Udf_Edit, 
        new EventHandler(mnEditUdfClick)));
    }

    public override bool OnDoubleClick()
    {
      // Returns true after opening the document.
      mnEditUdfClick(this, EventArgs.Empty);
      return true;
    }

    private void mnEditUdfClick(object sender, EventArgs e)
    {
      DocumentUtils.ShowDbObject(null, MySqlUdf);
    }

    /// <summary>
    /// Enables DDL generation but not duplication, and sets the function-specific drop confirmation
    /// and dropped texts.
    /// </summary>
    public MySqlUdfNode(object nodeObject) : base(nodeObject)
    {
      confirmDropText = SR.ConfirmDropFunction;
      iconIndex = (int)DbExplorerControl.DbIconIndex.ProcedureBlue;
      canGenerateDdl = true;
      canDuplicateObject = false;
      objectDropped = SR.FunctionDropped;
    }

		public override void OnDelete()
		{
			// DeleteObject runs before the base OnDelete. The message is written last from
			// objectDropped, so it is skipped if either call throws.
			DeleteObject();
      base.OnDelete();
      ServiceManager.Output.OutputString("General", 
        string.Format(objectDropped, MySqlUdf.FullName),
        (ServiceManager.Output.ActivePane != "SQL Log"));
		}
  }
}
