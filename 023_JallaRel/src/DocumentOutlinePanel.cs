/*
 * Keeps the active document's outline control on show, switching it as documents and views change.
 * The constructor subscribes to window and document events, and Dispose removes the same handlers.
 * An outline loads only while the outline tool window is visible and the panel can take focus.
 * Otherwise pendingActivation defers the load to OnPaint.
 */
using System.Drawing;
using System.Windows.Forms;
using JallaRel.DbTools;

internal sealed partial class DocumentOutlinePanel : HelpBaseControl
{
	public static Control CreatePanel()
	{
		return new DocumentOutlinePanel();
	}

	public DocumentOutlinePanel()
	{
		SetHelpKeyword(HelpKeywords.DocumentOutline);

		InitializeComponent();
			
		ServiceManager.Windows.WindowActiveViewChanged += new DocumentWindowEventHandler(TSqlResultsView_WindowActiveViewChanged);
		ServiceManager.Documents.DocumentActivated += new DocumentEventHandler(documents_SqlDocumentActivated);
		ServiceManager.Documents.DocumentClosed += new DocumentEventHandler(documents_SqlDocumentClosed);

		activeDocument = ServiceManager.Documents.ActiveDocument;

		// The outline isn't loaded here. The first OnPaint loads it when a document is already
		// active.
		pendingActivation = activeDocument != null;
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing) 
		{
			ServiceManager.Windows.WindowActiveViewChanged -= new DocumentWindowEventHandler(TSqlResultsView_WindowActiveViewChanged);
			ServiceManager.Documents.DocumentActivated -= new DocumentEventHandler(documents_SqlDocumentActivated);
			ServiceManager.Documents.DocumentClosed -= new DocumentEventHandler(documents_SqlDocumentClosed);
		}

		base.Dispose (disposing);
	}

	public Control CurrentOutline
	{
		get
		{
			return currentOutline;
		}
	}

	public void SetCurrentOutline(Control value)
	{
		// A replaced outline is hidden, not removed, so a later switch back reuses the control
		// already in Controls. A null value shows emptyLabel instead.
		if (currentOutline != value) 
		{
			if (currentOutline != null) 
			{
				currentOutline.Visible = false;
			}

			emptyLabel.Visible = value == null;

			if (value != null) 
			{
				int j = Controls.IndexOf(value);

				// On first use, the control is tagged with the current document.
				// documents_SqlDocumentClosed matches this tag when it removes controls.
				if (j == -1) 
				{
					value.Dock = DockStyle.Fill;
					value.Tag = activeDocument;
					Controls.Add(value);
				}

				value.Visible = true;
			}
				
			currentOutline = value;
		}
	}

	public void ShowDocument(IDocument document, bool forceActivation)
	{
		if (activeDocument != document || forceActivation) 
		{
			activeDocument = document;

			if (outlineWindow == null) 
			{
				outlineWindow = ServiceManager.Windows.FindToolWindow(ViewNames.OutlineWindow);
			}

			if (document != null && outlineWindow != null && ((IWindow) outlineWindow).Visible && CanFocus) 
			{
				Control control = document.GetOutline();

				if (control != null) 
				{
					SetCurrentOutline(control);
					return;
				}
			} 
			else
			{
				// With a null document, a hidden tool window or a panel that can't focus, the
				// panel is cleared now and OnPaint retries later. A document whose GetOutline
				// returns null is cleared without a retry.
				pendingActivation = true;
			}

			SetCurrentOutline(null);
		}
	}

	private void TSqlResultsView_WindowActiveViewChanged(IDocumentWindow window, IDocumentView oldView, IDocumentView newView)
	{	
		ShowDocument(window.Document, true);
	}

	private void documents_SqlDocumentActivated(object sender, DocumentEventArgs e)
	{
		ShowDocument(e.Document, false);
	}

	private void documents_SqlDocumentClosed(object sender, DocumentEventArgs e)
	{	
		// If the closed document is active but has no window, activeDocument keeps it and the loop
		// below doesn't run.
		if (activeDocument == e.Document && e.Document.Window != null) 
		{			
			SetCurrentOutline(null);

			activeDocument = null;
		}

		if (activeDocument != e.Document) 
		{
			int i = 0;

			// i advances only when nothing is removed, because RemoveAt shifts the next control
			// into slot i.
			while (i < Controls.Count) 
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

	protected override void OnPaint(PaintEventArgs e)
	{
		base.OnPaint (e);
		
		if (pendingActivation && activeDocument != null && Visible) 
		{
			pendingActivation = false;

			SetCurrentOutline(activeDocument.GetOutline());
		}		
	}

	/// <summary>
	/// emptyLabel starts 32 pixels below the top and is anchored on all sides, so it resizes with
	/// the panel.
	/// </summary>
	private void InitializeComponent()
	{
		emptyLabel = new System.Windows.Forms.Label();

		emptyLabel.TextAlign = ContentAlignment.TopCenter;
		emptyLabel.Location = new System.Drawing.Point(0, 32);
		emptyLabel.Size = new System.Drawing.Size(Width, Height - 32);
		emptyLabel.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
		emptyLabel.AutoSize = false;
		emptyLabel.Text = ResourceStrings.NoOutline();

		Controls.Add(emptyLabel);
	}
}
