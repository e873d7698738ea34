/*
 * Event signature carrying the sender and NodeAddedEventArgs for a node added.
 */
namespace JallaRel.DbTools
{
	public delegate void NodeAddedEventHandler(object sender, NodeAddedEventArgs e);
}
