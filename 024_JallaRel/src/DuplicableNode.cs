/*
 * A database-object tree node that switches on the wizard, project and duplicate menus, passes
 * duplication of its object to ObjectDuplicator, and renames one entry of the base context menu.
 */
using System.Collections;

using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;

internal abstract class DuplicableNode : DbObjectNode
{
    #region Ctor
    public DuplicableNode(object nodeObject) : base(nodeObject) 
    {
        iconIndex = 1100;
        confirmDropText = ResourceStrings2.ConfirmDropObject();
        hasWizardMenu = true;
        hasProjectMenu = true;
        hasDuplicateMenu = true;
        defaultText = ResourceStrings2.DefaultObjectText();
    }
    #endregion

    #region Protected Methods

    protected override void Duplicate()
    {
        ObjectDuplicator.Duplicate((DbObject)NodeObject);
    }

    #endregion

    #region Public Methods

    public override void GetContextMenuItems(IList menuItems)
    {
        base.GetContextMenuItems(menuItems);
        foreach (ContextMenuItem item in menuItems)
        {
            // Only the first item whose text matches is renamed, because the loop stops there;
            // later items with the same text keep it.
            if (item.Text == ResourceStrings2.OriginalMenuText())
            {
                item.Text = ResourceStrings2.ReplacementMenuText();
                break;
            }
        }
    }

    #endregion
}
