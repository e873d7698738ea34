/*
 * Holds the state shared by documents: name, file name, views, owning window, the hierarchy and
 * node it belongs to, and the new, read-only, modified and suspended flags. The name, read-only
 * and modified setters and SetSuspended tell the window through OnDocumentStateChanged only when
 * the value really changes, a window is attached and notifications are not suspended. Most
 * operations are virtual and empty for subclasses to fill in, and Load throws unless overridden.
 * Dispose releases the view controls first, then the window.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;
using JallaRel.DbTools;
using JallaRel.DbTools.Controls;

#region Document

/// <summary>
/// Implements common behavior for all documents.
/// </summary>
internal partial class Document : IDocument, IDisposable
{
	/// <summary>
	/// Process-wide flag set true by the static constructor, so the checkpoint in OnActivate runs
	/// only for the first activation of any document.
	/// </summary>
	static bool _firstActivation;

	string _name;
	string _fileName;
	DocumentViewCollection _views;
	IDocumentWindow _window;
	bool _isNew;
	bool _readOnly;
	bool _modified;
	Image _icon;
	bool _suspended;
	IHierarchy _hierarchy;
	INode _item;
	string _initialView;

	#region Constructors

	/// <summary>
	/// Creates a new instance of Document class.
	/// </summary>
	public Document(IHierarchy hierarchy, INode item, string initialView)
	{
		_name = string.Empty;
		_fileName = string.Empty;
		_views = new DocumentViewCollection();
		_hierarchy = hierarchy;
		_item = item;
		_initialView = initialView;
		_isNew = true;
	}

	/// <summary>
	/// Creates a new instance of Document class.
	/// </summary>
	public Document(IHierarchy hierarchy, INode item, params DocumentView[] views)
		: this(hierarchy, item, "")
	{
		// The chained constructor has already created _views; views are appended in the order
		// passed.
		for (int i = 0; i < views.Length; i++)
		{
			_views.Add((IDocumentView)views[i]);
		}
	}

	#endregion Constructors

	public virtual void Dispose()
	{
		// Controls are disposed before the list is cleared, since afterwards they can no longer be
		// reached from this document.
		for (int i = 0; i < _views.Count; i++)
		{
			if (_views[i].Control != null)
				_views[i].Control.Dispose();
		}
		_views.Clear();

		if (_window != null)
		{
			((IDisposable)_window).Dispose();
			// Dropping the window also stops later setters from notifying it, as each one checks
			// _window for null.
			_window = null;
		}
		GC.SuppressFinalize(this);
	}

	#region Properties

	string IDocument.Name
	{
		get
		{
			return _name;
		}
		set
		{
			if (_name != value)
			{
				// Null is stored as an empty string, so the getter never returns null.
				if (value == null)
					_name = "";
				else
					_name = value;

				if (!_suspended && _window != null)
					_window.OnDocumentStateChanged();
			}
		}
	}

	string IDocument.FileName
	{
		get
		{
			return _fileName;
		}
		set
		{
			_fileName = value;
		}
	}

	string IDocument.Moniker
	{
		get
		{
			return _fileName;
		}
	}

	Image IDocument.Icon
	{
		get
		{
			return _icon;
		}
	}

	public virtual void SetIcon(Image icon)
	{
		_icon = icon;
	}

	INode IDocument.Item
	{
		get
		{
			return _item;
		}
		set
		{
			_item = value;
		}
	}

	IHierarchy IDocument.Hierarchy
	{
		get
		{
			return _hierarchy;
		}
	}

	IDocumentViewCollection IDocument.Views
	{
		get
		{
			return _views;
		}
	}

	string IDocument.InitialView
	{
		get
		{
			return _initialView;
		}
	}

	IDocumentWindow IDocument.Window
	{
		get
		{
			return _window;
		}
		set
		{
			_window = value;
		}
	}

	bool IDocument.IsNew
	{
		get
		{
			return _isNew;
		}
	}

	public void SetIsNew(bool isNew)
	{
		_isNew = isNew;
	}

	bool IDocument.ReadOnly
	{
		get
		{
			return _readOnly;
		}
		set
		{
			if (_readOnly != value)
			{
				_readOnly = value;
				if (!_suspended && _window != null)
					_window.OnDocumentStateChanged();
			}
		}
	}

	bool IDocument.Modified
	{
		get
		{
			return _modified;
		}
	}

	public virtual void SetModified(bool modified)
	{
		if (_modified != modified)
		{
			_modified = modified;
			if (!_suspended && _window != null)
				_window.OnDocumentStateChanged();
		}
	}

	bool IDocument.CanUndo
	{
		get
		{
			return CanUndoCore();
		}
	}

	bool IDocument.CanRedo
	{
		get
		{
			return false;
		}
	}

	bool IDocument.Virtual
	{
		get
		{
			return false;
		}
		set
		{
		}
	}

	protected bool IsSuspended()
	{
		return _suspended;
	}

	protected void SetSuspended(bool suspended)
	{
		if (_suspended != suspended)
		{
			_suspended = suspended;
			// Only resuming notifies the window, once, covering any changes made while suspended
			// that the setters did not report.
			if (!_suspended && _window != null)
				_window.OnDocumentStateChanged();
		}
	}

	#endregion Properties

	#region Methods

	public virtual void OnClose()
	{
	}

	public virtual void OnActivate()
	{
		if (_firstActivation)
		{
			_firstActivation = false;
			Tracer.Checkpoint(10);
		}
	}

	public virtual void OnActiveViewChanging(IDocumentView view, ref bool cancel)
	{
	}

	public virtual void OnActiveViewChanged(IDocumentView view)
	{
	}

	public virtual void OpenView(IDocumentView view)
	{
		view.Visible = true;
		if (_window != null)
			_window.OnViewOpen(view);
	}

	public virtual bool Load(string fileName)
	{
		// Documents that can be loaded must override this; the base always throws.
		throw new NotSupportedException(ResourceStrings.LoadNotSupported());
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

	public override string ToString()
	{
		// && binds tighter than ||: the caption is used when the title is empty, or when the title
		// comes from a file and its name without extension differs from the caption's file name;
		// e.g. title "a.sql" with caption "b" gives "b".
		if (GetTitle() == "" || IsTitleFromFile() && Path.GetFileNameWithoutExtension(GetTitle()) != Path.GetFileName(GetCaption()))
			return GetCaption();
		return GetTitle();
	}

	/// <summary>
	/// Checks text data length.
	/// </summary>
	protected bool ConfirmLongLines(string text)
	{
		#region Allow big text data?
		// The scan runs only when BigTextAllowed is null; otherwise the text is accepted without
		// checking.
		if (BigTextAllowed == null)
		{
			int i = 0;
			int j;
			bool result = false;
			
			// Walks line by line: j is the next newline or the end of the text, so j - i is the
			// line length without the newline. A line of 10000 or more characters stops the scan
			// and makes the method ask the user; one of 9999 passes.
			while (i < text.Length)
			{
				j = text.IndexOf("\n", i);
				if (j == -1 ) j = text.Length;
				if (j - i >= 10000)
				{
					result = true;
					break;
				}
				i = j+1;
			}

			return !result || 
				ServiceManager.Messages.AskQuestion(
					MessageFormatter.GetCaption(),
					ResourceStrings.LongLinesQuestion());
		}
		else
		{
			return true;
		}
		#endregion	//Allow big text data?
	}

	#endregion	//Methods

	static Document()
	{
		_firstActivation = true;
	}
}
#endregion	//Document
