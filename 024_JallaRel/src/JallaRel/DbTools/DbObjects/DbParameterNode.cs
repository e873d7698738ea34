/*
 * Picks the tree icon of a parameter node from its direction: inputs use one icon, return values
 * another, and output or input-output parameters share a third.
 */
using System.Windows.Forms;

using JallaRel.DbTools.Utils;


namespace JallaRel.DbTools.DbObjects
{
    internal class DbParameterNode : DbObjectNode
    {
        public DbParameterNode(object nodeObject) : base(nodeObject) { }

        public override int IconIndex
        {
            get
            {
                // The node object must be a DbParameter, or this cast throws.
                System.Data.ParameterDirection direction = ((DbParameter)NodeObject).Direction;
                if (direction == System.Data.ParameterDirection.Input)
                    iconIndex = 12;
                else if (direction == System.Data.ParameterDirection.ReturnValue)
                    iconIndex = 14;
                else
                    iconIndex = 13;
                return iconIndex;
            }
        }
    }
}
