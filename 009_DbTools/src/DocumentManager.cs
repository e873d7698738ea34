/*
 * Concrete document service that closes and saves documents with user prompts. Closing and saving
 * both go through the private CloseDocuments, which brackets the work in Lock and Unlock.
 * Activation requests made while documents disappear are held in deferredActiveDocument and
 * applied once at the end. SaveDocument handles read-only files, Save As and new documents, asks
 * for a path through DoGetFileToSave, and raises DocumentSaved on success. Close tears a document
 * down in a fixed order and removes it from the list, which raises DocumentClosed in the base
 * class.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

using JallaRel.DbTools;

internal class DocumentManager : DocumentListBase
{
	/// <include file='doc.xml' path='doc/member[@name="DocumentManager.DocumentManager"]/*' />
	public DocumentManager()
	{
	}

	#region CloseAllDocuments()
	/// <include file='doc.xml' path='doc/member[@name="DocumentManager.CloseAllDocuments"]/*' />
	public bool CloseAllDocuments()
	{
		if (this.Count > 0)
		{
			// Copies into an array because closing removes entries from the list being walked.
			IDocument[] docsToClose = new IDocument[this.List.Count];
			this.List.CopyTo(docsToClose, 0);
			CloseDocuments(docsToClose, SaveChanges.Prompt);
		}
		// True only if every document closed; a cancelled prompt or an aborted close leaves some
		// open.
		return (this.Count == 0);
	}
	#endregion

	#region CloseDocument()
	/// <include file='doc.xml' path='doc/member[@name="DocumentManager.CloseDocument(JallaRel.DbTools.IDocument,JallaRel.DbTools.SaveChanges)"]/*' />
	public override bool CloseDocument(IDocument document, SaveChanges saveChanges)
	{
		if (saveChanges == SaveChanges.Prompt)
		{
			// Prompting goes through the batch path with a one-element list, so the save-changes
			// dialog applies.
			return CloseDocuments(new IDocument[] {document}, saveChanges, true);
		}
		else if (saveChanges == SaveChanges.Save && ! SaveDocument(document, false))
		{
			return false;
		}

		try
		{
			// Close may throw OperationAbortedException, which is reported as false.
			Close(document);
			return true;
		}
		catch (OperationAbortedException)
		{
			return false;
		}
	}
	#endregion

	#region CloseDocuments()
	/// <include file='doc.xml' path='doc/member[@name="DocumentManager.CloseDocuments(System.Collections.IList,JallaRel.DbTools.SaveChanges)"]/*' />
	public override bool CloseDocuments(IList documents, SaveChanges saveChanges)
	{
		return CloseDocuments(documents, saveChanges, true);
	}
	#endregion

	#region SaveDocument()
	/// <include file='doc.xml' path='doc/member[@name="DocumentManager.SaveDocument(JallaRel.DbTools.IDocument,System.Boolean)"]/*' />
	public override bool SaveDocument(IDocument document, bool saveAs)
	{
		// An unmodified document is not saved unless Save As is requested, and this counts as
		// success.
		if (document.Modified || saveAs)
		{
			// Means only that a file name is set, not that the file is on disk. Save As for a
			// document with no file name returns false.
			bool fileExists = (document.FileName != string.Empty);
			if (saveAs && !fileExists)
			{
				return false;
			}
			
			try
			{
				if (! saveAs)
				{
					// A file that is read-only on disk marks the document read-only before the
					// check below.
					if (!document.ReadOnly &&
						document.FileName != string.Empty &&
						File.Exists(document.FileName))
					{
						FileAttributes attributes = File.GetAttributes(document.FileName);
						if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
						{
							document.ReadOnly = true;
						}
					}

					if (document.ReadOnly)
					{
						bool resultActive = true;
						ReadOnlyPromptDialog form = new ReadOnlyPromptDialog();
						form.lblCaption.Text = string.Format(Resources.SaveAsReadOnlyCaptionFormat, document.Name);
						form.lblTitle.Text = string.Format(Resources.SaveAsReadOnlyTitleFormat, Application.SafeTopLevelCaptionFormat);
						// Cancel fails the save, OK switches to Save As, and Yes clears the file's
						// read-only attribute and retries a normal save. A failure to change the
						// attribute counts as a failed save.
						switch (form.ShowDialog())
						{
							case DialogResult.Cancel:
								resultActive = false;
								break;
							case DialogResult.OK:
								resultActive = SaveDocument(document, true);
								break;
							case DialogResult.Yes:
							{
								try
								{
									FileAttributes attributes = File.GetAttributes(document.FileName);
									attributes = attributes & ~FileAttributes.ReadOnly;
									File.SetAttributes(document.FileName, attributes);
									document.ReadOnly = false;
									resultActive = SaveDocument(document, false);
								}
								catch (Exception)
								{
									resultActive = false;
								}
								break;
							}
						}
						return resultActive;
					}
				}
				
				if (fileExists)
				{
					// New documents and Save As ask for a path, and an empty result means the
					// dialog was cancelled. OnSave receives the chosen path, or an empty string
					// when the document keeps its current file.
					if (document.IsNew || saveAs)
					{
						string fileName = DoGetFileToSave(document);
						if (fileName != "")
						{
							document.OnSave(fileName);
						}
						else
						{
							return false;
						}
					}
					else
					{
						document.OnSave("");
					}
				}
				else
				{
					document.OnSave("");
				}

				// Raised only when OnSave returned without throwing.
				this.OnDocumentSaved(new DocumentEventArgs(document));
			}
			catch (Exception ex)
			{
				// Any exception is logged, shown to the user and reported as false.
				Tracer.WriteDevelopLog(ex);
				ServiceManager.Messages.ShowError(null, ex);
				return false;
			}
		}
		return true;
	}
	#endregion

	#region DoGetFileToSave()
	/// <include file='doc.xml' path='doc/member[@name="DocumentManager.DoGetFileToSave(JallaRel.DbTools.IDocument)"]/*' />
	private string DoGetFileToSave(IDocument document)
	{
		SaveFileDialog dialog = new SaveFileDialog();
		dialog.Filter = Resources.NativeFilesFilter + "|" + Resources.AllFilesFilter + "|" + Resources.DataFilesMask;
		// A file name with no directory part gives an empty string here, so the dialog falls back
		// to My Documents.
		string dir = Path.GetDirectoryName(document.FileName);
		if (dir == "")
		{
			dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
		}
		else
		{
			dialog.InitialDirectory = dir;
		}
		// The second filter is the default; the first is chosen when the current extension equals
		// the native extension.
		dialog.FilterIndex = 2;
		dialog.FileName = Path.GetFileNameWithoutExtension(document.FileName);
		string extension = Path.GetExtension(document.FileName);
		if (extension == Resources.NativeExtension)
		{
			dialog.FilterIndex = 1;
		}
		if (dialog.ShowDialog () == DialogResult.OK)
		{
			// After a confirmed choice, the chosen directory is stored under the current user's
			// registry key, built from the global root key and the Save As subkey. A null key
			// skips the write.
			RegistryKey subKey = Registry.CurrentUser.CreateSubKey(
				ServiceManager.Globals[CommandNames.RegistryRootKey] +
				CommandNames.RegistrySaveAsSubKey);
			if (subKey != null)
			{
				subKey.SetValue(CommandNames.RegistrySaveAsLastValue, Path.GetDirectoryName(dialog.FileName));
				subKey.Close();
			}
			
			return dialog.FileName;
		}
		return "";
	}
	#endregion

	#region SaveDocuments()
	/// <include file='doc.xml' path='doc/member[@name="DocumentManager.SaveDocuments(System.Collections.IList)"]/*' />
	public override bool SaveDocuments(IList documents)
	{
		// Saving reuses the batch path with close set to false, so documents are saved in order
		// and left open, stopping at the first failure.
		return CloseDocuments(documents, SaveChanges.Save, false);
	}
	#endregion

	#region CloseDocuments()		
	private bool CloseDocuments(IList documents, SaveChanges saveChanges, bool close)
	{
		// The active window and the document count are captured before anything closes, so the
		// finally block can tell whether every listed document was removed.
		IWindow activeWindow = ServiceManager.Windows.ActiveWindow;
		int count = this.Count;
		// From here until Unlock, activation requests are deferred.
		this.Lock();
		try
		{
			if (saveChanges == SaveChanges.Prompt)
			{
				ArrayList modifiedDocs = null;
				foreach (IDocument doc in documents)
				{
					if (doc.Modified)
					{
						if (modifiedDocs == null) { modifiedDocs = new ArrayList(); }
						modifiedDocs.Add(doc);
					}
				}
				if (modifiedDocs != null)
				{
					SaveChangesDialog form = new SaveChangesDialog();
					foreach (IDocument doc in modifiedDocs)
					{
						// The list box shows the document name when there is no file name, or when
						// a new document's file name differs from its name; otherwise it shows the
						// full file name.
						if (doc.FileName == "" ||
							(doc.IsNew &&
							Path.GetFileName(doc.FileName) != Path.GetFileName(doc.Name)))
						{
							form.lstBox.Items.Add(doc.Name);
						}
						else
						{
							form.lstBox.Items.Add(doc.FileName);
						}
					}
					DialogResult result = form.ShowDialog();
					if (result == DialogResult.Cancel)
					{
						// Cancel aborts without closing anything; Unlock still runs in the finally
						// block.
						return false;
					}
					else if (result == DialogResult.Yes &&
						form.lstBox.SelectedIndices.Count > 0)
					{
						foreach (IDocument doc in documents)
						{
							// List box entries were added in modifiedDocs order, so a document's
							// position in modifiedDocs is its list box index. Documents that are
							// unmodified or not selected are closed without saving.
							int index = modifiedDocs.IndexOf(doc);
							if (index >= 0 &&
								form.lstBox.SelectedIndices.Contains(index) &&
								! SaveDocument(doc, false))
							{
								return false;
							}
									
							if (close)
							{
								try
								{
									Close(doc);
								}
								catch (OperationAbortedException)
								{
									return false;
								}
							}
						}
						// Any other answer, or Yes with nothing selected, falls through to the
						// loop below. That loop closes without saving, because saveChanges is
						// Prompt, not Save.
						return true;
					}
				}
			}
			foreach (IDocument doc in documents)
			{
				if (saveChanges == SaveChanges.Save &&
					! SaveDocument(doc, false))
				{
					return false;
				}
				if (close)
				{
					try
					{
						Close(doc);
					}
					catch (OperationAbortedException)
					{
						return false;
					}
				}
			}
		}
		finally
		{
			// Example: with 5 documents open and 2 in the list, a count of 3 afterwards means both
			// closed, so a tool window that was active is activated again.
			if (activeWindow is IToolWindow && count == this.Count + documents.Count)
			{
				activeWindow.Activate();
			}

			// Ends the batch; at depth zero the deferred document is activated.
			this.Unlock();
		}

		return true;
	}
	#endregion

	#region Close()
	private void Close(IDocument doc)
	{
		// Order of teardown: the document and then its window are told of the close, the entry is
		// removed, which raises DocumentClosed, and finally the document is disposed.
		doc.OnClose();
		doc.Window.OnDocumentClosed();
		RemoveDocument(doc);
		((IDisposable) doc).Dispose();
	}

	#endregion

	#region SaveAllDocuments() / Lock() / Unlock()
	/// <include file='doc.xml' path='doc/member[@name="DocumentManager.SaveAllDocuments"]/*' />
	public bool SaveAllDocuments()
	{
		for (int i = 0; i < Count; i++)
		{
			// Stops at the first failure, leaving later documents unsaved.
			if (! SaveDocument(this[i], false))
			{
				return false;
			}
		}
		return true;
	}

	private void Lock()
	{
		if (batchDepth == 0)
		{
			// Only the outermost Lock records the active document; nested calls just deepen the
			// batch.
			deferredActiveDocument = activeDocument;
		}
		batchDepth++;
	}

	private void Unlock()
	{
		// An extra Unlock at depth zero does nothing. Only the outermost Unlock activates the
		// deferred document, which SetActiveDocument may have replaced during the batch.
		if (batchDepth > 0)
		{
			batchDepth--;
			if (batchDepth == 0)
			{
				this.ActivateDocument(deferredActiveDocument);
			}
		}
	}
	#endregion
	
}
