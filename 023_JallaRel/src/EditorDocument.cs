/*
 * Holds the state of one document open in an editor window: name, file name, tree item, views,
 * icon, and the read-only, modified and new flags. The window is attached from outside through the
 * Window property. The Name, ReadOnly and modified setters, plus leaving suspension, call back
 * into that window so it can redraw its state. Most IDocument actions are empty virtual hooks, and
 * Load always throws. Dispose releases each view's control and then the window.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using JallaRel.DbTools;

internal partial class EditorDocument : IDocument, IDisposable
{
	public EditorDocument(IHierarchy hier, INode item, string initialView)
	{
		isNew = true;
		windowName = string.Empty;
		fileName = string.Empty;
		views = new DocumentViewCollection();
		hierarchy = hier;
		this.item = item;
		this.initialView = initialView;
	}

	/// <summary>
	/// Chains with an empty initial view, then adds the given views in their original order.
	/// </summary>
	public EditorDocument(IHierarchy hier, INode item, params DocumentView[] views)
		: this(hier, item, "")
	{
		for (int i = 0; i < views.Length; i++)
			this.views.Add(views[i]);
	}

	/// <summary>
	/// Disposes every view's control before clearing the collection, then disposes and detaches the
	/// window, so no window callback can reach a disposed document.
	/// </summary>
	public virtual void Dispose()
	{
		for (int i = 0; i < views.Count; i++)
		{
			if (views.GetItem(i).Control != null)
				views.GetItem(i).Control.Dispose();
		}
		views.Clear();

		if (window != null)
		{
			((IDisposable)window).Dispose();
			window = null;
		}
		GC.SuppressFinalize(this);
	}

	#region IDocument Members

	string IDocument.Name
	{
		get { return windowName; }

		set
		{
			if (windowName != value)
			{
				// A null name is stored as an empty string, so the getter never returns null.
				if (value == null)
					windowName = "";
				else
					windowName = value;

				// While suspended, changes are stored without notifying the window; leaving
				// suspension sends one notification instead.
				if (!suspended && window != null)
					window.OnDocumentStateChanged();
			}
		}
	}

	string IDocument.FileName
	{
		get { return fileName; }

		set { fileName = value; }
	}

	string IDocument.Moniker
	{
		get { return fileName; }
	}

	System.Drawing.Image IDocument.Icon
	{
		get { return icon; }
	}

	public virtual void SetIcon(System.Drawing.Image value)
	{
		this.icon = value;
	}

	INode IDocument.Item
	{
		get { return item; }

		set { item = value; }
	}

	IHierarchy IDocument.Hierarchy
	{
		get { return hierarchy; }
	}

	IDocumentViewCollection IDocument.Views
	{
		get { return views; }
	}

	string IDocument.InitialView
	{
		get { return initialView; }
	}

	IDocumentWindow IDocument.Window
	{
		get { return window; }

		set { window = value; }
	}

	bool IDocument.IsNew
	{
		get { return isNew; }
	}

	public void SetIsNew(bool documentIsNew)
	{
		isNew = documentIsNew;
	}

	bool IDocument.ReadOnly
	{
		get { return documentReadOnly; }

		set
		{
			if (documentReadOnly != value)
			{
				documentReadOnly = value;
				if (!suspended && window != null)
					window.OnDocumentStateChanged();
			}
		}
	}

	bool IDocument.Modified
	{
		get { return modified; }
	}

	public virtual void SetModified(bool documentModified)
	{
		if (modified != documentModified)
		{
			modified = documentModified;

			if (!suspended && window != null)
				window.OnDocumentStateChanged();
		}
	}

	bool IDocument.CanUndo
	{
		get { return CanUndo(); }
	}

	bool IDocument.CanRedo
	{
		get { return false; }
	}

	bool IDocument.Virtual
	{
		get { return false; }
		set { }
	}

	protected bool GetSuspended()
	{
		return suspended;
	}

	/// <summary>
	/// Turning suspension off sends a single state-change notification, so the window catches up on
	/// any Name, ReadOnly or modified changes made while suspended.
	/// </summary>
	protected void SetSuspended(bool isSuspended)
	{
		if (suspended != isSuspended)
		{
			suspended = isSuspended;
			if (!suspended && window != null)
				window.OnDocumentStateChanged();
		}
	}

	public virtual void OnClose()
	{
	}

	public virtual void OnClosing(ref bool valid)
	{
	}

	/// <summary>
	/// The flag is static, so only the first document activated in the process runs the refocus;
	/// later activations skip it.
	/// </summary>
	public virtual void OnActivate()
	{
		if (scrollOnOpen)
		{
			scrollOnOpen = false;
			ActivationService.Refocus(10);
		}
	}

	public virtual void OnActiveViewChanging(IDocumentView view, ref bool allow)
	{
	}

	public virtual void OnActiveViewChanged(IDocumentView view)
	{
	}

	/// <summary>
	/// The view is marked visible before the window is told, and a document with no window only
	/// changes the flag.
	/// </summary>
	public virtual void OpenView(IDocumentView view)
	{
		view.Visible = true;
		if (window != null)
			window.OnViewOpen(view);
	}

	public virtual bool Load(string fileName)
	{
		throw new NotSupportedException(ResourceStrings.GenericDocumentLoadError());
	}

	public virtual void OnSave(string fileName)
	{
	}

	public virtual void Undo()
	{
	}

	public virtual void Redo()
	{
	}

	public virtual Control GetOutline()
	{
		return null;
	}

	#endregion

	public override string ToString()
	{
		if (GetMoniker() == "" || (IsScript() && System.IO.Path.GetFileNameWithoutExtension(GetMoniker()) != System.IO.Path.GetFileName(GetName())))
			return GetName();

		return GetMoniker();
	}

	/// <summary>
	/// Scans the text one newline-separated segment at a time. For "ab\ncd", i=0 finds j=2 (length
	/// 2), then i=3 reaches the end with j=4. A segment of exactly 10,000 characters already counts
	/// as too long. The check only runs when GetHierarchy() returns null; otherwise the method
	/// returns true without asking.
	/// </summary>
	protected bool ConfirmLongLines(string content)
	{
		// Ask for confirmation when a line is 10,000 characters or longer.

		if (GetHierarchy() == null)
		{
			int i = 0;
			int j;
			bool lengthExceeded = false;

			while (i < content.Length)
			{
				j = content.IndexOf("\n", i);
				if (j == -1)
					j = content.Length;

				if ((j - i) >= 10000)
				{
					lengthExceeded = true;
					break;
				}
				// Skips past the newline; when no newline remains, j equals the length and the
				// loop ends.
				i = j + 1;
			}

			// Returns true when no line is too long; otherwise returns the user's answer to the
			// warning.
			return (!lengthExceeded || ServiceManager.Messages.AskQuestion(ServiceManager.MainWindow, ResourceStrings.ContentTooLongWarning()));
		}
		return true;
	}

	static EditorDocument()
	{
		scrollOnOpen = true;
	}

	private static bool scrollOnOpen;
	private string windowName;
	private string fileName;
	private DocumentViewCollection views;
	private IHierarchy hierarchy;
	private INode item;
	private string initialView;
	private bool isNew;
	private IDocumentWindow window;
	private System.Drawing.Image icon;
	private bool documentReadOnly;
	private bool modified;
	private bool suspended;
}
