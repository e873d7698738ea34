/*
 * Implements IDocument on top of a set of views, an optional window and state fields for name,
 * file name, new, read-only and modified. Changes to name, read-only, modified and the suspend
 * flag call the window's OnDocumentStateChanged, but only while updates are not suspended and a
 * window is attached. Most lifecycle and editing hooks are empty or return fixed values so
 * subclasses can override them. Dispose releases the view controls and the window.
 */
using JallaRel.DbTools;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

internal partial class Document : IDocument, IDisposable
{
    /// <summary>
    /// Static and shared by all documents: the static constructor sets it to true, and the first
    /// OnActivate on any document clears it, so rr.a(10) runs once per process.
    /// </summary>
    private static bool firstActivation;
    private string name;
    private string fileName;
    private b2 views;
    private IDocumentWindow window;
    private bool isNew;
    private bool readOnly;
    private bool modified;
    private Image icon;
    private bool updateSuspended;
    private IHierarchy hierarchy;
    private string initialView;
    private INode item;

    /// <summary>
    /// Name and file name start as empty strings and the document starts as new. The window stays
    /// null until it is assigned through IDocument.Window.
    /// </summary>
    public Document(IHierarchy hierarchy, INode item, string initialView)
    {
        this.name = string.Empty;
        this.fileName = string.Empty;
        this.views = new b2();
        this.hierarchy = hierarchy;
        this.item = item;
        this.initialView = initialView;
        this.isNew = true;
    }

    /// <summary>
    /// Delegates with an empty initial view, then adds the views in the given order.
    /// </summary>
    public Document(IHierarchy hierarchy, INode item, params CommandDocumentView[] views) : this(hierarchy, item, "")
    {
        for (int i = 0; i < views.Length; i++)
        {
            this.views.a((IDocumentView)views[i]);
        }
    }

    /// <summary>
    /// Disposes every view control that is not null, empties the views, and disposes and clears the
    /// window. A second call finds no views and no window.
    /// </summary>
    public virtual void Dispose()
    {
        int index = 0;
        while (index < this.views.Count)
        {
            if (this.views.a(index).Control != null)
            {
                this.views.a(index).Control.Dispose();
            }
            index++;
        }
        this.views.Clear();
        if (this.window != null)
        {
            ((IDisposable)this.window).Dispose();
            this.window = null;
        }
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// A null value is stored as an empty string. The window is notified only when the incoming
    /// value differs from the stored one.
    /// </summary>
    string IDocument.Name
    {
        get
        {
            return this.name;
        }
        set
        {
            if (this.name != value)
            {
                if (value == null)
                {
                    this.name = "";
                }
                else
                {
                    this.name = value;
                }
                if (!this.updateSuspended && (this.window != null))
                {
                    this.window.OnDocumentStateChanged();
                }
            }
        }
    }

    /// <summary>
    /// Unlike Name, setting FileName does not notify the window, and null is stored as given.
    /// </summary>
    string IDocument.FileName
    {
        get
        {
            return this.fileName;
        }
        set
        {
            this.fileName = value;
        }
    }

    /// <summary>
    /// The moniker is always the current file name.
    /// </summary>
    string IDocument.Moniker
    {
        get
        {
            return this.fileName;
        }
    }

    Image IDocument.Icon
    {
        get
        {
            return this.icon;
        }
    }

    public virtual void SetIcon(System.Drawing.Image value)
    {
        this.icon = value;
    }

    INode IDocument.Item
    {
        get
        {
            return this.item;
        }
        set
        {
            this.item = value;
        }
    }

    IHierarchy IDocument.Hierarchy
    {
        get
        {
            return this.hierarchy;
        }
    }

    IDocumentViewCollection IDocument.Views
    {
        get
        {
            return this.views;
        }
    }

    string IDocument.InitialView
    {
        get
        {
            return this.initialView;
        }
    }

    IDocumentWindow IDocument.Window
    {
        get
        {
            return this.window;
        }
        set
        {
            this.window = value;
        }
    }

    bool IDocument.IsNew
    {
        get
        {
            return this.isNew;
        }
    }

    public void SetIsNew(bool value)
    {
        this.isNew = value;
    }

    bool IDocument.ReadOnly
    {
        get
        {
            return this.readOnly;
        }
        set
        {
            if (this.readOnly != value)
            {
                this.readOnly = value;
                if (!this.updateSuspended && (this.window != null))
                {
                    this.window.OnDocumentStateChanged();
                }
            }
        }
    }

    bool IDocument.Modified
    {
        get
        {
            return this.modified;
        }
    }

    public virtual void SetModified(bool value)
    {
        if (this.modified != value)
        {
            this.modified = value;
            if (!this.updateSuspended && (this.window != null))
            {
                this.window.OnDocumentStateChanged();
            }
        }
    }

    /// <summary>
    /// CanUndo comes from ai(), while CanRedo is fixed at false and the Virtual setter ignores its
    /// value.
    /// </summary>
    bool IDocument.CanUndo
    {
        get
        {
            return this.ai();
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

    protected bool IsUpdateSuspended()
    {
        return this.updateSuspended;
    }

    /// <summary>
    /// Setting this to true sends nothing. Setting it back to false sends one
    /// OnDocumentStateChanged, which covers any Name, ReadOnly or Modified changes made while
    /// updates were suspended.
    /// </summary>
    protected void SetUpdateSuspended(bool value)
    {
        if (this.updateSuspended != value)
        {
            this.updateSuspended = value;
            if (!this.updateSuspended && (this.window != null))
            {
                this.window.OnDocumentStateChanged();
            }
        }
    }

    public virtual void OnClose()
    {
    }

    public virtual void OnClosing(ref bool cancel)
    {
    }

    public virtual void OnActivate()
    {
        if (firstActivation)
        {
            firstActivation = false;
            rr.a(10);
        }
    }

    public virtual void OnActiveViewChanging(IDocumentView view, ref bool cancel)
    {
    }

    public virtual void OnActiveViewChanged(IDocumentView view)
    {
    }

    /// <summary>
    /// The view is made visible even when no window is attached; only the window notification
    /// depends on one.
    /// </summary>
    public virtual void OpenView(IDocumentView view)
    {
        view.Visible = true;
        if (this.window != null)
        {
            this.window.OnViewOpen(view);
        }
    }

    /// <summary>
    /// Subclasses that can load from a path must override this, because the base version always
    /// throws.
    /// </summary>
    public virtual bool Load(string path)
    {
        throw new NotSupportedException(UiStrings.aaz());
    }

    public virtual void OnSave(string path)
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

    public virtual string GetDisplayName()
    {
        if ((this.an() == "") || (this.aj() && (Path.GetFileNameWithoutExtension(this.an()) != Path.GetFileName(this.@as()))))
        {
            return this.@as();
        }
        return this.an();
    }

    /// <summary>
    /// Scans only when ap() is null. Lines are split on "\n", so a "\r" before it counts toward the
    /// length. If any line reaches 0x2710 (10000) characters, the user is asked and a refusal
    /// returns false. Empty text, or a non-null ap(), returns true without asking.
    /// </summary>
    protected bool ConfirmLongLines(string text)
    {
        if (this.ap() == null)
        {
            int index = 0;
            bool flag = false;
            while (index < text.Length)
            {
                int lineEnd = text.IndexOf("\n", index);
                if (lineEnd == -1)
                {
                    lineEnd = text.Length;
                }
                if ((lineEnd - index) >= 0x2710)
                {
                    flag = true;
                    break;
                }
                // Moving past the newline starts the next line. The last line, which has no "\n",
                // ends at text.Length, so the loop stops.
                index = lineEnd + 1;
            }
            if (flag && !ServiceManager.Messages.AskQuestion(ServiceManager.MainWindow, UiStrings.g7()))
            {
                return false;
            }
        }
        return true;
    }

    static Document()
    {
        firstActivation = true;
    }
}
