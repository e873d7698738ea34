/*
 * Shows the outline control supplied by the active document, or a "no outline" label when there is
 * none. Document and window events call UpdateForDocument. When the outline tool window is hidden
 * or cannot take focus, the work is postponed: a pending flag is set and OnPaint builds the
 * outline once the control is visible. Outline controls are hidden rather than removed when
 * replaced. Each is tagged with its document, and they are dropped when that document closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools;

internal sealed class DocumentOutlineWindow : ToolWindowBase
{
	private IToolWindow toolWindow;
	private IDocument activeDocument;
	private Control outlineControl;
	private Label messageLabel;
	private bool outlinePending;

	#region Constructor
	public static Control CreateControl()
	{
		return new DocumentOutlineWindow();
	}

	public DocumentOutlineWindow()
	{
		HelpKeyword = DockPosition.DocumentOutline;
		InitializeComponent();
		
		ServiceManager.Windows.WindowActiveViewChanged += new DocumentWindowEventHandler(OnWindowActiveViewChanged);
		ServiceManager.Documents.DocumentActivated += new DocumentEventHandler(OnDocumentActivated);
		ServiceManager.Documents.DocumentClosed += new DocumentEventHandler(OnDocumentClosed);
		
		activeDocument = ServiceManager.Documents.ActiveDocument;
		
		// With a document already active, the first visible paint builds its outline.
		outlinePending = activeDocument != null;
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			// Removing a newly created delegate works because delegate equality compares target
			// and method.
			ServiceManager.Windows.WindowActiveViewChanged -= new DocumentWindowEventHandler(OnWindowActiveViewChanged);
			ServiceManager.Documents.DocumentActivated -= new DocumentEventHandler(OnDocumentActivated);
			ServiceManager.Documents.DocumentClosed -= new DocumentEventHandler(OnDocumentClosed);
		}
		base.Dispose(disposing);
	}
	#endregion

	#region Properties
	public Control CurrentOutline
	{
		get 
		{
			return outlineControl;
		}
	}

	/// <summary>
	/// A previous outline is hidden, not removed, so it can be shown again later. A control is
	/// added and tagged with the active document only the first time it is seen.
	/// </summary>
	public void SetOutline(Control value)
	{
		if (outlineControl != value)
		{
			if (outlineControl != null)
			{
				outlineControl.Visible = false;
			}
			messageLabel.Visible = value == null;

			if (value != null)
			{
				int iIndex = Controls.IndexOf(value);

				if (iIndex == -1)
				{
					value.Dock = DockStyle.Fill;
					value.Tag = activeDocument;
					Controls.Add(value);
				}

				value.Visible = true;
			}

			outlineControl = value;
		}
	}
	#endregion

	private void InitializeComponent()
	{
		messageLabel = new Label();
		messageLabel.TextAlign = ContentAlignment.TopCenter;
		messageLabel.Location = new System.Drawing.Point(0, 32);
		messageLabel.Size = new System.Drawing.Size(this.Width, this.Height - 32);
		messageLabel.Anchor = AnchorStyles.Top | 
			                 AnchorStyles.Left | 
			                 AnchorStyles.Bottom |
			                 AnchorStyles.Right;
		messageLabel.AutoSize = false;
		messageLabel.Text = ResourceText.NoOutlineAvailable();
		Controls.Add(messageLabel);
	}

	private void OnWindowActiveViewChanged(IDocumentWindow window, IDocumentView newView, IDocumentView oldView)
	{
		UpdateForDocument(window.Document, true);
	}

	private void OnDocumentActivated(object sender, DocumentEventArgs e)
	{
		UpdateForDocument(e.Document, false);
	}

	private void OnDocumentClosed(object sender, DocumentEventArgs e)
	{
		// Clears the outline when the shown document closes. Every control tagged with the closed
		// document is removed, and the index advances only when nothing was removed.
		if (activeDocument == e.Document && e.Document.Window != null)
		{
			SetOutline(null);
			activeDocument = null;
		}
		if (activeDocument != e.Document)
		{
			for (int i = 0; i < Controls.Count; )
			{
				if (Controls[i].Tag == e.Document)
				{
					Controls.RemoveAt(i);
				}
				else
				{
					i++;
				}
			}
		}
	}

	public void UpdateForDocument(IDocument doc, bool refresh)
	{
		// Returns at once when the document is unchanged, unless refresh is requested. Example:
		// switching views inside the same window passes refresh = true, so the outline is rebuilt.
		if (activeDocument != doc || refresh)
		{
			activeDocument = doc;
			if (toolWindow == null)
			{
				toolWindow = ServiceManager.Windows.FindToolWindow(DataFormatNames.OutlineWindowId);
			}
			if (doc != null && toolWindow != null && toolWindow.Visible && CanFocus)
			{
				Control control = doc.GetOutline();
				if (control != null)
				{
					SetOutline(control);
					return;
				}
			}
			else
			{
				// Postponed: OnPaint retries once the window is shown. When a visible document
				// simply has no outline, the label is shown and nothing is marked pending.
				outlinePending = true;
			}
			SetOutline(null);
		}
	}

	protected override void OnPaint(PaintEventArgs e)
	{
		base.OnPaint (e);
		if (outlinePending && activeDocument != null && Visible)
		{
			// The flag is cleared before GetOutline is called, so the outline is fetched only once
			// per postponement.
			outlinePending = false;
			SetOutline(activeDocument.GetOutline());
		}
	}

}
