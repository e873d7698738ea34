/*
 * Tree node for a MySQL foreign key that inherits all its behaviour and adds only a typed accessor
 * to its object.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects.MySql;

internal class ForeignKeyNode2 : ForeignKeyNode
{
    public ForeignKeyNode2(IContainerObject collection) : base(collection)
    {
    }

    private MySqlForeignKey Fk
    {
        get
        {
            return (MySqlForeignKey) this.GetContainerObject();
        }
    }
}
