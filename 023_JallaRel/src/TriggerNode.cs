/*
 * Tree node for a MySQL trigger that sets its display name on construction and never reports
 * itself as read-only.
 */
using JallaRel.DbTools.DbObjects.MySql;

internal class TriggerNode : TriggerNodeBase
{
    public TriggerNode(object dbObjectSupport) : base(dbObjectSupport)
    {
        this.displayName = UiStrings.TriggerDisplayName();
    }

    public override bool IsReadOnly()
    {
        return false;
    }

    private MySqlTrigger Trigger
    {
        get
        {
            return (MySqlTrigger) this.GetContainerObject();
        }
    }
}
