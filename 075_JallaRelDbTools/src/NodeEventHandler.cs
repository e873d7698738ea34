/*
 * Event signature in the usual sender-and-arguments shape, with NodeEventArgs as its data.
 */
namespace JallaRel.DbTools
{
	public delegate void NodeEventHandler(object sender, NodeEventArgs e);
}
