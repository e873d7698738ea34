/*
 * Tree node for a MySQL index that, on top of the inherited drop checks, refuses to drop an index
 * covering an auto-increment column and warns the user.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects.MySql;

internal class IndexNode2 : IndexNode
{
    public IndexNode2(IContainerObject collection) : base(collection)
    {
    }

    public override bool CanDrop()
    {
        bool flag = base.CanDrop();
        if (flag)
        {
            // Checked only when the base allows the drop; the first auto-increment column found
            // ends the loop with a warning.
            foreach (MySqlColumn column in this.IDbIndex.Columns)
            {
                if (column.IsAutoIncrement)
                {
                    ServiceManager.Messages.ShowWarning(null, string.Format(ErrorMessages.CannotDropAutoIncrementKey(), this.IDbIndex.ObjectType.ToLower(), this.IDbIndex.FullName));
                    return false;
                }
            }
        }
        return flag;
    }

    private MySqlIndex IDbIndex
    {
        get
        {
            return (MySqlIndex) this.GetContainerObject();
        }
    }
}
