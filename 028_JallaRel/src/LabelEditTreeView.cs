/*
 * A TreeView that swaps its built-in label editor for its own TextBox laid over the node.
 * OnBeforeLabelEdit always cancels the native edit and raises LabelEditing instead. If a handler
 * is attached and leaves CancelEdit false, the box opens over the node. Enter and the mouse wheel
 * raise LabelEdited with the typed text. Escape, losing focus, scrolling and key presses on the
 * tree only hide the box. The edited node and both handler lists are shared by these paths.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

[ToolboxItem(false)]
internal class LabelEditTreeView : TreeView
{
	public LabelEditTreeView() : base() 
	{
		InitializeComponent();
		MouseWheel += new MouseEventHandler(LabelEditTreeView_MouseWheel);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)		
		{
			if (components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose(disposing);
	}

	#region Component Designer generated code
	/// <summary> 
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.IContainer components;

	/// <summary> 
	/// Required method for Designer support - do not modify 
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.edtTextLabel = new System.Windows.Forms.TextBox();
		this.SuspendLayout();
		
		this.edtTextLabel.AutoSize = false;
		this.edtTextLabel.BorderStyle = BorderStyle.FixedSingle;
		this.edtTextLabel.Location = new System.Drawing.Point(13, 17);
		this.edtTextLabel.Name = "edTextLabel";
		this.edtTextLabel.TabIndex = 0;
		this.edtTextLabel.Text = "";
		this.edtTextLabel.Visible = false;
		this.edtTextLabel.KeyDown += new KeyEventHandler(edtTextLabel_KeyDown);
		this.edtTextLabel.LostFocus += new System.EventHandler(this.edtTextLabel_LostFocus);

		this.Controls.Add(this.edtTextLabel);
		this.KeyDown += new KeyEventHandler(LabelEditTreeView_KeyDown);
		
		this.ResumeLayout(false);
	}

	#endregion

	protected override void WndProc(ref Message m) 
	{ 
		const int WM_HSCROLL = 0x0114; 
		const int WM_VSCROLL = 0x0115; 

		switch(m.Msg)
		{
			// Scrolling hides the box without raising LabelEdited, then lets the tree scroll as
			// usual.
			case WM_HSCROLL: 
			case WM_VSCROLL: 
			{ 
				CommitTextLabelEdit(true); 
				base.WndProc(ref m); 
				break; 
			} 

			default: base.WndProc(ref m); break; 
		} 
	}

	protected override bool ProcessKeyPreview(ref Message m) 
	{
		const int WM_KEYDOWN = 0x100;
		const int VK_ESCAPE = 0x1B;

		if (m.Msg == WM_KEYDOWN) 
		{
			// Escape seen in the key preview cancels the edit before normal key handling goes on.
			if ((int)(System.IntPtr)m.WParam == VK_ESCAPE) 
			{
				CommitTextLabelEdit(true); 
			}
		}                  
              
		return base.ProcessKeyPreview(ref m);
	}

	protected override void OnBeforeLabelEdit(NodeLabelEditEventArgs e)
	{
		// Cancelling here keeps the native editor from opening, so only the TextBox path below
		// runs.
		e.CancelEdit = true;
		base.OnBeforeLabelEdit(e);
		this.DoNodeLabelEdit(new JallaRel.DbTools.NodeLabelEditEventArgs(e.Node, e.Label));
	}

	/// <summary>
	/// Left empty, so AfterLabelEdit from the base class is not raised by native edits.
	/// </summary>
	protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
	{
	}

	/// <summary>
	/// Width fits the node text plus one extra "W", and is never narrower than "01234". If the text
	/// is shorter than the node, the rectangle grows by the gap and moves up by half of it, except
	/// for the first root node. For example, with a node height of 20 and a text height of 16, the
	/// gap is 4, so the height becomes 24 and Y moves up by 2. The width is then clipped to the
	/// client area.
	/// </summary>
	private Rectangle GetBestRect(TreeNode node)
	{
		Rectangle nodeRect = node.Bounds;
		Rectangle textRect = new Rectangle(nodeRect.Location, node.Bounds.Size);
		Graphics graph = this.CreateGraphics();
		SizeF textSize = graph.MeasureString(node.Text + "W", this.Font);
		SizeF searchSize = graph.MeasureString("01234", this.Font);

		if (searchSize.Width > textSize.Width) 
			textSize.Width = searchSize.Width;
		if (searchSize.Height < textRect.Height) 
		{
			int n = textRect.Height - (int)searchSize.Height;	// shift up the rect
			textRect.Height = textRect.Height + n;
			if ((node.Parent != null) || (node.Index != 0)) 
				textRect.Y -= n / 2;
		}
		textRect.Width = (int)textSize.Width + SystemInformation.BorderSize.Width * 2;
		if (textRect.Right > this.ClientRectangle.Right) 
			textRect.Width = textRect.Width - (textRect.Right - this.ClientRectangle.Right); // Clip to bounds of TreeView
		return textRect;
	}

	private void ShowTextLabelEdit(JallaRel.DbTools.NodeLabelEditEventArgs args)
	{
		m_iTextLabelEditNode = args.Node;
		// A null or empty label from the LabelEditing handler falls back to the node's current
		// text.
		if (args.Label == null || args.Label == "") 
			args.Label = m_iTextLabelEditNode.Text;
		edtTextLabel.Text = args.Label; 
		edtTextLabel.Bounds = GetBestRect(m_iTextLabelEditNode);
		edtTextLabel.Visible = true;
		edtTextLabel.Focus();
	}

	private void HideTextLabelEdit()
	{
		edtTextLabel.Visible = false;
	}
	
	public event JallaRel.DbTools.NodeLabelEditEventHandler LabelEditing
	{
		add
		{
			m_iBeforeTextLabelEdit = 
				(JallaRel.DbTools.NodeLabelEditEventHandler)Delegate.Combine(m_iBeforeTextLabelEdit, value);
		}
		remove
		{
			m_iBeforeTextLabelEdit = 
				(JallaRel.DbTools.NodeLabelEditEventHandler)Delegate.Remove(m_iBeforeTextLabelEdit, value);
		}
	}

	public event JallaRel.DbTools.NodeLabelEditEventHandler LabelEdited
	{
		add
		{
			m_iAfterTextLabelEdit = (JallaRel.DbTools.NodeLabelEditEventHandler)
				Delegate.Combine(m_iAfterTextLabelEdit, value);
		}
		remove
		{
			m_iAfterTextLabelEdit = (JallaRel.DbTools.NodeLabelEditEventHandler)
				Delegate.Remove(m_iAfterTextLabelEdit, value);
		}
	}

	private void CommitTextLabelEdit(bool cancel)
	{
		// With no box showing, nothing happens, so the many triggers can call this again and
		// again.
		if (edtTextLabel.Visible)
		{
			// Without a LabelEdited handler, even a commit only hides the box.
			if (m_iAfterTextLabelEdit != null)
			{
				if (!cancel)
				{
					JallaRel.DbTools.NodeLabelEditEventArgs args = new JallaRel.DbTools.NodeLabelEditEventArgs(m_iTextLabelEditNode, edtTextLabel.Text);
					m_iAfterTextLabelEdit(this, args);
				}
			}
			HideTextLabelEdit();
		}
	}
	
	private void DoNodeLabelEdit(JallaRel.DbTools.NodeLabelEditEventArgs args) 
	{
		// Without a LabelEditing handler, editing never starts.
		if (m_iBeforeTextLabelEdit != null) 
		{
			m_iBeforeTextLabelEdit(this, args);
			if (!args.CancelEdit)
				ShowTextLabelEdit(args);
		}
	}

	private JallaRel.DbTools.NodeLabelEditEventHandler m_iBeforeTextLabelEdit;
	private JallaRel.DbTools.NodeLabelEditEventHandler m_iAfterTextLabelEdit;
	private TreeNode m_iTextLabelEditNode;
	private TextBox edtTextLabel;

	private void LabelEditTreeView_KeyDown(object sender, KeyEventArgs e)
	{
		CommitTextLabelEdit(true);
	}

	private void edtTextLabel_KeyDown(object sender, KeyEventArgs e)
	{
		// Return commits the text; Escape cancels it.
		if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Escape)
			CommitTextLabelEdit(e.KeyCode == Keys.Escape);
	}

	private void edtTextLabel_LostFocus(object sender, System.EventArgs e)
	{
		CommitTextLabelEdit(true);
	}

	private void LabelEditTreeView_MouseWheel(object sender, MouseEventArgs e)
	{
		// Unlike scrolling, the wheel commits the text rather than cancelling it.
		CommitTextLabelEdit(false); 
	}
}
