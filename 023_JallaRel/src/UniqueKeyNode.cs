/*
 * Tree node for a MySQL unique key that adds one drop check to the inherited ones: a key covering
 * an auto-increment column is not dropped, and a warning is shown.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;
using JallaRel.DbTools.DbObjects.MySql;

internal class UniqueKeyNode : UniqueKeyNodeBase
{
    public UniqueKeyNode(IContainerObject collection) : base(collection)
    {
    }

    public override bool CanDrop()
    {
        bool flag = base.CanDrop();
        if (flag)
        {
            foreach (DbColumn column in this.IDbIndex.Columns)
            {
                // Each column is cast to MySqlColumn to read its auto-increment flag.
                if (((MySqlColumn) column).IsAutoIncrement)
                {
                    ServiceManager.Messages.ShowWarning(null, string.Format(ErrorMessages.CannotDropAutoIncrementKey(), this.IDbIndex.ObjectType.ToLower(), this.IDbIndex.FullName));
                    return false;
                }
            }
        }
        return flag;
    }

    private MySqlUniqueKey IDbIndex
    {
        get
        {
            return (MySqlUniqueKey) this.GetContainerObject();
        }
    }
}
