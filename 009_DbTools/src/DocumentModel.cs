/*
 * Holds the shared state of an open document: name, file, views, window, flags and icon. Changes
 * to name, read-only and modified state are reported to the attached window, but only outside a
 * batch update. Derived documents override the empty virtual lifecycle hooks, and Load throws
 * unless it is overridden. Dispose releases every view control and the window.
 */
using System;
using System.IO;
using JallaRel.XUtils;
using JallaRel.DbTools;

/// <summary>Клас часткової реалізації IDocument.</summary>
internal partial class DocumentModel : IDocument	, IDisposable
{
	private string name;
	private string fileName;
	private DocumentViewList views;
	private IDocumentWindow window;
	private bool isNew;
	private bool readOnly;
	private bool modified;
	private System.Drawing.Image icon;
	private bool batchUpdating;
	private IHierarchy hierarchy;
	private INode item;
	private string initialView;

	/// <summary>Конструктор.</summary>
	/// <param name="hierarchy">Керуюча ієархія вузлів.</param>
	/// <param name="item">Вузол який відповідає документу.</param>
	/// <param name="initialView">Назва вікна перегляду виводу за замовчуванням.</param>
	public DocumentModel(IHierarchy hierarchy, INode item, string initialView)
	{
		// Name and file name start as empty strings, so GetTitle's comparison with "" works before
		// anything is set.
		this.name = "";
		this.fileName = "";
		this.views = new DocumentViewList();
		this.hierarchy = hierarchy;
		this.item = item;
		this.initialView = initialView;
		this.isNew = true;
	}

	/// <summary>Конструктор.</summary>
	/// <param name="hierarchy">Керуюча ієархія вузлів.</param>
	/// <param name="item">Вузол який відповідає документу.</param>
	/// <param name="views">Масив вікон.</param>
	public DocumentModel(IHierarchy hierarchy, INode item, params DocumentViewItem[] views)
		: this(hierarchy, item, "")
	{
		// The params array is copied into the view list in order; an empty call leaves the list
		// empty.
		for (int i = 0; i < views.Length; i++)
			this.views.Add(views[i]);
	}

	/// <summary>Деструктор.</summary>
	public virtual void Dispose()
	{
		// Each view's control is disposed first, then the list is emptied, so the views no longer
		// point to disposed controls.
		for (int i = 0; i < views.Count; i++)
		{
			if (views.GetView(i).Control != null)
				views.GetView(i).Control.Dispose();
		}
		views.Clear();
		if(window != null)
		{
			window.Dispose();
			window = null;
		}
		GC.SuppressFinalize(this);
	}

	#region IDocument Members

	string IDocument.Name
	{
		get
		{
			return name;
		}

		set
		{
			if (name != value)
			{
				// A null name is stored as an empty string, which keeps Name non-null for
				// GetTitle.
				if (value == null)
					name = "";
				else
					name = value;
				// During a batch update the window is not notified; SetBatchUpdating(false) sends
				// a single notification at the end instead.
				if (!batchUpdating && window != null)
					window.OnDocumentStateChanged();
			}
		}
	}

	string IDocument.FileName
	{
		get
		{
			return fileName;
		}
		set
		{
			fileName = value;
		}
	}

	string IDocument.Moniker
	{
		get
		{
			return fileName;
		}
	}

	System.Drawing.Image IDocument.Icon
	{
		get
		{
			return icon;
		}
	}
	
	public virtual void SetIcon(System.Drawing.Image icon)
	{
		this.icon = icon;
	}

	INode IDocument.Item
	{
		get
		{
			return item;
		}

		set
		{
			item = value;
		}
	}

	IHierarchy IDocument.Hierarchy
	{
		get
		{
			return hierarchy;
		}
	}

	IDocumentViewCollection IDocument.Views
	{
		get {return views;}
	}

	string IDocument.InitialView
	{
		get {return initialView;}
	}

	IDocumentWindow IDocument.Window
	{
		get
		{
			return window;
		}

		set
		{
			window = value;
		}
	}

	bool IDocument.IsNew
	{
		get {return isNew;}
	}

	public void SetIsNew(bool value)
	{
		isNew = value;
	}

	bool IDocument.ReadOnly
	{
		get
		{
			return readOnly;
		}

		set
		{
			if (readOnly != value)
			{
				readOnly = value;
				if (!batchUpdating && window != null)
					window.OnDocumentStateChanged();
			}
		}
	}

	bool IDocument.Modified
	{
		get
		{
			return modified;
		}
	}

	public virtual void SetModified(bool value)
	{
		if (modified != value)
		{
			modified = value;
			if (!batchUpdating && window != null)
				window.OnDocumentStateChanged();
		}
	}

	bool IDocument.CanUndo
	{
		get { return FCanUndo(); }
	}

	bool IDocument.CanRedo
	{
		get {return false;}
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

	protected bool IsBatchUpdating
	{
		get
		{
			return batchUpdating;
		}
	}

	/// <summary>
	/// Only a real change of the flag has an effect. Ending a batch raises one
	/// OnDocumentStateChanged that covers all the changes suppressed while it was on.
	/// </summary>
	protected void SetBatchUpdating(bool value)
	{
		if (batchUpdating != value)
		{
			batchUpdating = value;
			if (!batchUpdating && window != null)
				window.OnDocumentStateChanged();
		}
	}

	virtual public void OnClose()
	{
	}

	virtual public void OnClosing(ref bool allow)
	{
	}

	virtual public void OnActivate()
	{
	}

	virtual public void OnActiveViewChanging(IDocumentView newView, ref bool allow)
	{
	}

	virtual public void OnActiveViewChanged(IDocumentView oldView)
	{
	}

	virtual public void OpenView(IDocumentView view)
	{
		view.Visible = true;
           // The view is made visible even when no window is attached yet; the window is told only
           // if one exists.
           if (window != null)
			window.OnViewOpen(view);
	}

	virtual public bool Load(string name)
	{
		throw new NotSupportedException(ResourceText.LoadNotSupported());
	}

	virtual public void OnSave(string name)
	{
	}

	virtual public void Undo()
	{
	}

	virtual public  void Redo()
	{
	}

	virtual public System.Windows.Forms.Control GetOutline()
	{
		return null;
	}

	public string GetTitle()
	{
		// && binds tighter than ||, so this reads Name == "" || (IsNew && names differ). The
		// name's file name without extension is compared with the full file name (with extension)
		// of GetNameFile().
		if (Name == "" || IsNew == true && System.IO.Path.GetFileNameWithoutExtension(Name) != System.IO.Path.GetFileName(GetNameFile()))
			return GetNameFile();
		else
			return Name;
	}
	#endregion

	#region Protected Methods

	/// <summary>
	/// Scans the text one line at a time and asks the user when any line is 10000 characters or
	/// longer. The check runs only when Item is null. The method returns false only if the user
	/// declines; otherwise, including for empty text, it returns true.
	/// </summary>
	protected bool ConfirmLongLines(string tempText)
	{
		if( Item == null)
		{
   			int pos1 = 0;
   			int pos2;
   			bool matchLimit = false;
   			
   			while (pos1 < tempText.Length)
   			{
   				// Example: for "ab\ncd" the first line spans 0 to 2 (length 2) and pos1 moves to
   				// 3. No further newline is found, so pos2 becomes 5, the length is again 2 and the
   				// scan ends at pos1 = 6.
   				pos2 = tempText.IndexOf("\n", pos1);
   				if(pos2 == -1)
   					pos2 = tempText.Length;
   				if(pos2 - pos1 >= 10000)
   				{
   					matchLimit = true;
   					break;
   				}				
   				pos1 = pos2 + 1;	
   			}
   			if (matchLimit && !ServiceManager.Messages.AskQuestion(ServiceManager.MainWindow, ResourceText.LongLinesQuestion())) 
   			    return false;
		}
	return true;

	}

    #endregion

}
