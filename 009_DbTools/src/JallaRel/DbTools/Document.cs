using System;
using System.IO;
using System.Windows.Forms;
using JallaRel.DbTools.Utils;
using DevExpress.Data;

namespace JallaRel.DbTools
{
    // Base class implementation for documents.
    class Document : IDocument, IDisposable
    {
        /// <summary>
        /// Set again by the constructor; cleared by subclasses after a load or save.
        /// </summary>
        protected bool isNew = false;                     // True if the document has not been saved yet
        protected string name = string.Empty;             // Name of document
        /// <summary>
        /// Base class for documents: holds the views, the window, and the name, read-only and
        /// modified state, and tells the window when that state changes.
        /// </summary>
        protected string fileName = string.Empty;         // Fully qualified file name or tagged name ([Text1], etc)
        protected DocumentViewCollection views = new DocumentViewCollection(); // array of views
        protected string initialView;
        private IDocumentWindow _window;                  // The document's view window
        private int _imageId = -1;                        // Image ID
        private bool _readOnly = false;                   // True if readonly
        private bool _modified = false;                   // Dirty flag
        private bool _lockWindowUpdate;
        private bool _disposed;
        private IHierarchy _hierarchy;
        private INode _node;

        /// <summary>
        /// Every document starts as new until a subclass loads or saves it.
        /// </summary>
        public Document(IHierarchy hierarchy, INode item, string initialView)
        {
            this._hierarchy = hierarchy;
            this._node = item;
            this.initialView = initialView;
            this.isNew = true;
        }

        /// <summary>
        /// Uses an empty initial view name and adds the given views in order.
        /// </summary>
        public Document(IHierarchy hierarchy, INode item, params DocumentView[] documentViews)
            : this(hierarchy, item, "")
        {
            for (int i = 0; i < documentViews.Length; i++)
                views.Add(documentViews[i]);
        }

        /// <summary>
        /// Disposes every view control and the window, then clears the views; the window must
        /// implement IDisposable or the cast throws.
        /// </summary>
        public virtual void Dispose()
        {
            for (int i = 0; i < views.Count; i++)
                if (views[i].Control != null)
                    views[i].Control.Dispose();
            views.Clear();
            if (_window != null)
            {
                ((IDisposable)_window).Dispose();
                _window = null;
            }
            GC.SuppressFinalize(this);
        }

        // The document's display name.
        public virtual string Name
        {
            get { return name; }
            set
            {
                // A null name is stored as an empty string, so Name never returns null.
                if (name != value)
                {
                    if (value == null)
                        name = "";
                    else
                        name = value;
                    // State changes are not pushed to the window while LockWindowUpdate is set;
                    // clearing the lock sends one notification instead.
                    if (!LockWindowUpdate && _window != null)
                        _window.OnDocumentStateChanged();
                }
            }
        }

        // The document's file name with path.
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        public virtual string Moniker
        {
            get { return fileName; }
        }

        public virtual int ImageId
        {
            get { return _imageId; }
            set { _imageId = value; }
        }

        public INode Item
        {
            get { return _node; }
            set { _node = value; }
        }

        public IHierarchy Hierarchy
        {
            get { return _hierarchy; }
            set { _hierarchy = value; }
        }

        public IDocumentViewCollection Views
        {
            get { return views; }
        }

        public string InitialView
        {
            get { return initialView; }
        }

        public virtual IDocumentWindow Window
        {
            get { return _window; }
            set { _window = value; }
        }

        public bool IsNew
        {
            get { return isNew; }
            set { isNew = value; }
        }

        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                if (_readOnly != value)
                {
                    _readOnly = value;
                    if (!LockWindowUpdate && _window != null)
                        _window.OnDocumentStateChanged();
                }
            }
        }

        public virtual bool Modified
        {
            get { return _modified; }
            set
            {
                if (_modified != value)
                {
                    _modified = value;
                    if (!LockWindowUpdate && _window != null)
                        _window.OnDocumentStateChanged();
                }
            }
        }

        /// <summary>
        /// In the base class undo is available exactly while the document is modified.
        /// </summary>
        public virtual bool CanUndo
        {
            get { return Modified; }
        }

        public virtual bool CanRedo
        {
            get { return false; }
        }

        /// <summary>
        /// Always false here; the setter ignores its value.
        /// </summary>
        public virtual bool Virtual
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// Set to batch several state changes; turning it off raises a single
        /// OnDocumentStateChanged.
        /// </summary>
        protected bool LockWindowUpdate
        {
            get { return _lockWindowUpdate; }
            set
            {
                if (_lockWindowUpdate != value)
                {
                    _lockWindowUpdate = value;
                    if (!LockWindowUpdate && _window != null)
                        _window.OnDocumentStateChanged();
                }
            }
        }

        public virtual void OnClose()
        {
        }

        public virtual void OnClosing(ref bool cancel)
        {
        }

        /// <summary>A document that cancels its closing is neither saved nor closed.</summary>
        void IDocument.OnClosing(ref SaveOptions saveOptions)
        {
            bool cancel = false;
            OnClosing(ref cancel);
            if (cancel)
                saveOptions = SaveOptions.NoSave;
        }

        public virtual object UndoManager
        {
            get { return null; }
        }

        public virtual void OnActivate()
        {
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

        /// <summary>
        /// Documents that can be read from disk must override this; the base always throws.
        /// </summary>
        public virtual bool Load(string fileName)
        {
            throw new NotSupportedException(SR.Document_LoadNotSupported);
        }

        void IDocument.Load(string fileName)
        {
            Load(fileName);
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

        // May return null for some document types
        public virtual Control GetOutline()
        {
            return null;
        }

        /// <summary>
        /// A new document whose file name does not match its display name shows the name, for
        /// example a tagged name like [Text1] against a renamed "Query.sql"; an empty file name
        /// also shows the name.
        /// </summary>
        public override string ToString()
        {
            if (fileName == "" ||
                (isNew && Path.GetFileNameWithoutExtension(fileName) != Path.GetFileName(Name)))
                return Name;
            else
                return fileName;
        }

        /// <summary>
        /// Asks before opening text with a line of 10000 or more characters, but only when no
        /// window exists yet; text already in a window is always accepted.
        /// </summary>
        protected bool CanOpenText(string text)
        {
            if (Window == null)
            {
                int begin = 0, end;
                bool longStrings = false;
                while (begin < text.Length)
                {
                    // Lines are split on "\n" alone; a trailing "\r" counts toward the line
                    // length.
                    end = text.IndexOf("\n", begin);
                    if (end == -1)
                        end = text.Length;
                    // For example a line spanning positions 0 to 10000 gives end - begin = 10000
                    // and triggers the question.
                    if (end - begin >= 10000)
                    {
                        longStrings = true;
                        break;
                    }
                    begin = end + 1;
                }
                if (longStrings)
                    return ServiceManager.Messages.AskQuestion(ServiceManager.MainWindow,
                        SR.SqlDocument_AskLoadLongStrings);
                else
                    return true;
            }
            else
                return true;
        }
    }

#if PART009_DOCUMENT_VIEW // repeats of 023's DocumentViewCollection and DocumentView (the same members), built there, the chain's lowest part
    // List of IDocumentView.
    class DocumentViewCollection : System.Collections.CollectionBase, IDocumentViewCollection
    {
        public new IDocumentView this[int index]
        {
            get { return (IDocumentView)this.List[index]; }
        }

        /// <summary>
        /// Returns the first view with the given name, or null when none matches.
        /// </summary>
        public IDocumentView this[string name]
        {
            get
            {
                foreach (IDocumentView item in this.List)
                    if (item.Name == name)
                        return item;
                return null;
            }
        }

        public int Add(IDocumentView view)
        {
            return this.List.Add(view);
        }
    }

    // IDocumentView implementation
    class DocumentView : IDocumentView
    {
        private ICommandBarContext _commandBarContext;
        private string _shortcutContext;
        private string _name;
        private string _caption;
        private int _imageId = -1;
        private int _smallIconId = -1;
        private Control _control;
        private bool _visible;

        public DocumentView(
            string name,
            string caption,
            ICommandBarContext commandBarContext,
            string shortcutContext,
            int imageId,
            int smallIconId)
        {
            this._name = name;
            this._caption = caption;
            this._commandBarContext = commandBarContext;
            this._shortcutContext = shortcutContext;
            this._imageId = imageId;
            this._smallIconId = smallIconId;
        }

        public string Caption
        {
            get { return _caption; }
        }

        string IDocumentView.CommandBarContext
        {
            get { return _commandBarContext == null ? null : _commandBarContext.Name; }
        }

        public ICommandBarContext CommandBarContext
        {
            get { return _commandBarContext; }
            set { _commandBarContext = value; }
        }

        /// <summary>
        /// A control that is a tool window supplies its own shortcut context, overriding the one
        /// given to the constructor.
        /// </summary>
        public string ShortcutContext
        {
            get
            {
                if (_control is IToolWindowControl)
                    return ((IToolWindowControl)_control).ShortcutContext;
                else
                    return _shortcutContext;
            }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public int ImageId
        {
            get { return _imageId; }
        }

        public int SmallIconId
        {
            get { return _smallIconId; }
        }

        public virtual Control Control
        {
            get { return _control; }
            set { _control = value; }
        }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }
    }
#endif
}
