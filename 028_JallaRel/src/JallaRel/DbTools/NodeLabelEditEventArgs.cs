/*
 * Carries a tree node and its proposed new label through a label-edit event, so a handler can veto
 * the edit by setting CancelEdit.
 */
using System;
using System.Windows.Forms; 
using JallaRel.XBars;
namespace JallaRel.DbTools
{
	/// <summary>
	/// Event arguments for editing a tree node label
	/// </summary>
	public class NodeLabelEditEventArgs:EventArgs
	{		
		bool _cancelEdit;
		private string _label;		
		/// <summary>
		/// Node is fixed at construction, while handlers can change Label and CancelEdit.
		/// </summary>
		readonly TreeNode _node;
		public NodeLabelEditEventArgs (TreeNode node)
		{
			_cancelEdit = false;
			this._node = node;
			// Leaving Label null here means no new text was supplied.
			_label = null;
		}

		public NodeLabelEditEventArgs (TreeNode node, string label)
		{
			_cancelEdit = false;
			this._node = node;
			this._label = label;
		}
		public bool CancelEdit 
		{
			get { return _cancelEdit; } 
			set {_cancelEdit = value; }
		}
		public string Label 
		{
			get { return _label; } 
			set { _label = value; }
		}
		public TreeNode Node 
		{
			get { return _node; } 
		}
	}
}
