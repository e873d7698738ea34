using System.Windows.Forms;

namespace JallaRel.DbTools
{
	/// <summary>
	/// A hierarchy that takes drag-and-drop onto its nodes (the tree window passes the drag on to it).
	/// </summary>
	public interface IHierarchyDropTarget
	{
		int DragEnter(IDataObject dataObject, int keyState, INode node, out DragDropEffects effect);
		int DragLeave();
		int DragOver(IDataObject dataObject, int keyState, INode node, out DragDropEffects effect);
		int Drop(IDataObject dataObject, int keyState, INode parentNode, INode node, out DragDropEffects effect);
	}
}
