using System;
using System.Windows.Forms;

namespace JallaRel.DbTools.Controls
{
	/// <summary>A read-only text box shown as a label, so a long message wraps and can be selected and copied.</summary>
	public class TextLabel : TextBox
	{
		public TextLabel()
		{
			ReadOnly = true;
			TabStop = false;
		}
	}

	/// <summary>Names the node whose children a hierarchy control is about to load.</summary>
	public class HierarchyUnfoldingEventArgs : EventArgs
	{
		public HierarchyUnfoldingEventArgs(INode parentNode)
		{
			ParentNode = parentNode;
		}

		public INode ParentNode { get; }
	}
}
