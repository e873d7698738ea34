/*
 * Parameter node that chooses its icon by direction: separate indices for input and return value,
 * and a shared one for every other direction, also stored in iconIndex.
 */
using JallaRel.DbTools;
using JallaRel.DbTools.DbObjects;

internal class ParameterNode : ContainerNode
{
	
	public ParameterNode(object nodeObject) : base(nodeObject)
	{
	}
	
	public override int GetIconIndex()
	{
		switch (((DbParameter) this.GetNodeObject()).Direction)
		{
			
			case System.Data.ParameterDirection.Input:
			{
				this.iconIndex = 12;
				break;
			}
			
			case System.Data.ParameterDirection.ReturnValue:
			{
				this.iconIndex = 14;
				break;
			}
			
			default:
			{
				this.iconIndex = 13;
				break;
			}
			
		}
		return this.iconIndex;
	}
}
