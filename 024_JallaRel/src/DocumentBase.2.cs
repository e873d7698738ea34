/*
 * Holds the state that every document shares: name, file name, views, hosting window, icon, and
 * the new, read-only and modified flags. The name, read-only and modified setters notify the
 * window only when the value actually changes, a window is attached and notifications are not
 * suppressed. Lifting suppression sends one catch-up notification. Subclasses override the virtual
 * hooks for activation, saving, errors and undo.
 */
using System;
using System.Drawing;
using JallaRel.DbTools;

internal partial class DocumentBase: IDocument, IDisposable
{
	/// <summary>
	/// Static, so the startup tasks run once across all documents, on the first activation of any
	/// of them.
	/// </summary>
	private static bool firstActivation;
	private string name;
	private string fileName;
	protected DocumentViewCollection views;
	private IDocumentWindow window;
	private bool isNew;
	private Image icon;
	private bool readOnly;
	private bool modified;
	private bool notifySuppressed;

	//*****************************************************************************
	#region Constructors and Destructor

	static DocumentBase()
	{
		firstActivation = true;
	}

	/// <summary>
	/// A new document starts with an empty name and file name, no views, and isNew set.
	/// </summary>
	public DocumentBase()
	{
		name = string.Empty;
		fileName = string.Empty;
		views = new DocumentViewCollection();
		isNew = true;
	}

	public DocumentBase(params DocumentView[] documentViews): this()
	{
		for (int i = 0; i < documentViews.Length; i++)
			views.Add(documentViews[i]);
	}

	/// <summary>
	/// Disposes each view's control, empties the collection, and disposes and detaches the window
	/// if there is one.
	/// </summary>
	public virtual void Dispose()
	{
		for (int i = 0; i < views.Count; i++)
		{
			if (views.GetView(i).Control != null)
				views.GetView(i).Control.Dispose();
		}
		views.Clear();
		if (window != null)
		{
			((IDisposable)window).Dispose();
			window = null;
		}
		GC.SuppressFinalize(this);
	}

	#endregion

	//*****************************************************************************
	#region Properties

	string IDocument.Name
	{
		get { return name; }
		set
		{
			if (name != value)
			{
				// Null is stored as an empty string, so Name never returns null.
				if (value == null)
					name = "";
				else
					name = value;
				if (!notifySuppressed && window != null)
					window.OnDocumentStateChanged();
			}
		}
	}

	string IDocument.FileName
	{
		get { return fileName; }
	}

	Image IDocument.Icon
	{
		get { return icon; }
	}

	public virtual void SetIcon(Image value)
	{
		icon = value;
	}

	IDocumentViewCollection IDocument.Views
	{
		get { return views; }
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

	public void SetIsNew(bool value)
	{
		isNew = value;
	}

	bool IDocument.ReadOnly
	{
		get { return readOnly; }
		set
		{
			if (readOnly != value)
			{
				readOnly = value;
				if (!notifySuppressed && window != null)
					window.OnDocumentStateChanged();
			}
		}
	}

	bool IDocument.Modified
	{
		get { return modified; }
	}

	public virtual void SetModified(bool value)
	{
		if (modified != value)
		{
			modified = value;
			if (!notifySuppressed && window != null)
				window.OnDocumentStateChanged();
		}
	}

	bool IDocument.CanUndo
	{
		// Undo is offered whenever the document is modified; redo is never offered.
		get { return IsModified; }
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

	protected bool IsNotifySuppressed()
	{
		return notifySuppressed;
	}

	protected void SetNotifySuppressed(bool value)
	{
		// Turning suppression off fires OnDocumentStateChanged so the window learns of changes
		// made meanwhile; turning it on fires nothing.
		if (notifySuppressed != value)
		{
			notifySuppressed = value;
			if (!notifySuppressed && window != null)
				window.OnDocumentStateChanged();
		}
	}

	#endregion

	//*****************************************************************************
	#region Methods

	public virtual void OnClose()
	{
		// Closing clears the modified flag and removes this document's entries from the error
		// list.
		SetModified(false);
		ServiceManager.ErrorList.Clear(this);
	}

	public virtual void OnActivate()
	{
		if (firstActivation)
		{
			firstActivation = false;
			StartupTasks.Run(10);
		}
	}

	public virtual void OnActiveViewChanging(IDocumentView activeView, ref bool cancel)
	{
	}

	public virtual void OnActiveViewChanged(IDocumentView activeView)
	{
	}

	public virtual void OpenView(IDocumentView view)
	{
		view.Visible = true;
		if (window != null)
			window.OnViewOpen(view);
	}

	public virtual bool Load(string filename)
	{
		// Loading from a file is unsupported unless a subclass overrides this.
		throw new NotSupportedException(ResourceStrings.LoadNotSupported());
	}

	public virtual void OnSave(string filename)
	{
	}

	public virtual void ShowError(IError error)
	{
	}

	public virtual void Undo()
	{
	}

	public virtual void Redo()
	{
	}

	#endregion
}
