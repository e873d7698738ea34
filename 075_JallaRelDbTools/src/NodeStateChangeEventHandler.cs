/*
 * Event signature passing the sender and NodeStateChangeEventArgs when a node changes state.
 */
namespace JallaRel.DbTools
{
	public delegate void NodeStateChangeEventHandler(object sender, NodeStateChangeEventArgs e);
}
