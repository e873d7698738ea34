/*
 * A document backed by a text file and edited through an ITextEditor that the editor service
 * creates by the EditorType name. The constructor builds the single text view and its editor at
 * once. After that, the Text property reads and writes the editor, and falls back to _text only
 * while no editor exists. The _changing flag mutes the editor's TextChanged handler during
 * programmatic text assignment, so loading or seeding text does not mark the document modified.
 * Load and OnSave both use Encoding.Default and finish by clearing isNew and Modified.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
    class TextDocument : Document
    {
        private ITextEditor _editor;
        private bool _changing;
        private string _text;

        public TextDocument(string fileName, IHierarchy hierarchy, INode item)
            : base(hierarchy, item, ConfigRes.Text)
        {
            this.fileName = fileName;
            this.Name = Path.GetFileName(fileName);
            this.views.Add(new DocumentView(
                ConfigRes.Text,
                GlossaryRes.Text,
                ServiceManager.Commands.Contexts[ConfigRes.TextContext],
                String.Empty,
                1300,
                1400));
            // The editor is created during construction, so later reads of Text come from the
            // editor and not from _text.
            CreateView(views[ConfigRes.Text]);
        }

        public override bool CanRedo
        {
            get { return _editor != null && _editor.CanRedo; }
        }

        public override bool CanUndo
        {
            get { return _editor != null && _editor.CanUndo; }
        }

        public override int ImageId
        {
            get
            {
                // The comparison is exact: only the lowercase ".txt" extension selects the first
                // image id.
                if (Path.GetExtension(fileName) == ".txt")
                    return 139;
                else
                    return 134;
            }
        }

        public override bool Modified
        {
            set
            {
                base.Modified = value;
                // Setting Modified to true notifies the document service. Setting it to false also
                // clears the editor's own flag, so the document and the editor agree.
                if (value)
                    ServiceManager.Documents.OnDocumentChanged(new DocumentEventArgs(this));
                else if (_editor != null)
                    _editor.Modified = false;
                    
            }
        }

        protected virtual string EditorType
        {
            get { return "TextEditor"; }
        }

        private string Text
        {
            get
            {
                if (_editor != null)
                    return _editor.Text;
                else
                    return _text;
            }
            set
            {
                if (_editor != null)
                    _editor.Text = value;
                else
                    _text = value;
            }
        }

        public override bool Load(string fileName)
        {
            try
            {
                this.fileName = fileName;
                Name = Path.GetFileName(fileName);
                StreamReader sr = new StreamReader(fileName, Encoding.Default);
                if (sr != null)
                {
                    string text = sr.ReadToEnd();
                    sr.Close();
                    if (!CanOpenText(text))
                        return false;
                    // Without this flag, the TextChanged handler would set Modified to true for
                    // text that was just read from disk.
                    _changing = true;
                    Text = text;
                    _changing = false;
                }
                isNew = false;
                // Read-only state follows the file's attribute. For example, a file marked
                // read-only on disk opens with ReadOnly set to true.
                ReadOnly = File.Exists(fileName) && (File.GetAttributes(fileName) & FileAttributes.ReadOnly) != 0;
                // Clearing Modified here also clears the editor's flag through the overridden
                // setter.
                Modified = false;
                return true;
            }
            catch (Exception e)
            {
                ServiceManager.Messages.ShowError(null, e);
                return false;
            }
        }

        public override void OnSave(string fileName)
        {
            // A null or empty name means a plain save to the current file.
            if (fileName == "" || fileName == null)
                fileName = this.fileName;

            StreamWriter sw = new StreamWriter(fileName, false, Encoding.Default);
            try
            {
                sw.Write(Text);
                sw.Flush();
            }
            finally
            {
                sw.Close();
            }

            isNew = false;
            // On a save under a new name, the name field is set directly, which sends no
            // notification. If Modified is already false, the assignment below changes nothing and
            // raises nothing, so the window is told explicitly here.
            if (fileName != this.fileName)
            {
                this.fileName = fileName;
                name = Path.GetFileName(fileName);
                if (!Modified && Window != null)
                    Window.OnDocumentStateChanged();
            }
            Modified = false;

        }

        public override void Undo()
        {
            _editor.Undo();
            // The document stays modified while the editor can still undo. Otherwise it becomes
            // unmodified, except for a new document that the current project lists by its moniker,
            // which stays modified.
            if (_editor.CanUndo)
                Modified = true;
            else if (!isNew ||
                ServiceManager.ProjectManager.CurrentProject == null ||
                ServiceManager.ProjectManager.CurrentProject.GetFileByMoniker(Moniker, false) == null)
                Modified = false;
        }

        public override void Redo()
        {
            _editor.Redo();
        }

        public override void OpenView(IDocumentView view)
        {
            if (view.Control == null)
                CreateView(view);
            base.OpenView(view);

        }

        private void CreateView(IDocumentView view)
        {
            if (view.Control == null)
            {
                // A document not loaded yet has no text: the new editor keeps its empty one.
                string text = Text ?? string.Empty;
                _editor = (ITextEditor)ServiceManager.TextEditors.CreateEditor(EditorType);
                _editor.TextChanged += new System.EventHandler(_editor_TextChanged);
                ((DocumentView)view).Control = (Control)_editor;
                _editor.Document = this;
                _changing = true;
                // The text read before the new editor was created is copied into it here.
                _editor.Text = text;
                _changing = false;
            }
            view.Visible = true;
        }

        private void SynchStatusChanged()
        {
            // A state change is pushed to the window only for new or empty documents.
            if (isNew || _editor.IsEmpty)
                Window.OnDocumentStateChanged();
        }

        private void ctrl_GotFocus(object sender, System.EventArgs e)
        {
            if (Window != null)
                ((IWindow)Window).SelectedObject = null;
        }

        private void _editor_TextChanged(object sender, System.EventArgs e)
        {
            // Only edits made while _changing is false count as user changes.
            if (!_changing)
            {
                Modified = true;
                SynchStatusChanged();
            }
        }
    }
}
