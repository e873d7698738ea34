/*
 * Backs the package's error list. Each added IError is wrapped in a VsError whose ErrorTask goes
 * into the Visual Studio task list. The errors list is kept in step with Tasks, so one index names
 * the same entry in both. Removals notify the error's own provider and raise ErrorRemoved, and
 * renaming a saved document rebuilds its errors to point at the new moniker.
 */
using System;
using System.Collections;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Task = Microsoft.VisualStudio.Shell.TaskListItem;

namespace JallaRel.DbTools.Vs
{
	internal class VsErrorListService : ErrorListProvider, IErrorListService
	{
		IToolWindow toolWindow;
		/// <summary>
		/// This list runs parallel to base Tasks: entry i here wraps the task at position i, which
		/// RemoveError and OnDocumentSaved rely on.
		/// </summary>
		ArrayList errors;
		ErrorListEventHandler ErrorAddedHandler;
		ErrorListEventHandler ErrorChangedHandler;
		ErrorListEventHandler ErrorRemovedHandler;

		public VsErrorListService(DbToolsPackage package)
			: base (package)
		{
			toolWindow = ServiceManager.Windows.CreateToolWindow((System.Windows.Forms.Control)null, null, null, Utils.ConfigRes.ErrorListWindowId); 
			errors = new ArrayList();

			ServiceManager.Documents.DocumentSaved
				+= new DocumentSavedEventHandler(
					this.OnDocumentSaved);
		}

		#region Private Methods
		public void RemoveError(int index)
		{
			IError error = ((VsError) errors[index]).Error;
			
			// The error's own provider is told first, before the entry leaves both lists.
			if (error != null && error.ErrorProvider != null)
				error.ErrorProvider.OnRemoveError(error);

			errors.RemoveAt(index);
			Tasks.RemoveAt(index);

			if (ErrorRemovedHandler != null)
				ErrorRemovedHandler(this, new ErrorListEventArgs(error));
		}

		public void RemoveError(IError error)
		{
			for (int i = 0; i < errors.Count; i ++)
				if (((VsError) errors[i]).Error == error)
				{
					RemoveError(i);
					break;
				}
		}

		public void OnErrorChanged(IError error)
		{
			if (ErrorChangedHandler != null)
				ErrorChangedHandler(this, new ErrorListEventArgs(error));
		}

		private void OnDocumentSaved(object sender, DocumentSavedEventArgs e)
		{
			// On a rename, each error on the old moniker is rebuilt so its task points at the
			// new document.
			if (e.OldMoniker != e.NewMoniker)
			{
				SuspendRefresh();
				for (int j = 0; j < errors.Count; j ++)
				{
					VsError error = (VsError) errors[j];
					if (DocumentUtils.AreMonikersEqual(error.Error.Moniker, e.OldMoniker))
					{
						error.Error.Moniker = e.NewMoniker;

						VsError newError = new VsError(error.Error);
						// Because the two lists are parallel, this index equals j, so the new
						// entry takes the old one's place.
						int i = Tasks.IndexOf(error.ErrorTask);
						errors.RemoveAt(i);
						Tasks.RemoveAt(i);
						errors.Insert(i, newError);
						Tasks.Insert(i, (Task) newError.ErrorTask);

						OnErrorChanged(error.Error);
						// The replace keeps the same index, so the loop goes on safely over the
						// changed list.
					}
				}
				ResumeRefresh();
			}
		}
		#endregion

		#region IErrorListService Interface
		public IError this[int index]
		{
			get
			{
				// An out-of-range index gives null instead of throwing.
				if (index < 0 || index >= errors.Count)
					return null;

				return ((VsError) errors[index]).Error;
			}
		}

		public int Count
		{
			get
			{
				return errors.Count;
			}
		}

		public IWindow Window
		{
			get
			{
				return toolWindow;
			}
		}

		public void Add(IError error)
		{
			VsError ve = new VsError(error);
			errors.Add(ve);
			base.Tasks.Add((Task) ve.ErrorTask);

			if (ErrorAddedHandler != null)
				ErrorAddedHandler(this, new ErrorListEventArgs(error));
		}

		public void Clear()
		{
			// Walks backwards, so removing an entry never shifts the indexes still to be visited.
			for (int i = errors.Count - 1; i >= 0; i --)
			{
				RemoveError(i);
			}
		}

		public void RemoveErrors(IErrorProvider errorProvider)
		{
			for (int i = errors.Count - 1; i >= 0; i --)
			{
				if (((VsError) errors[i]).Error.ErrorProvider == errorProvider)
				{
					RemoveError(i);
				}
			}
		}

		public void RemoveErrors(string moniker)
		{
			for (int i = errors.Count - 1; i >= 0; i --)
			{
				// Moniker comparison here ignores case.
				if (string.Compare(((VsError) errors[i]).Error.Moniker, moniker, true) == 0)
					RemoveError(i);
			}
		}

		public void SelectError(IError error)
		{
			return;
		}

		/// <summary>
		/// Empties and drops the error list without calling RemoveError, so no provider callbacks
		/// or ErrorRemoved events fire. It then disposes the base provider.
		/// </summary>
		public void Unload()
		{
			if (errors != null)
			{
				errors.Clear();
				errors = null;
			}

			toolWindow = null;
			Dispose();
		}

		/// <summary>
		/// These events hide the base class events with new and keep their handlers in the fields
		/// above, which Add, RemoveError and OnErrorChanged invoke.
		/// </summary>
		public new event ErrorListEventHandler ErrorAdded
		{
			add 
			{
				ErrorAddedHandler += value;
			}
			remove
			{
				ErrorAddedHandler -= value;
			}
		}

		public new event ErrorListEventHandler ErrorChanged
		{
			add 
			{
				ErrorChangedHandler += value;
			}
			remove
			{
				ErrorChangedHandler -= value;
			}
		}

		public new event ErrorListEventHandler ErrorRemoved
		{
			add 
			{
				ErrorRemovedHandler += value;
			}
			remove
			{
				ErrorRemovedHandler -= value;
			}
		}
		#endregion
	}
}
