using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Runtime;
using System.Text;
using System.Windows.Forms;

using Devart.SytaTor;
using JallaRel.DbTools.Controls;
using Devart.SytaTor.Utils;

namespace Devart.SytaTor
{
	public class TextDocument : Document, IPersistFileFormat
	{
		#region Fields

		private ITextEditor textEditor;
		private string text;
		private bool raisingtTextChanged;

		#endregion Fields

		public TextDocument(string fileName, IHierarchy hierarchy, INode item)
			: base(hierarchy, item, "Text")
		{
			this.fileName = fileName;
			this.Name = Path.GetFileName(fileName);
			views.Add(new DocumentView("Text", GlossaryRes.Text, "Text", string.Empty, 1300, 1400));
			CreateView(views["Text"]);
		}

		#region Properties
		
		public override int ImageId
		{
			get
			{
				if( string.Compare(Path.GetExtension(fileName), ".txt", StringComparison.InvariantCultureIgnoreCase) == 0 )
					return 139;
				else
					return 134;
			}
		}

		/// <summary>
		/// Modified is true if either the document or the editor reports a change.
		/// </summary>
		public override bool Modified
		{
			get
			{
				bool res = base.Modified;
				if (!res && textEditor != null)
					res = textEditor.Modified;
				return res;
			}
		}

		public override object UndoManager
		{
			get
			{
				if (textEditor != null)
					return textEditor.UndoManager;
				else
					return base.UndoManager;
			}
		}

		#endregion Properties

		protected virtual string EditorType
		{
			get
			{
				return "TextEditor";
			}
		}

		/// <summary>
		/// Before the editor exists, text is held in a field. CreateView then copies it into the
		/// new editor.
		/// </summary>
		private string Text
		{
			get
			{
				if (textEditor != null)
					return textEditor.Text;
				else
					return this.text;
			}
			set
			{
				if (textEditor != null)
					textEditor.Text = value;
				else
					text = value;
			}
		}

		public override void Load(string fileName)
		{
			this.fileName = fileName;
			this.Name = Path.GetFileName(fileName);
			try
			{
				// Reserves about four bytes per file byte before reading, since decoding into a
				// .NET string can need several times the file size, in whole megabytes plus one,
				// because MemoryFailPoint counts megabytes and rejects 0. For example, a 10 MB file reserves 40 MB,
				// and if that cannot be reserved the load fails with FileSizeTooLarge instead of
				// running out of memory midway.
				int len = FileUtils.GetFileLength(fileName);
				if (len > 0)
					len *= 4;
				else
					len = 1;
				using (IDisposable mp = ReserveMemory(len / (1024 * 1024) + 1))
				{
					StreamReader reader = new StreamReader(fileName, Encoding.Default);
					if (reader != null)
					{
						string s = reader.ReadToEnd();
						reader.Close();
						// Rejecting the text here aborts the load before the document's text or
						// state is changed.
						if (!CanOpenText(s))
							throw new OperationAbortedException();
						// The flag stops textEditor_TextChanged from marking a freshly loaded
						// document as modified.
						raisingtTextChanged = true;
						Text = s;
						raisingtTextChanged = false;
					}
					isNew = false;
					// Read-only status follows the file attribute at load time.
					ReadOnly = File.Exists(fileName) &&
						(File.GetAttributes(fileName) & FileAttributes.ReadOnly) != 0;
					SetModified(false);
				}
			}
			catch (InsufficientMemoryException)
			{
				throw new DbToolsException(string.Format(CultureInfo.InvariantCulture, SR.FileSizeTooLarge, fileName));
			}
		}

		/// <summary>A MemoryFailPoint of the size; none where the runtime has none (Mono).</summary>
		private static IDisposable ReserveMemory(int megabytes)
		{
			try
			{
				return new MemoryFailPoint(megabytes);
			}
			catch (NotImplementedException)
			{
				return null;
			}
		}

		public override void Save(string fileName, int formatIndex, bool saveCopy)
		{
			// A null or empty name means saving to the current file.
			if (fileName == "" || fileName == null)
				fileName = this.fileName;
			StreamWriter writer = new StreamWriter(fileName, false, Encoding.Default);
			try
			{
				writer.Write(Text);
				writer.Flush();
			}
			finally
			{
				writer.Close();
			}
			isNew = false;
			// When saving under a new name, the window is told directly only when the document is
			// unmodified. Otherwise the SetModified call below drives the state change.
			if (fileName != this.fileName)
			{
				this.fileName = fileName;
				this.name = Path.GetFileName(fileName);
				if (!Modified && Window != null)
					Window.OnDocumentStateChanged();
			}
			SetModified(false);
		}

		public override void OpenView(IDocumentView view)
		{
			if (view.Control == null)
				CreateView(view);
			base.OpenView(view);
		}

		public override void SetModified(bool modified)
		{
			if (textEditor != null)
				textEditor.Modified = modified;
			base.SetModified(modified);
		}

		private void CreateView(IDocumentView view)
		{
			// Creates the editor only once per view, so OpenView can call this again safely.
			if (view.Control == null)
			{
				string text = this.Text ?? string.Empty;
				textEditor = (ITextEditor)ServiceManager.TextEditors.CreateEditor(EditorType);
				textEditor.TextChanged += new EventHandler(textEditor_TextChanged);
				((DocumentView)view).Control = (Control)textEditor;
				textEditor.Document = this;
				raisingtTextChanged = true;
				// The editor's Document is set first, and the text change is suppressed, so
				// attaching the view does not mark the document as modified. The text was read
				// before the editor was created, while it still stood in the field.
				textEditor.Text = text;
				raisingtTextChanged = false;
			}
			view.Visible = true;
		}

		public override void GetFormatList(System.Collections.IList formatList, ref int currentFormatIndex)
		{
			formatList.Insert(0, GlossaryRes.TextFileFilter);
			currentFormatIndex = 0;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && textEditor != null) textEditor.TextChanged -= new EventHandler(textEditor_TextChanged);
			base.Dispose(disposing);
		}

		#region Event handling

		private void RaiseWindowStateChanged()
		{
			// Only new or empty documents notify the window. For example, their title or state can
			// depend on having content.
			if ((isNew || textEditor.IsEmpty) && Window != null)
				Window.OnDocumentStateChanged();
		}

		private void textEditor_GotFocus(object sender, EventArgs e)
		{
			if (Window != null)
				((IWindow)Window).SelectedObject = null;
		}

		private void textEditor_TextChanged(object sender, EventArgs e)
		{
			if (!raisingtTextChanged)
			{
				SetModified(true);
				RaiseWindowStateChanged();
			}
		}

		#endregion
	}
}
